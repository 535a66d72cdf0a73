/*
 * Extends the shared main form with the tree-driven editing screen and the export step for a
 * project stored in an OLE DB project file. The project-path constructor stores that path on the
 * ConvertContext singleton. The other methods read the same singleton for the path and for
 * SysType, ProjectType and QDType, which choose screens, fields and file formats. Selecting a tree
 * node switches the tab area between a two-column info grid and the unit-project tabs. The info
 * grid is backed by a DataTable whose hidden Field and Table columns name where each value
 * belongs. Generating first checks that Excel data was imported and exports bytes through
 * ConvertContext, then writes them straight to SaveQDPath or validates, compresses and saves them
 * where the user chooses.
 */
using System;
using System.Windows.Forms;

using AlvorioWinLib.Common;
using GalneNix.Bizlogic;
using System.IO;
using System.Data;
using Alvorio.CtlSkin;

using System.Reflection;

namespace ObraVan
{
    /// <summary>
    /// Overrides the base form's tree handler, info-grid builder and generate button; Oldtype, the
    /// three buttons, tabControl1, treeView1, showDwGcTab and RefreshGridData are not declared in
    /// this class and come from the base form.
    /// </summary>
    public class MainForm : GalneNix.MainForm
    {
        /// <summary>
        /// Adds nothing to the base form's setup; the project-path constructor chains to it before
        /// storing the path.
        /// </summary>
        public MainForm()
        {

        }

        public MainForm(string ProjectPath)
            : this()
        {
            // The path is kept on the shared ConvertContext rather than on the form, so
            // GenBtn_Click and ExecuteFirstToInt read it from there; nothing here checks that the
            // file exists.
            ConvertContext.Instance.CurrentProjectFilePath = ProjectPath;
        }

        /// <summary>
        /// 树选中项被改变后的执行事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // A null node is ignored, but a selected node must carry a Tag of the form
            // "type*info": a Tag with no '*' makes the [1] index throw, and a null Tag throws on
            // ToString. For example a Tag of "DW*0012" gives type "DW" and info "0012".
            if (e.Node == null) return;
            string type = e.Node.Tag.ToString().Split('*')[0];
            string info = e.Node.Tag.ToString().Split('*')[1];
            // BD and DX both rebuild the project info grid, but only BD shows Save; neither shows
            // import or clear.
            if (type == "BD")
            {
                setBiaoDuanGrid();
                btnSave.Visible = true;
                btnImportExcel.Visible = false;
                btnClear.Visible = false;
            }
            else if (type == "DX")
            {
                setBiaoDuanGrid();
                btnSave.Visible = false;
                btnImportExcel.Visible = false;
                btnClear.Visible = false;
            }
            else if (type == "DW")
            {
                // The unit-project tabs are rebuilt only when arriving at DW from another type, so
                // moving from one DW node to another does not pass the new info to showDwGcTab and
                // only reloads the grid data through RefreshGridData.
                if (Oldtype != "DW")
                {
                    showDwGcTab(info);
                }
                RefreshGridData();
                btnSave.Visible = false;
                btnImportExcel.Visible = true;
                btnClear.Visible = true;
            }
            // Oldtype is recorded for every selection, including types that match no branch and
            // leave the tabs and buttons as they were; this is what lets the DW check above tell a
            // fresh entry from a repeat.
            Oldtype = type;
        }

