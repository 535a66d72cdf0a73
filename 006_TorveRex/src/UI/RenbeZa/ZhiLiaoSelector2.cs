/*
 * Specializes the shared material selector dialog. On load it builds grid columns from the code or
 * table, lists the expected material names, binds the table's top-level rows and restores the
 * saved layout. On row entry it binds that record's type rows and marks each with an image and
 * expiry text. One DataTable, dt, holds every level, told apart by IsNode: 0 for records, 1 for a
 * record's types, and 2 for rows whose presence marks a type as having scans. Levels are linked by
 * Guid and, except for code A0, by DanWeiGuid. DQHeTian and HMFJSZSG turn the dialog into a view
 * by dropping link and action columns.
 */
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace TorveRex.UI.RenbeZa
{
    public class ZhiLiaoSelector2 : HyZhiLiao.ZhiLiaoSelector2
    {
        protected override void ZhiShengSelector2_Load(object sender, EventArgs e)
        {
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMFJSZSG")
            {
                groupBox2.Visible = false;
            }
            this.dgBasicInfo.Columns.Clear();
            string naName = "";
            string Badge = "";
            HyZhiLiaoManage HM = new HyZhiLiaoManage();
            HM.TBContext = this.TBContext;
            // A code starting with "A" uses InitGrid, which may update TableName by ref. Otherwise
            // InitGrid2 derives CLBM and the title from TableName.
            if (!string.IsNullOrEmpty(this.CLBM) && this.CLBM.StartsWith("A"))
            {
                HM.InitGrid(this.CLBM, ref TableName, this.dgBasicInfo, ref naName, ref Badge);
            }
            else if (!String.IsNullOrEmpty(this.TableName))
            {

                HM.InitGrid2(out this.CLBM, this.TableName, dgBasicInfo, out naName, out Badge);
            }

            // ViewAddr is added unless it already exists or the region is DQHeTian. It is then
            // removed for DQHeTian or HMFJSZSG, so those two never show it.
            if (!this.dgBasicInfo.Columns.Contains("ViewAddr") && TBContext.DQInfo != "DQHeTian")
            {
                DataGridViewLinkColumn linkColumn = new DataGridViewLinkColumn();
                linkColumn.Name = "ViewAddr";
                linkColumn.DataPropertyName = "ViewAddr";
                linkColumn.HeaderText = "链接地址";
                linkColumn.ReadOnly = true;
                linkColumn.Width = 90;
                linkColumn.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
                this.dgBasicInfo.Columns.Add(linkColumn);
            }
            if (this.dgBasicInfo.Columns.Contains("ViewAddr"))
            {
                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMFJSZSG" || TBContext.DQInfo == "DQHeTian")
                    this.dgBasicInfo.Columns.Remove("ViewAddr");
            }
            // The label takes the second column's header, so grid setup must leave at least two
            // columns.
            this.lblTitle.Text = this.dgBasicInfo.Columns[1].HeaderText + "：";
            this.Text = this.groupBox1.Text = naName;
            string SM = "";
            // Selects depth-2 NetZiLiao names whose code is CLBM plus exactly two characters; "A7"
            // matches "A701" but not "A70101". The special cases move A202 from A2 to A1 and A702,
            // A703 and A799 from A7 to A10. The "or" clauses sit outside the parentheses, so the
            // depth test does not apply to them.
            string sql = "select CLMC from NetZiLiao where (CLBM like '" + Convert.ToString(this.CLBM).Replace("'", "''") + "%' and Depth=2 and (length(CLBM)-2)=" + Convert.ToString(this.CLBM).Length + ")";
            if (this.CLBM == "A1")
            {
                sql += " or CLBM='A202'";//该节点S占用A201
            }
            else if (this.CLBM == "A2")
            {
                sql += " and CLBM not in ('A202')";
            }
            else if (this.CLBM == "A7")
            {
                sql += "and CLBM  not in('A702','A703','A799')";
            }
            else if (this.CLBM == "A10")
            {
                sql += " or CLBM='A702' or CLBM='A703' or CLBM='A799'  ";
            }

            foreach (DataRowView dr in TBContext.ProjectFileInfo.ExecuteDataView(sql))
            {
                SM += dr["CLMC"]?.ToString() + "，";
            }
            // Names are joined with a full-width comma and the trailing one is trimmed.
            this.lblUnSM.Text = SM.TrimEnd('，');

            //绑定数据
            string _sql = "select *, '点击查看' as ViewAddr from " + TableName;
            // A filter starting with "and" follows "where 1=1"; any other filter follows a bare
            // "where". ViewAddr is selected as a constant label.
            if (!String.IsNullOrEmpty(tbwhere))
            {
                if (tbwhere.TrimStart().StartsWith("and"))
                {
                    _sql = _sql + " where 1=1 " + tbwhere;
                }
                else
                {
                    _sql = _sql + " where " + tbwhere;
                }
            }

            dt = TBContext.ProjectFileInfo.ExecuteDataView(_sql).Table;
            // ChooseImg and yxqShow are added to the loaded table to hold the status image and
            // expiry text that dgBasicInfo_RowEnter fills.
            dt.Columns.Add("ChooseImg", typeof(Image));
            dt.Columns.Add("yxqShow");
            DataView dv = new DataView(dt);
            // Every code shows only IsNode=0 rows in this grid. For A2, rows whose HeGeZhengType
            // is like 'B证' are also left out.
            if (this.CLBM.Equals("A2"))
            {
                dv.RowFilter = "IsNode=0 and HeGeZhengType not like 'B证'";
            }
            else
            {
                dv.RowFilter = "IsNode=0";
            }
            this.dgBasicInfo.AutoGenerateColumns = false;
            this.dgBasicInfo.DataSource = dv;
            // shdate is hidden when ColContainsVal returns false for it.
            if (!ColContainsVal(dv, "shdate"))
            {
                this.dgBasicInfo.Columns["shdate"].Visible = false;
            }

            // For A1 the checkbox starts checked when at least two top-level rows have ischoose
            // true.
            if (this.CLBM == "A1")
            {
                this.ckbMultXMJL.Visible = true;
                this.ckbMultXMJL.Checked = dt.Select("isNode=0 and ischoose=true").Length >= 2;
            }
            else
            {
                this.ckbMultXMJL.Visible = false;
            }
            //该窗体布局记忆
            TBContext.ProjectFileInfo.SetControl(new System.Diagnostics.StackTrace().GetFrame(0).GetMethod().ReflectedType.Name, this);
        }
        protected override void dgBasicInfo_RowEnter(object sender, DataGridViewCellEventArgs e)
        {
            // An out-of-range row index clears the right grid.
            if (e.RowIndex < 0 || e.RowIndex > this.dgBasicInfo.Rows.Count)
            {
                dataGridView2.DataSource = null;
                return;
            }
            // View-only modes drop the Column7 action column before binding.
            if (TBContext.DQInfo == "DQHeTian" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMFJSZSG")
            {
                //查看不需要操作按钮
                if (dataGridView2.Columns.Contains("Column7"))
                    dataGridView2.Columns.Remove("Column7");
            }
            DataRowView drv = this.dgBasicInfo.Rows[e.RowIndex].DataBoundItem as DataRowView;
            //更新右侧
            string tableGuid = drv["Guid"]?.ToString();
            string DanWeiGuid = "";
            // A0 records match on Guid alone. Every other code also requires DanWeiGuid to match.
            if (CLBM != "A0")
                DanWeiGuid = drv["DanWeiGuid"]?.ToString();

            DataView dv = new DataView(dt);
            string filter = " IsNode=1 and [Guid]='" + tableGuid + "'";
            if (CLBM != "A0")
                dv.RowFilter = filter + " and DanWeiGuid='" + DanWeiGuid + "'";
            else
                dv.RowFilter = filter;
            dataGridView2.AutoGenerateColumns = false;
            dataGridView2.DataSource = dv;

            DataView dv2 = new DataView(dt);
            filter = " IsNode=2 and [Guid]='" + tableGuid + "'";
            if (CLBM != "A0")
                dv2.RowFilter = filter + " and DanWeiGuid='" + DanWeiGuid + "'";
            else
                dv2.RowFilter = filter;

            if (TBContext.DQInfo == "DQHeTian" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMFJSZSG")
            {
                foreach (DataGridViewRow dr in dataGridView2.Rows)
                {
                    DataRowView drv2 = dr.DataBoundItem as DataRowView;
                    filter = " IsNode=2 and [Guid]='" + tableGuid + "' and Type='" + drv2["Type"]?.ToString() + "'";
                    if (CLBM != "A0")
                        dv2.RowFilter = filter + " and DanWeiGuid='" + DanWeiGuid + "'";
                    else
                        dv2.RowFilter = filter;
                    // A type with no IsNode=2 rows gets kongImage; one with rows gets gouImage.
                    if (dv2.Count == 0)
                    {
                        drv2["ChooseImg"] = kongImage;
                    }
                    else
                    {
                        drv2["ChooseImg"] = gouImage;
                        //查看有效期
                        string yxqv = drv2["yxq"]?.ToString();
                        if (!String.IsNullOrEmpty(yxqv))
                        {
                            DateTime tempdt = DateTime.Now;
                            // yxq is parsed with DateTime.TryParse. Empty or unparsable text
                            // leaves yxqShow unset and skips the expiry check.
                            if (DateTime.TryParse(yxqv, out tempdt))
                            {
                                drv2["yxqShow"] = tempdt.ToString("yyyy年MM月dd日", System.Globalization.DateTimeFormatInfo.InvariantInfo);

                                //判断是否过期
                                string startTime = TBContext.ProjectFileInfo.GetProjectInforEx("开标时间完整");
                                DateTime st = DateTime.Now;
                                // Days are measured from the project's full bid-opening time, or
                                // from now if that value does not parse. Expiry on the 10th with
                                // opening on the 15th gives -5 days: red text, warnImage and
                                // "(过期5天)". Expiry 12 days after opening appends "(剩12天)"; 30 or
                                // more days adds nothing.
                                TimeSpan dspan = tempdt - (DateTime.TryParse(startTime, out st) ? st : DateTime.Now);
                                if (dspan.TotalMilliseconds < 0)
                                {
                                    dr.Cells[Column6.Index].Style.ForeColor = Color.Red;
                                    drv2["ChooseImg"] = warnImage;

                                    drv2["yxqShow"] = drv2["yxqShow"]?.ToString() + "(过期" + (-dspan.TotalDays).ToString("0") + "天)";
                                }
                                else if (dspan.TotalDays < 30)//判断是否快失效
                                {
                                    drv2["yxqShow"] = drv2["yxqShow"]?.ToString() + "(剩" + (dspan.TotalDays).ToString("0") + "天)";
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                // Marks rows the same way as the view-only branch, but also writes the ViewAddr
                // label. When a type has no scans, it swaps the Column7 cell for a red, read-only
                // text cell.
                foreach (DataGridViewRow dr in dataGridView2.Rows)
                {
                    DataRowView drv2 = dr.DataBoundItem as DataRowView;
                    filter = " IsNode=2 and [Guid]='" + tableGuid + "' and Type='" + drv2["Type"]?.ToString() + "'";
                    if (CLBM != "A0")
                        dv2.RowFilter = filter + " and DanWeiGuid='" + DanWeiGuid + "'";
                    else
                        dv2.RowFilter = filter;
                    if (dv2.Count == 0)
                    {
                        drv2["ViewAddr"] = "未上传扫描件";
                        DataGridViewTextBoxCell dc = new DataGridViewTextBoxCell();
                        dc.Style.ForeColor = Color.Red;
                        dr.Cells[Column7.Index] = dc;
                        dc.ReadOnly = true;
                        drv2["ChooseImg"] = kongImage;
                    }
                    else
                    {
                        drv2["ViewAddr"] = "点击查看";
                        drv2["ChooseImg"] = gouImage;
                        //查看有效期
                        string yxqv = drv2["yxq"]?.ToString();
                        if (!String.IsNullOrEmpty(yxqv))
                        {
                            DateTime tempdt = DateTime.Now;
                            if (DateTime.TryParse(yxqv, out tempdt))
                            {
                                drv2["yxqShow"] = tempdt.ToString("yyyy年MM月dd日", System.Globalization.DateTimeFormatInfo.InvariantInfo);

                                //判断是否过期
                                string startTime = TBContext.ProjectFileInfo.GetProjectInforEx("开标时间完整");
                                DateTime st = DateTime.Now;
                                TimeSpan dspan = tempdt - (DateTime.TryParse(startTime, out st) ? st : DateTime.Now);
                                if (dspan.TotalMilliseconds < 0)
                                {
                                    dr.Cells[Column6.Index].Style.ForeColor = Color.Red;
                                    drv2["ChooseImg"] = warnImage;

                                    drv2["yxqShow"] = drv2["yxqShow"]?.ToString() + "(过期" + (-dspan.TotalDays).ToString("0") + "天)";
                                }
                                else if (dspan.TotalDays < 30)//判断是否快失效
                                {
                                    drv2["yxqShow"] = drv2["yxqShow"]?.ToString() + "(剩" + (dspan.TotalDays).ToString("0") + "天)";
                                }
                            }
                        }
                    }
                }
            }


        }
    }
}
