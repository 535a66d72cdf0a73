/*
 * Streams the XML file named by filename to the first element whose name equals one fixed value,
 * then compares one of its attributes with another fixed value. An empty string is returned only
 * on a match. A different attribute value, a missing attribute or a missing element all yield the
 * same fixed message.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System.Web;
using System.IO;
using System.Xml;
using AttributeCheck;
using QingBiaoPlugin;

namespace AttributeCheck
{
    [AreaIdent("533", "", "", "", "", "")]
    class AttributeChecker : QingBiaoQDHandler
    {
        public override string QDImportCheck(string filename, string GetInputInfoJson = "")
        {
            using (XmlReader reader = XmlReader.Create(filename))
            {
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Only the first element with this name decides the result, and nothing
                        // after it is read.
                        if (reader.Name == AlvoRioQD.encrypttag("/9AeLv5rEScmdQZmbErm7g=="))
                        {
                            if (reader.GetAttribute(AlvoRioQD.encrypttag("2A68tXVBp90NBHpOo9Anzw==")) == AlvoRioQD.encrypttag("YhCkJZyD3NQ5KE5UBAisbIhv0OBXIas5"))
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
