/*
 * Checks an imported bill file and builds data from it for the host, through overrides of
 * ImportCheckBase. QDImportCheck scans the file for one element's attribute and turns its value
 * into a message. GenDQTable turns elements named by a '|'-separated setting into a numbered table
 * serialized as JSON. CheckQDXML either hands checking to ZtbQingBiaoProxy or validates a template
 * and every file it lists against schemas under the startup folder. ValidateAgainstSchema and
 * OnValidationError share the validationErrors field: each validation clears it, and the handler
 * appends one message per schema error.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using QingBiaoCore;

namespace QdImportChangZhou
{
	[AreaIdent("ydbx", "DQChangZhouE", "", "", "", "")]
    class ChangZhouQdValidator : ImportCheckBase
    {
		/// <summary>
		/// The path is first resolved through ComFunction.GetEconTBFile, and the whole file is
		/// read, so when the element occurs more than once the attribute of its last occurrence
		/// decides the result.
		/// </summary>
		public override string QDImportCheck(string XMLPath, string ZBQDPath = "")
		{
			XMLPath = ComFunction.GetEconTBFile(XMLPath);
			string result;
			try
			{
				var str = "";
				var reader = XmlReader.Create(XMLPath);
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element && reader.Name == StringLookup.StringTable.GetString(5838))
					{
						str = reader.GetAttribute(StringLookup.StringTable.GetString(5880));
					}
				}
				reader.Close();
				var text = "";
				// A value equal to table entry 6112 means nothing to report, and the empty string
				// is returned.
				if (str == StringLookup.StringTable.GetString(6112))
				{
					result = "";
				}
				else
				{
					// Any other value is wrapped between entries 6118 and 6132. For example, "3"
					// gives entry 6118 + entry 6036 + entry 6132, while a value outside "0" to "8"
					// leaves the middle part empty.
					switch (str)
					{
						case "0":
							text = StringLookup.StringTable.GetString(6006);
							break;
						case "1":
							text = StringLookup.StringTable.GetString(6016);
							break;
						case "2":
							text = StringLookup.StringTable.GetString(6026);
							break;
						case "3":
							text = StringLookup.StringTable.GetString(6036);
							break;
						case "4":
							text = StringLookup.StringTable.GetString(6618);
							break;
						case "5":
							text = StringLookup.StringTable.GetString(6068);
							break;
						case "6":
							text = StringLookup.StringTable.GetString(6080);
							break;
						case "7":
							text = StringLookup.StringTable.GetString(6090);
							break;
						case "8":
							text = StringLookup.StringTable.GetString(6102);
							break;
						default:
							text = "";
							break;
					}
					if (str != StringLookup.StringTable.GetString(6112))
					{
						result = StringLookup.StringTable.GetString(6118) + text + StringLookup.StringTable.GetString(6132);
					}
					else
					{
						result = "";
					}
				}
			}
			catch
			{
				// Any failure while opening or reading the file, such as a missing file or
				// malformed XML, yields the fixed message at entry 6162 instead of an exception.
				result = StringLookup.StringTable.GetString(6162);
			}
			return result;
		}
		/// <summary>
		/// With no setting from ComFunction.GetEconGCInfo the base implementation builds the table;
		/// otherwise the file at qdPath is read directly.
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
				string text3 = "";
				string text4 = "";
				var dataTable = new DataTable(StringLookup.StringTable.GetString(6180));
				dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6192)));
				dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6200)));
				dataTable.Columns.Add(new DataColumn(StringLookup.StringTable.GetString(6208)));
				// The setting holds an element name, then two attribute names whose values fill
				// the second and third columns. For "A|b|c" with three A elements, the rows are
				// numbered 1, 2 and 3 in document order. A setting with fewer than three parts
				// throws once a matching element is found.
				string[] parts = econGCInfo.Split('|');
				var reader = XmlReader.Create(qdPath);
				text3 = StringLookup.StringTable.GetString(6220);
				text4 = StringLookup.StringTable.GetString(6232);
				int rowNumber = 0;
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
				// The result joins entries 6220 and 6232 and the JSON of the table, with entry
				// 6244 between each.
				result = text3 + StringLookup.StringTable.GetString(6244) + text4 + StringLookup.StringTable.GetString(6244) + JSONHelper.JsonSerializer(dataTable);
			}
			return result;
		}
		/// <summary>
		/// When a hand-area path is set, checking goes to ZtbQingBiaoProxy.CheckQDXSD, using the
		/// node from the hash table or, if none, entry 6292. A non-empty ErrorInfo is logged and
		/// thrown; otherwise its Message is returned.
		/// </summary>
		public override string CheckQDXML(string oldCheckXMLDir, string qdTemplateFileName, string FileID, string QDFileName, string ZBFileName, string SignType)
		{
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
				// The template sits at a fixed name under context.TemplatePath. Both schema paths
				// are built from the startup folder, oldCheckXMLDir and FileID, and differ only in
				// their last part: 6692 for the template and 6714 for listed files.
				string templateFile = context.TemplatePath + StringLookup.StringTable.GetString(6632);
				string errorLog = "";
				string templateDir = Path.GetDirectoryName(templateFile);
				string templateSchemaPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + oldCheckXMLDir + StringLookup.StringTable.GetString(6680) + FileID + StringLookup.StringTable.GetString(6692);
				var xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				// Loading happens outside any try, so a missing or malformed template throws to
				// the caller.
				xmlDocument.Load(templateFile);
				Stream stream = null;
				try
				{
					// Schema and validation failures are appended to errorLog rather than thrown,
					// so one bad step does not stop the checks of the listed files.
					stream = new MemoryStream(File.ReadAllBytes(templateSchemaPath));
					List<string> errors = this.ValidateAgainstSchema(templateFile, stream);
					if (errors.Count > 0)
					{
						foreach (string error in errors)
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
				string listedFile = "";
				string fileSchemaPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + oldCheckXMLDir + StringLookup.StringTable.GetString(6680) + FileID + StringLookup.StringTable.GetString(6714);
				Stream stream2 = null;
				// Each node selected by the XPath at entry 6396 names a file in its attribute
				// 6512, taken relative to the template's directory.
				foreach (XmlNode xmlNode in xmlDocument.SelectNodes(StringLookup.StringTable.GetString(6396)))
				{
					string value = xmlNode.Attributes[StringLookup.StringTable.GetString(6208)].Value;
					listedFile = xmlNode.Attributes[StringLookup.StringTable.GetString(6512)].Value;
					try
					{
						// The schema file is read again for each listed file because each
						// validation consumes its stream.
						stream2 = new MemoryStream(File.ReadAllBytes(fileSchemaPath));
						List<string> fileErrors = this.ValidateAgainstSchema(templateDir + StringLookup.StringTable.GetString(6312) + listedFile, stream2);
						if (fileErrors.Count > 0)
						{
							foreach (string error in fileErrors)
							{
								errorLog = errorLog + error + StringLookup.StringTable.GetString(6354);
							}
						}
					}
					catch (Exception ex)
					{
						// A failure for one listed file is logged with that file's name in front,
						// and the loop moves on.
						errorLog = errorLog + listedFile + StringLookup.StringTable.GetString(6612) + ex.Message + StringLookup.StringTable.GetString(6354);
					}
					finally
					{
						if (stream2 != null)
						{
							stream2.Close();
						}
					}
				}
				// An empty log means the template and all listed files passed.
				result = errorLog;
			}
			return result;
		}
		/// <summary>
		/// Gives each schema error a location built by walking from the failing node up through its
		/// parents, joining names with entry 6312. An error on an attribute is placed at its owning
		/// element. A leading entry 6590 and trailing backslashes are then removed, and errors
		/// without a node keep only their message.
		/// </summary>
		private void OnValidationError(object sender, ValidationEventArgs e)
		{
			string path = "";
			if (e.Exception is XmlSchemaValidationException)
			{
				object sourceObject = ((XmlSchemaValidationException)e.Exception).SourceObject;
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
			string errorInfo = "";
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
		/// <summary>
		/// Loads xsdFile as the XML document to check and reads the schema from stream. The result
		/// is the shared field itself, so the next call clears what a caller still holds.
		/// </summary>
		public List<string> ValidateAgainstSchema(string xsdFile, Stream stream)
		{
			this.validationErrors.Clear();
			var xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(xsdFile);
			var xmlReaderSettings = new XmlReaderSettings();
			// DTDs are allowed in the schema stream, and the null resolver keeps the reader from
			// fetching external resources.
			xmlReaderSettings.ProhibitDtd = false;
			xmlReaderSettings.XmlResolver = null;
			using (var xmlReader = XmlReader.Create(stream, xmlReaderSettings))
			{
				var xmlSchemaSet = new XmlSchemaSet();
				// A null namespace lets the schema's own targetNamespace be used.
				xmlSchemaSet.Add(null, xmlReader);
				xmlDocument.Schemas = xmlSchemaSet;
				this.validationErrors.Clear();
				// Because a handler is passed, Validate reports each problem through
				// OnValidationError instead of throwing, so every error found ends up in the list.
				xmlDocument.Validate(this.OnValidationError);
			}
			XmlReader documentReader = XmlReader.Create(xsdFile);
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
		public ChangZhouQdValidator()
		{
			this.validationErrors = new List<string>();
		}
		private List<string> validationErrors;
	}
}
