/*
 * Checks an imported bill-of-quantities XML file and returns the first failure message, or an
 * empty string when every check passes. QDImportCheck loads the file and compares its QDVersion
 * attribute with context.QDVersion. It then checks AwardGroup names, levels and IDs, summary-sheet
 * nodes, per-group type and selection counts through CheckBQTypeCount and CheckSelectedCount, and
 * finally formula strings through BiaoJiaCalc. The XML layout is read under InvitationDocument
 * when QDVersion matches one of the three format strings and under ProjectInfo otherwise.
 * CheckQDXML runs the base check and, only when that returns a message, reloads the file to prefix
 * the group No and version text.
 */
using System;
using System.Linq;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.DQImplementation._243;
using System.Xml;
using System.Data;
using System.Xml.Schema;
using System.Web.Services.Description;
using QingBiaoCore;
using Newtonsoft.Json;
namespace XmlDeclarationValidation
{
    [AreaIdent("243", "DQanshan", "", "4", "", "")]
    class AreaDeclarationValidator: ImportCheckBase
    {
        /// <summary>
        /// Declares the native StringSet export of StringCal.Dll; if the DLL cannot be found when
        /// the method is first called, the call throws DllNotFoundException.
        /// </summary>
        [System.Runtime.InteropServices.DllImport("StringCal.Dll", EntryPoint = "StringSet")]//非托管引用
        public extern static IntPtr StringSet(string someString);

        /// <summary>
        /// These three properties are the version strings that every QDVersion comparison below
        /// uses. Each access fetches the text again from StringLookup.StringTable.k9XH1AqvL6 by a
        /// fixed key.
        /// </summary>
        private static string ZBFormat { get { return StringLookup.StringTable.k9XH1AqvL6(16346); } }
        private static string GSFormat { get { return StringLookup.StringTable.k9XH1AqvL6(23778); } }
        private static string JGFormat { get { return StringLookup.StringTable.k9XH1AqvL6(23788); } }

