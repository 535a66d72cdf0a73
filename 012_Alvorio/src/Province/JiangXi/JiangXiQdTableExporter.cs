/*
 * Reads the bid sections from the XML at qdPath into a three-column table and returns "A#15#"
 * followed by the JSON of that table. Two layouts are accepted: keyed children of root/BDFormRec,
 * or BD elements under bdf, which is used when the first layout is missing.
 */
using Alvorio.ZTB.QingBiao.Common;
using System.Data;
using System.Xml;

namespace Province.JiangXi
{
    [AreaIdent("3", "", "DQJiangXi", "3", "", "")]
    internal class JiangXiQdTableExporter : QingBiaoCore.ImportCheckBase
    {
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            var BiaoDuanFlag = "";
            var BiaoDuanRevival = "";
            DataTable dataTable = new DataTable("Table1");
            dataTable.Columns.Add(new DataColumn("BiaoDuanFlag"));
            dataTable.Columns.Add(new DataColumn("BiaoDuanOrderNum"));
            dataTable.Columns.Add(new DataColumn("BiaoDuanRemark"));
            XmlDocument doc = new XmlDocument();
            // With no resolver, the load does not fetch external resources.
            doc.XmlResolver = null;
            BiaoDuanFlag = "A";
            BiaoDuanRevival = "15";
            int index = 0;
            // Loading happens before the try block, so a missing or malformed file is thrown to
            // the caller.
            doc.Load(qdPath);
            try
            {
                // Text nodes and elements without _KEY are skipped, and index counts only added
                // rows; e.g. three keyed children give flag and order numbers 1, 2 and 3.
                foreach (XmlNode node in doc.SelectSingleNode("./root/BDFormRec").ChildNodes)
                {
                    if (node.NodeType != XmlNodeType.Element || node.Attributes["_KEY"] == null)
                        continue;
                    index++;
                    DataRow dr = dataTable.NewRow();
                    dr["BiaoDuanFlag"] = index.ToString();
                    dr["BiaoDuanOrderNum"] = index.ToString();
                    dr["BiaoDuanRemark"] = node.Attributes["_KEY"].Value;
                    dataTable.Rows.Add(dr);
                }
            }
            catch
            {
                // Reached when the root/BDFormRec node is missing, so no rows have been added yet.
                foreach (XmlNode node in doc.SelectNodes("/bdf/BD"))
                {
                    index++;
                    DataRow dr = dataTable.NewRow();
                    dr["BiaoDuanFlag"] = index.ToString();
                    dr["BiaoDuanOrderNum"] = index.ToString();
                    // A BD element without a BdKey attribute throws out of the catch block.
                    dr["BiaoDuanRemark"] = node.Attributes["BdKey"].Value;
                    dataTable.Rows.Add(dr);
                }
            }
            // If neither layout yields rows, the JSON of the empty table still follows "A#15#".
            return BiaoDuanFlag + "#" + BiaoDuanRevival + "#" + JSONHelper.JsonSerializer(dataTable);
        }
    }
}
