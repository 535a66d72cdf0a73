/*
 * Checks a bid XML file before import, and reads values out of a bill file into a key map.
 * QDImportCheck loads the file and picks its config elements by the ClientBid Version attribute.
 * It then runs its checks in a fixed order: version match, file flags, duplicate section idents,
 * authorization code, price-column nodes and evaluation formulas. It returns the first failure
 * message, or an empty string when every check passes. The two static helpers return null on
 * success and take a DrawingFile or ItemPriceFile path prefix, chosen by which config element
 * exists. GetQDItems turns the inherited hash table into element and attribute names, then streams
 * the XML to collect values.
 */
using System;
using System.Collections.Generic;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao.Properties;
using System.Runtime.InteropServices;
using StringLookup;

namespace QdImportValidation2
{
	[AreaIdent("145", "", "DQLiaoNing", "1", "", "")]
	class QdImportChecker : QingBiaoCore.ImportCheckBase
	{
        /// <summary>
        /// PriceColTypes and PriceColMessageIds are parallel arrays: index t pairs a column type
        /// with the message id returned when that type does not occur exactly once. For example,
        /// type 5 at index 3 maps to message 25090.
        /// </summary>
        private static readonly int[] PriceColTypes = { 1, 2, 3, 5, 7, 8 };
        private static readonly int[] PriceColMessageIds = { 24870, 24950, 25020, 25090, 25156, 25222 };

        [DllImport("StringCal.Dll", CharSet = CharSet.Ansi)]
        public static extern IntPtr StringSet(String p0);

