/*
 * Runs a bill check on a tender by importing bills into a scratch database and handing them to a
 * checking library, both loaded at run time from DLLs. CallQDCheck copies a database file into the
 * temp folder and opens one connection to it. Through reflection it then imports the tender bill,
 * an optional baseline bill and the tender-invitation bill. Last, it resets and runs CheckItem on
 * the imported data. Progress from the loaded objects reaches this form's ImportProgressBar and
 * QingBiaoProgressBar handlers, and errors are logged and shown rather than thrown.
 */
using System;
using System.Windows.Forms;
using System.IO;
using TorveRex.Bizlogic;
using Alvorio.ZTB.Core;
using Alvorio.ZTB.QingBiao;
using log4net;
using Microsoft.Practices.EnterpriseLibrary.Data;
using AlvorioWinLib.Common;
using System.Reflection;
using System.Data.Common;

namespace TorveRex.UI.RenbeZa
{
    [System.Runtime.InteropServices.ComVisible(true)]
    [TBUIAttribute("-101",true)]
    public class CheckBSForm:TorveRex.UI.GenBiaoShu.CheckBSForm
    {
        public override void CallQDCheck(string ZBQDXML, string TBQDXML, string BDQDXML, string DQInfo)
        {
            string qbFile = "";
            try
            {
               // IsSpliteQB picks a SQLite (.db3) or Access (.mdb) copy. A failed copy is
               // swallowed, but qbFile is still set, and its extension decides the provider below.
               if (TorveRex.Bizlogic.@global.BasicDB.Instance.IsSpliteQB)
               {
                   qbFile = TBContext.TemplateTmpPath + "123.db3";
                   ImportCommon.CopyDB2(qbFile);
               }
               else
               {
                   qbFile = TBContext.TemplateTmpPath + "123.mdb";
                   ImportCommon.CopyDB(qbFile);
               }
            }
            catch { }

            // The import DLL is looked for in the area's 清单 folder, then the area folder, then the
            // start-up folder; the first one that exists is used.
            string FilePath = Application.StartupPath + "\\" + TBContext.Area + "\\清单\\QDPDFWriterDlg.dll";
            if (!File.Exists(FilePath))
            {
                FilePath = Application.StartupPath + "\\" + TBContext.Area + "\\QDPDFWriterDlg.dll";
            }
            if (!File.Exists(FilePath))
            {
                FilePath = Application.StartupPath + "\\QDPDFWriterDlg.dll";
            }
            // Collapses doubled separators, such as the one the first two candidate paths contain
            // when TBContext.Area is empty.
            FilePath = FilePath.Replace("\\\\", "\\");
            if (!File.Exists(FilePath))
            {
                MsgBox.ShowError("转换PDF处理程序不存在!");
                return;
            }

            TBContext.FireInitProcessBar(CheckName, 0, 100, ProcessEventArgs.SowType.TimeSow, false);

                Database QBDatabase;
            // The provider follows the copied file's extension: the ACE OLE DB provider for .mdb
            // and System.Data.SQLite for anything else.
            if (qbFile.ToLower().EndsWith(".mdb"))
            {
                QBDatabase = DatabaseFactory.CreateDatabase("Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + qbFile+";Persist Security Info=True", "System.Data.OleDb");
            }
            else
            {
                QBDatabase = DatabaseFactory.CreateDatabase("Data Source=" + qbFile + ";Version=3;", "System.Data.SQLite");
            }
            // One connection is shared by every import and check call below. It is closed in
            // finally, including on the early return when the checking DLL is missing.
            DbConnection QBConnection= QBDatabase.CreateConnection();
            try
            {
                QBConnection.Open();

                Assembly ass = Assembly.LoadFile(FilePath);
                Type type = ass.GetType("QingDanImport.TBImport");
                object obj = Activator.CreateInstance(type);
                EventInfo EventProcess = type.GetEvent("importProcess");
                MethodInfo methodProcess = this.GetType().GetMethod("ImportProgressBar", BindingFlags.Instance | BindingFlags.NonPublic);
                // The progress handler is found by name on this form's runtime type and bound to
                // this instance. If no such method is found, or its signature does not fit the
                // event's delegate type, CreateDelegate throws into the catch.
                System.Delegate handler = Delegate.CreateDelegate(EventProcess.EventHandlerType, this, methodProcess);
                EventProcess.AddEventHandler(obj, handler);

                TBContext.FireDoProcess("开始导入投标文件", 0);
                type.GetProperty("DQInfo").SetValue(obj, DQInfo, null);

                // Clears the Test/TestDW data before the tender bill bytes are imported under the
                // same keys, so each run starts from an empty slot.
                type.GetMethod("DelInfo", new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) }).Invoke(obj, new object[] { "Test", "TestDW", QBDatabase, QBConnection });
                type.GetMethod("ImportEco", new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).Invoke(obj, new object[] { "Test", "TestDW", "TestDW", File.ReadAllBytes(TBQDXML), QBDatabase, QBConnection, TBContext.ProjectFileInfo.CurrentProject.XMType, TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType });

                // The baseline bill is imported under BD001 only when a path is given.
                if (!string.IsNullOrEmpty(BDQDXML))
                {
                    TBContext.FireDoProcess("开始导入标底文件", 0);
                    type.GetProperty("DQInfo").SetValue(obj, DQInfo, null);
                    type.GetMethod("DelInfo", new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) }).Invoke(obj, new object[] { "Test", "BD001", QBDatabase, QBConnection });
                    type.GetMethod("ImportEco", new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).Invoke(obj, new object[] { "Test", "BD001", "BD001", File.ReadAllBytes(BDQDXML), QBDatabase, QBConnection, TBContext.ProjectFileInfo.CurrentProject.XMType, TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType });
                }

