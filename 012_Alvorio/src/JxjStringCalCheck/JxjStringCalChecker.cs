/*
 * Opens the XML at path o directly and scans for the first element with a given name, taking its
 * version and encoded attributes. An unexpected version returns a composed lookup message.
 * Otherwise the encoded text is decoded through the native StringSet export and read back as an
 * ANSI string. The check passes only when that text contains one of three lookup keys, and logs
 * the decoded value on failure.
 */
using QingBiaoCore;
using StringLookup;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace JxjStringCalCheck
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("336", "", "", "", "", "JXJKSXXGCSLSG")]
	internal class JxjStringCalChecker : ImportCheckBase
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
			// Exceptions from Read itself are not caught. Only those raised inside the loop body
			// are ignored.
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
			// When no matching element exists, version stays empty and this branch returns. The
			// wording differs when version equals another lookup value.
			if (version != StringTable.k9XH1AqvL6(11412))
			{
				string str = StringTable.k9XH1AqvL6(8412);
				if (version == StringTable.k9XH1AqvL6(8122))
				{
					str = StringTable.k9XH1AqvL6(8424);
				}
				return StringTable.k9XH1AqvL6(8438) + str + StringTable.k9XH1AqvL6(8450);
			}
			string bidderName = Marshal.PtrToStringAnsi(global::JxjStringCalCheck.JxjStringCalChecker.StringSet(Context));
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
			// An empty result string means the file passed.
			if (!isPass)
			{
				global::Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(StringTable.k9XH1AqvL6(7160) + bidderName);
				return StringTable.k9XH1AqvL6(7102);
			}
			return result;
		}
	}
}
