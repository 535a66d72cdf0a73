/*
 * Runs a version check on imported files, with an extra zlib requirement for one area. It returns
 * message 14814 or 6162 on failure and an empty string on success.
 */
using System.IO;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;

namespace ImportHandlers.ZlibVersion
{
	[AreaIdent("248", "", "", "", "", "")]
	internal class ZlibRequiredVersionHandler : QingBiaoCore.ImportCheckBase
	{
		public override string QDImportCheck(string filePath, string s = "")
		{
			// Only area 14792 requires a zlib file; other areas skip this test.
			if (AlvoRioQD.GetProjectInfor().AreaName == StringLookup.StringTable.Get(14792) && !ComFunction.IsZlibFile(filePath))
			{
				return StringLookup.StringTable.Get(14814);
			}
			filePath = ComFunction.GetEconTBFile(filePath);
			string result = "";
			try
			{
				new XmlDocument();
				XmlReader xmlReader = XmlReader.Create(filePath);
				while (xmlReader.Read())
				{
					// The first element 8164 supplies the version, and the loop breaks there.
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == StringLookup.StringTable.Get(8164))
					{
						result = xmlReader.GetAttribute(StringLookup.StringTable.Get(8188));
						break;
					}
				}
				xmlReader.Close();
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
