/*
 * Area 537's validator, which adds a licence check on import and routes XSD checks and PDF
 * conversion through one of three sources. QDImportCheck scans the TB file for a marker, a brand
 * attribute and an authorization flag. When the flag is set, it compares the native StringSet
 * output against codes from the embedded authorization resource, using one shared node for three
 * named areas. ConvertXML2PDF and CheckQDXML prefer context.QDHandAreaPath when it is set, then a
 * rule folder under the startup path for specific table values. Otherwise ConvertXML2PDF uses
 * reflection on a caller-supplied type, and CheckQDXML uses FileXSDCheck with a per-area callback.
 */
using System;
using System.Data;
using System.Reflection;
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

namespace AreaValidation537
{
    /// <summary>
    /// 区域认识
    /// </summary>
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("537", "", "", "1", "", "")]
    class LicensedQingBiaoValidator : ImportCheckBase
    {

        /// <summary>
        /// 托管字符串变成非托管字符串
        /// </summary>
        /// <param name="p0">托管字符串</param>
        /// <returns>非托管字符串</returns>
        [System.Runtime.InteropServices.DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string p0);
        /// <summary>
        /// 导入前文件校验
        /// </summary>
        public override string QDImportCheck(string o, string s = "")
        {
            // ck holds the returned error text; an empty string means the file passed.
            string ck = "";
            string Brand = "";
            bool nIsauthorization = false;
            // All later reads use the TB file derived from the context's list type, not the path
            // that was passed in.
            o = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(context.QDType), o, TBContext.Econ.TB);
            try
            {
                //打开整个XML数据文件
                XmlReader xReader = XmlReader.Create(o);
                // One pass over the document; later matches overwrite earlier ones, so the last
                // brand attribute found is the one kept.
                while (xReader.Read())
                {
                    //当读到一个element类型的节点时你才执行,如果不进行这层验证,在执行下面的代码时就有可能出错
                    if (xReader.NodeType == XmlNodeType.Element)
                    {
                        string nodeName = xReader.Name;
                        if (nodeName == StringLookup.StringTable.GetString(6736))
                        {
                            // This marker's error is returned right after the scan, ahead of the
                            // authorization comparison.
                            ck = StringLookup.StringTable.GetString(6774);
                        }
                        else if (nodeName == StringLookup.StringTable.GetString(16228))
                        {
                            // Elements lacking the attribute are skipped, so Brand can stay empty.
                            if (xReader[StringLookup.StringTable.GetString(6810)] == null)
                            {
                                continue;
                            }
                            Brand = xReader[StringLookup.StringTable.GetString(6810)].ToString();
                        }
                        else if (nodeName == StringLookup.StringTable.GetString(16244))
                        {
                            // The element's presence alone enables the authorization comparison.
                            nIsauthorization = true;
                        }
                    }
                }
                xReader.Close();
                // A marker error takes precedence over the authorization result.
                if (!string.IsNullOrEmpty(ck))
                {
                    return ck;
                }

                if (nIsauthorization == true)
                {
                    // The value tested against the code list is the native StringSet result for
                    // the brand, read as ANSI text.
                    string strIP = Marshal.PtrToStringAnsi(StringSet(Brand));
                    bool NIsator = false;
                    XmlDocument doc = new XmlDocument();
                    doc.LoadXml(Alvorio.ZTB.QingBiao.Properties.Resources.开放接口授权码);
                    // Selects the per-area node in the embedded authorization document, using the
                    // current project's area name.
                    XmlNode xn = doc.SelectSingleNode(StringLookup.StringTable.GetString(13764) + AlvoRioQD.GetProjectInfor().AreaName + StringLookup.StringTable.GetString(13826));
                    // For the three area names in the table, the per-area node is replaced by one
                    // shared node, so those areas are checked against the same code list.
                    if (AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(11538)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(11558)) || AlvoRioQD.GetProjectInfor().AreaName.Equals(StringLookup.StringTable.GetString(11574)))
                    {
                        xn = doc.SelectSingleNode(StringLookup.StringTable.GetString(20394));
                    }
                    string strauthorization = "";
                    foreach (XmlNode xn1 in xn.ChildNodes)
                    {
                        // Appends each child's attribute value followed by the separator table
                        // entry.
                        strauthorization += xn1.Attributes[StringLookup.StringTable.GetString(13940)].Value + StringLookup.StringTable.GetString(6354);
                    }
                    if (strauthorization.EndsWith(StringLookup.StringTable.GetString(6354)))
                    {
                        // TrimEnd removes trailing commas, because an empty item after Split would
                        // satisfy Contains for any value.
                        strauthorization = strauthorization.TrimEnd(',');
                    }
                    foreach (string strext in strauthorization.Split(','))
                    {
                        // Substring test: a code "AB" passes for a value "XAB1", and a single
                        // match is enough.
                        if (strIP.Contains(strext))
                        {
                            NIsator = true;
                        }
                    }
                    if (!NIsator)
                    {
                        // When no code matches, the error is set and the computed value is logged.
                        ck = StringLookup.StringTable.GetString(13952);
                        Golobal.Log.Error(StringLookup.StringTable.GetString(7160) + strIP);
                    }
                }
            }
            catch
            {
                // Any failure while reading, calling the native function or reading the resource
                // yields a generic error string.
                return StringLookup.StringTable.GetString(6162);
            }
            return ck;
        }

        /// <summary>
        /// 转成PDF
        /// </summary>
        public override void ConvertXML2PDF(object o, Type s, string ag, string ah, string ai, string aj, string ak, string al, string am, String[] an = null)
        {
            // A hand-set area path on the context takes priority over both other conversion
            // routes.
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, ag, ah, ai, aj, ak, al, context.XSDCheckArea, StringLookup.StringTable.GetString(8156), "", "", 12000);
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
            }
            else if (am == StringLookup.StringTable.GetString(11558) || am == StringLookup.StringTable.GetString(11538) || am == StringLookup.StringTable.GetString(11574))
            {
                // Taken when am equals one of the three table entries that QDImportCheck compares
                // against the area name. It uses the rule folder built under the startup path.
                QingBiaoInfo info = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(11604) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType, ag, ah, ai, aj, ak, al, context.XSDCheckArea, StringLookup.StringTable.GetString(8156), "", "", 12000);
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
            }
            else
            {
                // Otherwise, looks up a method by a table name with eight string parameters on the
                // supplied type and invokes it on o, passing a table entry followed by ag through
                // am.
                var cs = s.GetMethod(StringLookup.StringTable.GetString(8128), new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (cs != null)
                {
                    cs.Invoke(o, new object[] { StringLookup.StringTable.GetString(8156), ag, ah, ai, aj, ak, al, am });
                }
                else
                {
                    // When no eight-parameter overload exists, the method is looked up by name
                    // alone and called with five arguments: the table entry followed by ag through
                    // aj.
                    cs = s.GetMethod(StringLookup.StringTable.GetString(8128));
                    cs.Invoke(o, new object[] { StringLookup.StringTable.GetString(8156), ag, ah, ai, aj });
                }
            }
        }

        /// <summary>
        /// 检查文件
        /// </summary>
        public override string CheckQDXML(string o, string s, string ag, string ah, string ai, string aj)
        {
            // The hand-set area path takes priority here as well, matching ConvertXML2PDF.
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // Writes the optional custom node to the shared context before validating; an
                // empty value selects the default root name.
                context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
                ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
                QingBiaoInfo info = string.IsNullOrEmpty(context.CustomNode) ?
                    proxy.CheckQDXSD(context.QDHandAreaPath, s, StringLookup.StringTable.GetString(6292)) :
                    proxy.CheckQDXSD(context.QDHandAreaPath, s, context.CustomNode);

                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
                return info.Message;
            }
            else if (o == StringLookup.StringTable.GetString(11538))
            {
                // Used when the caller passes this table value as o; the folder is built exactly
                // as in the second branch of ConvertXML2PDF.
                string xsdCheckMethodPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + context.Area + StringLookup.StringTable.GetString(11604) + context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
                ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
                QingBiaoInfo info = string.IsNullOrEmpty(context.CustomNode) ?
                    proxy.CheckQDXSD(xsdCheckMethodPath, s, StringLookup.StringTable.GetString(6292)) :
                    proxy.CheckQDXSD(xsdCheckMethodPath, s, context.CustomNode);
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
                return info.Message;
            }
            else
            {
                string error;
                // Validates file s with FileXSDCheck, which returns one entry per error and puts a
                // summary into error.
                var errorMessages = new FileXSDCheck().CheckXSDFile(s, ag, ah, ai, StringLookup.StringTable.GetString(11644), aj, "", "", "", out error);

                // FindQDMethod(o) may return null, in which case each message is used unchanged.
                var xsdCheckCallbackFunc = FindQDMethod(o);

                string message = "";
                foreach (string single in errorMessages)
                {
                    string single2 = single;
                    if (xsdCheckCallbackFunc != null)
                    {
                        // Each message is passed through the callback, invoked with no target
                        // object and a table entry as its first argument.
                        single2 = xsdCheckCallbackFunc.Invoke(null, new object[] { StringLookup.StringTable.GetString(8156), single2 }).ToString();
                    }
                    // A separator follows every message, including the last one.
                    message += single2 + StringLookup.StringTable.GetString(11652);
                }
                if (message != "")
                {
                    // The summary and a heading separator are added only when at least one error
                    // exists, so a valid file yields an empty string. For example, errors "A" and
                    // "B" produce error, the heading separator, "A", a separator, "B" and a
                    // separator.
                    message = error + StringLookup.StringTable.GetString(11660) + message;
                }
                return message;
            }
        }

    }
}
