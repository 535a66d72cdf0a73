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
    /// Registers this checker for the given area and plugin identifiers; the meaning of each value
    /// is defined by AreaIdent.
    /// </summary>
    [global::Alvorio.ZTB.QingBiao.Common.AreaIdent("CJZ", "DQXDEJY", "", "1", "", "")]
    internal class TemplatePackageProcessor : ImportCheckBase
    {
        private List<string> validationErrors;
        public override string QDImportCheck(string packagePath, string schemaPath = "")
        {
            string result = "";
            string[] packageInfo = ReadTemplatePackageInfo(packagePath).Split(new[] { '★' });

            string text = packageInfo[1];
            // These template class ids skip the version check entirely and return a fixed type
            // label instead.
            if (text == "云南城建")
            {
                result = "比选单表";
                return result;
            }

            if (text == "杨林城建" || text == "0678")
            {
                result = "进度条表";
                return result;
            }

            // ReadTemplatePackageInfo has just filled this folder from the imported package. It is
            // wiped here and refilled from the installed V3 package, so the package's own version
            // survives only in packageInfo[0].
            string templateDir = base.context.TemplatePath + "\\QingDanRemplate";
            if (System.IO.Directory.Exists(templateDir))
            {
                System.IO.Directory.Delete(templateDir, recursive: true);
            }

            schemaPath = base.context.TemplatePath + "\\V3\\TemplateXSD.xsd";
            new ZipFile().UnZipFile(schemaPath, templateDir, "");
            schemaPath = templateDir + "\\TemplateInfo.xml";
            if (System.IO.File.Exists(schemaPath))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(schemaPath);
                // A matching version falls through and returns "". An empty result means the
                // import passed.
                if (xmlDocument.SelectSingleNode("/root/QingDan").Attributes["xsdVersion"].Value !=
                    packageInfo[0])
                {
                    result = "模板与验证插件xsd版本不一致";
                    return result;
                }
            }
            else
            {
                // A missing TemplateInfo.xml only sets the message. No version check is done in
                // that case.
                result = "导入错误，请检查导入模板是否为压缩包解压后文件";
            }

            return result;
        }

        public override void ConvertXML2PDF(object target, Type targetType, string templateDir, string arg1, string arg2,
            string arg3, string arg4, string arg5, string arg6, string[] extraArgs = null)
        {
            // The eight-string overload is tried first. Targets without it must expose
            // ConvertXML2HJTH, which receives only the first three caller arguments; if neither
            // exists, Invoke is called on null and throws.
            MethodInfo method = targetType.GetMethod("ConvertXML2PDF",
                new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string),
                    typeof(string), typeof(string), typeof(string) });
            // The caller's templateDir is ignored, and the fixed extraction folder is always
            // passed.
            templateDir = base.context.TemplatePath + "\\QingDanRemplate";
            if (method != null)
            {
                method.Invoke(target,
                    new object[] { "0678", templateDir, arg1, arg2, arg3, arg4, arg5, arg6 });
            }
            else
            {
                method = targetType.GetMethod("ConvertXML2HJTH");
                method.Invoke(target,
                    new object[] { "0678", templateDir, arg1, arg2, arg3 });
            }
        }

        public override string CheckQDXML(string projectCode, string arg2, string arg3, string arg4, string arg5, string arg6)
        {
            string text = "";
            string path = base.context.TemplatePath + "\\QingDanRemplate";
            // This call deletes and re-extracts QingDanRemplate from the installed package before
            // path is used. It returns "" when TemplateInfo.xml is absent, and that case falls
            // into the final else branch.
            string text2 = GetInstalledXsdVersion();
            if (text2 == "比选")
            {
                Stream stream = new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\" + projectCode +
                                                                   "\\BX\\SetedData0678.xml"));
                List<string> list = ValidateXmlAgainstSchema(path + "\\TemplateInfo.xml", stream);
                if (list.Count > 0)
                {
                    foreach (string item in list)
                    {
                        text = text + item + "\r\n";
                    }
                }

                string text3 = "";
                List<string> list2 = new List<string>();
                string text4 = Application.StartupPath + "\\" + projectCode + "\\BX\\DataSetxml0678.xml";
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(path + "\\TemplateInfo.xml");
                XmlNamespaceManager xmlNamespaceManager = new XmlNamespaceManager(xmlDocument.NameTable);
                xmlNamespaceManager.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
                Stream stream2 = null;
                foreach (XmlNode item2 in xmlDocument.SelectNodes("/xsd:schema/xsd:group/xsd:choice/xsd:element", xmlNamespaceManager))
                {
                    // This line sits outside the try, so an element with no name attribute throws
                    // out of CheckQDXML rather than being skipped.
                    _ = item2.Attributes["name"].Value;
                    text3 = item2.Attributes["ref"].Value;
                    // A missing data file or an unreadable schema for one referenced element is
                    // reported in the result, and checking moves on to the next element.
                    try
                    {
                        stream2 = new MemoryStream(File.ReadAllBytes(text4));
                        list2 = ValidateXmlAgainstSchema(path + "\\" + text3, stream2);
                        if (list2.Count > 0)
                        {
                            foreach (string item3 in list2)
                            {
                                text = text + item3 + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        text = text + ex.Message + "\r\n";
                    }
                    finally
                    {
                        // If ReadAllBytes throws, stream2 still holds the previous iteration's
                        // stream, which may then be closed a second time.
                        stream2?.Close();
                    }
                }

                string text5 = "";
                List<string> list3 = new List<string>();
                string text6 = Application.StartupPath + "\\" + projectCode + "\\BX\\SetedData1111.xml";
                Stream stream3 = null;
                // Only elements that reference SetedData.xsd are checked against
                // SetedData1111.xml, once for each matching element.
                foreach (XmlNode item4 in xmlDocument.SelectNodes("//xsd:element[@ref='SetedData.xsd']", xmlNamespaceManager))
                {
                    _ = item4.Attributes["name"].Value;
                    text5 = item4.Attributes["ref"].Value;
                    try
                    {
                        stream3 = new MemoryStream(File.ReadAllBytes(text6));
                        list3 = ValidateXmlAgainstSchema(path + "\\" + text5, stream3);
                        if (list3.Count > 0)
                        {
                            foreach (string item5 in list3)
                            {
                                text = text + item5 + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        text = text + ex.Message + "\r\n";
                    }
                    finally
                    {
                        stream3?.Close();
                    }
                }
            }
            else if (text2 == "清单")
            {
                // The 清单 branch takes its main data from the TB folder. Its per-element checks
                // still read the BX data files, as in the other branches.
                Stream stream4 = new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\" + projectCode +
                                                                    "\\TB\\XSDCheckData.xml"));
                List<string> list4 = ValidateXmlAgainstSchema(path + "\\TemplateInfo.xml", stream4);
                if (list4.Count > 0)
                {
                    foreach (string item6 in list4)
                    {
                        text = text + item6 + "\r\n";
                    }
                }

                string text7 = "";
                List<string> list5 = new List<string>();
                string text8 = Application.StartupPath + "\\" + projectCode + "\\BX\\DataSetxml0678.xml";
                XmlDocument xmlDocument2 = new XmlDocument();
                xmlDocument2.Load(path + "\\TemplateInfo.xml");
                XmlNamespaceManager xmlNamespaceManager2 = new XmlNamespaceManager(xmlDocument2.NameTable);
                xmlNamespaceManager2.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
                Stream stream5 = null;
                foreach (XmlNode item7 in xmlDocument2.SelectNodes("/xsd:schema/xsd:group/xsd:choice/xsd:element", xmlNamespaceManager2))
                {
                    _ = item7.Attributes["name"].Value;
                    text7 = item7.Attributes["ref"].Value;
                    try
                    {
                        stream5 = new MemoryStream(File.ReadAllBytes(text8));
                        list5 = ValidateXmlAgainstSchema(path + "\\" + text7, stream5);
                        if (list5.Count > 0)
                        {
                            foreach (string item8 in list5)
                            {
                                text = text + item8 + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        text = text + ex.Message + "\r\n";
                    }
                    finally
                    {
                        stream5?.Close();
                    }
                }

                string text9 = "";
                List<string> list6 = new List<string>();
                string text10 = Application.StartupPath + "\\" + projectCode + "\\BX\\SetedData1111.xml";
                Stream stream6 = null;
                foreach (XmlNode item9 in xmlDocument2.SelectNodes("//xsd:element[@ref='SetedData.xsd']", xmlNamespaceManager2))
                {
                    _ = item9.Attributes["name"].Value;
                    text9 = item9.Attributes["ref"].Value;
                    try
                    {
                        stream6 = new MemoryStream(File.ReadAllBytes(text10));
                        list6 = ValidateXmlAgainstSchema(path + "\\" + text9, stream6);
                        if (list6.Count > 0)
                        {
                            foreach (string item10 in list6)
                            {
                                text = text + item10 + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        text = text + ex.Message + "\r\n";
                    }
                    finally
                    {
                        stream6?.Close();
                    }
                }
            }
            else
            {
                // Any version other than 比选 or 清单, including "", reads its main data from the SB
                // folder.
                Stream stream7 = new MemoryStream(File.ReadAllBytes(Application.StartupPath + "\\" + projectCode +
                                                                    "\\SB\\XSDCheckData.xml"));
                List<string> list7 = ValidateXmlAgainstSchema(path + "\\TemplateInfo.xml", stream7);
                if (list7.Count > 0)
                {
                    foreach (string item11 in list7)
                    {
                        text = text + item11 + "\r\n";
                    }
                }

                string text11 = "";
                List<string> list8 = new List<string>();
                string text12 = Application.StartupPath + "\\" + projectCode + "\\BX\\DataSetxml0678.xml";
                XmlDocument xmlDocument3 = new XmlDocument();
                xmlDocument3.Load(path + "\\TemplateInfo.xml");
                XmlNamespaceManager xmlNamespaceManager3 = new XmlNamespaceManager(xmlDocument3.NameTable);
                xmlNamespaceManager3.AddNamespace("xsd", "http://www.w3.org/2001/XMLSchema");
                Stream stream8 = null;
                foreach (XmlNode item12 in xmlDocument3.SelectNodes("/xsd:schema/xsd:group/xsd:choice/xsd:element", xmlNamespaceManager3))
                {
                    _ = item12.Attributes["name"].Value;
                    text11 = item12.Attributes["ref"].Value;
                    try
                    {
                        stream8 = new MemoryStream(File.ReadAllBytes(text12));
                        list8 = ValidateXmlAgainstSchema(path + "\\" + text11, stream8);
                        if (list8.Count > 0)
                        {
                            foreach (string item13 in list8)
                            {
                                text = text + item13 + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        text = text + ex.Message + "\r\n";
                    }
                    finally
                    {
                        stream8?.Close();
                    }
                }

                string text13 = "";
                List<string> list9 = new List<string>();
                string text14 = Application.StartupPath + "\\" + projectCode + "\\BX\\SetedData1111.xml";
                Stream stream9 = null;
                foreach (XmlNode item14 in xmlDocument3.SelectNodes("//xsd:element[@ref='SetedData.xsd']", xmlNamespaceManager3))
                {
                    _ = item14.Attributes["name"].Value;
                    text13 = item14.Attributes["ref"].Value;
                    try
                    {
                        stream9 = new MemoryStream(File.ReadAllBytes(text14));
                        list9 = ValidateXmlAgainstSchema(path + "\\" + text13, stream9);
                        if (list9.Count > 0)
                        {
                            foreach (string item15 in list9)
                            {
                                text = text + item15 + "\r\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        text = text + ex.Message + "\r\n";
                    }
                    finally
                    {
                        stream9?.Close();
                    }
                }
            }

            // Errors are joined with CRLF in order: the main file first, then the group elements,
            // then the SetedData elements. An empty string means no errors were found.
            return text;
        }

        /// <summary>
        /// This unpacks the given package into QingDanRemplate, replacing whatever was there. It
        /// returns "xsdVersion★templateClassId", e.g. "3.0★0678", which QDImportCheck splits into
        /// [0] = "3.0" and [1] = "0678". Both attributes must exist on /root/QingDan, or this
        /// throws.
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

        private string GetInstalledXsdVersion()
        {
            string text = "";
            string text2 = base.context.TemplatePath + "\\QingDanRemplate";
            if (System.IO.Directory.Exists(text2))
            {
                System.IO.Directory.Delete(text2, recursive: true);
            }

            string path = base.context.TemplatePath + "\\V3\\TemplateXSD.xsd";
            new ZipFile().UnZipFile(path, text2, "");
            path = text2 + "\\TemplateInfo.xml";
            if (System.IO.File.Exists(path))
            {
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(path);
                text = xmlDocument.SelectSingleNode("/root/QingDan").Attributes["xsdVersion"].Value;
            }

            return text;
        }

        public override string GetQDVersion(string packagePath, out string message, TBContext.Econ econ = TBContext.Econ.ZB)
        {
            // The base lookup is tried first. The package is unpacked into a separate
            // GetQingDanVision folder only when the base returns null or empty, so QingDanRemplate
            // is left untouched.
            string text = base.GetQDVersion(packagePath, out message, TBContext.Econ.ZB);
            if (string.IsNullOrEmpty(text))
            {
                string text2 = base.context.TemplatePath + "\\GetQingDanVision";
                if (System.IO.Directory.Exists(text2))
                {
                    System.IO.Directory.Delete(text2, recursive: true);
                }

                new ZipFile().UnZipFile(packagePath, text2, "");
                packagePath = text2 + "\\TemplateInfo.xml";
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.Load(packagePath);
                text = xmlDocument.SelectSingleNode("/root/QingDan").Attributes["xsdVersion"].Value;
            }

            return text;
        }

        public List<string> ValidateXmlAgainstSchema(string xmlPath, Stream schemaStream)
        {
            // The returned list is the same instance every call and is cleared at the start of the
            // next call, so callers must copy its entries (as CheckQDXML does into its text)
            // before validating again.
            validationErrors.Clear();
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            // The first argument is loaded as the document being validated; the stream is read as
            // the schema, so the argument order decides which file must hold XSD content.
            xmlDocument.Load(xmlPath);
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            // DTDs in the schema stream are parsed, but with no resolver, external entities and
            // includes are not fetched.
            xmlReaderSettings.ProhibitDtd = false;
            xmlReaderSettings.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(schemaStream, xmlReaderSettings))
            {
                XmlSchemaSet xmlSchemaSet = new XmlSchemaSet();
                xmlSchemaSet.Add(null, reader);
                xmlDocument.Schemas = xmlSchemaSet;
                validationErrors.Clear();
                xmlDocument.Validate(OnValidationEvent);
            }

            // This second pass reads the file only to walk it through; it adds nothing to the
            // error list.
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

        private void OnValidationEvent(object sender, ValidationEventArgs e)
        {
            string text = "";
            // Only schema validation exceptions carry a node, so other events are reported with
            // the message alone.
            if (e.Exception is XmlSchemaValidationException xmlSchemaValidationException)
            {
                object sourceObject = xmlSchemaValidationException.SourceObject;
                XmlNode xmlNode = null;
                // An error on an attribute is located at its owning element, since an attribute's
                // ParentNode is null and the walk would stop at once.
                xmlNode = ((!(sourceObject is XmlAttribute xmlAttribute))
                    ? (sourceObject as XmlNode)
                    : xmlAttribute.OwnerElement);
                // Builds the path from the node up to the root. For example, for node Item under
                // Data, the walk gives "#document\Data\Item\", which is trimmed to "Data\Item".
                while (xmlNode != null)
                {
                    text = xmlNode.Name + "\\" + text;
                    xmlNode = xmlNode.ParentNode;
                }

                if (text.StartsWith("#document\\"))
                {
                    text = text.Substring("#document\\".Length);
                }

                text = text.TrimEnd('\\');
            }

            string text2 = "";
            if (!string.IsNullOrEmpty(text))
            {
                // Produces "Data\Item:message" when a path exists.
                text2 = text + ":" + e.Message;
            }
            else
            {
                text2 = e.Message;
            }

            validationErrors.Add(text2);
        }

        public TemplatePackageProcessor()
        {
            validationErrors = new List<string>();
        }

        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string value);
    }
}
