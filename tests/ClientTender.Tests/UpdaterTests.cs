// 004 TelneRa and 002 SYRIVO.ClientTender.Update against the stand-in update server (stubs/UpdateServer).
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using ModuleLoader;
using TelneRa;
using Xunit;
using static ClientTender.Tests.TestForms;

namespace ClientTender.Tests
{
    /// <summary>
    /// xUnit creates a new instance for each test, so each test gets its own data folder and update
    /// server. Dispose stops the server and deletes the folder.
    /// </summary>
    public class UpdaterTests : IDisposable
    {
        /// <summary>
        /// The folder holds packages (read by TelneRa), client (read by the 002 updater),
        /// UPconfig.xml and client.version.
        /// </summary>
        private readonly string data = Path.Combine(Path.GetTempPath(), "updater-" + Guid.NewGuid().ToString("N"));
        private readonly UpdateServer.UpdateServer server;

        public UpdaterTests()
        {
            Directory.CreateDirectory(Path.Combine(data, "packages"));
            Directory.CreateDirectory(Path.Combine(data, "client"));
            // The server gets a free port, the data folder and the names "TelneRa" and "update",
            // which also appear as SoftName and PassWord in the config that WriteConfig writes.
            server = new UpdateServer.UpdateServer(FreePort(), data, "TelneRa", "update");
        }

        public void Dispose()
        {
            server.Dispose();
            Directory.Delete(data, true);
        }

        /// <summary>
        /// Binding port 0 makes the system pick a free loopback port, which is then released.
        /// Unless something else takes that port, nothing listens on it afterwards.
        /// </summary>
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Address of the SOAP service on the test server.
        /// </summary>
        private string SoapUrl { get { return server.BaseUrl + "/rsync/ZXGXInterface.asmx"; } }

        // UPconfig.xml with routes per area (Key: the route's address, DES-encrypted, hex); the path uses the
        // backslash the program's paths have (MONO_IOMAP=all maps it).
        private string WriteConfig(params string[][] areas)
        {
            // Fixed settings that the Init test reads back: AppName TelneRa, PackageSize 64,
            // PassWord update.
            StringBuilder xml = new StringBuilder("<Config><Title>T</Title><AppName>TelneRa</AppName><PackageSize>64</PackageSize><Type>TB</Type>"
                + "<SoftName>TelneRa</SoftName><PassWord>update</PassWord>");
            foreach (string[] area in areas)
            {
                // Each area array holds the area code first, then pairs of route type and address.
                // For example, {"A1","rsync",url} gives area A1 with one UrlList whose Value is
                // rsync.
                xml.Append("<AreaList Code=\"" + area[0] + "\" Name=\"N" + area[0] + "\">");
                // i steps by 2 over the (type, address) pairs: i is the route type and i + 1 its
                // address.
                for (int i = 1; i < area.Length; i += 2)
                {
                    xml.Append("<UrlList Value=\"" + area[i] + "\" Key=\"" + Encrypt(area[i + 1]) + "\" />");
                }
                xml.Append("</AreaList>");
            }
            File.WriteAllText(Path.Combine(data, "UPconfig.xml"), xml.Append("</Config>").ToString());
            // The path is joined with a backslash rather than Path.Combine, to match the form of
            // the program's own paths.
            return data + "\\UPconfig.xml";
        }

        /// <summary>
        /// DES with both key and IV set to the 8 ASCII bytes of "pass1234", in the default CBC mode
        /// with PKCS7 padding. The ciphertext is returned as uppercase hex without dashes.
        /// </summary>
        private static string Encrypt(string text)
        {
            DESCryptoServiceProvider des = new DESCryptoServiceProvider();
            des.Key = des.IV = Encoding.ASCII.GetBytes("pass1234");
            byte[] plain = Encoding.UTF8.GetBytes(text);
            return BitConverter.ToString(des.CreateEncryptor().TransformFinalBlock(plain, 0, plain.Length)).Replace("-", "");
        }

