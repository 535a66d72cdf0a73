/*
 * Routes PDF conversion and bill-list XML checking by a flag string. Review flags call a
 * nine-string ConvertXML2PDF that is found by reflection on the supplied type, and fall back to
 * the base class when that type has no such method. The "QDPdf" and "QDPdfForCheck" flags, and
 * CheckQDXML, build a configuration directory from the startup path, the context's Area and
 * XSDCheckArea, and AlvoRioQD.infor's XMType and BiaoDuanType, then hand the work to
 * ZtbQingBiaoProxy. Any ErrorInfo the proxy reports is logged and rethrown. Other check requests
 * go through FileXSDCheck, and each error line can be rewritten by a method found from o.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using AlvorioXSDCheck;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;


namespace QingBiao.PdfConversion
{
    [AreaIdent("221", "", "", "2", "", "")]
    class QingBiaoPdfConverter : ImportCheckBase
    {
        /// <summary>
        /// Flags are tested in a fixed order: the two review flags, then "QDPdf", "QDPdfForCheck"
        /// and "SBZPdf". Any other flag reaches the base implementation unchanged, including null,
        /// which matches none of the tests.
        /// </summary>
        public override void ConvertXML2PDF(object o, Type s, string agreeXML, string modelXml, string xmltag, string filepath, string savePath, string areaName, string flag, string[] param = null)
        {
            if (flag == "reviewModel" || flag == "reviewSign")
            {
                // The lookup matches only an overload with exactly nine string parameters. A type
                // without one gives null, which sends the call to the base implementation.
                MethodInfo invokeMethod = s.GetMethod("ConvertXML2PDF", new Type[]
                {
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string),
                    typeof(string)
                });
                if (invokeMethod != null)
                {
                    // The call runs on instance o and its return value is ignored. The first
                    // argument is always "QDForREViewForm" and the last is an empty string, while
                    // the caller's flag is passed in eighth position.
                    invokeMethod.Invoke(o, new object[]
                    {
                        "QDForREViewForm",
                        agreeXML,
                        modelXml,
                        xmltag,
                        filepath,
                        savePath,
                        areaName,
                        flag,
                        ""
                    });
                    return;
                }
                // This line is reached only when the reflected method was not found.
                base.ConvertXML2PDF(o, s, agreeXML, modelXml, xmltag, filepath, savePath, areaName, flag, null);
                return;
            }
            else
            {
                if (flag == "QDPdf")
                {
                    // Path parts are joined with backslashes; for example, Area "A", XSDCheckArea
                    // "B", XMType "X" and BiaoDuanType "Y" give StartupPath\config\A\B\X\Y. Errors
                    // come back in the result's ErrorInfo, and a null or empty ErrorInfo counts as
                    // success.
                    QingBiaoInfo qingBiaoInfo = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + "\\config\\" + this.context.Area + "\\" + this.context.XSDCheckArea + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.XMType + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.BiaoDuanType, agreeXML, modelXml, xmltag, filepath, savePath, areaName, this.context.XSDCheckArea, "QDForREViewForm", "", "", 12000);
                    if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
                    {
                        Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
                        throw new Exception(qingBiaoInfo.ErrorInfo);
                    }
                    return;
                }
                else if (flag == "QDPdfForCheck")
                {
                    // This call is identical to the one in the "QDPdf" branch, so both flags
                    // currently produce the same output.
                    QingBiaoInfo qingBiaoInfo2 = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + "\\config\\" + this.context.Area + "\\" + this.context.XSDCheckArea + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.XMType + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.BiaoDuanType, agreeXML, modelXml, xmltag, filepath, savePath, areaName, this.context.XSDCheckArea, "QDForREViewForm", "", "", 12000);
                    if (!string.IsNullOrEmpty(qingBiaoInfo2.ErrorInfo))
                    {
                        Golobal.Log.Error(qingBiaoInfo2.ErrorInfo);
                        throw new Exception(qingBiaoInfo2.ErrorInfo);
                    }
                    return;
                }
                else
                {
                    if (flag == "SBZPdf")
                    {
                        // For "SBZPdf", the flag is replaced with "QDForREViewForm" before the
                        // base call.
                        base.ConvertXML2PDF(o, s, agreeXML, modelXml, xmltag, filepath, savePath, areaName, "QDForREViewForm", null);
                        return;
                    }
                    base.ConvertXML2PDF(o, s, agreeXML, modelXml, xmltag, filepath, savePath, areaName, flag, null);
                    return;
                }
            }
        }

        /// <summary>
        /// QDHandAreaPath takes precedence: when it is set, its schema directory is used whatever
        /// the value of o.
        /// </summary>
        public override string CheckQDXML(string o, string s, string excelxmlpath, string xmlpath, string allconfigpath, string adjustxmlpath)
        {
            if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
            {
                // CustomNode is stored on the shared context, so the value stays there for later
                // readers. A null or empty value selects the default schema name,
                // BillsFormatCheck.xsd.
                context.CustomNode = GetNodeByQDHashTable("收费标准");
                ZtbQingBiaoProxy ztbQingBiaoProxy = new ZtbQingBiaoProxy();
                QingBiaoInfo qingBiaoInfo;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    qingBiaoInfo = ztbQingBiaoProxy.CheckQDXSD(this.context.QDHandAreaPath, s, "BillsFormatCheck.xsd");
                }
                else
                {
                    qingBiaoInfo = ztbQingBiaoProxy.CheckQDXSD(this.context.QDHandAreaPath, s, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
                    throw new Exception(qingBiaoInfo.ErrorInfo);
                }
                // On success, the proxy's Message is the return value.
                return qingBiaoInfo.Message;
            }
            else if (o == "QDPdfForCheck")
            {
                // This directory is built the same way as the one passed to ConvertQDPDF in
                // ConvertXML2PDF.
                string configBasePath = Application.StartupPath + "\\config\\" + this.context.Area + "\\" + this.context.XSDCheckArea + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.XMType + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable("收费标准");
                ZtbQingBiaoProxy ztbQingBiaoProxy2 = new ZtbQingBiaoProxy();
                QingBiaoInfo qingBiaoInfo2;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    qingBiaoInfo2 = ztbQingBiaoProxy2.CheckQDXSD(configBasePath, s, "BillsFormatCheck.xsd");
                }
                else
                {
                    qingBiaoInfo2 = ztbQingBiaoProxy2.CheckQDXSD(configBasePath, s, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(qingBiaoInfo2.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoInfo2.ErrorInfo);
                    throw new Exception(qingBiaoInfo2.ErrorInfo);
                }
                return qingBiaoInfo2.Message;
            }
            else  if (o =="QDPdf")
            {
                string text = Application.StartupPath + "\\config\\" + this.context.Area + "\\" + this.context.XSDCheckArea + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.XMType + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable("收费标准");
                ZtbQingBiaoProxy ztbQingBiaoProxy3 = new ZtbQingBiaoProxy();
                QingBiaoInfo qingBiaoInfo3;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    qingBiaoInfo3 = ztbQingBiaoProxy3.CheckQDXSD(text, s, "BillsFormatCheck.xsd");
                }
                else
                {
                    qingBiaoInfo3 = ztbQingBiaoProxy3.CheckQDXSD(text, s, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(qingBiaoInfo3.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoInfo3.ErrorInfo);
                    throw new Exception(qingBiaoInfo3.ErrorInfo);
                }
                return qingBiaoInfo3.Message;
            }
            else
            {
                // BiaoDuanTypeReset is read as "key:value", and only the first two parts are used.
                // For example, "a.xml:cfgB" with xmlpath "a.xml" replaces allconfigpath with
                // "cfgB".
                if (!string.IsNullOrEmpty(context.BiaoDuanTypeReset))
                {
                    string[] typesReset = context.BiaoDuanTypeReset.Split(':');
                    if (typesReset[0] == xmlpath)
                    {
                        allconfigpath = typesReset[1];
                    }
                }

                string message;
                // The returned list holds one string per schema error, and the out message is used
                // later as a prefix.
                List<string> listClassXSD = new FileXSDCheck().CheckXSDFile(s, excelxmlpath, xmlpath, allconfigpath, "MainConstructionForm", adjustxmlpath, "", "", "", out message);
                // When a method is found, it is invoked as static (null target) with the fixed
                // form name and one error line. A null result leaves every line as it is.
                MethodInfo convertMethod = FindQDMethod(o);
                string result = "";
                foreach (string error in listClassXSD)
                {
                    string line = error;
                    if (convertMethod != null)
                    {
                        line = convertMethod.Invoke(null, new object[]
                        {
                            "QDForREViewForm",
                            line
                        }).ToString();
                    }
                    // Each line gets a "<br>" suffix; for example, errors "e1" and "e2" give
                    // "e1<br>e2<br>".
                    result = result + line + "<br>";
                }
                // The message and a fixed heading are prepended only when there is at least one
                // error, so a clean check returns an empty string.
                if (result != "")
                {
                    result = message + "检查结果如下：<br>" + result;
                }
                return result;
            }
        }
    }
}
