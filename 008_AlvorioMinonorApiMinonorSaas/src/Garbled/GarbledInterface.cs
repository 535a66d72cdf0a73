/*
 * Contract that takes a request parameter map and returns a check result as a string.
 */
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.Garbled
{
    public interface GarbledInterface
    {
        string checkGarbled(Dictionary<string, object> sendMap);
    }
}
