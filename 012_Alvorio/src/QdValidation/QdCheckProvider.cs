/*
 * Runs import-time checks on packaged files: a two-byte header test, a row table built from an XML
 * file, conversion to PDF, a multi-step import and check, and schema validation of the extracted
 * main and entry XML files against schemas under the application's startup folder. Several methods
 * first delete and then refill a fixed extraction folder under context.TemplatePath, so two
 * operations that use the same folder name must not overlap. When context.QDHandAreaPath is set,
 * conversion and checking go through ZtbQingBiaoProxy, and a non-empty ErrorInfo is logged and
 * thrown. Otherwise the work is done by types and methods found by reflection in the given
 * converter or assemblies. Schema validation shares one list field: ValidateXml clears it,
 * OnValidationError fills it, and ValidateXml returns it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Xml.Schema;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Reflection;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao;
using System.Windows.Forms;
using QingBiaoCore;

namespace QdValidation
{
	[AreaIdent("cos4", "", "DQGZJYJT", "", "", "")]
	internal class QdCheckProvider : ImportCheckBase
	{
		/// <summary>
		/// Messages gathered by OnValidationError during one ValidateXml call. The list is cleared
		/// at the start of every call and returned as is, not copied, so a list a caller got
		/// earlier is emptied by the next validation on this instance.
		/// </summary>
		private List<string> validationErrors;

		public QdCheckProvider()
		{
			validationErrors = new List<string>();
		}

		/// <summary>
		/// Only the first two bytes are read. The file passes, with an empty result, when they are
		/// 80 then 75; otherwise the looked-up message is returned. A file shorter than two bytes
		/// leaves the unread bytes at zero and so fails the test. A missing file throws from
		/// File.OpenRead rather than returning a message.
		/// </summary>
		public override string QDImportCheck(string filePath, string option = "")
		{
			string message = "";
			FileStream stream = File.OpenRead(filePath);
			byte[] header = new byte[2];
			stream.Read(header, 0, 2);
			stream.Close();
			if (header[0] != 80 || header[1] != 75)
			{
				message = StringLookup.StringTable.k9XH1AqvL6(0x4CD6);
				return message;
			}
			return message;
		}
		/// <summary>
		/// When ComFunction.GetEconGCInfo returns null or empty, the work is handed to
		/// InvokeQDPlugin. Otherwise the info is split on '|': part 0 names the elements to count
		/// and part 2 names the attribute to copy. For info "Item|x|Code" and three Item elements,
		/// the table gets rows numbered 1, 2 and 3, an empty second column, and each element's Code
		/// value in the third (null when absent). The result joins two looked-up strings and the
		/// table's JSON with a looked-up separator.
		/// </summary>
		public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
		{
			string gcInfo = ComFunction.GetEconGCInfo();
			if (string.IsNullOrEmpty(gcInfo))
			{
				return InvokeQDPlugin(dllPath, qdPath, XMType);
			}

			string xmlPath = qdPath;
			if (ComFunction.IsZipOrRar(qdPath))
			{
				// Deleting first keeps files left from an earlier archive out of this extraction;
				// the XML is then read from a fixed name inside the folder.
				string unzipDir = context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(0x457E);
				if (Directory.Exists(unzipDir))
				{
					Directory.Delete(unzipDir, true);
				}
				new ZipFile().UnZipFile(qdPath, unzipDir, "");
				xmlPath = unzipDir + StringLookup.StringTable.k9XH1AqvL6(0x458C);
			}
			DataTable table = new DataTable(StringLookup.StringTable.k9XH1AqvL6(0x1824));
			table.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(0x1830)));
			table.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(0x1838)));
			table.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(0x1840)));
			// parts[2] is read only when a matching element is met, so info with fewer than three
			// parts throws IndexOutOfRangeException only for files that contain such elements.
			string[] parts = gcInfo.Split('|');
			XmlReader reader = XmlReader.Create(xmlPath);
			string head = StringLookup.StringTable.k9XH1AqvL6(0x184C);
			string state = StringLookup.StringTable.k9XH1AqvL6(0x1858);
			int index = 0;
			while (reader.Read())
			{
				// Name includes any namespace prefix, so parts[0] must match the element as
				// written, prefix included.
				if (reader.NodeType != XmlNodeType.Element || reader.Name != parts[0])
				{
					continue;
				}
				index++;
				DataRow row = table.NewRow();
				row[StringLookup.StringTable.k9XH1AqvL6(0x1830)] = index.ToString();
				row[StringLookup.StringTable.k9XH1AqvL6(0x1838)] = "";
				row[StringLookup.StringTable.k9XH1AqvL6(0x1840)] = reader.GetAttribute(parts[2]);
				table.Rows.Add(row);
			}
			reader.Close();
			return head + StringLookup.StringTable.k9XH1AqvL6(0x1864) + state + StringLookup.StringTable.k9XH1AqvL6(0x1864) + JSONHelper.JsonSerializer(table);
		}
		/// <summary>
		/// The archive is always extracted into a fresh folder first. With QDHandAreaPath set, the
		/// proxy does the conversion. Otherwise the converter object is called by reflection. An
		/// eight-string overload receives the extracted folder and all five options. If no such
		/// overload exists, a method found under another name receives the original archive path
		/// and only option1 and option2.
		/// </summary>
		public override void ConvertXML2PDF(object converter, Type converterType, string zipPath, string pdfPath, string option1, string option2, string option3, string option4, string option5, string[] extraArgs = null)
		{
			string unzipDir = context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(0x1C76);
			if (Directory.Exists(unzipDir))
			{
				Directory.Delete(unzipDir, true);
			}
			new ZipFile().UnZipFile(zipPath, unzipDir, "");
			if (!string.IsNullOrEmpty(context.QDHandAreaPath))
			{
				QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, unzipDir, pdfPath, option1, option2, option3, option4, context.XSDCheckArea, StringLookup.StringTable.k9XH1AqvL6(0x1FDC), "", "", 12000);
				if (!string.IsNullOrEmpty(info.ErrorInfo))
				{
					Golobal.Log.Error(info.ErrorInfo);
					throw new Exception(info.ErrorInfo);
				}
				return;
			}
			MethodInfo method = converterType.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x45A8), new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
			if (method != null)
			{
				method.Invoke(converter, new object[]
				{
					StringLookup.StringTable.k9XH1AqvL6(0x1FDC),
					unzipDir,
					pdfPath,
					option1,
					option2,
					option3,
					option4,
					option5
				});
			}
			else
			{
				method = converterType.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x1FC0));
				method.Invoke(converter, new object[]
				{
					StringLookup.StringTable.k9XH1AqvL6(0x1FDC),
					zipPath,
					pdfPath,
					option1,
					option2
				});
			}
		}
		/// <summary>
		/// With QDHandAreaPath set, the connection is closed, both archives are extracted into
		/// fresh folders, and the proxy runs the whole job. Otherwise these steps run in a fixed
		/// order on the same database and connection. One reader-assembly type imports the tb file,
		/// then the certificate file when a path is given. A second type imports qdFilePath. Last,
		/// the checker assembly's type runs its two methods.
		/// </summary>
		public override void CallQDCheck(string readerDllPath, string checkerDllPath, DbConnection connection, Database database, string qdFilePath, string tbFilePath, string certFilePath, string checkKey)
		{
			if (!string.IsNullOrEmpty(context.QDHandAreaPath))
			{
				connection.Close();
				string outputDir = context.TemplateTmpPath + StringLookup.StringTable.k9XH1AqvL6(0x45CC);
				string qdDir = context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(0x45DE);
				if (Directory.Exists(qdDir))
				{
					Directory.Delete(qdDir, true);
				}
				new ZipFile().UnZipFile(qdFilePath, qdDir, "");
				string tbDir = context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(0x45F8);
				if (Directory.Exists(tbDir))
				{
					Directory.Delete(tbDir, true);
				}
				new ZipFile().UnZipFile(tbFilePath, tbDir, "");
				QingBiaoInfo info = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, qdDir, tbDir, outputDir, "", false);
				if (!string.IsNullOrEmpty(info.ErrorInfo))
				{
					Golobal.Log.Error(info.ErrorInfo);
					throw new Exception(info.ErrorInfo);
				}
				return;
			}
			// The tb path is replaced by whatever ComFunction.GetEconTBFile returns, before any
			// file is read.
			tbFilePath = ComFunction.GetEconTBFile(tbFilePath);
			Assembly assembly = Assembly.LoadFile(readerDllPath);
			Type type = assembly.GetType(StringLookup.StringTable.k9XH1AqvL6(0x4612));
			object instance = Activator.CreateInstance(type);
			EventInfo errorEvent = type.GetEvent(StringLookup.StringTable.k9XH1AqvL6(0x4642));
			// The handler is looked up by name among non-public instance methods of this object's
			// runtime type. CreateDelegate throws if it is not found or if its signature does not
			// fit the event's delegate type.
			MethodInfo handlerMethod = GetType().GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x4660), BindingFlags.Instance | BindingFlags.NonPublic);
			Delegate handler = Delegate.CreateDelegate(errorEvent.EventHandlerType, this, handlerMethod);
			errorEvent.AddEventHandler(instance, handler);
			// The key property is set to checkKey before any method on this instance is called,
			// and it is set again before the certificate import.
			type.GetProperty(StringLookup.StringTable.k9XH1AqvL6(0x4686)).SetValue(instance, checkKey, null);
			MethodInfo method = type.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x4696)
				, new Type[]
				{
					typeof(string),
					typeof(string),
					typeof(Database),
					typeof(DbConnection)
				});
			method.Invoke(instance, new object[]
			{
				StringLookup.StringTable.k9XH1AqvL6(0x46A8),
				StringLookup.StringTable.k9XH1AqvL6(0x46B4),
				database,
				connection
			});
			// The byte-array overload is tried first; if it cannot be found or called, the Stream
			// overload of the same method is called instead. An error thrown inside the first
			// call is passed on rather than retried with the stream.
			try
			{
				method = type.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x46C4)
					, new Type[]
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
				method.Invoke(instance, new object[]
				{
					StringLookup.StringTable.k9XH1AqvL6(0x46A8),
					StringLookup.StringTable.k9XH1AqvL6(0x46B4),
					StringLookup.StringTable.k9XH1AqvL6(0x46B4),
					File.ReadAllBytes(tbFilePath),
					database,
					connection,
					AlvoRioQD.GetProjectInfor().XMType,
					AlvoRioQD.GetProjectInfor().BiaoDuanType
				});
			}catch (Exception ex) when (!(ex is TargetInvocationException))
			{
				method = type.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x46C4)
					, new Type[]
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
				using (FileStream fileStream = new FileStream(tbFilePath, FileMode.Open))
				{
					method.Invoke(instance, new object[]
					{
						StringLookup.StringTable.k9XH1AqvL6(0x46A8),
						StringLookup.StringTable.k9XH1AqvL6(0x46B4),
						StringLookup.StringTable.k9XH1AqvL6(0x46B4),
						fileStream,
						database,
						connection,
						AlvoRioQD.GetProjectInfor().XMType,
						AlvoRioQD.GetProjectInfor().BiaoDuanType
					});
				}
				
			}
			// The certificate import uses the same instance and method names as the tb import but
			// a different looked-up second string. It tries only the byte-array overload, with no
			// Stream fallback.
			if (!string.IsNullOrEmpty(certFilePath))
			{
				type.GetProperty(StringLookup.StringTable.k9XH1AqvL6(0x4686)).SetValue(instance, checkKey, null);
				method = type.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x4696)
					, new Type[]
					{
						typeof(string),
						typeof(string),
						typeof(Database),
						typeof(DbConnection)
					});
				method.Invoke(instance, new object[]
				{
					StringLookup.StringTable.k9XH1AqvL6(0x46A8),
					StringLookup.StringTable.k9XH1AqvL6(0x46DA),
					database,
					connection
				});
				method = type.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x46C4)
					, new Type[]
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
				method.Invoke(instance, new object[]
				{
					StringLookup.StringTable.k9XH1AqvL6(0x46A8),
					StringLookup.StringTable.k9XH1AqvL6(0x46DA),
					StringLookup.StringTable.k9XH1AqvL6(0x46DA),
					File.ReadAllBytes(certFilePath),
					database,
					connection,
					AlvoRioQD.GetProjectInfor().XMType,
					AlvoRioQD.GetProjectInfor().BiaoDuanType
				});
			}
			// A second type from the same reader assembly imports qdFilePath. It wires the same
			// handler name and sets the key the same way, but its methods take fewer arguments.
			type = assembly.GetType(StringLookup.StringTable.k9XH1AqvL6(0x46E8));
			instance = Activator.CreateInstance(type);
			EventInfo qdErrorEvent = type.GetEvent(StringLookup.StringTable.k9XH1AqvL6(0x4642));
			handlerMethod = GetType().GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x4660), BindingFlags.Instance | BindingFlags.NonPublic);
			handler = Delegate.CreateDelegate(qdErrorEvent.EventHandlerType, this, handlerMethod);
			qdErrorEvent.AddEventHandler(instance, handler);
			type.GetProperty(StringLookup.StringTable.k9XH1AqvL6(0x4686)).SetValue(instance, checkKey, null);
			method = type.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x4696)
				, new Type[]
				{
					typeof(string),
					typeof(Database),
					typeof(DbConnection)
				});
			method.Invoke(instance, new object[]
			{
				StringLookup.StringTable.k9XH1AqvL6(0x46A8),
				database,
				connection
			});
			method = type.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x46C4)
				, new Type[]
				{
					typeof(string),
					typeof(byte[]),
					typeof(Database),
					typeof(DbConnection),
					typeof(string),
					typeof(string)
				});
			method.Invoke(instance, new object[]
			{
				StringLookup.StringTable.k9XH1AqvL6(0x46A8),
				File.ReadAllBytes(qdFilePath),
				database,
				connection,
				AlvoRioQD.GetProjectInfor().XMType,
				AlvoRioQD.GetProjectInfor().BiaoDuanType
			});
			// The checker type runs only after every import above has returned. Its event is wired
			// to a different handler name, and both of its calls receive checkKey and the
			// project's XMType.
			assembly = Assembly.LoadFile(checkerDllPath);
			type = assembly.GetType(StringLookup.StringTable.k9XH1AqvL6(0x4718));
			instance = Activator.CreateInstance(type);
			EventInfo checkEvent = type.GetEvent(StringLookup.StringTable.k9XH1AqvL6(0x476A));
			handlerMethod = GetType().GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x4786), BindingFlags.Instance | BindingFlags.NonPublic);
			handler = Delegate.CreateDelegate(checkEvent.EventHandlerType, this, handlerMethod);
			checkEvent.AddEventHandler(instance, handler);
			method = type.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x47B0)
				, new Type[]
				{
					typeof(string),
					typeof(Database),
					typeof(DbConnection),
					typeof(string),
					typeof(string)
				});
			method.Invoke(instance, new object[]
			{
				StringLookup.StringTable.k9XH1AqvL6(0x46A8),
				database,
				connection,
				checkKey,
				AlvoRioQD.GetProjectInfor().XMType
			});
			method = type.GetMethod(StringLookup.StringTable.k9XH1AqvL6(0x47CE)
				, new Type[]
				{
					typeof(string),
					typeof(string),
					typeof(string),
					typeof(Database),
					typeof(DbConnection),
					typeof(string),
					typeof(string)
				});
			method.Invoke(instance, new object[]
			{
				StringLookup.StringTable.k9XH1AqvL6(0x46A8),
				StringLookup.StringTable.k9XH1AqvL6(0x46B4),
				StringLookup.StringTable.k9XH1AqvL6(0x46B4),
				database,
				connection,
				checkKey,
				AlvoRioQD.GetProjectInfor().XMType
			});
		}
		/// <summary>
		/// This overload always takes the proxy route, whatever QDHandAreaPath holds. It closes the
		/// connection, extracts the qd and tb archives into fresh folders, and runs DoQingBiao with
		/// context.QDHandAreaPath. A non-empty ErrorInfo is logged and thrown.
		/// </summary>
		public override void CallQDCheck(string readerDllPath, string checkerDllPath, DbConnection connection, Database database, string qdFilePath, string tbFilePath, string certFilePath, string checkKey, bool useHandler)
		{
			connection.Close();
			string outputDir = context.TemplateTmpPath + StringLookup.StringTable.k9XH1AqvL6(0x45CC);
			string qdDir = context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(0x45DE);
			if (Directory.Exists(qdDir))
			{
				Directory.Delete(qdDir, true);
			}
			new ZipFile().UnZipFile(qdFilePath, qdDir, "");
			string tbDir = context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(0x45F8);
			if (Directory.Exists(tbDir))
			{
				Directory.Delete(tbDir, true);
			}
			new ZipFile().UnZipFile(tbFilePath, tbDir, "");
			QingBiaoInfo info = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, qdDir, tbDir, outputDir, "", false);
			if (!string.IsNullOrEmpty(info.ErrorInfo))
			{
				Golobal.Log.Error(info.ErrorInfo);
				throw new Exception(info.ErrorInfo);
			}
		}
		/// <summary>
		/// Errors come back as one string, with each message followed by a looked-up separator; an
		/// entry whose processing throws is reported with its file name in front. Loading the main
		/// file and reading the entry attributes happen outside any try, so those failures
		/// propagate instead of being reported.
		/// </summary>
		public override string CheckQDXML(string areaFolder, string zipPath, string option1, string option2, string option3, string option4)
		{
			string result = "";
			string unzipDir = context.TemplatePath + StringLookup.StringTable.k9XH1AqvL6(0x457E);
			if (Directory.Exists(unzipDir))
			{
				Directory.Delete(unzipDir, true);
			}
			new ZipFile().UnZipFile(zipPath, unzipDir, "");
			List<string> errors = new List<string>();
			// The main schema is read from a folder for areaFolder under the application's startup
			// directory; the entry schema below comes from the same folder.
			string mainSchemaPath = Application.StartupPath + StringLookup.StringTable.k9XH1AqvL6(0x18A8) + areaFolder + StringLookup.StringTable.k9XH1AqvL6(0x4E62);
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(unzipDir + StringLookup.StringTable.k9XH1AqvL6(0x458C));
			Stream schemaStream = null;
			// Any failure while loading the schema or validating is added to the result as a
			// message, so an empty result means the main file was checked and had no errors.
			try
			{
				schemaStream = new MemoryStream(File.ReadAllBytes(mainSchemaPath));
				errors = ValidateXml(unzipDir + StringLookup.StringTable.k9XH1AqvL6(0x458C), schemaStream);
				if (errors.Count > 0)
				{
					foreach (string error in errors)
					{
						result = result + error + StringLookup.StringTable.k9XH1AqvL6(0x18D2);
					}
				}
			}
			catch (Exception ex)
			{
				result = result + ex.Message + StringLookup.StringTable.k9XH1AqvL6(0x18D2);
			}
			finally
			{
				if (schemaStream != null)
				{
					schemaStream.Close();
				}
			}
			string fileName = "";
			List<string> fileErrors = new List<string>();
			string subSchemaPath = Application.StartupPath + StringLookup.StringTable.k9XH1AqvL6(0x18A8) + areaFolder + StringLookup.StringTable.k9XH1AqvL6(0x4E92);
			Stream subSchemaStream = null;
			// Entries are found with one XPath query and, only if that matches nothing, with a
			// second one.
			XmlNodeList nodes = document.SelectNodes(StringLookup.StringTable.k9XH1AqvL6(0x481C));
			if (nodes.Count == 0)
			{
				nodes = document.SelectNodes(StringLookup.StringTable.k9XH1AqvL6(0x4D5A));
			}
			foreach (XmlNode node in nodes)
			{
				// Each entry needs both attributes. A missing one throws NullReferenceException
				// here, outside the try, and ends the whole check.
				string nodeKey = node.Attributes[StringLookup.StringTable.k9XH1AqvL6(0x1840)].Value;
				fileName = node.Attributes[StringLookup.StringTable.k9XH1AqvL6(0x48B2)].Value;
				try
				{
					string subXmlPath = unzipDir + StringLookup.StringTable.k9XH1AqvL6(0x18A8) + fileName;
					// An entry whose name resolves outside the extraction folder, for example
					// through parent-folder segments, is skipped without a message. The finally
					// block still runs and closes the previous entry's stream a second time, which
					// a MemoryStream allows.
					if (!IsInsideFolder(unzipDir, subXmlPath))
					{
						continue;
					}
					// A new schema stream is made for each entry because the finally block closes
					// each one after use.
					subSchemaStream = new MemoryStream(File.ReadAllBytes(subSchemaPath));
					fileErrors = ValidateXml(subXmlPath, subSchemaStream);
					if (fileErrors.Count > 0)
					{
						foreach (string fileError in fileErrors)
						{
							result = result + fileError + StringLookup.StringTable.k9XH1AqvL6(0x18D2);
						}
					}
				}
				catch (Exception ex)
				{
					result = result + fileName + StringLookup.StringTable.k9XH1AqvL6(0x19D4) + ex.Message + StringLookup.StringTable.k9XH1AqvL6(0x18D2);
				}
				finally
				{
					if (subSchemaStream != null)
					{
						subSchemaStream.Close();
					}
				}
			}
			return result;
		}
		private static bool IsInsideFolder(string baseDir, string path)
		{
			string root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
			string full = Path.GetFullPath(path);
			return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
		}
		/// <summary>
		/// Builds a location for each message by walking from the failing node up through its
		/// ancestors, with each name followed by a looked-up separator; an attribute is replaced by
		/// its owner element first. The walk reaches the XmlDocument itself, whose Name is
		/// "#document". A looked-up prefix is then removed when present, and trailing backslashes
		/// are trimmed. Warnings are recorded as well as errors, because severity is not checked.
		/// When no node is found, only the message is kept.
		/// </summary>
		private void OnValidationError(object sender, ValidationEventArgs e)
		{
			string path = "";
			if (e.Exception is XmlSchemaValidationException)
			{
				object source = ((XmlSchemaValidationException)e.Exception).SourceObject;
				XmlNode node = null;
				if (source is XmlAttribute)
				{
					node = (source as XmlAttribute).OwnerElement;
				}
				else
				{
					if (source is XmlNode)
					{
						node = source as XmlNode;
					}
				}
				while (node != null)
				{
					path = node.Name + StringLookup.StringTable.k9XH1AqvL6(0x18A8) + path;
					node = node.ParentNode;
				}
				if (path.StartsWith(StringLookup.StringTable.k9XH1AqvL6(0x19BE)))
				{
					path = path.Substring(StringLookup.StringTable.k9XH1AqvL6(0x19BE).Length);
				}
				path = path.TrimEnd(new char[] { '\\' });
			}
			string message = "";
			if (!string.IsNullOrEmpty(path))
			{
				message = path + StringLookup.StringTable.k9XH1AqvL6(0x19D4) + e.Message;
			}
			else
			{
				message = e.Message;
			}
			validationErrors.Add(message);
		}
		/// <summary>
		/// Loads the file with no resolver and builds a schema set from the stream, with DTDs
		/// allowed but no external resolution. It then validates the loaded document so that
		/// OnValidationError fills validationErrors. The stream is read from its current position,
		/// and because null is passed, the schema's own target namespace is used.
		/// </summary>
		public List<string> ValidateXml(string xmlPath, Stream schemaStream)
		{
			validationErrors.Clear();
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(xmlPath);
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ProhibitDtd = false;
			settings.XmlResolver = null;
			using (XmlReader schemaReader = XmlReader.Create(schemaStream, settings))
			{
				XmlSchemaSet schemas = new XmlSchemaSet();
				schemas.Add(null, schemaReader);
				document.Schemas = schemas;
				validationErrors.Clear();
				document.Validate(new ValidationEventHandler(OnValidationError));
			}
			// The file is then read through once more with a plain reader; any XmlException from
			// that read propagates, and the collected messages are not returned.
			XmlReader reader = XmlReader.Create(xmlPath);
			while (reader.Read())
			{
				if (reader.IsStartElement())
				{
					reader.Read();
				}
			}
			reader.Close();
			return validationErrors;
		}
	}
}
