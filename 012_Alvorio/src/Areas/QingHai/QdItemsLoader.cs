/*
 * Collects custom bill fields from an XML file into a dictionary keyed by the table key without
 * its "QD_" prefix. Every "QD_" entry of GetQDHashTable first becomes a map from attribute name
 * (Value[1]) to element name (the last '/' segment of Value[0]). The XML is then read in full,
 * recording the named attribute of each matching element. Q102 elements are summed instead and
 * stored under "q102". Finally, each collected attribute name is mapped back to every "QD_" key
 * whose Value[1] equals it.
 */
using QingBiaoCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Areas.QingHai
{
    /// <summary>
    /// 青海
    /// </summary>
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("362", "", "DQQingHai", "1", "", "")]
    class QdItemsLoader : ImportCheckBase
    {
        public override void GetQDItems(string path, out Dictionary<string, string> dic)
        {
            dic = new Dictionary<string, string>();
            Dictionary<string, string> newDic = new Dictionary<string, string>();
            //标段自定义表格对象
            Dictionary<string, string[]> XMDic = GetQDHashTable();
            string tempName = "";
            //得到自定义表格项
            Dictionary<string, string> markDic = new Dictionary<string, string>();
            foreach (var item in XMDic)
            {
                if (item.Key.StartsWith("QD_"))
                {
                    if (item.Value[0].Contains("/"))
                    {
                        // Example: Value {"A/B/C", "x"} gives markDic["x"] = "C". A Value[1]
                        // repeated across entries makes Add throw ArgumentException.
                        markDic.Add(item.Value[1], item.Value[0].Split('/')[item.Value[0].Split('/').Length - 1]);
                    }
                    else
                    {
                        markDic.Add(item.Value[1], item.Value[0]);
                    }

                }
            }
            // With no "QD_" entries, nothing is read from the file and dic stays empty.
            if (markDic.Count != 0)
            {
                XmlReader r = XmlReader.Create(path);
                decimal total = 0;
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        foreach (var item in markDic)
                        {
                            if (r.Name == item.Value)
                            {
                                if (r.Name == "Q102")
                                {
                                    // decimal.Parse throws on a missing or non-numeric attribute,
                                    // and the whole sum is lost with the exception.
                                    total += decimal.Parse(r[item.Key]);
                                }
                                else
                                {
                                    tempName = r[item.Key];
                                    // Add throws if the same attribute name is recorded twice, for
                                    // example when its element occurs more than once in the file.
                                    newDic.Add(item.Key, tempName);
                                }

                            }
                        }
                    }
                }
                r.Close();
                // "0.#" keeps at most one decimal, so 12.34 becomes "12.3". With no Q102 elements,
                // "q102" is still added with "0".
                newDic.Add("q102", total.ToString("0.#"));
            }
            foreach (var item in newDic)
            {
                foreach (KeyValuePair<string, string[]> kv in XMDic)
                {
                    if (item.Key == kv.Value[1] && kv.Key.StartsWith("QD_"))
                    {
                        // Substring(3) drops the "QD_" prefix, so key "QD_x" is returned as "x".
                        dic.Add(kv.Key.Substring(3), item.Value);
                    }
                }
            }
        }
    }
}
