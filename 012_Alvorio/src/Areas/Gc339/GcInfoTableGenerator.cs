/*
 * Builds a list of units for the bill file as a table whenever ComFunction.GetEconGCInfo returns
 * text, and otherwise defers to the base GenDQTable. That text is split on '|' into an element
 * name, a code attribute and a name attribute. Each matching element in the XML becomes one
 * numbered row. The result is two empty segments and the table's JSON, joined by '@'.
 */
using QingBiaoCore;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml;

namespace Areas.Gc339
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("339", "", "", "", "", "")]//339 dqdm
    class GcInfoTableGenerator : ImportCheckBase
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string strValue);
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string info = ComFunction.GetEconGCInfo();
            if(string.IsNullOrEmpty(info))
            {
                return base.GenDQTable(dllPath, qdPath, XMType);
            }
            string returnStr = "";
            string resultStr = "";
            DataTable Data = new DataTable("Table");
            Data.Columns.Add(new DataColumn("序号"));
            Data.Columns.Add(new DataColumn("单位代码"));
            Data.Columns.Add(new DataColumn("单位名称"));
            // With info "A|B|C", rows come from every <A> element, taking attributes B and C. Text
            // with fewer than three parts throws IndexOutOfRangeException when the first <A>
            // element is read.
            string[] strarr = info.Split('|');
            XmlReader r = XmlReader.Create(qdPath);
            returnStr = "";
            resultStr = "";
            int index = 0;
            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element && r.Name == strarr[0].ToString())
                {
                    // index starts at 0 and is incremented before use, so 序号 runs 1, 2, 3 in
                    // document order.
                    index++;
                    DataRow newRow = Data.NewRow();
                    newRow["序号"] = index.ToString();
                    newRow["单位代码"] = r.GetAttribute(strarr[1]);
                    newRow["单位名称"] = r.GetAttribute(strarr[2]);
                    Data.Rows.Add(newRow);
                }
            }
            r.Close();
            // returnStr and resultStr are still empty here, so the output always starts with "@@".
            return returnStr + "@" + resultStr + "@" + JSONHelper.JsonSerializer(Data);
        }
    }
}
