using System.Collections.Generic;
using Newtonsoft.Json;
using Alvorio.Minonor.Api.MinonorSaas.Base;

namespace Alvorio.Minonor.Api.MinonorSaas
{
    /// <summary>
    /// SaaS服务的客户端
    /// </summary>
    public class MinonorSaaSClient : DCBaseApi
    {
        /// <summary>
        /// 客户端的构造函数
        /// </summary>
        public MinonorSaaSClient()
        {
        }
        

        /// <summary>
        /// 获取PBBF子文件
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getPBBFChildXML(model.PBBFChildXmlRequest request)
        {
            // Each call builds a new JYZJService, so no instance state is shared between calls or
            // between clients. The result comes back as is, with no check of its header here.
            return new impl.JYZJService().getPBBFChildXML(request);
        }

        /// <summary>
        /// 敏感词检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkSensitive(model.SensitiveRequest request)
        {
            // The request goes straight to the service without a null check, so any validation
            // happens in JYZJService, not in this client.
            return new impl.JYZJService().checkSensitive(request);
        }
        /// <summary>
        /// 敏感词列表获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getSensitiveList(model.SensitiveRequest request)
        {
            // Takes the same SensitiveRequest type as checkSensitive, so one request object can
            // serve both the check and the list lookup.
            return new impl.JYZJService().getSensitiveList(request);
        }
        /// <summary>
        /// 负面库名称
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getNegativeInfo(model.NegativeRequest request)
        {
            // Negative-info calls share NegativeRequest, so the same fields feed the name lookup,
            // the check and the list.
            return new impl.JYZJService().getNegativeInfo(request);
        }
        /// <summary>
        /// 负面信息检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkNegative(model.NegativeRequest request)
        {
            // Routed to JYZJService like the other document checks, not to JYZXService, which
            // handles record queries.
            return new impl.JYZJService().checkNegative(request);
        }
        /// <summary>
        /// 负面信息列表获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getNegativeList(model.NegativeRequest request)
        {
            return new impl.JYZJService().getNegativeList(request);
        }
        /// <summary>
        /// 环境负面词检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkYSHJNegative(model.NegativeRequest request)
        {
            // The environment variant takes the same NegativeRequest as checkNegative but is sent
            // to its own service method.
            return new impl.JYZJService().checkYSHJNegative(request);
        }
        /// <summary>
        /// 获取环境负面词库列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getYSHJNegativeList(model.NegativeRequest request)
        {
            // Pairs with checkYSHJNegative: the list comes from a separate service method from
            // getNegativeList.
            return new impl.JYZJService().getYSHJNegativeList(request);
        }
        /// <summary>
        /// 范本检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject CheckModelTemp(model.ModelTempRequest request)
        {
            // Template checks take ModelTempRequest, but the matching list call below takes
            // SensitiveRequest instead.
            return new impl.JYZJService().CheckModelTemp(request);
        }
        /// <summary>
        /// 范本列表获取
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject GetModelTempList(model.SensitiveRequest request)
        {
            // Takes SensitiveRequest, not ModelTempRequest, so callers build a different request
            // type for listing than for checking.
            return new impl.JYZJService().GetModelTempList(request);
        }
        /// <summary>
        /// OCR表格检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkOcr(model.OcrCheckRequest request)
        {
            return new impl.JYZJService().checkOcr(request);
        }
        /// <summary>
        /// PDF模板检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkPDF(model.PDFCheckRequest request)
        {
            // Waits for the check result in this call; use checkPDFAsync and getAsyncPDFResult to
            // submit and fetch in separate steps.
            return new impl.JYZJService().checkPDF(request);
        }

        /// <summary>
        /// pdf模板异步检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkPDFAsync(model.PDFCheckRequest request)
        {
            // Only submits the check. The result is fetched later through getAsyncPDFResult with a
            // PDFCheckRequest.
            return new impl.JYZJService().checkPDFAsync(request);
        }

        /// <summary>
        /// pdf模板异步检测批量提交
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkPDFBatchAsync(List<model.PDFCheckRequest> request)
        {
            // The whole list is handed to a single service call, so batching happens in that
            // service, not in this client.
            return new impl.JYZJService().checkPDFBatchAsync(request);
        }

        /// <summary>
        /// 获取异步PDF检测结果
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getAsyncPDFResult(model.PDFCheckRequest request)
        {
            // Reuses PDFCheckRequest, so the request that identifies a submitted check has the
            // same shape as the submission.
            return new impl.JYZJService().getAsyncPDFResult(request);
        }

