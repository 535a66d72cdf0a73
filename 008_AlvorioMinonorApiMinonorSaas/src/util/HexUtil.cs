/*
 * Converts between byte arrays and hex strings using two methods with the same name. The argument
 * type picks the direction: a byte[] gives upper-case hex, and a string gives bytes.
 */
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class HexUtil
    {
        /// <summary>
        /// byte数组 转 for 数组[0,1,2,255] --》 "0E12FF"
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static string ByteArrayToHexString(byte[] data)
        {
            string hexString = "";
            // Null data gives an empty string.
            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    // "X2" writes two upper-case digits per byte. For example, 14 gives "0E" and
                    // 255 gives "FF".
                    hexString += data[i].ToString("X2");
                }
            }
            
            return hexString;

        }

        /// <summary>
        /// 十六进制字符串 转 byte数组 "0E12FF" --》 [14,18,255]
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static byte[] ByteArrayToHexString(String hexString)
        {
            // There is no null check and no "0x" stripping. An odd length ignores the last
            // character, and a non-hex pair throws FormatException.
            byte[] ret = new byte[hexString.Length / 2];
            for (int i = 0; i < ret.Length; i++)
            {
                //https://msdn.microsoft.com/en-us/library/system.convert.toint32%28v=vs.71%29.aspx
                int converint = Convert.ToInt32(hexString.Substring(i * 2, 2), 16);
                ret[i] = (byte)converint;
            }
            return ret;
            
        }

    }
}
