/*
 * Validates a bill-list file by reading ParserVer and PSN from its TBInfo element and comparing
 * the version with context.QDVersion. When both versions are "4.0.0", PSN goes through a native
 * routine, and the first '&'-separated field of its UTF-8 output must numerically equal
 * ProjectInfo's UnitPartCount. An empty string means the file passed, and any other return value
 * is a message for the user.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Data;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;


namespace QingBiao.XmlChecks
{
    [AreaIdent("222", "", "", "1", "", "")]
    class QingBiaoVersionChecker : ImportCheckBase
    {
        /// <summary>
        /// Holds the UTF-8 text produced by the native call, and is read back through
        /// GetDecryptedInfo.
        /// </summary>
        private string encypt;

        public string GetDecryptedInfo()
        {
            return encypt;
        }

        public void SetDecryptedInfo(string value)
        {
            encypt = value;
        }

        /// <summary>
        /// The native routine writes into pBuf and returns the byte count, which is used as the
        /// length to decode.
        /// </summary>
        [DllImport("InfoDecrypt.dll", EntryPoint = "EptPcInfoDecryptStr")]
        private static extern int EptPcInfoDecryptStr([MarshalAs(UnmanagedType.LPStr)]string sCommandline, byte[] pBuf);
        
        public override string QDImportCheck(string o, string s = "")
        {               
            o = ComFunction.GetEconTBFile(o);
            string fileVer = "";
            string attrs = "";
            XmlDocument doc = new XmlDocument();
            // The reader is forward-only, so the later search for ProjectInfo resumes after TBInfo
            // and finds it only if it appears later in the file.
            XmlReader reader = XmlReader.Create(o);
            try
            {
                while (reader.Read())
                {
                    if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "TBInfo"))
                    {
                        fileVer = reader.GetAttribute("ParserVer");
                        attrs = reader.GetAttribute("PSN");
                        break;
                    }
                }

                // A missing TBInfo or ParserVer leaves the version unmatched, so the file is
                // rejected, as it is when reading throws.
                if (fileVer != context.QDVersion)
                {
                    reader.Close();
                    return @"请在【配置】-【算量软件设置】-【其他】下勾选宽松检查";
                }
            }
            catch
            {
                reader.Close();
                return @"请在【配置】-【算量软件设置】-【其他】下勾选宽松检查";
            }

            if (fileVer == "4.0.0" && context.QDVersion == "4.0.0")
            {
                try
                {
                    // A returned length that is negative or larger than 1024 makes GetString
                    // throw, and the catch below turns that into the structure message.
                    byte[] pBuf = new byte[1024];
                    int retuLen = EptPcInfoDecryptStr(attrs, pBuf);
                    SetDecryptedInfo(System.Text.Encoding.UTF8.GetString(pBuf, 0, retuLen));
                }
                catch
                {
                    reader.Close();
                    return @"文件结构有异常，请使用清标组件7.0.2.10576进行组价后重新导出清单文件";
                }

                string[] currKeys = GetDecryptedInfo().Split('&');
                string count = "";

                try
                {
                    while (reader.Read())
                    {
                        if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == "ProjectInfo"))
                        {
                            count = reader.GetAttribute("UnitPartCount");

                            break;
                        }
                    }

                    reader.Close();
                }
                catch
                {
                    reader.Close();
                    return @"没有获取到单位工程数量";
                }

                // The values are compared as decimals, so "3" and "3.0" match. An empty or
                // non-numeric count throws here, outside any catch.
                if (Convert.ToDecimal(currKeys[0]) != Convert.ToDecimal(count))
                {
                    return @"此清单经过修改，账号与得上安全锁数量不一致,请保持清单的原始性";
                }
            }           
            // Files whose version matches but is not "4.0.0" reach this line without the count
            // check.
            reader.Close();
            return "";
        }
    }
}
