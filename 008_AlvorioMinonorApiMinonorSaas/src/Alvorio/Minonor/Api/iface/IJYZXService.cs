using Alvorio.Minonor.Api.MinonorSaas;
using Alvorio.Minonor.Api.MinonorSaas.model;

namespace Alvorio.Minonor.Api.iface
{
    /// <summary>
    /// 企业云-征信
    /// </summary>
    public interface IJYZXService
    {
        #region 产业链合作单位
        /// <summary>
        /// 获取产业链合作单位数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject GetChainDanWei(ChainRequest request);
        #endregion

        #region 产业链工程-中标
        /// <summary>
        /// 产业链工程-中标
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainJSGCZhongBiao(ChainRequest request);
        #endregion

        #region 产业链工程-合同
        /// <summary>
        /// 产业链工程-合同
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainJSGCContract(ChainRequest request);
        #endregion

        #region 产业链政府采购-中标
        /// <summary>
        /// 产业链政府采购-中标
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainZFCGZhongBiao(ChainRequest request);
        #endregion


        #region 添加空间附件信息
        /// <summary>
        /// 添加空间附件信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject addAttachInfo(AddSpaceAttachRequest request);
        #endregion

        #region 删除空间附件信息
        /// <summary>
        /// 删除空间附件信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject delAttachInfo(DelSpaceAttachRequest request);
        #endregion

        #region 获取溯源资源附件训信息
        /// <summary>
        /// 获取溯源资源附件训信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getTracingSource(TracingSourceRequest request);
        #endregion

        #region 获取单位基本信息
        /// <summary>
        /// 获取单位基本信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getDanWeiBasicInfo(EnterpriseRequest request);
        #endregion

        #region 添加单位基本信息
        /// <summary>
        /// 添加单位基本信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setDanWeiBasicInfo(SetEnterpriseRequest request);
        #endregion


        #region 获取企业从业资质
        /// <summary>
        /// 获取企业从业资质
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getZiZhiInfo(EnterpriseRequest request);
        #endregion


        #region 获取职业资格信息
        /// <summary>
        /// 获取职业资格信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getZhiYeZiGeInfo(EnterpriseRequest request);
        #endregion


        #region 获取企业财务报表信息
        /// <summary>
        /// 获取企业财务报表信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getCaiWuReportInfo(EnterpriseRequest request);
        #endregion


        #region 获取企业变更申请
        /// <summary>
        /// 获取企业变更申请
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getBianGengSQInfo(EnterpriseRequest request);
        #endregion

        #region 添加企业变更申请
        /// <summary>
        /// 添加企业变更申请
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setBianGengSQInfo(SetEnterpriseRequest request);
        #endregion


        #region 获取企业评价得分
        /// <summary>
        /// 获取企业评价得分
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getEvaluateInfo(EnterpriseRequest request);
        #endregion

        #region 添加企业评价得分
        /// <summary>
        /// 添加企业评价得分
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setEvaluateInfo(SetEnterpriseRequest request);
        #endregion


        #region 获取人员不良行为
        /// <summary>
        /// 获取人员不良行为
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getPeopleBlackInfo(EnterpriseRequest request);
        #endregion

        #region 添加人员不良行为
        /// <summary>
        /// 添加人员不良行为
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setPeopleBlackInfo(SetEnterpriseRequest request);
        #endregion


        #region 获取企业证书信息
        /// <summary>
        /// 获取企业证书信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getZhengShuInfo(EnterpriseRequest request);
        #endregion

        #region 添加企业证书信息
        /// <summary>
        /// 添加企业证书信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setZhengShuInfo(SetEnterpriseRequest request);
        #endregion


        #region 获取企业不良行为
        /// <summary>
        /// 获取企业不良行为
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getBlackList(EnterpriseRequest request);
        #endregion

        #region 添加企业不良行为
        /// <summary>
        /// 添加企业不良行为
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setBlackList(SetEnterpriseRequest request);
        #endregion


