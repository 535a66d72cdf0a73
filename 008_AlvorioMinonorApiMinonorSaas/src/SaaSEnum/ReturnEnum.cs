/*
 * Maps result messages to numeric codes. DCBaseApi.getByValue matches response and validation
 * texts exactly against these names to get the numbers.
 */
namespace Alvorio.Minonor.Api.MinonorSaas.SaaSEnum
{
    public enum ReturnEnum
    {
        平台编号未授权=1,
        Token检验未通过=2,
        能力访问未授权=3,
        非法的附件类型=4,
        检测未完成=5,
        非法的图片类型=6,
        非法的模板类型=7,
        图片大小超过4M=8,
        图片长宽不满足需求=9,
        缺少参数=10,
        扫描件不符合现有模板=11,
        不支持的PDF文件识别模式=12,
        分析申请失败=13,

        成功 = 200,
        服务器错误=500,

        连接超时=408
    }
}
