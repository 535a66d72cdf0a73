/*
 * Computes an HMAC-SHA1 of UTF-8 text with a UTF-8 key and returns the 20-byte digest.
 */
using System.Security.Cryptography;
using System.Text;

namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class MDUtil
    {
        public static byte[] hmacSha1(string data, string key)
        {
            try
            {
                UTF8Encoding encoding = new UTF8Encoding();
                HMACSHA1 hmac = new HMACSHA1(encoding.GetBytes(key));
                return hmac.ComputeHash(encoding.GetBytes(data));
            }
            catch
            {
                // Any exception, for example from a null data or key, returns an empty array
                // instead of throwing.
                return (new byte[0]);
            }

        }
    }
}
