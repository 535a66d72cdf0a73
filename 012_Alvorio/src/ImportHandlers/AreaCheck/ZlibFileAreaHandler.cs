/*
 * Decides whether an imported file is acceptable for the current project, and chooses how XML is
 * rendered to PDF. QDImportCheck returns an empty string when the file passes and a table message
 * when it fails. Its decision depends on the project's AreaName, whether the file is zlib, and
 * context.QDVersion. ConvertXML2PDF picks a path by mode: it either calls a nine-string overload
 * looked up by reflection on the supplied type, or hands off to the base implementation.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Reflection;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;

namespace ImportHandlers.AreaCheck
{
	[AreaIdent("24", "", "", "3", "", "")]
	internal class ZlibFileAreaHandler : QingBiaoCore.ImportCheckBase
	{
		public override string QDImportCheck(string filePath, string s = "")
		{
			string result = "";
			string text = "";
			// Files are classified only when the area name matches neither string 9254 nor 14200.
			// For those two areas text stays empty, so the rule below cannot fire and the result
			// is always empty.
			if (AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.Get(9254) && AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.Get(14200))
			{
				if (ComFunction.IsZlibFile(filePath))
				{
					text = StringLookup.StringTable.Get(7792);
					CheckHashQD checkHashQD = new CheckHashQD();
					// A zlib file that yields no XML from GetXmlFromFile(filePath, 2) is rejected
					// with message 6162.
					if (string.IsNullOrEmpty(checkHashQD.GetXmlFromFile(filePath, 2)))
					{
						result = StringLookup.StringTable.Get(6162);
					}
				}
				else
				{
					text = StringLookup.StringTable.Get(14226);
				}
			}
			// Rejects a non-zlib file when the context version equals string 7792, overwriting any
			// earlier result.
			if (context.QDVersion == StringLookup.StringTable.Get(7792) && text == StringLookup.StringTable.Get(14226))
			{
				result = StringLookup.StringTable.Get(14236);
			}
			return result;
		}

		public override void ConvertXML2PDF(object o, Type s, string xmlFile, string pdfFile, string templateCode, string arg4, string arg5, string arg6, string mode, string[] extraArgs = null)
		{
			if (mode == StringLookup.StringTable.Get(9016) || mode == StringLookup.StringTable.Get(9040) || mode == StringLookup.StringTable.Get(13258))
			{
				// The reflected nine-string overload is tried only for modes 9016, 9040 and 13258.
				// No path in this method forwards extraArgs.
				MethodInfo method = s.GetMethod(StringLookup.StringTable.Get(8128), new Type[9]
				{
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(string)
				});
				if (method != null)
				{
					method.Invoke(o, new object[9]
					{
						StringLookup.StringTable.Get(8156),
						xmlFile,
						pdfFile,
						templateCode,
						arg4,
						arg5,
						arg6,
						mode,
						StringLookup.StringTable.Get(9494)
					});
				}
				else
				{
					base.ConvertXML2PDF(o, s, xmlFile, pdfFile, templateCode, arg4, arg5, arg6, mode);
				}
			}
			else if (mode == StringLookup.StringTable.Get(11558))
			{
				// Mode 11558 is swapped for 11538 before the base call.
				base.ConvertXML2PDF(o, s, xmlFile, pdfFile, templateCode, arg4, arg5, arg6, StringLookup.StringTable.Get(11538));
			}
			else
			{
				base.ConvertXML2PDF(o, s, xmlFile, pdfFile, templateCode, arg4, arg5, arg6, mode);
			}
		}
	}
}
