/*
 * Triple DES string encryption. Create derives a 16-byte key from the MD5 of the key text's UTF-8
 * bytes and sets ECB mode with PKCS7 padding. EncryptString goes UTF-8, then encrypt, then Base64,
 * and DecryptString reverses those steps, so both sides must use the same key text.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace AlvorioWinLib.Common
{
    /// <summary>
    /// 3DES 加解密：密钥取 key 文本的 MD5（16 字节），ECB/PKCS7，密文为 Base64
    /// </summary>
    public class Trip3DES
    {
        public string EncryptString(string value, string key)
        {
            using (ICryptoTransform t = Create(key).CreateEncryptor())
            {
                byte[] data = Encoding.UTF8.GetBytes(value);
                return Convert.ToBase64String(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        public string DecryptString(string value, string key)
        {
            using (ICryptoTransform t = Create(key).CreateDecryptor())
            {
                byte[] data = Convert.FromBase64String(value);
                // Text that is not valid Base64 throws FormatException. A wrong key typically
                // fails the padding check with CryptographicException.
                return Encoding.UTF8.GetString(t.TransformFinalBlock(data, 0, data.Length));
            }
        }

        private static TripleDES Create(string key)
        {
            TripleDES des = TripleDES.Create();
            using (MD5 md5 = MD5.Create())
                des.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(key));
            des.Mode = CipherMode.ECB;
            des.Padding = PaddingMode.PKCS7;
            return des;
        }
    }
}
