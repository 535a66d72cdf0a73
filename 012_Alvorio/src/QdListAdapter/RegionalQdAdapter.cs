/*
 * Overrides ImportCheckBase steps for a list package: it checks the ZIP signature, builds a
 * section table from the package XML, converts the package to PDF, checks the list against tender
 * files and validates the package XML against an XSD. GenDQTable (for archives), ConvertXML2PDF,
 * CallQDCheck and CheckQDXML extract ZIP packages into fixed folders under context.TemplatePath
 * and delete any earlier extraction first, so each call replaces what a previous call left there.
 * When context.QDHandAreaPath is set, conversion and checking go through ZtbQingBiaoProxy;
 * otherwise they call external assemblies by reflection. XSD checks run through
 * ValidateXmlAgainstSchema, which collects messages through OnValidationError into the single
 * validationErrors list created by the constructor.
 */
using System;
using System.Collections.Generic;

namespace QdListAdapter
{
    using QingBiaoCore;
    using StringLookup;
    using Alvorio.ZTB.QingBiao;
	using Alvorio.ZTB.QingBiao.Common;
    using Common = Alvorio.ZTB.QingBiao.Common;
	using System.Reflection;
    using System.Data.Common;
    using Microsoft.Practices.EnterpriseLibrary.Data;
    using System.IO;
    using System.Windows.Forms;
    using System.Xml;
    using System.Xml.Schema;
    using System.Data;

    [AreaIdent("gdzhaoqing", "DQGuangDong", "", "1", "", "")]
    class RegionalQdAdapter : ImportCheckBase
    {
        /// <summary>
        /// Shared buffer that OnValidationError fills and ValidateXmlAgainstSchema clears and
        /// returns. Callers receive this same list, not a copy, so each validation empties the
        /// result of the one before.
        /// </summary>
        private List<string> validationErrors;

        #region 模板文件合法性校验扩展
        /// <summary>
        /// Looks only at the first two bytes, which must be 0x50 0x4B, the "PK" signature that
        /// starts a ZIP file. Returns an empty string on success and "-19670" otherwise.
        /// </summary>
        public override string QDImportCheck(string qdZipPath, string XMType = "")
        {
            string ret = "";

            //验证是否加密的压缩包
            FileStream fs = File.OpenRead(qdZipPath);
            Byte[] b = new Byte[2];
            // With a file shorter than two bytes, Read fills fewer bytes and the rest stay 0, so
            // the signature check below fails.
            fs.Read(b, 0, 2);
            fs.Close();
            if (b[0] != 0x50 || b[1] != 0x4B)
            {
                //压缩类型错误
                ret = "-19670";
                return ret;
            }

            return ret;
        }
        #endregion


        #region 模板清单表

        /// <summary>
        /// Builds a JSON section table from the package XML. Falls back to the base implementation
        /// when ComFunction.GetEconGCInfo returns null or empty.
        /// </summary>
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            //从dll中获取模板清单表
            string econGcInfo = ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(econGcInfo))
            {
                return base.GenDQTable(dllPath, qdPath, XMType);
            }


            string qdxmlfile = qdPath;
            // An archive is extracted and its SectionItemBranchsInfo.xml is read. Any other path
            // is read directly as the XML file.
            if (ComFunction.IsZipOrRar(qdPath))
            {
                string qdtmppath = context.TemplatePath + "广州清标项目组";
                if (Directory.Exists(qdtmppath))
                {
                    Directory.Delete(qdtmppath, true);
                }
                ZipFile zf = new ZipFile();
                zf.UnZipFile(qdPath, qdtmppath, "");
                qdxmlfile = qdtmppath + "\\SectionItemBranchsInfo.xml";
            }


            DataTable dt = new DataTable("ListQD");
            dt.Columns.Add(new DataColumn("SN"));
            dt.Columns.Add(new DataColumn("SectionName"));
            dt.Columns.Add(new DataColumn("Code"));

