// 001: RalroTec.exe (file viewing tool) and TorveRex.Bizlogic: unpacking tender, control-price and bid files,
// the local web interface (CA key requests, loopback check), batch signing and static files, language, MsgTips, About.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using Nancy.Hosting.Self;
using Newtonsoft.Json.Linq;
using RalroTec;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;
using Xunit;
using static ClientTender.Tests.TestForms;

namespace ClientTender.Tests
{
    /// <summary>
    /// The collection name puts every test class marked "RalroTec" into one xUnit collection, so
    /// their tests run one at a time. They share the static host, the settings singletons and the
    /// current language.
    /// </summary>
    [Collection("RalroTec")]
    public class RalroTecTests
    {
        /// <summary>
        /// Guards the one-time start, so tests that call Start together still create a single host.
        /// </summary>
        private static readonly object initLock = new object();
        /// <summary>
        /// Null until the first Start. After that it keeps running, since nothing in this class
        /// stops it, and later calls return at once.
        /// </summary>
        private static NancyHost host;

        /// <summary>Settings, CA type and the local web interface, as RalroTec.Program starts them.</summary>
        private static void Start()
        {
            lock (initLock)
            {
                // A non-null host means the database, CA type and web interface are already set
                // up, so the block below runs once per process.
                if (host != null) return;
                // Under dotnet test, Application.StartupPath is the test host's folder, not the output folder:
                // the settings database is put there as the build puts it beside RalroTec.exe.
                string db = Path.Combine(Application.StartupPath, "BasicDB", "ZJOpenGC.db3");
                Directory.CreateDirectory(Path.GetDirectoryName(db));
                // Overwrite is true, so a copy left in the test host's folder by an earlier run is
                // replaced with the one from the build output.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BasicDB", "ZJOpenGC.db3"), db, true);
                // InitDB runs only after the copy, so it opens the database just placed under
                // StartupPath.
                BasicDB.Instance.InitDB();
                iWebContext.Instance.Dic_Param["CAType"] = "1";
                WebNetBiz.InitCaType();
                // Binding port 0 makes the system pick a free loopback port. The listener is
                // stopped at once, and only its number is kept for the Nancy host.
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                // Post and the static-file download build their requests from PDFBaseUrl, so the
                // host must listen on exactly this URL.
                TBContext.Instance.PDFBaseUrl = "http://127.0.0.1:" + port;
                host = new NancyHost(new CustomBootstrapper(), new HostConfiguration(), new Uri(TBContext.Instance.PDFBaseUrl));
                host.Start();
            }
        }

