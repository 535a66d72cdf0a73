/*
 * Checks an imported bill XML file for its template version. It reads the file until the first
 * 清单基本信息 element and takes its 企业版本号 attribute. It returns an empty string only when that value is
 * "2021". Any other value yields a version error naming the edition: "2020" is shown as 试行 and
 * everything else as 旧. A file that cannot be read leaves the version empty, so it also ends with
 * the version error.
 */
using QingBiaoCore;
using System.Xml;

namespace Areas.AnJi
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("359", "", "DQAnJiNew", "3", "", "")]//359 dqdm
    class XmlVersionChecker : ImportCheckBase
    {
        public override string QDImportCheck(string path, string type = "")
        {
            string info = "";
            string strError = "";
            try
            {
                XmlReader r = XmlReader.Create(path);
                while (r.Read())
                {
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
                strError = "数字签名不存在或已被损坏";
            }
            // A missing element or attribute leaves info empty or null, which is not "2021", so it
            // is rejected here.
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
                strError = "清单版本不正确，当前版本号为"+ edition + "，请核查是的否使用最新清单模板。";
            }
            return strError;
        }
    }
}
