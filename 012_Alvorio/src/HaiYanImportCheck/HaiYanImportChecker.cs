/*
 * Checks an imported file by first converting its path with GetEconTBFile and loading it as XML.
 * It then streams through it to read two attributes from elements with a looked-up name. It
 * returns a message when the first attribute differs from the expected value or the second differs
 * from a required one, and returns text2 otherwise.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.XPath;

namespace HaiYanImportCheck
{
	[AreaIdent("208", "", "DQ_HaiYan", "1", "", "")]
	internal class HaiYanImportChecker : QingBiaoCore.ImportCheckBase
	{
		public override string QDImportCheck(string o, string s = "")
		{
			string text = "";
			string text2 = "";
			string text3 = "";
			o = ComFunction.GetEconTBFile(o);
			XmlDocument xmlDocument = new XmlDocument();
			// A null XmlResolver stops the document from resolving external resources such as DTDs
			// while loading.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(o);
			XmlReader xmlReader = XmlReader.Create(o);
			while (xmlReader.Read())
			{
				// The required-node query runs against the whole loaded document, so a document
				// without that node throws before any attribute is read.
				if (xmlDocument.SelectNodes(StringLookup.StringTable.GetString(11670)).Count == 0)
				{
                    throw new Exception(StringLookup.StringTable.GetString(8300));
                }
				try
				{
					// If several elements share this name, the attributes of the last one win,
					// because reading continues to the end.
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == StringLookup.StringTable.GetString(16158))
					{
						// GetAttribute returns null for a missing attribute and does not throw, so
						// the alternative name is tried when the first attribute is absent.
						try
						{
                            text = xmlReader.GetAttribute(StringLookup.StringTable.GetString(11798)) ?? xmlReader.GetAttribute(StringLookup.StringTable.GetString(8188));
                        }
						catch
						{
                            text = xmlReader.GetAttribute(StringLookup.StringTable.GetString(8188));
                        }
                        text3 = xmlReader.GetAttribute(StringLookup.StringTable.GetString(11786));
                    }
				}
				catch (Exception)
				{
					text = "";
				}
			}
			xmlReader.Close();
            if (text != StringLookup.StringTable.GetString(7792))
            {
				return StringLookup.StringTable.GetString(16176);
			}
            if (text3 != StringLookup.StringTable.GetString(11412))
            {
                // For a wrong second attribute, the message embeds a label chosen by whether the
                // attribute equals one specific value.
                string text4 = StringLookup.StringTable.GetString(8412);
                if (text3 == StringLookup.StringTable.GetString(8122))
                {
					text4 = StringLookup.StringTable.GetString(8424);
				}
                return StringLookup.StringTable.GetString(8438) + text4 + StringLookup.StringTable.GetString(8450);
			}
			return text2;
		}
	}
}
