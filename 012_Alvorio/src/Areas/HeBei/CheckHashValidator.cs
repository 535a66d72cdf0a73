/*
 * Accepts an imported bill only when CheckHashQD.GetXmlFromFileNew, called with 1 and the Sixth
 * encryption generation, yields non-empty XML content; otherwise it returns the template error.
 */
using QingBiaoCore;
using Alvorio.ZTB.QingBiao.Common;

namespace Areas.HeBei
{
    /// <summary>
    /// 导入清单时，检测清单文件中的加密数据能否正确解析
    /// </summary>
    [AreaIdent("346", "DQHeBei", "", "3", "", "")]//346 dqdm
    class CheckHashValidator : ImportCheckBase
    {
        public override string QDImportCheck(string path, string type = "")
        {
            var getXmlContent = CheckHashQD.GetXmlFromFileNew(path, 1, CheckHashQD.EncryptGeneration.Sixth);
            if (string.IsNullOrEmpty(getXmlContent))
            {
                return "清单模板不正确";
            }
            return "";
        }
    }
}
