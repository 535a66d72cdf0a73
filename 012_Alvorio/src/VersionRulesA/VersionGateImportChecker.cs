/*
 * Checks an imported XML file for a required node, an accepted type attribute and a version
 * matching AlvoRioQD.context.ZBQDVersion, returning the first failing message or an empty string.
 * Both attribute values are read inside one try block, so a missing attribute leaves the remaining
 * values empty and the type check then fails.
 */
using Alvorio.ZTB.QingBiao;
using System;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
namespace VersionRulesA
{
    [AreaIdent("402", "", "DQZheJiang", "1", "", "")]
    internal class VersionGateImportChecker : QingBiaoCore.ImportCheckBase
    {
        public override string QDImportCheck(string qdPath, string templatePath = "")
        {
            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(qdPath);
            string comPID = "";
            string text = "";
            // An absent node throws rather than returning a message.
            if (xmlDocument.SelectNodes(StringLookup.StringTable.GetString(8244)).Count == 0)
            {
                throw new Exception(StringLookup.StringTable.GetString(8300));
            }
            try
            {
                XmlNode xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(8244));
                if (xmlNode != null)
                {
                    comPID = xmlNode.Attributes[StringLookup.StringTable.GetString(7378)].Value.ToString();
                }
                xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(8340));
                if (xmlNode != null)
                {
                    text = xmlNode.Attributes[StringLookup.StringTable.GetString(8400)].Value.ToString();
                }
            }
            catch (Exception)
            {
            }
            // Every type value other than the accepted one fails; the message uses a default word,
            // replaced by another for the second known type.
            if (text != StringLookup.StringTable.GetString(7194))
            {
                string str = StringLookup.StringTable.GetString(8412);
                if (text == StringLookup.StringTable.GetString(7188))
                {
                    str = StringLookup.StringTable.GetString(8424);
                }
                return StringLookup.StringTable.GetString(8438) + str + StringLookup.StringTable.GetString(8450);
            }
            // The version must equal the context value exactly.
            if (AlvoRioQD.context.ZBQDVersion != comPID)
            {
                return StringLookup.StringTable.GetString(8482);
            }
            return "";
        }
    }
}
