/*
 * Validates an imported XML for the DQHaiNing configuration of area 409 and returns an empty
 * string when it passes. The resolved file is loaded into an XmlDocument while a reader steps
 * through the same file. The document supplies the DataTable ZBQDVersion, ProjectInfo Verify and
 * first MonMark attributes. The checks then run in order: any Verify value rejects the file, the
 * version must equal the context's, and MonMark must contain the required phrase.
 */
using System;
using System.Xml;
using System.Linq;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System.Runtime.InteropServices;

namespace HaiNingImport
{
    [AreaIdent("409", AreaName = "", DQCAName = "DQHaiNing", WaterMarkType = "1", JAName = "", ToolType = "")]

    class HaiNingImportChecker : QingBiaoCore.ImportCheckBase
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string RandSN); //电子签章
        /// <summary>
        /// 数据格式导入格式校验大仓
        /// </summary>
        /// <param name="pPath">导入文件的物理路径</param>
        /// <returns>是否校验成功,成功返回空</returns>
        public override string QDImportCheck(string pPath, string ProjectCode = "")
        {
            string zbqdVersion = "";
            string Temp = "";
            // ImportType is never assigned, so a passing file returns an empty string.
            string ImportType = "";
            string Verify = "";
            pPath = ComFunction.GetEconTBFile(pPath);
            var xdoc = new XmlDocument();
            // With no resolver, the document is loaded without fetching external resources that it
            // references.
            xdoc.XmlResolver = null;
            // Load errors are outside any try and propagate to the caller.
            xdoc.Load(pPath);
            XmlReader xReader = XmlReader.Create(pPath);
            while (xReader.Read())
            {
                // The root must be DataTable. This exception is thrown outside the try, so it
                // reaches the caller.
                if (xdoc.SelectNodes("DataTable").Count == 0)
                {
                    throw new Exception("系统识别不出此XML文件为几何或XML格式");
                }
                try
                {
                    // The document queries do not depend on the reader's position. The loop stops
                    // at the first element once MonMark is found; otherwise the same queries
                    // repeat for every element.
                    if (xReader.NodeType == XmlNodeType.Element)
                    {
                        var node = xdoc.SelectSingleNode("DataTable");
                        if (node != null)
                        {
                            // A missing ZBQDVersion or MonMark attribute throws here or below. The
                            // catch clears both values and the loop goes on, which makes the mark
                            // check fail.
                            zbqdVersion = node.Attributes["ZBQDVersion"].Value;
                        }
                        node = xdoc.SelectSingleNode("DataTable/ProjectInfo");
                        if (node != null && node.Attributes["Verify"] != null)
                        {
                            Verify = node.Attributes["Verify"].Value;
                        }
                        node = xdoc.SelectSingleNode("DataTable/MonmarkInfo/MonmarkRow/MonMark");
                        if (node != null)
                        {
                            Temp = node.Attributes["MonMark"].Value.ToString();
                            break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    zbqdVersion = "";
                    Temp = "";
                }
            }
            xReader.Close();

            if (Verify != "")
            {
                string AreaCode = "SM1区划!";
                // Any other non-empty Verify value is reported as SM1.
                if (Verify == "RSA1")
                {
                    AreaCode = "RSA1区划!";
                }
                return "此文件为" + AreaCode + "，不能导入当前大仓！";
            }
            // This is an exact, case-sensitive comparison with the version held in the context.
            if (context.ZBQDVersion != zbqdVersion)
            {
                return "XML版本不一致！";
            }
            if (!Temp.ToString().Contains("投标企业加密锁"))
            {
                return "企业XML文件与此标书不匹配";
            }
            return ImportType;
        }
    }
}