        [Fact]
        public void TelneRa_Init_ReadsSettings_KeepsChosenArea_AndRefusesMissingFile()
        {
            // UpConfig is one instance for the whole process, so each test sets every field it
            // relies on.
            UpConfig cfg = UpConfig.Instance;
            cfg.ConfigPath = WriteConfig(new[] { "A1", "rsync", "http://127.0.0.1:1/a" }, new[] { "A2", "http", "http://127.0.0.1:2/b" });
            cfg.MainArea = ""; // the settings are one instance per process: no area chosen yet
            Assert.True(cfg.Init());
            Assert.Equal("TelneRa", cfg.AppName);
            Assert.Equal(64, cfg.PackageSize);
            Assert.Equal("update", cfg.PassWord);
            // With no area chosen, Init leaves MainArea empty.
            Assert.Equal("", cfg.MainArea);
            Assert.Equal(new[] { "A1", "A2" }, cfg.Arealst.Keys.ToArray());

            // Choosing A2 switches UrlList to the routes of A2.
            cfg.SetMainArea("A2");
            Assert.Equal("http://127.0.0.1:2/b", cfg.UrlList["http"]);
            // A second Init keeps the chosen area and loads only that area's routes.
            Assert.True(cfg.Init());
            Assert.Equal("A2", cfg.MainArea);
            Assert.Equal(new[] { "http" }, cfg.UrlList.Keys.ToArray());

            // A file that does not exist makes Init return false. Dialogs closes any message box
            // it opens.
            cfg.ConfigPath = data + "\\missing.xml";
            using (new Dialogs(DialogResult.OK))
                Assert.False(cfg.Init());
        }

        [Fact]
        public void TelneRa_CheckNetwork_PicksTheAnsweringRoute()
        {
            UpConfig cfg = UpConfig.Instance;
            // The http route points at a port just released, where nothing answers. The rsync
            // route is the live SOAP service.
            cfg.ConfigPath = WriteConfig(new[] { "A1", "http", "http://127.0.0.1:" + FreePort() + "/update", "rsync", SoapUrl });
            Assert.True(cfg.Init());
            // Socket use is turned off and MainUrl is cleared, so CheckNetwork has to choose a
            // route itself.
            cfg.IsUseSocket = false;
            cfg.MainUrl = "";
            Assert.True(cfg.CheckNetwork());
            // The route that answered becomes MainUrl.
            Assert.Equal(SoapUrl, cfg.MainUrl);
        }

        [Fact]
        public void TelneRa_CheckHasUpdate_ListsNewerPackages_OverSoapAndSocket()
        {
            File.WriteAllText(Path.Combine(data, "packages", "1.0.6.0_a.exe"), "a");
            File.WriteAllText(Path.Combine(data, "packages", "1.0.7.0_b.exe"), "b");
            UpConfig cfg = UpConfig.Instance;
            cfg.ConfigPath = WriteConfig(new[] { "A1", "rsync", SoapUrl });
            Assert.True(cfg.Init());
            cfg.IsUseSocket = false;
            // The word that sends the listing to the service is a hidden string: with the stand-in its marker,
            // carried here in the URL's fragment.
            string route = MemoryPatcher.DecodeResourceString(8390);
            cfg.MainUrl = SoapUrl + route;
            cfg.CurrentVersion = "1.0.6.0";
            using (MainForm form = new MainForm())
            {
                Assert.True(form.CheckHasUpdate());
                // The first listed row's ID is the newer package's file name.
                Assert.Equal("1.0.7.0_b.exe", MainForm.GetUpdateLst()[0]["ID"]);
                cfg.CurrentVersion = "1.0.7.0";
                // At the newest version, no update is reported.
                Assert.False(form.CheckHasUpdate());

                cfg.CurrentVersion = "1.0.0.0";
                cfg.IsUseSocket = true;
                // A socket route in the form "TLS-ACA:URI=host:port NAME=rsync", on the port after
                // the server's HTTP port, followed by the same route suffix.
                cfg.MainUrl = "TLS-ACA:URI=" + new Uri(server.BaseUrl).Host + ":" + (new Uri(server.BaseUrl).Port + 1) + " NAME=rsync" + route;
                Assert.Equal(2, MainForm.GetUpdateLst().Count);

                cfg.IsUseSocket = false;
                cfg.MainUrl = SoapUrl + route;
                // With the wrong password the listing fails with an exception.
                cfg.PassWord = "wrong";
                Assert.ThrowsAny<Exception>(() => form.CheckHasUpdate());
            }
        }

