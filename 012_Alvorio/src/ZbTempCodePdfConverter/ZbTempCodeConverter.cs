/*
 * Overrides two ImportCheckBase hooks for one area. QDImportCheck decodes one attribute through
 * the native StringSet export and checks it for either of two keys. ConvertXML2PDF finds a
 * converter method on type s by reflection and invokes it on instance o. It prefers an
 * eight-string overload, where InterType is blanked for four UseZBTempCode values, and otherwise
 * uses a five-argument method of the same name.
 */
using Alvorio.ZTB.QingBiao;
using QingBiaoCore;
using StringLookup;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;

namespace ZbTempCodePdfConverter
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("333", "", "", "1", "", "")]
	internal class ZbTempCodeConverter : ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string str);

		/// <summary>
		/// Passes when the decoded attribute contains either of two keys. An empty or missing
		/// attribute, or a missing node, fails with the same message.
		/// </summary>
		public override string QDImportCheck(string o, string s = "")
		{
			string result = "";
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(o);
			string Context = doc.SelectSingleNode(StringTable.k9XH1AqvL6(8164))?.Attributes?[StringTable.k9XH1AqvL6(6810)]?.Value.ToString();
			if (!string.IsNullOrEmpty(Context))
			{
				Context = Marshal.PtrToStringAnsi(global::ZbTempCodePdfConverter.ZbTempCodeConverter.StringSet(Context));
				if (!Context.Contains(StringTable.k9XH1AqvL6(5912)) && !Context.Contains(StringTable.k9XH1AqvL6(12250)))
				{
					result = StringTable.k9XH1AqvL6(12290);
				}
			}
			else
			{
				result = StringTable.k9XH1AqvL6(12290);
			}
			return result;
		}

		public override void ConvertXML2PDF(object o, Type s, string SourcePath, string TargetPath, string InterType, string InterWord, string ShowCount, string TimeTJ, string is300Font, string[] XMLList = null)
		{
			// GetMethod with a type array returns null when no public method of that name takes
			// exactly eight strings. That null selects the fallback branch.
			MethodInfo miConstructor = s.GetMethod(StringTable.k9XH1AqvL6(8128), new Type[8]
			{
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string)
			});
			if (miConstructor != null)
			{
				// Each of the four accepted UseZBTempCode values sends an empty string instead of
				// InterType. Every other argument is passed unchanged.
				if (AlvoRioQD.GetProjectInfor().UseZBTempCode == StringTable.k9XH1AqvL6(12348) || AlvoRioQD.GetProjectInfor().UseZBTempCode == StringTable.k9XH1AqvL6(12370) || AlvoRioQD.GetProjectInfor().UseZBTempCode == StringTable.k9XH1AqvL6(12390) || AlvoRioQD.GetProjectInfor().UseZBTempCode == StringTable.k9XH1AqvL6(12410))
				{
					miConstructor.Invoke(o, new object[8] { StringTable.k9XH1AqvL6(8156), SourcePath, TargetPath, "", InterWord, ShowCount, TimeTJ, is300Font });
				}
				else
				{
					miConstructor.Invoke(o, new object[8] { StringTable.k9XH1AqvL6(8156), SourcePath, TargetPath, InterType, InterWord, ShowCount, TimeTJ, is300Font });
				}
			}
			else
			{
				// The fallback looks the method up by name alone and passes only five arguments,
				// dropping ShowCount, TimeTJ and is300Font. It therefore expects exactly one
				// public method of that name.
				miConstructor = s.GetMethod(StringTable.k9XH1AqvL6(8128));
				miConstructor.Invoke(o, new object[5] { StringTable.k9XH1AqvL6(8156), SourcePath, TargetPath, InterType, InterWord });
			}
		}
	}
}
