/*
 * Checks an imported bill file and builds data from it for the host, through overrides of
 * ImportCheckBase. QDImportCheck reads two element attributes in one pass: one goes through the
 * native StringSet function and may reject the file early, and the other is turned into a message.
 * GenDQTable turns elements named by a '|'-separated setting into a numbered table serialized as
 * JSON. CheckQDXML either hands checking to ZtbQingBiaoProxy or validates the template and each
 * file it lists against two fixed schemas under the startup folder. ValidateAgainstSchema clears
 * the shared validationErrors list, and OnValidationError appends one message per schema error.
 */
using Alvorio.ZTB.QingBiao.Common;
using AlvorioXSDCheck;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using QingBiaoCore;
namespace QdImportEllaRel
{
	[AreaIdent("ellarelydbx", "DQEllaRel", "", "4", "", "")]
    class EllaRelQdValidator : ImportCheckBase
    {
		/// <summary>
		/// Takes a string and returns a pointer to an ANSI string, which QDImportCheck reads with
		/// Marshal.PtrToStringAnsi.
		/// </summary>
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string p0);
		/// <summary>
		/// After the path is resolved with ComFunction.GetEconTBFile, the whole file is read in one
		/// pass, so for either element its last occurrence wins.
		/// </summary>
		public override string QDImportCheck(string o, string s = "")
		{
			o = ComFunction.GetEconTBFile(o);
			var text = "";
			try
			{
				var str = "";
				var reader = XmlReader.Create(o);
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == StringLookup.StringTable.GetString(5804))
					{
						// A failing native call is ignored, leaving text as it was, which is empty
						// if no earlier element succeeded.
						try
						{
							text = Marshal.PtrToStringAnsi(StringSet(reader.GetAttribute(StringLookup.StringTable.GetString(5828))));
						}
						catch
						{
						}
					}
					if (reader.NodeType == XmlNodeType.Element && reader.Name == StringLookup.StringTable.GetString(5838))
					{
						str = reader.GetAttribute(StringLookup.StringTable.GetString(5880));
					}
				}
				reader.Close();
				// If text contains entry 5900, only its first ';' field, with entry 5906 removed,
				// is checked for entry 5912. When that matches, fields 2 and 3 must both be
				// non-empty. For "x;y;;z", field 2 is empty, and a text with fewer than four
				// fields throws inside the try, so either case returns entry 5944.
				if (text.Contains(StringLookup.StringTable.GetString(5900)))
				{
					if (text.Replace(StringLookup.StringTable.GetString(5906), "").Split(';')[0].Contains(StringLookup.StringTable.GetString(5912)))
					{
						try
						{
							if (string.IsNullOrEmpty(text.Split(';')[2]) || string.IsNullOrEmpty(text.Split(';')[3]))
							{
								return StringLookup.StringTable.GetString(5944);
							}
						}
						catch
						{
							return StringLookup.StringTable.GetString(5944);
						}
					}
				}
				else if (text.Replace(StringLookup.StringTable.GetString(5906), "").Contains(StringLookup.StringTable.GetString(5912)))
				{
					// Without entry 5900, the whole text with entry 5906 removed is searched for
					// entry 5912, and a match rejects the file at once.
					return StringLookup.StringTable.GetString(5944);
				}
				var text2 = "";
				// A value equal to entry 6112 returns the empty string. Any other value is wrapped
				// between entries 6118 and 6132; for example, "4" gives 6118 + 6050 + 6132, and
				// unlisted values leave the middle part empty.
				var flag = str == StringLookup.StringTable.GetString(6112);
				string result;
				if (flag)
				{
					result = "";
				}
				else
				{
					switch (str)
					{
						case "0":
							text2 = StringLookup.StringTable.GetString(6006);
							break;
						case "1":
							text2 = StringLookup.StringTable.GetString(6016);
							break;
						case "2":
							text2 = StringLookup.StringTable.GetString(6026);
							break;
						case "3":
							text2 = StringLookup.StringTable.GetString(6036);
							break;
						case "4":
							text2 = StringLookup.StringTable.GetString(6050);
							break;
						case "5":
							text2 = StringLookup.StringTable.GetString(6068);
							break;
						case "6":
							text2 = StringLookup.StringTable.GetString(6080);
							break;
						case "7":
							text2 = StringLookup.StringTable.GetString(6090);
							break;
						case "8":
							text2 = StringLookup.StringTable.GetString(6102);
							break;
						default:
							text2 = "";
							break;
					}
					var flag2 = str != StringLookup.StringTable.GetString(6112);
					if (flag2)
					{
						result = StringLookup.StringTable.GetString(6118) + text2 + StringLookup.StringTable.GetString(6132);
					}
					else
					{
						result = "";
					}
				}
				return result;
			}
			catch
			{
				// Any failure while opening or reading the file returns entry 6162 instead of
				// throwing.
				return StringLookup.StringTable.GetString(6162);
			}
		}
		/// <summary>
		/// With no setting, the base class builds the table. Otherwise elements named by parts[0]
		/// become rows numbered from 1 in document order, with attributes parts[1] and parts[2] in
		/// the other two columns.
		/// </summary>
		public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
		{
			string econGCInfo = ComFunction.GetEconGCInfo();
			string result;
			if (string.IsNullOrEmpty(econGCInfo))
			{
				result = base.GenDQTable(dllPath, qdPath, XMType);
			}
			else
			{
				var text3 = "";
				var text4 = "";
				var dataTable = new DataTable(StringLookup.StringTable.GetString(6180));
				dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6192)));
				dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6200)));
				dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6208)));
				// A setting with fewer than three '|' parts throws once a matching element is
				// found, since parts[1] and parts[2] are read unchecked.
				var parts = econGCInfo.Split('|');
				var reader = XmlReader.Create(qdPath);
				text3 = StringLookup.StringTable.GetString(6220);
				text4 = StringLookup.StringTable.GetString(6232);
				var rowNumber = 0;
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == parts[0])
					{
						rowNumber++;
						var dataRow = dataTable.NewRow();
						dataRow[StringLookup.StringTable.GetString(6192)] = rowNumber.ToString();
						dataRow[StringLookup.StringTable.GetString(6200)] = reader.GetAttribute(parts[1]);
						dataRow[StringLookup.StringTable.GetString(6208)] = reader.GetAttribute(parts[2]);
						dataTable.Rows.Add(dataRow);
					}
				}
				reader.Close();
				// Entries 6220 and 6232 and the JSON are joined with entry 6244 between each.
				result = text3 + StringLookup.StringTable.GetString(6244) + text4 + StringLookup.StringTable.GetString(6244) + JSONHelper.JsonSerializer(dataTable);
			}
			return result;
		}
		/// <summary>
		/// A set hand-area path sends checking to ZtbQingBiaoProxy, which logs and throws when it
		/// reports ErrorInfo; otherwise qdTemplateFileName itself is the template to validate.
		/// </summary>
		public override string CheckQDXML(string oldCheckXMLDir, string qdTemplateFileName, string FileID, string QDFileName, string ZBFileName, string SignType)
		{
			string errorLog = "";
			string result;
			if (!string.IsNullOrEmpty(context.QDHandAreaPath))
			{
				context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
				var ztbQingBiaoProxy = new ZtbQingBiaoProxy();
				QingBiaoInfo qingBiaoInfo;
				if (string.IsNullOrEmpty(context.CustomNode))
				{
					qingBiaoInfo = ztbQingBiaoProxy.CheckQDXSD(context.QDHandAreaPath, qdTemplateFileName, StringLookup.StringTable.GetString(6292));
				}
				else
				{
					qingBiaoInfo = ztbQingBiaoProxy.CheckQDXSD(context.QDHandAreaPath, qdTemplateFileName, context.CustomNode);
				}
				if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
				{
					Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
					throw new Exception(qingBiaoInfo.ErrorInfo);
				}
				result = qingBiaoInfo.Message;
			}
			else
			{
				// Listed files are looked up relative to the template's folder.
				var templateDir = Path.GetDirectoryName(qdTemplateFileName);
				try
				{
					var xmlDocument = new XmlDocument();
					xmlDocument.XmlResolver = null;
					xmlDocument.Load(qdTemplateFileName);
					// Both schema paths depend only on the startup folder and oldCheckXMLDir,
					// ending in entries 6318 and 6360; FileID plays no part here.
					var templateSchemaPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + oldCheckXMLDir + StringLookup.StringTable.GetString(6318);
					var errors = new List<string>();
					Stream stream = null;
					try
					{
						// Validation errors and exceptions are appended, each followed by entry
						// 6354, so later files are still checked after a failure.
						stream = new MemoryStream(File.ReadAllBytes(templateSchemaPath));
						errors = ValidateAgainstSchema(qdTemplateFileName, stream);
						if (errors.Count > 0)
						{
							foreach (var error in errors)
							{
								errorLog = errorLog + error + StringLookup.StringTable.GetString(6354);
							}
						}
					}
					catch (Exception ex)
					{
						errorLog = errorLog + ex.Message + StringLookup.StringTable.GetString(6354);
					}
					finally
					{
						if (stream != null)
						{
							stream.Close();
						}
					}
					var listedFile = "";
					var fileErrors = new List<string>();
					var fileSchemaPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + oldCheckXMLDir + StringLookup.StringTable.GetString(6360);
					Stream stream2 = null;
					// Each node selected by entry 6396's XPath names a file in attribute 6512. The
					// schema is read anew each time because validation consumes the stream.
					foreach (XmlNode xmlNode in xmlDocument.SelectNodes(StringLookup.StringTable.GetString(6396)))
					{
						var value = xmlNode.Attributes[StringLookup.StringTable.GetString(6208)].Value;
						listedFile = xmlNode.Attributes[StringLookup.StringTable.GetString(6512)].Value;
						try
						{
							stream2 = new MemoryStream(File.ReadAllBytes(fileSchemaPath));
							fileErrors = ValidateAgainstSchema(templateDir + StringLookup.StringTable.GetString(6312) + listedFile, stream2);
							if (fileErrors.Count > 0)
							{
								foreach (var error in fileErrors)
								{
									errorLog = errorLog + error + StringLookup.StringTable.GetString(6354);
								}
							}
						}
						catch (Exception ex)
						{
							// The exception message is appended without the listed file's name, so
							// such an entry does not say which file failed.
							errorLog = errorLog + ex.Message + StringLookup.StringTable.GetString(6354);
						}
						finally
						{
							if (stream2 != null)
							{
								stream2.Close();
							}
						}
					}
				}
				catch (Exception)
				{
					// A failure outside the inner tries, such as the template not loading or a
					// listed node lacking attribute 6512, discards everything logged so far and
					// returns entry 6538.
					errorLog = StringLookup.StringTable.GetString(6538);
				}
				result = errorLog;
			}
			return result;
		}
		/// <summary>
		/// Validates the file at xsdFile against the schema read from stream, collecting every
		/// error through OnValidationError instead of throwing. The returned list is the shared
		/// field, which the next call empties.
		/// </summary>
		public List<string> ValidateAgainstSchema(string xsdFile, Stream stream)
		{
			this.validationErrors.Clear();
			var xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(xsdFile);
			var readerSettings = new XmlReaderSettings();
			// DTDs are accepted in the schema, and the null resolver stops external fetches.
			readerSettings.ProhibitDtd = false;
			readerSettings.XmlResolver = null;
			using (var xmlReader = XmlReader.Create(stream, readerSettings))
			{
				var xmlSchemaSet = new XmlSchemaSet();
				xmlSchemaSet.Add(null, xmlReader);
				xmlDocument.Schemas = xmlSchemaSet;
				this.validationErrors.Clear();
				// With a handler given, Validate reports problems through it rather than throwing
				// XmlSchemaValidationException.
				xmlDocument.Validate(this.OnValidationError);
			}
			var documentReader = XmlReader.Create(xsdFile);
			while (documentReader.Read())
			{
				if (documentReader.IsStartElement())
				{
					documentReader.Read();
				}
			}
			documentReader.Close();
			return this.validationErrors;
		}
		/// <summary>
		/// Builds each entry as location + entry 6612 + message. The location walks from the
		/// failing node to the root, and attribute errors use their owner element. The prefix 6590
		/// and trailing backslashes are removed, and exceptions that are not
		/// XmlSchemaValidationException keep only their message.
		/// </summary>
		private void OnValidationError(object sender, ValidationEventArgs e)
		{
			var path = "";
			if (e.Exception is XmlSchemaValidationException)
			{
				var sourceObject = ((XmlSchemaValidationException)e.Exception).SourceObject;
				XmlNode xmlNode = null;
				if (sourceObject is XmlAttribute)
				{
					xmlNode = (sourceObject as XmlAttribute).OwnerElement;
				}
				else
				{
					if (sourceObject is XmlNode)
					{
						xmlNode = (sourceObject as XmlNode);
					}
				}
				while (xmlNode != null)
				{
					path = xmlNode.Name + StringLookup.StringTable.GetString(6312) + path;
					xmlNode = xmlNode.ParentNode;
				}
				if (path.StartsWith(StringLookup.StringTable.GetString(6590)))
				{
					path = path.Substring(StringLookup.StringTable.GetString(6590).Length);
				}
				path = path.TrimEnd(new char[]
				{
					'\\'
				});
			}
			var errorInfo = "";
			if (!string.IsNullOrEmpty(path))
			{
				errorInfo = path + StringLookup.StringTable.GetString(6612) + e.Message;
			}
			else
			{
				errorInfo = e.Message;
			}
			this.validationErrors.Add(errorInfo);
		}
		public EllaRelQdValidator()
		{
			this.validationErrors = new List<string>();
		}
		private List<string> validationErrors;
	}
}
