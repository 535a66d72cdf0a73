/*
 * Reads the XML at path o with a forward-only reader, stopping at the first element of a given
 * name, and keeps its version and encoded attributes. A version other than the expected lookup
 * value yields a composed message. Otherwise the native StringSet export decodes the encoded
 * attribute, and the file passes when the decoded text contains any of three lookup keys. When
 * none match, it logs the decoded text and returns a fixed message.
 */
using QingBiaoCore;
using StringLookup;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace LegacyStringCalCheck
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("336", "", "", "", "", "HNSXXGCSLTYFB")]
	internal class LegacyStringCalChecker : ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string str);

		public override string QDImportCheck(string o, string s = "")
		{
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			XmlReader textObj = XmlReader.Create(o);
			xmlDoc.Load(o);
			string result = "";
			string version = "";
			string Context = "";
			// A parse error in Read escapes the method, while errors inside the body are swallowed
			// and the scan continues.
			while (textObj.Read())
			{
				try
				{
					if (textObj.NodeType == XmlNodeType.Element && textObj.Name.Equals(StringTable.k9XH1AqvL6(11858)))
					{
						version = textObj.GetAttribute(StringTable.k9XH1AqvL6(11786));
						Context = textObj.GetAttribute(StringTable.k9XH1AqvL6(11998));
						break;
					}
				}
				catch
				{
				}
			}
			textObj.Close();
			// A missing element leaves version empty and fails here. One other version value
			// switches the middle of the message.
			if (version != StringTable.k9XH1AqvL6(11412))
			{
				string str = StringTable.k9XH1AqvL6(8412);
				if (version == StringTable.k9XH1AqvL6(8122))
				{
					str = StringTable.k9XH1AqvL6(8424);
				}
				return StringTable.k9XH1AqvL6(8438) + str + StringTable.k9XH1AqvL6(8450);
			}
			string bidderName = Marshal.PtrToStringAnsi(global::LegacyStringCalCheck.LegacyStringCalChecker.StringSet(Context));
			string[] array = new string[3] { StringTable.k9XH1AqvL6(5912), StringTable.k9XH1AqvL6(12016), StringTable.k9XH1AqvL6(12064) };
			bool isPass = false;
			string[] array2 = array;
			foreach (string key in array2)
			{
				if (bidderName.Contains(key))
				{
					isPass = true;
				}
			}
			// Returning an empty result signals a pass to the caller.
			if (!isPass)
			{
				global::Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(StringTable.k9XH1AqvL6(7160) + bidderName);
				return StringTable.k9XH1AqvL6(7102);
			}
			return result;
		}
	}
}
