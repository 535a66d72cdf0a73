// 011 GalneNix (the Excel bill-import tool) with its region plug-in 013 ObraVan (新疆水利), driven as the program joins
// them: forms come from Common.GetFrm for the region, handlers are called as the buttons would, message boxes are
// answered by a timer that records their text.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GalneNix;
using GalneNix.Bizlogic;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;
using static ClientTender.Tests.TestForms;

namespace ClientTender.Tests
{
    /// <summary>
    /// Every test here reads and sets the static ConvertContext.Instance and shares files in the
    /// host's startup folder: the region plug-in and pList.mdb. xUnit does not run tests of one
    /// collection in parallel, so they cannot overlap on that state.
    /// </summary>
    [Collection("GalneNix")]
    public class GalneNixTests : IDisposable
    {
        /// <summary>
        /// The region name picks the plug-in's subfolder under the startup path. It is also the key
        /// handed to ConvertContext.CreateInstance and to GetFrm when MainForm is made.
        /// </summary>
        const string DiQu = "新疆水利";
        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own empty folder.
        /// The "N" format gives 32 hex digits with no dashes; Dispose removes the folder
        /// afterwards.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "galnenix-" + Guid.NewGuid().ToString("N"));

        public GalneNixTests()
        {
            Directory.CreateDirectory(dir);
            // The test host folder is shared: the plug-in (its tables) is this build's, copied before it is loaded.
            string plugIn = Path.Combine(Application.StartupPath, DiQu, "ObraVan.dll");
            // The built copy is searched for from the test's base directory upwards, so the run
            // works from any output depth.
            string built = FindBuilt(Path.Combine("bin", DiQu, "ObraVan.dll"));
            // The file is copied only when it is absent or its bytes differ. The copy is
            // overwritten so that a stale plug-in from an earlier build is never the one loaded.
            if (!File.Exists(plugIn) || !File.ReadAllBytes(plugIn).SequenceEqual(File.ReadAllBytes(built)))
            {
                // File.Copy needs the target folder to exist, and on a fresh host the region
                // subfolder does not.
                Directory.CreateDirectory(Path.GetDirectoryName(plugIn));
                File.Copy(built, plugIn, true);
            }
            // The history database is created once and shared by all tests. Tests that read it
            // search for their own project path instead of counting rows.
            string history = Path.Combine(Application.StartupPath, "pList.mdb");
            if (!File.Exists(history))
                Common.GenProjectFile(history);
        }

        public void Dispose()
        {
            // A failure to delete, for instance a file still in use, is swallowed: the temporary
            // folder is left behind instead of failing a test that already passed.
            try { Directory.Delete(dir, true); } catch { }
        }

