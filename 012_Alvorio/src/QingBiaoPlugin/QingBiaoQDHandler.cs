/*
 * Checks XML files against XSD rules, converts them to PDF, runs a staged check through plugin
 * assemblies, works out an input file's format and version, unpacks zipped, zlib or
 * base64-embedded content into the template temp folder, and fills Windows Forms trees and grids
 * with check results. The heavier operations branch on context.QDHandAreaPath. When it is set
 * (proxy mode), the work goes to ZtbQingBiaoProxy, and a non-empty ErrorInfo in the returned
 * QingBiaoInfo is logged and thrown. When it is empty (local mode), plugin DLLs are loaded with
 * Assembly.LoadFile and their types, methods, properties and events are found by resource-string
 * names. State is shared through this.context, AlvoRioQD.context and AlvoRioQD.GetProjectInfor(),
 * whose XMType, BiaoDuanType and AreaName also fill in the short overloads. GetQDVersion chains
 * ResolveZBEconType, GetEconZBFile, ReadQDVersion and SetQDVersion and writes the chosen path and
 * version back to the context.
 */
namespace QingBiaoPlugin
{
    using Alvorio.ZTB.QingBiao;
    using Alvorio.ZTB.QingBiao.Common;
    using Microsoft.Practices.EnterpriseLibrary.Data;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.Common;
    using System.Drawing;
    using System.IO;
    using System.IO.Pipes;
    using System.Reflection;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Forms;
    using System.Xml;

    /// <summary>
    /// Abstract handler built on QDBase; besides workerThread it keeps no state of its own and
    /// reads and writes the shared context objects instead. Event handlers that plugin types are
    /// wired to are looked up by name on the runtime type, so a subclass must expose them where
    /// that lookup can see them.
    /// </summary>
    internal abstract class QingBiaoQDHandler : QDBase
    {
        /// <summary>
        /// Only AbortWorkerThread reads this field, and it checks for null and liveness first, so
        /// an unset field makes that call do nothing.
        /// </summary>
        private Thread workerThread;

        /// <summary>
        /// Returns the check report as text, or an empty string when the local check finds nothing.
        /// In proxy mode the proxy does the whole check and its Message is returned as is. In local
        /// mode FileXSDCheck produces the errors, each one is optionally rewritten by a method
        /// loaded through LoadCheckMethod, and the joined lines are prefixed with the HTML content
        /// that the check produced.
        /// </summary>
        public override string CheckQDXML(string handMethodName, string XmlFilePath, string XSDCheckArea, string XMType, string BiaoDuanType, string useZBTempCode)
        {
            if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
            {
                // The node found is stored on the shared context, so it stays there for later
                // callers after this method returns; when it is empty, the proxy call below gets a
                // fixed resource string instead.
                this.context.CustomNode = this.GetNodeByQDHashTable(StringResources.StringLookup.KN8oGWVaMC(6250));
                ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
                QingBiaoInfo info = string.IsNullOrEmpty(this.context.CustomNode) ? proxy.CheckQDXSD(this.context.QDHandAreaPath, XmlFilePath, StringResources.StringLookup.KN8oGWVaMC(6292)) : proxy.CheckQDXSD(this.context.QDHandAreaPath, XmlFilePath, this.context.CustomNode);
                // A non-empty ErrorInfo means the proxy run failed: it is logged and thrown as a
                // plain Exception, and Message is not returned.
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
                return info.Message;
            }
            // BiaoDuanTypeReset holds 'XMType:BiaoDuanType'. With the reset 'A:B' and XMType 'A',
            // BiaoDuanType becomes 'B' for this call only; with XMType 'C' the passed value is
            // kept. A value whose first part equals XMType but has no colon makes the [1] index
            // throw IndexOutOfRangeException.
            if (!string.IsNullOrEmpty(this.context.BiaoDuanTypeReset))
            {
                string[] strArray = this.context.BiaoDuanTypeReset.Split(new char[] { ':' });
                if (strArray[0] == XMType)
                {
                    BiaoDuanType = strArray[1];
                }
            }
            // CheckXSDFile fills htmlContent through its out parameter, and it is used only as the
            // header of a non-empty report.
            string htmlContent = string.Empty;
            // Runs the local XSD check; each string in the returned list is one error, and an
            // empty list means the file passed.
            List<string> errors = new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(XmlFilePath, XSDCheckArea, XMType, BiaoDuanType, StringResources.StringLookup.KN8oGWVaMC(11644), useZBTempCode, "", "", "", out htmlContent);
            // handMethodName is used as part of the DLL file name to probe, not as a method name.
            // A null result leaves the error lines unchanged; if none of the probed files exist,
            // Assembly.LoadFile fails on the last candidate and the exception leaves this method.
            MethodInfo method = this.LoadCheckMethod(handMethodName);
            string message = "";
            foreach (string error in errors)
            {
                string line = error;
                if (method != null)
                {
                    // The loaded method is static, since it is invoked with a null target, and it
                    // receives a fixed resource string and the error text; its return value must
                    // not be null, because ToString is called on it.
                    line = method.Invoke(null, new object[] { StringResources.StringLookup.KN8oGWVaMC(8156), line }).ToString();
                }
                // Every line, the last one included, is followed by the separator, so errors 'e1'
                // and 'e2' give 'e1' + sep + 'e2' + sep.
                message = (message + line) + StringResources.StringLookup.KN8oGWVaMC(11652);
            }
            // With no errors the method returns an empty string and htmlContent is discarded;
            // otherwise the report is htmlContent, a second separator string, then the lines.
            if (message != "")
            {
                message = htmlContent + StringResources.StringLookup.KN8oGWVaMC(11660) + message;
            }
            return message;
        }

        /// <summary>
        /// Takes the check area from AlvoRioQD.context and the type, section and template code from
        /// the current project info, then runs the full check.
        /// </summary>
        public override string CheckQDXML(string handMethodName, string XmlFilePath)
        {
            return this.CheckQDXML(handMethodName, XmlFilePath, AlvoRioQD.context.XSDCheckArea, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType, AlvoRioQD.GetProjectInfor().UseZBTempCode);
        }

        /// <summary>
        /// Finds the static method used to rewrite error lines. The base folder is
        /// TBContext.BinPathQD in mock mode and Application.StartupPath otherwise. Candidates are
        /// tried in this order: the name with the first extension, the name with AreaName, the name
        /// with XSDCheckArea, the name with the second extension, and finally a fixed file in the
        /// base folder. The last candidate is loaded without an existence check. The method returns
        /// null when the type is absent, and GetMethod yields null when the method is absent.
        /// </summary>
        public System.Reflection.MethodInfo LoadCheckMethod(string XSDFileName)
        {
            // In mock mode this startup-path candidate is replaced at once, so only the non-mock
            // branch checks it.
            string assemblyFile = Application.StartupPath + StringResources.StringLookup.KN8oGWVaMC(6312) + XSDFileName + StringResources.StringLookup.KN8oGWVaMC(31286);
            if (TBContext.IsMockQD)
            {
                assemblyFile = TBContext.BinPathQD + StringResources.StringLookup.KN8oGWVaMC(6312) + XSDFileName + StringResources.StringLookup.KN8oGWVaMC(31286);
                // Each later probe runs only if the path chosen so far does not exist, so the
                // first existing file wins.
                if (!File.Exists(assemblyFile))
                {
                    assemblyFile = TBContext.BinPathQD + StringResources.StringLookup.KN8oGWVaMC(6312) + XSDFileName + StringResources.StringLookup.KN8oGWVaMC(6680) + AlvoRioQD.GetProjectInfor().AreaName + StringResources.StringLookup.KN8oGWVaMC(31334);
                }
                if (!File.Exists(assemblyFile))
                {
                    assemblyFile = TBContext.BinPathQD + StringResources.StringLookup.KN8oGWVaMC(6312) + XSDFileName + StringResources.StringLookup.KN8oGWVaMC(6680) + AlvoRioQD.context.XSDCheckArea + StringResources.StringLookup.KN8oGWVaMC(31334);
                }
                if (!File.Exists(assemblyFile))
                {
                    assemblyFile = TBContext.BinPathQD + StringResources.StringLookup.KN8oGWVaMC(6312) + XSDFileName + StringResources.StringLookup.KN8oGWVaMC(31334);
                }
                if (!File.Exists(assemblyFile))
                {
                    // This fallback has no XSDFileName part, so every name that reaches it loads
                    // the same DLL.
                    assemblyFile = TBContext.BinPathQD + StringResources.StringLookup.KN8oGWVaMC(31334);
                }
            }
            else
            {
                if (!File.Exists(assemblyFile))
                {
                    assemblyFile = Application.StartupPath + StringResources.StringLookup.KN8oGWVaMC(6312) + XSDFileName + StringResources.StringLookup.KN8oGWVaMC(6680) + AlvoRioQD.GetProjectInfor().AreaName + StringResources.StringLookup.KN8oGWVaMC(31334);
                }
                if (!File.Exists(assemblyFile))
                {
                    assemblyFile = Application.StartupPath + StringResources.StringLookup.KN8oGWVaMC(6312) + XSDFileName + StringResources.StringLookup.KN8oGWVaMC(6680) + AlvoRioQD.context.XSDCheckArea + StringResources.StringLookup.KN8oGWVaMC(31334);
                }
                if (!File.Exists(assemblyFile))
                {
                    assemblyFile = Application.StartupPath + StringResources.StringLookup.KN8oGWVaMC(6312) + XSDFileName + StringResources.StringLookup.KN8oGWVaMC(31334);
                }
                if (!File.Exists(assemblyFile))
                {
                    assemblyFile = Application.StartupPath + StringResources.StringLookup.KN8oGWVaMC(31334);
                }
            }
            Assembly assembly = Assembly.LoadFile(assemblyFile);
            if (assembly == null)
            {
                return null;
            }
            // The type and method are found by fixed resource-string names, so every probed DLL
            // must declare the same type and method names.
            Type type = assembly.GetType(StringResources.StringLookup.KN8oGWVaMC(31376));
            if (type == null)
            {
                return null;
            }
            return type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(31424));
        }

