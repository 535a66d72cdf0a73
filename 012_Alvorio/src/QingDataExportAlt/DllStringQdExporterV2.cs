/*
 * Returns the numbered bill list for its area as two titles, a separator and table JSON, with one
 * row for each node that a fixed XPath selects. Each row holds a running number and two attribute
 * values from that node. When ComFunction.GetEconGCInfo returns null or empty, InvokeQDPlugin
 * gives the result instead.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Services;
using System.Xml;
using QingBiaoCore;

namespace QingDataExportAlt
{
	[AreaIdent("289", "", "", "1", "", "")]
	internal class DllStringQdExporterV2 : ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string s);

		public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
		{
			string econGCInfo = ComFunction.GetEconGCInfo();
			string result;
			if (string.IsNullOrEmpty(econGCInfo))
			{
				result = this.InvokeQDPlugin(dllPath, qdPath, XMType);
			}
			else
			{
				string prefix = StringLookup.StringTable.k9XH1AqvL6(6180);
				DataTable dataTable = new DataTable(prefix);
				dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6192)));
				dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6200)));
				dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6208)));
				string[] array = econGCInfo.Split(new char[]
				{
					'|'
				});
				string fieldtitlename = StringLookup.StringTable.k9XH1AqvL6(14086);
				string articaltitlename = StringLookup.StringTable.k9XH1AqvL6(14102);
				int num = 0;
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				try
				{
					// A load failure, or a node without one of the two attributes, is swallowed by
					// the catch below, which keeps the rows already added.
					xmlDocument.Load(qdPath);
					XmlNodeList xmlNodeList = xmlDocument.SelectNodes(array[0]);
					foreach (object obj in (xmlDocument.SelectNodes(StringLookup.StringTable.k9XH1AqvL6(14118))))
					{
						XmlNode xmlNode = (XmlNode)obj;
						// Rows are numbered from 1 in the order the XPath returns the nodes.
						num++;
						DataRow dataRow = dataTable.NewRow();
						dataRow[StringLookup.StringTable.k9XH1AqvL6(6192)] = num.ToString();
						dataRow[StringLookup.StringTable.k9XH1AqvL6(6200)] = xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(14142)].Value;
						dataRow[StringLookup.StringTable.k9XH1AqvL6(6208)] = xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(14158)].Value;
						dataTable.Rows.Add(dataRow);
					}
				}
				catch (Exception)
				{
				}
				// The result is the first title, the separator, the second title, the separator
				// and then the JSON, so a failed load still yields both titles and an empty table.
				result = fieldtitlename + StringLookup.StringTable.k9XH1AqvL6(6244) + articaltitlename + StringLookup.StringTable.k9XH1AqvL6(6244) + JSONHelper.JsonSerializer(dataTable);
			}
			return result;
		}
	}
}
