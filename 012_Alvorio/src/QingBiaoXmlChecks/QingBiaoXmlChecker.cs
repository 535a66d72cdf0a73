/*
 * Checks and converts XML files for the area given in the AreaIdent attribute. QDImportCheck
 * resolves the file path and reads the XML once, noting any "标段" element, the last OKEY OKVALUE
 * and any BBBH element. When BBBH is present, it checks a native-library string built from that
 * key against the MD5 Value entries for the current area. It returns an error-code string, or an
 * empty string when nothing is flagged. CheckQDXML and ConvertXML2PDF build the same template
 * directory from context and AlvoRioQD.infor, call ZtbQingBiaoProxy, and log and throw when the
 * proxy returns ErrorInfo.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;
using System;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Alvorio.ZTB.QingBiao.Properties;

namespace QingBiaoXmlChecks
{
    [AreaIdent("531", "", "", "1", "", "")]
    internal class QingBiaoXmlChecker : ImportCheckBase
    {
        /// <summary>
        /// The returned pointer is read as an ANSI string in QDImportCheck.
        /// </summary>
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(String ClassName);
        /// <summary>
        /// Possible results are "NotSupportMultiBD", "MD5WarnException", "PathException" or an
        /// empty string.
        /// </summary>
        public override string QDImportCheck(string o, string s = "")
        {
            string check = "";
            string szKey = "";
            bool hasKey = false;
            // This call is outside the try block, so its exceptions propagate instead of becoming
            // "PathException".
            o = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(context.QDType), o, TBContext.Econ.TB);
            try
            {
                XmlReader r = XmlReader.Create(o);
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        switch (r.Name)
                        {
                            case "标段":
                                check = "NotSupportMultiBD";
                                continue;
                            case "OKEY":
                                // An OKEY without OKVALUE keeps the earlier key, and a later OKEY
                                // overwrites it.
                                if (r["OKVALUE"] != null)
                                    szKey = r["OKVALUE"].ToString();
                                continue;
                            case "BBBH":
                                hasKey = true;
                                continue;
                        }
                    }
                }
                r.Close();
                // The "标段" result wins and is returned before any key check, even when BBBH is
                // present.
                if (!string.IsNullOrEmpty(check))
                {
                    return check;
                }
                // Without an OKEY, szKey stays empty and that empty string is passed to StringSet.
                if (hasKey)
                {
                    string md5mac = Marshal.PtrToStringAnsi(StringSet(szKey));
                    bool isSamePZ = false;
                    XmlDocument pzDoc = new XmlDocument();
                    pzDoc.LoadXml(Resources.开放接口授权码);
                    // If the area has no MD5 node, pzNode is null, the loop throws, and the catch
                    // returns "PathException".
                    XmlNode pzNode = pzDoc.SelectSingleNode(@"Root/" + AlvoRioQD.GetProjectInfor().AreaName + "/MD5");
                    string cpu = "";
                    // Values "A" and "B" give "A,B,", then "A,B" after trimming, then split into A
                    // and B.
                    foreach (XmlNode xmlnode in pzNode.ChildNodes)
                    {
                        cpu += xmlnode.Attributes["Value"].Value + ",";
                    }
                    if (cpu.EndsWith(","))
                        cpu = cpu.TrimEnd(',');
                    foreach (string szCode in cpu.Split(','))
                    {
                        // A substring match on any one configured code is enough; with no child
                        // entries the single empty code always matches.
                        if (md5mac.Contains(szCode))
                        {
                            isSamePZ = true;
                        }
                    }
                    if (!isSamePZ)
                    {
                        check = "MD5WarnException";
                        Golobal.Log.Error("地区导入模块判断设备唯一码码不一致" + md5mac);
                    }
                }
            }
            catch
            {
                return "PathException";
            }

            return check;
        }

        public override void ConvertXML2PDF(object o, System.Type t, string boldpath, string boldtemplate, string doctype, string cadatapath, string qdxml, string outputpath, string pdftemplate, string[] pagefix = null)
        {
            // The template directory is
            // StartupPath/Area/31Template/XSDCheckArea/XMType/BiaoDuanType, the same one
            // CheckQDXML uses.
            var info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + "/" + context.Area + "/31Template/" + context.XSDCheckArea + "/" + AlvoRioQD.infor.XMType + "/" + AlvoRioQD.infor.BiaoDuanType, boldpath, boldtemplate, doctype, cadatapath, qdxml, outputpath, context.XSDCheckArea, "true", "", "", 12000);
            if (!string.IsNullOrEmpty(info.ErrorInfo))
            {
                Golobal.Log.Error(info.ErrorInfo);
                throw new Exception(info.ErrorInfo);
            }
        }

        public override string CheckQDXML(string servicepath, string xmlpath, string webconfig, string utilconfig, string zjcfgni, string outputpath)
        {
            string xmlPath = Application.StartupPath + "/" + context.Area + "/31Template/" + context.XSDCheckArea + "/" + AlvoRioQD.infor.XMType + "/" + AlvoRioQD.infor.BiaoDuanType;
            // The node list is stored on the shared context, so it stays set after this call.
            context.CustomNode = GetNodeByQDHashTable("CHAPTERCHECKED1");
            ZtbQingBiaoProxy z = new ZtbQingBiaoProxy();
            QingBiaoInfo info;
            if (string.IsNullOrEmpty(context.CustomNode))
            {
                // The default node list keeps the full-width semicolon separator as it stands in
                // the literal.
                info = z.CheckQDXSD(xmlPath, xmlpath, "DLCOMMONINFONODE；DLGYLCSZTXBLB");
            }
            else
            {
                info = z.CheckQDXSD(xmlPath, xmlpath, context.CustomNode);
            }
            if (!string.IsNullOrEmpty(info.ErrorInfo))
            {
                Golobal.Log.Error(info.ErrorInfo);
                throw new Exception(info.ErrorInfo);
            }
            // The proxy's Message is returned only when ErrorInfo is empty.
            return info.Message;
        }
    }
}