        /// <summary>
        /// Produces the PDF for an XML file. In proxy mode ConvertQDPDF does the work, and a
        /// non-empty ErrorInfo is logged and thrown. Otherwise a method on curType, found by name,
        /// is invoked on curInstance. The eight-string overload is used when it exists and also
        /// gets XMType, BiaoDuanType and QDAreaName; else the method with that name alone is used
        /// and gets only the first five values.
        /// </summary>
        public override void ConvertXML2PDF(object curInstance, Type curType, string handMethodName, string XmlFilePath, string Article_UploadPath, string Article_UploadNamePDF, string XMType, string BiaoDuanType, string QDAreaName, string[] _Article_UploadPath = null)
        {
            if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
            {
                // The proxy gets the XSD check area from this.context rather than the QDAreaName
                // argument, plus fixed trailing values.
                QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(this.context.QDHandAreaPath, handMethodName, XmlFilePath, Article_UploadPath, Article_UploadNamePDF, XMType, BiaoDuanType, this.context.XSDCheckArea, StringResources.StringLookup.KN8oGWVaMC(8156), "", "", 12000);
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
            }
            else
            {
                // GetMethod with a type array looks only at public methods whose parameters are
                // exactly eight strings.
                MethodInfo preferredMethod = curType.GetMethod(StringResources.StringLookup.KN8oGWVaMC(8128), new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (preferredMethod != null)
                {
                    preferredMethod.Invoke(curInstance, new object[] { StringResources.StringLookup.KN8oGWVaMC(8156), handMethodName, XmlFilePath, Article_UploadPath, Article_UploadNamePDF, XMType, BiaoDuanType, QDAreaName });
                    // Returning here means only one of the two conversions runs per call.
                    return;
                }
                // Looked up by name alone; this succeeds only if curType has a single public
                // method with that name, and that method must accept the five arguments passed
                // below.
                MethodInfo fallbackMethod = curType.GetMethod(StringResources.StringLookup.KN8oGWVaMC(8128));
                fallbackMethod.Invoke(curInstance, new object[] { StringResources.StringLookup.KN8oGWVaMC(8156), handMethodName, XmlFilePath, Article_UploadPath, Article_UploadNamePDF });
            }
        }

        /// <summary>
        /// Takes XMType, BiaoDuanType and AreaName from the current project info.
        /// </summary>
        public override void ConvertXML2PDF(object curInstance, Type curType, string handMethodName, string XmlFilePath, string Article_UploadPath, string Article_UploadNamePDF, string[] _Article_UploadPath = null)
        {
            this.ConvertXML2PDF(curInstance, curType, handMethodName, XmlFilePath, Article_UploadPath, Article_UploadNamePDF, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType, AlvoRioQD.GetProjectInfor().AreaName, _Article_UploadPath);
        }

        /// <summary>
        /// Forwards import progress to the static QDBase.importProcess callback; when no callback
        /// is set, the call does nothing.
        /// </summary>
        internal void ImportProgressBar(string stepName, int percent, string stepUserTime)
        {
            if (QDBase.importProcess != null)
            {
                QDBase.importProcess(stepName, percent, stepUserTime);
            }
        }
        /// <summary>
        /// Forwards check progress, together with DWName and DWGCName, to QDBase.qbProcess when it
        /// is set; otherwise the call does nothing.
        /// </summary>
        internal void QingBiaoProgressBar(string StepName, string DWName, string DWGCName, int process)
        {
            if (QDBase.qbProcess != null)
            {
                QDBase.qbProcess(StepName, DWName, DWGCName, process);
            }
        }

        /// <summary>
        /// Runs the staged check over the exported data. In proxy mode the passed connection is
        /// closed and DoQingBiao runs. Otherwise three plugin types run in a fixed order, all
        /// sharing db and conn: the first type in dllPath receives the bytes of the baoshouName
        /// file and, when uploadPath is given, of the upload file; the second type in dllPath
        /// receives the bytes of pdfName; the type in qdPath then makes two final calls with
        /// methondName and the project's XMType.
        /// </summary>
        public override void CallQDCheck(string dllPath, string qdPath, DbConnection conn, Database db, string pdfName, string baoshouName, string uploadPath, string methondName)
        {
            if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
            {
                // conn is closed before the proxy runs and is not reopened here, so a caller that
                // uses it afterwards must open it again.
                conn.Close();
                // The same fixed file name under TemplateTmpPath is passed to the proxy on every
                // run.
                string qingBiaoFile = this.context.TemplateTmpPath + StringResources.StringLookup.KN8oGWVaMC(17902);
                // Passing false means no pipe server is started, unlike the asyncLog overload.
                QingBiaoInfo info = new ZtbQingBiaoProxy().DoQingBiao(this.context.QDHandAreaPath, pdfName, baoshouName, qingBiaoFile, "", false);
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
            }
            else
            {
                // baoshouName is replaced by the path that ComFunction.GetEconTBFile returns for
                // it, and that file's bytes are what the first stage receives.
                baoshouName = ComFunction.GetEconTBFile(baoshouName);
                Assembly assembly = Assembly.LoadFile(dllPath);
                Type type = assembly.GetType(StringResources.StringLookup.KN8oGWVaMC(17972));
                // Activator.CreateInstance needs a public parameterless constructor on the plugin
                // type.
                object instance = Activator.CreateInstance(type);
                // The event is wired before any plugin method is called, so events raised during
                // those calls reach this handler.
                System.Reflection.EventInfo event2 = type.GetEvent(StringResources.StringLookup.KN8oGWVaMC(18020));
                // base.GetType() returns the runtime type, so the handler is looked up on the
                // concrete subclass. With Instance and NonPublic, private methods declared only on
                // a base class are not returned, so the handler must be declared on the runtime
                // type or be protected or internal.
                System.Reflection.MethodInfo method = base.GetType().GetMethod(StringResources.StringLookup.KN8oGWVaMC(18050), BindingFlags.Instance | BindingFlags.NonPublic);
                // The handler's signature must match the event's delegate type, or CreateDelegate
                // throws ArgumentException.
                Delegate handler = Delegate.CreateDelegate(event2.EventHandlerType, this, method);
                event2.AddEventHandler(instance, handler);
                // methondName is set on the plugin before each setup call that follows, including
                // the second setup for the upload file.
                type.GetProperty(StringResources.StringLookup.KN8oGWVaMC(18088)).SetValue(instance, methondName, null);
                // The four-parameter setup call takes two resource strings, the Database and the
                // connection; the second string differs between the baoshou stage and the upload
                // stage.
                System.Reflection.MethodInfo pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18104), new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18134), db, conn });
                // The byte-array overload is tried first. Only if it is missing or cannot be called
                // is the Stream overload used on the same instance; a failure inside that call is
                // passed on.
                try
                {
                    pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18150), new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    // A failure while reading baoshouName is not a TargetInvocationException
                    // either, so it also leads to the Stream attempt, which opens the same file
                    // again.
                    pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18134), StringResources.StringLookup.KN8oGWVaMC(18134), File.ReadAllBytes(baoshouName), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                catch (Exception ex) when (!(ex is TargetInvocationException))
                {
                    pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18150), new Type[] { typeof(string), typeof(string), typeof(string), typeof(Stream), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    // FileStream(path, FileMode.Open) asks for read and write access, so this
                    // attempt needs write access to the file; the stream is closed when the call
                    // returns or throws.
                    using (FileStream stream = new FileStream(baoshouName, FileMode.Open))
                    {
                        pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18134), StringResources.StringLookup.KN8oGWVaMC(18134), stream, db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                    }
                }
                // The upload stage runs only for a non-empty uploadPath and uses the byte-array
                // overload alone, with no Stream attempt.
                if (!string.IsNullOrEmpty(uploadPath))
                {
                    type.GetProperty(StringResources.StringLookup.KN8oGWVaMC(18088)).SetValue(instance, methondName, null);
                    pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18104), new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                    pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18172), db, conn });
                    pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18150), new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18172), StringResources.StringLookup.KN8oGWVaMC(18172), File.ReadAllBytes(uploadPath), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                // The second plugin type comes from the same assembly and uses shorter overloads
                // without the second key string; it receives the bytes of pdfName.
                type = assembly.GetType(StringResources.StringLookup.KN8oGWVaMC(18186));
                instance = Activator.CreateInstance(type);
                System.Reflection.EventInfo event3 = type.GetEvent(StringResources.StringLookup.KN8oGWVaMC(18020));
                method = base.GetType().GetMethod(StringResources.StringLookup.KN8oGWVaMC(18050), BindingFlags.Instance | BindingFlags.NonPublic);
                handler = Delegate.CreateDelegate(event3.EventHandlerType, this, method);
                event3.AddEventHandler(instance, handler);
                type.GetProperty(StringResources.StringLookup.KN8oGWVaMC(18088)).SetValue(instance, methondName, null);
                pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18104), new Type[] { typeof(string), typeof(Database), typeof(DbConnection) });
                pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), db, conn });
                pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18150), new Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), File.ReadAllBytes(pdfName), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                // qdPath is a separate DLL. Its type is wired to a different event and handler
                // pair before the two final calls, which receive methondName and the project's
                // XMType.
                assembly = Assembly.LoadFile(qdPath);
                type = assembly.GetType(StringResources.StringLookup.KN8oGWVaMC(18234));
                instance = Activator.CreateInstance(type);
                System.Reflection.EventInfo event4 = type.GetEvent(StringResources.StringLookup.KN8oGWVaMC(18316));
                method = base.GetType().GetMethod(StringResources.StringLookup.KN8oGWVaMC(18344), BindingFlags.Instance | BindingFlags.NonPublic);
                handler = Delegate.CreateDelegate(event4.EventHandlerType, this, method);
                event4.AddEventHandler(instance, handler);
                pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18386), new Type[] { typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), db, conn, methondName, AlvoRioQD.GetProjectInfor().XMType });
                pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18416), new Type[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18134), StringResources.StringLookup.KN8oGWVaMC(18134), db, conn, methondName, AlvoRioQD.GetProjectInfor().XMType });
            }
        }

        /// <summary>
        /// Same staged check as the other overload. asyncLog matters only in proxy mode, where it
        /// starts RunNamedPipeServer on a thread-pool task before the proxy runs and tells
        /// DoQingBiao to use the pipe; the local branch does not read it.
        /// </summary>
        public override void CallQDCheck(string dllPath, string qdPath, DbConnection conn, Database db, string pdfName, string baoshouName, string uploadPath, string methondName, bool asyncLog)
        {
            if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
            {
                conn.Close();
                string qingBiaoFile = this.context.TemplateTmpPath + StringResources.StringLookup.KN8oGWVaMC(17902);
                // Completes with true when the pipe server returns normally and with its exception
                // when it fails; when asyncLog is false it stays pending and is never waited on.
                TaskCompletionSource<bool> tcs = new TaskCompletionSource<bool>();
                // Its token only interrupts the wait for a client to connect; once a client is
                // connected, the exchange runs to its end regardless.
                CancellationTokenSource pipeCancelSource = new CancellationTokenSource();
                if (asyncLog)
                {
                    // The server task starts before DoQingBiao is called, so a listener can
                    // already exist when the other side connects.
                    Task.Run(() =>
                    {
                        try
                        {
                            this.RunNamedPipeServer(pipeCancelSource.Token);
                        }
                        catch (Exception ex)
                        {
                            // Returning after SetException keeps SetResult from running on an
                            // already completed source, which would throw
                            // InvalidOperationException.
                            tcs.SetException(ex);
                            return;
                        }
                        tcs.SetResult(true);
                    }
                    );
                }
                QingBiaoInfo info = new ZtbQingBiaoProxy().DoQingBiao(this.context.QDHandAreaPath, pdfName, baoshouName, qingBiaoFile, "", asyncLog);
                if (asyncLog)
                {
                    // This waits until the pipe exchange has finished. If the proxy run returned
                    // without connecting, the pending wait for a connection is cancelled and
                    // ErrorInfo is checked next. A failure inside RunNamedPipeServer is rethrown
                    // here as an AggregateException, before ErrorInfo is checked, so it takes
                    // precedence over a proxy error.
                    if (!tcs.Task.IsCompleted)
                    {
                        pipeCancelSource.Cancel();
                    }
                    // If a client is already connected, Cancel has no effect, and Wait blocks
                    // until the exchange and DoQingBiaoExt have finished.
                    tcs.Task.Wait();
                }

                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
            }
            else
            {
                // The local branch repeats the staged plugin run of the synchronous overload step
                // for step, including the byte-array then Stream attempt for baoshouName.
                baoshouName = ComFunction.GetEconTBFile(baoshouName);

                Assembly assembly = Assembly.LoadFile(dllPath);
                Type type = assembly.GetType(StringResources.StringLookup.KN8oGWVaMC(17972));
                object instance = Activator.CreateInstance(type);
                System.Reflection.EventInfo event2 = type.GetEvent(StringResources.StringLookup.KN8oGWVaMC(18020));
                System.Reflection.MethodInfo method = base.GetType().GetMethod(StringResources.StringLookup.KN8oGWVaMC(18050), BindingFlags.Instance | BindingFlags.NonPublic);
                Delegate handler = Delegate.CreateDelegate(event2.EventHandlerType, this, method);
                event2.AddEventHandler(instance, handler);
                type.GetProperty(StringResources.StringLookup.KN8oGWVaMC(18088)).SetValue(instance, methondName, null);
                System.Reflection.MethodInfo pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18104), new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18134), db, conn });
                try
                {
                    pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18150), new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18134), StringResources.StringLookup.KN8oGWVaMC(18134), File.ReadAllBytes(baoshouName), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                catch (Exception ex) when (!(ex is TargetInvocationException))
                {
                    pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18150), new Type[] { typeof(string), typeof(string), typeof(string), typeof(Stream), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    using (FileStream stream = new FileStream(baoshouName, FileMode.Open))
                    {
                        pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18134), StringResources.StringLookup.KN8oGWVaMC(18134), stream, db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                    }
                }
                if (!string.IsNullOrEmpty(uploadPath))
                {
                    type.GetProperty(StringResources.StringLookup.KN8oGWVaMC(18088)).SetValue(instance, methondName, null);
                    pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18104), new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) });
                    pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18172), db, conn });
                    pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18150), new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                    pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18172), StringResources.StringLookup.KN8oGWVaMC(18172), File.ReadAllBytes(uploadPath), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                }
                type = assembly.GetType(StringResources.StringLookup.KN8oGWVaMC(18186));
                instance = Activator.CreateInstance(type);
                System.Reflection.EventInfo event3 = type.GetEvent(StringResources.StringLookup.KN8oGWVaMC(18020));
                method = base.GetType().GetMethod(StringResources.StringLookup.KN8oGWVaMC(18050), BindingFlags.Instance | BindingFlags.NonPublic);
                handler = Delegate.CreateDelegate(event3.EventHandlerType, this, method);
                event3.AddEventHandler(instance, handler);
                type.GetProperty(StringResources.StringLookup.KN8oGWVaMC(18088)).SetValue(instance, methondName, null);
                pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18104), new Type[] { typeof(string), typeof(Database), typeof(DbConnection) });
                pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), db, conn });
                pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18150), new Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), File.ReadAllBytes(pdfName), db, conn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
                assembly = Assembly.LoadFile(qdPath);
                type = assembly.GetType(StringResources.StringLookup.KN8oGWVaMC(18234));
                instance = Activator.CreateInstance(type);
                System.Reflection.EventInfo event4 = type.GetEvent(StringResources.StringLookup.KN8oGWVaMC(18316));
                method = base.GetType().GetMethod(StringResources.StringLookup.KN8oGWVaMC(18344), BindingFlags.Instance | BindingFlags.NonPublic);
                handler = Delegate.CreateDelegate(event4.EventHandlerType, this, method);
                event4.AddEventHandler(instance, handler);
                pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18386), new Type[] { typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), db, conn, methondName, AlvoRioQD.GetProjectInfor().XMType });
                pluginMethod = type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(18416), new Type[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) });
                pluginMethod.Invoke(instance, new object[] { StringResources.StringLookup.KN8oGWVaMC(18122), StringResources.StringLookup.KN8oGWVaMC(18134), StringResources.StringLookup.KN8oGWVaMC(18134), db, conn, methondName, AlvoRioQD.GetProjectInfor().XMType });
            }
        }

        /// <summary>
        /// Serves one request over a named pipe. It waits for a client or for the token, writes a
        /// greeting line and reads one reply line. Only when that line equals the expected resource
        /// string does it call DoQingBiaoExt and write a completion line. Any exception is logged
        /// with its message and replaced by an InvalidOperationException with a fixed message that
        /// does not carry the caught exception as InnerException. AbortWorkerThread runs on every
        /// exit.
        /// </summary>
        public void RunNamedPipeServer(CancellationToken token = default(CancellationToken))
        {
            // Fixed pipe name; any client must open this exact name.
            var pipeName = StringResources.StringLookup.KN8oGWVaMC(31458);

            try
            {
                // Only one server instance may exist under this name, so a second concurrent call
                // fails with IOException, which the catch below turns into
                // InvalidOperationException.
                using (var server = new NamedPipeServerStream(pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous))
                {
                    IAsyncResult connecting = server.BeginWaitForConnection(null, null);
                    // Blocks until a client connects or the token is cancelled; with the default
                    // token the wait handle is never signalled, so only a connection ends the
                    // wait.
                    WaitHandle.WaitAny(new WaitHandle[] { connecting.AsyncWaitHandle, token.WaitHandle });
                    // The proxy run returned without connecting: the exchange ends without running
                    // DoQingBiaoExt, and the caller goes on to check the proxy's ErrorInfo.
                    if (!connecting.IsCompleted)
                    {
                        return;
                    }
                    // EndWaitForConnection finishes the connect and raises any error from it.
                    server.EndWaitForConnection(connecting);
                    using (var reader = new StreamReader(server))
                    using (var writer = new StreamWriter(server) { AutoFlush = true })
                    {
                        // Both paths through the body end in break, so at most one greeting and
                        // one reply are exchanged.
                        while (server.IsConnected)
                        {
                            writer.WriteLine(StringResources.StringLookup.KN8oGWVaMC(31490));
                            // The read runs on another task, but Result blocks here anyway. A read
                            // failure surfaces as AggregateException and reaches the catch below,
                            // and a closed pipe yields null, which fails the comparison.
                            var task = Task.Run(() => reader.ReadLine());
                            string message = task.Result;
                            // Any other reply ends the exchange without calling DoQingBiaoExt or
                            // writing the completion line.
                            if (message != StringResources.StringLookup.KN8oGWVaMC(31504))
                            {
                                break;
                            }
                            // Runs on the thread-pool thread started by CallQDCheck, not on the
                            // caller's thread, which is meanwhile inside DoQingBiao or waiting on
                            // the task; the completion line is written only after it returns.
                            DoQingBiaoExt();
                            writer.WriteLine(StringResources.StringLookup.KN8oGWVaMC(31516));
                            break;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Golobal.Log.Error(StringResources.StringLookup.KN8oGWVaMC(31526) + ex.Message);
                throw new InvalidOperationException(StringResources.StringLookup.KN8oGWVaMC(31544));
            }
            finally
            {
                // Runs after success, after the early return for a cancelled wait, and after a
                // failure.
                this.AbortWorkerThread(null, null);
            }
        }

        /// <summary>
        /// Empty here, so in this class an exchange only acknowledges the request; an override does
        /// its work between the request line and the completion reply that RunNamedPipeServer
        /// sends.
        /// </summary>
        public override void DoQingBiaoExt()
        {
        }

        /// <summary>
        /// Has an event-handler signature but is called directly with null arguments; it aborts
        /// workerThread only while that thread is alive.
        /// </summary>
        private void AbortWorkerThread(object sender, EventArgs e)
        {
            if ((this.workerThread != null) && this.workerThread.IsAlive)
            {
                this.workerThread.Abort();
            }
        }

        /// <summary>
        /// Builds a JSON payload for a table. When ComFunction.GetEconGCInfo returns nothing, a
        /// plugin assembly builds it instead. Otherwise the setting 'element|attr1|attr2' drives a
        /// streaming scan of qdPath, and each element with that name adds one row numbered from 1
        /// with the two attribute values; for example, three matching elements give rows numbered
        /// 1, 2 and 3. The result is two fixed strings and the serialized table joined by a
        /// separator.
        /// </summary>
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string econGCInfo = ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(econGCInfo))
            {
                return this.GenerateTableFromAssembly(dllPath, qdPath, XMType);
            }
            DataTable table = new DataTable(StringResources.StringLookup.KN8oGWVaMC(6180));
            table.Columns.Add(new DataColumn(StringResources.StringLookup.KN8oGWVaMC(6192)));
            table.Columns.Add(new DataColumn(StringResources.StringLookup.KN8oGWVaMC(6200)));
            // This column uses the same resource name as the first column of ShowTableQB's summary
            // table.
            table.Columns.Add(new DataColumn(StringResources.StringLookup.KN8oGWVaMC(6208)));
            // Once any matching element is found, the setting must have at least three
            // '|'-separated parts, or indexing [1] or [2] throws IndexOutOfRangeException.
            string[] strArray = econGCInfo.Split(new char[] { '|' });
            XmlReader reader = XmlReader.Create(qdPath);
            string str4 = StringResources.StringLookup.KN8oGWVaMC(6220);
            string str5 = StringResources.StringLookup.KN8oGWVaMC(6232);
            int num = 0;
            while (reader.Read())
            {
                // XmlReader.Name is the qualified name, so a prefixed element matches only a
                // setting that includes the prefix.
                if ((reader.NodeType == XmlNodeType.Element) && reader.Name.Equals(strArray[0]))
                {
                    num++;
                    DataRow row = table.NewRow();
                    // num counts matches, giving a 1-based sequence stored as text.
                    row[StringResources.StringLookup.KN8oGWVaMC(6192)] = num.ToString();
                    // GetAttribute returns null for an attribute the element does not have.
                    row[StringResources.StringLookup.KN8oGWVaMC(6200)] = reader.GetAttribute(strArray[1]);
                    row[StringResources.StringLookup.KN8oGWVaMC(6208)] = reader.GetAttribute(strArray[2]);
                    table.Rows.Add(row);
                }
            }
            reader.Close();
            return (str4 + StringResources.StringLookup.KN8oGWVaMC(6244) + str5 + StringResources.StringLookup.KN8oGWVaMC(6244) + JSONHelper.JsonSerializer(table));
        }

        /// <summary>
        /// Loads dllPath, creates the fixed plugin type through its parameterless constructor and
        /// calls its two-string method with XMType first and qdPath second, the reverse of this
        /// method's parameter order; the ToString of the result is returned.
        /// </summary>
        public string GenerateTableFromAssembly(string dllPath, string qdPath, string XMType = "")
        {
            Type type = Assembly.LoadFile(dllPath).GetType(StringResources.StringLookup.KN8oGWVaMC(31562));
            return type.GetMethod(StringResources.StringLookup.KN8oGWVaMC(31612), new Type[] { typeof(string), typeof(string) }).Invoke(Activator.CreateInstance(type), new object[] { XMType, qdPath }).ToString();
        }

        /// <summary>
        /// Returns the field map used by GetInfoList and GetQDItems, where each value holds an
        /// element path at [0] and an attribute name at [1]. A non-empty table from ComFunction
        /// wins. Otherwise built-in entries are added to that same dictionary object for three
        /// XMType values, each paired with one BiaoDuanType value, adding two, four and five
        /// entries respectively; any other combination returns it empty.
        /// </summary>
        public override Dictionary<string, string[]> GetQDHashTable(string XMType, string BiaoDuanType, string wfbh = "")
        {
            Dictionary<string, string[]> qDHashTable = ComFunction.GetQDHashTable();
            if (qDHashTable.Count > 0)
            {
                return qDHashTable;
            }
            if ((XMType == StringResources.StringLookup.KN8oGWVaMC(8122)) && (BiaoDuanType == StringResources.StringLookup.KN8oGWVaMC(8122)))
            {
                // Add throws on a duplicate key, but the dictionary is empty at this point and
                // each branch uses distinct keys.
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(6068), new string[] { StringResources.StringLookup.KN8oGWVaMC(31636), StringResources.StringLookup.KN8oGWVaMC(13178) });
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(31680), new string[] { StringResources.StringLookup.KN8oGWVaMC(12550), StringResources.StringLookup.KN8oGWVaMC(24734) });
            }
            else if ((XMType == StringResources.StringLookup.KN8oGWVaMC(11412)) && (BiaoDuanType == StringResources.StringLookup.KN8oGWVaMC(8122)))
            {
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(6068), new string[] { StringResources.StringLookup.KN8oGWVaMC(8164), StringResources.StringLookup.KN8oGWVaMC(13178) });
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(31700), new string[] { StringResources.StringLookup.KN8oGWVaMC(8164), StringResources.StringLookup.KN8oGWVaMC(31708) });
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(31716), new string[] { StringResources.StringLookup.KN8oGWVaMC(8164), StringResources.StringLookup.KN8oGWVaMC(31728) });
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(31740), new string[] { StringResources.StringLookup.KN8oGWVaMC(8164), StringResources.StringLookup.KN8oGWVaMC(31754) });
            }
            else if ((XMType == StringResources.StringLookup.KN8oGWVaMC(7188)) && (BiaoDuanType == StringResources.StringLookup.KN8oGWVaMC(8122)))
            {
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(6068), new string[] { StringResources.StringLookup.KN8oGWVaMC(31636), StringResources.StringLookup.KN8oGWVaMC(13178) });
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(31700), new string[] { StringResources.StringLookup.KN8oGWVaMC(31636), StringResources.StringLookup.KN8oGWVaMC(31708) });
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(31716), new string[] { StringResources.StringLookup.KN8oGWVaMC(31636), StringResources.StringLookup.KN8oGWVaMC(31728) });
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(31768), new string[] { StringResources.StringLookup.KN8oGWVaMC(31636), StringResources.StringLookup.KN8oGWVaMC(31780) });
                qDHashTable.Add(StringResources.StringLookup.KN8oGWVaMC(31740), new string[] { StringResources.StringLookup.KN8oGWVaMC(31636), StringResources.StringLookup.KN8oGWVaMC(31792) });
            }
            return qDHashTable;
        }

        /// <summary>
        /// Uses the current project's XMType and BiaoDuanType.
        /// </summary>
        public override Dictionary<string, string[]> GetQDHashTable(string wfbh = "")
        {
            return this.GetQDHashTable(AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType, wfbh);
        }

        /// <summary>
        /// Picks the file filter for TB files. The order of precedence is a configured filter from
        /// ComFunction.GetQDFilter, then the caller's Filter when AlvoRioQD.context.IsCtrChooseFile
        /// is set, then a built-in filter for two known XMType values, and finally the caller's
        /// Filter.
        /// </summary>
        public override string GetEconTBFileFilter(string Filter, string XMType, string wfbh = "")
        {
            string qDFilter = ComFunction.GetQDFilter();
            if (!string.IsNullOrEmpty(qDFilter))
            {
                return qDFilter;
            }
            if (AlvoRioQD.context.IsCtrChooseFile)
            {
                return Filter;
            }
            if (XMType == StringResources.StringLookup.KN8oGWVaMC(11412))
            {
                return StringResources.StringLookup.KN8oGWVaMC(29346);
            }
            if (XMType == StringResources.StringLookup.KN8oGWVaMC(7188))
            {
                return StringResources.StringLookup.KN8oGWVaMC(29358);
            }
            return Filter;
        }

        /// <summary>
        /// Same precedence as GetEconTBFileFilter except that IsCtrChooseFile is not consulted, so
        /// a known XMType gets its built-in filter whenever ComFunction.GetZBQDFilter is empty.
        /// </summary>
        public override string GetEconZBFileFilter(string Filter, string XMType, string wfbh = "")
        {
            string zBQDFilter = ComFunction.GetZBQDFilter();
            if (!string.IsNullOrEmpty(zBQDFilter))
            {
                return zBQDFilter;
            }
            if (XMType == StringResources.StringLookup.KN8oGWVaMC(11412))
            {
                return StringResources.StringLookup.KN8oGWVaMC(29334);
            }
            if (XMType == StringResources.StringLookup.KN8oGWVaMC(7188))
            {
                return StringResources.StringLookup.KN8oGWVaMC(30764);
            }
            return Filter;
        }

        /// <summary>
        /// Same precedence as GetEconTBFileFilter, but XMType is read from the current project info
        /// rather than passed in.
        /// </summary>
        public override string GetEconKZJFileFilter(string Filter, string wfbh = "")
        {
            string kZJQDFilter = ComFunction.GetKZJQDFilter();
            if (!string.IsNullOrEmpty(kZJQDFilter))
            {
                return kZJQDFilter;
            }
            if (AlvoRioQD.context.IsCtrChooseFile)
            {
                return Filter;
            }
            string xMType = AlvoRioQD.GetProjectInfor().XMType;
            if (xMType == StringResources.StringLookup.KN8oGWVaMC(11412))
            {
                return StringResources.StringLookup.KN8oGWVaMC(31802);
            }
            if (xMType == StringResources.StringLookup.KN8oGWVaMC(7188))
            {
                return StringResources.StringLookup.KN8oGWVaMC(31816);
            }
            return Filter;
        }

        /// <summary>
        /// Fills XMType from the current project info.
        /// </summary>
        public override string GetEconTBFileFilter(string Filter, string wfbh = "")
        {
            return this.GetEconTBFileFilter(Filter, AlvoRioQD.GetProjectInfor().XMType, wfbh);
        }

        /// <summary>
        /// Works out the data file to read and its version for a given role (econ), stores both on
        /// the context through SetQDVersion and returns the version. The file type comes from
        /// ComFunction.XmlReaderGetQDType and may be overridden by the ZB configuration. Some types
        /// return at once. The rest pick EconFilePath according to the project type, with a
        /// multiple-file check for unknown types, and ReadQDVersion then reads the version from
        /// that path.
        /// </summary>
        public override string GetQDVersion(string XmlFilePath, out string EconFilePath, Alvorio.ZTB.QingBiao.Common.TBContext.Econ econ = Alvorio.ZTB.QingBiao.Common.TBContext.Econ.ZB)
        {
            string orgQDPath;
            string version;
            // EconFilePath defaults to the input, so every path that does not reassign it reads
            // XmlFilePath.
            EconFilePath = XmlFilePath;
            // orgQDPath is the second path that type detection reports; only the DotZLib and
            // OCXZip cases use it.
            Alvorio.ZTB.QingBiao.Common.TBContext.EconType type = ComFunction.XmlReaderGetQDType(XmlFilePath, out orgQDPath, econ);
            // The configured override applies only to the ZB role. A type resolved as DotZLib
            // falls back to Xml when the file is not zlib data, so a plain XML file configured as
            // DotZLib is read directly.
            if ((econ == Alvorio.ZTB.QingBiao.Common.TBContext.Econ.ZB) && !string.IsNullOrEmpty(AlvoRioQD.context.ZBEconType))
            {
                type = this.ResolveZBEconType(type);
                if ((type == Alvorio.ZTB.QingBiao.Common.TBContext.EconType.DotZLib) && !ComFunction.IsZlibFile(XmlFilePath))
                {
                    type = Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Xml;
                }
            }
            switch (type)
            {
                case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.DotZLib:
                    {
                        // DotZLib reads the version from orgQDPath and returns without the
                        // project-type steps below.
                        EconFilePath = orgQDPath;
                        version = this.ReadQDVersion(orgQDPath);
                        this.SetQDVersion(econ, version, EconFilePath);
                        return version;
                    }
                case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Zip:
                    {
                        // Zip continues to the project-type steps, with the unpacked file from
                        // GetEconZBFile as EconFilePath.
                        EconFilePath = this.GetEconZBFile(XmlFilePath);
                        break;
                    }
                case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.HNZip:
                    {
                        // HNZip records the converted path as EconFilePath but reads the version
                        // from the passed XmlFilePath.
                        EconFilePath = ComFunction.GetEconTBFile(type, XmlFilePath, econ);
                        version = this.ReadQDVersion(XmlFilePath);
                        this.SetQDVersion(econ, version, EconFilePath);
                        return version;
                    }
            }
            string xMType = AlvoRioQD.GetProjectInfor().XMType;
            if (xMType == StringResources.StringLookup.KN8oGWVaMC(8122))
            {
                // For the first project type, an mdb file's version is the enum name itself,
                // "mdb", and no file is read.
                if (type == Alvorio.ZTB.QingBiao.Common.TBContext.EconType.mdb)
                {
                    this.SetQDVersion(econ, type.ToString(), EconFilePath);
                    return type.ToString();
                }
            }
            else if (xMType == StringResources.StringLookup.KN8oGWVaMC(11412))
            {
                // For the second project type, an unknown file is tried as OCXZip; if that
                // conversion throws, EconFilePath keeps its earlier value.
                if (type == Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Unknown)
                {
                    try
                    {
                        EconFilePath = ComFunction.GetEconTBFile(Alvorio.ZTB.QingBiao.Common.TBContext.EconType.OCXZip, XmlFilePath, econ);
                    }
                    catch
                    {
                    }
                }
            }
            else if (xMType == StringResources.StringLookup.KN8oGWVaMC(7188))
            {
                // For the third project type, each case proposes newFileName, and EconFilePath
                // becomes it only when that file exists. For example, a Jsslzb input whose
                // embedded content unpacked to an existing file is read from that file, while an
                // empty result from GetEconZBFile leaves XmlFilePath to be read.
                string newFileName = "";
                switch (type)
                {
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Unknown:
                        {
                            try
                            {
                                // This conversion is requested with Econ.TB; if it throws,
                                // newFileName stays empty.
                                newFileName = ComFunction.GetEconTBFile(Alvorio.ZTB.QingBiao.Common.TBContext.EconType.OCXZip, XmlFilePath, Alvorio.ZTB.QingBiao.Common.TBContext.Econ.TB);
                            }
                            catch
                            {
                            }
                            break;
                        }
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.OCXZip:
                        {
                            newFileName = orgQDPath;
                            break;
                        }
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.dat:
                        {
                            // A dat file has a fixed version string, and no file is read.
                            string datVersion = StringResources.StringLookup.KN8oGWVaMC(14260);
                            this.SetQDVersion(econ, datVersion, EconFilePath);
                            return datVersion;
                        }
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Xml_OCXZip:
                        {
                            newFileName = this.GetEconZBFile(XmlFilePath);
                            break;
                        }
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Jsslzb:
                        {
                            newFileName = this.GetEconZBFile(XmlFilePath);
                            break;
                        }
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Yznk:
                        {
                            newFileName = this.GetEconZBFile(XmlFilePath);
                            break;
                        }
                }
                EconFilePath = File.Exists(newFileName) ? newFileName : XmlFilePath;
            }
            // Unknown files may be multi-part: IsMutipleEcon sets the shared flag, and when it
            // reports a project path, that path becomes the file to read.
            if (type == Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Unknown)
            {
                string qdProjectPath;
                this.context.IsMutipleEcon = ComFunction.IsMutipleEcon(EconFilePath, out qdProjectPath);
                if (!string.IsNullOrEmpty(qdProjectPath))
                {
                    EconFilePath = qdProjectPath;
                }
            }
            // ReadQDVersion also replaces AlvoRioQD.context.QDVersionDic as a side effect.
            string str = this.ReadQDVersion(EconFilePath);
            this.SetQDVersion(econ, str, EconFilePath);
            return str;
        }

        /// <summary>
        /// Stores a version in the context field for its role. QD and TB each have their own field,
        /// and every other role, ZB included, sets ZBQDVersion and is the only one that also
        /// records the file path, in ZBDecryptQDPath.
        /// </summary>
        private void SetQDVersion(Alvorio.ZTB.QingBiao.Common.TBContext.Econ econ, string version, string econFilePath)
        {
            switch (econ)
            {
                case Alvorio.ZTB.QingBiao.Common.TBContext.Econ.QD:
                    this.context.NormalQDVersion = version;
                    break;

                case Alvorio.ZTB.QingBiao.Common.TBContext.Econ.TB:
                    this.context.TBQDVersion = version;
                    break;

                default:
                    this.context.ZBQDVersion = version;
                    this.context.ZBDecryptQDPath = econFilePath;
                    break;
            }
        }

        /// <summary>
        /// Turns AlvoRioQD.context.ZBEconType into an EconType. When the setting contains both
        /// marker strings, it is read as ';'-separated 'filter:TypeName' pairs, and the pair whose
        /// filter equals ZBEconFilter decides. With several matches the last one wins, and with
        /// none the passed type is returned. Otherwise the whole setting is parsed as one type
        /// name. Enum.Parse throws ArgumentException for a name that is not an EconType member, and
        /// a matching pair without ':' throws IndexOutOfRangeException.
        /// </summary>
        private Alvorio.ZTB.QingBiao.Common.TBContext.EconType ResolveZBEconType(Alvorio.ZTB.QingBiao.Common.TBContext.EconType econType)
        {
            if (AlvoRioQD.context.ZBEconType.Contains(StringResources.StringLookup.KN8oGWVaMC(6612)) && AlvoRioQD.context.ZBEconType.Contains(StringResources.StringLookup.KN8oGWVaMC(5900)))
            {
                // A pair such as 'b:DotZLib' has filter 'b' and type name 'DotZLib'.
                foreach (string str in new List<string>(AlvoRioQD.context.ZBEconType.Split(new char[] { ';' })))
                {
                    if (str.Split(new char[] { ':' })[0] == AlvoRioQD.context.ZBEconFilter)
                    {
                        econType = (Alvorio.ZTB.QingBiao.Common.TBContext.EconType)Enum.Parse(typeof(Alvorio.ZTB.QingBiao.Common.TBContext.EconType), str.Split(new char[] { ':' })[1]);
                    }
                }
                return econType;
            }
            // This Enum.Parse overload is case-sensitive and also accepts a numeric string.
            return (Alvorio.ZTB.QingBiao.Common.TBContext.EconType)Enum.Parse(typeof(Alvorio.ZTB.QingBiao.Common.TBContext.EconType), AlvoRioQD.context.ZBEconType);
        }

        /// <summary>
        /// Reads the version from econFilePath using the attribute map from
        /// ComFunction.GetQDVersionAttr. Each map key that contains a marker string names a version
        /// entry whose value is 'element|attribute'. The file is scanned once per such entry, the
        /// result is stored under that key, and the map's fallback entry is used when reading
        /// fails. All results become AlvoRioQD.context.QDVersionDic. With GetVersionType set, the
        /// entry under a fixed prefix plus that type is returned; otherwise the first non-empty
        /// value in the dictionary's enumeration order is returned.
        /// </summary>
        public string ReadQDVersion(string econFilePath)
        {
            string str = "";
            string fallbackVersion = "";
            Dictionary<string, string> qDVersionAttr = ComFunction.GetQDVersionAttr();
            if (qDVersionAttr.ContainsKey(StringResources.StringLookup.KN8oGWVaMC(30172)))
            {
                // The fallback comes from its own key in the same map and stays empty when that
                // key is absent.
                fallbackVersion = qDVersionAttr[StringResources.StringLookup.KN8oGWVaMC(30172)];
            }
            Dictionary<string, string> versions = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string> pair in qDVersionAttr)
            {
                if (pair.Key.Contains(StringResources.StringLookup.KN8oGWVaMC(30146)))
                {
                    // XmlReader.Create sits outside the try, so a missing or unreadable file
                    // propagates instead of using the fallback.
                    XmlReader reader = XmlReader.Create(econFilePath);
                    try
                    {
                        // A value without '|' makes [1] throw inside the try, so that entry gets
                        // the fallback too; a value of 'Root|Ver' reads attribute Ver of element
                        // Root.
                        str = ComFunction.XmlReaderGetAttribute(reader, pair.Value.Split(new char[] { '|' })[0], pair.Value.Split(new char[] { '|' })[1]);
                    }
                    catch
                    {
                        str = fallbackVersion;
                    }
                    reader.Close();
                    versions.Add(pair.Key, str);
                }
            }
            AlvoRioQD.context.QDVersionDic = versions;
            if (!string.IsNullOrEmpty(AlvoRioQD.context.GetVersionType))
            {
                // Indexing throws KeyNotFoundException when no entry exists for the requested
                // version type.
                return versions[StringResources.StringLookup.KN8oGWVaMC(29776) + AlvoRioQD.context.GetVersionType];
            }
            // When every value is empty, str still holds the last value read, so an empty or null
            // string is returned; with no marked entries, the result is the empty string that str
            // started as.
            foreach (KeyValuePair<string, string> versionEntry in versions)
            {
                if (!string.IsNullOrEmpty(versionEntry.Value))
                {
                    str = versionEntry.Value;
                    break;
                }
            }
            return str;
        }

        /// <summary>
        /// Checks an import file against the configured data type and returns an empty string to
        /// accept it or a fixed message to reject it. DotZLib_Only needs zlib data that
        /// decompresses into the template temp folder. SL6 and SL6_Only reject XML files and need
        /// CheckHashQD.GetXmlFromFileNew to produce an existing file. Every other type is accepted
        /// without looking at the file.
        /// </summary>
        public override string QDImportCheck(string filePath, string wfbh = "")
        {
            // QDType is loaded once and cached on the shared context; it must convert to an
            // integer that maps onto an EconType value.
            if (AlvoRioQD.context.QDType == null)
            {
                AlvoRioQD.context.QDType = ComFunction.GetEconType();
            }
            string targetPath = AlvoRioQD.context.TemplateTmpPath + StringResources.StringLookup.KN8oGWVaMC(31830);
            switch ((Alvorio.ZTB.QingBiao.Common.TBContext.EconType)Convert.ToInt32(AlvoRioQD.context.QDType))
            {
                case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.DotZLib_Only:
                    {
                        if (!ComFunction.IsZlibFile(filePath))
                        {
                            return StringResources.StringLookup.KN8oGWVaMC(31856);
                        }
                        try
                        {
                            // The decompressed copy is written to a fixed name under
                            // TemplateTmpPath as a side effect of the check.
                            targetPath = targetPath + StringResources.StringLookup.KN8oGWVaMC(15170);
                            DelSole.DotZLibCompressor.DotZLib.Decompress(filePath, targetPath);
                        }
                        catch
                        {
                            return StringResources.StringLookup.KN8oGWVaMC(31856);
                        }
                        break;
                    }
                case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.SL6:
                case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.SL6_Only:
                    {
                        if (ComFunction.IsXml(filePath))
                        {
                            return StringResources.StringLookup.KN8oGWVaMC(31856);
                        }
                        // GetXmlFromFileNew is asked for the sixth encryption generation; only
                        // whether the file it names exists matters here.
                        if (!File.Exists(CheckHashQD.GetXmlFromFileNew(filePath, 1, CheckHashQD.EncryptGeneration.Sixth)))
                        {
                            return StringResources.StringLookup.KN8oGWVaMC(31856);
                        }
                        break;
                    }
            }
            return "";
        }

        /// <summary>
        /// Accepts every file.
        /// </summary>
        public override bool QDExtCheck(string filePath, string wfbh = "")
        {
            return true;
        }

        /// <summary>
        /// This and the single-argument GetOrgEconXml both map a path through
        /// ComFunction.GetEconTBFile in the same way.
        /// </summary>
        public override string GetOrgEconTBFile(string filePath)
        {
            return ComFunction.GetEconTBFile(filePath);
        }

        public override string GetOrgEconXml(string filePath)
        {
            return ComFunction.GetEconTBFile(filePath);
        }

        /// <summary>
        /// Passes econ through to ComFunction.GetEconTBFile.
        /// </summary>
        public override string GetOrgEconXml(string filePath, TBContext.Econ econ)
        {
            return ComFunction.GetEconTBFile(filePath, econ);
        }

        public override string GetQDTips()
        {
            return ComFunction.GetTips();
        }

        /// <summary>
        /// CheckQDXML uses this to pick the custom node it sends to the proxy.
        /// </summary>
        public override string GetNodeByQDHashTable(string XmlFieldName)
        {
            return ComFunction.GetQDHashTableByNode(XmlFieldName);
        }

        public override string GetFBNodeByQDHashTable()
        {
            return ComFunction.GetQDHashTableByFBNode();
        }

        /// <summary>
        /// Rebuilds the check tree from this.context.QBInfo: one bold root per entry of a fixed
        /// list, then child nodes for the current XMType, placed by ComFunction.AddNode using an
        /// integer taken from each entry. The tree is expanded and the first child of the first
        /// root is selected, so QBInfo must yield at least one root with one child, or the Nodes[0]
        /// indexing throws ArgumentOutOfRangeException. A non-integer value makes int.Parse throw
        /// FormatException.
        /// </summary>
        public override void LoadTreeQB(TreeView ValidationTreeManager)
        {
            ValidationTreeManager.Nodes.Clear();
            Font font = new Font(ValidationTreeManager.Font, FontStyle.Bold);
            // Each root's text is a field of the entry followed by a fixed suffix.
            foreach (Dictionary<string, string> dictionary in this.context.QBInfo[StringResources.StringLookup.KN8oGWVaMC(31880)])
            {
                ValidationTreeManager.Nodes.Add(dictionary[StringResources.StringLookup.KN8oGWVaMC(31904)] + StringResources.StringLookup.KN8oGWVaMC(31924)).NodeFont = font;
            }
            foreach (Dictionary<string, string> entry in this.context.QBInfo[StringResources.StringLookup.KN8oGWVaMC(31932) + AlvoRioQD.GetProjectInfor().XMType])
            {
                ComFunction.AddNode(ValidationTreeManager, entry[StringResources.StringLookup.KN8oGWVaMC(31150)], entry[StringResources.StringLookup.KN8oGWVaMC(31964)], int.Parse(entry[StringResources.StringLookup.KN8oGWVaMC(31986)]));
            }
            ValidationTreeManager.ExpandAll();
            ValidationTreeManager.SelectedNode = ValidationTreeManager.Nodes[0];
            ValidationTreeManager.AutoScrollOffset = new Point(0, 0);
            ValidationTreeManager.SelectedNode = ValidationTreeManager.Nodes[0].Nodes[0];
        }

        /// <summary>
        /// Fills the validation grid for check item WFBH and returns a summary table in TT and
        /// per-table results in TableNames. LX 0 and -1 select the configured filter and columns
        /// for WFBH, with a special summary-only case. LX 1 and 2 filter by DW, and any other LX
        /// leaves the filter empty and adds no columns. The grid is bound to the query result,
        /// optionally extended with a second query's rows, and in local mode some WFBH values get
        /// extra formatting.
        /// </summary>
        public override void ShowTableQB(DataGridView ValidationTableManager, string e, out DataTable TT, string WFBH, int LX, Alvorio.Data.DB db, List<string> tableNames, out Dictionary<string, string> TableNames, string DW, Hashtable htXMJCErrtype)
        {
            DataTable table;
            string sqlStr = "";
            ValidationTableManager.Columns.Clear();
            Dictionary<string, string> tableResults = new Dictionary<string, string>();
            // Every requested table starts with an empty result, so a table not filled below is
            // returned as an empty string; duplicate names in tableNames make Add throw
            // ArgumentException.
            foreach (string tableName in tableNames)
            {
                tableResults.Add(tableName, "");
            }
            DataTable table2 = new DataTable();
            // TT gets its two columns only in this branch; for other LX values it is returned with
            // no columns.
            if ((LX == 0) || (LX == -1))
            {
                table2.Columns.Add(StringResources.StringLookup.KN8oGWVaMC(6208));
                table2.Columns.Add(StringResources.StringLookup.KN8oGWVaMC(31994));
                // The summary case returns early: the grid keeps no columns and its DataSource is
                // not changed.
                if (WFBH == StringResources.StringLookup.KN8oGWVaMC(32008))
                {
                    int num = 0;
                    // The count query differs between proxy mode and local mode.
                    if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
                    {
                        num = db.ExecuteToInt(StringResources.StringLookup.KN8oGWVaMC(32020), null);
                    }
                    else
                    {
                        num = db.ExecuteToInt(StringResources.StringLookup.KN8oGWVaMC(32088), null);
                    }
                    // A zero count lists the configured default text for each entry; otherwise
                    // each entry's SQL runs, and its scalar result is both stored under the
                    // entry's table key and shown.
                    if (num == 0)
                    {
                        foreach (Dictionary<string, string> entry in this.context.QBInfo[StringResources.StringLookup.KN8oGWVaMC(32180) + AlvoRioQD.GetProjectInfor().XMType])
                        {
                            ComFunction.AddRow(entry[StringResources.StringLookup.KN8oGWVaMC(32200)] + StringResources.StringLookup.KN8oGWVaMC(24164), entry[StringResources.StringLookup.KN8oGWVaMC(32212)], table2);
                        }
                    }
                    else
                    {
                        foreach (Dictionary<string, string> entry in this.context.QBInfo[StringResources.StringLookup.KN8oGWVaMC(32226) + AlvoRioQD.GetProjectInfor().XMType])
                        {
                            string sql = entry[StringResources.StringLookup.KN8oGWVaMC(32248)];
                            // Assigning through the indexer adds the key if it was not in
                            // tableNames, so TableNames can hold more keys than were requested.
                            tableResults[entry[StringResources.StringLookup.KN8oGWVaMC(32258)]] = db.ExecuteToString(sql, null);
                            ComFunction.AddRow(entry[StringResources.StringLookup.KN8oGWVaMC(32200)] + StringResources.StringLookup.KN8oGWVaMC(24164), tableResults[entry[StringResources.StringLookup.KN8oGWVaMC(32258)]], table2);
                        }
                    }
                    TableNames = tableResults;
                    TT = table2;
                    return;
                }
                // In proxy mode the filter and column keys also include the item key e; in local
                // mode they are keyed by WFBH alone. The filter comes from the first dictionary of
                // the list and stays empty when the key is missing.
                if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
                {
                    if (this.context.QBInfo.ContainsKey(WFBH + StringResources.StringLookup.KN8oGWVaMC(32312) + e + StringResources.StringLookup.KN8oGWVaMC(32318)))
                    {
                        sqlStr = this.context.QBInfo[WFBH + StringResources.StringLookup.KN8oGWVaMC(32312) + e + StringResources.StringLookup.KN8oGWVaMC(32318)][0][StringResources.StringLookup.KN8oGWVaMC(32344)];
                    }
                    ComFunction.AddColumns(ValidationTableManager, this.context.QBInfo[WFBH + StringResources.StringLookup.KN8oGWVaMC(32312) + e + StringResources.StringLookup.KN8oGWVaMC(32358)]);
                }
                else
                {
                    if (this.context.QBInfo.ContainsKey(WFBH + StringResources.StringLookup.KN8oGWVaMC(32318)))
                    {
                        sqlStr = this.context.QBInfo[WFBH + StringResources.StringLookup.KN8oGWVaMC(32318)][0][StringResources.StringLookup.KN8oGWVaMC(32344)];
                    }
                    ComFunction.AddColumns(ValidationTableManager, this.context.QBInfo[WFBH + StringResources.StringLookup.KN8oGWVaMC(32358)]);
                }
            }
            else if ((LX == 1) || (LX == 2))
            {
                // Single quotes in DW are doubled before it is placed inside the filter text; a
                // null DW adds nothing to the concatenation.
                sqlStr = StringResources.StringLookup.KN8oGWVaMC(32372) + (DW == null ? null : DW.Replace("'", "''")) + StringResources.StringLookup.KN8oGWVaMC(23666);
                ComFunction.AddColumns(ValidationTableManager, this.context.QBInfo[WFBH + StringResources.StringLookup.KN8oGWVaMC(32312) + LX.ToString()]);
            }
            ValidationTableManager.AutoGenerateColumns = false;
            // The query is a fixed prefix, WFBH, a separator and the filter joined as text;
            // ReplaceErrorTypeCode then rewrites error-type codes using htXMJCErrtype.
            DataView dataView = db.ExecuteDataView(StringResources.StringLookup.KN8oGWVaMC(15802) + WFBH + StringResources.StringLookup.KN8oGWVaMC(5906) + sqlStr, null);
            ComFunction.ReplaceErrorTypeCode(dataView, htXMJCErrtype);
            // When a second query is configured for WFBH, its rows are copied after the first
            // query's rows into one table, and the grid shows that combined view.
            if (this.context.QBInfo.ContainsKey(WFBH + StringResources.StringLookup.KN8oGWVaMC(32416)))
            {
                DataView secondView = db.ExecuteDataView(this.context.QBInfo[WFBH + StringResources.StringLookup.KN8oGWVaMC(32416)][0][StringResources.StringLookup.KN8oGWVaMC(32248)], null);
                ComFunction.ReplaceErrorTypeCode(secondView, htXMJCErrtype);
                table = dataView.ToTable();
                foreach (DataRow row in secondView.ToTable().Rows)
                {
                    // ImportRow copies the values into columns with matching names.
                    table.ImportRow(row);
                }
                dataView = new DataView(table);
            }
            ValidationTableManager.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCells;
            // Edits made to dataView below write through to the bound table, so the grid shows the
            // changed values.
            ValidationTableManager.DataSource = dataView;
            TableNames = tableResults;
            TT = table2;
            // The formatting below applies only in local mode and only to three WFBH values.
            if (string.IsNullOrEmpty(this.context.QDHandAreaPath))
            {
                if (WFBH == StringResources.StringLookup.KN8oGWVaMC(32434))
                {
                    for (int i = 0; i < dataView.Count; i++)
                    {
                        string cellText = dataView[i][StringResources.StringLookup.KN8oGWVaMC(31216)].ToString();
                        // Removes a fixed substring from that column wherever it occurs.
                        if (cellText.Contains(StringResources.StringLookup.KN8oGWVaMC(32498)))
                        {
                            cellText = cellText.Replace(StringResources.StringLookup.KN8oGWVaMC(32498), "");
                            dataView[i][StringResources.StringLookup.KN8oGWVaMC(31216)] = cellText;
                        }
                    }
                }
                else if (WFBH == StringResources.StringLookup.KN8oGWVaMC(32512))
                {
                    for (int j = 0; j < dataView.Table.Columns.Count; j++)
                    {
                        if ((dataView.Table.Columns[j].ColumnName == StringResources.StringLookup.KN8oGWVaMC(32564)) || (dataView.Table.Columns[j].ColumnName == StringResources.StringLookup.KN8oGWVaMC(32578)))
                        {
                            for (int k = 0; k < dataView.Count; k++)
                            {
                                dataView[k][j] = (Convert.ToDouble(dataView[k][j]) * 100.0);
                            }
                        }
                    }
                    // Grid rows exist at this point because the data source was set above.
                    foreach (DataGridViewRow gridRow in ValidationTableManager.Rows)
                    {
                        string valueText = ((DataRowView)gridRow.DataBoundItem)[StringResources.StringLookup.KN8oGWVaMC(32600)].ToString();
                        double result = 0.0;
                        // A row turns red, also when selected, if the value parses to a non-zero
                        // number or the flag column equals a fixed string; 0, NaN or unparseable
                        // text do not colour it on their own.
                        if ((double.TryParse(valueText, out result) && ((result > 0.0) || (result < 0.0))) || (((DataRowView)gridRow.DataBoundItem)[StringResources.StringLookup.KN8oGWVaMC(32632)].ToString() == StringResources.StringLookup.KN8oGWVaMC(10202)))
                        {
                            gridRow.DefaultCellStyle.SelectionForeColor = gridRow.DefaultCellStyle.ForeColor = Color.Red;
                        }
                    }
                }
                else if (WFBH == StringResources.StringLookup.KN8oGWVaMC(32644))
                {
                    foreach (DataRowView rowView in dataView)
                    {
                        double num5 = 0.0;
                        double.TryParse(rowView[StringResources.StringLookup.KN8oGWVaMC(32694)].ToString(), out num5);
                        double result = 0.0;
                        double.TryParse(rowView[StringResources.StringLookup.KN8oGWVaMC(32714)].ToString(), out result);
                        // The second column is overwritten with the product of the two. Text that
                        // fails to parse counts as 0, so 3 and 2.5 give 7.5, and 3 with blank text
                        // gives 0.
                        rowView[StringResources.StringLookup.KN8oGWVaMC(32714)] = num5 * result;
                    }
                }
            }
        }

        /// <summary>
        /// Produces a readable file from a ZB input according to the configured ZBEconType and
        /// returns its path, or an empty string when nothing is configured or produced. DotZLib
        /// decompresses and Zip unzips. The three embedded types read a base64 attribute of the
        /// first element with a fixed name, write it to a file and then decode or unzip it. All
        /// output goes under TemplateTmpPath; Mutipule, GXZip, SCZip and unlisted types return an
        /// empty string.
        /// </summary>
        public override string GetEconZBFile(string xmlFilePath)
        {
            string str = "";
            Alvorio.ZTB.QingBiao.Common.TBContext.EconType econType = Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Unknown;
            if (!string.IsNullOrEmpty(AlvoRioQD.context.ZBEconType))
            {
                // Resolution starts from Unknown, so a mapping list with no matching filter gives
                // Unknown, which has no case here.
                switch ((econType = this.ResolveZBEconType(econType)))
                {
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Mutipule:
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.GXZip:
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.SCZip:
                        {
                            break;
                        }
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.DotZLib:
                        {
                            // For a non-zlib file, or a failed decompression, the input path is
                            // returned unchanged.
                            if (ComFunction.IsZlibFile(xmlFilePath))
                            {
                                string decompressedPath = AlvoRioQD.context.TemplateTmpPath + StringResources.StringLookup.KN8oGWVaMC(15052);
                                try
                                {
                                    DelSole.DotZLibCompressor.DotZLib.Decompress(xmlFilePath, decompressedPath);
                                    xmlFilePath = decompressedPath;
                                }
                                catch
                                {
                                }
                            }
                            str = xmlFilePath;
                            break;
                        }
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Zip:
                        {
                            // The extraction folder is cleared before unzipping. The result is the
                            // last file matching the pattern in GetFiles order, or an empty string
                            // when none matches.
                            string destPath = AlvoRioQD.context.TemplateTmpPath + StringResources.StringLookup.KN8oGWVaMC(7978);
                            if (DirectoryOpi.Exists(destPath, false))
                            {
                                DirectoryOpi.TruncateDirPath(destPath, false);
                            }
                            new ZipFile().UnZipFile(xmlFilePath, destPath, "");
                            foreach (System.IO.FileInfo info in new DirectoryInfo(destPath).GetFiles(StringResources.StringLookup.KN8oGWVaMC(15134)))
                            {
                                str = info.FullName;
                            }
                            break;
                        }
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Xml_OCXZip:
                        {
                            try
                            {
                                XmlReader reader = XmlReader.Create(xmlFilePath);
                                while (reader.Read())
                                {
                                    if ((reader.NodeType == XmlNodeType.Element) && reader.Name.Equals(StringResources.StringLookup.KN8oGWVaMC(8164)))
                                    {
                                        // Only the first element with that name is used; an empty
                                        // attribute ends the scan with an empty result.
                                        string base64Str = reader.GetAttribute(StringResources.StringLookup.KN8oGWVaMC(32748));
                                        if (string.IsNullOrEmpty(base64Str))
                                        {
                                            break;
                                        }
                                        string base64File = ComFunction.ConvertBase64ToFile(base64Str);
                                        str = Path.Combine(AlvoRioQD.context.TemplateTmpPath, StringResources.StringLookup.KN8oGWVaMC(7978));
                                        // Unlike the other extracting cases, this one does not
                                        // clear the folder first.
                                        DirectoryOpi.Exists(str, true);
                                        Zip zip = new Zip();
                                        str = zip.FileDecode(base64File, str);
                                        // If decoding produced no file, the written base64 file
                                        // itself is returned.
                                        if (!File.Exists(str))
                                        {
                                            str = base64File;
                                        }
                                        break;
                                    }
                                }
                                reader.Close();
                            }
                            catch
                            {
                            }
                            break;
                        }
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Jsslzb:
                        {
                            try
                            {
                                XmlReader reader = XmlReader.Create(xmlFilePath);
                                while (reader.Read())
                                {
                                    if ((reader.NodeType == XmlNodeType.Element) && reader.Name.Equals(StringResources.StringLookup.KN8oGWVaMC(8164)))
                                    {
                                        string base64Str = reader.GetAttribute(StringResources.StringLookup.KN8oGWVaMC(32748));
                                        if (string.IsNullOrEmpty(base64Str))
                                        {
                                            break;
                                        }
                                        xmlFilePath = ComFunction.ConvertBase64ToFile(base64Str);
                                        // str holds the folder path until a matching file is
                                        // found, so with no match the folder path is returned
                                        // rather than an empty string.
                                        str = AlvoRioQD.context.TemplateTmpPath + StringResources.StringLookup.KN8oGWVaMC(7978);
                                        if (DirectoryOpi.Exists(str, false))
                                        {
                                            DirectoryOpi.TruncateDirPath(str, false);
                                        }
                                        new ZipFile().UnZipFile(xmlFilePath, str, "");
                                        foreach (System.IO.FileInfo info in new DirectoryInfo(str).GetFiles(StringResources.StringLookup.KN8oGWVaMC(15134)))
                                        {
                                            str = info.FullName;
                                        }
                                        break;
                                    }
                                }
                                reader.Close();
                            }
                            catch
                            {
                            }
                            break;
                        }
                    case Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Yznk:
                        {
                            try
                            {
                                XmlReader reader = XmlReader.Create(xmlFilePath);
                                while (reader.Read())
                                {
                                    if ((reader.NodeType == XmlNodeType.Element) && reader.Name.Equals(StringResources.StringLookup.KN8oGWVaMC(8164)))
                                    {
                                        string base64Str = reader.GetAttribute(StringResources.StringLookup.KN8oGWVaMC(32748));
                                        if (string.IsNullOrEmpty(base64Str))
                                        {
                                            break;
                                        }
                                        string base64File = ComFunction.ConvertBase64ToFile(base64Str);
                                        str = Path.Combine(AlvoRioQD.context.TemplateTmpPath, StringResources.StringLookup.KN8oGWVaMC(7978));
                                        if (DirectoryOpi.Exists(str, false))
                                        {
                                            DirectoryOpi.TruncateDirPath(str, false);
                                        }
                                        // YznkDecode sets str, through its ref parameter, to the
                                        // path it produced.
                                        Zip.YznkDecode(base64File, ref str);
                                        break;
                                    }
                                }
                                reader.Close();
                            }
                            catch
                            {
                            }
                            break;
                        }
                }
            }
            return str;
        }

        /// <summary>
        /// Reads two header values from qdPath using the ComFunction field map and stores them
        /// under their map keys. For each of the two keys, the file is scanned up to the first
        /// element with the mapped name, and its mapped attribute is stored, as null if absent. A
        /// key whose element never appears is left out, and the method returns true in every case.
        /// </summary>
        public override bool GetInfoList(string qdPath, out Dictionary<string, string> list)
        {
            Dictionary<string, string[]> qDHashTable = ComFunction.GetQDHashTable();
            Dictionary<string, string> infoValues = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string[]> pair in qDHashTable)
            {
                if (!pair.Key.Equals(StringResources.StringLookup.KN8oGWVaMC(15260)) && !pair.Key.Equals(StringResources.StringLookup.KN8oGWVaMC(15276)))
                {
                    continue;
                }
                string str = pair.Value[0];
                // When the element path contains the marker, only the part after the last '/' is
                // matched, so 'A/B/C' matches element C.
                if (str.Contains(StringResources.StringLookup.KN8oGWVaMC(11820)))
                {
                    str = str.Split(new char[] { '/' })[str.Split(new char[] { '/' }).Length - 1];
                }
                // A new reader is opened per key, so the file is scanned once for each of the two
                // keys.
                XmlReader reader = XmlReader.Create(qdPath);
                while (reader.Read())
                {
                    if ((reader.NodeType == XmlNodeType.Element) && reader.Name.Equals(str))
                    {
                        infoValues.Add(pair.Key, reader[pair.Value[1]]);
                        break;
                    }
                }
                reader.Close();
            }
            list = infoValues;
            return true;
        }

        /// <summary>
        /// Reads item values from XmlFilePath for every map entry whose key starts with a fixed
        /// prefix. The map is inverted to attribute-to-element, the file is scanned once, and each
        /// found attribute is stored under its map key minus the first three characters.
        /// </summary>
        public override void GetQDItems(string XmlFilePath, out Dictionary<string, string> items)
        {
            items = new Dictionary<string, string>();
            Dictionary<string, string> attributeValues = new Dictionary<string, string>();
            // The single-string overload is the one called here, so XMType and BiaoDuanType come
            // from the current project info.
            Dictionary<string, string[]> qDHashTable = this.GetQDHashTable("");
            string str = "";
            Dictionary<string, string> elementByAttribute = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string[]> pair in qDHashTable)
            {
                if (pair.Key.StartsWith(StringResources.StringLookup.KN8oGWVaMC(11810)))
                {
                    if (pair.Value[0].Contains(StringResources.StringLookup.KN8oGWVaMC(11820)))
                    {
                        // Keyed by attribute name, so two prefixed entries with the same attribute
                        // make Add throw ArgumentException.
                        elementByAttribute.Add(pair.Value[1], pair.Value[0].Split(new char[] { '/' })[pair.Value[0].Split(new char[] { '/' }).Length - 1]);
                    }
                    else
                    {
                        elementByAttribute.Add(pair.Value[1], pair.Value[0]);
                    }
                }
            }
            if (elementByAttribute.Count != 0)
            {
                XmlReader reader = XmlReader.Create(XmlFilePath);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        foreach (KeyValuePair<string, string> mapping in elementByAttribute)
                        {
                            // A mapped element that occurs more than once makes the second Add
                            // throw ArgumentException, since attributeValues is keyed by attribute
                            // name.
                            if (reader.Name.Equals(mapping.Value))
                            {
                                str = reader[mapping.Key];
                                attributeValues.Add(mapping.Key, str);
                            }
                        }
                    }
                }
                reader.Close();
            }
            foreach (KeyValuePair<string, string> attributeValue in attributeValues)
            {
                foreach (KeyValuePair<string, string[]> entry in qDHashTable)
                {
                    if (attributeValue.Key.Equals(entry.Value[1]) && entry.Key.StartsWith(StringResources.StringLookup.KN8oGWVaMC(11810)))
                    {
                        // Substring(3) drops the first three characters of the map key, so a key
                        // 'ABCName' yields 'Name'.
                        items.Add(entry.Key.Substring(3), attributeValue.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null for every path, so callers must handle a null dictionary.
        /// </summary>
        public override Dictionary<string, string> GetSpecialKeyValue(string filePath)
        {
            return null;
        }
    }
}
