/*
 * Tests the QuaroNex Functions component against real files, the registry, a child process and a
 * local platform server. xUnit builds a new instance for each test, so each test gets its own temp
 * folder from the constructor, and Dispose removes it afterwards. Tests lay out inputs under that
 * folder with Write, call a Functions method, and then check what is left on disk, in the registry
 * or in XML. The registry test deletes its own keys in a finally block because they live outside
 * the temp folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;
using System.Security.Cryptography;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using ComponentPlatform;
using Microsoft.Win32;
using Newtonsoft.Json;
using QuaroNex;
using Xunit;

// QuaroNex.Functions, the component functions its host calls; paths use "\\" as the code does (MONO_IOMAP=all).
public class QuaroNexTests : IDisposable
{
    /// <summary>
    /// The Guid in "N" format is 32 hex digits with no hyphens, which gives each instance a fresh
    /// folder name.
    /// </summary>
    private readonly string root = Path.Combine(Path.GetTempPath(), "quaronex-" + Guid.NewGuid().ToString("N"));

    public QuaroNexTests() { Directory.CreateDirectory(root); }

    public void Dispose() { Directory.Delete(root, true); }

    /// <summary>
    /// Creates any missing parent folders so nested paths like "open/User/sub/b.txt" work,
    /// overwrites an existing file, and returns the full path so callers can put it straight into
    /// argument maps.
    /// </summary>
    private string Write(string relative, string content)
    {
        string path = Path.Combine(root, relative);
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        File.WriteAllText(path, content);
        return path;
    }

    /// <summary>
    /// Builds the four keys SaveProject reads. DestinationFile already holds "old" so replacement
    /// can be observed, and a nested User folder checks that subfolders are zipped too.
    /// </summary>
    private Dictionary<string, string> SaveMap()
    {
        Write("open/User/a.txt", "user a");
        Write("open/User/sub/b.txt", "user b");
        return new Dictionary<string, string> {
            { "SourceFile", Write("proj.etb", "project") }, { "DestinationFile", Write("out.etbp", "old") },
            { "TempFolder", Path.Combine(root, "temp") }, { "OpenFileTempName", Path.Combine(root, "open") } };
    }

    [Fact]
    public void SaveProject_ZipsProjectAndUserFilesWithPasswordAndSwapsInTheNewFile()
    {
        Dictionary<string, string> map = SaveMap();

        // A result of "N" with an empty message means success; the failure test below expects "Y"
        // and a message.
        Assert.Equal(new List<string> { "N", "" }, new Functions().SaveProject(map));

        Dictionary<string, string> entries = new Dictionary<string, string>();
        // Encrypted entries can only be read once the archive password is set on the ZipFile.
        using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(map["DestinationFile"]) { Password = "ZIP_PASSWORD_PLACEHOLDER" })
        {
            foreach (ICSharpCode.SharpZipLib.Zip.ZipEntry entry in zip)
            {
                Assert.True(entry.IsCrypted);
                // Entry names may use backslashes, so they are normalised before comparing.
                entries[entry.Name.Replace('\\', '/')] = new StreamReader(zip.GetInputStream(entry)).ReadToEnd();
            }
        }
        // The project is stored under just its extension, ".etb", and user files keep their path
        // relative to the open folder, "User/" included.
        Assert.Equal(new Dictionary<string, string> { { ".etb", "project" }, { "User/a.txt", "user a" }, { "User/sub/b.txt", "user b" } }, entries);
        // The temp folder, the "tmp"-suffixed copy and a ".zip" in the open folder must all be
        // gone after a successful save.
        Assert.False(Directory.Exists(map["TempFolder"]));
        Assert.False(File.Exists(map["DestinationFile"] + "tmp"));
        Assert.False(File.Exists(Path.Combine(root, "open", ".zip")));
    }

    [Fact]
    public void SaveProject_ReportsFailureAndKeepsTheCopyWhenTheDestinationCannotBeReplaced()
    {
        Dictionary<string, string> map = SaveMap();
        // A folder with a file inside now sits at the destination path, so no file can be put in
        // its place.
        File.Delete(map["DestinationFile"]);
        Write("out.etbp/busy.txt", "in the way");

        List<string> result = new Functions().SaveProject(map);

        Assert.Equal("Y", result[0]);
        Assert.Contains(map["DestinationFile"], result[1]);
        // The intermediate copy is kept when the swap fails, so the saved data survives.
        Assert.True(File.Exists(map["DestinationFile"] + "tmp"));
    }

    [Fact]
    public void InstallFile_RegistersFileTypesWithIconsAndRecordsInstallData()
    {
        // A random prefix keeps the registry keys unique, and the cleanup finds them with
        // Contains(id).
        string id = "qnx" + Guid.NewGuid().ToString("N").Substring(0, 8);
        string app = Write("app.exe", "");
        // The config beside appPath supplies ProjectFilter, ProjectRegName and Eptlc, which the
        // assertions below expect InstallFile to read.
        Write("app.exe.config", "<configuration><appSettings><add key=\"ProjectFilter\" value=\"." + id + "prj\"/>" +
            "<add key=\"ProjectRegName\" value=\"" + id + "Project\"/><add key=\"Eptlc\" value=\"." + id + "a;." + id + "b\"/></appSettings></configuration>");
        const string licenses = @"Licenses\3ba222ce-19be-4fbf-a96e-e9d902082b3a";
        // Records the highest key the test is about to create: all of Licenses if it was absent,
        // only the Guid subkey if just that was absent, or null if both existed. The finally block
        // then deletes only what the test added.
        string made = Registry.ClassesRoot.OpenSubKey("Licenses") == null ? "Licenses" : Registry.ClassesRoot.OpenSubKey(licenses) == null ? licenses : null;
        Registry.ClassesRoot.CreateSubKey(licenses).Close(); // made by the suite's installer
        try
        {
            List<string> result = new Functions().InstallFile(new Dictionary<string, string> {
                { "validFormat", id + "Area" }, { "OpenFileFilter", "." + id }, { "fileView", "/opt/view.exe" }, { "appPath", app },
                { "ztbzbIcon", "zb.ico" }, { "ztbdyIcon", "dy.ico" }, { "ztbbdIcon", "bd.ico" }, { "ztbTbIcon", "tb.ico" },
                { "ztbNTbIcon", "ntb.ico" }, { "ztbEtbpIcon", "etbp.ico" } });

            Assert.Equal("N", result[0]);
            // Throws if the key is missing, which fails the test.
            Func<string, string, object> value = (key, name) => Registry.ClassesRoot.OpenSubKey(key).GetValue(name);
            // The extension "." + OpenFileFilter + ".eptlc" maps to validFormat + "_Eptlc", whose
            // icon comes from ztbzbIcon and whose open command quotes %1.
            Assert.Equal(id + "Area_Eptlc", value("." + id + ".eptlc", ""));
            Assert.Equal("zb.ico", value(id + "Area_Eptlc\\DefaultIcon", ""));
            Assert.Equal("/opt/view.exe \"%1\"", value(id + "Area_Eptlc\\shell\\open\\command", ""));
            Assert.Equal("dy.ico", value(id + "Area_Btline3\\DefaultIcon", ""));
            Assert.Equal(id + "Area_Eptlc", value("." + id + "b", "")); // the Eptlc setting, split at ';'
            // The project extension maps to ProjectRegName, which opens with appPath.
            Assert.Equal(id + "Project", value("." + id + "prj", ""));
            Assert.Equal(app + " \"%1\"", value(id + "Project\\shell\\open\\command", ""));
            // Only the value's presence is checked, not its content.
            Assert.NotNull(value(licenses + "\\{CE6A110C-8A31-4B42-AA18-AACEBBB9776F}", "_sn_5fdd"));
        }
        finally
        {
            // Removes every root key holding the id, both the extensions and the class keys.
            foreach (string key in Registry.ClassesRoot.GetSubKeyNames().Where(k => k.Contains(id)))
            {
                Registry.ClassesRoot.DeleteSubKeyTree(key);
            }
            if (made != null)
            {
                Registry.ClassesRoot.DeleteSubKeyTree(made);
            }
        }
    }

    /// <summary>A DLL file with the given file version; each call gives other bytes.</summary>
    private static void MakeDll(string path, string version)
    {
        Directory.CreateDirectory(Path.GetDirectoryName(path));
        string dir = Path.GetTempPath(), file = Guid.NewGuid().ToString("N") + ".dll";
        // A Save-only dynamic assembly written to the temp folder; the version attribute plus
        // DefineVersionInfoResource give the file a Win32 file version resource.
        AssemblyBuilder builder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("obnolix_com_AppToken"), AssemblyBuilderAccess.Save, dir);
        builder.SetCustomAttribute(new CustomAttributeBuilder(typeof(AssemblyFileVersionAttribute).GetConstructor(new[] { typeof(string) }), new object[] { version }));
        builder.DefineDynamicModule("m", file);
        builder.DefineVersionInfoResource();
        builder.Save(file);
        // The target path has no ".dll" extension, so the assembly is saved under a unique name
        // first, then copied and the temporary file deleted.
        File.Copy(Path.Combine(dir, file), path);
        File.Delete(Path.Combine(dir, file));
    }

    // Runs through the example program started from a folder of its own, as Application.StartupPath is the host's.
    [Fact]
    public void SilentDownLoadAssembly_FetchesNewerDllsFromThePlatformAndSkipsUpToDateOnes()
    {
        string bin = AppDomain.CurrentDomain.BaseDirectory, inst = Path.Combine(root, "inst"), silentId = "7";
        Directory.CreateDirectory(inst);
        // The example program and its config run from inst, so its startup path is inst; the extra
        // DLL is copied only if the build produced it.
        foreach (string file in new[] { "ClientTender.Examples.exe", "ClientTender.Examples.exe.config", "obnolix_com_mz__jl__vc.dll" }.Where(f => File.Exists(Path.Combine(bin, f))))
        {
            File.Copy(Path.Combine(bin, file), Path.Combine(inst, file));
        }
        string component = Path.Combine(inst, "TemporaryDownloadPath" + silentId + "_.dll"), platform = Path.Combine(root, "platform");
        // Versions are compared per file: the root file is 1.0 locally against 1.1 on the
        // platform, A1 is 1.0 against 2.0, and A2 is 2.0 against 2.0. Only A2 should be left
        // alone.
        MakeDll(Path.Combine(component, "obnolix_com_AppToken"), "1.0.0.0");
        MakeDll(Path.Combine(component, "A1", "obnolix_com_AppToken"), "1.0.0.0");
        MakeDll(Path.Combine(component, "A2", "obnolix_com_AppToken"), "2.0.0.0");
        MakeDll(Path.Combine(platform, "obnolix_com_AppToken"), "1.1.0.0");
        MakeDll(Path.Combine(platform, "A1", "obnolix_com_AppToken"), "2.0.0.0");
        MakeDll(Path.Combine(platform, "A2", "obnolix_com_AppToken"), "2.0.0.0");
        // MakeDll gives different bytes on every call, so byte equality later proves A2 was not
        // replaced.
        byte[] upToDate = File.ReadAllBytes(Path.Combine(component, "A2", "obnolix_com_AppToken"));
        // DLLNAME begins at the inst folder and uses backslashes below it, matching the path form
        // the code handles under MONO_IOMAP.
        string dllName = "inst" + Path.DirectorySeparatorChar + "TemporaryDownloadPath" + silentId + "_.dll\\{0}\\obnolix_com_AppToken";
        Write("inst/config/PlatformDLLCheck.xml", "<dlls><dll DLLNAME=\"" + string.Format(dllName, "A1") + "\" CheckVersion=\"OLD1\"/>" +
            "<dll DLLNAME=\"" + string.Format(dllName, "A2") + "\" CheckVersion=\"OLD2\"/></dlls>");

        // The server serves the platform folder, and its URL is read back from BaseUrl rather than
        // built here.
        using (ComponentPlatformServer server = new ComponentPlatformServer(platform, 0, Path.Combine(inst, "YOUR_PUBLIC_KEY")))
        {
            ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + Path.Combine(inst, "ClientTender.Examples.exe") + "\" quaronex download " + server.BaseUrl + " " + silentId)
            { UseShellExecute = false, RedirectStandardOutput = true, WorkingDirectory = inst };
            // MONO_PATH lets the child load the test build's assemblies without copying them into
            // inst.
            start.EnvironmentVariables["MONO_PATH"] = bin;
            start.EnvironmentVariables["MONO_IOMAP"] = "all";
            using (Process process = Process.Start(start))
            {
                // The output is read to the end before waiting, so a full pipe cannot block the
                // child.
                string output = process.StandardOutput.ReadToEnd();
                Assert.True(process.WaitForExit(60000));
                // Any output is attached as the failure message.
                Assert.True(process.ExitCode == 0, output);
            }
        }

        Assert.Equal(File.ReadAllBytes(Path.Combine(platform, "obnolix_com_AppToken")), File.ReadAllBytes(Path.Combine(component, "obnolix_com_AppToken")));
        Assert.Equal(File.ReadAllBytes(Path.Combine(platform, "A1", "obnolix_com_AppToken")), File.ReadAllBytes(Path.Combine(component, "A1", "obnolix_com_AppToken")));
        Assert.Equal(upToDate, File.ReadAllBytes(Path.Combine(component, "A2", "obnolix_com_AppToken")));
        string ini = File.ReadAllText(Path.Combine(inst, "ZTBSilenceID.ini"));
        // The ini records relative name=version for each file that was fetched; A2 was skipped, so
        // it does not appear.
        Assert.Contains("obnolix_com_AppToken=1.1.0.0", ini);
        Assert.Contains("A1\\obnolix_com_AppToken=2.0.0.0", ini);
        Assert.DoesNotContain("A2", ini);
        XmlDocument check = new XmlDocument();
        check.Load(Path.Combine(inst, "config", "PlatformDLLCheck.xml"));
        // The uppercase SHA-1 hex of the new A1 file replaces A1's CheckVersion, while A2 keeps
        // "OLD2".
        string sha1 = BitConverter.ToString(SHA1.Create().ComputeHash(File.ReadAllBytes(Path.Combine(platform, "A1", "obnolix_com_AppToken")))).Replace("-", "");
        Assert.Equal(new[] { sha1, "OLD2" }, check.SelectNodes("dlls/dll").Cast<XmlNode>().Select(n => n.Attributes["CheckVersion"].Value));
    }

    [Fact]
    public void PostUrl_EnablesOnlyTls12ForTheProcess()
    {
        // Nothing is expected to answer on this loopback port; only the process-wide protocol
        // setting is checked.
        new QuaroNex.Bizlogic.PostUrlHelper().PostUrl("http://127.0.0.1:9/", "queryDllVersions", "get", new QuaroNex.Entity.ComponentInfo());
        // Exact equality means TLS 1.2 alone, not combined with other protocol flags.
        Assert.Equal(System.Net.SecurityProtocolType.Tls12, System.Net.ServicePointManager.SecurityProtocol);
    }

    [Fact]
    public void SendMsgAndReadMsg_RoundTripAnInteraInfoThroughIntInfoJson()
    {
        Functions functions = new Functions();
        // ParamData holds non-ASCII text, so the round trip also checks encoding.
        InteraInfo sent = new InteraInfo { LogFilePath = root, TaskName = "QDCheck", ParamData = "{\"a\":\"清单\"}", Content = "done", Message = 1 };

        // send_Msg writes intInfo.json in LogFilePath, and read_Msg returns that file's JSON text.
        functions.send_Msg(sent);
        InteraInfo read = JsonConvert.DeserializeObject<InteraInfo>(functions.read_Msg(root));

        // Comparing the serialised forms checks every property without needing equality members on
        // InteraInfo.
        Assert.Equal(JsonConvert.SerializeObject(sent), JsonConvert.SerializeObject(read));
        // A folder without the file yields an empty string.
        Assert.Equal("", functions.read_Msg(Path.Combine(root, "none")));
        // With an empty LogFilePath, the check below confirms nothing new lands in root.
        functions.send_Msg(new InteraInfo { LogFilePath = "" });
        Assert.Equal(new[] { Path.Combine(root, "intInfo.json") }, Directory.GetFiles(root));
    }
}
