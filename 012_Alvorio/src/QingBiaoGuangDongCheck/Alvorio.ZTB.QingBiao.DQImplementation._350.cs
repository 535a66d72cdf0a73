/*
 * Checks a bill XML file, or an archive holding one, against area-specific XSD schemas and returns
 * the collected validation messages as one string. CheckQDXML unpacks an archive into a fresh
 * folder, picks a schema pair by the bid way that Get_Bid_Way reads, and validates the main file
 * with the first schema and each listed sub-file with the second. ValidateXmlSchema and
 * OnValidationError share the validationErrors field: the first clears it and starts validation,
 * the second adds one message per schema error. The same list object is returned each time, so
 * callers must read it before the next validation.
 */
using QingBiaoCore;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using Alvorio.ZTB.QingBiao.Common;

namespace QingBiaoGuangDongCheck
{
	[AreaIdent("gdcos", "DQGuangDongFoShan", "", "1", "", "")]
	class FoShanXmlChecker : ImportCheckBase
	{
		/// <summary>
		/// Filled by OnValidationError during a validation and handed back as-is by
		/// ValidateXmlSchema; it is created in the constructor, so every method here uses it
		/// without a null check.
		/// </summary>
		private List<string> validationErrors;
		/// <summary>
		/// Returns an empty string when the main file and every listed sub-file validate; otherwise
		/// each message is followed by the looked-up separator text, so two errors give e1,
		/// separator, e2, separator. Any exception replaces the whole result with one fixed
		/// message.
		/// </summary>
		public override string CheckQDXML(string source, string filePath, string option1, string option2, string option3, string option4)
		{
			string qdCheckInfo = "";
			try
			{
				string templatePath = this.context.TemplatePath;
				string path = StringLookup.StringTable.k9XH1AqvL6(17790);
				// The new GUID gives each call its own unpack folder name under the template path.
				string appDirectory = templatePath + path + Guid.NewGuid().ToString();
				// By default sub-files are looked up in the folder holding the given file; only an
				// archive changes this.
				string subFileDirectory = Path.GetDirectoryName(Path.GetFullPath(filePath));
				if (ComFunction.IsZipOrRar(filePath))
				{
					// Removes any leftover folder of that name so the unpack starts from an empty
					// folder.
					if (Directory.Exists(appDirectory))
					{
						Directory.Delete(appDirectory, true);
					}
					ZipFile zipFile = new ZipFile();
					zipFile.UnZipFile(filePath, appDirectory, "");
					// From here on the bill is read from a fixed-name file inside the unpacked
					// folder, not from the archive itself.
					filePath = appDirectory + StringLookup.StringTable.k9XH1AqvL6(17804);
					subFileDirectory = appDirectory;
				}
				// The first path is the schema for the main bill and the second the schema for
				// each sub-file; both are built from the startup folder and the current area.
				string dzgzFile = Application.StartupPath + StringLookup.StringTable.k9XH1AqvL6(6312) + Alvorio.ZTB.QingBiao.AlvoRioQD.context.Area + StringLookup.StringTable.k9XH1AqvL6(18404);
				string ccgzFile = Application.StartupPath + StringLookup.StringTable.k9XH1AqvL6(6312) + Alvorio.ZTB.QingBiao.AlvoRioQD.context.Area + StringLookup.StringTable.k9XH1AqvL6(18432);
				string bidWay = Get_Bid_Way(filePath);
				// Two bid-way values switch to a different schema pair; when Get_Bid_Way fails it
				// logs the error and returns an empty string.
				if (bidWay == StringLookup.StringTable.k9XH1AqvL6(7188) || bidWay == StringLookup.StringTable.k9XH1AqvL6(7194))
				{
					dzgzFile = Application.StartupPath + StringLookup.StringTable.k9XH1AqvL6(6312) + Alvorio.ZTB.QingBiao.AlvoRioQD.context.Area + StringLookup.StringTable.k9XH1AqvL6(18630);
					ccgzFile = Application.StartupPath + StringLookup.StringTable.k9XH1AqvL6(6312) + Alvorio.ZTB.QingBiao.AlvoRioQD.context.Area + StringLookup.StringTable.k9XH1AqvL6(18672);
				}
				List<string> billErrors = new List<string>();
				XmlDocument xmlDocument = new XmlDocument();
				// With no resolver, loading does not fetch external DTDs or entities.
				xmlDocument.XmlResolver = null;
				// This loaded copy is used only to find the sub-file entries; ValidateXmlSchema
				// loads the file again for its own validation.
				xmlDocument.Load(filePath);
				Stream stream = null;
				try
				{
					// The schema is read fully into memory so the stream can be handed to an
					// XmlReader and still be closed here in the finally block.
					stream = new MemoryStream(File.ReadAllBytes(dzgzFile));
					billErrors = ValidateXmlSchema(filePath, stream);
					if (billErrors.Count > 0)
					{
						foreach (string billError in billErrors)
						{
							qdCheckInfo = qdCheckInfo + billError + StringLookup.StringTable.k9XH1AqvL6(6354);
						}
					}
				}
				catch (Exception)
				{
					// Rethrown so the outer catch turns it into the fixed failure message.
					throw;
				}
				finally
				{
					if (stream != null)
					{
						stream.Close();
					}
				}
				string subFileName = "";
				List<string> subFileErrors = new List<string>();
				Stream subSchemaStream = null;
				// Each listed sub-file is resolved against the unpack folder for an archive, or
				// against the bill's own folder for an input that was not an archive.
				foreach (XmlNode xmlNode in xmlDocument.SelectNodes(StringLookup.StringTable.k9XH1AqvL6(18460)))
				{
					// A listed node lacking either attribute throws a NullReferenceException here,
					// which ends the whole check through the outer catch.
					string firstAttribute = xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(6208)].Value;
					subFileName = xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(18610)].Value;
					string subFilePath = subFileDirectory + StringLookup.StringTable.k9XH1AqvL6(6312) + subFileName;
					// Skips entries whose name would resolve outside that folder, e.g. a
					// name containing "..".
					if (!IsInsideDirectory(subFileDirectory, subFilePath))
					{
						continue;
					}
					try
					{
						// A fresh stream is needed for each sub-file, since the XmlReader inside
						// ValidateXmlSchema has already read the previous one to its end.
						subSchemaStream = new MemoryStream(File.ReadAllBytes(ccgzFile));
						// This call clears and refills the same list object that billErrors points
						// to; the main file's messages were already copied into qdCheckInfo before
						// this point.
						subFileErrors = ValidateXmlSchema(subFilePath, subSchemaStream);
						if (subFileErrors.Count > 0)
						{
							foreach (string subFileError in subFileErrors)
							{
								qdCheckInfo = qdCheckInfo + subFileError + StringLookup.StringTable.k9XH1AqvL6(6354);
							}
						}
					}
					catch (Exception)
					{
						throw;
					}
					finally
					{
						if (subSchemaStream != null)
						{
							subSchemaStream.Close();
						}
					}
				}
			}
			catch (Exception)
			{
				// Discards any messages gathered so far, for example when a schema file is missing
				// or a file is not well-formed XML.
				qdCheckInfo = StringLookup.StringTable.k9XH1AqvL6(6538);
			}
			return qdCheckInfo;
		}
		/// <summary>
		/// Normalises both paths and checks, ignoring case, that the candidate lies under the base
		/// folder. One trailing separator is forced onto the base, so a base of C:\a accepts
		/// C:\a\x.xml but not C:\ab\x.xml. A path that Path.GetFullPath rejects counts as outside.
		/// </summary>
		private static bool IsInsideDirectory(string baseDirectory, string candidatePath)
		{
			try
			{
				string root = Path.GetFullPath(baseDirectory).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string full = Path.GetFullPath(candidatePath);
				return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
			}
			catch (Exception)
			{
				return false;
			}
		}
		/// <summary>
		/// Reads one attribute of one node from the bill and returns its value. A missing node, a
		/// missing or empty attribute, or a load failure is logged and yields an empty string
		/// instead of an exception.
		/// </summary>
		private string Get_Bid_Way(string path)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			try
			{
				xmlDocument.Load(path);
				XmlNode xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(15182));
				if (xmlNode == null)
				{
					throw new Exception(StringLookup.StringTable.k9XH1AqvL6(18714));
				}
				if (xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(18768)] == null || string.IsNullOrEmpty(xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(18768)].Value))
				{
					throw new Exception(StringLookup.StringTable.k9XH1AqvL6(18800));
				}
				return xmlNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(18768)].Value;
			}
			catch (Exception ex)
			{
				Golobal.Log.Error(StringLookup.StringTable.k9XH1AqvL6(18846), ex);
			}
			return "";
		}
		/// <summary>
		/// Loads the XML, compiles the schema from the stream and validates the whole document,
		/// with OnValidationError collecting the messages. It returns the shared field itself, so
		/// the next call empties what this call returned. Load or schema-compile failures throw to
		/// the caller.
		/// </summary>
		public List<string> ValidateXmlSchema(string xmlPath, Stream schemaStream)
		{
			this.validationErrors.Clear();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.XmlResolver = null;
			xmlDocument.Load(xmlPath);
			XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
			xmlReaderSettings.ProhibitDtd = false;
			// Disposing the reader leaves schemaStream open, because XmlReaderSettings.CloseInput
			// defaults to false; closing it is the caller's job.
			using (XmlReader xmlReader = XmlReader.Create(schemaStream, xmlReaderSettings))
			{
				XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
				xmlSchemaSet.Add(null, xmlReader);
				xmlDocument.Schemas = xmlSchemaSet;
				this.validationErrors.Clear();
				xmlDocument.Validate(new ValidationEventHandler(OnValidationError));
			}
			XmlReader scanReader = XmlReader.Create(xmlPath);
			while (scanReader.Read())
			{
				if (scanReader.IsStartElement())
				{
					scanReader.Read();
				}
			}
			scanReader.Close();
			return this.validationErrors;
		}
		/// <summary>
		/// Turns one validation event into one message. For a schema validation error it puts the
		/// path of node names, from the outermost ancestor down to the failing element, in front;
		/// an attribute error is reported at its owner element.
		/// </summary>
		private void OnValidationError(object sender, ValidationEventArgs e)
		{
			string nodePath = "";
			//' handler is (re)used for each validation error that occurs in the xml data
			if (e.Exception is System.Xml.Schema.XmlSchemaValidationException)
			{
				System.Xml.Schema.XmlSchemaValidationException ex = (System.Xml.Schema.XmlSchemaValidationException)e.Exception;
				object sourceObject = ex.SourceObject;
				System.Xml.XmlNode xmlNode = null;
				if (sourceObject is System.Xml.XmlAttribute)
				{
					xmlNode = (sourceObject as System.Xml.XmlAttribute).OwnerElement;
                }
                else if (sourceObject is System.Xml.XmlNode)
                {
                    xmlNode = sourceObject as System.Xml.XmlNode;
                }
                while (xmlNode != null)
                {
                    // Walking upward prepends each name, so for element C inside B inside A the
                    // result reads from the top: the document node's name, then A, B and C, each
                    // followed by the separator text.
                    nodePath = xmlNode.Name + StringLookup.StringTable.k9XH1AqvL6(6312) + nodePath;
					xmlNode = xmlNode.ParentNode;
				}
				// A known leading text is cut off first, and then any trailing backslashes are
				// removed.
				if (nodePath.StartsWith(StringLookup.StringTable.k9XH1AqvL6(6590)))
				{
					nodePath = nodePath.Substring(StringLookup.StringTable.k9XH1AqvL6(6590).Length);
				}
				nodePath = nodePath.TrimEnd(new char[]
				{
					'\\'
				});
			}
			string errorMessage = "";
			// With no path, for example when the event carries another exception type or no source
			// node, only the raw message is kept.
			if (!string.IsNullOrEmpty(nodePath))
			{
				errorMessage = nodePath + StringLookup.StringTable.k9XH1AqvL6(6612) + e.Message;
			}
			else
			{
				errorMessage = e.Message;
			}
			this.validationErrors.Add(errorMessage);
		}
		public FoShanXmlChecker()
		{
			this.validationErrors = new List<string>();
		}
	}
}
