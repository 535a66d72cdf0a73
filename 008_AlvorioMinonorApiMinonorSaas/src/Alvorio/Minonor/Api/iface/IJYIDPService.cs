using Alvorio.Minonor.Api.MinonorSaas;
using Alvorio.Minonor.Api.MinonorSaas.domain;
using Alvorio.Minonor.Api.MinonorSaas.model;

namespace Alvorio.Minonor.Api.iface
{
    /// <summary>
    /// 企业云-综合
    /// </summary>
    public interface IJYIDPService
    {
        #region 工作日接口
        /// <summary>
        /// 获取日期后面第n个工作日或前面的第n个工作日
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getWorkingDay(WorkingdayRequest request);

        /// <summary>
        /// 获取一年中的节假日和工作日
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getWorkingDay_Year(WorkingdayRequest request);

        /// <summary>
        /// 获取一年一个月中的节假日和工作日
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getWorkingDay_YearAndMonth(WorkingdayRequest request);
        #endregion


        #region 获取汇率
        /// <summary>
        /// 获取汇率
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getExchangeRate(ExchangeRateRequest request);
        #endregion


        #region 获取号码归属地
        /// <summary>
        /// 获取号码归属地
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getPhoneArea(IDPPhoneAreaRequest request);
        #endregion


        #region 获取银行行号
        /// <summary>
        /// 获取银行行号
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getBankHanghao(IDPBidinfoAwardinfoRequest request);
        #endregion


        #region 获取统计
        /// <summary>
        /// 获取统计
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getStatisticalRes(IDPStatisticsRequest request);
        #endregion

        #region 获取IP地址
        /// <summary>
        /// 获取IP地址
        /// </summary>
        /// <returns></returns>
        MinonorSaaSObject getIPAddress();
        #endregion
    }
}
