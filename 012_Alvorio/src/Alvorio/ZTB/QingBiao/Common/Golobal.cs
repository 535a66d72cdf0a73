/*
 * Shared static state: one log4net logger and a resource folder path with a backslash at each end.
 */
namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 全局对象
    /// </summary>
    public static class Golobal
    {
        public static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(Golobal));

        /// <summary>
        /// 清标资源文件夹（相对于程序目录）
        /// </summary>
        public static string ZtbResource = "\\config\\";
    }
}
