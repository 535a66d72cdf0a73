/*
 * Checks and processes bid bill files for one area by overriding ImportCheckBase: a ZIP header
 * test on upload, a table built from XML elements, PDF generation, the bill calculation checks and
 * XSD structure validation. Most paths extract the uploaded archive into the snptmp folder under
 * context.TemplatePath and first delete whatever an earlier call left there, so overlapping calls
 * would remove each other's files. When context.QDHandAreaPath is set, the work goes to
 * ZtbQingBiaoProxy; otherwise checker assemblies are loaded and driven through reflection. Schema
 * validation gathers messages in validationErrors through ValidationCallBack, and callers join
 * them into a ';'-separated string.
 */
using System;
using System.IO;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Xml;
using System.Reflection;
using System.Collections.Generic;
using System.Xml.Schema;
using Alvorio.ZTB.QingBiao.Common;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Web.Services;
using Alvorio.ZTB.QingBiao;

namespace BidDocumentChecks
{
    [AreaIdent("gdcos", "DQGDYGCG", "", "1", "", "")]
    class BidDocumentValidator : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Shared between ValidateXmlAgainstSchema, which clears it, and ValidationCallBack, which
        /// appends to it; the validate method returns this same instance, so a caller must read its
        /// contents before the next validation clears it.
        /// </summary>
        List<string> validationErrors;

        public BidDocumentValidator()
        {
            validationErrors = new List<string>();
        }

        #region 父类虚方法重写
        /// <summary>
        /// 上传清单检查
        /// </summary>
        /// <param name="qdContent">清单文件路径</param>
        /// <param name="qdPath">清单路径</param>
        /// <returns></returns>
        public override string QDImportCheck(string qdContent, string qdPath = "")
        {
            string mess = "";
            // qdContent is opened as a file path here, despite its name; only its first two bytes
            // are read.
            FileStream fs = File.OpenRead(qdContent);
            byte[] ba = new byte[2];
            fs.Read(ba, 0, 2);
            fs.Close();
            // 0x50 0x4B ("PK") is the signature that begins a ZIP archive. A file shorter than two
            // bytes leaves the buffer at zero and so gets the message; a ZIP file gets an empty
            // string, which callers treat as success.
            if (ba[0] != 0x50 || ba[1] != 0x4B)
            {
                mess = "请检查上传的清单是否是压缩包，或者压缩软件需要是WINRAR！";
                return mess;
            }
            return mess;
        }


        /// <summary>
        /// 获取清单折扣表
        /// </summary>
        /// <param name="dllPath">区域dll路径</param>
        /// <param name="qdPath">清单文件路径</param>
        /// <param name="XMType">工程类别</param>
        /// <returns></returns>
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {

            // An empty value means no element/attribute mapping is configured, so the base
            // implementation is used instead.
            string econGCInfo = ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(econGCInfo))
            {
                return base.GenDQTable(dllPath, qdPath, XMType);
            }

            string xmlfile = qdPath;

            // An archive is extracted and its wz_calc.xml is read; any other file is read directly
            // as the XML.
            if (ComFunction.IsZipOrRar(qdPath))
            {
                string TmpPath = context.TemplatePath + @"snptmp\";
                if (Directory.Exists(TmpPath))
                    Directory.Delete(TmpPath, true);

                ZipFile zipfile = new ZipFile();
                zipfile.UnZipFile(qdPath, TmpPath, "");

                xmlfile = TmpPath + @"wz_calc.xml";
            }

            DataTable dtWz = new DataTable("wz");
            dtWz.Columns.Add(new DataColumn("item"));
            dtWz.Columns.Add(new DataColumn("qdhaj"));
            dtWz.Columns.Add(new DataColumn("value"));

            // Only the first field (element name) and third field (attribute name) are read. The
            // first field is compared for every element, while the third is read only on a match,
            // so a value without a second '|' fails at the first matching element.
            string[] sArray = econGCInfo.Split('|');
            XmlReader rd = XmlReader.Create(xmlfile);
            string rate = "100", id = "";
            int i = 0;
            while (rd.Read()) //读取下一个元素
            {
                //判断节点类型
                if (rd.NodeType == XmlNodeType.Element)
                {
                    // Example: with two matching elements, rows get item "1" and "2", each holding
                    // that element's attribute value; an element lacking the attribute makes
                    // GetAttribute return null.
                    if (rd.Name == sArray[0])
                    {
                        i++;
                        DataRow row = dtWz.NewRow();
                        row["item"] = i.ToString();
                        row["qdhaj"] = "";
                        row["value"] = rd.GetAttribute(sArray[2]);
                        dtWz.Rows.Add(row);
                    }
                }
            }
            rd.Close();

