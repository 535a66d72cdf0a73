/*
 * Area-specific overrides of ImportCheckBase for PDF conversion and bid file import checks.
 * ConvertXML2PDF calls a converter object by reflection, preferring a ten-string overload and
 * falling back to a five-argument call. QDImportCheck resolves the bid file path, streams it to
 * the first QDCheckTS_DZ element and compares that element's checkversion with context.QDVersion.
 * It returns an empty string on a match and an error message otherwise.
 */
using System;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;

namespace Qingbiao.Legacy
{
    [AreaIdent("59", "", "", "", "", "")]
    internal class LegacyXmlPdfConverter : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Prefers the ten-string overload, passing Options[0], or an empty string when Options
        /// is omitted.
        /// </summary>
        public override void ConvertXML2PDF(object o, Type type, string xsdPath, string xmlPath, string pdfPath, string SBUnitNumber, string SBUnitName, string XSDCheckArea, string QDType, string[] Options = null)
        {
            // This is an exact-signature lookup. It returns null when the type has no public
            // instance method taking ten strings.
            System.Reflection.MethodInfo method1 = type.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
            if (method1 != null)
            {
                // The first argument is string-table entry 8156, and the tenth is always an empty
                // string.
                method1.Invoke(o, new object[] { StringLookup.StringTable.Get(8156), xsdPath, xmlPath, pdfPath, SBUnitNumber, SBUnitName, XSDCheckArea, QDType, Options != null ? Options[0] : "", "" });
                return;
            }
            // This lookup uses the name only. If the type declares several ConvertXML2PDF
            // overloads, GetMethod throws AmbiguousMatchException, so this path relies on there
            // being a single one.
            System.Reflection.MethodInfo method = type.GetMethod("ConvertXML2PDF");
            method.Invoke(o, new object[] { StringLookup.StringTable.Get(8156), xsdPath, xmlPath, pdfPath, SBUnitNumber });
        }

        public override string QDImportCheck(string zbqdPath, string massName = "")
        {
            zbqdPath = ComFunction.GetEconTBFile(zbqdPath);
            string checkversion2 = "";
            try
            {
                XmlDocument xDoc = new XmlDocument();
                // Streaming lets the loop stop at the first QDCheckTS_DZ without loading the whole
                // file.
                XmlReader xr = XmlReader.Create(zbqdPath);
                while (xr.Read())
                {
                    if (xr.NodeType == XmlNodeType.Element)
                    {
                        if (xr.Name == "QDCheckTS_DZ")
                        {
                            // GetAttribute returns null when checkversion is absent, which then
                            // fails the comparison below.
                            checkversion2 = xr.GetAttribute("checkversion");
                            break;
                        }
                    }
                }
                xr.Close();
                if (checkversion2 != context.QDVersion)
                {
                    return "缺少清标技术文件或清标技术文件无法识别";
                }

            }
            catch
            {
                // Unreadable or malformed XML gets the same message as a version mismatch.
                return "缺少清标技术文件或清标技术文件无法识别";
            }
            return "";
        }
    }
}
