/*
 * Checks a zipped sign-in package against the current template before import. QDImportCheck gets
 * the imported F2 and F1 attributes of /basetable/ITEM through getValue and returns "04" for type
 * codes 00, 01 and 02. For any other code it compares the imported F2 with F2 from the template's
 * FormatDoc.fa. CheckQDXML validates the sign-in base table in tempForEcon, and every
 * cost-breakdown and bidder-info file that table lists, against XSDs under the application folder,
 * and collects the messages into one string. getValue, GetTBVersion and QDImportCheck each delete
 * and re-extract tempForFormat, so its contents depend on which of them ran last. ValidateXml and
 * ValidationCallBack share the errmessage list, and GetEconZBFile and GetOrgEconTBFile pick the
 * folders that later steps read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Xml;

using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System.Runtime.InteropServices;

namespace TemplateImport2
{
    [AreaIdent("87", "", "", "1", "", "")]
    internal class TemplateImportChecker : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Filled by ValidationCallBack and returned as-is by ValidateXml; since both write this
        /// one list, an instance must not run two validations at once.
        /// </summary>
        private List<string> errmessage;

        public TemplateImportChecker()
        {
            errmessage = new List<string>();
        }

        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string p0);

        public override string QDImportCheck(string apppath, string temppath = "")
        {
            var result = "";

            // getValue returns F2 + "★" + F1, so the split gives [F2, F1]. For F2 "K9" and F1 "01"
            // the array is ["K9", "01"] and the switch returns "04". An F2 that contains ★ would
            // push F1 to a later index. Any exception from getValue, such as a missing base table
            // or attribute, is not caught here.
            string[] EncryptZip = getValue(apppath).Split('★');
            // Type codes 00, 01 and 02 return "04" at once and skip the key comparison; any other
            // code goes on to compare against the template.
            switch (EncryptZip[1])
            {
                case "00":
                    {
                        result = "04";

                        return result;
                    }
                case "01":
                    {
                        result = "04";

                        return result;
                    }
                case "02":
                    {
                        result = "04";

                        return result;
                    }
            }

            // tempForFormat still holds the imported package that getValue extracted; it is wiped
            // and refilled from the template's FormatDoc.fa, so afterwards it holds the template
            // rather than the import.
            var templatePath = context.TemplatePath + "\\tempForFormat";

            if (Directory.Exists(templatePath))
            {
                Directory.Delete(templatePath, true);
            }
            apppath = context.TemplatePath + "\\FormatDoc.fa";

            new ZipFile().UnZipFile(apppath, templatePath);

            apppath = templatePath + "\\签到文档基本表.xml";

            if (File.Exists(apppath))
            {
                var xmlDoc = new XmlDocument(); //建立XML对象
                xmlDoc.XmlResolver = null;

                xmlDoc.Load(apppath);

                // Compares the template's F2 with the imported F2 using ordinal, case-sensitive
                // string equality; a missing ITEM node or F2 attribute throws to the caller.
                if (xmlDoc.SelectSingleNode("/basetable/ITEM").Attributes["F2"].Value.ToString() != EncryptZip[0])
                {
                    result = "该加密锁与电子标书编制时使用的加密锁不匹配！请更换加密锁或联系招标人。";

                    return result;
                }
            }
            else
            {
                // A template without the base table sets this message but still falls through to
                // the shared return; an empty result means the check passed.
                result = "签到文档错误！导入文件似乎不是带有签到文档的电子标书文件！";
            }

            return result;
        }

        public override string CheckQDXML(string tbDocPath, string sigfile, string ver, string productcodes, string orignal, string custom)
        {
            var sXmlCheck = "";

            // Every file validated below is read from tempForEcon, which must already hold the
            // extracted sign-in files; GetTBVersion only refreshes tempForFormat.
            var econDir = context.TemplatePath + "\\tempForEcon";

            //判断投标版本
            if (GetTBVersion() == "37")
            {
                // Reached when the template's F2 is "37". The XSD path joins StartupPath,
                // tbDocPath and a file name with mixed / and \ separators, which Windows path
                // handling accepts. An exception from this read, or from validating the base
                // table, is not caught and leaves CheckQDXML.
                System.IO.Stream schemaReader = new System.IO.MemoryStream(File.ReadAllBytes(Application.StartupPath + "/" + tbDocPath + "\\投标人递交投标文件签到表.xsd"));
                List<string> sErr = ValidateXml(econDir + "\\签到文档基本表.xml", schemaReader);

                if (sErr.Count > 0)
                {
                    foreach (string sTmp in sErr)
                    {
                        // Each entry from ValidationCallBack already ends in "\r\n", so appending
                        // "\n" leaves a blank line between messages in the result.
                        sXmlCheck = sXmlCheck + sTmp + "\n";
                    }
                }

                var tbSchemaReader = "";
                var sErrCol = new List<string>();

                string tbXSDDir = Application.StartupPath + "/" + tbDocPath + "\\费用分项.xsd";

                var xmtebdocuments = new XmlDocument();
                xmtebdocuments.XmlResolver = null;
                // The base table is loaded again as a plain document so that its tableitem entries
                // can be listed.
                xmtebdocuments.Load(econDir + "\\签到文档基本表.xml");
                System.IO.Stream xsdReader = null;
                // Each listed file is validated on its own. An exception in one item, such as a
                // missing attribute, a bad path or a missing XSD, is caught and its message added
                // as error text, and the loop moves on.
                foreach (XmlNode xn in xmtebdocuments.SelectNodes("//tableitem[@tbname='费用分项']"))
                {
                    // name and filename are read before the try, so a tableitem that lacks either
                    // attribute throws out of CheckQDXML instead of being reported per item.
                    var name = xn.Attributes["name"].Value;
                    tbSchemaReader = xn.Attributes["filename"].Value;
                    try
                    {
                        // The XSD is read fresh for each item so that every ValidateXml call gets
                        // its own stream positioned at the start; the finally closes it.
                        xsdReader = new System.IO.MemoryStream(File.ReadAllBytes(tbXSDDir));

                        // The filename attribute comes from the imported XML. GetPathInside keeps
                        // it inside econDir and throws otherwise, which the catch then
                        // reports as an error.
                        sErrCol = ValidateXml(GetPathInside(econDir, tbSchemaReader), xsdReader);
                        // sErrCol is the errmessage list itself, so its lines are copied into
                        // sXmlCheck here, before the next ValidateXml call clears it.
                        if (sErrCol.Count > 0)
                        {
                            foreach (string sTmp in sErrCol)
                            {
                                sXmlCheck = sXmlCheck + sTmp + "\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // A per-item failure is recorded as the item name, a colon and the
                        // exception text; for example, a listed file that does not exist adds its
                        // name followed by the file-not-found message.
                        sXmlCheck = sXmlCheck + name + ":" + ex.Message + "\n";
                    }
                    finally
                    {
                        if (xsdReader != null) xsdReader.Close();
                    }
                }

                var fileName = "";
                var sErrFile = new List<string>();
                // The bidder-info entries are checked the same way against their own XSD.
                var filexdsdpath = Application.StartupPath + "/" + tbDocPath + "\\投标人信息.xsd";
                System.IO.Stream xsdfilexreader = null;
                foreach (XmlNode xn in xmtebdocuments.SelectNodes("//tableitem[@tbname='投标人信息']"))
                {
                    var name = xn.Attributes["name"].Value;
                    fileName = xn.Attributes["filename"].Value;
                    try
                    {
                        xsdfilexreader = new System.IO.MemoryStream(File.ReadAllBytes(filexdsdpath));

                        sErrFile = ValidateXml(GetPathInside(econDir, fileName), xsdfilexreader);
                        if (sErrFile.Count > 0)
                        {
                            foreach (string sTmp in sErrFile)
                            {
                                sXmlCheck = sXmlCheck + sTmp + "\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sXmlCheck = sXmlCheck + name + ":" + ex.Message + "\n";
                    }
                    finally
                    {
                        if (xsdfilexreader != null) xsdfilexreader.Close();
                    }
                }
            }
            else if (GetTBVersion() == "25")
            {
                // Reached when F2 is "25"; it runs the same base-table, cost-breakdown and
                // bidder-info checks as the "37" branch.
                System.IO.Stream schemaReader = new System.IO.MemoryStream(File.ReadAllBytes(Application.StartupPath + "/" + tbDocPath + "\\投标人递交投标文件签到表.xsd"));
                List<string> sErr = ValidateXml(econDir + "\\签到文档基本表.xml", schemaReader);

                if (sErr.Count > 0)
                {
                    foreach (string sTmp in sErr)
                    {
                        sXmlCheck = sXmlCheck + sTmp + "\n";
                    }
                }

                string tbSchemaReader4 = "";
                var sErrCol4 = new List<string>();
                var xsdPath4 = Application.StartupPath + "/" + tbDocPath + "\\费用分项.xsd";
                var xmtebdocuments = new XmlDocument();
                xmtebdocuments.XmlResolver = null;
                xmtebdocuments.Load(econDir + "\\签到文档基本表.xml");
                System.IO.Stream schemaReader4 = null;
                foreach (XmlNode xn in xmtebdocuments.SelectNodes("//tableitem[@tbname='费用分项']"))
                {
                    var name4 = xn.Attributes["name"].Value;
                    tbSchemaReader4 = xn.Attributes["filename"].Value;
                    try
                    {
                        schemaReader4 = new System.IO.MemoryStream(File.ReadAllBytes(xsdPath4));
                        sErrCol4 = ValidateXml(GetPathInside(econDir, tbSchemaReader4), schemaReader4);
                        if (sErrCol4.Count > 0)
                        {
                            foreach (string sTmp in sErrCol4)
                            {
                                sXmlCheck = sXmlCheck + sTmp + "\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sXmlCheck = sXmlCheck + name4 + ":" + ex.Message + "\n";
                    }
                    finally
                    {
                        if (schemaReader4 != null) schemaReader4.Close();
                    }
                }

                string tbSchemaReader5 = "";
                var sErrCol5 = new List<string>();
                var xsdPath5 = Application.StartupPath + "/" + tbDocPath + "\\投标人信息.xsd";
                System.IO.Stream schemaReader5 = null;
                foreach (XmlNode xn in xmtebdocuments.SelectNodes("//tableitem[@tbname='投标人信息']"))
                {
                    var name5 = xn.Attributes["name"].Value;
                    tbSchemaReader5 = xn.Attributes["filename"].Value;
                    try
                    {
                        schemaReader5 = new System.IO.MemoryStream(File.ReadAllBytes(xsdPath5));
                        sErrCol5 = ValidateXml(GetPathInside(econDir, tbSchemaReader5), schemaReader5);
                        if (sErrCol5.Count > 0)
                        {
                            foreach (string sTmp in sErrCol5)
                            {
                                sXmlCheck = sXmlCheck + sTmp + "\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sXmlCheck = sXmlCheck + name5 + ":" + ex.Message + "\n";
                    }
                    finally
                    {
                        if (schemaReader5 != null) schemaReader5.Close();
                    }
                }
            }
            else
            {
                // Any other F2, including the empty string GetTBVersion returns when the template
                // has no base table, runs the same checks again.
                System.IO.Stream schemaReader = new System.IO.MemoryStream(File.ReadAllBytes(Application.StartupPath + "/" + tbDocPath + "\\投标人递交投标文件签到表.xsd"));
                List<string> sErr = ValidateXml(econDir + "\\签到文档基本表.xml", schemaReader);

                if (sErr.Count > 0)
                {
                    foreach (string sTmp in sErr)
                    {
                        sXmlCheck = sXmlCheck + sTmp + "\n";
                    }
                }

                string tbSchemaReader4 = "";
                var sErrCol4 = new List<string>();
                var xsdPath4 = Application.StartupPath + "/" + tbDocPath + "\\费用分项.xsd";
                var xmtebdocuments = new XmlDocument();
                xmtebdocuments.XmlResolver = null;
                xmtebdocuments.Load(econDir + "\\签到文档基本表.xml");
                System.IO.Stream schemaReader4 = null;
                foreach (XmlNode xn in xmtebdocuments.SelectNodes("//tableitem[@tbname='费用分项']"))
                {
                    var name4 = xn.Attributes["name"].Value;
                    tbSchemaReader4 = xn.Attributes["filename"].Value;
                    try
                    {
                        schemaReader4 = new System.IO.MemoryStream(File.ReadAllBytes(xsdPath4));
                        sErrCol4 = ValidateXml(GetPathInside(econDir, tbSchemaReader4), schemaReader4);
                        if (sErrCol4.Count > 0)
                        {
                            foreach (string sTmp in sErrCol4)
                            {
                                sXmlCheck = sXmlCheck + sTmp + "\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sXmlCheck = sXmlCheck + name4 + ":" + ex.Message + "\n";
                    }
                    finally
                    {
                        if (schemaReader4 != null) schemaReader4.Close();
                    }
                }

                string tbSchemaReader5 = "";
                var sErrCol5 = new List<string>();
                var xsdPath5 = Application.StartupPath + "/" + tbDocPath + "\\投标人信息.xsd";
                System.IO.Stream schemaReader5 = null;
                foreach (XmlNode xn in xmtebdocuments.SelectNodes("//tableitem[@tbname='投标人信息']"))
                {
                    var name5 = xn.Attributes["name"].Value;
                    tbSchemaReader5 = xn.Attributes["filename"].Value;
                    try
                    {
                        schemaReader5 = new System.IO.MemoryStream(File.ReadAllBytes(xsdPath5));
                        sErrCol5 = ValidateXml(GetPathInside(econDir, tbSchemaReader5), schemaReader5);
                        if (sErrCol5.Count > 0)
                        {
                            foreach (string sTmp in sErrCol5)
                            {
                                sXmlCheck = sXmlCheck + sTmp + "\n";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        sXmlCheck = sXmlCheck + name5 + ":" + ex.Message + "\n";
                    }
                    finally
                    {
                        if (schemaReader5 != null) schemaReader5.Close();
                    }
                }
            }

            // Empty when every file validated; otherwise it holds all messages in the order the
            // files were checked.
            return sXmlCheck;
        }

        /// <summary>
        /// Resolves fileName against baseDir and returns the absolute path, or throws
        /// InvalidDataException when the result lies outside baseDir. With baseDir
        /// C:\t\tempForEcon, "a.xml" gives C:\t\tempForEcon\a.xml, while "..\a.xml" resolves to
        /// C:\t\a.xml and throws. A rooted fileName is returned unchanged by Path.Combine and is
        /// then checked the same way.
        /// </summary>
        private static string GetPathInside(string baseDir, string fileName)
        {
            // The single trailing separator keeps a sibling folder such as tempForEcon2 from
            // passing the prefix test for tempForEcon.
            var basePath = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            var fullPath = Path.GetFullPath(Path.Combine(basePath, fileName));
            // Compared case-insensitively, which matches how Windows treats path names.
            if (!fullPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("文件不在解压目录内：" + fileName);
            }
            return fullPath;
        }

        /// <summary>
        /// 解压签到文件，读取签到文档基本表中的加密锁号与类型标识，以★拼接返回
        /// </summary>
        /// <param name="apppath">签到文件路径</param>
        private string getValue(string apppath)
        {
            // The folder is deleted and re-extracted on every call, so it reflects only the last
            // package passed in.
            string xmlDir = context.TemplatePath + "\\tempForFormat";

            if (Directory.Exists(xmlDir))
            {
                Directory.Delete(xmlDir, true);
            }

            new ZipFile().UnZipFile(apppath, xmlDir);
            var fileDirPath = xmlDir + "\\签到文档基本表.xml";
            var xmlDoc = new XmlDocument(); //建立XML对象
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(fileDirPath);

            var xmlNode = xmlDoc.SelectSingleNode("/basetable/ITEM");

            // F1 and F2 must both exist on the first /basetable/ITEM node; a missing node or
            // attribute throws NullReferenceException.
            var typeCode = xmlNode.Attributes["F1"].Value.ToString();
            return xmlNode.Attributes["F2"].Value.ToString() + "★" + typeCode;
        }

        /// <summary>
        /// 解析电子标书，取版本标识
        /// </summary>
        private string GetTBVersion()
        {
            // Returns F2 from the template's FormatDoc.fa, or "" when the extracted package has no
            // base table; a failed extraction, or a missing ITEM node or F2 attribute, throws.
            var result = "";
            var xmlDir = context.TemplatePath + "\\tempForFormat";
            if (Directory.Exists(xmlDir))
            {
                Directory.Delete(xmlDir, true);
            }
            new ZipFile().UnZipFile(context.TemplatePath + "\\FormatDoc.fa", xmlDir);

            var fileDirPath = xmlDir + "\\签到文档基本表.xml";
            if (File.Exists(fileDirPath))
            {
                var xmlDoc = new XmlDocument(); //建立XML对象
                xmlDoc.XmlResolver = null;

                xmlDoc.Load(fileDirPath);
                result = xmlDoc.SelectSingleNode("/basetable/ITEM").Attributes["F2"].Value.ToString();
            }
            return result;
        }

        /// <summary>
        /// 把签到整体验证   
        /// </summary>
        /// <param name="doc">待校验的xml文件</param>
        /// <param name="args">xsd架构流</param>
        public List<string> ValidateXml(string doc, System.IO.Stream args)
        {
            // The returned list is this same errmessage instance, so a caller that holds it sees
            // it cleared by the next call.
            errmessage.Clear();//先清空一下错误信息记录的集合

            //加载xml文件   
            XmlDocument xml = new XmlDocument();
            // With no resolver, references to external resources in the file are not fetched while
            // loading.
            xml.XmlResolver = null;
            xml.Load(doc);

            XmlReaderSettings set = new XmlReaderSettings();
            //设置DTD处理方式为允许   
            set.ProhibitDtd = false;
            using (XmlReader vread = XmlReader.Create(args, set))
            {
                System.Xml.Schema.XmlSchemaSet schemas = new System.Xml.Schema.XmlSchemaSet();
                // A null namespace takes the targetNamespace declared in the XSD; an invalid XSD
                // throws here instead of being reported as a message.
                schemas.Add(null, vread);

                //设置校验方式   
                xml.Schemas = schemas;

                //验证错误的信息清空   
                errmessage.Clear();
                // Validate hands each schema error and warning to ValidationCallBack instead of
                // throwing, so problems accumulate in errmessage.
                xml.Validate(ValidationCallBack);
            }

            // A second pass over the file with default reader settings. It writes nothing to
            // errmessage, but any XmlException it raises, for instance on a DOCTYPE, which these
            // settings prohibit, propagates to the caller.
            XmlReader readers = XmlReader.Create(doc);
            while (readers.Read())
            {
                if (readers.IsStartElement())
                {
                    readers.Read();

                }
            }

            readers.Close();
            return errmessage;
        }

        private void ValidationCallBack(object sender, System.Xml.Schema.ValidationEventArgs args)
        {
            string invalidElement = "";

            // Only a schema validation exception carries SourceObject, the node being validated;
            // other events have no path and use the bare message.
            if (args.Exception is System.Xml.Schema.XmlSchemaValidationException)
            {
                object source = ((System.Xml.Schema.XmlSchemaValidationException)args.Exception).SourceObject;
                XmlNode errorNode = null;

                //查找无效节点   
                if (source is XmlAttribute)
                    errorNode = (source as XmlAttribute).OwnerElement;
                else if (source is XmlNode)
                    errorNode = (source as XmlNode);

                // Walks up ParentNode to build a path. For an invalid attribute on ITEM under
                // basetable the steps give "ITEM/", "basetable/ITEM/" and
                // "#document/basetable/ITEM/", then the prefix strip and trim leave
                // "basetable/ITEM". The attribute's own name is not included because OwnerElement
                // was taken.
                while (errorNode != null)
                {
                    invalidElement = errorNode.Name + "/" + invalidElement;
                    errorNode = errorNode.ParentNode;
                }

                if (invalidElement.StartsWith("#document/"))
                    invalidElement = invalidElement.Substring("#document/".Length);

                invalidElement = invalidElement.TrimEnd('/');
            }

            string validationError = "";
            if (!string.IsNullOrEmpty(invalidElement))
                validationError = invalidElement + ":" + args.Message;
            else
                validationError = args.Message;

            // Every entry ends with "\r\n", for example "basetable/ITEM:" followed by the message
            // and "\r\n".
            errmessage.Add(validationError + "\r\n");
        }

        public override string GetEconZBFile(string filepath)
        {
            var targeEconFile = "";
            // Paths that ComFunction.IsZipOrRar rejects are returned unchanged.
            if (!ComFunction.IsZipOrRar(filepath))
            {
                return filepath;
            }
            var decompressPath = AlvoRioQD.context.TemplateTmpPath + "\\EconFrom";
            // EconFrom lives under AlvoRioQD.context.TemplateTmpPath, not under this checker's
            // TemplatePath, and is passed to DirectoryOpi.TruncateDirPath when present before
            // anything is extracted into it.
            if (DirectoryOpi.Exists(decompressPath))
            {
                DirectoryOpi.TruncateDirPath(decompressPath);
            }

            new ZipFile().UnZipFile(filepath, decompressPath);
            DirectoryInfo decompressInfo = new DirectoryInfo(decompressPath);
            // Only top-level files are searched, and the name comparison is ordinal and
            // case-sensitive. On a match the folder path, not the file path, is returned; with no
            // match the result is the empty string.
            foreach (var file in decompressInfo.GetFiles())
            {
                if (file.Name.Equals("自定义格式.xml"))
                {
                    targeEconFile = decompressPath;
                }
            }

            return targeEconFile;
        }

        public override string GetOrgEconTBFile(string filepath)
        {
            var fileExt = System.IO.Path.GetExtension(filepath);
            // A .zip extension in any casing defers to the base class; every other extension gets
            // the tempForEcon folder path, with no check that it exists.
            if (string.Equals(".zip", fileExt, StringComparison.OrdinalIgnoreCase))
            {
                return base.GetOrgEconTBFile(filepath);
            }
            return context.TemplatePath + "\\tempForEcon";
        }

    }
}
