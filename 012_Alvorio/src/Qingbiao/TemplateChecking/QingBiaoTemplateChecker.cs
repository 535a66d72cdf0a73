/*
 * Implements the import, validation, extraction and checking hooks of an ImportCheckBase for one
 * area. It works on list and bid files that may be zlib-packed and are then zip or rar archives
 * containing a QD.xml. Each step unpacks its input into a fixed subfolder of context.TemplatePath
 * (_TMPXM, _TMPTB, _TMP, _TMPZB) and deletes that folder first, so steps sharing a folder
 * overwrite each other's files and one must finish before the next runs. The 工程类型代码 attribute
 * under /AlvorioQDB/基本信息 both gates import and picks the XSD file used for validation. Schema
 * errors are gathered in the shared m_txt list that OnSchemaValidation fills.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.IO;
using System.Xml;
using System.Data.Common;
using System.Reflection;
using System.Xml.Schema;
using System.Data.Odbc;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using Alvorio.ZTB.QingBiao.Common;

namespace QingBiao.TemplateChecking
{
    /// <summary>
    /// Registered through AreaIdent and overriding ImportCheckBase hooks; GenDQTable hands work
    /// back to the base class when no economic configuration is present.
    /// </summary>
    [AreaIdent("dfcjz", "", "DQDF", "", "", "")]
    internal class QingBiaoTemplateChecker : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Collector for schema validation messages: OnSchemaValidation appends to it, and
        /// ValidateXmlAgainstSchema clears it and returns this same list, so a returned list is
        /// emptied by the next validation call and must be consumed before then.
        /// </summary>
        List<string> m_txt = new List<string>();

        /// <summary>
        /// 清标导入前的自定义检查，如报名包段中有偏离的编码(工程类型要注意区分)应当给出说明，不让导入。
        /// </summary>
        /// <param name="zbfilePath">招标文件路径</param>
        /// <param name="tbfilePath"></param>
        /// <returns></returns>
        public override string QDImportCheck(string zbfilePath, string tbfilePath = "")
        {
            // An empty result lets the import go ahead; any non-empty text is the reason it is
            // refused.
            string retVal = "";
            string fileXMCode = GetXMCodeAndFile(zbfilePath);
            // GetXMCodeAndFile returns "code★name", so index 0 is the 工程类型代码 and index 1 is the
            // 工程名称; the switch below tests the name.
            string[] xmcode_zbfile = fileXMCode.Split(new char[] { '★' });
            switch (xmcode_zbfile[1])
            {
                // The listed names are refused with the same message before the list file is
                // opened.
                case "建筑工程":
                    {
                        retVal = "请按对应工程类型上传清单";
                        return retVal;
                    }
                case "市政道路工程":
                case "轨道桥梁工程":
                    {
                        retVal = "请按对应工程类型上传清单";
                        return retVal;
                    }

                default:
                    break;
            }

            string tmpDir, tmpPathXML;
            //解压并获取清单XML中的工程代码\工程名称
            tmpDir = context.TemplatePath + "\\_TMPXM";  //这里故意用+，不要用\\
            // This clears the _TMPXM folder that GetXMCodeAndFile has just filled; its values are
            // already held in xmcode_zbfile, so nothing needed is lost.
            if (Directory.Exists(tmpDir))
                Directory.Delete(tmpDir, true);

            tmpPathXML = context.ZBDecryptQDPath;
            // context.ZBDecryptQDPath is unpacked as an archive directly, without the zlib check
            // used in the other methods.
            new ZipFile().UnZipFile(tmpPathXML, tmpDir, "");

            tmpPathXML = tmpDir + "\\QD.xml";
            if (File.Exists(tmpPathXML))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(tmpPathXML);
                // Import passes only when the list's 工程类型代码 equals the code read from the bid
                // file: equal codes leave retVal empty, and any difference returns the mismatch
                // message.
                if (xmlDoc.SelectSingleNode("/AlvorioQDB/基本信息")
                    .Attributes["工程类型代码"].Value.ToString()
                    != xmcode_zbfile[0])
                {
                    retVal = "该清单工程类型与项目不一致";
                    return retVal;
                }

            }
            else
            {
                // A missing QD.xml does not return early; the message falls through to the final
                // return.
                retVal = "清单无法识别，请重新下载项目清单，或联系平台方或德庆数字联合set";
            }

            return retVal;
        }

        /// <summary>
        /// 格式化输出文件
        /// </summary>
        /// <param name="Obj"></param>
        /// <param name="t"></param>
        /// <param name="QingBiaoFilePath"></param>
        /// <param name="XMName"></param>
        /// <param name="ZBBHead"></param>
        /// <param name="TBBHead"></param>
        /// <param name="ExportPDFPath"></param>
        /// <param name="ExportRepPath"></param>
        /// <param name="ExportXMLPath"></param>
        /// <param name="XMCodeCustom"></param>
        public override void ConvertXML2PDF(object Obj, Type t, string QingBiaoFilePath, string XMName,
            string ZBBHead, string TBBHead, string ExportPDFPath,
            string ExportRepPath, string ExportXMLPath, string[] XMCodeCustom = null)
        {

            //清标文件已经统一解密解压

            string templatePath;
            // _TMPTB is also where CallQDCheck unpacks ZBPath, so running either method deletes
            // the other's files.
            templatePath = context.TemplatePath + "\\_TMPTB";
            if (Directory.Exists(templatePath))
                Directory.Delete(templatePath, true);
            //新建一个临时目录

            new ZipFile().UnZipFile(QingBiaoFilePath, templatePath, "");

            //如存在，调用全局变量中的“地区转换格式化输出”类
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // With an area conversion path configured, the external proxy formats from the
                // unpacked folder; a non-empty ErrorInfo signals failure.
                QingBiaoInfo qingBiao = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath,
                    templatePath,
                    XMName,
                    ZBBHead,
                    TBBHead,
                    ExportPDFPath,
                    ExportRepPath,
                    context.XSDCheckArea, "", "", "", 12000);

                if (!string.IsNullOrEmpty(qingBiao.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiao.ErrorInfo);
                    throw new Exception(qingBiao.ErrorInfo);
                }
            }
            else
            {

                //取地区端格式化输出服务方法，动态加载
                MethodInfo method = t.GetMethod("LoadQD2XmlByArea", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });

                // Without a configured path, the type t is probed by reflection for an
                // eight-string LoadQD2XmlByArea; the first argument is always an empty string and
                // the second is the unpacked folder, not the archive.
                if (method != null)//说明存在指定的重载
                {
                    method.Invoke(Obj, new object[] { "", templatePath, XMName, ZBBHead, TBBHead, ExportPDFPath, ExportRepPath, ExportXMLPath });
                }
                else
                {
                    // The fallback looks the method up by name alone and passes only the first
                    // five values; Type.GetMethod(string) throws AmbiguousMatchException when more
                    // than one public method has that name.
                    method = t.GetMethod("LoadQD2XmlByArea");
                    method.Invoke(Obj, new object[] { "", templatePath, XMName, ZBBHead, TBBHead });
                }
            }
        }

        /// <summary>
        /// 清单XML按XSD校验，返回校验错误信息。
        /// </summary>
        /// <param name="cangwei"></param>
        /// <param name="QingBiaoXMLFile"></param>
        public override string CheckQDXML(string cangwei, string QingBiaoXMLFile, string XMName, string ZBBHead, string TBBHead, string ExportPDFPath)
        {
            // _TMP is cleared, then filled only when the input is a zip or rar; with plain XML
            // input _TMP stays empty and loading QD.xml below throws.
            string QDFilePath = context.TemplatePath + "\\_TMP";
            if (Directory.Exists(QDFilePath))
                Directory.Delete(QDFilePath, true);

            if (ComFunction.IsZipOrRar(QingBiaoXMLFile))
                new ZipFile().UnZipFile(QingBiaoXMLFile, QDFilePath, "");

            #region 通过QD.Xml中的主配置文件进行校验

            // GetTableConfigName unpacks context.ZBDecryptQDPath into _TMPXM and returns its
            // 工程类型代码, which names the schema: cangwei "X" and code "C" give
            // StartupPath\XCheck\C.xsd, and an empty code gives a file named ".xsd".
            string tableConfigName = GetTableConfigName();
            Stream MainTableFilter = new MemoryStream(File.ReadAllBytes(System.Windows.Forms.Application.StartupPath + "\\" + cangwei + "Check\\" + tableConfigName + ".xsd"));
            // eTab is the shared m_txt list, so its messages are copied into rs before the next
            // validation call clears it.
            List<String> eTab = ValidateXmlAgainstSchema(QDFilePath + "\\QD.xml", MainTableFilter);

            string rs = "";
            if (eTab.Count > 0)
            {
                foreach (var item in eTab)
                {
                    // Each message ends with CRLF; rs stays empty when every file validates.
                    rs = rs + item + "\r\n";
                }
            }

            #endregion

            #region 如果存在模块XSD文件，则对该模块进行校验

            string modelName = "";
            List<String> MeTab = new List<string>();
            // Module and chapter files below are validated against this same XSD path, read into a
            // new stream for each file because each stream is closed after one use.
            string fn = System.Windows.Forms.Application.StartupPath + "\\" + cangwei + "Check\\" + tableConfigName + ".xsd";
            Stream MeTableFilter = null;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(QDFilePath + "\\QD.xml");

            // Module entries come from each 模块信息 element; 模块名称 is treated as a file name relative
            // to _TMP.
            XmlNodeList nl = doc.SelectNodes("/AlvorioQDB/模块信息");
            //满足格式化输出校验必需的配置条件
            foreach (XmlNode item in nl)
            {
                string modeltype = item.Attributes["模块类型"].Value;
                modelName = item.Attributes["模块名称"].Value;
                // An exception for one module, such as a missing file or malformed XML, is
                // discarded and the loop goes on to the next entry without adding text to rs.
                try
                {
                    string modelFile = QDFilePath + "\\" + modelName;
                    // Names that resolve outside _TMP, such as "..\\other.xml", are skipped
                    // without a message.
                    if (!IsInsideFolder(QDFilePath, modelFile))
                        continue;
                    MeTableFilter = new MemoryStream(File.ReadAllBytes(fn));
                    MeTab = ValidateXmlAgainstSchema(modelFile, MeTableFilter);
                    if (MeTab.Count > 0)
                    {
                        foreach (var item2 in MeTab)
                        {
                            rs = rs + item2 + "\r\n";
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    if (MeTableFilter != null)
                        MeTableFilter.Close();
                }
            }

            #endregion

            #region 如果存在排版文件，则以排版文件进行校验

            MeTab = new List<string>();
            string modelBPName = "";
            //满足格式化输出校验必需的配置条件
            XmlNodeList pbxmlnl = doc.SelectNodes("/AlvorioQDB/模块信息/章节");
            // Chapters nested under 模块信息 pass through the same path guard, validation and
            // exception handling as modules and append to the same rs.
            foreach (XmlNode childxml in pbxmlnl)
            {
                string pbtype = childxml.Attributes["模块类型"].Value;
                modelBPName = childxml.Attributes["模块名称"].Value;
                try
                {
                    string modelBPFile = QDFilePath + "\\" + modelBPName;
                    if (!IsInsideFolder(QDFilePath, modelBPFile))
                        continue;
                    MeTableFilter = new MemoryStream(File.ReadAllBytes(fn));
                    MeTab = ValidateXmlAgainstSchema(modelBPFile, MeTableFilter);
                    if (MeTab.Count > 0)
                    {
                        foreach (var item2 in MeTab)
                        {
                            rs = rs + item2 + "\r\n";
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    if (MeTableFilter != null)
                        MeTableFilter.Close();

                }
            }

            #endregion

            return rs;
        }

        /// <summary>
        /// 清单经济数据提取
        /// </summary>
        /// <param name="dllPath"></param>
        /// <param name="qdPath"></param>
        /// <param name="XMType"></param>
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            // When the configuration is present, the list is unpacked into a new GUID folder, so
            // the Exists check below normally finds nothing to delete.
            string econGCInfo = ComFunction.GetEconGCInfo();         //从经济量控件中取"表名|字段1名称|字段2名称"

            if (string.IsNullOrEmpty(econGCInfo))
            {
                // No configuration means the base class does the extraction.
                return base.GenDQTable(dllPath, qdPath, XMType);
            }

            string decQD = qdPath;

            if (ComFunction.IsZlibFile(qdPath))
            {
                decQD = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, qdPath, TBContext.Econ.ZB);
            }

            //临时取地区代码\名称
            string TemplatePath = context.TemplatePath + "\\" + Guid.NewGuid().ToString();
            //多窗口校验的话，会删别人窗口用的路径
            //因此系统设计，需要确保判断\格式化处理相关的临时文件引用  与  清标临时目录的引用   一致
            
            if (Directory.Exists(TemplatePath))
                Directory.Delete(TemplatePath, true);

            // Input that is neither zip nor rar is not unpacked, leaving no QD.xml in the new
            // folder, so XmlReader.Create below throws.
            if (ComFunction.IsZipOrRar(decQD))
                new ZipFile().UnZipFile(decQD, TemplatePath, "");
            string QDXMLPath = TemplatePath + "\\QD.xml";
            //生成地区端datatable
            DataTable dtdq;
            string qdtabname, qdtab;
            dtdq = new DataTable("地区端");
            dtdq.Columns.Add(new DataColumn("序号"));
            dtdq.Columns.Add(new DataColumn("地区代码"));
            dtdq.Columns.Add(new DataColumn("地区名称"));

            // gcInfo[0] is the element name to match, gcInfo[1] the attribute holding the area
            // code and gcInfo[2] the attribute holding the area name; fewer than three parts make
            // the indexing below throw.
            string[] gcInfo = econGCInfo.Split('|');

            XmlReader xmlr = System.Xml.XmlReader.Create(QDXMLPath);

            qdtabname = "地区端";
            qdtab = "DQDF";

            int i = 0;
            // Streams the whole file; every element named gcInfo[0] at any depth adds a row, so
            // three such elements give rows numbered "1", "2" and "3", and a missing attribute
            // leaves that cell null because GetAttribute returns null.
            while (xmlr.Read())
            {
                if (xmlr.NodeType == XmlNodeType.Element && xmlr.Name == gcInfo[0])
                {
                    i++;
                    DataRow drnew = dtdq.NewRow();
      
                    drnew["序号"] = i.ToString();
                    drnew["地区代码"] = xmlr.GetAttribute(gcInfo[1]);
                    drnew["地区名称"] = xmlr.GetAttribute(gcInfo[2]);
                    dtdq.Rows.Add(drnew);
                }
            }

            // The result joins the table label, the DQDF code and the table's JSON with ★, the
            // same separator GetXMCodeAndFile uses.
            xmlr.Close();

            //采用Json 统一格式
            return qdtabname + "★" + qdtab + "★" + JSONHelper.JsonSerializer(dtdq);
 
        }

        //地区端清标特殊操作
        public override void CallQDCheck(string dllPath, string className, DbConnection conn, Database dataBase,
            string QDPath, string ZBPath, string QDTBPath, string QDConditionPath)
        {
            // The caller's connection is closed before any file work starts.
            conn.Close();

            // Condition files are read from _TMPZBTJ under TemplateTmpPath, which this method
            // neither clears nor fills, so they must already be in place.
            string ConditionFilePath = context.TemplateTmpPath + "\\_TMPZBTJ";
            //本文件目录存放地区端条件配置文件

            string QingBiaoFilePath = context.TemplatePath + "\\_TMPZB";
            if (Directory.Exists(QingBiaoFilePath))
                Directory.Delete(QingBiaoFilePath, true);

            // QDPath is decoded with Econ.ZB and unpacked to _TMPZB, while ZBPath below is decoded
            // with Econ.TB and unpacked to _TMPTB; the proxy receives the folders in that order.
            if (ComFunction.IsZlibFile(QDPath))
            {
                QDPath = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, QDPath, TBContext.Econ.ZB);
            }
            new ZipFile().UnZipFile(QDPath, QingBiaoFilePath, "");

            string TemplatePath = context.TemplatePath + "\\_TMPTB";
            if (Directory.Exists(TemplatePath))
                Directory.Delete(TemplatePath, true);

            if (ComFunction.IsZlibFile(ZBPath))
            {
                ZBPath = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, ZBPath, TBContext.Econ.TB);
            }
            new ZipFile().UnZipFile(ZBPath, TemplatePath, "");

            // A non-empty ErrorInfo is logged and then raised as an Exception.
            QingBiaoInfo qingbiao = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, QingBiaoFilePath,
                                                                            TemplatePath, ConditionFilePath, "", false);
            if (!string.IsNullOrEmpty(qingbiao.ErrorInfo)){
                Golobal.Log.Error(qingbiao.ErrorInfo);
                throw new Exception(qingbiao.ErrorInfo);
            }
        }

        /// <summary>
        /// Repeats the steps of the overload above, with the same arguments to DoQingBiao.
        /// </summary>
        public override void CallQDCheck(string dllPath, string className, DbConnection conn, Database dataBase,
            string QDPath, string ZBPath, string QDTBPath, string QDConditionPath, bool bFullCheck)
        {
            conn.Close();

            string ConditionFilePath = context.TemplateTmpPath + "\\_TMPZBTJ";
            //本文件目录存放地区端条件配置文件

            string QingBiaoFilePath = context.TemplatePath + "\\_TMPZB";
            if (Directory.Exists(QingBiaoFilePath))
                Directory.Delete(QingBiaoFilePath, true);

            if (ComFunction.IsZlibFile(QDPath))
            {
                QDPath = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, QDPath, TBContext.Econ.ZB);
            }
            new ZipFile().UnZipFile(QDPath, QingBiaoFilePath, "");

            string TemplatePath = context.TemplatePath + "\\_TMPTB";
            if (Directory.Exists(TemplatePath))
                Directory.Delete(TemplatePath, true);

            if (ComFunction.IsZlibFile(ZBPath))
            {
                ZBPath = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, ZBPath, TBContext.Econ.TB);
            }
            new ZipFile().UnZipFile(ZBPath, TemplatePath, "");

            QingBiaoInfo qingbiao = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, QingBiaoFilePath,
                                                                            TemplatePath, ConditionFilePath, "", false);
            if (!string.IsNullOrEmpty(qingbiao.ErrorInfo)){
                Golobal.Log.Error(qingbiao.ErrorInfo);
                throw new Exception(qingbiao.ErrorInfo);
            }
        }

        /// <summary>
        /// 获取清单编码及文件路径
        /// </summary>
        /// <param name="srcPath"></param>
        /// <returns></returns>
        string GetXMCodeAndFile(string srcPath)
        {
            // Decodes a zlib file with Econ.TB, unpacks it into _TMPXM and reads 基本信息, returning
            // "code★name": code "A1" with name "N" gives "A1★N".
            string decZB = srcPath;
            if (ComFunction.IsZlibFile(srcPath))
            {
                decZB = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, srcPath, TBContext.Econ.TB);
            }

            //临时一个目录
            string tmpDir = context.TemplatePath + "\\_TMPXM";  //这里故意用+，不要用\\
            if (Directory.Exists(tmpDir))
                Directory.Delete(tmpDir, true);

            if (ComFunction.IsZipOrRar(decZB))
                new ZipFile().UnZipFile(decZB, tmpDir, "");

            string QDXMLFile = tmpDir + "\\QD.xml";

            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // There is no File.Exists check here: a missing QD.xml or 基本信息 node throws, and
            // QDImportCheck does not catch it.
            xmlDoc.Load(QDXMLFile);

            XmlNode xn = xmlDoc.SelectSingleNode("/AlvorioQDB/基本信息");

            string xmmc = xn.Attributes["工程名称"].Value.ToString();

            string xmcode = xn.Attributes["工程类型代码"].Value.ToString();

            return xmcode + "★" + xmmc;
        }

        /// <summary>
        /// 工程量清单目前校验配置文件需动态获取
        /// </summary>
        /// <returns></returns>
        private string GetTableConfigName()
        {
            // Returns the empty string when the unpacked folder has no QD.xml.
            string retVal = "";

            //1.得到标段基本信息XSD名称
            string qdZBFilePath = context.ZBDecryptQDPath;
            // Decodes with Econ.ZB, where GetXMCodeAndFile decodes with Econ.TB.
            if (ComFunction.IsZlibFile(qdZBFilePath))
            {
                qdZBFilePath = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, qdZBFilePath, TBContext.Econ.ZB);
            }

            //临时一个目录
            string tmpPath = context.TemplatePath + "\\_TMPXM";  //这里故意用+，不要用\\
            // Clearing _TMPXM discards whatever QDImportCheck or GetXMCodeAndFile left there.
            if (Directory.Exists(tmpPath))
                Directory.Delete(tmpPath, true);

            if (ComFunction.IsZipOrRar(qdZBFilePath))
                new ZipFile().UnZipFile(qdZBFilePath, tmpPath, "");

            string QDXMLFile = tmpPath + "\\QD.xml";

            if (File.Exists(QDXMLFile))
            {
                XmlDocument xmlDoc = new XmlDocument();
                xmlDoc.XmlResolver = null;
                xmlDoc.Load(QDXMLFile);

                XmlNode xn = xmlDoc.SelectSingleNode("/AlvorioQDB/基本信息");

                retVal = xn.Attributes["工程类型代码"].Value.ToString();
            }

            return retVal;
        }

        /// <summary>
        /// 按XSD校验XML文件，返回校验错误信息
        /// </summary>
        /// <param name="xmlFilePath"></param>
        /// <param name="xsdStream"></param>
        /// <returns></returns>
        public List<string> ValidateXmlAgainstSchema(string xmlFilePath, Stream xsdStream)
        {
            m_txt.Clear();
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(xmlFilePath);

            // DTDs inside the XSD are parsed, and with XmlResolver set to null, external
            // references are not resolved.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Parse;
            settings.XmlResolver = null;
            using (XmlReader schemaReader = XmlReader.Create(xsdStream, settings))
            {
                XmlSchemaSet schemas = new XmlSchemaSet();
                // A null target namespace makes the set use the namespace declared in the schema
                // itself.
                schemas.Add(null, schemaReader);
                doc.Schemas = schemas;
                m_txt.Clear();
                // Because a handler is supplied, Validate reports each error through
                // OnSchemaValidation instead of throwing on the first one.
                doc.Validate(new ValidationEventHandler(OnSchemaValidation));
            }

            XmlReader reader = XmlReader.Create(xmlFilePath);
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    reader.Read();
                }
            }
            reader.Close();

            return m_txt;
        }

        /// <summary>
        /// Resolves both paths and checks the prefix with a separator added, so base "C:\t\_TMP"
        /// accepts "C:\t\_TMP\a.xml" but rejects "C:\t\_TMP\..\x.xml" (resolves to C:\t\x.xml) and
        /// "C:\t\_TMP2\a.xml"; the comparison ignores case.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Turns each validation event into one m_txt entry, prefixed with the failing node's path
        /// when the exception is an XmlSchemaValidationException.
        /// </summary>
        private void OnSchemaValidation(object sender, ValidationEventArgs e)
        {
            string nodePath = "";
            if (e.Exception is XmlSchemaValidationException)
            {
                object source = ((XmlSchemaValidationException)e.Exception).SourceObject;
                XmlNode node = null;
                if (source is XmlAttribute)
                {
                    node = (source as XmlAttribute).OwnerElement;
                }
                else if (source is XmlNode)
                {
                    node = source as XmlNode;
                }

                // Walks up ParentNode to the document node: an attribute on 基本信息 yields
                // "#document\AlvorioQDB\基本信息\" before the trailing backslash is trimmed.
                while (node != null)
                {
                    nodePath = node.Name + "\\" + nodePath;
                    node = node.ParentNode;
                }

                if (nodePath.StartsWith(""))
                {
                    nodePath = nodePath.Substring("".Length);
                }
                nodePath = nodePath.TrimEnd('\\');
            }

            string msg = "";
            if (!string.IsNullOrEmpty(nodePath))
            {
                // The path is joined directly onto the message with no separator.
                msg = nodePath + "" + e.Message;
            }
            else
            {
                msg = e.Message;
            }
            m_txt.Add(msg);
        }
    }
}