            // econGcInfo is split on '|'. Item 0 is the element name to match and item 2 is the
            // attribute copied into Code. With "A|B|C", every <A> element gives one row whose Code
            // is its C attribute.
            string[] strarr = econGcInfo.Split('|');
            XmlReader r = XmlReader.Create(qdxmlfile);
            string strxmlpath = "SectionItemBranchsInfo";
            string strxmlpath2 = "ProjectSection";
            int section_sn = 0;
            while (r.Read())
            {
                // Elements are matched in document order at any depth, and SN counts them from 1,
                // so the third match gets SN "3". A match without the attribute gets a null Code.
                if (r.NodeType == XmlNodeType.Element && r.Name == strarr[0])
                {//章节
                    section_sn = section_sn + 1;
                    DataRow dr = dt.NewRow();
                    dr["SN"] = section_sn.ToString();
                    dr["SectionName"] = "";
                    dr["Code"] = r.GetAttribute(strarr[2]);
                    dt.Rows.Add(dr);
                }
            }
            r.Close();



            // The result is "SectionItemBranchsInfo|ProjectSection|" followed by the serialized
            // table, so the JSON is everything after the second '|'.
            return strxmlpath + "|" + strxmlpath2 + "|" + Common.JSONHelper.JsonSerializer(dt);

        }



        #endregion

        #region 模板替换导出PDF
        /// <summary>
        /// Always extracts qdpath into the shared list folder first, so the proxy branch and the
        /// 8-string reflection branch both read the extracted files.
        /// </summary>
        public override void ConvertXML2PDF(object obj, Type type, string qdpath, string bj, string pdfOutput, string toolConfig, string pxfPath, string qdpdfPath, string areaInfo, string[] param = null)
        {
            string qdxmlPath = context.TemplatePath + "广州清标项目组";
            if (Directory.Exists(qdxmlPath))
            {
                Directory.Delete(qdxmlPath, true);
            }
            ZipFile zf = new ZipFile();
            zf.UnZipFile(qdpath, qdxmlPath, "");

            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // The proxy reports failure through ErrorInfo rather than by throwing, so a
                // non-empty value is logged and turned into an exception here.
                QingBiaoInfo qbinfo = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath,
                    qdxmlPath, bj, pdfOutput, toolConfig, pxfPath, qdpdfPath, context.XSDCheckArea, Common.Word.wordSSLABBlackColor, "", "", 12000);
                if (!string.IsNullOrEmpty(qbinfo.ErrorInfo))
                {
                    Common.Golobal.Log.Error(qbinfo.ErrorInfo);
                    throw new Exception(qbinfo.ErrorInfo);
                }
            }
            else
            {
                // The 8-string overload of the converter is tried first and gets the extracted
                // folder plus areaInfo. When it is found, the method returns after calling it.
                MethodInfo method = type.GetMethod("ConvertXML2PDF",
                new Type[] { typeof(string),typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (method != null)
                {
                    method.Invoke(obj, new object[] { Common.Word.wordSSLABBlackColor
                        , qdxmlPath, bj, pdfOutput, toolConfig, pxfPath, qdpdfPath, areaInfo });
                    return;
                }


                // The fallback is looked up by name alone and gets five arguments, with the
                // original qdpath instead of the extracted folder.
                method = type.GetMethod("ConvertXML2PDF");
                method.Invoke(obj, new object[] { Common.Word.wordSSLABBlackColor, qdpath, bj, pdfOutput, toolConfig });
            }
        }
        #endregion

        #region 清标核对
        /// <summary>
        /// The proxy branch closes dbconn, extracts the tender file and the list into separate
        /// folders, and runs one proxy check that writes to tabluatedatatmp.xml. The reflection
        /// branch runs its steps in a fixed order over the same dabase and dbconn: the list is
        /// loaded, then the optional compare table, then the tender file, and last the comparison
        /// from compareDllPath.
        /// </summary>
        public override void CallQDCheck(string dllpath, string compareDllPath, DbConnection dbconn, Database
            dabase, string tmplatepath, string qdpath, string qdcompareTab, string consultname)
        {
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // The connection is closed before the proxy runs. The proxy is handed only file
                // paths, not this connection.
                dbconn.Close();

                string templatetmppath = context.TemplateTmpPath + "tabluatedatatmp.xml";

                //解压招标文件
                string zbtmppath = context.TemplatePath + "广州招标项目组";
                if (Directory.Exists(zbtmppath))
                {
                    Directory.Delete(zbtmppath, true);
                }
                ZipFile zf = new ZipFile();
                zf.UnZipFile(tmplatepath, zbtmppath, "");

                //解压清单文件
                string qdtmppath = context.TemplatePath + "广州清标项目组";
                if (Directory.Exists(qdtmppath))
                {
                    Directory.Delete(qdtmppath, true);
                }
                zf.UnZipFile(qdpath, qdtmppath, "");

                //调评审程序核对
                QingBiaoInfo qbinfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath
                    , zbtmppath, qdtmppath, templatetmppath, "", false);
                if (!string.IsNullOrEmpty(qbinfo.ErrorInfo))
                {
                    Common.Golobal.Log.Error(qbinfo.ErrorInfo);
                    throw new Exception(qbinfo.ErrorInfo);
                }
            }
            else
            {
                // The list path is replaced by the file chosen by ComFunction.GetEconTBFile, and
                // that file's bytes are what the import below reads.
                qdpath = ComFunction.GetEconTBFile(qdpath);

                //反射调用
                Assembly asm = Assembly.LoadFile(dllpath);
                Type t1 = asm.GetType(StringTable.k9XH1AqvL6(17938));
                object obj1 = Activator.CreateInstance(t1);

                //注册事件
                EventInfo evtI1 = t1.GetEvent(StringTable.k9XH1AqvL6(17986));
                // The handler is a non-public instance method found by name on this object's
                // runtime type, and it is bound to this instance. The event is wired before any
                // import call so that it can receive what those calls raise.
                MethodInfo mhd1 = this.GetType().GetMethod(StringTable.k9XH1AqvL6(18016), BindingFlags.NonPublic | BindingFlags.Instance);
                Delegate del1 = Delegate.CreateDelegate(evtI1.EventHandlerType, this, mhd1);
                evtI1.AddEventHandler(obj1, del1);

                //打开清单
                t1.GetProperty(StringTable.k9XH1AqvL6(18054)).SetValue(obj1, consultname, null);
                MethodInfo m1 = t1.GetMethod(StringTable.k9XH1AqvL6(18070),
                    new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                m1.Invoke(obj1, new object[] { StringTable.k9XH1AqvL6(18088), StringTable.k9XH1AqvL6(18100), dabase, dbconn });

                // The byte-array overload is tried first. If it is absent or cannot be called, the
                // Stream overload is used with the same file; a failure inside it is passed on.
                try
                {
                    m1 = t1.GetMethod(StringTable.k9XH1AqvL6(18116),
                        new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    m1.Invoke(obj1, new object[] { StringTable.k9XH1AqvL6(18088), StringTable.k9XH1AqvL6(18100), StringTable.k9XH1AqvL6(18100),
                        File.ReadAllBytes(qdpath), dabase, dbconn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                catch (Exception ex) when (!(ex is TargetInvocationException))
                {
                    m1 = t1.GetMethod(StringTable.k9XH1AqvL6(18116),
                        new Type[] { typeof(string), typeof(string), typeof(string), typeof(Stream), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    // The using block closes the stream once the invoked method returns or throws.
                    using (FileStream fs = new FileStream(qdpath, FileMode.Open))
                    {
                        m1.Invoke(obj1, new object[] { StringTable.k9XH1AqvL6(18088), StringTable.k9XH1AqvL6(18100), StringTable.k9XH1AqvL6(18100),
                            fs, dabase, dbconn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                    }
                }

                //模板
                if (!string.IsNullOrEmpty(qdcompareTab))
                {
                    t1.GetProperty(StringTable.k9XH1AqvL6(18054)).SetValue(obj1, consultname, null);
                    m1 = t1.GetMethod(StringTable.k9XH1AqvL6(18070),
                        new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                    m1.Invoke(obj1, new object[] { StringTable.k9XH1AqvL6(18088), StringTable.k9XH1AqvL6(18138), dabase, dbconn });

                    m1 = t1.GetMethod(StringTable.k9XH1AqvL6(18116),
                        new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    m1.Invoke(obj1, new object[] { StringTable.k9XH1AqvL6(18088), StringTable.k9XH1AqvL6(18138), StringTable.k9XH1AqvL6(18138),
                        File.ReadAllBytes(qdcompareTab), dabase, dbconn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }

                //招标文件
                t1 = asm.GetType(StringTable.k9XH1AqvL6(18152));
                obj1 = Activator.CreateInstance(t1);

                //注册事件
                evtI1 = t1.GetEvent(StringTable.k9XH1AqvL6(17986));
                mhd1 = this.GetType().GetMethod(StringTable.k9XH1AqvL6(18016), BindingFlags.NonPublic | BindingFlags.Instance);
                del1 = Delegate.CreateDelegate(evtI1.EventHandlerType, this, mhd1);
                evtI1.AddEventHandler(obj1, del1);

                t1.GetProperty(StringTable.k9XH1AqvL6(18054)).SetValue(obj1, consultname, null);
                m1 = t1.GetMethod(StringTable.k9XH1AqvL6(18070),
                    new Type[] { typeof(string), typeof(Database), typeof(DbConnection) });
                m1.Invoke(obj1, new object[] { StringTable.k9XH1AqvL6(18088), dabase, dbconn });

                m1 = t1.GetMethod(StringTable.k9XH1AqvL6(18116),
                    new Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                m1.Invoke(obj1, new object[] { StringTable.k9XH1AqvL6(18088), File.ReadAllBytes(tmplatepath), dabase, dbconn,
                    AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });

                //比对
                asm = Assembly.LoadFile(compareDllPath);
                t1 = asm.GetType(StringTable.k9XH1AqvL6(18200));
                obj1 = Activator.CreateInstance(t1);

                //注册事件
                evtI1 = t1.GetEvent(StringTable.k9XH1AqvL6(18282));
                mhd1 = this.GetType().GetMethod(StringTable.k9XH1AqvL6(18310), BindingFlags.NonPublic | BindingFlags.Instance);
                del1 = Delegate.CreateDelegate(evtI1.EventHandlerType, this, mhd1);
                evtI1.AddEventHandler(obj1, del1);

                m1 = t1.GetMethod(StringTable.k9XH1AqvL6(18352),
                    new Type[] { typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                m1.Invoke(obj1, new object[] { StringTable.k9XH1AqvL6(18088), dabase, dbconn, consultname, AlvoRioQD.GetProjectInfor().XMType });

                m1 = t1.GetMethod(StringTable.k9XH1AqvL6(18382),
                    new Type[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                m1.Invoke(obj1, new object[] { StringTable.k9XH1AqvL6(18088), StringTable.k9XH1AqvL6(18100), StringTable.k9XH1AqvL6(18100),
                    dabase, dbconn, consultname, AlvoRioQD.GetProjectInfor().XMType });
            }
        }

        /// <summary>
        /// This overload always takes the proxy route, whatever the value of
        /// context.QDHandAreaPath, and none of the reflection steps run.
        /// </summary>
        public override void CallQDCheck(string dllpath, string compareDllPath, DbConnection dbconn, Database
            dabase, string tmplatepath, string qdpath, string qdcompareTab, string consultname, bool isGS)
        {
            dbconn.Close();

            string templatetmppath = context.TemplateTmpPath + "tabluatedatatmp.xml";

            //解压招标文件
            string zbtmppath = context.TemplatePath + "广州招标项目组";
            if (Directory.Exists(zbtmppath))
            {
                Directory.Delete(zbtmppath, true);
            }
            ZipFile zf = new ZipFile();
            zf.UnZipFile(tmplatepath, zbtmppath, "");

            //解压清单文件
            string qdtmppath = context.TemplatePath + "广州清标项目组";
            if (Directory.Exists(qdtmppath))
            {
                Directory.Delete(qdtmppath, true);
            }
            zf.UnZipFile(qdpath, qdtmppath, "");

            //调评审程序核对
            QingBiaoInfo qbinfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath
                , zbtmppath, qdtmppath, templatetmppath, "", false);
            if (!string.IsNullOrEmpty(qbinfo.ErrorInfo))
            {
                Common.Golobal.Log.Error(qbinfo.ErrorInfo);
                throw new Exception(qbinfo.ErrorInfo);
            }
        }
        #endregion



        /// <summary>
        /// Returns the validation messages, each followed by "&lt;br/&gt;", or an empty string when
        /// nothing failed. The main XML is checked first, and then each section file it lists.
        /// </summary>
        public override string CheckQDXML(string consultname, string qdfile, string errorTabTempHtml, string errorTabXSDHtml, string areaCode, string errorTabAnotherHtml)
        {

            //验证文件是否符合建议性的规范
            string xmllog = "";
            string targetdir = context.TemplatePath + "广州清标项目组"; 
            if (Directory.Exists(targetdir))
            {
                Directory.Delete(targetdir, true);
            }
            ZipFile zf = new ZipFile();
            zf.UnZipFile( qdfile, targetdir, "");

            // Both passes use the same schema, SectionItemBranchsInfo.xsd, taken from the
            // consultname folder under Application.StartupPath.
            List<string> result = new List<string>();
            //取结构化的XSD文件
            string Xsdpath = Application.StartupPath + "\\" + consultname + "\\SectionItemBranchsInfo.xsd";
            XmlDocument xmldoc = new XmlDocument();
            xmldoc.XmlResolver = null;
            // The main XML is loaded outside any try, so a missing or malformed file throws out of
            // the method instead of being logged.
            xmldoc.Load(targetdir + "\\SectionItemBranchsInfo.xml");
            Stream stream = null;
            try
            {
                stream = new MemoryStream(File.ReadAllBytes(Xsdpath));
                result = ValidateXmlAgainstSchema(targetdir + "\\SectionItemBranchsInfo.xml", stream);
                if (result.Count > 0)
                {
                    foreach (string tmp in result)
                    {
                        xmllog = xmllog + tmp + "<br/>";
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while reading the XSD or validating is recorded as a message and does
                // not stop the section pass.
                xmllog = xmllog + ex.Message + "<br/>";
            }
            finally
            {
                if (stream != null)
                    stream.Close();
            }
            string xsdName = "";
            result = new List<string>();
            string Xsdpath2 = Application.StartupPath + "\\" + consultname + "\\SectionItemBranchsInfo.xsd";

            Stream stream2 = null;
            // ProjectSection nodes are looked for under GeneralInfor first. The root-level path is
            // used only when that finds none.
            XmlNodeList xmlnodelist = xmldoc.SelectNodes("SectionItemBranchsInfo/GeneralInfor/ProjectSection");
            if (xmlnodelist.Count == 0)
            {
                xmlnodelist = xmldoc.SelectNodes("SectionItemBranchsInfo/ProjectSection");
            }

            foreach (XmlNode node in xmlnodelist)
            {
                // Code and SectionNo are read outside the try, so a ProjectSection missing either
                // attribute throws out of the method.
                string id = node.Attributes["Code"].Value;
                xsdName = node.Attributes["SectionNo"].Value;
                try
                {
                    string sectionFile = targetdir + "\\" + xsdName;
                    // SectionNo comes from the package, so it is resolved against the folder
                    // first. A value such as "..\x.xml" points outside it and the section is
                    // skipped without a message.
                    if (!IsInsideFolder(targetdir, sectionFile))
                    {
                        continue;
                    }
                    // A new stream is opened for each section because the schema reader consumes
                    // the stream it is given.
                    stream2 = new MemoryStream(File.ReadAllBytes(Xsdpath2));
                    result = ValidateXmlAgainstSchema(sectionFile, stream2);
                    if (result.Count > 0)
                    {
                        foreach (string tmp in result)
                        {
                            xmllog = xmllog + tmp + "<br/>";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The message is prefixed with the section file name so that the log shows
                    // which file failed.
                    xmllog = xmllog + xsdName + "\\" + ex.Message + "<br/>";

                }
                finally
                {
                    if (stream2 != null)
                        stream2.Close();
                }
            }

            return xmllog;
        }

        /// <summary>
        /// Both paths are resolved with Path.GetFullPath, so ".." segments are removed before the
        /// comparison. Adding a separator to the base stops "T\dir" from matching "T\dir2\a.xml",
        /// and the path equal to the base itself returns false. The comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string fullBase = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.StartsWith(fullBase, StringComparison.OrdinalIgnoreCase);
        }

        private void OnValidationError(object sender, ValidationEventArgs e)
        {
            string key = "";
            // A location prefix can be built only from schema exceptions that carry a
            // SourceObject. Other errors keep just their message.
            if (e.Exception is XmlSchemaValidationException)
            {
                Object sourceObject = (e.Exception as XmlSchemaValidationException).SourceObject;
                XmlNode node = null;
                if (sourceObject is XmlAttribute)
                {
                    // For an attribute, the location starts at the element that owns it.
                    node = (sourceObject as XmlAttribute).OwnerElement;
                }
                else if (sourceObject is XmlNode)
                {
                    node = sourceObject as XmlNode;
                }

                // Walks up to the root and prepends names. A node in <ProjectSection> under
                // <SectionItemBranchsInfo> gives
                // "#document\SectionItemBranchsInfo\ProjectSection\". Stripping and trimming then
                // leave "SectionItemBranchsInfo\ProjectSection". Names carry no index, so sibling
                // elements produce the same prefix.
                while (node != null)
                {
                    key = node.Name + "\\" + key;
                    node = node.ParentNode;
                }
                if(key.StartsWith("#document\\"))
                {
                    key = key.Substring("#document\\".Length);
                }

                key = key.TrimEnd(new char[] {'\\' });

            }

            string errorInfo = "";
            if (!string.IsNullOrEmpty(key))
            {
                errorInfo = key + "\\" + e.Message;
            }
            else
            {
                errorInfo = e.Message;
            }

            
            // Severity is not checked, so warnings are added alongside errors.
            validationErrors.Add(errorInfo);

        }

        /// <summary>
        /// The caller must read or copy the returned list before the next call, because that call
        /// clears it. Load and XSD parse errors throw to the caller, while schema violations are
        /// collected instead.
        /// </summary>
        public List<string> ValidateXmlAgainstSchema(string xmlPath, Stream xsdStream)
        {
            validationErrors.Clear();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlPath);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ProhibitDtd = false;
            using (XmlReader xsdReader = XmlReader.Create(xsdStream, settings))
            {
                XmlSchemaSet schemaSet = new XmlSchemaSet();
                // A null namespace makes the set take the target namespace declared in the schema
                // itself.
                schemaSet.Add(null, xsdReader);
                doc.Schemas = schemaSet;
                validationErrors.Clear();
                // Because a handler is passed, violations are reported to OnValidationError
                // instead of thrown, and validation goes on past the first one.
                doc.Validate(OnValidationError);
            }

            // The file is read again from start to finish with a plain reader. Any exception from
            // that reader reaches the caller.
            XmlReader r = XmlReader.Create(xmlPath);
            while (r.Read())
            {
                if (r.IsStartElement())
                {
                    r.Read();
                }
            }
            r.Close();

            return validationErrors;
        }

        public RegionalQdAdapter()
        {
            // validationErrors is created here, and every validation call depends on it already
            // existing.
            validationErrors = new List<string>();
        }
    }
}
