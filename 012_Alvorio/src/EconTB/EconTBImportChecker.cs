/*
 * Compares the version attribute of the EconTB XML file found for the import path with the
 * program's expected QD version. It returns an empty string when they match and a looked-up
 * message when they do not.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Data;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
namespace EconTB
{
		[AreaIdent("223", "", "", "1", "", "")]
		internal class EconTBImportChecker : QingBiaoCore.ImportCheckBase
		{
				public override string QDImportCheck(string filePath, string option = "")
				{
						string expectedVersion = context.QDVersion;
						string econFile = ComFunction.GetEconTBFile(filePath);
						XmlDocument xmlDoc = new XmlDocument();
						xmlDoc.XmlResolver = null;
						// Load sits outside the try, so a missing or malformed file throws to the
						// caller instead of returning a message.
						xmlDoc.Load(econFile);
						string fileVersion = "";
						try
						{
								fileVersion = xmlDoc.SelectSingleNode(StringLookup.StringTable.GetString(11276)).Attributes[StringLookup.StringTable.GetString(8188)].Value;
						}
						catch
						{
								return StringLookup.StringTable.GetString(12528);
						}
						if (!expectedVersion.Equals(fileVersion))
						{
								return StringLookup.StringTable.GetString(15524);
						}
						return "";
				}
		}
}