        #region 获取单位不良行为
        /// <summary>
        /// 获取单位不良行为
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getUnitBlackInfo(EnterpriseRequest request);
        #endregion

        #region 添加单位不良行为
        /// <summary>
        /// 添加单位不良行为
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setUnitBlackInfo(SetEnterpriseRequest request);
        #endregion


        #region 获取企业业绩
        /// <summary>
        /// 获取企业业绩
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getYeJiInfo(EnterpriseRequest request);
        #endregion

        #region 添加企业业绩
        /// <summary>
        /// 添加企业业绩
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setYeJiInfo(SetEnterpriseRequest request);
        #endregion


        #region 获取中标人扩展表(gs_bus_092026) 和履约情况(gs_bus_092027)
        /// <summary>
        ///获取中标人扩展表(gs_bus_092026) 和履约情况(gs_bus_092027)
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getZbrExtendInfo(EnterpriseRequest request);
        #endregion


        #region 获取投标人扩展表
        /// <summary>
        /// 获取投标人扩展表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getTbrExtendInfo(EnterpriseRequest request);
        #endregion


        #region 获取中标代理扩展信息
        /// <summary>
        /// 获取中标代理扩展信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getZbdlExtendInfo(EnterpriseRequest request);
        #endregion


        #region 获取平均交易时限
        /// <summary>
        /// 获取平均交易时限
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getAverageJiaoyiTime(AverageJiaoyiRequest request);
        #endregion

        #region 添加中标人扩展表(gs_bus_092026) 和履约情况(gs_bus_092027)
        /// <summary>
        ///添加中标人扩展表(gs_bus_092026) 和履约情况(gs_bus_092027)
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setZbrExtendInfo(SetEnterpriseRequest request);
        #endregion

        #region 添加投标人扩展表
        /// <summary>
        /// 添加投标人扩展表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setTbrExtendInfo(SetEnterpriseRequest request);
        #endregion



        #region 添加中标代理扩展信息
        /// <summary>
        /// 添加中标代理扩展信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject setZbdlExtendInfo(SetEnterpriseRequest request);
        #endregion

        #region 添加企业资质
        /// <summary>
        /// Adds enterprise qualification data; this is the write side of getZiZhiInfo. Like the
        /// other set methods in this interface, it takes a SetEnterpriseRequest rather than the
        /// EnterpriseRequest the matching getter uses, so the two calls cannot share one request
        /// object. The outcome comes back in the MinonorSaaSObject, not as an exception, so callers
        /// must inspect that object to tell success from failure.
        /// </summary>
        MinonorSaaSObject setZiZhiInfo(SetEnterpriseRequest request);
        #endregion
        #region 添加职业资格信息
        /// <summary>
        /// Adds professional qualification information; this is the write side of getZhiYeZiGeInfo.
        /// It uses the same SetEnterpriseRequest type as every other add method here. Which record
        /// is written is decided by the request contents alone, since no separate key parameter is
        /// passed.
        /// </summary>
        MinonorSaaSObject setZhiYeZiGeInfo(SetEnterpriseRequest request);
        #endregion
        #region 添加企业财务报表信息
        /// <summary>
        /// Adds enterprise financial statement information; this is the write side of
        /// getCaiWuReportInfo. It takes a SetEnterpriseRequest, while the getter takes an
        /// EnterpriseRequest. Any implementer of IJYZXService must supply this method, like the
        /// other two above.
        /// </summary>
        MinonorSaaSObject setCaiWuReportInfo(SetEnterpriseRequest request);
        #endregion

        #region 招标公告、资格预审公告
        /// <summary>
        /// 获取招标公告、资格预审公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainTenderAnnQuaInqueryAnn(ChainAnnRequest request);
        #endregion

        #region 中标结果公告
        /// <summary>
        /// 获取中标结果公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainWinResultAnn(ChainAnnRequest request);
        #endregion

        #region 采购资格预审公告
        /// <summary>
        /// 获取采购资格预审公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainPurchaseQualiInqueryAnn(ChainAnnRequest request);
        #endregion

