/*
 * Adjusts PDF conversion and XML schema checking for one area. ConvertXML2PDF routes four method
 * values to a nine-string method found by reflection on the caller's type. It renames one other
 * method value before delegating to the base conversion and passes the rest through unchanged.
 * CheckQDXML picks one of three validations. These are a proxy XSD check against a hand-configured
 * area path, a proxy check against a path built from the startup folder and context, or a local
 * file check. The local check's error lines are optionally rewritten and concatenated. Both proxy
 * paths write CustomNode into the shared context before checking.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Security.Cryptography.X509Certificates;
using log4net;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Microsoft.Win32;
using Org.BouncyCastle.X509.Store;
using Newtonsoft.Json;
using Org.BouncyCastle.X509;
using Org.BouncyCastle.Asn1.Cmp;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using DelSole.DotZLibCompressor;

namespace XmlPdfChecks
{
    [AreaIdent("147", "", "", "1", "", "")]
    internal class QdXmlChecker : QingBiaoCore.ImportCheckBase
    {
        public override void ConvertXML2PDF(object obj, Type type, string TBInfoXml, string QDDataXml, string QDStandard, string QDKey, string ExpandNode, string FieldStep, string QDMethod, string[] DZQDXmlFild = null)
        {
			// GetMethod needs a public method on type whose nine parameters are exactly strings.
			// The call passes a fixed first argument, the eight inputs and a fixed last argument.
			// Exceptions from the invoked method arrive wrapped in TargetInvocationException.
			if (QDMethod == StringLookup.StringTable.k9XH1AqvL6(9016) || QDMethod == StringLookup.StringTable.k9XH1AqvL6(9040) || QDMethod == StringLookup.StringTable.k9XH1AqvL6(9254) || QDMethod == StringLookup.StringTable.k9XH1AqvL6(13258))
            {
				MethodInfo method = type.GetMethod(StringLookup.StringTable.k9XH1AqvL6(8128), new Type[]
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
                if (method != null)
                {
					method.Invoke(obj, new object[]
                    {
						StringLookup.StringTable.k9XH1AqvL6(8156),
                        TBInfoXml,
                        QDDataXml,
                        QDStandard,
                        QDKey,
                        ExpandNode,
                        FieldStep,
                        QDMethod,
						StringLookup.StringTable.k9XH1AqvL6(9494)
                    });
                    return;
                }
                // When no such method exists, the call falls back to the base conversion.
                // DZQDXmlFild is never forwarded, and base always receives null.
                base.ConvertXML2PDF(obj, type, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, QDMethod, null);
                return;
            }
            else
            {
				// This one method value is swapped for another before delegating, so the base
				// conversion never sees the original value.
				if (QDMethod == StringLookup.StringTable.k9XH1AqvL6(11558))
                {
					base.ConvertXML2PDF(obj, type, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, StringLookup.StringTable.k9XH1AqvL6(11538), null);
                    return;
                }
                base.ConvertXML2PDF(obj, type, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, QDMethod, null);
            }
        }
        public override string CheckQDXML(string vSelectQD, string strQDFile, string strTBFileName, string strHavaVersion, string BiaoDuanType, string version)
        {
            // A non-empty hand-configured area path takes priority over vSelectQD. An empty
            // CustomNode selects a default node name. Any ErrorInfo is logged and thrown instead
            // of returned.
            if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
            {
				this.context.CustomNode = this.GetNodeByQDHashTable(StringLookup.StringTable.k9XH1AqvL6(6250));
                ZtbQingBiaoProxy ZtbQingBiaoProxy = new ZtbQingBiaoProxy();
                QingBiaoInfo QingBiaoInfo;
                if (string.IsNullOrEmpty(this.context.CustomNode))
                {
                    QingBiaoInfo = ZtbQingBiaoProxy.CheckQDXSD(this.context.QDHandAreaPath, strQDFile, StringLookup.StringTable.k9XH1AqvL6(6292));
                }
                else
                {
                    QingBiaoInfo = ZtbQingBiaoProxy.CheckQDXSD(this.context.QDHandAreaPath, strQDFile, this.context.CustomNode);
                }
                if (!string.IsNullOrEmpty(QingBiaoInfo.ErrorInfo))
                {
                    Golobal.Log.Error(QingBiaoInfo.ErrorInfo);
                    throw new Exception(QingBiaoInfo.ErrorInfo);
                }
                return QingBiaoInfo.Message;
            }
            else
            {
				if (vSelectQD == StringLookup.StringTable.k9XH1AqvL6(17228))
                {
					// The schema path is concatenated from the startup folder, Area, XSDCheckArea
					// and the global XMType and BiaoDuanType. The BiaoDuanType parameter is not
					// used on this path.
					string text = Application.StartupPath + StringLookup.StringTable.k9XH1AqvL6(6312) + this.context.Area + StringLookup.StringTable.k9XH1AqvL6(17250) + this.context.XSDCheckArea + StringLookup.StringTable.k9XH1AqvL6(11638) + AlvoRioQD.infor.XMType + StringLookup.StringTable.k9XH1AqvL6(11638) + AlvoRioQD.infor.BiaoDuanType;
					this.context.CustomNode = this.GetNodeByQDHashTable(StringLookup.StringTable.k9XH1AqvL6(6250));
                    ZtbQingBiaoProxy ZtbQingBiaoProxy2 = new ZtbQingBiaoProxy();
                    QingBiaoInfo QingBiaoInfo2;
                    if (string.IsNullOrEmpty(this.context.CustomNode))
                    {
                        QingBiaoInfo2 = ZtbQingBiaoProxy2.CheckQDXSD(text, strQDFile, StringLookup.StringTable.k9XH1AqvL6(6292));
                    }
                    else
                    {
                        QingBiaoInfo2 = ZtbQingBiaoProxy2.CheckQDXSD(text, strQDFile, this.context.CustomNode);
                    }
                    if (!string.IsNullOrEmpty(QingBiaoInfo2.ErrorInfo))
                    {
                        Golobal.Log.Error(QingBiaoInfo2.ErrorInfo);
                        throw new Exception(QingBiaoInfo2.ErrorInfo);
                    }
                    return QingBiaoInfo2.Message;
                }
				string header;
                // header receives a text that is put in front of the error list only when errors
                // exist.
                List<string> errors = new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(strQDFile, strTBFileName, strHavaVersion, BiaoDuanType, StringLookup.StringTable.k9XH1AqvL6(11644), version, "", "", "", out header);
                // A found method is invoked with a null target, so it must be static and must
                // return non-null, or ToString throws. When no method is found, the error lines
                // stay unchanged.
                MethodInfo methodInfo = this.FindQDMethod(vSelectQD);
                string message = "";
                foreach (string error in errors)
                {
					string line = error;
                    if (methodInfo != null)
                    {
						line = methodInfo.Invoke(null, new object[]
                        {
							StringLookup.StringTable.k9XH1AqvL6(8156),
                            line
                        }).ToString();
                    }
					// Each line is followed by the separator. Errors "e1" and "e2" give
					// "e1"+sep+"e2"+sep, which is then prefixed with header and a second
					// separator. An empty list returns "".
					message = message + line + StringLookup.StringTable.k9XH1AqvL6(11652);
                }
                if (message != "")
                {
					message = header + StringLookup.StringTable.k9XH1AqvL6(11660) + message;
                }
                return message;
            }
        }
    }
}
