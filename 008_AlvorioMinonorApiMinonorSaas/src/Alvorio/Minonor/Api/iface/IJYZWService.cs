using Alvorio.Minonor.Api.MinonorSaas;
using Alvorio.Minonor.Api.MinonorSaas.model;

namespace Alvorio.Minonor.Api.iface
{
    /// <summary>
    /// 企业云
    /// </summary>
    public interface IJYZWService
    {
        /// <summary>
        /// 获取GUID
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject sendGuid(GuidRequest request);
    }
}
