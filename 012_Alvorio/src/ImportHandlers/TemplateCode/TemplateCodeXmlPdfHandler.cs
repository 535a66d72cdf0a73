/*
 * Checks that the value attribute of element 8164, after passing through native StringSet,
 * contains string 5912 or 12250; otherwise message 12290 is returned. Conversion calls an
 * eight-string overload found by reflection. The template code is replaced with an empty string
 * when the project's UseZBTempCode equals 12348, and a by-name, five-argument fallback is used if
 * the overload is missing.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;

namespace ImportHandlers.TemplateCode
{
	[AreaIdent("264", "", "", "1", "", "")]
	internal class TemplateCodeXmlPdfHandler : QingBiaoCore.ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string p0);

		public override string QDImportCheck(string filePath, string s = "")
		{
			string result = "";
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(filePath);
			// SelectSingleNode returns null if the element is missing, and the indexer returns
			// null if the attribute is missing; either way text ends up null and is rejected below.
			string text = xmlDocument.SelectSingleNode(StringLookup.StringTable.Get(8164))?.Attributes?[StringLookup.StringTable.Get(6810)]?.Value.ToString();
			if (!string.IsNullOrEmpty(text))
			{
				// Only the native result is tested; the raw attribute value is not used after this
				// point.
				text = Marshal.PtrToStringAnsi(StringSet(text));
				if (!text.Contains(StringLookup.StringTable.Get(5912)) && !text.Contains(StringLookup.StringTable.Get(12250)))
				{
					result = StringLookup.StringTable.Get(12290);
				}
			}
			else
			{
				// A missing or empty attribute fails with the same message as content lacking both
				// strings.
				result = StringLookup.StringTable.Get(12290);
			}
			return result;
		}

		public override void ConvertXML2PDF(object o, Type s, string xmlFile, string pdfFile, string templateCode, string arg4, string arg5, string arg6, string mode, string[] extraArgs = null)
		{
			// extraArgs is ignored on every path of this method.
			MethodInfo method = s.GetMethod(StringLookup.StringTable.Get(8128), new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
			if (method != null)
			{
				if (AlvoRioQD.GetProjectInfor().UseZBTempCode == StringLookup.StringTable.Get(12348))
				{
					method.Invoke(o, new object[8]
					{
						StringLookup.StringTable.Get(8156),
						xmlFile,
						pdfFile,
						"",
						arg4,
						arg5,
						arg6,
						mode
					});
				}
				else
				{
					method.Invoke(o, new object[8]
					{
						StringLookup.StringTable.Get(8156),
						xmlFile,
						pdfFile,
						templateCode,
						arg4,
						arg5,
						arg6,
						mode
					});
				}
			}
			else
			{
				// Fallback: a name-only lookup, which throws AmbiguousMatchException when
				// overloads share the name, invoked with five arguments.
				method = s.GetMethod(StringLookup.StringTable.Get(8128));
				method.Invoke(o, new object[5]
				{
					StringLookup.StringTable.Get(8156),
					xmlFile,
					pdfFile,
					templateCode,
					arg4
				});
			}
		}
	}
}
