/*
 * Builds the numbered bill list for its area as JSON, with one row for each node that a fixed
 * XPath selects, and each row holding a running number and two attribute values. When
 * ComFunction.GetEconGCInfo returns null or empty, InvokeQDPlugin produces the result and the bill
 * XML is not opened here.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Data;
using System.Runtime.InteropServices;
using System.Web;
using System.Web.Services;
using System.Xml;
using QingBiaoCore;

namespace QingDataExport
{
	[AreaIdent("284", "", "", "3", "", "")]
	internal class DllStringQdExporter : ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string s);

		/// <summary>
		/// Builds the numbered list table from the bill XML, returning two titles and the table
		/// JSON joined by one separator; with no economic info configured, the work is handed to
		/// InvokeQDPlugin.
		/// </summary>
		public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
		{
			string econGCInfo = ComFunction.GetEconGCInfo();
			string result;
			// Any non-empty info takes the table path, even if it has no '|'.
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
				string fieldtitlename = StringLookup.StringTable.k9XH1AqvL6(14050);
				string articaltitlename = StringLookup.StringTable.k9XH1AqvL6(14062);
				int num = 0;
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				// XmlResolver is null, so loading does not fetch external resources. Any load or
				// attribute failure ends the work silently, and the JSON keeps only the rows added
				// before it, or none if the file does not load.
				try
				{
					xmlDocument.Load(qdPath);
					XmlNodeList xmlNodeList = xmlDocument.SelectNodes(array[0]);
					foreach (object obj in (xmlDocument.SelectNodes(StringLookup.StringTable.k9XH1AqvL6(11276))))
					{
						XmlNode xmlNode = (XmlNode)obj;
						// num counts up from 1 for each node in document order and fills the first
						// column.
						num++;
						DataRow dataRow = dataTable.NewRow();
						dataRow[StringLookup.StringTable.k9XH1AqvL6(6192)] = num.ToString();
						// Each selected node needs both attributes, because a missing one leaves
						// Attributes[...] null and the .Value access throws into the empty catch.
						dataRow[StringLookup.StringTable.k9XH1AqvL6(6200)] = xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(14074)].Value;
						dataRow[StringLookup.StringTable.k9XH1AqvL6(6208)] = xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(11264)].Value;
						dataTable.Rows.Add(dataRow);
					}
				}
				catch (Exception)
				{
				}
				result = fieldtitlename + StringLookup.StringTable.k9XH1AqvL6(6244) + articaltitlename + StringLookup.StringTable.k9XH1AqvL6(6244) + JSONHelper.JsonSerializer(dataTable);
			}
			return result;
		}
	}
}
