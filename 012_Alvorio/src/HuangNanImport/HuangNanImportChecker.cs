/*
 * Handles bills for one HuangNan area code: PDF conversion through a proxy and an import check.
 * ConvertXML2PDF calls the proxy's eight-string ConvertXML2PDF by reflection and falls back to a
 * five-argument call of the method found by name. QDImportCheck rejects any 企业版本号 other than
 * "2021". For "2021", it requires the native StringSet result for 项目编码 to contain one of four
 * marker strings, and logs that result when none matches. An empty return string means the file
 * passed.
 */
using QingBiaoCore;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace HuangNanImport
{
    /// <summary>
    /// 指定areacode:黄南-XXGCSLTYFB
    /// </summary>
    [AreaIdent("359", "", "", "", "", "HNSXXGCSLTYFB")]//359 dqdm
    class HuangNanImportChecker : ImportCheckBase
    {
        /// <summary>
        /// Same StringCal.Dll export used by the check below; its returned pointer is read as ANSI
        /// text.
        /// </summary>
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string strValue);

        public override void ConvertXML2PDF(object objProxy, Type typ, string filePath, string filePwd, string htmlDataKey, string htmlSKey, string html_Name, string html_QYName, string html_ProjectCode, string[] lstExtra = null)
        {
            System.Reflection.MethodInfo method = typ.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
            if (method != null)
            {
                // A fixed key and token are passed as the first and last arguments, so the
                // caller's html_ProjectCode is not forwarded.
                method.Invoke(objProxy, new object[] { "YOUR_SERVICE_KEY", filePath, filePwd, htmlDataKey, htmlSKey, html_Name, html_QYName, "YOUR_SERVICE_TOKEN" });
            }
            else
            {
                // GetMethod by name alone throws AmbiguousMatchException when several overloads
                // exist, and a null result makes Invoke throw NullReferenceException.
                method = typ.GetMethod("ConvertXML2PDF");
                method.Invoke(objProxy, new object[] { "YOUR_SERVICE_KEY", filePath, filePwd, htmlDataKey, htmlSKey });
            }

        }
        public override string QDImportCheck(string path, string type = "")
        {
            #region 清单模板验证 time:20180730
            XmlDocument doc = new XmlDocument();
            // With XmlResolver null, loading does not resolve external resources such as DTDs.
            doc.XmlResolver = null;
            XmlReader r = XmlReader.Create(path);
            // Load parses the whole file before the reader loop, so malformed XML throws out of
            // the method here.
            doc.Load(path);
            string info = "";
            string strXMFrameID = "";
            while (r.Read())
            {
                // The try covers only the per-node check; exceptions from r.Read in the loop
                // condition propagate.
                try
                {
                    if (r.NodeType == XmlNodeType.Element && r.Name == "清单基本信息")
                    {
                        info = r.GetAttribute("企业版本号");
                        strXMFrameID = r.GetAttribute("项目编码");
                        break;
                    }
                }
                catch
                { }

            }
            r.Close();
            // If no 清单基本信息 element exists, info stays empty and is reported as 旧.
            if (info != "2021")
            {
                string edition = "旧";
                if (info == "2020")
                {
                    edition = "试行";
                }
                return "清单版本不正确，当前版本号为" + edition + "，请核查是的否使用最新清单模板。";
            }
            else
            {
                // The native result is copied into a managed string, and the check below is
                // substring-based, so a marker anywhere in the text passes.
                string md5Code = Marshal.PtrToStringAnsi(StringSet(strXMFrameID));
                string[] sound = new string[] { "P4Int", "Package", "com.alvorio.pdfsign.PDFSignDetail", "com.alvorio.entity.PDFSignInfo" };
                bool flag = false;
                // flag becomes true for any one of the four markers; the loop keeps going, but the
                // outcome is the same.
                foreach (string str in sound)
                {
                    if (md5Code.Contains(str))
                    {
                        flag = true;
                    }
                }
                if (!flag)
                {
                    Golobal.Log.Error("清单项目编号不在清单里提取"+ md5Code);
                    return "清单模板格式不正确，请使用正确的清单模板";
                }
            }
            #endregion
            return "";
        }
    }
}
