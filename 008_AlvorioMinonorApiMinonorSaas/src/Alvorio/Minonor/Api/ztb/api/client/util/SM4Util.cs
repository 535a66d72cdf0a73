/*
 * Encrypts and decrypts byte arrays with SM4 in CBC mode with PKCS7 padding through BouncyCastle.
 * Both public methods call one transform, which builds a fresh cipher on each call, so nothing is
 * shared between calls.
 */
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Crypto.Modes;
using Org.BouncyCastle.Crypto.Paddings;
using Org.BouncyCastle.Crypto.Parameters;

namespace Alvorio.Minonor.Api.ztb.api.client.util
{
    /// <summary>
    /// SM4 in CBC mode with PKCS7 padding; key and iv are 16 bytes (DCCryptoUtil.getKeyByte pads them).
    /// </summary>
    public class SM4Util
    {
        public static byte[] Encrypt_Cbc_Padding(byte[] data, byte[] key, byte[] iv)
        {
            return transform(SM4ManagedTransformMode.Encrypt, data, key, iv);
        }

        public static byte[] Decrypt_Cbc_Padding(byte[] data, byte[] key, byte[] iv)
        {
            return transform(SM4ManagedTransformMode.Decrypt, data, key, iv);
        }

        private static byte[] transform(SM4ManagedTransformMode mode, byte[] data, byte[] key, byte[] iv)
        {
            IBufferedCipher cipher = new PaddedBufferedBlockCipher(new CbcBlockCipher(new SM4Engine()), new Pkcs7Padding());
            // true selects encryption. The key must be 16 bytes and the iv one block of 16 bytes,
            // or initialisation throws.
            cipher.Init(mode == SM4ManagedTransformMode.Encrypt, new ParametersWithIV(new KeyParameter(key), iv));
            // Encrypting pads to a whole block: 5 bytes give 16 and 16 bytes give 32. Decrypting
            // with a wrong key or iv usually fails the padding check and throws.
            return cipher.DoFinal(data);
        }
    }
}
