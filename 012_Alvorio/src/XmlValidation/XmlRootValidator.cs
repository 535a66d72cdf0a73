/*
 * Accepts an imported file only when its XML root element is Document with version exactly
 * "v3.1.0", returning an empty string. Other roots or versions get the out-of-standard message,
 * and a load failure returns "签到文件有误！".
 */
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using System.Data.OleDb;
using System.Xml.Schema;
using AlvorioXSDCheck;
using Alvorio.ZTB.QingBiao;

namespace XmlValidation
{
    [AreaIdent("500", "", "", "3", "1", "")]
    class XmlRootValidator : QingBiaoCore.ImportCheckBase//3.1标准（基础信息+其他标段）
    {
        public override string QDImportCheck(string qdPath, string BiaoduanType = "")
        {
            try
            {
                //验证格式是否匹配
                string message = "";
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                xmlDoc.Load(qdPath);
                System.Xml.XmlNode rootnode = xmlDoc.DocumentElement;
                if (rootnode != null && rootnode.Name == "Document")
                {
                    // The null-conditional read makes a missing version attribute fall into the
                    // same rejection as a different version such as "v3.0.0".
                    string sVersion = rootnode.Attributes["version"]?.Value;
                    if (string.IsNullOrEmpty(sVersion) || sVersion != "v3.1.0")
                    {
                        message = "该签到文件版本不在规范中,无法签到";
                    }
                }
                else
                {
                    message = "该签到文件版本不在规范中,无法签到";
                }
                return message;
            }
            catch
            {
                return "签到文件有误！";
            }
        }
    }
}
