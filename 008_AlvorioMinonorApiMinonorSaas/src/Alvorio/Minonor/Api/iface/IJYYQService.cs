using Alvorio.Minonor.Api.MinonorSaas;
using Alvorio.Minonor.Api.MinonorSaas.model;

namespace Alvorio.Minonor.Api.iface
{
    /// <summary>
    /// 企业云
    /// </summary>
    public interface IJYYQService
    {
        #region 报端接口
        /// <summary>
        /// 报端接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject AddBiaoDuanInfo(BiaoDuanInfoRequest request);
        #endregion


        #region 报送结果
        /// <summary>
        /// 报送结果
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject AddKpbResult(KpbResultRequest request);
        #endregion

        #region  定标日期
        /// <summary>
        /// 定标日期
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject AddDingBiaoDate(DingBiaoDateRequest request);
        #endregion

        #region 第一步指标
        /// <summary>
        /// 第一步指标
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject GetIndex(IndexRequest request);
        #endregion

        #region 获取接口
        /// <summary>
        /// 获取接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject GetYqScore(YqScoreRequest request);
        #endregion

        #region 报端接口(新)
        /// <summary>
        /// 报端接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject AddBiaoDuanIndex(BiaoDuanIndexRequest request);
        #endregion
    }
}
