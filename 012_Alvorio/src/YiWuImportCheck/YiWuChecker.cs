/*
 * Resolves the bid file through ComFunction.GetEconTBFile and streams it to the first element with
 * a given name. Any version attribute other than one expected value is rejected, and an empty
 * string is returned on a pass.
 */
using QingBiaoCore;
using StringLookup;
using System.Xml;

namespace YiWuImportCheck
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("336", "", "DQYiWu", "3", "", "")]
	internal class YiWuChecker : ImportCheckBase
	{
		public override string QDImportCheck(string XMLPath, string ZBQDPath = "")
		{
			XMLPath = global::Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile(XMLPath);
			XmlReader textObj = XmlReader.Create(XMLPath);
			string version = "";
			// Errors raised by Read itself are not caught here.
			while (textObj.Read())
			{
				try
				{
					if (textObj.NodeType == XmlNodeType.Element && textObj.Name.Equals(StringTable.k9XH1AqvL6(11858)))
					{
						version = textObj.GetAttribute(StringTable.k9XH1AqvL6(11786));
						break;
					}
				}
				catch
				{
				}
			}
			textObj.Close();
			// A missing element leaves version empty and fails. The middle of the message changes
			// when version equals a second lookup value.
			if (version != StringTable.k9XH1AqvL6(11412))
			{
				string str = StringTable.k9XH1AqvL6(8412);
				if (version == StringTable.k9XH1AqvL6(8122))
				{
					str = StringTable.k9XH1AqvL6(8424);
				}
				return StringTable.k9XH1AqvL6(8438) + str + StringTable.k9XH1AqvL6(8450);
			}
			return "";
		}
	}
}
