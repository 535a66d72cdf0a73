/*
 * Builds placeholder values for area 411 from an imported XML file. One forward pass collects
 * SCDWYJ rows, ProjectInfo elements whose InfoType is CompanyInfo, and JMSGH rows. A JMSGH or
 * SCDWYJ row is kept when its WJGHSJ or QDGHSJ comma list shares a value with any company record.
 * StringtoList splits those lists and IsContains tests for a common item. The kept values are
 * de-duplicated and joined with semicolons under three keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using RegistrationRecord = Alvorio.ZTB.QingBiao.DQImplementation.Hardware.EntityRecord;
using SubmissionRecord = Alvorio.ZTB.QingBiao.DQImplementation.Hardware.ItemRecord;
using ExemptionDeclaration = Alvorio.ZTB.QingBiao.DQImplementation.Hardware.ExemptionDeclaration;
using System.IO;
namespace Area411Import
{
    [AreaIdent("411", DQCAName = "", AreaName = "", WaterMarkType = "1", JAName = "", ToolType = "")]

    class SpecialKeyValueProvider : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// pPath is read as given, with no path resolution. The result always holds the same three
        /// keys; when nothing matches, each value is an empty string.
        /// </summary>
        public override Dictionary<string, string> GetSpecialKeyValue(string pPath)
        {

            var ljxx = new List<RegistrationRecord>();
            var jmsbxx = new List<ExemptionDeclaration>();
            var hsywxx = new List<SubmissionRecord>();
            Dictionary<string, string> specialKeyValue = new Dictionary<string, string>();

            XmlReader xReader = XmlReader.Create(pPath);
            while (xReader.Read())
            {
                if (xReader.NodeType == XmlNodeType.Element)
                {
                    // Elements without attributes are skipped. Attributes that are absent come
                    // back from GetAttribute as null.
                    if (xReader.Name == "SCDWYJ" && xReader.HasAttributes)
                    {
                        var item = new SubmissionRecord();
                        item.WJGHSJ = xReader.GetAttribute("WJGHSJ");
                        item.QDGHSJ = xReader.GetAttribute("QDGHSJ");
                        item.WKDZ = xReader.GetAttribute("WKDZ");
                        item.CPUXLH = xReader.GetAttribute("CPU");
                        item.YPXLH = xReader.GetAttribute("YPXLH");
                        hsywxx.Add(item);
                    }
                    if (xReader.Name == "ProjectInfo" && xReader.HasAttributes && xReader.GetAttribute("InfoType") == "CompanyInfo")
                    {
                        var item = new RegistrationRecord();
                        item.WJGHSJ = xReader.GetAttribute("WJGHSJ");
                        item.QDGHSJ = xReader.GetAttribute("QDGHSJ");
                        ljxx.Add(item);
                    }
                    if (xReader.Name == "JMSGH" && xReader.HasAttributes)
                    {
                        var item = new ExemptionDeclaration();
                        item.WJGHSJ = xReader.GetAttribute("WJGHSJ");
                        item.QDGHSJ = xReader.GetAttribute("QDGHSJ");
                        item.JMSXLH = xReader.GetAttribute("JMSXLH");
                        item.JMSSYR = xReader.GetAttribute("JMSSYR");
                        jmsbxx.Add(item);
                    }
                }
            }
            xReader.Close();
            var jmsxlh = new List<string>();
            var jmssyr = new List<string>();
            foreach (var jmsb in jmsbxx)
            {

                // A row is added once for each company record it matches, so duplicates are
                // expected and removed later. QDGHSJ is only compared when WJGHSJ has no overlap.
                foreach (var lj in ljxx)
                {
                    if (IsContains(StringtoList(lj.WJGHSJ), StringtoList(jmsb.WJGHSJ)))
                    {
                        jmsxlh.Add(jmsb.JMSXLH);
                        jmssyr.Add(jmsb.JMSSYR);
                    }
                    else if (IsContains(StringtoList(lj.QDGHSJ), StringtoList(jmsb.QDGHSJ)))
                    {
                        jmsxlh.Add(jmsb.JMSXLH);
                        jmssyr.Add(jmsb.JMSSYR);
                    }
                }
            }


            // Distinct keeps first-seen order, so ["A","B","A"] becomes "A;B".
            jmsxlh = jmsxlh.Distinct().ToList();
            var Temp = "";
            foreach (var it in jmsxlh)
            {
                // Null serials are not skipped: null + ";" adds an empty entry. For example,
                // [null,"B"] builds ";B;", which TrimEnd turns into ";B".
                Temp += it + ";";
            }
            specialKeyValue.Add("", Temp.TrimEnd(';'));

            jmssyr = jmssyr.Distinct().ToList();
            var Temp2 = "";
            foreach (var it in jmssyr)
            {
                // Unlike the serials, null or empty user names are left out.
                if (!string.IsNullOrEmpty(it))
                {
                    Temp2 += it + ";";
                }
            }
            specialKeyValue.Add("<#JMSSYR#>", Temp2.TrimEnd(';'));


            var NJXUHAO = new List<string>();


            foreach (var yj in hsywxx)
            {
                foreach (var lj in ljxx)
                {

                    if (IsContains(StringtoList(lj.WJGHSJ), StringtoList(yj.WJGHSJ)))
                    {
                        // Each entry joins the three hardware values with 、. A missing value
                        // leaves a gap, as in "X、、Y".
                        NJXUHAO.Add(yj.WKDZ + "、" + yj.CPUXLH + "、" + yj.YPXLH);

                    }
                    else if (IsContains(StringtoList(lj.QDGHSJ), StringtoList(yj.QDGHSJ)))
                    {
                        NJXUHAO.Add(yj.WKDZ + "、" + yj.CPUXLH + "、" + yj.YPXLH);

                    }
                    else
                    {
                        continue;
                    }

                }
            }
            NJXUHAO = NJXUHAO.Distinct().ToList();
            var Temp3 = "";
            foreach (var it in NJXUHAO)
            {
                Temp3 += it + ";";
            }
            specialKeyValue.Add("<#NJXUHAO#>", Temp3.TrimEnd(';'));
            return specialKeyValue;

        }
        /// <summary>
        /// Two lists that each hold only a single null or empty entry count as no match, so records
        /// that both lack the attribute are not paired. Otherwise any shared string matches:
        /// ["a","b"] against ["b"] gives true.
        /// </summary>
        private bool IsContains(List<string> ownerFile, List<string> sortFile)
        {
            if (ownerFile.Count == 1 && string.IsNullOrEmpty(ownerFile[0]) && sortFile.Count == 1 && string.IsNullOrEmpty(sortFile[0]))
            {
                return false;
            }
            if (ownerFile.Intersect(sortFile).ToList().Count > 0)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Only comma-separated input is split, with empty pieces dropped. Otherwise the raw value,
        /// even null or empty, becomes the single item. "a,,b" gives ["a","b"] and null gives
        /// [null]. Pieces are not trimmed, so "a, b" yields "a" and " b".
        /// </summary>
        private List<string> StringtoList(string str)
        {
            var list = new List<string>();
            if (str != null && str.Contains(','))
            {
                list = str.Split(',').Where(s => !string.IsNullOrEmpty(s)).ToList();
            }
            else
            {
                list.Add(str);
            }
            return list;
        }
    }
}
