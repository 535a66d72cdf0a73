/*
 * Validates a sign-in XML file for import by reading the first QDT/QD node's QDType and Version
 * attributes through the DOM. QDType must be "bidder" and Version must equal the context's
 * QDVersion; an empty string means both passed.
 */
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;
using System;
using System.Xml;

namespace Checks.Standard
{
    [AreaIdent("183", "", "", "", "", "HNSXXGCBZSG")]
    internal class StandardImportCheck : ImportCheckBase
    {
        public override string QDImportCheck(string qdFilePath, string keyValue = "")
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(qdFilePath);
            string version = "";
            string qdType = "";
            // A file without QDT/QD gets a message here rather than an exception.
            if (xmlDocument.SelectNodes("QDT/QD").Count == 0)
            {
                return "签到文件名不正确或भसऑशौषষভাড়ঊর়ওষড়ाभऱभषথর়ড়डऺাগ় ";
            }
            try
            {
                XmlNode xmlNode = xmlDocument.SelectSingleNode("QDT/QD");
                XmlNode node = xmlDocument.SelectSingleNode("QDT");
                if (xmlNode != null)
                {
                    qdType = xmlNode.Attributes["QDType"].Value;
                    // If either attribute is missing, .Value throws and the catch empties version.
                    // If QDType was the missing one, qdType stays empty and the type check fails
                    // first.
                    version = xmlNode.Attributes["Version"].Value;
                }
            }
            catch (Exception)
            {
                version = "";
            }
            if (qdType != "bidder")
            {
                string text2 = "招标代理机构";
                if (qdType == "Query")
                {
                    text2 = "投标人";
                }
                return " 您导入的" + text2 + "签到文件，请选择正确的文件格式导入";
            }
            if (base.context.QDVersion != version)
            {
                return "您导入的签到文件版本为：" + base.context.QDVersion + "，开标地点只支持导入签到文件版本为：" + version;
            }
            return "";
        }
    }
}
