/*
 * Resolves the bid file through ComFunction.GetEconTBFile and streams it to the first element with
 * a given name, reading a version attribute and an encoded attribute. Any version other than one
 * expected value is rejected with a composed message. For the accepted version, the encoded text
 * goes to the native StringSet export in StringCal.Dll. The check passes only if the ANSI result
 * contains at least one of three lookup keys.
 */
using QingBiaoCore;
using StringLookup;
using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace JiaXingStringCalCheck
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("336", "", "DQJiaXing", "", "", "")]
	internal class JiaXingStringCalChecker : ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string str);

		public override string QDImportCheck(string o, string s = "")
		{
			o = global::Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile(o);
			XmlDocument xmlDoc = new XmlDocument();
			xmlDoc.XmlResolver = null;
			XmlReader textObj = XmlReader.Create(o);
			xmlDoc.Load(o);
			string result = "";
			string version = "";
			string Context = "";
			// Read sits outside the try, so malformed XML propagates to the caller. Only errors
			// while inspecting a node are swallowed.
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
			// A missing element leaves version empty and lands here. The middle of the message
			// changes when version equals a second lookup value.
			if (version != StringTable.k9XH1AqvL6(11412))
			{
				string str = StringTable.k9XH1AqvL6(8412);
				if (version == StringTable.k9XH1AqvL6(8122))
				{
					str = StringTable.k9XH1AqvL6(8424);
				}
				return StringTable.k9XH1AqvL6(8438) + str + StringTable.k9XH1AqvL6(8450);
			}
			string bidderName = Marshal.PtrToStringAnsi(global::JiaXingStringCalCheck.JiaXingStringCalChecker.StringSet(Context));
			string[] array = new string[3] { StringTable.k9XH1AqvL6(5912), StringTable.k9XH1AqvL6(12016), StringTable.k9XH1AqvL6(12064) };
			bool isPass = false;
			string[] array2 = array;
			// All three keys are tested and there is no early exit. Any single match sets isPass.
			foreach (string key in array2)
			{
				if (bidderName.Contains(key))
				{
					isPass = true;
				}
			}
			if (!isPass)
			{
				global::Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(StringTable.k9XH1AqvL6(7160) + bidderName);
				return StringTable.k9XH1AqvL6(7102);
			}
			return result;
		}
	}
}
