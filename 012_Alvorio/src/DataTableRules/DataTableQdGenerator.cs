/*
 * Builds a three-column table from matching elements of the XML file at qdPath and returns it as
 * JSON after two fixed strings, or passes the whole job to InvokeQDPlugin when
 * ComFunction.GetEconGCInfo returns null or empty. The info string supplies the element name and
 * two attribute names, and each matching element becomes one numbered row.
 */
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Xml;

using Alvorio.ZTB.QingBiao.Common;
namespace DataTableRules
{
    [AreaIdent("405", "", "", "", "", "")]
    internal class DataTableQdGenerator : QingBiaoCore.ImportCheckBase
    {
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string econGCInfo = ComFunction.GetEconGCInfo();
            // With no info string there is no element or attribute mapping, so the plug-in path
            // produces the result instead.
            if (string.IsNullOrEmpty(econGCInfo))
            {
                return this.InvokeQDPlugin(dllPath, qdPath, XMType);
            }
            string str;
            string value;
            DataTable dt = new DataTable(StringLookup.StringTable.GetString(6180));
            dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6192)));
            dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6200)));
            dt.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6208)));
            // array[0] is the element name and array[1], array[2] the attribute names; for example
            // "A|b|c" matches elements named A and reads their b and c attributes.
            string[] array = econGCInfo.Split(new char[]
            {
                '|'
            });
            XmlReader xmlReader = XmlReader.Create(qdPath);
            str = StringLookup.StringTable.GetString(11218);
            value = StringLookup.StringTable.GetString(6068);
            int num = 0;
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == array[0])
                {
                    // num counts only matching elements, so rows are numbered 1, 2, 3 in document
                    // order whatever other elements lie between.
                    num++;
                    DataRow row = dt.NewRow();
                    row[StringLookup.StringTable.GetString(6192)] = num.ToString();
                    row[StringLookup.StringTable.GetString(6200)] = xmlReader.GetAttribute(array[1]);
                    row[StringLookup.StringTable.GetString(6208)] = xmlReader.GetAttribute(array[2]);
                    dt.Rows.Add(row);
                }
            }
            xmlReader.Close();
            // The same separator string joins the two fixed values and the serialized table.
            return str + StringLookup.StringTable.GetString(6244) + value + StringLookup.StringTable.GetString(6244) + JSONHelper.JsonSerializer(dt);
        }

        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string value);
    }
}
