/*
 * Reads device records from an XML file and returns three semicolon-joined strings under the keys
 * JMSSBBH, JMSSYR and JMMKXX. A single forward pass of XmlReader collects every SBDXX element that
 * has attributes, into both the lock list and the hard-key list. Only SBDXX elements whose SBLX is
 * "BP" also go into the soft-key list. Each record in the first two lists is then kept if either
 * of its WJGHSJ or QDGHSJ values shares a comma-separated token with the matching value of any BP
 * record.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Data;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using Alvorio.ZTB.QingBiao.Common;
using RJXX = Alvorio.ZTB.QingBiao.DQImplementation.Hardware.EntityRecord;
using JMSBXX = Alvorio.ZTB.QingBiao.DQImplementation.Hardware.ExemptionDeclaration;
using YJXX = Alvorio.ZTB.QingBiao.DQImplementation.Hardware.ItemRecord;
namespace TenderDataExtraction
{
    [AreaIdent("350", "", "", "1", "", "")]
    class Area350SpecialKeyProvider : QingBiaoCore.ImportCheckBase
    {
        #region 获取特殊的键值对
        /// <summary>
        /// Every SBDXX element with attributes, a BP one included, lands in JMSBXXList and
        /// YJXXList, so it is compared with itself in RJXXList. It therefore matches whenever its
        /// WJGHSJ or QDGHSJ holds a usable token.
        /// </summary>
        public override Dictionary<string, string> GetSpecialKeyValue(string xmlpath)
        {
            List<RJXX> RJXXList = new List<RJXX>();//软锁状态下的软加密锁读写时间信息列表
            List<JMSBXX> JMSBXXList = new List<JMSBXX>();//加密锁写入读取信息列表
            List<YJXX> YJXXList = new List<YJXX>();//硬锁加密锁写入读取信息列表
            Dictionary<string, string> DicData = new Dictionary<string, string>();//返回数据字典表
            // The reader is read to the end and closed before any matching, so all three lists are
            // complete when the comparisons start.
            var reader = XmlReader.Create(xmlpath);
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    //硬钥匙设备信息
                    if (reader.Name == "SBDXX" && reader.HasAttributes)
                    {
                        YJXX YJXX = new YJXX();
                        YJXX.WJGHSJ = reader.GetAttribute("WJGHSJ");
                        YJXX.QDGHSJ = reader.GetAttribute("QDGHSJ");
                        YJXX.WKDZ = reader.GetAttribute("WKDZ");
                        YJXX.CPUXLH = reader.GetAttribute("CPU_XLH");
                        YJXX.YPXLH = reader.GetAttribute("YP_XLH");
                        YJXXList.Add(YJXX);
                    }
                    //如果是类型为BP的软钥匙
                    if (reader.Name == "SBDXX" && reader.HasAttributes && reader.GetAttribute("SBLX") == "BP")
                    {
                        RJXX RJXX = new RJXX();
                        RJXX.WJGHSJ = reader.GetAttribute("WJGHSJ");
                        RJXX.QDGHSJ = reader.GetAttribute("QDGHSJ");
                        RJXXList.Add(RJXX);
                    }
                    //加密锁设备信息
                    if (reader.Name == "SBDXX" && reader.HasAttributes)
                    {
                        JMSBXX JMSBXX = new JMSBXX();//如果节点类型为加密锁 则获取并赋值相应的加密锁的加密锁使用锁的信息
                        JMSBXX.WJGHSJ = reader.GetAttribute("WJGHSJ");
                        JMSBXX.QDGHSJ = reader.GetAttribute("QDGHSJ");
                        JMSBXX.JMSXLH = reader.GetAttribute("JMSXLH");
                        JMSBXX.JMSSYR = reader.GetAttribute("JMSSYR");
                        JMSBXXList.Add(JMSBXX);
                    }
                }
            }
            reader.Close();
            #region 加密锁信息录入
            // These two lists are filled side by side, but each is deduplicated on its own later,
            // so their positions no longer line up.
            List<string> JMSHaoList = new List<string>();//符合要求的加密锁号列表——多个
            List<string> JMSSYRList = new List<string>();//加密锁使用人列表
            foreach (JMSBXX Item in JMSBXXList)
            {
                foreach (RJXX RJXXItem in RJXXList)
                {
                    // The else-if adds at most one entry per pair, even when both value pairs
                    // match. Duplicates from several BP records are removed after the loop.
                    if (LikeCompareForJMS(CharArray(RJXXItem.WJGHSJ), CharArray(Item.WJGHSJ)))
                    {
                        JMSHaoList.Add(Item.JMSXLH);
                        JMSSYRList.Add(Item.JMSSYR);
                    }
                    else if (LikeCompareForJMS(CharArray(RJXXItem.QDGHSJ), CharArray(Item.QDGHSJ)))
                    {
                        JMSHaoList.Add(Item.JMSXLH);
                        JMSSYRList.Add(Item.JMSSYR);
                    }
                }
            }
            // For example, serials ["S1","S2","S1"] become ["S1","S2"] and are joined as "S1;S2".
            // The key is added even when the list is empty, giving "".
            JMSHaoList = JMSHaoList.Distinct().ToList();
            string JMSHaoListStr = "";
            foreach (string Item in JMSHaoList)
            {
                JMSHaoListStr += Item + ";";
            }
            DicData.Add("JMSSBBH", JMSHaoListStr.TrimEnd(';'));
            JMSSYRList = JMSSYRList.Distinct().ToList();
            string JMSSYRListStr = "";
            foreach (string Item in JMSSYRList)
            {
                // Null or empty users are skipped. A null serial is not skipped, since it becomes
                // ";" in the join.
                if (string.IsNullOrEmpty(Item)) continue;
                JMSSYRListStr += Item + ";";
            }
            DicData.Add("JMSSYR", JMSSYRListStr.TrimEnd(';'));
            #endregion
            #region 硬锁相关信息录入
            List<string> YPList = new List<string>();
            foreach (var Item in YJXXList)
            {
                foreach (RJXX RJXXItem in RJXXList)
                {
                    if (LikeCompareForJMS(CharArray(RJXXItem.WJGHSJ), CharArray(Item.WJGHSJ)))
                    {
                        // The network, CPU and disk values are joined with the same ";" used
                        // between records, so a reader of JMMKXX cannot tell where one record ends
                        // from the separators alone.
                        YPList.Add(Item.WKDZ + ";" + Item.CPUXLH + ";" + Item.YPXLH);

                    }
                    else if (LikeCompareForJMS(CharArray(RJXXItem.QDGHSJ), CharArray(Item.QDGHSJ)))
                    {
                        YPList.Add(Item.WKDZ + ";" + Item.CPUXLH + ";" + Item.YPXLH);
                    }
                }
            }
            //加密模块信息
            YPList = YPList.Distinct().ToList();
            // TrimEnd strips every trailing ';', including ones left by empty final fields, not
            // only the last separator.
            string yplistStr = "";
            foreach (string item in YPList)
            {
                yplistStr += item + ";";
            }
            DicData.Add("JMMKXX", yplistStr.TrimEnd(';'));
            #endregion
            return DicData;
        }

        /// <summary>
        /// A pair matches when the two token lists share at least one element. For example, "a,b"
        /// against "b" gives ["a","b"] and ["b"], which intersect, so the result is true.
        /// </summary>
        private bool LikeCompareForJMS(List<string> strA, List<string> strB)
        {
            // Two single null-or-empty values would intersect with each other, so this guard makes
            // missing-on-both-sides count as no match.
            if (strA.Count == 1 && string.IsNullOrEmpty(strA[0]) && strB.Count == 1 && string.IsNullOrEmpty(strB[0])) return false;
            if (strA.Intersect(strB).ToList().Count > 0)
                return true;
            return false;
        }
        private List<string> CharArray(string str)
        {
            List<string> listResult = new List<string>();
            // Empty tokens are dropped, so "a," becomes ["a"], and "," gives an empty list that
            // can never match.
            if (str != null && str.Contains(','))
            {
                listResult = str.Split(',').Where(u => !string.IsNullOrEmpty(u)).ToList();
            }
            else
            {
                // A value without a comma, including null or "", is kept as one element. That is
                // the shape the guard in LikeCompareForJMS checks for.
                listResult.Add(str);
            }
            return listResult;
        }

        #endregion
    }
}
