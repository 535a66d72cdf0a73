/*
 * Checks a bid list XML file before import and checks it against a schema. QDImportCheck loads the
 * file and compares its qdversion with the version held in the inherited context. It then runs a
 * fixed chain of checks over the DataSet sections: list type, section ids, detail-table
 * combinations, required key cells, the report selector, and supplement price formulas. It returns
 * the message of the first check that fails, or an empty string. CheckQDXML either hands schema
 * checking to a proxy when the context holds a hand area path, or runs a local file schema check
 * and joins its errors into one HTML string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using System.Web.Configuration;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Alvorio.ZTB.QingBiao.DQImplementation._243;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace QingBiaoValidation
{
    /// <summary>
    /// Registered for one area through AreaIdent; the two methods below override ImportCheckBase
    /// members and use its inherited context.
    /// </summary>
    [AreaIdent("145", "DQanshan", "", "4", "", "")]
	internal class QingBiaoXmlValidator : ImportCheckBase
	{
        /// <summary>
        /// Binds the StringSet entry point of the native StringCal.Dll; it takes a managed string
        /// and returns an unmanaged pointer.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string str);
        #region 抽象必须实现的方法
        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, whose user-facing message is
        /// returned. A load error, a missing DataRoot or qdversion, a missing bjsid, or a
        /// non-numeric key value is not caught and reaches the caller as an exception.
        /// </summary>
        public override string QDImportCheck(string xmlPath, string name="")
        {
            string result = "";
            // The file is accepted only when its qdversion equals this string exactly.
            string currentVersion = this.context.QDVersion;
            string xmlVersion = "";
            System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
            xmldoc.Load(xmlPath);
            System.Xml.XmlNode xmlNode = null;
            // This throws when the file has no DataRoot element or no qdversion attribute, because
            // the lookup then yields null before .Value is read.
            xmlVersion = xmldoc.SelectSingleNode("DataRoot").Attributes["qdversion"].Value;
            // Versions 21, 22 and 23 are looked up by the relative path DataRoot/DataSet, which
            // finds the same node as /DataRoot/DataSet.
            if (xmlVersion.Equals("21") || xmlVersion.Equals("22") || xmlVersion.Equals("23"))
                xmlNode = xmldoc.SelectSingleNode("DataRoot/DataSet");
            else
            {
                xmlNode = xmldoc.SelectSingleNode("/DataRoot/DataSet");
            }
            string area = "";
            try
            {
                // A missing DataSet (xmlNode null) and a missing qdname attribute both throw here,
                // and the catch turns either one into the invalid or missing list type message.
                area = xmlNode.Attributes["qdname"].Value;
            }
            catch
            {
                return "清单类型无效或不存在";
            }
            // Example: context version 22 with file version 21 gives the detailed message that
            // names both versions. A context version outside 21 to 23 gives the short message that
            // this version cannot import the file.
            if (!currentVersion.Equals(xmlVersion))
            {
                if (currentVersion.Equals("21") || currentVersion.Equals("22") || currentVersion.Equals("23"))
                    return "清单类型错误!类型为:" + area + ",当前清单版本:" + currentVersion + ",不能导入清单版本:" + xmlVersion + "的清单,需在对应版本中导入,当前版本:" + currentVersion + ".";
                else
                    return "清单类型错误!类型为:" + area + ",当前版本不能导入";
            }
            System.Xml.XmlNodeList list = xmldoc.SelectNodes("/DataRoot/DataSet");
            // For versions 21, 22 and 23 the relative path is used, as in the first DataSet
            // lookup.
            if (xmldoc.SelectSingleNode("/DataRoot").Attributes["qdversion"].Value.Equals("21") || xmldoc.SelectSingleNode("/DataRoot").Attributes["qdversion"].Value.Equals("22") || xmldoc.SelectSingleNode("/DataRoot").Attributes["qdversion"].Value.Equals("23"))
            {
                list = xmldoc.SelectNodes("DataRoot/DataSet");
            }
            // A DataSet whose qdtype is 1 or 0 stops the import with a message naming the file
            // kind required; any other value, such as 2, passes. A DataSet with no qdtype
            // attribute throws a NullReferenceException.
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i].Attributes["qdtype"].Value == "1")
                {
                    return "该工程项目清单要求为标准清单(*.bqd)导入！";
                }
                if (list[i].Attributes["qdtype"].Value == "0")
                {
                    return "该工程项目清单要求为导出清单(*.exd)导入！";
                }                        
            }
            #region
            // strfen collects each seen bjsid, lower-cased and wrapped in commas, so a Contains
            // lookup matches whole ids only.
            string strfen;
            strfen="";
            XmlNodeList bjsinfo;
            bjsinfo = xmldoc.SelectNodes("/DataRoot/DataSet");
            if (xmldoc.SelectSingleNode("/DataRoot").Attributes["qdversion"].Value.Equals("21") || xmldoc.SelectSingleNode("/DataRoot").Attributes["qdversion"].Value.Equals("22") || xmldoc.SelectSingleNode("/DataRoot").Attributes["qdversion"].Value.Equals("23"))
            {
                bjsinfo = xmldoc.SelectNodes("DataRoot/DataSet");
            }
            foreach (XmlElement element in bjsinfo)
            {

                // GetAttribute yields an empty string for a missing attribute, so a section fails
                // here only when both bjsid and qdsectionid are missing, empty or blank.
                if (string.IsNullOrEmpty(element.GetAttribute("bjsid").Trim()) && string.IsNullOrEmpty(element.GetAttribute("qdsectionid").Trim()))
                {
                    return "导入信息标段编号为空";
                }                                     
                else if (strfen.Contains( "," + element.GetAttribute("bjsid").ToLower()+","))
                {
                    // Example: ids A1 then a1. After the first id, strfen is ",a1,", so the lookup
                    // for ",a1," matches and the duplicate message names the second id as written.
                    // Ids A and B leave ",a,,b,".
                    return "一笔清单标段出现[" + element.GetAttribute("bjsid") + "]重复，请重新生成该标段的清单。";
                }
                else
                {
                    strfen = strfen + "," + element.GetAttribute("bjsid").ToLower() + ",";
                }
            }
            #endregion
            #region 标价汇总项目数量和单价与明细是否相等
            // If no DataSet sits under DataRoot, the document's root element itself is tried as a
            // DataSet.
            XmlNodeList xlnodelist = xmldoc.SelectNodes("/DataRoot/DataSet");

            if (xlnodelist.Count == 0)
            {
                xlnodelist = xmldoc.SelectNodes("DataSet");
            }
            for (int i = 0; i < xlnodelist.Count; i++)
            {
                // The detail-table rule runs only when qdversion is neither 22 nor 23. Version 21
                // and every other version apply the same rule.
                if (!xmldoc.SelectSingleNode("/DataRoot").Attributes["qdversion"].Value.Equals("22") && !xmldoc.SelectSingleNode("/DataRoot").Attributes["qdversion"].Value.Equals("23"))
                {
                    if (xmldoc.SelectSingleNode("/DataRoot").Attributes["qdversion"].Value.Equals("21"))
                    {
                        // bjsid names the section's container element: for bjsid 3 the paths are
                        // /DataRoot/_3_/BillItems and /DataRoot/_3_/BillItemsDetail.
                        string bjsid = xlnodelist.Item(i).Attributes.GetNamedItem("bjsid").Value;
                        XmlNode inode = xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/BillItems");
                        XmlNode onode = xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/BillItemsDetail");
                        // A section may hold BillItems or BillItemsDetail but not both. Alongside
                        // BillItemsDetail, BillItemsZCF and BillItemsGLF must also be absent. Any
                        // forbidden combination returns the incomplete price detail message.
                        if (inode != null && onode != null)
                        {
                            return "标价明细不完整";
                        }
                        else if (onode != null)
                        {
                            if (xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/BillItemsZCF") !=null)
                            {
                                return "标价明细不完整";
                            }
                            else if (xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/BillItemsGLF") != null)
                            {
                                return "标价明细不完整";
                            }
                        }
                    }
                    else
                    {
                        // Same rule and same paths as the version 21 branch above.
                        string bjsid = xlnodelist.Item(i).Attributes.GetNamedItem("bjsid").Value;
                        XmlNode inode = xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/BillItems");
                        XmlNode onode = xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/BillItemsDetail");
                        if (inode != null && onode != null)
                        {
                            return "标价明细不完整";
                        }
                        else if (onode != null)
                        {
                            if (xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/BillItemsZCF") !=null)
                            {
                                return "标价明细不完整";
                            }
                            else if (xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/BillItemsGLF") != null)
                            {
                                return "标价明细不完整";
                            }
                        }
                    }
                }
            }

            // Each section must own a _BillItemsZCF element whose children carry numeric cellguid
            // values. The key cells 1, 2, 3, 5, 7 and 8 must each occur exactly once.
            XmlNodeList keylist = xmldoc.SelectNodes("/DataRoot/DataSet");
            if (keylist.Count == 0)
            {
                xmldoc.SelectNodes("DataSet");
                for (int i = 0; i < keylist.Count; i++)
                {
                    string bjsid = keylist.Item(i).Attributes.GetNamedItem("bjsid").Value;
                    System.Xml.XmlNode keyNode = xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/_BillItemsZCF");
                    if (keyNode == null)
                    {
                        return "标段中不存在清单表内置关键字";
                    }
                    int countzb = 0, countjldw = 0, countjlsl = 0, countjldj = 0, counthsdj = 0, countzhjq = 0;
                    // Counts are kept per key id, and ids outside the six, such as 4 or 6, are
                    // ignored. A child without cellguid, or with a non-numeric one, makes this
                    // line throw.
                    for (int ii = 0; ii < keyNode.ChildNodes.Count; ii++)
                    {
                        decimal dKeyID = Convert.ToDecimal(keyNode.ChildNodes.Item(ii).Attributes.GetNamedItem("cellguid").Value);
                        if (dKeyID == decimal.One)//序号
                        {
                            countzb += 1;
                        }
                        if (dKeyID == 2)//项目名称
                        {
                            countjldw += 1;
                        }
                        if (dKeyID == 3)//计量单位
                        {
                            countjlsl += 1;
                        }
                        if (dKeyID == 5)//工程量
                        {
                            countjldj += 1;
                        }
                        if (dKeyID == 7)//标价模式
                        {
                            counthsdj += 1;
                        }
                        if (dKeyID == 8)//备注
                        {
                            countzhjq += 1;
                        }
                        
                    }

                    // The counts are checked in key order, so only the first wrong key is
                    // reported.
                    if (countzb != 1)
                    {
                        return "标段中序列编号要素错误或者缺失";
                    }
                    if (countjldw != 1)
                    {
                        return "标段中项目名称要素错误或者缺失";
                    }
                    if (countjlsl != 1)
                    {
                        return "标段中计量单位要素错误或者缺失";
                    }
                    if (countjldj != 1)
                    {
                        return "标段中工程量要素错误或者缺失";
                    }
                    if (counthsdj != 1)
                    {
                        return "标段中标价模式要素错误或者缺失";
                    }
                    if (countzhjq != 1)
                    {
                        return "标段中备注要素错误或者缺失";
                    }
                }
            }
            else
            {
                // The section checks run once per DataSet, in document order, and stop at the
                // first section that fails.
                for (int i = 0; i < keylist.Count; i++)
                {
                    string bjsid = keylist.Item(i).Attributes.GetNamedItem("bjsid").Value;
                    // For bjsid 3 the key table is read from /DataRoot/_3_/_BillItemsZCF.
                    System.Xml.XmlNode keyNode = xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/_BillItemsZCF");

                    if (keyNode == null)
                    {
                        return "标段中不存在清单表内置关键字";
                    }
                    int countzb = 0, countjldw = 0, countjlsl = 0, countjldj = 0, counthsdj = 0, countzhjq = 0;
                    for (int ii = 0; ii < keyNode.ChildNodes.Count; ii++)
                    {
                        // Children are compared as decimals, so a cellguid written as 2.0 counts
                        // the same as 2.
                        decimal dKeyID = Convert.ToDecimal(keyNode.ChildNodes.Item(ii).Attributes.GetNamedItem("cellguid").Value);
                        if (dKeyID == decimal.One)//序号
                        {
                            countzb += 1;
                        }
                        if (dKeyID == 2)//项目名称
                        {
                            countjldw += 1;
                        }
                        if (dKeyID == 3)//计量单位
                        {
                            countjlsl += 1;
                        }
                        if (dKeyID == 5)//工程量
                        {
                            countjldj += 1;
                        }
                        if (dKeyID == 7)//标价模式
                        {
                            counthsdj += 1;
                        }
						 if (dKeyID == 8)//备注
                        {
                            countzhjq += 1;
                        }                                             
                    }

                    // Example: children 1, 2, 2, 3, 5, 7, 8 leave countjldw at 2, so the project
                    // name message is returned even though every other key occurs once.
                    if (countzb != 1)
                    {
                        return "标段中序列编号要素错误或者缺失";
                    }
                    if (countjldw != 1)
                    {
                        return "标段中项目名称要素错误或者缺失";
                    }
                    if (countjlsl != 1)
                    {
                        return "标段中计量单位要素错误或者缺失";
                    }
                    if (countjldj != 1)
                    {
                        return "标段中工程量要素错误或者缺失";
                    }
                    if (counthsdj != 1)
                    {
                        return "标段中标价模式要素错误或者缺失";
                    }
                    if (countzhjq != 1)
                    {
                        return "标段中备注要素错误或者缺失";
                    }
                }
            }
            if (xmldoc.SelectNodes("/DataRoot/DataSet").Count == 0)
            {
                xmldoc.SelectNodes("DataSet");
                for (int i = 0; i < keylist.Count; i++)
                {
                    string bjsid = keylist.Item(i).Attributes.GetNamedItem("bjsid").Value;
                    // The report selector is looked up as _CheckFSReport first and as
                    // __CheckFSReport second; a section with neither fails.
                    System.Xml.XmlNode xlCheckFsReport = xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/_CheckFSReport");//非示范
                    if (xlCheckFsReport == null)
                    {
                        xlCheckFsReport = xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/__CheckFSReport");
                    }
                    if (xlCheckFsReport == null)
                    {
                        return "标段中不存在指定报表要素";
                    }

                    int intCount = 0;
                    for (int k = 0; k < xlCheckFsReport.ChildNodes.Count; k++)
                    {
                        if (Convert.ToDecimal(xlCheckFsReport.ChildNodes.Item(k).Attributes.GetNamedItem("itemvalue").Value) == decimal.One)
                        {
                            intCount += 1;
                        }
                    }
                    if (intCount != 1 && intCount != 0)//非示范报表 指定只能有一个子节点的itemvalue来表示使用哪一个报表，0为不指定报表，采用系统默认的示范格式
                    {
                        return "标段中指定报表要素错误或者缺失";
                    }
                }
            }
            else
            {
                // keylist is the DataSet list from the key-cell check, so every section is visited
                // again in the same order.
                for (int i = 0; i < keylist.Count; i++)
                {
                    string bjsid = keylist.Item(i).Attributes.GetNamedItem("bjsid").Value;
                    // For bjsid 3 the selector is /DataRoot/_3_/_CheckFSReport, or
                    // /DataRoot/_3_/__CheckFSReport if that is absent.
                    System.Xml.XmlNode xlCheckFsReport = xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/_CheckFSReport");//非示范
                    if (xlCheckFsReport == null)
                    {
                        xlCheckFsReport = xmldoc.SelectSingleNode("/DataRoot/_" + bjsid + "_/__CheckFSReport");
                    }
                    if (xlCheckFsReport == null)
                    {
                        return "标段中不存在指定报表要素";
                    }

                    // Children whose itemvalue equals 1 are counted. Example: itemvalues 0, 1, 0
                    // give 1 and pass; 0, 0 give 0 and pass; 1, 0, 1 give 2 and fail.
                    int intCount = 0;
                    for (int k = 0; k < xlCheckFsReport.ChildNodes.Count; k++)
                    {
                        if (Convert.ToDecimal(xlCheckFsReport.ChildNodes.Item(k).Attributes.GetNamedItem("itemvalue").Value) == decimal.One)
                        {
                            intCount += 1;
                        }
                    }
                    if (intCount != 1 && intCount != 0)//非示范报表 指定只能有一个子节点的itemvalue来表示使用哪一个报表，0为不指定报表，采用系统默认的示范格式
                    {
                        return "标段中指定报表要素错误或者缺失";
                    }
                }
            }
            #endregion
            #region 清单内公式检测
            // Each SupplementPriceTable keyid leads to that table's key row items. Each item keyid
            // leads to SupplementPriceTableItem nodes, and each child cell of those nodes holds a
            // formula in columndatavalue.
            XmlNodeList importTableData1 = xmldoc.SelectNodes("/DataRoot/SupplementPriceTable");
            // Operand names are replaced by 0 wherever a formula uses them, so the formula can be
            // evaluated without column data.
            string[] spList = new string[]{"t1","t2","t3","t4","t5",
                                            "t6","t7","t8","t9","t10","s1",
                                            "s2","s3","s4","s5"};
            for (int j = 0; j < importTableData1.Count; j++)
            {
                string KeyID1 = importTableData1.Item(j).Attributes.GetNamedItem("keyid").Value;

                //获取关键行数据
                XmlNodeList listKey2 = xmldoc.SelectNodes("/DataRoot/SupplementPriceKeyRow[@keyid=\"" + KeyID1 + "\"]/SupplementPriceKeyRowItem");
                for (int M = 0; M < listKey2.Count; M++)
                {
                    // KeyID1 is overwritten here by each item's keyid after the key row query has
                    // already been built. The next table reads its own keyid again before its
                    // query.
                    KeyID1 = listKey2.Item(M).Attributes.GetNamedItem("keyid").Value;
                    XmlNodeList txlist = xmldoc.SelectNodes("/DataRoot/SupplementPriceTableItem[@keyid=\"" + KeyID1 + "\"]");
                    for (int n = 0; n < txlist.Count; n++)
                    {
                        foreach (XmlNode node in txlist[n].ChildNodes)
                        {
                            // A child cell without columndatavalue throws here, outside the try
                            // block, so the exception reaches the caller rather than the formula
                            // message.
                            string ZCFColumnDataValue = node.Attributes["columndatavalue"].Value.ToUpper();
                            //去掉空格 将特殊字符转换为英文
                            ZCFColumnDataValue = ZCFColumnDataValue.Replace(" ", "");
                            ZCFColumnDataValue = ZCFColumnDataValue.Replace("（", "(");
                            ZCFColumnDataValue = ZCFColumnDataValue.Replace("）", ")");
                            ZCFColumnDataValue = ZCFColumnDataValue.Replace("×", "*");
                            ZCFColumnDataValue = ZCFColumnDataValue.Replace("，", ",");
                            ZCFColumnDataValue = ZCFColumnDataValue.Replace("－", "-");
                            ZCFColumnDataValue = ZCFColumnDataValue.Replace("。", ".");
                            // Empty formulas are skipped and count as valid.
                            if (ZCFColumnDataValue != "")
                            {
                                // Example: "T1 + 2×3" becomes "T1+2*3" and splits into T1, 2 and
                                // 3. T1 lower-cases to t1, which is in spList, so the formula
                                // evaluated is "0+2*3".
                                string[] sArr = ZCFColumnDataValue.Split(new Char[] { '+', '-', '*', '/', '(', ')' });
                                for (int k = 0; k < sArr.Length; k++)
                                {
                                    // The formula was upper-cased above, but spList holds
                                    // lower-case names, so each operand is lower-cased before it
                                    // is looked up.
                                    if (System.Array.IndexOf(spList, sArr[k].ToLower()) != -1)
                                    {
                                        ZCFColumnDataValue = ZCFColumnDataValue.Replace(sArr[k], "0");
                                    }
                                }
                                // Any exception from evaluating the formula or converting its
                                // result to decimal is caught, logged, and reported as a formula
                                // error.
                                BiaoJiaCalc calc = new BiaoJiaCalc();
                                try
                                {
                                    decimal s1= Convert.ToDecimal(calc.GetValue(ZCFColumnDataValue));
                                    // Rounds to two places with halves away from zero, for example
                                    // 1.005 to 1.01.
                                    decimal dd=Math.Round(s1, 2, MidpointRounding.AwayFromZero);
                                }
                                catch
                                {
                                    Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error("清单公式检测失败");
                                    return "清单中某些列公式有错误，请检查。";
                                }
                            }
                        }
                    }
                }
            }

            #endregion
            // result is not reassigned above, so reaching this line returns the empty string that
            // means every check passed.
            return result;
        }

        /// <summary>
        /// With a hand area path in the context, validation goes through ZtbQingBiaoProxy, and its
        /// outcome is returned or thrown. Otherwise the file schema check runs locally and its
        /// errors are joined into an HTML string. filePath is only used to find the message
        /// conversion method.
        /// </summary>
        public override string CheckQDXML(string filePath, string xmlPath, string area, string version, string module, string customNode)
        {
            if (!string.IsNullOrEmpty(this.context.QDHandAreaPath))
            {
                // The custom node is stored on the shared context and then read back to choose the
                // node path. When it is null or empty, the default /DataRoot/CustExtSpace is used.
                this.context.CustomNode = GetNodeByQDHashTable("CustExtSpace");
                ZtbQingBiaoProxy _proxy = new ZtbQingBiaoProxy();

                QingBiaoInfo qbInfo;
                if (string.IsNullOrEmpty(this.context.CustomNode))
                    qbInfo = _proxy.CheckQDXSD(this.context.QDHandAreaPath, xmlPath, "/DataRoot/CustExtSpace");
                else
                    qbInfo = _proxy.CheckQDXSD(this.context.QDHandAreaPath, xmlPath, this.context.CustomNode);

                // A non-empty ErrorInfo is logged and raised as an exception, so a failure returns
                // nothing. On success, the proxy's Message is returned unchanged.
                if (!string.IsNullOrEmpty(qbInfo.ErrorInfo))
                {
                    Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(qbInfo.ErrorInfo);
                    throw new Exception(qbInfo.ErrorInfo);
                }
                return qbInfo.Message;
            }
            string nodeInfo;
            // The check fills nodeInfo and returns one raw message for each schema problem in
            // errList.
            List<string> errList = new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(
                                                                    xmlPath,
                                                                    area,
                                                                    "/DataRoot/anshan",
                                                                    module,
                                                                    "",
                                                                    customNode,
                                                                    "",
                                                                    "",
                                                                    "",
                                                                    out nodeInfo);
            // When FindQDMethod gives null, the raw messages are used. Otherwise it is called with
            // null and the arguments GetXSDErrs and the message, and the ToString of its result
            // replaces the message.
            var proxy_custom = FindQDMethod(filePath);
            string info = "";
            foreach (string err in errList)
            {
                //校验规则转换成中文
                string msg = err;
                if (proxy_custom != null)
                {
                    msg = proxy_custom.Invoke(null, new object[] { "GetXSDErrs", msg }).ToString();
                }
                // Every message, including the last, is followed by an HTML line break.
                info += msg + "<br/>";
            }

            // Example: errors e1 and e2 give nodeInfo + "<br/>验证信息:<br/>e1<br/>e2<br/>". With no
            // errors the empty string is returned and nodeInfo is dropped.
            if (info != "")
                info = nodeInfo + "<br/>验证信息:<br/>" + info;

            return info;
        }
        #endregion
    }
}
