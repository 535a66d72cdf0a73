/*
 * Validates bid-list files for area 532 before import, checks them against XSD rules and converts
 * them to PDF by overriding the ImportCheckBase hooks. QDImportCheck first maps the incoming path
 * to its TB file, then reads that file once to collect a marker element, a brand attribute and an
 * authorization flag. When the flag is set, it compares the native StringSet result for the brand
 * against codes listed in the embedded authorization resource for the current area. ConvertXML2PDF
 * and CheckQDXML build the same rule folder path from the startup path, context.Area,
 * context.XSDCheckArea, XMType and BiaoDuanType, pass it to ZtbQingBiaoProxy, and log and throw
 * when ErrorInfo is set.
 */
using System;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Properties;
using AlvorioXSDCheck;
using QingBiaoCore;
using System.Runtime.InteropServices;
using System.Linq;

namespace AreaValidation532
{
    /// <summary>
    /// 区域认识
    /// </summary>
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("532", "", "", "1", "", "")]
    class StartupPathQingBiaoValidator : ImportCheckBase
    {
        /// <summary>
        /// Native StringCal.Dll export that takes the brand string; QDImportCheck reads the
        /// returned pointer as an ANSI string.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string p0);
        /// <summary>
        /// 导入前检查文件
        /// </summary>
        public override string QDImportCheck(string o, string s = "")
        {
            // ck holds the error text returned to the caller; an empty string means the file
            // passed.
            string ck = "";
            string Brand = "";
            bool nIsauthorization = false;
            // Replaces the argument with the TB file path derived from the context's list type, so
            // every later read uses that path rather than the one passed in.
            o = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(context.QDType), o, TBContext.Econ.TB);
            try
            {
                //打开整个XML数据文件
                XmlReader xReader = XmlReader.Create(o);
                // Single forward pass over the whole document that makes all three element checks.
                // A later match overwrites an earlier one: two brand elements leave Brand set to
                // the second one's value.
                while (xReader.Read())
                {
                    #region 验证数据文件
                    //当读到一个element类型的节点时你才执行,如果不进行这层验证,在执行下面的代码时就有可能出错
                    if (xReader.NodeType == XmlNodeType.Element)
                    {
                        string nodeName = xReader.Name;
                        // Finding this element sets the error that is returned right after the
                        // scan, so the authorization comparison never runs for such a file.
                        if (nodeName == StringLookup.StringTable.GetString(6736))
                        {
                            ck = StringLookup.StringTable.GetString(6774);
                        }
                        else if (nodeName == StringLookup.StringTable.GetString(16228))
                        {
                            // An element of this name without the attribute is skipped and leaves
                            // Brand unchanged, so Brand stays empty if no element carries the
                            // attribute.
                            if (xReader[StringLookup.StringTable.GetString(6810)] == null)
                            {
                                continue;
                            }
                            Brand = xReader[StringLookup.StringTable.GetString(6810)].ToString();
                        }
                        else if (nodeName == StringLookup.StringTable.GetString(16244))
                        {
                            // The presence of this element alone turns on the authorization
                            // comparison; its content is not read.
                            nIsauthorization = true;
                        }
                    }
                    #endregion
                }
                xReader.Close();
                // A marker error takes precedence over any authorization result.
                if (!string.IsNullOrEmpty(ck))
                {
                    return ck;
                }

                if (nIsauthorization == true)
                {
                    // The brand goes through the native StringSet call, and the resulting text is
                    // the value tested against the allowed codes.
                    string strIP = Marshal.PtrToStringAnsi(StringSet(Brand));
                    bool NIsator = false;
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(Alvorio.ZTB.QingBiao.Properties.Resources.开放接口授权码);
                    // Selects the node for the current project's area name in the embedded
                    // authorization document; each of its children contributes one code.
                    XmlNode xn = doc.SelectSingleNode(StringLookup.StringTable.GetString(13764) + AlvoRioQD.GetProjectInfor().AreaName + StringLookup.StringTable.GetString(20484));
                    string strauthorization = "";
                    foreach (XmlNode xn1 in xn.ChildNodes)
                    {
                        // Builds a joined list by appending the separator table entry after each
                        // child's attribute value.
                        strauthorization += xn1.Attributes[StringLookup.StringTable.GetString(13940)].Value + StringLookup.StringTable.GetString(6354);
                    }
                    if (strauthorization.EndsWith(StringLookup.StringTable.GetString(6354)))
                    {
                        // TrimEnd strips trailing commas before the split; an empty item reaching
                        // the loop below would match every string, because Contains("") is true.
                        strauthorization = strauthorization.TrimEnd(',');
                    }
                    foreach (string strext in strauthorization.Split(','))
                    {
                        // Substring match: a code "AB" accepts a value "XAB1", and one match
                        // anywhere in the list is enough.
                        if (strIP.Contains(strext))
                        {
                            NIsator = true;
                        }
                    }
                    if (!NIsator)
                    {
                        // When nothing matches, the error text is set and the computed value is
                        // logged.
                        ck = StringLookup.StringTable.GetString(13952);
                        Golobal.Log.Error(StringLookup.StringTable.GetString(7160) + strIP);
                    }
                }
            }
            catch
            {
                // Any exception from reading the file, the native call or the resource lookup
                // becomes a generic error string instead of propagating.
                return StringLookup.StringTable.GetString(6162);
            }
            return ck;
        }

        /// <summary>
        /// 转成PDF
        /// </summary>
        public override void ConvertXML2PDF(object o, Type s, string ag, string ah, string ai, string aj, string ak, string al, string am, String[] an = null)
        {
            // Converts with the area's rule folder, built the same way as in CheckQDXML,
            // forwarding ag through al and context.XSDCheckArea.
            QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13494) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, ag, ah, ai, aj, ak, al, context.XSDCheckArea, StringLookup.StringTable.GetString(8156), "", "", 12000);
            if (!string.IsNullOrEmpty(info.ErrorInfo))
            {
                Golobal.Log.Error(info.ErrorInfo);
                // The error is logged and then thrown as a plain Exception carrying the proxy's
                // message.
                throw new Exception(info.ErrorInfo);
            }
        }

        /// <summary>
        /// 检查文件
        /// </summary>
        public override string CheckQDXML(string o, string s, string ag, string ah, string ai, string aj)
        {
            string xsdCheckMethodPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(13494) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
            // Stores the optional custom node on the shared context, where it remains after this
            // call returns.
            context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
            ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
            // With no custom node, a default root name from the table is passed; otherwise the
            // custom node is used.
            QingBiaoInfo info = string.IsNullOrEmpty(context.CustomNode) ?
                proxy.CheckQDXSD(xsdCheckMethodPath, s, StringLookup.StringTable.GetString(6292)) :
                proxy.CheckQDXSD(xsdCheckMethodPath, s, context.CustomNode);
            if (!string.IsNullOrEmpty(info.ErrorInfo))
            {
                Golobal.Log.Error(info.ErrorInfo);
                throw new Exception(info.ErrorInfo);
            }
            // On success, returns the proxy's message text as the check result.
            return info.Message;
        }
    }
}
