/*
 * Validates an imported bill for one area code in two stages. It first reads 企业版本号 and 项目编码 from
 * the first 清单基本信息 element and rejects any version other than "2021", naming the edition. For
 * "2021", the 项目编码 value goes through the native StringSet function. The returned ANSI text must
 * contain at least one of four marker strings; otherwise that text is logged and the template is
 * rejected. An empty return string means the file passed.
 */
using QingBiaoCore;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Xml;

namespace Areas.Jxjk
{
    /// <summary>
    /// 建筑市场试运行指定areacode:JXJKSXXGCSLSG
    /// </summary>
    [AreaIdent("359", "", "", "", "", "JXJKSXXGCSLSG")]//359 dqdm
    class NativeStringValidator : ImportCheckBase
    {
       /// <summary>
       /// Native export from StringCal.Dll; the returned pointer is read as ANSI text with
       /// Marshal.PtrToStringAnsi.
       /// </summary>
       [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string strValue);
        public override string QDImportCheck(string path, string type = "")
        {
            #region 清单模板验证 time:20180730
            XmlDocument doc = new XmlDocument();
            // With XmlResolver null, the document does not resolve external resources such as DTDs
            // while loading.
            doc.XmlResolver = null;
            XmlReader r = XmlReader.Create(path);
            // doc.Load parses the whole file before the reader loop, so malformed XML throws here
            // and the exception leaves the method.
            doc.Load(path);
            string info = "";
            string strXMFrameID = "";
            while (r.Read())
            {
                // The try covers only the per-node check; exceptions from r.Read in the loop
                // condition are outside it and propagate.
                try
                {
                    if (r.NodeType == XmlNodeType.Element && r.Name == "清单基本信息")
                    {
                        info = r.GetAttribute("企业版本号");
                        strXMFrameID = r.GetAttribute("项目编码");
                        break;
                    }
                }
                catch
                { }

            }
            r.Close();
            if (info != "2021")
            {
                string edition = "旧";
                // "2020" maps to 试行; any other non-"2021" value, including a missing one, is
                // reported as 旧.
                if (info == "2020")
                {
                    edition = "试行";
                }
                return "清单版本不正确，当前版本号为" + edition + "，请核查是的否使用最新清单模板。";
            }
            else
            {
                string md5Code = Marshal.PtrToStringAnsi(StringSet(strXMFrameID));
                string[] sound = new string[] { "P4Int", "Package", "com.alvorio.pdfsign.PDFSignDetail", "com.alvorio.entity.PDFSignInfo" };
                bool flag = false;
                // flag becomes true if any one of the four markers is a substring; the loop does
                // not stop early, but the outcome is the same.
                foreach (string str in sound)
                {
                    if (md5Code.Contains(str))
                    {
                        flag = true;
                    }
                }
                if (!flag)
                {
                    Golobal.Log.Error("清单项目编号不在清单里提取" + md5Code);
                    return "清单模板格式不正确，请使用正确的清单模板";
                }
            }
            #endregion
            return "";
        }
    }
}
