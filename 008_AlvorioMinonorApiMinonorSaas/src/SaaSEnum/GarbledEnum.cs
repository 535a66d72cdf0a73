/*
 * Maps the encoding name "GBK" to "1" in a static dictionary that is filled once, before first
 * use.
 */
using System.Collections.Generic;


namespace Alvorio.Minonor.Api.MinonorSaas.SaaSEnum
{
    public static class GarbledEnum
    {
        /// <summary>
        /// The field is public and not readonly, so any caller can replace or change the shared
        /// map. Lookups are case-sensitive, so "gbk" finds nothing.
        /// </summary>
        public static Dictionary<string, string> GarbledEnummap;
        static GarbledEnum()
        {
            GarbledEnummap = new Dictionary<string, string>();
            GarbledEnummap.Add("GBK", "1");
        }
    }
}
