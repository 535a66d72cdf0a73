/*
 * Contract for turning a JSON object plus appSecret and iv strings into an EnterpriseObject.
 */
using Newtonsoft.Json.Linq;
using Alvorio.Minonor.Api.MinonorSaas.model;

namespace Alvorio.Minonor.Api.MinonorSaas.Base
{
    public interface IDCEnterprise
    {
        EnterpriseObject getEnterpriseObject(JObject obj, string appSecret, string iv);
    }
}
