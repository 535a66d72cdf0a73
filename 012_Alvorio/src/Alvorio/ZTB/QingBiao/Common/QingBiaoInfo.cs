/*
 * Two settable strings that carry a tool's error text and message.
 */
namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 清标工具的返回结果
    /// </summary>
    public class QingBiaoInfo
    {
        public string ErrorInfo { get; set; }
        public string Message { get; set; }
    }
}
