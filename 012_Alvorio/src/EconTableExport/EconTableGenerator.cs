/*
 * Builds a fee table from the tender file when ComFunction.GetEconGCInfo returns a pipe-separated
 * spec, and otherwise defers to the base implementation. The result is a pipe-joined string of
 * table name, field name and the table serialized as JSON.
 */
using System;
using System.Windows.Forms;
using System.Data;
using System.Xml;
using System.IO;
using Alvorio.ZTB.QingBiao.Common;
using System.Data.OleDb;

namespace EconTableExport
{
    [AreaIdent("489", "DQGuangDongFoShan", "", "3", "", "")]
    class EconTableGenerator : QingBiaoCore.ImportCheckBase//广东＋佛山
    {
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string result=ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(result))
            {
                return base.GenDQTable(dllPath, qdPath, XMType);
            }
            string joinstr, sSFGLFiled;
            DataTable dt = new DataTable("SFGL");
            dt.Columns.Add(new DataColumn("SXH"));
            dt.Columns.Add(new DataColumn("SFGLM"));
            dt.Columns.Add(new DataColumn("SFGLZ"));

            // Part 0 names the element to match, and parts 1 and 2 name the attributes copied into
            // SFGLM and SFGLZ; SXH numbers the matched elements from 1 in document order.
            string[] firstresult = result.Split('|');
            XmlReader reader = XmlReader.Create(qdPath);
            joinstr = "lt_gcsfgl";
            sSFGLFiled = "projectmoneytype";
            int count = 0;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == firstresult[0])
                {
                    count++;
                    DataRow dr = dt.NewRow();
                    dr["SXH"] = count.ToString();
                    dr["SFGLM"] = reader.GetAttribute(firstresult[1]);
                    dr["SFGLZ"] = reader.GetAttribute(firstresult[2]);
                    dt.Rows.Add(dr);
                }
            }
            reader.Close();
            // For example, two matches yield "lt_gcsfgl|projectmoneytype|" followed by the JSON of
            // two rows.
            return joinstr + "|" + sSFGLFiled + "|" + JSONHelper.JsonSerializer(dt);
        }
    }
}
