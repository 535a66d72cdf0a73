/*
 * Forwards XML-to-PDF conversion by reflection to a QingdanConvert method on myType, choosing the
 * overload from the first extra parameter. A value containing '|' supplies two extra names to a
 * ten-string overload. Otherwise an eight-string overload is tried first, then a name-only lookup
 * called with five values.
 */
using System;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System.Data.OleDb;
using System.Reflection;
using AlvorioXSDCheck;
using System.Linq;

namespace ReflectivePdfForwarding
{
    [AreaIdent("451", "", "DQQuZhou", "1", "", "")]
    class ReflectivePdfForwarder : QingBiaoCore.ImportCheckBase//衢州标准（一标准＋其他）
    {

        public override void ConvertXML2PDF(object o, Type myType, string filePath, string AreaCode, string Version, string XMType, string BiaoDuanType, string Remark, string projLevel, string[] param = null)
        {
            string parmeter = "";
            if (param != null && param.Count() > 0)
            {
                parmeter = param[0];
            }
            // "X|Y" yields project name X and organization name Y, and segments after the second
            // are ignored; if the ten-string overload is absent, nothing is converted and no
            // fallback is tried.
            if (parmeter.Contains('|'))
            {
                string FuchengProjName = parmeter.Split('|')[0];
                string FuchengORGName = parmeter.Split('|')[1];
                MethodInfo mi = myType.GetMethod("QingdanConvert", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (mi != null)
                {
                    mi.Invoke(o, new object[] { Application.StartupPath + AlvoRioQD.PathText + "XSD/", filePath, AreaCode, Version, XMType, BiaoDuanType, Remark, projLevel, FuchengProjName, FuchengORGName });
                }
            }
            else
            {
                MethodInfo mi = myType.GetMethod("QingdanConvert", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (mi != null)
                {
                    mi.Invoke(o, new object[] { Application.StartupPath + AlvoRioQD.PathText + "XSD/", filePath, AreaCode, Version, XMType, BiaoDuanType, Remark, projLevel });
                    return;
                }
                else
                {
                    // The name-only lookup passes just the XSD folder, file path, area code,
                    // version and project type.
                    mi = myType.GetMethod("QingdanConvert");
                    mi.Invoke(o, new object[] { Application.StartupPath + AlvoRioQD.PathText + "XSD/", filePath, AreaCode, Version, XMType });
                }
            }

        }
    }
}
