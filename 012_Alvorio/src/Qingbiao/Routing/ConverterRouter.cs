/*
 * Routes PDF conversion either to ZtbQingBiaoProxy or to a reflected converter. When
 * context.QDHandAreaPath is set, ConvertXML2PDF calls ConvertQDPDF and, after logging, throws on
 * any ErrorInfo. Otherwise it invokes an eight-string ConvertXML2PDF on the given type, or a
 * five-argument one when that overload is absent.
 */
using System;
using System.Runtime.InteropServices;
using Alvorio.ZTB.QingBiao.Common;

namespace Qingbiao.Routing
{
    [AreaIdent("433", "", "", "", "", "")]
    internal class ConverterRouter : QingBiaoCore.ImportCheckBase
    {
        [DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string yn);
        public override void ConvertXML2PDF(object o, Type type, string xsdPath, string xmlPath, string pdfPath, string SBUnitNumber, string SBUnitName, string XSDCheckArea, string QDType, string[] Options = null)
        {
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                QingBiaoInfo info;
                // QDType "4" forwards QDType itself and Options[0], or null when Options is null.
                // Other types put context.XSDCheckArea in that slot and pass an empty string for
                // the option.
                if (QDType == "4")
                {
                    info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, xsdPath, xmlPath, pdfPath, SBUnitNumber, SBUnitName, XSDCheckArea, QDType, StringLookup.StringTable.Get(8156), Options == null ? null : Options[0], "", 12000);
                }
                else
                {
                    info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, xsdPath, xmlPath, pdfPath, SBUnitNumber, SBUnitName, XSDCheckArea, context.XSDCheckArea, StringLookup.StringTable.Get(8156), "", "", 12000);
                }
                // An empty ErrorInfo means success. Otherwise the error is logged and raised as an
                // exception, so callers see failures only as exceptions.
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
            }
            else
            {
                // This is an exact lookup for a method taking eight strings; it returns null when
                // absent.
                System.Reflection.MethodInfo method1 = type.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (method1 != null)
                {
                    method1.Invoke(o, new object[] { StringLookup.StringTable.Get(8156), xsdPath, xmlPath, pdfPath, SBUnitNumber, SBUnitName, XSDCheckArea, QDType });
                    return;
                }
                System.Reflection.MethodInfo method = type.GetMethod("ConvertXML2PDF");
                // The name-only fallback passes five arguments, dropping SBUnitName, XSDCheckArea,
                // QDType and Options.
                method.Invoke(o, new object[] { StringLookup.StringTable.Get(8156), xsdPath, xmlPath, pdfPath, SBUnitNumber });
            }
        }
    }
}
