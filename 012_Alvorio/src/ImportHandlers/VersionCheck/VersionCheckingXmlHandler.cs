/*
 * Checks that the version attribute of the first element 8164 equals context.QDVersion, returning
 * 7388 on a mismatch or any read error. Conversion defers to the base after renaming one mode.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;

namespace ImportHandlers.VersionCheck
{
	[AreaIdent("249", "", "", "1", "", "")]
	internal class VersionCheckingXmlHandler : QingBiaoCore.ImportCheckBase
	{
		public override void ConvertXML2PDF(object o, Type s, string xmlFile, string pdfFile, string templateCode, string arg4, string arg5, string arg6, string mode, string[] extraArgs = null)
		{
			// Only mode 13130 is renamed, to 13150. Every other mode passes unchanged, and
			// extraArgs is forwarded to the base.
			if (mode == StringLookup.StringTable.Get(13130))
			{
				mode = StringLookup.StringTable.Get(13150);
			}
			base.ConvertXML2PDF(o, s, xmlFile, pdfFile, templateCode, arg4, arg5, arg6, mode, extraArgs);
		}

		public override string QDImportCheck(string filePath, string s = "")
		{
			filePath = ComFunction.GetEconTBFile(filePath);
			string result = "";
			try
			{
				new XmlDocument();
				XmlReader xmlReader = XmlReader.Create(filePath);
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == StringLookup.StringTable.Get(8164))
					{
						result = xmlReader.GetAttribute(StringLookup.StringTable.Get(8188));
						// Stops at the first matching element, so later elements with the same
						// name are never read.
						break;
					}
				}
				xmlReader.Close();
				// A missing attribute yields null, which fails unless QDVersion is null.
				if (result != context.QDVersion)
				{
					return StringLookup.StringTable.Get(7388);
				}
			}
			catch
			{
				return StringLookup.StringTable.Get(7388);
			}
			return "";
		}
	}
}
