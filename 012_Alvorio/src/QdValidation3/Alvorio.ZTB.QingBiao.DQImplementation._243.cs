/*
 * Validates an imported bid-evaluation XML package for area 243 and extracts template-defined
 * values from it. QDImportCheck loads the file and runs its checks in a fixed order: mode match,
 * no opening-record sections, unique section codes, authorization code, section child-node
 * combinations, item-type counts, single selection, and price formulas. It returns the first error
 * message it meets, or an empty string. CheckQDXML runs the base check and, on failure, prefixes
 * the message with the project code and mode read from the same file. GetQDItems maps template
 * entries to element and attribute names, streams the XML to collect the values and, for two
 * template codes, adds derived totals.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.IO;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using StringLookup;
namespace QdValidation3
{
    /// <summary>
    /// Marks the class with the area identifier "243" plus the name and flag values passed here.
    /// </summary>
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("243", "", "DQLiaoNing", "1", "", "")]
    class LiaoNingQdValidator : QingBiaoCore.ImportCheckBase
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public extern static IntPtr StringSet(string inputstr);
        /// <summary>
        /// XML自校验
        /// </summary>
        /// <param name="strXMLPath">清标XML路径</param>
        /// <param name="strResult">检查结果描述</param>
        public override string QDImportCheck(string strXMLPath, string strResult = "")
        {
            // Stays empty and is returned at the end only when every check passes; each failing
            // check returns its own message at once.
            string strMsgOut = "";

            string strPackageMode = context.QDVersion;    //清标模式
            string strPackageMode_vf = "";                //清标模式(从XML的“PackageInfo”节点中“packagemode”属性读取)
            XmlDocument fileXmlDoc = new XmlDocument();
            // With a null resolver, external DTDs and entities referenced by the file are not
            // fetched while loading.
            fileXmlDoc.XmlResolver = null;
            fileXmlDoc.Load(strXMLPath);
            XmlNode fileXmlNode = null;
            // A missing PackageInfo root or packagemode attribute throws NullReferenceException
            // here, which is not caught and reaches the caller.
            strPackageMode_vf = fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value;
            if (strPackageMode_vf.Equals(QDReviewMode.评标基本版) || strPackageMode_vf.Equals(QDReviewMode.评标增强版) || strPackageMode_vf.Equals(QDReviewMode.一阶六部评标基本版))
            {
                fileXmlNode = fileXmlDoc.SelectSingleNode(StringTable.Get(12816));
            }
            else
            {
                fileXmlNode = fileXmlDoc.SelectSingleNode(StringTable.Get(23798));
            }

            string strFileProjCode = "";
            // A missing section node or projectcode attribute throws, and the catch turns either
            // case into the fixed "no project code" message.
            try
            {
                strFileProjCode = fileXmlNode.Attributes["projectcode"].Value;
            }
            catch
            {
                return "错误：数据包没有工程编号,不能导入！";
            }
            if (!strPackageMode.Equals(strPackageMode_vf))
            {
                // The message depends on the expected mode: for the three evaluation modes it
                // names both the expected and the file's mode, otherwise it uses a shorter fixed
                // text.
                if (strPackageMode.Equals(QDReviewMode.评标基本版) || strPackageMode.Equals(QDReviewMode.评标增强版) || strPackageMode.Equals(QDReviewMode.一阶六部评标基本版))
                {
                    return StringTable.Get(23860) + strFileProjCode + StringTable.Get(23876) + strPackageMode + StringTable.Get(23918) + strPackageMode_vf + StringTable.Get(23946) + strPackageMode + StringTable.Get(23990);
                }
                else
                {
                    return StringTable.Get(23860) + strFileProjCode + StringTable.Get(24002);
                }
            }

            /***********************************  开标一览表唯一性验证  ***********************************/
            {
                // Reselects every section node, because fileXmlNode above holds only the first
                // one.
                System.Xml.XmlNodeList allSectionNode;
                allSectionNode = fileXmlDoc.SelectNodes(StringTable.Get(23798));
                if (fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value.Equals(QDReviewMode.评标基本版) || fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value.Equals(QDReviewMode.评标增强版) || fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value.Equals(QDReviewMode.一阶六部评标基本版))
                {
                    allSectionNode = fileXmlDoc.SelectNodes(StringTable.Get(12816));
                }
                for (int m = 0; m < allSectionNode.Count; m++)
                {
                    // Two different attribute names are read here; a section missing either
                    // attribute throws NullReferenceException instead of returning a message.
                    if (allSectionNode[m].Attributes[StringTable.Get(24082)].Value == "开标记录")
                    {
                        return "错误：导入的清标数据包中包含开标记录,只能导入开标一览表";
                    }
                    if (allSectionNode[m].Attributes[StringTable.Get(24150)].Value == "开评标记录")
                    {
                        return "错误：导入的清标数据包中包含开评标记录,只能导入开标一览表";
                    }
                }
            }

            /***********************************  开标一览表唯一性验证  ***********************************/


            /*****************************         标段编号重复验证         ******************************/
            string strFileSectionCodes;
            System.Xml.XmlNodeList fileXmlNodeList;
            // Holds each code seen so far, lowercased and wrapped in carets, e.g. "^a1^^b2^", so
            // Contains("^b2^") matches whole codes only and treats "B2" and "b2" as duplicates.
            strFileSectionCodes = "";
            fileXmlNodeList = fileXmlDoc.SelectNodes(StringTable.Get(23798));

            if (fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value.Equals(QDReviewMode.评标基本版) || fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value.Equals(QDReviewMode.评标增强版) || fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value.Equals(QDReviewMode.一阶六部评标基本版))
            {
                fileXmlNodeList = fileXmlDoc.SelectNodes(StringTable.Get(12816));
            }
            foreach (System.Xml.XmlNode node in fileXmlNodeList)
            {
                System.Xml.XmlElement element = (System.Xml.XmlElement)node;
                // GetAttribute yields "" for a missing attribute, so Trim never meets null; a
                // section is rejected only when both code and name are blank, and a second section
                // with a blank code then matches "^^" as a duplicate.
                if (string.IsNullOrEmpty(element.GetAttribute("BiaoDuanCode").Trim()) && string.IsNullOrEmpty(element.GetAttribute("BiaoDuanName").Trim()))
                {
                    return "XML中存在空的<BiaoDuanCode>或<BiaoDuanName>";
                }
                else if (strFileSectionCodes.Contains("^" + element.GetAttribute("BiaoDuanCode").ToLower() + "^"))
                {
                    return "XML中<BiaoDuanCode>节点的值[" + element.GetAttribute("BiaoDuanCode") + "]存在重复";
                }
                else
                {
                    strFileSectionCodes += "^" + element.GetAttribute("BiaoDuanCode").ToLower() + "^";
                }
            }
            /*****************************         标段编号重复验证         ******************************/

            /*****************************         开放接口授权码验证         ******************************/
            string strAuthCode = fileXmlNode.Attributes[StringTable.Get(6810)].Value;
            // The raw code is passed through the native StringSet, and the returned text is what
            // gets matched against the allowed list.
            strAuthCode = Marshal.PtrToStringAnsi(StringSet(strAuthCode));
            System.Xml.XmlDocument docXml = new System.Xml.XmlDocument();
            docXml.LoadXml(Alvorio.ZTB.QingBiao.Properties.Resources.开放接口授权码);
            System.Xml.XmlNode root = docXml.SelectSingleNode("Config/Area[@name='" + Alvorio.ZTB.QingBiao.AlvoRioQD.GetProjectInfor().AreaName + "']");
            string arrKaiFangCode = "";
            bool flag = false;
            foreach (System.Xml.XmlNode item in root.ChildNodes)
            {
                // Builds a comma list, trims the trailing comma and splits it again, e.g. codes A
                // and B give "A,B," then "A,B" then ["A","B"].
                arrKaiFangCode = arrKaiFangCode + item.Attributes["code"].Value + ",";
            }
            if (arrKaiFangCode.EndsWith(","))
            {
                arrKaiFangCode = arrKaiFangCode.TrimEnd(',');
            }
            foreach (string strTemp in arrKaiFangCode.Split(new char[] { ',' }))
            {
                // Substring match: the processed code passes if it contains any listed code
                // anywhere, not only when it equals one.
                if (strAuthCode.Contains(strTemp))
                {
                    flag = true;
                }
            }
            if (!flag)
            {
                // Logs the processed code, then returns a fixed message without it.
                Golobal.Log.Error(StringTable.Get(7160) + strAuthCode);
                return StringTable.Get(7102);
            }
            /*****************************         开放接口授权码验证         ******************************/

            /*****************************           标段节点验证           ******************************/
            XmlNodeList sectionList = fileXmlDoc.SelectNodes(StringTable.Get(23798));
            // Unlike the earlier checks, this one picks the path by which query finds nodes,
            // trying 23798 first and falling back to 12816.
            if (sectionList.Count == 0)
            {
                sectionList = fileXmlDoc.SelectNodes(StringTable.Get(12816));
            }
            for (int i = 0; i < sectionList.Count; i++)
            {
                // Runs only for the base evaluation mode, with prefix 24314, and for
                // non-evaluation modes, with prefix 24732; the other two evaluation modes skip
                // these checks.
                if (!strPackageMode_vf.Equals(QDReviewMode.评标增强版) && !strPackageMode_vf.Equals(QDReviewMode.一阶六部评标基本版))
                {
                    string strSectionCode = sectionList.Item(i).Attributes.GetNamedItem("BiaoDuanCode").Value;
                    string strPrefix = strPackageMode_vf.Equals(QDReviewMode.评标基本版) ? StringTable.Get(24314) : StringTable.Get(24732);
                    // Each query is prefix + section code + suffix, so the code is spliced into
                    // the XPath text; having both nodes, or the second node with either of two
                    // further nodes, returns the same error.
                    XmlNode firstNode = fileXmlDoc.SelectSingleNode(strPrefix + strSectionCode + StringTable.Get(24388));
                    XmlNode secondNode = fileXmlDoc.SelectSingleNode(strPrefix + strSectionCode + StringTable.Get(24450));
                    if (firstNode != null && secondNode != null)
                    {
                        return StringTable.Get(24510);
                    }
                    if (secondNode != null)
                    {
                        if (fileXmlDoc.SelectSingleNode(strPrefix + strSectionCode + StringTable.Get(24576)) != null)
                        {
                            return StringTable.Get(24510);
                        }
                        if (fileXmlDoc.SelectSingleNode(strPrefix + strSectionCode + StringTable.Get(24662)) != null)
                        {
                            return StringTable.Get(24510);
                        }
                    }
                }
            }

            /*****************************           投标函项目验证           ******************************/
            XmlNodeList checkSectionList = fileXmlDoc.SelectNodes(StringTable.Get(23798));
            // The prefix follows whichever list was found, not the mode: 24732 with path 23798, or
            // 24314 after falling back to 12816.
            string strItemPrefix = StringTable.Get(24732);
            if (checkSectionList.Count == 0)
            {
                checkSectionList = fileXmlDoc.SelectNodes(StringTable.Get(12816));
                strItemPrefix = StringTable.Get(24314);
            }
            // Each listed item type must occur exactly once per section, and strCountErrors is
            // index-aligned with it; e.g. two children of type 3 give intTypeCounts[2] == 2, which
            // returns strCountErrors[2].
            decimal[] decItemTypes = new decimal[] { 1, 2, 3, 5, 7, 8 };
            for (int i = 0; i < checkSectionList.Count; i++)
            {
                string strSectionCode = checkSectionList.Item(i).Attributes.GetNamedItem("BiaoDuanCode").Value;
                XmlNode itemNode = fileXmlDoc.SelectSingleNode(strItemPrefix + strSectionCode + StringTable.Get(24788));
                if (itemNode == null)
                {
                    return StringTable.Get(24806);
                }
                string[] strCountErrors = new string[] { StringTable.Get(24870), StringTable.Get(24950), StringTable.Get(25020), StringTable.Get(25090), StringTable.Get(25156), StringTable.Get(25222) };
                int[] intTypeCounts = new int[decItemTypes.Length];
                for (int j = 0; j < itemNode.ChildNodes.Count; j++)
                {
                    // A missing type attribute throws NullReferenceException and a non-numeric one
                    // FormatException; types not in decItemTypes are ignored.
                    decimal decType = Convert.ToDecimal(itemNode.ChildNodes.Item(j).Attributes.GetNamedItem(StringTable.Get(24856)).Value);
                    int intIndex = Array.IndexOf(decItemTypes, decType);
                    if (intIndex != -1)
                    {
                        intTypeCounts[intIndex]++;
                    }
                }
                for (int j = 0; j < intTypeCounts.Length; j++)
                {
                    // Types are tested in array order, so the first one with zero or several
                    // occurrences decides the message.
                    if (intTypeCounts[j] != 1)
                    {
                        return strCountErrors[j];
                    }
                }
            }

            for (int i = 0; i < checkSectionList.Count; i++)
            {
                string strSectionCode = checkSectionList.Item(i).Attributes.GetNamedItem("BiaoDuanCode").Value;
                // Tries one suffix and then a second; if neither yields a node, the section fails.
                XmlNode selectNode = fileXmlDoc.SelectSingleNode(strItemPrefix + strSectionCode + StringTable.Get(25288));
                if (selectNode == null)
                {
                    selectNode = fileXmlDoc.SelectSingleNode(strItemPrefix + strSectionCode + StringTable.Get(25334));
                }
                if (selectNode == null)
                {
                    return StringTable.Get(25364);
                }
                int intSelected = 0;
                for (int j = 0; j < selectNode.ChildNodes.Count; j++)
                {
                    // Any value that converts to 1, such as "1" or "1.00", counts as selected;
                    // zero selections pass, and more than one fails.
                    if (Convert.ToDecimal(selectNode.ChildNodes.Item(j).Attributes.GetNamedItem(StringTable.Get(25416)).Value) == 1)
                    {
                        intSelected++;
                    }
                }
                if (intSelected > 1)
                {
                    return StringTable.Get(25428);
                }
            }

            /*********************************       报价公式检查         **********************************/
            XmlNodeList tblist = fileXmlDoc.SelectNodes(StringTable.Get(25488));
            // Operand tokens equal to any of these entries are replaced before evaluation.
            string[] strBidData = new string[] { StringTable.Get(25528), StringTable.Get(25544), StringTable.Get(25554), StringTable.Get(25564), StringTable.Get(25574), StringTable.Get(25584), StringTable.Get(25594), StringTable.Get(25606), StringTable.Get(25618), StringTable.Get(25630), StringTable.Get(25642), StringTable.Get(25654), StringTable.Get(25664), StringTable.Get(25672), StringTable.Get(25688) };
            for (int i = 0; i < tblist.Count; i++)
            {
                String projectname = tblist.Item(i).Attributes.GetNamedItem("BiaoDuanName").Value;//标段名称
                XmlNodeList bidSectionList = fileXmlDoc.SelectNodes(StringTable.Get(25706) + projectname + StringTable.Get(25766));
                for (int j = 0; j < bidSectionList.Count; j++)
                {
                    String strSectionCode = bidSectionList.Item(j).Attributes.GetNamedItem("BiaoDuanCode").Value;
                    XmlNodeList bidnumlist = fileXmlDoc.SelectNodes(StringTable.Get(24314) + strSectionCode + StringTable.Get(25788));
                    for (int k = 0; k < bidnumlist.Count; k++)
                    {
                        foreach (XmlNode formulaNode in bidnumlist[k].ChildNodes)
                        {
                            // After uppercasing and removing "[", the Replace calls run in
                            // sequence, each on the previous result, so their order changes the
                            // outcome.
                            String fomrul = formulaNode.Attributes[StringTable.Get(25820)].Value.ToUpper();
                            fomrul = fomrul.Replace("[", "");
                            fomrul = fomrul.Replace(StringTable.Get(25832), StringTable.Get(25838));
                            fomrul = fomrul.Replace(StringTable.Get(25844), StringTable.Get(25850));
                            fomrul = fomrul.Replace(StringTable.Get(25856), StringTable.Get(25862));
                            fomrul = fomrul.Replace(StringTable.Get(25868), "/");
                            fomrul = fomrul.Replace(StringTable.Get(25874), StringTable.Get(25880));
                            fomrul = fomrul.Replace(StringTable.Get(25886), StringTable.Get(11638));

                            // An empty formula is not evaluated and passes.
                            if (!"".Equals(fomrul))
                            {
                                // Splitting on + - * / ( ) leaves the operand tokens, e.g.
                                // "A+(B*2)" gives "A", "", "B", "2", "".
                                String[] trees = fomrul.Split(new char[] { '+', '-', '*', '/', '(', ')' });
                                for (int t = 0; t < trees.Length; t++)
                                {
                                    if (Array.IndexOf(strBidData, trees[t]) != -1)
                                    {
                                        // Replace acts on every occurrence of the token text in
                                        // the whole formula, including inside longer operands.
                                        fomrul = fomrul.Replace(trees[t], "yes.djm");
                                    }
                                }

                                // A new calculator evaluates each formula; the rounded result is
                                // not kept, and only whether GetValue or the decimal conversion
                                // throws decides the outcome.
                                Alvorio.ZTB.QingBiao.DQImplementation._243.BiaoJiaCalc supCalc = new Alvorio.ZTB.QingBiao.DQImplementation._243.BiaoJiaCalc();
                                try
                                {
                                    Math.Round(Convert.ToDecimal(supCalc.GetValue(fomrul)), 2, MidpointRounding.AwayFromZero);
                                }
                                catch
                                {
                                    Golobal.Log.Error(StringTable.Get(25892));
                                    return StringTable.Get(25910);
                                }
                            }
                        }
                    }
                }
            }

            // An empty string tells the caller every check passed.
            return strMsgOut;
        }

        /// <summary>
        /// On failure the base message is logged in full, cut to 300 characters plus "......" (a
        /// 450-character message keeps its first 300), then wrapped with project code and mode.
        /// </summary>
        public override string CheckQDXML(string strQBProgramPath, string strXMLPath, string strResult, string strTemplateCode, string strXMLBindID, string strSubmitSectionID)
        {
            string strMsgOut = base.CheckQDXML(strQBProgramPath, strXMLPath, strResult, strTemplateCode, strXMLBindID, strSubmitSectionID);
            if (!string.IsNullOrEmpty(strMsgOut))
            {
                Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error("封面XML自校验存在问题：" + strMsgOut);
                if (strMsgOut.Length > 300)
                {
                    strMsgOut = strMsgOut.Substring(0, 300) + "......";
                }
                XmlDocument fileXmlDoc = new XmlDocument();
                fileXmlDoc.XmlResolver = null;
                fileXmlDoc.Load(strXMLPath);
                string strPackageMode = fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value;                //清标模式
                XmlNode fileXmlNode = null;
                if (fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value.Equals(QDReviewMode.评标基本版) || fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value.Equals(QDReviewMode.评标增强版) || fileXmlDoc.SelectSingleNode("PackageInfo").Attributes["packagemode"].Value.Equals(QDReviewMode.一阶六部评标基本版))
                {
                    fileXmlNode = fileXmlDoc.SelectSingleNode(StringTable.Get(12816));
                }
                else
                {
                    fileXmlNode = fileXmlDoc.SelectSingleNode(StringTable.Get(23798));
                }
                string strFileProjCode = "";
                try
                {
                    strFileProjCode = fileXmlNode.Attributes["projectcode"].Value;
                }
                catch
                {
                    // A missing project code replaces the base message with this fixed text.
                    return "错误：数据包没有工程编号,不能导入！";
                }
                if (strPackageMode.Equals(QDReviewMode.评标基本版) || strPackageMode.Equals(QDReviewMode.评标增强版) || strPackageMode.Equals(QDReviewMode.一阶六部评标基本版))
                {
                    return StringTable.Get(23860) + strFileProjCode + StringTable.Get(23876) + strPackageMode + StringTable.Get(23918) + strPackageMode + StringTable.Get(23946) + strPackageMode + StringTable.Get(26362) + strMsgOut;
                }
                return StringTable.Get(23860) + strFileProjCode + StringTable.Get(26384) + strMsgOut;
            }
            // An empty string means the base check found nothing.
            return "";
        }

        public override void GetQDItems(string strPath, out Dictionary<string, string> dictionary)
        {
            // The out dictionary is created first, so it is assigned even when no template entries
            // match.
            dictionary = new Dictionary<string, string>();
            Dictionary<string, string> qingDanItems = new Dictionary<string, string>();
            // Keeps only keys starting with "103" whose text after the last '-' equals the current
            // template code, storing them with that suffix stripped; two keys that become equal
            // after stripping make Add throw.
            Dictionary<string, string[]> pairs = GetQDHashTable("");
            string attributeValue = null;
            Dictionary<string, string> elementNames = new Dictionary<string, string>();
            Dictionary<string, string[]> templateItems = new Dictionary<string, string[]>();
            decimal gpAmountTotal = 0m;
            foreach (KeyValuePair<string, string[]> pair in pairs)
            {
                if (pair.Key.StartsWith("103") && pair.Key.Substring(pair.Key.LastIndexOf('-') + 1) == AlvoRioQD.GetProjectInfor().UseZBTempCode)
                {
                    templateItems.Add(pair.Key.Substring(0, pair.Key.LastIndexOf('-')), pair.Value);
                }
            }
            foreach (KeyValuePair<string, string[]> pair in templateItems)
            {
                if (pair.Key.StartsWith("103"))
                {
                    // Only the last path segment is used as the element name, e.g. "A/B/C" gives
                    // "C"; Value[1] becomes the key, and a repeated Value[1] makes Add throw.
                    if (pair.Value[0].Contains("/"))
                    {
                        elementNames.Add(pair.Value[1], pair.Value[0].Split(new char[]
                        {
                    '/'
                        })[pair.Value[0].Split(new char[]
                        {
                    '/'
                        }).Length - 1]);
                    }
                    else
                    {
                        elementNames.Add(pair.Value[1], pair.Value[0]);
                    }
                }
            }
            if (elementNames.Count != 0)
            {
                // XmlReader streams the file; for each element whose name matches a mapping, the
                // key text before the last '-' names the attribute to read, e.g. "price-P1" reads
                // attribute "price".
                XmlReader reader = XmlReader.Create(strPath);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        foreach (KeyValuePair<string, string> pair in elementNames)
                        {
                            if (reader.Name == pair.Value)
                            {
                                attributeValue = reader[pair.Key.Substring(0, pair.Key.LastIndexOf('-'))];
                                // A missing attribute stores null; a matching element appearing
                                // twice makes Add throw on the duplicate key.
                                qingDanItems.Add(pair.Key, attributeValue);
                            }
                        }
                        // For CODE_03 and CODE_05 only, sums GP_AMOUNT_VALUE over DI_BID_ITEM
                        // elements whose ITEM_CLASS is "8"; decimal.Parse throws if that attribute
                        // is missing or not numeric.
                        if (AlvoRioQD.GetProjectInfor().UseZBTempCode == "CODE_03" || AlvoRioQD.GetProjectInfor().UseZBTempCode == "CODE_05")
                        {
                            if (reader.Name == "DI_BID_ITEM" && reader.HasAttributes && reader.GetAttribute("ITEM_CLASS") == "8")
                            {
                                gpAmountTotal += decimal.Parse(reader.GetAttribute("GP_AMOUNT_VALUE"));
                            }
                        }
                    }
                }
                reader.Close();
            }
            foreach (KeyValuePair<string, string> pair in qingDanItems)
            {
                // The output key is the text after the last '-', e.g. "price-P1" becomes "P1".
                dictionary.Add(pair.Key.Substring(pair.Key.LastIndexOf('-') + 1), pair.Value);
            }
            if (AlvoRioQD.GetProjectInfor().UseZBTempCode == "CODE_03" || AlvoRioQD.GetProjectInfor().UseZBTempCode == "CODE_05")
            {
                // S_FM is ITEM_103_2 minus ITEM_103_4 minus ITEM_103_5, e.g. 1000 − 100 − 50 =
                // 850; a missing key throws KeyNotFoundException. S_QTI is empty when the class-8
                // sum is zero, otherwise the sum.
                dictionary.Add("S_FM", (decimal.Parse(qingDanItems["ITEM_103_2"]) - decimal.Parse(qingDanItems["ITEM_103_4"]) - decimal.Parse(qingDanItems["ITEM_103_5"])).ToString());
                dictionary.Add("S_QTI", (gpAmountTotal == 0m) ? "" : gpAmountTotal.ToString());
            }
        }
    }
}
