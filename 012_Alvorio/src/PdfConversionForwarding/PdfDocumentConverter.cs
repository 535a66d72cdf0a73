/*
 * Forwards XML-to-PDF conversion to ZtbQingBiaoProxy when the context has a hand-area path, and
 * otherwise by reflection to a QingdanConvert method on the supplied type. Proxy errors are logged
 * and rethrown. The reflection path prefers an eight-string overload and falls back to a
 * five-argument call.
 */
using System;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System.Data.OleDb;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Diagnostics.Eventing.Reader;


namespace PdfConversionForwarding
{
    [AreaIdent("462", "", "", "", "", "")]
    class PdfDocumentConverter : QingBiaoCore.ImportCheckBase//深圳标准
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string xx);

        public override void ConvertXML2PDF(object o, Type myType, string filePath, string AreaCode, string Version, string XMType, string BiaoDuanType, string Remark, string projLevel, string[] param = null)
        {

            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                QingBiaoInfo qbifo;
                // The first extra parameter reaches the proxy only when projLevel is "checkXZQH";
                // a null param array passes null, and every other level passes an empty string.
                if (projLevel == "checkXZQH")
                {
                    qbifo = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, filePath, AreaCode, Version, XMType, BiaoDuanType, Remark, context.XSDCheckArea, "QingdanConvert", param == null ? null : param[0], "", 12000);
                }
                else
                {
                    qbifo = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, filePath, AreaCode, Version, XMType, BiaoDuanType, Remark, context.XSDCheckArea, "QingdanConvert", "", "", 12000);
                }

                if (!string.IsNullOrEmpty(qbifo.ErrorInfo))
                {
                    Golobal.Log.Error(qbifo.ErrorInfo);
                    throw new Exception(qbifo.ErrorInfo);
                }
            }
            else
            {
                // The reflective call points the converter at the XSD folder under the application
                // startup path; when the eight-string overload is found, the method returns right
                // after invoking it.
                MethodInfo mi = myType.GetMethod("QingdanConvert", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (mi != null)
                {
                    mi.Invoke(o, new object[] { Application.StartupPath + AlvoRioQD.PathText + "XSD/", filePath, AreaCode, Version, XMType, BiaoDuanType, Remark, projLevel });
                    return;
                }
                else
                {
                    // The fallback looks the method up by name alone and passes only the first
                    // five values, dropping BiaoDuanType, Remark and projLevel.
                    mi = myType.GetMethod("QingdanConvert");
                    mi.Invoke(o, new object[] { Application.StartupPath + AlvoRioQD.PathText + "XSD/", filePath, AreaCode, Version, XMType });
                }
            }
        }

    }
}
