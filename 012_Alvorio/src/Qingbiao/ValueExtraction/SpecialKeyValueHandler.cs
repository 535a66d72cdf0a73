/*
 * Reads a clearing XML and returns a dictionary with the single key "MaxPrice". The root must be
 * CheckSet; when its NeedBj equals "是", the value is the PeakPrice of the first PlanItem under a
 * PlanItemList, and otherwise it is "0".
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using System.Windows.Forms;
using System.Xml.Schema;
using System.Windows.Forms.VisualStyles;
using QingBiaoCore;

namespace QingBiao.ValueExtraction
{
    /// <summary>
    /// 贵州 
    /// </summary>
    [AreaIdent("509", "", "", "1", "", "")]
    class SpecialKeyValueHandler : ImportCheckBase
    {

        /// <summary>
        /// 取得清标XML中的特殊信息
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public override Dictionary<string, string> GetSpecialKeyValue(string p)
        {
            Dictionary<string, string> keyValue = new Dictionary<string, string>();
            decimal decj = 0;
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(p);
            if (doc.SelectSingleNode("CheckSet").Attributes["NeedBj"].Value.Equals("是"))
            {
                // Convert.ToDecimal uses the current culture, and a missing PlanItem or PeakPrice
                // throws.
                decj = Convert.ToDecimal(doc.SelectSingleNode("//PlanItemList/PlanItem").Attributes["PeakPrice"].Value);
            }

            keyValue.Add("MaxPrice", decj.ToString());
            return keyValue;

        }
    }
}
