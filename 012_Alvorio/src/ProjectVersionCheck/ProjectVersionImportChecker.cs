/*
 * Loads the whole bill and reads two attributes of BidDocument/BodyData: FormFileFID must be
 * BV6.3.A and ProjectFID must equal context.QDVersion. A wrong identifier returns a message naming
 * the expected format, with separate wording when the file holds BV6.3.B. A version mismatch
 * returns a message ending with the file's ProjectFID, and a pass returns an empty string.
 */
using System;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;

namespace ProjectVersionCheck
{
    [AreaIdent("183", "", "", "", "", "JSXXGC")]
    class ProjectVersionImportChecker : QingBiaoCore.ImportCheckBase
    {
        public override string QDImportCheck(string filePath, string templatefile = "")
        {
            //--------文件格式检查---------
            System.Xml.XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            // Load sits outside the try, so a missing or malformed file throws to the caller.
            doc.Load(filePath);
            string fileprojectid = "";
            string fileid = "";
            if (doc.SelectNodes("BidDocument/BodyData").Count == 0)
            {
                return "未找到指定清单";
            }

            // A missing attribute throws here. If FormFileFID was read but ProjectFID was not,
            // fileid survives and the later version test fails against the empty fileprojectid.
            try
            {
                System.Xml.XmlNode node = doc.SelectSingleNode("BidDocument/BodyData");
                System.Xml.XmlNode node2 = doc.SelectSingleNode("BidDocument/EncryptedData");
                if (node != null)
                {
                    fileid = node.Attributes["FormFileFID"].Value;
                    fileprojectid = node.Attributes["ProjectFID"].Value;
                }
            }
            catch (Exception)
            {
                fileprojectid = "";
            }
            if (fileid != "BV6.3.A")
            {
                string resultInfo = "安徽清单";
                if (fileid == "BV6.3.B")
                {
                    resultInfo = "省级资质清单";
                }
                return "当前清单不是" + resultInfo + "格式,请下载并选择正确投标清单";
            }
            else
            {
                if (context.QDVersion != fileprojectid)
                {
                    return "当前清单格式版本为：" + context.QDVersion + "，并非为最新格式，请下载最新版本的投标清单!" + fileprojectid;
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
