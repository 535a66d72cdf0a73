/*
 * Runs a server-side bid check by loading two external assemblies through reflection and driving
 * three objects in a fixed order. The techXmlPath assembly supplies a check object and a
 * quote-import object, and the bussinessXMLPath assembly supplies a decrypt object. Each object
 * has one of this class's non-public instance methods attached to its VZIZUIUww7 event before any
 * call, then receives the shared database and dbconn. Members are looked up by string name with
 * exact parameter type lists, so a renamed member or a changed signature only shows up at run
 * time.
 */
using System;
using System.Windows.Forms;
using System.Data.Common;
using System.Reflection;
using Microsoft.Practices.EnterpriseLibrary.Data;

using QingBiaoCore;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Common = Alvorio.ZTB.QingBiao.Common;
using System.IO;
namespace App.Import.Assembly
{
    [Common.AreaIdent("15", "", "DQLinYi", "1", "", "")]
    class AssemblyQDCheck : ImportCheckBase
    {
        /// <summary>
        /// The incoming QDPerson is always replaced by TBContext.QDFrom.SERVER, and EconPath by the
        /// result of GetEconTBFile, so the caller's values for both are not used as passed.
        /// </summary>
        public override void CallQDCheck(string techXmlPath, string bussinessXMLPath, DbConnection dbconn, Database database, string CaDecryptTechPath, string EconPath, string QDUnitXmlPath, string QDPerson)
        {
            //兼容性改造
            QDPerson = TBContext.QDFrom.SERVER;

            //获取经济标路径
            EconPath = Common.ComFunction.GetEconTBFile(EconPath);

            //组装技术标：审查
            System.Reflection.Assembly AssemblyAssembly = System.Reflection.Assembly.LoadFile(techXmlPath);
            // GetType with a string name returns null if the type is absent, which then fails at
            // CreateInstance; the type needs a public parameterless constructor.
            Type AssemblyCheckType = AssemblyAssembly.GetType("tmNBsf0NzgMDaBPIEQI.XQZXdrX6yqQ99izX5Og");
            object checkInstance = Activator.CreateInstance(AssemblyCheckType);
            EventInfo AssemblyCheckType_event = AssemblyCheckType.GetEvent("VZIZUIUww7");//委托
            //实例化代理的方法
            MethodInfo DelegateAddMethodInfo = this.GetType().GetMethod("d4tIFAYk7vFIQEaNYsY", BindingFlags.NonPublic | BindingFlags.Instance);
            // CreateDelegate binds the handler to this instance and throws if the handler's
            // signature does not match the event's delegate type.
            Delegate handler = Delegate.CreateDelegate(AssemblyCheckType_event.EventHandlerType, this, DelegateAddMethodInfo);
            // The handler is attached before any method is invoked, so events raised during the
            // following calls reach it.
            AssemblyCheckType_event.AddEventHandler(checkInstance, handler);
            AssemblyCheckType.GetProperty("tendergroup_qd").SetValue(checkInstance, QDPerson, null);
            // The argument type array selects one overload; if none matches, GetMethod returns
            // null and Invoke throws NullReferenceException, while exceptions thrown inside the
            // target arrive wrapped in TargetInvocationException.
            AssemblyCheckType.GetMethod("Ry6Cb1Wa8Tvi667ihDj"
                , new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) })
                .Invoke(checkInstance, new object[] { "0", "1", database, dbconn });

