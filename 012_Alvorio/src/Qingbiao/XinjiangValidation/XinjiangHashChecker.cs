/*
 * Registers an import check for the area identified by its AreaIdent attribute. It returns message
 * 6162 when CheckHashQD, using the Fifth encryption generation, reads no hash from the file, and
 * an empty string otherwise.
 */
using QingBiaoCore;
using Alvorio.ZTB.QingBiao.Common;

namespace QingBiao.XinjiangValidation
{
    /// <summary>
    /// 电脑签章-滇子资格审查类型用
    /// </summary>
    [AreaIdent("210", "DQXinJiangNew", "", "3", "", "")]
    class XinjiangHashChecker : ImportCheckBase
    {  
        public override string QDImportCheck(string path, string XMType="")
        {
            string checkMessage = "";
            string hashValue = CheckHashQD.GetXmlFromFileNew(path, 1, CheckHashQD.EncryptGeneration.Fifth);
            if (string.IsNullOrEmpty(hashValue))
            {
                checkMessage = StringLookup.StringTable.Get(6162);
            }
            return checkMessage;
        }
        
    }
}
