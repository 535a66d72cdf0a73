/*
 * Loads the XML file and takes the transPrice of the first root/Children/Child as the amount only
 * when the root's banduanCode equals one fixed code; for any other code the amount is 0.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Collections.Generic;
using System.Xml;

namespace SingleAmount
{
	[AreaIdent("350", "", "", "1", "", "")]
	internal class SingleAmountHandler : QingBiaoCore.ImportCheckBase
	{
		public override Dictionary<string, string> GetSpecialKeyValue(string xmlPath)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			decimal num = 0m;
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(xmlPath);
			// A missing root or banduanCode attribute throws here rather than yielding 0.
			if (xmlDocument.SelectSingleNode("root").Attributes["banduanCode"].Value.Equals("0000A91014009002"))
			{
				num = Convert.ToDecimal(xmlDocument.SelectSingleNode("root/Children/Child").Attributes["transPrice"].Value);
			}
			dictionary.Add("amount", num.ToString());
			return dictionary;
		}
	}
}
