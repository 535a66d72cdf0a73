/*
 * Strips a 256-byte header and a 256-byte trailer from wrapped files, writes the middle bytes out
 * as a zip and extracts from it. FileDecode and YznkUnZip both end by pointing at an extracted
 * pkzip.EXE. YznkDecode first uses IsZipFileEncrypted to tell a plain outer zip, whose inner
 * .eps.opi.icip or .epsbak.opi.icip file is then unwrapped, from a file that is unwrapped
 * directly.
 */
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;

namespace Alvorio.ZTB.QingBiao.Common
{
    public class Zip
    {
        /// <summary>
        /// Returns the path of pkzip.EXE copied into outPath, or filePath unchanged when the
        /// archive held no such entry.
        /// </summary>
        public string FileDecode(string filePath, string outPath)
        {
            byte[] buffer = File.ReadAllBytes(filePath);
            // Drops 0x100 bytes at each end: a 1,000-byte file gives 488 bytes copied from offset
            // 256. A file under 512 bytes makes the size negative, and the allocation throws.
            byte[] destinationArray = new byte[(buffer.Length - 0x100) - 0x100];
            Array.Copy(buffer, 0x100, destinationArray, 0, destinationArray.Length);
            string tempDir = Path.Combine(outPath, @"tmpFile\");
            DirectoryOpi.Exists(tempDir, true);
            File.WriteAllBytes(tempDir + @"Sec.ZIP", destinationArray);
            // Removes any pkzip.EXE left by an earlier run, so the File.Exists test below reflects
            // only this extraction.
            File.Delete(tempDir + @"\pkzip.EXE");
            UnZipFile(tempDir + @"Sec.ZIP", tempDir, "pkzip.EXE", "");
            tempDir = tempDir + @"\pkzip.EXE";
            outPath = outPath + @"\pkzip.EXE";
            if (File.Exists(tempDir))
            {
                File.Copy(tempDir, outPath, true);
                return outPath;
            }
            return filePath;
        }

        public static void UnZipFile(string ZipFile, string PathTo, string FileName, string password)
        {
            // Xceed's zip component on SharpZipLib: only the entry named FileName, anywhere in the
            // archive, is written straight into PathTo (no sub folders), replacing an existing file.
            using (ICSharpCode.SharpZipLib.Zip.ZipFile zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(ZipFile))
            {
                zip.Password = string.IsNullOrEmpty(password) ? null : password;
                foreach (ZipEntry entry in zip)
                {
                    // Folder parts of entry names are ignored here, so sub/PKZIP.exe matches a
                    // FileName of pkzip.EXE.
                    if (entry.IsFile && string.Equals(Path.GetFileName(entry.Name), FileName, StringComparison.OrdinalIgnoreCase))
                    {
                        Directory.CreateDirectory(PathTo);
                        using (Stream input = zip.GetInputStream(entry))
                        using (FileStream output = File.Create(Path.Combine(PathTo, FileName)))
                        {
                            input.CopyTo(output);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true when no entry is encrypted. outPath changes, to the pkzip.EXE path, only
        /// when YznkUnZip runs.
        /// </summary>
        public static bool YznkDecode(string filePath, ref string outPath)
        {
            bool notEncrypted = !IsZipFileEncrypted(filePath, out List<string> fileNameList);
            if (notEncrypted)
            {
                new ZipFile().UnZipFile(filePath, outPath, new string[] { ".eps", ".opi.icip" }, "");
                // Here fileNameList is complete, because listing stops early only at an encrypted
                // entry. The test matches the full entry name, so a copy inside a folder is not
                // found.
                string innerFile = fileNameList.Contains(".eps.opi.icip") ? Path.Combine(outPath, ".eps.opi.icip") : Path.Combine(outPath, ".epsbak.opi.icip");
                if (File.Exists(innerFile))
                {
                    YznkUnZip(innerFile, ref outPath);
                }
            }
            else
            {
                YznkUnZip(filePath, ref outPath);
            }
            return notEncrypted;
        }

        /// <summary>
        /// Copies filePath minus its first and last 0x100 bytes into .bak.zip in 4 KB chunks,
        /// extracts it into tempPath, then sets tempPath to pkzip.EXE whether or not that file
        /// exists. For example, a 10,000-byte file gives 9,488 bytes, read as 4,096, 4,096 and
        /// 1,296.
        /// </summary>
        public static void YznkUnZip(string filePath, ref string tempPath)
        {
            string path = Path.Combine(tempPath, @"tmpFileZip\");
            DirectoryOpi.Exists(path, true);
            string zipFile = Path.Combine(path, ".bak.zip");
            using (FileStream stream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
            {
                using (FileStream output = new FileStream(zipFile, FileMode.Create, FileAccess.Write))
                {
                    int bytesRead;
                    byte[] buffer = new byte[0x1000];
                    stream.Seek((long)0x100L, SeekOrigin.Begin);
                    long length = stream.Length - 0x100L - 0x100L;
                    while (length > 0L)
                    {
                        int count = buffer.Length;
                        if (length < count)
                        {
                            count = (int)length;
                        }
                        bytesRead = stream.Read(buffer, 0, count);
                        output.Write(buffer, 0, bytesRead);
                        length -= bytesRead;
                    }
                }
            }
            new ZipFile().UnZipFile(zipFile, tempPath, "");
            tempPath = Path.Combine(tempPath, @"pkzip.EXE");
        }

        /// <summary>
        /// Reads entries in order and returns true at the first encrypted one, so fileNameList then
        /// holds only the names read up to it. Directories are not listed, and an archive with no
        /// entries gives false and an empty list.
        /// </summary>
        public static bool IsZipFileEncrypted(string zipFilePath, out List<string> fileNameList)
        {
            fileNameList = new List<string>();
            using (FileStream stream = new FileStream(zipFilePath, FileMode.Open, FileAccess.Read))
            {
                using (ICSharpCode.SharpZipLib.Zip.ZipInputStream zipStream = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(stream))
                {
                    ZipEntry nextEntry = zipStream.GetNextEntry();
                    while (nextEntry != null)
                    {
                        if (nextEntry.IsFile)
                        {
                            fileNameList.Add(nextEntry.Name);
                        }
                        if (nextEntry.IsCrypted)
                        {
                            return true;
                        }
                        nextEntry = zipStream.GetNextEntry();
                    }
                }
            }
            return false;
        }
    }
}
