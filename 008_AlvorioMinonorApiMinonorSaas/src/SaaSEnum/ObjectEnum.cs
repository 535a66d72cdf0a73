/*
 * Holds four static lookup tables that map Chinese display labels to short codes: a gateway
 * service name, indicator codes for data categories, service-address segments and upload return
 * types. Each table is a public static Dictionary filled by its class's static constructor, which
 * runs once before the class is first used. Callers read an entry by passing the label as the key.
 */
using System.Collections.Generic;

namespace Alvorio.Minonor.Api.MinonorSaas.SaaSEnum
{
    /// <summary>
    /// 服务名
    /// </summary>
    public static class ServiceName
    {
        /// <summary>
        /// This map is shared and any caller can change it. An indexer lookup with a label not
        /// added below throws KeyNotFoundException, so use TryGetValue when the label may be
        /// absent.
        /// </summary>
        public static Dictionary<string, string> ServiceNameMap = new Dictionary<string, string>();

        static ServiceName()
        {
            ServiceNameMap.Add("网关服务名", "ebpugateway");
        }
    }
    /// <summary>
    /// 指标编码
    /// </summary>
    public static class DataNoEnum
    {
        /// <summary>
        /// Values are strings, not numbers, because some codes carry letters, such as "100E13".
        /// </summary>
        public static Dictionary<string, string> DataNoEnummap = new Dictionary<string, string>();

        /// <summary>
        /// Dictionary.Add throws on a repeated key. Adding a duplicate label here would make the
        /// static constructor fail, and every later use of the class would then throw
        /// TypeInitializationException.
        /// </summary>
        static DataNoEnum()
        {
            DataNoEnummap.Add("企业基本信息", "100");
            DataNoEnummap.Add("招标人扩展信息", "100E11");
            DataNoEnummap.Add("投标人扩展信息", "100E13");
            DataNoEnummap.Add("代理扩展信息", "100E18");
            DataNoEnummap.Add("企业资质", "103");
            DataNoEnummap.Add("从业人员", "111");
            DataNoEnummap.Add("企业财务", "120");
            DataNoEnummap.Add("信息披露", "121");
            DataNoEnummap.Add("信用评价", "122");
            DataNoEnummap.Add("人员奖惩记录", "123");
            DataNoEnummap.Add("投标人证书信息", "150");
            DataNoEnummap.Add("黑名单信息", "302");
            DataNoEnummap.Add("企业奖励", "304");
            DataNoEnummap.Add("单位业绩", "399");
        }

    }

    /// <summary>
    /// 服务地址中需要的定义类型（交易智检、交易智信、交易智问、统一发布、优企E选）
    /// </summary>
    public static class SubServiceName
    {
        /// <summary>
        /// The keys are the five product labels named in the summary, and each maps to a short
        /// lower-case segment.
        /// </summary>
        public static Dictionary<string, string> SubServiceNameMap = new Dictionary<string, string>();

        static SubServiceName()
        {
            SubServiceNameMap.Add("交易智检", "jyzj");
            SubServiceNameMap.Add("交易智信", "jyzx");
            SubServiceNameMap.Add("交易智问", "jyzw");
            SubServiceNameMap.Add("统一发布", "jyidp");
            SubServiceNameMap.Add("优企E选", "jyyq");
        }
    }

    /// <summary>
    /// 对应文件上传时的返回类型
    /// </summary>
    public static class UploadType
    {
        /// <summary>
        /// Codes "1" and "2" are strings, so compare them as text, not as numbers.
        /// </summary>
        public static Dictionary<string, string> UploadTypeMap = new Dictionary<string, string>();

        static UploadType()
        {
            UploadTypeMap.Add("附件路径", "1");
            UploadTypeMap.Add("下载地址", "2");
        }
    }


}
