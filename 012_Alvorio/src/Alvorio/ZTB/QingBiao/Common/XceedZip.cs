/*
 * Wraps functions of the native XceedZip.dll through P/Invoke. Each constructor creates one
 * component handle and registers OnZipMessage as its callback; the public methods then set options
 * on that handle and run a native list, zip or unzip call. Data the native side reports during
 * those calls arrives in OnZipMessage, which fills the shared fields comment and memoryFiles for
 * GetComment and UnZipToMemo to read once the call returns. Zip, UnZip and UnZipToMemo each set
 * unzipToMemory before their native call, and that flag decides whether the callback redirects
 * extracted files into memory. MemoryUnZip works apart from the handle, with its own compression
 * object created and destroyed inside the call.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace Alvorio.ZTB.QingBiao.Common
{
    public class XceedZip
    {
        /// <summary>
        /// Native component handle created in the constructor and passed to every Xz call; after
        /// ReleaseZip destroys it the instance can't be used.
        /// </summary>
        private IntPtr zipHandle;
        /// <summary>
        /// Filled only by the XM_ZIPCOMMENT callback; GetComment resets it to null before listing,
        /// so a comment from an earlier listing is never returned.
        /// </summary>
        private string comment;
        /// <summary>
        /// Set true by UnZipToMemo and false by Zip and UnZip, and kept as last set; OnZipMessage
        /// reads it when a file is about to be extracted.
        /// </summary>
        private bool unzipToMemory;
        /// <summary>
        /// Maps entry names to decompressed bytes and is filled by the XM_UNZIPPINGMEMORYFILE
        /// callback. UnZipToMemo returns this same instance, so a later UnZipToMemo call clears
        /// what an earlier caller still holds.
        /// </summary>
        private Dictionary<string, byte[]> memoryFiles;
        /// <summary>
        /// Holds the delegate given to XzSetXceedZipCallback, so the garbage collector can't
        /// reclaim it while native code may still call it; a native function pointer alone does not
        /// keep a delegate alive.
        /// </summary>
        private Callbacks.MessageHandler callback;

        /// <summary>
        /// Called by the native component while XzListZipContents or XzUnzip runs. The handled
        /// cases are XM_ZIPCOMMENT (13), XM_UNZIPPREPROCESSINGFILE (5) and XM_UNZIPPINGMEMORYFILE
        /// (0x10); every other message is ignored.
        /// </summary>
        private void OnZipMessage(int message, IntPtr parameters)
        {
            try
            {
                switch (message)
                {
                    case XM_ZIPCOMMENT:
                        // PtrToStructure builds a managed copy, and the fixed 1024-char comment
                        // buffer becomes a string ending at its first null.
                        xcdZipCommentParamsA commentParams = (xcdZipCommentParamsA)Marshal.PtrToStructure(parameters, typeof(xcdZipCommentParamsA));
                        this.comment = commentParams.Comment;
                        break;

                    case XM_UNZIPPREPROCESSINGFILE:
                        if (this.unzipToMemory)
                        {
                            xcdUnzipPreprocessingFileParamsA preprocessParams = (xcdUnzipPreprocessingFileParamsA)Marshal.PtrToStructure(parameters, typeof(xcdUnzipPreprocessingFileParamsA));
                            preprocessParams.xDestination = 1;
                            // PtrToStructure only gave a copy, so the changed xDestination has to
                            // be written back into the native buffer for the component to see it.
                            // When unzipToMemory is false the struct is left untouched.
                            Marshal.StructureToPtr(preprocessParams, parameters, true);
                        }
                        break;

                    case XM_UNZIPPINGMEMORYFILE:
                        xcdUnzippingMemoryFileParamsA memoryParams = (xcdUnzippingMemoryFileParamsA)Marshal.PtrToStructure(parameters, typeof(xcdUnzippingMemoryFileParamsA));
                        // The native bytes are copied into a new managed array, so the dictionary
                        // keeps its own data and does not depend on the pointer, which is only
                        // read here.
                        byte[] buffer = new byte[memoryParams.dwDataSize];
                        Marshal.Copy(memoryParams.pbUncompressedData, buffer, 0, memoryParams.dwDataSize);
                        // Dictionary.Add throws ArgumentException when two entries report the same
                        // FileName.
                        this.memoryFiles.Add(memoryParams.FileName, buffer);
                        break;
                }
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Drops the callback reference, then destroys the native handle.
        /// </summary>
        public void ReleaseZip()
        {
            this.callback = null;
            XzDestroyXceedZip(this.zipHandle);
        }

        /// <summary>
        /// Runs a native listing only so that XM_ZIPCOMMENT fires. The comment comes back through
        /// OnZipMessage, and both null and empty give "".
        /// </summary>
        public string GetComment()
        {
            this.comment = null;
            XzListZipContents(this.zipHandle);
            if (string.IsNullOrEmpty(this.comment))
            {
                return "";
            }
            return this.comment;
        }

        /// <summary>
        /// Extracts the archive named on the handle into strPathTo, creating that folder first. The
        /// archive name must already be set, either by the filename constructor or by an earlier
        /// Zip call.
        /// </summary>
        public void UnZip(string strPathTo, string strPass)
        {
            if (!Directory.Exists(strPathTo))
            {
                Directory.CreateDirectory(strPathTo);
            }
            // Cleared so that OnZipMessage leaves each file's destination as the component set it.
            this.unzipToMemory = false;
            XzSetUnzipToFolder(this.zipHandle, strPathTo);
            XzSetEncryptionPassword(this.zipHandle, strPass);
            // The handle is shared, so options set by one operation carry into the next (Zip turns
            // subfolder processing on). Each operation therefore sets its full option set again.
            XzSetEncryptionMethod(this.zipHandle, 0);
            XzSetEncryptionStrength(this.zipHandle, 0x100);
            XzSetPreservePaths(this.zipHandle, false);
            XzSetProcessSubfolders(this.zipHandle, false);
            XzSetCompressionLevel(this.zipHandle, 6);
            XzSetSpanMultipleDisks(this.zipHandle, 0);
            XzSetSkipIfExisting(this.zipHandle, false);
            XzSetSkipIfNotExisting(this.zipHandle, false);
            XzSetSkipIfOlderDate(this.zipHandle, false);
            XzSetSkipIfOlderVersion(this.zipHandle, false);
            XzUnzip(this.zipHandle);
        }

        /// <summary>
        /// Builds strZipFile from the given files or folder. That archive name stays on the handle,
        /// so later GetComment or UnZip calls on this instance act on strZipFile.
        /// </summary>
        public bool Zip(string strZipFile, string strFileOrFloder)
        {
            this.unzipToMemory = false;
            XzSetZipFilename(this.zipHandle, strZipFile);
            XzSetFilesToProcess(this.zipHandle, strFileOrFloder);
            XzSetProcessSubfolders(this.zipHandle, true);
            XzSetFilesToExclude(this.zipHandle, "");
            XzSetEncryptionPassword(this.zipHandle, "");
            XzSetEncryptionMethod(this.zipHandle, 0);
            XzSetEncryptionStrength(this.zipHandle, 0x100);
            XzSetPreservePaths(this.zipHandle, false);
            XzSetCompressionLevel(this.zipHandle, 6);
            XzSetSpanMultipleDisks(this.zipHandle, 0);
            XzSetSkipIfExisting(this.zipHandle, false);
            XzSetSkipIfNotExisting(this.zipHandle, false);
            XzSetSkipIfOlderDate(this.zipHandle, false);
            XzSetSkipIfOlderVersion(this.zipHandle, false);
            // Only a native result of 0 counts as success; any other code returns false with no
            // detail.
            if (XzZip(this.zipHandle) == 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Extracts entries into memoryFiles instead of to disk, and sets no target folder. Entries
        /// arrive through the XM_UNZIPPREPROCESSINGFILE and XM_UNZIPPINGMEMORYFILE cases of
        /// OnZipMessage.
        /// </summary>
        public Dictionary<string, byte[]> UnZipToMemo(string strPass)
        {
            this.unzipToMemory = true;
            // Cleared first so the result holds only this archive's entries; a key left from the
            // last run would also make Add in the callback throw.
            this.memoryFiles.Clear();
            XzSetEncryptionPassword(this.zipHandle, strPass);
            XzSetEncryptionMethod(this.zipHandle, 0);
            XzSetEncryptionStrength(this.zipHandle, 0x100);
            XzSetPreservePaths(this.zipHandle, false);
            XzSetProcessSubfolders(this.zipHandle, false);
            XzSetCompressionLevel(this.zipHandle, 6);
            XzSetSpanMultipleDisks(this.zipHandle, 0);
            XzSetSkipIfExisting(this.zipHandle, false);
            XzSetSkipIfNotExisting(this.zipHandle, false);
            XzSetSkipIfOlderDate(this.zipHandle, false);
            XzSetSkipIfOlderVersion(this.zipHandle, false);
            XzUnzip(this.zipHandle);
            return this.memoryFiles;
        }

        /// <summary>
        /// Decompresses each buffer in DicbufMemo with strMemoPwd as the password and writes it
        /// under strPathTo. The bytes go straight to XcUncompress, so they must be data this
        /// component's compression can read.
        /// </summary>
        public void MemoryUnZip(Dictionary<string, byte[]> DicbufMemo, string strPathTo, string strMemoPwd)
        {
            IntPtr compression = XcCreateXceedCompression("<b z=\"165, 181, 175, 180!!\">AD30-449B-BA</b>-0EF71C3E4F90");
            XcSetEncryptionPassword(compression, strMemoPwd);
            if (!Directory.Exists(strPathTo))
            {
                Directory.CreateDirectory(strPathTo);
            }
            foreach (string name in DicbufMemo.Keys)
            {
                // A name that resolves outside strPathTo gives null and is skipped, so nothing is
                // written for it.
                string targetPath = ResolveEntryPath(strPathTo, name);
                if (targetPath == null)
                {
                    continue;
                }
                IntPtr pbUncompressedData = IntPtr.Zero;
                IntPtr uncompressedSize = IntPtr.Zero;
                // XcUncompress allocates the output and returns its pointer and size through the
                // ref arguments; that buffer is released below with FreeCoTaskMem.
                XcUncompress(compression, DicbufMemo[name], DicbufMemo[name].Length, ref pbUncompressedData, ref uncompressedSize, true);
                if ((pbUncompressedData != IntPtr.Zero) && (uncompressedSize != IntPtr.Zero))
                {
                    byte[] buffer = new byte[(int) uncompressedSize];
                    Marshal.Copy(pbUncompressedData, buffer, 0, (int) uncompressedSize);
                    Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                    // FileMode.Append keeps any existing content at targetPath and adds the new
                    // bytes after it, creating the file when it is missing.
                    using (FileStream stream = new FileStream(targetPath, FileMode.Append))
                    {
                        stream.Write(buffer, 0, buffer.Length);
                    }
                    Marshal.FreeCoTaskMem(pbUncompressedData);
                }
                else
                {
                    // If the first call gives no pointer or a zero size, the same input is
                    // decompressed once more. If that also gives nothing, the entry is passed over
                    // and no file is written.
                    XcUncompress(compression, DicbufMemo[name], DicbufMemo[name].Length, ref pbUncompressedData, ref uncompressedSize, true);
                    if ((pbUncompressedData != IntPtr.Zero) && (uncompressedSize != IntPtr.Zero))
                    {
                        byte[] retryBuffer = new byte[(int) uncompressedSize];
                        Marshal.Copy(pbUncompressedData, retryBuffer, 0, (int) uncompressedSize);
                        Directory.CreateDirectory(Path.GetDirectoryName(targetPath));
                        using (FileStream retryStream = new FileStream(targetPath, FileMode.Append))
                        {
                            retryStream.Write(retryBuffer, 0, retryBuffer.Length);
                        }
                        Marshal.FreeCoTaskMem(pbUncompressedData);
                    }
                }
            }
            XcDestroyXceedCompression(compression);
            compression = IntPtr.Zero;
        }

        /// <summary>
        /// Maps an entry name to a full path under baseFolder, or returns null when it would leave
        /// that folder. With baseFolder C:\out, the name sub\a.txt gives C:\out\sub\a.txt. The name
        /// ..\x.txt gives C:\x.txt, which fails the prefix test. A rooted name such as D:\a.txt
        /// replaces the root inside Path.Combine and is rejected the same way.
        /// </summary>
        private static string ResolveEntryPath(string baseFolder, string name)
        {
            string root = Path.GetFullPath(baseFolder);
            // The trailing separator stops a sibling such as C:\outside\a from passing as inside
            // C:\out: C:\outside starts with C:\out but not with C:\out\.
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                root += Path.DirectorySeparatorChar;
            }
            string target = Path.GetFullPath(Path.Combine(root, name));
            return target.StartsWith(root, StringComparison.OrdinalIgnoreCase) ? target : null;
        }

        /// <summary>
        /// Creates the native component, hooks up OnZipMessage and names strZipFile as the archive,
        /// with empty include and exclude lists and subfolder processing on.
        /// </summary>
        public XceedZip(string strZipFile)
        {
            this.zipHandle = IntPtr.Zero;
            this.memoryFiles = new Dictionary<string, byte[]>();
            this.zipHandle = XzCreateXceedZip("<b z=\"165, 181, 175, 180!!\">AD30-449B-BA</b>-0EF71C3E4F90");
            this.callback = new Callbacks.MessageHandler(this.OnZipMessage);
            XzSetXceedZipCallback(this.zipHandle, this.callback);
            XzSetZipFilename(this.zipHandle, strZipFile);
            XzSetFilesToProcess(this.zipHandle, "");
            XzSetFilesToExclude(this.zipHandle, "");
            XzSetProcessSubfolders(this.zipHandle, true);
        }

        /// <summary>
        /// Same as the other constructor but sets no archive name; of the operations here, only Zip
        /// supplies one.
        /// </summary>
        public XceedZip()
        {
            this.zipHandle = IntPtr.Zero;
            this.memoryFiles = new Dictionary<string, byte[]>();
            this.zipHandle = XzCreateXceedZip("<b z=\"165, 181, 175, 180!!\">AD30-449B-BA</b>-0EF71C3E4F90");
            this.callback = new Callbacks.MessageHandler(this.OnZipMessage);
            XzSetXceedZipCallback(this.zipHandle, this.callback);
        }

        /// <summary>
        /// LPStr marshaling passes each managed string as a null-terminated ANSI copy for the
        /// length of the call.
        /// </summary>
        [DllImport("XceedZip.dll", EntryPoint="XcCreateXceedCompressionA", CharSet=CharSet.Ansi)]
        private static extern IntPtr XcCreateXceedCompression([MarshalAs(UnmanagedType.LPStr), In] string license);
        [DllImport("XceedZip.dll", EntryPoint="XcDestroyXceedCompression", CharSet=CharSet.Ansi)]
        private static extern void XcDestroyXceedCompression([In] IntPtr pvXceedCompression);
        [DllImport("XceedZip.dll", EntryPoint="XcSetEncryptionPasswordA", CharSet=CharSet.Ansi)]
        private static extern void XcSetEncryptionPassword([In] IntPtr pvXceedCompression, [MarshalAs(UnmanagedType.LPStr), In] string password);
        /// <summary>
        /// SizeParamIndex=2 ties the marshaled array length to dwDataSize. The output pointer and
        /// its size come back through the two ref IntPtr arguments.
        /// </summary>
        [DllImport("XceedZip.dll", EntryPoint="XcUncompress", CharSet=CharSet.Ansi)]
        private static extern int XcUncompress([In] IntPtr pvXceedCompression, [MarshalAs(UnmanagedType.LPArray, SizeParamIndex=2), In] byte[] pbCompressedData, [In] int dwDataSize, ref IntPtr pbUncompressedData, ref IntPtr pdwUncompressedDataSize, [MarshalAs(UnmanagedType.Bool), In] bool bFreeUnusedMemory);
        [DllImport("XceedZip.dll", EntryPoint="XzCreateXceedZipA", CharSet=CharSet.Ansi)]
        private static extern IntPtr XzCreateXceedZip([MarshalAs(UnmanagedType.LPStr), In] string license);
        [DllImport("XceedZip.dll", EntryPoint="XzDestroyXceedZip", CharSet=CharSet.Ansi)]
        private static extern void XzDestroyXceedZip([In] IntPtr upvXceedZip);
        [DllImport("XceedZip.dll", EntryPoint="XzGetErrorDescriptionA", CharSet=CharSet.Ansi)]
        private static extern void XzGetErrorDescription([In] IntPtr pvXceedZip, int dwErrorCode, int dwCompressionCode, [MarshalAs(UnmanagedType.LPStr)] string pszErrorDescription, [In] int dwCharCount);
        [DllImport("XceedZip.dll", EntryPoint="XzListZipContents", CharSet=CharSet.Ansi)]
        private static extern int XzListZipContents([In] IntPtr upvXceedZip);
        [DllImport("XceedZip.dll", EntryPoint="XzSetCompressionLevel", CharSet=CharSet.Ansi)]
        private static extern void XzSetCompressionLevel([In] IntPtr pvXceedZip, int level);
        [DllImport("XceedZip.dll", EntryPoint="XzSetEncryptionMethod", CharSet=CharSet.Ansi)]
        private static extern void XzSetEncryptionMethod([In] IntPtr pvXceedZip, [In] int xEncryptionMethod);
        [DllImport("XceedZip.dll", EntryPoint="XzSetEncryptionPasswordA", CharSet=CharSet.Ansi)]
        private static extern void XzSetEncryptionPassword([In] IntPtr pvXceedZip, [MarshalAs(UnmanagedType.LPStr), In] string password);
        [DllImport("XceedZip.dll", EntryPoint="XzSetEncryptionStrength", CharSet=CharSet.Ansi)]
        private static extern void XzSetEncryptionStrength([In] IntPtr pvXceedZip, [In] int xEncryptionStrength);
        [DllImport("XceedZip.dll", EntryPoint="XzSetFilesToExcludeA", CharSet=CharSet.Ansi)]
        private static extern void XzSetFilesToExclude([In] IntPtr pvXceedZip, [MarshalAs(UnmanagedType.LPStr), In] string files);
        [DllImport("XceedZip.dll", EntryPoint="XzSetFilesToProcessA", CharSet=CharSet.Ansi)]
        private static extern void XzSetFilesToProcess([In] IntPtr pvXceedZip, [MarshalAs(UnmanagedType.LPStr), In] string files);
        [DllImport("XceedZip.dll", EntryPoint="XzSetPreservePaths", CharSet=CharSet.Ansi)]
        private static extern void XzSetPreservePaths([In] IntPtr pvXceedZip, [In] bool value);
        [DllImport("XceedZip.dll", EntryPoint="XzSetProcessSubfolders", CharSet=CharSet.Ansi)]
        private static extern void XzSetProcessSubfolders([In] IntPtr pvXceedZip, [MarshalAs(UnmanagedType.LPStr), In] string value);
        [DllImport("XceedZip.dll", EntryPoint="XzSetProcessSubfolders", CharSet=CharSet.Ansi)]
        private static extern void XzSetProcessSubfolders([In] IntPtr pvXceedZip, [In] bool value);
        [DllImport("XceedZip.dll", EntryPoint="XzSetSkipIfExisting", CharSet=CharSet.Ansi)]
        private static extern void XzSetSkipIfExisting([In] IntPtr pvXceedZip, [In] bool value);
        [DllImport("XceedZip.dll", EntryPoint="XzSetSkipIfNotExisting", CharSet=CharSet.Ansi)]
        private static extern void XzSetSkipIfNotExisting([In] IntPtr pvXceedZip, [In] bool value);
        [DllImport("XceedZip.dll", EntryPoint="XzSetSkipIfOlderDate", CharSet=CharSet.Ansi)]
        private static extern void XzSetSkipIfOlderDate([In] IntPtr pvXceedZip, [In] bool value);
        [DllImport("XceedZip.dll", EntryPoint="XzSetSkipIfOlderVersion", CharSet=CharSet.Ansi)]
        private static extern void XzSetSkipIfOlderVersion([In] IntPtr pvXceedZip, [In] bool value);
        [DllImport("XceedZip.dll", EntryPoint="XzSetSpanMultipleDisks", CharSet=CharSet.Ansi)]
        private static extern void XzSetSpanMultipleDisks([In] IntPtr pvXceedZip, int value);
        [DllImport("XceedZip.dll", EntryPoint="XzSetUnzipToFolderA", CharSet=CharSet.Ansi)]
        private static extern IntPtr XzSetUnzipToFolder([In] IntPtr pvXceedZip, [MarshalAs(UnmanagedType.LPStr), In] string pszFolder);
        [DllImport("XceedZip.dll", EntryPoint="XzSetXceedZipCallback", CharSet=CharSet.Ansi)]
        private static extern IntPtr XzSetXceedZipCallback([In] IntPtr upvXceedZip, Callbacks.MessageHandler pcbkCallbackProc);
        [DllImport("XceedZip.dll", EntryPoint="XzSetZipFilenameA", CharSet=CharSet.Ansi)]
        private static extern void XzSetZipFilename([In] IntPtr upvXceedZip, [MarshalAs(UnmanagedType.LPStr), In] string pszZipFilename);
        [DllImport("XceedZip.dll", EntryPoint="XzUnzip", CharSet=CharSet.Ansi)]
        private static extern int XzUnzip([In] IntPtr upvXceedZip);
        [DllImport("XceedZip.dll", EntryPoint="XzZip", CharSet=CharSet.Ansi)]
        private static extern int XzZip([In] IntPtr upvXceedZip);
        public const int XCD_LASTDISK = 0;
        /// <summary>
        /// Message codes are compared as raw integers in the OnZipMessage switch, so each value
        /// must equal the number the native component sends.
        /// </summary>
        public const int XM_CONVERTPREPROCESSINGFILE = 0x16;
        public const int XM_DELETINGFILE = 0x15;
        public const int XM_DISKNOTEMPTY = 11;
        public const int XM_FILESTATUS = 9;
        public const int XM_GLOBALSTATUS = 10;
        public const int XM_INSERTDISK = 3;
        public const int XM_INVALIDPASSWORD = 0x12;
        public const int XM_LISTINGFILE = 1;
        public const int XM_MOVINGTEMPFILE = 0x19;
        public const int XM_MOVINGTEMPFILESTATUS = 0x18;
        public const int XM_PREVIEWINGFILE = 2;
        public const int XM_PROCESSCOMPLETED = 12;
        public const int XM_QUERYMEMORYFILE = 14;
        public const int XM_REMOVINGFILE = 7;
        public const int XM_REPLACINGFILE = 0x13;
        public const int XM_SKIPPINGFILE = 6;
        public const int XM_TESTINGFILE = 8;
        public const int XM_UNZIPPINGMEMORYFILE = 0x10;
        public const int XM_UNZIPPREPROCESSINGFILE = 5;
        public const int XM_WARNING = 0x11;
        public const int XM_WRITINGZIPCONTENTSSTATUS = 0x17;
        public const int XM_ZIPCOMMENT = 13;
        public const int XM_ZIPCONTENTSSTATUS = 20;
        public const int XM_ZIPPINGMEMORYFILE = 15;
        public const int XM_ZIPPREPROCESSINGFILE = 4;

        /// <summary>
        /// Eight shorts with 2-byte packing, 16 bytes in all, embedded by value in the parameter
        /// structs.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack=2)]
        public struct SystemTime
        {
            internal short Year;
            internal short Month;
            internal short DayOfWeek;
            internal short Day;
            internal short Hour;
            internal short Minute;
            internal short Second;
            internal short Milliseconds;
        }

        /// <summary>
        /// Field order and sizes must match the native struct exactly, because OnZipMessage reads
        /// it from the native pointer and writes it back. The private and reserved fields keep the
        /// public ones, such as xDestination, at their right offsets.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
        public struct xcdUnzipPreprocessingFileParamsA
        {
            private int structSize;
            private IntPtr userData;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
            private string fileName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x400)]
            private string fileComment;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
            public string szDestFilename;
            private int size;
            private int compressedSize;
            private int attributes;
            private int destAttributes;
            public XceedZip.SystemTime stModified;
            public XceedZip.SystemTime stAccessed;
            public XceedZip.SystemTime stCreated;
            private int method;
            /// <summary>
            /// A bool marshals by default as a 4-byte Win32 BOOL, so each bool field here takes
            /// four bytes.
            /// </summary>
            private bool encrypted;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
            public string szPassword;
            private int reserved1;
            public bool bExcluded;
            private int reserved2;
            private bool reserved3;
            public int xDestination;
            private int reserved4;
            private int reserved5;
        }

        /// <summary>
        /// Only read, never written back. pbUncompressedData points at dwDataSize bytes, which
        /// OnZipMessage copies out.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
        public struct xcdUnzippingMemoryFileParamsA
        {
            private int structSize;
            private IntPtr userData;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
            internal string FileName;
            public IntPtr pbUncompressedData;
            public int dwDataSize;
            private bool reserved;
        }

        /// <summary>
        /// Only Comment is used; structSize and userData keep it at the offset where the native
        /// side writes it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet=CharSet.Ansi)]
        public struct xcdZipCommentParamsA
        {
            private int structSize;
            private IntPtr userData;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=0x400)]
            internal string Comment;
        }
    }
}
