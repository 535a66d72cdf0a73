/*
 * Builds a grid of key bid values for the user to confirm, then checks the entries before the form
 * returns OK. On load, it takes template rows from BasicDB.GetKaiBiaoInfo, or the rows already
 * saved in TBYiLanBiao, and fills the shared KBYLB table. For each row, the value is read either
 * from an HTML form loaded into webBrowser1 or from an XML file fetched by file type "330". KBYLB
 * is then bound to dataGridView1. Most branches depend on the current project's UseZBTempCode,
 * DQInfo and IsZGYS. On OK, btnOK_Click validates the grid, then calls CompareTBBJ and CompareXMJL
 * in that order, and sets DialogResult to OK only after both pass.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using TorveRex.Bizlogic;
using static TorveRex.Bizlogic.Golobal;
using TorveRex.UI.GenBiaoShu;
using System.Data;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using System.Drawing;
namespace TorveRex.UI.MeltaLor
{
    /// <summary>
    /// Overrides the GenBiaoShu form's load handler, OK handler, comparison hooks and dictionary.
    /// KBYLB, dataGridView1, webBrowser1 and TBContext come from the base class and are shared by
    /// every method here, so Load must fill KBYLB before btnOK_Click or the Compare methods read
    /// it.
    /// </summary>
    public class BiaoShuInfoConfirm : TorveRex.UI.GenBiaoShu.BiaoShuInfoConfirm
    {
        /// <summary>
        /// Follows one of two paths. "FJPTGLSG2018" uses a shorter flow that never collects errors
        /// and makes blank cells read-only or editable depending on TBFileForm. Every other
        /// template goes through template-specific file lookups and error checks. On either path,
        /// Load can set DialogResult and return before the grid is shown.
        /// </summary>
        protected override void BiaoShuInfoConfirm_Load(object sender, EventArgs e)
        {
            // Returns before any TBContext access when the form is opened in the designer.
            if (DesignMode)
            {
                return;
            }
            // errorInfo collects messages from every row so they can be shown together after the
            // loop. bidPrice and taxRate are filled only for "FJGLTJ" and are checked against each
            // other once all rows are read.
            string errorInfo = "";
            string bidPrice = "";
            string taxRate = "";
            // On this path the template list is queried by UseZBTempCode rather than BiaoDuanType,
            // and the bid-letter check in the loop below is the same for every row.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSG2018")
            {
                // Each dv0 row supplies KeyName, keyExt, Attribute and AtrrPath, and optionally
                // KeyType. The loop below turns each one into a KBYLB row.
                DataView dv0 = TBContext.BasicDB.GetKaiBiaoInfo(TBContext.Area, TBContext.DQInfo, TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode,TBContext.ProjectFileInfo.CurrentProject.XMType);

                // Loads the values saved earlier. mc is aliased to key and dw to keyExt so that
                // these columns line up with the ones the loop writes into new rows.
                KBYLB = TBContext.ProjectFileInfo.ExecuteDataView("select  mc as [key],[Type],[value],AttributeBeiZhu,dw as keyExt from TBYiLanBiao where mc is not null and mc<>''").Table;
                // The saved table has no Attribute column, but the loop, the grid setup and the
                // Compare methods all read one. Rows loaded from TBYiLanBiao therefore keep an
                // empty Attribute.
                KBYLB.Columns.Add("Attribute");
                // If saved rows exist, the template list is emptied so the loop adds nothing and
                // the saved values are shown unchanged.
                if (KBYLB.Rows.Count > 0)
                {
                    dv0.Table.Rows.Clear();
                }
                // When IsZGYS is 1, the template is replaced by one row keyed "投标人名称" with
                // attribute "sys_TBDW". Because KBYLB is not cleared here, that row is appended
                // after any saved rows.
                if (TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1)
                {
                    dv0.Table.Rows.Clear();
                    DataRow dr1 = dv0.Table.NewRow();
                    dr1["KeyName"] = "投标人名称";
                    dr1["Attribute"] = "sys_TBDW";
                    dv0.Table.Rows.Add(dr1);
                }
                // Both sources are loaded lazily on the first row that needs them and reused by
                // later rows. webTemp only marks that webBrowser1 has already navigated; values
                // are always read from webBrowser1.
                XmlDocument xmlDocument = null;
                WebBrowser webTemp = null;
                if (KBYLB.Rows.Count == 1 && string.IsNullOrEmpty(KBYLB.Rows[0][0].ToString()))
                {
                    KBYLB.Rows.Clear();
                }
                foreach (DataRowView dr in dv0)
                {
                    string key = dr["KeyName"].ToString();
                    string ext = dr["keyExt"].ToString();
                    // If a "工期" row has no unit in keyExt, the unit is read from ProjectInforEx
                    // under GongQiUnit. A non-empty ext makes the row Type 0, which btnOK_Click
                    // then requires to be numeric.
                    if (string.IsNullOrEmpty(ext) && key == "工期")
                    {
                        ext = TBContext.ProjectFileInfo.ExecuteToString("Select KeyValue From ProjectInforEx where KeyName ='GongQiUnit'");
                    }
                    string attribute = dr["Attribute"].ToString();
                    // AtrrPath, spelled as in the table, selects the source. An empty path means
                    // the HTML form; otherwise it is used as an XPath into the XML file.
                    string tempPath = dr["AtrrPath"].ToString();
                    string beizhu = "";
                    // KeyType is present only in some template tables. When present, it is stored
                    // in the row's AttributeBeiZhu column.
                    if (dr.Row.Table.Columns.Contains("KeyType"))
                    {
                        beizhu = dr["KeyType"].ToString();
                    }
                    string value = "";
                    // The count runs again for every row. If no TBFiles entry named "投标函" exists,
                    // the attribute is cleared, so the row becomes a direct-input HTML row, or
                    // takes InnerText on the XML path.
                    int existsTBFile = TBContext.ProjectFileInfo.ExecuteToInt("select  count(*) From TBFiles Where RealName ='投标函'");
                    if (existsTBFile <= 0)
                    {
                        attribute = "";
                    }
                    if (string.IsNullOrEmpty(tempPath))//Html文件
                    {
                        if (string.IsNullOrEmpty(attribute))//直接输入
                        {
                            value = "r";
                        }
                        else
                        {
                            // The first HTML row that has an attribute loads the TBFileForm entry
                            // with FileLX = 1. Later rows read from the document already in
                            // webBrowser1.
                            if (webTemp == null)
                            {
                                DataView dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog From TBFileForm Where FileLX = 1");
                                if (dataView.Count == 0)
                                {
                                    // Returns without setting DialogResult or binding the grid, so
                                    // the form is left empty.
                                    MessageBox.Show("未找到投标函");
                                    return;
                                }
                                // GetFile receives the file name and catalog from the first
                                // matching row. If it returns an empty path, nothing is loaded,
                                // and the Document check below decides whether a value can be read
                                // at all.
                                string filePath = TBContext.ProjectFileInfo.GetFile(dataView[0][0].ToString(), dataView[0][1].ToString(), true);
                                if (!string.IsNullOrEmpty(filePath))
                                {
                                    TBContext.CopyTempCtyle();
                                    webTemp = new WebBrowser();
                                    this.webBrowser1.Url = new Uri(filePath);
                                    // The WebBrowser control only advances while the UI thread
                                    // pumps messages. So the loop sleeps 100 ms and calls DoEvents
                                    // until ReadyState is Complete. There is no time limit, and
                                    // other UI events can run during the wait.
                                    while (this.webBrowser1.ReadyState != WebBrowserReadyState.Complete)
                                    {
                                        System.Threading.Thread.Sleep(100);
                                        Application.DoEvents();
                                    }
                                }
                            }
                            // If no document was ever loaded, value stays empty for this row.
                            if (this.webBrowser1.Document != null)
                            {
                                value = TorveRex.Bizlogic.ComFunction.GetHtmlValue(this.webBrowser1.Document, attribute);
                            }
                        }
                    }
                    else//Xml文件
                    {
                        // The XML file is fetched only once per Load call. If GetFileByFileType
                        // returns null, the form is set to OK and Load returns, so no grid is
                        // shown.
                        if (xmlDocument == null)
                        {
                            string fileName = "";
                            byte[] Result = this.TBContext.ProjectFileInfo.GetFileByFileType("330", out fileName, 0);
                            if (Result == null)
                            {
                                this.DialogResult = DialogResult.OK;
                                return;
                            }
                            // The bytes are written to the tmp folder under the template path,
                            // replacing any existing file with the same name, and the XML is
                            // parsed from that copy.
                            string strPath = TBContext.GetTemplatePath() + @"\tmp";
                            if (System.IO.File.Exists(strPath + @"\" + fileName))
                            {
                                System.IO.File.Delete(strPath + @"\" + fileName);
                            }
                            System.IO.File.WriteAllBytes(strPath + @"\" + fileName, Result);
                            xmlDocument = new XmlDocument();
                            xmlDocument.Load(strPath + @"\" + fileName);
                        }
                        // If no node matches the path, the value is empty. An empty attribute
                        // takes the node's whole InnerText. Otherwise the named XML attribute is
                        // used, and a missing attribute gives an empty value.
                        System.Xml.XmlNode driverNode = xmlDocument.SelectSingleNode(tempPath);
                        if (driverNode == null)
                        {
                            value = "";
                        }
                        else if (string.IsNullOrEmpty(attribute))//直接输入
                        {
                            value = driverNode.InnerText;
                        }
                        else
                        {
                            value = driverNode.Attributes[attribute] == null ? "" : driverNode.Attributes[attribute].Value;
                        }

                    }
                    DataRow newRowProject = KBYLB.NewRow();
                    newRowProject["key"] = key;
                    newRowProject["Attribute"] = attribute;
                    newRowProject["value"] = value;
                    newRowProject["keyExt"] = ext;
                    // Type is 0 when the key carries a unit in keyExt and 1 otherwise. For
                    // example, "工期" with a unit taken from GongQiUnit becomes Type 0.
                    newRowProject["Type"] = !string.IsNullOrEmpty(ext) ? 0 : 1;
                    if (newRowProject.Table.Columns.Contains("AttributeBeiZhu"))
                    {
                        newRowProject["AttributeBeiZhu"] = beizhu;
                    }
                    KBYLB.Rows.Add(newRowProject);
                }
                // If neither saved nor template rows produced anything, Load sets OK and returns
                // without showing the form.
                if (KBYLB.Rows.Count == 0)
                {
                    this.DialogResult = DialogResult.OK;
                    return;
                }
                this.Visible = true;
                Rectangle desk;
                desk = new Rectangle();
                desk = Screen.GetWorkingArea(this);
                // Centers the form using only the working area's size, with fixed offsets. For a
                // 1920×1040 working area the form lands at (785, 370).
                Location = new Point(desk.Width / 2 - 175, desk.Height / 2 - 150);
                // With auto-generation off, the columns defined in the designer are kept and
                // filled from KBYLB.
                dataGridView1.AutoGenerateColumns = false;
                dataGridView1.DataSource = KBYLB;
                // Exactly one TBFileForm row with DisplayType 19 or 9 makes the blank cells below
                // read-only. Any other count, including 0 or 2, makes them editable and
                // highlighted.
                int existsTBFileForm = TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from TBFileForm where DisplayType in (19,9)");
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    DataRowView dr = this.dataGridView1.Rows[i].DataBoundItem as DataRowView;
                    // Rows whose attribute starts with "EP_" or "sys_TBDW" keep their original
                    // cell. Only other rows whose column 1 is blank get a new plain text-box cell,
                    // replacing whatever cell type the designer column uses.
                    if (!dr["Attribute"].ToString().StartsWith("EP_") && !dr["Attribute"].ToString().StartsWith("sys_TBDW")&&string.IsNullOrEmpty(dataGridView1[1, i].Value.ToString()))
                    {
                        dataGridView1.Rows[i].Cells[1] = new DataGridViewTextBoxCell();
                        if (existsTBFileForm == 1)
                        {
                            dataGridView1.Rows[i].Cells[1].ReadOnly = true;
                        }
                        else
                        {
                            dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                            dataGridView1.Rows[i].Cells[1].Style.BackColor = Color.FromArgb(255, 251, 166);
                        }
                    }
                }

            }
            else
            {
                // The template list is first queried by BiaoDuanType. For the templates listed
                // below it is queried again by UseZBTempCode, and the second result replaces the
                // first.
                DataView dv0 = TBContext.BasicDB.GetKaiBiaoInfo(TBContext.Area, TBContext.DQInfo, TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType,TBContext.ProjectFileInfo.CurrentProject.XMType);

                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJFJSZSGFB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJFJJL" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBY" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSG2018" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSYSY" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSYKC" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSGY" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLYHGC" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLGCKCSJ" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGLGCJLFB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSJZGCBZSJ" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSZJICSS-2018"
                                                || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGCKC" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGSGL(LMGCSG)" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGLZBFB (KCSJ)" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGLTJ" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGL（TJSGJL）" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGSGLFB（JDSG）" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSZJSGJL2018" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGL(YSQZJ)" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGLSYJCFU")
                {
                    dv0 = TBContext.BasicDB.GetKaiBiaoInfo(TBContext.Area, TBContext.DQInfo, TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode, TBContext.ProjectFileInfo.CurrentProject.XMType);
                }
                // For DQInfo "DQPuTian", GetKaiBiaoPtByFanBen may replace the template rows with a
                // fixed set, depending on the template code.
                if (TBContext.DQInfo == "DQPuTian")
                {
                    GetKaiBiaoPtByFanBen(ref dv0);
                }
                KBYLB = TBContext.ProjectFileInfo.ExecuteDataView("select  mc as [key],[Type],[value],AttributeBeiZhu,dw as keyExt from TBYiLanBiao where mc is not null and mc<>''").Table;
                // Because && binds tighter than ||, saved rows are discarded either for
                // "FJPTGLSGFB" with that one GCBH, or for any of the four listed codes. This
                // forces those values to be read again from the source files.
                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFB" && TBContext.ProjectFileInfo.CurrentProject.GCBH == "E3509000902000075001001"
                   || (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGSGL(LMGCSG)" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGLZBFB (KCSJ)" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGLTJ" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGL（TJSGJL）"))
                {
                    KBYLB.Rows.Clear();
                }
                // The column is added after the possible clear, so the saved rows (if any) and the
                // new rows share the same layout.
                KBYLB.Columns.Add("Attribute");
                if (KBYLB.Rows.Count > 0)
                {
                    dv0.Table.Rows.Clear();
                }
                if (TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1)
                {
                    dv0.Table.Rows.Clear();
                    DataRow dr1 = dv0.Table.NewRow();
                    dr1["KeyName"] = "投标人名称";
                    dr1["Attribute"] = "sys_TBDW";
                    dv0.Table.Rows.Add(dr1);
                }
                XmlDocument xmlDocument = null;
                WebBrowser webTemp = null;
                if (KBYLB.Rows.Count == 1 && string.IsNullOrEmpty(KBYLB.Rows[0][0].ToString()))
                {
                    KBYLB.Rows.Clear();
                }
                foreach (DataRowView dr in dv0)
                {
                    string key = dr["KeyName"].ToString();
                    string ext = dr["keyExt"].ToString();
                    string attribute = dr["Attribute"].ToString();
                    string tempPath = dr["AtrrPath"].ToString();
                    string beizhu = "";
                    if (dr.Row.Table.Columns.Contains("KeyType"))
                    {
                        beizhu = dr["KeyType"].ToString();
                    }
                    string value = "";
                    // For these three templates, a missing TBFiles entry with the given RealName
                    // clears the attribute, turning the row into direct input. Other templates
                    // keep the attribute from the template.
                    if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGLGCJLFB")
                    {
                        int existsTbfile = TBContext.ProjectFileInfo.ExecuteToInt("select  count(*) From TBFiles Where RealName ='财务建议书递交函'");
                        if (existsTbfile <= 0)
                        {
                            attribute = "";
                        }
                    }
                    if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLGCKCSJ")
                    {
                        int existsTbfile = TBContext.ProjectFileInfo.ExecuteToInt("select  count(*) From TBFiles Where RealName ='报价函'");
                        if (existsTbfile <= 0)
                        {
                            attribute = "";
                        }
                    }
                    if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLYHGC")
                    {
                        int existsTbfile = TBContext.ProjectFileInfo.ExecuteToInt("select  count(*) From TBFiles Where RealName ='投标函'");
                        if (existsTbfile <= 0)
                        {
                            attribute = "";
                        }
                    }
                    // For these four templates, the file chosen below depends on the row's key.
                    // Resetting the marker here reloads the browser for each row instead of
                    // reusing the first row's document.
                    if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGSGL(LMGCSG)" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGLZBFB (KCSJ)" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGLTJ" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGL（TJSGJL）")
                    {
                        webTemp = null;
                    }

                    if (string.IsNullOrEmpty(tempPath))//Html文件
                    {
                        if (string.IsNullOrEmpty(attribute))//直接输入
                        {
                            value = "r";
                        }
                        else
                        {
                            if (webTemp == null)
                            {
                                // Starts from the TBFileForm entry with FileLX = 1. Each following
                                // matching if replaces dataView, so the last matching assignment
                                // decides which file is opened.
                                DataView dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog From TBFileForm Where FileLX = 1");
                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBY" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSGY" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSFJSZSGSAN" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLYHGC")
                                {
                                    dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '投标函'");
                                }
                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBE")
                                {
                                    dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '%投标函%'");
                                }
                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLKC" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLGCKCSJ")
                                {
                                    dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '报价函'");
                                }
                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGLGCJLFB")
                                {
                                    dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '财务建议书递交函'");
                                }
                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGCKC")
                                {
                                    dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '投标函附表'");
                                }
                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGSGL(LMGCSG)")
                                {
                                    // When the key matches neither case, dataView keeps the
                                    // earlier result, usually the FileLX = 1 lookup.
                                    if (key == "工期" || key =="工程质量")
                                    {
                                        dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '投标函及投标函附录'");
                                    }
                                    else if (key == "投标报价")
                                    {
                                        dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '投标函'");
                                    }
                                }
                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGLZBFB (KCSJ)")
                                {
                                    if (key == "项目负责人")
                                    {
                                        dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '投标函'");
                                    }
                                    else if (key=="投标报价")
                                    {
                                        dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '报价函'");
                                    }
                                }
                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGLTJ")
                                {
                                    if (key == "工程质量" || key == "安全目标" || key == "工期")
                                    {
                                        dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '投标函及投标函附录'");
                                    }
                                    else if (key == "投标报价" || key == "税率")
                                    {
                                        dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '投标函'");
                                    }
                                }

                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGL（TJSGJL）")
                                {
                                    if (key == "监理工程师")
                                    {
                                        dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '投标书及投标书附录'");
                                    }
                                    else if (key == "投标报价")
                                    {
                                        dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '财务建议书递交函'");
                                    }
                                }

                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGSGLFB（JDSG）")
                                {
                                    dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '投标函（II）（双信封）'");
                                }
                                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSZJSGJL2018")
                                {
                                    dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName like '投标函及投标函附录'");
                                }
                                // These are fallbacks. They apply when no file was found so far,
                                // or they are forced for one template each. Under
                                // "FJSGSGL(YSQZJ)", an empty "投标函格式" result falls through to the
                                // "投标书格式" lookup.
                                if (dataView.Count == 0||TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGL(YSQZJ)")
                                {
                                    dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileName like '投标函格式'");
                                }
                                if (dataView.Count == 0 || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGLSYJCFU")
                                {
                                    dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileName like '投标书格式'");
                                }
                                // Returns without setting DialogResult, and skips the error
                                // display and the grid.
                                if (dataView.Count == 0)
                                {
                                    MessageBox.Show("未找到投标函");
                                    return;
                                }
                                // Column 0 is RealName when the row came from TBFiles and FileName
                                // when it came from TBFileForm. In both cases it is passed to
                                // GetFile together with the catalog.
                                string filePath = TBContext.ProjectFileInfo.GetFile(dataView[0][0].ToString(), dataView[0][1].ToString(), true);
                                if (!string.IsNullOrEmpty(filePath))
                                {
                                    // needIE becomes false only for "FJPTGLSGFBE", and only when
                                    // the first TBFileForm row like "%投标函%" has DisPlayType "25".
                                    // In that case the browser is not navigated, the loop below
                                    // exits at once, and values come from whatever document
                                    // webBrowser1 already holds.
                                    bool needIE = true;
                                    if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBE")
                                    {
                                        DataView dv = TBContext.ProjectFileInfo.ExecuteDataView("select DisPlayType from TBFileForm  Where FileName like '%投标函%'");
                                        if (dv.Count > 0)
                                        {
                                            if (dv[0][0].ToString() == "25")
                                            {
                                                needIE = false;
                                            }
                                        }
                                    }
                                    TBContext.CopyTempCtyle();
                                    webTemp = new WebBrowser();
                                    if (needIE)
                                    {
                                        this.webBrowser1.Url = new Uri(filePath);
                                    }
                                    while (this.webBrowser1.ReadyState != WebBrowserReadyState.Complete)
                                    {
                                        if (!needIE)
                                        {
                                            break;
                                        }
                                        System.Threading.Thread.Sleep(100);
                                        Application.DoEvents();
                                    }
                                }
                            }
                            if (this.webBrowser1.Document != null)
                            {
                                value = TorveRex.Bizlogic.ComFunction.GetHtmlValue(this.webBrowser1.Document, attribute);
                            }
                            // For "FJGLTJ", the bid price and tax rate are kept so that, after the
                            // loop, exactly one of them can be required.
                            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGLTJ")
                            {
                                if (key == "投标报价")
                                {
                                    bidPrice = value;
                                }
                                else if (key == "税率")
                                {
                                    taxRate = value;
                                }
                            }
                            // For "FJPTGLYHGC" and the three codes below, a blank value is an
                            // error only if a TBFiles "投标函" exists. For "FJGSGL(LMGCSG)", any
                            // blank value is an error. Messages keep accumulating and are shown
                            // after the loop.
                            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLYHGC")
                            {
                                int existsExist = TBContext.ProjectFileInfo.ExecuteToInt("select  count(*) From TBFiles Where RealName ='投标函'");
                                if (existsExist > 0 && value.ToString().Trim() == "")
                                {
                                    errorInfo = errorInfo + "还有未填项:" + key + ",请先到投标函中填写完毕！\r\n";
                                }

                            }
                            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSZJICSS-2018" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGCKC" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSJZGCBZSJ")
                            {
                                int existsExist = TBContext.ProjectFileInfo.ExecuteToInt("select  count(*) From TBFiles Where RealName ='投标函'");
                                if (existsExist > 0 && value.ToString().Trim() == "")
                                {
                                    errorInfo = errorInfo + "还有未填项:" + key + ",请先到投标函附表中填写完毕！\r\n";
                                }

                            }
                            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGSGL(LMGCSG)")
                            {
                                if (value.ToString().Trim() == "")
                                {
                                    errorInfo = errorInfo + "还有未填项:" + key + ",请先到投标函中填写完毕！\r\n";
                                }
                            }
                        }
                    }
                    else//Xml文件
                    {
                        // Same lazy XML load as the other path. A null file still sets OK and
                        // leaves Load.
                        if (xmlDocument == null)
                        {
                            string fileName = "";
                            byte[] Result = this.TBContext.ProjectFileInfo.GetFileByFileType("330", out fileName, 0);
                            if (Result == null)
                            {
                                this.DialogResult = DialogResult.OK;
                                return;
                            }
                            string strPath = TBContext.GetTemplatePath() + @"\tmp";
                            if (System.IO.File.Exists(strPath + @"\" + fileName))
                            {
                                System.IO.File.Delete(strPath + @"\" + fileName);
                            }
                            System.IO.File.WriteAllBytes(strPath + @"\" + fileName, Result);
                            xmlDocument = new XmlDocument();
                            xmlDocument.Load(strPath + @"\" + fileName);
                        }
                        System.Xml.XmlNode driverNode = xmlDocument.SelectSingleNode(tempPath);
                        if (driverNode == null)
                        {
                            value = "";
                        }
                        else if (string.IsNullOrEmpty(attribute))//直接输入
                        {
                            value = driverNode.InnerText;
                        }
                        else
                        {
                            value = driverNode.Attributes[attribute] == null ? "" : driverNode.Attributes[attribute].Value;
                        }

                    }
                    // For "FJSGLGCJLFB", a blank value is stored as "0", except for "监理服务费总额".
                    // CompareTBBJ later counts "0" or "/" values among these keys to check that
                    // exactly one field of each pair is filled.
                    if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGLGCJLFB")
                    {
                        DataRow newRowProject = KBYLB.NewRow();
                        newRowProject["key"] = key;
                        newRowProject["Attribute"] = attribute;
                        if (string.IsNullOrEmpty(value.Trim())&&key!="监理服务费总额")
                        {
                            newRowProject["value"] = "0";
                        }
                        else
                        {
                        newRowProject["value"] = value.Trim();
                        }
                        newRowProject["keyExt"] = ext;
                        newRowProject["Type"] = !string.IsNullOrEmpty(ext) ? 0 : 1;
                        if (newRowProject.Table.Columns.Contains("AttributeBeiZhu"))
                        {
                            newRowProject["AttributeBeiZhu"] = beizhu;
                        }
                        KBYLB.Rows.Add(newRowProject);
                    }
                    else
                    {
                        // All other templates store the trimmed value, so an all-space read
                        // becomes empty.
                        DataRow newRowProject = KBYLB.NewRow();
                        newRowProject["key"] = key;
                        newRowProject["Attribute"] = attribute;
                        newRowProject["value"] = value.Trim();
                        newRowProject["keyExt"] = ext;
                        newRowProject["Type"] = !string.IsNullOrEmpty(ext) ? 0 : 1;
                        if (newRowProject.Table.Columns.Contains("AttributeBeiZhu"))
                        {
                            newRowProject["AttributeBeiZhu"] = beizhu;
                        }
                        KBYLB.Rows.Add(newRowProject);
                    }
                }
                // For "FJGLTJ", exactly one of bid price and tax rate must be filled. The row for
                // the blank one is removed. For example, bidPrice "100000" with taxRate "" removes
                // the "税率" row. If both are empty or both are filled, an error message is added
                // instead.
                if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGLTJ")
                {
                    if (string.IsNullOrEmpty(taxRate) && string.IsNullOrEmpty(bidPrice))
                    {
                        errorInfo += "投标函中投标报价或税率尚未填写，请选择其一填写";
                    }
                    else if (string.IsNullOrEmpty(taxRate) && !string.IsNullOrEmpty(bidPrice))
                    {
                        // Select uses a DataTable filter expression and returns every row with
                        // that key. Each match is removed from KBYLB.
                        DataRow[] drs = KBYLB.Select("key='税率'");
                        foreach (DataRow dr in drs)
                        {
                            KBYLB.Rows.Remove(dr);
                        }
                    }
                   else if (!string.IsNullOrEmpty(taxRate) && string.IsNullOrEmpty(bidPrice))
                    {
                        DataRow[] drs = KBYLB.Select("key='投标报价'");
                        foreach (DataRow dr in drs)
                        {
                            KBYLB.Rows.Remove(dr);
                        }
                    }
                    else if (!string.IsNullOrEmpty(taxRate) && !string.IsNullOrEmpty(bidPrice))
                    {
                        errorInfo += "投标报价和税率不允许同时填写，请检查后录入";
                    }
                    
                }
                // Any collected error shows one message box and cancels the dialog before the grid
                // is bound.
                if (errorInfo != "")
                {
                    AlvorioWinLib.Common.MsgBox.ShowInformation(errorInfo);
                    this.DialogResult = DialogResult.Cancel;
                    return;
                }

                if (KBYLB.Rows.Count == 0)
                {
                    this.DialogResult = DialogResult.OK;
                    return;
                }
                this.Visible = true;
                Rectangle desk;
                desk = new Rectangle();
                desk = Screen.GetWorkingArea(this);
                Location = new Point(desk.Width / 2 - 175, desk.Height / 2 - 150);
                dataGridView1.AutoGenerateColumns = false;
                dataGridView1.DataSource = KBYLB;
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    DataRowView dr = this.dataGridView1.Rows[i].DataBoundItem as DataRowView;
                    // For "DQZhangZhou" and four templates, each row whose attribute starts with
                    // "Tbbj" reloads the TBFiles "投标函" form and takes field "Ept_Tbzj" into column
                    // 1. The browser is navigated again for every such row.
                    if (TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQZhangZhou")
                    {
                        if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBE" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSGY")
                        {
                            if (dr["Attribute"].ToString().StartsWith("Tbbj"))
                            {
                                DataView dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select RealName,FileCatalog From TBFiles Where RealName = '投标函'");
                                // Returns partway through the grid loop, so rows after this one
                                // get no editable cell.
                                if (dataView.Count == 0)
                                {
                                    MessageBox.Show("未找到投标函");
                                    return;
                                }
                                string filePath = TBContext.ProjectFileInfo.GetFile(dataView[0][0].ToString(), dataView[0][1].ToString(), true);
                                if (!string.IsNullOrEmpty(filePath))
                                {
                                    TBContext.CopyTempCtyle();
                                    webTemp = new WebBrowser();
                                    this.webBrowser1.Url = new Uri(filePath);
                                    while (this.webBrowser1.ReadyState != WebBrowserReadyState.Complete)
                                    {
                                        System.Threading.Thread.Sleep(100);
                                        Application.DoEvents();
                                    }
                                }
                                if (this.webBrowser1.Document != null)
                                {
                                    dataGridView1.Rows[i].Cells[1].Value = TorveRex.Bizlogic.ComFunction.GetHtmlValue(this.webBrowser1.Document, "Ept_Tbzj");
                                }
                            }
                        }
                    }
                    // Unlike the first path, there is no read-only option here. Blank non-EP_ and
                    // non-sys_TBDW rows become editable and highlighted, except under the three
                    // listed templates.
                    if (!dr["Attribute"].ToString().StartsWith("EP_") && !dr["Attribute"].ToString().StartsWith("sys_TBDW") && !(TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSZJSGJL2018") && !(TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGL(YSQZJ)") && !(TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGLSYJCFU") && string.IsNullOrEmpty(dataGridView1[1, i].Value.ToString()))
                    {
                        dataGridView1.Rows[i].Cells[1] = new DataGridViewTextBoxCell();
                        dataGridView1.Rows[i].Cells[1].ReadOnly = false;
                        dataGridView1.Rows[i].Cells[1].Style.BackColor = Color.FromArgb(255, 251, 166);
                    }


                }

            }
        }
        /// <summary>
        /// For the listed "PT" templates, clears the template rows and adds a fixed list of (label,
        /// HTML attribute, key type) rows; other codes leave dv untouched. The new rows have empty
        /// AtrrPath and keyExt, so Load reads them from the HTML form and marks them Type 1. The
        /// method only mutates dv's table and never reassigns dv.
        /// </summary>
        private void GetKaiBiaoPtByFanBen(ref DataView dv)
        {
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTFWZB")
            {
                dv.Table.Rows.Clear();

                AddNewRow(dv, "投标报价（小写）", "Ept_投标总价", "Tbzj");
                AddNewRow(dv, "工期", "Ept_工期", "Gq");
                AddNewRow(dv, "履约保证金", "Ept_保证金", "Gczl");
               
            }
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTSFWSZSJ" )
            {
                dv.Table.Rows.Clear();
                AddNewRow(dv, "投标单位", "sys_TBDW", "Tbdw");
                AddNewRow(dv, "投标报价（小写）", "EP_投标报价", "Tbzj");
                AddNewRow(dv, "工期", "EP_工期", "Gq");
                AddNewRow(dv, "工程质量", "Ept_Zlcn", "Gczl");
                AddNewRow(dv, "项目经理", "EP_项目经理", "Xmjl");
                AddNewRow(dv, "投标保证金", "Ept_注册编号", "Zcbh");
 
            }
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTFWSZ(随机抽取法)" )
            {
                dv.Table.Rows.Clear();
                AddNewRow(dv, "投标报价（小写）", "Ept_投标总价", "Tbzj");
                AddNewRow(dv, "工期", "Ept_工期", "Gq");
                AddNewRow(dv, "工程质量", "Ept_工程质量", "Gczl");
                AddNewRow(dv, "项目经理", "Ept_项目经理", "Xmjl");
                AddNewRow(dv, "建造师证号", "Ept_注册编号", "Zcbh");

            }
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTFWSZ(简单低价法)" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTFWSZ(合理低价法)" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTSSGZHPFZB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTGCSGHLDJZBF")
            {
                dv.Table.Rows.Clear();
                AddNewRow(dv, "投标报价（小写）", "Ept_投标总价小写", "Tbzj");
                AddNewRow(dv, "工期", "Ept_工期", "Gq");
                AddNewRow(dv, "工程质量", "Ept_工程质量", "Gczl");
                AddNewRow(dv, "项目经理", "Ept_项目经理", "Xmjl");
                AddNewRow(dv, "建造师等级", "Ept_建造师等级", "Zzsdj");
                AddNewRow(dv, "证书编号", "Ept_注册编号", "Zcbh");

            }
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTWFB（综合评分法）" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTWFB（随机抽取法）" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTWFB（合理/简单低价法）")
            {
                dv.Table.Rows.Clear();
                AddNewRow(dv, "投标报价（小写）", "Ept_投标总价", "Tbzj");
                AddNewRow(dv, "工期", "Ept_工期", "Gq");
                AddNewRow(dv, "工程质量", "Ept_工程质量", "Gczl");
                AddNewRow(dv, "项目经理", "Ept_项目经理", "Xmjl");

            }
        }
        /// <summary>
        /// Requires the table to have KeyName, Attribute and a key-type column. DataTable column
        /// lookup falls back to a case-insensitive match, so "keytype" fills the KeyType column
        /// that Load reads.
        /// </summary>
        private static void AddNewRow(DataView dv, string keyname, string attribute, string keytype)
        {
            DataRow newRowProject = dv.Table.NewRow();
            newRowProject["KeyName"] = keyname;
            newRowProject["Attribute"] = attribute;
            newRowProject["keytype"] = keytype;
            dv.Table.Rows.Add(newRowProject);
        }
        /// <summary>
        /// Validates every grid row first and returns on any error. It then calls CompareTBBJ, and
        /// CompareXMJL where the template requires it. DialogResult is set to OK only at the end.
        /// </summary>
        protected override void btnOK_Click(object sender, EventArgs e)
        {
            string errorInfo = "";
            for (int i = 0; i < dataGridView1.Rows.Count; i++)
            {
                // Trims each cell in place. A blank row whose label in column 0 contains "备注" gets
                // a single space in both the cell and the bound row's "value", so it counts as
                // filled and skips the other checks.
                dataGridView1[1, i].Value = dataGridView1[1, i].Value.ToString().Trim();
                DataRowView dr = this.dataGridView1.Rows[i].DataBoundItem as DataRowView;
                if (dataGridView1[1, i].Value.ToString().Trim() == "")
                {
                    if (dataGridView1[0, i].Value.ToString().Contains("备注"))
                    {
                        dataGridView1[1, i].Value = " ";
                        ((DataRowView)dataGridView1.Rows[i].DataBoundItem)["value"] =" ";
                        continue;
                    }
                    string attribute = dr["Attribute"].ToString();
                    // Blank rows with an EP_ or sys_TBDW attribute come from the bid form, so
                    // their message points there. Other blank rows ask the user to fill the cell
                    // directly.
                    if (!string.IsNullOrEmpty(attribute) && (attribute.StartsWith("EP_") || attribute.StartsWith("sys_TBDW")))
                    {
                        errorInfo = errorInfo + "还有未填项:" + dataGridView1[0, i].Value.ToString() + ",请先到投标函中填写完毕！\r\n";
                    }
                    else
                    {
                        errorInfo = errorInfo + "还有未填项:" + dataGridView1[0, i].Value.ToString() + ",请先填写完毕！\r\n";
                    }
                }
                string type = dr["Type"].ToString();
                if (type == "0")
                {
                    if (dataGridView1[1, i].Value.ToString().Contains(","))
                    {
                        dataGridView1[1, i].Value = dataGridView1[1, i].Value.ToString().Replace(",", "");
                    }
                    try
                    {
                        Convert.ToDouble(dataGridView1[1, i].Value.ToString());

                    }
                    catch
                    {
                        errorInfo = errorInfo + dataGridView1[0, i].Value.ToString() + "不是数字类型,请返回修改！\r\n";
                    }
                }
            }
            if (!string.IsNullOrEmpty(errorInfo))
            {
                AlvorioWinLib.Common.MsgBox.ShowInformation(errorInfo);
                return;
            }
            // CompareTBBJ shows its own message, so the handler just returns here.
            if (!CompareTBBJ())
            {
                return;
            }
            // CompareXMJL is skipped for the three "ZZ" codes, and for the three listed codes
            // unless DQInfo equals "dqzhangzhou" ignoring case. So "FJSLGCSGJL" with DQInfo
            // "DQZhangZhou" still runs the check.
            if (!(TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZZHPGTPF" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSJJM" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZTYFB"))
            {
                if (!((TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLGCSGJL" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLGCDZZBTBSGFB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLKCSJFB") && TBContext.DQInfo.ToLower()!="dqzhangzhou"))
                {
                if (!CompareXMJL())
                {
                    // None keeps the dialog open so the user can correct the manager selection.
                    DialogResult = DialogResult.None;
                    return;
                }
               }
            }
            DialogResult = DialogResult.OK;
        }
        /// <summary>
        /// Compares each KBYLB value with its source. Attributes containing "EP" or "SYS_"
        /// (ignoring case) are checked against the XML file; all others are checked against the
        /// HTML form via base.GetHtmlAttribute. All mismatches are shown in one box, and the method
        /// returns false if there are any.
        /// </summary>
        public override bool CompareTBBJ()
        {
            WebBrowser webTemp = null;
            XmlDocument xmlDocument = null;
            string valueA = "";
            string errorInfo = "";
            Dictionary<string, string[]> qdTable = GetQDHashTable();
            // i counts "0" or "/" values among "投标总价" and "投标总价费率", and j does the same for the
            // two service-fee keys. Each count must be exactly 1. For example, 投标总价 "500000" with
            // 投标总价费率 "0" gives i = 1 and passes; both "0" gives i = 2 and fails.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGLGCJLFB")
            {
                int i = 0;
                int j = 0;
                foreach (DataRowView drTemp in KBYLB.DefaultView)
                {
                    if (drTemp["Key"].ToString() == "投标总价")
                    {
                        if (drTemp["value"].ToString() == "0" || drTemp["value"].ToString() == "/")
                        {
                            i++;
                        }
                    }
                    if (drTemp["Key"].ToString() == "投标总价费率")
                    {
                        if (drTemp["value"].ToString() == "0" || drTemp["value"].ToString() == "/")
                        {
                            i++;
                        }
                    }
                    if (drTemp["Key"].ToString() == "监理服务费总额")
                    {
                        if (drTemp["value"].ToString() == "0" || drTemp["value"].ToString() == "/")
                        {
                            j++;
                        }
                    }
                    if (drTemp["Key"].ToString() == "监理服务费费率")
                    {
                        if (drTemp["value"].ToString() == "0" || drTemp["value"].ToString() == "/")
                        {
                            j++;
                        }
                    }
                }
                if (i != 1)
                {
                    errorInfo += "投标总价或者投标费率至少且只能填写一项\r\n";
                }
                if (j != 1)
                {
                    errorInfo += "监理服务费（开标信息确认表）或者监理费率至少且只能填写一项\r\n";
                }
                if (!string.IsNullOrEmpty(errorInfo))
                {
                    MessageBox.Show(errorInfo);
                    return false;
                }
            }
            foreach (DataRowView drTemp in KBYLB.DefaultView)
            {
                string attribute = drTemp["Attribute"].ToString();
                string attributeBz = drTemp["AttributeBeiZhu"].ToString();
                string value = drTemp["value"].ToString();
                string name = drTemp["Key"].ToString();
                 // For "FJGLCC", the HTML file depends on the row name, so the loaded marker is
                 // reset and the form is reloaded for each row.
                 if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGLCC")
                {
                    webTemp = null;
                 }
                // The test runs on the upper-cased attribute, so "Ept_Tbzj" becomes "EPT_TBZJ",
                // contains "EP", and takes the XML branch rather than the HTML one.
                if (!string.IsNullOrEmpty(attribute) && (attribute.ToUpper().Contains("EP") || attribute.ToUpper().Contains("SYS_")))
                {
                    if (xmlDocument == null)
                    {
                        string fileName = "";
                        // A missing XML file sets OK and returns true. btnOK_Click then continues
                        // to CompareXMJL and sets DialogResult itself.
                        byte[] Result = this.TBContext.ProjectFileInfo.GetFileByFileType("330", out fileName, 0);
                        if (Result == null)
                        {
                            this.DialogResult = DialogResult.OK;
                            return true;
                        }
                        string strPath = TBContext.TemplateTmpPath;
                        if (System.IO.File.Exists(strPath + @"\" + fileName))
                        {
                            System.IO.File.Delete(strPath + @"\" + fileName);
                        }
                        System.IO.File.WriteAllBytes(strPath + @"\" + fileName, Result);
                        // Reads the first two bytes to detect a ZIP archive. If it is one, the
                        // user is told to regenerate the list, and the method returns false before
                        // parsing.
                        FileStream fs = System.IO.File.OpenRead(strPath + @"\" + fileName);
                        byte[] m_Byte = new byte[2];
                        fs.Read(m_Byte, 0, 2);
                        fs.Close();
                        if (m_Byte[0] == 0x50 && m_Byte[1] == 0x4B)//PK是zip的头两个字节
                        {
                            MessageBox.Show("请前往清单导入页面重新导入清单并生成！");
                            return false;
                        }
                        xmlDocument = new XmlDocument();
                        xmlDocument.Load(strPath + @"\" + fileName);
                    }
                    
                        // The "sys_" test is case-sensitive, so those rows are not compared. Other
                        // rows are compared only if their name is a key in qdTable. With the empty
                        // table from GetQDHashTable here, no XML comparison happens unless a
                        // subclass supplies entries.
                        if (!attribute.Contains("sys_"))
                        {
                            if (qdTable.ContainsKey(name))
                            {
                                valueA = GetQDAttributeValue(name, xmlDocument, qdTable[name]);
                                if (valueA.Trim() != value)
                                {
                                    errorInfo += name + "与清单中的不一致\r\n";
                                    errorInfo += "清单中值为" + valueA.ToString() + "\r\n";
                                    errorInfo += "开标一览表中中值为" + value.ToString() + "\r\n";
                                }
                            }
                        }
                   
                }
                else
                {
                    // Picks the HTML form through a chain of lookups. Each fallback applies when
                    // nothing has been found yet, or when the template forces it. The two "FJGLCC"
                    // lines then override the result based on the row name.
                    if (webTemp == null)
                    {
                        DataView dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileLX = 1");
                        if (dataView.Count == 0 || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSYKC")
                        {
                            dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileName like '%投标函%'");
                        }
                        if (dataView.Count == 0 || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "LYSLZTB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDJLZBWJFB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSLDZSGJL" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPSLDZJL")
                        {
                            dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileName like '投标报价书'");
                        }
                        if (dataView.Count == 0 || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBY" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSGY")
                        {
                            dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileName like '投标函'");
                        }
                        if (dataView.Count == 0 || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLKC")
                        {
                            dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileName like '报价函'");
                        }
                        if (dataView.Count == 0 || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLJL")
                        {
                            dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileName like '财务建议书递交函'");
                        }
                        if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGLCC" && name == "项目负责人")
                        {
                            dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileName like '投标函'");
                        }
                        if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGLCC" && name == "投标报价")
                        {
                            dataView = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisplayType From TBFileForm Where FileName like '报价函'");
                        }
                        // If no form is found, or the chosen form's DisplayType is "25", the
                        // method returns true at once. Any mismatches already collected for
                        // earlier rows are then not shown.
                        if (dataView.Count == 0 || dataView[0][2].ToString()=="25")
                        {
                            return true;
                        }
                        string filePath = TBContext.ProjectFileInfo.GetFile(dataView[0][0].ToString(), dataView[0][1].ToString(), true);
                        if (!string.IsNullOrEmpty(filePath))
                        {
                            TBContext.CopyTempCtyle();
                            webTemp = new WebBrowser();
                            this.webBrowser1.Url = new Uri(filePath);
                            while (this.webBrowser1.ReadyState != WebBrowserReadyState.Complete)
                            {
                                System.Threading.Thread.Sleep(100);
                                Application.DoEvents();
                            }
                        }
                    }
                    if (this.webBrowser1.Document != null)
                    {
                        // base.GetHtmlAttribute maps the row name to an HTML field. If it returns
                        // an empty string, the row is not compared.
                        string temp = base.GetHtmlAttribute(name);
                        if (string.IsNullOrEmpty(temp))
                        {
                            continue;
                        }
                        valueA = TorveRex.Bizlogic.ComFunction.GetHtmlValue(this.webBrowser1.Document, temp);
                    }
                    if (valueA.Trim() != value)
                    {
                        errorInfo = errorInfo + name + "与投标函中的不一致\r\n";
                        errorInfo = errorInfo + "投标函中值为" + valueA.ToString() + "\r\n";
                        errorInfo = errorInfo + "开标一览表中值为" + value.ToString() + "\r\n";
                    }
                }
            }
            if (!string.IsNullOrEmpty(errorInfo))
            {
                MessageBox.Show(errorInfo);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Applies only to rows keyed "项目经理", "项目负责人", "项目总监" or "总监". It runs only when NetZiLiao
        /// has a CLBM 'A1' row with NetType 0 to 2 and TBFileForm has a form with DisPlayType 23,
        /// 5, 6, 7 or 14. The row's value must then equal one of the chosen QyPMList names.
        /// </summary>
        public override bool CompareXMJL()
        {
            int existsNetziLiao = TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from NetZiLiao where CLBM='A1' and NetType in (0,1,2)");
            int existsTBFileForm = TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from TBFileForm where DisPlayType in (23,5,6,7,14)");
            string errorInfo = "";
            // The message names "开标一览表" when there is no FileLX = 1 form, or when that form's
            // DisPlayType is "25". Otherwise it names "投标函".
            DataView dv = TBContext.ProjectFileInfo.ExecuteDataView("Select FileName,FileCatalog,DisPlayType From TBFileForm Where FileLX = 1");
            string formName = "开标一览表";
            if (dv.Count > 0)
            {
                if (dv[0]["DisPlayType"].ToString() != "25")
                {
                    formName = "投标函";
                }
            }
            for (int i = 0; i < KBYLB.Rows.Count; i++)
            {
                if (KBYLB.Rows[i]["Key"].ToString() == "项目经理" || KBYLB.Rows[i]["Key"].ToString() == "项目负责人" || KBYLB.Rows[i]["Key"].ToString() == "项目总监" || KBYLB.Rows[i]["Key"].ToString() == "总监")
                {
                    if (existsNetziLiao > 0 && existsTBFileForm > 0)
                    {
                        string xmjlName = "";
                        DataView dvQyPMList = TBContext.ProjectFileInfo.ExecuteDataView("select Pmname from QyPMList where IsNode=0 and IsChoose=true");
                        bool flag = true;
                        // flag stays true unless some chosen name, trimmed, equals the trimmed row
                        // value. The names are also concatenated into xmjlName for the empty check
                        // and the log. For example, chosen "A" and "B" give "AB", and a value of
                        // "B" clears flag.
                        for (int k = 0; k < dvQyPMList.Count; k++)
                        {
                            xmjlName += dvQyPMList[k]["Pmname"].ToString();
                            if (dvQyPMList[k]["Pmname"].ToString().Trim().Equals(KBYLB.Rows[i]["value"].ToString().Trim()))
                            {
                                flag = false;
                            }
                        }
                        // If no name is chosen, xmjlName is empty and flag stays true, so both
                        // messages are added.
                        if (dvQyPMList != null && string.IsNullOrEmpty(xmjlName.ToString().Trim()))
                        {
                            errorInfo = errorInfo + "\n您还未挑选项目经理(总监)!";
                        }
                        if (flag)
                        {
                            errorInfo = errorInfo + "\n您挑选的项目经理与" + formName + "中填写不一致";
                            Log.Info("唱标项：" + KBYLB.Rows[i]["value"].ToString() + "挑选项：" + xmjlName, null);
                        }
                    }
                }
            }
            if (!string.IsNullOrEmpty(errorInfo))
            {
                MsgBox.ShowError(errorInfo);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Maps a row name to the string array that GetQDAttributeValue uses to read its value from
        /// the XML. This version returns an empty map; subclasses may override it.
        /// </summary>
        protected virtual Dictionary<string, string[]> GetQDHashTable()
        {
            Dictionary<string, string[]> ht = new Dictionary<string, string[]>();
            return ht;
        }
        /// <summary>
        /// Maps display names to HTML field names for each template. Only the first matching branch
        /// runs, and unmatched projects get an empty map. In "FJSYJL", two names share "Ept_Tbzj".
        /// The last two branches depend on XMType "4" together with BiaoDuanType "3" or "2", and
        /// map to EP_ fields.
        /// </summary>
        protected override Dictionary<string, string> GetDictionary()
        {
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "LYSLZTB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDJLZBWJFB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLKC" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSLDZSGJL" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLJL" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPSLDZJL" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSSLJLZBFB" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLGCSGJL")
            {
                dictionary.Add("投标报价", "Ept_Tbzj");
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSFJSZSGSAN")
            {
                dictionary.Add("投标报价", "Ept_Tbzj");
                dictionary.Add("工期", "Ept_Gq");
                dictionary.Add("质量目标", "Ept_Zlcn");
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSYKC")
            {
                dictionary.Add("投标报价", "Ept_Tbzj");
                dictionary.Add("项目负责人", "Text18");
                dictionary.Add("投标保证金", "Ept_Bzj");

            }
            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSYSG")
            {
                dictionary.Add("投标总报价", "Ept_Tbzj");
                dictionary.Add("工期", "Ept_Gq");
                dictionary.Add("质量", "Ept_Zlcn");
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSYSY")
            {
                dictionary.Add("投标报价", "Ept_Tbzj");
                dictionary.Add("投标保证金", "Ept_Bzj");

            }
            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSG" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSGY")
            {
                dictionary.Add("投标报价", "Ept_Tbzj");
                dictionary.Add("保证金", "Ept_Bzj");
                dictionary.Add("100至700章报价", "Text2");
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSYJL" )
            {
                dictionary.Add("投标报价", "Ept_Tbzj");
                dictionary.Add("投标保证金", "Ept_Bzj");
                dictionary.Add("监理服务费总价", "Ept_Tbzj");
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBY")
            {
                dictionary.Add("100章到800章报价", "Text24");
                dictionary.Add("投标保证金递交情况", "Text1");
                dictionary.Add("工期", "Ept_Gq");
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFB")
            {
                dictionary.Add("第100章至800章", "Text1");
                dictionary.Add("投标报价", "Ept_Tbzj");
                dictionary.Add("投标保证金递交情况", "Ept_Bzj");
                dictionary.Add("工期", "Ept_Gq");
                dictionary.Add("质量承诺", "Ept_Zlcn");
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGLCC")
            {
                dictionary.Add("项目负责人", "Ept_Xmjl");
                dictionary.Add("投标报价", "Ept_Bzj");
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "4" && TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType == "3")
            {
                dictionary.Add("投标总价", "EP_投标报价");
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "4" && TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType == "2")
            {
                dictionary.Add("投标总价", "EP_投标报价");
                dictionary.Add("质保期", "EP_工期");
            }
            return dictionary;
        }
    }
}
