using Alvorio.Minonor.Api.MinonorSaas;
using Alvorio.Minonor.Api.MinonorSaas.model;
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.iface
{
    /// <summary>
    ///  企业云-检测
    /// </summary>
    public interface IJYZJService
    {
        #region 敏感字检测内容
        /// <summary>
        /// 敏感字检测内容
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject checkSensitive(SensitiveRequest request);
        #endregion

        #region 敏感字检测内容 返回json
        /// <summary>
        /// 敏感字检测内容 返回json
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getSensitiveList(SensitiveRequest request);
        #endregion

        #region 获取用户是否有黑名单信息
        /// <summary>
        /// 获取用户是否有黑名单信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getNegativeInfo(NegativeRequest request);
        #endregion

        #region 检测是否是黑名单
        /// <summary>
        /// 检测是否是黑名单
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject checkNegative(NegativeRequest request);
        #endregion

        #region 获取检测出来的黑名单信息
        /// <summary>
        /// 获取检测出来的黑名单信息
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getNegativeList(NegativeRequest request);
        #endregion

        #region 检测文本模板 
        /// <summary>
        /// 检测文本模板
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject CheckModelTemp(ModelTempRequest request);
        #endregion

        #region 获取文本模板检测结果
        /// <summary>
        /// 获取文本模板检测结果
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject GetModelTempList(SensitiveRequest request);
        #endregion

        #region OCR检测
        /// <summary>
        /// OCR检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject checkOcr(OcrCheckRequest request);
        #endregion

        #region PDF检测
        /// <summary>
        /// PDF检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject checkPDF(PDFCheckRequest request);
        #endregion

        #region PDF异步检测
        /// <summary>
        /// PDF异步检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject checkPDFAsync(PDFCheckRequest request);
        #endregion

        #region 批量PDF异步检测
        /// <summary>
        /// 批量PDF异步检测
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject checkPDFBatchAsync(List<PDFCheckRequest> request);
        #endregion

        #region PDF异步结果
        /// <summary>
        /// PDF异步结果
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getAsyncPDFResult(PDFCheckRequest request);
        #endregion

        #region 批量检测是否是雷同文件
        /// <summary>
        /// 批量检测是否是雷同文件
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject checkBatchSimilarity(SimilarityBatchRequest request);
        #endregion

        #region 批量获取集群类别号
        /// <summary>
        /// 批量获取集群类别号
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getClusterNumber(ClusterRequest request);
        #endregion

        #region PBBF XML
        /// <summary>
        /// 获取PBBF XML
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getPBBFXML(PBBFXmlRequest request);

        /// <summary>
        /// 获取PBBF子XML
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getPBBFChildXML(PBBFChildXmlRequest request);
        #endregion


        #region 对pdf进行签章
        /// <summary>
        /// 对pdf进行签章
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getSealByPDF(SealRequest request);
        #endregion


        #region 使用pdf\word互转
        /// <summary>
        /// 使用pdf\word互转
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject mutualConversionWithPDFAndWord(MutualConversionWithPDFAndWordRequest request);
        #endregion


        #region 转换pdf\word
        /// <summary>
        /// 根据具体参数转换pdf\word
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        MinonorSaaSObject getConversionPDFOrWord(MutualConversionWithPDFAndWordRequest request);
        #endregion
    }
}
