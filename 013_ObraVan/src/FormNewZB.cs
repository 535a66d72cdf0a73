/*
 * Two WinForms dialogs extend library base forms: one creates a new project file from typed item
 * details and a grid of numbered rows, and one builds a project file from a chosen compressed bill
 * file. In FormNewZB, NewDX_Click adds a top-level row ("1") and NewDW_Click adds a dotted child
 * row under the selected row's integer prefix. Both handlers refresh each row's ordXH and then
 * call Position, DisplayButton and ShowData. OK_Btn_Click runs IsEmpty, IsCheck and IsRepeat in
 * that order and stops at the first false result. It then settles the file path, regenerates the
 * file, records the item data and finishes with WriteToDB.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;

namespace ObraVan
{
    public class FormNewZB : GalneNix.UI.FormNewZB
    {
        public FormNewZB()
        {
        }
        /// <summary>
        /// Runs the base constructor first, so the controls exist before they are moved; for any
        /// ProjectType other than "1", "2" or "3", groupBox2 is hidden, and both buttons and the
        /// form shift up by its height.
        /// </summary>
        public FormNewZB(string ProjectType)
            : this()
        {
            this.ProjectType = ProjectType;
            if (ProjectType == "1" || ProjectType == "2" || ProjectType == "3")
            {

            }
            else
            {
                groupBox2.Visible = false;
                OK_Btn.Top -= this.groupBox2.Height;
                CancalBtn.Top -= this.groupBox2.Height;
                this.Height -= this.groupBox2.Height;
            }
        }
        public override void NewDW_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRow == null)
            {
                MessageBox.Show("请选择单项工程！");
                return;
            }
            DataRowView dv = dataGridView1.CurrentRow.DataBoundItem as DataRowView;
            // A selected child such as "1.01" is reduced to its prefix "1", so a child row is
            // always added under the top-level number.
            string selectedxh = dv["xh"].ToString();
            if (selectedxh.Split('.').Length > 1)
                selectedxh = selectedxh.Split('.')[0];
            DataRow dr = dwgctbl.Table.NewRow();
            int max = 0;


            // Finds the highest two-digit suffix already under this prefix, e.g. existing "1.01"
            // gives max 1.
            foreach (DataRow item in dwgctbl.Table.Rows)
            {
                String xh = item["xh"].ToString();
                if (xh.Contains(selectedxh + "."))
                {
                    max = Math.Max(max, int.Parse(xh.Split('.')[1]));
                }
            }
            max++;
            // The suffix is zero-padded to two digits: 1 becomes "1.01", 12 becomes "1.12".
            if (max < 10)
            {
                dr["xh"] = selectedxh + ".0" + max;
            }
            else//如果大于等于10 不需要补充0
            {
                dr["xh"] = selectedxh + "." + max;
            }

            // If the prefix already has a child (max reaches 2), nothing is added, so each prefix
            // holds at most one child row, "prefix.01".
            if (max >= 2)
                return;
            dwgctbl.Table.Rows.Add(dr);

            dwgctbl.Table.AcceptChanges();
            foreach (DataRowView dv1 in this.dwgctbl)
            {
                double ordxh = 0;
                // Values that RemovePoint cannot turn into a number get double.MaxValue, the
                // largest possible ordXH.
                if (!double.TryParse(RemovePoint(dv1["XH"].ToString()), out ordxh))
                    ordxh = double.MaxValue;
                dv1["ordXH"] = ordxh;
            }
            dwgctbl.Table.AcceptChanges();

            // Converts the new xh text, e.g. "1.01", to 1.01 and passes it to Position.
            double pos = Convert.ToDouble(dr["xh"]);
            this.Position(pos);

            this.DisplayButton();
            this.ShowData();
        }

        public override void NewDX_Click(object sender, EventArgs e)
        {
            DataRow dr = dwgctbl.Table.NewRow();
            int max = 0;

            foreach (DataRow item in dwgctbl.Table.Rows)
            {
                String xh = item["xh"].ToString();
                // Only the integer part of each xh counts, so "1.01" adds 1 to the comparison.
                max = Math.Max(max, int.Parse(xh.Split('.')[0]));
            }
            max++;
            // An empty table gives max 1 and adds row "1"; any existing row with prefix 1 makes
            // max 2, so no second top-level row is added.
            if (max >= 2)
                return;
            dr["xh"] = max;

            dwgctbl.Table.Rows.Add(dr);

            dwgctbl.Table.AcceptChanges();
            foreach (DataRowView dv in this.dwgctbl)
            {
                double ordxh = 0;
                if (!double.TryParse(RemovePoint(dv["XH"].ToString()), out ordxh))
                    ordxh = double.MaxValue;
                dv["ordXH"] = ordxh;
            }

            double pos = Convert.ToDouble(dr["xh"]);
            this.Position(pos);

            this.DisplayButton();
            this.ShowData();
        }
        public override void OK_Btn_Click(object sender, EventArgs e)
        {
            if (!IsEmpty()) return;
            if (!IsCheck()) return;
            if (!IsRepeat()) return;
            string path = "";
            // Only when no project file is open yet does the user pick one; the file extension
            // comes from whether SysType is "1", and the item name is the default file name.
            if (string.IsNullOrEmpty(GalneNix.Bizlogic.ConvertContext.Instance.CurrentProjectFilePath))
            {
                SaveFileDialog sfd = new SaveFileDialog();
                sfd.Filter = GalneNix.Bizlogic.ConvertContext.Instance.SysType == "1" ? "工程文件(*.ezcp)|*.ezcp" : "工程文件(*.etcp)|*.etcp";
                sfd.FileName = ItemNameTX.Text;
                if (sfd.ShowDialog() != DialogResult.OK) return;

                path = sfd.FileName;
            }
            else
            {
                path = GalneNix.Bizlogic.ConvertContext.Instance.CurrentProjectFilePath;
            }
            // An existing file at the path is deleted before GenProjectFile writes a new one
            // there.
            if (System.IO.File.Exists(path))
                System.IO.File.Delete(path);
            GalneNix.Bizlogic.Common.GenProjectFile(path);

            GalneNix.Bizlogic.ConvertContext.Instance.CurrentProjectFilePath = path;

            string ItemCodes = ItemCodesTX.Text.Trim().ToString();
            string ItemName = ItemNameTX.Text.Trim().ToString();
            string ItemSum = JSDanWei.Text.Trim().ToString();

            GalneNix.Bizlogic.ConvertContext.Instance.addDataToDB(ItemCodes, ItemName, ItemSum, GalneNix.Bizlogic.ConvertContext.Instance.ProjectType);

            // The second record is written only when the form was not opened through
            // IsFromZTBTool.
            if (!GalneNix.Bizlogic.ConvertContext.Instance.IsFromZTBTool)
            {
                GalneNix.Bizlogic.ConvertContext.Instance.AddDataToHSDB(ItemCodesTX.Text.ToString(), ItemName, path, GalneNix.Bizlogic.ConvertContext.Instance.ProjectType);
            }

            // ProjectType "5" gets a fixed row, xh "1", added to the grid table so that WriteToDB
            // saves it with the rest.
            if (ProjectType == "5")
            {
                DataRow dr = dwgctbl.Table.NewRow();
                dr["xh"] = "1";
                dr["bh"] = "土整项目";
                dr["mc"] = "土整项目";
                dwgctbl.Table.Rows.Add(dr);

            }
            this.WriteToDB();
            // Setting DialogResult closes a modal form; DoEvents handles pending messages, and
            // then the UI thread blocks for one second.
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
            Application.DoEvents();
            System.Threading.Thread.Sleep(1000);
        }
        /// <summary>
        /// Returns true only when nothing required is missing; on the first gap it shows a message
        /// and returns false.
        /// </summary>
        public override bool IsEmpty()
        {
            if (string.IsNullOrEmpty(ItemCodesTX.Text))
            {
                MessageBox.Show(label1.Text + "不能为空");
                return false;
            }
            if (string.IsNullOrEmpty(ItemNameTX.Text))
            {
                MessageBox.Show(label4.Text + "不能为空");
                return false;
            }
            if (string.IsNullOrEmpty(JSDanWei.Text))
            {
                MessageBox.Show(label3.Text + "不能为空");
                return false;
            }
            // These row-structure checks apply only while NewDX is hidden and groupBox2 is
            // visible; the constructor hides groupBox2 for project types other than "1", "2" or
            // "3".
            if (dwgctbl.Count == 0 && !NewDX.Visible && groupBox2.Visible)
            {
                MessageBox.Show("请添加单位工程");
                return false;
            }
            if (dwgctbl.Count != 0 && !NewDX.Visible && groupBox2.Visible)
            {
                if (!CheckIsHave(dwgctbl))
                {
                    MessageBox.Show("请添加单位工程");
                    return false;
                }
            }
            
            
            // Each row needs a non-empty bh and mc, and the message names the row by its xh.
            foreach (DataRowView dv in dwgctbl)
            {
                if (dv["bh"].ToString() == "")
                {
                    MessageBox.Show("节点" + dv["xh"].ToString() + "处，编码为空！");
                    return false;
                }
                if (dv["mc"].ToString() == "")
                {
                    MessageBox.Show("节点" + dv["xh"].ToString() + "处，名称为空！");
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Relies on the view's row order: each row without a dot must be followed right away by a
        /// dotted row. "1","1.01" passes; "1","2" or a single "1" fails; an empty view passes.
        /// </summary>
        private bool CheckIsHave(DataView dv)//验证每个单项工程下是否有单位工程
        {
            for (int i = 0; i < dv.Count; i++)
            {
                if (!dv[i]["xh"].ToString().Contains("."))
                {
                    if (i + 1 == dv.Count) return false;
                    if (!dv[i + 1]["xh"].ToString().Contains(".")) return false;
                }
            }
            return true;
        }

        public override void InitCombobox()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("name");
            dt.Columns.Add("value");
            string temstr = "";
            if (GalneNix.Bizlogic.ConvertContext.Instance.ProjectType == "2")
                temstr = "【09清单】08公路工程清单计价依据(2009范本),【08清单】08公路工程清单计价依据";
            else if (GalneNix.Bizlogic.ConvertContext.Instance.ProjectType == "3")
                temstr = "";
            else
                temstr = "建筑工程,装饰工程,安装工程,市政工程,园林绿化工程,修缮,轨道工程";
            // Values are 1-based positions in the list, e.g. "2" for the second entry; for
            // ProjectType "3" the empty string splits into one element, giving a single row with
            // an empty name and value "1".
            for (int i = 1; i < temstr.Split(',').Length + 1; i++)
            {
                DataRow row = dt.NewRow();
                row["name"] = temstr.Split(',')[i - 1];
                row["value"] = i.ToString();
                dt.Rows.Add(row);
            }

            ((DataGridViewComboBoxColumn)dataGridView1.Columns["专业"]).DataSource = dt.DefaultView;
            ((DataGridViewComboBoxColumn)dataGridView1.Columns["专业"]).DisplayMember = "name";
            ((DataGridViewComboBoxColumn)dataGridView1.Columns["专业"]).ValueMember = "value";
        }

    }
}
