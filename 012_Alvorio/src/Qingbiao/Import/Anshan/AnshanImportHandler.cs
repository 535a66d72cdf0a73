/*
 * Checks and converts bill archives. Each archive is a zip holding a QD_BASEINFO.xml index plus
 * the bill files that the index lists. GetVersionInfo unpacks the archive into the zqqd2 folder
 * and reads the name and number from the index's QDVERSION node. QDImportCheck and CheckQDXML both
 * build on that result. QDImportCheck, CheckQDXML and ConvertXML2PDF each wipe and unpack the
 * archive again into zqqd under the template path, so whichever runs last owns that folder's
 * contents. CheckQDXML picks an XSD set by version number and runs ValidateXml on the index and on
 * every listed file. ValidateXml collects messages through ValidationCallback into one shared
 * list, so a result is gone once the next validation starts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace QingBiao.Import.Anshan
{
    /// <summary>
    /// 湛桥项目
    /// </summary>
    [AreaIdent("117", "DQanshan","", "4", "", "")]
    internal class AnshanImportHandler : ImportCheckBase
    {
        /// <summary>
        /// Shared buffer for schema messages. ValidationCallback appends to it, and ValidateXml
        /// clears it at the start and returns this same instance. A caller must therefore read one
        /// result before starting the next validation.
        /// </summary>
        private List<string> validationErrors;

        /// <summary>
        /// 把字符串转化成指针   方法1
        /// </summary>
        [DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string str);
        /// <summary>
        /// Returns an empty string when the archive may be imported, otherwise a message to show
        /// the user. filepath only feeds GetVersionInfo, while the archive at Extension is the one
        /// unpacked into zqqd and compared.
        /// </summary>
        public override string QDImportCheck(string filepath, string Extension = "")
        {
            string rs = "";
            string qdInfo_LAST = GetVersionInfo(filepath);
            // GetVersionInfo joins two fields with ★, so index 0 holds QDVERSIONNAME and index 1
            // holds VERSIONNUM.
            string[] arrQD = qdInfo_LAST.Split(
                new string[] { "★" }, StringSplitOptions.None);
            string fVersion = arrQD[1];
            // Three specific VERSIONNUM values are refused outright with a message naming the
            // versions to use instead; any other value falls through to the type comparison.
            switch (fVersion)
            {
                case "2012年修正版（2012-9-14更新）":
                    rs = "清单版本错，请使用2012年修正版（2012-8-20更新）！";
                    return rs;
                case "2012年修正版（2012-9-15更新）":
                case "2012年修正版（2012-9-15更新V2）":
                    rs = "清单版本错，请使用2012年修正版（2012-9-14更新）或2012年修正版（2012-8-20更新）！";
                    return rs;
            }
            // Deleting zqqd first keeps files left by an earlier archive from being read as part
            // of this one; CheckQDXML and ConvertXML2PDF clear the same folder the same way.
            string destinationFolder = this.context.TemplatePath + @"\zqqd";
            if (Directory.Exists(destinationFolder))
            {
                Directory.Delete(destinationFolder, true);
            }
            new ZipFile().UnZipFile(Extension, destinationFolder);
            // From here Extension holds the path of the unpacked index file, not the archive.
            Extension = destinationFolder + @"\QD_BASEINFO.xml";
            if (File.Exists(Extension))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(Extension);
                XmlNode bbnode = doc.SelectSingleNode("//DATAINFO/QDVERSION");
                string cbb = bbnode.Attributes["QDVERSIONNAME"].Value.ToString();
                // The unpacked index's QDVERSIONNAME must equal the name GetVersionInfo returned;
                // the comparison is exact and case-sensitive, so any differing character refuses
                // the import.
                if (cbb != arrQD[0])
                {
                    rs = "该清单与项目清单类型不同,不能导入！";
                    return rs;
                }
            }
            else
            {
                // A missing index only sets the message; control still reaches the shared return
                // below, which yields the same result.
                rs = "该清单文件有误！";
            }
            return rs;
        }
        /// <summary>
        /// Unpacks the archive into zqqd and passes the folder path, not the zip path, to a
        /// converter on clsobject found by reflection. An eight-string
        /// ConvertXML2PDFWithCheckResultFile is preferred. If cls has none, a method named
        /// ConvertXML2PDF is called with only the first five values. The first argument is always
        /// an empty string.
        /// </summary>
        public override void ConvertXML2PDF(object clsobject, Type cls, string Extension, string sNewGUID, string ZBFBRQ, string fbbzh, string fbbbh, string ZBXMID, string bdbh, string[] areacode = null)
        {            
            MethodInfo method = cls.GetMethod("ConvertXML2PDFWithCheckResultFile",
                                            new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
            string destinationFolder = this.context.TemplatePath + @"\zqqd";
            if (Directory.Exists(destinationFolder))
            {
                Directory.Delete(destinationFolder, true);
            }
            new ZipFile().UnZipFile(Extension, destinationFolder);
            // The converter reads the unpacked folder named here.
            Extension = destinationFolder;
            if (method != null)
            {
                method.Invoke(clsobject, new object[] { "", Extension, sNewGUID, ZBFBRQ, fbbzh, fbbbh, ZBXMID, bdbh });
            }
            else
            {
                method = cls.GetMethod("ConvertXML2PDF");
                method.Invoke(clsobject, new object[] { "", Extension, sNewGUID, ZBFBRQ, fbbzh });
            }
        }
        /// <summary>
        /// Validates every XML file in the archive against XSDs stored under StartupPath\GCLB and
        /// returns all messages, each followed by "&lt;br&gt;"; an empty string means no errors
        /// were found. The index is checked first, then each file listed under PACKAGELIST/PACKAGE,
        /// then each file under GLDJLIST/GLDJ.
        /// </summary>
        public override string CheckQDXML(string GCLB, string extension,string _DocListGUID, string _TenderCode, string _TBBYWTYPE,string _FBBH)
        {
            string strErr = "";
            #region 湛桥
            string destinationFolder = this.context.TemplatePath + @"\zqqd";
            if (Directory.Exists(destinationFolder))
            {
                Directory.Delete(destinationFolder, true);
            }
            new ZipFile().UnZipFile(extension, destinationFolder);
            // Index 1 is VERSIONNUM; the version check reopens the archive in zqqd2, so it does
            // not disturb the zqqd copy unpacked above.
            string fileVersion = GetVersionInfo(extension).Split(new string[] { "★" }, StringSplitOptions.None)[1];
            if (fileVersion == "2010年1月17日重要修改版")
            {
                // Each branch picks its own schema set: 21001/21002/21004 here, 21201/21202/21204
                // for the 2012-9-14 bill, and 21601/21602/21604 for every other version.
                Stream versionStream = new MemoryStream(File.ReadAllBytes(System.Windows.Forms.Application.StartupPath + @"\" + GCLB + @"\21001.xsd"));
                // The index is validated outside any try block, so a missing or unreadable
                // QD_BASEINFO.xml or schema file throws to the caller instead of being added to
                // the report.
                List<string> errList = ValidateXml(destinationFolder + @"\QD_BASEINFO.xml", versionStream);
                if (errList.Count > 0)
                {
                    foreach (string err in errList)
                    {
                        strErr += err + "<br>";
                    }
                }
                //工程量清单校验
                string file = "";
                List<string> errList3 = new List<string>();
                string sfile = System.Windows.Forms.Application.StartupPath + @"\" + GCLB + @"\21002.xsd";
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(destinationFolder + @"\QD_BASEINFO.xml");
                Stream versionStream3 = null;
                // Each PACKAGE names its bill file in QDFILE. An error while reading or validating
                // one file is added to the report and the loop moves on.
                foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/DATAINFO/PACKAGELIST/PACKAGE"))
                {
                    string value = xmlNode.Attributes["PACKAGEGUID"].Value;
                    file = xmlNode.Attributes["QDFILE"].Value;
                    try
                    {
                        // A fresh MemoryStream is built from the schema file for each package
                        // because ValidateXml reads the schema stream to its end; a reused stream
                        // would have nothing left for the next file.
                        versionStream3 = new MemoryStream(File.ReadAllBytes(sfile));
                        // ResolveInFolder throws for a QDFILE that points outside the unpacked
                        // folder; the catch below reports that too.
                        errList3 = ValidateXml(ResolveInFolder(destinationFolder, file), versionStream3);
                        // errList3 is the shared validationErrors list, so its messages are copied
                        // into strErr here before the next ValidateXml call clears it.
                        if (errList3.Count > 0)
                        {
                            foreach (string err3 in errList3)
                            {
                                strErr += err3 + "<br>";
                            }
                        }
                    }
                    catch(Exception exto)
                    {
                        // For example, a QDFILE of "a.xml" that cannot be read adds "a.xml-->"
                        // followed by the exception text.
                        strErr += file + "-->" + exto.Message + "<br>";
                    }
                    finally
                    {
                        // The schema stream is closed after every file, whether or not validation
                        // threw; the null test covers a failure before any stream was created.
                        if (versionStream3 != null)
                            versionStream3.Close();
                    }
                    
                }
                //工料单价校验
                string file2 = "";
                List<string> errList4 = new List<string>();
                string sfile2 = System.Windows.Forms.Application.StartupPath + @"\" + GCLB + @"\21004.xsd";
                Stream versionStream4 = null;
                // Runs after all PACKAGE files and reuses the index already parsed above; each
                // GLDJ entry is validated and reported exactly like a PACKAGE entry.
                foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/DATAINFO/GLDJLIST/GLDJ"))
                {
                    string value2 = xmlNode.Attributes["PACKAGEGUID"].Value;
                    file2 = xmlNode.Attributes["QDFILE"].Value;
                    try
                    {
                        versionStream4 = new MemoryStream(File.ReadAllBytes(sfile2));
                        errList4 = ValidateXml(ResolveInFolder(destinationFolder, file2), versionStream4);
                        if (errList4.Count > 0)
                        {
                            foreach (string err4 in errList4)
                            {
                                strErr += err4 + "<br>";
                            }
                        }
                    }
                    catch (Exception exto)
                    {
                        strErr += file2 + "-->" + exto.Message + "<br>";
                    }
                    finally
                    {
                        if (versionStream4 != null)
                            versionStream4.Close();
                    }
                    
                }

            }
            else if (fileVersion == "2012年修正版（2012-9-14更新）")
            {
                // Same order as the branch above (index, then PACKAGE files, then GLDJ files),
                // only with this version's schemas.
                Stream versionStream = new MemoryStream(File.ReadAllBytes(System.Windows.Forms.Application.StartupPath + @"\" + GCLB + @"\21201.xsd"));
                List<string> errList = ValidateXml(destinationFolder + @"\QD_BASEINFO.xml", versionStream);
                if (errList.Count > 0)
                {
                    foreach (string err in errList)
                    {
                        strErr += err + "<br>";
                    }
                }
                //工程量清单校验
                string file = "";
                List<string> errList3 = new List<string>();
                string sfile = System.Windows.Forms.Application.StartupPath + @"\" + GCLB + @"\21202.xsd";
                Stream versionStream3 = null;
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(destinationFolder + @"\QD_BASEINFO.xml");
                foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/DATAINFO/PACKAGELIST/PACKAGE"))
                {
                    string value = xmlNode.Attributes["PACKAGEGUID"].Value;
                    file = xmlNode.Attributes["QDFILE"].Value;
                    try
                    {
                        versionStream3 = new MemoryStream(File.ReadAllBytes(sfile));
                        errList3 = ValidateXml(ResolveInFolder(destinationFolder, file), versionStream3);
                        if (errList3.Count > 0)
                        {
                            foreach (string err3 in errList3)
                            {
                                strErr += err3 + "<br>";
                            }
                        }
                    }
                    catch(Exception exto)
                    {
                        strErr += file + "-->" + exto.Message + "<br>";
                    }
                    finally
                    {
                        if (versionStream3 != null)
                            versionStream3.Close();
                    }                  
                }
                //工料单价校验
                string file2 = "";
                List<string> errList4 = new List<string>();
                string sfile2 = System.Windows.Forms.Application.StartupPath + @"\" + GCLB + @"\21204.xsd";
                Stream versionStream4 = null;
                foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/DATAINFO/GLDJLIST/GLDJ"))
                {
                    string value2 = xmlNode.Attributes["PACKAGEGUID"].Value;
                    file2 = xmlNode.Attributes["QDFILE"].Value;
                    try
                    {
                        versionStream4 = new MemoryStream(File.ReadAllBytes(sfile2));
                        errList4 = ValidateXml(ResolveInFolder(destinationFolder, file2), versionStream4);
                        if (errList4.Count > 0)
                        {
                            foreach (string err4 in errList4)
                            {
                                strErr += err4 + "<br>";
                            }
                        }
                    }
                    catch (Exception exto)
                    {
                        strErr += file2 + "-->" + exto.Message + "<br>";
                    }
                    finally
                    {
                        if (versionStream4 != null)
                            versionStream4.Close();
                    }                    
                }

            }
            else
            {
                // Any VERSIONNUM not matched above, including the two 2012-9-15 values that
                // QDImportCheck refuses, is validated with the 216xx schemas.
                Stream versionStream = new MemoryStream(File.ReadAllBytes(System.Windows.Forms.Application.StartupPath + @"\" + GCLB + @"\21601.xsd"));
                List<string> errList = ValidateXml(destinationFolder + @"\QD_BASEINFO.xml", versionStream);
                if (errList.Count > 0)
                {
                    foreach (string err in errList)
                    {
                        strErr += err + "<br>";
                    }
                }
                //工程量清单校验
                string file = "";
                List<string> errList3 = new List<string>();
                string sfile = System.Windows.Forms.Application.StartupPath + @"\" + GCLB + @"\21602.xsd";
                Stream versionStream3 = null;
                XmlDocument xmlDocument = new XmlDocument();
                xmlDocument.XmlResolver = null;
                xmlDocument.Load(destinationFolder + @"\QD_BASEINFO.xml");
                foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/DATAINFO/PACKAGELIST/PACKAGE"))
                {
                    string value = xmlNode.Attributes["PACKAGEGUID"].Value;
                    file = xmlNode.Attributes["QDFILE"].Value;
                    try
                    {
                        versionStream3 = new MemoryStream(File.ReadAllBytes(sfile));
                        errList3 = ValidateXml(ResolveInFolder(destinationFolder, file), versionStream3);
                        if (errList3.Count > 0)
                        {
                            foreach (string err3 in errList3)
                            {
                                strErr += err3 + "<br>";
                            }
                        }
                    }
                    catch(Exception exto)
                    {
                        strErr += file + "-->" + exto.Message + "<br>";
                    }
                    finally
                    {
                        if (versionStream3 != null)
                            versionStream3.Close();
                    }
                    
                }
                //工料单价校验
                string file2 = "";
                List<string> errList4 = new List<string>();
                string sfile2 = System.Windows.Forms.Application.StartupPath + @"\" + GCLB + @"\21604.xsd";
                Stream versionStream4 = null;
                foreach (XmlNode xmlNode in xmlDocument.SelectNodes("/DATAINFO/GLDJLIST/GLDJ"))
                {
                    string value2 = xmlNode.Attributes["PACKAGEGUID"].Value;
                    file2 = xmlNode.Attributes["QDFILE"].Value;
                    try
                    {
                        versionStream4 = new MemoryStream(File.ReadAllBytes(sfile2));
                        errList4 = ValidateXml(ResolveInFolder(destinationFolder, file2), versionStream4);
                        if (errList4.Count > 0)
                        {
                            foreach (string err4 in errList4)
                            {
                                strErr += err4 + "<br>";
                            }
                        }
                    }
                    catch (Exception exto)
                    {
                        strErr += file2 + "-->" + exto.Message + "<br>";
                    }
                    finally
                    {
                        if (versionStream4 != null)
                            versionStream4.Close();
                    }
                   
                }

            }
            // Messages stay in the order produced: index errors, then each package file, then each
            // GLDJ file.
            return strErr;
            #endregion
        }

        /// <summary>
        /// Unpacks filepath into its own zqqd2 folder and returns QDVERSIONNAME and VERSIONNUM
        /// joined by ★. For example, name N with number "2010年1月17日重要修改版" gives
        /// "N★2010年1月17日重要修改版". A missing QDVERSION node or attribute throws NullReferenceException
        /// instead of returning a partial value.
        /// </summary>
        private string GetVersionInfo(string filepath)
        {
            string destinationFolder = this.context.TemplatePath + @"\zqqd2";
            if (Directory.Exists(destinationFolder))
            {
                Directory.Delete(destinationFolder, true);
            }
            new ZipFile().UnZipFile(filepath, destinationFolder);
            string Extension = destinationFolder + @"\QD_BASEINFO.xml";
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(Extension);
            XmlNode ver = document.SelectSingleNode(@"//DATAINFO/QDVERSION");
            string dVersion = ver.Attributes["VERSIONNUM"].Value.ToString();
            return ver.Attributes["QDVERSIONNAME"].Value.ToString() + "★" + dVersion;
        }

        /// <summary>
        /// Returns the base class's version name when it finds one. Only when that is null or empty
        /// does it unpack the archive into zqqdversion and read QDVERSIONNAME from the index. The
        /// base call always passes Econ.ZB, whatever econ the caller gave. cVersionNum keeps
        /// whatever the base call set, since the fallback does not assign it.
        /// </summary>
        public override string GetQDVersion(string filepath, out string cVersionNum, Alvorio.ZTB.QingBiao.Common.TBContext.Econ econ = Alvorio.ZTB.QingBiao.Common.TBContext.Econ.ZB)
        {
            string st = base.GetQDVersion(filepath, out cVersionNum, Alvorio.ZTB.QingBiao.Common.TBContext.Econ.ZB);
            if (string.IsNullOrEmpty(st))
            {
                string destinationFolder = this.context.TemplatePath + @"\zqqdversion";
                if (Directory.Exists(destinationFolder))
                {
                    Directory.Delete(destinationFolder, true);
                }
                new ZipFile().UnZipFile(filepath, destinationFolder);
                filepath = destinationFolder + @"\QD_BASEINFO.xml";
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(filepath);

                XmlNode node = document.SelectSingleNode(@"//DATAINFO/QDVERSION");
                st = node.Attributes["QDVERSIONNAME"].Value.ToString();

            }
            return st;
        }
        /// <summary>
        /// Loads the file at vs, attaches the schema read from StreamOfSchema, and validates the
        /// whole document. Each problem reaches validationErrors through ValidationCallback, so
        /// validation does not stop at the first error. A file that is not well-formed makes Load
        /// throw before any schema check. The returned list is the shared field itself and is
        /// cleared at the start of the next call.
        /// </summary>
        public List<string> ValidateXml(string vs, Stream StreamOfSchema)
        {
            validationErrors.Clear();
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(vs);
            XmlReaderSettings _readerSettings = new XmlReaderSettings();
            _readerSettings.ProhibitDtd = false;
            using (XmlReader _schemaReader = XmlReader.Create(StreamOfSchema, _readerSettings))
            {

                XmlSchemaSet set = new XmlSchemaSet();
                // A null target namespace makes the set take the namespace declared inside the
                // schema itself.
                set.Add(null, _schemaReader);
                document.Schemas = set;

                validationErrors.Clear();
                document.Validate(new ValidationEventHandler(ValidationCallback));
            }

            XmlReader reader = XmlReader.Create(vs);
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

        /// <summary>
        /// Resolves name against folder and returns the absolute path, throwing
        /// InvalidDataException if the result lies outside folder. The trailing separator on
        /// baseFull matters. With folder "C:\t\zqqd", "b\a.xml" resolves to "C:\t\zqqd\b\a.xml" and
        /// passes. "..\zqqd2\a.xml" resolves to "C:\t\zqqd2\a.xml", which does not start with
        /// "C:\t\zqqd\" and is rejected. The prefix test ignores case.
        /// </summary>
        private static string ResolveInFolder(string folder, string name)
        {
            string baseFull = Path.GetFullPath(folder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(Path.Combine(baseFull, name));
            if (!full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidDataException("清单文件路径无效：" + name);
            }
            return full;
        }

        /// <summary>
        /// Turns one validation event into a message prefixed with the node path. For an attribute,
        /// the path starts at its owning element. Names are then prepended while walking ParentNode
        /// up to null. For example, an error on ITEM inside PACKAGE inside DATAINFO builds
        /// "#document\DATAINFO\PACKAGE\ITEM\". After trimming, the message becomes
        /// "#document\DATAINFO\PACKAGE\ITEM--&gt;" plus the message.
        /// </summary>
        private void ValidationCallback(object sender, ValidationEventArgs e)
        {
            string rs = "";
            if (e.Exception is XmlSchemaValidationException)
            {

                XmlSchemaValidationException la = (XmlSchemaValidationException)e.Exception;
                object error = la.SourceObject;

                XmlNode NodeInfo = null;
                if (error is XmlAttribute)
                {
                    NodeInfo = (error as XmlAttribute).OwnerElement;
                }
                else if (error is XmlNode)
                {
                    NodeInfo = error as XmlNode;
                }
                while (NodeInfo != null)
                {
                    rs = NodeInfo.Name + @"\" + rs;
                    NodeInfo = NodeInfo.ParentNode;
                }
                if (rs.StartsWith(@"\"))
                {
                    rs = rs.Substring(@"\".Length);
                }
                rs = rs.TrimEnd('\\');
            }
            string newerr = "";
            // Non-schema exceptions, events with no exception, and errors whose source is not an
            // XmlNode keep only the bare message.
            if (string.IsNullOrEmpty(rs))
            {
                newerr = e.Message;
            }
            else
            {
                newerr = rs + "-->" + e.Message;
            }
            validationErrors.Add(newerr);

        }

        /// <summary>
        /// The buffer must exist before ValidateXml runs, since that method clears it first.
        /// </summary>
        public AnshanImportHandler()
        {
            validationErrors = new List<string>();
        }

    }
}
