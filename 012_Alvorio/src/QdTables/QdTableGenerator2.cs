/*
 * Builds a JSON table of project entries from a list XML, driven by a configuration string from
 * ComFunction.GetEconGCInfo, and uses the base generator when that string is empty. The
 * configuration is split on '|'. Part 0 is an XPath that selects the nodes, and parts 1 and 2 name
 * the attributes copied into the XMBH and XMMC columns. The return value joins two fixed names and
 * the serialized table with '|'.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Web;
using System.Xml;
using System.Xml.Serialization;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace QdTables
{
    [AreaIdent("290", "", "", "", "", "")]
    internal class QdTableGenerator2 : ImportCheckBase
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet", CharSet = CharSet.Ansi)]
        public static extern IntPtr StringSet(string p0);

        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string econGCInfo = ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(econGCInfo))
            {
                return base.GenDQTable(dllPath, qdPath, XMType);
            }
            string result;
            string text;
            DataTable table = new DataTable("table1");
            table.Columns.Add(new DataColumn("XuHao"));
            table.Columns.Add(new DataColumn("XMBH"));
            table.Columns.Add(new DataColumn("XMMC"));
            // For example, "//GC|bh|mc" selects every GC element and reads its bh and mc
            // attributes; a string with fewer than three parts fails inside the try below.
            string[] array = econGCInfo.Split(new char[]
            {
                '|'
            });
            result = "SetSHBSDataEconGCInfo";
            text = "ReturnSHBSDataEconGCInfo";
            int num = 0;
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                xmlDocument.Load(qdPath);
                XmlNodeList xmlNodeList = xmlDocument.SelectNodes(array[0]);
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    num++;
                    DataRow dataRow = table.NewRow();
                    // XuHao is a 1-based running count of the matched nodes.
                    dataRow["XuHao"] = num.ToString();
                    dataRow["XMBH"] = xmlNode.Attributes[array[1]].Value;
                    dataRow["XMMC"] = xmlNode.Attributes[array[2]].Value;
                    table.Rows.Add(dataRow);
                }
            }
            catch (Exception)
            {
            }
            // The output is "SetSHBSDataEconGCInfo|ReturnSHBSDataEconGCInfo|" followed by the
            // table JSON, which is an empty table when nothing matched.
            return result + "|" + text + "|" + JSONHelper.JsonSerializer(table);
        }
    }
}
