/*
 * Handles validation, PDF conversion and the local import check for the handler tagged with area
 * code "270". ConvertXML2PDF and CheckQDXML both branch on the section type string. The
 * opening-summary types ("开标一览表", its two sealed-bid variants, "另册开标一览表" and "泰安") go through
 * ZtbQingBiaoProxy with a resource folder built from context and AlvoRioQD.infor. Other types go
 * to reflection, the base class or FileXSDCheck. Proxy errors are logged and rethrown as
 * exceptions, and XSD errors are returned as text. QDImportCheck acts only for the project area
 * "泰安": it matches the file's "typenames" value, after native processing, against the area codes
 * in an embedded resource.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using AlvorioXSDCheck;
using Newtonsoft.Json.Linq;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Properties;
using QingBiaoCore;

namespace QingBiaoExport { 
	[AreaIdent("270", "", "", "2", "", "")]
	class QingBiaoAreaHandler : ImportCheckBase
    {
        /// <summary>
        /// Native entry point in StringCal.Dll. It returns an ANSI string pointer that
        /// QDImportCheck reads with Marshal.PtrToStringAnsi.
        /// </summary>
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public extern static IntPtr StringSet(string src);
        /// <summary>
        /// Dispatches on bdType. Proxy branches throw on failure instead of returning, so callers
        /// must catch to learn that conversion failed.
        /// </summary>
        public override void ConvertXML2PDF(object o, System.Type s, string xmlpath, string rulepath, string mubanpath, string xsdpath, string compid, string pdfpath, string bdType, string[] args = null)
        {

            if (bdType == "投标文件")
            {
                // Looks for a nine-string overload and passes "false" as its last argument. If
                // that overload is absent, the call falls back to the base conversion with the
                // unchanged arguments.
                MethodInfo method_convert = s.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (method_convert != null)
                {
                    method_convert.Invoke(o, new object[] { "CA3", xmlpath, rulepath, mubanpath, xsdpath, compid, pdfpath, bdType, "false" });
                }
                else
                {
                    base.ConvertXML2PDF(o, s, xmlpath, rulepath, mubanpath, xsdpath, compid, pdfpath, bdType);
                }
            }
            else if (bdType == "开标一览表")
            {
                // Resource folder is StartupPath + Golobal.ZtbResource + context.Area, then "\" +
                // XSDCheckArea + "\" + XMType + "\" + BiaoDuanType. No separator is inserted
                // before ZtbResource or Area, so those values carry their own. The four following
                // branches repeat this call unchanged.
                QingBiaoInfo qingBiaoRS = (new ZtbQingBiaoProxy()).ConvertQDPDF(Application.StartupPath +
                    Golobal.ZtbResource + context.Area + @"\"+context.XSDCheckArea+@"\"+ AlvoRioQD.infor.XMType +@"\"+ AlvoRioQD.infor.BiaoDuanType, xmlpath, rulepath, mubanpath, xsdpath, compid, pdfpath, context.XSDCheckArea, "CA3", "", "", 12000);
                // A non-empty ErrorInfo is the only failure signal read from the proxy result. It
                // is logged before being thrown, so the log keeps the text even if the caller
                // swallows the exception.
                if (!string.IsNullOrEmpty(qingBiaoRS.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoRS.ErrorInfo);
                    throw new Exception(qingBiaoRS.ErrorInfo);
                }
            }
            else if (bdType == "技术标暗标开标一览表")
            {
                QingBiaoInfo qingBiaoRS = (new ZtbQingBiaoProxy()).ConvertQDPDF(Application.StartupPath +
                                                                                Golobal.ZtbResource + context.Area +
                                                                                @"\" + context.XSDCheckArea + @"\" +
                                                                                AlvoRioQD.infor.XMType + @"\" +
                                                                                AlvoRioQD.infor.BiaoDuanType, xmlpath,
                    rulepath, mubanpath, xsdpath, compid, pdfpath, context.XSDCheckArea, "CA3", "", "", 12000);
                if (!string.IsNullOrEmpty(qingBiaoRS.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoRS.ErrorInfo);
                    throw new Exception(qingBiaoRS.ErrorInfo);
                }
            }
            else if (bdType == "商务标暗标开标一览表")
            {
                QingBiaoInfo qingBiaoRS = (new ZtbQingBiaoProxy()).ConvertQDPDF(Application.StartupPath +
                                                                                Golobal.ZtbResource + context.Area +
                                                                                @"\" + context.XSDCheckArea + @"\" +
                                                                                AlvoRioQD.infor.XMType + @"\" +
                                                                                AlvoRioQD.infor.BiaoDuanType, xmlpath,
                    rulepath, mubanpath, xsdpath, compid, pdfpath, context.XSDCheckArea, "CA3", "", "", 12000);
                if (!string.IsNullOrEmpty(qingBiaoRS.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoRS.ErrorInfo);
                    throw new Exception(qingBiaoRS.ErrorInfo);
                }
            }
            else if (bdType == "另册开标一览表")
            {
                QingBiaoInfo qingBiaoRS = (new ZtbQingBiaoProxy()).ConvertQDPDF(Application.StartupPath +
                                                                                Golobal.ZtbResource + context.Area +
                                                                                @"\" + context.XSDCheckArea + @"\" +
                                                                                AlvoRioQD.infor.XMType + @"\" +
                                                                                AlvoRioQD.infor.BiaoDuanType, xmlpath,
                    rulepath, mubanpath, xsdpath, compid, pdfpath, context.XSDCheckArea, "CA3", "", "", 12000);
                if (!string.IsNullOrEmpty(qingBiaoRS.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoRS.ErrorInfo);
                    throw new Exception(qingBiaoRS.ErrorInfo);
                }
            }
            else if (bdType == "泰安")
            {
                QingBiaoInfo qingBiaoRS = (new ZtbQingBiaoProxy()).ConvertQDPDF(Application.StartupPath +
                                                                                Golobal.ZtbResource + context.Area +
                                                                                @"\" + context.XSDCheckArea + @"\" +
                                                                                AlvoRioQD.infor.XMType + @"\" +
                                                                                AlvoRioQD.infor.BiaoDuanType, xmlpath,
                    rulepath, mubanpath, xsdpath, compid, pdfpath, context.XSDCheckArea, "CA3", "", "", 12000);
                if (!string.IsNullOrEmpty(qingBiaoRS.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoRS.ErrorInfo);
                    throw new Exception(qingBiaoRS.ErrorInfo);
                }
            }
            else if (bdType == "评分因素配置评分办法一览表")
            {
                // This type is converted as "评分办法一览表", so the base class never sees the original
                // name.
                base.ConvertXML2PDF(o, s, xmlpath, rulepath, mubanpath, xsdpath, compid, pdfpath, "评分办法一览表");
            }
            else
            {
                // Any type not matched above, such as an unlisted summary, takes the base
                // conversion with bdType unchanged.
                base.ConvertXML2PDF(o, s, xmlpath, rulepath, mubanpath, xsdpath, compid, pdfpath, bdType);
            }
        }

        /// <summary>
        /// Returns the validation message, where an empty string means no XSD errors. Proxy
        /// failures are thrown rather than returned.
        /// </summary>
        public override string CheckQDXML(string bdType, string s, string xmlpath, string typeName, string resetTypeName, string rulepath)
        {
            //获取汉字版 标段模板
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // A non-empty context.QDHandAreaPath takes priority over every bdType branch. The
                // "标段模板" lookup is stored in context.CustomNode, shared state that later calls can
                // read.
                context.CustomNode = GetNodeByQDHashTable("标段模板");
                ZtbQingBiaoProxy vs = new ZtbQingBiaoProxy();
                QingBiaoInfo checkResult;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    // With no custom template node, the fixed key "QDReduceXsdVersion" is passed
                    // as the third argument.
                    checkResult = vs.CheckQDXSD(context.QDHandAreaPath, s, "QDReduceXsdVersion");
                }
                else //自定义模板参数
                {
                    checkResult = vs.CheckQDXSD(context.QDHandAreaPath, s, context.CustomNode);
                }

                if (!string.IsNullOrEmpty(checkResult.ErrorInfo))
                {
                    Golobal.Log.Error(checkResult.ErrorInfo);
                    throw new Exception(checkResult.ErrorInfo);
                }
                return checkResult.Message;
            }

            // Same check as above, but against the resource folder built the same way as in
            // ConvertXML2PDF. The next four branches differ only in the bdType they match.
            if (bdType == "开标一览表")
            {
                string areaPath = Application.StartupPath + Golobal.ZtbResource +  context.Area
                    +@"\"+context.XSDCheckArea+@"\"+ AlvoRioQD.infor.XMType +@"\"+ AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable("标段模板");
                ZtbQingBiaoProxy vs = new ZtbQingBiaoProxy();
                QingBiaoInfo checkResult;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    checkResult = vs.CheckQDXSD(areaPath, s, "QDReduceXsdVersion");
                }
                else
                {
                    checkResult = vs.CheckQDXSD(areaPath, s, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(checkResult.ErrorInfo))
                {
                    Golobal.Log.Error(checkResult.ErrorInfo);
                    throw new Exception(checkResult.ErrorInfo);
                }
                return checkResult.Message;
            }
            else if (bdType == "技术标暗标开标一览表")
            {
                string areaPath = Application.StartupPath + Golobal.ZtbResource +  context.Area
                                               +@"\"+context.XSDCheckArea+@"\"+ AlvoRioQD.infor.XMType +@"\"+ AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable("标段模板");
                ZtbQingBiaoProxy vs = new ZtbQingBiaoProxy();
                QingBiaoInfo checkResult;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    checkResult = vs.CheckQDXSD(areaPath, s, "QDReduceXsdVersion");
                }
                else
                {
                    checkResult = vs.CheckQDXSD(areaPath, s, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(checkResult.ErrorInfo))
                {
                    Golobal.Log.Error(checkResult.ErrorInfo);
                    throw new Exception(checkResult.ErrorInfo);
                }
                return checkResult.Message;
            }
            else if (bdType == "商务标暗标开标一览表")
            {
                string areaPath = Application.StartupPath + Golobal.ZtbResource +  context.Area
                                               +@"\"+context.XSDCheckArea+@"\"+ AlvoRioQD.infor.XMType +@"\"+ AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable("标段模板");
                ZtbQingBiaoProxy vs = new ZtbQingBiaoProxy();
                QingBiaoInfo checkResult;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    checkResult = vs.CheckQDXSD(areaPath, s, "QDReduceXsdVersion");
                }
                else
                {
                    checkResult = vs.CheckQDXSD(areaPath, s, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(checkResult.ErrorInfo))
                {
                    Golobal.Log.Error(checkResult.ErrorInfo);
                    throw new Exception(checkResult.ErrorInfo);
                }
                return checkResult.Message;
            }
            else if (bdType == "另册开标一览表")
            {
                string areaPath = Application.StartupPath + Golobal.ZtbResource +  context.Area
                                               +@"\"+context.XSDCheckArea+@"\"+ AlvoRioQD.infor.XMType +@"\"+ AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable("标段模板");
                ZtbQingBiaoProxy vs = new ZtbQingBiaoProxy();
                QingBiaoInfo checkResult;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    checkResult = vs.CheckQDXSD(areaPath, s, "QDReduceXsdVersion");
                }
                else
                {
                    checkResult = vs.CheckQDXSD(areaPath, s, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(checkResult.ErrorInfo))
                {
                    Golobal.Log.Error(checkResult.ErrorInfo);
                    throw new Exception(checkResult.ErrorInfo);
                }
                return checkResult.Message;
            }
            else if (bdType == "泰安")
            {
                string areaPath = Application.StartupPath + Golobal.ZtbResource +  context.Area
                                               +@"\"+context.XSDCheckArea+@"\"+ AlvoRioQD.infor.XMType +@"\"+ AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable("标段模板");
                ZtbQingBiaoProxy vs = new ZtbQingBiaoProxy();
                QingBiaoInfo checkResult;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    checkResult = vs.CheckQDXSD(areaPath, s, "QDReduceXsdVersion");
                }
                else
                {
                    checkResult = vs.CheckQDXSD(areaPath, s, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(checkResult.ErrorInfo))
                {
                    Golobal.Log.Error(checkResult.ErrorInfo);
                    throw new Exception(checkResult.ErrorInfo);
                }
                return checkResult.Message;
            }
            else
            {
                string message;

                #region 单位资质版本特殊处理
                // BiaoDuanTypeReset has the form "name:replacement". Example: "A:B" with typeName
                // "A" sets resetTypeName to "B". Any other typeName keeps the caller's value.
                if (!string.IsNullOrEmpty(context.BiaoDuanTypeReset))
                {
                    string[] bdtranstype = context.BiaoDuanTypeReset.Split(':');
                    if (bdtranstype[0] == typeName)
                    {
                        resetTypeName = bdtranstype[1];
                    }
                }
                #endregion
                // Collects one string per schema error. The out parameter message supplies the
                // heading prefix used when errors exist.
                List<string> Errors = new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(s, xmlpath, typeName, resetTypeName, "CA3", rulepath, "", "", "", out message);
                // Optional per-type post-processor, invoked as a static method with ("CA3", row).
                // When none is found, rows are used as returned.
                MethodInfo method_process = FindQDMethod(bdType);
                string errorMessage = "", errorRow = "";

                foreach (string Error in Errors)
                {
                    errorRow = Error;
                    //处理一致性错误，明细没有返回
                    if (method_process != null)
                    {
                        errorRow = method_process.Invoke(null, new object[] { "CA3", errorRow }).ToString();
                    }

                    // Each row, rewritten or not, ends with CRLF.
                    errorMessage += errorRow + "\r\n";
                }
                // Only a non-empty result gets the message and "XSD Schema校验错误提示" heading, so a
                // clean file returns exactly "".
                if (errorMessage != "")
                {
                    errorMessage = message + "。XSD Schema校验错误提示：\r\n" + errorMessage;
                }
                return errorMessage;
            }
        }


        //本地校验
        public override string QDImportCheck(string s, string pPW = "")
        {


            // Local check applies only when the project area name equals "泰安". Every other area
            // returns "" at the end and is accepted without reading the file.
            if (AlvoRioQD.GetProjectInfor().AreaName.Equals("泰安"))
            {
                string checkMessage = "";
                string typeNames = "";
                // Replaces s with the econ TB file path chosen by context.QDType. The QDType
                // string is parsed as an int, and a non-numeric value throws here, outside the try
                // below.
                s = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(context.QDType), s, TBContext.Econ.TB);
                try
                {
                    System.Xml.XmlReader reader = System.Xml.XmlReader.Create(s);
                    while (reader.Read())
                    {
                        // Only DataSignDataItem elements carrying "typenames" are used, and the
                        // last such element wins. If none exists, typeNames stays "".
                        if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.Name == "DataSignDataItem" && reader["typenames"] != null)
                        {
                            typeNames = reader["typenames"].ToString();
                        }
                    }
                    reader.Close();
                    if (!string.IsNullOrEmpty(checkMessage))
                    {
                        return checkMessage;
                    }
                    // The native result is what gets compared with the authorization codes, not
                    // the raw typenames text.
                    string strl = Marshal.PtrToStringAnsi(StringSet(typeNames));
                    bool strr = false;
                    System.Xml.XmlDocument regCodeDoc = new System.Xml.XmlDocument();
                    // The code list is loaded from the embedded resource "开放接口授权码", so changing
                    // codes means rebuilding the assembly.
                    regCodeDoc.LoadXml(Alvorio.ZTB.QingBiao.Properties.Resources.开放接口授权码);
                    regCodeDoc.SelectSingleNode("RegCodes/TargetArea[@value=\"" + Alvorio.ZTB.QingBiao.AlvoRioQD.GetProjectInfor().AreaName + "\"]");
                    // Selects the AreaCodes under the TargetArea whose value equals the current
                    // area name. If no such node exists, the loop below throws and the catch turns
                    // that into the non-standard-file message.
                    System.Xml.XmlNode areaCodesNode = regCodeDoc.SelectSingleNode("RegCodes/TargetArea[@value=\"" + Alvorio.ZTB.QingBiao.AlvoRioQD.GetProjectInfor().AreaName + "\"]/AreaCodes");
                    string areaCodes = "";
                    foreach (System.Xml.XmlNode codeNode in areaCodesNode.ChildNodes)
                    {
                        // Joins each child's "value" attribute with commas, then trims the
                        // trailing one. Example: children X and Y give "X,Y,", which becomes
                        // "X,Y".
                        areaCodes = areaCodes + codeNode.Attributes["value"].Value + ",";
                    }
                    if (areaCodes.EndsWith(","))
                    {
                        areaCodes = areaCodes.TrimEnd(',');
                    }
                    // One substring match of any code is enough. An empty list splits into a
                    // single "", which any string contains, so strr becomes true.
                    foreach (string areaCode in areaCodes.Split(','))
                    {
                        if (strl.Contains(areaCode))
                        {
                            strr = true;
                        }
                    }
                    // On mismatch the native string is logged for diagnosis, and the user sees
                    // only the generic authorization message.
                    if (!strr)
                    {
                        checkMessage = "导入的XML文件的授权码与当前开标系统的授权码不一致，请检查！";
                        Golobal.Log.Error("项目授权码：" + strl);
                    }
                }
                catch
                {
                    // Any failure, including XML parse errors, a missing AreaCodes node or a
                    // missing value attribute, is reported as a non-standard file.
                    return "非标准XML文件请检查！";
                }
                return checkMessage;
            }

            // Areas other than "泰安" skip the local check and always pass.
            return "";
        }
    }
}
