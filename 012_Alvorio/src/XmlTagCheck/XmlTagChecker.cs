/*
 * Streams the XML file to the first element with a fixed name and compares one fixed attribute on
 * it against an accepted value. The element and attribute lookup matches AttributeChecker, but the
 * accepted value differs. An empty string means a match, and every other outcome, including a
 * missing element, returns one fixed message.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System.Web;
using System.IO;
using System.Xml;
using XmlTagCheck;
using QingBiaoPlugin;

namespace XmlTagCheck
{
    [AreaIdent("547", "", "", "", "", "")]
    class XmlTagChecker : QingBiaoQDHandler
    {
        public override string QDImportCheck(string filename, string GetInputInfoJson = "")
        {
            using (XmlReader reader = XmlReader.Create(filename))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Only the first element with this name is examined, and the method
                        // returns before reading further.
                        if (reader.Name == AlvoRioQD.encrypttag("/9AeLv5rEScmdQZmbErm7g=="))
                        {
                            if (reader.GetAttribute(AlvoRioQD.encrypttag("2A68tXVBp90NBHpOo9Anzw==")) == AlvoRioQD.encrypttag("U5vJ+QAYY2qfYgb3q78k3KDD0gPT7FZY"))
                            {
                                return "";
                            }
                            else
                            {
                                return AlvoRioQD.encrypttag("IX0EtbzQ0VTGH+KjwEeI2A==");
                            }
                        }
                    }
                }
            }
            return AlvoRioQD.encrypttag("IX0EtbzQ0VTGH+KjwEeI2A==");
        }
    }
}
