/*
 * Turns a subcommand and its positional arguments into the key/value dictionaries that
 * QuaroNex.Functions methods take, calls one method, prints each entry of the returned list on its
 * own line, and exits 0 when the first entry is "N". Each case's when clause needs an exact
 * argument count, counting the subcommand itself, so a wrong count falls to the usage text and
 * exit 2. The msg case is different: it writes a message with send_Msg, reads it back with
 * read_Msg from the same folder, and builds its result list itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using QuaroNex;

/// <summary>
/// quaronex save &lt;SourceFile&gt; &lt;DestinationFile&gt; &lt;OpenFileTempName&gt; &lt;TempFolder&gt;
/// quaronex install &lt;appPath&gt; &lt;validFormat&gt; &lt;OpenFileFilter&gt; &lt;fileView&gt; &lt;icon&gt;
/// quaronex download &lt;platformUrl&gt; &lt;SilentId&gt;   (component platform: stubs/ComponentPlatform)
/// quaronex msg &lt;folder&gt; &lt;content&gt;
/// Calls QuaroNex.Functions as its host does and prints the returned list ("N" = done).
/// </summary>
static class QuaroNexExample
{
    public static int Run(string[] args)
    {
        Functions functions = new Functions();
        List<string> result;
        switch (args.Length > 0 ? args[0] : "")
        {
            case "save" when args.Length == 5:
                result = functions.SaveProject(new Dictionary<string, string> {
                    { "SourceFile", args[1] }, { "DestinationFile", args[2] }, { "OpenFileTempName", args[3] }, { "TempFolder", args[4] } });
                break;
            case "install" when args.Length == 6:
                // The suite's installer makes this key; InstallFile records its install data under it.
                Registry.ClassesRoot.CreateSubKey(@"Licenses\3ba222ce-19be-4fbf-a96e-e9d902082b3a").Close();
                // The one icon argument, args[5], fills all six icon keys, so every file kind gets
                // the same icon.
                result = functions.InstallFile(new Dictionary<string, string> {
                    { "validFormat", args[2] }, { "OpenFileFilter", args[3] }, { "fileView", args[4] }, { "appPath", args[1] },
                    { "ztbzbIcon", args[5] }, { "ztbdyIcon", args[5] }, { "ztbbdIcon", args[5] }, { "ztbTbIcon", args[5] },
                    { "ztbNTbIcon", args[5] }, { "ztbEtbpIcon", args[5] } });
                break;
            case "download" when args.Length == 3:
                // args[1], which the usage text calls platformUrl, is passed under the key
                // QueryToken, while platformCode and curQDDLLName are fixed to "example".
                result = functions.SilentDownLoadAssembly(new Dictionary<string, string> {
                    { "SilentId", args[2] }, { "QueryToken", args[1] }, { "platformCode", "example" },
                    { "curQDDLLGuid", Guid.Empty.ToString() }, { "curQDDLLName", "example" } });
                break;
            case "msg" when args.Length == 3:
                functions.send_Msg(new Alvorio.ZTB.QingBiao.Common.InteraInfo { LogFilePath = args[1], TaskName = "example", Content = args[2], Message = 1 });
                // The list starts with a literal "N", so the msg case always exits 0 and prints
                // whatever read_Msg returns under it.
                result = new List<string> { "N", functions.read_Msg(args[1]) };
                break;
            default:
                Console.Error.WriteLine("usage: quaronex save <SourceFile> <DestinationFile> <OpenFileTempName> <TempFolder>\n" +
                    "       quaronex install <appPath> <validFormat> <OpenFileFilter> <fileView> <icon>\n" +
                    "       quaronex download <platformUrl> <SilentId>\n       quaronex msg <folder> <content>");
                return 2;
        }
        Console.WriteLine(string.Join(Environment.NewLine, result));
        return result[0] == "N" ? 0 : 1;
    }
}
