/*
 * Validates a project XML file through a fixed sequence of checks and returns the first problem as
 * a message, or an empty string. After one required attribute, it looks for duplicate entries in
 * two sections, then for duplicate or blank block names at two levels. Next it compares a numeric
 * value from this file with one from the file named by the second parameter. Common finishes with
 * header checks. Missing nodes or attributes throw, because only the value reads in the comparison
 * step are caught.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;


namespace QdXmlFileCheck
{
	[AreaIdent("242", "", "", "1", "", "JXSGZBWJ2")]
	class XmlNodeImportChecker : QingBiaoCore.ImportCheckBase
	{
	    public override string QDImportCheck(string Path, string path = "")
		{
            string re;
		    XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Path);
            // Trim makes an attribute of only spaces count as empty, which ends the check at once.
            if (string.IsNullOrEmpty(doc.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(9664)).Attributes[StringLookup.StringTable.k9XH1AqvL6(9704)].Value.ToString().Trim()))
            {
                re = StringLookup.StringTable.k9XH1AqvL6(9714);
                return re;
            }
            XmlNodeList nodeList = doc.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(9770)).ChildNodes;
            // The same duplicate check runs on two sections in turn, and each failure gets its own
            // prefix message.
            re = CheckRepeatNodes(nodeList);
            if (!string.IsNullOrEmpty(re))
            {
                re = StringLookup.StringTable.k9XH1AqvL6(9814) + re;
                return re;
            }
            nodeList = doc.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(9862)).ChildNodes;
            re = CheckRepeatNodes(nodeList);
            if (!string.IsNullOrEmpty(re))
            {
                re = StringLookup.StringTable.k9XH1AqvL6(9906) + re;
                return re;
            }
            // nodeList now holds the top-level blocks and is reused after both checks to walk each
            // block's children.
            nodeList = doc.SelectNodes(StringLookup.StringTable.k9XH1AqvL6(9954));
            re = CheckRepeatBlocks(nodeList);
            if (!string.IsNullOrEmpty(re))
            {
                re = StringLookup.StringTable.k9XH1AqvL6(9988) + re;
                return re;
            }
            // Duplicate and blank-name failures share one prefix message, so the prefix alone does
            // not tell them apart.
            re = CheckEmptyBlockNames(nodeList);
            if (!string.IsNullOrEmpty(re))
            {
                re = StringLookup.StringTable.k9XH1AqvL6(9988) + re;
                return re;
            }
            // Children are checked one block at a time with fresh dictionaries, so repeats are
            // found only inside a block and not across blocks; the first failing block stops the
            // scan.
            for (int i = 0; i < nodeList.Count; i++)
            {
                XmlNodeList childList = nodeList[i].SelectNodes(StringLookup.StringTable.k9XH1AqvL6(10026));
                re = CheckRepeatBlocks(childList);
                if (!string.IsNullOrEmpty(re))
                {
                    re = StringLookup.StringTable.k9XH1AqvL6(10038) + re;
                    return re;
                }
                re = CheckEmptyBlockNames(childList);
                if (!string.IsNullOrEmpty(re))
                {
                    re = StringLookup.StringTable.k9XH1AqvL6(10084) + re;
                    return re;
                }
            }
            // Every check above returns as soon as it reports something, so re arrives here empty
            // and the final comparison runs.
            if (string.IsNullOrEmpty(re))
            {
                nodeList = doc.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(10158)).ChildNodes;
                string nowqdtz = StringLookup.StringTable.k9XH1AqvL6(10202);
                if (nodeList.Count > 0)
                {
                    // The value comes from the last child whose lookup succeeds, and children
                    // without the sub-node or attribute are skipped silently. For children holding
                    // 3, nothing and 5, nowqdtz ends as 5; if none succeed it keeps its default.
                    foreach (XmlNode node in nodeList)
                    {
                        try
                        {
                            nowqdtz = node.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(10208)).Attributes[StringLookup.StringTable.k9XH1AqvL6(10216)].Value;
                        }
                        catch
                        {
                        }
                    }
                }
                XmlDocument hasqddoc = new XmlDocument();
                hasqddoc.XmlResolver = null;
                // The second parameter names the reference document, which must contain the same
                // section for this comparison.
                hasqddoc.Load(path);
                XmlNodeList hasqdList = hasqddoc.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(10158)).ChildNodes;
                string hasqdtz = StringLookup.StringTable.k9XH1AqvL6(10202);
                if (hasqdList.Count > 0)
                {
                    foreach (XmlNode node in hasqdList)
                    {
                        try
                        {
                            hasqdtz = node.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(10208)).Attributes[StringLookup.StringTable.k9XH1AqvL6(10216)].Value;
                        }
                        catch
                        {
                        }
                    }
                }
                // The values are compared as decimals, so texts such as 1.0 and 1 count as equal;
                // a non-numeric value throws a FormatException out of the method.
                if (Convert.ToDecimal(hasqdtz) != Convert.ToDecimal(nowqdtz))
                {
                    re = StringLookup.StringTable.k9XH1AqvL6(10224);
                    return re;
                }
                // Only when the values match does Common decide the final result.
                re = Common(doc);
            }
            return re;
		}
	
	    #region 私有方法
        /// <summary>
        /// Finds the first node whose four identifying attributes repeat an earlier node's and
        /// returns that later node's label plus a fixed suffix, or an empty string when all are
        /// distinct. name is the readable label used in the message, and code is the dictionary key
        /// built from the same four values.
        /// </summary>
        private string CheckRepeatNodes(XmlNodeList nodeList) {
            string re="";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            for (int i = 0; i < nodeList.Count; i++) {
                XmlNode node = nodeList[i];
                string name = StringLookup.StringTable.k9XH1AqvL6(10278) + node.Attributes[StringLookup.StringTable.k9XH1AqvL6(7670)].Value.ToString() + StringLookup.StringTable.k9XH1AqvL6(10288) + node.Attributes[StringLookup.StringTable.k9XH1AqvL6(10306)].Value.ToString() + StringLookup.StringTable.k9XH1AqvL6(10318) + node.Attributes[StringLookup.StringTable.k9XH1AqvL6(10332)].Value.ToString() + StringLookup.StringTable.k9XH1AqvL6(10340) + node.Attributes[StringLookup.StringTable.k9XH1AqvL6(10358)].Value.ToString();
                // TrimStart and TrimEnd with an empty char array strip white space, so values that
                // differ only by surrounding spaces give the same key. For example, ' 01' and '01'
                // in the first attribute, with the other three equal, collide.
                string code = node.Attributes[StringLookup.StringTable.k9XH1AqvL6(7670)].Value.ToString().TrimEnd(new char[] { }).TrimStart(new char[] { }) + StringLookup.StringTable.k9XH1AqvL6(10370) + node.Attributes[StringLookup.StringTable.k9XH1AqvL6(10306)].Value.ToString().TrimStart(new char[] { }).TrimEnd(new char[] { }) + StringLookup.StringTable.k9XH1AqvL6(10370) + node.Attributes[StringLookup.StringTable.k9XH1AqvL6(10332)].Value.ToString().TrimStart(new char[] { }).TrimEnd(new char[] { }) + StringLookup.StringTable.k9XH1AqvL6(10370) + node.Attributes[StringLookup.StringTable.k9XH1AqvL6(10358)].Value.ToString().TrimStart(new char[] { }).TrimEnd(new char[] { }) + StringLookup.StringTable.k9XH1AqvL6(10370);
                string exceptioninfo;
                dic.TryGetValue(code, out exceptioninfo);
                if (string.IsNullOrEmpty(exceptioninfo))
                {
                    dic.Add(code, name);
                }
                else
                {
                    re = name + StringLookup.StringTable.k9XH1AqvL6(10376);
                    return re;
                }
            }
            return re;
        }

        /// <summary>
        /// Looks for a repeated number attribute and, separately, a repeated name attribute, and
        /// returns at the first repeat. Unlike CheckRepeatNodes, it reports the label stored for
        /// the earlier node. With numbers 1, 2, 1, the third node stops the scan and the first
        /// node's label is returned. Values are compared untrimmed.
        /// </summary>
        private string CheckRepeatBlocks(XmlNodeList nodeList) {
            string re="";
            Dictionary<string, string> dic = new Dictionary<string, string>();
            Dictionary<string, string> dic1 = new Dictionary<string, string>();
            for (int i = 0; i < nodeList.Count; i++) {
                XmlNode node = nodeList[i];
                string gcno = node.Attributes[StringLookup.StringTable.k9XH1AqvL6(7670)].Value.ToString();
                string blockname = node.Attributes[StringLookup.StringTable.k9XH1AqvL6(10386)].Value.ToString();
                string gcname = StringLookup.StringTable.k9XH1AqvL6(10278) + gcno;
                string blocknames = StringLookup.StringTable.k9XH1AqvL6(10394) + blockname;
                string exceptioninfo;
                // The number is checked before the name, so a node that repeats both is reported
                // for its number.
                dic.TryGetValue(gcno, out exceptioninfo);
                if (string.IsNullOrEmpty(exceptioninfo))
                {
                    dic.Add(gcno, gcname);
                }
                else
                {
                    re = exceptioninfo + StringLookup.StringTable.k9XH1AqvL6(10376);
                    return re;
                }
                dic1.TryGetValue(blockname, out exceptioninfo);
                if (string.IsNullOrEmpty(exceptioninfo))
                {
                    dic1.Add(blockname, blocknames);
                }
                else
                {
                    re = exceptioninfo + StringLookup.StringTable.k9XH1AqvL6(10376);
                    return re;
                }
            }
            return re;
        }

        /// <summary>
        /// Does not stop at the first hit: it appends one message piece for each blank name, so two
        /// blank names give the piece twice. A name of only spaces counts as blank after Trim.
        /// </summary>
        private string CheckEmptyBlockNames(XmlNodeList nodeList) {
            string re="";
            for (int i = 0; i < nodeList.Count; i++) {
                string blockname = nodeList[i].Attributes[StringLookup.StringTable.k9XH1AqvL6(10386)].Value.ToString().Trim();
                if (string.IsNullOrEmpty(blockname))
                {
                    re += StringLookup.StringTable.k9XH1AqvL6(10386) + blockname + StringLookup.StringTable.k9XH1AqvL6(10404);
                }
            }
            return re;
        }

        /// <summary>
        /// Runs the header checks. A type node with its type attribute must exist, and the type
        /// must be one of a fixed set of accepted values. A second attribute of that node must
        /// equal an expected value, and a second node's text must match an expected string. The
        /// first failure returns its message and success returns an empty string. A missing second
        /// attribute or second node throws instead of returning a message.
        /// </summary>
        private string Common(XmlDocument doc) {
            XmlNode typeNode = doc.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(10422));
            // A missing node or type attribute gets the same message as an unaccepted type value.
            if (typeNode == null || typeNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(10438)] == null)
            {
                return StringLookup.StringTable.k9XH1AqvL6(10454);
            }
            string type = typeNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(10438)].Value;
            if (type != StringLookup.StringTable.k9XH1AqvL6(10482) && type != StringLookup.StringTable.k9XH1AqvL6(10506) && type != StringLookup.StringTable.k9XH1AqvL6(10536) && type != StringLookup.StringTable.k9XH1AqvL6(10552) && type != StringLookup.StringTable.k9XH1AqvL6(10572) && type != StringLookup.StringTable.k9XH1AqvL6(10598) && type != StringLookup.StringTable.k9XH1AqvL6(10572) && type != StringLookup.StringTable.k9XH1AqvL6(10624) && type != StringLookup.StringTable.k9XH1AqvL6(10666) && type != StringLookup.StringTable.k9XH1AqvL6(10698) && type != StringLookup.StringTable.k9XH1AqvL6(10726) && type != StringLookup.StringTable.k9XH1AqvL6(10770) && type != StringLookup.StringTable.k9XH1AqvL6(10796) && type != StringLookup.StringTable.k9XH1AqvL6(10824) && type != StringLookup.StringTable.k9XH1AqvL6(10846) && type != StringLookup.StringTable.k9XH1AqvL6(10874) && type != StringLookup.StringTable.k9XH1AqvL6(10896) && type != StringLookup.StringTable.k9XH1AqvL6(10926) && type != StringLookup.StringTable.k9XH1AqvL6(10954) && type != StringLookup.StringTable.k9XH1AqvL6(10994))
            {
                return StringLookup.StringTable.k9XH1AqvL6(10454);
            }
            if (!typeNode.Attributes[StringLookup.StringTable.k9XH1AqvL6(11032)].Value.Equals(StringLookup.StringTable.k9XH1AqvL6(14832)))
            {
                return StringLookup.StringTable.k9XH1AqvL6(14844);
            }
            typeNode = doc.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(11130));
            if (typeNode.InnerText.ToString() != StringLookup.StringTable.k9XH1AqvL6(11156))
            {
                return StringLookup.StringTable.k9XH1AqvL6(11164);
            }
            return "";
        }
	    #endregion
	}
}