        [Fact]
        public void TelneRa_SocketRequest_CarriesTheBodyAfterItsByteLength()
        {
            // SocketHelper's static BuildRequestBody is reached by reflection, from the assembly
            // that holds MainForm.
            MethodInfo build = typeof(MainForm).Assembly.GetType("App.Updates.Network.SocketHelper").GetMethod("BuildRequestBody");
            string body = "<xiaqu>新疆</xiaqu>";
            // Content-Length counts UTF-8 bytes: 7 for "<xiaqu>", 6 for "新疆" and 8 for "</xiaqu>"
            // make 21, against 17 characters.
            Assert.Equal("POST / HTTP/1.1\r\nContent-Length: 21\r\n\r\n" + body, build.Invoke(null, new object[] { "", body }));
        }

        [Fact]
        public void TelneRa_DownloadFile_ResumesAndChecksMd5()
        {
            // 5000 bytes from a fixed seed, the same on every run.
            byte[] package = new byte[5000];
            new Random(4).NextBytes(package);
            File.WriteAllBytes(Path.Combine(data, "packages", "1.0.7.0_b.exe"), package);
            UpConfig cfg = UpConfig.Instance;
            cfg.IsUseSocket = false;
            cfg.PackageSize = 1;
            // The query the code appends to the route is made of hidden strings (a URL fragment with the
            // stand-in), so the route itself names the package; the row holds the columns the code reads.
            cfg.MainUrl = server.BaseUrl + "/update/files/1.0.7.0_b.exe";
            DataTable row = new DataTable();
            foreach (int id in new[] { 9822, 9842, 9860 })
            {
                row.Columns.Add(MemoryPatcher.DecodeResourceString(id));
            }
            row.Rows.Add("", "", "");
            string target = Path.Combine(data, "download.exe");
            // The expected checksum is the MD5 hash of the whole package in base64.
            string md5 = Convert.ToBase64String(MD5.Create().ComputeHash(package));
            using (MainForm form = new MainForm())
            {
                form.SelectedPackage = row.DefaultView[0];
                // The first 2000 bytes are already on disk, so the download resumes there and must
                // end with all 5000 bytes matching.
                File.WriteAllBytes(target, package.Take(2000).ToArray());
                Assert.True(form.DownloadFile(package.Length, target, md5));
                Assert.Equal(package, File.ReadAllBytes(target));

                File.Delete(target);
                // Dropping the first character of the checksum makes it wrong: the call returns
                // false and the downloaded file is removed.
                Assert.False(form.DownloadFile(package.Length, target, md5.Substring(1)));
                Assert.False(File.Exists(target));
            }
        }

