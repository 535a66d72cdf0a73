// TorveRex.UI: the base screens under the regions' screens (005 Fujian, 006 Xinjiang), each opened on a project the
// way the project window opens it (OnPrepareOpen, Show, ShowLoad): bill import, bill check, Excel bill panel, bid
// summary confirmation, technical proposal, forms and materials, generating the bid file and the upload page.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;
using TorveRex.UI;
using Xunit;
using static ClientTender.Tests.TestForms;

namespace ClientTender.Tests
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, not in parallel. Every test here opens
    /// its project on the one shared context and copies files beside the program, so parallel runs
    /// would overwrite each other's state.
    /// </summary>
    [Collection("TorveRexUI")]
    public class TorveRexUITests
    {
        /// <summary>
        /// This is the process-wide singleton, so a project opened by one test stays current until
        /// the next test's OpenProject replaces it. That is why every test begins by opening its
        /// own project.
        /// </summary>
        private static TBContext Context { get { return TBContext.Instance; } }

        /// <summary>A new project of the region made from a tender file, opened; the folder it lies in.</summary>
        private static string OpenProject(string area)
        {
            // Start runs before any copy or open, so the region's setup is in place before the
            // project is made.
            ClientBizlogicTests.Start(area);
            // The region's folder beside the program is created up front; other helpers later
            // place templates and plug-ins under it.
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, area));
            // Beside the program, as in bin/: TorveRex.UI.dll (the language switch reads its button images), the bill
            // checks' customer plug-in and the empty check database's script.
            File.Copy(typeof(BaseForm).Assembly.Location, Path.Combine(Application.StartupPath, "TorveRex.UI.dll"), true);
            // Both paths are relative and keep their subfolder, so that subfolder is created under
            // the startup path before each copy.
            foreach (string file in new[] { "customerdll/CodeTableChangeException.dll", "123.db3.sql" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Application.StartupPath, file)));
                // The copy overwrites an existing file, so a second run in the same folder does
                // not fail on files an earlier test left behind.
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(Application.StartupPath, file), true);
            }
            // Each test gets a fresh temporary folder, so bills and PDFs written by one test never
            // collide with another's.
            string dir = ClientBizlogicTests.TempDir();
            // The new project is made in that folder and opened on the shared context; a failed
            // open stops the test here, before any screen is built.
            Assert.True(Context.ProjectFileInfo.OpenProject(ClientBizlogicTests.NewProject(area, dir)));
            return dir;
        }

        /// <summary>A screen opened on a node as the project window opens it.</summary>
        private static T Screen<T>(string node, string catalog) where T : BaseForm, new()
        {
            // Node, catalog and context are set in the initialiser because OnPrepareOpen runs next
            // and works on the node they name.
            T frm = new T { TBContext = Context, OpenNodeName = node, FileCatalog = catalog };
            // OnPrepareOpen must return true before Show, and ShowLoad runs only after Show, in
            // the same order the project window uses.
            Assert.True(frm.OnPrepareOpen());
            frm.Show();
            frm.ShowLoad();
            return frm;
        }

        private static void Call(object obj, string method)
        {
            // The handler is found by name, private or public, and called with the object as
            // sender and empty event args. An exception it throws arrives wrapped in
            // TargetInvocationException, which one test unwraps. A name that matches no method
            // ends in a NullReferenceException.
            obj.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(obj, new object[] { obj, EventArgs.Empty });
        }

        private static string Write(string dir, string name, string text)
        {
            // The full path is returned, so callers can hand it straight to a file dialog answer
            // or to SaveFile.
            string file = Path.Combine(dir, name);
            // The text is written as UTF-8, so Chinese element and attribute values reach the
            // readers unchanged.
            File.WriteAllText(file, text, Encoding.UTF8);
            return file;
        }

        [Fact]
        public void RenbeZaBillImportListsTheBillAndKeepsIt()
        {
            string dir = OpenProject("新疆");
            // The project type is set to 2 before the screen opens, so the screen handles the bill
            // under that type.
            Context.ProjectFileInfo.CurrentProject.XMType = "2";
            // The bill carries only the project number and name, with an empty element inside, so
            // the listed row comes from the root's attributes.
            string bill = Write(dir, "投标清单.xml", "<JingJiBiao Xmbh=\"XM01\" Xmmc=\"测试工程\"><Dxgcxx /></JingJiBiao>");
            // The dialogs are answered with OK and the bill's path, so the screen's file selection
            // returns that file.
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, bill))
            using (var frm = Screen<TorveRex.UI.RenbeZa.frmXMLQD>("工程量清单", "1.03"))
            {
                Click(frm, "导入清单");
                // An empty text means the import finished without a message.
                Assert.Equal("", dialogs.All);
                DataTable dt = Field<DataTable>(frm, "dt");
                Assert.Equal("XM01", dt.Rows[0]["BH"]);
                Assert.Equal("测试工程", dt.Rows[0]["Name"]);
            }
            // Once the screen is disposed, the bill is present twice: as the raw bid bill (file
            // type 330) and as the bill node's file.
            Assert.Contains("XM01", File.ReadAllText(Context.ProjectFileInfo.GetFile("投标原始清单", "1.03", "330")));
            Assert.Contains("XM01", File.ReadAllText(Context.ProjectFileInfo.GetFile("工程量清单", "1.03")));
        }

        /// <summary>A one-page PDF made from text.</summary>
        private static string Pdf(string dir, string name, string text)
        {
            string pdf = Path.Combine(dir, name + ".pdf");
            // Conversion writes a text file first and then turns it into a PDF; an empty return
            // string marks success.
            Assert.Equal("", new ZtbFileExternalProxy().ConvertFile2PDF(Write(dir, name + ".txt", text), pdf, false));
            return pdf;
        }

        [Fact]
        public void MeltaLorBillImportListsTheUnitProjects()
        {
            string dir = OpenProject("福建省");
            // The bill holds two unit works under one project element, and the screen lists them
            // in document order.
            string bill = Write(dir, "投标清单.xml", "<GCZJWJ><DXGC><DWGC DWGCMC=\"土建工程\" /><DWGC DWGCMC=\"安装工程\" /></DXGC></GCZJWJ>");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, bill))
            using (var frm = Screen<TorveRex.UI.MeltaLor.frmXMLQD>("工程量清单", "1.03"))
            {
                Click(frm, "导入清单");
                Assert.Equal("", dialogs.All);
                DataTable dt = Field<DataTable>(frm, "dt");
                // The row names are compared as an ordered sequence, so a reordered or missing
                // unit work fails the test.
                Assert.Equal(new[] { "土建工程", "安装工程" }, dt.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()));
            }
            // The stored raw bill is read back and must include the second unit work, so the whole
            // document was kept.
            Assert.Contains("安装工程", File.ReadAllText(Context.ProjectFileInfo.GetFile("投标原始清单", "1.03", "330")));
        }

        [Fact]
        public void MaterialImportStoresThePdfAndItsKind()
        {
            string dir = OpenProject("福建省");
            // The PDF is made from text, so the import has a real one-page file to copy.
            string pdf = Pdf(dir, "营业执照", "营业执照扫描件");
            // A section of the tender: its menu keeps the tender's kind.
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, pdf))
            using (var frm = Screen<TorveRex.UI.MeltaLor.MeterialImport>("投标函", "1.01"))
            {
                Click(frm, "导入文档");
                Assert.Equal("", dialogs.All);
            }
            // The node's PDF must match the imported file byte for byte.
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(Context.ProjectFileInfo.GetPDFFile("投标函", "1.01")));
            // The node's file kind is read back through its tag, which must be pdf after a
            // document import.
            Assert.Equal("pdf", Context.ProjectFileInfo.GetFileTagByFileLx(Context.ProjectFileInfo.GetFileLX("投标函", "1.01")));
        }

        [Fact]
        public void TechnicalProposalFileIsFiledUnderItsBookmark()
        {
            string dir = OpenProject("新疆");
            // The PDF is named like the proposal part, and the database checks below look it up by
            // that name.
            string pdf = Pdf(dir, "施工方案说明", "施工方案");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, pdf))
            using (var frm = Screen<TorveRex.UI.RenbeZa.TechManualMake2>("施工组织设计", "1.02"))
            {
                Click(frm, "导入文件");
                Assert.Equal("", dialogs.All);
                // One row in the file grid means the imported file is listed once.
                Assert.Equal(1, Field<DataGridView>(frm, "dgvFiles").Rows.Count);
                // The node is the tree's root, once.
                TreeNode root = Field<TreeView>(frm, "TechTree").Nodes.Cast<TreeNode>().Single();
                // The node's own name must not appear again as a child of the root.
                Assert.DoesNotContain(root.Nodes.Cast<TreeNode>(), n => n.Text == root.Text);
            }
            // The tree list must link the file to the node's name, so the file is filed under that
            // bookmark.
            Assert.Equal("施工组织设计", Context.ProjectFileInfo.ExecuteToString("select TreeName from TechTreeList1 where PFDInTree='施工方案说明'"));
            // The file's record keeps the node name in its Ehash column.
            Assert.Equal("施工组织设计", Context.ProjectFileInfo.ExecuteToString("select Ehash from TechPDFFile where FileName='施工方案说明'"));
            Assert.True(File.Exists(Context.ProjectFileInfo.GetTechPDFFile("施工方案说明")));
        }

        [Fact]
        public void HtmlFormBecomesThePdfOfItsNode()
        {
            // This test needs no folder of its own; the form converts the node's stored page.
            OpenProject("新疆");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK))
            using (var frm = Screen<TorveRex.UI.RenbeZa.HtmlShowForm>("投标函", "1.01"))
            {
                // After the click the node's page must be a PDF and marked as such in the file
                // table.
                Click(frm, "转换为PDF");
                Assert.Equal("转换成功!", dialogs.All);
            }
            // The file header must start with the PDF signature.
            Assert.StartsWith("%PDF", File.ReadAllText(Context.ProjectFileInfo.GetPDFFile("投标函", "1.01")));
            Assert.Equal(1, Context.ProjectFileInfo.ExecuteToInt("select isPDFMarked from TBFiles where RealName='投标函' and FileCatalog='1.01'"));
        }

        [Fact]
        public void UploadPageSendsTheEncryptedBidFileToThePlatform()
        {
            string dir = OpenProject("新疆");
            // The backup folder is named after the project number passed through ReplaceFileName;
            // the upload page looks for the bid file there.
            string backup = Path.Combine(Application.StartupPath, "标书备份", ComFunction.ReplaceFileName(Context.ProjectFileInfo.CurrentProject.GCBH));
            Directory.CreateDirectory(backup);
            // The bid file takes the project name with the region's encrypted extension, and its
            // content is arbitrary text compared byte for byte later.
            string bid = Write(backup, Context.ProjectFileInfo.ProjectName + ".XJTF", "<TB>加密投标文件</TB>");
            string data = Path.Combine(dir, "platform");
            // A local upload server stores what it receives under the data folder. It is disposed
            // last of the three, after the form and the dialogs.
            using (var server = new UploadServer.UploadServer(18095, data))
            using (Dialogs dialogs = new Dialogs(DialogResult.OK))
            using (var frm = new TorveRex.UI.新疆.GenBiaoShu.TBFileUpload { TBContext = Context })
            {
                // The server is started before the form is shown.
                server.Start();
                frm.Show();
                // The form's first text box must show the bid file found in the backup folder.
                Assert.EndsWith(Path.GetFileName(bid), All(frm).OfType<TextBox>().First().Text);
                Click(frm, "上传标书");
                Assert.Equal("投标文件上传成功！", dialogs.All);
            }
            // The server files the upload under the cleaned project number, keeping the file's
            // name and exact bytes.
            Assert.Equal(File.ReadAllBytes(bid), File.ReadAllBytes(Path.Combine(data, ComFunction.ReplaceFileName(Context.ProjectFileInfo.CurrentProject.GCBH), Path.GetFileName(bid))));
        }

        /// <summary>The bid letter, a member form (5) for which Xinjiang has no screen, saved and turned into PDF; no seal needed.</summary>
        private static void MakeLetter(string dir)
        {
            // The letter page is saved with file kind 0.
            Context.ProjectFileInfo.SaveFile("投标函", "1.01", Write(dir, "投标函.html", "<html><body>投标函</body></html>"), "0");
            // The letter's PDF is stored on the node, so the generator treats it as converted.
            Context.ProjectFileInfo.SavePDF("投标函", "1.01", Pdf(dir, "投标函", "投标函"));
            // Clearing the seal flag on every form lets generation go ahead without a seal.
            Context.ProjectFileInfo.ExecuteNonQuery("update TBFileForm set IsNeedQianZhang=0");
        }

        /// <summary>The generation screen's 转换 clicked on each section not yet in PDF.</summary>
        internal static void ConvertSections(TorveRex.UI.GenBiaoShu.GenTouBiaoFile gen)
        {
            // The grid is bound to a DataView, and rows are read through it, not through the
            // grid's cells.
            DataGridView grid = Field<DataGridView>(gen, "dataGridView1");
            // The private cell click handler is called directly, as the grid would call it.
            MethodInfo click = gen.GetType().GetMethod("dataGridView1_CellContentClick", BindingFlags.Instance | BindingFlags.NonPublic);
            // Names not yet marked as PDF are collected into a list before any click, so
            // conversions made inside the loop do not change what is being enumerated.
            foreach (string name in ((DataView)grid.DataSource).Cast<DataRowView>().Where(r => r["isPDFMarked"].ToString() != "1").Select(r => r["RealName"].ToString()).ToList())
            {
                // The row index is looked up again for each name, so every click lands on that
                // name's current row even if the view changed after the previous conversion.
                int row = ((DataView)grid.DataSource).Cast<DataRowView>().ToList().FindIndex(r => r["RealName"].ToString() == name);
                // The event args point at the convert column's index and the row found, so the
                // handler sees a click on that row's convert button.
                click.Invoke(gen, new object[] { grid, new DataGridViewCellEventArgs(Field<DataGridViewColumn>(gen, "colConvertBS").Index, row) });
            }
        }

        /// <summary>The bid summary dialog: the bid price given, confirmed.</summary>
        private static bool ConfirmPrice(Form frm)
        {
            // The summary grid is the dialog's first grid; its first row holds the bid price.
            DataGridView grid = All(frm).OfType<DataGridView>().First();
            // False is returned when the dialog is hidden or has no rows yet, and nothing is
            // touched.
            if (!frm.Visible || grid.Rows.Count == 0)
                return false;
            // A price of 100 is entered in the value column, and the generation test later finds
            // it in the bid file.
            grid.Rows[0].Cells[1].Value = "100";
            Click(frm, "确定");
            return true;
        }

        /// <summary>The chosen folder holds the bid file and its encrypted copy (an XML document of the CA key), as made.</summary>
        internal static void BidFilesAreIn(string folder)
        {
            // The two files generation writes in the template folder are the reference set.
            string[] made = { Context.TemplatePath + "\\TB.xml", Context.TemplatePath + "\\TB(加密).xml" };
            // The hashes are compared as sorted lists, so the folder must hold exactly these two
            // contents, whatever their names and order.
            Assert.Equal(made.Select(AlvorioWinLib.Common.FileOpi.HashFile).OrderBy(h => h), Directory.GetFiles(folder).Select(AlvorioWinLib.Common.FileOpi.HashFile).OrderBy(h => h));
            // The encrypted copy must parse as XML with root TBFile.
            Assert.Equal("TBFile", System.Xml.Linq.XDocument.Load(made[1]).Root.Name.LocalName);
        }

        [Theory]
        [InlineData(true, "手机证书")]
        [InlineData(false, "CA锁")]
        public void GeneratedBidFileIsEncryptedAndCopiedToTheChosenFolder(bool phoneCertificate, string tip)
        {
            // The output folder is separate from the project folder, so the copy check sees only
            // generated files.
            string dir = OpenProject("新疆"), output = ClientBizlogicTests.TempDir();
            MakeLetter(dir);
            // In CA mode the project window initialises the key: 新疆 asks the phone certificate; other modes keep the
            // bid CA type's key.
            if (phoneCertificate)
                Context.CAContext.EMPCAInit();
            else
                Context.CAContext.cbase = AlvorioCaDotNet.AlvoRioCA.GetCAInstance(BasicDB.Instance.Bid_CAType);
            // The dialogs answer the file pickers in order, first the proposal PDF and then the
            // output folder, and hand the summary dialog to ConfirmPrice.
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, Pdf(dir, "施工方案说明", "施工方案"), output) { Other = ConfirmPrice })
            {
                using (var tech = Screen<TorveRex.UI.RenbeZa.TechManualMake2>("施工组织设计", "1.02"))
                    Click(tech, "导入文件");
                using (var frm = Screen<TorveRex.UI.RenbeZa.GenTouBiaoFile>("生成投标文件", ""))
                {
                    // A section not yet in PDF has no 查看 button.
                    Assert.False(((Alvorio.CtlSkin.EpDataGridViewButtonCell)Field<DataGridView>(frm, "dataGridView1").Rows[1].Cells["colViewBS"]).Visible);
                    // Every unconverted section is turned into a PDF, and no message may appear.
                    ConvertSections(frm);
                    Assert.Equal("", dialogs.All);
                    Call(frm, "pStepGen_Click");
                    // The success message comes first and names the certificate kind used for
                    // encryption.
                    Assert.StartsWith("文件生成成功!", dialogs.All);
                    Assert.Contains(tip, dialogs.All);
                }
            }
            // The chosen folder must hold exactly the bid file and its encrypted copy.
            BidFilesAreIn(output);
            // The bid price confirmed is in the bid file.
            Assert.Equal("100", System.Xml.Linq.XDocument.Load(Context.TemplatePath + "\\TB.xml").Root.Element("KBYLB").Element("value").Value);
        }

        /// <summary>The region's bill plug-in beside the program under 新疆/清单/, as in bin/; its path (a test deletes it when done).</summary>
        private static string BillPlugIn()
        {
            // The plug-in path is built under the region and bill subfolders beside the program.
            string plugIn = Path.Combine(Application.StartupPath, "新疆", "清单", "QDPDFWriterDlg.dll");
            Directory.CreateDirectory(Path.GetDirectoryName(plugIn));
            // The plug-in is copied from the test output into the same layout, overwriting any
            // earlier copy.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "新疆", "清单", "QDPDFWriterDlg.dll"), plugIn, true);
            return plugIn;
        }

        /// <summary>A bill of the region bill plug-in's format (kind ZB or TB): section XM01, single work 01 and its unit work 001 with the items.</summary>
        private static string PlugInBill(string kind, params string[] items)
        {
            // Two unit works are listed: 01 at the top, with an empty parent, and 001 under it.
            // The items attach to 001.
            string rows = "<PingBiao_ZB_DanWeiGC DanWeiGCNO=\"01\" DanWeiGCName=\"枢纽工程\" Parent_No=\"\" /><PingBiao_ZB_DanWeiGC DanWeiGCNO=\"001\" DanWeiGCName=\"大坝\" Parent_No=\"01\" />";
            foreach (string item in items)
                rows += "<PingBiao_" + kind + "_QingDanItem DanWeiGCNo=\"001\" DanWeiGCName=\"大坝\" QingDanType=\"1\" " + item + " />";
            // The kind goes into both the root's Type attribute and the item element names.
            return "<JingJiBiao Xmbh=\"XM01\" Xmmc=\"水利工程\" Type=\"" + kind + "\" ProjectType=\"3\">" + rows + "</JingJiBiao>";
        }

        [Fact]
        public void BillCheckImportsBothBillsThroughThePlugInAndListsTheBiddersFaults()
        {
            string dir = OpenProject("新疆");
            // The project type is set to 3 before the check screen opens.
            Context.ProjectFileInfo.CurrentProject.XMType = "3";
            // The rock item ends at Quantity=, so each caller appends its own quoted amount: 300
            // for the tender and 320 for the bid.
            const string dig = "QingDanNO=\"500101001001\" QingDanName=\"土方开挖\" Unit=\"m3\" Quantity=\"1200\"", rock = "QingDanNO=\"500101002001\" QingDanName=\"石方开挖\" Unit=\"m3\" Quantity=";
            // The tender bill is stored as file type 911 through TenderBill.
            TenderBill(Encoding.UTF8.GetBytes(PlugInBill("ZB", dig, rock + "\"300\"")));
            // The bid prices 320 m3 of rock where the tender asks for 300.
            Context.ProjectFileInfo.SaveFile("投标原始清单", "1.03", Write(dir, "投标.xml", PlugInBill("TB", dig + " ZongHeUnitPrice=\"15\" ZongHeTotalPrice=\"18000\"",
                rock + "\"320\" ZongHeUnitPrice=\"40\" ZongHeTotalPrice=\"12800\"")), "330");
            // The checker 009 lies in the program's folder, as in bin/.
            string plugIn = Path.Combine(Application.StartupPath, "新疆", "清单", "QDPDFWriterDlg.dll");
            string checker = Path.Combine(Application.StartupPath, "Alvorio.PingBiao.QingBiao.dll");
            try
            {
                using (Dialogs dialogs = new Dialogs(DialogResult.OK))
                using (var frm = Screen<TorveRex.UI.RenbeZa.CheckBSForm>("投标文件检查", ""))
                {
                    Click(frm, "开始检查");
                    // Without the plug-in the check stops with a message, and the label says it is
                    // unfinished.
                    Assert.Equal("转换PDF处理程序不存在!", dialogs.All);
                    Assert.Equal("清单检查未完成", Field<Label>(frm, "lblInfo").Text);
                    BillPlugIn();
                    // The checker assembly is copied next to the program from the loaded
                    // assembly's location.
                    File.Copy(typeof(Alvorio.PingBiao.QingBiao.QingBiaoHelper).Assembly.Location, checker, true);
                    // Old texts are cleared, so the next assertions see only the second run's
                    // messages.
                    dialogs.Texts.Clear();
                    Click(frm, "开始检查");
                    Assert.Equal("", dialogs.All);
                    Assert.StartsWith("清单检查完成", Field<Label>(frm, "lblInfo").Text);
                    DataView faults = (DataView)Field<DataGridView>(frm, "dgvResult").DataSource;
                    // Exactly one fault row must concern the bill items.
                    DataRowView fault = faults.Cast<DataRowView>().Single(r => (string)r["检查项"] == "清单项目");
                    // The first column is skipped, and the rest must name the unit work, the item,
                    // the bid's wrong quantity and the tender's quantity.
                    Assert.Equal(new object[] { "大坝", "500101002001 石方开挖", "错误清单数量：320", "正确清单数量：300" }, fault.Row.ItemArray.Skip(1));
                }
            }
            finally
            {
                File.Delete(plugIn);
                File.Delete(checker);
            }
        }

        /// <summary>The tender's bill (FileType 911) in the project.</summary>
        private static void TenderBill(byte[] bill)
        {
            // A new GUID is used on each call, so a repeated call adds another record.
            Context.ProjectFileInfo.InsertFiles(Guid.NewGuid().ToString(), "招标工程量清单.xml", bill, "911", "911", "-1");
        }

        /// <summary>The Excel bill tool's project file in the template folder.</summary>
        private static string ToolProject { get { return Context.TemplateTmpPath.Replace('\\', '/') + "Excel清单工程.etcp"; } }

        [Fact]
        public void MeltaLorExcelBillPanelNeedsTheToolsFujianPlugin()
        {
            OpenProject("福建省");
            // A tender template name is set on the project before the screen opens.
            Context.ProjectFileInfo.CurrentProject.UseZBTempName = "水利工程施工招标";
            // A minimal tender bill gives the panel a bill to work on.
            TenderBill(Encoding.UTF8.GetBytes("<GCZJWJ />"));
            using (var frm = Screen<TorveRex.UI.MeltaLor.frmXMLQD>("工程量清单", "1.03"))
            {
                var panel = Field<TorveRex.UI.QDManage.ExcelQDImportPanel>(frm, "excelQDImportPanel");
                // The panel must be visible when the bill screen opens for this project.
                Assert.True(panel.Visible);
                // The tool has no plug-in for Fujian (013 is Xinjiang's water plug-in): it cannot start.
                Exception ex = Assert.Throws<TargetInvocationException>(() => Call(panel, "btnExcleQD_Click")).InnerException;
                // The missing file must be the tool's plug-in in the Fujian folder.
                Assert.EndsWith("福建省\\ObraVan.dll", Assert.IsType<FileNotFoundException>(ex).FileName);
                Assert.False(panel.IsUsed);
            }
            // The tender bill is still unpacked into the template folder, unchanged.
            Assert.Equal("<GCZJWJ />", File.ReadAllText(Context.TemplateTmpPath.Replace('\\', '/') + "招标工程量清单.xml"));
            // No tool project is created.
            Assert.False(File.Exists(ToolProject));
        }

        /// <summary>Xinjiang's Excel bill panel as its bill screen makes it for a water project, hosted in a form.</summary>
        private static TorveRex.UI.RenbeZa.ExcelQDImportPanel WaterBillPanel(Form host)
        {
            // The panel is built for the water-project key with region code 108, the same code the
            // tool project's file type uses below.
            var panel = new TorveRex.UI.RenbeZa.ExcelQDImportPanel("新疆水利") { DQInfo = "108", TBContext = Context, FileCatalog = "1.03", OpenNodeName = "工程量清单", Dock = DockStyle.Fill };
            // The panel goes into the host form before Show, so it is created and docked inside a
            // visible form.
            host.Controls.Add(panel);
            host.Show();
            return panel;
        }

        [Fact]
        public void RenbeZaExcelBillPanelUnpacksTheTenderBillAndOpensTheStoredToolProject()
        {
            string dir = OpenProject("新疆");
            // The tool's region plug-in lies under 新疆水利/ beside the program, as in bin/.
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, "新疆水利"));
            // The tool's region plug-in is copied into the region's folder beside the program.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "新疆水利", "ObraVan.dll"), Path.Combine(Application.StartupPath, "新疆水利", "ObraVan.dll"), true);
            Context.ProjectFileInfo.CurrentProject.XMType = "3";
            string bill = Write(dir, "招标清单.xml", PlugInBill("ZB", "QingDanNO=\"500101001001\" QingDanName=\"土方开挖\""));
            // The tender bill is stored zlib-compressed, and the panel must write back the
            // decompressed text.
            DelSole.DotZLibCompressor.DotZLib.Compress(bill, bill + ".z");
            TenderBill(File.ReadAllBytes(bill + ".z"));
            string plugIn = BillPlugIn();
            using (Dialogs dialogs = new Dialogs(DialogResult.OK))
            using (Form host = new Form())
            try
            {
                // The tool makes its bid project from the tender bill through the region's bill plug-in.
                var panel = WaterBillPanel(host);
                Call(panel, "btnExcleQD_Click");
                Assert.Equal("", dialogs.All);
                // The unpacked tender bill must equal the original text.
                Assert.Equal(File.ReadAllText(bill), File.ReadAllText(Context.TemplateTmpPath.Replace('\\', '/') + "招标解密清单.xml"));
                Assert.True(panel.IsUsed);
                // The tool's project is saved on the bill node with file type 108.
                Assert.True(Context.ProjectFileInfo.ContainsFile("Excel清单工程", "1.03", "108"));
                // The tree goes section, single work, unit work, so the third level is the unit
                // work.
                Assert.Equal("大坝", All(panel).OfType<TreeView>().First().Nodes[0].Nodes[0].Nodes[0].Text);

                // A bid project of the tool stored in the project opens in the panel when the bill screen opens again.
                File.Delete(ToolProject);
                GalneNix.Bizlogic.Common.GenProjectFile(ToolProject);
                GalneNix.Bizlogic.ConvertContext.Instance.CurrentProjectFilePath = ToolProject;
                GalneNix.Bizlogic.ConvertContext.Instance.addDataToDB("BD01", "一标段", "建设单位", "1");
                // The file is moved out of the template folder, so the reopened panel can only
                // open the copy stored in the project.
                File.Move(ToolProject, Path.Combine(dir, "stored.etcp"));
                Context.ProjectFileInfo.SaveFile("Excel清单工程", "1.03", Path.Combine(dir, "stored.etcp"), "108");
                // A second panel is added to the same host, which stands for the bill screen
                // opening again.
                panel = WaterBillPanel(host);
                panel.Init();
                Assert.True(panel.IsUsed);
                Assert.Equal("true", Context.ProjectFileInfo.GetProjectInforEx("isslexcelused"));
                // The tree's first node is the stored project's section.
                Assert.Equal("一标段", All(panel).OfType<TreeView>().First().Nodes[0].Text);
                dialogs.Texts.Clear();
                panel.ConvertToXML();
                // The stored project has no Excel bill imported, so generating is refused with a
                // message.
                Assert.Equal("尚未导入excel清单，请导入excel后点击生成！！", dialogs.All);
            }
            finally
            {
                File.Delete(plugIn);
            }
        }

        [Fact]
        public void BidSummaryFormOfXinjiangBecomesThePdfOfItsNode()
        {
            string dir = OpenProject("新疆");
            // The UI registry maps both codes 9 and 19 to the Xinjiang summary form.
            Assert.Equal(typeof(TorveRex.UI.RenbeZa.TBYLBFrm), LorroLin.Reg.TBUIReg.GetUIType("9"));
            Assert.Equal(typeof(TorveRex.UI.RenbeZa.TBYLBFrm), LorroLin.Reg.TBUIReg.GetUIType("19"));
            // The stored page holds a table with id KBYLB for the form to convert.
            Context.ProjectFileInfo.SaveFile("开标一览表", "1.06", Write(dir, "开标一览表.html", "<html><body><table id=\"KBYLB\"><tr><td>开标一览表</td></tr></table></body></html>"), "0");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK))
            using (var frm = Screen<TorveRex.UI.RenbeZa.TBYLBFrm>("开标一览表", "1.06"))
            {
                Click(frm, "转换为PDF");
                Assert.Equal("转换成功!", dialogs.All);
            }
            Assert.StartsWith("%PDF", File.ReadAllText(Context.ProjectFileInfo.GetPDFFile("开标一览表", "1.06")));
        }

        [Theory]
        [InlineData("新疆", "您挑选的项目经理与投标函中填写不一致")]
        [InlineData("福建省", "您挑选的项目经理与开标一览表中填写不一致")]
        public void BidSummaryConfirmationChecksTheValuesAndTheChosenManager(string area, string mismatch)
        {
            OpenProject(area);
            // The summary table gets a manager row.
            Context.ProjectFileInfo.ExecuteNonQuery("insert into TBYiLanBiao (MC,DW,Type) values ('项目经理','','1')");
            // One manager record is marked chosen.
            Context.ProjectFileInfo.ExecuteNonQuery("insert into QyPMList (Guid,DanWeiGuid,Pmname,IsNode,IsChoose) values ('g1','dw','张三',0,1)");
            // Fujian checks the manager where the tender asks for a manager record on a member form; its bid letter
            // here is an imported document (25), which it does not read in the browser.
            Context.ProjectFileInfo.ExecuteNonQuery("insert into NetZiLiao (CLMC,CLBM,Depth,NetType) values ('项目经理','A1','1','0')");
            Context.ProjectFileInfo.ExecuteNonQuery("insert into TBFileForm (FileName,FileCatalog,DisplayType,FileLX) values ('项目经理简历表','1.04','23','0')");
            // The letter is switched to display type 25.
            Context.ProjectFileInfo.ExecuteNonQuery("update TBFileForm set DisplayType='25' where FileName='投标函'");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK))
            using (var frm = area == "新疆" ? new TorveRex.UI.RenbeZa.BiaoShuInfoConfirm() : (TorveRex.UI.GenBiaoShu.BiaoShuInfoConfirm)new TorveRex.UI.MeltaLor.BiaoShuInfoConfirm())
            {
                frm.TBContext = Context;
                frm.Show();
                DataGridView grid = All(frm).OfType<DataGridView>().First();
                // The lambda fills the price in row 0 and the manager in row 1, clears old texts,
                // confirms, and returns that confirmation's messages.
                Func<string, string, string> confirm = (price, manager) =>
                {
                    grid.Rows[0].Cells[1].Value = price;
                    grid.Rows[1].Cells[1].Value = manager;
                    dialogs.Texts.Clear();
                    Click(frm, "确定");
                    return dialogs.All;
                };
                Assert.Equal("投标报价", grid.Rows[0].Cells[0].Value);
                // A price written in words together with an empty manager must give the price-type
                // message and the missing-manager message together.
                string refused = confirm("壹佰", "");
                Assert.Contains("投标报价", refused);
                Assert.Contains("数字类型,请返回修改！", refused);
                Assert.Contains("还有未填项:项目经理,请先填写完毕！", refused);
                // A price with a thousands separator passes, but a manager other than the chosen
                // one must raise the region's mismatch message.
                Assert.Contains(mismatch, confirm("1,000", "李四"));
                // After a refusal the dialog result is not OK.
                Assert.NotEqual(DialogResult.OK, frm.DialogResult);
                Assert.Equal("", confirm("1,000", "张三"));
                Assert.Equal(DialogResult.OK, frm.DialogResult);
                // The saved value has the separator removed: 1,000 becomes 1000.
                Assert.Equal("1000", frm.KBYLB.Rows[0]["value"]);
            }
        }

        /// <summary>The selector's first record chosen and confirmed.</summary>
        private static bool ChooseFirst(Form frm)
        {
            // The selector's first grid holds the candidate records.
            DataGridView grid = All(frm).OfType<DataGridView>().First();
            if (!frm.Visible || grid.Rows.Count == 0)
                return false;
            ((DataRowView)grid.Rows[0].DataBoundItem)["IsChoose"] = 1;
            Click(frm, "确定");
            return true;
        }

        [Fact]
        public void MemberMaterialFormListsTheChosenManagers()
        {
            OpenProject("福建省");
            Context.ProjectFileInfo.ExecuteNonQuery("insert into NetZiLiao (CLMC,CLBM,Depth,NetType) values ('项目经理','A1','1','0')");
            // Two managers start unchosen; the selector picks only the first.
            Context.ProjectFileInfo.ExecuteNonQuery("insert into QyPMList (Guid,DanWeiGuid,Pmname,IsNode,IsChoose) values ('g1','dw','张三',0,0),('g2','dw','李四',0,0)");
            // The member form's template is read from the region's TbWordFile folder and named
            // after the material code.
            string template = Path.Combine(Application.StartupPath, "福建省", "TbWordFile", "A1.html");
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            // The template's placeholders fill a sequence number and a name for each chosen
            // record.
            File.WriteAllText(template, "<html><body><table><tr><th>序号</th><th>姓名</th></tr><tr><td>{{@root.xh}}</td><td>{{@root.Pmname}}</td></tr></table></body></html>");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK) { Other = ChooseFirst })
            using (var frm = Screen<TorveRex.UI.MeltaLor.HyZhiLiaoInfo>("项目经理简历表", "1.04"))
            {
                // The tree's first node must be the manager material's root.
                Assert.Equal("项目经理基本信息", Field<TreeView>(frm, "treeView").Nodes[0].Text);
                Click(frm, "挑选材料");
                Assert.Equal("", dialogs.All);
            }
            string saved = File.ReadAllText(Context.ProjectFileInfo.GetFile("项目经理简历表", "1.04"));
            // The saved page lists the first manager with sequence number 1, and the unchosen one
            // must be absent.
            Assert.Contains("<td>1</td><td>张三</td>", saved);
            Assert.DoesNotContain("李四", saved);
        }

        [Fact]
        public void MemberFormBecomesThePdfOfItsNode()
        {
            OpenProject("福建省");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK))
            using (var frm = Screen<TorveRex.UI.MeltaLor.HyZhiLiaoInfo>("投标函", "1.01"))
            {
                // ConvertToPDF is called directly, without a button, and must show no message.
                frm.ConvertToPDF();
                Assert.Equal("", dialogs.All);
            }
            Assert.StartsWith("%PDF", File.ReadAllText(Context.ProjectFileInfo.GetPDFFile("投标函", "1.01")));
            Assert.Equal(1, Context.ProjectFileInfo.ExecuteToInt("select isPDFMarked from TBFiles where RealName='投标函' and FileCatalog='1.01'"));
        }

        [Fact]
        public void CustomMaterialPageLinksTheChosenRecordsToTheMirror()
        {
            OpenProject("新疆");
            // The fetch time appears in the page's link with slashes and an encoded space.
            Context.ProjectFileInfo.FetchHuiYuanInfoDate = "2030-01-02 03:04:05";
            // A parent material form and its child A1 are added; the page written is named after
            // the child.
            Context.ProjectFileInfo.ExecuteNonQuery("insert into TBFileForm (FileName,FileCatalog,DisplayType,FileLX) values ('资格材料','1.04','23','0'),('A1','1.04.01','23','0')");
            Context.ProjectFileInfo.ExecuteNonQuery("insert into QyXinYongList (Guid,DanWeiGuid,DWName,IsNode,IsChoose) values ('dw','dw','某公司',0,0)");
            // Random GUIDs keep this record apart from any earlier manager rows.
            Context.ProjectFileInfo.ExecuteNonQuery("insert into QyPMList (Guid,DanWeiGuid,MC,Pmname,IsNode,IsChoose) values ('" + Guid.NewGuid() + "','" + Guid.NewGuid() + "','项目经理','张三',0,0)");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK) { Other = ChooseFirst })
            using (var frm = Screen<TorveRex.UI.RenbeZa.ZDYZiLiaoInfo>("资格材料", "1.04"))
            {
                Click(frm, "挑选材料");
                Assert.Equal("", dialogs.All);
            }
            // The page is read from the template folder, using the same slash conversion as the
            // other paths.
            string page = File.ReadAllText(Path.Combine(Context.TemplateTmpPath.Replace('\\', '/'), "A1.html"));
            Assert.Contains("<td>张三</td>", page);
            // The page must link the chosen record to the mirror page with its unit id.
            Assert.Contains("MirrorZiLiao.aspx?danweiguid=", page);
            Assert.Contains("stamptime=2030/01/02%2003:04:05", page);
        }
    }
}
