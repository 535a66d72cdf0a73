/*
 * Accepts every file, since QDImportCheck always returns an empty string, and forwards PDF
 * conversion with an optional extra argument. Without extraArgs the base implementation runs.
 * Otherwise a ten-string overload is looked up by reflection and receives extraArgs[0] plus an
 * empty tenth argument. If that overload is absent, the method is looked up by name alone and
 * called with five arguments.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Reflection;
using Alvorio.ZTB.QingBiao.Common;

namespace ImportHandlers.OptionalArgs
{
	[AreaIdent("258", "DQRiZhao", "", "1", "", "")]
	internal class OptionalArgsXmlPdfHandler : QingBiaoCore.ImportCheckBase
	{
		public override string QDImportCheck(string filePath, string s = "")
		{
			return "";
		}

		public override void ConvertXML2PDF(object o, Type s, string xmlFile, string pdfFile, string templateCode, string arg4, string arg5, string arg6, string mode, string[] extraArgs = null)
		{
			if (extraArgs == null)
			{
				base.ConvertXML2PDF(o, s, xmlFile, pdfFile, templateCode, arg4, arg5, arg6, mode);
				return;
			}
			// A non-null but empty extraArgs array throws IndexOutOfRangeException at
			// extraArgs[0].
			MethodInfo method = s.GetMethod(StringLookup.StringTable.Get(8128), new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
			if (method != null)
			{
				method.Invoke(o, new object[]
				{
					StringLookup.StringTable.Get(8156),
					xmlFile,
					pdfFile,
					templateCode,
					arg4,
					arg5,
					arg6,
					mode,
					extraArgs[0],
					""
				});
			}
			else
			{
				// GetMethod by name alone throws AmbiguousMatchException when several overloads
				// share the name. The method found must take exactly five parameters for the
				// Invoke below.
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
