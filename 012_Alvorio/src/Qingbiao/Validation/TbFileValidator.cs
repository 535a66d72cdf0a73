/*
 * Validates the bid technical file when the economic type is ProEconoMicList. QDImportCheck
 * resolves the TB file path from context.QDType and streams the XML for IdPassWord and
 * QDCheckTS_DZ elements. When only QDCheckTS_DZ is present, it passes that element's tsbid to the
 * native StringSet export. The returned text is matched against known status phrases. If none
 * match, the text is logged and an error prefix is returned. Other QDType values skip the scan and
 * return an empty string.
 */
using System;
using System.Xml;
using System.Runtime.InteropServices;
using Alvorio.ZTB.QingBiao.Common;

namespace Qingbiao.Validation
{
    [AreaIdent("63", "", "", "1", "", "")]
    internal class TbFileValidator : QingBiaoCore.ImportCheckBase
    {
        [DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string TSBID);
        public override string QDImportCheck(string zbqdPath, string massName = "")
        {
            string message = "";
            string strTSBID = "";
            bool bHave = false;
            // Convert.ToInt32 runs outside the try, so a non-numeric QDType throws to the caller.
            zbqdPath = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(context.QDType), zbqdPath, TBContext.Econ.TB);
            // The enum's numeric value is compared as a string, so QDType must hold that exact
            // number.
            if (context.QDType == ((int)(TBContext.EconType.ProEconoMicList)).ToString())
            {

                try
                {
                    XmlReader read = XmlReader.Create(zbqdPath);

                    // The whole document is scanned without breaking early. A later QDCheckTS_DZ
                    // overwrites the tsbid taken from an earlier one.
                    while (read.Read())
                    {
                        if (read.NodeType == XmlNodeType.Element)
                        {
                            // Any IdPassWord element anywhere makes the method return this
                            // message, even if QDCheckTS_DZ is also present.
                            if (read.Name == "IdPassWord")
                            {
                                message = "请有清标文件！";
                            }
                            else if (read.Name == "QDCheckTS_DZ")
                            {
                                bHave = true;
                                // The indexer returns null for an absent attribute. In that case
                                // strTSBID stays empty and an empty string is sent to StringSet.
                                if (read["tsbid"] != null)
                                {
                                    strTSBID = read["tsbid"].ToString();
                                }
                            }

                        }
                    }
                    read.Close();
                    if (!string.IsNullOrEmpty(message))
                    {
                        return message;
                    }
                    else if (bHave)
                    {
                        // The native call sits inside the try, so a DLL failure becomes the
                        // missing-file message.
                        string str = Marshal.PtrToStringAnsi(StringSet(strTSBID));

                        bool bContains = false;
                        // These are nine known phrases. The native text counts as recognized if it
                        // contains any one of them as a substring.
                        string[] MessageArray = new string[9];
                        MessageArray[0] = "清标-电子标书下载时间异常";
                        MessageArray[1] = "返回客户端信息与加密机服务器不一致";
                        MessageArray[2] = "客户端锁识别锁不一致";
                        MessageArray[3] = "投标人文件解密错误";
                        MessageArray[4] = "投标时间未到";
                        MessageArray[5] = "客户端采集的信息与加密机服务器采集到的客户端信息不一致";
                        MessageArray[6] = "控制码解密校验错误";
                        MessageArray[7] = "屏幕上的控制码与底层控制码不一致";
                        // The ninth phrase comes from string-table entry 7076.
                        MessageArray[8] = StringLookup.StringTable.Get(7076);
                        foreach (string msg in MessageArray)
                        {
                            if (str.Contains(msg))
                            {
                                bContains = true;
                            }
                        }
                        // When nothing matches, only the prefix is returned; the native text goes
                        // to the log alone.
                        if (!bContains)
                        {
                            message = "清标文件存在问题:";
                            Golobal.Log.Error("安庆清标-xml检查错误：" + str);
                        }

                    }

                }
                catch
                {
                    return "缺少清标技术文件或清标技术文件无法识别";
                }                
            }
            // The result is empty when the type check skips the scan, when the file has neither
            // element, or when the native text contains a known phrase.
            return message;
        }
    }
}
