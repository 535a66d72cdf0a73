/*
 * Sends the caller's map to DCConfig.checkGarbledCode through a new JYZJService on each call and
 * returns the reply string unchanged.
 */
using Alvorio.Minonor.Api.MinonorSaas.config;
using Alvorio.Minonor.Api.MinonorSaas.impl;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.Garbled
{
    public class checkGBK : GarbledInterface
    {
        //验证
        public string checkGarbled(Dictionary<string, object> sendMap)
        {
            return new JYZJService().post(DCConfig.checkGarbledCode, sendMap);
        }
    }
}
