/*
 * Unzips an import archive into a temp folder under the template path and loads the matching
 * extracted XML file. It then checks an authorization value inside that file. The value's second
 * ';'-separated part is passed to a native routine, and the decoded text must contain one of the
 * codes listed for the project's area in an embedded XML resource. An empty string means the
 * import is allowed, and each failure is logged and returns a looked-up message.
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
using System.Runtime.InteropServices;
namespace ZiBo
{
		[AreaIdent("225", "", "DQZiBo", "1", "", "")]
		internal class ZiBoImportChecker : QingBiaoCore.ImportCheckBase
		{
				private ZipFile zipFile;
				/// <summary>
				/// Native routine whose returned pointer is read as an ANSI string. It turns the
				/// encoded part of the file's value into text that can be matched against the
				/// allowed codes.
				/// </summary>
				[DllImport(@"StringCal.Dll", EntryPoint = "StringSet")]
				public static extern IntPtr StringSet(string value);
				public override string QDImportCheck(string filePath, string option = "")
				{
						string tempDir = AlvoRioQD.context.TemplatePath + StringLookup.StringTable.GetString(7484);
						// Here the folder is truncated without first testing whether it exists.
						DirectoryOpi.TruncateDirPath(tempDir, false);
						zipFile.UnZipFile(filePath, tempDir, "");
						XmlDocument qdDoc;
						string authValue;
						try
						{
								DirectoryInfo dirInfo = new DirectoryInfo(tempDir);
								foreach (System.IO.FileInfo file in dirInfo.GetFiles(StringLookup.StringTable.GetString(15100)))
								{
										filePath = file.FullName;
								}
						}
						catch
						{
								return StringLookup.StringTable.GetString(15148);
						}
						if (!FileOpi.Exists(filePath) || !filePath.ToLower().EndsWith(StringLookup.StringTable.GetString(15136)))
						{
								return StringLookup.StringTable.GetString(15148);
						}
						qdDoc = new XmlDocument();
						qdDoc.XmlResolver = null;
						qdDoc.Load(filePath);
						authValue = "";
						try
						{
								// A missing node or attribute throws here, and the outer catch
								// logs it and returns its own message.
								authValue = qdDoc.SelectSingleNode(StringLookup.StringTable.GetString(15312)).Attributes[StringLookup.StringTable.GetString(15430)].Value;
								if (!string.IsNullOrEmpty(authValue))
								{
										if (authValue.Contains(StringLookup.StringTable.GetString(5900)))
										{
												// This takes index 1 of the ';' split. If the value
												// holds no ';', there is no index 1, so the call
												// throws and the outer catch handles it.
												authValue = authValue.Split(new char[]{
';'
})[1];
												if (!string.IsNullOrEmpty(authValue))
												{
														string decoded = Marshal.PtrToStringAnsi(StringSet(authValue));
														bool authorized = false;
														XmlDocument authDoc = new XmlDocument();
														authDoc.LoadXml(Alvorio.ZTB.QingBiao.Properties.Resources.开放接口授权码);
														// The XPath is built around the current project's
														// area name. If the area has no node, the loop over
														// its children throws and the outer catch handles
														// it.
														XmlNode areaNode = authDoc.SelectSingleNode(StringLookup.StringTable.GetString(13764) + AlvoRioQD.GetProjectInfor().AreaName + StringLookup.StringTable.GetString(13826));
														string allowedCodes = "";
														foreach (XmlNode childNode in areaNode.ChildNodes)
														{
																// Each child's code attribute is appended with a
																// separator, and any trailing commas are trimmed
																// before the split below.
																allowedCodes = allowedCodes + childNode.Attributes[StringLookup.StringTable.GetString(13940)].Value + StringLookup.StringTable.GetString(6354);
														}
														if (allowedCodes.EndsWith(StringLookup.StringTable.GetString(6354)))
														{
																allowedCodes = allowedCodes.TrimEnd(new char[]{
','
});
														}
														foreach (string code in allowedCodes.Split(new char[]{
														','
})
														)
														{
																// A substring match is enough. For example, decoded
																// text "X-B2-9" is authorized when "B2" is among the
																// codes. The loop does not stop early.
																if (decoded.Contains(code))
																{
																		authorized = true;
																}
														}
														if (!authorized)
														{
																// The decoded text is logged so that a rejected
																// value can be compared with the listed codes.
																Golobal.Log.Error(StringLookup.StringTable.GetString(7160) + decoded);
																return StringLookup.StringTable.GetString(7102);
														}
												}
												else
												{
														// This branch is reached when the part after ';' is
														// empty, for example with a value ending in ';'.
														Golobal.Log.Error(StringLookup.StringTable.GetString(15454));
														return StringLookup.StringTable.GetString(12528);
												}
										}
										else
										{
												Golobal.Log.Error(StringLookup.StringTable.GetString(15454) + authValue);
												return StringLookup.StringTable.GetString(12528);
										}
								}
								else
								{
										Golobal.Log.Error(StringLookup.StringTable.GetString(15454));
										return StringLookup.StringTable.GetString(12528);
								}
						}
						catch (Exception ex)
						{
								Golobal.Log.Error(StringLookup.StringTable.GetString(15474), ex);
								return StringLookup.StringTable.GetString(15498);
						}
						return "";
				}
				public ZiBoImportChecker()
				{
						zipFile = new ZipFile();
				}
		}
}
