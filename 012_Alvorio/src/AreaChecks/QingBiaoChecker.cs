/*
 * Checks, validates and converts import files for one area by overriding the hooks of its base
 * class. Archives are unpacked into new GUID-named folders under the template path, and XML is
 * validated against schema files found under the application's startup folder. The heavier steps
 * go one of two ways: through a proxy when the context has a hand-area path, or through types and
 * methods loaded by reflection from external assemblies. Schema validation uses one shared error
 * list: ValidateXmlAgainstSchema clears it, OnSchemaValidation fills it, and that same list is
 * returned, so each result must be read before the next validation starts.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Reflection;
using Alvorio.ZTB.QingBiao;
using QingBiaoCore;
using BaseInit;
using System.Windows.Forms;
using StringLookup;
using System.Xml;
using System.Xml.Schema;
using Alvorio.ZTB.QingBiao.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace AreaChecks
{
	[AreaIdent("gdcos4", "DQGuangDongFoShan", "", "1", "", "")]
	internal class QingBiaoChecker : ImportCheckBase
	{
		/// <summary>
		/// Filled by OnSchemaValidation and cleared at the start of every ValidateXmlAgainstSchema
		/// call. That method returns this very list, so a caller holding an earlier result sees it
		/// emptied by the next validation.
		/// </summary>
		private List<string> validationErrors;

		/// <summary>
		/// Looks only at the first two bytes of the file. Unless they are 80 and 75, the looked-up
		/// message is returned; an empty string means the check passed. For example, a file
		/// starting with bytes 80, 75 returns "". A file shorter than two bytes leaves zeros in the
		/// buffer and so fails.
		/// </summary>
		public override string QDImportCheck(string externalPathNoXSD, string netPath = "")
		{
			string result = "";
			FileStream fileStream = File.OpenRead(externalPathNoXSD);
			byte[] header = new byte[2];
			fileStream.Read(header, 0, 2);
			fileStream.Close();
			if (header[0] != 80 || header[1] != 75)
			{
				result = StringTable.k9XH1AqvL6(19670);
				return result;
			}
			return result;
		}

		/// <summary>
		/// With no text from GetEconGCInfo, the work is handed to InvokeQDPlugin. Otherwise that
		/// text is split on '|': part 0 names the XML elements to collect and part 2 names the
		/// attribute read from each. It therefore needs at least three parts once any element
		/// matches. The result is two looked-up strings and the table as JSON, joined by a
		/// looked-up separator.
		/// </summary>
		public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
		{
			string econGCInfo = ComFunction.GetEconGCInfo();
			if (string.IsNullOrEmpty(econGCInfo))
			{
				return InvokeQDPlugin(dllPath, qdPath, XMType);
			}
			string xmlPath = qdPath;
			// An archive is unpacked into a folder named with a new GUID, and the XML is then read
			// from a fixed file name inside it; any other path is read directly.
			if (ComFunction.IsZipOrRar(qdPath))
			{
				string unzipDir = context.TemplatePath + StringTable.k9XH1AqvL6(17790) + Guid.NewGuid().ToString();
				// Deleting any existing folder makes sure the unpack target starts empty.
				if (Directory.Exists(unzipDir))
				{
					Directory.Delete(unzipDir, true);
				}
				new ZipFile().UnZipFile(qdPath, unzipDir, "");
				xmlPath = unzipDir + StringTable.k9XH1AqvL6(17804);
			}
			DataTable dataTable = new DataTable(StringTable.k9XH1AqvL6(6180));
			dataTable.Columns.Add(new DataColumn(StringTable.k9XH1AqvL6(6192)));
			dataTable.Columns.Add(new DataColumn(StringTable.k9XH1AqvL6(6200)));
			dataTable.Columns.Add(new DataColumn(StringTable.k9XH1AqvL6(6208)));
			string[] econGCInfoParts = econGCInfo.Split('|');
			string result = StringTable.k9XH1AqvL6(6220);
			string text3 = StringTable.k9XH1AqvL6(6232);
			int rowNumber = 0;
			using (XmlReader xmlReader = XmlReader.Create(xmlPath))
			{
				while (xmlReader.Read())
				{
					// Each matching element adds one row: the first column counts from 1, the
					// second stays empty and the third holds the attribute, which is null when the
					// element lacks it. For example, three matching elements give rows numbered 1,
					// 2 and 3.
					if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == econGCInfoParts[0])
					{
						rowNumber++;
						DataRow dataRow = dataTable.NewRow();
						dataRow[StringTable.k9XH1AqvL6(6192)] = rowNumber.ToString();
						dataRow[StringTable.k9XH1AqvL6(6200)] = "";
						dataRow[StringTable.k9XH1AqvL6(6208)] = xmlReader.GetAttribute(econGCInfoParts[2]);
						dataTable.Rows.Add(dataRow);
					}
				}
				return result + StringTable.k9XH1AqvL6(6244) + text3 + StringTable.k9XH1AqvL6(6244) + JSONHelper.JsonSerializer(dataTable);
			}
		}

		/// <summary>
		/// Unpacks the archive at tzxmlPath into a fresh folder, then produces the output in one of
		/// three ways. With a hand-area path set, the proxy converts from the unpacked folder, and
		/// any error text it reports is logged and thrown. Otherwise obj is called by reflection
		/// through excType: an eight-string method receives the unpacked folder. Only if that
		/// overload is missing is a second method called, and it gets the archive path itself
		/// rather than the folder.
		/// </summary>
		public override void ConvertXML2PDF(object obj, Type excType, string tzxmlPath, string econTZXMLPath, string wzsuofangPath, string badc, string creator, string netPath, string projectXMType, string[] keyValuePairType = null)
		{
			string unzipDir = context.TemplatePath + StringTable.k9XH1AqvL6(7286) + Guid.NewGuid().ToString();
			if (Directory.Exists(unzipDir))
			{
				Directory.Delete(unzipDir, true);
			}
			new ZipFile().UnZipFile(tzxmlPath, unzipDir, "");
			if (!string.IsNullOrEmpty(context.QDHandAreaPath))
			{
				QingBiaoInfo qingBiaoInfo = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, unzipDir, econTZXMLPath, wzsuofangPath, badc, creator, netPath, context.XSDCheckArea, StringTable.k9XH1AqvL6(8156), "", "", 12000);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				return;
			}
			MethodInfo method = excType.GetMethod(StringTable.k9XH1AqvL6(17832), new Type[8]
			{
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string)
			});
			if (method != null)
			{
				method.Invoke(obj, new object[8]
				{
					StringTable.k9XH1AqvL6(8156),
					unzipDir,
					econTZXMLPath,
					wzsuofangPath,
					badc,
					creator,
					netPath,
					projectXMType
				});
				return;
			}
			// If this second method is not found either, the Invoke below fails with a
			// NullReferenceException.
			method = excType.GetMethod(StringTable.k9XH1AqvL6(8128));
			method.Invoke(obj, new object[5]
			{
				StringTable.k9XH1AqvL6(8156),
				tzxmlPath,
				econTZXMLPath,
				wzsuofangPath,
				badc
			});
		}

		/// <summary>
		/// Runs the check either through the proxy, when a hand-area path is set, or by driving
		/// types loaded from the assemblies at xsdPath and pdfPath. In the reflected route the
		/// calls keep a fixed order: the first type loads and then imports the file from
		/// econTZXMLPathZip, then fjPath if given. Next, a second type from the same assembly
		/// imports zipPath, and last the type from pdfPath runs its two methods. The connection is
		/// closed only in the proxy route; the reflected calls receive it as passed.
		/// </summary>
		public override void CallQDCheck(string xsdPath, string pdfPath, DbConnection connection, Database db, string zipPath, string econTZXMLPathZip, string fjPath, string strDataSource)
		{
			if (!string.IsNullOrEmpty(context.QDHandAreaPath))
			{
				// The connection is closed before the proxy is given the database path under
				// TemplateTmpPath.
				connection.Close();
				string dbPath = context.TemplateTmpPath + StringTable.k9XH1AqvL6(17868);
				// Each archive goes to its own folder named with a new GUID, so every run unpacks
				// into fresh folders.
				string zbqdDir = context.TemplatePath + StringTable.k9XH1AqvL6(17886) + Guid.NewGuid().ToString();
				if (Directory.Exists(zbqdDir))
				{
					Directory.Delete(zbqdDir, true);
				}
				new ZipFile().UnZipFile(zipPath, zbqdDir, "");
				string tbqdDir = context.TemplatePath + StringTable.k9XH1AqvL6(17912) + Guid.NewGuid().ToString();
				if (Directory.Exists(tbqdDir))
				{
					Directory.Delete(tbqdDir, true);
				}
				new ZipFile().UnZipFile(econTZXMLPathZip, tbqdDir, "");
				QingBiaoInfo qingBiaoInfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, zbqdDir, tbqdDir, dbPath, "", false);
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
			}
			else
			{
				// The path is replaced by what GetEconTBFile returns, and that file is the one
				// read below.
				econTZXMLPathZip = ComFunction.GetEconTBFile(econTZXMLPathZip);
				Assembly assembly = Assembly.LoadFile(xsdPath);
				Type type = assembly.GetType(StringTable.k9XH1AqvL6(17938));
				object obj = Activator.CreateInstance(type);
				EventInfo @event = type.GetEvent(StringTable.k9XH1AqvL6(17986));
				// The handler is looked up by name among the non-public instance methods of the
				// runtime type; CreateDelegate throws unless its signature matches the event's
				// handler type.
				MethodInfo method = GetType().GetMethod(StringTable.k9XH1AqvL6(18016), BindingFlags.Instance | BindingFlags.NonPublic);
				Delegate handler = Delegate.CreateDelegate(@event.EventHandlerType, this, method);
				@event.AddEventHandler(obj, handler);
				type.GetProperty(StringTable.k9XH1AqvL6(18054)).SetValue(obj, strDataSource, null);
				MethodInfo method2 = type.GetMethod(StringTable.k9XH1AqvL6(18070), new Type[4]
				{
					typeof(string),
					typeof(string),
					typeof(Database),
					typeof(DbConnection)
				});
				method2.Invoke(obj, new object[4]
				{
					StringTable.k9XH1AqvL6(18088),
					StringTable.k9XH1AqvL6(18100),
					db,
					connection
				});
				// The byte[] overload is tried first; if it cannot be found or called, the
				// Stream overload is used instead. An exception thrown inside the called method
				// is passed on rather than retried with the Stream overload.
				try
				{
					method2 = type.GetMethod(StringTable.k9XH1AqvL6(18116), new Type[8]
					{
						typeof(string),
						typeof(string),
						typeof(string),
						typeof(byte[]),
						typeof(Database),
						typeof(DbConnection),
						typeof(string),
						typeof(string)
					});
					method2.Invoke(obj, new object[8]
					{
						StringTable.k9XH1AqvL6(18088),
						StringTable.k9XH1AqvL6(18100),
						StringTable.k9XH1AqvL6(18100),
						File.ReadAllBytes(econTZXMLPathZip),
						db,
						connection,
						AlvoRioQD.GetProjectInfor().XMType,
						AlvoRioQD.GetProjectInfor().BiaoDuanType
					});
				}
				catch (Exception ex) when (!(ex is TargetInvocationException))
				{
					method2 = type.GetMethod(StringTable.k9XH1AqvL6(18116), new Type[8]
					{
						typeof(string),
						typeof(string),
						typeof(string),
						typeof(Stream),
						typeof(Database),
						typeof(DbConnection),
						typeof(string),
						typeof(string)
					});
					using (FileStream arg = new FileStream(econTZXMLPathZip, FileMode.Open))
					{
						method2.Invoke(obj, new object[8]
						{
							StringTable.k9XH1AqvL6(18088),
							StringTable.k9XH1AqvL6(18100),
							StringTable.k9XH1AqvL6(18100),
							arg,
							db,
							connection,
							AlvoRioQD.GetProjectInfor().XMType,
							AlvoRioQD.GetProjectInfor().BiaoDuanType
						});
					}
				}
				// The extra file is loaded with the byte[] overload only, with no Stream fallback.
				if (!string.IsNullOrEmpty(fjPath))
				{
					type.GetProperty(StringTable.k9XH1AqvL6(18054)).SetValue(obj, strDataSource, null);
					method2 = type.GetMethod(StringTable.k9XH1AqvL6(18070), new Type[4]
					{
						typeof(string),
						typeof(string),
						typeof(Database),
						typeof(DbConnection)
					});
					method2.Invoke(obj, new object[4]
					{
						StringTable.k9XH1AqvL6(18088),
						StringTable.k9XH1AqvL6(18138),
						db,
						connection
					});
					method2 = type.GetMethod(StringTable.k9XH1AqvL6(18116), new Type[8]
					{
						typeof(string),
						typeof(string),
						typeof(string),
						typeof(byte[]),
						typeof(Database),
						typeof(DbConnection),
						typeof(string),
						typeof(string)
					});
					method2.Invoke(obj, new object[8]
					{
						StringTable.k9XH1AqvL6(18088),
						StringTable.k9XH1AqvL6(18138),
						StringTable.k9XH1AqvL6(18138),
						File.ReadAllBytes(fjPath),
						db,
						connection,
						AlvoRioQD.GetProjectInfor().XMType,
						AlvoRioQD.GetProjectInfor().BiaoDuanType
					});
				}
				// A second type from the same assembly gets the same handler and data source
				// before its own load and import calls, which take zipPath.
				type = assembly.GetType(StringTable.k9XH1AqvL6(18152));
				obj = Activator.CreateInstance(type);
				EventInfo event2 = type.GetEvent(StringTable.k9XH1AqvL6(17986));
				MethodInfo method3 = GetType().GetMethod(StringTable.k9XH1AqvL6(18016), BindingFlags.Instance | BindingFlags.NonPublic);
				Delegate handler2 = Delegate.CreateDelegate(event2.EventHandlerType, this, method3);
				event2.AddEventHandler(obj, handler2);
				type.GetProperty(StringTable.k9XH1AqvL6(18054)).SetValue(obj, strDataSource, null);
				method2 = type.GetMethod(StringTable.k9XH1AqvL6(18070), new Type[3]
				{
					typeof(string),
					typeof(Database),
					typeof(DbConnection)
				});
				method2.Invoke(obj, new object[3]
				{
					StringTable.k9XH1AqvL6(18088),
					db,
					connection
				});
				method2 = type.GetMethod(StringTable.k9XH1AqvL6(18116), new Type[6]
				{
					typeof(string),
					typeof(byte[]),
					typeof(Database),
					typeof(DbConnection),
					typeof(string),
					typeof(string)
				});
				method2.Invoke(obj, new object[6]
				{
					StringTable.k9XH1AqvL6(18088),
					File.ReadAllBytes(zipPath),
					db,
					connection,
					AlvoRioQD.GetProjectInfor().XMType,
					AlvoRioQD.GetProjectInfor().BiaoDuanType
				});
				// The assembly at pdfPath supplies the last type, hooked to a different handler.
				// Its methods take strDataSource as an argument rather than through the property.
				assembly = Assembly.LoadFile(pdfPath);
				type = assembly.GetType(StringTable.k9XH1AqvL6(18200));
				obj = Activator.CreateInstance(type);
				EventInfo event3 = type.GetEvent(StringTable.k9XH1AqvL6(18282));
				MethodInfo method4 = GetType().GetMethod(StringTable.k9XH1AqvL6(18310), BindingFlags.Instance | BindingFlags.NonPublic);
				Delegate handler3 = Delegate.CreateDelegate(event3.EventHandlerType, this, method4);
				event3.AddEventHandler(obj, handler3);
				method2 = type.GetMethod(StringTable.k9XH1AqvL6(18352), new Type[5]
				{
					typeof(string),
					typeof(Database),
					typeof(DbConnection),
					typeof(string),
					typeof(string)
				});
				method2.Invoke(obj, new object[5]
				{
					StringTable.k9XH1AqvL6(18088),
					db,
					connection,
					strDataSource,
					AlvoRioQD.GetProjectInfor().XMType
				});
				method2 = type.GetMethod(StringTable.k9XH1AqvL6(18382), new Type[7]
				{
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(Database),
					typeof(DbConnection),
					typeof(string),
					typeof(string)
				});
				method2.Invoke(obj, new object[7]
				{
					StringTable.k9XH1AqvL6(18088),
					StringTable.k9XH1AqvL6(18100),
					StringTable.k9XH1AqvL6(18100),
					db,
					connection,
					strDataSource,
					AlvoRioQD.GetProjectInfor().XMType
				});
			}
		}

		/// <summary>
		/// Always takes the proxy route of the eight-argument overload, without checking
		/// QDHandAreaPath. The connection is closed first, both archives are unpacked into
		/// GUID-named folders, and any error text from DoQingBiao is logged and thrown.
		/// </summary>
		public override void CallQDCheck(string xsdPath, string pdfPath, DbConnection connection, Database db, string zipPath, string econTZXMLPathZip, string fjPath, string strDataSource, bool IsAddFBGuid)
		{
			connection.Close();
			string dbPath = context.TemplateTmpPath + StringTable.k9XH1AqvL6(17868);
			string zbqdDir = context.TemplatePath + StringTable.k9XH1AqvL6(17886) + Guid.NewGuid().ToString();
			if (Directory.Exists(zbqdDir))
			{
				Directory.Delete(zbqdDir, true);
			}
			new ZipFile().UnZipFile(zipPath, zbqdDir, "");
			string tbqdDir = context.TemplatePath + StringTable.k9XH1AqvL6(17912) + Guid.NewGuid().ToString();
			if (Directory.Exists(tbqdDir))
			{
				Directory.Delete(tbqdDir, true);
			}
			new ZipFile().UnZipFile(econTZXMLPathZip, tbqdDir, "");
			QingBiaoInfo qingBiaoInfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, zbqdDir, tbqdDir, dbPath, "", false);
			if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
			{
				Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
				throw new Exception(qingBiaoInfo.ErrorInfo);
			}
		}

		/// <summary>
		/// Validates the main XML and then each file it lists, returning all error messages joined
		/// with a looked-up separator; an empty string means nothing was found. Errors from
		/// validation and from reading the schemas are caught and added to the text. Loading the
		/// main XML, and reading both attributes of each listed node, sit outside the try blocks,
		/// so a failure there throws out of the method.
		/// </summary>
		public override string CheckQDXML(string xsdNetPath, string externalPath, string badc, string source, string econZTBMenu, string passId)
		{
			string result = "";
			string templatePath = context.TemplatePath;
			string text2 = StringTable.k9XH1AqvL6(17790);
			Guid guid = Guid.NewGuid();
			string xmlFolder = templatePath + text2 + guid.ToString();
			string xmlPath = externalPath;
			if (ComFunction.IsZipOrRar(externalPath))
			{
				if (Directory.Exists(xmlFolder))
				{
					Directory.Delete(xmlFolder, true);
				}
				new ZipFile().UnZipFile(externalPath, xmlFolder, "");
				xmlPath = xmlFolder + StringTable.k9XH1AqvL6(17804);
			}
			else
			{
				// For a plain file, the listed files are looked up in the same folder as that
				// file.
				xmlFolder = Path.GetDirectoryName(Path.GetFullPath(externalPath));
			}
			List<string> list = new List<string>();
			string xSD_NET0002_QingDanNetPath = Application.StartupPath + StringTable.k9XH1AqvL6(6312) + xsdNetPath + StringTable.k9XH1AqvL6(19982);
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(xmlPath);
			Stream stream = null;
			try
			{
				stream = new MemoryStream(File.ReadAllBytes(xSD_NET0002_QingDanNetPath));
				list = ValidateXmlAgainstSchema(xmlPath, stream);
				if (list.Count > 0)
				{
					foreach (string item in list)
					{
						result = result + item + StringTable.k9XH1AqvL6(6354);
					}
				}
			}
			catch (Exception ex)
			{
				result = result + ex.Message + StringTable.k9XH1AqvL6(6354);
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}
			string text5 = "";
			List<string> itemErrors = new List<string>();
			string itemSchemaPath = Application.StartupPath + StringTable.k9XH1AqvL6(6312) + xsdNetPath + StringTable.k9XH1AqvL6(20024);
			Stream itemStream = null;
			// The listed files come from one XPath query, or from a second one when the first
			// finds no nodes.
			XmlNodeList xmlNodeList = xmlDocument.SelectNodes(StringTable.k9XH1AqvL6(18460));
			if (xmlNodeList.Count == 0)
			{
				xmlNodeList = xmlDocument.SelectNodes(StringTable.k9XH1AqvL6(19802));
			}
			foreach (XmlNode itemNode in xmlNodeList)
			{
				_ = itemNode.Attributes[StringTable.k9XH1AqvL6(6208)].Value;
				text5 = itemNode.Attributes[StringTable.k9XH1AqvL6(18610)].Value;
				try
				{
					// The file name comes from the XML, so paths that resolve outside xmlFolder
					// are skipped without any message.
					string itemXmlPath = xmlFolder + StringTable.k9XH1AqvL6(6312) + text5;
					if (!IsInsideFolder(xmlFolder, itemXmlPath))
					{
						continue;
					}
					// The item schema is read again for each listed file, because each stream is
					// closed in the finally block.
					itemStream = new MemoryStream(File.ReadAllBytes(itemSchemaPath));
					itemErrors = ValidateXmlAgainstSchema(itemXmlPath, itemStream);
					if (itemErrors.Count <= 0)
					{
						continue;
					}
					foreach (string itemError in itemErrors)
					{
						result = result + itemError + StringTable.k9XH1AqvL6(6354);
					}
				}
				catch (Exception ex)
				{
					result = result + ex.Message + StringTable.k9XH1AqvL6(6354);
				}
				finally
				{
					if (itemStream != null)
					{
						itemStream.Close();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Normalizes both paths, appends a separator to the base and compares prefixes
		/// case-insensitively. For example, base C:\t\abc becomes C:\t\abc\, so C:\t\abc\x.xml
		/// passes. C:\t\abc\..\x.xml, which resolves to C:\t\x.xml, fails, and so does
		/// C:\t\abcd\x.xml.
		/// </summary>
		private static bool IsInsideFolder(string baseFolder, string path)
		{
			string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string fullPath = Path.GetFullPath(path);
			return fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>
		/// Turns each schema error into one line in validationErrors. When the error carries its
		/// source node, a path is built by walking up through parent nodes, so an error on an
		/// attribute is reported at its owning element. Names are prepended, so the outermost comes
		/// first, each followed by the separator. A fixed prefix is then removed and trailing
		/// backslashes are trimmed. Without a source node, the message is added alone.
		/// </summary>
		private void OnSchemaValidation(object sender, ValidationEventArgs e)
		{
			string nodePath = "";
			if (e.Exception is XmlSchemaValidationException)
			{
				object sourceObject = ((XmlSchemaValidationException)e.Exception).SourceObject;
				XmlNode xmlNode = null;
				if (sourceObject is XmlAttribute)
				{
					xmlNode = (sourceObject as XmlAttribute).OwnerElement;
				}
				else if (sourceObject is XmlNode)
				{
					xmlNode = sourceObject as XmlNode;
				}
				while (xmlNode != null)
				{
					nodePath = xmlNode.Name + StringTable.k9XH1AqvL6(6312) + nodePath;
					xmlNode = xmlNode.ParentNode;
				}
				if (nodePath.StartsWith(StringTable.k9XH1AqvL6(6590)))
				{
					nodePath = nodePath.Substring(StringTable.k9XH1AqvL6(6590).Length);
				}
				nodePath = nodePath.TrimEnd('\\');
			}
			string message = "";
			message = ((!string.IsNullOrEmpty(nodePath)) ? (nodePath + StringTable.k9XH1AqvL6(6612) + e.Message) : e.Message);
			validationErrors.Add(message);
		}

		/// <summary>
		/// Compiles the schema from ss, validates the loaded document against it and returns
		/// validationErrors, which then holds one entry per reported problem. The XmlReader
		/// wrapping ss is disposed, but with default settings it leaves ss open, so the caller
		/// still closes it.
		/// </summary>
		public List<string> ValidateXmlAgainstSchema(string sXMLFilePath, Stream ss)
		{
			validationErrors.Clear();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(sXMLFilePath);
			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
			xmlReaderSettings.ProhibitDtd = false;
			using (XmlReader reader = XmlReader.Create(ss, xmlReaderSettings))
			{
				XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
				// A null namespace makes the schema set take the target namespace from the schema
				// itself.
				xmlSchemaSet.Add(null, reader);
				xmlDocument.Schemas = xmlSchemaSet;
				validationErrors.Clear();
				xmlDocument.Validate(OnSchemaValidation);
			}
			XmlReader xmlReader = XmlReader.Create(sXMLFilePath);
			while (xmlReader.Read())
			{
				if (xmlReader.IsStartElement())
				{
					xmlReader.Read();
				}
			}
			xmlReader.Close();
			return validationErrors;
		}

		/// <summary>
		/// validationErrors must exist before any validation, since the handler adds to it without
		/// a null check.
		/// </summary>
		public QingBiaoChecker()
		{
			StubHelper.Initialize();
			validationErrors = new List<string>();
		}
	}
}
