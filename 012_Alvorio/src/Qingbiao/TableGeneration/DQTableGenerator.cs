/*
 * Builds a numbered three-column table from matching elements of an economic tender file and
 * returns it as JSON after two title strings. When ComFunction.GetEconGCInfo returns nothing, it
 * falls back to the base generator. Otherwise its pipe-separated text names the element to match
 * and the two attributes to copy. The file is read once, forward-only, with an XmlReader.
 */
using System;
using System.Data;
using QingBiaoCore;
using System.IO;
using Alvorio.ZTB.QingBiao.Common;
using System.Xml;

namespace QingBiao.TableGeneration
{
    [AreaIdent("216", "DQXEPT", "", "3", "", "")]
    internal class DQTableGenerator : ImportCheckBase
    {
        /// <summary>
        /// 工程经济标段资格审查类型
        /// </summary>
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string gcInfo = ComFunction.GetEconGCInfo();
            if (!string.IsNullOrEmpty(gcInfo)) {
                string filePath = ComFunction.GetEconTBFile(qdPath);
                DataTable dt  = new DataTable(StringLookup.StringTable.Get(6180));
                dt.Columns.Add(new DataColumn(StringLookup.StringTable.Get(6192)));
                dt.Columns.Add(new DataColumn(StringLookup.StringTable.Get(6200)));
                dt.Columns.Add(new DataColumn(StringLookup.StringTable.Get(6208)));
                // info[0] is the element name to match, and info[1] and info[2] are the attributes
                // copied into the second and third columns. For example, "Item|Code|Name" lists
                // each Item element's Code and Name attributes.
                string[] info = gcInfo.Split('|');
                XmlReader reader = XmlReader.Create(filePath);
                string title1 = StringLookup.StringTable.Get(6220);
                string title2 = StringLookup.StringTable.Get(6232);
                // The counter is incremented before each row, so the first column holds 1-based
                // sequence numbers in document order.
                int i = 0;
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element && reader.Name == info[0])
                    {
                        i++;
                        DataRow row = dt.NewRow();
                        row[StringLookup.StringTable.Get(6192)] = i.ToString();
                        row[StringLookup.StringTable.Get(6200)] = reader.GetAttribute(info[1]);
                        row[StringLookup.StringTable.Get(6208)] = reader.GetAttribute(info[2]);
                        dt.Rows.Add(row);
                    }
                }
                reader.Close();
                // The two titles and the serialized table are joined with the same separator
                // string, lookup 6244.
                return title1 + StringLookup.StringTable.Get(6244) + title2 + StringLookup.StringTable.Get(6244) + JSONHelper.JsonSerializer(dt);
            }
            return base.GenDQTable(dllPath, qdPath, XMType);
        }
    }
}
