/*
 * ConvertXML2PDF swaps is300Font from one lookup value to another before delegating to the base.
 * QDImportCheck resolves the bid file, streams it to the first element of a given name, and
 * requires that element's version attribute to equal context.QDVersion.
 */
using QingBiaoCore;
using StringLookup;
using System;
using System.Xml;

namespace VersionImportCheck
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("294", "", "", "1", "", "")]
	internal class VersionImportChecker : ImportCheckBase
	{
		public override void ConvertXML2PDF(object o, Type s, string SourcePath, string TargetPath, string InterType, string InterWord, string ShowCount, string TimeTJ, string is300Font, string[] XMLList = null)
		{
			if (is300Font == StringTable.k9XH1AqvL6(13130))
			{
				is300Font = StringTable.k9XH1AqvL6(13150);
			}
			base.ConvertXML2PDF(o, s, SourcePath, TargetPath, InterType, InterWord, ShowCount, TimeTJ, is300Font, XMLList);
		}

		public override string QDImportCheck(string XMLPath, string ZBQDPath = "")
		{
			XMLPath = global::Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile(XMLPath);
			string result = "";
			try
			{
				XmlReader textObj = XmlReader.Create(XMLPath);
				while (textObj.Read())
				{
					if (textObj.NodeType == XmlNodeType.Element && textObj.Name.Equals(StringTable.k9XH1AqvL6(8164)))
					{
						result = textObj.GetAttribute(StringTable.k9XH1AqvL6(8188));
						break;
					}
				}
				textObj.Close();
				// If the element or attribute is absent, result stays empty or null and normally
				// fails here.
				if (result != context.QDVersion)
				{
					return StringTable.k9XH1AqvL6(7388);
				}
			}
			catch
			{
				// Any failure to open or read the file reports the same message as a version
				// mismatch.
				return StringTable.k9XH1AqvL6(7388);
			}
			return "";
		}
	}
}