        /// <summary>
        /// 批量相似比对接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject checkBatchSimilarity(model.SimilarityBatchRequest request)
        {
            // One request object carries the whole batch, unlike checkPDFBatchAsync, which takes a
            // list.
            return new impl.JYZJService().checkBatchSimilarity(request);
        }

        /// <summary>
        /// 聚类分析
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getClusterNumber(model.ClusterRequest request)
        {
            return new impl.JYZJService().getClusterNumber(request);
        }

        /// <summary>
        /// 获取PBBF文件
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getPBBFXML(model.PBBFXmlRequest request)
        {
            // Sibling of getPBBFChildXML; this one takes PBBFXmlRequest rather than
            // PBBFChildXmlRequest.
            return new impl.JYZJService().getPBBFXML(request);
        }

        /// <summary>
        /// 投标文件检查
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject tbFileCheck(model.TBFileCheckApplyRequest request)
        {
            // Bid-file checks, scope lists, check points and results are all routed to
            // JYZJService.
            return new impl.JYZJService().tbFileCheck(request);
        }
        /// <summary>
        /// 获取投标文档检查适用范围列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getTBFileCheckList(model.TBFileCheckApplyRequest request)
        {
            // Takes the same TBFileCheckApplyRequest as tbFileCheck, so a scope list can be
            // fetched with the request used to apply.
            return new impl.JYZJService().getTBFileCheckList(request);
        }
        /// <summary>
        /// 获取投标文档检查点列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getTBFileCheckPointList(model.TBFileCheckPointRequest request)
        {
            return new impl.JYZJService().getTBFileCheckPointList(request);
        }
        /// <summary>
        /// 获取投标文档检查结果接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getTBFileCheckResult(model.TBFileCheckResultRequest request)
        {
            // Results use their own TBFileCheckResultRequest type, separate from the apply
            // request.
            return new impl.JYZJService().getTBFileCheckResult(request);
        }

        /// <summary>
        /// 图片人脸检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject compareFace(model.CompareFaceRequest request)
        {
            return new impl.JYZJService().compareFace(request);
        }

        /// <summary>
        /// 获取独立PDF文件
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getPFDInfo(model.TPAssistBidPFDRequest request)
        {
            // The method name spells PFD and the request type follows it; callers must use these
            // names as they stand.
            return new impl.JYZJService().getPFDInfo(request);
        }

        /// <summary>
        /// 计算公式数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject calFormualData(model.TPAssistBidCalRequest request)
        {
            // calFormualData and getFormualData share TPAssistBidCalRequest; the spelling is part
            // of the public name.
            return new impl.JYZJService().calFormualData(request);
        }

        /// <summary>
        /// 获取公式数据
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getFormualData(model.TPAssistBidCalRequest request)
        {
            return new impl.JYZJService().getFormualData(request);
        }

        /// <summary>
        /// 发送GUID
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject sendGuid(model.GuidRequest request)
        {
            // The only method sent to JYZWService; a new instance is made per call, as elsewhere.
            return new impl.JYZWService().sendGuid(request);
        }

        /// <summary>
        /// 获取单位信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject GetChainDanWei(model.ChainRequest request)
        {
            // From here on, chain and enterprise record calls are sent to JYZXService, one fresh
            // instance per call.
            return new impl.JYZXService().GetChainDanWei(request);
        }
        /// <summary>
        /// 获取工程建设中标人信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainJSGCZhongBiao(model.ChainRequest request)
        {
            return new impl.JYZXService().getChainJSGCZhongBiao(request);
        }
        /// <summary>
        /// 获取工程建设合同信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainJSGCContract(model.ChainRequest request)
        {
            return new impl.JYZXService().getChainJSGCContract(request);
        }
        /// <summary>
        /// 获取政府采购中标人
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainZFCGZhongBiao(model.ChainRequest request)
        {
            return new impl.JYZXService().getChainZFCGZhongBiao(request);
        }

        /// <summary>
        /// 增加文件稿纸附件
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject addAttachInfo(model.AddSpaceAttachRequest request)
        {
            // Adding and removing attachments take different request types, AddSpaceAttachRequest
            // and DelSpaceAttachRequest.
            return new impl.JYZXService().addAttachInfo(request);
        }

        /// <summary>
        /// 删除文件稿纸
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject delAttachInfo(model.DelSpaceAttachRequest request)
        {
            return new impl.JYZXService().delAttachInfo(request);
        }

        /// <summary>
        /// 溯源凭证接口
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getTracingSource(model.TracingSourceRequest request)
        {
            return new impl.JYZXService().getTracingSource(request);
        }

