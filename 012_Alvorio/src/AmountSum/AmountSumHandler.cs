/*
 * Reads the XML file forward-only and adds up the Amount attribute of every Child element,
 * returning the total under the key amount. Elements without Amount are skipped, so a file with
 * none yields "0".
 */
using Alvorio.ZTB.QingBiao.Common;
using System.Collections.Generic;
using System.Xml;

namespace AmountSum
{
	[AreaIdent("357", "", "", "2", "", "")]
	internal class AmountSumHandler : QingBiaoCore.ImportCheckBase
	{
		public override Dictionary<string, string> GetSpecialKeyValue(string xmlPath)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			decimal num = 0m;
			XmlReader xmlReader = XmlReader.Create(xmlPath);
			while (xmlReader.Read())
			{
				// For example, Child elements with Amount 1.5 and 2 give a total of 3.5.
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == "Child" && xmlReader["Amount"] != null)
				{
					num += decimal.Parse(xmlReader["Amount"]);
				}
			}
			xmlReader.Close();
			dictionary.Add("amount", num.ToString());
			return dictionary;
		}
	}
}
