/*
 * Checks a bill XML file by reading three attributes of one node. The bill version must equal the
 * context's ZBQDVersion, one attribute must equal a fixed value, and the text that the native
 * StringSet returns for another attribute must contain a fixed part. It returns an empty string
 * when all three hold, and otherwise one of two fixed messages.
 */
using QingBiaoCore;
using System;
using System.Runtime.InteropServices;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;

namespace QingBiaoVersionCheck
{
	[AreaIdent("463", "", "", "2", "", "")]
	class NativeVersionChecker : ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string p0);
		public override string QDImportCheck(string qdFilePath, string option = "")
		{
			string typeValue;
			string waiJianShuZhi;
			string calcResult;
			string text = "";
			string qingdanVersion;
			try
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(qdFilePath);
				XmlNode xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(8552));
				if (xmlNode != null)
				{
				    typeValue = xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(8594)].Value.ToString();
					waiJianShuZhi = xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(8628)].Value.ToString();
					qingdanVersion = xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(8188)].Value.ToString();
				}
				else
				{
					return StringLookup.StringTable.k9XH1AqvL6(8660);
				}
			}
			catch
			{
				// A load failure, or a missing attribute that throws a NullReferenceException on
				// .Value, returns the same message as a missing node.
				return StringLookup.StringTable.k9XH1AqvL6(8660);
			}
			if (qingdanVersion != this.context.ZBQDVersion)
			{
				text = StringLookup.StringTable.k9XH1AqvL6(8748);
			}
			// The pointer returned by the native function is read as an ANSI string.
			calcResult = Marshal.PtrToStringAnsi(StringSet(waiJianShuZhi));
			// Either condition sets the same message as a version mismatch, so the result does not
			// show which check failed.
			if (typeValue != StringLookup.StringTable.k9XH1AqvL6(8680) || !calcResult.Contains(StringLookup.StringTable.k9XH1AqvL6(18892)))
			{
				text = StringLookup.StringTable.k9XH1AqvL6(8748);
			}
			return text;
		}
	}
}
