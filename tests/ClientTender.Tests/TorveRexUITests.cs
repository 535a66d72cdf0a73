// TorveRex.UI: the base screens under the regions' screens (005 Fujian, 006 Xinjiang), each opened on a project the
// way the project window opens it (OnPrepareOpen, Show, ShowLoad): bill import, bill check, Excel bill panel, bid
// summary confirmation, technical proposal, forms and materials, generating the bid file and the upload page.
using System;
using System.Collections.Generic;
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

namespace ClientTender.Tests
{
    [Collection("TorveRexUI")]
    public class TorveRexUITests
    {
        private static TBContext Context { get { return TBContext.Instance; } }

        /// <summary>A new project of the region made from a tender file, opened; the folder it lies in.</summary>
        private static string OpenProject(string area)
        {
            ClientBizlogicTests.Start(area);
            Directory.CreateDirectory(Path.Combine(Application.StartupPath, area));
            // Beside the program, as in bin/: TorveRex.UI.dll (the language switch reads its button images), the bill
            // checks' customer plug-in and the empty check database's script.
            File.Copy(typeof(BaseForm).Assembly.Location, Path.Combine(Application.StartupPath, "TorveRex.UI.dll"), true);
            foreach (string file in new[] { "customerdll/CodeTableChangeException.dll", "123.db3.sql" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(Application.StartupPath, file)));
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(Application.StartupPath, file), true);
            }
            string dir = ClientBizlogicTests.TempDir();
            Assert.True(Context.ProjectFileInfo.OpenProject(ClientBizlogicTests.NewProject(area, dir)));
            return dir;
        }

        /// <summary>A screen opened on a node as the project window opens it.</summary>
        private static T Screen<T>(string node, string catalog) where T : BaseForm, new()
        {
            T frm = new T { TBContext = Context, OpenNodeName = node, FileCatalog = catalog };
            Assert.True(frm.OnPrepareOpen());
            frm.Show();
            frm.ShowLoad();
            return frm;
        }

        private static IEnumerable<Control> All(Control c)
        {
            foreach (Control child in c.Controls)
            {
                yield return child;
                foreach (Control grand in All(child))
                    yield return grand;
            }
        }

        private static void Click(Control root, string text)
        {
            foreach (ToolStrip strip in All(root).OfType<ToolStrip>())
                foreach (ToolStripItem item in strip.Items)
                    if (item.Text == text)
                    {
                        item.PerformClick();
                        return;
                    }
            All(root).OfType<Button>().First(b => b.Text == text).PerformClick();
        }

        private static object Field(object obj, string name)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
                if (f != null)
                    return f.GetValue(obj);
            }
            throw new MissingFieldException(name);
        }

        /// <summary>
        /// Answers the dialogs the screens open: a file dialog gets the next of the files given, a message box the
        /// reply (its text is kept).
        /// </summary>
        private sealed class Dialogs : IDisposable
        {
            public readonly List<string> Texts = new List<string>();
            private readonly Timer timer = new Timer { Interval = 100 };

            /// <summary>Called with every other form the screens show as a dialog; it fills and closes it (true) once it is ready.</summary>
            public Func<Form, bool> Other;

            public Dialogs(DialogResult reply, params string[] files)
            {
                Queue<string> queue = new Queue<string>(files);
                HashSet<Form> seen = new HashSet<Form>();
                timer.Tick += (s, e) =>
                {
                    foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                        if (f.GetType().Name == "MessageBoxForm")
                        {
                            Texts.Add((string)Field(f, "msgbox_text"));
                            f.DialogResult = reply;
                        }
                        else if (f.GetType().Name == "DialogForm" && f.AcceptButton != null && queue.Count > 0)
                        {
                            All(f).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = queue.Dequeue();
                            f.AcceptButton.PerformClick();
                        }
                        else if (f.Modal && Other != null && !seen.Contains(f) && Other(f))
                            seen.Add(f);
                };
                timer.Start();
            }

            public string All { get { return string.Join("\n", Texts); } }

            public void Dispose() { timer.Dispose(); }
        }

        private static void Call(object obj, string method)
        {
            obj.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(obj, new object[] { obj, EventArgs.Empty });
        }

        private static string Write(string dir, string name, string text)
        {
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, text, Encoding.UTF8);
            return file;
        }

        [Fact]
        public void RenbeZaBillImportListsTheBillAndKeepsIt()
        {
            string dir = OpenProject("新疆");
            Context.ProjectFileInfo.CurrentProject.XMType = "2";
            string bill = Write(dir, "投标清单.xml", "<JingJiBiao Xmbh=\"XM01\" Xmmc=\"测试工程\"><Dxgcxx /></JingJiBiao>");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, bill))
            using (var frm = Screen<TorveRex.UI.RenbeZa.frmXMLQD>("工程量清单", "1.03"))
            {
                Click(frm, "导入清单");
                Assert.Equal("", dialogs.All);
                DataTable dt = (DataTable)Field(frm, "dt");
                Assert.Equal("XM01", dt.Rows[0]["BH"]);
                Assert.Equal("测试工程", dt.Rows[0]["Name"]);
            }
            Assert.Contains("XM01", File.ReadAllText(Context.ProjectFileInfo.GetFile("投标原始清单", "1.03", "330")));
            Assert.Contains("XM01", File.ReadAllText(Context.ProjectFileInfo.GetFile("工程量清单", "1.03")));
        }

        /// <summary>A one-page PDF made from text.</summary>
        private static string Pdf(string dir, string name, string text)
        {
            string pdf = Path.Combine(dir, name + ".pdf");
            Assert.Equal("", new ZtbFileExternalProxy().ConvertFile2PDF(Write(dir, name + ".txt", text), pdf, false));
            return pdf;
        }

        [Fact]
        public void MeltaLorBillImportListsTheUnitProjects()
        {
            string dir = OpenProject("福建省");
            string bill = Write(dir, "投标清单.xml", "<GCZJWJ><DXGC><DWGC DWGCMC=\"土建工程\" /><DWGC DWGCMC=\"安装工程\" /></DXGC></GCZJWJ>");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, bill))
            using (var frm = Screen<TorveRex.UI.MeltaLor.frmXMLQD>("工程量清单", "1.03"))
            {
                Click(frm, "导入清单");
                Assert.Equal("", dialogs.All);
                DataTable dt = (DataTable)Field(frm, "dt");
                Assert.Equal(new[] { "土建工程", "安装工程" }, dt.Rows.Cast<DataRow>().Select(r => r["Name"].ToString()));
            }
            Assert.Contains("安装工程", File.ReadAllText(Context.ProjectFileInfo.GetFile("投标原始清单", "1.03", "330")));
        }

        [Fact]
        public void MaterialImportStoresThePdfAndItsKind()
        {
            string dir = OpenProject("福建省");
            string pdf = Pdf(dir, "营业执照", "营业执照扫描件");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, pdf))
            using (var frm = Screen<TorveRex.UI.MeltaLor.MeterialImport>("资格证明材料", "1.05"))
            {
                Click(frm, "导入文档");
                Assert.Equal("", dialogs.All);
            }
            Assert.Equal(File.ReadAllBytes(pdf), File.ReadAllBytes(Context.ProjectFileInfo.GetPDFFile("资格证明材料", "1.05")));
            Assert.Equal("pdf", Context.ProjectFileInfo.GetFileTagByFileLx(Context.ProjectFileInfo.GetFileLX("资格证明材料", "1.05")));
        }

        [Fact]
        public void TechnicalProposalFileIsFiledUnderItsBookmark()
        {
            string dir = OpenProject("新疆");
            string pdf = Pdf(dir, "施工方案说明", "施工方案");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, pdf))
            using (var frm = Screen<TorveRex.UI.RenbeZa.TechManualMake2>("施工组织设计", "1.02"))
            {
                Click(frm, "导入文件");
                Assert.Equal("", dialogs.All);
                Assert.Equal(1, ((DataGridView)Field(frm, "dgvFiles")).Rows.Count);
            }
            Assert.Equal("施工组织设计", Context.ProjectFileInfo.ExecuteToString("select TreeName from TechTreeList1 where PFDInTree='施工方案说明'"));
            Assert.Equal("施工组织设计", Context.ProjectFileInfo.ExecuteToString("select Ehash from TechPDFFile where FileName='施工方案说明'"));
            Assert.True(File.Exists(Context.ProjectFileInfo.GetTechPDFFile("施工方案说明")));
        }

        [Fact]
        public void HtmlFormBecomesThePdfOfItsNode()
        {
            OpenProject("新疆");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK))
            using (var frm = Screen<TorveRex.UI.RenbeZa.HtmlShowForm>("投标函", "1.01"))
            {
                Click(frm, "转换为PDF");
                Assert.Equal("转换成功!", dialogs.All);
            }
            Assert.StartsWith("%PDF", File.ReadAllText(Context.ProjectFileInfo.GetPDFFile("投标函", "1.01")));
            Assert.Equal(1, Context.ProjectFileInfo.ExecuteToInt("select isPDFMarked from TBFiles where RealName='投标函' and FileCatalog='1.01'"));
        }

        [Fact]
        public void UploadPageSendsTheEncryptedBidFileToThePlatform()
        {
            string dir = OpenProject("新疆");
            string backup = Path.Combine(Application.StartupPath, "标书备份", ComFunction.ReplaceFileName(Context.ProjectFileInfo.CurrentProject.GCBH));
            Directory.CreateDirectory(backup);
            string bid = Write(backup, Context.ProjectFileInfo.ProjectName + ".XJTF", "<TB>加密投标文件</TB>");
            string data = Path.Combine(dir, "platform");
            using (var server = new UploadServer.UploadServer(18095, data))
            using (Dialogs dialogs = new Dialogs(DialogResult.OK))
            using (var frm = new TorveRex.UI.新疆.GenBiaoShu.TBFileUpload { TBContext = Context })
            {
                server.Start();
                frm.Show();
                Assert.EndsWith(Path.GetFileName(bid), All(frm).OfType<TextBox>().First().Text);
                Click(frm, "上传标书");
                Assert.Equal("投标文件上传成功！", dialogs.All);
            }
            Assert.Equal(File.ReadAllBytes(bid), File.ReadAllBytes(Path.Combine(data, ComFunction.ReplaceFileName(Context.ProjectFileInfo.CurrentProject.GCBH), Path.GetFileName(bid))));
        }

        /// <summary>Both materials of the tender made, turned into PDF and needing no seal.</summary>
        private static void MakeMaterials(string dir)
        {
            foreach (string[] m in new[] { new[] { "投标函", "1.01" }, new[] { "施工组织设计", "1.02" } })
            {
                Context.ProjectFileInfo.SaveFile(m[0], m[1], Write(dir, m[0] + ".html", "<html><body>" + m[0] + "</body></html>"), "0");
                Context.ProjectFileInfo.SavePDF(m[0], m[1], Pdf(dir, m[0], m[0]));
            }
            Context.ProjectFileInfo.ExecuteNonQuery("update TBFileForm set IsNeedQianZhang=0");
            Context.ProjectFileInfo.ExecuteNonQuery("insert into TechTreeList1 (TreeName,NodeType,FileName,PFDInTree) values ('施工方案',1,'方案','方案')");
        }

        /// <summary>The bid summary dialog: the bid price given, confirmed.</summary>
        private static bool ConfirmPrice(Form frm)
        {
            DataGridView grid = All(frm).OfType<DataGridView>().First();
            if (!frm.Visible || grid.Rows.Count == 0)
                return false;
            grid.Rows[0].Cells[1].Value = "100";
            Click(frm, "确定");
            return true;
        }

        [Theory]
        [InlineData("新疆")]
        [InlineData("福建省")]
        public void GeneratingTheBidFileStopsWhereTheCaKeyRefuses(string area)
        {
            string dir = OpenProject(area);
            MakeMaterials(dir);
            // Fujian compares the bid summary with the bid letter in the browser, which shows nothing here: its
            // tender has no bid summary items.
            if (area == "福建省")
                Context.ProjectFileInfo.ExecuteNonQuery("delete from TBYiLanBiao");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK) { Other = ConfirmPrice })
            using (BaseForm frm = area == "新疆" ? (BaseForm)Screen<TorveRex.UI.RenbeZa.GenTouBiaoFile>("生成投标文件", "") : Screen<TorveRex.UI.MeltaLor.GenTouBiaoFile>("生成投标文件", ""))
            {
                Call(frm, "pStepGen_Click");
                Assert.Contains("生成失败:", dialogs.All);
                Assert.Contains("C005", dialogs.All);
            }
            string backup = Path.Combine(Application.StartupPath, "标书备份", "BD01");
            Assert.True(!Directory.Exists(backup) || Directory.GetFiles(backup).Length == 0);
        }

        [Fact]
        public void BillCheckBuildsTheCheckDatabaseAndStopsWithoutTheBillPlugin()
        {
            string dir = OpenProject("新疆");
            Context.ProjectFileInfo.SaveFile("投标原始清单", "1.03", Write(dir, "投标.xml", "<JingJiBiao Xmbh=\"XM01\" Xmmc=\"工程\" />"), "330");
            Context.ProjectFileInfo.InsertFiles(Guid.NewGuid().ToString(), "工程量清单.xml", Encoding.UTF8.GetBytes("<JingJiBiao Xmbh=\"XM01\" Xmmc=\"工程\" />"), "99", "99", "-1");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK))
            using (var frm = Screen<TorveRex.UI.RenbeZa.CheckBSForm>("投标文件检查", ""))
            {
                Click(frm, "开始检查");
                Assert.Equal("转换PDF处理程序不存在!", dialogs.All);
            }
            using (var db = new System.Data.SQLite.SQLiteConnection("Data Source=" + Context.TemplateTmpPath.Replace('\\', '/') + "123.db3"))
            {
                db.Open();
                Assert.Equal(0L, new System.Data.SQLite.SQLiteCommand("select count(*) from PingBiao_Eval_QingDanAccordCheck", db).ExecuteScalar());
            }
        }

        /// <summary>The selector's first record chosen and confirmed.</summary>
        private static bool ChooseFirst(Form frm)
        {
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
            Context.ProjectFileInfo.ExecuteNonQuery("insert into QyPMList (Guid,DanWeiGuid,Pmname,IsNode,IsChoose) values ('g1','dw','张三',0,0),('g2','dw','李四',0,0)");
            string template = Path.Combine(Application.StartupPath, "福建省", "TbWordFile", "A1.html");
            Directory.CreateDirectory(Path.GetDirectoryName(template));
            File.WriteAllText(template, "<html><body><table><tr><th>序号</th><th>姓名</th></tr><tr><td>{{@root.xh}}</td><td>{{@root.Pmname}}</td></tr></table></body></html>");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK) { Other = ChooseFirst })
            using (var frm = Screen<TorveRex.UI.MeltaLor.HyZhiLiaoInfo>("项目经理简历表", "1.04"))
            {
                Assert.Equal("项目经理基本信息", ((TreeView)Field(frm, "treeView")).Nodes[0].Text);
                Click(frm, "挑选材料");
                Assert.Equal("", dialogs.All);
            }
            string saved = File.ReadAllText(Context.ProjectFileInfo.GetFile("项目经理简历表", "1.04"));
            Assert.Contains("<td>1</td><td>张三</td>", saved);
            Assert.DoesNotContain("李四", saved);
        }

        [Fact]
        public void CustomMaterialPageLinksTheChosenRecordsToTheMirror()
        {
            OpenProject("新疆");
            Context.ProjectFileInfo.FetchHuiYuanInfoDate = "2030-01-02 03:04:05";
            Context.ProjectFileInfo.ExecuteNonQuery("insert into TBFileForm (FileName,FileCatalog,DisplayType,FileLX) values ('资格材料','1.04','23','0'),('A1','1.04.01','23','0')");
            Context.ProjectFileInfo.ExecuteNonQuery("insert into QyXinYongList (Guid,DanWeiGuid,DWName,IsNode,IsChoose) values ('dw','dw','某公司',0,0)");
            Context.ProjectFileInfo.ExecuteNonQuery("insert into QyPMList (Guid,DanWeiGuid,MC,Pmname,IsNode,IsChoose) values ('" + Guid.NewGuid() + "','" + Guid.NewGuid() + "','张三','张三',0,0)");
            using (Dialogs dialogs = new Dialogs(DialogResult.OK) { Other = ChooseFirst })
            using (var frm = Screen<TorveRex.UI.RenbeZa.ZDYZiLiaoInfo>("资格材料", "1.04"))
            {
                Click(frm, "挑选材料");
                Assert.Equal("", dialogs.All);
            }
            string page = File.ReadAllText(Path.Combine(Context.TemplateTmpPath.Replace('\\', '/'), "A1.html"));
            Assert.Contains("张三", page);
            Assert.Contains("MirrorZiLiao.aspx?danweiguid=", page);
            Assert.Contains("stamptime=2030/01/02%2003:04:05", page);
        }
    }
}
