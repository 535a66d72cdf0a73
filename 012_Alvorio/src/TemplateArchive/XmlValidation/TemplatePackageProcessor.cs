/*
 * Validates and converts template packages using a working directory, QingDanRemplate, under
 * context.TemplatePath. ReadTemplatePackageInfo and GetInstalledXsdVersion each delete that
 * directory and refill it through ZipFile.UnZipFile, from a package or from the installed archive
 * at V3\TemplateXSD.xsd, and then read attributes of /root/QingDan in its TemplateInfo.xml.
 * QDImportCheck compares a package's xsdVersion with the installed one. CheckQDXML chooses data
 * files by the installed version and runs a chain of schema validations, joining their messages
 * into one string. ConvertXML2PDF passes the directory to a method found by reflection, so it sees
 * whatever the last extraction left there. Validation messages collect in one list field that the
 * OnValidationEvent callback fills.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace TemplateArchive.XmlValidation
{
    /// <summary>
    /// Derives from ImportCheckBase and overrides its import check, PDF conversion, XML check and
    /// version lookup; base.context.TemplatePath roots every working path built here.
    /// </summary>
    [global::Alvorio.ZTB.QingBiao.Common.AreaIdent("CJZ", "DQXDEJY", "", "1", "", "")]
    internal class TemplatePackageProcessor : ImportCheckBase
    {
        /// <summary>
        /// Filled by OnValidationEvent and returned by ValidateXmlAgainstSchema; it is created once
        /// in the constructor and reused, so validations on one instance must not overlap or their
        /// messages mix.
        /// </summary>
        private List<string> validationErrors;
        /// <summary>
        /// Returns an empty string when the package's xsdVersion equals the installed archive's,
        /// otherwise a message; two templateClassId cases return fixed labels before any version
        /// check. The schemaPath argument is overwritten before use, so the caller's value is never
        /// read.
        /// </summary>
        public override string QDImportCheck(string packagePath, string schemaPath = "")
        {
            string result = "";
            // ReadTemplatePackageInfo returns "xsdVersion★templateClassId", so for attributes A
            // and B the split gives ["A", "B"]: index 0 is the version, index 1 the class id.
            string[] packageInfo = ReadTemplatePackageInfo(packagePath).Split(new[] { '★' });

            string templateClassId = packageInfo[1];
            // These class ids return a non-empty label at once, so the installed archive is not
            // extracted and no version comparison happens.
            if (templateClassId == "云南城建")
            {
                result = "比选单表";
                return result;
            }

            if (templateClassId == "杨林城建" || templateClassId == "0678")
            {
                result = "进度条表";
                return result;
            }

            // The package extracted by ReadTemplatePackageInfo is wiped here and replaced by the
            // installed archive, so after this method the directory holds the installed template
            // rather than the package.
            string templateDir = base.context.TemplatePath + "\\QingDanRemplate";
            if (System.IO.Directory.Exists(templateDir))
            {
                System.IO.Directory.Delete(templateDir, recursive: true);
            }

            // The installed archive is handed to UnZipFile the same way a package is; its
            // TemplateInfo.xml supplies the version to compare against.
            schemaPath = base.context.TemplatePath + "\\V3\\TemplateXSD.xsd";
            new ZipFile().UnZipFile(schemaPath, templateDir, "");
            schemaPath = templateDir + "\\TemplateInfo.xml";
            if (System.IO.File.Exists(schemaPath))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(schemaPath);
                // An exact string comparison, so any difference in case or whitespace counts as a
                // mismatch; a missing QingDan node or xsdVersion attribute throws instead of
                // returning a message.
                if (xmlDocument.SelectSingleNode("/root/QingDan").Attributes["xsdVersion"].Value !=
                    packageInfo[0])
                {
                    result = "模板与验证插件xsd版本不一致";
                    return result;
                }
            }
            else
            {
                // Only a present TemplateInfo.xml with a matching version leaves result empty,
                // which is the success value.
                result = "导入错误，请检查导入模板是否为压缩包解压后文件";
            }

            return result;
        }

        /// <summary>
        /// Looks for a ConvertXML2PDF overload on targetType taking eight strings and falls back to
        /// ConvertXML2HJTH when none exists; either is invoked on target with "0678" first and the
        /// template directory second. The templateDir argument is replaced, so the call always gets
        /// QingDanRemplate as the last extraction left it.
        /// </summary>
        public override void ConvertXML2PDF(object target, Type targetType, string templateDir, string arg1, string arg2,
            string arg3, string arg4, string arg5, string arg6, string[] extraArgs = null)
        {
            MethodInfo method = targetType.GetMethod("ConvertXML2PDF",
                new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string),
                    typeof(string), typeof(string), typeof(string) });
            templateDir = base.context.TemplatePath + "\\QingDanRemplate";
            if (method != null)
            {
                method.Invoke(target,
                    new object[] { "0678", templateDir, arg1, arg2, arg3, arg4, arg5, arg6 });
            }
            else
            {
                // GetMethod by name alone needs exactly one public method of that name on
                // targetType, and that method must accept the five arguments passed below or
                // Invoke throws.
                method = targetType.GetMethod("ConvertXML2HJTH");
                method.Invoke(target,
                    new object[] { "0678", templateDir, arg1, arg2, arg3 });
            }
        }

        /// <summary>
        /// Joins every validation message into one string, each followed by CRLF; an empty result
        /// means nothing was reported. The installed xsdVersion picks the branch, and the branches
        /// differ only in the project data file used for the first validation, since the group and
        /// SetedData checks always read the BX files. Exceptions inside the per-element loops
        /// become messages, but a missing first data file or unreadable TemplateInfo.xml propagates
        /// to the caller.
        /// </summary>
        public override string CheckQDXML(string projectCode, string arg2, string arg3, string arg4, string arg5, string arg6)
        {
            string result = "";
            string path = base.context.TemplatePath + "\\QingDanRemplate";
            // Re-extracts the installed archive into path, so every file validated below comes
            // from it.
            string xsdVersion = GetInstalledXsdVersion();
            if (xsdVersion == "比选")
            {
                // The data file's bytes become the stream that ValidateXmlAgainstSchema parses as
                // the schema, while TemplateInfo.xml is loaded as the document being validated.
                Stream stream = new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\" + projectCode +
                                                                   "\\BX\\SetedData0678.xml"));
                List<string> list = ValidateXmlAgainstSchema(path + "\\TemplateInfo.xml", stream);
                if (list.Count > 0)
                {
                    foreach (string item in list)
                    {
                        result = result + item + "\r\n";
                    }
                }

                string groupRef = "";
                List<string> groupErrors = new List<string>();
                string dataSetXmlPath = Application.StartupPath + "\\" + projectCode + "\\BX\\DataSetxml0678.xml";
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(path + "\\TemplateInfo.xml");
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
                Stream groupStream = null;
                // Each xsd:element directly inside a top-level xsd:group's xsd:choice names, by
                // its ref attribute, a file in path; that file is validated against
                // DataSetxml0678.xml, which is read again for every element because each stream is
                // closed after use.
                foreach (XmlNode groupElement in xmlDocument.SelectNodes("/xsd:schema/xsd:group/xsd:choice/xsd:element", xmlNamespaceManager))
                {
                    // The name value is read and discarded; this and the ref lookup sit outside
                    // the try, so an element lacking either attribute throws out of CheckQDXML
                    // instead of adding a message.
                    _ = groupElement.Attributes["name"].Value;
                    groupRef = groupElement.Attributes["ref"].Value;
                    // A missing data file or an unreadable schema for one referenced element is
                    // reported in the result, and checking moves on to the next element.
                    try
                    {
                        groupStream = new MemoryStream(File.ReadAllBytes(dataSetXmlPath));
                        groupErrors = ValidateXmlAgainstSchema(path + "\\" + groupRef, groupStream);
                        if (groupErrors.Count > 0)
                        {
                            foreach (string groupError in groupErrors)
                            {
                                result = result + groupError + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result = result + ex.Message + "\r\n";
                    }
                    finally
                    {
                        // If ReadAllBytes throws, groupStream still holds the previous iteration's
                        // stream, which may then be closed a second time.
                        groupStream?.Close();
                    }
                }

                string setedDataRef = "";
                List<string> setedDataErrors = new List<string>();
                string setedDataXmlPath = Application.StartupPath + "\\" + projectCode + "\\BX\\SetedData1111.xml";
                Stream setedDataStream = null;
                // Matches any xsd:element whose ref is exactly 'SetedData.xsd', so setedDataRef is
                // always that value and path\SetedData.xsd is validated against SetedData1111.xml
                // once per match.
                foreach (XmlNode setedDataElement in xmlDocument.SelectNodes("//xsd:element[@ref='SetedData.xsd']", xmlNamespaceManager))
                {
                    _ = setedDataElement.Attributes["name"].Value;
                    setedDataRef = setedDataElement.Attributes["ref"].Value;
                    try
                    {
                        setedDataStream = new MemoryStream(File.ReadAllBytes(setedDataXmlPath));
                        setedDataErrors = ValidateXmlAgainstSchema(path + "\\" + setedDataRef, setedDataStream);
                        if (setedDataErrors.Count > 0)
                        {
                            foreach (string setedDataError in setedDataErrors)
                            {
                                result = result + setedDataError + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result = result + ex.Message + "\r\n";
                    }
                    finally
                    {
                        setedDataStream?.Close();
                    }
                }
            }
            else if (xsdVersion == "清单")
            {
                Stream stream = new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\" + projectCode +
                                                                    "\\TB\\XSDCheckData.xml"));
                List<string> list = ValidateXmlAgainstSchema(path + "\\TemplateInfo.xml", stream);
                if (list.Count > 0)
                {
                    foreach (string item in list)
                    {
                        result = result + item + "\r\n";
                    }
                }

                string groupRef = "";
                List<string> groupErrors = new List<string>();
                string dataSetXmlPath = Application.StartupPath + "\\" + projectCode + "\\BX\\DataSetxml0678.xml";
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(path + "\\TemplateInfo.xml");
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
                Stream groupStream = null;
                foreach (XmlNode groupElement in xmlDocument.SelectNodes("/xsd:schema/xsd:group/xsd:choice/xsd:element", xmlNamespaceManager))
                {
                    _ = groupElement.Attributes["name"].Value;
                    groupRef = groupElement.Attributes["ref"].Value;
                    try
                    {
                        groupStream = new MemoryStream(File.ReadAllBytes(dataSetXmlPath));
                        groupErrors = ValidateXmlAgainstSchema(path + "\\" + groupRef, groupStream);
                        if (groupErrors.Count > 0)
                        {
                            foreach (string groupError in groupErrors)
                            {
                                result = result + groupError + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result = result + ex.Message + "\r\n";
                    }
                    finally
                    {
                        groupStream?.Close();
                    }
                }

                string setedDataRef = "";
                List<string> setedDataErrors = new List<string>();
                string setedDataXmlPath = Application.StartupPath + "\\" + projectCode + "\\BX\\SetedData1111.xml";
                Stream setedDataStream = null;
                foreach (XmlNode setedDataElement in xmlDocument.SelectNodes("//xsd:element[@ref='SetedData.xsd']", xmlNamespaceManager))
                {
                    _ = setedDataElement.Attributes["name"].Value;
                    setedDataRef = setedDataElement.Attributes["ref"].Value;
                    try
                    {
                        setedDataStream = new MemoryStream(File.ReadAllBytes(setedDataXmlPath));
                        setedDataErrors = ValidateXmlAgainstSchema(path + "\\" + setedDataRef, setedDataStream);
                        if (setedDataErrors.Count > 0)
                        {
                            foreach (string setedDataError in setedDataErrors)
                            {
                                result = result + setedDataError + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result = result + ex.Message + "\r\n";
                    }
                    finally
                    {
                        setedDataStream?.Close();
                    }
                }
            }
            else
            {
                // Reached for any other version, including the empty one GetInstalledXsdVersion
                // returns when TemplateInfo.xml is absent, which then ends in an exception rather
                // than a message.
                Stream stream = new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\" + projectCode +
                                                                    "\\SB\\XSDCheckData.xml"));
                List<string> list = ValidateXmlAgainstSchema(path + "\\TemplateInfo.xml", stream);
                if (list.Count > 0)
                {
                    foreach (string item in list)
                    {
                        result = result + item + "\r\n";
                    }
                }

                string groupRef = "";
                List<string> groupErrors = new List<string>();
                string dataSetXmlPath = Application.StartupPath + "\\" + projectCode + "\\BX\\DataSetxml0678.xml";
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(path + "\\TemplateInfo.xml");
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
                Stream groupStream = null;
                foreach (XmlNode groupElement in xmlDocument.SelectNodes("/xsd:schema/xsd:group/xsd:choice/xsd:element", xmlNamespaceManager))
                {
                    _ = groupElement.Attributes["name"].Value;
                    groupRef = groupElement.Attributes["ref"].Value;
                    try
                    {
                        groupStream = new MemoryStream(File.ReadAllBytes(dataSetXmlPath));
                        groupErrors = ValidateXmlAgainstSchema(path + "\\" + groupRef, groupStream);
                        if (groupErrors.Count > 0)
                        {
                            foreach (string groupError in groupErrors)
                            {
                                result = result + groupError + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result = result + ex.Message + "\r\n";
                    }
                    finally
                    {
                        groupStream?.Close();
                    }
                }

                string setedDataRef = "";
                List<string> setedDataErrors = new List<string>();
                string setedDataXmlPath = Application.StartupPath + "\\" + projectCode + "\\BX\\SetedData1111.xml";
                Stream setedDataStream = null;
                foreach (XmlNode setedDataElement in xmlDocument.SelectNodes("//xsd:element[@ref='SetedData.xsd']", xmlNamespaceManager))
                {
                    _ = setedDataElement.Attributes["name"].Value;
                    setedDataRef = setedDataElement.Attributes["ref"].Value;
                    try
                    {
                        setedDataStream = new MemoryStream(File.ReadAllBytes(setedDataXmlPath));
                        setedDataErrors = ValidateXmlAgainstSchema(path + "\\" + setedDataRef, setedDataStream);
                        if (setedDataErrors.Count > 0)
                        {
                            foreach (string setedDataError in setedDataErrors)
                            {
                                result = result + setedDataError + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        result = result + ex.Message + "\r\n";
                    }
                    finally
                    {
                        setedDataStream?.Close();
                    }
                }
            }

            // Messages appear in the order checked: the first data file, then each group element,
            // then each SetedData match.
            return result;
        }

        /// <summary>
        /// Wipes QingDanRemplate, passes the package to UnZipFile and returns
        /// "xsdVersion★templateClassId" read from the extracted TemplateInfo.xml; a missing file,
        /// node or attribute throws. A class id that itself contains ★ splits into extra parts in
        /// QDImportCheck, leaving index 1 with only its first piece.
        /// </summary>
        private string ReadTemplatePackageInfo(string packagePath)
        {
            string templateDir = base.context.TemplatePath + "\\QingDanRemplate";
            if (System.IO.Directory.Exists(templateDir))
            {
                System.IO.Directory.Delete(templateDir, recursive: true);
            }

            new ZipFile().UnZipFile(packagePath, templateDir, "");
            string infoPath = templateDir + "\\TemplateInfo.xml";
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.Load(infoPath);
            XmlNode xmlNode = xmlDocument.SelectSingleNode("/root/QingDan");
            string templateClassId = xmlNode.Attributes["templateClassId"].Value;
            return xmlNode.Attributes["xsdVersion"].Value + "★" + templateClassId;
        }

        /// <summary>
        /// Returns the installed archive's xsdVersion, or an empty string when extraction yields no
        /// TemplateInfo.xml; as a side effect QingDanRemplate is refilled from V3\TemplateXSD.xsd,
        /// which CheckQDXML relies on.
        /// </summary>
        private string GetInstalledXsdVersion()
        {
            string xsdVersion = "";
            string templateDir = base.context.TemplatePath + "\\QingDanRemplate";
            if (System.IO.Directory.Exists(templateDir))
            {
                System.IO.Directory.Delete(templateDir, recursive: true);
            }

            string path = base.context.TemplatePath + "\\V3\\TemplateXSD.xsd";
            new ZipFile().UnZipFile(path, templateDir, "");
            path = templateDir + "\\TemplateInfo.xml";
            if (System.IO.File.Exists(path))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(path);
                xsdVersion = xmlDocument.SelectSingleNode("/root/QingDan").Attributes["xsdVersion"].Value;
            }

            return xsdVersion;
        }

        /// <summary>
        /// The base lookup runs first, and extraction happens only when it returns null or empty.
        /// The fallback unpacks into GetQingDanVision, a separate directory, so the QingDanRemplate
        /// contents used by the other methods stay in place.
        /// </summary>
        public override string GetQDVersion(string packagePath, out string message, TBContext.Econ econ = TBContext.Econ.ZB)
        {
            string version = base.GetQDVersion(packagePath, out message, TBContext.Econ.ZB);
            if (string.IsNullOrEmpty(version))
            {
                string versionDir = base.context.TemplatePath + "\\GetQingDanVision";
                if (System.IO.Directory.Exists(versionDir))
                {
                    System.IO.Directory.Delete(versionDir, recursive: true);
                }

                new ZipFile().UnZipFile(packagePath, versionDir, "");
                packagePath = versionDir + "\\TemplateInfo.xml";
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(packagePath);
                version = xmlDocument.SelectSingleNode("/root/QingDan").Attributes["xsdVersion"].Value;
            }

            return version;
        }

        /// <summary>
        /// Loads the file at xmlPath as the document and parses schemaStream as its schema, then
        /// validates with OnValidationEvent collecting the messages.
        /// </summary>
        public List<string> ValidateXmlAgainstSchema(string xmlPath, Stream schemaStream)
        {
            // The returned list is the same instance every call and is cleared at the start of the
            // next call, so callers must copy its entries (as CheckQDXML does into its result)
            // before validating again.
            validationErrors.Clear();
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, external references in the document are not fetched while loading.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(xmlPath);
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            // DTDs are allowed in the schema stream, but the null resolver keeps any external DTD
            // or entity from being fetched.
            xmlReaderSettings.ProhibitDtd = false;
            xmlReaderSettings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(schemaStream, xmlReaderSettings))
            {
                XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
                // A null target namespace lets the set take the namespace the schema declares; an
                // unreadable or invalid schema throws here, which the loops in CheckQDXML catch
                // and report.
                xmlSchemaSet.Add(null, reader);
                xmlDocument.Schemas = xmlSchemaSet;
                validationErrors.Clear();
                // Because a handler is supplied, validation problems go to OnValidationEvent
                // instead of throwing, and errors and warnings are both recorded with no check of
                // severity.
                xmlDocument.Validate(OnValidationEvent);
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
        /// Prefixes the message with the backslash-separated path of the failing node when the
        /// exception names one; attributes have no parent node, so the walk starts from the owning
        /// element. Example: a failing &lt;c&gt; inside &lt;b&gt; inside root &lt;a&gt; builds
        /// "#document\a\b\c\", loses the prefix and trailing backslash, and is recorded as "a\b\c:"
        /// followed by the message.
        /// </summary>
        private void OnValidationEvent(object sender, ValidationEventArgs e)
        {
            string nodePath = "";
            // Any other exception type, or one with no SourceObject, leaves nodePath empty, so
            // only the plain message is recorded.
            if (e.Exception is XmlSchemaValidationException xmlSchemaValidationException)
            {
                object sourceObject = xmlSchemaValidationException.SourceObject;
                XmlNode xmlNode = null;
                xmlNode = ((!(sourceObject is XmlAttribute xmlAttribute))
                    ? (sourceObject as XmlNode)
                    : xmlAttribute.OwnerElement);
                while (xmlNode != null)
                {
                    nodePath = xmlNode.Name + "\\" + nodePath;
                    xmlNode = xmlNode.ParentNode;
                }

                // The walk ends at the XmlDocument, whose Name is "#document"; stripping it keeps
                // paths relative to the root element.
                if (nodePath.StartsWith("#document\\"))
                {
                    nodePath = nodePath.Substring("#document\\".Length);
                }

                nodePath = nodePath.TrimEnd('\\');
            }

            string message = "";
            if (!string.IsNullOrEmpty(nodePath))
            {
                message = nodePath + ":" + e.Message;
            }
            else
            {
                message = e.Message;
            }

            validationErrors.Add(message);
        }

        /// <summary>
        /// The list has to exist before any validation runs, since ValidateXmlAgainstSchema clears
        /// it first.
        /// </summary>
        public TemplatePackageProcessor()
        {
            validationErrors = new List<string>();
        }

        /// <summary>
        /// Native entry point StringSet in StringCal.Dll; no CharSet is given, so the string
        /// argument is marshaled as ANSI, the platform-invoke default.
        /// </summary>
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string value);
    }
}
