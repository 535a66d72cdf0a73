// 010 LorroLin and the client's start TenderApp.ClientForm, for both region plug-ins (福建省 MeltaLor, 新疆 RenbeZa):
// the plug-in the settings choose, the home form's modules (new project, open, view the tender file with its scoring
// method, clarification import, unpack tender/clarification files, bill export, company record sync against the
// member service stand-in stubs/MemberService) and the suffix dialog; the certificate mode a project opens with, a
// tender of two sections and the start with a tender file (Project mode).
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Zip;
using LorroLin;
using LorroLin.Context;
using LorroLin.ExpFile;
using LorroLin.Reg;
using TorveRex.Bizlogic.global;
using TorveRex.UI;
using Xunit;
using static ClientTender.Tests.TestForms;

namespace ClientTender.Tests
{
    /// <summary>
    /// All tests here share the "LorroLin" xUnit collection, so xUnit runs them one at a time. They
    /// need that because each one uses the process-wide TBContext.Instance, the settings database
    /// under Application.StartupPath and the PATH variable.
    /// </summary>
    [Collection("LorroLin")]
    public class LorroLinTests : IDisposable
    {
        /// <summary>
        /// The field is static because xUnit builds a new instance for every test. The first
        /// constructor starts the member service and every later test reuses the same one and its
        /// port.
        /// </summary>
        private static MemberService.MemberService service;
        /// <summary>
        /// Every test instance gets its own temp folder, named with a fresh guid. Tender, project
        /// and export files therefore never leak between tests, and Dispose deletes the folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "lorrolin-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This is the home form that Start shows. Dispose closes it, and the test that runs the
        /// client's own Main sets it to null first.
        /// </summary>
        private frmHomeBase home;

        /// <summary>
        /// Runs before every test. It makes the folder, starts the member service only on first
        /// use, and puts the Explorer script ahead of everything else on PATH.
        /// </summary>
        public LorroLinTests()
        {
            Directory.CreateDirectory(dir);
            if (service == null)
            {
                // Binding to port 0 makes the OS pick a free loopback port. The listener is
                // stopped at once so that the member service can bind that port number itself.
                var probe = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                // The service reads its members from members.xml in the test output's
                // MemberServiceData folder. The login tests depend on the hy001 record held there.
                service = new MemberService.MemberService(port, Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MemberServiceData", "members.xml"));
            }
            // Explorer, which the exports open, is a script here that notes its argument.
            File.WriteAllText(Path.Combine(dir, "Explorer"), "#!/bin/sh\nprintf '%s' \"$*\" > '" + Path.Combine(dir, "explorer.log") + "'\n");
            // The script must be executable before any export tries to launch it, so the test
            // waits for chmod to exit. The shebang, chmod and the ':' PATH separator all assume a
            // Unix-like system.
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "Explorer")).WaitForExit();
            // Putting the test folder first makes this script win over any other Explorer found
            // later on the path.
            Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>
        /// Closing the home form and any open project means the next test starts with a shared
        /// context that holds no current project. An error while deleting the folder, such as a
        /// file still held open, is swallowed.
        /// </summary>
        public void Dispose()
        {
            if (home != null)
                home.Dispose();
            if (TBContext.Instance.ProjectFileInfo.CurrentProject != null)
                TBContext.Instance.ProjectFileInfo.CloseProject();
            try { Directory.Delete(dir, true); } catch { }
        }

        /// <summary>
        /// Short name for the one context object that the code under test reads and writes.
        /// </summary>
        private static TBContext Context { get { return TBContext.Instance; } }

