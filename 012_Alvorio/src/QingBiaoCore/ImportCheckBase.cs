/*
 * Checks, converts and loads bid-list files for import. It validates a list against its schema,
 * renders it to PDF, runs the clearing, summary and report steps against the unit-project
 * database, works out a file's format and version, and fills the check-result tree and grid. Most
 * entry points take one of two routes: when context.QDHandAreaPath is set, the work goes to
 * ZtbQingBiaoProxy and any ErrorInfo is logged and thrown; otherwise plugin assemblies are loaded
 * from disk and their methods are called by name through reflection. GetQDVersion and
 * ReadQDVersion write versions, the decrypted path and the version dictionary into the shared
 * contexts, and later steps read them from there. With isZB set, CallQDCheck runs RunPipeServer on
 * a worker task while the proxy call is in progress.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Drawing;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using DelSole.DotZLibCompressor;
using Alvorio.Data;
using Alvorio.ZTB.QingBiao;
using AlvorioXSDCheck;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Common = Alvorio.ZTB.QingBiao.Common;

namespace QingBiaoCore
{
    /// <summary>
    /// Overrides the QDBase hooks for bid-list handling. Settings come from both the inherited
    /// context and AlvoRioQD.context, and nearly every member dereferences one of them.
    /// </summary>
    internal abstract class ImportCheckBase : Common.QDBase
    {
        /// <summary>
        /// Task_Abort aborts this thread whenever it is set and still alive; RunPipeServer calls
        /// Task_Abort in its finally block.
        /// </summary>
        private System.Threading.Thread qbThread;

        #region 抽象方法

        /// <summary>
        /// Returns the schema-check result as text. On the hand-area route the proxy validates
        /// against the configured XSDNode (or "Project" when none is configured) and its Message is
        /// returned. On the local route, FileXSDCheck messages are joined one per line and prefixed
        /// by the schema path, and an empty string means the local check reported nothing.
        /// </summary>
        public override string CheckQDXML(string dllPath, string oriQDPath, string areaType, string xmType,
            string biaoDuanType, string useZBTempCode)
        {
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // context.CustomNode is overwritten on each hand-area call, so anything that reads
                // it later sees the node used by the most recent check.
                context.CustomNode = GetNodeByQDHashTable("XSDNode");
                var zqcProxy = new Common.ZtbQingBiaoProxy();
                Common.QingBiaoInfo qingbiaoInfo;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    qingbiaoInfo = zqcProxy.CheckQDXSD(context.QDHandAreaPath, oriQDPath, "Project");
                }
                else
                {
                    qingbiaoInfo = zqcProxy.CheckQDXSD(context.QDHandAreaPath, oriQDPath, context.CustomNode);
                }
                // A non-empty ErrorInfo is logged and rethrown as a plain Exception carrying the
                // same text, so the caller gets either Message or an exception, never both.
                if (!string.IsNullOrEmpty(qingbiaoInfo.ErrorInfo))
                {
                    Common.Golobal.Log.Error(qingbiaoInfo.ErrorInfo);
                    throw new Exception(qingbiaoInfo.ErrorInfo);
                }

                return qingbiaoInfo.Message;
            }

            // BiaoDuanTypeReset has the form "xmType:biaoDuanType". With "Mdb(常见):X" and xmType
            // "Mdb(常见)", biaoDuanType becomes "X"; any other xmType keeps the value passed in. A
            // value whose first part matches must contain a ':', or verPath[1] throws
            // IndexOutOfRangeException.
            if (!string.IsNullOrEmpty(context.BiaoDuanTypeReset))
            {
                string[] verPath = context.BiaoDuanTypeReset.Split(':');
                if (verPath[0] == xmType)
                {
                    biaoDuanType = verPath[1];
                }
            }
            // Each string in the result is one finding. schemaFilePath receives the schema file
            // used and is only put into the output when there is at least one finding.
            var reStringList = new FileXSDCheck().CheckXSDFile(oriQDPath, areaType, xmType, biaoDuanType, "Project",
                useZBTempCode, "", "", "", out string schemaFilePath);
            string reString = "";
            // The Convert method is resolved once before the loop. When one is found, each finding
            // is rewritten through Convert("XSDExceptionCode", finding) as a static call with a
            // null target; when none is found, findings are kept unchanged.
            MethodInfo mi = FindQDMethod(dllPath);
            foreach (string rs in reStringList)
            {
                var temp = rs;
                if (mi != null)
                {
                    temp = mi.Invoke(null, new object[] { "XSDExceptionCode", temp }).ToString();
                }

                // Each entry ends in CRLF, so the findings "a" and "b" give "a\r\nb\r\n", and the
                // schema line is then placed in front of them.
                reString += temp + "\r\n";
            }
            // Only a non-empty list produces output, so a check with no findings returns "" rather
            // than a bare schema path.
            if (reString != "")
            {
                reString = schemaFilePath + "\r\n" + reString;
            }
            return reString;
        }
        /// <summary>
        /// Fills area, project type, section type and template code from AlvoRioQD's current
        /// settings and calls the full overload.
        /// </summary>
        public override string CheckQDXML(string dllPath, string oriQDPath)
        {
            return CheckQDXML(dllPath, oriQDPath, AlvoRioQD.context.XSDCheckArea, AlvoRioQD.GetProjectInfor().XMType,
                AlvoRioQD.GetProjectInfor().BiaoDuanType, AlvoRioQD.GetProjectInfor().UseZBTempCode);
        }

        /// <summary>
        /// Tries candidate files under customerdll in a fixed order: name.dll, name.AreaName.dll,
        /// name.XSDCheckArea.dll, name.dll again, then CodeTableChangeException.dll. The first file
        /// that exists wins. For example, with dllPath "X" and AreaName "A", if X.dll is missing
        /// and X.A.dll exists, X.A.dll is loaded. The folder is BinPathQD in mock mode and the
        /// application startup folder otherwise.
        /// </summary>
        public MethodInfo FindQDMethod(string dllPath)
        {
            // In mock mode this startup-folder path is replaced before it is ever checked. In
            // normal mode it is the first candidate.
            var traceDllPath = Application.StartupPath + "\\customerdll\\" + dllPath + ".dll";
            if (Common.TBContext.IsMockQD)
            {
                traceDllPath = Common.TBContext.BinPathQD + "\\customerdll\\" + dllPath + ".dll";
                if (!File.Exists(traceDllPath))
                {
                    traceDllPath = Common.TBContext.BinPathQD + "\\customerdll\\" + dllPath + "." + AlvoRioQD.GetProjectInfor().AreaName + ".dll";
                }
                if (!File.Exists(traceDllPath))
                {
                    traceDllPath = Common.TBContext.BinPathQD + "\\customerdll\\" + dllPath + "." + AlvoRioQD.context.XSDCheckArea + ".dll";
                }
                if (!File.Exists(traceDllPath))
                {
                    traceDllPath = Common.TBContext.BinPathQD + "\\customerdll\\" + dllPath + ".dll";
                }
                // If no earlier candidate exists, the last one is used without checking it, so
                // LoadFile below throws FileNotFoundException when that file is also absent.
                if (!File.Exists(traceDllPath))
                {
                    traceDllPath = Common.TBContext.BinPathQD + "\\customerdll\\CodeTableChangeException.dll";
                }
            }
            else
            {
                if (!File.Exists(traceDllPath))
                {
                    traceDllPath = Application.StartupPath + "\\customerdll\\" + dllPath + "." + AlvoRioQD.GetProjectInfor().AreaName + ".dll";
                }
                if (!File.Exists(traceDllPath))
                {
                    traceDllPath = Application.StartupPath + "\\customerdll\\" + dllPath + "." + AlvoRioQD.context.XSDCheckArea + ".dll";
                }
                if (!File.Exists(traceDllPath))
                {
                    traceDllPath = Application.StartupPath + "\\customerdll\\" + dllPath + ".dll";
                }
                if (!File.Exists(traceDllPath))
                {
                    traceDllPath = Application.StartupPath + "\\customerdll\\CodeTableChangeException.dll";
                }
            }

            // The class and method names are fixed. A plugin that lacks the CodeTableChange type
            // yields null, and CheckQDXML then leaves the findings unchanged.
            Assembly assembly = Assembly.LoadFile(traceDllPath);
            if (assembly == null)
            {
                return null;
            }

            Type type = assembly.GetType("DelSole.RegionTableChange.CodeTableChange");
            if (type == null)
            {
                return null;
            }

            // The lookup is by name only. GetMethod returns null when there is no public Convert
            // and throws AmbiguousMatchException when Convert has overloads. CheckQDXML invokes it
            // with a null target and two strings, so Convert must be static and take those two
            // arguments.
            return type.GetMethod("Convert");
        }

        /// <summary>
        /// Renders the list XML to a PDF. The hand-area route goes through the proxy. Otherwise the
        /// method is called on extInfo through the Type passed as methodInfo, preferring the
        /// eight-string ConvertXML2PDF overload and falling back to any method of that name called
        /// with five arguments.
        /// </summary>
        public override void ConvertXML2PDF(object extInfo, Type methodInfo, string viewerPath, string xmlPath,
            string pdfPath, string showzbxx, string showqdxx, string showxmbh, string areaName, string[] excelPath = null)
        {
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // The proxy receives context.XSDCheckArea, not the areaName argument, together
                // with the fixed code "XSDExceptionCode" and the number 12000.
                Common.QingBiaoInfo qingbiaoInfo = new Common.ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, viewerPath, xmlPath, pdfPath, showzbxx, showqdxx, showxmbh, context.XSDCheckArea, "XSDExceptionCode", "", "", 12000);
                if (!string.IsNullOrEmpty(qingbiaoInfo.ErrorInfo))
                {
                    Common.Golobal.Log.Error(qingbiaoInfo.ErrorInfo);
                    throw new Exception(qingbiaoInfo.ErrorInfo);
                }
            }
            else
            {
                // The eight-string signature takes the extra showqdxx, showxmbh and areaName
                // values. When it exists it is used and the method returns straight away.
                MethodInfo mi = methodInfo.GetMethod("ConvertXML2PDF",
                    new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (mi != null)
                {
                    mi.Invoke(extInfo, new object[] { "XSDExceptionCode", viewerPath, xmlPath, pdfPath, showzbxx, showqdxx, showxmbh, areaName });
                    return;
                }

                // The fallback looks the method up by name alone and passes only the first five
                // values. If there is no such method, mi is null and Invoke throws
                // NullReferenceException; if there are several, GetMethod throws
                // AmbiguousMatchException.
                mi = methodInfo.GetMethod("ConvertXML2PDF");
                mi.Invoke(extInfo, new object[] { "XSDExceptionCode", viewerPath, xmlPath, pdfPath, showzbxx });
            }
        }

        /// <summary>
        /// Fills showqdxx, showxmbh and areaName from the project's XMType, BiaoDuanType and
        /// AreaName, in that order, and calls the full overload.
        /// </summary>
        public override void ConvertXML2PDF(object extInfo, Type methodInfo, string viewerPath, string xmlPath,
            string pdfPath, string showzbxx, string[] excelPath = null)
        {
            ConvertXML2PDF(extInfo, methodInfo, viewerPath, xmlPath, pdfPath, showzbxx, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType, AlvoRioQD.GetProjectInfor().AreaName, excelPath);
        }
        /// <summary>
        /// Forwards import progress to importProcess when a handler is attached. With none
        /// attached, the report is dropped without error.
        /// </summary>
        internal void ImportProgressBar(string stepName, int percent, string stepUserTime)
        {
            if (importProcess != null)
            {
                importProcess.Invoke(stepName, percent, stepUserTime);
            }
        }

        /// <summary>
        /// Forwards clearing progress to qbProcess when a handler is attached. With none attached,
        /// nothing happens.
        /// </summary>
        internal void QingBiaoProgressBar(string StepName, string DWName, string DWGCName, int process)
        {
            if (qbProcess != null)
            {
                qbProcess.Invoke(StepName, DWName, DWGCName, process);
            }
        }
        /// <summary>
        /// 清标系统对接接口
        /// </summary>
        /// <param name="dllPath">清标接口dll路径</param>
        /// <param name="bypdfPath">清标接口第二个dll路径</param>
        /// <param name="dWTBConn">单位工程库连接</param>
        /// <param name="dWTBDB">单位工程库</param>
        /// <param name="oriQDPath">清单原始文件本地路径</param>
        /// <param name="saveQCQDPath">清单对应的临界文件本地路径</param>
        /// <param name="qdfilheadZip">清单压缩文件头</param>
        /// <param name="dataSourceName">数据源名称</param>
        public override void CallQDCheck(string dllPath, string bypdfPath, DbConnection dWTBConn, Database dWTBDB, string oriQDPath, string saveQCQDPath, string qdfilheadZip, string dataSourceName)
        {
            // On the hand-area route the proxy does the whole job, with isZB fixed to false. The
            // temporary database path is TemplateTmpPath followed directly by "qd.tmp", with no
            // separator added, so TemplateTmpPath has to end in one.
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // The connection is closed before the proxy runs, and this method does not reopen
                // it.
                dWTBConn.Close();
                string dbMdbPath = context.TemplateTmpPath + "qd.tmp";
                Common.QingBiaoInfo qingbiaoInfo = new Common.ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, oriQDPath, saveQCQDPath, dbMdbPath, "", false);
                if (!string.IsNullOrEmpty(qingbiaoInfo.ErrorInfo))
                {
                    Common.Golobal.Log.Error(qingbiaoInfo.ErrorInfo);
                    throw new Exception(qingbiaoInfo.ErrorInfo);
                }
            }
            else
            {
                // From here on, saveQCQDPath names the file that GetEconTBFile returns, and the
                // Load calls below read that file instead of the path passed in.
                saveQCQDPath = Common.ComFunction.GetEconTBFile(saveQCQDPath);

                // The steps run in a fixed order. First, XmlClear runs DoConvert then Load for
                // "QDOriginal". Next, if qdfilheadZip is given, the same two calls run for
                // "QDCritical". Then ReportSummary runs DoConvert and Load on oriQDPath. Last,
                // QingBiao from bypdfPath runs ClearReport and then CheckReport. Each plugin
                // object gets its step event wired before its methods run, so progress messages
                // arrive during these calls.
                Assembly assembly = Assembly.LoadFile(dllPath);
                Type QCType = assembly.GetType("DelSole.clear_dll.XmlClear");
                object QCInfo = Activator.CreateInstance(QCType);
                EventInfo _event = QCType.GetEvent("SendStepMsgHandle");
                MethodInfo method = this.GetType().GetMethod("QCMessage", BindingFlags.NonPublic | BindingFlags.Instance);
                // QCMessage is looked up as a non-public instance method on the runtime type. Its
                // signature must match the event's delegate type, or CreateDelegate throws.
                Delegate del = Delegate.CreateDelegate(_event.EventHandlerType, this, method);
                _event.AddEventHandler(QCInfo, del);
                // SrcPath is set to dataSourceName before each DoConvert on the plugin object.
                QCType.GetProperty("SrcPath").SetValue(QCInfo, dataSourceName, null);
                MethodInfo miDoconvert = QCType.GetMethod("DoConvert", new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDOriginal", dWTBDB, dWTBConn });
                // The byte[] overload of Load is tried first. If it is missing or cannot be called,
                // it is retried with a FileStream on the same file; a failure inside the plugin's
                // Load is passed on.
                try
                {
                    miDoconvert = QCType.GetMethod("Load", new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDOriginal", "QDOriginal", File.ReadAllBytes(saveQCQDPath), dWTBDB, dWTBConn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                catch (Exception ex) when (!(ex is TargetInvocationException))
                {
                    miDoconvert = QCType.GetMethod("Load", new Type[] { typeof(string), typeof(string), typeof(string), typeof(Stream), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    // FileMode.Open requires the file to exist. The stream is disposed as soon as
                    // Invoke returns, so the plugin must finish reading it within that call.
                    using (FileStream file = new FileStream(saveQCQDPath, FileMode.Open))
                    {
                        miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDOriginal", "QDOriginal", file, dWTBDB, dWTBConn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                    }
                }
                // The critical-file step reuses the same XmlClear instance and has only the byte[]
                // form of Load, with no stream fallback.
                if (!string.IsNullOrEmpty(qdfilheadZip))
                {
                    QCType.GetProperty("SrcPath").SetValue(QCInfo, dataSourceName, null);
                    miDoconvert = QCType.GetMethod("DoConvert", new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                    miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDCritical", dWTBDB, dWTBConn });
                    miDoconvert = QCType.GetMethod("Load", new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDCritical", "QDCritical", File.ReadAllBytes(qdfilheadZip), dWTBDB, dWTBConn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                // The summary step reads the original oriQDPath bytes, not the converted
                // saveQCQDPath file.
                QCType = assembly.GetType("DelSole.DynamicSummary.ReportSummary");
                QCInfo = Activator.CreateInstance(QCType);
                _event = QCType.GetEvent("SendStepMsgHandle");
                method = this.GetType().GetMethod("QCMessage", BindingFlags.NonPublic | BindingFlags.Instance);
                del = Delegate.CreateDelegate(_event.EventHandlerType, this, method);
                _event.AddEventHandler(QCInfo, del);
                QCType.GetProperty("SrcPath").SetValue(QCInfo, dataSourceName, null);
                miDoconvert = QCType.GetMethod("DoConvert", new Type[] { typeof(string), typeof(Database), typeof(DbConnection) });
                miDoconvert.Invoke(QCInfo, new object[] { "QDData", dWTBDB, dWTBConn });
                miDoconvert = QCType.GetMethod("Load", new Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                miDoconvert.Invoke(QCInfo, new object[] { "QDData", File.ReadAllBytes(oriQDPath), dWTBDB, dWTBConn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });

                // The report steps come from a second assembly, and its SummaryStep event is wired
                // to QCReportMessage instead of QCMessage.
                assembly = Assembly.LoadFile(bypdfPath);
                QCType = assembly.GetType("DelSole.Processor.Common.QingBiao");
                QCInfo = Activator.CreateInstance(QCType);
                _event = QCType.GetEvent("SummaryStep");
                method = this.GetType().GetMethod("QCReportMessage", BindingFlags.NonPublic | BindingFlags.Instance);
                del = Delegate.CreateDelegate(_event.EventHandlerType, this, method);
                _event.AddEventHandler(QCInfo, del);
                // ClearReport runs before CheckReport, so the report tables are reset before the
                // check writes into them.
                miDoconvert = QCType.GetMethod("ClearReport", new Type[] { typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                miDoconvert.Invoke(QCInfo, new object[] { "QDData", dWTBDB, dWTBConn, dataSourceName, AlvoRioQD.GetProjectInfor().XMType });

                miDoconvert = QCType.GetMethod("CheckReport", new Type[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDOriginal", "QDOriginal", dWTBDB, dWTBConn, dataSourceName, AlvoRioQD.GetProjectInfor().XMType });
            }
        }
        /// <summary>
        /// 清标系统对接接口
        /// </summary>
        /// <param name="dllPath">清标接口dll路径</param>
        /// <param name="bypdfPath">清标接口第二个dll路径</param>
        /// <param name="dWTBConn">单位工程库连接</param>
        /// <param name="dWTBDB">单位工程库</param>
        /// <param name="oriQDPath">清单原始文件本地路径</param>
        /// <param name="saveQCQDPath">清单对应的临界文件本地路径</param>
        /// <param name="qdfilheadZip">清单压缩文件头</param>
        /// <param name="dataSourceName">数据源名称</param>
        /// <param name="isZB">是否是招标</param>
        public override void CallQDCheck(string dllPath, string bypdfPath, DbConnection dWTBConn, Database dWTBDB, string oriQDPath, string saveQCQDPath, string qdfilheadZip, string dataSourceName, bool isZB)
        {
            // With isZB set, a named-pipe server runs alongside the proxy call, and ts completes
            // when RunPipeServer returns or throws. Without isZB, the hand-area route behaves like
            // the eight-argument overload.
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                dWTBConn.Close();
                string dbMdbPath = context.TemplateTmpPath + "qd.tmp";
                var ts = new TaskCompletionSource<bool>();
                var pipeCancelSource = new System.Threading.CancellationTokenSource();
                if (isZB)
                {
                    // The server task is started before DoQingBiao, so the DOQINGBIAO pipe is
                    // already waiting while the proxy runs.
                    Task.Run(() => 
                    {
                        try
                        {
                            RunPipeServer(pipeCancelSource.Token);
                        }
                        catch (Exception e)
                        {
                            // RunPipeServer reports failures as InvalidOperationException, and
                            // that exception faults ts so the Wait below rethrows it.
                            ts.SetException(e);
                            return;
                        }
                        ts.SetResult(true);
                    });
                }

                // The same isZB value is passed to the proxy.
                Common.QingBiaoInfo qingbiaoInfo = new Common.ZtbQingBiaoProxy().DoQingBiao(context.QDHandAreaPath, oriQDPath, saveQCQDPath, dbMdbPath, "", isZB);
                // Blocks until the pipe exchange is over. If the proxy returned without connecting
                // to DOQINGBIAO, the pending wait for a connection is cancelled and ErrorInfo is
                // looked at next. A failure in RunPipeServer surfaces here as an
                // AggregateException, before ErrorInfo is looked at.
                if (isZB)
                {
                    // Cancel signals the token's wait handle, which releases WaitAny in
                    // RunPipeServer. If the task has already completed, the cancel is skipped.
                    if (!ts.Task.IsCompleted) pipeCancelSource.Cancel();
                    ts.Task.Wait();
                }
                if (!string.IsNullOrEmpty(qingbiaoInfo.ErrorInfo))
                {
                    Common.Golobal.Log.Error(qingbiaoInfo.ErrorInfo);
                    throw new Exception(qingbiaoInfo.ErrorInfo);
                }
            }
            else
            {
                // The local route is the same as in the eight-argument overload; isZB affects only
                // the hand-area route.
                saveQCQDPath = Common.ComFunction.GetEconTBFile(saveQCQDPath);

                Assembly assembly = Assembly.LoadFile(dllPath);
                Type QCType = assembly.GetType("DelSole.clear_dll.XmlClear");
                object QCInfo = Activator.CreateInstance(QCType);
                EventInfo _event = QCType.GetEvent("SendStepMsgHandle");
                MethodInfo method = this.GetType().GetMethod("QCMessage", BindingFlags.NonPublic | BindingFlags.Instance);
                Delegate del = Delegate.CreateDelegate(_event.EventHandlerType, this, method);
                _event.AddEventHandler(QCInfo, del);
                QCType.GetProperty("SrcPath").SetValue(QCInfo, dataSourceName, null);
                MethodInfo miDoconvert = QCType.GetMethod("DoConvert", new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDOriginal", dWTBDB, dWTBConn });
                try
                {
                    miDoconvert = QCType.GetMethod("Load", new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDOriginal", "QDOriginal", File.ReadAllBytes(saveQCQDPath), dWTBDB, dWTBConn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                catch (Exception ex) when (!(ex is TargetInvocationException))
                {
                    miDoconvert = QCType.GetMethod("Load", new Type[] { typeof(string), typeof(string), typeof(string), typeof(Stream), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    using (FileStream file = new FileStream(saveQCQDPath, FileMode.Open))
                    {
                        miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDOriginal", "QDOriginal", file, dWTBDB, dWTBConn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                    }
                }

                if (!string.IsNullOrEmpty(qdfilheadZip))
                {
                    QCType.GetProperty("SrcPath").SetValue(QCInfo, dataSourceName, null);
                    miDoconvert = QCType.GetMethod("DoConvert", new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                    miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDCritical", dWTBDB, dWTBConn });
                    miDoconvert = QCType.GetMethod("Load", new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDCritical", "QDCritical", File.ReadAllBytes(qdfilheadZip), dWTBDB, dWTBConn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                QCType = assembly.GetType("DelSole.DynamicSummary.ReportSummary");
                QCInfo = Activator.CreateInstance(QCType);
                _event = QCType.GetEvent("SendStepMsgHandle");
                method = this.GetType().GetMethod("QCMessage", BindingFlags.NonPublic | BindingFlags.Instance);
                del = Delegate.CreateDelegate(_event.EventHandlerType, this, method);
                _event.AddEventHandler(QCInfo, del);
                QCType.GetProperty("SrcPath").SetValue(QCInfo, dataSourceName, null);
                miDoconvert = QCType.GetMethod("DoConvert", new Type[] { typeof(string), typeof(Database), typeof(DbConnection) });
                miDoconvert.Invoke(QCInfo, new object[] { "QDData", dWTBDB, dWTBConn });
                miDoconvert = QCType.GetMethod("Load", new Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                miDoconvert.Invoke(QCInfo, new object[] { "QDData", File.ReadAllBytes(oriQDPath), dWTBDB, dWTBConn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });

                assembly = Assembly.LoadFile(bypdfPath);
                QCType = assembly.GetType("DelSole.Processor.Common.QingBiao");
                QCInfo = Activator.CreateInstance(QCType);
                _event = QCType.GetEvent("SummaryStep");
                method = this.GetType().GetMethod("QCReportMessage", BindingFlags.NonPublic | BindingFlags.Instance);
                del = Delegate.CreateDelegate(_event.EventHandlerType, this, method);
                _event.AddEventHandler(QCInfo, del);
                miDoconvert = QCType.GetMethod("ClearReport", new Type[] { typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                miDoconvert.Invoke(QCInfo, new object[] { "QDData", dWTBDB, dWTBConn, dataSourceName, AlvoRioQD.GetProjectInfor().XMType });

                miDoconvert = QCType.GetMethod("CheckReport", new Type[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                miDoconvert.Invoke(QCInfo, new object[] { "QDData", "QDOriginal", "QDOriginal", dWTBDB, dWTBConn, dataSourceName, AlvoRioQD.GetProjectInfor().XMType });
            }
        }

       /// <summary>
       /// Serves a single exchange on the "DOQINGBIAO" pipe. It waits for a client or for
       /// cancellation, writes "doqb" and reads one line back. On "doyes" it runs DoQingBiaoExt and
       /// answers "over"; any other reply, or null when the client closes, ends the exchange. The
       /// loop always stops after one round. Every failure is logged and replaced with an
       /// InvalidOperationException carrying a fixed message, and Task_Abort runs in the finally
       /// block on every outcome.
       /// </summary>
       public void RunPipeServer(System.Threading.CancellationToken token = default(System.Threading.CancellationToken))
       {
            string pName = "DOQINGBIAO";
            try
            {
                // maxNumberOfServerInstances is 1, so creating a second server under the same name
                // while one exists throws IOException, which reaches the caller as the
                // InvalidOperationException below.
                using (NamedPipeServerStream pipeServer = new NamedPipeServerStream(pName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                {
                    // PipeOptions.Asynchronous allows the connection wait to be started without
                    // blocking, so the cancellation handle can be waited on alongside it.
                    IAsyncResult connecting = pipeServer.BeginWaitForConnection(null, null);
                    // With the default token its handle is never signalled, so the wait lasts
                    // until a client connects.
                    System.Threading.WaitHandle.WaitAny(new System.Threading.WaitHandle[] { connecting.AsyncWaitHandle, token.WaitHandle });
                    // The proxy returned without connecting: the exchange ends without running
                    // DoQingBiaoExt, and the caller goes on to report the proxy's ErrorInfo.
                    if (!connecting.IsCompleted)
                    {
                        return;
                    }
                    // EndWaitForConnection finishes the connect and rethrows any error that
                    // happened during it.
                    pipeServer.EndWaitForConnection(connecting);
                    using (StreamReader sr = new StreamReader(pipeServer))
                    {
                        // AutoFlush pushes each line onto the pipe at once, so the client receives
                        // "doqb" before the server blocks waiting for a reply.
                        using (StreamWriter sw = new StreamWriter(pipeServer) { AutoFlush = true })
                        {
                            while (pipeServer.IsConnected)
                            {
                                sw.WriteLine("doqb");
                                // Result blocks just as a direct ReadLine would, and an exception
                                // from the read arrives wrapped in AggregateException, which the
                                // catch below handles. A null reply (client gone) is not "doyes"
                                // and ends the exchange.
                                if (Task.Run(() =>
                                {
                                    return sr.ReadLine();
                                }).Result != ("doyes"))
                                    break;
                                // DoQingBiaoExt runs on this background task, not on the thread
                                // that called CallQDCheck, between the client's "doyes" and the
                                // server's "over".
                                DoQingBiaoExt();
                                sw.WriteLine("over");
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // The new exception has no inner exception, so this log entry is the only record
                // of the original cause.
                Common.Golobal.Log.Error("" + e.Message);
                throw new InvalidOperationException("执行错误");
            }
            finally 
            {
                // Runs on connect, on cancellation and on failure alike.
                Task_Abort(null, null);
            }
        }
        /// <summary>
        /// Empty hook that RunPipeServer calls once the client has answered "doyes".
        /// </summary>
        public override void DoQingBiaoExt()
        {

        }
        /// <summary>
        /// The (sender, EventArgs) signature lets it serve as an event handler; RunPipeServer calls
        /// it with nulls.
        /// </summary>
        void Task_Abort(object sender, EventArgs e)
        {
            if (qbThread != null && qbThread.IsAlive)
            {
                qbThread.Abort();
            }
        }
        #endregion

        #region 清单基础类方法
        /// <summary>
        /// Without an engineering rule from GetEconGCInfo, the plugin's GenDQTable produces the
        /// result. With a rule "element|nameAttr|codeAttr", for example "Item|Name|Code", each
        /// &lt;Item&gt; element becomes a row with id 1, 2, …, xmmc set to its Name attribute and
        /// xmbh set to its Code attribute. The result is the fixed "Dbf(常见)|新疆Dbf(常见)|" followed by
        /// the table as JSON.
        /// </summary>
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string isEconGC =Common.ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(isEconGC))
            {
                return InvokeQDPlugin(dllPath, qdPath, XMType);
            }

            string dbftype;
            string xmtype;
            DataTable dt = new DataTable("table1");
            DataColumn column;
            DataRow row;
            column = new DataColumn("id");
            dt.Columns.Add(column);
            column = new DataColumn("xmmc");
            dt.Columns.Add(column);
            column = new DataColumn("xmbh");
            dt.Columns.Add(column);
            // The rule needs at least three parts, or rule[1] throws IndexOutOfRangeException at
            // the first matching element.
            string[] rule = isEconGC.Split('|');
            XmlReader xmlReader = XmlReader.Create(qdPath);
            // Both leading fields are fixed strings that do not depend on the file's contents.
            dbftype = "Dbf(常见)";
            xmtype = "新疆Dbf(常见)";
            int i = 0;
            // A matching element that lacks an attribute gives null for that column.
            while (xmlReader.Read())
            {
                if (xmlReader.NodeType == XmlNodeType.Element)
                {
                    if (xmlReader.Name == rule[0])
                    {
                        i++;
                        row = dt.NewRow();
                        row["id"] = i.ToString();
                        row["xmmc"] = xmlReader.GetAttribute(rule[1]);
                        row["xmbh"] = xmlReader.GetAttribute(rule[2]);
                        dt.Rows.Add(row);
                    }
                }
            }
            xmlReader.Close();
            return dbftype + "|" + xmtype + "|" + Common.JSONHelper.JsonSerializer(dt);
        }
        /// <summary>
        /// Calls ReportSummary.GenDQTable with XMType first and the file path second, and returns
        /// the result's ToString; a null result throws NullReferenceException.
        /// </summary>
        public string InvokeQDPlugin(string dllPath, string qdPath, string XMType = "")
        {
            Assembly assembly = Assembly.LoadFile(dllPath);
            Type type = assembly.GetType("DelSole.DynamicSummary.ReportSummary");
            object info = Activator.CreateInstance(type);
            return type.GetMethod("GenDQTable", new Type[] { typeof(string), typeof(string) }).Invoke(info, new object[] { XMType, qdPath }).ToString();
        }

        /// <summary>
        /// A non-empty configured table wins. Otherwise defaults are added for three known (det,
        /// biaoz) pairs, each value being {node path, attribute}. Any other pair returns the
        /// configured table still empty.
        /// </summary>
        public override Dictionary<string, string[]> GetQDHashTable(string det, string biaoz, string XMType = "")
        {
            Dictionary<string, string[]> hashtable = Common.ComFunction.GetQDHashTable();
            if (hashtable.Count > 0)
            {
                return hashtable;
            }
            // All three default pairs need biaoz "Dbf(常见)"; they differ only in det.
            if (det == "Dbf(常见)" && biaoz == "Dbf(常见)")
            {
                hashtable.Add("FBFX", new string[] { "GF_JLJB/ZF_JLXX/ZF_JLYHJZF/FBFX", "f_dkdm" });
                hashtable.Add("FBGC", new string[] { "GF_REPORT/FBWJ/FBGC/ShuxingNode", "placeholder" });
            }
            else if (det == "Bookmark(常见)" && biaoz == "Dbf(常见)")
            {
                hashtable.Add("FBFX", new string[] { "Section1", "f_dkdm" });
                hashtable.Add("CLASSLDB", new string[] { "Section1", "f_classar" });
                hashtable.Add("CLASSTDB", new string[] { "Section1", "f_classar" });
                hashtable.Add("CLASSYDB", new string[] { "Section1", "f_classar" });
            }
            else if (det == "Mdb(常见)" && biaoz == "Dbf(常见)")
            {
                hashtable.Add("FBFX", new string[] { "GF_JLJB/ZF_JLXX/ZF_JLYHJZF/FBFX", "f_dkdm" });
                hashtable.Add("CLASSLDB", new string[] { "GF_JLJB/ZF_JLXX/ZF_JLYHJZF/FBFX", "f_classar" });
                hashtable.Add("CLASSTDB", new string[] { "GF_JLJB/ZF_JLXX/ZF_JLYHJZF/FBFX", "f_classar" });
                hashtable.Add("ShangChuanQuDaoFenBu", new string[] { "GF_JLJB/ZF_JLXX/ZF_JLYHJZF/FBFX", "fo_db" });
                hashtable.Add("CLASSYDB", new string[] { "GF_JLJB/ZF_JLXX/ZF_JLYHJZF/FBFX", "f_classar" });
            }
            return hashtable;
        }
        /// <summary>
        /// Uses the project's XMType as det and its BiaoDuanType as biaoz.
        /// </summary>
        public override Dictionary<string, string[]> GetQDHashTable(string XMType = "")
        {
            return GetQDHashTable(AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType, XMType);
        }
        /// <summary>
        /// Chooses the bid-file dialog filter in this order: the configured filter, then the
        /// caller's filter when IsCtrChooseFile is set, then a built-in filter for the Bookmark and
        /// Mdb types, and finally the caller's filter. Filters use the "description|pattern" form.
        /// </summary>
        public override string GetEconTBFileFilter(string tbfilter, string xmType, string selectTBType = "")
        {
            string filter = Common.ComFunction.GetQDFilter();
            if (!string.IsNullOrEmpty(filter))
            {
                return filter;
            }
            if (AlvoRioQD.context.IsCtrChooseFile)
            {
                return tbfilter;
            }

            switch (xmType)
            {
                case "Bookmark(常见)":
                    filter = "dat|*.dat";
                    break;
                case "Mdb(常见)":
                    filter = "高效率清标文件|*.bypdf.data.xml";
                    break;
                default:
                    filter = tbfilter;
                    break;
            }
            return filter;

        }
        /// <summary>
        /// Like the bid-file filter, except that IsCtrChooseFile is not consulted, so a configured
        /// filter or the type table always decides.
        /// </summary>
        public override string GetEconZBFileFilter(string zfilter, string xmType, string selectZBType = "")
        {
            string filter = Common.ComFunction.GetZBQDFilter();
            if (!string.IsNullOrEmpty(filter))
            {
                return filter;
            }

            switch (xmType)
            {
                case "Bookmark(常见)":
                    filter = "Sbf文件|*.sbf|Dbf文件|*.dbf";
                    break;
                case "Mdb(常见)":
                    filter = "高效率清标文件|*.bypdf.data.xml";
                    break;
                default:
                    filter = zfilter;
                    break;
            }
            return filter;
        }

        /// <summary>
        /// Same order as the bid-file filter, but the type comes from the current project rather
        /// than from a parameter.
        /// </summary>
        public override string GetEconKZJFileFilter(string kfilter, string selectTBType = "")
        {
            string filter = Common.ComFunction.GetKZJQDFilter();
            if (!string.IsNullOrEmpty(filter))
            {
                return filter;
            }
            if (AlvoRioQD.context.IsCtrChooseFile)
            {
                return kfilter;
            }
            string xmType = AlvoRioQD.GetProjectInfor().XMType;
            switch (xmType)
            {
                case "Bookmark(常见)":
                    filter = "Sbf文件|*.sbf";
                    break;
                case "Mdb(常见)":
                    filter = "Xml文件|*.xml";
                    break;
                default:
                    filter = kfilter;
                    break;
            }

            return filter;
        }
        /// <summary>
        /// Uses the current project's XMType as the type.
        /// </summary>
        public override string GetEconTBFileFilter(string tbfilter, string selectTBType = "")
        {
            return GetEconTBFileFilter(tbfilter, AlvoRioQD.GetProjectInfor().XMType, selectTBType);
        }
        /// <summary>
        /// Detects the file's format, works out which XML file to read, and returns its version.
        /// For ZB files a configured ZBEconType overrides detection. DotZLib, HNZip, a "Dbf(常见)"
        /// mdb file and an Mdb-project dat file return early. All other files are resolved to an
        /// XML path per project type, checked for multiple lists when the format is Unknown, and
        /// then read. Every return path records the version through SetQDVersionAndDecryptQDPath.
        /// </summary>
        public override string GetQDVersion(string filePath, out string xmlFilePath, Common.TBContext.Econ sqdFileType = Common.TBContext.Econ.ZB)
        {
            // Formats that need no conversion keep the original path, so their version is read
            // straight from the file given.
            xmlFilePath = filePath;
            string Version;
            Common.TBContext.EconType eType = Common.ComFunction.XmlReaderGetQDType(filePath, out string econXml, sqdFileType);
            // A configured type only replaces detection for ZB files. For example, if DotZLib is
            // configured but the file is not zlib data, the type becomes Xml.
            if (sqdFileType == Common.TBContext.Econ.ZB && !string.IsNullOrEmpty(AlvoRioQD.context.ZBEconType))
            {
                eType = ConvertZBType(eType);
                if (eType == Common.TBContext.EconType.DotZLib && !Common.ComFunction.IsZlibFile(filePath))
                {
                    eType = Common.TBContext.EconType.Xml;
                }


            }

            switch (eType)
            {

                case Common.TBContext.EconType.DotZLib:
                    xmlFilePath = econXml;
                    // For DotZLib the decompressed econXml from type detection is both the
                    // recorded path and the source of the version.
                    Version = ReadQDVersion(econXml);

                    SetQDVersionAndDecryptQDPath(sqdFileType, Version, xmlFilePath);
                    return Version;
                case Common.TBContext.EconType.Zip:
                    xmlFilePath = GetEconZBFile(filePath);
                    break;
                case Common.TBContext.EconType.HNZip:
                    xmlFilePath = Common.ComFunction.GetEconTBFile(eType, filePath,sqdFileType);
                    // For HNZip the version is read from the original file, while the recorded
                    // path is the converted file.
                    Version = ReadQDVersion(filePath);
                    SetQDVersionAndDecryptQDPath(sqdFileType, Version, xmlFilePath);
                    return Version;
                default:
                    break;

            }
            // These cases depend on the project's XMType, not on the file type alone.
            string xmType = AlvoRioQD.GetProjectInfor().XMType;
            switch (xmType)
            {
                case "Dbf(常见)":
                    // A "Dbf(常见)" project with an mdb file gets the enum name "mdb" as its
                    // version, without reading any XML.
                    if (eType == Common.TBContext.EconType.mdb)
                    {
                        SetQDVersionAndDecryptQDPath(sqdFileType, eType.ToString(), xmlFilePath);
                        return eType.ToString();
                    }

                    break;
                case "Bookmark(常见)":
                    // A failed OCXZip decode leaves xmlFilePath as the original file.
                    if (eType == Common.TBContext.EconType.Unknown)
                    {
                        try
                        {
                            xmlFilePath = Common.ComFunction.GetEconTBFile(Common.TBContext.EconType.OCXZip, filePath, sqdFileType);
                        }
                        catch
                        { }
                    }

                    break;
                case "Mdb(常见)":
                    string decryptZBPath = "";
                    switch (eType)
                    {
                        // The decode uses Econ.TB whatever the sqdFileType is.
                        case Common.TBContext.EconType.Unknown:
                            try
                            {
                                decryptZBPath = Common.ComFunction.GetEconTBFile(Common.TBContext.EconType.OCXZip, filePath, Common.TBContext.Econ.TB);
                            }
                            catch
                            {
                            }
                            break;
                        case Common.TBContext.EconType.OCXZip:
                            decryptZBPath = econXml;
                            break;
                        case Common.TBContext.EconType.dat:
                            // A dat file in an Mdb project is given the fixed version "Dbf(常见)".
                            Version = "Dbf(常见)";
                            SetQDVersionAndDecryptQDPath(sqdFileType, Version, xmlFilePath);
                            return Version;
                        case Common.TBContext.EconType.Xml_OCXZip:
                            decryptZBPath = GetEconZBFile(filePath);
                            break;
                        case Common.TBContext.EconType.Jsslzb:
                            decryptZBPath = GetEconZBFile(filePath);
                            break;
                        case Common.TBContext.EconType.Yznk:
                            decryptZBPath = GetEconZBFile(filePath);
                            break;
                        default:
                            decryptZBPath = "";
                            break;
                    }

                    // A decoded path that does not exist, including "" after a failure or an
                    // unlisted type, falls back to the original file.
                    xmlFilePath = File.Exists(decryptZBPath) ? decryptZBPath : filePath;
                    break;
                default:
                    break;
            }

            // Only Unknown files are checked for multiple lists. When a separate list file is
            // reported, its version is read instead.
            if (eType == Common.TBContext.EconType.Unknown)
            {
                context.IsMutipleEcon = Common.ComFunction.IsMutipleEcon(xmlFilePath, out string multipleFilePath);
                if (!string.IsNullOrEmpty(multipleFilePath))
                {
                    xmlFilePath = multipleFilePath;
                }
            }
            Version = ReadQDVersion(xmlFilePath);
            SetQDVersionAndDecryptQDPath(sqdFileType, Version, xmlFilePath);
            return Version;
        }

        /// <summary>
        /// Stores the version by file kind: QD goes to NormalQDVersion, TB to TBQDVersion, and any
        /// other kind, such as ZB, to ZBQDVersion. Only that last case also records xmlFilePath as
        /// ZBDecryptQDPath.
        /// </summary>
        private void SetQDVersionAndDecryptQDPath(Common.TBContext.Econ sqdFileType, string Version, string xmlFilePath)
        {
            if (sqdFileType == Common.TBContext.Econ.QD)
            {
                context.NormalQDVersion = Version;
            }
            else if (sqdFileType == Common.TBContext.Econ.TB)
            {
                context.TBQDVersion = Version;
            }
            else
            {
                context.ZBQDVersion = Version;
                context.ZBDecryptQDPath = xmlFilePath;
            }
        }

        /// <summary>
        /// ZBEconType is either a plain enum name, such as "DotZLib", or a ';' list containing
        /// "ZBFilter" whose entries have the form "filter:TypeName". In the list form, the entry
        /// whose filter equals ZBEconFilter decides, and later matches override earlier ones. For
        /// example, "ZBFilter:Xml;A:DotZLib" with filter "A" gives DotZLib; with no match, eType is
        /// returned as passed in.
        /// </summary>
        private Common.TBContext.EconType ConvertZBType(Common.TBContext.EconType eType)
        {
            // Enum.Parse throws ArgumentException for a name that is not an EconType member, in
            // both forms.
            if (AlvoRioQD.context.ZBEconType.Contains("ZBFilter") && AlvoRioQD.context.ZBEconType.Contains(";"))
            {
                List<string> listZBType = new List<string>(AlvoRioQD.context.ZBEconType.Split(';'));
                foreach (string item in listZBType)
                {
                    if (item.Split(':')[0] == AlvoRioQD.context.ZBEconFilter)
                    {
                        eType = (Common.TBContext.EconType)Enum.Parse(typeof(Common.TBContext.EconType), item.Split(':')[1]);
                    }
                }
            }
            else
            {
                eType = (Common.TBContext.EconType)Enum.Parse(typeof(Common.TBContext.EconType), AlvoRioQD.context.ZBEconType);
            }

            return eType;
        }

        /// <summary>
        /// Every configuration key containing "VersionXmlPath" has a value "element|attribute" that
        /// is read from the file, with DefaultVersion used when reading fails. When GetVersionType
        /// is set, its entry is returned; otherwise the first non-empty value is. For example, if
        /// _A reads "" and _B reads "2", the result is "2". If every value is empty, the last value
        /// read is returned, and with no such keys the result is "".
        /// </summary>
        public string ReadQDVersion(string filePath)
        {
            string version = "";
            string defalVersion = "";
            Dictionary<string, string> dicAttr = Common.ComFunction.GetQDVersionAttr();
            if (dicAttr.ContainsKey("DefaultVersion"))
            {
                defalVersion = dicAttr["DefaultVersion"];
            }
            Dictionary<string, string> dicVersion = new Dictionary<string, string>();
            foreach (var attr in dicAttr)
            {
                if (attr.Key.Contains("VersionXmlPath"))
                {
                    // The reader is created outside the try, so a missing or unreadable file
                    // throws out of this method instead of falling back to DefaultVersion.
                    XmlReader xmlReader = XmlReader.Create(filePath);
                    try
                    {
                        version = Common.ComFunction.XmlReaderGetAttribute(xmlReader, attr.Value.Split('|')[0], attr.Value.Split('|')[1]);
                    }
                    catch
                    {

                        version = defalVersion;
                    }

                    xmlReader.Close();
                    dicVersion.Add(attr.Key, version);
                }
            }

            // The whole dictionary replaces QDVersionDic on every call.
            AlvoRioQD.context.QDVersionDic = dicVersion;
            // A GetVersionType that has no matching "VersionXmlPath_" entry throws
            // KeyNotFoundException.
            if (!string.IsNullOrEmpty(AlvoRioQD.context.GetVersionType))
            {
                version = dicVersion["VersionXmlPath_" + AlvoRioQD.context.GetVersionType];
            }
            else
            {
                // The first non-empty value is taken in the order the dictionary enumerates.
                foreach (var dic in dicVersion)
                {
                    if (!string.IsNullOrEmpty(dic.Value))
                    {
                        version = dic.Value;
                        break;
                    }
                }
            }
            return version;
        }
        /// <summary>
        /// Returns "" when the file is accepted and a fixed error message otherwise. DotZLib_Only
        /// files must be zlib data that decompresses. SL6 and SL6_Only files must not be plain XML,
        /// and decoding them must produce a file. Any other type passes without a check.
        /// </summary>
        public override string QDImportCheck(string oriFilePath, string selectTBType = "")
        {
            // QDType is loaded once and cached in the context, so later calls reuse it.
            if (AlvoRioQD.context.QDType == null)
            {
                AlvoRioQD.context.QDType = Common.ComFunction.GetEconType();
            }
            string decryptZBPath = AlvoRioQD.context.TemplateTmpPath + "\\zbQdTemp.xml";
            // QDType is converted to its number, so a stored value that is not numeric throws
            // FormatException.
            Common.TBContext.EconType qdType = (Common.TBContext.EconType)Convert.ToInt32(AlvoRioQD.context.QDType);
            switch (qdType)
            {
                case Common.TBContext.EconType.DotZLib_Only:
                    if (!Common.ComFunction.IsZlibFile(oriFilePath))
                    {
                        return "文件格式不正确或文件已损坏，请重新提交！";
                    }

                    try
                    {
                        // The decompressed copy goes to zbQdTemp.xml.zlib; it is used only to
                        // prove the file can be decompressed and is not returned.
                        decryptZBPath += ".zlib";
                        DotZLib.Decompress(oriFilePath, decryptZBPath);
                    }
                    catch
                    {
                        return "文件格式不正确或文件已损坏，请重新提交！";
                    }

                    break;
                case Common.TBContext.EconType.SL6_Only:
                case Common.TBContext.EconType.SL6:
                    // SL6 files are binary, so a file that reads as XML is rejected.
                    if (Common.ComFunction.IsXml(oriFilePath))
                    {
                        return "文件格式不正确或文件已损坏，请重新提交！";
                    }
                    // The file is decoded with the sixth encryption generation, and the file is
                    // accepted only if the decode output exists.
                    if (!File.Exists(Common.CheckHashQD.GetXmlFromFileNew(oriFilePath, 1, Common.CheckHashQD.EncryptGeneration.Sixth)))
                    {
                        return "文件格式不正确或文件已损坏，请重新提交！";
                    }

                    break;
                default:
                    break;
            }

            return "";
        }
        /// <summary>
        /// Accepts any file.
        /// </summary>
        public override bool QDExtCheck(string filePath, string selectTBType = "")
        {
            return true;
        }
        /// <summary>
        /// Both this method and the single-argument GetOrgEconXml return the GetEconTBFile result
        /// for the path.
        /// </summary>
        public override string GetOrgEconTBFile(string filePath)
        {
            return Common.ComFunction.GetEconTBFile(filePath);
        }
        public override string GetOrgEconXml(string filePath)
        {
            return Common.ComFunction.GetEconTBFile(filePath);
        }
        public override string GetOrgEconXml(string filePath, Common.TBContext.Econ filecxttype)
        {
            return Common.ComFunction.GetEconTBFile(filePath, filecxttype);
        }
        public override string GetQDTips()
        {
            return Common.ComFunction.GetTips();
        }
        public override string GetNodeByQDHashTable(string v)
        {
            return Common.ComFunction.GetQDHashTableByNode(v);
        }
        public override string GetFBNodeByQDHashTable()
        {
            return Common.ComFunction.GetQDHashTableByFBNode();
        }
        /// <summary>
        /// Builds the result tree from context.QBInfo. Top chapters are added in bold with a
        /// trailing space. Chapter nodes for the project's XMType are then placed by full path and
        /// level. The tree is expanded, scrolled back to the top, and selected on the first child
        /// of the first node.
        /// </summary>
        public override void LoadTreeQB(TreeView treeView)
        {
            treeView.Nodes.Clear();
            Font TopFont = new Font(treeView.Font, FontStyle.Bold);
            // QBInfo maps a key to a list of string dictionaries, so each item is read by field
            // name such as "Text" or "Level".
            foreach (var item in context.QBInfo["TopChapters"])
            {
                treeView.Nodes.Add(item["Text"] + " ").NodeFont = TopFont;
            }
            foreach (var item in context.QBInfo["ChapterNodes_" + AlvoRioQD.GetProjectInfor().XMType])
            {
                Common.ComFunction.AddNode(treeView, item["TreeFullPath"], item["FlagText"], int.Parse(item["Level"]));
            }
            treeView.ExpandAll();
            // Needs at least one top node that has a child, or Nodes[0] throws
            // ArgumentOutOfRangeException.
            treeView.SelectedNode = treeView.Nodes[0];
            treeView.AutoScrollOffset = new System.Drawing.Point(0, 0);
            treeView.SelectedNode = treeView.Nodes[0].Nodes[0];
        }

        /// <summary>
        /// Fills the grid for one check table. flag 0 or -1 shows the table named by selecttext,
        /// with "FBWJ" handled on its own and returned early. flag 1 or 2 shows report rows
        /// filtered by etoc. The query result, plus any XSD rows, is bound to the grid. Outside
        /// hand-area mode, the huobi, zcgk and syzkcq tables are then adjusted. ht and dt are
        /// always assigned before returning.
        /// </summary>
        public override void ShowTableQB(DataGridView dataGridView, string tab, out DataTable dt, string selecttext, int flag, DB dbEx, List<string> keys, out Dictionary<string, string> ht, string etoc, System.Collections.Hashtable codeNameTable)
        {
            string appendSql = "";
            dataGridView.Columns.Clear();
            Dictionary<string, string> lins = new Dictionary<string, string>();
            // Each key starts with an empty value, and a duplicate key throws ArgumentException.
            foreach (string key in keys)
            {
                lins.Add(key, "");
            }
            DataTable zb = new DataTable();
            // Only flag 0 or -1 builds the xmbh/Code table returned in dt; for other flags dt is
            // returned with no columns.
            if (flag == 0 || flag == -1)
            {
                zb.Columns.Add("xmbh");
                zb.Columns.Add("Code");
                if (selecttext == "FBWJ")
                {
                    int fbwjcounts = 0;
                    if (!string.IsNullOrEmpty(context.QDHandAreaPath))
                    {
                        // AND binds tighter than OR, so this counts rows where FBWJ is null,
                        // scb_type is '' and d43 is not 'STATE.C', plus every row with scb_type
                        // '1'.
                        fbwjcounts = dbEx.ExecuteToInt("SELECT COUNT(*) FROM BG_XMZTBWJ WHERE FBWJ IS NULL and scb_type = '' and d43 <> 'STATE.C' or scb_type = '1'", null);
                    }
                    else
                    {
                        fbwjcounts = dbEx.ExecuteToInt("SELECT COUNT(*) FROM BG_XMZTBWJ WHERE FBWJ IS NULL", null);
                    }
                    // When the count is zero, the fixed FlagText rows are shown. Otherwise each
                    // custom SQL is run and its result is shown and stored under the item's Name
                    // in ht.
                    if (fbwjcounts == 0)
                    {
                        foreach (var item in context.QBInfo["FBWJ_" + AlvoRioQD.GetProjectInfor().XMType])
                        {
                            Common.ComFunction.AddRow(item["FullPath"] + "|FBWJ||", item["FlagText"], zb);
                        }
                    }
                    else
                    {
                        // Assigning lins[item["Name"]] adds the name when it was not among the
                        // keys.
                        foreach (var item in context.QBInfo["FBWJCustom_" + AlvoRioQD.GetProjectInfor().XMType])
                        {
                            string s = item["Sql"];
                            lins[item["Name"]] = dbEx.ExecuteToString(s, null);
                            Common.ComFunction.AddRow(item["FullPath"] + "|FBWJ||", lins[item["Name"]], zb);
                        }
                    }
                    ht = lins;
                    dt = zb;
                    return;
                }
                else
                {
                    if (!string.IsNullOrEmpty(context.QDHandAreaPath))
                    {
                        if (context.QBInfo.ContainsKey(selecttext + "_" + tab + "_QD"))
                        {
                            appendSql = context.QBInfo[selecttext + "_" + tab + "_QD"][0]["Sql"];
                        }
                        Common.ComFunction.AddColumns(dataGridView, context.QBInfo[selecttext + "_" + tab + "_Custom"]);
                    }
                    else
                    {
                        if (context.QBInfo.ContainsKey(selecttext + "_QD"))
                        {
                            appendSql = context.QBInfo[selecttext + "_QD"][0]["Sql"];
                        }
                        Common.ComFunction.AddColumns(dataGridView, context.QBInfo[selecttext + "_Custom"]);
                    }
                }

            }
            else if (flag == 1 || flag == 2)
            {
                // etoc follows "where" directly, so it must supply the condition, including a
                // leading space.
                appendSql = " select qdid from gf_report where HtmlType <> 2 and isnull(FBWJ,'')<>'' and d43 <> 'STATE.C' and fid in (select fid from GF_REPORT where" + etoc + ")";
                Common.ComFunction.AddColumns(dataGridView, context.QBInfo[selecttext + "_" + flag]);
            }
            dataGridView.AutoGenerateColumns = false;
            // Everything after "join(" comes from appendSql, and for flag 1 or 2 also from etoc,
            // so together they must complete the join for the query to run.
            DataView dv = dbEx.ExecuteDataView("SELECT rowid,a.* from " + selecttext + " as a join(" + appendSql, null);
            Common.ComFunction.ReplaceErrorTypeCode(dv, codeNameTable);
            // The XSD rows are copied into a copy of the query table, and the grid is bound to a
            // new view over that merged table.
            if (context.QBInfo.ContainsKey(selecttext + "_XSD_Custom"))
            {
                DataView dvXsd = dbEx.ExecuteDataView(context.QBInfo[selecttext + "_XSD_Custom"][0]["Sql"], null);
                Common.ComFunction.ReplaceErrorTypeCode(dvXsd, codeNameTable);
                DataTable dvTable = dv.ToTable();
                foreach (DataRow dr in dvXsd.ToTable().Rows)
                {
                    dvTable.ImportRow(dr);
                }
                dv = new DataView(dvTable);
            }
            dataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            dataGridView.DataSource = dv;
            ht = lins;
            dt = zb;

            // These adjustments change the bound view's rows, so the grid shows the changed
            // values.
            if (string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                if (selecttext == "huobi")
                {
                    for (int n = 0; n < dv.Count; n++)
                    {
                        // Replace removes every occurrence of the prefix, for example
                        // "AA000000-12" becomes "12".
                        string d = dv[n]["f_dy"].ToString();
                        if (d.Contains("AA000000-"))
                        {
                            d = d.Replace("AA000000-", "");
                            dv[n]["f_dy"] = d;
                        }
                    }
                    return;
                }

                if (selecttext == "zcgk")
                {
                    for (int k = 0; k < dv.Table.Columns.Count; k++)
                    {
                        var dvName = dv.Table.Columns[k].ColumnName;
                        if (dvName == "fj_je" || dvName == "f_pm")
                        {
                            for (int j = 0; j < dv.Count; j++)
                            {
                                dv[j][k] = Convert.ToDouble(dv[j][k]) * 100;
                            }
                        }
                    }
                    // A row turns red when f_wcfx33 parses to a non-zero number or f_ynf reads
                    // exactly "0.0".
                    foreach (DataGridViewRow row in dataGridView.Rows)
                    {
                        var UserValue = ((DataRowView)row.DataBoundItem)["f_wcfx33"].ToString();
                        double userValue = 0;
                        if ((double.TryParse(UserValue, out userValue) && (userValue > 0 || userValue < 0)) || ((DataRowView)row.DataBoundItem)["f_ynf"].ToString() == "0.0")
                        {
                            row.DefaultCellStyle.ForeColor = row.DefaultCellStyle.SelectionForeColor = Color.Red;
                        }
                    }
                }
                else if (selecttext== "syzkcq")
                {
                    // f_tqrs becomes f_sfyfkdj × f_tqrs, and a value that does not parse counts as
                    // 0. For example, 3 and 4 give 12, and "x" and 4 give 0.
                    foreach (DataRowView dr in dv)
                    {
                        double skryfy = 0;
                        double.TryParse(dr["f_sfyfkdj"].ToString(), out skryfy);
                        double f_sjpm = 0;
                        double.TryParse(dr["f_tqrs"].ToString(), out f_sjpm);
                        dr["f_tqrs"] = skryfy * f_sjpm;
                    }
                }
            }
        }
        /// <summary>
        /// Converts a ZB file into the XML path to read, based on the configured ZBEconType. It
        /// starts from Unknown, so a list-form setting with no matching filter, an unset setting,
        /// or the Mutipule, GXZip and SCZip types all return "". The DotZLib, Zip, Xml_OCXZip,
        /// Jsslzb and Yznk types each extract the data in their own way.
        /// </summary>
        public override string GetEconZBFile(string filePath)
        {
            string xmlFilePath = "";
            Common.TBContext.EconType eType = Common.TBContext.EconType.Unknown;
            // Nothing is converted unless ZBEconType is set.
            if (!string.IsNullOrEmpty(AlvoRioQD.context.ZBEconType))
            {
                eType = ConvertZBType(eType);
                switch (eType)
                {
                    case Common.TBContext.EconType.Mutipule:
                        break;
                    case Common.TBContext.EconType.GXZip:
                        break;
                    case Common.TBContext.EconType.SCZip:
                        break;
                    // A non-zlib file, or one that fails to decompress, is returned under its own
                    // path.
                    case Common.TBContext.EconType.DotZLib:
                        if (Common.ComFunction.IsZlibFile(filePath))
                        {
                            string decryptZBPath = AlvoRioQD.context.TemplateTmpPath + "\\zbQDTemp.xml";
                            try
                            {
                                DotZLib.Decompress(filePath, decryptZBPath);
                                filePath = decryptZBPath;
                            }
                            catch
                            { }
                        }
                        xmlFilePath = filePath;
                        break;
                    // The QD folder is emptied first. If it holds several .xml files, the last one
                    // GetFiles lists is returned.
                    case Common.TBContext.EconType.Zip:
                        string tempDir = AlvoRioQD.context.TemplateTmpPath + "QD";
                        if (Common.DirectoryOpi.Exists(tempDir))
                        {
                            Common.DirectoryOpi.TruncateDirPath(tempDir);
                        }

                        Common.ZipFile zd = new Common.ZipFile();
                        zd.UnZipFile(filePath, tempDir);
                        DirectoryInfo dirFiles = new DirectoryInfo(tempDir);
                        foreach (var subFi in dirFiles.GetFiles("*.xml"))
                        {
                            xmlFilePath = subFi.FullName;
                        }
                        break;
                    // Only the first Section1 element is used, and an empty Binary attribute
                    // returns "". The base64 data is written to a file and decoded into the QD
                    // folder; if the decoded file does not exist, the raw file path is returned.
                    case Common.TBContext.EconType.Xml_OCXZip:
                        try
                        {
                            XmlReader xRead = XmlReader.Create(filePath);
                            while (xRead.Read())
                            {
                                if (xRead.NodeType == XmlNodeType.Element && xRead.Name == "Section1")
                                {
                                    string s = xRead.GetAttribute("Binary");
                                    if (string.IsNullOrEmpty(s))
                                    {
                                        break;
                                    }

                                    string tempPath = Common.ComFunction.ConvertBase64ToFile(s);
                                    xmlFilePath = Path.Combine(AlvoRioQD.context.TemplateTmpPath, "QD");
                                    Common.DirectoryOpi.Exists(xmlFilePath, true);
                                    Common.Zip z = new Common.Zip();
                                    xmlFilePath = z.FileDecode(tempPath, xmlFilePath);
                                    if (!File.Exists(xmlFilePath))
                                    {
                                        xmlFilePath = tempPath;
                                    }
                                    break;
                                }
                            }
                            xRead.Close();
                        }
                        catch
                        { }
                        break;
                    // The Binary data is unzipped into a freshly emptied QD folder, and the last
                    // .xml file listed is returned. With no .xml file, the folder path itself is
                    // returned.
                    case Common.TBContext.EconType.Jsslzb:
                        try
                        {
                            XmlReader xRead = XmlReader.Create(filePath);
                            while (xRead.Read())
                            {
                                if (xRead.NodeType == XmlNodeType.Element && xRead.Name == "Section1")
                                {
                                    string s = xRead.GetAttribute("Binary");
                                    if (string.IsNullOrEmpty(s))
                                    {
                                        break;
                                    }

                                    filePath = Common.ComFunction.ConvertBase64ToFile(s);
                                    xmlFilePath = AlvoRioQD.context.TemplateTmpPath + "QD";
                                    if (Common.DirectoryOpi.Exists(xmlFilePath))
                                    {
                                        Common.DirectoryOpi.TruncateDirPath(xmlFilePath);
                                    }

                                    new Common.ZipFile().UnZipFile(filePath, xmlFilePath);
                                    DirectoryInfo di = new DirectoryInfo(xmlFilePath);
                                    foreach (var fi in di.GetFiles("*.xml"))
                                    {
                                        xmlFilePath = fi.FullName;
                                    }

                                    break;
                                }
                            }
                            xRead.Close();
                        }
                        catch
                        { }
                        break;
                    // YznkDecode takes the QD folder by ref and sets the path to return.
                    case Common.TBContext.EconType.Yznk:
                        try
                        {
                            XmlReader xRead = XmlReader.Create(filePath);
                            while (xRead.Read())
                            {
                                if (xRead.NodeType == XmlNodeType.Element && xRead.Name == "Section1")
                                {
                                    string s = xRead.GetAttribute("Binary");
                                    if (string.IsNullOrEmpty(s))
                                    {
                                        break;
                                    }

                                    string vueCompressFile = Common.ComFunction.ConvertBase64ToFile(s);
                                    xmlFilePath = Path.Combine(AlvoRioQD.context.TemplateTmpPath, "QD");
                                    if (Common.DirectoryOpi.Exists(xmlFilePath))
                                    {
                                        Common.DirectoryOpi.TruncateDirPath(xmlFilePath);
                                    }

                                    // If decoding throws, the folder path already assigned to
                                    // xmlFilePath is what gets returned.
                                    Common.Zip.YznkDecode(vueCompressFile, ref xmlFilePath);
                                    break;
                                }
                            }
                            xRead.Close();
                        }
                        catch
                        { }
                        break;
                    default:
                        break;

                }

            }

            return xmlFilePath;
        }
        /// <summary>
        /// 获得vcq文件对应info节点信息
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="dic"></param>
        /// <returns></returns>
        public override bool GetInfoList(string filePath, out Dictionary<string, string> dic)
        {
            // Only the QDGC and TDLDSYQMJGS entries are read. Each one matches elements by the
            // last segment of its node path and takes the named attribute from the first match. A
            // key with no matching element is left out, and the method always returns true.
            Dictionary<string, string[]> hashTable = Common.ComFunction.GetQDHashTable();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (var hash in hashTable)
            {
                if (hash.Key != "QDGC" && hash.Key != "TDLDSYQMJGS")
                {
                    continue;
                }

                // A path such as "A/B/Node" is reduced to "Node", because the reader matches
                // element names, not paths.
                string temp = hash.Value[0];
                if (temp.Contains("/"))
                {
                    temp = temp.Split('/')[temp.Split('/').Length - 1];
                }

                XmlReader xmlReader = XmlReader.Create(filePath);
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        if (xmlReader.Name == temp)
                        {
                            // A missing attribute gives null, which is stored as the value.
                            dictionary.Add(hash.Key, xmlReader[hash.Value[1]]);
                            break;
                        }
                    }
                }
                xmlReader.Close();
            }
            dic = dictionary;
            return true;
        }
        /// <summary>
        /// 获得vcq文件的清单项目，主要是标段信息在用，key是清单哈希表里的Line1，value是dic中的值
        /// </summary>
        /// <param name="filePath"></param>
        /// <param name="dic">返回清单项目</param>
        public override void GetQDItems(string filePath, out Dictionary<string, string> dic)
        {
            // Each "LineN" entry of the hash table maps attribute name → element name, for example
            // Line1 = {"A/B/Item", "code"} gives "code" → "Item". The file is scanned once, and
            // each matching element's attribute is collected. The results are then keyed by the
            // text after "Line", so <Item code="X"/> yields dic["1"] = "X".
            dic = new Dictionary<string, string>();
            Dictionary<string, string> temp = new Dictionary<string, string>();
            Dictionary<string, string[]> hashTable = GetQDHashTable();
            string value = "";
            Dictionary<string, string> qdItems = new Dictionary<string, string>();
            foreach (var hash in hashTable)
            {
                // Two Line entries with the same attribute name make qdItems.Add throw
                // ArgumentException.
                if (hash.Key.StartsWith("Line"))
                {
                    if (hash.Value[0].Contains("/"))
                    {
                        qdItems.Add(hash.Value[1], hash.Value[0].Split('/')[hash.Value[0].Split('/').Length - 1]);
                    }
                    else
                    {
                        qdItems.Add(hash.Value[1], hash.Value[0]);
                    }
                }
            }
            if (qdItems.Count != 0)
            {
                // The same attribute found on a second matching element makes temp.Add throw
                // ArgumentException, so each listed element is expected to appear once.
                XmlReader xmlReader = XmlReader.Create(filePath);
                while (xmlReader.Read())
                {
                    if (xmlReader.NodeType == XmlNodeType.Element)
                    {
                        foreach (var qd in qdItems)
                        {
                            if (xmlReader.Name == qd.Value)
                            {
                                value = xmlReader[qd.Key];
                                temp.Add(qd.Key, value);
                            }
                        }
                    }
                }
                xmlReader.Close();
            }
            // If several Line entries share an attribute, each one gets the value; any other key
            // with no matching element is left out.
            foreach (var tmp in temp)
            {
                foreach (var hash in hashTable)
                {
                    if (tmp.Key == hash.Value[1] && hash.Key.StartsWith("Line"))
                    {
                        dic.Add(hash.Key.Substring(4), tmp.Value);
                    }
                }
            }
        }
        #endregion

        #region 预览清标
        /// <summary>
        /// Returns null, so callers must handle a missing result.
        /// </summary>
        public override Dictionary<string, string> GetSpecialKeyValue(string xmlPath)
        {
            return null;
        }

        #endregion

    }
}
