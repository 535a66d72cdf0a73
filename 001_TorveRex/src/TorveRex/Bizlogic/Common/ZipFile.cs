/*
 * Creates zip archives from files and directories and extracts them, reporting percent progress
 * through OnProgressChanged. When the SharpZipLib path throws, it falls back to an external
 * WinRAR.exe. MakeZipFile expands the input list, writes one entry per file or directory named
 * relative to routePath, and on failure hands the same inputs to Rar. UnZipFile streams entries to
 * disk under the target folder, optionally keeping only allowed extensions, and on failure resets
 * the folder and calls UnRar. Both external calls run WinRAR hidden and block until it exits.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace TorveRex.Bizlogic.Common
{
    public class ZipFile
    {
        /// <summary>
        /// Backing field for the lazily created Instance; the getter takes no lock.
        /// </summary>
        static ZipFile m_instance;
        public delegate void ProgressChangeDelegate(string message, decimal CurrentVal);

        public event ProgressChangeDelegate OnProgressChanged;

        /// <summary>
        /// Values above 100 are dropped, so handlers see at most 100; with no subscribers nothing
        /// happens.
        /// </summary>
        protected void DoProcess(string msg, decimal CurrentVal)
        {
            if (CurrentVal > 100) return;
            if (OnProgressChanged != null)
                OnProgressChanged(msg, CurrentVal);
        }

        public static ZipFile Instance
        {
            get
            {
                if (m_instance == null) m_instance = new ZipFile();
                return m_instance;
            }
        }

        /// <summary>
        /// Returns an empty string on success. It returns a message when the target path is
        /// rejected, or on failure when IsNeedRar is false. With IsNeedRar true, a failure is
        /// retried through Rar and the method still returns an empty string, while exceptions from
        /// Rar propagate. CompressionLevel goes straight to SetLevel, 0 to 9.
        /// </summary>
        public string MakeZipFile(
            string routePath, string[] filenameToZip, string Zipedfiledname,
            int CompressionLevel, string password, string comment, bool IsNeedRar = true, bool IsUnicodeText = false)
        {
            Application.DoEvents();
            GC.Collect();
            FileStream fstreamOut = null;
            ZipOutputStream zipOutStream = null;
            FileStream fstreamIn = null;
            try
            {
                // Zipedfiledname must begin with a drive letter and backslash, a double-backslash
                // server name, or a forward slash; otherwise nothing is written.
                Regex reg = new Regex(@"^(([a-zA-Z]:)|(\\{2}\w+)\$?)(\\(\w[\w ]*.*))|^/");//目标路径检验
                if (!reg.Match(Zipedfiledname).Success)
                {
                    return "压缩文件的路径有误!";
                }

                // Works on a copy, so the caller's array is untouched. Directory paths are removed
                // from the copy, and DirectoryOpi.GetListFiles receives the list by reference for
                // every input.
                System.Collections.Generic.List<string> filenames = new System.Collections.Generic.List<string>(filenameToZip);
                foreach (string fl in filenameToZip)
                {
                    if (Directory.Exists(fl))
                    {
                        filenames.Remove(fl);
                    }
                    DirectoryOpi.GetListFiles(fl, ref filenames);
                }
                // FileMode.Create overwrites an existing archive of the same name.
                using (fstreamOut = File.Open(Zipedfiledname, FileMode.Create))
                {
                    using (zipOutStream = new ZipOutputStream(fstreamOut))
                    {
                        // A null or empty password or comment leaves the archive without
                        // encryption or comment.
                        if (password != null && password.Length > 0)
                        {
                            zipOutStream.Password = password;
                        }
                        if (comment != null && comment.Length > 0)
                        {
                            zipOutStream.SetComment(comment);
                        }
                        //压缩率。0～9，9为最高压缩比，但最耗时。
                        zipOutStream.SetLevel(CompressionLevel);
                        int bufferSize = 5 * 1024 * 1024; //缓冲大小为5M
                        string filename = "";
                        for (int i = 0; i < filenames.Count; i++)
                        {
                            filename = filenames[i];
                            // A directory in the list becomes an entry whose name ends in "/", so
                            // empty folders are kept in the archive.
                            if (Directory.Exists(filename))
                            {
                                ZipEntry direntry = new ZipEntry(filename.Substring(routePath.Length) + "/");
                                zipOutStream.PutNextEntry(direntry);
                                continue;
                            }
                            using (fstreamIn = File.OpenRead(filename))
                            {
                                long flength = fstreamIn.Length;
                                // Entry names drop the routePath prefix, so every path must start
                                // with routePath: routePath "C:\work\" and file "C:\work\a\b.txt"
                                // give entry "a\b.txt".
                                ZipEntry entry = new ZipEntry(filename.Substring(routePath.Length));
                                //让压缩文件包含时间信息
                                entry.DateTime = DateTime.Now;
                                // Size is set before the data is written, so the entry header
                                // carries the file length.
                                entry.Size = flength;
                                // Sets the entry's Unicode-name flag as the caller asks, so
                                // readers that honour it treat the name as UTF-8.
                                entry.IsUnicodeText = IsUnicodeText;
                                zipOutStream.PutNextEntry(entry);
                                if (!reg.Match(Zipedfiledname).Success)
                                {
                                    File.Delete(Zipedfiledname);
                                    return "压缩文件目标路径不存在!";
                                }
                                // The 5 MB buffer is allocated anew for each file.
                                byte[] buffer = new byte[bufferSize];
                                int readLength = 0;
                                long tmpLength = 0;
                                do
                                {
                                    // The loop makes one last pass with readLength 0, which writes
                                    // nothing and ends it.
                                    readLength = fstreamIn.Read(buffer, 0, buffer.Length);
                                    zipOutStream.Write(buffer, 0, readLength);
                                    tmpLength += readLength;
                                    // Zero-length files skip progress so there is no division by
                                    // zero.
                                    if (flength != 0)
                                    {
                                        // Progress blends file index and fraction read: the second
                                        // of four files, half read, gives (1 + 0.5) * 100 / 4 =
                                        // 37.5.
                                        decimal per = ((decimal)tmpLength / flength);
                                        DoProcess("压缩文件中...", (i + per) * 100 / filenames.Count);
                                    }
                                } while (readLength > 0);

                                fstreamIn.Close();
                            }
                        }
                        zipOutStream.Finish();
                        zipOutStream.Close();
                    }
                    fstreamOut.Close();
                }
            }
            catch (Exception ex)
            {
                Golobal.Log.Error("压缩文件失败：", ex);

                // The partial archive is deleted before either fallback.
                File.Delete(Zipedfiledname);
                if (IsNeedRar)
                {
                    Rar(routePath, filenameToZip, Zipedfiledname, password);
                }
                else
                {
                    return "压缩文件失败!";
                }
            }
            finally
            {
                // Runs on every path, so handlers always receive a final 100, even after a
                // failure.
                DoProcess("压缩文件已完成，请稍候", 100);
                GC.Collect();
            }
            return "";
        }
        /// <summary>
        /// Expects WinRAR.exe under Driver in the startup folder, and -afzip makes it write zip
        /// format. File names are passed relative to routePath with routePath as working directory,
        /// so WinRAR resolves them from there. Zipedfiledname is passed as given.
        /// </summary>
        public void Rar(string routePath, string[] filenameToZip, string Zipedfiledname, string password)
        {
            try
            {
                string rarFile = Application.StartupPath + "\\Driver\\WinRAR.exe";
                string para = " A -afzip \"" + Zipedfiledname + "\"";

                // The password switch is quoted as a single argument, so spaces in the password
                // stay inside it.
                if (!string.IsNullOrEmpty(password))
                    para = " A -afzip " + QuoteRarArgument("-p" + password) + " \"" + Zipedfiledname + "\"";

                foreach (string filename in filenameToZip)
                {
                    para = para + " \"" + filename.Substring(routePath.Length).ToString() + "\"";
                }

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = rarFile;
                startInfo.Arguments = para;
                //隐藏窗口启动rar.exe
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                //设置工作目录，必须设置，否则见不到压缩文件
                startInfo.WorkingDirectory = routePath;
                Process p = new Process();
                p.StartInfo = startInfo;
                p.Start();
                // Blocks until WinRAR exits; its exit code is not read.
                p.WaitForExit();
                p.Close();
            }
            catch (System.Exception ex)
            {
                // Rethrows to the caller of Rar, which for MakeZipFile means out of its catch
                // block.
                throw ex;
            }
        }

        /// <summary>
        /// Extracts every entry; an empty password means no password is set.
        /// </summary>
        public void UnZipFile(string zipFile, string unzipPath, string password = "")
        {
            UnZipFile(zipFile, unzipPath, null, password);
        }

        /// <summary>
        /// allowFiles lists extensions without the dot and is matched case-sensitively, so "pdf"
        /// keeps "a.pdf" but not "a.PDF". Null or empty keeps all files, and the target folder is
        /// created if missing.
        /// </summary>
        public void UnZipFile(string zipFile, string unzipPath, string[] allowFiles, string password)
        {
            if (!Directory.Exists(unzipPath))
            {
                //创建文件夹
                Directory.CreateDirectory(unzipPath);
            }
            System.Collections.ArrayList al;
            if (allowFiles == null)
            {
                al = new System.Collections.ArrayList();
            }
            else
            {
                al = new System.Collections.ArrayList(allowFiles);
            }

            FileStream fileStreamIn = null;
            ZipInputStream zipInStream = null;
            FileStream fileStreamOut = null;
            try
            {
                Encoding encoding = Encoding.GetEncoding("gbk");

#pragma warning disable 0618
                // CodePage is a static library setting, so entry names are read as GBK here, and
                // later zip work in the process also uses it.
                ZipStrings.CodePage = encoding.CodePage;
#pragma warning restore 0618

                //输入流
                fileStreamIn = new FileStream(zipFile, FileMode.Open, FileAccess.Read);
                zipInStream = new ZipInputStream(fileStreamIn);
                if (!string.IsNullOrEmpty(password))
                    zipInStream.Password = password;
                //输出文件目录
                ZipEntry entry;
                //文件流的总长度
                long flength = fileStreamIn.Length;
                //缓冲大小，这里设置为5M
                int bufferSize = 5 * 1024 * 1024;
                byte[] buff = new byte[bufferSize];
                // Full target path with exactly one trailing separator, used as the prefix every
                // entry path must start with.
                string unzipRoot = Path.GetFullPath(unzipPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;

                while ((entry = zipInStream.GetNextEntry()) != null)
                {
                    string entryPath = Path.GetFullPath(unzipPath + Path.DirectorySeparatorChar + entry.Name);
                    // Entries whose resolved path lands outside the target folder, such as names
                    // whose "..\" segments climb out of it, are skipped; the comparison ignores
                    // case.
                    if (!entryPath.StartsWith(unzipRoot, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    string directoryName = Path.GetDirectoryName(entryPath);
                    // An entry that names only a directory has an empty file name: its folder is
                    // created and no file is written.
                    string fileName = Path.GetFileName(entry.Name);
                    string ext = Path.GetExtension(entry.Name);
                    if (!Directory.Exists(directoryName))
                    {
                        //创建文件目录
                        Directory.CreateDirectory(directoryName);
                    }

                    if (fileName != String.Empty)
                    {
                        if (ext.Length > 0) ext = ext.Substring(1);
                        // With an empty list every extension passes; otherwise the extension must
                        // appear exactly as listed.
                        if (al != null && al.Count > 0 && (!al.Contains(ext)))
                        {
                            continue;
                        }
                        // File.Create overwrites an existing file of the same name.
                        fileStreamOut = File.Create(entryPath);
                        while (true)
                        {
                            // bufferSize is reused here as the count of bytes read.
                            bufferSize = zipInStream.Read(buff, 0, buff.Length);
                            if (bufferSize > 0)
                            {
                                fileStreamOut.Write(buff, 0, bufferSize);

                                // Percent is zipInStream.Position over the archive file's length,
                                // times 100: position 5 MB in a 20 MB archive reports 25.
                                decimal curval = (decimal)((zipInStream.Position * 100d / flength));
                                DoProcess("解析文件中...", curval);
                            }
                            else
                            {
                                break;
                            }
                        }
                        fileStreamOut.Close();
                    }
                }
                zipInStream.Close();
            }
            catch (System.Exception ex)
            {
                // Open streams are closed before the target folder is reset.
                if (fileStreamIn != null) fileStreamIn.Close();
                if (zipInStream != null) zipInStream.Close();
                if (fileStreamOut != null) fileStreamOut.Close();
                Golobal.Log.Error("减压文件失败：" + zipFile, ex);
                // After logging, the folder is reset through DirectoryOpi and the archive goes to
                // UnRar with the same password. An exception from UnRar leaves this method once
                // finally has run.
                DirectoryOpi.TruncateDirPath(unzipPath, false);
                DirectoryOpi.Exists(unzipPath, true);
                UnRar(unzipPath, zipFile, password);
            }
            finally
            {
                if (fileStreamIn != null) fileStreamIn.Close();
                if (zipInStream != null) zipInStream.Close();
                if (fileStreamOut != null) fileStreamOut.Close();
                DoProcess("解析文件已完成，请稍候", 100);
                GC.Collect();
            }
        }

        /// <summary>
        /// patch is the destination folder and rarName the archive; the X command keeps the stored
        /// folder structure.
        /// </summary>
        public void UnRar(string patch, string rarName, string password)
        {
            try
            {
                string fileName = Application.StartupPath + "\\Driver\\WinRAR.exe";

                //参数X为解压并且解压文件包含文件夹目录结构
                string para = "X \"" + rarName + "\" \"" + patch + "\"";

                if (!string.IsNullOrEmpty(password))
                    para = "X " + QuoteRarArgument("-p" + password) + " \"" + rarName + "\" \"" + patch + "\"";

                //ProcessStartInfo类用于指定应该用 Start 资源启动的进程的一组值。它和Process类一起使用。我们用其来实现对winrar.exe进行调用，开始解压缩了。

                ProcessStartInfo startInfo = new ProcessStartInfo();
                startInfo.FileName = fileName;
                startInfo.Arguments = para;

                //隐藏窗口启动winrar
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                Process p = new Process();
                p.StartInfo = startInfo;
                p.Start();
                // Blocks until WinRAR exits; its exit code is not checked, so a failed extraction
                // is not reported here.
                p.WaitForExit();
                p.Close();
            }
            catch (System.Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Wraps the value in double quotes and puts a backslash before each embedded quote: -pab"c
        /// becomes "-pab\"c".
        /// </summary>
        private static string QuoteRarArgument(string value)
        {
            return "\"" + value.Replace("\"", "\\\"") + "\"";
        }
    }
}
