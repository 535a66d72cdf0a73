/*
 * Builds a table of options from an XML bid file, driven by a configuration string from
 * ComFunction.GetEconGCInfo(). When that string is empty, GenDQTable hands the work to
 * InvokeQDPlugin. Otherwise it splits the string on '|' into an XPath and two attribute names,
 * copies each matched node's attributes into a row, and returns the fixed tip message, the flag
 * and the JSON-serialized table joined with '|'.
 */
using System;
using System.Data;
using System.Xml;
using System.Runtime.InteropServices;
using Alvorio.ZTB.QingBiao.Common;

namespace Qingbiao.Exporting
{
    [AreaIdent("65", "", "", "", "", "")]
    internal class XmlTableExporter : QingBiaoCore.ImportCheckBase
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string p0);

        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string config = ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(config))
            {
                return InvokeQDPlugin(dllPath, qdPath, XMType);
            }
            string tipMessage, jsonResult;
            DataTable dt = new DataTable("Table");
            dt.Columns.Add(new DataColumn("xuhao"));
            dt.Columns.Add(new DataColumn("name"));
            dt.Columns.Add(new DataColumn("options"));

            // infos[0] is the XPath for the option nodes, and infos[1] and infos[2] are the
            // attribute names for name and options; for example, "//Item|mc|xx" gives three parts.
            // With fewer parts, the indexing below throws inside the try.
            string[] infos = config.Split('|');
            tipMessage = "选项个数不符合规定，请核查";
            jsonResult = "false";
            int i = 0;
            XmlDocument xmlDoc = new XmlDocument();
            // A null resolver stops Load from fetching external DTDs or entities referenced by the
            // file.
            xmlDoc.XmlResolver = null;
            try
            {

                xmlDoc.Load(qdPath);
                XmlNodeList xnl = xmlDoc.SelectNodes(infos[0]);
                foreach (XmlNode xn in xnl)
                {
                    i++;
                    DataRow dr = dt.NewRow();
                    // xuhao is a 1-based running number, so the third matched node gets "3".
                    dr["xuhao"] = i.ToString();
                    // A node without the named attribute throws here. The catch keeps only the
                    // rows added before that node.
                    dr["name"] = xn.Attributes[infos[1]].Value;
                    dr["options"] = xn.Attributes[infos[2]].Value;
                    dt.Rows.Add(dr);
                }
            }
            catch (Exception)
            {
            }
            // tipMessage and jsonResult are never changed after they are set, so only the table
            // part differs between calls.
            return tipMessage + "|" + jsonResult + "|" + JSONHelper.JsonSerializer(dt);
        }
    }
}
