using System;

namespace Alvorio.Minonor.Api.ztb.api.client.util
{
    /// <summary>
    /// Blank checks: null, empty and whitespace-only text all count as blank.
    /// </summary>
    public class StringUtil
    {
        public static bool isBlank(String str)
        {
            return String.IsNullOrWhiteSpace(str);
        }

        public static bool isNotBlank(String str)
        {
            return !isBlank(str);
        }
    }
}
