/*
 * Unzips an import archive into a folder under the template path and picks the extracted file that
 * matches a name pattern. It then compares one attribute of that file's XML with a fixed expected
 * value. Every failing step returns a looked-up message, and an empty string means the file
 * passed. The ZipFile created in the constructor does the extraction, and the same temp folder is
 * reused on each call.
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
namespace HeZeNew
{
		[AreaIdent("225", "", "DQHeZeNew", "1", "", "")]
		internal class HeZeNewImportChecker : QingBiaoCore.ImportCheckBase
		{
				private ZipFile zipFile;
				public override string QDImportCheck(string filePath, string option = "")
				{
						string tempDir = AlvoRioQD.context.TemplatePath + StringLookup.StringTable.GetString(7484);
						// The temp folder is truncated before extraction so that files from an
						// earlier archive are not picked up as this one's.
						if (DirectoryOpi.Exists(tempDir, false))
						{
								DirectoryOpi.TruncateDirPath(tempDir, false);
						}
						zipFile.UnZipFile(filePath, tempDir, "");
						XmlDocument qdDoc;
						try
						{
								DirectoryInfo dirInfo = new DirectoryInfo(tempDir);
								// If several files match, the last one GetFiles returns wins. If
								// none match, filePath keeps the archive path and must then pass
								// the extension check below.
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
						try
						{
								if (!qdDoc.SelectSingleNode(StringLookup.StringTable.GetString(15182)).Attributes[StringLookup.StringTable.GetString(5880)].Value.Equals(StringLookup.StringTable.GetString(7188)))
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
				public HeZeNewImportChecker()
				{
						zipFile = new ZipFile();
				}
		}
}
