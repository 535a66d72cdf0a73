/*
 * Handles the import signature check, XML-to-PDF conversion and XSD validation for one area. Each
 * method branches on the same three lookup strings (9254, 14200 and 15694), and these pick one of
 * three template subfolders under the application's startup path. Every proxy call here logs and
 * throws when the returned ErrorInfo is non-empty, so a failed conversion or schema check surfaces
 * as an exception, not as a message. Before each proxy schema check, CheckQDXML stores the node
 * from GetNodeByQDHashTable in context.CustomNode. Other cases fall back to the base conversion or
 * to FileXSDCheck.
 */
using System;
using QingBiaoCore;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;

namespace QingBiao.Validation
{
    [AreaIdent("217", "", "", "3", "", "")]
    class QDAreaHandler : ImportCheckBase
    {
        /// <summary>
        /// qd相关的
        /// </summary>
        public override string QDImportCheck(string path, string XMType = "")
        {
            string checkMessage = "";
            string checkType = "";
            // The signature check runs only when the project's area name matches none of the three
            // category strings. For those three, checkType stays empty and no hash is read.
            if (AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.Get(9254) &&
                AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.Get(14200) &&
                AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.Get(15694))
            {
                //验证手商签章
                if (ComFunction.IsZlibFile(path))
                {
                    checkType = StringLookup.StringTable.Get(7792);
                    CheckHashQD checkHashNew = new CheckHashQD();
                    if (string.IsNullOrEmpty(checkHashNew.GetXmlFromFile(path, 2)))
                    {
                        checkMessage = StringLookup.StringTable.Get(6162);
                    }
                }
                else
                {
                    checkType = StringLookup.StringTable.Get(14226);
                }
                
            }
            // This runs for every area name. If the context's QD version is lookup 7792 but the
            // file was marked 14226 (not zlib-compressed), message 14236 is returned. A zlib file
            // cannot reach this, because its checkType is 7792.
            if (context.QDVersion == StringLookup.StringTable.Get(7792) && checkType == StringLookup.StringTable.Get(14226))
            {
                checkMessage = StringLookup.StringTable.Get(14236);
            }
            return checkMessage;
        }

        /// <summary>
        /// 转PDF
        /// </summary>
        public override void ConvertXML2PDF(object o, Type s, string path, string formType, string ztbType, string bdType, string xmType, string checkType, string outPath, string[] otherAttribute = null)
        {
            // outPath selects the category here, not an output location. The three branches differ
            // only in the subfolder entry (15658, 15890 or 15724) used in the template path.
            if (outPath == StringLookup.StringTable.Get(9254))
            {
                //工程施工
                QingBiaoInfo qbInfo = new ZtbQingBiaoProxy().ConvertQDPDF(
                     System.Windows.Forms.Application.StartupPath + StringLookup.StringTable.Get(6312) + context.Area +
                    StringLookup.StringTable.Get(15658) + context.XSDCheckArea + StringLookup.StringTable.Get(11638) +
                    AlvoRioQD.infor.XMType + StringLookup.StringTable.Get(11638) + AlvoRioQD.infor.BiaoDuanType,
                    path, formType, ztbType, bdType, xmType, checkType, StringLookup.StringTable.Get(15874), StringLookup.StringTable.Get(8156), "", "", 12000);
                if (!string.IsNullOrEmpty(qbInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qbInfo.ErrorInfo);
                    throw new Exception(qbInfo.ErrorInfo);
                }
            }
            else if (outPath == StringLookup.StringTable.Get(14200))
            {
                //货物
                QingBiaoInfo qbInfo = new ZtbQingBiaoProxy().ConvertQDPDF(
                    System.Windows.Forms.Application.StartupPath + StringLookup.StringTable.Get(6312) + context.Area +
                    StringLookup.StringTable.Get(15890) + context.XSDCheckArea + StringLookup.StringTable.Get(11638) +
                    AlvoRioQD.infor.XMType + StringLookup.StringTable.Get(11638) + AlvoRioQD.infor.BiaoDuanType,
                    path, formType, ztbType, bdType, xmType, checkType, outPath, StringLookup.StringTable.Get(8156), "", "", 12000);
                if (!string.IsNullOrEmpty(qbInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qbInfo.ErrorInfo);
                    throw new Exception(qbInfo.ErrorInfo);
                }
            }
            else if (outPath == StringLookup.StringTable.Get(15694))
            {
                //服务
                QingBiaoInfo qbInfo = new ZtbQingBiaoProxy().ConvertQDPDF(
                    System.Windows.Forms.Application.StartupPath + StringLookup.StringTable.Get(6312) + context.Area +
                    StringLookup.StringTable.Get(15724) + context.XSDCheckArea + StringLookup.StringTable.Get(11638) +
                    AlvoRioQD.infor.XMType + StringLookup.StringTable.Get(11638) + AlvoRioQD.infor.BiaoDuanType,
                    path, formType, ztbType, bdType, xmType, checkType, outPath, StringLookup.StringTable.Get(8156), "", "", 12000);
                if (!string.IsNullOrEmpty(qbInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qbInfo.ErrorInfo);
                    throw new Exception(qbInfo.ErrorInfo);
                }
            }
            else
            {
                // Any outPath other than the three category strings goes to the base conversion.
                base.ConvertXML2PDF(o, s, path, formType, ztbType, bdType, xmType, checkType, outPath);
            }
        }

