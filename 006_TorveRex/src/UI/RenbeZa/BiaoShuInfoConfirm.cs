/*
 * Checks the figures confirmed on the tender-info form against the priced bill, and validates
 * numeric input for three template codes. CompareQD walks the rows of KBYLB and pulls the bill XML
 * out of the project file store into a temp file. It reads each compared value from that XML by a
 * path taken from the comparison map and collects every mismatch into one message text. The row
 * pre-paint handler reopens cells marked "r". NumVer adds its own number checks for three template
 * codes and defers to the base form otherwise.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TorveRex.Bizlogic;
using System.Xml;
using System.IO;

namespace TorveRex.UI.RenbeZa
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class BiaoShuInfoConfirm:TorveRex.UI.GenBiaoShu.BiaoShuInfoConfirm
    {
        /// <summary>
        /// Returns an empty string when every compared row matches. A row takes part only when its
        /// Attribute is empty or its Key is in the comparison map, and that map can be swapped out
        /// part way through the loop.
        /// </summary>
        public override string CompareQD()
        {

            Dictionary<string, string[]> ComparePosition = base.GetCompareQD();

            string QdValue;

            string info = "";

            string KBYStr="";
            XmlDocument xmlDoc = null;
            foreach (DataRowView dr in this.KBYLB.DefaultView)
            {
                string Value = dr["value"].ToString();
                string Key = dr["Key"].ToString();
                string Attribute = dr["Attribute"].ToString();
                string zbindex = dr["id"].ToString();
                if (string.IsNullOrEmpty(Attribute) || ComparePosition.ContainsKey(Key))
                {
                    // xmlDoc stays null until a row below parses the bill into it, so the file is
                    // fetched and parsed again until that happens.
                    if (xmlDoc == null)
                    {
                        string fileName;
                        // 获取工程造价信息文件
                        int nMaxTimes = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
                        byte[] b=TBContext.ProjectFileInfo.GetFileByFileType("330",out fileName,nMaxTimes);
                        if (b == null)return "";
                        string path=TBContext.TemplateTmpPath;
                        if (File.Exists(path+"\\"+fileName))
                        {
                            File.Delete(path + "\\" + fileName);
                        }
                        File.WriteAllBytes(path + "\\" + fileName, b);
                        KBYStr = TBContext.QDContext.GetOrgEconXml(path+"\\"+fileName);
                    }
                    if (!Directory.Exists(TBContext.TemplateTmpKBPath))
                    {
                        Directory.CreateDirectory(TBContext.TemplateTmpKBPath);
                    }
                    string pbbftype = "";
                    XmlDocument pbzbDoc = new XmlDocument();
                    try
                    {
                        if (!string.IsNullOrEmpty(TBContext.ProjectFileInfo.PbzbPath))
                        {
                            pbzbDoc.Load(TBContext.ProjectFileInfo.PbzbPath);
                        }
                        // If PbzbPath is empty or the node is missing, the lookup throws and the
                        // exception is swallowed. pbbftype then stays empty and the special case
                        // below never applies.
                        pbbftype = pbzbDoc.SelectSingleNode("/XiangMuInfo/BiaoShu/PFMethod/PBBFSet").Attributes["PBBFCode"].Value;
                    }
                    catch { }

                    if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMNCGLSG" && pbbftype == "DQXJHMNCGLJSPFHLDJF[JT]" && Key == "暂列总额")
                    {
                        // 特殊处理 因为暂列金额的总计是取6中子类comboBox5 扩展属性为5 的第一个文本框的值 （而不是参照pdf文件 取合计文本框里面的值） 
                        if (xmlDoc == null)
                        {
                            xmlDoc = new XmlDocument();
                            xmlDoc.LoadXml(KBYStr);
                        }
                        // Sums Je over every QdBt with Lb='5'; for example Je values 100.5 and 200
                        // give "300.5". Nodes with no Je or an empty one are skipped, and a Je
                        // that is not a number makes Convert.ToDecimal throw out of this method.
                        XmlNodeList list = xmlDoc.SelectNodes("/JingJiBiao/Dxgcxx/Dwgcxx/QdXm/QdBt[@Lb='5']");
                        decimal temp = 0;
                        if (list != null)
                        {
                            foreach (XmlNode node in list)
                            {
                                if (node.Attributes["Je"] != null)
                                {
                                    string sum=node.Attributes["Je"].Value;
                                    if (!string.IsNullOrEmpty(sum))
                                    {
                                        temp += Convert.ToDecimal(sum);
                                    }
                                }
                            }
                        }
                        QdValue = temp.ToString();
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(Attribute))
                        {
                            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode != "HTNCGLGSG")
                            {
                                // The replacement map stays in ComparePosition for the rest of the
                                // loop, so later rows are filtered and looked up against it too.
                                ComparePosition = TBContext.QDContext.GetQDHashTable("");
                            }
                            if (!ComparePosition.ContainsKey(Key))
                            {
                                continue;
                            }
                        }
                        // xmlDoc is passed by ref, so a document stored there is reused by later
                        // rows and by the special case above.
                        QdValue = TBContext.ProjectFileInfo.GetQDAttributeValueByPath(KBYStr, ComparePosition[Key], ref xmlDoc,zbindex);
                    }
                    // On a mismatch three lines are appended: the key, the form value and the bill
                    // value.
                    if (!CompareValue(QdValue, Value, zbindex))
                    {
                        info = info + Key + "与清单中的不一致\r\n";
                        info = info + "标书信息确认：" + Value + "\r\n";
                        info = info + "清单：" + QdValue + "\r\n";
                    }
                }
            }
            return info;
        }

        protected override void dataGridView1_RowPrePaint(object sender, DataGridViewRowPrePaintEventArgs e)
        {
            // Runs over every row on each row's pre-paint. A Column2 value of "r" is blanked and
            // the cell made editable, so this happens only once per cell.
            foreach(DataGridViewRow DR in this.dataGridView1.Rows)
            {
                if (DR.Cells["Column2"].Value.ToString() == "r")
                {
                    DR.Cells["Column2"].Value = "";
                    DR.Cells["Column2"].ReadOnly = false;
                }
            }
        }

        /// <summary>
        /// For the three template codes, returns an empty string when Num is acceptable and an
        /// error message otherwise. Num is written back with commas and CRLFs removed and trimmed,
        /// so "1,234.5" becomes "1234.5".
        /// </summary>
        protected override string NumVer(ref string Num, string Name)
        {

            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "TCDQSLSDJL" 
                || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMGLTY"
                || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "TCDQGLSGTY")
            {
                string Result = "";

                try
                {
                    Num = Num.Replace(",", "").Replace("\r\n", "").Trim();
                    if (Num.StartsWith(".") || Num.EndsWith("."))
                    {
                        Result = "此窗口\"" + Name + "\"非数字类型,请返回修改！\r\n";
                        return Result;
                    }
                    if (Num.Contains("."))
                    {
                        // Only these two names are limited to two decimals: "1234.567" fails for
                        // them but passes for any other name.
                        if (Name == "投标总价" || Name == "费率")
                        {
                            if (Num.Split('.')[1].Length > 2)
                            {
                                Result = "此窗口\"" + Name + "\"最多小数点后两位,请返回修改！\r\n";
                                return Result;
                            }
                        }
                    }
                    Convert.ToDouble(Num);
                }
                catch
                {
                    Result = "此窗口\"" + Name + "\"非数字类型,请返回修改！\r\n";
                }
                return Result;
            } 
            else
            {
                return base.NumVer(ref Num, Name);
            }
        }

    }
}
