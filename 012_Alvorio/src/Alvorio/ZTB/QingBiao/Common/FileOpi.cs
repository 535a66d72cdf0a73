/*
 * Thin wrappers over System.IO.File. Delete resets the file's attributes first so a read-only file
 * can be removed, since File.Delete refuses read-only files.
 */
namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public static class FileOpi
    {
        public static bool Exists(string path)
        {
            return System.IO.File.Exists(path);
        }

        /// <summary>
        /// 删除文件（去掉只读属性），文件不存在时不做任何事
        /// </summary>
        public static void Delete(string path)
        {
            if (System.IO.File.Exists(path))
            {
                System.IO.File.SetAttributes(path, System.IO.FileAttributes.Normal);
                System.IO.File.Delete(path);
            }
        }
    }
}
