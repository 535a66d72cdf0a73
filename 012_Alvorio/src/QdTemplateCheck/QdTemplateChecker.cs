/*
 * Checks, renders and compares bill and bid packages for one area. QDImportCheck vets a bid file
 * by its leading bytes and embedded software version. GenDQTable and CheckQDXML unpack a bill into
 * a temp folder and read or schema-validate its 清单.gczl, ConvertXML2PDF renders a PDF, and both
 * CallQDCheck overloads run the comparison, either through the helper program at
 * context.QDHandAreaPath via ZtbQingBiaoProxy or by driving loaded assemblies through reflection.
 * GenDQTable, CheckQDXML and GetSoftVersion share context.TemplatePath + "WJTemp" and wipe it
 * before extracting. ValidateXml and ValidationEventHandlerFH share the aErros list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;
using StringLookup;

namespace QdTemplateCheck
{
    [AreaIdent("262", "", "DQDF", "", "", "")]
    internal partial class QdTemplateChecker : ImportCheckBase
    {
        #region 字段变量

        //校验错误信息
        private List<string> aErros = new List<string>();

        #endregion

        [System.Runtime.InteropServices.DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string p0);

        /// <summary>
        /// 检查导入文件
        /// </summary>
        /// <param name="XMLPath"></param>
        /// <param name="ZBQDPath"></param>
        /// <returns></returns>
        public override string QDImportCheck(string XMLPath, string ZBQDPath = "")
        {
            // An empty string means the bid file passed; each failed check returns its own message
            // at once.
            string strError = "";

            // Resolves XMLPath to the package file that both the signature check and
            // GetSoftVersion read.
            var pathExist = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, XMLPath, TBContext.Econ.TB);
            var fs = File.OpenRead(pathExist);
            // Only the first two bytes are read; a file shorter than two bytes leaves the unread
            // slots at zero, so it fails the comparison below.
            byte[] b = new byte[2];
            fs.Read(b, 0, 2);
            fs.Close();
            if (b[0] != 0x50 || b[1] != 0x4B) //如果比对出不是文件头返回错误信息
            {
                strError = "导入投标文件格式错误!";
                return strError;
            }

            // GetSoftVersion re-extracts the package into WJTemp and returns an empty string on
            // any read failure, so an unreadable version also ends in the mismatch message.
            var version = GetSoftVersion(pathExist);
            // Exact, case-sensitive match; any other value, including an empty one, is rejected.
            if (version != "CS1.0")
            {
                strError = "投标文件和清单辅助程序版本不一致!";
                return strError;
            }

            return strError;
        }

        /// <summary>
        /// 生成带层级的清单树
        /// </summary>
        /// <param name="dllPath">清单编辑器Dll地址（可为空）</param>
        /// <param name="qdPath">清单文件Zip地址</param>
        /// <param name="XMType">清单类型（对应项目信息的XMType，可为空）</param>
        /// <returns>清单树Json格式</returns>
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            // An empty value selects the older plugin route; otherwise the value is a
            // '|'-separated spec naming the element and attribute to read.
            var AttrValue = ComFunction.GetEconGCInfo();

            if (string.IsNullOrEmpty(AttrValue))
            {
                //兼容旧的清标清单生成方式
                return InvokeQDPlugin(dllPath, qdPath, XMType);
            }

            //从返回的数组中索引出标段信息和文件详细信息
            var pathExist = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, qdPath, TBContext.Econ.TB);
            //解压文件
            var WJTempPath =
                context.TemplatePath + "WJTemp";
            // Deleting WJTemp first keeps files left by GetSoftVersion or CheckQDXML, which use
            // the same folder, out of this read.
            if (Directory.Exists(WJTempPath))
            {
                Directory.Delete(WJTempPath, true);
            }

            ZipFile zf = new ZipFile();
            zf.UnZipFile(pathExist, WJTempPath, "");
            //读取文件详细信息中的清单分类信息
            var XMLFile = WJTempPath + "\\清单.gczl";
            // MZH is a 1-based running number, PID stays empty so every row is top-level, and MC
            // holds the chosen attribute.
            DataTable dTable = new DataTable("分类小计");
            dTable.Columns.Add(new DataColumn("MZH"));
            dTable.Columns.Add(new DataColumn("PID"));
            dTable.Columns.Add(new DataColumn("MC"));
            // Attr needs at least three parts: Attr[0] is the element name to match and Attr[2]
            // the attribute copied into MC, while Attr[1] is not read here. For a spec "X|Y|Z",
            // every X element gives a row whose MC is its Z attribute.
            var Attr = AttrValue.Split('|');
            var sr = XmlReader.Create(XMLFile);
            var tbName = "工程概况";
            var formId = "";
            int i = 0;
            // Forward-only scan over every element at any depth, so matches are numbered in
            // document order: the first gets MZH "1", the second "2".
            while (sr.Read())
            {
                if (sr.NodeType == XmlNodeType.Element)
                {
                    if (sr.Name == Attr[0])
                    {
                        i += 1;
                        DataRow dr;
                        dr = dTable.NewRow();
                        dr["MZH"] = i.ToString();
                        dr["PID"] = "";
                        dr["MC"] = sr.GetAttribute(Attr[2]);
                        dTable.Rows.Add(dr);
                    }
                }
            }
            sr.Close();

            // The result joins tbName, formId and the table JSON with the StringTable 6244 text
            // between them; formId stays empty, so the middle part is empty.
            return tbName + StringTable.GetString(6244) + formId + StringTable.GetString(6244) + JSONHelper.JsonSerializer(dTable);
        }

        /// <summary>
        /// 生成PDF清单
        /// </summary>
        /// <param name="obj">清单编辑器Dll类</param>
        /// <param name="type">清单编辑器Dll类型</param>
        /// <param name="qdZipPath">清单Zip文件地址</param>
        /// <param name="tableXmlPath">清单对应的表格Xml文件地址</param>
        /// <param name="templatePath">清单模版地址</param>
        /// <param name="printXmlPath">清单模版打印变量Xml地址</param>
        /// <param name="pdfPath">输出PDF地址</param>
        /// <param name="projectType">项目类型</param>
        /// <param name="projectName">项目名称</param>
        /// <param name="ExtFile"></param>
        public override void ConvertXML2PDF(object obj, Type type, string qdZipPath, string tableXmlPath, string templatePath, string printXmlPath, string pdfPath, string projectType, string projectName, string[] ExtFile = null)
        {
            // The temp folder name comes from StringTable entry 7286 under context.TemplatePath.
            var WJTempPath = context.TemplatePath + StringTable.GetString(7286);
            if (Directory.Exists(WJTempPath))
            {
                Directory.Delete(WJTempPath, true);
            }

            // The bill zip qdZipPath is extracted to a fixed temporary folder that is cleared first, so
            // the stale files of a previous report are not used.
            new ZipFile().UnZipFile(qdZipPath, WJTempPath, "");

            // A configured helper program path takes precedence over the editor assembly passed in
            // obj and type.
            if (!string.IsNullOrEmpty(context.QDHandAreaPath)) //清单辅助程序生成PDF
            {
                // The helper receives the extracted folder rather than the zip, together with the
                // table, template and print-variable paths.
                QingBiaoInfo qbInfo = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, WJTempPath,
                    tableXmlPath, templatePath, printXmlPath, pdfPath, projectType, context.XSDCheckArea, StringTable.GetString(8156), "", "", 12000);
                // A non-empty ErrorInfo is both logged and thrown, so the caller sees the helper's
                // message as the exception text.
                if (!string.IsNullOrEmpty(qbInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qbInfo.ErrorInfo);
                    throw new Exception(qbInfo.ErrorInfo);
                }
            }
            else //清单编辑器生成PDF
            {
                // The eight-string method is preferred and receives the extracted folder. When it
                // is missing, the fallback receives the zip path qdZipPath itself and only five
                // arguments.
                System.Reflection.MethodInfo convertMethod = type.GetMethod(StringTable.GetString(17832), new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (convertMethod != null)
                {
                    // Returning here means the fallback below runs only when the eight-string
                    // overload cannot be found.
                    convertMethod.Invoke(obj, new object[] { StringTable.GetString(8156), WJTempPath, tableXmlPath, templatePath, printXmlPath, pdfPath, projectType, projectName });
                    return;
                }

                // This lookup is by name alone; the invoke that follows passes exactly five
                // arguments.
                convertMethod = type.GetMethod(StringTable.GetString(8128));
                convertMethod.Invoke(obj, new object[] { StringTable.GetString(8156), qdZipPath, tableXmlPath, templatePath, printXmlPath });
            }
        }

        /// <summary>
        /// 清标
        /// </summary>
        /// <param name="qbDllPath">清标程序Dll地址</param>
        /// <param name="reportDllPath">清标报告程序Dll地址</param>
        /// <param name="conn"></param>
        /// <param name="db"></param>
        /// <param name="qdZipPath">清单文件Zip地址</param>
        /// <param name="tbZipPath">投标文件Zip地址</param>
        /// <param name="qdcompareTab"></param>
        /// <param name="reportPath">输出清标报告地址</param>
        public override void CallQDCheck(string qbDllPath, string reportDllPath, System.Data.Common.DbConnection conn, Microsoft.Practices.EnterpriseLibrary.Data.Database db, string qdZipPath, string tbZipPath, string qdcompareTab, string reportPath)
        {
            // With a helper program path configured, the whole comparison runs there and none of
            // the reflection stages below are used.
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {//清单辅助程序清标

                ////关闭，调用清标程序报fserror解决
                conn.Close();

                // The report folder bgPath sits under TemplateTmpPath, while both unpacked inputs
                // go under TemplatePath.
                var bgPath = context.TemplateTmpPath + StringTable.GetString(17868);
                var qdPath = context.TemplatePath + "qd";
                // The qd and tb folders are wiped before extraction so the helper sees only the
                // current bill and bid files.
                if (Directory.Exists(qdPath))
                {
                    Directory.Delete(qdPath, true);
                }
                new ZipFile().UnZipFile(qdZipPath, qdPath, "");
                var tbPath = context.TemplatePath + "tb";
                if (Directory.Exists(tbPath))
                {
                    Directory.Delete(tbPath, true);
                }
                new ZipFile().UnZipFile(tbZipPath, tbPath, "");

                // DoQingBiao gets the unpacked folders, not the zips; its error string becomes a
                // logged exception.
                QingBiaoInfo qbInfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, qdPath, tbPath, bgPath, "", false);
                if (!string.IsNullOrEmpty(qbInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qbInfo.ErrorInfo);
                    throw new Exception(qbInfo.ErrorInfo);
                }
                return;
            }

            // From here on tbZipPath holds the path returned by GetEconTBFile, which both doQB
            // overloads read.
            tbZipPath = ComFunction.GetEconTBFile(tbZipPath);
            //调清标的dll
            System.Reflection.Assembly assembly_sz = System.Reflection.Assembly.LoadFile(qbDllPath);
            Type Extname_qd = assembly_sz.GetType("GZBD.ZBPS.Check.QingBiaoBasePackageClass");
            var obj = Activator.CreateInstance(Extname_qd);
            System.Reflection.EventInfo CheckEvent = Extname_qd.GetEvent("CheckEvent");
            // The private instance method UiInfo_CheckEvent is bound to this object, so events
            // raised by the loaded object call it on this checker; each later stage repeats the
            // binding for its own object.
            System.Reflection.MethodInfo test1 = this.GetType().GetMethod("UiInfo_CheckEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Delegate dd = Delegate.CreateDelegate(CheckEvent.EventHandlerType, this, test1);
            CheckEvent.AddEventHandler(obj, dd);
            Extname_qd.GetProperty("PPIC_Path_Document").SetValue(obj, reportPath, null);//认证路径
            var XMLoadXMLData_sz_FC = Extname_qd.GetMethod("LoadXMLData", new Type[] { typeof(string), typeof(string), typeof(Microsoft.Practices.EnterpriseLibrary.Data.Database), typeof(System.Data.Common.DbConnection) });
            // LoadXMLData runs before doQB on the same object, with "FC" and an empty second
            // argument.
            XMLoadXMLData_sz_FC.Invoke(obj, new object[] { "FC", "", db, conn });

            //调用清标
            System.Reflection.MethodInfo DoQingBiao_FC;
            // The byte[] overload of doQB is tried first; when it is missing or cannot be called,
            // the Stream overload is tried. A failure inside the byte[] call is passed on rather
            // than rerunning the comparison through the Stream overload.
            try
            {
                DoQingBiao_FC = Extname_qd.GetMethod("doQB", new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Microsoft.Practices.EnterpriseLibrary.Data.Database), typeof(System.Data.Common.DbConnection), typeof(string), typeof(string) });
                // XMType and BiaoDuanType are fetched from AlvoRioQD.GetProjectInfor() at each
                // call.
                DoQingBiao_FC.Invoke(obj, new object[] { "FC", "", "", File.ReadAllBytes(tbZipPath), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
            }
            catch (Exception ex) when (!(ex is System.Reflection.TargetInvocationException))
            {
                DoQingBiao_FC = Extname_qd.GetMethod("doQB", new Type[] { typeof(string), typeof(string), typeof(string), typeof(Stream), typeof(Microsoft.Practices.EnterpriseLibrary.Data.Database), typeof(System.Data.Common.DbConnection), typeof(string), typeof(string) });
                using (FileStream tbStream = new FileStream(tbZipPath, FileMode.Open))
                {
                    DoQingBiao_FC.Invoke(obj, new object[] { "FC", "", "", tbStream, db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
            }

            // A non-empty qdcompareTab starts a second LoadXMLData and doQB pass on the same
            // object, reading the compare table's bytes and passing StringTable entry 18138 where
            // the first pass used empty strings; only the byte[] overload is used here.
            if (!string.IsNullOrEmpty(qdcompareTab))
            {
                Extname_qd.GetProperty("PPIC_Path_Document").SetValue(obj, reportPath, null);
                XMLoadXMLData_sz_FC = Extname_qd.GetMethod("LoadXMLData", new Type[] { typeof(string), typeof(string), typeof(Microsoft.Practices.EnterpriseLibrary.Data.Database), typeof(System.Data.Common.DbConnection) });
                XMLoadXMLData_sz_FC.Invoke(obj, new object[] { "FC", StringTable.GetString(18138), db, conn });
                DoQingBiao_FC = Extname_qd.GetMethod("doQB", new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Microsoft.Practices.EnterpriseLibrary.Data.Database), typeof(System.Data.Common.DbConnection), typeof(string), typeof(string) });
                DoQingBiao_FC.Invoke(obj, new object[] { "FC", StringTable.GetString(18138), StringTable.GetString(18138), File.ReadAllBytes(qdcompareTab), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
            }

            //清单清标
            Extname_qd = assembly_sz.GetType(StringTable.GetString(18152));
            obj = Activator.CreateInstance(Extname_qd);
            System.Reflection.EventInfo QdCheckEvent = Extname_qd.GetEvent("CheckEvent");
            test1 = this.GetType().GetMethod("UiInfo_CheckEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            dd = Delegate.CreateDelegate(QdCheckEvent.EventHandlerType, this, test1);
            QdCheckEvent.AddEventHandler(obj, dd);
            Extname_qd.GetProperty("PPIC_Path_Document").SetValue(obj, reportPath, null);
            XMLoadXMLData_sz_FC = Extname_qd.GetMethod("LoadXMLData", new Type[] { typeof(string), typeof(Microsoft.Practices.EnterpriseLibrary.Data.Database), typeof(System.Data.Common.DbConnection) });
            XMLoadXMLData_sz_FC.Invoke(obj, new object[] { "FC", db, conn });
            DoQingBiao_FC = Extname_qd.GetMethod("doQB", new Type[] { typeof(string), typeof(byte[]), typeof(Microsoft.Practices.EnterpriseLibrary.Data.Database), typeof(System.Data.Common.DbConnection), typeof(string), typeof(string) });
            DoQingBiao_FC.Invoke(obj, new object[] { "FC", File.ReadAllBytes(qdZipPath), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });

            //生成清标报告
            assembly_sz = System.Reflection.Assembly.LoadFile(reportDllPath);
            Extname_qd = assembly_sz.GetType(StringTable.GetString(18200));
            obj = Activator.CreateInstance(Extname_qd);
            System.Reflection.EventInfo ReportEvent = Extname_qd.GetEvent(StringTable.GetString(18282));
            test1 = this.GetType().GetMethod(StringTable.GetString(18310), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            dd = Delegate.CreateDelegate(ReportEvent.EventHandlerType, this, test1);
            ReportEvent.AddEventHandler(obj, dd);
            var initMethod = Extname_qd.GetMethod(StringTable.GetString(18352), new Type[] { typeof(string), typeof(Microsoft.Practices.EnterpriseLibrary.Data.Database), typeof(System.Data.Common.DbConnection), typeof(string), typeof(string) });
            // The init call runs before the report call, and both receive reportPath and the
            // project's XMType.
            initMethod.Invoke(obj, new object[] { "FC", db, conn, reportPath, AlvoRioQD.GetProjectInfor().XMType });
            var reportMethod = Extname_qd.GetMethod(StringTable.GetString(18382), new Type[] { typeof(string), typeof(string), typeof(string), typeof(Microsoft.Practices.EnterpriseLibrary.Data.Database), typeof(System.Data.Common.DbConnection), typeof(string), typeof(string) });
            reportMethod.Invoke(obj, new object[] { "FC", "", "", db, conn, reportPath, AlvoRioQD.GetProjectInfor().XMType });
        }

        /// <summary>
        /// 清标
        /// </summary>
        /// <param name="qbDllPath"></param>
        /// <param name="reportDllPath"></param>
        /// <param name="conn"></param>
        /// <param name="db"></param>
        /// <param name="qdZipPath">清单文件Zip地址</param>
        /// <param name="tbZipPath">投标文件Zip地址</param>
        /// <param name="qdcompareTab"></param>
        /// <param name="reportPath"></param>
        /// <param name="isJointCheck">是否联合清标</param>
        public override void CallQDCheck(string qbDllPath, string reportDllPath, System.Data.Common.DbConnection conn, Microsoft.Practices.EnterpriseLibrary.Data.Database db, string qdZipPath, string tbZipPath, string qdcompareTab, string reportPath, bool isJointCheck)
        {
            // This overload always goes through the helper program and never uses qbDllPath,
            // reportDllPath, db, qdcompareTab or reportPath.
            conn.Close();

            // The report folder bgPath and the qd and tb folders are the same ones the other
            // overload uses, and both folders are wiped on each call.
            var bgPath = context.TemplateTmpPath + StringTable.GetString(17868);
            var qdPath = context.TemplatePath + "qd";
            if (Directory.Exists(qdPath))
            {
                Directory.Delete(qdPath, true);
            }
            // A compressed file is unpacked to its plain zip first; qdZipPath is reassigned, so the later
            // extraction reads the unpacked file.
            if (ComFunction.IsZlibFile(qdZipPath))
            {
                // The bill is unpacked with Econ.ZB, while the bid file below uses Econ.TB.
                qdZipPath = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, qdZipPath, TBContext.Econ.ZB);
            }
            new ZipFile().UnZipFile(qdZipPath, qdPath, "");
            var tbPath = context.TemplatePath + "tb";
            if (Directory.Exists(tbPath))
            {
                Directory.Delete(tbPath, true);
            }
            if (ComFunction.IsZlibFile(tbZipPath))
            {
                tbZipPath = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, tbZipPath, TBContext.Econ.TB);
            }
            new ZipFile().UnZipFile(tbZipPath, tbPath, "");

            // Same helper call and error handling as the other overload's helper branch.
            QingBiaoInfo qbInfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, qdPath, tbPath, bgPath, "", false);
            if (!string.IsNullOrEmpty(qbInfo.ErrorInfo))
            {
                Golobal.Log.Error(qbInfo.ErrorInfo);
                throw new Exception(qbInfo.ErrorInfo);
            }
        }

        /// <summary>
        /// 符合性检查
        /// </summary>
        /// <param name="AreaName"></param>
        /// <param name="XmlFilePath">文件地址</param>
        /// <param name="clsDiQu"></param>
        /// <param name="clsProjectType"></param>
        /// <param name="clsBiaoDuanType"></param>
        /// <param name="errFilePath">报错文件输出地址</param>
        /// <returns></returns>
        public override string CheckQDXML(string AreaName, string XmlFilePath, string clsDiQu, string clsProjectType, string clsBiaoDuanType, string errFilePath)
        {
            // ErrText collects every validation message and caught exception text; an empty result
            // means the bill file and every section file it reached passed.
            var ErrText = "";
            var WJTempPath =
                context.TemplatePath + "WJTemp";
            // WJTemp is shared with GenDQTable and GetSoftVersion, so it is cleared before
            // XmlFilePath is unpacked.
            if (Directory.Exists(WJTempPath))
            {
                Directory.Delete(WJTempPath, true);
            }

            ZipFile zf = new ZipFile();
            zf.UnZipFile(XmlFilePath, WJTempPath, "");

            List<string> res = new List<string>();
            //读取标段信息
            string nowPath = Application.StartupPath + "\\" + AreaName + @"\清单表达式.xml";
            XmlDocument xml = new XmlDocument();
            xml.XmlResolver = null;
            // This load sits outside the try, so a missing or malformed 清单.gczl throws to the
            // caller instead of adding to ErrText; the loaded document drives the section loop
            // below.
            xml.Load(WJTempPath + "\\清单.gczl"); //加载清单文件
            // Any failure while loading the schema or validating is added to ErrText, so the
            // bill is not reported as valid.
            Stream strStream = null;
            try
            {
                strStream = new MemoryStream(File.ReadAllBytes(nowPath));
                // ValidateXml returns its shared aErros list, so res has to be read before the
                // next ValidateXml call clears it.
                res = ValidateXml(WJTempPath + "\\清单.gczl", strStream);
                if (res.Count > 0)
                {
                    foreach (var ItemErr in res)
                    {
                        // Messages are appended with no separator between them.
                        ErrText = ErrText + ItemErr + "";
                    }
                }

            }
            catch (Exception ex)
            {
                ErrText = ErrText + ex.Message;
            }
            finally
            {
                if (strStream != null)
                {
                    strStream.Close();
                }
            }

            var BDName = "";
            List<string> res2 = new List<string>();
            nowPath = Application.StartupPath + "\\" + AreaName + @"\标段表达式.xml";
            // SelectNodes with this descendant path matches 工程量清单 elements at any depth,
            // whatever the document element is named.
            foreach (XmlNode nodefw in xml.SelectNodes("//工程量清单"))
            {
                // MC and file_name are read outside the try, so an element missing either
                // attribute throws out of the method instead of being recorded in ErrText.
                var BDNameTemp = nodefw.Attributes["MC"].Value; /////标段名称
                BDName = nodefw.Attributes["file_name"].Value;
                Stream strStream2 = null;
                try
                {
                    var bdFile = WJTempPath + "\\" + BDName;
                    // A section whose file_name resolves outside WJTemp is skipped and adds
                    // nothing to ErrText.
                    if (!IsInsideFolder(WJTempPath, bdFile))
                    {
                        continue;
                    }
                    // Each section gets its own stream over 标段表达式.xml, closed in the finally block
                    // below.
                    strStream2 = new MemoryStream(File.ReadAllBytes(nowPath));
                    res2 = ValidateXml(bdFile, strStream2);
                    if (res2.Count > 0)
                    {
                        foreach (var ItemErr in res2)
                        {
                            ErrText = ErrText + ItemErr + "";
                            var ErrTextLength = ErrText.Length; //测试时方便定位代码信息
                        }
                    }

                }
                catch (Exception ex)
                { ErrText = ErrText + ex.Message; }
                finally
                {
                    if (strStream2 != null)
                    {
                        strStream2.Close();
                    }
                }
            }

            return ErrText;
        }

        //判断文件是否位于指定目录内
        private static bool IsInsideFolder(string baseDir, string path)
        {
            // Trailing slashes are trimmed and one separator appended, so C:\T\WJTemp gives root
            // C:\T\WJTemp\, which a sibling path such as C:\T\WJTempX\a.xml does not start with.
            var root = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            // GetFullPath resolves ".." first: C:\T\WJTemp\..\a.xml becomes C:\T\a.xml, so the
            // check returns false.
            var full = Path.GetFullPath(path);
            // The prefix comparison ignores case.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        //校验注册表达式正确性
        private void ValidationEventHandlerFH(object sender, System.Xml.Schema.ValidationEventArgs args)
        {
            // Stays empty unless the event carries a schema validation exception with a node
            // source; otherwise only the message is recorded.
            string errorxpath = "";
            //输出错误信息，判断异常类型为XmlSchemaValidationException类型  
            if (args.Exception is System.Xml.Schema.XmlSchemaValidationException)
            {
                System.Xml.Schema.XmlSchemaValidationException xmlSchemaValidtionException = (System.Xml.Schema.XmlSchemaValidationException)args.Exception;
                object sourceObj = xmlSchemaValidtionException.SourceObject;
                //获得错误的xml  
                System.Xml.XmlNode node = null;
                // For an attribute the path starts at its owner element, so it names the element
                // rather than the attribute.
                if (sourceObj is System.Xml.XmlAttribute)
                {
                    node = (sourceObj as System.Xml.XmlAttribute).OwnerElement;
                }
                else if (sourceObj is System.Xml.XmlNode)
                {
                    node = (sourceObj as System.Xml.XmlNode);
                }
                // Walking upward prepends each name: for element X under 投标工程基本情况 under 清单 this
                // builds #document\清单\投标工程基本情况\X\, which the next two steps trim to 清单\投标工程基本情况\X.
                while (node != null)
                {
                    errorxpath = node.Name + "\\" + errorxpath;
                    node = node.ParentNode;
                }
                if (errorxpath.StartsWith("#document\\"))
                {
                    errorxpath = errorxpath.Substring("#document\\".Length);
                }
                errorxpath = errorxpath.TrimEnd('\\');
            }

            var errpath = "";
            if (!string.IsNullOrEmpty(errorxpath))
            {
                // Format is the path, the literal 错误信息 label, then the validator's message.
                errpath = errorxpath + "   错误信息  " + args.Message;
            }
            else
            {
                errpath = args.Message;
            }

            // Appends to the shared list that ValidateXml returns.
            aErros.Add(errpath);
        }

        /// <summary>
        /// 按表达式校验Xml文件
        /// </summary>
        public List<string> ValidateXml(string xmlPath, Stream xsdStream)
        {
            //清空已保存下来的错误信息  
            aErros.Clear();

            // xmlPath is loaded first, so a load failure throws before any schema work.
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            //加载Xml  
            xmlDoc.Load(xmlPath);

            XmlReaderSettings settings = new XmlReaderSettings();
            settings.ProhibitDtd = false;
            using (XmlReader readerSchema = XmlReader.Create(xsdStream, settings))
            {

                //加载XML验证规则，使用的是空命名空间，因此namespace参数设置为null  
                System.Xml.Schema.XmlSchemaSet schemaSet = new System.Xml.Schema.XmlSchemaSet();
                // A null namespace argument makes the set use the target namespace declared in the
                // schema itself.
                schemaSet.Add(null, readerSchema);

                //设置需要验证的XML文档  
                xmlDoc.Schemas = schemaSet;
                //清空已保存下来的错误信息  
                aErros.Clear();
                //验证xml，错误信息处理在ValidationEventHandlerFH方法中  
                xmlDoc.Validate(new System.Xml.Schema.ValidationEventHandler(this.ValidationEventHandlerFH));
            }

            // After validation the file is read through once more with a plain reader; this pass
            // does not touch aErros.
            XmlReader xmlReader = XmlReader.Create(xmlPath);
            while (xmlReader.Read())
            {
                if (xmlReader.IsStartElement())
                {
                    xmlReader.Read();
                }
            }
            xmlReader.Close();
            // The caller gets the field itself, so its contents change on the next ValidateXml
            // call.
            return aErros;
        }

        /// <summary>
        /// 读取投标文件中的软件版本号
        /// </summary>
        private string GetSoftVersion(string filePath)
        {
            // Shares WJTemp with GenDQTable and CheckQDXML, and filePath is extracted afresh each
            // call.
            var gcPath = context.TemplatePath + "WJTemp";
            if (Directory.Exists(gcPath))
            {
                Directory.Delete(gcPath, true);
            }

            ZipFile zf = new ZipFile();
            zf.UnZipFile(filePath, gcPath, "");
            var XMLFile = gcPath + "\\清单.gczl";

            var xmlDoc_sz = new XmlDocument();
            xmlDoc_sz.XmlResolver = null;
            try
            {
                xmlDoc_sz.Load(XMLFile);
                // Expects 清单 as the document element, with 投标工程基本情况/EMBEDED_SOFT_VERSION beneath
                // it and the version in its value attribute; a missing node or attribute throws
                // into the catch.
                return xmlDoc_sz.SelectSingleNode("清单/投标工程基本情况/EMBEDED_SOFT_VERSION").Attributes["value"].Value;
            }
            catch
            {

            }
            // Reached after any failure, so callers get an empty version rather than an exception.
            return "";
        }

    }
}
