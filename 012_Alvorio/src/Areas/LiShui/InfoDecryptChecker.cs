/*
 * Checks that the bill's digital signature digest decodes through the native InfoDecrypt library.
 * The path is first mapped with ComFunction.GetEconTBFile using context.QDType. The 摘要结果 attribute
 * of the first 清单数字签名 element is then read and passed to EptPcInfoDecryptStr, which writes into a
 * 1024-byte buffer and returns a count. A count of -1 or an empty decoded UTF-8 string marks the
 * bill as illegal. An empty return string means it passed.
 */
using QingBiaoCore;
using System.Data;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;

namespace Areas.LiShui
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("359", "", "DQLiShui", "", "", "")]//359 dqdm 丽水
    class InfoDecryptChecker : ImportCheckBase
    {
        [DllImport("InfoDecrypt.dll", EntryPoint = "EptPcInfoDecryptStr")]
        private static extern int EptPcInfoDecryptStr([MarshalAs(UnmanagedType.LPStr)]string str, byte[] resultInfo);
        public override string QDImportCheck(string path, string type = "")
        {
            string QMData = "";
            string strError = "";
            // context.QDType goes through Convert.ToInt32 and is cast to EconType; a value that
            // cannot be converted throws here, before the try.
            path = Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile((Alvorio.ZTB.QingBiao.Common.TBContext.EconType)System.Convert.ToInt32(context.QDType), path, Alvorio.ZTB.QingBiao.Common.TBContext.Econ.TB);
            try
            {
                XmlReader r = XmlReader.Create(path);
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element && r.Name.Equals("清单数字签名"))
                    {
                        QMData = r.GetAttribute("摘要结果");
                        break;
                    }
                }
                r.Close();
            }
            catch
            {
                // Any read failure returns at once, so the native call never runs on a file that
                // could not be read.
                return "数字签名不存在或已被损坏";
            }

            // count is used as the byte length when decoding, so a count of 0 gives an empty
            // string and is rejected just like -1.
            byte[] resultinfo = new byte[1024];
            int count = EptPcInfoDecryptStr(QMData, resultinfo);

            if (count == -1)
            {
                strError = "清单非法";
                return strError;
            }
            if (string.IsNullOrEmpty(Encoding.UTF8.GetString(resultinfo, 0, count)))
            {
                strError = "清单非法";
            }
            return strError;
           
        }
    }
}
