/*
 * Produces PDFs through ZtbQingBiaoProxy and checks bid files for this area. ConvertXML2PDF runs
 * ConvertQDPDF twice. The first run uses SBUnitNumber and context.XSDCheckArea; the second uses a
 * sibling "QZ" path and string-table entry 8228 in the same slots. An ErrorInfo from either run is
 * logged and thrown, so the second run happens only after the first succeeds. QDImportCheck
 * requires a QDCheckTS_DZ node, then checks BiddingAid DeviceType against "7" and checkversion
 * against context.ZBQDVersion.
 */
using System;
using System.Xml;
using System.IO;
using Alvorio.ZTB.QingBiao.Common;

namespace Qingbiao.Pdf
{
    [AreaIdent("444", "", "DQZhouShanNew", "1", "", "")]
    internal class ZoneQingBiaoConverter : QingBiaoCore.ImportCheckBase
    {
        public override void ConvertXML2PDF(object o, Type type, string xsdPath, string xmlPath, string pdfPath, string SBUnitNumber, string SBUnitName, string XSDCheckArea, string QDType, string[] Options = null)
        {
            // The QDType parameter is not forwarded; context.XSDCheckArea fills that argument slot
            // instead.
            QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, xsdPath, xmlPath, pdfPath, SBUnitNumber, SBUnitName, XSDCheckArea, context.XSDCheckArea, StringLookup.StringTable.Get(8156), "", "", 12000);
            if (!string.IsNullOrEmpty(info.ErrorInfo))
            {
                Golobal.Log.Error(info.ErrorInfo);
                throw new Exception(info.ErrorInfo);
            }
            // SBUnitNumber is treated as a path here; for "C:\a\b.xml" this gives "C:\a\bQZ.xml".
            FileInfo fi = new FileInfo(SBUnitNumber);
            string pdfpath2 = Path.Combine(fi.DirectoryName, Path.GetFileNameWithoutExtension(fi.Name) + "QZ" + fi.Extension);
            // All other inputs match the first run, including pdfPath. Only the QZ path and entry
            // 8228 differ.
            QingBiaoInfo info2 = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, xsdPath, xmlPath, pdfPath, pdfpath2, SBUnitName, XSDCheckArea, StringLookup.StringTable.Get(8228), StringLookup.StringTable.Get(8156), "", "", 12000);
            if (!string.IsNullOrEmpty(info2.ErrorInfo))
            {
                Golobal.Log.Error(info2.ErrorInfo);
                throw new Exception(info2.ErrorInfo);
            }
        }

        public override string QDImportCheck(string zbqdPath, string massName = "")
        {
            XmlDocument xDoc = new XmlDocument();
            xDoc.XmlResolver = null;
            // Load is outside any try, so a missing or malformed file throws to the caller instead
            // of returning a message.
            xDoc.Load(zbqdPath);
            string ver2 = "";
            string deviceType = "";
            // A missing QDCheckTS_DZ throws, unlike the version and device mismatches, which
            // return messages.
            if (xDoc.SelectNodes("//QDCheckTS_DZ").Count == 0)
            {
                throw new Exception("缺少清标文件或清标文件无法识别！");
            }
            // A missing attribute throws inside this try and is swallowed, leaving ver2 or
            // deviceType empty. An empty deviceType then fails the device check.
            try
            {
                XmlNode xn = xDoc.SelectSingleNode("//QDCheckTS_DZ");
                if (xn != null)
                {
                    ver2 = xn.Attributes["checkversion"].Value.ToString();
                }

                xn = xDoc.SelectSingleNode("//BiddingAid");
                if (xn != null)
                {
                    deviceType = xn.Attributes["DeviceType"].Value.ToString();
                }
            }
            catch (Exception)
            { }
            // The device check runs before the version check. DeviceType "8" gives devicename "2";
            // any other value that is not "7", including an empty one, gives "1".
            if (deviceType != "7")
            {
                string devicename = "1";
                if (deviceType == "8")
                {
                    devicename = "2";
                }
                return "选择的打印设备与清标不匹配，需要的打印设备是与版本"+ devicename + "时，锁。";
            }
            else if (context.ZBQDVersion != ver2)
            {
                return "清标版本和系统要求版本不一致！";
            }
            return "";
        }
    }
}