        /// <summary>
        /// Rebuilds the tab area as a single page with a caption/value grid. The rows come from row
        /// 0 of the GetBiaoDuanInfo view and row 0 of the GetTouBiaoInfo view. The row set is
        /// chosen by SysType, then ProjectType, then QDType for SysType other than "1". Each row
        /// also carries a Field and a Table value naming the source column and table, which the
        /// grid never displays.
        /// </summary>
        public override void setBiaoDuanGrid()
        {
            // Clearing every page first discards the DW tabs from an earlier selection; the grid
            // below is created fresh on each call, so its contents come only from the two views
            // read here.
            this.tabControl1.TabPages.Clear();

            TabPage tp = new TabPage("工程信息");
            tabControl1.TabPages.Add(tp);


            EpDataGridView dataGridView = new EpDataGridView();

            dataGridView.AllowUserToAddRows = false;
            dataGridView.AllowUserToDeleteRows = false;
            // Starts fully read-only while columns and rows are set up; editing is opened for the
            // Value column only at the end.
            dataGridView.ReadOnly = true;
            dataGridView.RowHeadersVisible = false;
            dataGridView.Dock = DockStyle.Fill;
            dataGridView.SetDefaultStyle();
            tp.Controls.Add(dataGridView);

            // Column 0 binds to Name, the caption, and is locked later; column 1 binds to Value
            // and fills the remaining width. No grid column binds Field or Table, so they live
            // only in the DataTable.
            DataGridViewTextBoxColumn keycol = new DataGridViewTextBoxColumn();
            keycol.Name = "名称";
            keycol.HeaderText = "名称";
            keycol.DataPropertyName = "Name";
            keycol.Width = 250;
            dataGridView.Columns.Add(keycol);

            DataGridViewTextBoxColumn col2 = new DataGridViewTextBoxColumn();
            col2.Name = "内容";
            col2.HeaderText = "内容";
            col2.DataPropertyName = "Value";
            col2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            dataGridView.Columns.Add(col2);


            // Every dt.Rows.Add below passes its four values in this order: caption shown, value
            // edited, source column name, source table name.
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            dt.Columns.Add("Value");
            dt.Columns.Add("Field");
            dt.Columns.Add("Table");

            // Only row 0 is read, so this view must hold at least one row; an empty view makes the
            // indexer throw before any grid rows exist.
            DataView biaoDuanInfoDV = ConvertContext.Instance.GetBiaoDuanInfo();

            string biaoDuanTableName = "PingBiao_BiaoDuan";

            dt.Rows.Add("项目名称", biaoDuanInfoDV[0]["BiaoDuanName"], "BiaoDuanName", biaoDuanTableName);
            dt.Rows.Add("项目编号", biaoDuanInfoDV[0]["BiaoDuanNo"], "BiaoDuanNo", biaoDuanTableName);
            // The same caption reads JianSheDanWei for SysType "1" and ZBR_UnitName for "2"; any
            // other SysType adds no such row.
            if (ConvertContext.Instance.SysType == "1") dt.Rows.Add("建设单位", biaoDuanInfoDV[0]["JianSheDanWei"], "JianSheDanWei", biaoDuanTableName);
            else if (ConvertContext.Instance.SysType == "2") dt.Rows.Add("建设单位", biaoDuanInfoDV[0]["ZBR_UnitName"], "ZBR_UnitName", biaoDuanTableName);

            string kaibiaotouBiaoTableName = "PingBiao_KaiBiaoTouBiao";
            // Unlike the view above, this one may be empty. Each branch below checks Count, and
            // with no row it adds the same captions with blank or default values so the user can
            // fill them in. With rows present, only row 0 is used.
            DataView KBTouBiaoInfoDV = ConvertContext.Instance.GetTouBiaoInfo();
            // With SysType "1", ProjectType "1" gives nine rows, "2" gives three and "3" gives
            // seven; any other ProjectType adds nothing from this view.
            if (ConvertContext.Instance.SysType == "1")
            {
                if (ConvertContext.Instance.ProjectType == "1")
                {
                    if (KBTouBiaoInfoDV.Count <= 0)
                    {
                        dt.Rows.Add("招标人", "", "DanWeiName", kaibiaotouBiaoTableName);
                        dt.Rows.Add("招标单位法定代表人", "", "FaRenDb", kaibiaotouBiaoTableName);

                        dt.Rows.Add("工程造价咨询人", "", "ZaoJiaRXM", kaibiaotouBiaoTableName);
                        dt.Rows.Add("工程造价法定代表或其授权人", "", "ZaoJiaRBH", kaibiaotouBiaoTableName);

                        dt.Rows.Add("编制人", "", "ZhengShuYX ", kaibiaotouBiaoTableName);
                        // With no stored row, date fields in this branch default to today's date
                        // formatted by the current culture's short date pattern.
                        dt.Rows.Add("编制时间（格式：2016-08-08）", DateTime.Now.ToShortDateString(), "ComeTime ", kaibiaotouBiaoTableName);

                        dt.Rows.Add("复核人", "", "ZiShengPmName ", kaibiaotouBiaoTableName);
                        dt.Rows.Add("复核时间（格式：2016-08-08）", DateTime.Now.ToShortDateString(), "LeaveTime ", kaibiaotouBiaoTableName);

                        // The quality-standard row defaults to "1", the first option numbered in
                        // its caption.
                        dt.Rows.Add("优质工程标准: 1、国家级优质工程奖鲁班奖 2、全国建筑工程装饰奖3、省级优质工程奖长白山杯4、吉林省建筑工程装饰奖 5、市级优质工程奖项 6、质量合格", "1", "ChengXinFeng ", kaibiaotouBiaoTableName);
                    }
                    else
                    {
                        dt.Rows.Add("招标人", KBTouBiaoInfoDV[0]["DanWeiName"], "DanWeiName", kaibiaotouBiaoTableName);
                        dt.Rows.Add("招标单位法定代表人", KBTouBiaoInfoDV[0]["FaRenDb"], "FaRenDb", kaibiaotouBiaoTableName);

                        dt.Rows.Add("工程造价咨询人", KBTouBiaoInfoDV[0]["ZaoJiaRXM"], "ZaoJiaRXM", kaibiaotouBiaoTableName);
                        dt.Rows.Add("工程造价法定代表或其授权人", KBTouBiaoInfoDV[0]["ZaoJiaRBH"], "ZaoJiaRBH", kaibiaotouBiaoTableName);

                        dt.Rows.Add("编制人", KBTouBiaoInfoDV[0]["ZhengShuYX"], "ZhengShuYX ", kaibiaotouBiaoTableName);
                        dt.Rows.Add("编制时间（格式：2016-08-08）", KBTouBiaoInfoDV[0]["ComeTime"], "ComeTime ", kaibiaotouBiaoTableName);

                        dt.Rows.Add("复核人", KBTouBiaoInfoDV[0]["ZiShengPmName"], "ZiShengPmName ", kaibiaotouBiaoTableName);
                        dt.Rows.Add("复核时间（格式：2016-08-08）", KBTouBiaoInfoDV[0]["LeaveTime"], "LeaveTime ", kaibiaotouBiaoTableName);

                        dt.Rows.Add("优质工程标准: 1、国家级优质工程奖鲁班奖 2、全国建筑工程装饰奖3、省级优质工程奖长白山杯4、吉林省建筑工程装饰奖 5、市级优质工程奖项 6、质量合格", KBTouBiaoInfoDV[0]["ChengXinFeng"], "ChengXinFeng ", kaibiaotouBiaoTableName);
                    }
                }
                else if (ConvertContext.Instance.ProjectType == "2")
                {
                    if (KBTouBiaoInfoDV.Count <= 0)
                    {
                        dt.Rows.Add("工程造价法定代表或其授权人", "", "ZaoJiaRBH", kaibiaotouBiaoTableName);
                        dt.Rows.Add("编制人", "", "ZhengShuYX ", kaibiaotouBiaoTableName);
                        dt.Rows.Add("编制时间（格式：2016-08-08）", DateTime.Now.ToShortDateString(), "ComeTime ", kaibiaotouBiaoTableName);
                    }
                    else
                    {
                        dt.Rows.Add("工程造价法定代表或其授权人", KBTouBiaoInfoDV[0]["ZaoJiaRBH"], "ZaoJiaRBH", kaibiaotouBiaoTableName);
                        dt.Rows.Add("编制人", KBTouBiaoInfoDV[0]["ZhengShuYX"], "ZhengShuYX ", kaibiaotouBiaoTableName);
                        dt.Rows.Add("编制时间（格式：2016-08-08）", KBTouBiaoInfoDV[0]["ComeTime"], "ComeTime ", kaibiaotouBiaoTableName);
                    }
                }
                else if (ConvertContext.Instance.ProjectType == "3")
                {
                    if (KBTouBiaoInfoDV.Count <= 0)
                    {
                        dt.Rows.Add("合同编号", "", "B1", kaibiaotouBiaoTableName);
                        dt.Rows.Add("招标人", "", "DanWeiName", kaibiaotouBiaoTableName);
                        dt.Rows.Add("招标单位法定代表人", "", "FaRenDb", kaibiaotouBiaoTableName);

                        dt.Rows.Add("中介机构法定代表人或委托代理人", "", "XiangMuJL", kaibiaotouBiaoTableName);
                        dt.Rows.Add("造价工程师及注册证号", "", "ZaoJiaRXM", kaibiaotouBiaoTableName);

                        dt.Rows.Add("编制人", "", "ZhengShuYX ", kaibiaotouBiaoTableName);
                        dt.Rows.Add("编制时间（格式：2016-08-08）", DateTime.Now.ToShortDateString(), "ComeTime ", kaibiaotouBiaoTableName);
                    }
                    else
                    {
                        dt.Rows.Add("合同编号", KBTouBiaoInfoDV[0]["B1"], "B1", kaibiaotouBiaoTableName);
                        dt.Rows.Add("招标人", KBTouBiaoInfoDV[0]["DanWeiName"], "DanWeiName", kaibiaotouBiaoTableName);
                        dt.Rows.Add("招标单位法定代表人", KBTouBiaoInfoDV[0]["FaRenDb"], "FaRenDb", kaibiaotouBiaoTableName);

                        dt.Rows.Add("中介机构法定代表人或委托代理人", KBTouBiaoInfoDV[0]["XiangMuJL"], "XiangMuJL", kaibiaotouBiaoTableName);
                        dt.Rows.Add("造价工程师及注册证号", KBTouBiaoInfoDV[0]["ZaoJiaRXM"], "ZaoJiaRXM", kaibiaotouBiaoTableName);

                        dt.Rows.Add("编制人", KBTouBiaoInfoDV[0]["ZhengShuYX"], "ZhengShuYX ", kaibiaotouBiaoTableName);
                        dt.Rows.Add("编制时间（格式：2016-08-08）", KBTouBiaoInfoDV[0]["ComeTime"], "ComeTime ", kaibiaotouBiaoTableName);
                    }
                }
            }
            else
            {
                // For SysType other than "1", QDType 1 selects the bidder rows. ProjectType "1" or
                // "3" gives twelve rows, including contract number, guarantee type and cost
                // engineer; "2" gives nine; any other ProjectType adds none.
                if (ConvertContext.Instance.QDType == 1)
                {
                    //招投标审计的工程量清单编制与复核  招投标审计工程量清单与控制价
                    if (ConvertContext.Instance.ProjectType == "1" || ConvertContext.Instance.ProjectType == "3")
                    {
                        if (KBTouBiaoInfoDV.Count <= 0)
                        {
                            dt.Rows.Add("合同编号", "", "B1", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标人", "", "DanWeiName", kaibiaotouBiaoTableName);
                            dt.Rows.Add("法定代表人", "", "FaRenDb", kaibiaotouBiaoTableName);

                            dt.Rows.Add("编制人", "", "ZhengShuYX ", kaibiaotouBiaoTableName);
                            // With no stored row this branch fills the compile date with the
                            // literal sample from the caption rather than today, and numeric
                            // fields such as price, period, deposit and guarantee type default to
                            // "0".
                            dt.Rows.Add("编制时间（格式：2016-08-08）", "2016-08-08", "ComeTime", kaibiaotouBiaoTableName);

                            dt.Rows.Add("投标报价", "0", "TouBiaoTotal", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标工期(日历天)", "0", "GongQi", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标保证金(元)", "0", "BzjMoney", kaibiaotouBiaoTableName);
                            dt.Rows.Add("质量要求", "", "Zlcn", kaibiaotouBiaoTableName);
                            dt.Rows.Add("项目经理", "", "XiangMuJL", kaibiaotouBiaoTableName);
                            dt.Rows.Add("担保类型（1=支票2=电汇3=汇票4=现金0=其他）", "0", "Dblx", kaibiaotouBiaoTableName);
                            dt.Rows.Add("造价工程师", "", "ZaoJiaRXM", kaibiaotouBiaoTableName);
                        }
                        else
                        {
                            dt.Rows.Add("合同编号", KBTouBiaoInfoDV[0]["B1"], "B1", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标人", KBTouBiaoInfoDV[0]["DanWeiName"], "DanWeiName", kaibiaotouBiaoTableName);
                            dt.Rows.Add("法定代表人", KBTouBiaoInfoDV[0]["FaRenDb"], "FaRenDb", kaibiaotouBiaoTableName);

                            dt.Rows.Add("编制人", KBTouBiaoInfoDV[0]["ZhengShuYX"], "ZhengShuYX ", kaibiaotouBiaoTableName);
                            dt.Rows.Add("编制时间（格式：2016-08-08）", KBTouBiaoInfoDV[0]["ComeTime"], "ComeTime", kaibiaotouBiaoTableName);

                            dt.Rows.Add("投标报价", KBTouBiaoInfoDV[0]["TouBiaoTotal"], "TouBiaoTotal", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标工期(日历天)", KBTouBiaoInfoDV[0]["GongQi"], "GongQi", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标保证金(元)", KBTouBiaoInfoDV[0]["BzjMoney"], "BzjMoney", kaibiaotouBiaoTableName);
                            dt.Rows.Add("质量要求", KBTouBiaoInfoDV[0]["Zlcn"], "Zlcn", kaibiaotouBiaoTableName);
                            dt.Rows.Add("项目经理", KBTouBiaoInfoDV[0]["XiangMuJL"], "XiangMuJL", kaibiaotouBiaoTableName);
                            dt.Rows.Add("担保类型（1=支票2=电汇3=汇票4=现金0=其他）", KBTouBiaoInfoDV[0]["Dblx"], "Dblx", kaibiaotouBiaoTableName);
                            dt.Rows.Add("造价工程师", KBTouBiaoInfoDV[0]["ZaoJiaRXM"], "ZaoJiaRXM", kaibiaotouBiaoTableName);
                        }
                    }
                    else if (ConvertContext.Instance.ProjectType == "2")
                    {
                        if (KBTouBiaoInfoDV.Count <= 0)
                        {
                            dt.Rows.Add("投标人", "", "DanWeiName", kaibiaotouBiaoTableName);
                            dt.Rows.Add("法定代表人", "", "FaRenDb", kaibiaotouBiaoTableName);

                            dt.Rows.Add("编制人", "", "ZhengShuYX ", kaibiaotouBiaoTableName);
                            dt.Rows.Add("编制时间（格式：2016-08-08）", "2016-08-08", "ComeTime", kaibiaotouBiaoTableName);

                            dt.Rows.Add("投标报价", "0", "TouBiaoTotal", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标工期(日历天)", "0", "GongQi", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标保证金(元)", "0", "BzjMoney", kaibiaotouBiaoTableName);
                            dt.Rows.Add("质量要求", "", "Zlcn", kaibiaotouBiaoTableName);
                            dt.Rows.Add("项目经理", "", "XiangMuJL", kaibiaotouBiaoTableName);
                        }
                        else
                        {
                            dt.Rows.Add("投标人", KBTouBiaoInfoDV[0]["DanWeiName"], "DanWeiName", kaibiaotouBiaoTableName);
                            dt.Rows.Add("法定代表人", KBTouBiaoInfoDV[0]["FaRenDb"], "FaRenDb", kaibiaotouBiaoTableName);

                            dt.Rows.Add("编制人", KBTouBiaoInfoDV[0]["ZhengShuYX"], "ZhengShuYX ", kaibiaotouBiaoTableName);
                            dt.Rows.Add("编制时间（格式：2016-08-08）", KBTouBiaoInfoDV[0]["ComeTime"], "ComeTime", kaibiaotouBiaoTableName);

                            dt.Rows.Add("投标报价", KBTouBiaoInfoDV[0]["TouBiaoTotal"], "TouBiaoTotal", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标工期(日历天)", KBTouBiaoInfoDV[0]["GongQi"], "GongQi", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标保证金(元)", KBTouBiaoInfoDV[0]["BzjMoney"], "BzjMoney", kaibiaotouBiaoTableName);
                            dt.Rows.Add("质量要求", KBTouBiaoInfoDV[0]["Zlcn"], "Zlcn", kaibiaotouBiaoTableName);
                            dt.Rows.Add("项目经理", KBTouBiaoInfoDV[0]["XiangMuJL"], "XiangMuJL", kaibiaotouBiaoTableName);
                        }
                    }
                }
                else
                {
                    //招标控制价复核
                    if (ConvertContext.Instance.ProjectType == "1")
                    {
                        // For QDType other than 1, ProjectType "1" gives nine rows ending with the
                        // control price stored in TouBiaoTotal, and "3" gives six. Every other
                        // ProjectType falls to the last branch, which has the same nine bidder
                        // rows as QDType 1 with ProjectType "2".
                        if (KBTouBiaoInfoDV.Count <= 0)
                        {
                            dt.Rows.Add("招标人", "", "DanWeiName", kaibiaotouBiaoTableName);
                            dt.Rows.Add("招标人法定代表或其授权人", "", "FaRenDb", kaibiaotouBiaoTableName);

                            dt.Rows.Add("工程造价咨询人", "", "ZaoJiaRXM", kaibiaotouBiaoTableName);
                            dt.Rows.Add("工程造价法定代表或其授权人", "", "ZaoJiaRBH", kaibiaotouBiaoTableName);

                            dt.Rows.Add("编制人", "", "ZhengShuYX ", kaibiaotouBiaoTableName);
                            dt.Rows.Add("编制时间（格式：2016-08-08）", "2016-08-08", "ComeTime", kaibiaotouBiaoTableName);

                            dt.Rows.Add("复核人", "", "ZiShengPmName ", kaibiaotouBiaoTableName);
                            // Here the review date defaults to today, while the compile date just
                            // above uses the fixed sample string.
                            dt.Rows.Add("复核时间（格式：2016-08-08）", DateTime.Now.ToShortDateString(), "LeaveTime ", kaibiaotouBiaoTableName);

                            dt.Rows.Add("控制价", "0", "TouBiaoTotal", kaibiaotouBiaoTableName);
                        }
                        else
                        {
                            dt.Rows.Add("招标人", KBTouBiaoInfoDV[0]["DanWeiName"], "DanWeiName", kaibiaotouBiaoTableName);
                            dt.Rows.Add("招标人法定代表或其授权人", KBTouBiaoInfoDV[0]["FaRenDb"], "FaRenDb", kaibiaotouBiaoTableName);

                            dt.Rows.Add("工程造价咨询人", KBTouBiaoInfoDV[0]["ZaoJiaRXM"], "ZaoJiaRXM", kaibiaotouBiaoTableName);
                            dt.Rows.Add("工程造价法定代表或其授权人", KBTouBiaoInfoDV[0]["ZaoJiaRBH"], "ZaoJiaRBH", kaibiaotouBiaoTableName);

                            dt.Rows.Add("编制人", KBTouBiaoInfoDV[0]["ZhengShuYX"], "ZhengShuYX ", kaibiaotouBiaoTableName);
                            dt.Rows.Add("编制时间（格式：2016-08-08）", KBTouBiaoInfoDV[0]["ComeTime"], "ComeTime", kaibiaotouBiaoTableName);

                            dt.Rows.Add("复核人", KBTouBiaoInfoDV[0]["ZiShengPmName"], "ZiShengPmName ", kaibiaotouBiaoTableName);
                            dt.Rows.Add("复核时间（格式：2016-08-08）", KBTouBiaoInfoDV[0]["LeaveTime"], "LeaveTime ", kaibiaotouBiaoTableName);

                            dt.Rows.Add("控制价", KBTouBiaoInfoDV[0]["TouBiaoTotal"], "TouBiaoTotal", kaibiaotouBiaoTableName);
                        }
                    }
                    else if (ConvertContext.Instance.ProjectType == "3")
                    {
                        if (KBTouBiaoInfoDV.Count <= 0)
                        {
                            dt.Rows.Add("合同编号", "", "B1", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标人", "", "DanWeiName", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标人法定代表人或委托代理人", "", "FaRenDb", kaibiaotouBiaoTableName);

                            dt.Rows.Add("编制人", "", "ZhengShuYX ", kaibiaotouBiaoTableName);
                            dt.Rows.Add("编制时间（格式：2016-08-08）", "2016-08-08", "ComeTime", kaibiaotouBiaoTableName);

                            dt.Rows.Add("控制价", "0", "TouBiaoTotal", kaibiaotouBiaoTableName);
                        }
                        else
                        {
                            dt.Rows.Add("合同编号", KBTouBiaoInfoDV[0]["B1"], "B1", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标人", KBTouBiaoInfoDV[0]["DanWeiName"], "DanWeiName", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标人法定代表人或委托代理人", KBTouBiaoInfoDV[0]["FaRenDb"], "FaRenDb", kaibiaotouBiaoTableName);

                            dt.Rows.Add("编制人", KBTouBiaoInfoDV[0]["ZhengShuYX"], "ZhengShuYX ", kaibiaotouBiaoTableName);
                            dt.Rows.Add("编制时间（格式：2016-08-08）", KBTouBiaoInfoDV[0]["ComeTime"], "ComeTime", kaibiaotouBiaoTableName);

                            dt.Rows.Add("控制价", KBTouBiaoInfoDV[0]["TouBiaoTotal"], "TouBiaoTotal", kaibiaotouBiaoTableName);
                        }
                    }
                    else
                    {
                        if (KBTouBiaoInfoDV.Count <= 0)
                        {
                            dt.Rows.Add("投标人", "", "DanWeiName", kaibiaotouBiaoTableName);
                            dt.Rows.Add("法定代表人", "", "FaRenDb", kaibiaotouBiaoTableName);

                            dt.Rows.Add("编制人", "", "ZhengShuYX ", kaibiaotouBiaoTableName);
                            dt.Rows.Add("编制时间（格式：2016-08-08）", "2016-08-08", "ComeTime", kaibiaotouBiaoTableName);

                            dt.Rows.Add("投标报价", "0", "TouBiaoTotal", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标工期(日历天)", "0", "GongQi", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标保证金(元)", "0", "BzjMoney", kaibiaotouBiaoTableName);
                            dt.Rows.Add("质量要求", "", "Zlcn", kaibiaotouBiaoTableName);
                            dt.Rows.Add("项目经理", "", "XiangMuJL", kaibiaotouBiaoTableName);
                        }
                        else
                        {
                            dt.Rows.Add("投标人", KBTouBiaoInfoDV[0]["DanWeiName"], "DanWeiName", kaibiaotouBiaoTableName);
                            dt.Rows.Add("法定代表人", KBTouBiaoInfoDV[0]["FaRenDb"], "FaRenDb", kaibiaotouBiaoTableName);

                            dt.Rows.Add("编制人", KBTouBiaoInfoDV[0]["ZhengShuYX"], "ZhengShuYX ", kaibiaotouBiaoTableName);
                            dt.Rows.Add("编制时间（格式：2016-08-08）", KBTouBiaoInfoDV[0]["ComeTime"], "ComeTime", kaibiaotouBiaoTableName);

                            dt.Rows.Add("投标报价", KBTouBiaoInfoDV[0]["TouBiaoTotal"], "TouBiaoTotal", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标工期(日历天)", KBTouBiaoInfoDV[0]["GongQi"], "GongQi", kaibiaotouBiaoTableName);
                            dt.Rows.Add("投标保证金(元)", KBTouBiaoInfoDV[0]["BzjMoney"], "BzjMoney", kaibiaotouBiaoTableName);
                            dt.Rows.Add("质量要求", KBTouBiaoInfoDV[0]["Zlcn"], "Zlcn", kaibiaotouBiaoTableName);
                            dt.Rows.Add("项目经理", KBTouBiaoInfoDV[0]["XiangMuJL"], "XiangMuJL", kaibiaotouBiaoTableName);
                        }
                    }
                }
            }

            // The formatting handler is attached only after the rows exist; the grid is then
            // unlocked as a whole and column 0 relocked, leaving Value as the only editable
            // column.
            dataGridView.CellFormatting += new DataGridViewCellFormattingEventHandler(dataGridView1_CellFormatting);
            dataGridView.ReadOnly = false;
            dataGridView.Columns[0].ReadOnly = true;
            // Turning off column generation before setting DataSource stops the grid from adding
            // columns of its own for Field and Table.
            dataGridView.AutoGenerateColumns = false;
            dataGridView.DataSource = dt;
            dataGridView.Update();
        }

        /// <summary>
        /// 生成文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public override void GenBtn_Click(object sender, EventArgs e)
        {
            // Opens the project file through DB with the OleDb provider. An empty
            // Frame_AttachStorage is taken to mean no Excel data was imported, and generation
            // stops with a warning before any export.
            DB db = new DB(Common.GetConnStr(ConvertContext.Instance.CurrentProjectFilePath, ""), DB.ProviderType.OleDb);
            DataView dataView = db.ExecuteDataView("Select * from Frame_AttachStorage");
            if (dataView.Count == 0)
            {
                MsgBox.ShowWarning("尚未导入excel清单，请导入excel后点击生成！！");
                return;
            }
            string[] type = null;
            // Completeness checks run only for ProjectType "1". SysType "2" checks four TB tables
            // and any other SysType checks three ZB tables. Every unit project missing rows in any
            // of them adds a line to one combined warning.
            if (ConvertContext.Instance.ProjectType == "1")
            {
                // Each entry is "table,caption", split on the first comma: the table is queried
                // and the caption is shown in the warning. Captions must not contain a comma.
                if (ConvertContext.Instance.SysType == "2")
                    type = new string[4] { "PingBiao_TB_FywjMx,单位工程投标报价汇总表", "PingBiao_TB_QingDanItem,分部分项工程和单价措施项目清单与计价表", "PingBiao_TB_Csxm1Mx,总价措施项目清单与计价表", "PingBiao_TB_JiRiGMX,计日工" };
                else
                    type = new string[3] { "PingBiao_ZB_QingDanItem,分部分项工程和单价措施项目清单与计价表", "PingBiao_ZB_MeasureItem_Main,总价措施项目清单与计价表", "PingBiao_ZB_JiRiGMX,计日工" };
                string notice = "";
                for (int i = 0; i < type.Length; i++)
                {
                    // For example, with two child unit projects where the second has no 计日工 rows,
                    // notice ends as a single "\n"-prefixed line naming that project and table;
                    // the warning shows it and nothing is exported.
                    notice += CheckBox(db, type[i].Split(',')[0], type[i].Split(',')[1]);
                }
                if (notice.Length > 0)
                {
                    MsgBox.ShowWarning(notice);
                    return;
                }
            }
            byte[] buffer = null;
            try
            {
                // ExortEco produces the whole export as one byte array. If it throws, the full
                // exception text is shown and no file is written.
                buffer = ConvertContext.Instance.ExortEco();

            }
            catch (Exception ex)
            {
                MsgBox.ShowError("生成清单失败:" + ex);
                return;
            }
            // When IsFromZTBTool is set, the bytes go straight to the preset SaveQDPath, replacing
            // any file there. This route has no dialog, XSD check, compression or success message.
            if (ConvertContext.Instance.IsFromZTBTool)
            {
                if (File.Exists(ConvertContext.Instance.SaveQDPath))
                    File.Delete(ConvertContext.Instance.SaveQDPath);
                File.WriteAllBytes(ConvertContext.Instance.SaveQDPath, buffer);
            }
            else
            {
                SaveFileDialog dlg = new SaveFileDialog();
                // The extension follows the mode: SysType "1" saves .slzb; otherwise QDType 1
                // saves .sltb and any other QDType saves .slkz.
                if (ConvertContext.Instance.SysType == "1") dlg.Filter = "清单文件(*.slzb)|*.slzb";
                else
                {
                    if (ConvertContext.Instance.QDType == 1)
                        dlg.Filter = "清单文件(*.sltb)|*.sltb";
                    else
                        dlg.Filter = "清单文件(*.slkz)|*.slkz";

                }

                // The suggested name is the root tree node's text, so the tree must hold at least
                // one node.
                dlg.FileName = treeView1.Nodes[0].Text;
                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    // SaveQDPath is set before validation and cleared again if the XSD check
                    // fails, so after a failed check it is empty rather than naming a file that
                    // was never written.
                    ConvertContext.Instance.SaveQDPath = dlg.FileName;
                    if (File.Exists(dlg.FileName))
                        File.Delete(dlg.FileName);
                    // The uncompressed bytes go to a fixed file named 清单 in the startup folder,
                    // overwritten on each run. XSDCheckQD validates that file, and the compressor
                    // reads it as the source for the chosen path.
                    File.WriteAllBytes(System.Windows.Forms.Application.StartupPath + "\\清单", buffer);
                    if (!ConvertContext.Instance.XSDCheckQD(System.Windows.Forms.Application.StartupPath + "\\清单"))
                    {
                        ConvertContext.Instance.SaveQDPath = "";
                        return;
                    }
                    //压缩
                    try
                    {
                        // Compression writes the final file at the chosen path; a failure shows
                        // the exception text and skips the success message and Explorer.
                        DelSole.DotZLibCompressor.DotZLib.Compress(System.Windows.Forms.Application.StartupPath + "\\清单", dlg.FileName);
                    }
                    catch (Exception ex)
                    {
                        MsgBox.ShowError(ex.ToString());
                        return;
                    }


                    MsgBox.ShowInformation("生成成功");
                    // Explorer's /select switch opens the containing folder with the new file
                    // highlighted.
                    System.Diagnostics.Process.Start("Explorer", "/select," + dlg.FileName);
                }
            }
        }

        /// <summary>
        /// 检查单位工程需要的数据是否上传
        /// </summary>
        /// <param name="db"></param>
        /// <param name="tblName"></param>
        /// <param name="tblname"></param>
        /// <returns></returns>
        private string CheckBox(DB db, string tblName, string tblname)
        {
            // Returns an empty string when every child unit project has at least one row in
            // tblName. Otherwise it returns one "\n"-prefixed line per missing project, naming the
            // project and the caption passed as tblname. The unit list is read from
            // PingBiao_ZB_DanWeiGC even when the tables checked are the TB ones.
            string notice = "";
            DataView dwGcView = db.ExecuteDataView("Select * from PingBiao_ZB_DanWeiGC");
            // Rows with an empty Parent_No are left out, so only units that have a parent number
            // are checked.
            dwGcView.RowFilter = "Parent_No <> ''";
            foreach (DataRowView item in dwGcView)
            {
                // Runs one query per unit. Single quotes in the unit number are doubled, so a
                // value such as A'1 becomes 'A''1' inside the SQL literal.
                DataView dv = db.ExecuteDataView("Select * from " + tblName + " where DanWeiGCNO='" + item["DanWeiGCNO"].ToString().Replace("'", "''") + "'");
                if (dv.Count == 0) notice += "\n" + item["DanWeiGCName"].ToString() + "的" + tblname + "未上传，请上传excel清单后再进行生成!";
            }
            return notice;
        }

        /// <summary>
        /// Runs a SQL string against the project file through the Enterprise Library and returns
        /// the first column of the first row as an int. Convert.ToInt32 turns a null result, as
        /// from no rows, into 0, but a DBNull or non-numeric value throws.
        /// </summary>
        public int ExecuteFirstToInt(string strSql)
        {
            // Builds its own ACE 12.0 OLE DB connection string from CurrentProjectFilePath instead
            // of going through Common.GetConnStr, so opening it needs that provider on the
            // machine.
            string PROJECT_DBCONNECTION = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + ConvertContext.Instance.CurrentProjectFilePath + ";Persist Security Info=True";
            Microsoft.Practices.EnterpriseLibrary.Data.Database database = Microsoft.Practices.EnterpriseLibrary.Data.DatabaseFactory.CreateDatabase(PROJECT_DBCONNECTION, "System.Data.OleDb");
            System.Data.Common.DbConnection connection = database.CreateConnection();
            // Both calls go through reflection on ConvertContext.Instance.typeDatabase.
            // ExecuteScalar is looked up with a single DbCommand parameter type to pick that
            // overload, and the command is given the newly created connection before it runs.
            System.Data.Common.DbCommand query = ConvertContext.Instance.typeDatabase.GetMethod("GetSqlStringCommand").Invoke(database, new object[] { strSql }) as System.Data.Common.DbCommand;
            query.Connection = connection;
            object obj = ConvertContext.Instance.typeDatabase.GetMethod("ExecuteScalar", new Type[] { typeof(System.Data.Common.DbCommand) }).Invoke(database, new object[] { query });
            return Convert.ToInt32(obj);
        }
    }
}
