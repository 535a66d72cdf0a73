/*
 * Runs area-specific checks and conversions for QD files, deciding each route from the area, the
 * file type or a method or sheet name. QDImportCheck tests whether the file is zlib-compressed and
 * compares that against the context's QDVersion. ConvertXML2PDF and CheckQDXML each pick between a
 * reflected call, the ZtbQingBiaoProxy, and either the base conversion or a local FileXSDCheck.
 * The proxy routes of both build the same area path from the startup directory, the context's Area
 * and XSDCheckArea, and the project's XMType and BiaoDuanType. Each proxy route logs and throws on
 * a non-empty ErrorInfo. CheckQDXML writes CustomNode into the shared base context.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using AlvorioXSDCheck;

namespace GeneralQdCheck
{
    [AreaIdent("204", "", "", "3", "", "")]
    internal class GeneralQdChecker : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Returns an empty string when no check fails, and otherwise a looked-up message. text
        /// records which kind of file was seen: the zlib marker or the other marker. A zlib file's
        /// XML is extracted with mode 2, and an empty extraction gives an error message.
        /// </summary>
        public override string QDImportCheck(string o, string s = "")
        {
            string result = "";
            string text = "";
            // The two excluded area names skip the zlib probe entirely and leave text empty.
            if (AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.GetString(9254) && AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.GetString(14200))
            {
                if (ComFunction.IsZlibFile(o))
                {
                    text = StringLookup.StringTable.GetString(7792);
                    CheckHashQD checkHashQD = new CheckHashQD();
                    string xmlFromFile = checkHashQD.GetXmlFromFile(o, 2);
                    if (string.IsNullOrEmpty(xmlFromFile))
                    {
                        result = StringLookup.StringTable.GetString(6162);
                    }
                }
                else
                {
                    text = StringLookup.StringTable.GetString(14226);
                }
            }
            // This runs for every area. When the context's QDVersion equals the zlib marker but
            // the file took the non-zlib branch, this message replaces any earlier result.
            if (context.QDVersion == StringLookup.StringTable.GetString(7792) && text == StringLookup.StringTable.GetString(14226))
            {
                result = StringLookup.StringTable.GetString(14236);
            }
            return result;
        }

        /// <summary>
        /// Routes on am. Three values call a nine-string overload on s by reflection against o.
        /// Three other values go through the proxy. Any other value falls to the base conversion.
        /// </summary>
        public override void ConvertXML2PDF(object o, Type s, string ag, string ah, string ai, string aj, string ak, string al, string am, string[] an = null)
        {
            if (am == StringLookup.StringTable.GetString(9016) || am == StringLookup.StringTable.GetString(9040) || am == StringLookup.StringTable.GetString(13258))
            {
                MethodInfo method = s.GetMethod(StringLookup.StringTable.GetString(8128), new Type[]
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
                // If s has no matching nine-string overload, nothing is converted and the base
                // conversion is not tried either.
                if (method != null)
                {
                    method.Invoke(o, new object[]
					{
						StringLookup.StringTable.GetString(8156),
						ag,
						ah,
						ai,
						aj,
						ak,
						al,
						am,
						StringLookup.StringTable.GetString(9494)
					});
                }
            }
            else if (am == StringLookup.StringTable.GetString(11538) || am == StringLookup.StringTable.GetString(11558) || am == StringLookup.StringTable.GetString(11574))
            {
                ZtbQingBiaoProxy ztbQingBiaoProxy = new ZtbQingBiaoProxy();
                string areaPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + base.context.Area + StringLookup.StringTable.GetString(11604) + base.context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
                QingBiaoInfo qingBiaoInfo = ztbQingBiaoProxy.ConvertQDPDF(areaPath, ag, ah, ai, aj, ak, al, base.context.XSDCheckArea, StringLookup.StringTable.GetString(8156), "", "", 12000);
                // A non-empty ErrorInfo is logged and rethrown, so callers see proxy conversion
                // failures only as exceptions.
                if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
                    throw new Exception(qingBiaoInfo.ErrorInfo);
                }
                // Returning here keeps the base conversion from running as well.
                return;
            }
            base.ConvertXML2PDF(o, s, ag, ah, ai, aj, ak, al, am);
        }
        /// <summary>
        /// Returns the validation message for the XML in s. A non-empty QDHandAreaPath takes
        /// priority over the sheet name in o. Otherwise, three values of o use the proxy with the
        /// computed area path, and all others run FileXSDCheck locally.
        /// </summary>
        public override string CheckQDXML(string o, string s, string ag, string ah, string ai, string aj)
        {
            if (!String.IsNullOrEmpty(base.context.QDHandAreaPath))
            {
                // CustomNode stays on the shared context after this call. When it is empty, a
                // looked-up default node name is passed to the XSD check instead.
                base.context.CustomNode = base.GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
                ZtbQingBiaoProxy ztbQingBiaoProxy = new ZtbQingBiaoProxy();
                QingBiaoInfo qingBiaoInfo;
                if (string.IsNullOrEmpty(base.context.CustomNode))
                {
                    qingBiaoInfo = ztbQingBiaoProxy.CheckQDXSD(base.context.QDHandAreaPath, s, StringLookup.StringTable.GetString(6292));
                }
                else
                {
                    qingBiaoInfo = ztbQingBiaoProxy.CheckQDXSD(base.context.QDHandAreaPath, s, base.context.CustomNode);
                }
                if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
                    throw new Exception(qingBiaoInfo.ErrorInfo);
                }
                return qingBiaoInfo.Message;
            }
			else
			{
                if (o == StringLookup.StringTable.GetString(11538) || o == StringLookup.StringTable.GetString(11558) || o == StringLookup.StringTable.GetString(11574))
                {
                    string areaPath = Application.StartupPath + StringLookup.StringTable.GetString(6312) + base.context.Area + StringLookup.StringTable.GetString(11604) + base.context.XSDCheckArea + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.GetString(11638) + AlvoRioQD.infor.BiaoDuanType;
                    base.context.CustomNode = base.GetNodeByQDHashTable(StringLookup.StringTable.GetString(6250));
                    ZtbQingBiaoProxy ztbQingBiaoProxy = new ZtbQingBiaoProxy();
                    QingBiaoInfo qingBiaoInfo;
                    if (string.IsNullOrEmpty(base.context.CustomNode))
                    {
                        qingBiaoInfo = ztbQingBiaoProxy.CheckQDXSD(areaPath, s, StringLookup.StringTable.GetString(6292));
                    }
                    else
                    {
                        qingBiaoInfo = ztbQingBiaoProxy.CheckQDXSD(areaPath, s, base.context.CustomNode);
                    }
                    if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
                    {
                        Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
                        throw new Exception(qingBiaoInfo.ErrorInfo);
                    }
                    return qingBiaoInfo.Message;
                }
                else
                {
                    // BiaoDuanTypeReset holds "key:value". When key equals ah, ai is replaced
                    // before the check; for example, "A:B" with ah "A" makes ai "B".
                    if (!string.IsNullOrEmpty(base.context.BiaoDuanTypeReset))
                    {
                        string[] array = base.context.BiaoDuanTypeReset.Split(':');
                        if (array[0] == ah)
                        {
                            ai = array[1];
                        }
                    }
                    string msgdata;
                    List<string> checkMsg = new FileXSDCheck().CheckXSDFile(s, ag, ah, ai, StringLookup.StringTable.GetString(11644), aj, "", "", "", out msgdata);
                    // When FindQDMethod returns null, messages are kept unchanged. Otherwise each
                    // message is passed through that method, invoked as static with a null target,
                    // after a looked-up first argument.
                    MethodInfo getMethodInfoByCheckMethodBySheetName = base.FindQDMethod(o);
                    string messageText = "";
                    foreach (string msg in checkMsg)
                    {
                        string mresult = msg;
                        if (getMethodInfoByCheckMethodBySheetName != null)
                        {
                            mresult = getMethodInfoByCheckMethodBySheetName.Invoke(null, new object[]
                            {
                                StringLookup.StringTable.GetString(8156),
                                mresult
                            }).ToString();
                        }
                        messageText = messageText + mresult + StringLookup.StringTable.GetString(11652);
                    }
                    // The msgdata header is added only when at least one message exists. No
                    // messages yields an empty string.
                    if (messageText != "")
                    {
                        messageText = msgdata + StringLookup.StringTable.GetString(11660) + messageText;
                    }
                    return messageText;
                }
			}
        }
    }
}
