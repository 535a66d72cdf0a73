/*
 * Builds auth tokens of the form appKey@signature@timestamp@encrypt. The timestamp is a future
 * Unix time, and the signature is the Base64 of what MDUtil.hmacSha1 returns for that timestamp
 * text and the app secret. A secret can be passed in or looked up in a shared static map keyed by
 * appKey, which HttpUtil4Api fills from its configuration. The shorter createToken overloads chain
 * into the four-argument one, passing null for the arguments they omit.
 */
using Alvorio.Minonor.Api.MinonorSaas.util;
using System;
using System.Collections.Generic;
using System.Text;

namespace Alvorio.Minonor.Api.ztb.api.client.token
{
    public class TokenUtils
    {
        /// <summary>
        /// Shared appKey-to-secret store. getMap hands out this same instance, so callers add to it
        /// directly, and createToken reads it only when no secret is passed.
        /// </summary>
        private static readonly Dictionary<String, String> MAP = new Dictionary<String, String>();

        public static Dictionary<String, String> getMap()
        {
            return MAP;
        }

        /**
     * 创建token
     *
     * @param appKey
     * @return
     */
        public static String createToken(String appKey)
        {
            return createToken(appKey, null, null);
        }

        /**
   * 创建token
   *
   * @param appKey
   * @param timeOutExt
   * @param paramstr
   * @return
   */
        public static String createToken(String appKey, object timeOutExt, String paramstr)
        {
            return createToken(appKey, timeOutExt, paramstr, null);
        }

        /// <summary>
        /// Default minutes added to the current time when timeOutExt is null. It is shared by all
        /// calls.
        /// </summary>
        private static int timeOut = 60;

        private static readonly String FLAG = "encrypt";

        public static String createToken(String appKey, object timeOutExt, String paramstr, String appSecret)
        {
            String token = null;
            // With no secret passed, MAP must contain appKey, otherwise the indexer throws
            // KeyNotFoundException. A null or empty secret, whether passed in or found, yields no
            // token, and the method returns null.
            if (appSecret == null)
            {
                appSecret = MAP[appKey];
            }
            // timeOutExt must be a boxed int, because the cast unboxes it; any other type throws
            // InvalidCastException.
            int timeOut = timeOutExt == null ? TokenUtils.timeOut : (int)timeOutExt;
            if (!String.IsNullOrEmpty(appSecret))
            {
                // Example: with 60 minutes and a current Unix time of 1000000000, now is
                // "1000003600". URL-encoding leaves the digits unchanged, and Base64 turns it into
                // "MTAwMDAwMzYwMA==".
                String now = GetCurrentTimeUnix(timeOut).ToString();
                UTF8Encoding coding = new UTF8Encoding();
                String utf8timstr = System.Web.HttpUtility.UrlEncode(now, coding);
                String timeMD64 = Convert.ToBase64String(coding.GetBytes(utf8timstr));
                byte[] digest = MDUtil.hmacSha1(timeMD64, appSecret);
                String digestMD64 = Convert.ToBase64String(digest);
                // Swapping '+' and '/' gives the URL-safe Base64 alphabet. Any '=' padding stays.
                digestMD64 = digestMD64.Replace('+', '-');
                digestMD64 = digestMD64.Replace('/', '_');

                token = appKey + "@" + digestMD64 + "@" + timeMD64 + "@" + FLAG;
            }
            return token;
        }

        /// <summary>
        /// 获取当前时间戳
        /// </summary>
        /// <param name="addMinutes">默认加5分钟过期，单位分钟</param>
        /// <returns></returns>
        public static long GetCurrentTimeUnix(double addMinutes = 5)
        {
            // Seconds since the Unix epoch, shifted forward by addMinutes. The cast truncates
            // fractions; for example, addMinutes 5 adds 300 seconds.
            TimeSpan cha = (DateTime.UtcNow.AddMinutes(addMinutes) - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc));
            long t = (long)cha.TotalSeconds;
            return t;
        }
    }
}
