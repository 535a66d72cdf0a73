/*
 * Provides two overrides. ConvertXML2PDF calls a converter method found by name through
 * reflection, preferring an eight-string overload and otherwise falling back to a five-argument
 * call. QDImportCheck resolves the file with ComFunction.GetEconTBFile, reads three attribute
 * values from fixed nodes, then checks a type value, the version against
 * AlvoRioQD.context.ZBQDVersion and the content of a code, returning the first failing message or
 * an empty string.
 */
using Alvorio.ZTB.QingBiao;
using System;
using System.Reflection;
using System.Xml;

using Alvorio.ZTB.QingBiao.Common;
namespace PdfImportRules
{
    [AreaIdent("409", "", "DQJiaXingCQ", "1", "", "")]
    internal class PdfConvertingImportChecker : QingBiaoCore.ImportCheckBase
    {
        public override void ConvertXML2PDF(object converter, Type converterType, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string arg7, string[] extraArgs = null)
        {
            // Asking for exactly eight string parameters picks that overload when it exists.
            MethodInfo method = converterType.GetMethod(StringLookup.StringTable.GetString(8128), new Type[]
            {
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string)
            });
            if (method != null)
            {
                // The eight-argument call wraps arg1 to arg6 between two fixed strings.
                method.Invoke(converter, new object[]
                {
                    StringLookup.StringTable.GetString(8156),
                    arg1,
                    arg2,
                    arg3,
                    arg4,
                    arg5,
                    arg6,
                    StringLookup.StringTable.GetString(9578)
                });
                return;
            }
            // Without parameter types, GetMethod throws when several overloads share the name; the
            // method found must exist and accept these five arguments, or the call throws.
            method = converterType.GetMethod(StringLookup.StringTable.GetString(8128));
            method.Invoke(converter, new object[]
            {
                StringLookup.StringTable.GetString(8156),
                arg1,
                arg2,
                arg3,
                arg4
            });
        }

        public override string QDImportCheck(string qdPath, string templatePath = "")
        {
            string comPID = "";
            string text = "";
            string zBMCode = "";
            string econtype = "";
            // All later reads use the path GetEconTBFile returns, not the one passed in.
            qdPath = ComFunction.GetEconTBFile(qdPath);

            XmlDocument xmlDocument = new XmlDocument();
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(qdPath);
            // The reader only paces the loop; each Read queries the whole loaded document again.
            // The loop ends at the first element where the third node is found, or at the end of
            // the file.
            XmlReader r = XmlReader.Create(qdPath);
            while (r.Read())
            {
                // A document without this node throws on the first Read, before any value is read.
                if (xmlDocument.SelectNodes(StringLookup.StringTable.GetString(8244)).Count == 0)
                {
                    throw new Exception(StringLookup.StringTable.GetString(8300));
                }
                try
                {

                    if (r.NodeType == XmlNodeType.Element)
                    {

                        XmlNode xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(8244));
                        if (xmlNode != null)
                        {
                            comPID = xmlNode.Attributes[StringLookup.StringTable.GetString(7378)].Value;
                        }
                        xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(8340));
                        if (xmlNode != null)
                        {
                            econtype = xmlNode.Attributes[StringLookup.StringTable.GetString(8400)].Value;
                        }
                        xmlNode = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(9504));
                        if (xmlNode != null)
                        {
                            zBMCode = xmlNode.Attributes[StringLookup.StringTable.GetString(9564)].Value.ToString();
                            break;
                        }
                    }
                }
                catch (Exception)
                {
                    comPID = "";
                    zBMCode = "";
                }
            }
            r.Close();

            // Any type value but the accepted one fails; the message embeds a default word,
            // swapped for another when the type equals the second known value.
            if (econtype != StringLookup.StringTable.GetString(7194))
            {
                string str = StringLookup.StringTable.GetString(8412);
                if (econtype == StringLookup.StringTable.GetString(7188))
                {
                    str = StringLookup.StringTable.GetString(8424);
                }
                return StringLookup.StringTable.GetString(8438) + str + StringLookup.StringTable.GetString(8450);
            }
            if (AlvoRioQD.context.ZBQDVersion != comPID)
            {
                return StringLookup.StringTable.GetString(9600);
            }
            // The code passes when it contains the fixed substring anywhere.
            if (!zBMCode.ToString().Contains(StringLookup.StringTable.GetString(9628)))
            {
                return StringLookup.StringTable.GetString(9640);
            }
            // text is never reassigned, so passing every check returns an empty string.
            return text;
        }
    }
}
