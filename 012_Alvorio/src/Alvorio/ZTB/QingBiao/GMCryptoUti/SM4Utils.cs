/*
 * Decrypts SM4-CBC data with PKCS7 padding through BouncyCastle. The constructor turns the key and
 * IV into bytes once, by hex decoding or with the given encoding. Decrypt_CBCFJ then reads Base64,
 * decrypts it and decodes the plaintext with that same encoding.
 */
using System;
using System.Text;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace Alvorio.ZTB.QingBiao.GMCryptoUti
{
    /// <summary>
    /// 国密 SM4（CBC，PKCS7 填充）；密钥与向量为十六进制串（hexString）或按编码取字节
    /// </summary>
    public class SM4Utils
    {
        private readonly byte[] key;
        private readonly byte[] iv;
        private readonly Encoding encoding;

        public SM4Utils(string secretKey, string iv, bool hexString, Encoding encoding)
        {
            this.encoding = encoding;
            // hexString applies to both key and IV. SM4 uses a 16-byte key and block, so in hex
            // form each value is 32 characters.
            this.key = hexString ? Org.BouncyCastle.Utilities.Encoders.Hex.Decode(secretKey) : encoding.GetBytes(secretKey);
            this.iv = hexString ? Org.BouncyCastle.Utilities.Encoders.Hex.Decode(iv) : encoding.GetBytes(iv);
        }

        /// <summary>
        /// 解密 Base64 密文，返回明文
        /// </summary>
        public string Decrypt_CBCFJ(string cipherText)
        {
            // A new cipher is built on every call, so no cipher state carries over between
            // decryptions.
            PaddedBufferedBlockCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new SM4Engine()), new Pkcs7Padding());
            cipher.Init(false, new ParametersWithIV(new KeyParameter(key), iv));
            // Trim drops surrounding whitespace and line breaks before Base64 decoding. DoFinal
            // strips the PKCS7 padding and throws when that padding is invalid.
            byte[] plain = cipher.DoFinal(Convert.FromBase64String(cipherText.Trim()));
            return encoding.GetString(plain);
        }
    }
}
