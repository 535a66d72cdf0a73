/*
 * Checks an imported XML file in a fixed order of stages and returns the first failure message, or
 * an empty string when every stage passes. QDImportCheck first requires a non-blank attribute,
 * then looks for repeated entries in two node lists, then repeated or blank key attributes at one
 * level and inside each of those nodes. It then compares a decimal read from the file with the
 * same value read from the template at templatePath, and finally hands the document to
 * ValidateHeader. Each helper returns "" for success, so any non-empty string stops the chain and
 * becomes the result after a stage-specific prefix.
 */
using Alvorio.ZTB.QingBiao;
using System;
using System.Collections.Generic;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
namespace NodeTreeRules
{
    [AreaIdent("407", "", "", "1", "", "JXSGZBWJ2")]
    internal class NodeTreeImportChecker : QingBiaoCore.ImportCheckBase
    {
        public override string QDImportCheck(string qdPath, string templatePath = "")
        {
            string result;
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, Load does not fetch external DTDs or entities named in the file.
            xmlDocument.XmlResolver = null;
            xmlDocument.Load(qdPath);
            // A missing node or attribute here surfaces as an exception to the caller rather than
            // as a message.
            string value = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(9664)).Attributes[StringLookup.StringTable.GetString(9704)].Value;
            // Trim makes a whitespace-only value count as blank.
            if (string.IsNullOrEmpty(value.Trim()))
            {
                result = StringLookup.StringTable.GetString(9714);
            }
            else
            {
                XmlNodeList childNodes = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(9770)).ChildNodes;
                // Each later stage runs only when every earlier one returned an empty string.
                result = this.FindDuplicateEntry(childNodes);
                if (!string.IsNullOrEmpty(result))
                {
                    result = StringLookup.StringTable.GetString(9814)+ result;
                }
                else
                {
                    childNodes = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(9862)).ChildNodes;
                    result = this.FindDuplicateEntry(childNodes);
                    if (!string.IsNullOrEmpty(result))
                    {
                        result = StringLookup.StringTable.GetString(9906) + result;
                    }
                    else
                    {
                        // The same selected list feeds the duplicate check, the blank check and
                        // the per-node loop below.
                        childNodes = xmlDocument.SelectNodes(StringLookup.StringTable.GetString(9954));
                        result = this.FindDuplicateKeys(childNodes);
                        if (!string.IsNullOrEmpty(result))
                        {
                            result = StringLookup.StringTable.GetString(9988) + result;
                        }
                        else
                        {
                            // Blank values get the same prefix as duplicates at this level.
                            result = this.FindEmptyValues(childNodes);
                            if (!string.IsNullOrEmpty(result))
                            {
                                result = StringLookup.StringTable.GetString(9988) + result;
                            }
                            else
                            {
                                // The loop stops at the first node whose children show a repeat or
                                // a blank; when all pass, result is left as "" from the last
                                // helper call.
                                for (int i = 0; i < childNodes.Count; i++)
                                {
                                    XmlNodeList childNodes2 = childNodes[i].SelectNodes(StringLookup.StringTable.GetString(10026));
                                    result = this.FindDuplicateKeys(childNodes2);
                                    if (!string.IsNullOrEmpty(result))
                                    {
                                        result = StringLookup.StringTable.GetString(10038)+ result;
                                        break;
                                    }
                                    result = this.FindEmptyValues(childNodes2);
                                    if (!string.IsNullOrEmpty(result))
                                    {
                                        result = StringLookup.StringTable.GetString(10084)+ result;
                                        break;
                                    }
                                }
                                if (string.IsNullOrEmpty(result))
                                {
                                    XmlNodeList childNodes3 = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(10158)).ChildNodes;
                                    // text2 starts at a fixed default and each child that has the
                                    // inner node and attribute overwrites it, so the last such
                                    // child wins; a child lacking either throws inside the try and
                                    // keeps the previous value. For example, children giving "1",
                                    // nothing, "2" leave "2".
                                    string text2 = StringLookup.StringTable.GetString(10202);
                                    if (childNodes3.Count > 0)
                                    {
                                        foreach (XmlNode xmlNode in childNodes3)
                                        {
                                            try
                                            {
                                                text2 = xmlNode.SelectSingleNode(StringLookup.StringTable.GetString(10208)).Attributes[StringLookup.StringTable.GetString(10216)].Value;
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                   
                                    XmlDocument templateDocument = new XmlDocument();
                                    templateDocument.XmlResolver = null;
                                    // Only this stage reads templatePath, so callers must pass a
                                    // loadable template whenever the earlier stages can pass.
                                    templateDocument.Load(templatePath);
                                    XmlNodeList childNodes4 = templateDocument.SelectSingleNode(StringLookup.StringTable.GetString(10158)).ChildNodes;
                                    // The template value is gathered the same way, last matching
                                    // child winning.
                                    string text3 = StringLookup.StringTable.GetString(10202);
                                    if (childNodes4.Count > 0)
                                    {
                                        foreach (XmlNode xmlNode2 in childNodes4)
                                        {
                                            try
                                            {
                                                text3 = xmlNode2.SelectSingleNode(StringLookup.StringTable.GetString(10208)).Attributes[StringLookup.StringTable.GetString(10216)].Value;
                                            }
                                            catch
                                            {
                                            }
                                        }
                                    }
                                    
                                    // Comparing as decimals treats "1.0" and "1" as equal; a
                                    // non-numeric value on either side makes Convert.ToDecimal
                                    // throw.
                                    if (Convert.ToDecimal(text3) != Convert.ToDecimal(text2))
                                    {
                                        result = StringLookup.StringTable.GetString(10224);
                                    }
                                    else
                                    {
                                        result = this.ValidateHeader(xmlDocument);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds two strings per node from the same four attributes: entryText, labelled for the
        /// message, and a key of the trimmed values joined by a separator. Returns the text of the
        /// first node whose key was already seen plus a suffix, or "" when all keys differ. A node
        /// missing any of the four attributes throws.
        /// </summary>
        private string FindDuplicateEntry(System.Xml.XmlNodeList nodes)
        {
            string result = "";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode xmlNode = nodes[i];
                string entryText = StringLookup.StringTable.GetString(10278) + xmlNode.Attributes[StringLookup.StringTable.GetString(7670)].Value + StringLookup.StringTable.GetString(10288)
                    + xmlNode.Attributes[StringLookup.StringTable.GetString(10306)].Value + StringLookup.StringTable.GetString(10318)
                    + xmlNode.Attributes[StringLookup.StringTable.GetString(10332)].Value + StringLookup.StringTable.GetString(10340)
                    + xmlNode.Attributes[StringLookup.StringTable.GetString(10358)].Value;
                // Trim with an empty char array removes whitespace, so " A" and "A" give the same
                // key.
                string key = xmlNode.Attributes[StringLookup.StringTable.GetString(7670)].Value.TrimEnd(new char[0]).TrimStart(new char[0]) + StringLookup.StringTable.GetString(10370) 
                    + xmlNode.Attributes[StringLookup.StringTable.GetString(10306)].Value.TrimStart(new char[0]).TrimEnd(new char[0]) + StringLookup.StringTable.GetString(10370) 
                    + xmlNode.Attributes[StringLookup.StringTable.GetString(10332)].Value.TrimStart(new char[0]).TrimEnd(new char[0]) + StringLookup.StringTable.GetString(10370) 
                    + xmlNode.Attributes[StringLookup.StringTable.GetString(10358)].Value.TrimStart(new char[0]).TrimEnd(new char[0]) + StringLookup.StringTable.GetString(10370);
                string stored;
                // stored stays null for a new key, so the first occurrence is recorded; a later
                // occurrence reports the current node's text.
                dictionary.TryGetValue(key, out stored);
                if (string.IsNullOrEmpty(stored))
                {
                    dictionary.Add(key, entryText);
                }
                else
                {
                    result = entryText + StringLookup.StringTable.GetString(10376);
                    break;
                }
                
            }
            return result;
        }

        /// <summary>
        /// Tracks the two attributes in separate dictionaries, untrimmed, and stops at the first
        /// repeat in either, reporting the text stored for the earlier node. For example, nodes (a,
        /// x) then (b, x) pass the first attribute but repeat x, so the result is the first node's
        /// labelled x plus the suffix.
        /// </summary>
        private string FindDuplicateKeys(System.Xml.XmlNodeList nodes)
        {
            string result = "";
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            Dictionary<string, string> dictionary2 = new Dictionary<string, string>();
            for (int i = 0; i < nodes.Count; i++)
            {
                XmlNode xmlNode = nodes[i];
                string value = xmlNode.Attributes[StringLookup.StringTable.GetString(7670)].Value;
                string value2 = xmlNode.Attributes[StringLookup.StringTable.GetString(10386)].Value;
                string text = StringLookup.StringTable.GetString(10278) + value;
                string text2 = StringLookup.StringTable.GetString(10394) + value2;
                string stored;
                dictionary.TryGetValue(value, out stored);
                if (string.IsNullOrEmpty(stored))
                {
                    dictionary.Add(value, text);
                }
                else
                {
                    result = stored + StringLookup.StringTable.GetString(10376);
                    break;
                }
                dictionary2.TryGetValue(value2, out stored);
                if (string.IsNullOrEmpty(stored))
                {
                    dictionary2.Add(value2, text2);
                }
                else
                {
                    result = stored + StringLookup.StringTable.GetString(10376);
                    break;
                }

            }
            return result;
        }

        /// <summary>
        /// Unlike the duplicate checks, this does not stop early: every node whose trimmed
        /// attribute is blank appends its own message, so two blank nodes give the message twice.
        /// </summary>
        private string FindEmptyValues(System.Xml.XmlNodeList nodes)
        {
            string result = "";
            for (int i = 0; i < nodes.Count; i++)
            {
                string value = nodes[i].Attributes[StringLookup.StringTable.GetString(10386)].Value.Trim();
                if (string.IsNullOrEmpty(value))
                {
                    result = result + StringLookup.StringTable.GetString(10386) + value + StringLookup.StringTable.GetString(10404);
                }
            }
            return result;
        }

        /// <summary>
        /// Runs three header checks in order and returns the message of the first that fails, or ""
        /// when all pass. A missing node or attribute gets the same message as a value outside the
        /// accepted list.
        /// </summary>
        private string ValidateHeader(XmlDocument document)
        {
            XmlNode xmlNode = document.SelectSingleNode(StringLookup.StringTable.GetString(10422));
            if (xmlNode == null || xmlNode.Attributes[StringLookup.StringTable.GetString(10438)] == null)
            {
                return StringLookup.StringTable.GetString(10454);
            }
            string value = xmlNode.Attributes[StringLookup.StringTable.GetString(10438)].Value;
            // The attribute must equal one of the listed strings exactly, case included.
            if (value != StringLookup.StringTable.GetString(10482) && value != StringLookup.StringTable.GetString(10506) && value != StringLookup.StringTable.GetString(10536) && value != StringLookup.StringTable.GetString(10552) && value != StringLookup.StringTable.GetString(10572) && value != StringLookup.StringTable.GetString(10598) && value != StringLookup.StringTable.GetString(10572) && value != StringLookup.StringTable.GetString(10624) && value != StringLookup.StringTable.GetString(10666) && value != StringLookup.StringTable.GetString(10698) && value != StringLookup.StringTable.GetString(10726) && value != StringLookup.StringTable.GetString(10770) && value != StringLookup.StringTable.GetString(10796) && value != StringLookup.StringTable.GetString(10824) && value != StringLookup.StringTable.GetString(10846) && value != StringLookup.StringTable.GetString(10874) && value != StringLookup.StringTable.GetString(10896) && value != StringLookup.StringTable.GetString(10926) && value != StringLookup.StringTable.GetString(10954) && value != StringLookup.StringTable.GetString(10994))
            {
                return StringLookup.StringTable.GetString(10454);
            }
            // This second attribute is read without a null check, so its absence throws.
            if (!xmlNode.Attributes[StringLookup.StringTable.GetString(11032)].Value.Equals(StringLookup.StringTable.GetString(11044)))
            {
                return StringLookup.StringTable.GetString(11056);
            }
            xmlNode = document.SelectSingleNode(StringLookup.StringTable.GetString(11130));
            // The node's full inner text must match exactly; a missing node throws here.
            if (xmlNode.InnerText != StringLookup.StringTable.GetString(11156))
            {
                return StringLookup.StringTable.GetString(11164);
            }
            return "";
        }
    }
}