        /// <summary>As the client starts: the settings (their area set to area), the area's plug-in, the home form.</summary>
        private void Start(string area)
        {
            // Fresh ZJOpenGC.db3 and Project.db3 are copied over the old ones on every Start. This
            // undoes earlier edits, such as the suffix row inserted by the last test, and the
            // second region's settings.
            string basic = Path.Combine(Application.StartupPath, "BasicDB");
            Directory.CreateDirectory(basic);
            foreach (string db in new[] { "ZJOpenGC.db3", "Project.db3" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BasicDB", db), Path.Combine(basic, db), true);
            // Two settings are written: the area, and the member service address taken from
            // service.Url.
            using (var conn = new SQLiteConnection("Data Source=" + Path.Combine(basic, "ZJOpenGC.db3")))
            {
                conn.Open();
                // The area, and the member service at the stand-in's port.
                foreach (var setting in new[] { Tuple.Create("SoftWareArea", area), Tuple.Create("WebServiceIP", service.Url) })
                {
                    // This is an update only, so it changes a setting whose row already exists in
                    // Frame_Config and does nothing for a missing name.
                    var cmd = new SQLiteCommand("update Frame_Config set ConfigValue=@v where ConfigName=@n", conn);
                    // Values are stored encrypted with Trip3DES, with the setting's name passed as
                    // the second argument, the same form in which the client reads them back.
                    cmd.Parameters.AddWithValue("@v", new AlvorioWinLib.Common.Trip3DES().EncryptString(setting.Item2, setting.Item1));
                    cmd.Parameters.AddWithValue("@n", setting.Item1);
                    cmd.ExecuteNonQuery();
                }
            }
            // InitDB must run after the settings are written because it reads them. LoadRegion
            // then loads the plug-in assembly for SoftWareArea, which the first test identifies by
            // its assembly name.
            BasicDB.Instance.InitDB();
            UIContext.LoadRegion(BasicDB.Instance.SoftWareArea);
            // A project left open by an earlier Start in the same test is closed before the new
            // home form is made.
            if (Context.ProjectFileInfo.CurrentProject != null)
                Context.ProjectFileInfo.CloseProject();
            // The field now points to this new home form, which is the one the tests drive and
            // Dispose closes.
            home = new frmHomeBase { TBContext = Context };
            home.Show();
        }

        /// <summary>
        /// A tender (root ZBFile, guid G0) or clarification file (DYFile) of bid section BD01 as the region reads it: 新疆
        /// the zip package, 福建省 the XML form holding the package. edit changes its PBZB.xml.
        /// </summary>
        private string TenderFile(string area, string root, string guid, string letter, Func<string, string> edit = null)
        {
            // Builds the PBZB.xml, whose AreaName is XJ for 新疆 and FJ otherwise and whose ZBGuid
            // is guid. It holds one scoring method, one tender document and two bid materials. The
            // letter carries its text base64-encoded in FileBase64 and needs a seal; the
            // construction design has no content. It also has one technical scoring item mapped to
            // catalog 1.02, plus the bill.
            string pbzb = "<XiangMuInfo XiangMuBM=\"P01\" XiangMuMC=\"测试项目\" BiaoDuanBM=\"BD01\" BiaoDuanMC=\"一标段\" BiaoDuanType=\"1\" JianSheDW=\"建设单位\""
                + " ZhaoBiaoDL=\"代理公司\" ProjectType=\"1\" UseZBTempCode=\"TPL01\" UseZBTempName=\"施工招标\" AreaName=\"" + (area == "新疆" ? "XJ" : "FJ") + "\" ZBGuid=\"" + guid + "\" Version=\"2.0\">"
                + "<ZBRPublicKey CAType=\"1\">AQID</ZBRPublicKey><ZBREncryptPublicKey>" + ClientBizlogicTests.TendererCert + "</ZBREncryptPublicKey>"
                + "<BiaoShu><PFMethod><PBBFSet PBBFCode=\"bzbZHPG\" TechAB=\"0\" IsAllowZGYS=\"0\" TechPFLX=\"1\" /></PFMethod>"
                + "<ZBFileTender><ZBFile FileName=\"招标文件.pdf\" RealName=\"招标文件.pdf\" FileType=\"1\" FileLX=\"1\" TenderLx=\"1\" TenderName=\"招标文件\" SignatureType=\"\" /></ZBFileTender>"
                + "<TBFileTender><TBFileMx FileName=\"投标函\" FileLx=\"5\" FileCatalog=\"1.01\" DisplayType=\"5\" IsNeedQianZhang=\"1\" FileBase64=\""
                + Convert.ToBase64String(Encoding.UTF8.GetBytes(letter)) + "\" />"
                + "<TBFileMx FileName=\"施工组织设计\" FileLx=\"2\" FileCatalog=\"1.02\" DisplayType=\"1\" IsNeedQianZhang=\"0\" /></TBFileTender></BiaoShu>"
                + "<TechPS><PS XH=\"1\" PSYS=\"施工方案\" MapUrl=\"1.02\" PFDMapDesp=\"0\" /></TechPS>" + Bill + "</XiangMuInfo>";
            // edit receives the whole XML as a string and tests change it with Replace. A Replace
            // that matches nothing leaves the file as it was, with no error.
            if (edit != null)
                pbzb = edit(pbzb);
            // The zip has three entries: PBZB.xml, a tender PDF whose text ends with the guid, and
            // EcoMain.xml holding the same bill. The guid suffix lets tests tell the tender apart
            // from the clarification rounds.
            var ms = new MemoryStream();
            using (var zip = new ZipOutputStream(ms))
                foreach (var e in new[] { Tuple.Create("PBZB.xml", pbzb), Tuple.Create("招标文件.pdf", "%PDF-1.4 tender " + guid),
                    Tuple.Create("EcoMain.xml", Bill) })
                {
                    // IsUnicodeText sets the UTF-8 name flag, so Chinese entry names such as
                    // 招标文件.pdf are read back unchanged.
                    zip.PutNextEntry(new ZipEntry(e.Item1) { IsUnicodeText = true });
                    byte[] bytes = Encoding.UTF8.GetBytes(e.Item2);
                    zip.Write(bytes, 0, bytes.Length);
                }
            // The name is root, then guid, then the region's FileFilter, then ZF for a tender or
            // CF for a clarification. For example, ZBFile with G0 starts "ZBFileG0", and the
            // new-project tests expect the project to take that stem.
            string file = Path.Combine(dir, root + guid + BasicDB.Instance.FileFilter + (root == "ZBFile" ? "ZF" : "CF"));
            // 新疆 gets the bare zip bytes. 福建省 gets an XML wrapper that repeats the section, guid,
            // version and keys and carries the zip base64-encoded in FileData. That is why the
            // old-version test edits <Version> in the wrapper and TwoSections can open only the 新疆
            // file as a zip.
            if (area == "新疆")
                File.WriteAllBytes(file, ms.ToArray());
            else
                File.WriteAllText(file, "<" + root + "><BiaoDuanName>一标段</BiaoDuanName><BiaoDuanNo>BD01</BiaoDuanNo><ZBGuid>" + guid + "</ZBGuid>"
                    + "<Version>2.0</Version><ZBRPublicKey CAType=\"1\">AQID</ZBRPublicKey><ZBREncryptPublicKey>" + ClientBizlogicTests.TendererCert + "</ZBREncryptPublicKey>"
                    + "<FileData>" + Convert.ToBase64String(ms.ToArray()) + "</FileData></" + root + ">");
            return file;
        }

        /// <summary>
        /// The bill has one item, 土方开挖, which the import, unpack and export tests search for in
        /// their output.
        /// </summary>
        private const string Bill = "<JingJiBiao Version=\"1.0\"><Xm Mc=\"土方开挖\" /></JingJiBiao>";

        /// <summary>A project of the tender file, made as the new-project screen's thread makes it and then finishes it.</summary>
        private string NewProject(string area)
        {
            // The project is named after the section, 一标段, so an opened project's tab reads 一标段. A
            // project made through frmNew is named ZBFileG0 instead.
            string project = Path.Combine(dir, "一标段" + BasicDB.Instance.ExtendFileName);
            // Repeats the new-project screen's steps without its dialog, in the same order: read
            // the tender file, separate it, create the project, store the tender bill, close.
            ZBFileInfo zb = ZBFileInfo.CreateInstance(Context.Area, "");
            zb.InitFormFile(TenderFile(area, "ZBFile", "G0", "投标函模板"));
            zb.SeparateZBFile();
            Context.ProjectFilePathName = project;
            Context.ProjectFileInfo.CreateProject(project, zb);
            // InsertQDZBFile depends on the project created just above and on ProjectFilePathName
            // being set to it.
            new ZBQDExp { TBContext = Context }.InsertQDZBFile();
            // Closing leaves no current project, so OpenProject can open the file through the home
            // form just as a user would.
            Context.ProjectFileInfo.CloseProject();
            return project;
        }

        private MainForm OpenProject(string project)
        {
            // M_OpenFile takes the project path as its only argument. Single() fails the test
            // unless the open added exactly one MainForm to the home tab.
            home.OpenFormByModuleCode("M_OpenFile", new object[] { project });
            return home.Tab_Home.Controls.OfType<MainForm>().Single();
        }

        /// <summary>Opens the project window's node text and returns its screen.</summary>
        private static T Screen<T>(MainForm frm, string text) where T : BaseForm
        {
            // Setting SelectedNode, rather than clicking, is what makes the project window open
            // that node's screen. The search walks every level, and First takes the first node
            // whose text matches.
            TreeView tree = Field<TreeView>(frm, "tvModule");
            tree.SelectedNode = Nodes(tree.Nodes).First(n => n.Text == text);
            // The search covers every control in the window, and Single requires exactly one
            // screen of type T to exist once the node is selected.
            return All(frm).OfType<T>().Single();
        }

        /// <summary>
        /// Walks depth-first with each node before its children, so the joined texts follow the
        /// order shown in the tree. The node-list theory compares against that order.
        /// </summary>
        private static IEnumerable<TreeNode> Nodes(TreeNodeCollection nodes)
        {
            foreach (TreeNode node in nodes)
            {
                yield return node;
                foreach (TreeNode child in Nodes(node.Nodes)) yield return child;
            }
        }

        /// <summary>
        /// One Start per region within a single test shows that a second Start switches plug-ins. A
        /// plug-in's screen replaces the base one where the plug-in has one, as M_NewFile in 福建省
        /// and M_ExpZBFile in 新疆 do. Otherwise the base type stays, as ZBFileExp in 福建省 and ZBQDExp
        /// in 新疆 show.
        /// </summary>
        [Fact]
        public void StartLoadsThePlugInOfTheSettingsAreaAndItsScreensTakeThePlaceOfTheBaseOnes()
        {
            Start("福建省");
            Assert.Equal("TorveRex.UI.MeltaLor", UIContext.RegionAssembly.GetName().Name);
            Assert.Equal("TorveRex.UI.MeltaLor.frmNew", TBUIReg.GetUIType("M_NewFile").FullName);
            Assert.Equal(typeof(ZBFileExp), TBUIReg.GetUIType("M_ExpZBFile"));
            Start("新疆");
            Assert.Equal("TorveRex.UI.RenbeZa", UIContext.RegionAssembly.GetName().Name);
            Assert.Equal("TorveRex.UI.RenbeZa.ExpFile.ZBFileExp", TBUIReg.GetUIType("M_ExpZBFile").FullName);
            Assert.Equal(typeof(ZBQDExp), TBUIReg.GetUIType("M_ExpQD"));
            // An unknown module code gives null, while an unknown region name throws an Exception
            // that names it.
            Assert.Null(TBUIReg.GetUIType("M_NoSuchModule"));
            Exception ex = Assert.Throws<Exception>(() => UIContext.LoadRegion("无此区域"));
            Assert.Contains("无此区域", ex.Message);
        }

        /// <summary>
        /// The two regions build different project trees: only 新疆 adds the 投标文件检查 node before
        /// 生成投标文件.
        /// </summary>
        [Theory]
        [InlineData("福建省", "查看招标文件,投标函,施工组织设计,生成投标文件")]
        [InlineData("新疆", "查看招标文件,投标函,施工组织设计,投标文件检查,生成投标文件")]
        public void NewProjectFromTenderFileOpensTheProjectWindow(string area, string nodes)
        {
            Start(area);
            using (var dialogs = new Dialogs(TenderFile(area, "ZBFile", "G0", "投标函模板")))
            {
                // Every question is answered no. In 新疆 this declines the bill export offer, but
                // the question's text is still recorded, which the last assertion checks.
                dialogs.Reply = text => false;
                dialogs.Handlers["frmNew"] = f =>
                {
                    Click(f, "浏览");
                    Click(f, "新建");
                };
                home.OpenFormByModuleCode("M_NewFile", null);
                // dialogs.All is the failure message, so any text the client showed appears in the
                // test report.
                Assert.True(File.Exists(Path.Combine(dir, "ZBFileG0" + BasicDB.Instance.ExtendFileName)), dialogs.All);
                Assert.Equal("ZBFileG0", home.Tab_Home.Text);
                MainForm frm = home.Tab_Home.Controls.OfType<MainForm>().Single();
                Assert.Equal(nodes, string.Join(",", Nodes(Field<TreeView>(frm, "tvModule").Nodes).Select(n => n.Text)));
                // The tender's bill is kept as the tender bill (911); 新疆 offers to export it at once.
                string name;
                Assert.Contains("土方开挖", File.ReadAllText(Context.ProjectFileInfo.GetFilePathByFileType("911", out name, 0)));
                // The question is asked only in 新疆; 福建省 never shows it.
                Assert.Equal(area == "新疆", dialogs.Texts.Contains("是否需要导出工程量清单?"));
            }
        }

        [Fact]
        public void NewProjectSucceedsAfterARefusedOne()
        {
            Start("福建省");
            // An unrelated file named like the project already exists, so creation meets the
            // replace question.
            string tender = TenderFile("福建省", "ZBFile", "G0", "投标函模板"), project = Path.Combine(dir, "ZBFileG0" + BasicDB.Instance.ExtendFileName);
            File.WriteAllText(project, "旧工程");
            // The tender is supplied twice because the new-project screen is opened twice.
            using (var dialogs = new Dialogs(tender, tender))
            {
                // The first time the existing project is kept ("no" to replacing it) and the dialog closed.
                dialogs.Reply = text => text != "目录下已存在相同文件，是否替换？";
                dialogs.Handlers["frmNew"] = f =>
                {
                    Click(f, "浏览");
                    Click(f, "新建");
                    // Closing frmNew ends the first attempt after the refused replace.
                    f.Close();
                };
                home.OpenFormByModuleCode("M_NewFile", null);
                // The refusal left the old file untouched.
                Assert.Equal("旧工程", File.ReadAllText(project));
                dialogs.Reply = text => true;
                dialogs.Handlers["frmNew"] = f =>
                {
                    Click(f, "浏览");
                    Click(f, "新建");
                    // The project is made on the dialog's thread; a failure leaves the dialog open.
                    WaitFor(() => !Field<System.Threading.Thread>(f, "thd").IsAlive);
                    f.Close();
                };
                home.OpenFormByModuleCode("M_NewFile", null);
                Assert.DoesNotContain("新建工程失败", dialogs.All);
                Assert.Equal("ZBFileG0", home.Tab_Home.Text);
            }
            // The second attempt has replaced the old file.
            Assert.NotEqual("旧工程", File.ReadAllText(project));
        }

        [Fact]
        public void TenderOfAnOldVersionIsRefused()
        {
            Start("福建省");
            string tender = TenderFile("福建省", "ZBFile", "G0", "投标函模板");
            // A single number is a version too: V1 is older than 2.0.
            File.WriteAllText(tender, File.ReadAllText(tender).Replace("<Version>2.0</Version>", "<Version>V1</Version>"));
            using (var dialogs = new Dialogs(tender))
            {
                dialogs.Handlers["frmNew"] = f =>
                {
                    Click(f, "浏览");
                    Click(f, "新建");
                    f.Close();
                };
                home.OpenFormByModuleCode("M_NewFile", null);
                // The refusal is shown as a message. No project window is checked for.
                Assert.Contains("该招标文件需要用老版的投标工具来打开！", dialogs.All);
            }
        }

        [Fact]
        public void FujianBidIsMadeOnItsScreensIntoTheChosenFolder()
        {
            Start("福建省");
            // A tender with a technical proposal, a bid summary form, a custom material page and the bid letter as a member
            // form; none of them sealed.
            string tender = TenderFile("福建省", "ZBFile", "G0", "<html><body><p>投标函</p></body></html>", p => p.Replace("IsNeedQianZhang=\"1\"", "IsNeedQianZhang=\"0\"")
                .Replace("</TBFileTender>", "<TBFileMx FileName=\"开标一览表\" FileLx=\"0\" FileCatalog=\"1.03\" DisplayType=\"9\" IsNeedQianZhang=\"0\" FileBase64=\""
                    + Convert.ToBase64String(Encoding.UTF8.GetBytes("<html><body><table id=\"KBYLB\"><tr><td>开标一览表</td></tr></table></body></html>")) + "\" />"
                    + "<TBFileMx FileName=\"其他资格资料\" FileLx=\"0\" FileCatalog=\"1.04\" DisplayType=\"23\" IsNeedQianZhang=\"0\" /></TBFileTender>")
                .Replace("<TechPS>", "<NetFile><Item ZLMC=\"项目经理\" ZLLX=\"A1\" NetType=\"0\" /></NetFile><TechPS>"));
            string pdf = Path.Combine(dir, "施工方案.pdf");
            File.WriteAllText(Path.Combine(dir, "施工方案.txt"), "施工方案");
            // Makes the PDF that the design screen's 导入文件 button imports.
            Assert.Equal("", new TorveRex.Bizlogic.Common.ZtbFileExternalProxy().ConvertFile2PDF(Path.Combine(dir, "施工方案.txt"), pdf, false));
            string output = Path.Combine(dir, "投标文件");
            Directory.CreateDirectory(output);
            // The three paths serve three steps in turn: the tender for 浏览, the PDF for 导入文件, and
            // the folder the bid is written into.
            using (var dialogs = new Dialogs(tender, pdf, output))
            {
                dialogs.Handlers["frmNew"] = f =>
                {
                    Click(f, "浏览");
                    Click(f, "新建");
                };
                // The preview is closed once shown.
                dialogs.Other = f =>
                {
                    // Only the PDF preview is closed here; any other form is reported as not
                    // handled.
                    if (!(f is TorveRex.UI.GenBiaoShu.SignfrmViewPDF))
                        return false;
                    f.Close();
                    return true;
                };
                home.OpenFormByModuleCode("M_NewFile", null);
                MainForm frm = home.Tab_Home.Controls.OfType<MainForm>().Single();
                // Texts is cleared so that the empty check below covers only the screens and the
                // generation step, not project creation.
                dialogs.Texts.Clear();
                Click(Screen<TorveRex.UI.Tech.TechManualMake2>(frm, "施工组织设计"), "导入文件");
                Screen<TorveRex.UI.WordShow.TBYLBFrm>(frm, "开标一览表");
                Screen<TorveRex.UI.HyZhiLiao.ZDYZiLiaoInfo>(frm, "其他资格资料");
                var gen = Screen<TorveRex.UI.MeltaLor.GenTouBiaoFile>(frm, "生成投标文件");
                // ConvertSections comes from another test class. After it runs, every section row
                // must be marked with isPDFMarked "1".
                TorveRexUITests.ConvertSections(gen);
                Assert.Equal("", dialogs.All);
                Assert.All(((DataView)Field<DataGridView>(gen, "dataGridView1").DataSource).Cast<DataRowView>(), r => Assert.Equal("1", r["isPDFMarked"].ToString()));
                // The view and upload handlers are looked up on the base GenBiaoShu type.
                // GetMethod on the derived type does not return a base class's private methods,
                // while pStepGen_Click is found through gen's own type.
                var steps = typeof(TorveRex.UI.GenBiaoShu.GenTouBiaoFile);
                // The preview step runs before generation and upload. The final assertion shows
                // that upload does not refuse for want of a preview.
                steps.GetMethod("pStepView_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gen, new object[] { gen, EventArgs.Empty });
                gen.GetType().GetMethod("pStepGen_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gen, new object[] { gen, EventArgs.Empty });
                // The message text, including its \r\n, must match exactly.
                Assert.Contains("文件生成成功!\r\n请务必携带当前生成标书时所插的CA锁", dialogs.All);
                TorveRexUITests.BidFilesAreIn(output);
                // The upload page prints the preview.
                bool printed = false;
                // The upload page's handler prints the bid, records that it did, and closes the
                // page.
                dialogs.Handlers["TBFileUpload"] = f => { Click(f, "打印标书"); printed = true; f.Close(); };
                steps.GetMethod("pStepUpload_Click", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(gen, new object[] { gen, EventArgs.Empty });
                Assert.True(printed);
                Assert.DoesNotContain("请先在生成投标文件页面预览标书！", dialogs.All);
            }
        }

        [Theory]
        [InlineData("福建省")]
        [InlineData("新疆")]
        public void OpenedProjectListsItsMaterialsAndIsSavedWhenClosed(string area)
        {
            // NewProject leaves the project closed, so OpenProject goes through the home form's
            // M_OpenFile module.
            Start(area);
            string project = NewProject(area);
            MainForm frm = OpenProject(project);
            Assert.Equal("一标段", home.Tab_Home.Text);
            TreeView tree = Field<TreeView>(frm, "tvModule");
            TreeNode letter = Nodes(tree.Nodes).Single(n => n.Text == "投标函");
            // Each material node's Tag is its DataRowView, and the letter keeps catalog 1.01 from
            // the tender file.
            Assert.Equal("1.01", ((DataRowView)letter.Tag)["FileCatalog"]);
            // An extra info value is saved before closing. Reading it back after reopening shows
            // the close kept it.
            Context.ProjectFileInfo.SaveProjectExInfor("备注", "已编辑");
            home.OpenFormByModuleCode("M_CloseProj", null);
            Assert.Empty(home.Tab_Home.Controls.OfType<MainForm>());
            // After M_CloseProj the tab's text goes back to 首页 and no project is current.
            Assert.Equal("首页", home.Tab_Home.Text);
            Assert.Null(Context.ProjectFileInfo.CurrentProject);
            OpenProject(project);
            Assert.Equal("已编辑", Context.ProjectFileInfo.GetProjectInforEx("备注"));
        }

        [Fact]
        public void DamagedProjectFileIsNotOpened()
        {
            Start("新疆");
            string bad = Path.Combine(dir, "坏" + BasicDB.Instance.ExtendFileName);
            // A plain-text file with the project extension cannot be opened. The client reports
            // 打开工程失败 and adds no project window.
            File.WriteAllText(bad, "no project");
            using (var dialogs = new Dialogs())
            {
                home.OpenFormByModuleCode("M_OpenFile", new object[] { bad });
                Assert.Contains("打开工程失败", dialogs.All);
            }
            Assert.Empty(home.Tab_Home.Controls.OfType<MainForm>());
        }

        [Theory]
        [InlineData("福建省", "综合评估法")]
        [InlineData("新疆", "bzbZHPG")]
        public void TenderFileViewShowsItsDocumentsAndScoringMethod(string area, string method)
        {
            Start(area);
            MainForm frm = OpenProject(NewProject(area));
            // The screen is asked for as the base LorroLin type, but the instance is the plug-in's
            // TorveRex.UI type.
            LorroLin.frmViewZBFile view = Screen<LorroLin.frmViewZBFile>(frm, "查看招标文件");
            Assert.StartsWith("TorveRex.UI.", view.GetType().FullName);
            TreeView tree = Field<TreeView>(view, "tvZBFile");
            Assert.Equal("招标文件", tree.Nodes[0].Text);
            Assert.Contains("招标文件", Nodes(tree.Nodes[0].Nodes).Select(n => n.Text));
            // Selecting 评标办法 fills the pbbf panel. Its one label names the method, shown as 综合评估法
            // in 福建省 and as the raw PBBFCode bzbZHPG in 新疆.
            tree.SelectedNode = Nodes(tree.Nodes).First(n => n.Text == "评标办法");
            LorroLin.ViewZBFile.PBBF pbbf = Field<LorroLin.ViewZBFile.PBBF>(view, "pbbf");
            Assert.Equal("评标办法：" + method, All(pbbf).OfType<Label>().Single().Text);
            DataView items = (DataView)All(pbbf).OfType<DataGridView>().Single().DataSource;
            // The grid's first row is the TechPS item 施工方案 from the tender.
            Assert.Equal("施工方案", items[0]["PSYS"]);
        }

        [Theory]
        [InlineData("福建省")]
        [InlineData("新疆")]
        public void ClarificationFileImportedFromTheViewBecomesTheNextRound(string area)
        {
            Start(area);
            string project = NewProject(area);
            MainForm frm = OpenProject(project);
            LorroLin.frmViewZBFile view = Screen<LorroLin.frmViewZBFile>(frm, "查看招标文件");
            // The clarification G1 changes only the letter's text.
            using (var dialogs = new Dialogs(TenderFile(area, "DYFile", "G1", "答疑后的投标函")))
            {
                DataTable changes = null;
                // The compare dialog's table is captured before 导入 is clicked. It marks the
                // changed letter 修改.
                dialogs.Handlers["DYFileCompare"] = f => { changes = ((DYFileCompare)f).tbfilelst; Click(f, "导入"); };
                Field<ToolStripButton>(view, "toolbtnImportDY").PerformClick();
                Assert.Contains("导入成功!", dialogs.All);
                Assert.Equal("修改", changes.Select("RealName='投标函'").Single()["ChangeDesc"]);
            }
            // The view is looked up again after the import before its tree and the letter's file
            // are checked.
            view = Screen<LorroLin.frmViewZBFile>(home.Tab_Home.Controls.OfType<MainForm>().Single(), "查看招标文件");
            // The first clarification becomes round 1, and its root node shows that round.
            Assert.Equal("答疑文件（第1次）", Field<TreeView>(view, "tvZBFile").Nodes[0].Text);
            Assert.Equal("答疑后的投标函", File.ReadAllText(Context.ProjectFileInfo.GetFile("投标函", "1.01")));
            // A second round, then the first file again: it keeps its own round.
            foreach (string guid in new[] { "G2", "G1" })
                using (var dialogs = new Dialogs(TenderFile(area, "DYFile", guid, "答疑后的投标函" + guid)))
                {
                    dialogs.Handlers["DYFileCompare"] = f => Click(f, "导入");
                    view = Screen<LorroLin.frmViewZBFile>(home.Tab_Home.Controls.OfType<MainForm>().Single(), "查看招标文件");
                    Field<ToolStripButton>(view, "toolbtnImportDY").PerformClick();
                    Assert.Contains("导入成功!", dialogs.All);
                }
            Assert.Equal(1, Context.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles where FileGuid='G1'"));
            Assert.Equal(2, Context.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles where FileGuid='G2'"));
        }

        [Theory]
        [InlineData("福建省")]
        [InlineData("新疆")]
        public void TenderAndClarificationFilesAreUnpackedIntoAFolder(string area)
        {
            Start(area);
            // Each job is a module code, the file root and its guid: M_ExpZBFile unpacks the
            // tender G0 and M_ExpDYFile the clarification G1.
            foreach (var job in new[] { Tuple.Create("M_ExpZBFile", "ZBFile", "G0"), Tuple.Create("M_ExpDYFile", "DYFile", "G1") })
            {
                string save = Path.Combine(dir, job.Item1);
                Directory.CreateDirectory(save);
                using (var dialogs = new Dialogs(TenderFile(area, job.Item2, job.Item3, "投标函"), save))
                {
                    home.OpenFormByModuleCode(job.Item1, null);
                    Assert.Contains("文件解开成功", dialogs.All);
                }
                // Each unpack makes exactly one folder, whose name ends with the section number
                // BD01. It holds the PDF with the file's guid and a bill file whose name starts
                // with 工程量清单.
                string unpacked = Directory.GetDirectories(save).Single();
                Assert.EndsWith("BD01", unpacked);
                Assert.Equal("%PDF-1.4 tender " + job.Item3, File.ReadAllText(Path.Combine(unpacked, "招标文件.pdf")));
                Assert.Contains("土方开挖", File.ReadAllText(Directory.GetFiles(unpacked, "工程量清单*").Single()));
            }
        }

        [Theory]
        [InlineData("福建省", "工程量清单.xml")]
        [InlineData("新疆", "测试项目工程量清单.xml")]
        public void TenderBillIsExportedIntoAFolder(string area, string exported)
        {
            Start(area);
            OpenProject(NewProject(area));
            string save = Path.Combine(dir, "QD");
            Directory.CreateDirectory(save);
            using (var dialogs = new Dialogs(save))
            {
                // M_ExpQD writes the tender bill of the open project into the chosen folder.
                home.OpenFormByModuleCode("M_ExpQD", null);
                Assert.Contains("清单文件导出成功", dialogs.All);
            }
            // The exported name differs by region: 新疆 puts the project name 测试项目 in front of
            // 工程量清单.xml.
            Assert.Contains("土方开挖", File.ReadAllText(Path.Combine(save, exported)));
        }

        [Fact]
        public void CompanyRecordsAreSyncedAfterLogin()
        {
            Start("福建省");
            OpenProject(NewProject("福建省"));
            // The sync runs in two steps: frmLogin takes the member's name and password, then
            // GetHuiYuanInfo's 开始同步 fetches the records.
            using (var dialogs = new Dialogs())
            {
                dialogs.Handlers["frmLogin"] = f =>
                {
                    All(f).OfType<TextBox>().Single(t => t.Name == "LoginID").Text = "hy001";
                    All(f).OfType<TextBox>().Single(t => t.Name == "PasWord").Text = "123456";
                    All(f).OfType<Button>().Single(b => b.Name == "BtnOK").PerformClick();
                };
                dialogs.Handlers["GetHuiYuanInfo"] = f => { Click(f, "开始同步"); f.Close(); };
                home.OpenFormByModuleCode("M_GetHYInfo", null);
                Assert.Contains("获取成功!", dialogs.All);
            }
            ProjectFileInfo pfi = Context.ProjectFileInfo;
            // After the sync the project holds the company and the project manager from the member
            // service's data.
            Assert.Equal("示例建设工程有限公司", pfi.ExecuteToString("select DWName from QyXinYongList where IsNode=0"));
            Assert.Equal("王建国", pfi.ExecuteToString("select Pmname from QyPMList where IsNode=0"));
            Assert.Equal(1, pfi.ExecuteToInt("select count(*) from QyPMList where IsNode=2"));
            Assert.Equal("13", pfi.CurrentProject.DanWeType);

            // A wrong password is refused by the service.
            using (var dialogs = new Dialogs())
            {
                dialogs.Handlers["frmLogin"] = f =>
                {
                    All(f).OfType<TextBox>().Single(t => t.Name == "LoginID").Text = "hy001";
                    All(f).OfType<TextBox>().Single(t => t.Name == "PasWord").Text = "654321";
                    All(f).OfType<Button>().Single(b => b.Name == "BtnOK").PerformClick();
                };
                home.OpenFormByModuleCode("M_GetHYInfo", null);
                Assert.Contains("用户名或密码错误", dialogs.All);
            }
        }

        [Fact]
        public void CompanyRecordsAreSyncedForTheLoginNameInXinjiang()
        {
            Start("新疆");
            OpenProject(NewProject("新疆"));
            // 新疆 asks only for a login name. An unknown name is reported as not found and the
            // known one then syncs, so the records checked afterwards are those of hy001.
            foreach (string login in new[] { "nobody", "hy001" })
                using (var dialogs = new Dialogs())
                {
                    // The settings ask for the login name (IsNeedCADogNum 0).
                    dialogs.Handlers["InputHYLoginID"] = f => { ((InputHYLoginID)f).LoginID = login; Click(f, "确定"); };
                    dialogs.Handlers["GetHuiYuanInfo"] = f => { Click(f, "开始同步"); f.Close(); };
                    home.OpenFormByModuleCode("M_GetHYInfo", null);
                    Assert.Contains(login == "hy001" ? "获取成功!" : "未找到会员信息!", dialogs.All);
                }
            ProjectFileInfo pfi = Context.ProjectFileInfo;
            Assert.Equal("示例建设工程有限公司", pfi.ExecuteToString("select DWName from QyXinYongList where IsNode=0"));
            Assert.Equal("王建国", pfi.ExecuteToString("select Pmname from QyPMList where IsNode=0"));
        }

        [Fact]
        public void OpenedProjectTakesTheCertificateModeAndShowsItsTenderDocument()
        {
            Start("新疆");
            MainForm frm = OpenProject(NewProject("新疆"));
            // CA mode (CAModeType 0): the key is initialised (the region's QR-code check).
            Assert.Equal(BasicDB.CAModeSelected.CAMode, Context.IsSelectedEntity);
            LorroLin.frmViewZBFile view = Screen<LorroLin.frmViewZBFile>(frm, "查看招标文件");
            TreeView tree = Field<TreeView>(view, "tvZBFile");
            // Choosing the tender document in the view must show no dialog at all.
            using (var dialogs = new Dialogs())
            {
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "招标文件");
                Assert.Equal("", dialogs.All);
            }
            // The file control shows the tender PDF unpacked from G0.
            Assert.StartsWith("%PDF-1.4 tender G0", File.ReadAllText(Field<TorveRex.Bizlogic.Component.FileShowCtl>(view, "fileShowCtl").FilePathName));
        }

        /// <summary>The tender file with its section (BD01, 一标段) made two: BD01 一标段 and BD02 二标段.</summary>
        private static void TwoSections(string file)
        {
            // All entries are read into memory first, because File.Create below truncates the same
            // file. Only PBZB.xml is changed: its section code and name become lists of two
            // values, each ending in ★.
            var entries = new List<Tuple<string, byte[]>>();
            using (var zip = new ZipInputStream(File.OpenRead(file)))
                for (ZipEntry e; (e = zip.GetNextEntry()) != null;)
                {
                    var ms = new MemoryStream();
                    zip.CopyTo(ms);
                    entries.Add(Tuple.Create(e.Name, e.Name != "PBZB.xml" ? ms.ToArray() : Encoding.UTF8.GetBytes(Encoding.UTF8.GetString(ms.ToArray())
                        .Replace("BiaoDuanBM=\"BD01\"", "BiaoDuanBM=\"BD01★BD02★\"").Replace("BiaoDuanMC=\"一标段\"", "BiaoDuanMC=\"一标段★二标段★\""))));
                }
            // The zip is written back in the same entry order, again with UTF-8 names. It works
            // only on 新疆's bare zip, not on the 福建省 XML wrapper.
            using (var zip = new ZipOutputStream(File.Create(file)))
                foreach (var e in entries)
                {
                    zip.PutNextEntry(new ZipEntry(e.Item1) { IsUnicodeText = true });
                    zip.Write(e.Item2, 0, e.Item2.Length);
                }
        }

        [Fact]
        public void TenderOfTwoSectionsMakesAProjectOfTheChosenOne()
        {
            Start("新疆");
            string tender = TenderFile("新疆", "ZBFile", "G0", "投标函模板");
            TwoSections(tender);
            string[] offered = null;
            using (var dialogs = new Dialogs(tender))
            {
                dialogs.Reply = text => false;
                dialogs.Handlers["frmNew"] = f => { Click(f, "浏览"); Click(f, "新建"); };
                // SelBD offers the two section names from the tender. The test picks the second,
                // and the project then takes BD02 and 二标段 as its number and name.
                dialogs.Handlers["SelBD"] = f =>
                {
                    ListBox list = Field<ListBox>(f, "lstBD");
                    offered = list.Items.Cast<string>().ToArray();
                    list.SelectedIndex = 1;
                    Click(f, "确定");
                };
                home.OpenFormByModuleCode("M_NewFile", null);
                // Only one project window results from the chosen section.
                Assert.Single(home.Tab_Home.Controls.OfType<MainForm>());
            }
            Assert.Equal(new[] { "一标段", "二标段" }, offered);
            Assert.Equal("BD02", Context.ProjectFileInfo.CurrentProject.GCBH);
            Assert.Equal("二标段", Context.ProjectFileInfo.CurrentProject.GCMC);
        }

        [Fact]
        public void ClientStartedWithATenderFileMakesAProjectOfIt()
        {
            Start("新疆");
            // The test's own home form is disposed so that the only client form is the one Main
            // creates. Setting the field to null keeps Dispose from touching it again.
            home.Dispose();
            home = null;
            string tender = TenderFile("新疆", "ZBFile", "G0", "投标函模板");
            string opened = null;
            // Main is the client's non-public static entry point, found by assembly-qualified name
            // and called with the tender path as its argument.
            var main = Type.GetType("TenderApp.ClientForm.Program, TenderApp.ClientForm").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // Once the project window shows and the client waits with no dialog open, it is closed.
            var before = Application.OpenForms.OfType<frmHomeBase>().ToList();
            EventHandler idle = (s, e) =>
            {
                frmHomeBase client = Application.OpenForms.OfType<frmHomeBase>().FirstOrDefault(f => !before.Contains(f));
                // The client is closed only after its project window exists and no modal dialog is
                // visible. Closing earlier would interrupt project creation or leave a dialog
                // waiting.
                if (client == null || !client.Tab_Home.Controls.OfType<MainForm>().Any() || Application.OpenForms.Cast<Form>().Any(f => f.Modal && f.Visible))
                    return;
                opened = client.Tab_Home.Text;
                client.Close();
            };
            Application.Idle += idle;
            try
            {
                using (var dialogs = new Dialogs())
                using (var limit = new Timer { Interval = 90000 })
                {
                    dialogs.Reply = text => false;
                    // If the client never gets that far, every open form is closed after 90
                    // seconds, which lets Main return and the test fail instead of hanging.
                    limit.Tick += (s, e) => { limit.Stop(); Application.OpenForms.Cast<Form>().ToList().ForEach(f => f.Close()); };
                    limit.Start();
                    // Main runs its own message loop on this thread, so Invoke returns only after
                    // the client closes.
                    main.Invoke(null, new object[] { new[] { tender } });
                    Assert.True(opened == "ZBFileG0", dialogs.All);
                }
                // Started with a file, the client switches the shared context to Project mode. The
                // finally block restores Clinet so later tests start in client mode.
                Assert.Equal(TBContext.OCType.Project, Context.OpenModel);
            }
            finally
            {
                Application.Idle -= idle;
                Context.OpenModel = TBContext.OCType.Clinet;
            }
            // Main's project is named like a frmNew project, ZBFileG0, and its section is BD01.
            Assert.True(File.Exists(Path.Combine(dir, "ZBFileG0" + BasicDB.Instance.ExtendFileName)));
            Assert.Equal("BD01", Context.ProjectFileInfo.CurrentProject.GCBH);
        }

        [Theory]
        [InlineData("福建省", "福建投标", "#福建投标#/# 福建投标#/#外网 福建投标#外网/#未审 福建投标#未审")]
        [InlineData("新疆", "招标文件、答疑文件、资审文件、资审澄清文件", "*.XJZF;*.XJCF;*.XJZS;*.XJCS;*.FJZF;*.FJCF;*.FJZS;*.FJCS;")]
        public void SuffixDialogShowsTheSuffixesTheNewProjectScreenTakes(string area, string key, string value)
        {
            Start(area);
            using (var conn = new SQLiteConnection("Data Source=" + Path.Combine(Application.StartupPath, "BasicDB", "ZJOpenGC.db3")))
            {
                conn.Open();
                // The added DQBasicInfo row, named 福建投标 with suffix .FJ, is removed again by the
                // next Start's fresh copy of the database.
                new SQLiteCommand("insert into DQBasicInfo values ('福建投标', '.FJ')", conn).ExecuteNonQuery();
            }
            DataView rows = null;
            using (var dialogs = new Dialogs())
            {
                dialogs.Handlers["frmNew"] = f =>
                {
                    // The link is found by its text on frmNew.
                    LinkLabel link = All(f).OfType<LinkLabel>().Single(l => l.Text == "支持的文件后缀");
                    // LinkLabel has no public way to raise a click, so the protected OnLinkClicked
                    // is invoked with a null link.
                    typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(null) });
                    f.Close();
                };
                dialogs.Handlers["SuffixForm"] = f =>
                {
                    // The suffix grid's DataView is captured before the dialog is confirmed with
                    // 确定.
                    rows = (DataView)All(f).OfType<DataGridView>().Single().DataSource;
                    Click(f, "确定");
                };
                home.OpenFormByModuleCode("M_NewFile", null);
            }
            // Each region shows exactly one row. In 福建省 its value is built from the added 福建投标
            // name in four patterns, and in 新疆 it lists suffixes of both regions.
            Assert.Equal(1, rows.Count);
            Assert.Equal(key, rows[0]["key"]);
            Assert.Equal(value, rows[0]["value"]);
        }
    }
}
