/*
 * Registers an import check for the area identified by its AreaIdent attribute. The check reads a
 * hash value from the imported file through CheckHashSL and reports lookup message 6162 when no
 * value is found.
 */
using QingBiaoCore;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.DQImplementation._210;

namespace QingBiao.HashValidation
{
    /// <summary>
    /// 电脑签章-滇子资格审查类型用
    /// </summary>
    [AreaIdent("210", "DQHNGGZY", "", "3", "", "")]
    class HashSLChecker : ImportCheckBase
    {

        /// <summary>
        /// 电脑签章类型检测!!
        /// </summary>
        public override string QDImportCheck(string path, string XMType="")
        {
            string checkMessage = "";
            CheckHashSL ss = new CheckHashSL();
            // A null or empty result from GetXmlFromFileNew6 with argument 1 counts as a failed
            // check. Any non-empty value leaves the returned message empty.
            string hashValue = ss.GetXmlFromFileNew6(path, 1);
            if (string.IsNullOrEmpty(hashValue))
            {
                checkMessage = StringLookup.StringTable.Get(6162);
            }
            return checkMessage;
        }
    }
}
