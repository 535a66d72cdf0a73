/*
 * Returns a new checkGBK when type equals the value stored under GarbledEnummap's "GBK" key.
 * Anything else, null included, gets null, so callers must check the result before use.
 */
using Alvorio.Minonor.Api.MinonorSaas.SaaSEnum;
using System;

namespace Alvorio.Minonor.Api.MinonorSaas.Garbled
{
    public class GarbledFactory
    {
        public static GarbledInterface getGarbledInstance(string type)
        {
            GarbledInterface garbled =null ;
            if (GarbledEnum.GarbledEnummap["GBK"].Equals(type))//GBK乱码检测
            {
                 garbled = new checkGBK();
            }
            return garbled;
        }
    }
}
