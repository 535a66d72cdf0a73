/*
 * Supplies two hooks: a version check on an imported file and a conversion of XML to PDF.
 * QDImportCheck compares the version read from the file with the version held by the context and
 * returns an empty string when they agree. ConvertXML2PDF delegates to ZtbQingBiaoProxy when the
 * context has a QDHandAreaPath. Otherwise it calls a conversion method on the supplied object
 * through reflection.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Common = Alvorio.ZTB.QingBiao.Common;
using System;
using System.Web;
using System.Runtime.InteropServices;
using QdVersionCheck;
using QingBiaoPlugin;

namespace QdVersionCheck
{
    [AreaIdent("556", "", "", "", "", "")]
    class QdVersionChecker : QingBiaoQDHandler
    {
        [DllImport("StringCal.Dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr StringSet(string proj);

        public override string QDImportCheck(string filename, string GetInputInfoJson = "")
        {
            string result = "";
            string json = "";
            string expectedVersion = context.ZBQDVersion;
            string fileVersion = new Bootstrap.QDVersionProvider().GetQDVersion(filename, out json, Common.TBContext.Econ.TB);
            // This is an ordinal string comparison, so any difference in case or whitespace, or a
            // null on one side only, counts as a mismatch.
            if (fileVersion != expectedVersion)
            {
                // The message places the file's version first and the expected version second.
                result = AlvoRioQD.encrypttag("PLdSPFVvRpp/4i7TSy5fjnxtkwa4+7SuoXGCrCm8er2q9nQa2vZcFKIS41SwYJ+FScHtrDzIBXr3ape5+gPsBw==") + fileVersion + AlvoRioQD.encrypttag("HW+Pl+Z7F58lBlIEm1jIHw==") + expectedVersion + AlvoRioQD.encrypttag("N618jQLJuiY5M3N9HLoNHwGnHFjr4PQH");
            }
            return result;
        }

        public override void ConvertXML2PDF(object obj, Type type, string xmlFile, string pdfFile, string projectName, string sectionName, string fileType, string extraInfo, string accessMode, string[] infoargs = null)
        {
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                QingBiaoInfo info;
                // When accessMode equals this fixed value, fileType is replaced by another fixed
                // value and accessMode is passed where the other branch passes
                // context.XSDCheckArea. A non-null infoargs must then hold at least one element,
                // because its first entry is read.
                if (accessMode == AlvoRioQD.encrypttag("CTfSMy4TPscvBmCCxPLCpA=="))
                {
                    info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, xmlFile, pdfFile, projectName, sectionName, AlvoRioQD.encrypttag("rwwkUm/uPPERVLea+swo6g=="), extraInfo, accessMode, AlvoRioQD.encrypttag("BZLfhAMNKRS+/ktmia8YCQw6pHojTfkc"), infoargs == null ? null : infoargs[0], "", 12000);
                }
                else
                {
                    info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, xmlFile, pdfFile, projectName, sectionName, fileType, extraInfo, context.XSDCheckArea, AlvoRioQD.encrypttag("BZLfhAMNKRS+/ktmia8YCQw6pHojTfkc"), "", "", 12000);
                }
                // A non-empty ErrorInfo is logged and rethrown as an exception, which is the only
                // way a caller learns that the conversion failed.
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Common.Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
            }
            else
            {
                // An overload taking eight strings is preferred, and its first argument is always
                // the same fixed value.
                System.Reflection.MethodInfo convert2pdfMethod = type.GetMethod(AlvoRioQD.encrypttag("m0MsCMsD9ncGydOFVW40oA=="), new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (convert2pdfMethod != null)
                {
                    convert2pdfMethod.Invoke(obj, new object[] { AlvoRioQD.encrypttag("BZLfhAMNKRS+/ktmia8YCQw6pHojTfkc"), xmlFile, pdfFile, projectName, sectionName, fileType, extraInfo, accessMode });
                }
                else
                {
                    // The fallback looks the method up by name alone and passes only five
                    // arguments, so fileType, extraInfo and accessMode are dropped.
                    convert2pdfMethod = type.GetMethod(AlvoRioQD.encrypttag("m0MsCMsD9ncGydOFVW40oA=="));
                    convert2pdfMethod.Invoke(obj, new object[] { AlvoRioQD.encrypttag("BZLfhAMNKRS+/ktmia8YCQw6pHojTfkc"), xmlFile, pdfFile, projectName, sectionName });
                }
            }
        }
    }
}
