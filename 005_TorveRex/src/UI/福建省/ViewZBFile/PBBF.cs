/*
 * Turns a stored evaluation-method code into its Chinese display name by overriding ChangePBBFData
 * from the inherited PBBF view.
 */
using System.Windows.Forms;
using TorveRex.UI;
using TorveRex.Bizlogic;
using AlvorioWinLib.Common;
using TorveRex.Bizlogic.Common;

namespace TorveRex.UI.福建省.ViewZBFile
{
    public class PBBF : LorroLin.ViewZBFile.PBBF
    {
        protected override string ChangePBBFData(string OldData)
        {


            // Several codes share one name: "bzbZHPG", "ZZZHPGF" and "SMZHPGF" all give "综合评估法",
            // and "ZZSJCQ" and "SMSJCQF" give the same random-draw name. A code not listed,
            // including null, is returned unchanged.
            switch (OldData)
            {
                case "bzbZHPG":
                    return "综合评估法";
                case "FJSZSJCQ":
                    return "房建随机抽取法";
                case "GLJLSJCQ":
                    return "公路监理随机抽取法";
                case "ZZZHPGF":
                    return "综合评估法";

                case "ZZJLJT":
                    return "漳州监理交通";
                case "ZZJLSJCQ":
                    return "监理随机抽取";
                case "ZZJLSL":
                    return "漳州监理水利";
                case "ZZJLZHPG":
                    return "监理综合评估（房建市政）";
                case "ZZHWZH":
                    return "漳州电梯综合";
                case "ZZSJCQ":
                    return "合理造价区间随机抽取中标人办法";
                case "ZZSJCQF":
                    return "经评审的最低投标价中标（k值）";
                case "ZZZDJ":
                    return "经评审的最低投标价中标法";
                case "ZZJTZDJ":
                    // This name ends with a space, so callers comparing it exactly must include
                    // that space.
                    return "漳州施工交通经评审的最低投标价中标法 ";
                case "ZZJTZDJKZ":
                    return "漳州施工交通经评审的最低投标价（K值）中标法";
                case "ZZJTZHPG":
                    return "漳州交通综合评估法";
                case "ZZSLZDJ":
                    return "漳州施工水利经评审的最低投标价中标法";
                case "ZZSLZDJKZ":
                    return "漳州施工水利经评审的最低投标价（K值）中标法";
                case "ZZSLZHPG":
                    return "漳州水利综合评估法";
                case "SMSJCQF":
                    return "合理造价区间随机抽取中标人办法";
                case "SMZDJ":
                    return "经评审的最低投标价中标法";
                case "SMZHPGF":
                    return "综合评估法";
                case "ZZKCZH": return "漳州勘察综合评估法";
                case "ZZHWDJ": return "漳州货物低价中标法";
                case "ZZJCDJ": return "检测类经评审的最低投标价格法";
                default:
                    return OldData;
            }
        }
    }
}
