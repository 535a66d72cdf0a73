/*
 * Fixed Chinese texts shown when a bill file's signature check fails, plus a caption for those
 * prompts.
 */
namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 清单签名校验的提示文字
    /// </summary>
    public static class TextInfo
    {
        public const string CheckHashQDFailed = "清单文件签名校验失败，文件可能已被修改！";
        public const string CheckHashQDFaildByKey = "清单文件签名校验失败，无法读取签名信息！";
        public const string ValidationNotification = "校验提示";
    }
}
