/*
 * Static file helpers. They clear read-only attributes before deleting or overwriting, create the
 * target directory before a copy or move, hash file contents with MD5, and find a free numbered
 * file name.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace AlvorioWinLib.Common
{
    /// <summary>
    /// 文件操作
    /// </summary>
    public class FileOpi
    {
        /// <summary>删除文件（去掉只读属性），文件不存在时不做处理</summary>
        public static void Delete(string fileName)
        {
            if (!File.Exists(fileName)) return;
            // File.Delete fails on read-only files, so the attributes are reset first.
            File.SetAttributes(fileName, FileAttributes.Normal);
            File.Delete(fileName);
        }

        public static bool Exists(string fileName)
        {
            return File.Exists(fileName);
        }

        /// <summary>文件内容的 MD5 值（十六进制大写），文件不存在时返回空串</summary>
        public static string HashFile(string fileName)
        {
            if (!File.Exists(fileName)) return "";
            // FileShare.ReadWrite lets a file that another process has open for writing still be
            // hashed.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (MD5 md5 = MD5.Create())
            {
                // BitConverter writes uppercase hex pairs joined by dashes. Removing the dashes
                // leaves 32 characters.
                return BitConverter.ToString(md5.ComputeHash(fs)).Replace("-", "");
            }
        }

        /// <summary>复制文件，目标目录不存在时创建</summary>
        public static void Copy(string sourceFileName, string destFileName, bool overwrite)
        {
            string dir = Path.GetDirectoryName(destFileName);
            // A bare file name has an empty directory part, and the copy then goes to the current
            // directory.
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            // A read-only target is made writable, but only when overwriting, so File.Copy can
            // replace it.
            if (overwrite && File.Exists(destFileName)) File.SetAttributes(destFileName, FileAttributes.Normal);
            File.Copy(sourceFileName, destFileName, overwrite);
        }

        /// <summary>移动文件，目标已存在时覆盖</summary>
        public static void Move(string sourceFileName, string destFileName)
        {
            // File.Move throws when the destination exists, so the destination is deleted first.
            Delete(destFileName);
            string dir = Path.GetDirectoryName(destFileName);
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.Move(sourceFileName, destFileName);
        }

        /// <summary>文件已存在时返回加序号的可用文件名：a.txt、a(1).txt、a(2).txt ...</summary>
        public static string GetAvailableFileName(string fileName)
        {
            if (!File.Exists(fileName)) return fileName;
            string dir = Path.GetDirectoryName(fileName);
            string name = Path.GetFileNameWithoutExtension(fileName);
            string ext = Path.GetExtension(fileName);
            // The loop has no upper bound. If a.txt and a(1).txt exist, it returns a(2).txt; the
            // name is not reserved.
            for (int i = 1; ; i++)
            {
                string candidate = Path.Combine(dir, name + "(" + i + ")" + ext);
                if (!File.Exists(candidate)) return candidate;
            }
        }
    }
}
