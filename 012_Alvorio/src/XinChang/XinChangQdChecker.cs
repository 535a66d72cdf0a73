/*
 * Loads the file into an XmlDocument and checks the node selected by XPath entry 11670: a missing
 * node returns message 8300, an attribute 11786 other than entry 11412 returns a message naming
 * one of two kinds, and an attribute 11798 that differs from context.ZBQDVersion returns message
 * 9600. An empty string means the file passed.
 */
using System;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;

namespace XinChang
{
    /// <summary>
    /// 新昌
    /// </summary>
    [AreaIdent("183", "", "DQXinChang", "1", "", "")]
    class XinChangQdChecker : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// 检查清单
        /// </summary>
        /// <param name="xmlPath">XML清单路径</param>
        /// <param name="strJd">阶段标识</param>
        /// <returns></returns>
        public override string QDImportCheck(string xmlPath,String strJd="")
        {
            XmlDocument xDoc = new XmlDocument();
            // With no resolver, loading fetches no external DTDs or entities; load errors
            // propagate because they occur outside the try.
            xDoc.XmlResolver = null;
            xDoc.Load(xmlPath);
            string localLargeVersion = "";
            string xmlEdition = "";

            if (xDoc.SelectNodes(StringLookup.StringTable.GetString(11670)).Count == 0)
            {
                return StringLookup.StringTable.GetString(8300);
            }
            // A missing attribute throws on .Value and is swallowed, leaving that value and any
            // later one empty for the comparisons below.
            try
            {
                XmlNode _gcXmlNode_QD = xDoc.SelectSingleNode(StringLookup.StringTable.GetString(11670));
                xDoc.SelectSingleNode(StringLookup.StringTable.GetString(11724));

                if (_gcXmlNode_QD != null)
                {
                    xmlEdition = _gcXmlNode_QD.Attributes[StringLookup.StringTable.GetString(11786)].Value.ToString();
                    localLargeVersion = _gcXmlNode_QD.Attributes[StringLookup.StringTable.GetString(11798)].Value.ToString();
                }
            }
            catch
            { }
            // An edition matching entry 8122 names the entry-8424 kind in the message; every other
            // mismatch, including an empty edition, names the entry-8412 kind.
            if (xmlEdition != StringLookup.StringTable.GetString(11412))
            {
                string strQD = StringLookup.StringTable.GetString(8412);
                if (xmlEdition == StringLookup.StringTable.GetString(8122))
                {
                    strQD = StringLookup.StringTable.GetString(8424);
                }
                return StringLookup.StringTable.GetString(8438) + strQD + StringLookup.StringTable.GetString(8450);
            }
            // Exact, case-sensitive comparison against the tender's version.
            if (context.ZBQDVersion != localLargeVersion)
            {
                return StringLookup.StringTable.GetString(9600);
            }
            return "";
        }
    }
}
