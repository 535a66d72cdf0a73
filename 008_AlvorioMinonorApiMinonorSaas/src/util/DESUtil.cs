/*
 * Encrypts strings with DES into uppercase hex, and decrypts such hex back, converting text and
 * bytes with GB2312. The key's bytes serve as both key and IV. The one-argument overloads pass the
 * class's default key on, so matching keys round-trip.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class DESUtil
    {
        private static readonly Encoding encode = Encoding.GetEncoding("GB2312");
        private static string strDefaultKey = "CHANGEME";

        public static string decrypt(string data)
        {
            return decrypt(data, strDefaultKey);
        }

        public static string decrypt(string data, string key) {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();

            //need to convert hex to bytes
            byte[] inputByteArray = new byte[data.Length / 2];
            // Two hex digits make one byte, so an odd-length input drops its last digit: "0A1"
            // yields the single byte 0x0A. A non-hex pair throws.
            for (int x = 0; x < data.Length / 2; x++)
            {
                int i = (Convert.ToInt32(data.Substring(x * 2, 2), 16));
                inputByteArray[x] = (byte)i;
            }
            // DES needs exactly 8 key bytes, so the key must encode to 8 GB2312 bytes or this
            // assignment throws.
            DES.Key = encode.GetBytes(key);
            DES.IV = encode.GetBytes(key);
            using (MemoryStream ms = new MemoryStream())
            {
                CryptoStream cs = new CryptoStream(ms, DES.CreateDecryptor(), CryptoStreamMode.Write);
                cs.Write(inputByteArray, 0, inputByteArray.Length);
                // Input whose length isn't a multiple of 8 bytes fails when the final padded block
                // is processed here.
                cs.FlushFinalBlock();
                return encode.GetString(ms.ToArray());
            }
        }

        public static string encrypt(string data)
        {
            return encrypt(data, strDefaultKey);
        }

        public static string encrypt(string data, string key)
        {
            DESCryptoServiceProvider DES = new DESCryptoServiceProvider();
            byte[] inputByteArray = encode.GetBytes(data);
            DES.Key = encode.GetBytes(key);
            DES.IV = encode.GetBytes(key);

            using (MemoryStream ms = new MemoryStream())
            {
                using (CryptoStream cs = new CryptoStream(ms, DES.CreateEncryptor(), CryptoStreamMode.Write))
                {
                    cs.Write(inputByteArray, 0, inputByteArray.Length);
                    cs.FlushFinalBlock();

                    StringBuilder result = new StringBuilder();
                    // Each byte becomes two uppercase hex digits, and padding rounds up to 8-byte
                    // blocks, so 5 input bytes give 16 characters.
                    foreach (byte b in ms.ToArray())
                        result.AppendFormat("{0:X2}", b);
                    return result.ToString();
                }
            }
        }
    }
}