        // 002 reads its settings from the host's configuration and its localFiles.xml from
        // Application.StartupPath, the folder of this test host: both are pointed at the stand-in here and
        // localFiles.xml is put back afterwards.
        private SYRIVO.ClientTender.Update.Update OpenUpdate(string localVersion, string serverVersion)
        {
            NameValueCollection settings = ConfigurationManager.AppSettings;
            // AppSettings is read-only. Clearing the collection's non-public IsReadOnly flag by
            // reflection lets the test set the three URLs that the updater reads.
            typeof(NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(settings, false, null);
            settings["DownloadUrl"] = server.BaseUrl + "/client/version";
            settings["FileName"] = server.BaseUrl + "/client/filename";
            settings["GetFile"] = server.BaseUrl + "/client/files/";
            // client.version holds the version the server offers.
            File.WriteAllText(Path.Combine(data, "client.version"), serverVersion);
            // localFiles.xml records the installed version in a single file element.
            File.WriteAllText(LocalFiles, "<files><file>" + localVersion + "</file></files>");
            SYRIVO.ClientTender.Update.Update form = new SYRIVO.ClientTender.Update.Update();
            form.Show();
            // One pass of the message loop after Show, before the test reads the form.
            Application.DoEvents();
            return form;
        }

        private static string LocalFiles { get { return Path.Combine(Application.StartupPath, "localFiles.xml"); } }

        /// <summary>
        /// Saves the bytes of localFiles.xml and puts them back afterwards, or deletes the file if
        /// there was none, even when the test fails.
        /// </summary>
        private void WithLocalFilesKept(Action test)
        {
            byte[] kept = File.Exists(LocalFiles) ? File.ReadAllBytes(LocalFiles) : null;
            try
            {
                test();
            }
            finally
            {
                if (kept != null) File.WriteAllBytes(LocalFiles, kept); else File.Delete(LocalFiles);
            }
        }

        [Fact]
        public void Update_Load_OffersNewerVersion_OrSaysUpToDate()
        {
            WithLocalFilesKept(() =>
            {
                using (Form form = OpenUpdate("1.0.0.0", "2.0.0.0"))
                {
                    // A newer version gives one row: the program name, the new version and the
                    // state 未下载.
                    ListViewItem item = Find<ListView>(form, "listView").Items.Cast<ListViewItem>().Single();
                    Assert.Equal(new[] { "TenderApp.ClientForm.exe", "2.0.0.0", "未下载" }, item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(x => x.Text));
                }
                using (Form form = OpenUpdate("1.0.9.0", "1.0.10.0"))
                {
                    Assert.Equal("1.0.10.0", Find<ListView>(form, "listView").Items.Cast<ListViewItem>().Single().SubItems[1].Text);
                }
                // With equal versions the list stays empty, the state reads 无更新列表 and the download
                // button is hidden.
                using (Form form = OpenUpdate("2.0.0.0", "2.0.0.0"))
                {
                    Assert.Empty(Find<ListView>(form, "listView").Items);
                    Assert.Equal("无更新列表", Find<Label>(form, "lalState").Text);
                    Assert.False(Find<Control>(form, "btnDown").Visible);
                }
            });
        }

        /// <summary>Updates from 1.0.0.0 to 2.0.0.0 as the user does (next until 完成); the state shown at the end.</summary>
        private string Download()
        {
            using (Form form = OpenUpdate("1.0.0.0", "2.0.0.0"))
            {
                // btnDown is found as a Control and clicked through IButtonControl.
                Control next = Find<Control>(form, "btnDown");
                ((IButtonControl)next).PerformClick();
                // Pumps messages for up to 30 seconds until the button reads 完成. The state label
                // is read whether or not that happened.
                DateTime end = DateTime.Now.AddSeconds(30);
                while (next.Text != "完成" && DateTime.Now < end)
                {
                    Application.DoEvents();
                }
                return Find<Label>(form, "lalState").Text;
            }
        }

        [Fact]
        public void Update_Download_UnzipsOverTheAppFolder_AndSavesTheVersion()
        {
            // A file with a unique name goes into the client package, so its install into
            // StartupPath can be checked and then removed.
            string name = "updater-test-" + Guid.NewGuid().ToString("N") + ".txt";
            string installed = Path.Combine(Application.StartupPath, name), dir = Path.GetFileNameWithoutExtension(name);
            File.WriteAllText(Path.Combine(data, "client", name), "new client file");
            WithLocalFilesKept(() =>
            {
                try
                {
                    Assert.Equal("更新成功！", Download());
                    Assert.Equal("new client file", File.ReadAllText(installed));
                    // The Update working folder must not be left behind in the program folder.
                    Assert.False(Directory.Exists(Path.Combine(Application.StartupPath, "Update")));
                    XmlDocument doc = new XmlDocument();
                    doc.Load(LocalFiles);
                    // localFiles.xml must now record the new version, 2.0.0.0.
                    Assert.Equal("2.0.0.0", doc.SelectSingleNode("//file").InnerText);

                    // A folder of the package that already exists in the program folder cannot be moved there.
                    Directory.CreateDirectory(Path.Combine(data, "client", dir));
                    File.WriteAllText(Path.Combine(data, "client", dir, "x.txt"), "x");
                    // A folder of the same name already in StartupPath makes the update fail, and
                    // the recorded version must stay at 1.0.0.0.
                    Directory.CreateDirectory(Path.Combine(Application.StartupPath, dir));
                    Assert.Equal("更新失败！", Download());
                    doc.Load(LocalFiles);
                    Assert.Equal("1.0.0.0", doc.SelectSingleNode("//file").InnerText);
                }
                finally
                {
                    // Removes the installed file, the test folder and any Update folder, so later
                    // runs start clean.
                    File.Delete(installed);
                    foreach (string left in new[] { dir, "Update" })
                    {
                        if (Directory.Exists(Path.Combine(Application.StartupPath, left))) Directory.Delete(Path.Combine(Application.StartupPath, left), true);
                    }
                }
            });
        }
    }
}
