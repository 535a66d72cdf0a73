/*
 * Small static helpers over System.IO.Directory: check for or create a folder, empty a folder, and
 * collect every file path under a folder.
 */
using System.Collections.Generic;

namespace Alvorio.ZTB.QingBiao.Common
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
            // Checks again after the optional create, so the result tells whether the folder is
            // there now.
            return System.IO.Directory.Exists(path);
        }

        /// <summary>
        /// 删除目录及其内容；reCreate 为 true 时再建一个空目录（清空目录）
        /// </summary>
        public static void TruncateDirPath(string path, bool reCreate = true)
        {
            if (System.IO.Directory.Exists(path))
            {
                foreach (string file in System.IO.Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories))
                {
                    // Read-only attributes are cleared first, because Directory.Delete fails on
                    // read-only files.
                    System.IO.File.SetAttributes(file, System.IO.FileAttributes.Normal);
                }
                System.IO.Directory.Delete(path, true);
            }
            // A missing folder is also created when reCreate is set, so the call leaves an empty
            // folder either way.
            if (reCreate)
            {
                System.IO.Directory.CreateDirectory(path);
            }
        }

        /// <summary>
        /// 递归取目录下全部文件，加入 list
        /// </summary>
        public static void GetListFiles(string path, ref List<string> list)
        {
            if (System.IO.Directory.Exists(path))
            {
                // Appends to list without clearing it; a missing folder adds nothing.
                list.AddRange(System.IO.Directory.GetFiles(path, "*", System.IO.SearchOption.AllDirectories));
            }
        }
    }
}