        static string FindBuilt(string relative)
        {
            // The walk goes through each ancestor of the base directory in turn, and the first one
            // holding the relative path wins. It ends when Parent becomes null at the root.
            for (DirectoryInfo d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, relative)))
                    return Path.Combine(d.FullName, relative);
            // Reached only when no ancestor holds the file, so a missing build shows up as a clear
            // exception.
            throw new FileNotFoundException(relative);
        }

        static T Frm<T>(string name, params object[] args) where T : Form
        {
            // With no arguments GetFrm gets null, not an empty array. The third argument is null
            // here, whereas OpenMain passes the region. The cast throws if the form made is not a
            // T.
            return (T)new Common().GetFrm(name, args.Length == 0 ? null : args, null);
        }

        static DataTable Query(string path, string sql)
        {
            DB db = new DB(Common.GetConnStr(path, ""), DB.ProviderType.Access2007);
            // ToTable copies the rows out of the view, so the result stays readable after
            // CloseConn closes the connection.
            DataTable dt = db.ExecuteDataView(sql).ToTable();
            db.CloseConn();
            return dt;
        }

        /// <summary>The region's context for a tool kind, as the program's start makes it.</summary>
        static ConvertContext Start(string sysType)
        {
            // The type made depends on the region: the first test asserts it is
            // ObraVan.ConvertContext. In these tests SysType "1" drives the tender tool and "2"
            // the bid tool.
            ConvertContext ctx = ConvertContext.CreateInstance(DiQu);
            ctx.SysType = sysType;
            return ctx;
        }

        /// <summary>A project with single work 1 (DX1) and its unit work 1.01 (DW1), made through FormNewZB.</summary>
        string NewProject(string sysType = "1", string projectType = "1")
        {
            // The returned context is dropped, because everything after this reads
            // ConvertContext.Instance.
            Start(sysType);
            ConvertContext.Instance.ProjectType = projectType;
            string path = Path.Combine(dir, "水利工程.ezcp");
            // The path is set before the form opens. The first test then reads the project's
            // tables from exactly this path.
            ConvertContext.Instance.CurrentProjectFilePath = path;
            using (new Dialogs(DialogResult.OK))
            using (Form frm = Frm<Form>("FormNewZB", projectType))
            {
                // The form is shown before any field is set or button clicked, so its controls and
                // handlers exist as they would on screen.
                frm.Show();
                Set(frm, "ItemCodesTX", "XJ-001");
                Set(frm, "ItemNameTX", "水利工程");
                Set(frm, "JSDanWei", "水利局");
                // Each click appends a row to the works view. works[0] becomes single work DX1,
                // and the next click adds works[1] as unit DW1. The first test shows the unit is
                // stored with Parent_No "DX1" and SpecialtyName "1" from zy.
                Click(frm, "新增单项");
                DataView works = Field<DataView>(frm, "dwgctbl");
                works[0]["bh"] = "DX1";
                works[0]["mc"] = "枢纽工程";
                Click(frm, "新增单位");
                works[1]["bh"] = "DW1";
                works[1]["mc"] = "大坝";
                works[1]["zy"] = "1";
                Click(frm, "确定");
                // Only an OK result means the form accepted the input. The refusal test asserts
                // the opposite.
                Assert.Equal(DialogResult.OK, frm.DialogResult);
            }
            return path;
        }

        static void Set(Form frm, string field, string text)
        {
            Field<TextBox>(frm, field).Text = text;
        }

        static MainForm OpenMain(string path)
        {
            string sysType = ConvertContext.Instance.SysType;
            // GetFrm for MainForm may alter SysType. The value is saved before the call and
            // restored after it, so the tool kind the test chose still holds while the project
            // opens.
            MainForm main = (MainForm)new Common().GetFrm("MainForm", null, DiQu);
            ConvertContext.Instance.SysType = sysType;
            main.Show();
            main.OpenProject(path);
            return main;
        }

        /// <summary>
        /// Both helpers take the first control of that kind anywhere in MainForm's control tree, so
        /// the tests rely on there being one tree and one main tab control.
        /// </summary>
        static TreeView Tree(MainForm main) { return All(main).OfType<TreeView>().First(); }

        static TabControl Tabs(MainForm main) { return All(main).OfType<TabControl>().First(); }

        /// <summary>A bill sheet: headings, items (12-digit codes), a measure heading and a measure item (0117...).</summary>
        string BillSheet(string file, bool repeatCode = false)
        {
            // The extension alone picks the format, so one set of rows exercises both the .xlsx
            // (XSSF) and the .xls (HSSF) reader.
            IWorkbook wb = file.EndsWith(".xlsx") ? (IWorkbook)new XSSFWorkbook() : new HSSFWorkbook();
            ISheet sheet = wb.CreateSheet("分部分项工程和单价措施项目清单与计价表");
            // Rows: a title, two header rows (金额 split into 综合单价/合价/暂估价), a heading without a
            // code, two 12-digit items, a page subtotal, a measure heading and a measure item
            // coded 0117. With repeatCode the second item repeats the first item's code.
            string[][] rows =
            {
                new[] { "分部分项工程和单价措施项目清单与计价表" },
                new[] { "序号", "项目编码", "项目名称", "项目特征描述", "计量单位", "工程量", "金额(元)", "", "", "备注" },
                new[] { "", "", "", "", "", "", "综合单价", "合价", "暂估价" },
                new[] { "", "", "土方工程" },
                new[] { "1", "500101001001", "土方开挖", "一般土方", "m3", "1200", "15.5", "18600", "0" },
                new[] { "2", repeatCode ? "500101001001" : "500101002001", "石方开挖", "岩石", "m3", "300", "40", "12000", "" },
                new[] { "", "", "本页小计", "", "", "", "", "30600" },
                new[] { "", "", "措施项目" },
                new[] { "3", "011701001001", "脚手架", "双排", "项", "1", "5000", "5000", "" },
            };
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r);
                for (int c = 0; c < rows[r].Length; c++)
                    if (rows[r][c] != "") row.CreateCell(c).SetCellValue(rows[r][c]);
            }
            string path = Path.Combine(dir, file);
            using (FileStream fs = File.Create(path)) wb.Write(fs);
            return path;
        }

        /// <summary>The ExcelImport of the region for the bill table of unit DW1, loaded as its dialog shows it.</summary>
        static ExcelImport Import(string excel, string tableGuid)
        {
            ExcelImport frm = Frm<ExcelImport>("ExcelImport");
            frm.ExcelPath = excel;
            frm.TableGuid = tableGuid;
            frm.ProjectType = ConvertContext.Instance.ProjectType;
            frm.DQInfo = ConvertContext.Instance.DQInfo;
            frm.DanWeiGCNo = "DW1";
            frm.DanWeiGCName = "大坝";
            frm.Show();
            return frm;
        }

        /// <summary>
        /// The unit DW1 sorts before DX1 and carries Parent_No "DX1". The single work's Parent_No
        /// is an empty string, not null.
        /// </summary>
        [Fact]
        public void NewProjectWritesTheProjectItsWorksAndTheHistory()
        {
            string path = NewProject();
            Assert.Equal("ObraVan.ConvertContext", ConvertContext.Instance.GetType().FullName);
            Assert.Equal("水利工程", Query(path, "select BiaoDuanName from PingBiao_BiaoDuan").Rows[0][0]);
            DataTable works = Query(path, "select DanWeiGCNO, Parent_No, SpecialtyName from PingBiao_ZB_DanWeiGC order by DanWeiGCNO");
            Assert.Equal(new object[] { "DW1", "DX1", "1" }, works.Rows[0].ItemArray);
            Assert.Equal("", works.Rows[1]["Parent_No"]);
            Assert.Contains(ConvertContext.Instance.GetHistoryProject().ToTable().Rows.Cast<DataRow>(), r => (string)r["projectFilePath"] == path);
        }

        [Fact]
        public void NewProjectRefusesAnEmptyNameAndAUnitlessSingleWork()
        {
            Start("1");
            ConvertContext.Instance.CurrentProjectFilePath = Path.Combine(dir, "x.ezcp");
            // With no name the form reports 不能为空. Once a name is set, a single work added with no
            // code gives 编码为空. Neither attempt closes the form with OK or writes the file.
            using (Dialogs answer = new Dialogs(DialogResult.OK))
            using (Form frm = Frm<Form>("FormNewZB", "1"))
            {
                frm.Show();
                Set(frm, "ItemCodesTX", "XJ-002");
                Set(frm, "JSDanWei", "水利局");
                Click(frm, "确定");
                Assert.Contains("不能为空", answer.All);
                Set(frm, "ItemNameTX", "工程");
                Click(frm, "新增单项");
                Click(frm, "确定");
                Assert.Contains("编码为空", answer.All);
                Assert.NotEqual(DialogResult.OK, frm.DialogResult);
            }
            Assert.False(File.Exists(Path.Combine(dir, "x.ezcp")));
        }

        [Fact]
        public void TreeShowsTheWorksAndTheInfoGridSaves()
        {
            string path = NewProject();
            using (Dialogs answer = new Dialogs(DialogResult.OK))
            using (MainForm main = OpenMain(path))
            {
                TreeNode root = Tree(main).Nodes[0];
                // Node tags are a kind prefix and a key: "BD*" plus the section key for the root,
                // "DX*DX1" for the single work, "DW*DW1" for the unit.
                Assert.Equal("BD*", ((string)root.Tag).Substring(0, 3));
                Assert.Equal("DX*DX1", root.Nodes[0].Tag);
                Assert.Equal("DW*DW1", root.Nodes[0].Nodes[0].Tag);
                Tree(main).SelectedNode = root;
                DataTable info = (DataTable)((DataGridView)Tabs(main).TabPages[0].Controls[0]).DataSource;
                info.Select("Field='BiaoDuanName'")[0]["Value"] = "新工程";
                info.Select("Field='ZhengShuYX '")[0]["Value"] = "张三";
                Click(main, "保存");
                Assert.Contains("保存成功", answer.All);
                Tree(main).SelectedNode = root.Nodes[0].Nodes[0];
                // Selecting the unit node replaces the tabs with its 13 tables, in this order for
                // the first three.
                Assert.Equal(new[] { "分部分项工程和单价措施项目清单与计价表", "总价措施项目清单与计价表", "其他项目清单与计价汇总表" }, Tabs(main).TabPages.Cast<TabPage>().Take(3).Select(t => t.Text));
                Assert.Equal(13, Tabs(main).TabPages.Count);
            }
            Assert.Equal("新工程", Query(path, "select BiaoDuanName from PingBiao_BiaoDuan").Rows[0][0]);
            Assert.Equal("张三", Query(path, "select ZhengShuYX from PingBiao_KaiBiaoTouBiao").Rows[0][0]);
        }

        [Theory]
        [InlineData("bill.xlsx")]
        [InlineData("bill.xls")]
        public void ExcelImportMapsColumnsSortsRowsAndSavesTheUnitsTables(string file)
        {
            string path = NewProject();
            // The path is set again before the import, because ExcelImport writes into the current
            // project file.
            ConvertContext.Instance.CurrentProjectFilePath = path;
            using (Dialogs answer = new Dialogs(DialogResult.OK))
            using (ExcelImport frm = Import(BillSheet(file), "ZB1-QD"))
            {
                DataTable data = (DataTable)((DataGridView)All(frm).OfType<DataGridView>().First()).DataSource;
                // The grid's first row holds the column numbers "1" to "9", then "0", for the
                // sheet's first ten columns.
                Assert.Equal(new object[] { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" }, data.Rows[0].ItemArray.Take(10));
                // From the fourth data row on, FF classifies each sheet row: 3 for the heading
                // 土方工程, 1 for each item, -1 for the subtotal, 4 for the measure heading and 2 for
                // the measure item. The "3 rows imported" message then counts the heading and the
                // two items.
                Assert.Equal(new[] { "3", "1", "1", "-1", "4", "2" }, data.Rows.Cast<DataRow>().Skip(4).Select(r => r["FF"].ToString()));
                frm.btnImport_Click(frm, EventArgs.Empty);
                Assert.Contains("成功导入3条数据", answer.All);
            }
            DataTable items = Query(path, "select QingDanNO, QingDanName, Quantity, QingDanType, Remark, DanWeiGCNo from PingBiao_ZB_QingDanItem order by Row_ID");
            Assert.Equal(3, items.Rows.Count);
            // The first item under heading 1 gets Remark "1.1", and the quantity stays the text
            // "1200".
            Assert.Equal(new object[] { "500101001001", "土方开挖", "1200", "1", "1.1", "DW1" }, items.Rows[1].ItemArray);
            DataTable measures = Query(path, "select MeasureItemID, MeasureItemName, HJBHF, GCType from PingBiao_ZB_MeasureItem order by MeasureItemID desc");
            // The measure heading and the 0117 item go to the measure table instead of the bill
            // items. The item gets GCType "2".
            Assert.Equal(new object[] { "011701001001", "脚手架", "5000", "2" }, measures.Rows[0].ItemArray);
            Assert.Equal(2, measures.Rows.Count);
            // Items under each group heading of the total-price measures sheet are numbered from 1 again.
            string[][] cs = { new[] { "序号", "项目名称", "计算基础", "费率(%)", "金额(元)" }, new[] { "", "安全措施" }, new[] { "1", "安全文明施工费", "人工费", "3", "300" },
                new[] { "", "其他措施" }, new[] { "2", "夜间施工增加费", "人工费", "1", "100" }, new[] { "3", "二次搬运费", "人工费", "1", "100" } };
            // The total-price sheet is numbered by group: headings get 1 and 2, and items get
            // group.index restarting in each group. So 二次搬运费, with 序号 3 in the sheet, becomes 2.2.
            using (new Dialogs(DialogResult.OK))
            using (ExcelImport frm = Import(Workbook("cs.xlsx", ("总价措施项目清单与计价表", cs)), "ZB1-CS"))
                frm.btnImport_Click(frm, EventArgs.Empty);
            Assert.Equal(new[] { "安全措施|1", "安全文明施工费|1.1", "其他措施|2", "夜间施工增加费|2.1", "二次搬运费|2.2" }, Rows(path, "select Mc, GCType from PingBiao_ZB_MeasureItem_Main order by Row_ID"));
        }

        [Fact]
        public void ClearingAUnitEmptiesItsTablesAndTellsTheHost()
        {
            string path = NewProject();
            using (Dialogs answer = new Dialogs(DialogResult.OK))
            {
                using (ExcelImport frm = Import(BillSheet("bill.xlsx"), "ZB1-QD"))
                    frm.btnImport_Click(frm, EventArgs.Empty);
                using (MainForm main = OpenMain(path))
                {
                    bool told = false;
                    // The handler proves that MainForm raises ItemClearHandler for the host when a
                    // unit is cleared.
                    main.ItemClearHandler += (s, e) => told = true;
                    Tree(main).SelectedNode = Tree(main).Nodes[0].Nodes[0].Nodes[0];
                    // The unit's bill tab shows the three imported rows before clearing, so the
                    // final check of zero rows proves the clear did something.
                    Assert.Equal(3, ((DataView)((DataGridView)Tabs(main).SelectedTab.Controls[0]).DataSource).Count);
                    Click(main, "清除数据");
                    Assert.True(told);
                    Assert.Contains("大坝", answer.All);
                }
            }
            Assert.Equal(0, Query(path, "select * from PingBiao_ZB_QingDanItem").Rows.Count);
        }

        [Fact]
        public void CheckBMReportsRepeatedCodesAndDropsTheUnitsRows()
        {
            string path = NewProject();
            using (new Dialogs(DialogResult.OK))
            using (ExcelImport frm = Import(BillSheet("bill.xlsx", repeatCode: true), "ZB1-QD"))
                frm.btnImport_Click(frm, EventArgs.Empty);
            ConvertContext ctx = ConvertContext.Instance;
            // With repeatCode both items carry 500101001001. The notice starts with that code and
            // the unit's rows are deleted. A second check then finds nothing and returns "".
            string notice = ctx.CheckBM("PingBiao_ZB_QingDanItem", "QingDanNO", ctx.BiaoDuanGuid, ctx.DanWeiGuid, "DW1", "大坝", "");
            Assert.StartsWith("“500101001001”存在重复项", notice);
            Assert.Equal(0, Query(path, "select * from PingBiao_ZB_QingDanItem").Rows.Count);
            Assert.Equal("", ctx.CheckBM("PingBiao_ZB_QingDanItem", "QingDanNO", ctx.BiaoDuanGuid, ctx.DanWeiGuid, "DW1", "大坝", ""));
        }

        [Fact]
        public void HistoryListsOpensAndForgetsProjects()
        {
            string path = NewProject();
            using (MainForm main = OpenMain(path))
            {
                // ShowHistory puts the history list on the first tab, and the new project appears
                // there exactly once.
                main.ShowHistory();
                DataView shown = (DataView)((DataGridView)Tabs(main).TabPages[0].Controls[0]).DataSource;
                Assert.Single(shown.Cast<DataRowView>(), r => (string)r["projectFilePath"] == path);
            }
            DataRow entry = ConvertContext.Instance.GetHistoryProject().ToTable().Select("projectFilePath='" + path + "'").Single();
            // Deleting by the entry's id removes it from GetHistoryProject's result.
            ConvertContext.Instance.DeleteDataFromHSDB(Convert.ToInt32(entry["id"]));
            Assert.Empty(ConvertContext.Instance.GetHistoryProject().ToTable().Select("projectFilePath='" + path + "'"));
        }

        static string[] Rows(string path, string sql)
        {
            // Each row is flattened to its values joined by "|", so whole tables from two project
            // files can be compared as string arrays.
            return Query(path, sql).Rows.Cast<DataRow>().Select(r => string.Join("|", r.ItemArray)).ToArray();
        }

        [Fact]
        public void GeneratedBillFileMakesABidProjectWithItsWorksAndItems()
        {
            string path = NewProject();
            string bill = Path.Combine(dir, "招标.slzb");
            string project = Path.Combine(dir, "投标.etcp");
            // Explorer, which shows the written bill, is a script here; the region's bill plug-in lies beside ObraVan.dll.
            File.WriteAllText(Path.Combine(dir, "Explorer"), "#!/bin/sh\n");
            System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(dir, "Explorer")).WaitForExit();
            Environment.SetEnvironmentVariable("PATH", dir + ":" + Environment.GetEnvironmentVariable("PATH"));
            string plugIn = Path.Combine(Application.StartupPath, DiQu, "QDPDFWriterDlg.dll");
            // The bill plug-in is copied beside ObraVan.dll for this test only. The finally block
            // removes it so other tests do not load it.
            File.Copy(FindBuilt(Path.Combine("bin", DiQu, "QDPDFWriterDlg.dll")), plugIn, true);
            try
            {
                // The second answer gives the save dialog the bill's path.
                using (Dialogs answer = new Dialogs(DialogResult.OK, bill))
                using (MainForm main = OpenMain(path))
                {
                    Click(main, "生成清单");
                    // Generating with no Excel bill imported is refused with 尚未导入excel清单.
                    Assert.Contains("尚未导入excel清单", answer.All);
                    string excel = BillSheet("bill.xlsx");
                    using (ExcelImport frm = Import(excel, "ZB1-QD"))
                        frm.btnImport_Click(frm, EventArgs.Empty);
                    // Once the bill sheet is imported and saved, the check names only the sheet
                    // still missing for unit 大坝: the total-price measures.
                    ConvertContext.Instance.SaveBinFile("ZB1-QD", excel, "大坝");
                    answer.Texts.Clear();
                    Click(main, "生成清单");
                    Assert.Contains("大坝的总价措施项目清单与计价表未上传", answer.All);
                    Assert.DoesNotContain("分部分项工程和单价措施项目清单与计价表未上传", answer.All);
                    // Under project type "3" the same project passes, and the only message is
                    // 生成成功.
                    ConvertContext.Instance.ProjectType = "3";
                    answer.Texts.Clear();
                    Click(main, "生成清单");
                    // Assert.Equal is used because the texts were cleared just before, so 生成成功
                    // must be the only message.
                    Assert.Equal("生成成功", answer.All);
                }
                // The bid tool makes a project from the packed bill that passed its check.
                Start("2");
                using (Form frm = Frm<Form>("Form_ChooseFileTB"))
                {
                    frm.Show();
                    Set(frm, "ItemCodesTX", bill);
                    Set(frm, "ItemNameTX", project);
                    Click(frm, "确定");
                    Assert.Equal(DialogResult.OK, frm.DialogResult);
                }
            }
            finally
            {
                File.Delete(plugIn);
            }
            // The new bid project stores the bill as an attachment keyed 招标清单, and the project
            // type "3" comes back with it.
            Assert.Equal("招标清单", Query(project, "select AttachGuid from Frame_AttachStorage").Rows[0][0]);
            Assert.Equal("3", ConvertContext.Instance.ProjectType);
            // The section, the works and the bill items must match the tender project row for row.
            foreach (string sql in new[] { "select BiaoDuanNo, BiaoDuanName, JianSheDanWei from PingBiao_BiaoDuan", "select DanWeiGCNO, DanWeiGCName, Parent_No from PingBiao_ZB_DanWeiGC order by DanWeiGCNO",
                "select DanWeiGCNo, Xh, QingDanNO, QingDanName, XiangMuTZ, Unit, Quantity, QingDanType, Remark from PingBiao_ZB_QingDanItem order by Row_ID" })
                Assert.Equal(Rows(path, sql), Rows(project, sql));
            Assert.Equal(3, Rows(project, "select * from PingBiao_ZB_QingDanItem").Length);
        }

        [Fact]
        public void BidGenerationReportsAMissingTotalPriceMeasureSheet()
        {
            string path = NewProject();
            DB db = new DB(Common.GetConnStr(path, ""), DB.ProviderType.Access2007);
            // An attachment row and one unit row in each of the three bid tables let the bid check
            // get as far as the total-price measure sheet.
            db.ExecuteNonQuery("insert into Frame_AttachStorage (AttachGuid) values ('x')");
            foreach (string table in new[] { "PingBiao_TB_FywjMx", "PingBiao_TB_QingDanItem", "PingBiao_TB_JiRiGMX" })
                db.ExecuteNonQuery("insert into " + table + " (DanWeiGCNo) values ('DW1')");
            db.CloseConn();
            // The path answers the save dialog should generation go on past the check.
            using (Dialogs answer = new Dialogs(DialogResult.OK, Path.Combine(dir, "投标.sltb")))
            using (MainForm main = OpenMain(path))
            {
                // SysType is switched to the bid tool after MainForm has opened the project, so
                // the next generation runs the bid check.
                ConvertContext.Instance.SysType = "2";
                Click(main, "生成清单");
                Assert.Contains("大坝的总价措施项目清单与计价表未上传", answer.All);
                // Day-work has a row, so only the missing total-price measure sheet is reported.
                Assert.DoesNotContain("计日工未上传", answer.All);
            }
        }

        [Fact]
        public void BreakdownSheetWithoutTheRiskFeeColumnStillUpdatesTheBillItem()
        {
            string path = NewProject();
            ConvertContext ctx = ConvertContext.Instance;
            ctx.SysType = "2";
            DB db = new DB(Common.GetConnStr(path, ""), DB.ProviderType.Access2007);
            // ImportTable updates this existing bill item by its code within section BD and unit
            // DWG.
            db.ExecuteNonQuery("insert into PingBiao_TB_QingDanItem (BiaoDuanGuid, DanWeiGuid, DanWeiGCNo, DanWeiGCName, QingDanNO) values ('BD', 'DWG', 'DW1', '大坝', '500101001001')");
            db.CloseConn();
            // The sheet's columns map to header Col 1 to 9 (序号 ... 利润); 风险费 (Col 10) is not there.
            DataTable dt = new DataTable();
            for (int c = 1; c <= 9; c++)
                dt.Columns.Add("F" + c);
            dt.Columns.Add("FF");
            // The first row maps the table's columns to header columns 1 to 9. Its FF is empty,
            // while the data row's FF is 1.
            dt.Rows.Add("1", "2", "3", "4", "5", "6", "7", "8", "9", "");
            dt.Rows.Add("1", "500101001001", "", "土方开挖", "10", "20", "30", "4", "5", "1");
            string error;
            int count;
            ctx.ImportTable(dt, ctx.GetTableHeaderInfo("TB1-DEZJ").ToTable(), "PingBiao_TB_QingDanItemDEZJ", "BD", "DWG", "DW1", "大坝", out error, out count);
            // Sheet values 10, 20, 30, 4 and 5 land in the five price columns even though no
            // risk-fee column is mapped.
            Assert.Equal(new[] { "10|20|30|4|5" }, Rows(path, "select cast(LaborUnitPrice as real), cast(MaterialUnitPrice as real), cast(MachineUnitPrice as real), cast(EquipmentRate as real), cast(RestRate as real) from PingBiao_TB_QingDanItem"));
        }

        [Fact]
        public void UpdateCheckStartsTheUpdaterWithTheWindowAndVersion()
        {
            string soft = Path.Combine(Application.StartupPath, "SoftUpdate");
            string updater = Path.Combine(soft, "TelneRa.exe");
            string args = Path.Combine(dir, "args.txt");
            using (Dialogs answer = new Dialogs(DialogResult.OK))
            using (Form main = new Form())
            {
                // The missing-updater message is checked only when no updater exists in SoftUpdate
                // under the startup folder or two levels up. If one exists there, this step is
                // skipped.
                if (!File.Exists(updater) && !File.Exists(Path.Combine(Application.StartupPath, "..", "..", "SoftUpdate", "TelneRa.exe")))
                {
                    new UpdateThread().SoftUpdate(true, DiQu, main);
                    Assert.Contains("更新程序不存在或已被删除", answer.All);
                }
                Directory.CreateDirectory(soft);
                try
                {
                    // The fake updater writes its arguments to args.txt. UPconfig.xml is given a
                    // bare root.
                    File.WriteAllText(updater, "#!/bin/sh\necho \"$@\" > '" + args + "'\n");
                    System.Diagnostics.Process.Start("chmod", "+x '" + updater + "'").WaitForExit();
                    File.WriteAllText(Path.Combine(soft, "UPconfig.xml"), "<UPconfig/>");
                    new UpdateThread().SoftUpdate(true, DiQu, main);
                    // The arguments start with -normal and -close: followed by the window handle
                    // and ",16,0", then -version:. The text after -version: is not checked.
                    Assert.StartsWith("-normal -close:" + main.Handle + ",16,0 -version:", File.ReadAllText(args));
                }
                finally
                {
                    // SoftUpdate is deleted even when the assertion fails, so the first branch
                    // behaves the same on the next run.
                    Directory.Delete(soft, true);
                }
            }
        }

        /// <summary>A workbook of the sheets given; empty cells are left out.</summary>
        string Workbook(string file, params (string Name, string[][] Rows)[] sheets)
        {
            // Every sheet goes into one .xlsx workbook in the given order. As in BillSheet, blank
            // strings make no cell.
            IWorkbook wb = new XSSFWorkbook();
            foreach (var sheet in sheets)
            {
                ISheet ws = wb.CreateSheet(sheet.Name);
                for (int r = 0; r < sheet.Rows.Length; r++)
                {
                    IRow row = ws.CreateRow(r);
                    for (int c = 0; c < sheet.Rows[r].Length; c++)
                        if (sheet.Rows[r][c] != "") row.CreateCell(c).SetCellValue(sheet.Rows[r][c]);
                }
            }
            string path = Path.Combine(dir, file);
            using (FileStream fs = File.Create(path)) wb.Write(fs);
            return path;
        }

        /// <summary>Imports the workbook into the tab of that table through MainForm.ImportExcel (its dialog imports the
        /// sheet it loads, then the tool checks the codes); returns what the message boxes said.</summary>
        static string ImportTab(MainForm main, string tableGuid, string excel)
        {
            using (Dialogs answer = new Dialogs(DialogResult.OK))
            {
                // The ExcelImport dialog that MainForm.ImportExcel opens is answered by pressing
                // its import button as soon as it shows.
                answer.Handlers["ExcelImport"] = f => ((ExcelImport)f).btnImport_Click(f, EventArgs.Empty);
                // Single throws unless exactly one tab carries this table key as its Tag.
                Tabs(main).SelectedTab = Tabs(main).TabPages.Cast<TabPage>().Single(t => (string)t.Tag == tableGuid);
                main.ImportExcel(excel);
                return answer.All;
            }
        }

        [Fact]
        public void AType2BillImportsItsChapterSheetsIntoTheBillTab()
        {
            // Project type "2" gives the unit a 计日工劳务表 tab and reads a bill made of chapter
            // sheets.
            string path = NewProject("1", "2");
            string[] header = { "子目号", "子目名称", "单位", "数量", "单价", "合价", "备注" };
            string[] units = { "", "", "", "", "(元)", "(元)" };
            string excel = Workbook("type2.xlsx",
                ("100", new[] { header, units, new[] { "100" }, new[] { "101", "保险费", "总额", "1", "5000", "5000" }, new[] { "101-1", "建筑工程一切险", "总额", "1", "3000", "3000" } }),
                ("200", new[] { new[] { "第200章 土石方工程" }, header, units, new[] { "200" }, new[] { "201", "土方开挖", "m3", "1000", "10", "10000" } }));
            using (MainForm main = OpenMain(path))
            {
                Tree(main).SelectedNode = Tree(main).Nodes[0].Nodes[0].Nodes[0];
                Assert.Contains("计日工劳务表", Tabs(main).TabPages.Cast<TabPage>().Select(t => t.Text));
                string said = ImportTab(main, "ZB2-QD", excel);
                Assert.Contains("成功导入5条数据", said);
                Assert.DoesNotContain("重复", said);
                Assert.Equal(5, ((DataView)((DataGridView)Tabs(main).SelectedTab.Controls[0]).DataSource).Count);
            }
            DataTable rows = Query(path, "select QingDanNO, QingDanType, Jsgz, Xmbm from PingBiao_ZB_QingDanItem order by Row_ID");
            // QingDanType is 0 for a chapter, 1 for a clause and 2 for a sub-clause. Jsgz joins
            // the codes on the path down, so 101-1 becomes "100" + "101" + "101-1" =
            // "100101101-1".
            Assert.Equal(new[] { "100|0|100", "101|1|100101", "101-1|2|100101101-1", "200|0|200", "201|1|200201" },
                rows.Rows.Cast<DataRow>().Select(r => r[0] + "|" + r[1] + "|" + r[2]));
            // Every row, chapter or not, gets Xmbm "tb1".
            Assert.All(rows.Rows.Cast<DataRow>(), r => Assert.Equal("tb1", r["Xmbm"]));
        }

        [Fact]
        public void CodeCheckPassesACleanBillWithHeadingsAndReportsARealRepeat()
        {
            string path = NewProject();
            string[][] bill =
            {
                new[] { "序号", "项目编码", "项目名称", "计量单位", "工程量", "备注" },
                new[] { "", "", "土方工程" },
                new[] { "1", "500101001001", "土方开挖", "m3", "1200" },
                new[] { "2", "500101002001", "石方开挖", "m3", "300" },
                new[] { "", "", "混凝土工程" },
                new[] { "3", "500201001001", "坝体混凝土", "m3", "500" },
            };
            using (MainForm main = OpenMain(path))
            {
                Tree(main).SelectedNode = Tree(main).Nodes[0].Nodes[0].Nodes[0];
                string said = ImportTab(main, "ZB1-QD", Workbook("clean.xlsx", ("清单", bill)));
                // Five rows are imported, the two headings included. Headings with an empty code
                // are not counted as repeats.
                Assert.Contains("成功导入5条数据", said);
                Assert.DoesNotContain("存在重复项", said);
                Assert.Equal(5, Query(path, "select * from PingBiao_ZB_QingDanItem").Rows.Count);
                // Row 5 is 坝体混凝土. Giving it the first item's code makes a real repeat.
                bill[5][1] = "500101001001";
                said = ImportTab(main, "ZB1-QD", Workbook("repeat.xlsx", ("清单", bill)));
                // The notice line opens with the quoted code and is followed by a line starting
                // 请将. No empty code “” is reported.
                Assert.Contains("\n“500101001001”存在重复项\n请将", "\n" + said);
                Assert.DoesNotContain("“”", said);
            }
            // After the repeat is reported, the unit's bill rows are all gone, including the five
            // from the clean import.
            Assert.Equal(0, Query(path, "select * from PingBiao_ZB_QingDanItem").Rows.Count);
        }

        [Fact]
        public void StartTBThatFailsLeavesNoHalfMadeProject()
        {
            string bill = Path.Combine(dir, "招标.slzb");
            // The bill file holds plain text that cannot be imported, so StartTB has to fail.
            File.WriteAllText(bill, "bill");
            string project = Path.Combine(dir, "投标.etcp");
            using (Dialogs answer = new Dialogs(DialogResult.OK))
            using (MainForm main = (MainForm)new Common().GetFrm("MainForm", null, DiQu))
            {
                // The attempt is made twice: the first failure must leave no project file behind,
                // so the second attempt starts from the same state and fails the same way.
                for (int i = 0; i < 2; i++)
                {
                    Assert.False(main.StartTB(bill, "XJ-001", "水利工程", "投标人", "1", "1", "00", project,
                        Path.Combine(dir, "QDPDFWriterDlg.dll"), Path.Combine(dir, "水利工程.sltb"), DiQu));
                    Assert.False(File.Exists(project));
                }
                Assert.Contains("导入招标清单失败", answer.All);
            }
        }
    }
}