            // The result has the form "100||" followed by the table's JSON, because rate and id
            // are never changed from their starting values.
            return rate + "|" + id + "|" + JSONHelper.JsonSerializer(dtWz);
        }

        /// <summary>
        /// 生成清单pdf文件
        /// </summary>
        /// <param name="converter">对象</param>
        /// <param name="converterType">类型</param>
        /// <param name="qdFile">清单文件</param>
        /// <param name="remindContent">提醒内容</param>
        /// <param name="templateFile">模板文件</param>
        /// <param name="checkResultFile">符合性检查结果文件</param>
        /// <param name="riskFile">险情提醒文件</param>
        /// <param name="mode">normal：什么都不添加，hbs：检查爆表项</param>
        /// <param name="parameter">参数</param>
        /// <param name="extraArgs">
        /// 第一个参数：组织机构代码
        /// ……
        /// </param>
        public override void ConvertXML2PDF(object converter, Type converterType, string qdFile, string remindContent, string templateFile, string checkResultFile, string riskFile, string mode, string parameter, string[] extraArgs = null)
        {

            #region 解压清单文件

            // The extracted folder, not qdFile, is what the proxy and the eight-argument converter
            // receive.
            string TmpPath = context.TemplatePath + @"snptmp\";
            if (Directory.Exists(TmpPath))
                Directory.Delete(TmpPath, true);

            ZipFile zipfile = new ZipFile();
            zipfile.UnZipFile(qdFile, TmpPath, "");

            #endregion
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                //调用区地市的清标方法
                QingBiaoInfo qbInfo = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, TmpPath, remindContent, templateFile, checkResultFile, riskFile, mode, context.XSDCheckArea, "", "", "", 12000);
                if (!string.IsNullOrEmpty(qbInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qbInfo.ErrorInfo);
                    throw new Exception(qbInfo.ErrorInfo);
                }
            }
            else
            {
                // The eight-string overload gets the extracted folder plus mode and parameter;
                // only when it is absent does the fallback run.
                MethodInfo myMethodInfo = converterType.GetMethod("ConvertQDPDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });//反射获取方法信息   
                if (myMethodInfo != null)
                {
                    myMethodInfo.Invoke(converter, new object[] { "", TmpPath, remindContent, templateFile, checkResultFile, riskFile, mode, parameter });//调用  
                }
                else
                {
                    // This fallback passes the original archive path and only five arguments, so
                    // it needs a single five-parameter method named ConvertQDPDF on the converter
                    // type.
                    myMethodInfo = converterType.GetMethod("ConvertQDPDF");//反射获取方法信息   
                    myMethodInfo.Invoke(converter, new object[] { "", qdFile, remindContent, templateFile, checkResultFile });//调用  
                }
            }
        }

        /// <summary>
        /// 清单检查
        /// </summary>
        /// <param name="dllpath">区域dll路径</param>
        /// <param name="qdPath">清单检查dll路径</param>
        /// <param name="con">数据库连接</param>
        /// <param name="db">数据库</param>
        /// <param name="htmlpath">清单文件路径</param>
        /// <param name="tbPath">图表文件路径</param>
        /// <param name="qdtmp">tzs文件路径</param>
        /// <param name="XMType">工程类型</param>
        public override void CallQDCheck(string dllpath, string qdPath, DbConnection con, Database db, string htmlpath, string tbPath, string qdtmp, string XMType)
        {
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // The connection is closed before the proxy runs; this branch never uses it again.
                con.Close();

                string tzs = context.TemplateTmpPath + @"tzs.yds";
                string TmpPath = context.TemplatePath + @"snptmp\";
                if (Directory.Exists(TmpPath))
                    Directory.Delete(TmpPath, true);

                ZipFile zipfile_temp = new ZipFile();
                zipfile_temp.UnZipFile(htmlpath, TmpPath, "");

                string tbPath1 = context.TemplatePath + @"tubiaotmp\";
                if (Directory.Exists(tbPath1))
                    Directory.Delete(tbPath1, true);

                ZipFile zipfile = new ZipFile();
                zipfile.UnZipFile(tbPath, tbPath1, "");
                //调用区地市的清标方法
                QingBiaoInfo qbInfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, TmpPath, tbPath1, tzs, "", false);
                if (!string.IsNullOrEmpty(qbInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qbInfo.ErrorInfo);
                    throw new Exception(qbInfo.ErrorInfo);
                }
            }
            else
            {
                tbPath = ComFunction.GetEconTBFile(tbPath);
                Assembly qdAssembly = Assembly.LoadFile(dllpath);
                // The checker's type name must match the area assembly exactly; GetType returns
                // null otherwise, and CreateInstance then throws.
                Type qdType = qdAssembly.GetType("AKwBnNkj0I8EzSBerWh.DCdFSsKwiNys6QXdwPM");
                object qdInstance = Activator.CreateInstance(qdType);

                EventInfo qhandler = qdType.GetEvent("onQDLoadWarning");
                // QdLoadWarning must be a non-public instance method in this class whose signature
                // fits the event's delegate type; if it is missing, moLoad is null and
                // CreateDelegate throws.
                MethodInfo moLoad = this.GetType().GetMethod("QdLoadWarning", BindingFlags.NonPublic | BindingFlags.Instance);
                Delegate handler = Delegate.CreateDelegate(qhandler.EventHandlerType, this, moLoad);
                qhandler.AddEventHandler(qdInstance, handler);

                #region 计算方法
                qdType.GetProperty("ShowNodeName").SetValue(qdInstance, XMType, null);
                MethodInfo Met1 = qdType.GetMethod("LoadDRCheckXML", new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                Met1.Invoke(qdInstance, new object[] { htmlpath, "", db, con });
                // The byte[] overload is tried first. If it cannot be found or called, the Stream
                // overload is used with the same arguments; a failure inside it is passed on.
                try
                {
                    // When the byte[] overload is absent, GetMethod returns null and the Invoke
                    // call throws NullReferenceException, which is not a TargetInvocationException
                    // and so leads to the Stream overload.
                    Met1 = qdType.GetMethod("CalcuKGDR", new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    Met1.Invoke(qdInstance, new object[] { htmlpath, "", "", File.ReadAllBytes(tbPath), db, con, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                catch (Exception ex) when (!(ex is TargetInvocationException))
                {
                    Met1 = qdType.GetMethod("CalcuKGDR", new Type[] { typeof(string), typeof(string), typeof(string), typeof(Stream), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    using (FileStream dxxFStream = new FileStream(tbPath, FileMode.Open))
                    {
                        Met1.Invoke(qdInstance, new object[] { htmlpath, "", "", dxxFStream, db, con, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                    }
                }

                // A non-empty qdtmp adds a second load/calculate pass tagged "tzs", reading that
                // file's bytes; this pass uses only the byte[] overload, with no Stream fallback.
                if (!string.IsNullOrEmpty(qdtmp))
                {
                    qdType.GetProperty("ShowNodeName").SetValue(qdInstance, XMType, null);
                    Met1 = qdType.GetMethod("LoadDRCheckXML", new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                    Met1.Invoke(qdInstance, new object[] { htmlpath, "tzs", db, con });
                    Met1 = qdType.GetMethod("CalcuKGDR", new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    Met1.Invoke(qdInstance, new object[] { htmlpath, "tzs", "tzs", File.ReadAllBytes(qdtmp), db, con, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }

                // The second stage uses QDCalcuCheck from the same assembly, with shorter
                // overloads and the bill file's own bytes, and its warnings go to the same
                // QdLoadWarning handler.
                qdType = qdAssembly.GetType("QDCalcuCheck");
                qdInstance = Activator.CreateInstance(qdType);

                EventInfo calcHandler = qdType.GetEvent("onQDLoadWarning");
                moLoad = this.GetType().GetMethod("QdLoadWarning", BindingFlags.NonPublic | BindingFlags.Instance);
                handler = Delegate.CreateDelegate(calcHandler.EventHandlerType, this, moLoad);
                calcHandler.AddEventHandler(qdInstance, handler);
                qdType.GetProperty("ShowNodeName").SetValue(qdInstance, XMType, null);

                Met1 = qdType.GetMethod("LoadDRCheckXML", new Type[] { typeof(string), typeof(Database), typeof(DbConnection) });
                Met1.Invoke(qdInstance, new object[] { htmlpath, db, con });
                Met1 = qdType.GetMethod("CalcuKGDR", new Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                Met1.Invoke(qdInstance, new object[] { htmlpath, File.ReadAllBytes(htmlpath), db, con, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });

                // The third stage loads the separate checker assembly from qdPath; its warnings go
                // to QdLoadWarning2 instead, and it gets XMType as well as the project's XMType.
                qdAssembly = Assembly.LoadFile(qdPath);
                qdType = qdAssembly.GetType("z4hjlIpLgFusPcy58U6.fQz2ZlMo1U96ta4rCUm");
                qdInstance = Activator.CreateInstance(qdType);

                EventInfo handler2 = qdType.GetEvent("onQDLoadWarning");
                MethodInfo moLoad2 = this.GetType().GetMethod("QdLoadWarning2", BindingFlags.NonPublic | BindingFlags.Instance);
                Delegate handler3 = Delegate.CreateDelegate(handler2.EventHandlerType, this, moLoad2);//创建事件处理
                handler2.AddEventHandler(qdInstance, handler3);//注册事件

                Met1 = qdType.GetMethod("LoadDRCheckXML", new Type[] { typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                Met1.Invoke(qdInstance, new object[] { htmlpath, db, con, XMType, AlvoRioQD.GetProjectInfor().XMType });
                Met1 = qdType.GetMethod("CalcuKGDR", new Type[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                Met1.Invoke(qdInstance, new object[] { htmlpath, "", "", db, con, XMType, AlvoRioQD.GetProjectInfor().XMType });

                #endregion

            }
        }

        /// <summary>
        /// 检查张数
        /// </summary>
        /// <param name="dllpath">区域dll路径</param>
        /// <param name="qdPath">清单检查dll路径</param>
        /// <param name="icon">数据库连接</param>
        /// <param name="idb">数据库</param>
        /// <param name="htmlpath">清单文件路径</param>
        /// <param name="XMType">工程类型</param>
        public override void CallQDCheck(string dllpath, string qdPath, DbConnection icon, Database idb,
            string htmlpath, string tbPath, string qdtmp, string XMType, bool istemp)
        {
            // Unlike the eight-argument overload, this one always goes through the proxy and does
            // not check QDHandAreaPath; the connection is closed first.
            icon.Close();

            string tzs = context.TemplateTmpPath + @"tzs.yds";
            string TmpPath = context.TemplatePath + @"snptmp\";
            if (Directory.Exists(TmpPath))
                Directory.Delete(TmpPath, true);

            ZipFile zipfile_temp = new ZipFile();
            zipfile_temp.UnZipFile(htmlpath, TmpPath, "");

            // Charts get their own tubiaotmp folder, so extracting them does not overwrite the
            // bill files in snptmp.
            string tbPath1 = context.TemplatePath + @"tubiaotmp\";
            if (Directory.Exists(tbPath1))
                Directory.Delete(tbPath1, true);

            ZipFile zipfile = new ZipFile();
            zipfile.UnZipFile(tbPath, tbPath1, "");
            //调用区地市的清标方法
            QingBiaoInfo qbInfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, TmpPath, tbPath1, tzs, "", false);
            if (!string.IsNullOrEmpty(qbInfo.ErrorInfo))
            {
                Golobal.Log.Error(qbInfo.ErrorInfo);
                throw new Exception(qbInfo.ErrorInfo);
            }
        }


        /// <summary>
        /// 检查清单结构
        /// </summary>
        /// <param name="addRootPath"></param>
        /// <param name="CalcuZipPath"></param>
        ///<param name="qdxstrlen"></param>
        ///<param name="qdxpath"></param>
        /// <returns></returns>
        public override string CheckQDXML(string addRootPath, string CalcuZipPath, string CheckXSDFilePath, string OutPutFile, string qdxstrlen, string qdxpath)
        {
            string info = "";

            #region 解压清单文件

            string TmpPath = context.TemplatePath + @"snptmp\";
            if (Directory.Exists(TmpPath))
                Directory.Delete(TmpPath, true);

            ZipFile zipfile = new ZipFile();
            zipfile.UnZipFile(CalcuZipPath, TmpPath, "");

            #endregion

            #region 检查XMl结构
            List<string> list = new List<string>();
            // The main input wz_input.xml is always checked against this fixed schema under
            // addRootPath's constraint folder.
            string xsdFile = Application.StartupPath + @"\" + addRootPath + @"\验证依据\约束文件\清单符合性检查输入工程文件约束文件.xsd";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            // This load is outside the try, so a missing or malformed wz_input.xml throws to the
            // caller instead of adding to info.
            xmlDoc.Load(TmpPath + @"wz_input.xml");
            Stream xsdFStream = null;
            // Schema failures are collected into info as "message;" entries. An exception inside
            // this block is added to info the same way, so a validation that did not run never
            // returns an empty string.
            try
            {
                // 2 验证

                xsdFStream = new MemoryStream(File.ReadAllBytes(xsdFile));
                list = ValidateXmlAgainstSchema(TmpPath + @"wz_input.xml", xsdFStream);
                if (list.Count > 0)
                {
                    foreach (var item in list)
                    {
                        // Each message adds "message;", so two failures give "a;b;" and an empty
                        // result means every check passed.
                        info += item + ";";
                    }
                }
            }
            catch (Exception ex)
            {
                info += ex.Message + ";";
            }
            finally
            {
                if (xsdFStream != null)
                {
                    xsdFStream.Close();
                }
            }

            #endregion

            #region 检查XML实体类
            string ea = "";
            List<string> xmllist = new List<string>();

            string XMLQD1path = Application.StartupPath + @"\" + addRootPath + @"\验证依据\约束文件\";

            // Selects every subItem typed 根节点 below the root subItem named 根节点; each match names a
            // child file (childName) and the schema it must follow (structype).
            XmlNodeList XMLQDList = xmlDoc.SelectNodes(@"GCLCalcu/subItem[@name='根节点']//subItem[@type='根节点']");

            Stream xmlFStream = null;
            foreach (XmlNode xmlname in XMLQDList)
            {
                // These attribute reads sit outside the try, so a match missing either attribute
                // throws NullReferenceException out of the method.
                string structype = xmlname.Attributes["structype"].Value;
                ea = xmlname.Attributes["childName"].Value;
                // A childName that resolves outside the extraction folder, such as "..\x.xml", is
                // skipped without any message, so bill content cannot point validation at other
                // files.
                if (!IsInsideFolder(TmpPath, TmpPath + @"\" + ea))
                {
                    continue;
                }
                try
                {
                    //验证
                    xmlFStream = new MemoryStream(File.ReadAllBytes(XMLQD1path + structype + ".xsd"));
                    xmllist = ValidateXmlAgainstSchema(TmpPath + @"\" + ea, xmlFStream);
                    if (xmllist.Count > 0)
                    {
                        foreach (var item in xmllist)
                        {
                            info += item + ";";//清单所有的内容
                        }
                    }
                }
                catch (Exception ex)
                {
                    info += ex.Message + ";";
                }
                finally
                {
                    if (xmlFStream != null)
                    {
                        xmlFStream.Close();
                    }
                }
            }
            #endregion
            // The string holds schema messages from wz_input.xml first, then from each child file
            // in document order.
            return info;
        }

        #endregion

        /// <summary>
        /// 判断路径是否位于指定目录之内
        /// </summary>
        /// <param name="baseDir">目录</param>
        /// <param name="path">路径</param>
        /// <returns></returns>
        private static bool IsInsideFolder(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir);
            // The separator is appended so that a sibling such as "snptmpX" does not count as
            // inside "snptmp" just because it shares the prefix.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string full = Path.GetFullPath(path);
            // Both paths are made full first, which resolves ".." parts and repeated separators;
            // the match ignores case.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 设置验证非法字符值
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void ValidationCallBack(object sender, ValidationEventArgs e)
        {
            string v_p = "";
            string str;
            // Only schema validation errors carry a source node; for other exceptions the path
            // stays empty and the entry is just the message.
            if (e.Exception is XmlSchemaValidationException)
            {
                object objXml = ((XmlSchemaValidationException)e.Exception).SourceObject;
                XmlNode xmlNode = null;
                // For an attribute error the path is taken from its owning element, since an
                // attribute's ParentNode is null.
                if (objXml is XmlAttribute)
                {
                    xmlNode = (objXml as XmlAttribute).OwnerElement;
                }
                else if (objXml is XmlNode)
                {
                    xmlNode = (objXml as XmlNode);
                }

                // Each ancestor's name is put in front, so the path runs from the top down and is
                // joined with backslashes.
                while (xmlNode != null)
                {
                    v_p = xmlNode.Name + "\\" + v_p;
                    xmlNode = xmlNode.ParentNode;
                }
                if (v_p.StartsWith("GCLCalcu\\"))
                {
                    v_p = v_p.Substring("GCLCalcu\\".Length);
                }
                v_p = v_p.TrimEnd('\\');
            }
            str = "";
            if (!string.IsNullOrEmpty(v_p))
            {
                // With a path, the entry is the path, seven '|' characters, then the message;
                // without one it is the message alone.
                str = v_p + "|||||||" + e.Message;
            }
            else
            {
                str = e.Message;
            }
            validationErrors.Add(str);
        }

        /// <summary>
        /// 清单验证后XML文件返回集合
        /// </summary>
        /// <param name="path"></param>
        /// <param name="xsdFStream"></param>
        /// <returns></returns>
        public List<string> ValidateXmlAgainstSchema(string path, Stream xsdFStream)
        {
            #region XSD约束

            validationErrors.Clear();
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            // The load happens before any schema is attached, so malformed XML throws here instead
            // of being reported as a validation message.
            xml.Load(path);

            XmlReaderSettings settings = new XmlReaderSettings();
            // The schema stream is read with DTD processing allowed.
            settings.ProhibitDtd = false;

            using (XmlReader xsdReader = XmlReader.Create(xsdFStream, settings))
            {
                XmlSchemaSet schemaSet = new XmlSchemaSet();
                // A null target namespace makes the set use the namespace declared in the schema
                // itself.
                schemaSet.Add(null, xsdReader);
                xml.Schemas = schemaSet;
                validationErrors.Clear();
                // Validate calls ValidationCallBack once for each error or warning and continues
                // instead of stopping at the first.
                xml.Validate(new ValidationEventHandler(ValidationCallBack));
            }

            #endregion

            #region 逐个读取节点
            // This pass reads through the file again without adding messages; a read failure here
            // still reaches the caller.
            XmlReader reader = XmlReader.Create(path);
            while (reader.Read())
            {
                if (reader.IsStartElement())//节点开始
                {
                    reader.Read();//读取下一行
                }
            }
            reader.Close();
            #endregion
            // This is the shared field itself, not a copy.
            return validationErrors;
        }

        /// <summary>
        /// 取得清单文件结构类型
        /// </summary>
        /// <param name="CalcuZipPath">清单压缩文件路径</param>
        /// <returns></returns>
        string GetOldQDStruc(string CalcuZipPath)
        {

            // Resets and refills the same snptmp folder as the other methods, so it overwrites any
            // extraction they left there.
            string TmpPath = context.TemplatePath + @"snptmp\";
            if (Directory.Exists(TmpPath))
                Directory.Delete(TmpPath, true);

            ZipFile zipfile = new ZipFile();
            zipfile.UnZipFile(CalcuZipPath, TmpPath, "");
            string qdfname = TmpPath + @"wz_input.xml";
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            try
            {
                xmlDoc.Load(qdfname);
                // Reads strucname from the first subItem named dir_gcl anywhere in wz_input.xml.
                return xmlDoc.SelectSingleNode("//subItem[@name='dir_gcl']").Attributes["strucname"].Value;
            }
            catch (Exception ex)
            {
            }
            // A missing file, missing node or missing attribute ends here with an empty string;
            // extraction errors above are not caught and reach the caller.
            return "";
        }
    }
}