        /// <summary>
        /// 获取单位基本信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getDanWeiBasicInfo(model.EnterpriseRequest request)
        {
            // Every get method for enterprise records takes EnterpriseRequest, and each matching
            // set method takes SetEnterpriseRequest.
            return new impl.JYZXService().getDanWeiBasicInfo(request);
        }


        /// <summary>
        /// 上报单位基本信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setDanWeiBasicInfo(model.SetEnterpriseRequest request)
        {
            // A report call; it goes through the same path as the queries, and the outcome is
            // known only from the returned header.
            return new impl.JYZXService().setDanWeiBasicInfo(request);
        }

        /// <summary>
        /// 获取企业资质信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getZiZhiInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getZiZhiInfo(request);
        }


        /// <summary>
        /// 上报企业资质信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setZiZhiInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setZiZhiInfo(request);
        }


        /// <summary>
        /// 获取从业人员信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getZhiYeZiGeInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getZhiYeZiGeInfo(request);
        }


        /// <summary>
        /// 上报从业人员信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setZhiYeZiGeInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setZhiYeZiGeInfo(request);
        }


        /// <summary>
        /// 获取财务报表信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getCaiWuReportInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getCaiWuReportInfo(request);
        }


        /// <summary>
        /// 上报财务报表信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setCaiWuReportInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setCaiWuReportInfo(request);
        }


        /// <summary>
        /// 获取变更信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getBianGengSQInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getBianGengSQInfo(request);
        }


        /// <summary>
        /// 上报变更信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setBianGengSQInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setBianGengSQInfo(request);
        }


        /// <summary>
        /// 获取评价信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getEvaluateInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getEvaluateInfo(request);
        }


        /// <summary>
        /// 上报评价信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setEvaluateInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setEvaluateInfo(request);
        }


        /// <summary>
        /// 获取不良行为记录信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getPeopleBlackInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getPeopleBlackInfo(request);
        }


        /// <summary>
        /// 上报不良行为记录信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setPeopleBlackInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setPeopleBlackInfo(request);
        }


        /// <summary>
        /// 获取证书信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getZhengShuInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getZhengShuInfo(request);
        }


        /// <summary>
        /// 上报证书信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setZhengShuInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setZhengShuInfo(request);
        }


        /// <summary>
        /// 获取黑名单列表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getBlackList(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getBlackList(request);
        }


        /// <summary>
        /// 上报黑名单信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setBlackList(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setBlackList(request);
        }


        /// <summary>
        /// 获取单位行为扣分记录信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getUnitBlackInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getUnitBlackInfo(request);
        }


        /// <summary>
        /// 上报单位行为扣分记录信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setUnitBlackInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setUnitBlackInfo(request);
        }


        /// <summary>
        /// 获取业绩信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getYeJiInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getYeJiInfo(request);
        }


        /// <summary>
        /// 上报业绩信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setYeJiInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setYeJiInfo(request);
        }


        /// <summary>
        /// 获取招标人扩展信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getZbrExtendInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getZbrExtendInfo(request);
        }


        /// <summary>
        /// 上报招标人扩展信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setZbrExtendInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setZbrExtendInfo(request);
        }


        /// <summary>
        /// 获取招标代理扩展信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getZbdlExtendInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getZbdlExtendInfo(request);
        }


        /// <summary>
        /// 上报招标代理扩展信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setZbdlExtendInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setZbdlExtendInfo(request);
        }


        /// <summary>
        /// 获取投标人扩展信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getTbrExtendInfo(model.EnterpriseRequest request)
        {
            return new impl.JYZXService().getTbrExtendInfo(request);
        }


        /// <summary>
        /// 上报投标人扩展信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject setTbrExtendInfo(model.SetEnterpriseRequest request)
        {
            return new impl.JYZXService().setTbrExtendInfo(request);
        }


        /// <summary>
        /// 公共资源交易-招标管理--资格预审公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainTenderAnnQuaInqueryAnn(model.ChainAnnRequest request)
        {
            // Announcement list calls take ChainAnnRequest; each Detail counterpart takes
            // ChainAnnDetailRequest.
            return new impl.JYZXService().getChainTenderAnnQuaInqueryAnn(request);
        }
        /// <summary>
        /// 公共资源交易-招标管理--资格预审公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainTenderAnnQuaInqueryAnnDetail(model.ChainAnnDetailRequest request)
        {
            // Detail lookups are separate calls from the list, so a caller first lists and then
            // asks for one item.
            return new impl.JYZXService().getChainTenderAnnQuaInqueryAnnDetail(request);
        }
        /// <summary>
        /// 公共资源交易-成交管理-开标结果、中标结果公示
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainWinResultAnn(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainWinResultAnn(request);
        }
        /// <summary>
        /// 公共资源交易-成交管理-开标结果、中标结果公示详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainWinResultAnnDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainWinResultAnnDetail(request);
        }
        /// <summary>
        /// 公共资源交易-采购管理-发布资审公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainPurchaseQualiInqueryAnn(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainPurchaseQualiInqueryAnn(request);
        }
        /// <summary>
        /// 公共资源交易-采购管理-发布资审公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainPurchaseQualiInqueryAnnDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainPurchaseQualiInqueryAnnDetail(request);
        }
        /// <summary>
        /// 公共资源交易-成交管理-采购结果、成交结果公示
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainBidDealAnn(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainBidDealAnn(request);
        }
        /// <summary>
        /// 公共资源交易-成交管理-采购结果、成交结果公示详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainBidDealAnnDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainBidDealAnnDetail(request);
        }
        /// <summary>
        /// 公共资源交易-交易公开-工程建设交易变更公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainJsgcAnnChange(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainJsgcAnnChange(request);
        }
        /// <summary>
        /// 公共资源交易-交易公开-工程建设交易变更公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainJsgcAnnChangeDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainJsgcAnnChangeDetail(request);
        }
        /// <summary>
        /// 公共资源交易-成交管理-定标结果公示
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainTenderCandidateAnn(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainTenderCandidateAnn(request);
        }
        /// <summary>
        /// 公共资源交易-成交管理-定标结果公示详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainTenderCandidateAnnDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainTenderCandidateAnnDetail(request);
        }
        /// <summary>
        /// 公共资源交易-交易公开-政府采购交易变更公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainZfcgAnnChange(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainZfcgAnnChange(request);
        }
        /// <summary>
        /// 公共资源交易-交易公开-政府采购交易变更公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainZfcgAnnChangeDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainZfcgAnnChangeDetail(request);
        }
        /// <summary>
        /// 公共资源交易-土地或矿业权-交易信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqTradeAnn(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainCqTradeAnn(request);
        }
        /// <summary>
        /// 公共资源交易-土地或矿业权-交易信息详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqTradeAnnDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainCqTradeAnnDetail(request);
        }
        /// <summary>
        /// 公共资源交易-交易公开-土地或矿业权交易变更公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqClarifyAnn(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainCqClarifyAnn(request);
        }
        /// <summary>
        /// 公共资源交易-交易公开-土地或矿业权交易变更公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqClarifyAnnDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainCqClarifyAnnDetail(request);
        }
        /// <summary>
        /// 公共资源交易-土地和矿业权-成交信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqWinAnn(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainCqWinAnn(request);
        }
        /// <summary>
        /// 公共资源交易-土地和矿业权-成交信息详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainCqWinAnnDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainCqWinAnnDetail(request);
        }
        /// <summary>
        /// 公共资源交易-碳排放交易-交易信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtAnn(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainGtAnn(request);
        }
        /// <summary>
        /// 公共资源交易-碳排放交易-交易信息详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtAnnDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainGtAnnDetail(request);
        }
        /// <summary>
        /// 公共资源交易-交易公开-碳排放交易变更公告
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtBgAnn(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainGtBgAnn(request);
        }
        /// <summary>
        /// 公共资源交易-交易公开-碳排放交易变更公告详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtBgAnnDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainGtBgAnnDetail(request);
        }
        /// <summary>
        /// 公共资源交易-碳排放交易-成交信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtWinAnn(model.ChainAnnRequest request)
        {
            return new impl.JYZXService().getChainGtWinAnn(request);
        }
        /// <summary>
        /// 公共资源交易-碳排放交易-成交信息详情
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getChainGtWinAnnDetail(model.ChainAnnDetailRequest request)
        {
            return new impl.JYZXService().getChainGtWinAnnDetail(request);
        }


        /// <summary>
        /// 获取平均交易时长
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getAverageJiaoyiTime(model.AverageJiaoyiRequest request)
        {
            // The last call in this group routed to JYZXService.
            return new impl.JYZXService().getAverageJiaoyiTime(request);
        }

        /// <summary>
        /// 指定日期的下一个工作日
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getWorkingDay(domain.WorkingdayRequest request)
        {
            // The working-day calls take a type from the domain namespace, not model, unlike the
            // other request types here.
            return new impl.JYIDPService().getWorkingDay(request);
        }

        /// <summary>
        /// 指定日期为年的第几个工作日
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getWorkingDay_Year(domain.WorkingdayRequest request)
        {
            // Shares WorkingdayRequest with getWorkingDay; only the service method differs.
            return new impl.JYIDPService().getWorkingDay_Year(request);
        }

        /// <summary>
        /// 指定日期为月的第几个工作日
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getWorkingDay_YearAndMonth(domain.WorkingdayRequest request)
        {
            // Also takes WorkingdayRequest; the date in the request is read within its month, not
            // its year.
            return new impl.JYIDPService().getWorkingDay_YearAndMonth(request);
        }

        /// <summary>
        /// 获取汇率
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getExchangeRate(model.ExchangeRateRequest request)
        {
            // From here, utility lookups are sent to JYIDPService, with a new instance per call.
            return new impl.JYIDPService().getExchangeRate(request);
        }

        /// <summary>
        /// 获取手机地区
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getPhoneArea(model.IDPPhoneAreaRequest request)
        {
            return new impl.JYIDPService().getPhoneArea(request);
        }
        /// <summary>
        /// 获取联行号
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getBankHanghao(IDPBidinfoAwardinfoRequest request)
        {
            // The request type is named without the model or domain prefix, so it resolves through
            // this file's using directives and namespace.
            return new impl.JYIDPService().getBankHanghao(request);
        }
        /// <summary>
        /// 获取统计结果
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getStatisticalRes(model.IDPStatisticsRequest request)
        {
            return new impl.JYIDPService().getStatisticalRes(request);
        }

        /// <summary>
        /// 获取企业基本信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getEnterpriseinfo(model.IDPQxbBasicinfoRequest request)
        {
            return new impl.JYIDPService().getEnterpriseinfo(request);
        }



        #region 通用


        /// <summary>
        /// 获取IP地址
        /// </summary>
        /// <returns></returns>
        public MinonorSaaSObject getIPAddress()
        {
            // Takes no request; the lookup is done entirely by CommonService.
            return new impl.CommonService().getIPAddress();
        }

        #endregion


        /// <summary>
        /// 废标项信息接收（投标环节）
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject AddBiaoDuanInfo(model.BiaoDuanInfoRequest request)
        {
            // Bid-section, scoring and index calls are routed to JYYQService.
            return new impl.JYYQService().AddBiaoDuanInfo(request);
        }
        /// <summary>
        /// 控评表结果接收
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject AddKpbResult(model.KpbResultRequest request)
        {
            return new impl.JYYQService().AddKpbResult(request);
        }
        /// <summary>
        /// 定标日期接收
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject AddDingBiaoDate(model.DingBiaoDateRequest request)
        {
            return new impl.JYYQService().AddDingBiaoDate(request);
        }
        /// <summary>
        /// 获取当前指数
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject GetIndex(model.IndexRequest request)
        {
            // A fresh JYYQService is built on each call, so repeated index reads share no instance
            // state.
            return new impl.JYYQService().GetIndex(request);
        }
        /// <summary>
        /// 获取当前舆情信用分
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject GetYqScore(model.YqScoreRequest request)
        {
            return new impl.JYYQService().GetYqScore(request);
        }
        /// <summary>
        /// 标段指数接收
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject AddBiaoDuanIndex(model.BiaoDuanIndexRequest request)
        {
            return new impl.JYYQService().AddBiaoDuanIndex(request);
        }
        /// <summary>
        /// 动态获取PDF中印章的页数和坐标
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getSealByPDF(model.SealRequest request)
        {
            // Seal, conversion and key-info calls go back to JYZJService, after the JYYQService
            // group.
            return new impl.JYZJService().getSealByPDF(request);
        }
        /// <summary>
        /// 文件互转
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject mutualConversionWithPDFAndWord(model.MutualConversionWithPDFAndWordRequest request)
        {
            // Starts a conversion; the converted file is fetched later through
            // getConversionPDFOrWord with the same request type.
            return new impl.JYZJService().mutualConversionWithPDFAndWord(request);
        }
        /// <summary>
        /// 获取转换的WORD文件或PDF文件
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getConversionPDFOrWord(model.MutualConversionWithPDFAndWordRequest request)
        {
            // Shares MutualConversionWithPDFAndWordRequest with the submit call, so one request
            // shape covers both steps.
            return new impl.JYZJService().getConversionPDFOrWord(request);
        }

        /// <summary>
        /// 获取招标公告的公告关键信息表
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public MinonorSaaSObject getZbKeyInfoFile(model.BZExcelRequest request)
        {
            return new impl.JYZJService().getZbKeyInfoFile(request);
        }
    }
}
