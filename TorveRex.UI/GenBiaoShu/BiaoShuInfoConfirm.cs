/*
 * Builds the table of bid-opening items (KBYLB) that is written into the bid file, and lets the
 * user fill in values that could not be read. On load it takes the rows already saved in
 * TBYiLanBiao. When there are none, it builds rows from the area's item settings and reads each
 * value from the bid list XML or from the bid letter, which is opened in a hidden browser. On OK
 * it trims the values and checks required and numeric items. It then compares the items with the
 * bid list, the bid letter and the chosen project managers, in that order. ShowConvertFrm reads
 * KBYLB and the flags only after the dialog returns OK.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Alvorio.CtlSkin;
using AlvorioWinLib.Common;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.global;

namespace TorveRex.UI.GenBiaoShu
{
    /// <summary>
    /// 标书信息确认（开标一览表）：生成投标文件前列出唱标项（投标报价、工期、项目经理……）及其值，
    /// 值取自已填的开标一览表（TBYiLanBiao），没有时按区域的唱标项设置从投标函或投标清单中读取；
    /// 确定时检查必填和数字，并与清单、投标函、挑选的项目经理比对。确认后的表 KBYLB 写入投标文件。
    /// </summary>
    public class BiaoShuInfoConfirm : BaseForm
    {
        /// <summary>唱标项：Key、value、keyExt（单位）、Type（0 数字）、id、Attribute（来源元素）</summary>
        public DataTable KBYLB;
        public bool IsRegistCert;
        /// <summary>生成后是否校验标书</summary>
        public bool IsNeedCheckBS;
        /// <summary>清单检查不通过时是否禁止生成</summary>
        public bool IsLimitBS;
        /// <summary>投标文件中的资料链接</summary>
        public List<string> lstPdfLinks;
        protected EpDataGridView dataGridView1;
        protected UserControls.HtmlBrowser webBrowser1;
        protected CheckBox chkCheckBS;
        protected EpButton btnOK, btnCancel;
        /// <summary>
        /// Set the first time the bid letter is opened or tried, so GetLetterValue loads the page
        /// at most once per dialog and later calls read from the same document.
        /// </summary>
        private bool letterLoaded;

        public BiaoShuInfoConfirm()
        {
            Text = "标书信息确认";
            ClientSize = new Size(420, 320);
            // The columns bind by DataPropertyName to the KBYLB columns Key, value and keyExt.
            // Only the value column is editable here, and Load narrows that further cell by cell.
            dataGridView1 = new EpDataGridView { Dock = DockStyle.Fill, AutoGenerateColumns = false, AllowUserToAddRows = false, RowHeadersVisible = false };
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Column1", HeaderText = "唱标项", DataPropertyName = "Key", ReadOnly = true, Width = 130 });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Column2", HeaderText = "内容", DataPropertyName = "value", AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill });
            dataGridView1.Columns.Add(new DataGridViewTextBoxColumn { Name = "Column3", HeaderText = "单位", DataPropertyName = "keyExt", ReadOnly = true, Width = 60 });
            dataGridView1.RowPrePaint += (s, e) => dataGridView1_RowPrePaint(s, e);
            webBrowser1 = new UserControls.HtmlBrowser { Visible = false, ScriptErrorsSuppressed = true };
            chkCheckBS = new CheckBox { Text = "生成后校验标书", Checked = true, AutoSize = true, Location = new Point(8, 12) };
            btnOK = new EpButton { Text = "确定", Location = new Point(230, 8), Size = new Size(80, 26) };
            btnCancel = new EpButton { Text = "取消", Location = new Point(320, 8), Size = new Size(80, 26) };
            btnOK.Click += (s, e) => btnOK_Click(s, e);
            btnCancel.Click += (s, e) => DialogResult = DialogResult.Cancel;
            Panel bottom = new Panel { Dock = DockStyle.Bottom, Height = 42 };
            bottom.Controls.AddRange(new Control[] { chkCheckBS, btnOK, btnCancel });
            mainPanel.Controls.Add(dataGridView1);
            mainPanel.Controls.Add(webBrowser1);
            mainPanel.Controls.Add(bottom);
            Load += (s, e) => BiaoShuInfoConfirm_Load(s, e);
        }

        /// <summary>
        /// 读出唱标项。没有可确认的项时对话框直接以 OK 关闭；读不到的值显示为空、可以填写（黄色）。
        /// </summary>
        protected virtual void BiaoShuInfoConfirm_Load(object sender, EventArgs e)
        {
            // Skips all database access when the form is opened in the designer.
            if (DesignMode)
                return;
            // The aliases give the same column order that Rows.Add uses below: Key, value, keyExt,
            // Type, id, Attribute. Attribute is always empty for saved rows.
            KBYLB = TBContext.ProjectFileInfo.ExecuteDataView("select MC as [Key],[Value] as [value],DW as keyExt,[Type],ID as id,'' as Attribute from TBYiLanBiao where MC is not null and MC<>'' order by ID").Table;
            if (KBYLB.Rows.Count == 0)
            {
                // Item definitions for the current area, region, section type and project type.
                // Each row gives the item name, its unit, and where its value is read from (an
                // XPath into the bid list or an element of the bid letter).
                DataView dv0 = TBContext.BasicDB.GetKaiBiaoInfo(TBContext.Area, TBContext.DQInfo, TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType, TBContext.ProjectFileInfo.CurrentProject.XMType);
                // The bid list is loaded lazily when the first item with an XPath is met, and is
                // then reused for the remaining items.
                XmlDocument qd = null;
                foreach (DataRowView dr in dv0)
                {
                    string attribute = dr["Attribute"].ToString(), path = dr["AtrrPath"].ToString(), ext = dr["keyExt"].ToString();
                    // Initial value kept when the item has neither an XPath nor a letter
                    // attribute. The OK handler treats it the same as an empty value.
                    string value = "r";
                    if (!string.IsNullOrEmpty(path))
                    {
                        qd = qd ?? LoadTBQD();
                        // With no bid list file, the dialog closes at once with OK and only the
                        // rows already added, so generation goes on without confirmation.
                        if (qd == null)
                        {
                            DialogResult = DialogResult.OK;
                            return;
                        }
                        XmlNode node = qd.SelectSingleNode(path);
                        // With an XPath, the value is the named attribute of the matched node, or
                        // its inner text when no attribute is set. A missing node or a missing
                        // attribute gives an empty string.
                        value = node == null ? "" : string.IsNullOrEmpty(attribute) ? node.InnerText : node.Attributes[attribute] == null ? "" : node.Attributes[attribute].Value;
                    }
                    else if (!string.IsNullOrEmpty(attribute))
                        value = GetLetterValue(attribute);
                    // Items that have a unit get Type 0 and are later checked as numbers. For
                    // example, an item with unit 元 gets Type 0, and one with no unit gets Type 1.
                    // The id column numbers the rows 1, 2, 3 in the order they are added.
                    KBYLB.Rows.Add(dr["KeyName"].ToString(), value, ext, string.IsNullOrEmpty(ext) ? 1 : 0, KBYLB.Rows.Count + 1, attribute);
                }
            }
            // Reached for both sources: if there is nothing to confirm, the dialog closes with OK
            // straight away.
            if (KBYLB.Rows.Count == 0)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            dataGridView1.DataSource = KBYLB;
            foreach (DataGridViewRow row in dataGridView1.Rows)
            {
                // A cell that already holds a value is locked. Empty cells stay editable and are
                // highlighted, so the user sees what is left to fill.
                row.Cells[1].ReadOnly = !string.IsNullOrEmpty(Convert.ToString(row.Cells[1].Value));
                if (!row.Cells[1].ReadOnly)
                    row.Cells[1].Style.BackColor = Color.FromArgb(255, 251, 166);
            }
        }

        /// <summary>投标清单（文件类型 330）的 XML，没有时为 null</summary>
        private XmlDocument LoadTBQD()
        {
            string fileName;
            byte[] b = TBContext.ProjectFileInfo.GetFileByFileType("330", out fileName);
            if (b == null)
                return null;
            // The bytes are written to the template temp folder under their stored file name and
            // then loaded from that path. A file of the same name already there is overwritten.
            string path = TBContext.TemplateTmpPath + fileName;
            File.WriteAllBytes(path, b);
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            return doc;
        }

        /// <summary>投标函（FileLX 为 1 的菜单）中 id 为 attribute 的元素的值；投标函打不开时为空</summary>
        protected string GetLetterValue(string attribute)
        {
            if (!letterLoaded)
            {
                // The flag is set before loading, so a missing or failed letter is not retried on
                // later calls. Those calls then see a null Document and return an empty string.
                letterLoaded = true;
                DataView dv = TBContext.ProjectFileInfo.ExecuteDataView("select FileName,FileCatalog from TBFileForm where FileLX=1");
                // Only the first FileLX=1 menu is used. With none, file is empty, File.Exists
                // returns false and no page is loaded.
                string file = dv.Count == 0 ? "" : TBContext.ProjectFileInfo.GetFile(dv[0][0].ToString(), dv[0][1].ToString(), true);
                if (File.Exists(file))
                {
                    TBContext.CopyTempCtyle();
                    webBrowser1.Url = new Uri(file);
                    // Blocks the UI thread, pumping messages with DoEvents every 100 ms, until the
                    // page has fully loaded, so that its elements can be read synchronously right
                    // after.
                    while (webBrowser1.ReadyState != WebBrowserReadyState.Complete)
                    {
                        System.Threading.Thread.Sleep(100);
                        Application.DoEvents();
                    }
                }
            }
            return webBrowser1.Document == null ? "" : ComFunction.GetHtmlValue(webBrowser1.Document, attribute);
        }

        /// <summary>
        /// Empty hook that subclasses can use to style rows before they are painted.
        /// </summary>
        protected virtual void dataGridView1_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
        }

        /// <summary>检查必填项和数字项，比对清单、投标函和项目经理，都通过时以 OK 关闭</summary>
        protected virtual void btnOK_Click(object sender, EventArgs e)
        {
            // Commits the cell being edited into KBYLB before the rows are read. Without it, the
            // last typed value would not be checked or saved.
            dataGridView1.EndEdit();
            string errorInfo = "";
            foreach (DataRow row in KBYLB.Rows)
            {
                row.EndEdit();
                // Values are trimmed, and for numeric items they are also cleaned by NumVer
                // through ref. The cleaned text is written back to the row, so the later
                // comparisons and the generated file use it.
                string key = row["Key"].ToString(), value = row["value"].ToString().Trim();
                // All errors are collected rather than stopping at the first one, so the user sees
                // every missing or non-numeric item in a single message.
                if (value == "" || value == "r")
                    errorInfo += "还有未填项:" + key + ",请先填写完毕！\r\n";
                else if (row["Type"].ToString() == "0")
                    errorInfo += NumVer(ref value, key);
                // A leftover initial marker value is stored as empty.
                row["value"] = value == "r" ? "" : value;
            }
            if (errorInfo != "")
            {
                MsgBox.ShowInformation(errorInfo);
                return;
            }
            // The list comparison runs first and stops with a warning. The bid letter and project
            // manager checks follow, each showing its own message. The flags and OK are set only
            // after all of them pass.
            string qdInfo = CompareQD();
            if (!string.IsNullOrEmpty(qdInfo))
            {
                MsgBox.ShowWarning(qdInfo);
                return;
            }
            if (!CompareTBBJ() || !CompareXMJL())
                return;
            IsNeedCheckBS = chkCheckBS.Checked;
            // IsLimitBS is true whenever the area defines any list positions to compare, whether
            // or not CompareQD found differences.
            IsLimitBS = GetCompareQD().Count > 0;
            DialogResult = DialogResult.OK;
        }

        /// <summary>数字项：去掉千分位后须是数字；返回错误信息</summary>
        protected virtual string NumVer(ref string Num, string Name)
        {
            // For example, "1,234.50\r\n" becomes "1234.50", which parses. "约100万" does not parse
            // and yields the message naming the item.
            Num = Num.Replace(",", "").Replace("\r\n", "").Trim();
            double d;
            return double.TryParse(Num, out d) ? "" : "此窗口\"" + Name + "\"非数字类型,请返回修改！\r\n";
        }

        /// <summary>唱标项与投标清单中对应位置的值比对；返回不一致的说明</summary>
        public virtual string CompareQD()
        {
            Dictionary<string, string[]> position = GetCompareQD();
            // With no configured positions the list is not even loaded and the comparison passes.
            // It also passes when the list file is missing.
            XmlDocument qd = position.Count == 0 ? null : LoadTBQD();
            if (qd == null)
                return "";
            string info = "";
            foreach (DataRow row in KBYLB.Rows)
            {
                string key = row["Key"].ToString();
                // Items that have no position in the list are not compared.
                if (!position.ContainsKey(key))
                    continue;
                string qdValue = GetQDAttributeValue(key, qd, position[key]);
                // Mismatches are gathered into one text that shows both values for each item.
                if (!CompareValue(qdValue, row["value"].ToString(), row["id"].ToString()))
                    info += key + "与清单中的不一致\r\n标书信息确认：" + row["value"] + "\r\n清单：" + qdValue + "\r\n";
            }
            return info;
        }

        /// <summary>唱标项在清单中的位置：键为唱标项，值为 {XPath, 属性名}</summary>
        protected Dictionary<string, string[]> GetCompareQD()
        {
            return TBContext.QDContext.GetQDHashTable("");
        }

        /// <summary>清单中 position（{XPath, 属性名}）处的值；没有属性名时取节点文字</summary>
        protected string GetQDAttributeValue(string name, XmlDocument doc, string[] position)
        {
            // A missing node gives an empty string, which then differs from any non-empty item
            // value.
            XmlNode node = doc.SelectSingleNode(position[0]);
            if (node == null)
                return "";
            if (position.Length < 2 || string.IsNullOrEmpty(position[1]))
                return node.InnerText;
            return node.Attributes[position[1]] == null ? "" : node.Attributes[position[1]].Value;
        }

        /// <summary>两个值相同：都是数字时按数值比较（忽略千分位），否则比较文字</summary>
        protected bool CompareValue(string qdValue, string value, string zbindex)
        {
            decimal a, b;
            // For example, "1,000" and "1000.00" both parse to 1000 and match. "一百" against "100"
            // falls back to comparing trimmed text and does not match.
            if (decimal.TryParse((qdValue ?? "").Replace(",", ""), out a) && decimal.TryParse((value ?? "").Replace(",", ""), out b))
                return a == b;
            return (qdValue ?? "").Trim() == (value ?? "").Trim();
        }

        /// <summary>唱标项与投标函中对应元素（GetDictionary）的值比对</summary>
        public virtual bool CompareTBBJ()
        {
            string errorInfo = "";
            foreach (DataRow row in KBYLB.Rows)
            {
                // Items with no bid letter element id are skipped. With the base GetDictionary,
                // which returns an empty map, every item is skipped and the check passes.
                string id = GetHtmlAttribute(row["Key"].ToString());
                if (string.IsNullOrEmpty(id))
                    continue;
                string value = GetLetterValue(id);
                // When the letter could not be opened (Document is null), no comparison is made.
                // Only the letter value is trimmed here, because the row values were already
                // trimmed in btnOK_Click.
                if (webBrowser1.Document != null && value.Trim() != row["value"].ToString())
                    errorInfo += row["Key"] + "与投标函中的不一致\r\n投标函中值为" + value + "\r\n开标一览表中值为" + row["value"] + "\r\n";
            }
            if (errorInfo == "")
                return true;
            MsgBox.ShowError(errorInfo);
            return false;
        }

        /// <summary>唱标的项目经理须是挑选的项目经理之一（挑选过时）</summary>
        public virtual bool CompareXMJL()
        {
            foreach (DataRow row in KBYLB.Rows)
            {
                string key = row["Key"].ToString();
                // Only these four item names count as the project manager item.
                if (key != "项目经理" && key != "项目负责人" && key != "项目总监" && key != "总监")
                    continue;
                // The chosen managers are queried again for each matching row. When none has been
                // chosen, the comparison is skipped.
                DataView pm = TBContext.ProjectFileInfo.ExecuteDataView("select Pmname from QyPMList where IsNode=0 and IsChoose=true");
                if (pm.Count == 0)
                    continue;
                bool found = false;
                foreach (DataRowView drv in pm)
                    found |= drv["Pmname"].ToString().Trim() == row["value"].ToString().Trim();
                if (!found)
                {
                    MsgBox.ShowError("您挑选的项目经理与投标函中填写不一致");
                    return false;
                }
            }
            return true;
        }

        /// <summary>唱标项对应的投标函元素 id</summary>
        protected string GetHtmlAttribute(string name)
        {
            string id;
            // An unmapped name returns an empty string, which CompareTBBJ treats as "skip".
            return GetDictionary().TryGetValue(name, out id) ? id : "";
        }

        /// <summary>唱标项到投标函元素 id 的对照，按招标模板由区域给出</summary>
        protected virtual Dictionary<string, string> GetDictionary()
        {
            // The base returns an empty map, so the bid letter comparison does nothing unless this
            // method is overridden.
            return new Dictionary<string, string>();
        }
    }
}