        /// <summary>
        /// Each call makes a new, empty folder under the temp path, named by a GUID in "N" form (32
        /// hex digits, no dashes), so tests never share output folders.
        /// </summary>
        private static string TempDir()
        {
            string dir = Path.Combine(Path.GetTempPath(), "ralrotec-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>
        /// Builds a zip in memory, with entries in the order given. IsUnicodeText stores entry
        /// names as UTF-8, so names such as 招标文件.pdf survive.
        /// </summary>
        private static byte[] Zip(params Tuple<string, byte[]>[] entries)
        {
            var ms = new MemoryStream();
            // Disposing the ZipOutputStream finishes the archive and closes ms. ToArray still
            // works on a closed MemoryStream, which is why it is read after the using block.
            using (var zip = new ZipOutputStream(ms))
            {
                foreach (var e in entries)
                {
                    zip.PutNextEntry(new ZipEntry(e.Item1) { IsUnicodeText = true });
                    zip.Write(e.Item2, 0, e.Item2.Length);
                }
            }
            return ms.ToArray();
        }

        /// <summary>
        /// Pairs an entry name with its text as UTF-8 bytes; GetBytes adds no byte order mark.
        /// </summary>
        private static Tuple<string, byte[]> Entry(string name, string text) { return Tuple.Create(name, Encoding.UTF8.GetBytes(text)); }

        /// <summary>
        /// Makes the PBZB.xml header: project P01, section BD01 (the folder that Unpacked looks
        /// for), and one tender document named 招标文件.pdf. Only BiaoDuanType varies.
        /// </summary>
        private static string Pbzb(string biaoDuanType)
        {
            return "<XiangMuInfo XiangMuBM=\"P01\" XiangMuMC=\"测试项目\" BiaoDuanBM=\"BD01\" BiaoDuanMC=\"一标段\" BiaoDuanType=\"" + biaoDuanType + "\">"
                + "<BiaoShu><ZBFileTender><ZBFile FileName=\"招标文件.pdf\" RealName=\"招标文件\" FileType=\"1\" FileLX=\"1\" TenderLx=\"1\" SignatureType=\"\" />"
                + "</ZBFileTender></BiaoShu></XiangMuInfo>";
        }

        /// <summary>
        /// Writes the schema inline with the data, so the reader can rebuild column types, such as
        /// the byte[] BinFile column, instead of treating every value as text.
        /// </summary>
        private static string DataSetXml(DataSet ds)
        {
            var sw = new StringWriter();
            ds.WriteXml(sw, XmlWriteMode.WriteSchema);
            return sw.ToString();
        }

        /// <summary>
        /// Runs a FileExport command on an STA thread the way a user answers it: the folder dialog gets
        /// saveDir, message boxes are closed; "Explorer" is a script on PATH that records what it was asked to open.
        /// </summary>
        private static string RunExport(Action<FileExport> export, string saveDir)
        {
            // bin is a fresh folder holding the Explorer script and the log it writes.
            string bin = TempDir(), log = Path.Combine(bin, "explorer.log");
            // The script writes its first argument, with no newline, to explorer.log. The log path
            // is single-quoted inside the script.
            File.WriteAllText(Path.Combine(bin, "Explorer"), "#!/bin/sh\nprintf '%s' \"$1\" > '" + log + "'\n");
            // Waiting for chmod to exit ensures the script is executable before the export can
            // start it.
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(bin, "Explorer")).WaitForExit();
            // bin goes first on PATH, so a lookup of "Explorer" finds the script before anything
            // else of that name. PATH stays changed for the rest of the process.
            Environment.SetEnvironmentVariable("PATH", bin + ":" + Environment.GetEnvironmentVariable("PATH"));
            // Holds an exception from the STA thread, so it can be rethrown on the calling thread,
            // where Assert.ThrowsAny can see it.
            Exception error = null;
            // WinForms dialogs need an STA thread. Dialogs is created on that same thread, so its
            // timer ticks run in the message loop that the export's modal dialogs pump.
            var thread = new Thread(() =>
            {
                // OK answers every message box, and saveDir is the only path queued, for the
                // folder dialog.
                using (new Dialogs(DialogResult.OK, saveDir))
                    try { export(new FileExport()); } catch (Exception e) { error = e; }
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) throw error;
            // Explorer runs as a separate process, so its log may appear only after the export
            // returns. This polls up to 50 times at 100 ms, about 5 seconds.
            for (int i = 0; i < 50 && !File.Exists(log); i++) Thread.Sleep(100);
            // Backslashes become slashes so the result compares with paths on this system. The
            // result is null if the script never ran.
            return File.Exists(log) ? File.ReadAllText(log).Replace('\\', '/') : null;
        }

        /// <summary>
        /// Single throws unless the export created exactly one folder in saveDir. The section
        /// folder BD01 is expected inside it.
        /// </summary>
        private static string Unpacked(string saveDir)
        {
            return Path.Combine(Directory.GetDirectories(saveDir).Single(), "BD01");
        }

        [Fact]
        public void TenderFileUnpacksDocumentsAndBillAndDamagedFileIsRefused()
        {
            Start();
            // The archive holds the PBZB header, the bill as EcoMain.xml and the PDF that the
            // header names.
            string dir = TempDir(), file = Path.Combine(dir, "a.XJZF"), save = TempDir();
            File.WriteAllBytes(file, Zip(Entry("PBZB.xml", Pbzb("1")), Entry("EcoMain.xml", "<JingJiBiao><QdCS>1</QdCS></JingJiBiao>"),
                Entry("招标文件.pdf", "%PDF-1.4 tender")));
            string opened = RunExport(x => x.ExpZBOrDYFile(file), save);

            string target = Unpacked(save);
            Assert.Equal("%PDF-1.4 tender", File.ReadAllText(Path.Combine(target, "招标文件.pdf")));
            // EcoMain.xml comes out renamed to 工程量清单.xml.
            Assert.Contains("QdCS", File.ReadAllText(Path.Combine(target, "工程量清单.xml")));
            // The folder given to Explorer must be the parent of BD01 or a folder below it.
            Assert.StartsWith(Path.GetDirectoryName(target), opened);

            string damaged = Path.Combine(dir, "b.XJZF"), save2 = TempDir();
            // Plain text, not a zip, so the file cannot be read as a tender file.
            File.WriteAllText(damaged, "not a tender file");
            Exception ex = Assert.ThrowsAny<Exception>(() => RunExport(x => x.ExpZBOrDYFile(damaged), save2));
            Assert.Contains("无法解析", ex.Message);
            // A refused file must leave save2 empty, with no partly unpacked folder.
            Assert.Empty(Directory.GetDirectories(save2));
        }

        [Fact]
        public void ControlPriceFileUnpacksDocumentsAndControlPrice()
        {
            Start();
            // bd.xml lists the documents in table BDFile by FileName and TenderLx; this file has
            // one row.
            var ds = new DataSet("BD");
            DataTable t = ds.Tables.Add("BDFile");
            t.Columns.Add("FileName");
            t.Columns.Add("TenderLx");
            t.Rows.Add("编制说明.pdf", "1");
            string file = Path.Combine(TempDir(), "a.XJBD"), save = TempDir();
            // In a control-price file, documents sit under BD/BiaoShu and the price under
            // BD/JingJibiao.
            File.WriteAllBytes(file, Zip(Entry("PBZB.xml", Pbzb("1")), Entry("BD/bd.xml", DataSetXml(ds)),
                Entry("BD/BiaoShu/编制说明.pdf", "%PDF-1.4 bd"), Entry("BD/JingJibiao/Echo.xml", "<JingJiBiao Total=\"100\" />")));
            RunExport(x => x.ExpBDFile(file), save);

            string target = Unpacked(save);
            Assert.Equal("%PDF-1.4 bd", File.ReadAllText(Path.Combine(target, "编制说明.pdf")));
            // The price XML from JingJibiao comes out as 标底文件.xml.
            Assert.Contains("Total=\"100\"", File.ReadAllText(Path.Combine(target, "标底文件.xml")));
        }

        [Fact]
        public void BidFileUnpacksZippedDocumentsAndLooseOnesAndSkipsFileLxMinusOne()
        {
            Start();
            // TBInfo.xml has two tables: XiangMuInfo names section BD01, and TBFileTender lists
            // the documents.
            var ds = new DataSet("TB");
            DataTable head = ds.Tables.Add("XiangMuInfo");
            head.Columns.Add("BiaoDuanBM");
            head.Rows.Add("BD01");
            DataTable t = ds.Tables.Add("TBFileTender");
            foreach (string c in new[] { "FileName", "TenderName", "FileLx", "FileCatalog" }) t.Columns.Add(c);
            // BinFile is typed byte[], so the schema written by DataSetXml marks it as binary and
            // it is read back as bytes.
            t.Columns.Add("BinFile", typeof(byte[]));
            // Columns in order: FileName, TenderName, FileLx, FileCatalog, BinFile. This document
            // comes zipped inside BinFile and is written under its TenderName.
            t.Rows.Add("投标函", "投标函.pdf", "1", "1", Zip(Entry("投标函.pdf", "%PDF-1.4 letter")));
            // This row has no BinFile, so its file is taken loose from BiaoShu/附件.doc in the outer
            // zip.
            t.Rows.Add("附件", "附件.doc", "2", "2", null);
            // FileLx "-1" with real content: the row must be skipped, not unpacked.
            t.Rows.Add("隐藏", "隐藏.pdf", "-1", "3", Zip(Entry("隐藏.pdf", "x")));
            string file = Path.Combine(TempDir(), "a.nXJTF"), save = TempDir();
            File.WriteAllBytes(file, Zip(Entry("TBInfo.xml", DataSetXml(ds)), Entry("BiaoShu/附件.doc", "attachment")));
            RunExport(x => x.ExpTBFile(file), save);

            string target = Unpacked(save);
            Assert.Equal("%PDF-1.4 letter", File.ReadAllText(Path.Combine(target, "投标函.pdf")));
            Assert.Equal("attachment", File.ReadAllText(Path.Combine(target, "附件.doc")));
            Assert.False(File.Exists(Path.Combine(target, "隐藏.pdf")));
        }

        /// <summary>POSTs one request to the local web interface from the given local address; the reply as JSON.</summary>
        private static JObject Post(string qrcodetype, object qrinfo = null, string fromAddress = "127.0.0.1")
        {
            // Any object given becomes qrinfo. qrcodetype is added or overwritten last, so it
            // always names the request.
            var info = JObject.FromObject(qrinfo ?? new { });
            info["qrcodetype"] = qrcodetype;
            // The request body has the shape {"body":{"qrinfo":{...}}}.
            byte[] body = Encoding.UTF8.GetBytes(new JObject { ["body"] = new JObject { ["qrinfo"] = info } }.ToString());
            var uri = new Uri(TBContext.Instance.PDFBaseUrl);
            using (var client = new System.Net.Sockets.TcpClient(new IPEndPoint(IPAddress.Parse(fromAddress), 0)))
            {
                client.Connect(IPAddress.Loopback, uri.Port);
                var stream = client.GetStream();
                // Content-Length counts UTF-8 bytes, not characters: 2000 copies of 标 are 6000
                // bytes. Connection: close makes the server end the connection, so ReadToEnd
                // returns.
                byte[] head = Encoding.ASCII.GetBytes("POST / HTTP/1.1\r\nHost: 127.0.0.1\r\nContent-Type: application/json\r\nContent-Length: "
                    + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
                string reply = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
                // The headers are dropped; the body is everything after the first blank line.
                string text = reply.Substring(reply.IndexOf("\r\n\r\n") + 4);
                // A JSON object is parsed. Any other body, such as a plain-text refusal, is
                // returned as text under "error".
                return text.StartsWith("{") ? JObject.Parse(text) : new JObject { ["error"] = text };
            }
        }

        [Fact]
        public void WebInterfaceGivesCertificateInfoAndMachineInfo()
        {
            Start();
            // The serial number in the reply must equal the one from the CA base that the
            // interface uses.
            var sn = Post("ClientSignCertSN")["body"]["qrinfo"]["certobject"];
            Assert.Equal(iWebContext.Instance.Cabase.GetCertSN(), (string)sn["sn"]);
            Assert.False(string.IsNullOrEmpty((string)Post("SignCert")["body"]["qrinfo"]["certobject"]["signcert"]));
            Assert.Equal(Dns.GetHostName(), (string)Post("HostName")["body"]["qrinfo"]["ext"]["HostName"]);
            // CAInit reports success as qrstatus "1".
            Assert.Equal("1", (string)Post("CAInit")["body"]["qrstatus"]);
            // A request of several kilobytes of Chinese text is read whole, every character intact.
            string text = new string('标', 2000);
            // The text goes out inside ext and must come back unchanged in the reply's ext.
            Assert.Equal(text, (string)Post("HostName", new { ext = new { text } })["body"]["qrinfo"]["ext"]["text"]);
        }

        [Fact]
        public void WebInterfaceSignsThenVerifiesAndRejectsChangedData()
        {
            Start();
            // Data travels base64-encoded in "org".
            string data = Convert.ToBase64String(Encoding.UTF8.GetBytes("投标报价 100"));
            var signed = Post("SignData", new { signatureobjects = new[] { new { org = data } } })["body"]["qrinfo"];
            string signature = (string)signed["signatureobjects"][0]["signed"], cert = (string)signed["certobject"]["signcert"];

            string other = Convert.ToBase64String(Encoding.UTF8.GetBytes("投标报价 999"));
            // Both objects carry the same signature and certificate; only the first carries the
            // data that was signed.
            var verified = Post("VerifyData", new { signatureobjects = new[] { new { org = data, cert, signed = signature }, new { org = other, cert, signed = signature } } });
            // desc is "1" for the matching data and "0" for the changed data.
            Assert.Equal("1", (string)verified["body"]["qrinfo"]["signatureobjects"][0]["desc"]);
            Assert.Equal("0", (string)verified["body"]["qrinfo"]["signatureobjects"][1]["desc"]);
        }

        [Fact]
        public void WebInterfaceEncryptsThenDecrypts()
        {
            Start();
            string data = Convert.ToBase64String(Encoding.UTF8.GetBytes("开标密钥"));
            var encrypted = Post("Encrypt", new { certobject = new { }, decryptobjects = new[] { new { org = data } }, ext = new { CertPath = "" } });
            string cipher = (string)encrypted["body"]["qrinfo"]["decryptobjects"][0]["encryed"];
            // The ciphertext, read from "encryed", must differ from the input.
            Assert.NotEqual(data, cipher);
            var decrypted = Post("Decrypt", new { decryptobjects = new[] { new { encryed = cipher } } });
            // Decrypting needs only the ciphertext and must give back the original base64 string.
            Assert.Equal(data, (string)decrypted["body"]["qrinfo"]["decryptobjects"][0]["org"]);
        }

        [Fact]
        public void WebInterfaceChecksThePinAndRefusesOtherHosts()
        {
            Start();
            // The result comes back as the text "True" or "False" in ext.pwd: "111111" is accepted
            // and "123456" refused.
            Assert.Equal("True", (string)Post("CheckPin", new { ext = new { pwd = "111111" } })["body"]["qrinfo"]["ext"]["pwd"]);
            Assert.Equal("False", (string)Post("CheckPin", new { ext = new { pwd = "123456" } })["body"]["qrinfo"]["ext"]["pwd"]);
            Assert.Equal("access denied.", (string)Post("HostName", null, "127.0.0.2")["error"]);
            // A failure on the STA thread (no LicenseKey) fails the request instead of escaping that thread.
            Assert.Contains("LicenseKey", (string)Post("QianZhangInfo", new { ext = new { PDFType = "X" } })["error"]);
        }

        [Fact]
        public void BatchSigningSealsPdfInPdfSpaceAndStaticFilesAreServed()
        {
            Start();
            // The PDF must sit in ROOT_PATH/PDF_SPACE. A GUID file name keeps runs from clashing.
            string space = Path.Combine(TBContext.Instance.ROOT_PATH, TBContext.Instance.PDF_SPACE);
            Directory.CreateDirectory(space);
            string pdf = Path.Combine(space, Guid.NewGuid().ToString("N") + ".pdf");
            File.WriteAllText(pdf, "%PDF-1.4 bid");
            try
            {
                // SwitchPath turns the local path into a URL, and a download from that URL must
                // give the file's exact content.
                string url = new PDFShowHelper().SwitchPath(pdf, true);
                using (var web = new WebClient { Encoding = Encoding.UTF8 })
                    Assert.Equal("%PDF-1.4 bid", web.DownloadString(url));

                // BatchSign takes URLs, not paths, and must seal the PDF behind each URL in place.
                new Index().BatchSign(new List<string> { url });
                Assert.True(EpSignature.epsignature.api.EpSignatureApi.pdfHasSeal(pdf));
                // The file name must be recorded in the shared SignatureInfo text.
                Assert.Contains(Path.GetFileName(pdf), TBContext.Instance.SignatureInfo);
                // A URL that does not point at this host must be refused with an exception.
                Assert.ThrowsAny<Exception>(() => new Index().BatchSign(new List<string> { "http://elsewhere/a.pdf" }));
            }
            finally { File.Delete(pdf); }

            // A relative path, so FileViewTemp is created under the current directory. The host
            // must serve it at /FileViewTemp.
            Directory.CreateDirectory("FileViewTemp");
            File.WriteAllText(Path.Combine("FileViewTemp", "view.txt"), "temp view");
            using (var web = new WebClient())
                Assert.Equal("temp view", web.DownloadString(TBContext.Instance.PDFBaseUrl + "/FileViewTemp/view.txt"));
        }

        /// <summary>
        /// WinForms forms need an STA thread. The action runs on a new STA thread, and any
        /// exception is rethrown on the caller so xUnit reports it.
        /// </summary>
        private static void OnSta(Action action)
        {
            Exception error = null;
            var thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            thread.Join();
            if (error != null) throw error;
        }

        [Fact]
        public void LanguageSwitchTranslatesWindowAndIsKeptForNextStart()
        {
            Start();
            OnSta(() =>
            {
                try
                {
                    using (var form = new MainForm())
                    {
                        form.Show();
                        var menu = form.MainMenuStrip;
                        // Menu item 1 is the language menu: its second entry switches to English
                        // and its first back to Chinese.
                        var language = (ToolStripMenuItem)menu.Items[1];
                        language.DropDownItems[1].PerformClick();
                        Assert.Equal("File", form.MainMenuStrip.Items[0].Text);
                        Assert.Equal("Open file", ((ToolStripMenuItem)form.MainMenuStrip.Items[0]).DropDownItems[0].Text);
                        Assert.Equal("File Viewer", form.Text);
                        // The English choice is also saved as the default that the next start
                        // reads.
                        Assert.Equal(ResourceCulture.LanguageType.英文, ResourceCulture.GetDefaultLanguageType());

                        ((ToolStripMenuItem)form.MainMenuStrip.Items[1]).DropDownItems[0].PerformClick();
                        Assert.Equal("文件", form.MainMenuStrip.Items[0].Text);
                    }
                }
                finally
                {
                    // Restores Chinese as both the saved default and the current culture, even
                    // after a failure, because later tests expect Chinese texts such as 文档过大.
                    ResourceCulture.setDefaultLanguageType(ResourceCulture.LanguageType.中文);
                    ResourceCulture.SetCurrentCulture(ResourceCulture.LanguageType.中文);
                }
            });
        }

        [Fact]
        public void MsgTipsShowsCodedMessageWithValuesAndUnknownCodeFails()
        {
            Start();
            OnSta(() =>
            {
                // Code W002 with FileSize "20": the value is substituted into the description,
                // giving "超过 20M".
                using (var tips = new MsgTips("W002", new Dictionary<string, string> { { "FileSize", "20" } }))
                {
                    tips.Show();
                    Assert.Equal("W002:文档过大", Find<Label>(tips, "lblShowErrorT").Text);
                    Assert.Contains("超过 20M", Find<Label>(tips, "lblErrorDesp").Text);
                    // The tips picture must have a background image.
                    Assert.NotNull(Find<Control>(tips, "picTips").BackgroundImage);
                }
                // An unknown code fails in the constructor itself, before any window is shown.
                Assert.Throws<KeyNotFoundException>(() => new MsgTips("NO-SUCH-CODE"));
            });
        }

        [Fact]
        public void AboutShowsToolNameAndClosesWithOk()
        {
            // No Start call: the About form needs neither the settings database nor the web host.
            OnSta(() =>
            {
                using (var about = new AboutForm())
                {
                    about.Show();
                    Assert.Equal("文件查看工具 V1.0", Find<Label>(about, "label1").Text);
                    var ok = Find<Button>(about, "btnOK");
                    // btnOK is the AcceptButton, so pressing Enter clicks it as well.
                    Assert.Same(ok, about.AcceptButton);
                    ok.PerformClick();
                    // Clicking OK sets DialogResult to OK.
                    Assert.Equal(DialogResult.OK, about.DialogResult);
                }
            });
        }
    }
}
