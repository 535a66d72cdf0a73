// Stands in for the outside library Gmcc.Gc.Encryption (not served), with the members QuaroNex's PostUrlHelper
// calls by reflection: HttpsUtil.HttpsRSAUtil(data, publicKey) and SM3Util (Update, DigestSize, DoFinal).
// Real RSA (PKCS#1 v1.5, block by block, Base64 out) and real SM3, both from BouncyCastle.
// The public key is taken as PEM or Base64 (X.509 SubjectPublicKeyInfo) text, or as the name of a file holding
// it beside this DLL (the caller's key "YOUR_PUBLIC_KEY" is such a name; the ComponentPlatform stand-in writes it).
using System;
using System.IO;
using System.Linq;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Digests;
using Org.BouncyCastle.Crypto.Encodings;
using Org.BouncyCastle.Crypto.Engines;
using Org.BouncyCastle.Security;

namespace Gmcc.Gc.Encryption.util
{
    public static class HttpsUtil
    {
        public static string HttpsRSAUtil(string data, string publicKey)
        {
            string keyFile = Path.Combine(Path.GetDirectoryName(typeof(HttpsUtil).Assembly.Location), publicKey);
            string key = File.Exists(keyFile) ? File.ReadAllText(keyFile) : publicKey;
            key = string.Concat(key.Split('\n').Where(l => !l.StartsWith("-----")).Select(l => l.Trim()));
            IAsymmetricBlockCipher rsa = new Pkcs1Encoding(new RsaEngine());
            rsa.Init(true, PublicKeyFactory.CreateKey(Convert.FromBase64String(key)));
            byte[] plain = System.Text.Encoding.UTF8.GetBytes(data);
            MemoryStream output = new MemoryStream();
            for (int i = 0; i < plain.Length; i += rsa.GetInputBlockSize())
            {
                byte[] block = rsa.ProcessBlock(plain, i, Math.Min(rsa.GetInputBlockSize(), plain.Length - i));
                output.Write(block, 0, block.Length);
            }
            return Convert.ToBase64String(output.ToArray());
        }
    }

    public class SM3Util
    {
        private readonly SM3Digest digest = new SM3Digest();

        public void Update(byte[] input, int offset, int length) { digest.BlockUpdate(input, offset, length); }

        public int DigestSize() { return digest.GetDigestSize(); }

        public int DoFinal(byte[] output, int offset) { return digest.DoFinal(output, offset); }
    }
}
