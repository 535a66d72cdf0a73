/*
 * Area 556's validator. On import it checks that the file's list version equals the version
 * required by the context. For PDF conversion it uses either a hand-set area path on the context
 * or reflection on a caller-supplied type. QDVersionProvider reads the version, and a mismatch
 * returns a message built from both versions.
 */
using System;
using Bootstrap;
using System.Data;
using System.Text;
using System.Reflection;
using System.Windows.Forms;

using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao;
using QingBiaoCore;
using Alvorio.ZTB.QingBiao.Properties;

namespace AreaValidation556
{
    /// <summary>
    /// 区域认识
    /// </summary>
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("556", "", "", "", "", "")]
    class AreaVersionValidator : ImportCheckBase
    {
        /// <summary>
        /// 全局纯托管字符串变更为非托管字符串
        /// </summary>
        /// <param name="p0">托管字符串</param>
        /// <returns>非托管字符串</returns>
        [System.Runtime.InteropServices.DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string p0);
        /// <summary>
        /// 导入前文件校验
        /// </summary>
        public override string QDImportCheck(string o, string s = "")
        {
            string ck = "";
            string version = "";
            // The required version comes from the shared context.
            string gmversion = context.ZBQDVersion;
            QDVersionProvider byjg = new QDVersionProvider();

            // The returned value, not the out parameter, is what gets compared with the required
            // version.
            string result = byjg.GetQDVersion(o, out version, TBContext.Econ.TB);
            if (result != gmversion)
            {
                // For example, a file returning "2.0" against a required "3.0" yields the table
                // text with "2.0" and "3.0" inserted in that order.
                ck = StringLookup.StringTable.GetString(18932) + result + StringLookup.StringTable.GetString(18966) + gmversion + StringLookup.StringTable.GetString(19004);
            }

            return ck;
        }

        /// <summary>
        /// 转成PDF
        /// </summary>
        public override void ConvertXML2PDF(object o, Type s, string ag, string ah, string ai, string aj, string ak, string al, string am, String[] an = null)
        {
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                QingBiaoInfo info;
                // For this one am value, ak is replaced by a table entry and am is passed where
                // other calls pass XSDCheckArea. The first element of an is forwarded, or null
                // when an is null.
                if (am == StringLookup.StringTable.GetString(19038))
                {
                    info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, ag, ah, ai, aj, StringLookup.StringTable.GetString(7188), al, am, StringLookup.StringTable.GetString(8156), an == null ? null : an[0], "", 12000);
                }
                else
                {
                    // All other am values use the standard arguments, with context.XSDCheckArea.
                    info = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath, ag, ah, ai, aj, ak, al, context.XSDCheckArea, StringLookup.StringTable.GetString(8156), "", "", 12000);
                }
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
            }
            else
            {
                // Without a hand-set path, a method with eight string parameters is looked up by a
                // table name on the supplied type. If it is missing, the same name with five
                // arguments is used.
                var cs = s.GetMethod(StringLookup.StringTable.GetString(8128), new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
                if (cs != null)
                {
                    cs.Invoke(o, new object[] { StringLookup.StringTable.GetString(8156), ag, ah, ai, aj, ak, al, am });
                }
                else
                {
                    cs = s.GetMethod(StringLookup.StringTable.GetString(8128));
                    cs.Invoke(o, new object[] { StringLookup.StringTable.GetString(8156), ag, ah, ai, aj });
                }
            }
        }
    }
}