        #region 成交公告
        /// <summary>
        /// 获取成交公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainBidDealAnn(ChainAnnRequest request);
        #endregion


        #region 建设工程-变更公告
        /// <summary>
        /// 获取建设工程-变更公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainJsgcAnnChange(ChainAnnRequest request);
        #endregion


        #region 政府采购-变更公告
        /// <summary>
        /// 获取政府采购-变更公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainZfcgAnnChange(ChainAnnRequest request);
        #endregion

        #region 中标候选人公示
        /// <summary>
        /// 获取中标候选人公示
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainTenderCandidateAnn(ChainAnnRequest request);
        #endregion


        #region 产权-交易公告
        /// <summary>
        /// 获取产权-交易公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainCqTradeAnn(ChainAnnRequest request);
        #endregion


        #region 产权-澄清公告
        /// <summary>
        /// 获取产权-澄清公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainCqClarifyAnn(ChainAnnRequest request);
        #endregion

        #region 产权-成交公告
        /// <summary>
        /// 获取产权-成交公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainCqWinAnn(ChainAnnRequest request);
        #endregion


        #region 国土-公告
        /// <summary>
        /// 获取国土-公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainGtAnn(ChainAnnRequest request);
        #endregion


        #region 国土-变更公告
        /// <summary>
        /// 获取国土-变更公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainGtBgAnn(ChainAnnRequest request);
        #endregion

        #region 国土-成交公告
        /// <summary>
        /// 获取国土-成交公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainGtWinAnn(ChainAnnRequest request);
        #endregion




        #region 招标公告、资格预审公告详情
        /// <summary>
        /// 获取招标公告、资格预审公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainTenderAnnQuaInqueryAnnDetail(ChainAnnDetailRequest request);
        #endregion

        #region 中标结果公告详情
        /// <summary>
        /// 获取中标结果公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainWinResultAnnDetail(ChainAnnDetailRequest request);
        #endregion

        #region 采购资格预审公告详情
        /// <summary>
        /// 获取采购资格预审公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainPurchaseQualiInqueryAnnDetail(ChainAnnDetailRequest request);
        #endregion

        #region 成交公告详情
        /// <summary>
        /// 获取成交公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainBidDealAnnDetail(ChainAnnDetailRequest request);
        #endregion


        #region 建设工程-变更公告详情
        /// <summary>
        /// 获取建设工程-变更公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainJsgcAnnChangeDetail(ChainAnnDetailRequest request);
        #endregion


        #region 政府采购-变更公告详情
        /// <summary>
        /// 获取政府采购-变更公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainZfcgAnnChangeDetail(ChainAnnDetailRequest request);
        #endregion

        #region 中标候选人公示详情
        /// <summary>
        /// 获取中标候选人公示详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainTenderCandidateAnnDetail(ChainAnnDetailRequest request);
        #endregion


        #region 产权-交易公告详情
        /// <summary>
        /// 获取产权-交易公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainCqTradeAnnDetail(ChainAnnDetailRequest request);
        #endregion


        #region 产权-澄清公告详情
        /// <summary>
        /// 获取产权-澄清公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainCqClarifyAnnDetail(ChainAnnDetailRequest request);
        #endregion

        #region 产权-成交公告详情
        /// <summary>
        /// 获取产权-成交公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainCqWinAnnDetail(ChainAnnDetailRequest request);
        #endregion
        #region 国土-公告详情
        /// <summary>
        /// 获取国土-公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainGtAnnDetail(ChainAnnDetailRequest request);
        #endregion
        #region 国土-变更公告详情
        /// <summary>
        /// 获取国土-变更公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainGtBgAnnDetail(ChainAnnDetailRequest request);
        #endregion

        #region 国土-成交公告详情
        /// <summary>
        /// 获取国土-成交公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getChainGtWinAnnDetail(ChainAnnDetailRequest request);
        #endregion
    }
}
