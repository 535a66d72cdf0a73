/*
 * Loads the XML file at path o and requires one attribute of one selected node to equal a fixed
 * lookup string. It returns an empty string on a pass and a lookup message otherwise.
 */
using QingBiaoCore;
using StringLookup;
using System;
using System.Xml;

namespace AttributeEqualityCheck
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("321", "", "", "3", "", "")]
	internal class AttributeEqualityChecker : ImportCheckBase
	{
		public override string QDImportCheck(string o, string s = "")
		{
			try
			{
				XmlDocument doc = new XmlDocument();
				// With a null resolver, external entities and DTDs are not fetched while loading.
				doc.XmlResolver = null;
				doc.Load(o);
				try
				{
					// A missing node or attribute throws here and is caught below. That case
					// returns a different message from a value that merely differs.
					if (!doc.SelectSingleNode(StringTable.k9XH1AqvL6(11276)).Attributes[StringTable.k9XH1AqvL6(8188)].Value.Equals(StringTable.k9XH1AqvL6(12434)))
					{
						return StringTable.k9XH1AqvL6(12444);
					}
				}
				catch (Exception)
				{
					global::Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(StringTable.k9XH1AqvL6(12468));
					return StringTable.k9XH1AqvL6(12488);
				}
			}
			catch
			{
				// A file that cannot be opened or parsed ends up here.
				global::Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(StringTable.k9XH1AqvL6(12510));
				return StringTable.k9XH1AqvL6(12528);
			}
			return "";
		}
	}
}
