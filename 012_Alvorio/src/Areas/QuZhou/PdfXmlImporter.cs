/*
 * Handles bills for one QuZhou area code, covering both PDF conversion and the import check.
 * ConvertXML2PDF passes the file, the page keys, the area path from context and the first extra
 * argument, used as the sections value, to ZtbQingBiaoProxy.ConvertQDPDF. Any error text it
 * returns becomes a logged exception. QDImportCheck requires a 企业数字签名 node under 清单/清单基本信息 and a
 * 企业版本号 of "2021", returning a template or version error otherwise.
 */
using QingBiaoCore;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Linq;
using System.Xml;

namespace Areas.QuZhou
{
    /// <summary>
    /// 衢州的清单在服务端生成pdf文件，需要使用专门的工具类提交xml
    /// </summary>
    [AreaIdent("359", "", "DQQuZhou", "", "", "QZSL202201")]//浙江-衢州 新版清单
    class PdfXmlImporter : ImportCheckBase
    {
        public override void ConvertXML2PDF(object objProxy, Type typ, string filePath, string filePwd, string htmlDataKey, string htmlSKey, string html_Name, string html_QYName, string html_ProjectCode, string[] lstExtra = null)
        {
            string Sections = "";
            // Only lstExtra[0] is used; a null or empty array leaves Sections empty.
            if (lstExtra != null && lstExtra.Count() > 0)
            {
                Sections = lstExtra[0];
            }

            QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, filePath, filePwd, htmlDataKey, htmlSKey, html_Name, html_QYName, "YOUR_SERVICE_CODE", "YOUR_SERVICE_KEY", "", Sections, 12000);
            if (!string.IsNullOrEmpty(info.ErrorInfo))
            {
                Golobal.Log.Error(info.ErrorInfo);
                // Logging and then throwing leaves the failure to the caller; a null or empty
                // ErrorInfo counts as success.
                throw new Exception(info.ErrorInfo);
            }
        }

        public override string QDImportCheck(string path, string type = "")
        {
            string info = "";
            string strError = "";

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                // Load parses the whole file, so malformed XML throws and is reported as the
                // template error rather than a version error.
                doc.Load(path);
                XmlReader r = XmlReader.Create(path);
                while (r.Read())
                {
                    // The XPath check runs on the parsed document, so a missing signature node
                    // makes the first loop pass throw, which the catch turns into the template
                    // error.
                    if (doc.SelectNodes("清单/清单基本信息/企业数字签名").Count == 0)
                    {
                        throw new Exception("清单模板不正确");
                    }
                    if (r.NodeType == XmlNodeType.Element && r.Name.Equals("清单基本信息"))
                    {
                        info = r.GetAttribute("企业版本号");
                        break;
                    }
                }
                r.Close();
            }
            catch
            {
                strError = "清单模板不正确";
                return strError;
            }
            // A file that has the nodes but no 企业版本号 reaches here with null info and is reported
            // as 旧.
            if (info != "2021")
            {
                string edition = "旧";
                if (info == "2020")
                {
                    edition = "试行";
                }
                else
                {
                    if (string.IsNullOrEmpty(edition))
                        edition = "无法识别";
                   
                }
                strError = "清单版本不正确，当前版本号为" + edition + "，请核查是的否使用最新清单模板。";
            }
            return strError;
        }
    }
}
