/*
 * Resolves the bid file through ComFunction.GetEconTBFile and loads it. It returns a lookup
 * message when an XPath query matches no nodes. A load or query error is rethrown as a new
 * Exception with a fixed message, and the original exception is not attached.
 */
using QingBiaoCore;
using StringLookup;
using System;
using System.Xml;

namespace LiShuiImportValidation
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("336", "", "DQLiShui", "3", "", "")]
	internal class LiShuiImportChecker : ImportCheckBase
	{
		public override string QDImportCheck(string o, string s = "")
		{
			string result = "";
			o = global::Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile(o);
			try
			{
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(o);
				if (doc.SelectNodes(StringTable.k9XH1AqvL6(12154)).Count == 0)
				{
					result = StringTable.k9XH1AqvL6(12204);
				}
			}
			catch (Exception)
			{
				throw new Exception(StringTable.k9XH1AqvL6(8300));
			}
			return result;
		}
	}
}
