/*
 * Handles PDF conversion and XSD validation for one standard. Conversion sends project levels 3
 * and 4 to ZtbQingBiaoProxy with an XSD folder built from the context and AlvoRioQD.infor, and
 * leaves other levels to the base class. Validation takes one of three routes: the proxy with the
 * context's hand-area path, the proxy with a local XSD folder when Version is "3", or
 * FileXSDCheck, whose messages are joined into a ";;"-delimited string. Proxy errors are logged
 * and thrown rather than returned.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System.Data.OleDb;
using System.Reflection;
using AlvorioXSDCheck;

namespace QingBiaoCheckConversion
{
    [AreaIdent("480", "", "", "1", "", "")]
    class QingBiaoPdfConverter : QingBiaoCore.ImportCheckBase//一标准（基础信息+其他）
    {

        public override void ConvertXML2PDF(object o, Type myType, string filePath, string AreaCode, string Version, string XMType, string BiaoDuanType, string Remark, string projLevel, string[] param = null)
        {
            if (projLevel == "3" || projLevel == "4")
            {
                // The folder uses the XMType and BiaoDuanType from AlvoRioQD.infor, not the
                // parameters of the same names, which here only go to the proxy as arguments.
                QingBiaoInfo qbifo = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + AlvoRioQD.PathText + context.Area + "/"+ context.XSDCheckArea +"/" + AlvoRioQD.infor.XMType + "/" + AlvoRioQD.infor.BiaoDuanType, filePath, AreaCode, Version, XMType, BiaoDuanType, Remark, context.XSDCheckArea, "QingdanConvert", "", "", 12000);
                if (!string.IsNullOrEmpty(qbifo.ErrorInfo))
                {
                    Golobal.Log.Error(qbifo.ErrorInfo);
                    throw new Exception(qbifo.ErrorInfo);
                }
            }
            else
            {
                base.ConvertXML2PDF(o, myType, filePath, AreaCode, Version, XMType, BiaoDuanType, Remark, projLevel, null);
            }
        }

        public override string CheckQDXML(string Version, string sXMLPath, string AreaCode, string XMType, string BiaoduanType, string Remark)
        {
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // The result of GetNodeByQDHashTable is stored on the shared context before the
                // check; when it is empty, the check starts at "Document".
                context.CustomNode = GetNodeByQDHashTable("Document");
                ZtbQingBiaoProxy ztbQingBiao = new ZtbQingBiaoProxy();
                QingBiaoInfo qbifo;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    qbifo = ztbQingBiao.CheckQDXSD(context.QDHandAreaPath, sXMLPath, "Document");//check  获取一次节点，为了后面的节点自动选择
                }
                else
                {
                    qbifo = ztbQingBiao.CheckQDXSD(context.QDHandAreaPath, sXMLPath, context.CustomNode);//check
                }
                if (!string.IsNullOrEmpty(qbifo.ErrorInfo))
                {
                    Golobal.Log.Error(qbifo.ErrorInfo);
                    throw new Exception(qbifo.ErrorInfo);
                }
                return qbifo.Message;
            }

            if (Version == "3")
            {
                string xsdfolder = Application.StartupPath + AlvoRioQD.PathText + context.Area + "/" + context.XSDCheckArea + "/" + AlvoRioQD.infor.XMType + "/" + AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable("Document");
                ZtbQingBiaoProxy ztbQingBiao = new ZtbQingBiaoProxy();
                QingBiaoInfo qbifo;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    qbifo = ztbQingBiao.CheckQDXSD(xsdfolder, sXMLPath, "Document");//check  获取一次节点，为了后面的节点自动选择
                }
                else
                {
                    qbifo = ztbQingBiao.CheckQDXSD(xsdfolder, sXMLPath, context.CustomNode);//check
                }
                if (!string.IsNullOrEmpty(qbifo.ErrorInfo))
                {
                    Golobal.Log.Error(qbifo.ErrorInfo);
                    throw new Exception(qbifo.ErrorInfo);
                }
                return qbifo.Message;
            }
            else
            {
                // BiaoDuanTypeReset has the form "XMType:BiaoduanType"; when its first part equals
                // XMType, its second part replaces the segment type used for the check, so "A:B"
                // with XMType "A" checks as "B".
                if (!string.IsNullOrEmpty(context.BiaoDuanTypeReset))
                {
                    string[] sArray = context.BiaoDuanTypeReset.Split(':');
                    if (sArray[0] == XMType)
                    {
                        BiaoduanType = sArray[1];
                    }
                }
                string errorInfo;
                List<string> lstrs = new FileXSDCheck().CheckXSDFile(sXMLPath, AreaCode, XMType, BiaoduanType, "2017", Remark, "", "", "", out errorInfo);
                MethodInfo mi = FindQDMethod(Version);
                string lstrings = "";
                foreach (string item in lstrs)
                {
                    string itemstr = item;
                    if (mi != null)
                    {
                        // When FindQDMethod finds a method for this version, it is invoked as a
                        // static method with the version's XSD folder and the message, and its
                        // string result replaces the message.
                        itemstr = mi.Invoke(null, new object[] { Application.StartupPath + AlvoRioQD.PathText + context.Area + "/" + context.XSDCheckArea + "/" + Version, itemstr }).ToString();
                    }
                    lstrings += itemstr + ":see;;";
                }
                // For example, messages "a" and "b" give errorInfo + "Error;;;a:see;;b:see;;"; an
                // empty list returns "" and errorInfo is dropped.
                if (lstrings != "")
                {
                    lstrings = errorInfo + "Error;;;" + lstrings;
                }
                return lstrings;
            }

        }
        
    }
}
