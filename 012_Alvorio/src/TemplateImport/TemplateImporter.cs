/*
 * Checks an imported qd package against a template package and validates the template's XML
 * against schema files on disk. QDImportCheck and CheckQDXML both work on the fixed archive
 * TemplatePath\tmp\file.qdp. Each time, they delete TemplatePath\Temp, extract the archive there
 * and then read Temp\0.xml. The qd file itself is extracted separately into TemplatePath\QDID.
 * ValidateXmlAgainstSchema and OnValidationError share the validationErrors list, which is filled
 * during schema validation. Both checks return an empty string on success, and otherwise a message
 * or a set of error lines joined by line breaks.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

namespace TemplateImport
{
	[AreaIdent("445", "", "", "1", "", "")]
	internal class TemplateImporter : QingBiaoCore.ImportCheckBase
	{
		/// <summary>
		/// OnValidationError fills this list during a ValidateXmlAgainstSchema call, and that
		/// method returns this same instance. A list it returned is therefore emptied by the next
		/// call and must be read before then.
		/// </summary>
		private List<string> validationErrors = new List<string>();

		[System.Runtime.InteropServices.DllImport("StringCal.Dll")]
		public static extern IntPtr StringSet(string text);

		/// <summary>
		/// Reads the project code and business type from qdFile. For business types B01, B00 and
		/// B05 it returns a fixed message at once. For any other type it compares the project code
		/// with the one in the template package, and an empty result means the codes match.
		/// </summary>
		public override string QDImportCheck(string qdFile, string filePath = "")
		{
			string result = "";
			// The helper joins code and type with ★, so projectInfo[0] is the project code and
			// projectInfo[1] is the business type. For example, "P1★B02" falls through the switch
			// to the package comparison.
			string[] projectInfo = GetProjectCodeAndBusinessType(qdFile).Split('★');
			switch (projectInfo[1])
			{
			case "B01":
				{
					result = "区县财政局主管";
					return result;
				}
			case "B00":
			case "B05":
				{
					result = "区县自然资源和规划局主管";
					return result;
				}
			}
			// Temp is removed before extraction so that files from an earlier package cannot
			// remain beside the new 0.xml.
			string tempDir = context.TemplatePath + "\\Temp";
			if (Directory.Exists(tempDir))
			{
				Directory.Delete(tempDir, true);
			}
			// The incoming filePath is replaced here, so the package compared is always the fixed
			// one under TemplatePath.
			filePath = context.TemplatePath + "\\tmp\\file.qdp";
			new ZipFile().UnZipFile(filePath, tempDir);
			filePath = tempDir + "\\0.xml";
			if (File.Exists(filePath))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(filePath);
				if (xmlDocument.SelectSingleNode("tzgg_gc_qd").Attributes["projectcode"].Value.ToString() != projectInfo[0])
				{
					result = "项目编码不匹配！";
					return result;
				}
			}
			else
			{
				// When the extracted package lacks 0.xml, the check returns a fixed message
				// instead of throwing.
				result = "文档未包含核心XML";
			}
			return result;
		}

		/// <summary>
		/// Validates Temp\0.xml against the main schema. It then validates each file named by a
		/// root/Children/Child element against the Child schema, and each root/TableFiles/TableFile
		/// file against the Table schema. Every error is appended as its own line.
		/// </summary>
		public override string CheckQDXML(string xsdName, string filePath, string xmlPath, string biaoDuanCode, string biaoDuanType, string qdFile)
		{
			string result = "";
			string tempDir = context.TemplatePath + "\\Temp";
			// GetTemplateProjectCode re-extracts the package into Temp, and the steps below read
			// that extraction. When the code is 445, schemas with the _445 suffix are used: for
			// xsdName QD these are QD_445.xsd.xml, QD_445_Child.xsd.xml and QD_445_Table.xsd.xml,
			// in place of QD.xsd.xml, QD_Child.xsd.xml and QD_Table.xsd.xml.
			if (GetTemplateProjectCode() == "445")
			{
				Stream mainSchema = new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\" + xsdName + "_445.xsd.xml"));
				List<string> mainErrors = ValidateXmlAgainstSchema(tempDir + "\\0.xml", mainSchema);
				if (mainErrors.Count > 0)
				{
					foreach (string error in mainErrors)
					{
						result = result + error + "\r\n";
					}
				}
				string childFile = "";
				List<string> childErrors = new List<string>();
				string childSchemaPath = Application.StartupPath + "\\" + xsdName + "_445_Child.xsd.xml";
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(tempDir + "\\0.xml");
				Stream childSchema = null;
				foreach (XmlNode childNode in xmlDocument.SelectNodes("root/Children/Child"))
				{
					// The code and file attributes are read outside the try. A Child element
					// lacking either attribute therefore throws out of the whole check instead of
					// adding an error line.
					_ = childNode.Attributes["code"].Value;
					childFile = childNode.Attributes["file"].Value;
					try
					{
						// A fresh stream is built for each child because loading the schema reads
						// the stream to its end, which would leave nothing for the next file.
						childSchema = new MemoryStream(File.ReadAllBytes(childSchemaPath));
						// ResolvePackageFile throws for a name that leads outside Temp. The catch
						// below turns that, like any load or parse error, into one line naming the
						// file, and the loop then goes on with the next child.
						childErrors = ValidateXmlAgainstSchema(ResolvePackageFile(tempDir, childFile), childSchema);
						if (childErrors.Count > 0)
						{
							foreach (string error in childErrors)
							{
								result = result + error + "\r\n";
							}
						}
					}
					catch (Exception ex)
					{
						result = result + childFile + "：" + ex.Message + "\r\n";
					}
					finally
					{
						// This closes the stream of the current iteration. If File.ReadAllBytes
						// threw, it closes the previous iteration's stream a second time, which a
						// MemoryStream allows.
						childSchema?.Close();
					}
				}
				string tableFile = "";
				List<string> tableErrors = new List<string>();
				string tableSchemaPath = Application.StartupPath + "\\" + xsdName + "_445_Table.xsd.xml";
				Stream tableSchema = null;
				// Table files follow the same pattern as the child files, using the Table schema
				// and adding their own per-file error lines.
				foreach (XmlNode tableNode in xmlDocument.SelectNodes("root/TableFiles/TableFile"))
				{
					_ = tableNode.Attributes["code"].Value;
					tableFile = tableNode.Attributes["file"].Value;
					try
					{
						tableSchema = new MemoryStream(File.ReadAllBytes(tableSchemaPath));
						tableErrors = ValidateXmlAgainstSchema(ResolvePackageFile(tempDir, tableFile), tableSchema);
						if (tableErrors.Count > 0)
						{
							foreach (string error in tableErrors)
							{
								result = result + error + "\r\n";
							}
						}
					}
					catch (Exception ex)
					{
						result = result + tableFile + "：" + ex.Message + "\r\n";
					}
					finally
					{
						tableSchema?.Close();
					}
				}
			}
			else
			{
				// These are the same three validation passes as above, but with schema files named
				// without the _445 suffix.
				Stream mainSchema = new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\" + xsdName + ".xsd.xml"));
				List<string> mainErrors = ValidateXmlAgainstSchema(tempDir + "\\0.xml", mainSchema);
				if (mainErrors.Count > 0)
				{
					foreach (string error in mainErrors)
					{
						result = result + error + "\r\n";
					}
				}
				string childFile = "";
				List<string> childErrors = new List<string>();
				string childSchemaPath = Application.StartupPath + "\\" + xsdName + "_Child.xsd.xml";
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(tempDir + "\\0.xml");
				Stream childSchema = null;
				foreach (XmlNode childNode in xmlDocument.SelectNodes("root/Children/Child"))
				{
					_ = childNode.Attributes["code"].Value;
					childFile = childNode.Attributes["file"].Value;
					try
					{
						childSchema = new MemoryStream(File.ReadAllBytes(childSchemaPath));
						childErrors = ValidateXmlAgainstSchema(ResolvePackageFile(tempDir, childFile), childSchema);
						if (childErrors.Count > 0)
						{
							foreach (string error in childErrors)
							{
								result = result + error + "\r\n";
							}
						}
					}
					catch (Exception ex)
					{
						result = result + childFile + "：" + ex.Message + "\r\n";
					}
					finally
					{
						childSchema?.Close();
					}
				}
				string tableFile = "";
				List<string> tableErrors = new List<string>();
				string tableSchemaPath = Application.StartupPath + "\\" + xsdName + "_Table.xsd.xml";
				Stream tableSchema = null;
				foreach (XmlNode tableNode in xmlDocument.SelectNodes("root/TableFiles/TableFile"))
				{
					_ = tableNode.Attributes["code"].Value;
					tableFile = tableNode.Attributes["file"].Value;
					try
					{
						tableSchema = new MemoryStream(File.ReadAllBytes(tableSchemaPath));
						tableErrors = ValidateXmlAgainstSchema(ResolvePackageFile(tempDir, tableFile), tableSchema);
						if (tableErrors.Count > 0)
						{
							foreach (string error in tableErrors)
							{
								result = result + error + "\r\n";
							}
						}
					}
					catch (Exception ex)
					{
						result = result + tableFile + "：" + ex.Message + "\r\n";
					}
					finally
					{
						tableSchema?.Close();
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Extracts qdFile into TemplatePath\QDID, replacing any earlier contents, and reads the
		/// tzgg_gc_qd root of its 0.xml. It returns projectcode and businessType joined by ★, for
		/// example "P1★B01". A missing 0.xml, root or attribute throws.
		/// </summary>
		private string GetProjectCodeAndBusinessType(string qdFile)
		{
			string unzipDir = context.TemplatePath + "\\QDID";
			if (Directory.Exists(unzipDir))
			{
				Directory.Delete(unzipDir, true);
			}
			new ZipFile().UnZipFile(qdFile, unzipDir);
			string xmlPath = unzipDir + "\\0.xml";
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(xmlPath);
			XmlNode xmlNode = xmlDocument.SelectSingleNode("tzgg_gc_qd");
			string businessType = xmlNode.Attributes["businessType"].Value.ToString();
			return xmlNode.Attributes["projectcode"].Value.ToString() + "★" + businessType;
		}

		/// <summary>
		/// Re-extracts the template package into Temp and returns the projectcode of its tzgg_gc_qd
		/// root. It returns an empty string when the package has no 0.xml.
		/// </summary>
		private string GetTemplateProjectCode()
		{
			string result = "";
			string tempDir = context.TemplatePath + "\\Temp";
			if (Directory.Exists(tempDir))
			{
				Directory.Delete(tempDir, true);
			}
			string xmlPath = context.TemplatePath + "\\tmp\\file.qdp";
			new ZipFile().UnZipFile(xmlPath, tempDir);
			xmlPath = tempDir + "\\0.xml";
			if (File.Exists(xmlPath))
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.XmlResolver = null;
				xmlDocument.Load(xmlPath);
				result = xmlDocument.SelectSingleNode("tzgg_gc_qd").Attributes["projectcode"].Value.ToString();
			}
			return result;
		}

		/// <summary>
		/// Resolves fileName against baseDir and throws IOException unless the result stays inside
		/// baseDir, comparing without regard to case. The added trailing backslash stops a sibling
		/// such as C:\T\Temp2 from passing as C:\T\Temp. For example, with baseDir C:\T\Temp,
		/// a\b.xml gives C:\T\Temp\a\b.xml, while ..\x.xml gives C:\T\x.xml and throws.
		/// </summary>
		private static string ResolvePackageFile(string baseDir, string fileName)
		{
			string basePath = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + "\\";
			string fullPath = Path.GetFullPath(baseDir + "\\" + fileName);
			if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
			{
				throw new IOException("文件路径超出临时目录：" + fileName);
			}
			return fullPath;
		}

		/// <summary>
		/// Loads the XML into a DOM, builds a schema set from schemaStream and validates the DOM,
		/// so OnValidationError receives each issue together with its source node. The schema
		/// reader is disposed, but schemaStream is left for the caller to close.
		/// </summary>
		public List<string> ValidateXmlAgainstSchema(string xmlPath, Stream schemaStream)
		{
			validationErrors.Clear();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(xmlPath);
			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
			xmlReaderSettings.ProhibitDtd = false;
			xmlReaderSettings.XmlResolver = null;
			using (XmlReader schemaDocument = XmlReader.Create(schemaStream, xmlReaderSettings))
			{
				XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
				xmlSchemaSet.Add(null, schemaDocument);
				xmlDocument.Schemas = xmlSchemaSet;
				validationErrors.Clear();
				// Because a handler is passed, errors and warnings are reported to
				// OnValidationError instead of thrown, so validation runs to the end and collects
				// every issue.
				xmlDocument.Validate(OnValidationError);
			}
			XmlReader xmlReader = XmlReader.Create(xmlPath);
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
		/// Turns one validation event into a message line, prefixing it with the element path when
		/// the source node is known.
		/// </summary>
		private void OnValidationError(object sender, ValidationEventArgs e)
		{
			string nodePath = "";
			if (e.Exception is XmlSchemaValidationException)
			{
				object sourceObject = ((XmlSchemaValidationException)e.Exception).SourceObject;
				XmlNode xmlNode = null;
				// For an attribute, the path starts at its owner element, so the attribute's own
				// name is not part of the path.
				if (sourceObject is XmlAttribute)
				{
					xmlNode = (sourceObject as XmlAttribute).OwnerElement;
				}
				else if (sourceObject is XmlNode)
				{
					xmlNode = (sourceObject as XmlNode);
				}
				// Walks up to the document, putting each name in front of the path. For example,
				// an attribute of Child under Children under root yields
				// #document\root\Children\Child\, which the next steps cut to root\Children\Child.
				while (xmlNode != null)
				{
					nodePath = xmlNode.Name + "\\" + nodePath;
					xmlNode = xmlNode.ParentNode;
				}
				if (nodePath.StartsWith("#document\\"))
				{
					nodePath = nodePath.Substring("#document\\".Length);
				}
				nodePath = nodePath.TrimEnd('\\');
			}
			string message = "";
			// Without a source node, the event's own text is used unchanged.
			message = ((!string.IsNullOrEmpty(nodePath)) ? (nodePath + "章节的XML内容发生错误,原因：" + e.Message) : e.Message);
			validationErrors.Add(message);
		}

		public override string GetEconZBFile(string zbFile)
		{
			string result = "";
			if (ComFunction.IsZipOrRar(zbFile))
			{
				string unzipDir = AlvoRioQD.context.TemplateTmpPath + "\\unzipfiles";
				if (DirectoryOpi.Exists(unzipDir))
				{
					DirectoryOpi.TruncateDirPath(unzipDir);
				}
				new ZipFile().UnZipFile(zbFile, unzipDir);
				DirectoryInfo directoryInfo = new DirectoryInfo(unzipDir);
				FileInfo[] files = directoryInfo.GetFiles();
				foreach (FileInfo fileInfo in files)
				{
					if (fileInfo.Name.Equals("0.xml"))
					{
						result = unzipDir;
					}
				}
				return result;
			}
			return zbFile;
		}

		public override string GetOrgEconTBFile(string tbFile)
		{
			string extension = Path.GetExtension(tbFile);
			// A .qdp file in any letter case goes to the base implementation. Every other
			// extension maps to the fixed template package that QDImportCheck and CheckQDXML
			// extract.
			if (string.Equals(".qdp", extension, StringComparison.OrdinalIgnoreCase))
			{
				return base.GetOrgEconTBFile(tbFile);
			}
			return context.TemplatePath + "\\tmp\\file.qdp";
		}
	}
}
