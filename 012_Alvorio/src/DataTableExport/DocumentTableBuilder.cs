/*
 * Builds a three-column table (bh, name, nd) from the nodes of a bill file that a configured XPath
 * selects, and returns it as JSON after two fixed names. When no configuration string is
 * available, it returns the base class result instead. The configuration is a '|'-separated
 * string: the XPath, then the name attribute, then the nd attribute.
 */
using System;
using System.Data;
using System.Xml;
using System.Web;
using System.Xml.Serialization;
using System.Runtime.InteropServices;
using System.Web.Security;
using Alvorio.ZTB.QingBiao.Common;

#pragma warning disable CS8618

namespace DataTableExport
{
    [AreaIdent("98", "", "", "", "", "")]
    class DocumentTableBuilder : QingBiaoCore.ImportCheckBase
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet") ]
        public   static extern IntPtr StringSet(string x);
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string eConGC = Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconGCInfo();
            // A null or empty configuration means there is no custom mapping, so the base
            // implementation handles the request unchanged.
            if (string.IsNullOrEmpty(eConGC))
            {
                return base.GenDQTable(dllPath, qdPath, XMType);
            }


            string columnName, qdName;
            DataTable dt = new DataTable("undertake");
            dt.Columns.Add(new DataColumn("bh"));
            dt.Columns.Add(new DataColumn("name"));
            dt.Columns.Add(new DataColumn("nd"));
            string[] gcarrXpath = eConGC.Split('|');
            columnName = "undertakemodel";
            qdName = "qdmodel";
            int bh = 0;

            XmlDocument doc = new XmlDocument();
            // With the resolver set to null, no external resources are fetched while the file
            // loads.
            doc.XmlResolver = null;
            try
            {
                doc.Load(qdPath);
                // Any failure in this block is caught, so the rows added before the failure are
                // still returned. Failures include a missing attribute (null Attributes entry) and
                // a configuration with fewer than three parts.
                foreach (XmlNode node in doc.SelectNodes(gcarrXpath[0]))
                {

                    // bh is a 1-based running index, so the third matched node gets "3".
                    bh = bh + 1;
                    DataRow row = dt.NewRow();
                    row["bh"] = bh.ToString();
                    row["name"] = node.Attributes[gcarrXpath[1]].Value;
                    row["nd"] = node.Attributes[gcarrXpath[2]].Value;
                    dt.Rows.Add(row);
                }
            }
            catch (Exception ex)
            {
            }

            // The result looks like "undertakemodel@$@qdmodel@$@" followed by the table's JSON.
            return columnName +
                "@$@" +
                qdName +
                "@$@" +
                JSONHelper.JsonSerializer(dt);
        }
        public  DocumentTableBuilder()
        {
        }
    }
}
