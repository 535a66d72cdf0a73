/*
 * Builds a numbered table of two attribute values from every element with a configured name,
 * reading the bill XML as a stream, and returns it as JSON after two title strings.
 * ComFunction.GetEconGCInfo supplies two choices separated by ';', and the project's UseZBTempCode
 * picks one of them. If the chosen choice is empty, the base GenDQTable does the work and the XML
 * is not read here.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web;
using System.Web.Services;
using System.Xml;
using QingBiaoCore;

namespace QdXmlReaderExport
{
    [AreaIdent("274", "", "", "2", "", "")]
    internal class XmlReaderQdExporter : ImportCheckBase
    {
        public override string GenDQTable(string dllPath, string path, string XMType = "")
        {
            string econInfo = ComFunction.GetEconGCInfo();
            List<string> list = new List<string>(econInfo.Split(new char[]
            {
                ';'
            }));
            // With info "A;B", a matching UseZBTempCode takes "B" and any other value takes "A".
            if (AlvoRioQD.GetProjectInfor().UseZBTempCode == StringLookup.StringTable.k9XH1AqvL6(14184))
            {
                econInfo = list[1];
            }
            else
            {
                econInfo = list[0];
            }
            string result;
            if (string.IsNullOrEmpty(econInfo))
            {
                result = base.GenDQTable(dllPath, path, XMType);
            }
            else
            {
                string text2 = "";
                string text3 = "";
                string prefix = StringLookup.StringTable.k9XH1AqvL6(6180);
                DataTable dataTable = new DataTable(prefix);
                dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6192)));
                dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6200)));
                dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6208)));
                // The chosen entry splits on '|' into an element name and two attribute names, so
                // it needs at least three parts.
                string[] array = econInfo.Split(new char[]
                {
                    '|'
                });
                XmlReader xmlReader = XmlReader.Create(path);
                text2 = StringLookup.StringTable.k9XH1AqvL6(6220);
                text3 = StringLookup.StringTable.k9XH1AqvL6(6232);
                int i = 0;
                // The reader moves forward only, so each element is seen once and the rows follow
                // document order.
                while (xmlReader.Read())
                {
                    // Only start tags whose name equals the first part count, and i gives each one
                    // a running number that starts at 1.
                    if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == array[0])
                    {
                        i++;
                        DataRow dataRow = dataTable.NewRow();
                        dataRow[StringLookup.StringTable.k9XH1AqvL6(6192)] = i.ToString();
                        dataRow[StringLookup.StringTable.k9XH1AqvL6(6200)] = xmlReader.GetAttribute(array[1]);
                        dataRow[StringLookup.StringTable.k9XH1AqvL6(6208)] = xmlReader.GetAttribute(array[2]);
                        dataTable.Rows.Add(dataRow);
                    }
                }
                xmlReader.Close();
                // Both titles and the JSON are joined with the same separator, so the table JSON
                // starts after the second separator.
                result = text2 + StringLookup.StringTable.k9XH1AqvL6(6244) + text3 + StringLookup.StringTable.k9XH1AqvL6(6244) + JSONHelper.JsonSerializer(dataTable);
            }
            return result;
        }
    }
}
