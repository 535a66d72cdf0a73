/*
 * Streams the bill XML only until its first document element and takes that element's FormFileFID
 * and ProjectFID. It then applies the identifier and version tests used by the other checkers,
 * with a version message that omits both values.
 */
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
namespace VersionAttributeCheck
{
    [AreaIdent("198", "", "DQYiWu", "1", "", "")]
    class VersionImportChecker : QingBiaoCore.ImportCheckBase
    {
        public override string QDImportCheck(string filePath, string templatefile = "")
        {
            filePath = ComFunction.GetEconTBFile(filePath);
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(filePath);
            string fileId = "";
            string versionNumber = "";
            // The try guards only the element test, so an exception from Read itself escapes the
            // method.
            while (reader.Read())
            {
                try
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        if (reader.Name == "document")
                        {
                            // GetAttribute gives null for an absent attribute, and null never
                            // equals BV6.3.A, so such a file is rejected. With no document element
                            // at all, fileId stays empty with the same result.
                            fileId = reader.GetAttribute("FormFileFID");
                            versionNumber = reader.GetAttribute("ProjectFID");
                            break;
                        }
                    }
                }
                catch
                {
                }
            }
            reader.Close();
            if (fileId != "BV6.3.A")
            {
                string resultInfo = "安徽清单";
                if (fileId == "BV6.3.B")
                {
                    resultInfo = "省级资质清单";
                }
                return "当前清单不是" + resultInfo + "格式,请下载并选择正确投标清单";
            }
            else
            {
                if (context.QDVersion != versionNumber)
                {
                    return "当前清单格式并非为最新格式，请下载最新版本的投标清单!";
                }
                else
                {
                    return "";
                }
            }
        }
    }
}