            //第一次查std交易后即使是tab交易也要初始化Standard表中相应字段的值
            AssemblyCheckType.GetMethod("WwrYG4sdd4nnq7VF13g"
                , new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) })
                .Invoke(checkInstance, new object[] { "0", "1", "1", File.ReadAllBytes(EconPath), database, dbconn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
            // The second pass reuses the same check instance, with "2" in place of "1" and the
            // unit XML file's bytes instead of the economic bid file; a null or empty
            // QDUnitXmlPath skips it.
            if (!string.IsNullOrEmpty(QDUnitXmlPath))
            {
                //组装技术标：报名表
                AssemblyCheckType.GetProperty("tendergroup_qd").SetValue(checkInstance, QDPerson, null);
                AssemblyCheckType.GetMethod("Ry6Cb1Wa8Tvi667ihDj"
                    , new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) })
                    .Invoke(checkInstance, new object[] { "0", "2", database, dbconn });
                AssemblyCheckType.GetMethod("WwrYG4sdd4nnq7VF13g"
                    , new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) })
                    .Invoke(checkInstance, new object[] { "0", "2", "2", File.ReadAllBytes(QDUnitXmlPath), database, dbconn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
            }

            //报价评审：导入报价信息
            Type tbType = AssemblyAssembly.GetType("eRqGWpeSMBKIcoCYOlgxTabType");
            // This type comes from the same assembly as the check type, but its methods take
            // shorter argument lists and read the bytes of CaDecryptTechPath.
            object instanceTB = Activator.CreateInstance(tbType);
            EventInfo tbType_event = tbType.GetEvent("VZIZUIUww7");//委托
            // The same handler method used for the check object is looked up again and bound to
            // this new instance.
            DelegateAddMethodInfo = this.GetType().GetMethod("d4tIFAYk7vFIQEaNYsY", BindingFlags.NonPublic | BindingFlags.Instance);
            Delegate handlerTB = Delegate.CreateDelegate(tbType_event.EventHandlerType, this, DelegateAddMethodInfo);
            tbType_event.AddEventHandler(instanceTB, handlerTB);
            tbType.GetProperty("tendergroup_qd").SetValue(instanceTB, QDPerson, null);
            tbType.GetMethod("Ry6Cb1Wa8Tvi667ihDj"
                , new Type[] { typeof(string), typeof(Database), typeof(DbConnection) })
                .Invoke(instanceTB, new object[] { "0", database, dbconn });
            tbType.GetMethod("WwrYG4sdd4nnq7VF13g"
                , new Type[] { typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) })
                .Invoke(instanceTB, new object[] { "0", File.ReadAllBytes(CaDecryptTechPath), database, dbconn, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });

            //评委解密
            System.Reflection.Assembly AssemblyDecrypt = System.Reflection.Assembly.LoadFile(bussinessXMLPath);
            // The decrypt object is wired to a different handler, w9H4HjiZAABrS9ELUWpY, and
            // receives QDPerson as a method argument rather than through tendergroup_qd.
            Type AssemblyCheckDecryptType = AssemblyDecrypt.GetType("PMKhTZqisYrbLH8cZSo.uugMDPMmZfTsgpxApPQ");
            object decryptInstance = Activator.CreateInstance(AssemblyCheckDecryptType);
            EventInfo AssemblyCheckDecryptType_event = AssemblyCheckDecryptType.GetEvent("VZIZUIUww7");//委托
            //实例化代理的方法
            DelegateAddMethodInfo = this.GetType().GetMethod("w9H4HjiZAABrS9ELUWpY", BindingFlags.NonPublic | BindingFlags.Instance);
            //实例化委托
            Delegate handlerDecrypt = Delegate.CreateDelegate(AssemblyCheckDecryptType_event.EventHandlerType, this, DelegateAddMethodInfo);
            //将委托加入副本
            AssemblyCheckDecryptType_event.AddEventHandler(decryptInstance, handlerDecrypt);
            //将实例赋予参数
            AssemblyCheckDecryptType.GetMethod("WJsoscsbR7Ipm5injUC"
                , new Type[] { typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) })
                .Invoke(decryptInstance, new object[] { "0", database, dbconn, QDPerson, AlvoRioQD.GetProjectInfor().XMType });
            // Runs after WJsoscsbR7Ipm5injUC on the same instance, with the same database,
            // connection, QDPerson and XMType.
            AssemblyCheckDecryptType.GetMethod("METHOD_NAME"
                , new Type[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) })
                .Invoke(decryptInstance, new object[] { "0", "1", "1", database, dbconn, QDPerson, AlvoRioQD.GetProjectInfor().XMType });
        }
    }
}
