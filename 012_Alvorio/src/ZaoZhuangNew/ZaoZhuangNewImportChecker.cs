/*
 * Checks an archive by unzipping it into a temp folder and requiring one attribute of the matching
 * extracted XML file to equal a fixed value. GetInfoList reads two chosen entries of the shared QD
 * table straight from filePath, without extraction. Each entry's value is Base64-decoded as UTF-8
 * text into a key/value map.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.IO;
using System.Data;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
namespace ZaoZhuangNew
{
		[AreaIdent("225", "", "DQZaoZhuangNew", "1", "", "")]
		internal class ZaoZhuangNewImportChecker : QingBiaoCore.ImportCheckBase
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
						try
						{
								DirectoryInfo dirInfo = new DirectoryInfo(tempDir);
								// The last matching file is kept. If no file matches, the archive
								// path is what the extension check then tests.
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
				public override bool GetInfoList(string filePath, out Dictionary<string, string> info)
				{
						Dictionary<string, string[]> qdTable = ComFunction.GetQDHashTable();
						Dictionary<string, string> values = new Dictionary<string, string>();
						foreach (KeyValuePair<string, string[]> entry in qdTable)
						{
								// The condition holds only when the key equals one of the two
								// looked-up names, so every other table entry is skipped.
								if (!(entry.Key != StringLookup.StringTable.GetString(15226)) || !(entry.Key != StringLookup.StringTable.GetString(15242)))
								{
										string nodeName = entry.Value[0];
										// Value[0] is a node path, and Value[1] is an attribute
										// name. When the marker check passes, only the last '/'
										// segment is kept, so "Root/Item" becomes "Item", because
										// the reader compares bare element names.
										if (nodeName.Contains(StringLookup.StringTable.GetString(11820)))
										{
												nodeName = nodeName.Split(new char[]{
'/'
})[nodeName.Split(new char[]{
'/'
}).Length - 1];
										}
										// A new reader scans the file from its start for each
										// entry, and only the first matching element is used. If
										// no element matches, the key is simply left out of the
										// result.
										XmlReader reader = XmlReader.Create(filePath);
										try
										{
												while (reader.Read())
												{
														if (reader.NodeType == XmlNodeType.Element && reader.Name == nodeName)
														{
																// An absent attribute yields null, on which
																// Convert.FromBase64String throws, as it does on
																// invalid Base64. The catch logs the error, shows a
																// message box and returns false with info set to
																// null.
																values.Add(entry.Key, Encoding.UTF8.GetString(Convert.FromBase64String(reader[entry.Value[1]])));
																break;
														}
												}
												continue;
										}
										catch (Exception ex)
										{
												Golobal.Log.Info(ex.Message + Environment.NewLine + ex.StackTrace);
												MessageBox.Show(StringLookup.StringTable.GetString(15266));
												info = null;
												return false;
										}
										finally
										{
												// The finally closes the reader on success, on
												// failure and after the break.
												reader.Close();
										}
								}
						}
						info = values;
						return true;
				}
				public ZaoZhuangNewImportChecker()
				{
						zipFile = new ZipFile();
				}
		}
}
