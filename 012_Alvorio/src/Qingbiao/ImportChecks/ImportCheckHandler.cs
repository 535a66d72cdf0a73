/*
 * Checks an imported clearing XML file in a fixed order and returns the first failure as a Chinese
 * message, or an empty string when every check passes. QDImportCheck first requires a non-empty
 * Code on the SetLogInfo root. It then runs the private helpers on the GoodsList, SoftList, Soft
 * and SoftItem nodes; each helper returns an empty string for a pass, or a fragment that
 * QDImportCheck puts after its own prefix. Next it compares the Version found under Project with
 * the one in the template file at p_2. Last, CheckQDXML inspects an Item under an ItemList.
 */
using System;
using System.Collections.Generic;
using Alvorio.ZTB.QingBiao.Common;
using System.Xml;
using QingBiaoCore;

namespace QingBiao.ImportChecks
{
    /// <summary>
    /// 贵州
    /// </summary>
    [AreaIdent("522", "", "", "1", "", "")]
    class ImportCheckHandler : ImportCheckBase
    {

        /// <summary>
        /// 清标系统文件导入检查
        /// </summary>
        /// <param name="p">清标文件路径</param>
        /// <param name="p_2">模板文件路径</param>
        /// <returns></returns>
        public override string QDImportCheck(string p, string p_2 = "")
        {
            string flag;
            XmlDocument doc = new XmlDocument();
            // Clearing XmlResolver before Load stops the parser from fetching external DTDs or
            // entities that the file refers to.
            doc.XmlResolver = null;
            // SelectSingleNode("SetLogInfo") below is relative to the document node, so it matches
            // only when SetLogInfo is the root element; a different root or a missing Code
            // attribute throws instead of returning a message.
            doc.Load(p);
            //通过判断SetLogInfo下Code属性是否为空来检验文件是否经过交易平台上传
            if (string.IsNullOrEmpty(doc.SelectSingleNode("SetLogInfo").Attributes["Code"].Value.ToString().Trim()))
            {
                flag = "该清标文件没有经过交易平台上传，不是包号文件";
                return flag;
            }

            // The "//" path finds GoodsList anywhere in the document; if it is missing,
            // SelectSingleNode returns null and reading ChildNodes throws.
            XmlNodeList xnl = doc.SelectSingleNode("//GoodsList").ChildNodes;
            //1、检验规格内容相同，但标识呼应不一致情况；
            flag = CheckGoodsResponses(xnl);
            if (!string.IsNullOrEmpty(flag))
            {
                flag ="具有相同的品目/采购品目、设备名称、规格型号、主要技术参数、厂商/品牌但标识不一致采购品： " + flag;
                return flag;
            }
            // CheckGoodsResponses reads Code, Mark, X106 and Unit from every child, so each child
            // of SoftList needs all four attributes; a child with no attribute collection, such as
            // a comment node, throws.
            xnl = doc.SelectSingleNode("//SoftList").ChildNodes;
            //2、软件列表检验规格内容相同，但标识呼应不一致情况；
            flag = CheckGoodsResponses(xnl);
            if (!string.IsNullOrEmpty(flag))
            {
                flag = "具有相同的品目/采购品目、软件名称、规格型号但标识不一致： " + flag;
                return flag;
            }
            // Unlike the ChildNodes list above, this keeps only Soft elements under a
            // SoftList, so comments and other child nodes are skipped.
            xnl = doc.SelectNodes("//SoftList/Soft");
            //3、检验软件列表中的标识及关联标识是否重复
            flag = CheckLobalNumberRepeat(xnl);
            // This runs before the empty-Responses check, so two Soft elements that both have an
            // empty Responses are already reported here as a repeat.
            if (!string.IsNullOrEmpty(flag))
            {
                flag = "软件列表中存在标项标识重复的情况： " + flag;
                return flag;
            }
            //4、检验软件列表中关联标识内容为空的情况
            flag = CheckResponsesIsNull(xnl);
            if (!string.IsNullOrEmpty(flag))
            {
                flag = "软件列表中存在标项标识重复的情况： " + flag;
                return flag;
            }
            // Each Soft's SoftItem children are checked as a separate list, so a Code or Responses
            // repeated across the SoftItems of two different Soft elements is not reported.
            for (int i = 0; i < xnl.Count; i++)
            {
                XmlNodeList xnl2 = xnl[i].SelectNodes("SoftItem");
                flag = CheckLobalNumberRepeat(xnl2);
                if (!string.IsNullOrEmpty(flag))
                {
                    flag = "软件明细中存在标项标识重复的情况： " + flag;
                    return flag;
                }
                flag = CheckResponsesIsNull(xnl2);
                if (!string.IsNullOrEmpty(flag))
                {
                    flag = "软件明细中关联标识内容为空，采购品标项为： " + flag;
                    return flag;
                }
            }
            //5、清标模板检验
            if (string.IsNullOrEmpty(flag)) 
            {
                //检验导入文件版本
                XmlNodeList goodslist = doc.SelectSingleNode("//Project").ChildNodes; //文件信息节点
                string beginStr = "";  //模板开始部分
                //项目属性
                if (goodslist.Count > 0)
                {
                    // Each Project child that has Version/@Value overwrites beginStr, and a child
                    // without Version throws inside the try and leaves the value alone, so the
                    // last child with a version wins; for example, children with 1.0, none and 2.0
                    // give "2.0".
                    for (int i = 0; i < goodslist.Count; i++)
                    {
                        XmlNode tempNode = goodslist[i];
                        try
                        {
                            beginStr = tempNode.SelectSingleNode("Version").Attributes["Value"].Value;
                        }
                        catch
                        {
                        }
                    }
                }

                XmlDocument mbdoc = new XmlDocument();
                mbdoc.XmlResolver = null;
                mbdoc.Load(p_2);

                // Here the template's root must itself be Project, because this lookup is relative
                // to the document node, unlike the "//Project" search in the imported file.
                XmlNodeList mbgoodslist = mbdoc.SelectSingleNode("Project").ChildNodes;
                string mbbeginxml = "";
                //模板文件属性
                if (mbgoodslist.Count > 0)
                {
                    for (int i = 0; i < mbgoodslist.Count; i++)
                    {
                        XmlNode tempNode = mbgoodslist[i];
                        try
                        {
                            mbbeginxml = tempNode.SelectSingleNode("Version").Attributes["Value"].Value;
                        }
                        catch
                        {
                        }
                    }
                }

                  // Both versions are compared as decimals, so "1.0" and "1.00" match; if either
                  // file had no Version, its string stays "" and Convert.ToDecimal throws a
                  // FormatException instead of returning a message.
                  if (Convert.ToDecimal(mbbeginxml) != Convert.ToDecimal(beginStr))
                {
                    flag = "导入文件版本不匹配";
                    return flag;
                }

                flag = CheckQDXML(doc);//标段校验
            }
            return flag;
        }

