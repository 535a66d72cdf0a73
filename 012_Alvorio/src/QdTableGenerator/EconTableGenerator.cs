/*
 * Builds a JSON payload of numbered two-field rows from an XML file, or passes the whole job to
 * InvokeQDPlugin when ComFunction.GetEconGCInfo returns nothing. Rows come from the nodes an XPath
 * query selects, taking the text of each node's first and second child. The result joins two fixed
 * names and the serialized DataTable with one separator.
 */
using System.Data;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;


namespace QdTableGenerator
{
	[AreaIdent("229", "", "", "1", "", "")]
	class EconTableGenerator : QingBiaoCore.ImportCheckBase
	{
		public override string GenDQTable(string dllPath, string path, string XMType = "")
		{
            string dqinfo = ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(dqinfo))
            {
                return InvokeQDPlugin(dllPath, path, XMType);
            }
            string outArray, arrayName;
            DataTable dt = new DataTable(StringLookup.StringTable.k9XH1AqvL6(6180));
            dt.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6192)));
            dt.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6200)));
            dt.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6208)));
            XmlDocument doc = new XmlDocument();
            // A null resolver stops the load from fetching external entities or DTDs.
            doc.XmlResolver = null;
            doc.Load(path);
            XmlNodeList comlist = doc.SelectNodes(StringLookup.StringTable.k9XH1AqvL6(15042));
            outArray = StringLookup.StringTable.k9XH1AqvL6(6220);
            arrayName = StringLookup.StringTable.k9XH1AqvL6(6232);
            int index = 0;
            foreach (XmlNode node in comlist)
            {
                // Incrementing before use makes the numbering 1-based, so three matched nodes are
                // numbered 1, 2 and 3.
                index++;
                DataRow dr = dt.NewRow();
                dr[StringLookup.StringTable.k9XH1AqvL6(6192)] = index.ToString();
                // Each matched node needs at least two child nodes, or reading the text fails.
                dr[StringLookup.StringTable.k9XH1AqvL6(6200)] = node.ChildNodes[0].InnerText;
                dr[StringLookup.StringTable.k9XH1AqvL6(6208)] = node.ChildNodes[1].InnerText;
                dt.Rows.Add(dr);
            }
            return outArray + StringLookup.StringTable.k9XH1AqvL6(6244) + arrayName + StringLookup.StringTable.k9XH1AqvL6(6244) + JSONHelper.JsonSerializer(dt);
		}
	}
}
