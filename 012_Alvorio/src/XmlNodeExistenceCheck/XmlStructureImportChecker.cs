/*
 * Loads the bill at the path GetEconTBFile returns and passes it only if BidDocument/EncryptedData
 * exists at least once, returning an empty string or a rejection message. A load failure does not
 * become a message but is rethrown as a new exception with a fixed text.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
namespace XmlNodeExistenceCheck
{
    [AreaIdent("196", "", "DQLiShui", "1", "", "")]
    class XmlStructureImportChecker : QingBiaoCore.ImportCheckBase
    {
        public override string QDImportCheck(string filePath, string templatefile = "")
        {
            //--------文件格式检查---------
            string result = "";
            filePath = ComFunction.GetEconTBFile(filePath);
            try
            {
                System.Xml.XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(filePath);

                if (doc.SelectNodes("BidDocument/EncryptedData").Count == 0)
                {
                    result = "当前清单不是合法化的电子清单";
                }
            }
            catch (Exception)
            {
                throw new Exception("未找到指定清单");
            }
            return result;
        }

    }
}
