/*
 * Runs import-time checks on bid list files: a header check on the input file, a table of entries
 * read from an XML file, PDF conversion of extracted content, list checks run through a proxy or
 * through plug-in assemblies, and XSD validation of extracted XML. Several methods delete a fixed
 * ImportTmp folder under context.TemplatePath and extract an archive into it, so each such call
 * discards what an earlier one extracted. Each plug-in object is set up with Setup before
 * DoQingBiaoData is called on it. OnValidationError collects the errors that
 * ValidateXmlAgainstSchema reports into the shared validationErrors list.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

namespace QingBiaoChecks2
{
    [AreaIdent("cos", "", "DQGZJYJT", "", "", "")]
    internal class QingBiaoCheckProvider : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Error messages for the current validation run, filled by OnValidationError.
        /// ValidateXmlAgainstSchema clears this list and returns the list itself rather than a
        /// copy, so the next validation call empties any list a caller still holds.
        /// </summary>
        List<string> validationErrors;

        public QingBiaoCheckProvider()
        {
            validationErrors = new List<string>();
        }

        /// <summary>
        /// Returns an empty string when the check passes, otherwise a fixed message. Only the first
        /// two bytes of the file are examined.
        /// </summary>
        public override string QDImportCheck(string filePath, string areaCode = "")
        {
            string message = "";
            // The stream is closed only on the success path; an exception from Read would leave it
            // open until finalization.
            FileStream fileStream = File.OpenRead(filePath);
            byte[] header = new byte[2];
            fileStream.Read(header, 0, 2);
            fileStream.Close();
            // If the file is shorter than two bytes, Read fills less of the array and the rest
            // stays 0. For example, a one-byte file gives header[1] == 0, so the message is
            // returned.
            if (!(header[0] == 80 && header[1] == 75))
            {
                message = $"此工程经济标需由{"安装软件20.x"}导出工程经济标软件版本：招标版清标【中南通】";
            }
            return message;
        }

        /// <summary>
        /// Without project info from ComFunction.GetEconGCInfo, the work is handed to the plug-in
        /// through InvokeQDPlugin. Otherwise the XML file is scanned and one row is added for each
        /// matching element, and the rows are returned as JSON after a fixed prefix.
        /// </summary>
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string gcInfo = ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(gcInfo))
            {
                return this.InvokeQDPlugin(dllPath, qdPath, XMType);
            }
            string xmlPath = qdPath;
            // An archive is extracted first and the known XML path inside it is used. A plain file
            // path is read directly.
            if (ComFunction.IsZipOrRar(qdPath))
            {
                string path = context.TemplatePath + "\\ImportTmp";
                if (Directory.Exists(path))
                {
                    Directory.Delete(path, true);
                }
                new ZipFile().UnZipFile(qdPath, path, "");
                xmlPath = path + "\\BulidGCInfo\\BulidGCInfo.xml";
            }
            DataTable dataTable = new DataTable("Results");
            dataTable.Columns.Add(new DataColumn("序号"));
            dataTable.Columns.Add(new DataColumn("编号"));
            dataTable.Columns.Add(new DataColumn("清单名称"));
            // gcInfo must split into at least three '|'-separated parts, because fields[0] and
            // fields[2] are indexed below. For example, "Item|x|Name" matches elements named Item
            // and reads their Name attribute.
            string[] fields = gcInfo.Split(new char[]
            {
                '|'
            });
            XmlReader xmlReader = XmlReader.Create(xmlPath);
            string prefix = "{\"code\" : 0,\"msg\":\"";
            string suffix = "\"}";
            int index = 0;
            while (xmlReader.Read())
            {
                // The match is by exact, case-sensitive element name at any depth. Rows are
                // numbered from 1 in document order.
                if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == fields[0])
                {
                    index++;
                    DataRow dataRow = dataTable.NewRow();
                    dataRow["序号"] = index.ToString();
                    dataRow["编号"] = "";
                    // GetAttribute returns null when the attribute is missing, so that row's name
                    // cell is left without a value.
                    dataRow["清单名称"] = xmlReader.GetAttribute(fields[2]);
                    dataTable.Rows.Add(dataRow);
                }
            }
            xmlReader.Close();
            return prefix + "," + suffix + "," + JSONHelper.JsonSerializer(dataTable);
        }

        /// <summary>
        /// Extracts zipPath into ImportTmp and converts it either through the proxy, when a
        /// hand-area path is configured, or through a method found by reflection on the given
        /// plug-in type. extraArgs is not passed to either route.
        /// </summary>
        public override void ConvertXML2PDF(object obj, Type type, string zipPath, string pdfArg1, string pdfArg2, string pdfArg3, string pdfArg4, string pdfArg5, string pdfArg6, string[] extraArgs = null)
        {
            string path = context.TemplatePath + "\\ImportTmp";
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            new ZipFile().UnZipFile(zipPath, path, "");
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // The 12000 passed here is a fixed argument to ConvertQDPDF. Any error text from
                // the proxy is logged and then thrown, so callers see a failure as an exception
                // and not as a return value.
                QingBiaoInfo qingBiaoInfo = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, path, pdfArg1, pdfArg2, pdfArg3, pdfArg4, pdfArg5, context.XSDCheckArea, "ImportTmp", "", "", 12000);
                if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
                    throw new Exception(qingBiaoInfo.ErrorInfo);
                }
            }
            else
            {
                MethodInfo method;
                // The eight-string Convert2PDF is preferred and receives the extracted folder.
                // Only when it is absent does the call fall back to Convert2PDFWithOver, which
                // receives the original zip path and only the first three PDF arguments.
                if ((method = type.GetMethod("Convert2PDF", new Type[]
                {
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string)
                })) != null)
                {
                    method.Invoke(obj, new object[]
                    {
                        "ImportTmp",
                        path,
                        pdfArg1,
                        pdfArg2,
                        pdfArg3,
                        pdfArg4,
                        pdfArg5,
                        pdfArg6
                    });
                    return;
                }
                // GetMethod by name alone throws AmbiguousMatchException if the plug-in has
                // several overloads, and returns null if there is none, which makes Invoke throw.
                method = type.GetMethod("Convert2PDFWithOver");
                method.Invoke(obj, new object[]
                {
                    "ImportTmp",
                    zipPath,
                    pdfArg1,
                    pdfArg2,
                    pdfArg3
                });
            }
        }

        /// <summary>
        /// Runs the bid list check in one of two ways. With a hand-area path it uses the proxy on
        /// extracted copies of both input files. Otherwise it loads the check assembly and runs its
        /// CallMethod and CallMethodQD objects, then loads the score assembly and runs its
        /// CallMethod object, all against the given database and connection.
        /// </summary>
        public override void CallQDCheck(string checkDllPath, string scoreDllPath, System.Data.Common.DbConnection connection, Database database, string fileQD, string fileJLBILL, string fileAUDITDate, string showErr)
        {
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // The connection is closed before the proxy route, which receives folder paths but
                // not the connection.
                connection.Close();
                string exportPath = context.TemplateTmpPath + "/QingBiaoExport";
                string qdPath = context.TemplatePath + "\\QDTMP";
                if (Directory.Exists(qdPath))
                {
                    Directory.Delete(qdPath, true);
                }
                // The list and bill archives go into separate fixed folders. Each folder is
                // deleted first, so nothing from a previous run is left mixed in.
                new ZipFile().UnZipFile(fileQD, qdPath, "");
                string billPath = context.TemplatePath + "\\JLBILLTMP";
                if (Directory.Exists(billPath))
                {
                    Directory.Delete(billPath, true);
                }
                new ZipFile().UnZipFile(fileJLBILL, billPath, "");
                QingBiaoInfo qingBiaoInfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, qdPath, billPath, exportPath, "", false);
                if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
                    throw new Exception(qingBiaoInfo.ErrorInfo);
                }
                return;
            }
            else
            {
                // From here on fileJLBILL refers to the file returned by GetEconTBFile, not the
                // path that was passed in.
                fileJLBILL = ComFunction.GetEconTBFile(fileJLBILL);
                Assembly assembly = Assembly.LoadFile(checkDllPath);
                Type type = assembly.GetType("CallMethod");
                object obj = Activator.CreateInstance(type);
                EventInfo @event = type.GetEvent("Log");
                // The plug-in's Log event is bound to a non-public instance method named Log on
                // this object's runtime type, so plug-in messages reach this provider. If no such
                // method is found, CreateDelegate throws.
                MethodInfo method = base.GetType().GetMethod("Log", BindingFlags.Instance | BindingFlags.NonPublic);
                Delegate handler = Delegate.CreateDelegate(@event.EventHandlerType, this, method);
                @event.AddEventHandler(obj, handler);
                type.GetProperty("ShowErr").SetValue(obj, showErr, null);
                MethodInfo invokeMethod = type.GetMethod("Setup", new Type[]
                {
                    typeof(string),
                    typeof(string),
                    typeof(Database),
                    typeof(System.Data.Common.DbConnection)
                });
                // Setup has to run before DoQingBiaoData on the same object. The project info is
                // read again for every call, not cached.
                invokeMethod.Invoke(obj, new object[]
                {
                    "17400",
                    "招标清单检查",
                    database,
                    connection
                });
                // The byte[] overload of DoQingBiaoData is tried first; if it cannot be found or
                // called, the Stream overload is used instead. A failure raised inside the plug-in
                // is passed on rather than retried with the Stream overload.
                try
                {
                    invokeMethod = type.GetMethod("DoQingBiaoData", new Type[]
                    {
                        typeof(string),
                        typeof(string),
                        typeof(string),
                        typeof(byte[]),
                        typeof(Database),
                        typeof(System.Data.Common.DbConnection),
                        typeof(string),
                        typeof(string)
                    });
                    invokeMethod.Invoke(obj, new object[]
                    {
                        "17400",
                        "招标清单检查",
                        "招标清单检查",
                        File.ReadAllBytes(fileJLBILL),
                        database,
                        connection,
                        AlvoRioQD.GetProjectInfor().XMType,
                        AlvoRioQD.GetProjectInfor().BiaoDuanType
                    });
                }
                catch (Exception ex) when (!(ex is TargetInvocationException))
                {
                    invokeMethod = type.GetMethod("DoQingBiaoData", new Type[]
                    {
                        typeof(string),
                        typeof(string),
                        typeof(string),
                        typeof(Stream),
                        typeof(Database),
                        typeof(System.Data.Common.DbConnection),
                        typeof(string),
                        typeof(string)
                    });
                    // The stream is disposed as soon as the Stream overload returns, so the
                    // plug-in must not keep it for later use.
                    using (FileStream fileStream = new FileStream(fileJLBILL, FileMode.Open))
                    {
                        invokeMethod.Invoke(obj, new object[]
                        {
                            "17400",
                            "招标清单检查",
                            "招标清单检查",
                            fileStream,
                            database,
                            connection,
                            AlvoRioQD.GetProjectInfor().XMType,
                            AlvoRioQD.GetProjectInfor().BiaoDuanType
                        });
                    }
                }
                // The audit file is optional. When it is given, the same CallMethod object is set
                // up again and run a second time on that file with the byte[] overload only, with
                // no Stream fallback.
                if (!string.IsNullOrEmpty(fileAUDITDate))
                {
                    type.GetProperty("ShowErr").SetValue(obj, showErr, null);
                    invokeMethod = type.GetMethod("Setup", new Type[]
                    {
                        typeof(string),
                        typeof(string),
                        typeof(Database),
                        typeof(System.Data.Common.DbConnection)
                    });
                    invokeMethod.Invoke(obj, new object[]
                    {
                        "17400",
                        "17400",
                        database,
                        connection
                    });
                    invokeMethod = type.GetMethod("DoQingBiaoData", new Type[]
                    {
                        typeof(string),
                        typeof(string),
                        typeof(string),
                        typeof(byte[]),
                        typeof(Database),
                        typeof(System.Data.Common.DbConnection),
                        typeof(string),
                        typeof(string)
                    });
                    invokeMethod.Invoke(obj, new object[]
                    {
                        "17400",
                        "17400",
                        "17400",
                        File.ReadAllBytes(fileAUDITDate),
                        database,
                        connection,
                        AlvoRioQD.GetProjectInfor().XMType,
                        AlvoRioQD.GetProjectInfor().BiaoDuanType
                    });
                }
                // CallMethodQD comes from the same check assembly and gets its own Log binding. It
                // checks the list file, and its Setup and DoQingBiaoData signatures differ from
                // CallMethod's.
                type = assembly.GetType("CallMethodQD");
                obj = Activator.CreateInstance(type);
                @event = type.GetEvent("Log");
                method = base.GetType().GetMethod("Log", BindingFlags.Instance | BindingFlags.NonPublic);
                handler = Delegate.CreateDelegate(@event.EventHandlerType, this, method);
                @event.AddEventHandler(obj, handler);
                type.GetProperty("ShowErr").SetValue(obj, showErr, null);
                invokeMethod = type.GetMethod("Setup", new Type[]
                {
                    typeof(string),
                    typeof(Database),
                    typeof(System.Data.Common.DbConnection)
                });
                invokeMethod.Invoke(obj, new object[]
                {
                    "17400",
                    database,
                    connection
                });
                invokeMethod = type.GetMethod("DoQingBiaoData", new Type[]
                {
                    typeof(string),
                    typeof(byte[]),
                    typeof(Database),
                    typeof(System.Data.Common.DbConnection),
                    typeof(string),
                    typeof(string)
                });
                invokeMethod.Invoke(obj, new object[]
                {
                    "17400",
                    File.ReadAllBytes(fileQD),
                    database,
                    connection,
                    AlvoRioQD.GetProjectInfor().XMType,
                    AlvoRioQD.GetProjectInfor().BiaoDuanType
                });
                // The score plug-in's Log event is bound to Log2 rather than Log. ShowErr is
                // passed as a Setup argument here instead of being set as a property.
                assembly = Assembly.LoadFile(scoreDllPath);
                type = assembly.GetType("CallMethod");
                obj = Activator.CreateInstance(type);
                @event = type.GetEvent("Log");
                method = base.GetType().GetMethod("Log2", BindingFlags.Instance | BindingFlags.NonPublic);
                handler = Delegate.CreateDelegate(@event.EventHandlerType, this, method);
                @event.AddEventHandler(obj, handler);
                invokeMethod = type.GetMethod("Setup", new Type[]
                {
                    typeof(string),
                    typeof(Database),
                    typeof(System.Data.Common.DbConnection),
                    typeof(string),
                    typeof(string)
                });
                invokeMethod.Invoke(obj, new object[]
                {
                    "17400",
                    database,
                    connection,
                    showErr,
                    AlvoRioQD.GetProjectInfor().XMType
                });
                invokeMethod = type.GetMethod("DoQingBiaoData", new Type[]
                {
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(Database),
                    typeof(System.Data.Common.DbConnection),
                    typeof(string),
                    typeof(string)
                });
                invokeMethod.Invoke(obj, new object[]
                {
                    "17400",
                    "招标清单检查",
                    "招标清单检查",
                    database,
                    connection,
                    showErr,
                    AlvoRioQD.GetProjectInfor().XMType
                });
                return;
            }
        }

        /// <summary>
        /// Always takes the proxy route, whatever the values of handMode and the DLL paths. It
        /// closes the connection, extracts both archives into fresh folders and runs DoQingBiao.
        /// The error handling matches the proxy branch of the other overload.
        /// </summary>
        public override void CallQDCheck(string checkDllPath, string scoreDllPath, System.Data.Common.DbConnection connection, Database database, string fileQD, string fileJLBILL, string fileAUDITDate, string showErr, bool handMode)
        {
            connection.Close();
            string exportPath = context.TemplateTmpPath + "/QingBiaoExport";
            string qdPath = context.TemplatePath + "\\QDTMP";
            if (Directory.Exists(qdPath))
            {
                Directory.Delete(qdPath, true);
            }
            new ZipFile().UnZipFile(fileQD, qdPath, "");
            string billPath = context.TemplatePath + "\\JLBILLTMP";
            if (Directory.Exists(billPath))
            {
                Directory.Delete(billPath, true);
            }
            new ZipFile().UnZipFile(fileJLBILL, billPath, "");
            QingBiaoInfo qingBiaoInfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, qdPath, billPath, exportPath, "", false);
            if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
            {
                Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
                throw new Exception(qingBiaoInfo.ErrorInfo);
            }
        }

        /// <summary>
        /// Returns all problems as CRLF-terminated lines, or an empty string if none are found. The
        /// main BulidGCInfo.xml file is checked against tdzb.xsd, then each block file it lists
        /// under Root/BLK01 is checked against BSBQD.xsd.
        /// </summary>
        public override string CheckQDXML(string areaFolder, string zipPath, string extra1, string extra2, string extra3, string extra4)
        {
            string text = "";
            string path = context.TemplatePath + "\\ImportTmp";
            if (Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            new ZipFile().UnZipFile(zipPath, path, "");
            List<string> list = new List<string>();
            string gcInfoXsdPath = Application.StartupPath + "\\" + areaFolder + "\\基层单位业务\\清单的xsd验证\\" + "tdzb.xsd";
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            // This load is outside any try block, so a missing or malformed BulidGCInfo.xml throws
            // out of the method instead of being reported in the returned text.
            xmlDocument.Load(path + "\\BulidGCInfo\\BulidGCInfo.xml");
            Stream stream = null;
            try
            {
                // The schema is read into memory and opened as a new stream on every call. The
                // reader that ValidateXmlAgainstSchema builds leaves the stream open, so the
                // finally block closes it.
                stream = new MemoryStream(File.ReadAllBytes(gcInfoXsdPath));
                list = this.ValidateXmlAgainstSchema(path + "\\BulidGCInfo\\BulidGCInfo.xml", stream);
                if (list.Count > 0)
                {
                    foreach (string error in list)
                    {
                        text = text + error + "\r\n";
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are reported as ordinary lines. A missing schema file or a validation
                // failure does not stop the block checks that follow.
                text = text + ex.Message + "\r\n";
            }
            finally
            {
                if (stream != null)
                {
                    stream.Close();
                }
            }
            string fileName = "";
            list = new List<string>();
            string blockXsdPath = Application.StartupPath + "\\" + areaFolder + "\\基层单位业务\\清单的xsd验证\\" + "BSBQD.xsd";
            Stream blockStream = null;
            foreach (XmlNode xmlNode in xmlDocument.SelectNodes("Root/BLK01"))
            {
                // A BLK01 node without a BLKCODE or FILENAME attribute raises a
                // NullReferenceException outside the try, which ends the whole method.
                string blockCode = xmlNode.Attributes["BLKCODE"].Value;
                fileName = xmlNode.Attributes["FILENAME"].Value;
                try
                {
                    string blockPath = path + "\\" + fileName;
                    // A FILENAME that resolves outside the extraction folder is skipped silently.
                    // For example, "..\\x.xml" resolves to the parent of ImportTmp and fails the
                    // check.
                    if (!IsInsideFolder(path, blockPath))
                    {
                        continue;
                    }
                    // A fresh schema stream is opened for each block because the previous one is
                    // closed in the finally block.
                    blockStream = new MemoryStream(File.ReadAllBytes(blockXsdPath));
                    list = this.ValidateXmlAgainstSchema(blockPath, blockStream);
                    if (list.Count > 0)
                    {
                        foreach (string blockError in list)
                        {
                            text = text + blockError + "\r\n";
                        }
                    }
                }
                catch (Exception ex)
                {
                    text = text + ex.Message + "\r\n";
                }
                finally
                {
                    if (blockStream != null)
                    {
                        blockStream.Close();
                    }
                }
            }
            return text;
        }

        /// <summary>
        /// A separator is added to the root before the prefix test so that sibling folders do not
        /// match. For example, with folder C:\t\ImportTmp the root becomes C:\t\ImportTmp\, so
        /// C:\t\ImportTmp2\a.xml is rejected. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string folder, string filePath)
        {
            string root = Path.GetFullPath(folder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(filePath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Builds a node path by walking ParentNode up to the document, prefixing each name. For
        /// element Item under Root, the steps are "Item\", then "Root\Item\", then
        /// "#document\Root\Item\". After stripping "#document" and the trailing backslash this
        /// gives "\Root\Item", and the stored entry is "\Root\Item :" followed by the message.
        /// </summary>
        void OnValidationError(object sender, ValidationEventArgs e)
        {
            string text = "";
            if (e.Exception is XmlSchemaValidationException)
            {
                object sourceObject = ((XmlSchemaValidationException)e.Exception).SourceObject;
                XmlNode xmlNode = null;
                // For an attribute error, the path stops at the owning element, so the attribute's
                // own name does not appear in the path.
                if (sourceObject is XmlAttribute)
                {
                    xmlNode = (sourceObject as XmlAttribute).OwnerElement;
                }
                else if (sourceObject is XmlNode)
                {
                    xmlNode = (sourceObject as XmlNode);
                }
                while (xmlNode != null)
                {
                    text = xmlNode.Name + "\\" + text;
                    xmlNode = xmlNode.ParentNode;
                }
                if (text.StartsWith("#document"))
                {
                    text = text.Substring("#document".Length);
                }
                text = text.TrimEnd(new char[]
                {
                    '\\'
                });
            }
            string str = "";
            // When no source node is available, the message is stored without a path prefix.
            if (!string.IsNullOrEmpty(text))
            {
                str = text + " :" + e.Message;
            }
            else
            {
                str = e.Message;
            }
            this.validationErrors.Add(str);
        }

        /// <summary>
        /// Loads the XML into a document, compiles the schema from the stream, and validates the
        /// document in memory. Each problem reaches OnValidationError and is added to
        /// validationErrors, which is returned.
        /// </summary>
        public List<string> ValidateXmlAgainstSchema(string xmlPath, Stream schemaStream)
        {
            this.validationErrors.Clear();
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(xmlPath);
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.ProhibitDtd = false;
            XmlReader xmlReader;
            // The schema reader is disposed after the schema is added, but the underlying stream
            // is left for the caller to close.
            using (XmlReader schemaReader = XmlReader.Create(schemaStream, xmlReaderSettings))
            {
                XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
                xmlSchemaSet.Add(null, schemaReader);
                xmlDocument.Schemas = xmlSchemaSet;
                this.validationErrors.Clear();
                // Validate reports every error through the handler instead of throwing on the
                // first one, so one call can return many entries.
                xmlDocument.Validate(new ValidationEventHandler(this.OnValidationError));
            }
            // This second pass re-reads the file from disk. A malformed file throws XmlException
            // here, even after validation has run.
            xmlReader = XmlReader.Create(xmlPath);
            while (xmlReader.Read())
            {
                if (xmlReader.IsStartElement())
                {
                    xmlReader.Read();
                }
            }
            xmlReader.Close();
            return this.validationErrors;
        }
    }
}
