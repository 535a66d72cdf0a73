/*
 * Replaces o with the string returned by CheckHashQD.GetXmlFromFileNew and loads that as the XML
 * path. It then requires one node's attribute to equal a fixed lookup string and returns an empty
 * string on a pass.
 */
using QingBiaoCore;
using StringLookup;
using System;
using System.Xml;

namespace EncryptedXmlCheck
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("305", "", "", "", "", "")]
	internal class EncryptedXmlChecker : ImportCheckBase
	{
		public override string QDImportCheck(string o, string s = "")
		{
			try
			{
				// If this call throws, the failure goes to the outer catch, the same as a load
				// failure.
				o = global::Alvorio.ZTB.QingBiao.Common.CheckHashQD.GetXmlFromFileNew(o, 1, global::Alvorio.ZTB.QingBiao.Common.CheckHashQD.EncryptGeneration.Sixth);
				XmlDocument doc = new XmlDocument();
				doc.XmlResolver = null;
				doc.Load(o);
				try
				{
					if (!doc.SelectSingleNode(StringTable.k9XH1AqvL6(11276)).Attributes[StringTable.k9XH1AqvL6(8188)].Value.Equals(StringTable.k9XH1AqvL6(13120)))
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
				global::Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(StringTable.k9XH1AqvL6(12510));
				return StringTable.k9XH1AqvL6(12528);
			}
			return "";
		}
	}
}
