/*
 * Dispatches PDF conversion for this area by reflection. Without Options, ConvertXML2PDF defers to
 * the base implementation. With Options, it calls a nine-string ConvertXML2PDF on the converter
 * type when one exists, passing Options[0] last. Otherwise it invokes the name-only ConvertXML2PDF
 * with five arguments.
 */
using System;
using Alvorio.ZTB.QingBiao.Common;

namespace Qingbiao.ReflectionPdf
{
    [AreaIdent("418", "", "", "1", "", "")]
    internal class ReflectionPdfConverter : QingBiaoCore.ImportCheckBase
    {
        public override void ConvertXML2PDF(object o, Type type, string xsdPath, string xmlPath, string pdfPath, string SBUnitNumber, string SBUnitName, string XSDCheckArea, string QDType, string[] Options = null)
        {
            if (Options == null)
            {
                base.ConvertXML2PDF(o, type, xsdPath, xmlPath, pdfPath, SBUnitNumber, SBUnitName, XSDCheckArea, QDType, null);
                return;
            }
            // This is an exact-signature lookup. It returns null when no public method takes nine
            // strings.
            System.Reflection.MethodInfo method1 = type.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
            if (method1 != null)
            {
                // Options must hold at least one element here; an empty array throws
                // IndexOutOfRangeException.
                method1.Invoke(o, new object[] { StringLookup.StringTable.Get(8156), xsdPath, xmlPath, pdfPath, SBUnitNumber, SBUnitName, XSDCheckArea, QDType, Options[0] });
                return;
            }
            System.Reflection.MethodInfo method = type.GetMethod("ConvertXML2PDF");
            // This fallback drops SBUnitName, XSDCheckArea, QDType and Options.
            method.Invoke(o, new object[] { StringLookup.StringTable.Get(8156), xsdPath, xmlPath, pdfPath, SBUnitNumber });
        }
    }
}
