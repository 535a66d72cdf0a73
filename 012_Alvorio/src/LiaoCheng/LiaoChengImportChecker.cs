/*
 * Unzips an import archive into a fixed folder under the template path, finds the extracted file
 * that matches a name pattern and loads it as XML. The file passes only if it also holds a version
 * attribute equal to a fixed value and two Base64 attributes that decode. Failures return
 * looked-up messages, and success returns an empty string.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;
namespace LiaoCheng
{
		[AreaIdent("225", "", "DQLiaoCheng", "1", "", "")]
		internal class LiaoChengImportChecker : QingBiaoCore.ImportCheckBase
		{
				private ZipFile zipFile;
				public override string QDImportCheck(string filePath, string option = "")
				{
						string tempDir = AlvoRioQD.context.TemplatePath + StringLookup.StringTable.GetString(7484);
						if (DirectoryOpi.Exists(tempDir, false))
						{
								DirectoryOpi.TruncateDirPath(tempDir, false);
						}
						zipFile.UnZipFile(filePath, tempDir, "");
						XmlDocument qdDoc;
						string version;
						try
						{
								DirectoryInfo dirInfo = new DirectoryInfo(tempDir);
								// Each match overwrites filePath, so the last file listed is
								// checked. When nothing matches, the archive path itself goes on
								// to the existence and extension test.
								foreach (System.IO.FileInfo file in dirInfo.GetFiles(StringLookup.StringTable.GetString(15100)))
								{
										filePath = file.FullName;
								}
						}
						catch
						{
								return StringLookup.StringTable.GetString(15114);
						}
						if (!FileOpi.Exists(filePath) || !filePath.ToLower().EndsWith(StringLookup.StringTable.GetString(15136)))
						{
								return StringLookup.StringTable.GetString(15148);
						}
						qdDoc = new XmlDocument();
						qdDoc.XmlResolver = null;
						qdDoc.Load(filePath);
						version = "";
						try
						{
								version = qdDoc.SelectSingleNode(StringLookup.StringTable.GetString(15182)).Attributes[StringLookup.StringTable.GetString(5880)].Value;
								// Both Base64 attributes are decoded and the text is discarded.
								// Their only effect is that a missing node or attribute, or
								// invalid Base64, throws and returns the catch message. Because
								// they are read first, this happens even when the version would
								// also mismatch.
								byte[] firstValue = Convert.FromBase64String(qdDoc.SelectSingleNode(StringLookup.StringTable.GetString(15312)).Attributes[StringLookup.StringTable.GetString(15378)].Value);
								Encoding.UTF8.GetString(firstValue);
								byte[] secondValue = Convert.FromBase64String(qdDoc.SelectSingleNode(StringLookup.StringTable.GetString(15312)).Attributes[StringLookup.StringTable.GetString(15398)].Value);
								Encoding.UTF8.GetString(secondValue);
								if (!version.Equals(StringLookup.StringTable.GetString(7188)))
								{
										return StringLookup.StringTable.GetString(14918);
								}
						}
						catch (Exception)
						{
								return StringLookup.StringTable.GetString(12488);
						}
						return "";
				}
				public LiaoChengImportChecker()
				{
						zipFile = new ZipFile();
				}
		}
}
