/*
 * Packs files into a zip archive and unpacks zip archives with SharpZipLib, and falls back to the
 * WinRAR.exe in the application folder when the library step throws. Instance hands out one lazily
 * created shared object. MakeZipFile and UnZipFile stream data in 5 MB blocks, push percentages to
 * OnProgressChanged subscribers through DoProcess, and report 100 from their finally blocks. The
 * WinRAR fallbacks build their command lines with QuoteArg and block until the external process
 * exits, so each public method runs to completion on the caller's thread.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Linq;
using System.Diagnostics;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Forms;
using System.Collections;

namespace Alvorio.ZTB.QingBiao.Common
{
    public class ZipFile
    {
        public event ProgressChangeDelegate OnProgressChanged;
        /// <summary>
        /// Forwards a progress message to any subscriber and drops values above 100, so an
        /// overshooting percentage never reaches the UI; exactly 100 still gets through.
        /// </summary>
        protected void DoProcess(string msg, decimal CurrentVal)
        {
            if (CurrentVal > 100)
                return;
            if (OnProgressChanged != null)
            {
                OnProgressChanged(msg, CurrentVal);
            }
        }
        public delegate void ProgressChangeDelegate(string message, decimal CurrentVal);

        //默认实例化
        private static ZipFile zipFile;
        /// <summary>
        /// Creates the shared object on first read and returns that same object afterwards; the
        /// null check has no lock around it.
        /// </summary>
        public static ZipFile Instance
        {
            get
            {
                if (zipFile == null)
                {
                    zipFile = new ZipFile();
                }
                return zipFile;
            }
        }

        /// <summary>
        /// 压缩文件
        /// </summary>
        /// <param name="routePath">包含文件</param>
        public string MakeZipFile(string routePath, string[] filenameToZip, string Zipedfiledname,
            int CompressionLevel, string password, string comment, bool IsNeedRar = true, bool IsUnicodeText = false)
        {
            // Returns an empty string on success or after the WinRAR fallback, and an error
            // message otherwise. Each path in filenameToZip, and each path found under it, must
            // start with routePath, because entry names are cut from full paths by that prefix
            // length. DoEvents lets the UI repaint before the blocking work starts.
            Application.DoEvents();
            GC.Collect();
            FileStream ofstream = null;
            ZipOutputStream oZipStream = null;
            FileStream fsInput = null;
            try
            {
                //检验压缩包内文件是否有异常字符(例如压缩包放在多层中文目录里)
                Regex isMatchTest = new Regex(@"^[^请]*$");// 排除转义字符
                // A name that contains the character 请 anywhere is refused: any existing file at
                // that path is deleted and a message is returned before anything is written.
                if (!isMatchTest.Match(Zipedfiledname).Success) // 异常字符
                {
                    System.IO.File.Delete(Zipedfiledname);
                    return "压缩包名称格式有误，请修改压缩包名称！";
                }
                // Works on a copy so the caller's array is untouched. Directories are taken out of
                // the copy, and DirectoryOpi.GetListFiles receives every input path together with
                // the list by reference.
                List<string> lstFile = new List<string>(filenameToZip);

                foreach (string itemFolder in filenameToZip)
                {
                    if (Directory.Exists(itemFolder))
                    {
                        lstFile.Remove(itemFolder);
                    }
                    //如果是目录就递归取里面的文件
                    DirectoryOpi.GetListFiles(itemFolder, ref lstFile);
                }
                // FileMode.Create truncates an existing archive of the same name.
                using (ofstream = File.Open(Zipedfiledname, FileMode.Create))
                {
                    using (oZipStream = new ZipOutputStream((Stream)ofstream))
                    {
                        // A null or empty password or comment leaves the archive unencrypted or
                        // without a comment.
                        if (password != null && password.Length > 0)
                        {
                            oZipStream.Password = password;
                        }
                        if (comment != null && comment.Length > 0)
                        {
                            oZipStream.SetComment(comment);
                        }
                        // The caller's level goes to SharpZipLib unchanged; it accepts 0 (store
                        // only) to 9 (best compression).
                        oZipStream.SetLevel(CompressionLevel);//压缩质量和压缩速度的平衡点
                        string strFile = "";
                        for (int i = 0; i < lstFile.Count; i++)
                        {
                            strFile = lstFile[i];

                            // A directory still in the list becomes an entry whose name ends in
                            // '/', which zip readers treat as a folder; that entry carries no
                            // data.
                            if (Directory.Exists(strFile))
                            {
                                // With routePath C:\work\ and the folder C:\work\docs, the entry
                                // is docs/. A routePath without the trailing separator would leave
                                // a leading backslash, giving \docs/.
                                ZipEntry ze = new ZipEntry(strFile.Substring(routePath.Length) + "/");
                                oZipStream.PutNextEntry(ze);
                                continue;
                            }
                            using (fsInput = File.OpenRead(strFile))
                            {
                                long fslength = fsInput.Length;
                                ZipEntry oZipEntry = new ZipEntry(strFile.Substring(routePath.Length));//在压缩文件里的名称
                                // Every entry is stamped with the current time, not with the
                                // file's own modification time.
                                oZipEntry.DateTime = DateTime.Now;
                                oZipEntry.Size = fslength; //必须设置，否则无法组织压缩包格式                               
                                // When this flag is true, the name is stored as UTF-8. Otherwise
                                // it uses ZipStrings.CodePage, which UnZipFile sets process-wide
                                // to GB2312 once it has run.
                                oZipEntry.IsUnicodeText = IsUnicodeText;
                                oZipStream.PutNextEntry(oZipEntry);
                                //二进制写入 每次 写入5M
                                if (!isMatchTest.Match(Zipedfiledname).Success) // 异常字符
                                {
                                    System.IO.File.Delete(Zipedfiledname);
                                    return "压缩文件名中含有请！";
                                }
                                byte[] bytFile = new byte[20971520 / 4];
                                int size = 0;
                                long temp = 0;
                                do
                                {
                                    // The final Read returns 0, so one zero-byte Write runs before
                                    // the loop ends; it adds nothing to the entry.
                                    size = fsInput.Read(bytFile, 0, bytFile.Length);
                                    oZipStream.Write(bytFile, 0, size);
                                    temp += size;
                                    // Empty files skip progress reporting, which avoids dividing
                                    // by zero.
                                    if (fslength != 0)
                                    {
                                        decimal per = (decimal)temp / fslength;
                                        // The overall percentage counts finished files plus the
                                        // fraction of the current file. With 4 files and the
                                        // second one half done (i = 1, per = 0.5), the value is (1
                                        // + 0.5) * 100 / 4 = 37.5.
                                        DoProcess("正在压缩文件", (((decimal)i + per)) * 100 / lstFile.Count);
                                    }
                                } while (size > 0);
                                fsInput.Close();
                            }
                        }
                        // Finish writes the archive's central directory; the archive cannot be
                        // opened without it.
                        oZipStream.Finish();
                        oZipStream.Close();
                    }
                    ofstream.Close();
                }
            }
            catch (Exception ex)
            {
                // Every failure during zipping ends up here. The error is logged and the partial
                // archive deleted. Then either WinRAR retries with the same inputs, and the method
                // still returns an empty string, or the exception message is returned. An
                // exception from Rar reaches the caller after the finally block has reported 100.
                Golobal.Log.Error("解压失败", ex);
                //如果失败，删除文件重新压缩
                System.IO.File.Delete(Zipedfiledname);
                if (IsNeedRar)
                {
                    //使用 WinRAR 压缩
                    Rar(routePath, filenameToZip, Zipedfiledname, password);
                }
                else
                {
                    return ex.Message;
                }

            }
            finally
            {
                // Runs on every exit, including the early returns above, so subscribers always see
                // 100 at the end.
                DoProcess("压缩文件", 100);
                GC.Collect();
            }
            return "";
        }

        //WinRAR 压缩
        public void Rar(string routePath, string[] filenameToZip, string Zipedfiledname, string password)
        {
            try
            {
                // Expects WinRAR.exe in the startup folder. The process runs hidden with routePath
                // as its working directory, which is why each file is passed relative to
                // routePath.
                string readpath = System.Windows.Forms.Application.StartupPath + "\\WinRAR.exe";
                string command = @" a  -ep " + QuoteArg(Zipedfiledname); //设置命令参数
                if (!string.IsNullOrEmpty(password))
                {
                    // With a password, the -p switch and the password are quoted together as one
                    // argument and placed before the archive name.
                    command = @" a " + QuoteArg("-p" + password) + @" -ep " + QuoteArg(Zipedfiledname); //设置命令参数
                }
                foreach (string str in filenameToZip)
                {
                    // Each path is cut by the length of routePath, so each must begin with it;
                    // ToString on the substring returns the same text.
                    command = command + " " + QuoteArg(str.Substring(routePath.Length).ToString());
                }
                ProcessStartInfo Info = new ProcessStartInfo();
                Info.FileName = readpath;
                Info.Arguments = command;
                Info.WindowStyle = ProcessWindowStyle.Hidden;
                Info.WorkingDirectory = routePath;
                System.Diagnostics.Process proc = new Process();
                proc.StartInfo = Info;
                proc.Start();
                proc.WaitForExit(); //关键，等待外部程序退出后才能往下执行
                proc.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }


        /// <summary>
        /// 解压缩一个 zip 文件。
        /// </summary>
        /// <param name="zipFile">要解压的 zip 文件全名。</param>
        /// <param name="unzipPath">解压的目标路径，如果为空则解压在当前路径。</param>
        /// <param name="password">解压时的需要的密码</param>
        public void UnZipFile(string zipFile, string unzipPath, string password = "")
        {
            // Passes null for allowFiles, which means no extension filter, so every file entry is
            // extracted.
            UnZipFile(zipFile, unzipPath, null, password);
        }

        public void UnZipFile(string zipFile, string unzipPath, string[] allowFiles, string password)
        {
            // Creates the target folder, extracts entry by entry, and on any exception clears the
            // target and retries the same archive through UnRar.
            if (!Directory.Exists(unzipPath))
            {
                //创建目录
                System.IO.Directory.CreateDirectory(unzipPath);
            }
            // allowFiles holds extensions without the dot, such as xml. ArrayList.Contains uses
            // string equality, so matching is case-sensitive. A null or empty list lets every file
            // through.
            ArrayList al;
            if (allowFiles == null)
            {
                al = new ArrayList();
            }
            else
            {
                al = new ArrayList(allowFiles);
            }
            FileStream fileStream = null;
            ICSharpCode.SharpZipLib.Zip.ZipInputStream zipInputStream = null;
            FileStream fsOutput = null;


            try
            {
                //设置文件名的编码格式
                ICSharpCode.SharpZipLib.Zip.ZipStrings.CodePage = Encoding.GetEncoding("GB2312").CodePage;
                //如果字符、编码不同，可能会导致文件解压时报错
                fileStream = new FileStream(zipFile, FileMode.Open, FileAccess.Read);
                // The GB2312 code page set above is a static on ZipStrings, so it stays in force
                // for every later zip read or write in the process.
                zipInputStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(fileStream);
                if (!string.IsNullOrEmpty(password))
                {
                    zipInputStream.Password = password;
                }
                ZipEntry ze = null;
                // Progress is measured against the length of the compressed archive, not the
                // extracted size.
                long totalBytes = fileStream.Length;
                int size1 = 5242880;
                byte[] data = new byte[size1];//5m
                // The trailing separator matters for the prefix test below. With D:\out as the
                // target, a path such as D:\out2\a.txt would match the prefix D:\out but does not
                // match D:\out\.
                string basePath = Path.GetFullPath(unzipPath + Path.DirectorySeparatorChar);

                while ((ze = zipInputStream.GetNextEntry()) != null)
                {
                    //解压路径必须位于目标目录内
                    string entryPath = Path.GetFullPath(unzipPath + Path.DirectorySeparatorChar + ze.Name);
                    // Entries whose resolved path lies outside the target are skipped without any
                    // error. For example, ../a.txt resolves to D:\a.txt.
                    if (!entryPath.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    //检测目录是否存在
                    string directoryName = Path.GetDirectoryName(entryPath);
                    // The file name comes from the entry name, so an entry ending in '/' gives an
                    // empty name and only its directory is created.
                    string fileName = Path.GetFileName(ze.Name);
                    string ext = Path.GetExtension(ze.Name);
                    //如果目录不存在则创建
                    if (!System.IO.Directory.Exists(directoryName))
                    {
                        //创建目录
                        System.IO.Directory.CreateDirectory(directoryName);
                    }
                    if (fileName != System.String.Empty)//如果不是空目录则创建文件
                    {
                        if (ext.Length > 0)
                        {
                            //连点号也去除，所以从1开始
                            ext = ext.Substring(1);
                        }
                        // A file with no extension has an empty ext, so it is skipped whenever a
                        // filter is set.
                        if (al != null && al.Count > 0 && !al.Contains(ext))
                        {
                            continue;
                        }

                        //覆盖原文件
                        fsOutput = System.IO.File.Create(entryPath);
                        while (true)
                        {
                            size1 = zipInputStream.Read(data, 0, data.Length);
                            if (size1 <= 0)
                            {
                                break;
                            }
                            fsOutput.Write(data, 0, size1);
                            // The percentage is the zip stream's Position divided by the archive
                            // length, times 100; DoProcess discards any value over 100.
                            decimal per = (decimal)(zipInputStream.Position * 100.0 / totalBytes);
                            DoProcess("正在解压文件", per);
                        }
                        //file流必须关闭，否则可能导致异常无法继续
                        fsOutput.Close();
                    }
                }
                zipInputStream.Close();
            }
            catch (Exception ex)
            {
                // The streams are closed before the fallback so that the archive and any
                // half-written file are released before the folder is cleared and WinRAR opens the
                // archive.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                if (zipInputStream != null)
                {
                    zipInputStream.Close();
                }
                if (fsOutput != null)
                {
                    fsOutput.Close();
                }
                Golobal.Log.Error("解压文件失败,zipFile=" + zipFile, ex);
                //zip解压有问题解压空文件夹，改用rar解压
                DirectoryOpi.TruncateDirPath(unzipPath, false); //清空目录
                DirectoryOpi.Exists(unzipPath, true); //删除空文件夹
                UnRar(unzipPath, zipFile, password);
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                if (zipInputStream != null)
                {
                    zipInputStream.Close();
                }
                if (fsOutput != null)
                {
                    fsOutput.Close();
                }
                // Runs after a success and after the fallback alike, so the final progress report
                // of 100 always happens.
                DoProcess("解压文件", 100);
                GC.Collect();
            }
        }

        //WinRAR 解压缩
        public void UnRar(string patch, string rarName, string password)
        {
            try
            {
                // Extracts with WinRAR's x command into patch. When a password is given, it goes
                // before the archive name as one quoted -p argument. No working directory is set,
                // so relative paths resolve against this process's current directory.
                string readpath = System.Windows.Forms.Application.StartupPath + "\\WinRAR.exe";
                string command = @" x " + QuoteArg(rarName) + @" -o+ " + QuoteArg(patch) + @" -y"; //设置解压参数
                if (!string.IsNullOrEmpty(password))
                {
                    command = @" x " + QuoteArg("-p" + password) + @" " + QuoteArg(rarName) + @" -o+ " + QuoteArg(patch) + @" -y"; //设置解压参数
                }
                ProcessStartInfo Info = new ProcessStartInfo();
                Info.FileName = readpath;
                Info.Arguments = command;
                Info.WindowStyle = ProcessWindowStyle.Hidden;
                System.Diagnostics.Process proc = new Process();
                proc.StartInfo = Info;
                proc.Start();
                proc.WaitForExit(); //关键，等待外部程序退出后才能往下执行
                proc.Close();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        //命令行参数加引号并转义
        private static string QuoteArg(string value)
        {
            // Quotes one argument by the Windows command-line rule, where backslashes matter only
            // before a double quote or before the closing quote. Null becomes an empty quoted
            // argument.
            if (value == null)
            {
                value = "";
            }
            StringBuilder sb = new StringBuilder("\"");
            int backslashes = 0;
            // Backslashes are held back until the next character decides how many to emit.
            foreach (char c in value)
            {
                if (c == '\\')
                {
                    backslashes++;
                    continue;
                }
                if (c == '"')
                {
                    // Before a quote, n backslashes become 2n+1 so the quote stays literal. For
                    // example, a\"b becomes "a\\\"b".
                    sb.Append('\\', backslashes * 2 + 1);
                    sb.Append('"');
                }
                else
                {
                    sb.Append('\\', backslashes);
                    sb.Append(c);
                }
                backslashes = 0;
            }
            // Trailing backslashes are doubled so the closing quote is not escaped. For example,
            // C:\dir\ becomes "C:\dir\\".
            sb.Append('\\', backslashes * 2);
            sb.Append('"');
            return sb.ToString();
        }

    }
}