        /// <summary>
        /// 检验规格内容相同，但标识呼应不一致情况
        /// </summary>
        /// <param name="x">节点列表</param>
        /// <returns></returns>
        private string CheckGoodsResponses(XmlNodeList x)
        {
            string flag = "";
            // Maps each specification key to the display text of the first item seen with that
            // key; later items with the same key are compared against that text but are never
            // added.
            Dictionary<string, string> DictResponses = new Dictionary<string, string>();
            for (int i = 0; i < x.Count; i++)
            {
                XmlNode childNode = x[i];
                // This is display text for the error message; the key below uses the three
                // specification attributes, trimmed and joined with "|".
                string nodeResponses = "（标识：" + childNode.Attributes["Code"].Value.ToString() + "（设备名称）" + childNode.Attributes["Mark"].Value.ToString()
                    + "（规格型号）" + childNode.Attributes["X106"].Value.ToString() + "（技术参数）" + childNode.Attributes["Unit"].Value.ToString();
                // The trailing "|" closes the last field, so for example Mark "B", X106 "C", Unit
                // "D" gives the key "B|C|D|".
                string key = childNode.Attributes["Mark"].Value.ToString().Trim()
                    + "|" + childNode.Attributes["X106"].Value.ToString().Trim() + "|" + childNode.Attributes["Unit"].Value.ToString().Trim() + "|";
                string value;
                // On a miss, TryGetValue sets value to null, which sends the item to Add; stored
                // texts always start with "（标识：", so a key that is present never looks empty.
                DictResponses.TryGetValue(key, out value);
                // Example: Code 1 with key K is stored. Code 1 again with key K passes, because
                // the stored text starts with its own Code. Code 2 with key K fails and returns
                // its own text.
                if (string.IsNullOrEmpty(value))
                {
                    DictResponses.Add(key, nodeResponses);
                }
                else if (!value.StartsWith("（标识：" + childNode.Attributes["Code"].Value.ToString() + "（设备名称）"))
                {
                    // Only the second item with the same specification and another identifier is
                    // reported, and the check stops at the first one.
                    flag = nodeResponses + "）";
                    return flag;
                }
            }
            return flag;
        }

