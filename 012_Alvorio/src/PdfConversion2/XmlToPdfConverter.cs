/*
 * Renders a bill XML file to PDF by one of two routes. When context.QDHandAreaPath is set, the
 * work goes to ZtbQingBiaoProxy.ConvertQDPDF, and any ErrorInfo it returns is logged and thrown.
 * Otherwise a ConvertXML2PDF method is found on type t by reflection and invoked on o. It tries a
 * 12-string overload for the ZBSyzLJgCode case and an 8-string overload otherwise, and falls back
 * to a lookup by name alone with five arguments.
 */
using System;
using System.Reflection;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace PdfConversion2
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("393", "", "", "", "", "")]
    class XmlToPdfConverter : ImportCheckBase
    {
        public override void ConvertXML2PDF(object o, Type t, string xmlPath, string xslPath, string pdfPath, string begindate, string enddate, string QBXX, string ZBFAGUID, string[] others = null)
        {

            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                Alvorio.ZTB.QingBiao.Common.QingBiaoInfo test = new Alvorio.ZTB.QingBiao.Common.ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, xmlPath, xslPath, pdfPath, begindate, enddate, QBXX, base.context.XSDCheckArea, ZBFAGUID, "", "", 12000);
                // A null or empty ErrorInfo counts as success; any other text is logged and raised
                // as a plain Exception.
                if (!string.IsNullOrEmpty(test.ErrorInfo))
                {
                    Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(test.ErrorInfo);
                    throw new Exception(test.ErrorInfo);
                }
                return;
            }
            else
            {
                #region

                MethodInfo methodInfo;
                // The overload is chosen only by this exact string match. If the chosen overload
                // is absent on t, GetMethod returns null and the name-only lookup below is used.
                // For example, ZBFAGUID "ZBSyzLJgCode" with only an 8-string overload on t still
                // ends in the five-argument call.
                if (ZBFAGUID == "ZBSyzLJgCode")
                {
                    methodInfo = t.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string),
                            typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                }
                else
                {
                    methodInfo = t.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string),
                            typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                }
                if (methodInfo != null)
                {
                    if (ZBFAGUID == "ZBSyzLJgCode")
                    {
                        // QBXX is passed both first and seventh; this path reads others[0], so
                        // others must be non-null with at least one element.
                        methodInfo.Invoke(o, new object[]
                        {
                            QBXX ,
                            xmlPath ,
                            xslPath ,
                            pdfPath,
                            begindate ,
                            enddate ,
                            QBXX,
                            ZBFAGUID,
                            "",
                            "",
                            "",
                            others[0]
                        });
                    }
                    else
                    {
                        methodInfo.Invoke(o, new object[]
                        {
                            QBXX ,
                            xmlPath ,
                            xslPath ,
                            pdfPath,
                            begindate ,
                            enddate ,
                            QBXX,
                            ZBFAGUID
                        });
                    }
                    return;
                }

                // A name-only GetMethod needs exactly one public ConvertXML2PDF on t, because more
                // than one raises AmbiguousMatchException. Invoke then needs that method to take
                // five parameters.
                methodInfo = t.GetMethod("ConvertXML2PDF");
                methodInfo.Invoke(o, new object[]
                {
                          QBXX ,
                                    xmlPath ,
                                    xslPath ,
                                    pdfPath,
                                    begindate
                });

                return;

                #endregion
            }
        }

    }

}
