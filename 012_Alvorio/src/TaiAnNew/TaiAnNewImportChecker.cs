/*
 * Extracts an import archive into a shared temp folder below the template path, using the ZipFile
 * built in the constructor. It then loads the extracted file that matches a name pattern as XML
 * and requires one attribute to equal a fixed value. The method returns an empty string on success
 * or one of several looked-up messages, depending on which step fails.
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
namespace TaiAnNew
{
		[AreaIdent("225", "", "DQTaiAnNew", "1", "", "")]
		internal class TaiAnNewImportChecker : QingBiaoCore.ImportCheckBase
		{
				private ZipFile zipFile;
				public override string QDImportCheck(string filePath, string option = "")
				{
						string tempDir = AlvoRioQD.context.TemplatePath + StringLookup.StringTable.GetString(7484);
						if (DirectoryOpi.Exists(tempDir, false))
						{
								// Truncating the existing folder before unzipping keeps an earlier
								// import's files out of the search below.
								DirectoryOpi.TruncateDirPath(tempDir, false);
						}
						zipFile.UnZipFile(filePath, tempDir, "");
						XmlDocument qdDoc;
						try
						{
								DirectoryInfo dirInfo = new DirectoryInfo(tempDir);
								// Each matching file replaces filePath, so the last one listed is
								// used. Without a match, the archive path is tested by the checks
								// that follow.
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
								// If the node or attribute is absent, the dereference throws and
								// the catch returns a separate message from the mismatch case.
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
				public TaiAnNewImportChecker()
				{
						zipFile = new ZipFile();
				}
		}
}
