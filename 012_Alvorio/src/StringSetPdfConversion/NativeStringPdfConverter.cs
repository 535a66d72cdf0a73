/*
 * Checks an imported file and converts XML to PDF for one standard. The check reads the Remark
 * attribute of Datas/ProjectInfo/AreaCode and passes it through the native StringSet export; the
 * file is accepted only if the returned text contains "1100". Every failure returns "文件有误！" and
 * success returns an empty string. Conversion picks a QingdanConvert overload by reflection,
 * according to whether the first extra parameter contains '|'.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.Properties;
using System.Data.OleDb;
using System.Runtime.InteropServices;
using System.Xml.Schema;
using AlvorioXSDCheck;
using System.Reflection;
using System.Linq;

namespace StringSetPdfConversion
{
    [AreaIdent("488", "", "", "1", "", "")]
    class NativeStringPdfConverter : QingBiaoCore.ImportCheckBase//一标准（基础信息）
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string xx);

        //判断加密的文件是否是正确
        public override string QDImportCheck(string qdPath, string XMType = "")
        {
            string sPath;
            try
            {
                //验证格式是否匹配
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(qdPath);

                XmlNode xNode = xmlDoc.SelectSingleNode("Datas/ProjectInfo/AreaCode");
                if (xNode != null)
                {
                    // A node without a Remark attribute throws here, and the catch turns that into
                    // the same "文件有误！" as a missing node or unreadable XML.
                    sPath = xNode.Attributes["Remark"].Value.ToString();
                }
                else
                {
                    return "文件有误！";
                }
            }
            catch
            {
                return "文件有误！";
            }
            string message = "";
            // This call sits outside the try, so an exception from loading or calling the native
            // library reaches the caller instead of becoming an error message.
            string stemp = Marshal.PtrToStringAnsi(StringSet(sPath));
            if (!stemp.Contains("1100"))
            {
                message = "文件有误！";
            }

            return message;
        }

        public override void ConvertXML2PDF(object o, Type myType, string filePath, string AreaCode, string Version, string XMType, string BiaoDuanType, string Remark, string projLevel, string[] param = null)
        {
            string parmeter = "";
            if (param != null && param.Count() > 0)
            {
                parmeter = param[0];
            }
            // "X|Y" sends X and Y as the last two of ten strings, and nothing is invoked if that
            // overload is absent. Without '|', the eight-string overload is tried before a
            // five-value call to the method found by name.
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
                    mi = myType.GetMethod("QingdanConvert");
                    mi.Invoke(o, new object[] { Application.StartupPath + AlvoRioQD.PathText + "XSD/", filePath, AreaCode, Version, XMType });
                }
            }

        }
    }
}