        /// <summary>
        /// 检验列表中的标识及关联标识是否重复
        /// </summary>
        /// <param name="x">节点列表</param>
        /// <returns></returns>
        private string CheckLobalNumberRepeat(XmlNodeList x)
        {
            string flag = "";
            Dictionary<string, string> DictResponses = new Dictionary<string, string>(); //存储Code值
            Dictionary<string, string> DictCodes = new Dictionary<string, string>(); //存储Responses值
            for (int i = 0; i < x.Count; i++)
            {
                XmlNode childNode = x[i];
                string key = childNode.Attributes["Code"].Value.ToString();
                string key2 = childNode.Attributes["Responses"].Value.ToString();
                string nodeCodes = "（标识：" + key;
                string nodeResponses = "（标项标识：" + key2;
                string value;
                DictResponses.TryGetValue(key, out value);
                if (string.IsNullOrEmpty(value))
                {
                    DictResponses.Add(key, nodeCodes);
                }
                else
                {
                    flag = value + "）";
                    return flag;
                }
                DictCodes.TryGetValue(key2, out value);
                if (string.IsNullOrEmpty(value))
                {
                    DictCodes.Add(key2, nodeResponses);
                }
                else
                {
                    flag = value + "）";
                    return flag;
                }
            }
            return flag;
        }

        /// <summary>
        /// 检验关联标识是否存在空值
        /// </summary>
        /// <param name="x">节点列表</param>
        /// <returns></returns>
        private string CheckResponsesIsNull(XmlNodeList x)
        {
            string flag = "";
            for (int i = 0; i < x.Count; i++)
            {
                // Trim makes a whitespace-only Responses count as empty; a node without the
                // attribute throws rather than being counted.
                string responses= x[i].Attributes["Responses"].Value.ToString().Trim();
                if (string.IsNullOrEmpty(responses))
                {
                    // The loop does not stop at the first empty value; any empty Responses leaves
                    // a non-empty result, which makes the caller fail.
                    flag = flag + "Responses" + responses + "软件名称/设备名称：";
                }
            }
            return flag;
        }

        /// <summary>
        /// 检查清标文件XML
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private string CheckQDXML(XmlDocument doc)
        {
            // Only the first Item is checked.
            XmlNode xn = doc.SelectSingleNode("//ItemList/Item");
            // A missing ItemList/Item or Type attribute fails with the same message as an unlisted
            // Type below.
            if (xn == null || xn.Attributes["Type"] == null)
            {
                return "清标信息检查不通过：[清标信息,缺少参数]";
            }
            string type = xn.Attributes["Type"].Value;
            // Type must exactly match one of the listed category names, case included; any other
            // value fails.
            if (type != "交通运输设备" && type != "通讯设备" && type != "广播电视设备" && type != "仪器仪表" && type != "电子计算机及办公设备"
                && type != "电子产品" && type != "电子计算机及办公设备" && type != "电子设备" && type != "家用电器" && type != "办公设备" && type != "其他设备"
                && type != "雨鞋、雨衣" && type != "雨衣" && type != "电缆" && type != "灯具类" && type != "动力车辆" && type != "工程、建筑车辆"
                && type != "摩托、助动车类" && type != "农田作业机械设备" && type != "拖车")
            {
                return "清标信息检查不通过：[清标信息,缺少参数]";
            }
            // CheckFlag must be exactly "1"; if the attribute is absent, reading Value throws.
            if (!xn.Attributes["CheckFlag"].Value.Equals("1"))
            {
                return "清标信息检查不通过：[清标信息,状态不符]";
            }
            // This is a separate search that returns the first ErrorInfo under any ItemList/Item;
            // a document without one leaves xn null, so the next line throws, and any text at all,
            // whitespace included, fails the check.
            xn = doc.SelectSingleNode("//ItemList/Item/ErrorInfo");
            if (xn.InnerText.ToString() != "")
            {
                return "清标信息检查不通过：[清标信息,存在错误信息]";
            }
            return "";
        }
    }
}
