/*
 * Static directory helpers: an existence check that can create the directory, delete-and-recreate,
 * a recursive copy that hands each file to FileOpi.Copy, and recursive file listing.
 */
using System.Collections.Generic;
using System.IO;

namespace AlvorioWinLib.Common
{
    /// <summary>
    /// 目录操作
    /// </summary>
    public class DirectoryOpi
    {
        /// <summary>目录是否存在；create 为 true（默认）时不存在则创建（返回 true）</summary>
        public static bool Exists(string path, bool create = true)
        {
            if (Directory.Exists(path)) return true;
            if (!create) return false;
            // CreateDirectory also creates any missing parent directories.
            Directory.CreateDirectory(path);
            return true;
        }

        /// <summary>删除目录及其内容；reCreate 为 true 时再建一个空目录（清空文件夹）</summary>
        public static void TruncateDirPath(string path, bool reCreate = true)
        {
            if (Directory.Exists(path))
            {
                // Read-only files are made normal first, because a recursive Directory.Delete
                // fails on them.
                foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories))
                    File.SetAttributes(file, FileAttributes.Normal);
                Directory.Delete(path, true);
            }
            if (reCreate) Directory.CreateDirectory(path);
        }

        /// <summary>把目录（含文件和子目录）复制到 destPath 下，成为 destPath\目录名</summary>
        public static void Copy(string sourcePath, string destPath, bool overwrite)
        {
            // Trailing separators are trimmed so the last name is kept. For example, source
            // C:\a\b\ copied to D:\x lands in D:\x\b.
            destPath = Path.Combine(destPath, Path.GetFileName(sourcePath.TrimEnd('\\', '/')));
            Directory.CreateDirectory(destPath);
            foreach (string file in Directory.GetFiles(sourcePath))
                FileOpi.Copy(file, Path.Combine(destPath, Path.GetFileName(file)), overwrite);
            foreach (string dir in Directory.GetDirectories(sourcePath))
                Copy(dir, destPath, overwrite);
        }

        /// <summary>把目录（含子目录）下的全部文件路径加入 files</summary>
        public static void GetListFiles(string path, ref List<string> files)
        {
            // ref lets a null list be replaced by a new one. A missing directory leaves the list
            // as it was.
            if (files == null) files = new List<string>();
            if (!Directory.Exists(path)) return;
            files.AddRange(Directory.GetFiles(path, "*", SearchOption.AllDirectories));
        }
    }
}
