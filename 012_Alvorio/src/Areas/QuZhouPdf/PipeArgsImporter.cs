/*
 * Handles bills for a QuZhou area under code 345. QDImportCheck loads the whole document, requires
 * a 清单/清单基本信息 node and accepts only a 企业版本号 of "2021". ConvertXML2PDF calls a ConvertXML2PDF
 * method on the supplied proxy object by reflection, choosing the overload by the first extra
 * argument. A value holding '|' selects the ten-string overload with an address and port.
 * Otherwise the eight-string overload is tried first, then a method found by name alone with five
 * arguments.
 */
using QingBiaoCore;
using System;
using System.Linq;
using System.Reflection;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;

namespace Areas.QuZhouPdf
{
    [AreaIdent("345", "", "DQQuZhou", "1", "", "")]//345 dqdm 衢州
    class PipeArgsImporter : ImportCheckBase
    {
        public override string QDImportCheck(string path, string type = "")
        {
            string strError = string.Empty;
            //模板检测 1
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Load throws on malformed XML; nothing here catches it, so the exception reaches the
            // caller.
            doc.Load(path);

            string info = "";
            //清单模板验证
            if (doc.SelectNodes("清单/清单基本信息").Count == 0)
            {
                return "清单模板不正确";
            }
            try
            {
                XmlNode node = doc.SelectSingleNode("清单/清单基本信息");
                XmlNode math = doc.SelectSingleNode("清单/清单基本信息/企业数字签名");

                if (node != null)
                {
                    // A missing 企业版本号 attribute throws NullReferenceException, which the empty
                    // catch swallows; info then stays empty and is reported as the 旧 version.
                    info = node.Attributes["企业版本号"].Value;
                }
            }
            catch { }

            if (info != "2021")
            {
                string edition = "旧";
                if (info == "2020")
                {
                    edition = "试行";
                }
                strError = "清单版本不正确，当前版本号为" + edition + "，请核查是的否使用最新清单模板。";
            }
            return strError;
        }

        public override void ConvertXML2PDF(object objProxy, Type typ, string filePath, string filePwd, string htmlDataKey, string htmlSKey, string html_Name, string html_QYName, string html_ProjectCode, string[] lstExtra = null)
        {
            string Sections = "";
            if (lstExtra != null && lstExtra.Count() > 0)
            {
                Sections = lstExtra[0];
            }
            if (Sections.Contains('|'))
            {

                // Example: Sections "a|b" gives ipAddress "a" and port "b"; any text after a
                // second '|' is ignored.
                string ipAddress = Sections.Split('|')[0];
                string port = Sections.Split('|')[1];
                MethodInfo method = typ.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                // If the proxy has no ten-string overload, the method returns without converting;
                // the fallbacks below are reached only when Sections has no '|'.
                if (method != null)
                {
                    method.Invoke(objProxy, new object[] { "YOUR_SERVICE_KEY", filePath, filePwd, htmlDataKey, htmlSKey, html_Name, html_QYName, html_ProjectCode, ipAddress, port });
                    return;
                }
            }
            else
            {
                MethodInfo method = typ.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (method != null)
                {
                    method.Invoke(objProxy, new object[] { "YOUR_SERVICE_KEY", filePath, filePwd, htmlDataKey, htmlSKey, html_Name, html_QYName, html_ProjectCode });
                    return;
                }
                // GetMethod by name alone throws AmbiguousMatchException when several overloads
                // share the name, and a null result makes Invoke throw NullReferenceException.
                method = typ.GetMethod("ConvertXML2PDF");
                method.Invoke(objProxy, new object[] { "YOUR_SERVICE_KEY", filePath, filePwd, htmlDataKey, htmlSKey });
            }

        }
    }
}
