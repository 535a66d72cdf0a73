/*
 * Checks whether a directory exists, creating it first when asked, and reports whether it exists
 * afterwards.
 */
namespace Alvorio.Common
{
    /// <summary>
    /// 目录操作
    /// </summary>
    public static class DirectoryOpi
    {
        /// <summary>
        /// 目录是否存在；create 为 true 时不存在则创建
        /// </summary>
        public static bool Exists(string path, bool create = false)
        {
            if (!System.IO.Directory.Exists(path) && create)
            {
                System.IO.Directory.CreateDirectory(path);
            }
            // Checked again, so a directory just created reports true.
            return System.IO.Directory.Exists(path);
        }
    }
}
