/*
 * Checks an imported sign-in XML file and returns an empty string when it passes, or a message
 * otherwise. ComFunction.GetEconTBFile picks the real file from the context's QDType, and one
 * forward pass of an XmlReader looks only at element names. A UnitProject element gives a
 * rejection message. A SubPackageProject element turns on an area check and records its aerId,
 * with the last one read winning. That check passes aerId to the native StringSet export and
 * requires the returned ANSI text to contain one of four fixed codes.
 */
using System;
using System.IO;
using System.Xml;

using Alvorio.ZTB.QingBiao.Common;

using System.Runtime.InteropServices;

namespace TbContextCheck
{
    /// <summary>
    /// 标准的电子标书签到文档解析方法
    /// </summary>
    [AreaIdent("77", "", "", "1", "", "")]
    internal class EconFileChecker : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// QDImportCheck reads the returned pointer with Marshal.PtrToStringAnsi, so it must point
        /// to a null-terminated ANSI buffer.
        /// </summary>
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string p0);

        public override string QDImportCheck(string filepath, string temppath = "")
        {
            string strMessage = "";
            string aerId = "";
            bool unitProject = false;

            // This runs before the try, so a QDType that Convert.ToInt32 cannot convert, or a
            // failure inside GetEconTBFile, reaches the caller instead of the parse-failure
            // message.
            filepath = ComFunction.GetEconTBFile((Alvorio.ZTB.QingBiao.Common.TBContext.EconType)Convert.ToInt32(context.QDType)
                                    , filepath, global::Alvorio.ZTB.QingBiao.Common.TBContext.Econ.TB);
            try
            {
                using (XmlReader xmlReader = XmlReader.Create(filepath))
                {
                    while (xmlReader.Read())
                    {
                        if (xmlReader.NodeType == XmlNodeType.Element)
                        {
                            string strXmlElementName = xmlReader.Name;
                            switch (strXmlElementName)
                            {
                                case "UnitProject":
                                    // Reading goes on after this; the message is only acted on
                                    // once the whole file has been read, and it wins over any
                                    // SubPackageProject found.
                                    strMessage = "签到文档生成时使用通用版，请更换后重试！";
                                    break;
                                case "SubPackageProject":
                                    {
                                        unitProject = true;
                                        if (xmlReader["aerId"] != null)
                                        {
                                            aerId = xmlReader["aerId"].ToString();
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                    xmlReader.Close();

                    if (!string.IsNullOrEmpty(strMessage))
                    {
                        return strMessage;
                    }
                    else
                    {
                        // A file with neither element returns the empty message, which counts as
                        // passing.
                        if (unitProject)
                        {
                            string prName = Marshal.PtrToStringAnsi(StringSet(aerId));
                            string[] areaCodes = new string[] { "8A1C3340", "15C27CB8", "1870E273", "8A1C3341" };

                            bool bExsit = false;
                            foreach (var item in areaCodes)
                            {
                                if (prName.Contains(item))
                                {
                                    bExsit = true;
                                }
                            }
                            if (!bExsit)
                            {
                                strMessage = "签到文档导入失败,签到文档不存在!";
                                Golobal.Log.Error("a6lZELf." + prName);
                            }
                        }
                    }
                }
            }
            catch
            {
                // Any exception in the try lands here, including a missing file, malformed XML, a
                // failed native call, or a null from PtrToStringAnsi when StringSet returns zero.
                return "签到文件解析失败！";
            }

            return strMessage;
        }
    }
}