        /// <summary>
        /// Runs the checks in a fixed order and returns the first failure message. An empty string
        /// means the file passed. XMLPath is the path of the XML file to load.
        /// </summary>
        public override string QDImportCheck(string XMLPath, string ZBQDPath = "")
        {
            // msg is never reassigned, so reaching the final return means the file passed.
            string msg = "";

            // 判断清单格式是否与插件版本一致
            string context_qdVersion = context.QDVersion;
            string xml_qdVersion = "";
            XmlDocument xmldoc = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities that the file
            // references.
            xmldoc.XmlResolver = null;
            // A missing file or malformed XML throws here, and the exception goes to the caller
            // instead of becoming a message.
            xmldoc.Load(XMLPath);
            XmlNode area_Node = null;
            // The document must have an InvitationDocument root carrying QDVersion; otherwise the
            // null node or attribute throws before any message is built.
            xml_qdVersion = xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value;
            // For example, if QDVersion equals GSFormat, the first AwardGroup is taken from under
            // InvitationDocument; any other value looks under ProjectInfo.
            if (xml_qdVersion.Equals(ZBFormat) || xml_qdVersion.Equals(GSFormat) || xml_qdVersion.Equals(JGFormat))
            {
                area_Node = xmldoc.SelectSingleNode("./InvitationDocument/AwardGroup");
            }
            else
            {
                area_Node = xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup");
            }
            string No = "";
            // Only the first AwardGroup is read. A null node or a missing No attribute throws
            // inside the try, and the catch turns that into the format-error message.
            try
            {
                No = area_Node.Attributes["No"].Value;
            }
            catch 
            {
                return "清单格式错误，请检查导入文件是否符合“建设项目施工招标工程量清单数字化电子招投标系统操作手册”申报要求！";
            }
            // The comparison is ordinal and case-sensitive, so the context version and the file
            // version must match exactly. The message names both versions only when the context
            // version is one of the three known formats.
            if (!context_qdVersion.Equals(xml_qdVersion))
            {
                if (context_qdVersion.Equals(ZBFormat) || context_qdVersion.Equals(GSFormat) || context_qdVersion.Equals(JGFormat))
                {
                    return "招标文件编号：“" + No +
              "”检查到与清单文件版本 “" + context_qdVersion + "版”不一致，当前清单版本为： “" + xml_qdVersion + "版”,请更换为“" + context_qdVersion + "版”清单文件导入！";
                }
                else
                {
                    return "招标文件编号：“" + No + StringLookup.StringTable.k9XH1AqvL6(24002);
                }
            }

            //判断标段名称及级别
            XmlNodeList unitnodelist = xmldoc.SelectNodes("./ProjectInfo/AwardGroup");
            // Repeats the layout test from the version check, so this list and the one read
            // earlier come from the same parent element.
            if (xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(ZBFormat) || xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(GSFormat) || xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(JGFormat))
            {
                unitnodelist = xmldoc.SelectNodes("./InvitationDocument/AwardGroup");
            }
            // The first group whose Name is exactly the placeholder name, or whose NameLevel is
            // "3", ends the check. A group missing either attribute makes the indexer return null
            // and throws.
            for (int i = 0; i < unitnodelist.Count; i++)
            {
                if (unitnodelist[i].Attributes["Name"].Value== "占位标段")
                {
                    return "不允许创建“占位标段”的标段，请检查！";
                }
                if (unitnodelist[i].Attributes["NameLevel"].Value == "3")
                {
                    return "不允许创建“次级标段”的标段，请检查！";
                }
            }


            //检查标段编码是否为空或重复
            string SectionIDaa = "";
            XmlNodeList Sectionnodelist = xmldoc.SelectNodes("./ProjectInfo/AwardGroup");
            if (xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(ZBFormat) || xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(GSFormat) || xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(JGFormat))
            {
                Sectionnodelist = xmldoc.SelectNodes("./InvitationDocument/AwardGroup");
            }

            
            // Duplicates are found by appending each lowercased ID wrapped in "#" to one string.
            // For example, IDs "A1" then "a1": the first adds "#a1#", and the second finds "#a1#"
            // and is reported. The delimiters keep "a1" from matching inside "#xa1#".
            foreach (XmlElement xe in Sectionnodelist)
            {
                // A group is rejected as empty only when both ID and Code are blank. A group with
                // a Code but no ID adds "##", so a second such group is reported as a duplicate
                // with an empty ID.
                if (string.IsNullOrEmpty(xe.GetAttribute("ID").Trim()) && string.IsNullOrEmpty(xe.GetAttribute("Code").Trim()))
                {
                    return "当前清单【标段节点】存在编码为空";
                }
                else
                {
                    if (SectionIDaa.Contains("#" + xe.GetAttribute("ID").ToLower() + "#"))
                    {
                        return "清单重复创建标包（"+ xe.GetAttribute("ID") + "）,请核对后导入";
                    }
                    SectionIDaa = SectionIDaa + "#" + xe.GetAttribute("ID").ToLower() + "#";
                }
            }
            // Falls back to the InvitationDocument groups only when the ProjectInfo query finds
            // none.
            XmlNodeList Sectionnodelisttt = xmldoc.SelectNodes("./ProjectInfo/AwardGroup");

            if (Sectionnodelisttt.Count == 0)
            {
                Sectionnodelisttt = xmldoc.SelectNodes("./InvitationDocument/AwardGroup");
            }
            for (int j = 0; j < Sectionnodelisttt.Count; j++)
            {

                // The summary-sheet test runs only when QDVersion is neither GSFormat nor
                // JGFormat. Both inner branches apply the same rules.
                if (!(xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(GSFormat) || xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(JGFormat)))
                {
                    if (xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(ZBFormat))
                    {
                        // The group ID is spliced into XPath inside single quotes. An ID
                        // containing an apostrophe makes an invalid expression, and
                        // SelectSingleNode throws XPathException. A missing ID makes GetNamedItem
                        // return null and throws.
                        string secondLevelID = Sectionnodelisttt.Item(j).Attributes.GetNamedItem("ID").Value;
                        //工程量汇总表检查
                        XmlNode sSumSheetUnitvE = xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + secondLevelID + "']/SubPackage/BQContent");
                        XmlNode dSumSheetUnitvE = xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + secondLevelID + "']/BQTotalContent");
                        // A group fails when it has both SubPackage/BQContent and BQTotalContent.
                        // A group that has BQTotalContent also fails if it has the IndexList path
                        // or the node at the looked-up path suffix.
                        if (sSumSheetUnitvE != null && dSumSheetUnitvE != null)
                        {
                            return "建筑与装饰工程、安装工程的清单内严禁出现工程量汇总表(分部分项工程和单价措施项目清单与计价表)";
                        }
                        if (dSumSheetUnitvE != null)
                        {
                            if (xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + secondLevelID + "']/SubPackage/BQContent/BQPackageList/BQPackage/BQPackageContent/IndexList") != null)
                            {
                                return "建筑与装饰工程、安装工程的清单内严禁出现工程量汇总表(分部分项工程和单价措施项目清单与计价表)";
                            }
                            if (xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + secondLevelID + StringLookup.StringTable.k9XH1AqvL6(24662)) != null)
                            {
                                return "建筑与装饰工程、安装工程的清单内严禁出现工程量汇总表(分部分项工程和单价措施项目清单与计价表)";
                            }
                        }
                    }
                    else
                    {
                        string secondLevelID = Sectionnodelisttt.Item(j).Attributes.GetNamedItem("ID").Value;
                        //工程量汇总表检查
                        XmlNode sSumSheetUnitvE = xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + secondLevelID + "']/SubPackage/BQContent");
                        XmlNode dSumSheetUnitvE = xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + secondLevelID + "']/BQTotalContent");
                        if (sSumSheetUnitvE != null && dSumSheetUnitvE != null)
                        {
                            return "建筑与装饰工程、安装工程的清单内严禁出现工程量汇总表(分部分项工程和单价措施项目清单与计价表)";
                        }
                        if (dSumSheetUnitvE != null)
                        {
                            if (xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + secondLevelID + "']/SubPackage/BQContent/BQPackageList/BQPackage/BQPackageContent/IndexList") != null)
                            {
                                return "建筑与装饰工程、安装工程的清单内严禁出现工程量汇总表(分部分项工程和单价措施项目清单与计价表)";
                            }
                            if (xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + secondLevelID + StringLookup.StringTable.k9XH1AqvL6(24662)) != null)
                            {
                                return "建筑与装饰工程、安装工程的清单内严禁出现工程量汇总表(分部分项工程和单价措施项目清单与计价表)";
                            }
                        }
                    }
                }
            }

            //检查各标段清单类型及选中项
            XmlNodeList bqGroupList = xmldoc.SelectNodes("./ProjectInfo/AwardGroup");
            // Each helper returns null on a pass and the message on its first failing group. The
            // type check runs first, so a group failing both reports only the type problem.
            string bqCheckMsg = CheckBQTypeCount(xmldoc, bqGroupList);
            if (bqCheckMsg != null)
            {
                return bqCheckMsg;
            }
            bqCheckMsg = CheckSelectedCount(xmldoc, bqGroupList);
            if (bqCheckMsg != null)
            {
                return bqCheckMsg;
            }

            //检查公式计算是否有误
            XmlNodeList Lieshegejiaocanshu = xmldoc.SelectNodes("./InvitationDocument/ValueSetting");
            
            // Any operand token equal to one of these names is rewritten to "1" before evaluation,
            // so the formula can be computed without real values.
            string[] tempLieMingChengaa = { "工程量", "人工上限", "人工下限", "暂估/发包方材", "暂估/发包方机械", "暂估/发包方设备", "暂估/承包方材", "暂估/承包方机械", "暂估/承包方设备", "费用", "参数-人工费", "计费基础", "分部整体(C)", "措施总价(E)", "可竞争措施清单总价(F)" };
            for (int a = 0; a < Lieshegejiaocanshu.Count; a++)
            {
                string Lieming = Lieshegejiaocanshu.Item(a).Attributes.GetNamedItem("Code").Value;
                XmlNodeList xxeej = xmldoc.SelectNodes("./Lie[@ID='" + Lieming + "']/Lie");
                for (int b = 0; b < xxeej.Count; b++)
                {
                    Lieming = xxeej.Item(b).Attributes.GetNamedItem("ID").Value;
                    XmlNodeList Shegejiaocanshu = xmldoc.SelectNodes("./ProjectInfo/AwardGroup[@ID='" + Lieming + "']/HangZhiJing");
                    for (int c = 0; c < Shegejiaocanshu.Count; c++)
                    {
                        foreach (XmlNode ItemEntity in Shegejiaocanshu[c].ChildNodes)
                        {
                            // Each Replace works on the previous result, so order matters. For
                            // example, "#_t*2" becomes "T*2" and then "乙*2". The later "1"
                            // replacement also rewrites digits already present, so "10" becomes
                            // "安全文明施工总价(1)0".
                            string Hangshu = ItemEntity.Attributes["YDID"].Value.ToUpper();
                            Hangshu = Hangshu.Replace("#_", "");
                            Hangshu = Hangshu.Replace("T", "乙");
                            Hangshu = Hangshu.Replace("F", "可竞争措施清单总价(F)");
                            Hangshu = Hangshu.Replace("E", "措施总价(E)");
                            Hangshu = Hangshu.Replace("1", "安全文明施工总价(1)");
                            Hangshu = Hangshu.Replace("J", "人工上限(J)");
                            Hangshu = Hangshu.Replace("K", "人工下限(K)");
                            // A YDID that is empty after removing "#_" is skipped without
                            // evaluation.
                            if (Hangshu != "")
                            {

                                // Splitting on operators and parentheses yields operand tokens.
                                // Adjacent separators give empty tokens, which match no name in
                                // the list.
                                string[] bcb = Hangshu.Split(new char[] { '+', '-', '*', '/', '(', ')' });
                                for (int y = 0; y < bcb.Length; y++)
                                {
                                    if (Array.IndexOf(tempLieMingChengaa, bcb[y]) != -1)
                                    {
                                        // Replace changes every occurrence in the whole formula,
                                        // including occurrences inside longer text.
                                        Hangshu = Hangshu.Replace(bcb[y], "1");
                                    }
                                }

                                BiaoJiaCalc calc = new BiaoJiaCalc();
                                try
                                {
                                    // Only an exception from GetValue or the decimal conversion
                                    // fails this check. The exception is logged and the fixed
                                    // calculation-error message is returned.
                                    Decimal calcResult = Math.Round(Convert.ToDecimal(calc.GetValue(Hangshu)), 2, MidpointRounding.AwayFromZero);
                                }
                                catch
                                {
                                    Golobal.Log.Error("公式域计算有误");
                                    return "工程量汇总表（分部分项工程和单价措施项目清单与计价表（11表））的包含的工程量（分部整体、措施总价、可竞争措施清单总价、安全文明施工总价）计算有误";
                                }
                                continue;
                            }


                        }
                    }
                }
            }
            return msg;
        }

        private string CheckBQTypeCount(XmlDocument xmldoc, XmlNodeList groupList)
        {
            // Each group must hold exactly one child of each of these six type values. Values
            // outside the set, such as 4, are ignored.
            decimal[] bqTypes = { 1, 2, 3, 5, 7, 8 };
            // These keys run parallel to bqTypes: the count at index t selects the message key at
            // the same index.
            int[] typeMessageKeys = { 24870, 24950, 25020, 25090, 25156, 25222 };
            for (int i = 0; i < groupList.Count; i++)
            {
                string groupID = groupList.Item(i).Attributes.GetNamedItem("ID").Value;
                // A group with no node at the looked-up path suffix fails at once with its own
                // message.
                XmlNode typeNode = xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + groupID + StringLookup.StringTable.k9XH1AqvL6(24788));
                if (typeNode == null)
                {
                    return StringLookup.StringTable.k9XH1AqvL6(24806);
                }
                int[] typeCounts = new int[bqTypes.Length];
                for (int j = 0; j < typeNode.ChildNodes.Count; j++)
                {
                    // Convert.ToDecimal parses with the current culture. Non-numeric text throws
                    // FormatException, and a missing attribute throws on .Value.
                    decimal bqType = Convert.ToDecimal(typeNode.ChildNodes.Item(j).Attributes.GetNamedItem(StringLookup.StringTable.k9XH1AqvL6(24856)).Value);
                    int typeIndex = Array.IndexOf(bqTypes, bqType);
                    if (typeIndex != -1)
                    {
                        typeCounts[typeIndex]++;
                    }
                }
                // For example, child values 1,2,2,3,5,7,8 give a count of 2 for type 2, so the
                // text for key 24950 is returned. A type with count 0 fails the same way.
                for (int t = 0; t < typeCounts.Length; t++)
                {
                    if (typeCounts[t] != 1)
                    {
                        return StringLookup.StringTable.k9XH1AqvL6(typeMessageKeys[t]);
                    }
                }
            }
            return null;
        }

        private string CheckSelectedCount(XmlDocument xmldoc, XmlNodeList groupList)
        {
            for (int i = 0; i < groupList.Count; i++)
            {
                string groupID = groupList.Item(i).Attributes.GetNamedItem("ID").Value;
                // Tries the first looked-up path suffix and falls back to the second. A group with
                // neither fails with the key 25364 message.
                XmlNode listNode = xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + groupID + StringLookup.StringTable.k9XH1AqvL6(25288));
                if (listNode == null)
                {
                    listNode = xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup[@ID='" + groupID + StringLookup.StringTable.k9XH1AqvL6(25334));
                }
                if (listNode == null)
                {
                    return StringLookup.StringTable.k9XH1AqvL6(25364);
                }
                // Counts children whose looked-up attribute parses to 1. For example, values 1,0,1
                // give 2 and fail. No selected child passes, because only more than one is
                // rejected.
                int selectedCount = 0;
                for (int j = 0; j < listNode.ChildNodes.Count; j++)
                {
                    if (Convert.ToDecimal(listNode.ChildNodes.Item(j).Attributes.GetNamedItem(StringLookup.StringTable.k9XH1AqvL6(25416)).Value) == 1)
                    {
                        selectedCount++;
                    }
                }
                if (selectedCount > 1)
                {
                    return StringLookup.StringTable.k9XH1AqvL6(25428);
                }
            }
            return null;
        }

        /// <summary>
        /// The base check receives "1" in place of BiaoDuanName, and the other arguments are passed
        /// through. An empty base result makes this method return "".
        /// </summary>
        public override string CheckQDXML(string o, string s, string BiaoDuanGUID, string BiaoDuanName, string BiaoDuanNo, string IDType)
        {
            //继承父类
            string msg = base.CheckQDXML(o, s, BiaoDuanGUID, "1", BiaoDuanNo, IDType);
            if (!string.IsNullOrEmpty(msg))
            {
                // The full message is logged before truncation. A 450-character message, for
                // example, is cut to its first 300 characters plus the pointer to the server log.
                Golobal.Log.Error("平台检测：" + msg);
                if (msg.Length > 300)
                {
                    msg = msg.Substring(0, 300) + "...以及其他错误，请查看服务器错误日志";
                }
                XmlDocument xmldoc = new XmlDocument();
                xmldoc.XmlResolver = null;
                // The parameter s is loaded as the XML file path, so it must name a readable file,
                // or Load throws.
                xmldoc.Load(s);
                XmlNode area_Node = null;
                if (xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(ZBFormat) || xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(GSFormat) || xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(JGFormat))
                {
                    area_Node = xmldoc.SelectSingleNode("./InvitationDocument/AwardGroup");
                }
                else
                {
                    area_Node = xmldoc.SelectSingleNode("./ProjectInfo/AwardGroup");
                }
                string No = "";
                try
                {
                    No = area_Node.Attributes["No"].Value;
                }
                catch
                {
                    return "清单格式错误，请检查导入文件是否符合“建设项目施工招标工程量清单数字化电子招投标系统操作手册”申报要求！";
                }
                // For the three known formats, all three version slots in the text are filled with
                // the file's own QDVersion. The base message is appended after a comma.
                if (xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(ZBFormat) || xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(GSFormat) || xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value.Equals(JGFormat))
                {
                    return "招标文件编号：“" + No+
                        "”检查到与清单文件版本 “" + xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value + "版”不一致，当前清单版本为： “" + xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value + "版”,请更换为“" + xmldoc.SelectSingleNode("./InvitationDocument").Attributes["QDVersion"].Value + "版”清单文件导入！," + msg;
                }
                else
                {
                    // For other versions, looked-up text follows the No, and the base message is
                    // appended directly.
                    return "招标文件编号：“" + No + StringLookup.StringTable.k9XH1AqvL6(26384) + msg;
                }
            }
            return "";
        }
    }
}
