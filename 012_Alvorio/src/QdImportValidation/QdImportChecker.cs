/*
 * Checks a bill file before import for the area set in AreaIdent by loading the XML that
 * CheckHashQD.GetXmlFromFileNew prepares and comparing one attribute of one node with an expected
 * value. An empty string means it passes; any other return is a message.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Web;
using System.Xml;
using QingBiaoCore;

namespace QdImportValidation
{
	[AreaIdent("279", "", "", "3", "", "")]
	internal class QdImportChecker : ImportCheckBase
	{
		public override string QDImportCheck(string qdPath, string QDSecretKey = "")
		{
			try
			{
				qdPath = CheckHashQD.GetXmlFromFileNew(qdPath, 1, CheckHashQD.EncryptGeneration.Sixth);
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(qdPath);
				try
				{
					// A missing node or attribute throws here and goes to the inner catch, which
					// logs and returns its own message.
					if (!xmlDocument.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(11276)).Attributes[StringLookup.StringTable.k9XH1AqvL6(8188)].Value.Equals(StringLookup.StringTable.k9XH1AqvL6(14174)))
					{
						return StringLookup.StringTable.k9XH1AqvL6(12444);
					}
				}
				catch (Exception)
				{
					Golobal.Log.Error(StringLookup.StringTable.k9XH1AqvL6(12468));
					return StringLookup.StringTable.k9XH1AqvL6(12488);
				}
			}
			catch
			{
				Golobal.Log.Error(StringLookup.StringTable.k9XH1AqvL6(12510));
				return StringLookup.StringTable.k9XH1AqvL6(12528);
			}
			return "";
		}
	}
}
