/*
 * Builds an access token of the form appKey@signature@date. When params is not empty, a fourth
 * part is added from DESUtil.encrypt. The date part is a Unix time five minutes ahead, URL-encoded
 * and then Base64-encoded, and the signature is an HMAC-SHA1 of that date part keyed with
 * appSecret.
 */
using System;
using Newtonsoft.Json;
using System.Dynamic;
using System.Web;
using System.Text;
using Alvorio.Minonor.Api.MinonorSaas.SaaSEnum;

namespace Alvorio.Minonor.Api.MinonorSaas.util
{
    public class TokenUtil
    {
        public static string createToken(string appKey, string appSecret, string @params)
        {
            if (String.IsNullOrEmpty(appKey) || String.IsNullOrEmpty(appSecret))
            {
                // The message text is passed as ArgumentNullException's paramName argument.
                throw new ArgumentNullException("appKey或appSecret不能为空");
            }
            //获取时间
            string sDate = (GetCurrentTimeUnix(5)).ToString();
            string version = "";
            try
            {
                UTF8Encoding encoding = new UTF8Encoding();
                // URL encoding leaves digits unchanged, so date is just the Base64 of the decimal
                // seconds.
                string encryptDate = HttpUtility.UrlEncode(sDate, encoding);
                string date = Convert.ToBase64String(encoding.GetBytes(encryptDate));
                byte[] stringBytes = MDUtil.hmacSha1(date, appSecret);
                // "+" and "/" become "-" and "_", while any trailing "=" padding stays. If MDUtil
                // fails, its empty digest makes sig an empty string.
                string sig = Convert.ToBase64String(stringBytes).Replace('+', '-').Replace('/', '_');

                version = appKey + "@" + sig + "@" + date;
                if (!String.IsNullOrEmpty(@params))
                {
                    version = version + "@" + DESUtil.encrypt(@params);
                }
            }
            catch (Exception e)
            {
                // Wraps any failure, including one from DESUtil.encrypt, and keeps the cause as
                // the inner exception.
                throw new Exception("createToken error", e);
            }
            return version;
        }


        /// <summary>
        /// 获得当前时间unix的时间戳
        /// </summary>
        /// <param name="addMinutes"></param>
        /// <returns></returns>
        static long GetCurrentTimeUnix(double addMinutes = 5)
        {
            // For example, 90 seconds after the epoch plus the 5 added minutes gives 390.
            TimeSpan cha = (DateTime.UtcNow.AddMinutes(addMinutes) - new System.DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            long t = (long)cha.TotalSeconds;
            return t;
        }



    }
}