        /// <summary>
        /// 验证验证
        /// </summary>
        public override string CheckQDXML(string flag, string xmlPath, string typeName, string formType, string ztbType, string bdType)
        {
            //手动选择的行
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // When context.QDHandAreaPath is set, it is used as the schema path whatever flag
                // holds, and the method returns from this block.
                context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.Get(6250));
                ZtbQingBiaoProxy ws = new ZtbQingBiaoProxy();
                QingBiaoInfo returnValue;
                // An empty CustomNode falls back to the default node name, lookup 6292.
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    returnValue = ws.CheckQDXSD(context.QDHandAreaPath, xmlPath, StringLookup.StringTable.Get(6292));
                }
                else
                {
                    returnValue = ws.CheckQDXSD(context.QDHandAreaPath, xmlPath, context.CustomNode);
                }
                // Schema errors are logged and rethrown as an Exception. Only a result with empty
                // ErrorInfo returns its Message.
                if (!string.IsNullOrEmpty(returnValue.ErrorInfo))
                {
                    Golobal.Log.Error(returnValue.ErrorInfo);
                    throw new Exception(returnValue.ErrorInfo);
                }
                return returnValue.Message;
            }

                
            //货物
            if (flag == StringLookup.StringTable.Get(14200))
            {
                // This follows the same flow as the hand-chosen case, with the schema path built
                // from subfolder 15890 just as ConvertXML2PDF builds it.
                string newPath = System.Windows.Forms.Application.StartupPath + StringLookup.StringTable.Get(6312) + context.Area +
                    StringLookup.StringTable.Get(15890) + context.XSDCheckArea + StringLookup.StringTable.Get(11638) +
                    AlvoRioQD.infor.XMType + StringLookup.StringTable.Get(11638) + AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.Get(6250));
                ZtbQingBiaoProxy ws = new ZtbQingBiaoProxy();
                QingBiaoInfo returnValue;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    returnValue = ws.CheckQDXSD(newPath, xmlPath, StringLookup.StringTable.Get(6292));
                }
                else
                {
                    returnValue = ws.CheckQDXSD(newPath, xmlPath, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(returnValue.ErrorInfo))
                {
                    Golobal.Log.Error(returnValue.ErrorInfo);
                    throw new Exception(returnValue.ErrorInfo);
                }
                return returnValue.Message;
            }
            //服务
            if (flag == StringLookup.StringTable.Get(15694))
            {
                // This is the same flow with subfolder 15724.
                string newPath = System.Windows.Forms.Application.StartupPath + StringLookup.StringTable.Get(6312) + context.Area +
                    StringLookup.StringTable.Get(15724) + context.XSDCheckArea + StringLookup.StringTable.Get(11638) +
                    AlvoRioQD.infor.XMType + StringLookup.StringTable.Get(11638) + AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.Get(6250));
                ZtbQingBiaoProxy ws = new ZtbQingBiaoProxy();
                QingBiaoInfo returnValue;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    returnValue = ws.CheckQDXSD(newPath, xmlPath, StringLookup.StringTable.Get(6292));
                }
                else
                {
                    returnValue = ws.CheckQDXSD(newPath, xmlPath, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(returnValue.ErrorInfo))
                {
                    Golobal.Log.Error(returnValue.ErrorInfo);
                    throw new Exception(returnValue.ErrorInfo);
                }
                return returnValue.Message;
            }

            //工程施工
            if (flag == StringLookup.StringTable.Get(9254))
            {
                // This is the same flow with subfolder 15658.
                string newPath = System.Windows.Forms.Application.StartupPath + StringLookup.StringTable.Get(6312) + context.Area +
                    StringLookup.StringTable.Get(15658) + context.XSDCheckArea + StringLookup.StringTable.Get(11638) +
                    AlvoRioQD.infor.XMType + StringLookup.StringTable.Get(11638) + AlvoRioQD.infor.BiaoDuanType;
                context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.Get(6250));
                ZtbQingBiaoProxy ws = new ZtbQingBiaoProxy();
                QingBiaoInfo returnValue;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    returnValue = ws.CheckQDXSD(newPath, xmlPath, StringLookup.StringTable.Get(6292));
                }
                else
                {
                    returnValue = ws.CheckQDXSD(newPath, xmlPath, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(returnValue.ErrorInfo))
                {
                    Golobal.Log.Error(returnValue.ErrorInfo);
                    throw new Exception(returnValue.ErrorInfo);
                }
                return returnValue.Message;
            }

            // BiaoDuanTypeReset holds two parts split by a colon. When the first part equals
            // formType, the second replaces ztbType for the schema check. For example, "A:B" with
            // formType "A" makes ztbType "B".
            if (!string.IsNullOrEmpty(context.BiaoDuanTypeReset))
            {
                string[] temp = context.BiaoDuanTypeReset.Split(':');
                if (temp[0] == formType)
                {
                    ztbType = temp[1];
                }
            }

            string strType;
            // Reached only when no hand-chosen path is set and flag matches none of the three
            // categories. CheckXSDFile returns a sequence of messages and reports their type
            // through strType.
            var fileCheck = new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(xmlPath, typeName, formType, ztbType, StringLookup.StringTable.Get(11644),
            bdType, "", "", "", out strType);
            //设置替换规则
            System.Reflection.MethodInfo methodInfoRtp = FindQDMethod(flag);
            string strResult = "";
            foreach (var item in fileCheck)
            {
                string tmpStr = item;
                if (methodInfoRtp != null)
                {
                    tmpStr = methodInfoRtp.Invoke(null, new object[] { StringLookup.StringTable.Get(8156), tmpStr }).ToString();
                }
                // Each message is followed by separator 11652.
                strResult += tmpStr + StringLookup.StringTable.Get(11652);
            }
            // With no messages, the empty string is returned. Otherwise strType and separator
            // 11660 are placed in front of the joined messages.
            if (strResult != "")
            {
                strResult = strType + StringLookup.StringTable.Get(11660) + strResult;
            }
            return strResult;
        }
    }
}