        /// <summary>
        /// Returns "" when all checks pass, otherwise the text of the first failed check.
        /// Exceptions not caught here, such as a missing ClientBid Version attribute, propagate to
        /// the caller.
        /// </summary>
        public override string QDImportCheck(string filePath, string strAreaCode = "")
		{
            string returnStr = "";
            string version = context.QDVersion;
            string strFileVersion = "";
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities referenced by the
            // file.
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(filePath);
            XmlNode configNode = null;
            System.Xml.XmlNodeList biaoJiaFileNodeList;
            string bidIdent = "";
            strFileVersion = xmlDoc.SelectSingleNode("/ClientBid").Attributes["Version"].Value;
            // Layouts 1.0.0, 1.1.0 and 1.3.0 name the config element "config"; every other version
            // uses "ClientBidConfig".
            if (strFileVersion.Equals("1.0.0") || strFileVersion.Equals("1.1.0") || strFileVersion.Equals("1.3.0"))
            {
                configNode = xmlDoc.SelectSingleNode("config");
            }
            else
            {
                configNode = xmlDoc.SelectSingleNode("ClientBidConfig");
            }
            // If configNode is null or lacks BidSectionIdent, the NullReferenceException lands in
            // the catch and the missing-section message is returned.
            try
            {
                bidIdent = configNode.Attributes["BidSectionIdent"].Value;
            }
            catch
            {
                return "不存在标段信息";
            }
            // On a version mismatch, the detailed message naming both versions is built only when
            // the project expects one of the three older layouts. For example, project 1.1.0 with
            // file 2.0 takes the first branch, and project 2.0 takes the short one.
            if (!version.Equals(strFileVersion))
            {
                if (version.Equals("1.0.0") || version.Equals("1.1.0") || version.Equals("1.3.0"))
                {
                    return "该项目标书文件为" + bidIdent + StringTable.k9XH1AqvL6(23876) +
                    version + StringTable.k9XH1AqvL6(23918) + strFileVersion + StringTable.k9XH1AqvL6(23946) + version + StringTable.k9XH1AqvL6(23990);
                }
                else
                {
                    return "该项目标书文件为" + bidIdent + StringTable.k9XH1AqvL6(24002);
                }

            }
            biaoJiaFileNodeList = xmlDoc.SelectNodes("ClientBidConfig");
            if (xmlDoc.SelectSingleNode("/ClientBid").Attributes["Version"].Value.Equals("1.0.0") ||
                xmlDoc.SelectSingleNode("/ClientBid").Attributes["Version"].Value.Equals("1.1.0") ||
                xmlDoc.SelectSingleNode("/ClientBid").Attributes["Version"].Value.Equals("1.3.0"))
            {
                biaoJiaFileNodeList = xmlDoc.SelectNodes("config");
            }

            for (int i = 0; i < biaoJiaFileNodeList.Count; i++)
            {
                // The first node whose IsSmallFile or IsTable equals its table string ends the
                // check. A node lacking either attribute throws, uncaught.
                if (biaoJiaFileNodeList[i].Attributes["IsSmallFile"].Value == StringTable.k9XH1AqvL6(24098))
                {
                    return "业务模板文件存在非PDF文件，请检查后重新制作业务模板!";
                }
                if (biaoJiaFileNodeList[i].Attributes["IsTable"].Value == StringTable.k9XH1AqvL6(24174))
                {
                    return "业务模板文件存在非通过工具制作的PDF文件，请检查后重新制作业务模板!";
                }
            }
            // Holds each ident seen so far, lowercased and wrapped in the table-5900 delimiter, so
            // one Contains call finds case-insensitive repeats. With delimiter d, after "A1" and
            // "b2" it is "da1ddb2d", and a later "B2" matches "db2d".
            string bishubianhaoStr = "";
            System.Xml.XmlNodeList keyListXML = xmlDoc.SelectNodes("ClientBidConfig");
            if (xmlDoc.SelectSingleNode("/ClientBid").Attributes["Version"].Value.Equals("1.0.0") ||
                xmlDoc.SelectSingleNode("/ClientBid").Attributes["Version"].Value.Equals("1.1.0") ||
                    xmlDoc.SelectSingleNode("/ClientBid").Attributes["Version"].Value.Equals("1.3.0"))
            {
                keyListXML = xmlDoc.SelectNodes("config");
            }
            foreach (XmlElement element in keyListXML)
            {
                // GetAttribute returns "" for a missing attribute, so this fails only when both
                // the table-24234 ident and BidSectionCode are absent or blank.
                if (string.IsNullOrEmpty(element.GetAttribute(StringTable.k9XH1AqvL6(24234)).Trim()) && string.IsNullOrEmpty(element.GetAttribute("BidSectionCode").Trim()))
                {
                    return "标段编号或标段标识不存在!";
                }
                if (bishubianhaoStr.Contains(StringTable.k9XH1AqvL6(5900) + element.GetAttribute(StringTable.k9XH1AqvL6(24234)).ToLower() + StringTable.k9XH1AqvL6(5900)))
                {
                    return "标书文件存在相同标识的标段:" + element.GetAttribute(StringTable.k9XH1AqvL6(24234)) + ", 不可导入";
                }
                bishubianhaoStr = bishubianhaoStr + StringTable.k9XH1AqvL6(5900) + element.GetAttribute(StringTable.k9XH1AqvL6(24234)).ToLower() + StringTable.k9XH1AqvL6(5900);
            }
            // Reads the file's openAuthorization, passes it through the native StringSet, and
            // compares the result with the platform codes below.
            var c = configNode.Attributes["openAuthorization"].Value;
            string c1 = Marshal.PtrToStringAnsi(StringSet(c));
            XmlDocument xmld = new XmlDocument();
            xmld.LoadXml(Alvorio.ZTB.QingBiao.Properties.Resources.开放接口授权码);
            // Selects the Code node under Platform_<AreaName> in the embedded resource XML; a
            // missing node makes PlatformData null and the loop throws.
            var PlatformData = xmld.SelectSingleNode("//Platform_" + AlvoRioQD.GetProjectInfor().AreaName + "//Code");
            string ShouquanCode = "";
            bool IsContainShouquanCode = false;
            foreach (XmlNode PlatformChild in PlatformData.ChildNodes)
            {
                ShouquanCode += PlatformChild.Attributes["Value"].Value + ",";
            }
            if (ShouquanCode.EndsWith(","))
            {
                ShouquanCode = ShouquanCode.TrimEnd(',');
            }
            // The match is a substring test: codes "A,B" and a decoded value "xxBxx" pass because
            // "B" is contained.
            foreach (string PlatformChildItem in ShouquanCode.Split(','))
            {
                if (c1.Contains(PlatformChildItem))
                {
                    IsContainShouquanCode = true;
                }
            }
            if (!IsContainShouquanCode)
            {
                // Logs the decoded code so a mismatch can be compared with the resource
                // afterwards.
                Golobal.Log.Error("基本信息文件里开放接口授权码为：" + c1);
                return "导入标书文件开放接口授权码与平台对接授权码不一致,无法导入";
            }

            XmlNodeList DrawingFileNodeList0 = xmlDoc.SelectNodes("ClientBidConfig");
            if (DrawingFileNodeList0.Count == 0)
            {
                DrawingFileNodeList0 = xmlDoc.SelectNodes("config");
            }
            for (int i = 0; i < DrawingFileNodeList0.Count; i++)
            {
                // Versions 1.1.0 and 1.3.0 skip this structural check. Version 1.0.0 looks under
                // DrawingFile, and every other version under ItemPriceFile.
                if (!xmlDoc.SelectSingleNode("/ClientBid").Attributes["Version"].Value.Equals("1.1.0") &&
                     !xmlDoc.SelectSingleNode("/ClientBid").Attributes["Version"].Value.Equals("1.3.0"))
                {
                    if (xmlDoc.SelectSingleNode("/ClientBid").Attributes["Version"].Value.Equals("1.0.0"))
                    {
                        string fileIdent = DrawingFileNodeList0.Item(i).Attributes.GetNamedItem(StringTable.k9XH1AqvL6(24234)).Value;
                        XmlNode nodeBiaoJiaLowPrice = xmlDoc.SelectSingleNode(@"DrawingFile[@FileIdent='" + fileIdent + "']/BiaoJiaLowPrice");
                        XmlNode nodeHaveYanglanNode = xmlDoc.SelectSingleNode(@"DrawingFile[@FileIdent='" + fileIdent + "']/HaveYanglanNode");
                        // A file must not carry both BiaoJiaLowPrice and HaveYanglanNode.
                        if (nodeBiaoJiaLowPrice != null && nodeHaveYanglanNode != null)
                        {
                            return "电子标书文件错误,请联系制作人员";
                        }
                        // When HaveYanglanNode is present, neither JuJiaPriceCol nor BuJiaPriceCol
                        // may exist for the same file ident.
                        if (nodeHaveYanglanNode != null)
                        {
                            if (xmlDoc.SelectSingleNode(@"DrawingFile[@FileIdent='" + fileIdent + "']/JuJiaPriceCol") != null)
                            {
                                return "电子标书文件错误,请联系制作人员";
                            }
                            if (xmlDoc.SelectSingleNode(@"DrawingFile[@FileIdent='" + fileIdent + "']/BuJiaPriceCol") != null)
                            {
                                return "电子标书文件错误,请联系制作人员";
                            }
                        }
                    }
                    else
                    {
                        string fileIdent = DrawingFileNodeList0.Item(i).Attributes.GetNamedItem(StringTable.k9XH1AqvL6(24234)).Value;
                        XmlNode nodeBiaoJiaLowPrice = xmlDoc.SelectSingleNode(@"ItemPriceFile[@FileIdent='" + fileIdent + "']/BiaoJiaLowPrice");
                        XmlNode nodeHaveYanglanNode = xmlDoc.SelectSingleNode(@"ItemPriceFile[@FileIdent='" + fileIdent + "']/HaveYanglanNode");
                        if (nodeBiaoJiaLowPrice != null && nodeHaveYanglanNode != null)
                        {
                            return "电子标书文件错误,请联系制作人员";
                        }
                        if (nodeHaveYanglanNode != null)
                        {
                            if (xmlDoc.SelectSingleNode(@"ItemPriceFile[@FileIdent='" + fileIdent + "']/JuJiaPriceCol") != null)
                            {
                                return "电子标书文件错误,请联系制作人员";
                            }
                            if (xmlDoc.SelectSingleNode(@"ItemPriceFile[@FileIdent='" + fileIdent + "']/BuJiaPriceCol") != null)
                            {
                                return "电子标书文件错误,请联系制作人员";
                            }


                        }
                    }
                }
            }
            // The prefix is left open after FileIdent=' so the helper can append the ident and its
            // own closing suffix.
            XmlNodeList itemPriceFileNodeList = xmlDoc.SelectNodes("ClientBidConfig");
            string priceColError;
            if (itemPriceFileNodeList.Count == 0)
            {
                itemPriceFileNodeList = xmlDoc.SelectNodes("config");
                priceColError = CheckPriceColTypes(xmlDoc, itemPriceFileNodeList, @"DrawingFile[@FileIdent='");
            }
            else
            {
                priceColError = CheckPriceColTypes(xmlDoc, itemPriceFileNodeList, @"ItemPriceFile[@FileIdent='");
            }
            if (priceColError != null)
            {
                return priceColError;
            }
            if (xmlDoc.SelectNodes("ClientBidConfig").Count == 0)
            {
                itemPriceFileNodeList = xmlDoc.SelectNodes("config");
                priceColError = CheckSelectedPriceCol(xmlDoc, itemPriceFileNodeList, @"DrawingFile[@FileIdent='");
            }
            else
            {
                priceColError = CheckSelectedPriceCol(xmlDoc, itemPriceFileNodeList, @"ItemPriceFile[@FileIdent='");
            }
            if (priceColError != null)
            {
                return priceColError;
            }

            XmlNodeList bidSectionNodeList = xmlDoc.SelectNodes(StringTable.k9XH1AqvL6(25488));
            // Fifteen table tokens that a formula may reference; each one is replaced with 1
            // before evaluation.
            string[] stringArry = new string[]
            {
                StringTable.k9XH1AqvL6(25528), StringTable.k9XH1AqvL6(25544), StringTable.k9XH1AqvL6(25554),
                StringTable.k9XH1AqvL6(25564), StringTable.k9XH1AqvL6(25574), StringTable.k9XH1AqvL6(25584),
                StringTable.k9XH1AqvL6(25594), StringTable.k9XH1AqvL6(25606), StringTable.k9XH1AqvL6(25618),
                StringTable.k9XH1AqvL6(25630), StringTable.k9XH1AqvL6(25642), StringTable.k9XH1AqvL6(25654),
                StringTable.k9XH1AqvL6(25664), StringTable.k9XH1AqvL6(25672), StringTable.k9XH1AqvL6(25688)
            };
            // Walks section nodes, then the nodes matching each BidSectionCode, then the
            // DrawingFile children for each ident, so every evaluation-factor formula is visited.
            for (int i = 0; i < bidSectionNodeList.Count; i++)
            {
                string sectionCode = bidSectionNodeList.Item(i).Attributes.GetNamedItem("BidSectionCode").Value;
                XmlNodeList sectionNodeList = xmlDoc.SelectNodes(StringTable.k9XH1AqvL6(25706) + sectionCode + StringTable.k9XH1AqvL6(25766));
                for (int j = 0; j < sectionNodeList.Count; j++)
                {
                    string sectionIdent = sectionNodeList.Item(j).Attributes.GetNamedItem(StringTable.k9XH1AqvL6(24234)).Value;
                    XmlNodeList xmlNodes0ItemPriceFiles = xmlDoc.SelectNodes(@"DrawingFile[@FileIdent='" + sectionIdent + StringTable.k9XH1AqvL6(25788));
                    for (int k = 0; k < xmlNodes0ItemPriceFiles.Count; k++)
                    {
                        foreach (XmlNode xmlNodeItem in xmlNodes0ItemPriceFiles[k].ChildNodes)
                        {
                            // Normalizes the formula before splitting: it is uppercased, its
                            // spaces are removed, and the table strings are swapped for their
                            // replacements. A child without EvalationFactor throws here, uncaught.
                            string error = xmlNodeItem.Attributes["EvalationFactor"].Value.ToUpper();
                            error = error.Replace(" ", "");
                            error = error.Replace(StringTable.k9XH1AqvL6(25832), StringTable.k9XH1AqvL6(25838));
                            error = error.Replace(StringTable.k9XH1AqvL6(25844), StringTable.k9XH1AqvL6(25850));
                            error = error.Replace(StringTable.k9XH1AqvL6(25856), StringTable.k9XH1AqvL6(25862));
                            error = error.Replace(StringTable.k9XH1AqvL6(25868), "/");
                            error = error.Replace(StringTable.k9XH1AqvL6(25874), StringTable.k9XH1AqvL6(25880));
                            error = error.Replace(StringTable.k9XH1AqvL6(25886), StringTable.k9XH1AqvL6(11638));
                            if (error != "")
                            {
                                // Splits on operators and parentheses, and replaces every listed
                                // token with 1. For example, "X+Y*2" with X and Y listed becomes
                                // "1+1*2". Replace works on the whole expression, so one token's
                                // text is also replaced inside a longer token.
                                string[] errorSplit = error.Split('+', '-', '*', '/', '(', ')');
                                for (int s = 0; s < errorSplit.Length; s++)
                                {
                                    if (Array.IndexOf(stringArry, errorSplit[s]) != -1)
                                    {
                                        error = error.Replace(errorSplit[s], "1");
                                    }
                                }
                                Alvorio.ZTB.QingBiao.DQImplementation._243.BiaoJiaCalc biaoJiaCalc = new Alvorio.ZTB.QingBiao.DQImplementation._243.BiaoJiaCalc();
                                // Only whether evaluation succeeds matters here: an exception from
                                // GetValue or from the decimal conversion fails the import with
                                // the formula-error message.
                                try
                                {
                                    decimal re = Math.Round(Convert.ToDecimal(biaoJiaCalc.GetValue(error)), 2, MidpointRounding.AwayFromZero);
                                }
                                catch
                                {
                                    Golobal.Log.Error("鉴定的计算公式出错，计算无法通过");
                                    return "导入失败，计算公式错误，请联系制作标书的相关人员";
                                }
                            }
                        }
                    }
                }
            }
            return returnStr;
        }

