/*
 * Checks a bid file's encryption device for this area. QDImportCheck loads the XML and reads
 * EncoderType and checkversion from the QDCheckTS_DZ node. It passes checkversion to the native
 * StringSet export in StringCal.Dll, then requires both a specific EncoderType value and the
 * marker 0x11111111 in the returned text.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using Alvorio.ZTB.QingBiao.Common;

namespace Qingbiao.NativeValidation
{
    [AreaIdent("416", "", "", "2", "", "")]
    internal class NativeStringValidator : QingBiaoCore.ImportCheckBase
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string p0);

        public override string QDImportCheck(string zbqdPath, string massName = "")
        {
            string checkversion2 = "";
            string EncoderType = "";
            try
            {
                XmlDocument xDoc = new XmlDocument();
                xDoc.XmlResolver = null;
                xDoc.Load(zbqdPath);
                
                XmlNode xn = xDoc.SelectSingleNode("//QDCheckTS_DZ");
                if (xn != null)
                {
                    // If either attribute is absent, this throws a NullReferenceException. The
                    // catch turns it into the missing-file message.
                    EncoderType = xn.Attributes["EncoderType"].Value.ToString();
                    checkversion2 = xn.Attributes["checkversion"].Value.ToString();                    
                }
                else
                {
                    return "缺少清标技术文件或清标技术文件无法识别";
                }
            }
            catch
            {
                return "缺少清标技术文件或清标技术文件无法识别";
            }
            // The native call runs outside the try, so failures from the DLL reach the caller as
            // exceptions. The returned pointer is read as an ANSI string.
            string config = Marshal.PtrToStringAnsi(StringSet(checkversion2));
            string message = "";
            // Failing either condition gives the mismatch message. An empty return means the check
            // passed.
            if (EncoderType != "汇峰软件串口加密机" || !config.Contains("0x11111111"))
            {
                message = "加密机类型与标书加密机类型不一致";
            }
            return message;
        }
    }
}
