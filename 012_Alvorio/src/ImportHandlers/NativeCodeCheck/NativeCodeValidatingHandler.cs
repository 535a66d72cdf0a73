/*
 * Validates an XML file against a string produced by the native StringSet function. It reads a
 * number from one node, and a value and a type code from another. The type code is mapped to an
 * expected label. The native result, split on '-', must then carry the same number in part 0 and
 * that label in part 2. A match returns an empty string; anything else returns message 14752.
 */
using System;
using System.Runtime.InteropServices;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;

namespace ImportHandlers.NativeCodeCheck
{
	[AreaIdent("257", "", "", "3", "", "")]
	internal class NativeCodeValidatingHandler : QingBiaoCore.ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string p0);

		public override string QDImportCheck(string filePath, string s = "")
		{
			XmlDocument xmlDocument = new XmlDocument();
			// With no resolver, Load does not fetch external DTDs or entities.
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(filePath);
			// A missing node or attribute throws NullReferenceException, which is not caught here
			// and reaches the caller.
			string innerText = xmlDocument.SelectSingleNode(StringLookup.StringTable.Get(14312)).Attributes[StringLookup.StringTable.Get(13178)]
				.Value;
			XmlNode xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.Get(14358));
			string value = xmlNode.Attributes[StringLookup.StringTable.Get(6810)].Value;
			string s2 = xmlNode.Attributes[StringLookup.StringTable.Get(14292)].Value;
			// Codes 14418 and 14452 both map to label 5912. An unlisted code leaves text empty.
			string text = "";
			if (s2 == StringLookup.StringTable.Get(14394))
			{
				text = StringLookup.StringTable.Get(14506);
			}
			else if (s2 == StringLookup.StringTable.Get(14402))
			{
				text = StringLookup.StringTable.Get(14546);
			}
			else if (s2 == StringLookup.StringTable.Get(14410))
			{
				text = StringLookup.StringTable.Get(14588);
			}
			else if (s2 == StringLookup.StringTable.Get(14418))
			{
				text = StringLookup.StringTable.Get(5912);
			}
			else if (s2 == StringLookup.StringTable.Get(14430))
			{
				text = StringLookup.StringTable.Get(14714);
			}
			else if (s2 == StringLookup.StringTable.Get(14442))
			{
				text = StringLookup.StringTable.Get(14634);
			}
			else if (s2 == StringLookup.StringTable.Get(14452))
			{
				text = StringLookup.StringTable.Get(5912);
			}
			else if (s2 == StringLookup.StringTable.Get(14474))
			{
				text = StringLookup.StringTable.Get(14678);
			}
			string input = Marshal.PtrToStringAnsi(StringSet(value));
			// Decimal comparison ignores formatting: "12.50" against a native result of "12.5-x-L"
			// passes the number test, and then part 2 must equal the label. A native result with
			// fewer than three '-' parts throws IndexOutOfRangeException.
			if (Convert.ToDecimal(innerText) != Convert.ToDecimal(input.Split('-')[0]) || text != input.Split('-')[2])
			{
				return StringLookup.StringTable.Get(14752);
			}
			return "";
		}
	}
}
