/*
 * Checks and converts project files that arrive as ZIP archives. GenDQTable, ConvertXML2PDF,
 * CallQDCheck and CheckQDXML unpack into fixed folders under the context's template paths. Each
 * deletes its folder before unpacking, so calls that share a context overwrite each other's files.
 * Checking and conversion either go through ZtbQingBiaoProxy, when QDHandAreaPath is set, or drive
 * dynamically loaded assemblies through reflection. CheckQDXML validates gdproject.xml and each
 * sub-file it lists against XSD files in the startup folder. ValidateAgainstSchema fills the
 * shared errorList field through ValidationEventHandle, so validations on one instance must not
 * overlap.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Reflection;
using System.Web;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace QdValidation2
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("gdcos4", "DQGDYGCG", "", "1", "", "")]
    class ZipQdChecker : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Collects the messages written by ValidationEventHandle. ValidateAgainstSchema clears it
        /// and then returns this same list, so a caller that keeps the list sees it emptied by the
        /// next validation.
        /// </summary>
        List<string> errorList = new List<string>();
        /// <summary>
        /// 校验单位工程造价-ZIP
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="context"></param>
        /// <returns></returns>
        public override string QDImportCheck(string fileName, string context = "")
        {
            // An empty result means the file passed; any other value is the message shown to the
            // user.
            string result = "";
            FileStream fs = File.OpenRead(fileName);
            byte[] bb = new byte[2];
            // ZIP archives begin with the bytes 0x50 0x4B ("PK"). A file shorter than two bytes
            // leaves the unread entries at zero, so an empty file is rejected.
            fs.Read(bb, 0, 2);
            fs.Close();
            if (bb[0] != 0x50 || bb[1] != 0x4B)
            {
                result = "请选择单位工程*.wsjj文件！";
                return result;
            }
            return result;
        }

        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            // The value is split on '|'. Index 0 names the XML element to count and index 2 names
            // the attribute copied into bdlist, so at least three parts are needed once a matching
            // element is found. For example, "a|b|c" matches elements named "a" and reads their
            // "c" attribute. When the value is empty, the base implementation handles the file
            // instead.
            string endList = Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(endList))
            {
                return base.GenDQTable(dllPath, qdPath, XMType);
            }

            string filePath = qdPath;
            //追加判断是否zip或者rar格式
            if (ComFunction.IsZipOrRar(qdPath))
            {
                // This is the same unZipTmp folder that ConvertXML2PDF and CheckQDXML use. It is
                // wiped first so files from an earlier archive cannot mix with this one.
                string unZipPath = context.TemplatePath + "\\unZipTmp";
                if (System.IO.Directory.Exists(unZipPath))
                {
                    System.IO.Directory.Delete(unZipPath, true);
                }

                ZipFile zipFile = new ZipFile();
                zipFile.UnZipFile(qdPath, unZipPath);

                // The archive must contain gdproject.xml at its root, or XmlReader.Create below
                // fails.
                filePath = unZipPath + "\\gdproject.xml";
            }
            DataTable dt = new DataTable("ztb_eco_gcinfo");
            dt.Columns.Add(new DataColumn("rowguid"));
            dt.Columns.Add(new DataColumn("excel_index"));
            dt.Columns.Add(new DataColumn("bdlist"));

            string[] key = endList.Split('|');

            // Streams through the whole document and adds one row for each matching element at any
            // depth, in document order.
            XmlReader reader = XmlReader.Create(filePath);
            //while-读取所有节点
            string row = "edit";
            string row2 = "no";
            int i = 0;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element && reader.Name == key[0])
                {
                    // rowguid is a 1-based counter, so the third matching element gets "3".
                    // excel_index is always left empty.
                    i++;
                    DataRow dr = dt.NewRow();
                    dr["rowguid"] = i.ToString();
                    dr["excel_index"] = "";
                    dr["bdlist"] = reader.GetAttribute(key[2]);
                    dt.Rows.Add(dr);
                }
            }
            reader.Close();
            // The first two fields are fixed, so the result always has the form "edit|no|"
            // followed by the serialized table.
            return (row + "|" + row2 + "|" + JSONHelper.JsonSerializer(dt));
        }

        public override void ConvertXML2PDF(object obj, System.Type type, string fileName, string prpjectNum, string standardSourceType, string bdSource, string classType, string areaCode, string bdGuid, string[] otherFiles = null)
        {
            // The archive is unpacked into the shared unZipTmp folder, replacing whatever
            // GenDQTable or CheckQDXML left there.
            string filePath = context.TemplatePath + "\\unZipTmp";
            if (System.IO.Directory.Exists(filePath))
            {
                System.IO.Directory.Delete(filePath, true);
            }
            ZipFile zipFile = new ZipFile();
            zipFile.UnZipFile(fileName, filePath);
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // The proxy receives the unpacked folder. If it reports any ErrorInfo, the text is
                // logged and thrown, so a conversion failure reaches the caller as an exception.
                QingBiaoInfo rqingBiaoInfo = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, filePath, prpjectNum, standardSourceType, bdSource, classType, areaCode, context.XSDCheckArea, "", "", "", 12000);
                if (!string.IsNullOrEmpty(rqingBiaoInfo.ErrorInfo))
                {
                    Golobal.Log.Error(rqingBiaoInfo.ErrorInfo);
                    throw new Exception(rqingBiaoInfo.ErrorInfo);
                }
            }
            else
            {
                // The overload with eight string parameters is tried first, and it receives the
                // unpacked folder and bdGuid.
                MethodInfo reff = type.GetMethod("ConvertQDPDF", new System.Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (reff != null)
                {
                    reff.Invoke(obj, new object[] { "", filePath, prpjectNum, standardSourceType, bdSource, classType, areaCode, bdGuid });
                    return;
                }
                // Type.GetMethod by name alone throws AmbiguousMatchException if the type has
                // several ConvertQDPDF methods. This fallback also passes the original archive
                // path, not the unpacked folder, with only five arguments.
                reff = type.GetMethod("ConvertQDPDF");
                reff.Invoke(obj, new object[] { "", fileName, prpjectNum, standardSourceType, bdSource });
            }
        }

        public override void CallQDCheck(string dllQDPath, string entryFile, System.Data.Common.DbConnection conn, Microsoft.Practices.EnterpriseLibrary.Data.Database db, string templateFile, string qdFilePath, string checkTables, string areaCode)
        {
            // When QDHandAreaPath is set, the proxy does all of the checking and the reflection
            // path below is skipped.
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // The connection is closed before the proxy runs and is not reopened here.
                conn.Close();
                string checkTmpPath = context.TemplateTmpPath + "\\CheckTmp";//校验用临时路径
                string zfFilePath = context.TemplatePath + "\\templatezftmp";
                if (System.IO.Directory.Exists(zfFilePath))
                {
                    System.IO.Directory.Delete(zfFilePath, true);
                }
                ZipFile zipFile = new ZipFile();
                // The template and the bill file are unpacked into two separate folders so their
                // contents do not collide.
                zipFile.UnZipFile(templateFile, zfFilePath);

                string qdFilePath1 = context.TemplatePath + "\\qdFiletmp";
                if (System.IO.Directory.Exists(qdFilePath1))
                {
                    System.IO.Directory.Delete(qdFilePath1, true);
                }
                zipFile = new ZipFile();
                zipFile.UnZipFile(qdFilePath, qdFilePath1);
                QingBiaoInfo rqingBiaoInfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, zfFilePath, qdFilePath1, checkTmpPath, "", false);
                if (!string.IsNullOrEmpty(rqingBiaoInfo.ErrorInfo))
                {
                    Golobal.Log.Error(rqingBiaoInfo.ErrorInfo);
                    throw new Exception(rqingBiaoInfo.ErrorInfo);
                }
            }
            else
            {
                // The reflection path works on whatever file GetEconTBFile resolves from the given
                // path.
                qdFilePath = ComFunction.GetEconTBFile(qdFilePath);

                Assembly assemblyQD = Assembly.LoadFile(dllQDPath);
                Type classTypeQD = assemblyQD.GetType("ExcelConvert.QDCheck");
                Object objQD = Activator.CreateInstance(classTypeQD);

                // The loaded type's EventCallBack event is wired to the private PresenterEvenQD
                // method. That method is looked up by name on the runtime type, and CreateDelegate
                // requires its signature to match the event's handler type.
                EventInfo QDbreakAway = classTypeQD.GetEvent("EventCallBack");
                MethodInfo presenterEvenQD = this.GetType().GetMethod("PresenterEvenQD", BindingFlags.NonPublic | BindingFlags.Instance);
                Delegate delQD = Delegate.CreateDelegate(QDbreakAway.EventHandlerType, this, presenterEvenQD);
                QDbreakAway.AddEventHandler(objQD, delQD);
                // AreaName is set before the template is loaded so that LoadOpenFileByQD and
                // OpenQDFile run for the right area.
                classTypeQD.GetProperty("AreaName").SetValue(objQD, areaCode, null);

                //加载模板
                MethodInfo Methodindex = classTypeQD.GetMethod("LoadOpenFileByQD", new System.Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                // The template must be loaded before OpenQDFile is called on the same object.
                Methodindex.Invoke(objQD, new object[] { "", "", db, conn });

                // The byte-array overload of OpenQDFile is tried first; if it cannot be found or
                // called, the Stream overload is used on the same file. A failure inside it is
                // passed on.
                try
                {
                    //校验清单
                    Methodindex = classTypeQD.GetMethod("OpenQDFile", new System.Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    Methodindex.Invoke(objQD, new object[] { "", "", "", File.ReadAllBytes(qdFilePath), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                catch (Exception errr) when (!(errr is TargetInvocationException))
                {
                    //打开清单
                    Methodindex = classTypeQD.GetMethod("OpenQDFile", new System.Type[] { typeof(string), typeof(string), typeof(string), typeof(Stream), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    using (System.IO.FileStream fs = new System.IO.FileStream(qdFilePath, System.IO.FileMode.Open))
                    {
                        Methodindex.Invoke(objQD, new object[] { "", "", "", fs, db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                    }
                }
                //工程信息
                if (!string.IsNullOrEmpty(checkTables))
                {
                    classTypeQD.GetProperty("AreaName").SetValue(objQD, areaCode, null);

                    //加载模板
                    Methodindex = classTypeQD.GetMethod("LoadOpenFileByQD", new System.Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                    Methodindex.Invoke(objQD, new object[] { "", "", db, conn });

                    //打开清单
                    Methodindex = classTypeQD.GetMethod("OpenQDFile", new System.Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    Methodindex.Invoke(objQD, new object[] { "", "", "", File.ReadAllBytes(checkTables), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }

                //模板校验
                classTypeQD = assemblyQD.GetType("ExcelConvert.UnknownType");
                objQD = Activator.CreateInstance(classTypeQD);
                QDbreakAway = classTypeQD.GetEvent("EventCallBack");
                presenterEvenQD = this.GetType().GetMethod("PresenterEvenQD", BindingFlags.NonPublic | BindingFlags.Instance);
                delQD = Delegate.CreateDelegate(QDbreakAway.EventHandlerType, this, presenterEvenQD);
                QDbreakAway.AddEventHandler(objQD, delQD);
                classTypeQD.GetProperty("AreaName").SetValue(objQD, areaCode, null);
                Methodindex = classTypeQD.GetMethod("LoadOpenFileByQD", new System.Type[] { typeof(string), typeof(Database), typeof(DbConnection) });
                Methodindex.Invoke(objQD, new object[] { "", db, conn });
                Methodindex = classTypeQD.GetMethod("OpenQDFile", new System.Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                Methodindex.Invoke(objQD, new object[] { "", File.ReadAllBytes(templateFile), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });

                //工程汇总
                Assembly assemblyGC = Assembly.LoadFile(entryFile);
                Type classTypeGC = assemblyGC.GetType("FilterClassLib.GCHZAsmEntry");
                Object objGC = Activator.CreateInstance(classTypeGC);

                EventInfo GCbreakAway = classTypeGC.GetEvent("EventCallBack");
                MethodInfo presenterEvenGC = this.GetType().GetMethod("PresenterEvenGC", BindingFlags.NonPublic | BindingFlags.Instance);
                Delegate delGC = Delegate.CreateDelegate(GCbreakAway.EventHandlerType, this, presenterEvenGC);
                GCbreakAway.AddEventHandler(objGC, delGC);

                // RunProc is called before SetProjectCategory, and both receive the area code and
                // the project's XMType.
                Methodindex = classTypeGC.GetMethod("RunProc", new System.Type[] { typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                Methodindex.Invoke(objGC, new object[] { "", db, conn, areaCode, AlvoRioQD.GetProjectInfor().XMType });

                Methodindex = classTypeGC.GetMethod("SetProjectCategory", new System.Type[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                Methodindex.Invoke(objGC, new object[] { "", "", "", db, conn, areaCode, AlvoRioQD.GetProjectInfor().XMType });
            }
        }

        /// <summary>
        /// This overload always takes the proxy route, whatever IsXml is and even when
        /// QDHandAreaPath is empty. Otherwise it matches the first branch of the other overload.
        /// </summary>
        public override void CallQDCheck(string dllQDPath, string entryFile, System.Data.Common.DbConnection conn, Microsoft.Practices.EnterpriseLibrary.Data.Database db, string templateFile, string qdFilePath, string checkTables, string areaCode, bool IsXml)
        {
            conn.Close();
            string checkTmpPath = context.TemplateTmpPath + "\\CheckTmp";//校验用临时路径
            string zfFilePath = context.TemplatePath + "\\templatezftmp";
            if (System.IO.Directory.Exists(zfFilePath))
            {
                System.IO.Directory.Delete(zfFilePath, true);
            }
            ZipFile zipFile = new ZipFile();
            zipFile.UnZipFile(templateFile, zfFilePath);

            string qdFilePath1 = context.TemplatePath + "\\qdFiletmp";
            if (System.IO.Directory.Exists(qdFilePath1))
            {
                System.IO.Directory.Delete(qdFilePath1, true);
            }
            zipFile = new ZipFile();
            zipFile.UnZipFile(qdFilePath, qdFilePath1);
            QingBiaoInfo rqingBiaoInfo = new ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, zfFilePath, qdFilePath1, checkTmpPath, "", false);
            if (!string.IsNullOrEmpty(rqingBiaoInfo.ErrorInfo))
            {
                Golobal.Log.Error(rqingBiaoInfo.ErrorInfo);
                throw new Exception(rqingBiaoInfo.ErrorInfo);
            }
        }

        /// <summary>
        /// 检查XML
        /// </summary>
        /// <param name="tbs"></param>
        /// <param name="budFilePath"></param>
        /// <param name="hpPath"></param>
        /// <param name="templetFilePath"></param>
        /// <param name="appPath"></param>
        /// <param name="areaCode"></param>
        /// <returns></returns>
        public override string CheckQDXML(string tbs, string budFilePath, string hpPath, string templetFilePath, string appPath, string areaCode)
        {
            string errorString = "";
            //解压zip文件
            string filePath = context.TemplatePath + "\\unZipTmp";
            
            if (Directory.Exists(filePath))
            {
                Directory.Delete(filePath, true);
            }
            ZipFile zipFile = new ZipFile();
            zipFile.UnZipFile(budFilePath, filePath);

            List<string> errorlist = new List<string>();
            // Schema names are built from tbs. With tbs "x", the project schema is
            // StartupPath\x_tb.xsd and the sub-file schema is x_tb_bd.xsd.
            string schemaFile = Application.StartupPath + "\\" + tbs + "_tb.xsd";

            XmlDocument spec = new XmlDocument();
            spec.XmlResolver = null;
            // The document is loaded outside the try, so a missing or malformed gdproject.xml ends
            // the check with an exception instead of adding a message.
            spec.Load(filePath + "\\gdproject.xml");

            Stream stream = null;
            // Errors while reading the schema or validating the project file are added to the
            // result as messages.
            try
            {
                // Schema and validation errors for the project file are caught and added as
                // messages, and the check then continues with the sub-files.
                stream = new MemoryStream(File.ReadAllBytes(schemaFile));
                errorlist = ValidateAgainstSchema(filePath + "\\gdproject.xml", stream);
                if (errorlist.Count > 0)
                {
                    foreach (string Error in errorlist)
                    {
                        errorString = errorString + Error + ";";
                    }
                }

            }
            catch (Exception ex)
            {
                errorString = errorString + ex.Message + ";";
            }
            finally
            {
                if (stream != null) stream.Close();
            }
            string schemaFile1 = "";

            errorlist = new List<string>();
            string schemaFilePath = Application.StartupPath + "\\" + tbs + "_tb";
            schemaFile1 = schemaFilePath + "_bd.xsd";
            Stream sStream = null;
            XmlNodeList list;
            // The onebid children under /gdproject/bd are used when any exist; otherwise the bd
            // elements themselves are checked.
            if (spec.SelectNodes("/gdproject/bd/onebid") != null && spec.SelectNodes("/gdproject/bd/onebid").Count > 0)
            {
                list = spec.SelectNodes("/gdproject/bd/onebid");
            }
            else
            {
                list = spec.SelectNodes("/gdproject/bd");
            }

            foreach (XmlNode node in list)
            {
                // Both attributes are read outside the try, so a node that lacks either one ends
                // the whole check with an exception.
                string dwClass = node.Attributes["source"].Value;
                string ggPath = node.Attributes["bdguid"].Value;
                try
                {
                    // bdguid is treated as a path relative to the unpacked folder. An entry that
                    // resolves outside it, such as "..\x.xml", is skipped without a message.
                    string bdFilePath = filePath + "\\" + ggPath;
                    if (!IsInsideFolder(filePath, bdFilePath))
                    {
                        continue;
                    }
                    // The schema file is read again for each node, and each stream is closed in
                    // the finally block.
                    sStream = new MemoryStream(File.ReadAllBytes(schemaFile1));
                    errorlist = ValidateAgainstSchema(bdFilePath, sStream);

                    if (errorlist.Count > 0)
                    {
                        foreach (string Error in errorlist)
                        {
                            errorString = errorString + Error + ";";
                        }
                    }
                }
                catch (Exception ex)
                {
                    errorString = errorString + ex.Message + ";";
                }
                finally
                {
                    if (sStream != null)
                    {
                        sStream.Close();
                    }
                }
            }
            return errorString;

        }

        private static bool IsInsideFolder(string baseDir, string path)
        {
            string root = Path.GetFullPath(baseDir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // The comparison ignores case.
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        private void ValidationEventHandle(object sender, System.Xml.Schema.ValidationEventArgs args)
        {
            string senderLine = "";
            if (args.Exception is System.Xml.Schema.XmlSchemaValidationException)
            {
                // The source object of a schema validation error is the node that failed. For an
                // attribute, the path starts at its owner element.
                object o_argsxsve = ((System.Xml.Schema.XmlSchemaValidationException)args.Exception).SourceObject;
                XmlNode nde = null;

                if (o_argsxsve is XmlAttribute)
                {
                    nde = (o_argsxsve as XmlAttribute).OwnerElement;
                }
                else if (o_argsxsve is XmlNode)
                {
                    nde = o_argsxsve as XmlNode;
                }

                // Each ancestor's Name is put in front, so the path reads from the top down. For
                // example, element c under b under a produces a text ending in "a\b\c\", and the
                // trailing separator is trimmed below.
                while (nde != null)
                {
                    senderLine = nde.Name + @"\" + senderLine;
                    nde = nde.ParentNode;
                }
                // The leading root name is removed when it is present, so messages show paths
                // relative to it.
                if (senderLine.StartsWith(@"工程量清单文件\"))
                {
                    senderLine = senderLine.Substring(@"工程量清单文件\".Length);
                }
                senderLine = senderLine.TrimEnd('\\');
            }
            string strinfo = "";
            if (!string.IsNullOrEmpty(senderLine))
            {
                strinfo = senderLine + "  【" + args.Message;
            }
            else
            {
                // When no node path is available, because the error was not a schema validation
                // error or its source was not a node, the bare message is stored.
                strinfo = args.Message;
            }
            errorList.Add(strinfo);
        }

        public List<string> ValidateAgainstSchema(string xmlPath, Stream schemaPath)
        {
            errorList.Clear();
            XmlDocument xd = new XmlDocument();
            xd.XmlResolver = null;
            // The XML file is loaded with no resolver, so external resources it references are not
            // fetched.
            xd.Load(xmlPath);
            XmlReaderSettings settings = new XmlReaderSettings();
            // Allows a DTD in the schema stream.
            settings.ProhibitDtd = false;//允许dtd
            using (XmlReader reader = XmlReader.Create(schemaPath, settings))
            {
                System.Xml.Schema.XmlSchemaSet sc = new System.Xml.Schema.XmlSchemaSet();

                // Passing null as the namespace uses the target namespace declared in the schema
                // itself.
                sc.Add(null, reader);

                xd.Schemas = sc;
                errorList.Clear();
                // Because a handler is passed, XmlDocument.Validate reports every error through
                // ValidationEventHandle instead of throwing at the first one.
                xd.Validate(new System.Xml.Schema.ValidationEventHandler(ValidationEventHandle));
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
            // The returned list is the errorList field itself, not a copy.
            return errorList;
        }

    }
}
