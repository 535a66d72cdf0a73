/*
 * Wraps SM4Util.Encrypt_Cbc_Padding and Decrypt_Cbc_Padding for strings. Text goes in as UTF-8
 * bytes, and getKeyByte zero-pads or cuts the key and IV to 16 bytes. Ciphertext travels as hex:
 * doSm4Encrypt returns upper-case hex through HexUtil, and doSm4EncryptJson returns lower-case hex
 * inside a JSON wrapper. getSm4decrypt turns either hex form back into text, and
 * getSm4DecryptSecretJson decrypts using the class's own key and IV fields.
 */
using Alvorio.Minonor.Api.ztb.api.client.util;
using System;
using System.Text;

namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class DCCryptoUtil
    {
        private static readonly string patternstr = @"\{""data"":""\w+"",""mode"":""\w+/\w+"",""type"":""\w+""\}";
        private static readonly string basekey = "YOUR_SM4_KEY";
        private static readonly string basesecret = "YOUR_SM4_SECRET";

        /// <summary>
        /// Empty org or key throws, but iv is not checked. A null iv reaches getKeyByte, which then
        /// returns null.
        /// </summary>
        public  static string doSm4Encrypt(string org, string key, string iv)
        {
            if (string.IsNullOrEmpty(org)){
                throw new Exception("加密缺少原文");
            }
            if (string.IsNullOrEmpty(key))
            {
                throw new Exception("加密缺少秘钥");
            }

            // The key and IV are each normalised to 16 bytes. For example, a 5-byte key gains 11
            // trailing zero bytes.
            byte[] encryptedByte = SM4Util.Encrypt_Cbc_Padding(Encoding.UTF8.GetBytes(org),getKeyByte(key), getKeyByte(iv));
            return HexUtil.ByteArrayToHexString(encryptedByte);
        }
        /// <summary>
        /// org must be hex, such as the output of doSm4Encrypt. HexUtil's string overload parses it
        /// and accepts either case, so the data value from doSm4EncryptJson also decrypts here.
        /// </summary>
        public static string getSm4decrypt(string org,string key,string iv)
        {
            if (string.IsNullOrEmpty(org))
            {
                throw new Exception("缺少加密原文");
            }

            if (string.IsNullOrEmpty(key))
            {
                throw new Exception("缺少加密秘钥");
            }
            // Decrypted bytes are read as UTF-8. A non-hex org makes Convert.ToInt32 throw
            // FormatException.
            return Encoding.UTF8.GetString(SM4Util.Decrypt_Cbc_Padding(HexUtil.ByteArrayToHexString(org), getKeyByte(key), getKeyByte(iv)));
        }

        public static string getSm4DecryptSecretJson( string org)
        {
            if (string.IsNullOrEmpty(org))
            {
                throw new Exception("缺少加密原文");
            }


            // Uses basekey and basesecret as the key and IV, so only text encrypted with those
            // same values decrypts here.
            return getSm4decrypt(org, basekey,basesecret );
        }


        /// <summary>
        /// On any exception, such as the ArgumentNullException that Encoding.UTF8.GetBytes raises
        /// for a null string, this prints the stack trace to the console and returns null instead
        /// of throwing.
        /// </summary>
        public static byte[] getKeyByte(String key)
        {
            try
            {
                return getKeyByte(Encoding.UTF8.GetBytes(key));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
            }
            return null;
        }

        public static string doSm4EncryptJson(string org,string key, string iv)
        {
            if (StringUtil.isBlank(org))
            {
                throw new Exception("加密缺少原文");
            }
            if (StringUtil.isBlank(key))
            {
                throw new Exception("加密缺少秘钥");
            }
            byte[] encryptedByte = SM4Util.Encrypt_Cbc_Padding(Encoding.UTF8.GetBytes(org), getKeyByte(key), getKeyByte(iv));

            // This gives lower-case hex, unlike doSm4Encrypt's upper-case output.
            string sm4Str = ByteToHexString(encryptedByte);

            // Built by string concatenation. The hex uses only 0-9 and a-f, so it needs no JSON
            // escaping, and mode and type are fixed text.
            return "{\"data\":\""+ sm4Str + "\",\"mode\":\"SM4/CBC_PKCS5PADDING\",\"type\":\"EPGM_0\"}";

        }



        /// <summary>
        /// 秘钥byte数组 补零或截取为16字节
        /// </summary>
        /// <param name="keybyte"></param>
        /// <returns></returns>
        public static byte[] getKeyByte(byte[] keybyte)
        {
           byte[] newkeybyte = new byte[16];
            // A null array throws NullReferenceException here.
            int k = keybyte.Length;
            if (k==16)
            {
                // Returns the caller's own array, not a copy, so later changes to that array
                // change the key.
                return keybyte;
            }
            else
            {
                // A positive addnum pads: 3 bytes give addnum 13, and bytes 3 to 15 stay zero.
                // Otherwise only the first 16 bytes are kept, so a 20-byte key loses its last 4.
                int addnum = 16 - k;
                if (addnum > 0)
                {
                    //https://docs.microsoft.com/zh-cn/dotnet/api/system.array.copy?redirectedfrom=MSDN&view=netcore-3.1#System_Array_Copy_System_Array_System_Array_System_Int64_System_Array_System_Int64_System_Int64_
                    Array.Copy(keybyte,0,newkeybyte,0,k);
                    for (int i = 0; i < addnum; i++)
                    {
                        newkeybyte[i + k] = 0;
                    }
                }
                else
                {
                    Array.Copy(keybyte, 0, newkeybyte, 0, 16);
                }
                return newkeybyte;
            }
        }

        public static byte[] ByteArrayToHexString(String hexString)
        {
            String tmpHex = hexString;
            // Removes every "0x" anywhere in the string, not only a leading one. "0x0e12ff"
            // becomes "0e12ff" and then [14,18,255].
            hexString = hexString.Replace("0x", "");
            byte[] ret;
            if (hexString != "")
            {
                // An odd length drops the last character. For example, "abc" gives the single byte
                // 0xab.
                ret = new byte[hexString.Length / 2];
                for (int i = 0; i < ret.Length; i++)
                {
                    //https://msdn.microsoft.com/en-us/library/system.convert.toint32%28v=vs.71%29.aspx
                    int converint = Convert.ToInt32(hexString.Substring(i * 2, 2), 16);
                    ret[i] = (byte)converint;
                }
            }
            else
            {
                // An empty string, or one made only of "0x", gives an empty array.
                ret = new byte[0];
            }
            return ret;

        }
        /// <summary>
        /// byte数组 转 小写十六进制字符串 [14,18,255] --》 "0e12ff"
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string ByteToHexString(byte[] bytes)
        {
            StringBuilder hexString = new StringBuilder();
            // Null or empty input gives an empty string.
            if (bytes != null && bytes.Length != 0)
            {
                foreach (byte b in bytes)
                {
                    //https://docs.microsoft.com/zh-cn/dotnet/standard/base-types/how-to-convert-between-hexadecimal-strings-and-numeric-types
                    hexString.Append(b.ToString("x2"));
                }
            }

            return hexString.ToString();
        }
    }
}