        /// <summary>
        /// For each config node, looks up the price-column node at prefix + ident + suffix 24788
        /// and returns message 24806 if it is missing. Each of the six types must occur exactly
        /// once; other types are ignored. Types 1,2,3,5,7,8,4 pass, while 1,1,2,3,5,7,8 return
        /// message 24870 because type 1 counts 2. A non-numeric type attribute throws a
        /// FormatException, uncaught.
        /// </summary>
        private static string CheckPriceColTypes(XmlDocument xmlDoc, XmlNodeList sectionNodeList, string pathPrefix)
        {
            for (int i = 0; i < sectionNodeList.Count; i++)
            {
                string fileIdent = sectionNodeList.Item(i).Attributes.GetNamedItem(StringTable.k9XH1AqvL6(24234)).Value;
                XmlNode priceColNode = xmlDoc.SelectSingleNode(pathPrefix + fileIdent + StringTable.k9XH1AqvL6(24788));
                if (priceColNode == null)
                {
                    return StringTable.k9XH1AqvL6(24806);
                }
                int[] typeCounts = new int[PriceColTypes.Length];
                for (int j = 0; j < priceColNode.ChildNodes.Count; j++)
                {
                    decimal colType = Convert.ToDecimal(priceColNode.ChildNodes.Item(j).Attributes.GetNamedItem(StringTable.k9XH1AqvL6(24856)).Value);
                    for (int t = 0; t < PriceColTypes.Length; t++)
                    {
                        if (colType == PriceColTypes[t])
                        {
                            typeCounts[t]++;
                        }
                    }
                }
                for (int t = 0; t < PriceColTypes.Length; t++)
                {
                    if (typeCounts[t] != 1)
                    {
                        return StringTable.k9XH1AqvL6(PriceColMessageIds[t]);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Tries suffix 25288 first, then 25334, and returns message 25364 when neither node
        /// exists. It counts the children whose table-25416 attribute converts to 1, so "1.0" also
        /// counts. Zero or one selected passes, and two or more return message 25428.
        /// </summary>
        private static string CheckSelectedPriceCol(XmlDocument xmlDoc, XmlNodeList sectionNodeList, string pathPrefix)
        {
            for (int i = 0; i < sectionNodeList.Count; i++)
            {
                string fileIdent = sectionNodeList.Item(i).Attributes.GetNamedItem(StringTable.k9XH1AqvL6(24234)).Value;
                XmlNode priceColNode = xmlDoc.SelectSingleNode(pathPrefix + fileIdent + StringTable.k9XH1AqvL6(25288));
                if (priceColNode == null)
                {
                    priceColNode = xmlDoc.SelectSingleNode(pathPrefix + fileIdent + StringTable.k9XH1AqvL6(25334));
                }
                if (priceColNode == null)
                {
                    return StringTable.k9XH1AqvL6(25364);
                }
                int selectedCount = 0;
                for (int j = 0; j < priceColNode.ChildNodes.Count; j++)
                {
                    if (Convert.ToDecimal(priceColNode.ChildNodes.Item(j).Attributes.GetNamedItem(StringTable.k9XH1AqvL6(25416)).Value) == decimal.One)
                    {
                        selectedCount++;
                    }
                }
                if (selectedCount != 1 && selectedCount != 0)
                {
                    return StringTable.k9XH1AqvL6(25428);
                }
            }
            return null;
        }

        /// <summary>
        /// Fills infoList with attribute values from qdPath, keyed by the text after the last '-'
        /// of each mapping key. Two template codes also get a derived amount and a summed amount.
        /// </summary>
        public override void GetQDItems(string qdPath, out Dictionary<string, string> infoList)
        {
            infoList = new Dictionary<string, string>();

            Dictionary<string, string> hasListInfo = new Dictionary<string, string>();
            Dictionary<string, string[]> hashTable = GetQDHashTable("");
            string strTemp = "";

            Dictionary<string, string> qdItemLists = new Dictionary<string, string>();
            Dictionary<string, string[]> bbHashTables = new Dictionary<string, string[]>();
            decimal bdSectionNum = 0;
            foreach (KeyValuePair<string, string[]> item in hashTable)
            {
                if (item.Key.StartsWith("ItemPriceCol"))
                {
                    // Keeps only ItemPriceCol entries whose last '-' segment equals the project's
                    // template code and strips that segment. For example,
                    // "ItemPriceCol-a-001302009M01" is stored as "ItemPriceCol-a".
                    if (item.Key.Substring(item.Key.LastIndexOf('-') + 1) == AlvoRioQD.GetProjectInfor().UseZBTempCode)
                    {
                        bbHashTables.Add(item.Key.Substring(0, item.Key.LastIndexOf('-')), item.Value);
                    }
                }
            }
            foreach (KeyValuePair<string, string[]> item in bbHashTables)
            {
                if (item.Key.StartsWith("ItemPriceCol"))
                {
                    // Value[1] becomes the key and the last '/' segment of Value[0] the element
                    // name. For example, "A/B/BidSection" gives "BidSection". A repeated Value[1]
                    // makes Add throw.
                    if (item.Value[0].Contains("/"))
                    {
                        qdItemLists.Add(item.Value[1], item.Value[0].Split('/')[item.Value[0].Split('/').Length - 1]);
                    }
                    else
                        qdItemLists.Add(item.Value[1], item.Value[0]);
                }
            }
            if (qdItemLists.Count != 0)
            {
                // Streams the file instead of loading a DOM and reads attributes only from element
                // start tags.
                XmlReader r = XmlReader.Create(qdPath);
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        foreach (KeyValuePair<string, string> hash in qdItemLists)
                        {
                            // The attribute name is the key text before its last '-', so
                            // "fr.mtmoney-X" reads fr.mtmoney. The indexer returns null when the
                            // attribute is absent. A second matching element for the same key
                            // makes Add throw.
                            if (r.Name == hash.Value)
                            {
                                strTemp = r[hash.Key.Substring(0, hash.Key.LastIndexOf('-'))];
                                hasListInfo.Add(hash.Key, strTemp);
                            }
                        }
                        // Only for these two template codes, sums fr.mtmoney over BidSection
                        // elements whose fr.fiszero is "0". Decimal.Parse throws on a missing or
                        // non-numeric amount.
                        if ((AlvoRioQD.GetProjectInfor().UseZBTempCode == "001302009M01") || (AlvoRioQD.GetProjectInfor().UseZBTempCode == "001302009M02"))
                        {
                            if (r.Name == "BidSection" && r.HasAttributes)
                            {
                                if (r.GetAttribute("fr.fiszero") == "0")
                                    bdSectionNum += Decimal.Parse(r.GetAttribute("fr.mtmoney"));
                            }
                        }
                    }
                }
                r.Close();
            }
            foreach (KeyValuePair<string, string> item in hasListInfo)
            {
                // Keys are cut after their last '-'. Two keys that end the same way collide and
                // make Add throw.
                infoList.Add(item.Key.Substring(item.Key.LastIndexOf('-') + 1), item.Value);
            }
            if ((AlvoRioQD.GetProjectInfor().UseZBTempCode == "001302009M01") || (AlvoRioQD.GetProjectInfor().UseZBTempCode == "001302009M02"))
            {
                // Derived as mtarmoney minus mtxonejaj minus mtyeardate4, so 1000, 100 and 50 give
                // 850. All three keys must be present or the indexer throws KeyNotFoundException.
                string ZRxmtarmoney = (decimal.Parse(infoList["CollectList,CollectList,BidSection1,fr.mtarmoney,1"])
                    - decimal.Parse(infoList["CollectList,CollectList,BidSection1,fr.mtxonejaj,1"])
                    - decimal.Parse(infoList["CollectList,CollectList,BidSection1,fr.mtyeardate4,1"])).ToString();
                infoList.Add("CollectList,CollectList,BidSection1,ZRxmtarmoney,1", ZRxmtarmoney);
                // A total of zero is written as an empty string rather than "0".
                infoList.Add("CollectList,CollectList,BidSection1,fr.msmoney,1", bdSectionNum == decimal.Zero ? "" : bdSectionNum.ToString());
            }
        }
    }
}
