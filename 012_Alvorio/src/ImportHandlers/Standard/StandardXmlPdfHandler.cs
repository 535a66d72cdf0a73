/*
 * Checks an import by a marker rule on one attribute and by a version match, and always converts
 * through reflection rather than the base. QDImportCheck rejects a file that is XML at once. It
 * then resolves the working file with GetEconTBFile and streams it with XmlReader, reading two
 * attributes from element 8164. The type attribute is tested against marker rules that return
 * 5944, and the version attribute must equal context.QDVersion. Any exception during reading maps
 * to message 6162.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;

namespace ImportHandlers.Standard
{
	[AreaIdent("269", "", "", "", "", "")]
	internal class StandardXmlPdfHandler : QingBiaoCore.ImportCheckBase
	{
		public override void ConvertXML2PDF(object o, Type s, string xmlFile, string pdfFile, string templateCode, string arg4, string arg5, string arg6, string mode, string[] extraArgs = null)
		{
			// Unlike a handler that defers to base when extraArgs is null, this one always tries
			// the ten-string overload first.
			MethodInfo method = s.GetMethod(StringLookup.StringTable.Get(8128), new Type[10]
			{
				typeof(string),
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
				// extraArgs[0] is passed when extraArgs is supplied; an empty string is passed
				// when it is omitted.
				method.Invoke(o, new object[10]
				{
					StringLookup.StringTable.Get(8156),
					xmlFile,
					pdfFile,
					templateCode,
					arg4,
					arg5,
					arg6,
					mode,
					extraArgs != null ? extraArgs[0] : "",
					""
				});
			}
			else
			{
				// Fallback looks up the method by name only and passes five arguments.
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

		public override string QDImportCheck(string filePath, string s = "")
		{
			// A file detected as XML fails with 6162 before any parsing.
			if (ComFunction.IsXml(filePath))
			{
				return StringLookup.StringTable.Get(6162);
			}
			filePath = ComFunction.GetEconTBFile(filePath);
			string result = "";
			string text = "";
			try
			{
				new XmlDocument();
				XmlReader xmlReader = XmlReader.Create(filePath);
				// Every element named 8164 overwrites both values, so the last one wins.
				// GetAttribute returns null for a missing attribute, hence the null test below.
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == StringLookup.StringTable.Get(8164))
					{
						text = xmlReader.GetAttribute(StringLookup.StringTable.Get(14292));
					}
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == StringLookup.StringTable.Get(8164))
					{
						result = xmlReader.GetAttribute(StringLookup.StringTable.Get(8188));
					}
				}
				xmlReader.Close();
				if (text != null)
				{
					// With marker 5900 present, only the part before the first ';' (after removing
					// 5906) is tested for 8680. If 8680 is found, a non-empty part after ';' is
					// required. For example, "X;" splits to ["X",""] and fails. A string with no
					// ';' makes Split(';')[1] throw, which the inner catch also turns into 5944.
					if (text.Contains(StringLookup.StringTable.Get(5900)))
					{
						if (text.Replace(StringLookup.StringTable.Get(5906), "").Split(';')[0].Contains(StringLookup.StringTable.Get(8680)))
						{
							try
							{
								if (string.IsNullOrEmpty(text.Split(';')[1]))
								{
									return StringLookup.StringTable.Get(5944);
								}
							}
							catch
							{
								return StringLookup.StringTable.Get(5944);
							}
						}
					}
					else if (text.Replace(StringLookup.StringTable.Get(5906), "").Contains(StringLookup.StringTable.Get(8680)))
					{
						return StringLookup.StringTable.Get(5944);
					}
				}
				// A missing version attribute gives null, which fails this comparison unless
				// QDVersion is also null.
				if (result != context.QDVersion)
				{
					return StringLookup.StringTable.Get(6162);
				}
			}
			catch
			{
				return StringLookup.StringTable.Get(6162);
			}
			return "";
		}
	}
}
