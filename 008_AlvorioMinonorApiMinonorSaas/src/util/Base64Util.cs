/*
 * Converts text to and from Base64 using a character encoding named by the caller, and returns
 * null for null or empty input.
 */
using Alvorio.Minonor.Api.ztb.api.client.util;
using System;
using System.Text;

namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class Base64Util
    {
        /// <summary>
        /// 编码
        /// </summary>
        /// <param name="source"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string EncodeBase64(string source, string encoding)
        {
            string result = null;
            // Null and empty input both give null, not an empty string. For example,
            // EncodeBase64("", "utf-8") returns null.
            if (!string.IsNullOrEmpty(source))
            {
                // Encoding.GetEncoding throws for a name it does not know. Decode with the same
                // encoding name, or the text will not round-trip.
                byte[] bytes = Encoding.GetEncoding(encoding).GetBytes(source);
                result = Convert.ToBase64String(bytes);
            }
            return result;
        }

        /// <summary>
        /// 解码
        /// </summary>
        /// <param name="s"></param>
        /// <param name="encoding"></param>
        /// <returns></returns>
        public static string DecodeBase64(string s, string encoding)
        {
            string result = null;
            if (!string.IsNullOrEmpty(s))
            {
                // Throws FormatException when s is not valid Base64.
                byte[] bytes = Convert.FromBase64String(s);
                result = Encoding.GetEncoding(encoding).GetString(bytes);
            }
            return result;
        }
    }
}