                TBContext.FireDoProcess("开始导入招标文件", 0);
                type = ass.GetType("QingDanImport.ZBImport");
                obj = Activator.CreateInstance(type);
                EventProcess = type.GetEvent("importProcess");
                methodProcess = this.GetType().GetMethod("ImportProgressBar", BindingFlags.Instance | BindingFlags.NonPublic);
                handler = Delegate.CreateDelegate(EventProcess.EventHandlerType, this, methodProcess);
                EventProcess.AddEventHandler(obj, handler);
                type.GetProperty("DQInfo").SetValue(obj, DQInfo, null);
                // The invitation importer's DelInfo takes only the Test key.
                type.GetMethod("DelInfo", new Type[] { typeof(string), typeof(Database), typeof(DbConnection)}).Invoke(obj, new object[] { "Test", QBDatabase, QBConnection});
                try
                {
                    // Decompresses the file onto its own path; if that throws, the file is read as
                    // it stands.
                    DelSole.DotZLibCompressor.DotZLib.Decompress(ZBQDXML, ZBQDXML);
                }
                catch { }
                type.GetMethod("ImportEco", new Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).Invoke(obj, new object[] { "Test", File.ReadAllBytes(ZBQDXML), QBDatabase , QBConnection , TBContext.ProjectFileInfo.CurrentProject.XMType, TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType });

                TBContext.FireDoProcess("开始" + CheckName, 0);
                FilePath = Application.StartupPath + "\\" + TBContext.Area + "\\清单\\Alvorio.PingBiao.QingBiao.dll";
                if (!File.Exists(FilePath))
                {
                    FilePath = Application.StartupPath + "\\" + TBContext.Area + "\\Alvorio.PingBiao.QingBiao.dll";
                }
                if (!File.Exists(FilePath))
                {
                    FilePath = Application.StartupPath + "\\Alvorio.PingBiao.QingBiao.dll";
                }
                FilePath = FilePath.Replace("\\\\", "\\");
                if (!File.Exists(FilePath))
                {
                    MsgBox.ShowError(CheckName + "处理程序不存在!");
                    return;
                }
                ass = Assembly.LoadFile(FilePath);
                type = ass.GetType("Alvorio.PingBiao.QingBiao.QingBiaoHelper");
                obj = Activator.CreateInstance(type);
                EventProcess = type.GetEvent("processEvent");
                methodProcess = this.GetType().GetMethod("QingBiaoProgressBar", BindingFlags.Instance | BindingFlags.NonPublic);
                handler = Delegate.CreateDelegate(EventProcess.EventHandlerType, this, methodProcess);
                EventProcess.AddEventHandler(obj, handler);
                // QingBiaoReset runs first, then CheckItem runs the check on the Test/TestDW data
                // imported above.
                type.GetMethod("QingBiaoReset", new Type[] { typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).Invoke(obj, new object[] { "Test", QBDatabase, QBConnection, DQInfo, TBContext.ProjectFileInfo.CurrentProject.XMType});
                type.GetMethod("CheckItem", new Type[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).Invoke(obj, new object[] { "Test", "TestDW", "TestDW", QBDatabase, QBConnection, DQInfo, TBContext.ProjectFileInfo.CurrentProject.XMType });
                TBContext.FireDoProcess("完成", 100);
                TBContext.FireProcessEnd();
            }
            catch (Exception ex)
            {
                // A failure at any step skips the rest of the sequence; it is logged and shown to
                // the user.
                TorveRex.Bizlogic.Golobal.Log.Error("清标出错", ex);
                MsgBox.ShowError(CheckName + "出错：" + ex.Message);
            }
            finally
            {
                QBConnection.Close();
            }
        }

    }
}
