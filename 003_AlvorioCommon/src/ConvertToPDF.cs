/*
 * Converts Word, Excel, Project, HTML and image files into PDF files, and reports progress through
 * the logOutput delegate by way of WriteLog. Word and Excel first try a direct export through
 * Office automation. If that fails they fall back to printing: the system default printer is
 * switched to a named printer whose port name is used as a file path, the code waits until that
 * file is complete, then runs the Ghostscript DLL in-process on it through ConvertPsToPdf and
 * RunGhostscript. The earlier default printer is put back in a finally block. For Word, headings
 * read before printing are nested by BuildOutlines and written into the PDF outline with
 * iTextSharp. Image printing shares imagePaths, currentImageIndex and printErrors between the
 * starting method and PrintImagePage, so one instance runs one image print at a time.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.IO;
using System.Management;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using ExpertPdf.HtmlToPdf;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Lookup = StringResources.Lookup;

namespace Alvorio.Common
{
    [ClassInterface(ClassInterfaceType.AutoDual)]
    [ComVisible(true)]
    public partial class ConvertToPDF : IConvertToPDF
    {
        /// <summary>
        /// 委托类型的声明
        /// </summary>
        /// <param name="log">日志信息</param>
        /// <param name="per">进度条</param>
        public delegate void LogHandle(string log, int per);

        /// <summary>
        /// Word转PDF是否含有超链接
        /// </summary>
        public bool WordHasLinks;

        [DllImport("shell32.dll")]
        private static extern int ShellExecuteA(ref int p0, ref string p1, ref string p2, ref string p3, ref string p4, ref int p5);

        [DllImport("kernel32.dll")]
        private static extern int GetSystemDirectoryA(ref string p0, ref int p1);

        [DllImport("kernel32.dll")]
        private static extern int WaitForSingleObject(int p0, uint p1);

        [DllImport("kernel32.dll")]
        private static extern int CloseHandle(ref int p0);

        [StructLayout(LayoutKind.Sequential)]
        private struct ShellExecuteInfo
        {
            public int cbSize;

            public int fMask;

            public int hwnd;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpVerb;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpFile;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpParameters;

            [MarshalAs(UnmanagedType.LPWStr)]
            public string lpDirectory;

            public int nShow;

            public int hInstApp;

            public int lpIDList;

            public string lpClass;

            public int hkeyClass;

            public int dwHotKey;

            public int hIcon;

            public int hProcess;
        }

        [DllImport("shell32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool ShellExecuteEx(ShellExecuteInfo p0);

        [DllImport("USER32.dll")]
        private static extern int SendMessageA(ref int p0, ref int p1, ref int p2, object p3);

        [DllImport("USER32.dll")]
        private static extern int FindWindowA(ref string p0, ref string p1);

        /// <summary>
        /// Callers switch the system default printer with this before printing, and afterwards pass
        /// back the name saved by GetDefaultPrinterName; none of them checks the returned bool.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetDefaultPrinter(string p0);

        /// <summary>
        /// Called twice by GetDefaultPrinterName: first with a null buffer so that the required
        /// length comes back through the ref size, then with a StringBuilder of that capacity.
        /// </summary>
        [DllImport("winspool.drv", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool GetDefaultPrinter(StringBuilder p0, ref int p1);

        /// <summary>
        /// Used as a raw byte copy between Ghostscript's unmanaged buffers and pinned managed
        /// arrays; the last argument is the number of bytes to copy.
        /// </summary>
        [DllImport("kernel32", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern void RtlMoveMemory(IntPtr p0, IntPtr p1, long p2);

        /// <summary>
        /// Filled by gsapi_revision. The two pointers refer to null-terminated ANSI strings that
        /// PtrToAnsiString reads byte by byte. The layout is sequential and matched by position, so
        /// the field order has to stay as declared.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct GsRevisionInfo
        {
            public IntPtr ProductPtr;

            public IntPtr CopyrightPtr;

            public int Revision;

            public int RevisionDate;
        }

        /// <summary>
        /// CheckGsRevision passes 16 as the structure size, which is the size of GsRevisionInfo
        /// when pointers are four bytes wide: two pointers plus two ints of four bytes each.
        /// </summary>
        [DllImport("gsdll32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int gsapi_revision(ref GsRevisionInfo p0, int p1);

        /// <summary>
        /// Writes the new instance handle through the ref argument; RunGhostscript passes
        /// IntPtr.Zero as the second argument and treats a negative return as failure.
        /// </summary>
        [DllImport("gsdll32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int gsapi_new_instance(ref IntPtr p0, IntPtr p1);

        /// <summary>
        /// Signature of the stdin, stdout and stderr callbacks, which Ghostscript calls with its
        /// buffer pointer and a byte count; the return value is the number of bytes supplied or
        /// taken. Delegate instances handed to native code must stay reachable as long as
        /// Ghostscript can call them, which RunGhostscript ensures with GC.KeepAlive.
        /// </summary>
        private delegate int GsIoCallback(IntPtr handle, IntPtr strptr, int count);

        /// <summary>
        /// Registers the three callbacks on an instance; RunGhostscript calls it before
        /// gsapi_init_with_args so interpreter output reaches WriteLog from the start.
        /// </summary>
        [DllImport("gsdll32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int gsapi_set_stdio(IntPtr p0, GsIoCallback p1, GsIoCallback p2, GsIoCallback p3);

        [DllImport("gsdll32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern void gsapi_delete_instance(IntPtr p0);

        /// <summary>
        /// Takes the argument count and a pointer to an array holding one pointer per argument, in
        /// the C argv form; RunGhostscript builds that array from pinned byte buffers.
        /// </summary>
        [DllImport("gsdll32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int gsapi_init_with_args(IntPtr p0, int p1, IntPtr p2);

        [DllImport("gsdll32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int gsapi_run_file(IntPtr p0, string p1, int p2, int p3);

        /// <summary>
        /// Ends the interpreter session; RunGhostscript calls it before gsapi_delete_instance.
        /// </summary>
        [DllImport("gsdll32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int gsapi_exit(IntPtr p0);

        /// <summary>
        /// Image files of the running printer-based image conversion. ConvertImage2PDF sets it
        /// before PrintDocument.Print, and PrintImagePage reads the entry at currentImageIndex for
        /// each page.
        /// </summary>
        private string[] imagePaths;

        /// <summary>
        /// Gathers one message per image that PrintImagePage could not draw; the printer-based
        /// image conversion clears it at the start and, when it is not empty, throws its text after
        /// the PDF has been produced.
        /// </summary>
        private string printErrors;

        // 变量定义
        private int currentImageIndex;

        /// <summary>
        /// 默认的打印机的驱动程序
        /// </summary>
        public string g_strDriverName;

        /// <summary>
        /// 构造函数，用于实现默认设置
        /// </summary>
        public ConvertToPDF()
        {
            // Starts empty so that PrintImagePage can append to it without a null check.
            this.printErrors = "";
            // The default printer or driver name comes from the string table; it is the printer
            // the shortest Word and Excel overloads print to, and the driver name that
            // InstallPrinter and UnInstallPrinter pass to the install command.
            this.g_strDriverName = Lookup.GetString(0);
        }

        /// <summary>
        /// 构造函数，用于实现默认设置
        /// </summary>
        /// <param name="PDFPRinterName">PDF打印机的驱动程序</param>
        public ConvertToPDF(string PDFPRinterName)
        {
            this.printErrors = "";
            this.g_strDriverName = Lookup.GetString(0);
            // The argument replaces the value loaded just above, so it becomes both the default
            // target printer and the driver name used by the printer install methods.
            this.g_strDriverName = PDFPRinterName;
        }

        /// <summary>
        /// Word转换pdf
        /// </summary>
        /// <param name="docPath">Word路径</param>
        /// <param name="OutPDFPath">pdf路径</param>
        public void ConvertWord2PDF(string docPath, string OutPDFPath)
        {
            // Uses g_strDriverName as the printer and 5 as the outline depth, so headings at
            // outline levels 1 to 4 become PDF bookmarks on the printer path.
            this.ConvertWord2PDF(docPath, OutPDFPath, this.g_strDriverName, 5);
        }

        /// <summary>
        /// Word转换pdf
        /// </summary>
        /// <param name="docPath">Word路径</param>
        /// <param name="OutPDFPath">pdf路径</param>
        /// <param name="printername">打印机名称</param>
        public void ConvertWord2PDF(string docPath, string OutPDFPath, string printername)
        {
            // Same outline depth of 5 with an explicit printer. A call with three arguments binds
            // to this exact overload, not to the one below whose checkLinks has a default value.
            this.ConvertWord2PDF(docPath, OutPDFPath, printername, 5);
        }

        /// <summary>
        /// 转换Word到Pdf
        /// </summary>
        /// <param name="docPath">Word路径</param>
        /// <param name="OutPDFPath">Pdf路径</param>
        /// <param name="printername">打印机名称</param>
        /// <param name="checkLinks">是否检查Word是否有超链接</param>
        public void ConvertWord2PDF(string docPath, string OutPDFPath, string printername, bool checkLinks = false)
        {
            // Reached only when checkLinks is passed explicitly, because C# prefers an overload
            // that needs no default values; the outline depth stays 5.
            this.ConvertWord2PDF(docPath, OutPDFPath, printername, 5, checkLinks);
        }

        /// <summary>
        /// Word转换pdf
        /// </summary>
        /// <param name="docPath">Word路径</param>
        /// <param name="OutPDFPath">pdf路径</param>
        /// <param name="PrinterName">打印机名称</param>
        /// <param name="CatalogLv">转换目录级别</param>
        public void ConvertWord2PDF(string docPath, string OutPDFPath, string PrinterName, int CatalogLv)
        {
            // By the same rule a four-argument call lands here and not on the five-parameter
            // overload, so hyperlink checking stays off.
            this.ConvertWord2PDF(docPath, OutPDFPath, PrinterName, CatalogLv, false);
        }

        /// <summary>
        /// Word转换Pdf
        /// </summary>
        /// <param name="docPath">Word路径</param>
        /// <param name="OutPDFPath">Pdf路径</param>
        /// <param name="PrinterName">打印机名称</param>
        /// <param name="CatalogLv">转换目录级别</param>
        /// <param name="checkLinks">是否检查Word中含有超链接</param>
        public void ConvertWord2PDF(string docPath, string OutPDFPath, string PrinterName, int CatalogLv, bool checkLinks = false)
        {
            this.WriteLog(Lookup.GetString(54), 10);
            // Direct export is tried only when IsWordSaveAsPdf finds a suitable installation:
            // Word's own export first, then ConvertWordByWps. Either route returning true ends the
            // method. If both return false, or the check itself fails, control falls through to
            // the printer path below, which needs PrinterName to be installed under exactly that
            // name.
            if (ConvertToPDF.IsWordSaveAsPdf())
            {
                if (this.ConvertWordBySaveAs(docPath, OutPDFPath, checkLinks))
                {
                    return;
                }
                this.WriteLog(Lookup.GetString(74), 10);
                if (this.ConvertWordByWps(docPath, OutPDFPath, checkLinks))
                {
                    return;
                }
            }
            this.WriteLog(Lookup.GetString(118), 35);
            if (!this.PrinterExists(PrinterName))
            {
                throw new Exception(PrinterName + Lookup.GetString(144));
            }
            // applicationClass and document stay null until created, and the finally block closes
            // Word only when document is set. keepPrinter stays true until the default printer has
            // actually been switched, so an exception before that point does not make finally set
            // the default to the empty name.
            Microsoft.Office.Interop.Word.ApplicationClass applicationClass = null;
            Microsoft.Office.Interop.Word.Document document = null;
            string defaultPrinter = "";
            bool keepPrinter = true;
            try
            {
                applicationClass = new Microsoft.Office.Interop.Word.ApplicationClass();
            }
            catch (Exception ex)
            {
                // Only a failure whose message contains all three looked-up fragments is rethrown,
                // wrapped in a looked-up message; any other failure is swallowed here and
                // applicationClass stays null for the try block below.
                if (ex.Message.Contains(Lookup.GetString(174)) && ex.Message.Contains(Lookup.GetString(250)) && ex.Message.Contains(Lookup.GetString(264)))
                {
                    throw new Exception(Lookup.GetString(274), ex);
                }
            }
            try
            {
                Application.DoEvents();
                object fileName = docPath;
                object missing = Type.Missing;
                // Word is kept hidden, and every optional argument of Documents.Open after the
                // path is Type.Missing so Word's defaults apply.
                applicationClass.Visible = false;
                document = applicationClass.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                // The spooler is started before the default printer is read and changed, so those
                // printer calls find it running.
                StartPrintSpoolerService();
                // The current default is saved before switching; keepPrinter becomes false only
                // after SetDefaultPrinter, which tells finally to put the saved name back.
                defaultPrinter = GetDefaultPrinterName();
                SetDefaultPrinter(PrinterName);
                keepPrinter = false;
                // GetPrinterPort looks the printer up through WMI and returns its port name, or an
                // empty string when no printer matches; the print job's output is expected to
                // appear at that path as a file.
                string portPath = GetPrinterPort(PrinterName);
                // probePath is the same port path with its suffix swapped. It serves only as the
                // temporary name in the rename probe below.
                string probePath = portPath.Replace(Lookup.GetString(340), Lookup.GetString(350));
                // The port must end with the looked-up suffix, compared in lower case; otherwise
                // the printer is rejected with an exception before anything is printed.
                if (!portPath.ToLower().EndsWith(Lookup.GetString(340)))
                {
                    throw new Exception(PrinterName + Lookup.GetString(362));
                }
                // A file left from an earlier job is removed so that the wait loop below can only
                // be satisfied by this job's output.
                if (File.Exists(portPath))
                {
                    File.Delete(portPath);
                }
                this.WriteLog(Lookup.GetString(408), 55);
                ArrayList headings = new ArrayList();
                ArrayList outlines = new ArrayList();
                // Headings are gathered only when CatalogLv is positive; with 0 or less, headings
                // stays empty and the rebuilt PDF gets no outline entries.
                if (CatalogLv > 0)
                {
                    foreach (Microsoft.Office.Interop.Word.Paragraph paragraph in applicationClass.ActiveDocument.Paragraphs)
                    {
                        try
                        {
                            // Word reports heading levels 1 to 9 and body text as 10, so with
                            // CatalogLv 5 only levels 1 to 4 pass the test below and body
                            // paragraphs never do.
                            int outlineLevel = Convert.ToInt32(paragraph.OutlineLevel);
                            if (outlineLevel < CatalogLv)
                            {
                                // The page of the paragraph's end and its vertical offset from the
                                // top of that page are read from Word before printing; a reported
                                // page of 0 is treated as page 1.
                                int pageNumber = Convert.ToInt32(paragraph.Range.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber));
                                int verticalPosition = Convert.ToInt32(paragraph.Range.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdVerticalPositionRelativeToPage));
                                if (pageNumber == 0)
                                {
                                    pageNumber = 1;
                                }
                                // Each heading becomes a Hashtable with its text, a destination
                                // string, a fixed value under a third key and its outline level.
                                // The destination is the page number, a separator and 850 minus
                                // the vertical offset: a heading 100 points below the top of page
                                // 3 gives 3, the separator and 750, so Word's downward offset
                                // becomes a value counted upward.
                                Hashtable hashtable = new Hashtable();
                                hashtable[Lookup.GetString(432)] = paragraph.Range.Text;
                                string pageKey = Lookup.GetString(446);
                                string pageText = pageNumber.ToString();
                                string separator = Lookup.GetString(458);
                                int top = 850 - verticalPosition;
                                hashtable[pageKey] = pageText + separator + top.ToString();
                                hashtable[Lookup.GetString(474)] = Lookup.GetString(490);
                                hashtable[Lookup.GetString(502)] = outlineLevel;
                                headings.Add(hashtable);
                            }
                        }
                        catch (Exception)
                        {
                            // A paragraph whose properties cannot be read is shown in a message
                            // box, which waits until the user closes it, and is then left out of
                            // the outline.
                            MessageBox.Show(paragraph.Range.Text);
                            continue;
                        }
                    }
                }
                if (document != null)
                {
                    object printMissing = Type.Missing;
                    // PrintOut is called with every argument left at its default, so the whole
                    // document goes at default settings to the printer Word treats as active.
                    document.PrintOut(ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing, ref printMissing);
                }
                Application.DoEvents();
                // Waits for the output file for at most 60 polls one second apart: retries starts
                // at 60 and drops after each sleep, so the exception comes after the sixtieth
                // second without the file.
                int retries = 60;
                while (!File.Exists(portPath))
                {
                    Thread.Sleep(1000);
                    Application.DoEvents();
                    retries--;
                    if (retries == 0)
                    {
                        throw new Exception(Lookup.GetString(512));
                    }
                }
                // A file that exists may still be written by the spooler. Renaming it to probePath
                // and straight back succeeds only when no other process holds it open, so a
                // completed round trip marks the output as finished. Any failure is swallowed and
                // retried one second later, with no upper bound on attempts.
                while (true)
                {
                    try
                    {
                        // If an earlier pass moved the file to probePath but failed to move it
                        // back, it is restored first so each probe starts from the expected name.
                        if (!File.Exists(portPath) && File.Exists(probePath))
                        {
                            File.Move(probePath, portPath);
                        }
                        Thread.Sleep(1000);
                        Application.DoEvents();
                        File.Move(portPath, probePath);
                        File.Move(probePath, portPath);
                        break;
                    }
                    catch
                    {
                        continue;
                    }
                }

                // Ghostscript writes OutPDFPath from the finished print file, which is deleted
                // afterwards.
                this.ConvertPsToPdf(portPath, OutPDFPath);
                if (File.Exists(portPath))
                {
                    File.Delete(portPath);
                }
                try
                {
                    // The PDF written by Ghostscript is copied page by page into a temporary file
                    // beside it with the heading outline attached, and then takes the place of the
                    // first file.
                    string tempPdfPath = OutPDFPath + Lookup.GetString(540);
                    // Nests the flat heading list into the outlines tree; stored levels of later
                    // headings may be reduced in the process.
                    this.BuildOutlines(headings, outlines);

                    iTextSharp.text.pdf.PdfReader reader = new iTextSharp.text.pdf.PdfReader(OutPDFPath);
                    // A4 is only the starting size; every page is resized to its source page
                    // before NewPage.
                    iTextSharp.text.Document doc = new iTextSharp.text.Document(iTextSharp.text.PageSize.A4);
                    FileStream fs = new FileStream(tempPdfPath, FileMode.Create);
                    iTextSharp.text.pdf.PdfWriter writer = iTextSharp.text.pdf.PdfWriter.GetInstance(doc, fs);

                    doc.Open();
                    // Every page is sized and rotated according to the same page of the printed
                    // PDF. iText page numbers are 1-based.
                    for (int i = 1; i <= reader.NumberOfPages; i++)
                    {
                        doc.SetPageSize(reader.GetPageSizeWithRotation(i));
                        doc.NewPage();
                        iTextSharp.text.pdf.PdfImportedPage page = writer.GetImportedPage(reader, i);

                        int rotation = reader.GetPageRotation(i);
                        // Pages rotated by 90 or 270 degrees are drawn with the matrix (0, -1, 1,
                        // 0, 0, h), which maps (x, y) to (y, h - x), h being the rotated height. A
                        // 595 by 842 page reported as 842 by 595 has h 595: x from 0 to 595 lands
                        // at y' from 595 down to 0, and y up to 842 becomes x', so the content
                        // fills the landscape page. Both angles use the same matrix; other pages
                        // are copied unchanged.
                        if (rotation == 90 || rotation == 270)
                        {
                            writer.DirectContent.AddTemplate(page, 0, -1f, 1f, 0, 0, reader.GetPageSizeWithRotation(i).Height);
                        }
                        else
                        {
                            writer.DirectContent.AddTemplate(page, 1f, 0, 0, 1f, 0, 0);
                        }
                    }
                    // The outline is assigned before doc.Close because closing the document is
                    // what writes it out. The Ghostscript file is then deleted, the temporary file
                    // copied over its name and afterwards removed.
                    reader.Close();
                    writer.Outlines = ToOutlines(outlines);
                    doc.Close();
                    fs.Close();
                    File.Delete(OutPDFPath);
                    File.Copy(tempPdfPath, OutPDFPath, true);
                    File.Delete(tempPdfPath);
                }
                catch (Exception ex2)
                {
                    // Any failure in the rebuild is rethrown with a looked-up prefix and only the
                    // caught message; the caught exception is not attached as the inner exception.
                    throw new Exception(Lookup.GetString(552) + ex2.Message);
                }
            }
            catch (Exception ex3)
            {
                throw ex3;
            }
            finally
            {
                try
                {
                    // Word is closed without saving and then quit, both inside this branch, so the
                    // Word instance is quit only when a document was opened. Errors while closing
                    // are swallowed so that the default printer is still restored below.
                    if (document != null)
                    {
                        object saveOption = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
                        object closeMissing = Type.Missing;
                        document.Close(ref saveOption, ref closeMissing, ref closeMissing);
                        object quitFormat = Type.Missing;
                        object quitRoute = Type.Missing;
                        applicationClass.Quit(ref saveOption, ref quitFormat, ref quitRoute);
                    }
                }
                catch
                {
                }
                // Restores the saved default printer only when it had been switched; the saved
                // name may be null when GetDefaultPrinterName found no default.
                if (!keepPrinter)
                {
                    SetDefaultPrinter(defaultPrinter);
                }
            }
        }

        /// <summary>
        /// 更新Word文档域
        /// </summary>
        /// <param name="docPath">Word全路径</param>
        public void UpdateWordFields(string docPath)
        {
            // Opens the document in a new Word instance, updates the fields of the active document
            // and saves it; any failure is logged at 0 percent instead of being thrown.
            Microsoft.Office.Interop.Word.ApplicationClass applicationClass = null;
            Microsoft.Office.Interop.Word.Document document = null;
            object saveOption = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
            object missing = Type.Missing;
            try
            {
                applicationClass = new Microsoft.Office.Interop.Word.ApplicationClass();
            }
            catch (Exception ex)
            {
                // Unlike the Word conversion, one matching fragment is enough here for the failure
                // to be rethrown; otherwise applicationClass stays null and the following try
                // fails into its own catch, which logs.
                if (ex.Message.Contains(Lookup.GetString(174)) || ex.Message.Contains(Lookup.GetString(250)) || ex.Message.Contains(Lookup.GetString(264)))
                {
                    throw new Exception(Lookup.GetString(274), ex);
                }
            }
            try
            {
                Application.DoEvents();
                object fileName = docPath;
                document = applicationClass.Documents.Open(ref fileName, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing, ref missing);
                // The active document is the one just opened, since this Word instance was created
                // for this call.
                applicationClass.ActiveDocument.Fields.Update();
                Microsoft.Office.Interop.Word.Documents documents = applicationClass.Documents;
                object noPrompt = Type.Missing;
                object originalFormat = Type.Missing;
                // Documents.Save saves every open document of the instance, which here is the
                // document opened from docPath.
                documents.Save(ref noPrompt, ref originalFormat);
                return;
            }
            catch (Exception ex2)
            {
                WriteLog(Lookup.GetString(614) + ex2.Message, 0);
                return;
            }
            finally
            {
                // Closing with wdDoNotSaveChanges after the explicit save keeps the updated fields
                // already on disk and writes nothing a second time.
                if (document != null)
                {
                    document.Close(ref saveOption, ref missing, ref missing);
                    document = null;
                }
                try
                {
                    if (applicationClass != null)
                    {
                        applicationClass.Quit(ref saveOption, ref missing, ref missing);
                        applicationClass = null;
                    }
                }
                catch
                {
                }
                // Two collection passes with finalizers run in between release the runtime
                // wrappers of the COM objects, including wrappers freed only by the first pass's
                // finalizers, so no managed reference to Word's objects is left.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// 具体的转换过程
        /// </summary>
        /// <param name="docPath"></param>
        /// <returns></returns>
        private bool ConvertWordBySaveAs(string docPath, string pdfPath, bool checkLinks = false)
        {
            // Word is driven here by late binding: the application type comes from an assembly
            // loaded from the startup folder, and every property and method is reached with
            // InvokeMember and a looked-up member name. The method returns true after the export,
            // returns false on failure so the caller can try its next route, and rethrows only the
            // two cases below.
            object wordApp = null;
            object wordDoc = null;
            try
            {
                wordApp = Activator.CreateInstance(Assembly.LoadFile(Application.StartupPath + Lookup.GetString(862)).GetType(Lookup.GetString(934)));
            }
            catch (Exception ex)
            {
                // If creation fails without a matching message, wordApp stays null; the first
                // InvokeMember call below then throws, and the catch turns that into a false
                // result.
                if (ex.Message.Contains(Lookup.GetString(174)) || ex.Message.Contains(Lookup.GetString(250)) || ex.Message.Contains(Lookup.GetString(264)))
                {
                    throw new Exception(Lookup.GetString(274), ex);
                }
            }
            object saveOption = Microsoft.Office.Interop.Word.WdSaveOptions.wdDoNotSaveChanges;
            object missing = Type.Missing;
            try
            {
                Application.DoEvents();
                object target = docPath;
                // Gets the documents collection and opens docPath with its fifteen optional
                // arguments left as Type.Missing.
                object documents = wordApp.GetType().InvokeMember(Lookup.GetString(1030), BindingFlags.GetProperty, null, wordApp, null);
                wordDoc = documents.GetType().InvokeMember(Lookup.GetString(1052), BindingFlags.InvokeMethod, null, documents, new object[]
                    {
                        target,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing,
                        missing
                    });
                if (checkLinks)
                {
                    // The hyperlink collection is fetched again on every pass, and the loop ends
                    // only when its count reads zero. Each pass walks the collection with its
                    // enumerator and calls one looked-up method on every link. Any exception is
                    // logged by the catch below, and the export goes on.
                    try
                    {
                        while (true)
                        {
                            object hyperlinks = wordDoc.GetType().InvokeMember(Lookup.GetString(1064), BindingFlags.GetProperty, null, wordDoc, null);
                            if (Convert.ToInt32(hyperlinks.GetType().InvokeMember(Lookup.GetString(1088), BindingFlags.GetProperty, null, hyperlinks, null)) == 0)
                            {
                                break;
                            }
                            object enumerator = hyperlinks.GetType().InvokeMember(Lookup.GetString(1102), BindingFlags.InvokeMethod, null, hyperlinks, new object[0]);
                            while ((bool)enumerator.GetType().InvokeMember(Lookup.GetString(1132), BindingFlags.InvokeMethod, null, enumerator, new object[0]))
                            {
                                object hyperlink = enumerator.GetType().InvokeMember(Lookup.GetString(1152), BindingFlags.GetProperty, null, enumerator, new object[0]);
                                hyperlink.GetType().InvokeMember(Lookup.GetString(1170), BindingFlags.InvokeMethod, null, hyperlink, new object[0]);
                            }
                            // Set after each pass that found links; this method only ever sets it
                            // to true.
                            this.WordHasLinks = true;
                        }
                    }
                    catch (Exception ex2)
                    {
                        this.WriteLog(Lookup.GetString(1186) + ex2.Message, 10);
                    }
                }
                // Export arguments go positionally: target path, PDF format, no opening
                // afterwards, optimize for print, whole document, from and to pages of 0, document
                // content only, document properties included, IRM kept, bookmarks from headings,
                // structure tags, bitmaps for fonts that cannot be embedded, no ISO 19005 output,
                // and a missing last argument. Heading bookmarks let Word produce the PDF outline
                // itself, so this route needs no BuildOutlines step.
                this.WriteLog(Lookup.GetString(652), 75);
                Microsoft.Office.Interop.Word.WdExportFormat exportFormat = Microsoft.Office.Interop.Word.WdExportFormat.wdExportFormatPDF;
                bool openAfterExport = false;
                Microsoft.Office.Interop.Word.WdExportOptimizeFor wdExportOptimizeFor = Microsoft.Office.Interop.Word.WdExportOptimizeFor.wdExportOptimizeForPrint;
                Microsoft.Office.Interop.Word.WdExportRange wdExportRange = Microsoft.Office.Interop.Word.WdExportRange.wdExportAllDocument;
                int fromPage = 0;
                int toPage = 0;
                Microsoft.Office.Interop.Word.WdExportItem wdExportItem = Microsoft.Office.Interop.Word.WdExportItem.wdExportDocumentContent;
                bool includeDocProps = true;
                bool keepIrm = true;
                Microsoft.Office.Interop.Word.WdExportCreateBookmarks wdExportCreateBookmarks = Microsoft.Office.Interop.Word.WdExportCreateBookmarks.wdExportCreateHeadingBookmarks;
                bool docStructureTags = true;
                bool bitmapMissingFonts = true;
                bool useIso19005 = false;
                wordDoc.GetType().InvokeMember(Lookup.GetString(1224), BindingFlags.InvokeMethod, null, wordDoc, new object[]
                    {
                        pdfPath,
                        exportFormat,
                        openAfterExport,
                        wdExportOptimizeFor,
                        wdExportRange,
                        fromPage,
                        toPage,
                        wdExportItem,
                        includeDocProps,
                        keepIrm,
                        wdExportCreateBookmarks,
                        docStructureTags,
                        bitmapMissingFonts,
                        useIso19005,
                        missing
                    });
                // A missing output file only brings up a message box; the method still returns
                // true after a one-second pause, so the caller does not try another route.
                if (!File.Exists(pdfPath))
                {
                    MessageBox.Show(Lookup.GetString(690));
                }
                Thread.Sleep(1000);
                bool result = true;
                return result;

            }
            catch (Exception ex3)
            {
                // Every failure is logged. Only an exception whose message equals the looked-up
                // text is rethrown; any other failure returns false.
                this.WriteLog(Lookup.GetString(820) + ex3.Message, 0);
                if (ex3.Message.Equals(Lookup.GetString(1266)))
                {
                    throw ex3;
                }
                return false;
            }
            finally
            {
                // The document is closed without saving and its COM reference released before Word
                // is quit, and both references are set to null before the collections below so
                // nothing keeps the wrappers alive.
                if (wordDoc != null)
                {
                    wordDoc.GetType().InvokeMember(Lookup.GetString(1294), BindingFlags.InvokeMethod, null, wordDoc, new[]
                        {
                            saveOption,
                            missing,
                            missing
                        });
                    Marshal.ReleaseComObject(wordDoc);
                    wordDoc = null;
                }
                try
                {
                    if (wordApp != null)
                    {
                        wordApp.GetType().InvokeMember(Lookup.GetString(1308), BindingFlags.InvokeMethod, null, wordApp, new[]
                            {
                                saveOption,
                                missing,
                                missing
                            });
                        Marshal.ReleaseComObject(wordApp);
                        wordApp = null;
                    }
                }
                catch
                {
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// wps转PDF
        /// </summary>
        /// <param name="docPath"></param>
        /// <param name="OutPDFPath"></param>
        public bool ConvertWPS2PDFUseSaveAs(string docPath, string OutPDFPath)
        {
            // Delegates with the third argument set to false.
            return this.ConvertWPS2PDFUseSaveAs(docPath, OutPDFPath, false);
        }

        /// <summary>
        /// 设置书签等级
        /// </summary>
        /// <param name="headings"></param>
        /// <param name="outlines"></param>
        private void BuildOutlines(ArrayList headings, ArrayList outlines)
        {
            // Turns the flat heading list, in document order, into a tree. Level-1 headings go
            // straight into outlines; each deeper heading is appended to the child list, kept
            // under one looked-up key, of the latest heading one level up. levelNCount holds how
            // many level-N headings have been added under the current parent, so count minus 1
            // indexes that parent's list, and adding a heading resets the counts of all deeper
            // levels.
            int level6Count = 0;
            int level1Count = 0;
            int level2Count = 0;
            int level3Count = 0;
            int level4Count = 0;
            int level5Count = 0;
            int level = 0;
            int previousLevel = 0;
            int gap = 0;
            Hashtable parent2 = null;
            Hashtable parent3 = null;
            Hashtable parent4 = null;
            Hashtable parent5 = null;
            Hashtable parent6 = null;
            int position = 0;
            foreach (Hashtable heading in headings)
            {
                // position is the 1-based index of the current heading, which is also the 0-based
                // index of the next one, where the renumbering loop below starts.
                position++;
                level = Convert.ToInt32(heading[Lookup.GetString(502)].ToString());
                // A level more than one step deeper than the previous heading is reduced to
                // previous + 1, and following headings at least as deep as its stored level are
                // reduced by the same gap until a shallower one appears. Levels 1, 3, 4, 2 become
                // 1, 2, 3, 2: at the 3 the gap is 1, the 4 becomes 3, and the 2 stops the loop. A
                // list starting at level 2 is reduced to 1 the same way, since previousLevel
                // starts at 0.
                if (level > previousLevel + 1)
                {
                    gap = level - (previousLevel + 1);
                    level = previousLevel + 1;
                    for (int i = position; i < headings.Count; i++)
                    {
                        int childLevel = Convert.ToInt32(((Hashtable)headings[i])[Lookup.GetString(502)]);
                        // The comparison uses the current heading's stored level, which this
                        // branch leaves unchanged; only the local level used for placement is
                        // reduced.
                        if (childLevel < Convert.ToInt32(heading[Lookup.GetString(502)].ToString()))
                        {
                            break;
                        }
                        ((Hashtable)headings[i])[Lookup.GetString(502)] = (object)(childLevel - gap);
                    }
                    previousLevel = level;
                }
                else
                {
                    previousLevel = level;
                }
                // Levels above 6 match no case, so such headings are left out of the tree,
                // although previousLevel has already been set to them.
                switch (level)
                {
                    case 1:
                        outlines.Add(heading);
                        level1Count++;
                        level2Count = 0;
                        level3Count = 0;
                        level4Count = 0;
                        level5Count = 0;
                        level6Count = 0;
                        break;
                    case 2:
                        // The parent is the latest level-1 heading; its child list is created on
                        // first use.
                        parent2 = (Hashtable)outlines[level1Count - 1];
                        if (!parent2.ContainsKey(Lookup.GetString(1446)))
                        {
                            parent2[Lookup.GetString(1446)] = new ArrayList();
                        }
                        ((ArrayList)parent2[Lookup.GetString(1446)]).Add(heading);
                        level2Count++;
                        level3Count = 0;
                        level4Count = 0;
                        level5Count = 0;
                        level6Count = 0;
                        break;
                    case 3:
                        // Each deeper case walks the same path down, taking at every level the
                        // latest entry by that level's count, and appends to the child list of the
                        // entry it reaches.
                        parent3 = (Hashtable)((ArrayList)((Hashtable)outlines[level1Count - 1])[Lookup.GetString(1446)])[level2Count - 1];
                        if (!parent3.ContainsKey(Lookup.GetString(1446)))
                        {
                            parent3[Lookup.GetString(1446)] = new ArrayList();
                        }
                        ((ArrayList)parent3[Lookup.GetString(1446)]).Add(heading);
                        level3Count++;
                        level4Count = 0;
                        level5Count = 0;
                        level6Count = 0;
                        break;
                    case 4:
                        parent4 = (Hashtable)((ArrayList)((Hashtable)((ArrayList)((Hashtable)outlines[level1Count - 1])[Lookup.GetString(1446)])[level2Count - 1])[Lookup.GetString(1446)])[level3Count - 1];
                        if (!parent4.ContainsKey(Lookup.GetString(1446)))
                        {
                            parent4[Lookup.GetString(1446)] = new ArrayList();
                        }
                        ((ArrayList)parent4[Lookup.GetString(1446)]).Add(heading);
                        level4Count++;
                        level5Count = 0;
                        level6Count = 0;
                        break;
                    case 5:
                        parent5 = (Hashtable)((ArrayList)((Hashtable)((ArrayList)((Hashtable)((ArrayList)((Hashtable)outlines[level1Count - 1])[Lookup.GetString(1446)])[level2Count - 1])[Lookup.GetString(1446)])[level3Count - 1])[Lookup.GetString(1446)])[level4Count - 1];
                        if (!parent5.ContainsKey(Lookup.GetString(1446)))
                        {
                            parent5[Lookup.GetString(1446)] = new ArrayList();
                        }
                        ((ArrayList)parent5[Lookup.GetString(1446)]).Add(heading);
                        level5Count++;
                        level6Count = 0;
                        break;
                    case 6:
                        parent6 = (Hashtable)((ArrayList)((Hashtable)((ArrayList)((Hashtable)((ArrayList)((Hashtable)((ArrayList)((Hashtable)outlines[level1Count - 1])[Lookup.GetString(1446)])[level2Count - 1])[Lookup.GetString(1446)])[level3Count - 1])[Lookup.GetString(1446)])[level4Count - 1])[Lookup.GetString(1446)])[level5Count - 1];
                        if (!parent6.ContainsKey(Lookup.GetString(1446)))
                        {
                            parent6[Lookup.GetString(1446)] = new ArrayList();
                        }
                        ((ArrayList)parent6[Lookup.GetString(1446)]).Add(heading);
                        level6Count++;
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the Ghostscript argument list and runs it through RunGhostscript, throwing when
        /// that reports failure. The switches come first, then the output path, further switches,
        /// and the input file last.
        /// </summary>
        private void ConvertPsToPdf(string psPath, string pdfPath)
        {
            string executablePath = Application.ExecutablePath;
            // The folder of the running executable: the path is cut at the last occurrence of the
            // looked-up separator and trailing backslashes are trimmed; libPath is built from that
            // folder.
            executablePath = executablePath.Substring(0, executablePath.LastIndexOf(Lookup.GetString(1458))).TrimEnd(new char[]
                {
                    '\\'
                });
            string libPath = executablePath + Lookup.GetString(1464);
            // The font folder is read from a value under a key of the current user's registry and
            // appended to one of the switches.
            string fontsPath = Registry.CurrentUser.OpenSubKey(Lookup.GetString(1506)).GetValue(Lookup.GetString(1638)).ToString();
            Collection<string> collection = new Collection<string>();
            // The library switch is added only when that folder exists next to the executable;
            // otherwise no library switch is passed.
            if (Directory.Exists(libPath))
            {
                collection.Add(Lookup.GetString(1652) + libPath);
            }
            collection.Add(Lookup.GetString(1660));
            collection.Add(Lookup.GetString(1668));
            collection.Add(Lookup.GetString(1690));
            collection.Add(Lookup.GetString(1708) + fontsPath);
            collection.Add(Lookup.GetString(1734));
            collection.Add(Lookup.GetString(1772));
            collection.Add(Lookup.GetString(1820));
            collection.Add(Lookup.GetString(1872));
            collection.Add(Lookup.GetString(1894));
            collection.Add(Lookup.GetString(1960));
            collection.Add(Lookup.GetString(2022));
            collection.Add(Lookup.GetString(2066));
            collection.Add(Lookup.GetString(2110));
            collection.Add(Lookup.GetString(2150));
            collection.Add(Lookup.GetString(2190));
            // Every occurrence of the separator text in the output path is replaced by another
            // looked-up text before it is joined to its switch; the input path below is changed
            // the same way.
            collection.Add(Lookup.GetString(2254) + pdfPath.Replace(Lookup.GetString(1458), Lookup.GetString(2284)));
            collection.Add(Lookup.GetString(2290));
            collection.Add(Lookup.GetString(2342));
            collection.Add(Lookup.GetString(2402));
            collection.Add(Lookup.GetString(2452));
            collection.Add(Lookup.GetString(2510));
            collection.Add(Lookup.GetString(2560));
            collection.Add(Lookup.GetString(2630));
            collection.Add(Lookup.GetString(2690));
            collection.Add(Lookup.GetString(2758));
            collection.Add(Lookup.GetString(2810));
            collection.Add(Lookup.GetString(2866));
            collection.Add(Lookup.GetString(2936));
            collection.Add(Lookup.GetString(2986));
            collection.Add(Lookup.GetString(3004));
            collection.Add(Lookup.GetString(3048));
            collection.Add(Lookup.GetString(3106));
            collection.Add(Lookup.GetString(3148));
            collection.Add(Lookup.GetString(3204));
            collection.Add(Lookup.GetString(3274));
            collection.Add(Lookup.GetString(3342));
            collection.Add(Lookup.GetString(3402));
            collection.Add(Lookup.GetString(3444));
            collection.Add(psPath.Replace(Lookup.GetString(1458), Lookup.GetString(2284)));
            if (!this.RunGhostscript(collection))
            {
                throw new Exception("Ghostscript conversion failed.");
            }
        }

        /// <summary>
        /// 检查是否安装了Word且可以直接保存为PDF
        /// </summary>
        /// <returns>true可以,false不可以</returns>
        public static bool IsWordSaveAsPdf()
        {
            // Checks registry entries under the local machine in a fixed order and returns true at
            // the first match. The first three keys each give a folder value to which a looked-up
            // file name is appended, and that file must exist; the first key also needs a second
            // key to be present. The last check needs a key with at least one subkey, tried under
            // the local machine and then under the current user.
            RegistryKey rKey = Registry.LocalMachine;
            RegistryKey LKey = rKey.OpenSubKey(Lookup.GetString(3452));
            if (LKey != null)
            {
                // When the value is missing, the ternary yields an empty string, because + binds
                // tighter than ?:, and File.Exists returns false for it, so a key without the
                // value never matches.
                if (File.Exists((LKey.GetValue(Lookup.GetString(3552)) == null ? "" : LKey.GetValue(Lookup.GetString(3552)).ToString() + Lookup.GetString(3564))) && rKey.OpenSubKey(Lookup.GetString(3590)) != null)
                {
                    return true;
                }
            }
            RegistryKey LKey2 = rKey.OpenSubKey(Lookup.GetString(3736));
            if (LKey2 != null)
            {
                if (File.Exists((LKey2.GetValue(Lookup.GetString(3552)) == null ? "" : LKey2.GetValue(Lookup.GetString(3552)).ToString() + Lookup.GetString(3564))))
                {
                    return true;
                }
            }
            RegistryKey LKey3 = rKey.OpenSubKey(Lookup.GetString(3836));
            if (LKey3 != null)
            {
                if (File.Exists((LKey3.GetValue(Lookup.GetString(3552)) == null ? "" : LKey3.GetValue(Lookup.GetString(3552)).ToString() + Lookup.GetString(3564))))
                {
                    return true;
                }
            }
            RegistryKey LKey4 = rKey.OpenSubKey(Lookup.GetString(3968));
            // The current user key is tried when the local machine key is missing or has no
            // subkeys; ConvertExcelByFallback checks the same subkey path under the local machine.
            if (LKey4 == null || LKey4.SubKeyCount == 0)
            {
                LKey4 = Registry.CurrentUser.OpenSubKey(Lookup.GetString(1320));
            }
            if (LKey4 != null && LKey4.SubKeyCount > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 启动打印服务
        /// </summary>
        public void StartPrintSpoolerService()
        {
            // Starts the service when it is stopped or stopping, then waits a fixed 1.5 seconds
            // instead of waiting for a status; a running service is left alone with no delay.
            ServiceController serviceController = new ServiceController(Lookup.GetString(4020));
            if (serviceController.Status.Equals(ServiceControllerStatus.Stopped) || serviceController.Status.Equals(ServiceControllerStatus.StopPending))
            {
                serviceController.Start();
                serviceController.Refresh();
                Thread.Sleep(1500);
            }
        }

        /// <summary>
        /// Html转换pdf
        /// </summary>
        /// <param name="HtmlPath">Html路径</param>
        /// <param name="OutPDFPath">pdf路径</param>
        public void ConvertHtml2PDF(string HtmlPath, string OutPDFPath)
        {
            this.ConvertHtml2PDF(HtmlPath, OutPDFPath, new HtmlPrintSetting());
        }

        /// <summary>
        /// Html转换pdf
        /// </summary>
        /// <param name="HtmlPath">Html路径</param>
        /// <param name="OutPDFPath">pdf路径</param>
        /// <param name="settings">HtmlPdf转换设置</param>
        public void ConvertHtml2PDF(string HtmlPath, string OutPDFPath, HtmlPrintSetting settings)
        {
            // Converts with ExpertPdf into memory and writes the bytes in one go; FileMode.Create
            // replaces an existing file, and no file is created when the conversion throws.
            PdfConverter pdfConverter = new PdfConverter();
            pdfConverter.LicenseKey = Lookup.GetString(4050);
            // Landscape is set only when requested; otherwise the orientation stays at the
            // converter's default.
            if (settings.Landscape)
            {
                pdfConverter.PdfDocumentOptions.PdfPageOrientation = PDFPageOrientation.Landscape;
            }
            pdfConverter.PdfDocumentOptions.PdfPageSize = settings.PageSize;
            pdfConverter.PdfDocumentOptions.PdfCompressionLevel = PdfCompressionLevel.Normal;
            pdfConverter.PdfDocumentOptions.ShowHeader = settings.ShowHeader;
            pdfConverter.PdfDocumentOptions.ShowFooter = settings.ShowFooter;
            pdfConverter.PdfDocumentOptions.LeftMargin = settings.LeftMargin;
            pdfConverter.PdfDocumentOptions.RightMargin = settings.RightMargin;
            pdfConverter.PdfDocumentOptions.TopMargin = settings.TopMargin;
            pdfConverter.PdfDocumentOptions.BottomMargin = settings.BottomMargin;
            pdfConverter.PdfDocumentOptions.GenerateSelectablePdf = settings.GenerateSelectablePdf;
            pdfConverter.PdfDocumentOptions.EmbedFonts = true;
            pdfConverter.PdfFooterOptions.FooterText = settings.FooterText;
            pdfConverter.PdfFooterOptions.FooterTextColor = settings.FooterTextColor;
            pdfConverter.PdfFooterOptions.PageNumberText = settings.PageNumberText;
            pdfConverter.PdfFooterOptions.DrawFooterLine = settings.DrawFooterLine;
            pdfConverter.PdfFooterOptions.ShowPageNumber = settings.ShowPageNumber;
            // HtmlPath is handed to GetPdfBytesFromUrl as given, and the whole PDF comes back as
            // one byte array.
            byte[] pdfBytesFromUrl = pdfConverter.GetPdfBytesFromUrl(HtmlPath);
            FileStream fileStream = new FileStream(OutPDFPath, FileMode.Create);
            BinaryWriter binaryWriter = new BinaryWriter(fileStream);
            binaryWriter.Write(pdfBytesFromUrl);
            binaryWriter.Close();
            fileStream.Close();
        }

        /// <summary>
        /// 图片转换pdf
        /// </summary>
        /// <param name="srcPath">单个图片的全路径</param>
        /// <param name="OutPDFPath">目标Pdf路径</param>
        public void ConvertImage2PDF(string srcPath, string OutPDFPath)
        {
            // Wraps the single path in a one-element array.
            this.ConvertImage2PDF(new string[]
                {
                    srcPath
                }, OutPDFPath);
        }

        /// <summary>
        /// 图片转换pdf
        /// </summary>
        /// <param name="srcPath">图片路径</param>
        /// <param name="OutPDFPath">pdf路径</param>
        public void ConvertImage2PDF(string[] srcPath, string OutPDFPath)
        {
            // Without scaling, images are resized by iTextSharp instead of being redrawn.
            this.ConvertImage2PDF(srcPath, OutPDFPath, false);
        }

        /// <summary>
        /// 图片转换pdf
        /// </summary>
        /// <param name="srcPath">图片路径</param>
        /// <param name="OutPDFPath">pdf路径</param>
        /// <param name="NeedScale">是否压缩</param>
        public void ConvertImage2PDF(string[] srcPath, string OutPDFPath, bool NeedScale)
        {
            // Pages are A4 with 50-point margins on every side; with A4 at 595 by 842 points, the
            // usable box is 495 by 742, which maxWidth and maxHeight hold.
            Document document = new Document(iTextSharp.text.PageSize.A4, 50f, 50f, 50f, 50f);
            FileStream fileStream = new FileStream(OutPDFPath, FileMode.Create, FileAccess.Write);
            PdfWriter writer = PdfWriter.GetInstance(document, fileStream);
            document.Open();
            int maxWidth = (int)(iTextSharp.text.PageSize.A4.Width - 100f);
            int maxHeight = (int)(iTextSharp.text.PageSize.A4.Height - 100f);
            for (int i = 0; i < srcPath.Length; i++)
            {
                System.Drawing.Bitmap bitmap = null;
                try
                {
                    bitmap = new System.Drawing.Bitmap(srcPath[i]);
                }
                catch (Exception ex)
                {
                    throw new Exception(Lookup.GetString(4126) + srcPath[i] + Lookup.GetString(4142) + ex.Message);
                }
                int left = 0;
                int top = 0;
                int width = bitmap.Width;
                int height = bitmap.Height;
                System.Drawing.Rectangle rect = new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height);
                // Images are only reduced, never enlarged: when either ratio is below 1, the
                // smaller ratio is applied to both sides. A 1000 by 500 image gives a height ratio
                // of 1.484 and a width ratio of 0.495, so the width ratio is used and the result
                // is 495 by 247 after truncation. Images that already fit keep their own size in
                // rect.
                float heightRatio = maxHeight / (float)rect.Height;
                float widthRatio = maxWidth / (float)bitmap.Width;
                if (heightRatio < 1f || widthRatio < 1f)
                {
                    if (widthRatio > heightRatio)
                    {
                        int scaledHeight = (int)(height * heightRatio);
                        int scaledWidth = (int)(width * heightRatio);
                        rect = new System.Drawing.Rectangle(left, top, scaledWidth, scaledHeight);
                    }
                    else
                    {
                        int scaledHeight = (int)(height * widthRatio);
                        int scaledWidth = (int)(width * widthRatio);
                        rect = new System.Drawing.Rectangle(left, top, scaledWidth, scaledHeight);
                    }
                }
                System.Drawing.Bitmap bitmap2 = bitmap;
                // With NeedScale the image is redrawn at rect's size with low-quality
                // interpolation and the first bitmap is disposed; without it the first bitmap is
                // kept and rect only guides ScaleToFit below.
                if (NeedScale)
                {
                    try
                    {
                        bitmap2 = new System.Drawing.Bitmap(rect.Width, rect.Height);
                        System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bitmap2);
                        graphics.InterpolationMode = InterpolationMode.Low;
                        graphics.DrawImage(bitmap, rect, new System.Drawing.Rectangle(0, 0, bitmap.Width, bitmap.Height), System.Drawing.GraphicsUnit.Pixel);
                        graphics.Dispose();
                        bitmap.Dispose();
                    }
                    catch (Exception ex2)
                    {
                        throw new Exception(Lookup.GetString(4126) + srcPath[i] + Lookup.GetString(4148) + rect.Width.ToString() + Lookup.GetString(4158) + rect.Height.ToString() + Lookup.GetString(4168) + ex2.Message);
                    }
                }
                try
                {
                    // ImageOf is given the bitmap and the JPEG format. Each image goes on its own
                    // page, and since iTextSharp ignores NewPage on a page with nothing on it, the
                    // first image uses the first page.
                    iTextSharp.text.Image image = ImageOf(bitmap2, ImageFormat.Jpeg);
                    if (!NeedScale)
                    {
                        // A redrawn bitmap already has rect's size, so only the unscaled bitmap is
                        // fitted here.
                        image.ScaleToFit((float)rect.Width, (float)rect.Height);
                    }
                    document.NewPage();
                    document.Add(image);
                }
                catch
                {
                    // If adding the image fails, the bitmap is copied once more at full size with
                    // default interpolation and the attempt repeated; a second failure throws with
                    // the path and the target size.
                    try
                    {
                        bitmap2 = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height);
                        System.Drawing.Graphics graphics2 = System.Drawing.Graphics.FromImage(bitmap2);
                        graphics2.InterpolationMode = InterpolationMode.Default;
                        graphics2.DrawImage(bitmap, 0, 0);
                        graphics2.Dispose();
                        bitmap.Dispose();
                        iTextSharp.text.Image image2 = ImageOf(bitmap2, ImageFormat.Jpeg);
                        image2.ScaleToFit((float)rect.Width, (float)rect.Height);
                        document.NewPage();
                        document.Add(image2);
                    }
                    catch (Exception ex3)
                    {
                        throw new Exception(Lookup.GetString(4178) + srcPath[i] + Lookup.GetString(4148) + rect.Width.ToString() + Lookup.GetString(4158) + rect.Height.ToString() + Lookup.GetString(4168) + ex3.Message);
                    }
                }
                // Disposes whichever bitmap was added; without NeedScale that is the bitmap loaded
                // from the file.
                bitmap2.Dispose();
            }
            // Closing the document finishes the PDF before the writer and the stream are closed.
            if (document != null)
            {
                if (document.IsOpen())
                {
                    document.Close();
                }
            }
            if (writer != null)
            {
                writer.Close();
            }
            fileStream.Close();
        }

        /// <summary>
        /// 图片转换pdf
        /// </summary>
        /// <param name="PrinterName">打印机名称</param>
        /// <param name="srcPath">图片路径</param>
        /// <param name="OutPDFPath">pdf路径</param>
        public void ConvertImage2PDF(string srcPath, string OutPDFPath, string PrinterName)
        {
            this.ConvertImage2PDF(new string[]
                {
                    srcPath
                }, OutPDFPath, PrinterName);
        }

        /// <summary>
        /// 图片转换pdf
        /// </summary>
        /// <param name="PrinterName">打印机名称</param>
        /// <param name="srcPath">图片路径</param>
        /// <param name="OutPDFPath">pdf路径</param>
        public void ConvertImage2PDF(string[] srcPath, string OutPDFPath, string PrinterName)
        {
            // Same print, wait and Ghostscript flow as the Word printer path, with the pages drawn
            // by PrintImagePage; printErrors is cleared first so that only failures of this run
            // can make it throw.
            this.printErrors = "";
            if (!this.PrinterExists(PrinterName))
            {
                throw new Exception(PrinterName + Lookup.GetString(144));
            }
            string defaultPrinter = this.GetDefaultPrinterName();
            SetDefaultPrinter(PrinterName);
            string portPath = this.GetPrinterPort(PrinterName);
            string probePath = portPath.Replace(Lookup.GetString(340), Lookup.GetString(350));
            if (!portPath.ToLower().EndsWith(Lookup.GetString(340)))
            {
                throw new Exception(PrinterName + Lookup.GetString(362));
            }
            try
            {
                if (File.Exists(portPath))
                {
                    File.Delete(portPath);
                }
                // imagePaths and currentImageIndex must be set before Print, because
                // PrintImagePage reads them for every page.
                this.imagePaths = srcPath;
                this.currentImageIndex = 0;
                PrintDocument printDocument = new PrintDocument();
                printDocument.PrintPage += this.PrintImagePage;
                // PrintDocument margins are in hundredths of an inch, so 50 is half an inch on the
                // left and right; top and bottom keep their defaults.
                printDocument.DefaultPageSettings.Margins.Left = 50;
                printDocument.DefaultPageSettings.Margins.Right = 50;
                // Print calls PrintImagePage once per page until it sets HasMorePages to false.
                printDocument.Print();
                Application.DoEvents();
                // Same 60-second wait and rename probe as in ConvertWord2PDF.
                int retries = 60;
                while (!File.Exists(portPath))
                {
                    Thread.Sleep(1000);
                    Application.DoEvents();
                    retries--;
                    if (retries == 0)
                    {
                        throw new Exception(Lookup.GetString(512));
                    }
                }
                while (true)
                {
                    try
                    {
                        if (!File.Exists(portPath) && File.Exists(probePath))
                        {
                            File.Move(probePath, portPath);
                        }
                        Thread.Sleep(1000);
                        Application.DoEvents();
                        File.Move(portPath, probePath);
                        File.Move(probePath, portPath);
                        break;
                    }
                    catch
                    {
                        continue;
                    }
                }
                this.ConvertPsToPdf(portPath, OutPDFPath);
                if (File.Exists(portPath))
                {
                    File.Delete(portPath);
                }
                // Images that could not be drawn do not stop the job; their messages are thrown
                // only after the PDF has been written.
                if (!string.IsNullOrEmpty(this.printErrors))
                {
                    throw new Exception(this.printErrors);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The default printer saved above is restored whether or not the conversion
                // succeeded.
                SetDefaultPrinter(defaultPrinter);
            }
        }

        /// <summary>
        /// 打印每一页
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrintImagePage(object sender, PrintPageEventArgs e)
        {
            // Draws one image per call and then moves currentImageIndex on; with no list, or with
            // the list used up, it returns without drawing.
            if (this.imagePaths == null)
            {
                return;
            }
            if (this.currentImageIndex >= this.imagePaths.Length)
            {
                return;
            }
            try
            {
                // Reading the bytes into a MemoryStream keeps the image file itself from staying
                // locked while the image is in use.
                System.Drawing.Image image = System.Drawing.Image.FromStream(new MemoryStream(File.ReadAllBytes(this.imagePaths[this.currentImageIndex])));
                int x = e.MarginBounds.X;
                int y = e.MarginBounds.Y;
                int width = image.Width;
                int height = image.Height;
                System.Drawing.Rectangle rectangle = new System.Drawing.Rectangle(0, 0, image.Width, image.Height);
                // The image is always scaled to the margin bounds, up or down, by the smaller
                // ratio. A 1500 by 1000 image in 750 by 1000 bounds has a height ratio of 1.0 and
                // a width ratio of 0.5, so it is drawn 750 by 500 at the top-left corner of the
                // margins.
                float heightRatio = e.MarginBounds.Height / (float)rectangle.Height;
                float widthRatio = e.MarginBounds.Width / (float)image.Width;
                if (widthRatio > heightRatio)
                {
                    int scaledHeight = (int)(height * heightRatio);
                    int scaledWidth = (int)(width * heightRatio);
                    rectangle = new System.Drawing.Rectangle(x, y, scaledWidth, scaledHeight);
                }
                else
                {
                    int scaledHeight = (int)(height * widthRatio);
                    int scaledWidth = (int)(width * widthRatio);
                    rectangle = new System.Drawing.Rectangle(x, y, scaledWidth, scaledHeight);
                }
                e.Graphics.DrawImage(image, rectangle, 0, 0, image.Width, image.Height, System.Drawing.GraphicsUnit.Pixel);
            }
            catch (Exception ex)
            {
                // A failed image is recorded and its page left blank; the index still moves on
                // below, so the remaining images still print.
                this.printErrors = this.printErrors + ex.Message + Lookup.GetString(4194);
            }
            this.currentImageIndex++;
            // Further pages are requested while images remain; the last image ends the job.
            if (this.currentImageIndex < this.imagePaths.Length)
            {
                e.HasMorePages = true;
                return;
            }
            e.HasMorePages = false;
        }

        /// <summary>
        /// 工程向导(.MPP文件)转PDF
        /// </summary>
        /// <param name="srcPath">Project完整路径</param>
        /// <param name="OutPDFPath">PDF完整路径</param>
        /// <param name="PrinterName">打印机名称</param>
        public void ConvertProject2PDF(string srcPath, string OutPDFPath, string PrinterName)
        {
            // Prints a Microsoft Project file through the same printer, wait and Ghostscript flow.
            // Any failure inside the try, including the wait timeout, comes out wrapped in one of
            // two looked-up messages.
            if (!this.PrinterExists(PrinterName))
            {
                throw new Exception(PrinterName + Lookup.GetString(144));
            }
            string defaultPrinter = this.GetDefaultPrinterName();
            SetDefaultPrinter(PrinterName);
            string portPath = this.GetPrinterPort(PrinterName);
            string probePath = portPath.Replace(Lookup.GetString(340), Lookup.GetString(350));
            if (!portPath.ToLower().EndsWith(Lookup.GetString(340)))
            {
                throw new Exception(PrinterName + Lookup.GetString(362));
            }
            Microsoft.Office.Interop.MSProject.ApplicationClass applicationClass = null;
            object value = Type.Missing;
            bool opened = false;
            try
            {
                if (File.Exists(portPath))
                {
                    File.Delete(portPath);
                }
                try
                {
                    applicationClass = new Microsoft.Office.Interop.MSProject.ApplicationClass();
                    Application.DoEvents();
                    // FileOpen reports success as a bool; the file is printed only when it opened,
                    // and otherwise the wait loop below runs until its timeout.
                    opened = applicationClass.FileOpen(srcPath, false, value, value, value, value, value, value, value, value, value, Microsoft.Office.Interop.MSProject.PjPoolOpen.pjPoolReadWrite, value, value, value, value);
                }
                catch (Exception ex)
                {
                    if (ex.Message.Contains(Lookup.GetString(4202)) && ex.Message.Contains(Lookup.GetString(250)) && ex.Message.Contains(Lookup.GetString(264)))
                    {
                        throw new Exception(Lookup.GetString(4278), ex);
                    }
                    throw new Exception(Lookup.GetString(4356), ex);
                }
                Application.DoEvents();
                if (opened)
                {
                    applicationClass.FilePrint(value, value, value, value, value, value, value, value, value, value, false);
                }
                Application.DoEvents();
                int retries = 60;
                while (!File.Exists(portPath))
                {
                    Thread.Sleep(1000);
                    Application.DoEvents();
                    retries--;
                    if (retries == 0)
                    {
                        throw new Exception(Lookup.GetString(512));
                    }
                }
                while (true)
                {
                    try
                    {
                        if (!File.Exists(portPath) && File.Exists(probePath))
                        {
                            File.Move(probePath, portPath);
                        }
                        Thread.Sleep(1000);
                        Application.DoEvents();
                        File.Move(portPath, probePath);
                        File.Move(probePath, portPath);
                        break;
                    }
                    catch
                    {
                        continue;
                    }
                }
                this.ConvertPsToPdf(portPath, OutPDFPath);
                if (File.Exists(portPath))
                {
                    File.Delete(portPath);
                }
            }
            catch (Exception ex2)
            {
                if (ex2.Message.Contains(Lookup.GetString(4202)) && ex2.Message.Contains(Lookup.GetString(250)) && ex2.Message.Contains(Lookup.GetString(264)))
                {
                    throw new Exception(Lookup.GetString(4278), ex2);
                }
                throw new Exception(Lookup.GetString(4356), ex2);
            }
            finally
            {
                // Only when the file was opened is it closed without saving, with errors ignored,
                // and Project quit; the saved default printer is restored in every case.
                if (opened)
                {
                    try
                    {
                        applicationClass.FileCloseEx(Microsoft.Office.Interop.MSProject.PjSaveType.pjDoNotSave, Type.Missing, Type.Missing);
                    }
                    catch
                    {
                    }
                    applicationClass.Quit(Microsoft.Office.Interop.MSProject.PjSaveType.pjPromptSave);
                }
                SetDefaultPrinter(defaultPrinter);
            }
        }

        /// <summary>
        /// Excel转换pdf
        /// </summary>
        /// <param name="docPath">Excel路径</param>
        /// <param name="OutPDFPath">pdf路径</param>
        public void ConvertExcel2PDF(string docPath, string OutPDFPath, bool isPageSizeA3 = false)
        {
            // Prints to g_strDriverName when both direct export routes fail.
            this.ConvertExcel2PDF(docPath, OutPDFPath, this.g_strDriverName, isPageSizeA3);
        }

        /// <summary>
        /// Excel转换pdf
        /// </summary>
        /// <param name="srcPath">Excel路径</param>
        /// <param name="OutPDFPath">pdf完整文件路径包含文件名</param>
        /// <param name="PrinterName">打印机名称</param>
        public void ConvertExcel2PDF(string srcPath, string OutPDFPath, string PrinterName, bool isPageSizeA3 = false)
        {
            this.WriteLog(Lookup.GetString(54), 10);
            // Two export routes are tried first; each returns false on failure instead of
            // throwing, and the printer path below runs only when both have failed.
            if (this.ConvertExcelBySaveAs(srcPath, OutPDFPath, isPageSizeA3))
            {
                return;
            }
            if (this.ConvertExcelByFallback(srcPath, OutPDFPath, isPageSizeA3))
            {
                return;
            }
            this.WriteLog(Lookup.GetString(118), 35);
            if (!this.PrinterExists(PrinterName))
            {
                throw new Exception(PrinterName + Lookup.GetString(144));
            }
            Microsoft.Office.Interop.Excel.ApplicationClass applicationClass = null;
            Microsoft.Office.Interop.Excel.Workbook workbook = null;
            Microsoft.Office.Interop.Excel.Sheets sheets = null;
            string defaultPrinter = "";
            bool keepPrinter = true;
            try
            {
                applicationClass = new Microsoft.Office.Interop.Excel.ApplicationClass();
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains(Lookup.GetString(4424)) && ex.Message.Contains(Lookup.GetString(250)) && ex.Message.Contains(Lookup.GetString(264)))
                {
                    throw new Exception(Lookup.GetString(4500), ex);
                }
            }
            try
            {
                Application.DoEvents();
                // Workbooks.Add with a file name creates a new workbook based on that file, so the
                // A3 change below affects only the copy and never the source file.
                workbook = applicationClass.Workbooks.Add(srcPath);
                if (isPageSizeA3)
                {
                    sheets = workbook.Sheets;
                    // Excel sheets are 1-based; every sheet gets A3 paper before printing.
                    for (int i = sheets.Count; i > 0; i--)
                    {
                        ((Microsoft.Office.Interop.Excel.Worksheet)sheets[i]).PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA3;
                    }
                }
                // As in the Word path, keepPrinter turns false only after the switch, so finally
                // restores the default printer only when it was changed.
                defaultPrinter = this.GetDefaultPrinterName();
                SetDefaultPrinter(PrinterName);
                keepPrinter = false;
                string portPath = this.GetPrinterPort(PrinterName);
                string probePath = portPath.Replace(Lookup.GetString(340), Lookup.GetString(350));
                if (!portPath.ToLower().EndsWith(Lookup.GetString(340)))
                {
                    throw new Exception(PrinterName + Lookup.GetString(362));
                }
                if (File.Exists(portPath))
                {
                    File.Delete(portPath);
                }
                Application.DoEvents();
                if (workbook != null)
                {
                    // The workbook is printed with every argument left at its default.
                    workbook.PrintOut(Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                }
                Application.DoEvents();
                int retries = 60;
                while (!File.Exists(portPath))
                {
                    Thread.Sleep(1000);
                    Application.DoEvents();
                    retries--;
                    if (retries == 0)
                    {
                        throw new Exception(Lookup.GetString(512));
                    }
                }
                while (true)
                {
                    try
                    {
                        if (!File.Exists(portPath) && File.Exists(probePath))
                        {
                            File.Move(probePath, portPath);
                        }
                        Thread.Sleep(1000);
                        Application.DoEvents();
                        File.Move(portPath, probePath);
                        File.Move(probePath, portPath);
                        break;
                    }
                    catch
                    {
                        continue;
                    }
                }
                this.ConvertPsToPdf(portPath, OutPDFPath);
                if (File.Exists(portPath))
                {
                    File.Delete(portPath);
                }
            }
            catch (Exception ex2)
            {
                throw ex2;
            }
            finally
            {
                // The workbook is closed without saving, and Excel quit, only when the workbook
                // was created.
                if (workbook != null)
                {
                    workbook.Close(false, Type.Missing, Type.Missing);
                    applicationClass.Quit();
                }
                if (!keepPrinter)
                {
                    SetDefaultPrinter(defaultPrinter);
                }
            }
        }

        /// <summary>
        /// Excel转换pdf,生成只含指定sheet的临时文件->转换->删除临时文件
        /// </summary>
        /// <param name="srcPath">Excel路径</param>
        /// <param name="OutPDFPath">pdf完整文件路径包含文件名</param>
        /// <param name="PrinterName">打印机名称</param>
        /// <param name="SheetName">要转换的sheet名称</param>
        /// <param name="isPageSizeA3">是否设置为A3纸张</param>
        public void ConvertExcel2PDF(string srcPath, string OutPDFPath, string PrinterName, string SheetName, bool isPageSizeA3 = false)
        {
            // Makes a single-sheet copy, converts it and deletes it; the copy is deleted only when
            // the conversion returns normally.
            string tempPath = this.ExcelOneSheets(srcPath, SheetName);
            ConvertExcel2PDF(tempPath, OutPDFPath, PrinterName, isPageSizeA3);
            if (File.Exists(tempPath))
            {
                File.Delete(tempPath);
            }
        }

        /// <summary>
        /// excel表格，生成一个只包含一个sheet的临时文件路径（为了解决打印问题）
        /// </summary>
        /// <param name="FilePath">Excel路径</param>
        /// <param name="SheetName">工作表名称（要转换的sheet名称）</param>
        /// <returns>返回只包含一个工作表的临时Excel的文件路径</returns>
        public string ExcelOneSheets(string FilePath, string SheetName)
        {
            // Creates a workbook from FilePath, deletes every sheet not named SheetName, saves the
            // rest under a new name beside the source and returns that path; after any failure it
            // logs and returns an empty string.
            Microsoft.Office.Interop.Excel.ApplicationClass DownExcelapp = null;
            Microsoft.Office.Interop.Excel.Workbook DownExcelWorkbook = null;
            Microsoft.Office.Interop.Excel.Sheets DownExcelWorkSheets = null;
            Microsoft.Office.Interop.Excel.Worksheet DownExcelWorkSheet = null;

            try
            {
                DownExcelapp = new Microsoft.Office.Interop.Excel.ApplicationClass();
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains(Lookup.GetString(4424)) && ex.Message.Contains(Lookup.GetString(250)) && ex.Message.Contains(Lookup.GetString(264)))
                {
                    throw new Exception(Lookup.GetString(4500), ex);
                }
            }

            try
            {
                Application.DoEvents();
                // Add builds a copy in memory based on the file, so the deletions below do not
                // touch the source workbook.
                DownExcelWorkbook = DownExcelapp.Workbooks.Add(FilePath);
                DownExcelWorkSheets = DownExcelWorkbook.Sheets;

                // Alerts are turned off so Delete does not wait on a confirmation dialog.
                DownExcelapp.DisplayAlerts = false;

                //删除指定名称外的工作表
                for (int intSheetNum = DownExcelWorkSheets.Count; intSheetNum > 0; intSheetNum--)
                {
                    // The loop runs from the last sheet down to 1 so deleting a sheet does not
                    // shift the indexes still to be visited. Names are compared exactly, case
                    // included. If no sheet matches, Excel refuses to delete the last remaining
                    // sheet, which ends in the catch and an empty result.
                    DownExcelWorkSheet = (Microsoft.Office.Interop.Excel.Worksheet)DownExcelWorkSheets[intSheetNum];
                    if (DownExcelWorkSheet.Name != SheetName)
                    {
                        DownExcelWorkSheet.Delete();
                    }
                }

                // fpath1 covers the characters after the last occurrence of the separator text up
                // to and including the first character of the last occurrence of the second
                // looked-up text; it is replaced by a new GUID followed by that text, so the copy
                // gets a fresh name in the source folder.
                var fpath1 = FilePath.Substring(FilePath.LastIndexOf(Lookup.GetString(1458)) + 1, FilePath.LastIndexOf(Lookup.GetString(4574)) - FilePath.LastIndexOf(Lookup.GetString(1458)));
                FilePath = FilePath.Replace(fpath1, Guid.NewGuid().ToString() + Lookup.GetString(4574));

                //保存修改
                DownExcelWorkbook.SaveAs(FilePath, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Microsoft.Office.Interop.Excel.XlSaveAsAccessMode.xlNoChange, Type.Missing, Type.Missing, Type.Missing, Type.Missing, Type.Missing);
                return FilePath;
            }
            catch (Exception ex)
            {
                WriteLog(Lookup.GetString(4580) + ex.Message, 0);
                return "";
            }
            finally
            {
                // Close discards unsaved changes and Excel is quit only when the workbook exists;
                // the collections afterwards release the COM wrappers.
                if (DownExcelWorkbook != null)
                {
                    DownExcelWorkSheet = null;
                    DownExcelWorkSheets = null;
                    DownExcelWorkbook.Close(false, Type.Missing, Type.Missing);
                    DownExcelapp.Quit();
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// excel转pdf
        /// </summary>
        /// <param name="srcPath"></param>
        /// <param name="pdfPath"></param>
        /// <param name="isPageSizeA3"></param>
        /// <returns></returns>
        private bool ConvertExcelBySaveAs(string srcPath, string pdfPath, bool isPageSizeA3)
        {
            // Uses the same installation check as the Word route; when it fails, the method
            // returns false without starting Excel.
            if (!ConvertToPDF.IsWordSaveAsPdf())
            {
                return false;
            }
            object value = Type.Missing;
            Microsoft.Office.Interop.Excel.ApplicationClass applicationClass = null;
            Microsoft.Office.Interop.Excel.Workbook workbook = null;
            Microsoft.Office.Interop.Excel.Sheets sheets = null;
            try
            {
                applicationClass = new Microsoft.Office.Interop.Excel.ApplicationClass();
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains(Lookup.GetString(4424)) && ex.Message.Contains(Lookup.GetString(250)) && ex.Message.Contains(Lookup.GetString(264)))
                {
                    throw new Exception(Lookup.GetString(4500), ex);
                }
            }
            try
            {
                object filename = pdfPath;
                // Unlike the printer path, the source file is opened itself instead of being
                // copied with Add.
                workbook = applicationClass.Workbooks.Open(srcPath, value, value, value, value, value, value, value, value, value, value, value, value, value, value);
                if (isPageSizeA3)
                {
                    sheets = workbook.Sheets;
                    for (int i = sheets.Count; i > 0; i--)
                    {
                        ((Microsoft.Office.Interop.Excel.Worksheet)sheets[i]).PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA3;
                    }
                }
                // Exported as PDF at standard quality, with document properties included and print
                // areas kept rather than ignored; page range and opening after publishing stay at
                // their defaults.
                workbook.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, filename, Microsoft.Office.Interop.Excel.XlFixedFormatQuality.xlQualityStandard, true, false, value, value, value, value);
                return true;
            }
            catch (Exception ex2)
            {
                // Failures are logged and reported as false so ConvertExcel2PDF can try its next
                // route.
                WriteLog(Lookup.GetString(4580) + ex2.Message, 0);
                return false;
            }
            finally
            {
                if (workbook != null)
                {
                    // Close is called with saveChanges false. Any A3 page setup made above is
                    // therefore not written back to the source workbook.
                    workbook.Close(false, value, value);
                    workbook = null;
                    sheets = null;
                }
                if (applicationClass != null)
                {
                    applicationClass.Quit();
                    applicationClass = null;
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        private bool ConvertExcelByFallback(string srcPath, string pdfPath, bool isPageSizeA3)
        {
            // This route runs only when a key under the local machine has at least one subkey. Its
            // export steps match ConvertExcelBySaveAs; a failed Excel start with a matching
            // message is wrapped in a different looked-up message.
            RegistryKey RKey = Registry.LocalMachine.OpenSubKey(Lookup.GetString(1320));
            if (RKey == null || RKey.SubKeyCount == 0)
            {
                return false;
            }
            object value = Type.Missing;
            Microsoft.Office.Interop.Excel.ApplicationClass applicationClass = null;
            Microsoft.Office.Interop.Excel.Workbook workbook = null;
            Microsoft.Office.Interop.Excel.Sheets sheets = null;
            try
            {
                applicationClass = new Microsoft.Office.Interop.Excel.ApplicationClass();
            }
            catch (Exception ex)
            {
                if (ex.Message.Contains(Lookup.GetString(4424)) && ex.Message.Contains(Lookup.GetString(250)) && ex.Message.Contains(Lookup.GetString(264)))
                {
                    throw new Exception(Lookup.GetString(4610), ex);
                }
            }
            try
            {
                object filename = pdfPath;
                workbook = applicationClass.Workbooks.Open(srcPath, value, value, value, value, value, value, value, value, value, value, value, value, value, value);
                if (isPageSizeA3)
                {
                    sheets = workbook.Sheets;
                    for (int i = sheets.Count; i > 0; i--)
                    {
                        ((Microsoft.Office.Interop.Excel.Worksheet)sheets[i]).PageSetup.PaperSize = Microsoft.Office.Interop.Excel.XlPaperSize.xlPaperA3;
                    }
                }
                workbook.ExportAsFixedFormat(Microsoft.Office.Interop.Excel.XlFixedFormatType.xlTypePDF, filename, Microsoft.Office.Interop.Excel.XlFixedFormatQuality.xlQualityStandard, true, false, value, value, value, value);
                return true;
            }
            catch (Exception ex2)
            {
                WriteLog(Lookup.GetString(4580) + ex2.Message, 0);
                return false;
            }
            finally
            {
                if (workbook != null)
                {
                    workbook.Close(false, value, value);
                    workbook = null;
                    sheets = null;
                }
                if (applicationClass != null)
                {
                    applicationClass.Quit();
                    applicationClass = null;
                }
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
        }

        /// <summary>
        /// 安装打印机
        /// </summary>
        /// <param name="PrinterName">打印机名称</param>
        /// <param name="PortName">打印端口</param>
        /// <param name="InstallPrinterPath">安装打印机命令路径</param>
        public void InstallPrinter(string PrinterName, string InstallPrinterPath, string PortName)
        {
            // When the printer is missing, the install command runs with a looked-up leading
            // argument, the port, g_strDriverName and the printer name, and the printer must be
            // present afterwards. When it exists but its registered driver or port differ from
            // g_strDriverName and PortName, the command runs again with another leading argument.
            // A printer still not found after either run causes an exception.
            if (!this.SelectPrinter(PrinterName))
            {
                this.RunCommand(InstallPrinterPath, Lookup.GetString(4678) + PortName + Lookup.GetString(4722) + this.g_strDriverName + Lookup.GetString(4722) + PrinterName + Lookup.GetString(4730));
                if (!this.SelectPrinter(PrinterName))
                {
                    throw new Exception(Lookup.GetString(4736));
                }
            }
            else
            {
                string driverName = "";
                string portName = "";
                this.GetPrinterDriverAndPort(PrinterName, out driverName, out portName);
                if (driverName != this.g_strDriverName || portName != PortName)
                {
                    this.RunCommand(InstallPrinterPath, Lookup.GetString(4812) + PortName + Lookup.GetString(4722) + this.g_strDriverName + Lookup.GetString(4722) + PrinterName + Lookup.GetString(4730));
                    if (!this.SelectPrinter(PrinterName))
                    {
                        throw new Exception(Lookup.GetString(4736));
                    }
                }
            }
        }

        /// <summary>
        /// 删除打印机
        /// </summary>
        /// <param name="PrinterName">打印机名称</param>
        public void UnInstallPrinter(string PrinterName, string InstallPrinterPath)
        {
            // The command runs only when the printer is present, and its outcome is not checked.
            if (SelectPrinter(PrinterName))
            {
                RunCommand(InstallPrinterPath, Lookup.GetString(4856) + this.g_strDriverName + Lookup.GetString(4722) + PrinterName + Lookup.GetString(4730));
            }
        }

        /// <summary>
        /// 选择打印机
        /// </summary>
        /// <param name="PrinterName">打印机名称</param>
        public bool SelectPrinter(string PrinterName)
        {
            // Starts the spooler before listing printers, unlike PrinterExists, and matches the
            // name exactly; a failure is shown in a message box and reported as not found.
            try
            {
                this.StartPrintSpoolerService();
                foreach (object obj in PrinterSettings.InstalledPrinters)
                {
                    string text = (string)obj;
                    if (text == PrinterName)
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(Lookup.GetString(4904) + PrinterName + Lookup.GetString(4142) + ex.Message);
            }
            return false;
        }

        /// <summary>
        /// 运行打印机安装命令
        /// </summary>
        /// <param name="fileName">命令路径</param>
        /// <param name="arguments">命令参数</param>
        private void RunCommand(string fileName, string arguments)
        {
            // Runs the command and blocks the caller by polling HasExited in a loop until the
            // process ends.
            Process process = new Process();
            process.StartInfo.FileName = fileName;
            process.OutputDataReceived += this.OnCommandOutput;
            process.StartInfo.Arguments = arguments;
            process.Start();
            while (!process.HasExited)
            {
            }
            process.Close();
            process.Dispose();
        }

        private void OnCommandOutput(object sender, DataReceivedEventArgs e)
        {
            this.WriteLog(e.Data, 100);
        }

        /// <summary>
        /// 获取指定打印机名称的驱动程序以及端口
        /// </summary>
        /// <param name="printerName">打印机名称</param>
        /// <param name="driverName">输出：驱动名称</param>
        /// <param name="portName">输出：端口号</param>
        private void GetPrinterDriverAndPort(string printerName, out string driverName, out string portName)
        {
            // Reads the driver and port values from the printer's key under the local machine;
            // both outputs stay empty when that key does not exist.
            RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(Lookup.GetString(4922) + printerName + Lookup.GetString(5022));
            driverName = "";
            portName = "";
            if (registryKey != null)
            {
                driverName = registryKey.GetValue(Lookup.GetString(5046)).ToString();
                portName = registryKey.GetValue(Lookup.GetString(5070)).ToString();
            }
        }

        /// <summary>
        /// Returns the current default printer name or null. The first call passes no buffer and
        /// size 0; on error 122 it has written the needed length into size, and the second call
        /// fills a StringBuilder of that capacity. Error 2 also yields null, and any other error
        /// throws Win32Exception. Callers that restore the default later pass a null result back to
        /// SetDefaultPrinter.
        /// </summary>
        private string GetDefaultPrinterName()
        {
            int size = 0;
            if (ConvertToPDF.GetDefaultPrinter(null, ref size))
            {
                return null;
            }
            int lastWin32Error = Marshal.GetLastWin32Error();
            if (lastWin32Error == 122)
            {
                StringBuilder stringBuilder = new StringBuilder(size);
                if (ConvertToPDF.GetDefaultPrinter(stringBuilder, ref size))
                {
                    return stringBuilder.ToString();
                }
                lastWin32Error = Marshal.GetLastWin32Error();
            }
            if (lastWin32Error == 2)
            {
                return null;
            }
            throw new Win32Exception(Marshal.GetLastWin32Error());
        }

        /// <summary>
        /// 检查能否在[打印机和传真]中找到 指定名称的打印机
        /// </summary>
        private bool PrinterExists(string printerName)
        {
            // Exact, case-sensitive match against the installed printers, without starting the
            // spooler.
            foreach (object obj in PrinterSettings.InstalledPrinters)
            {
                if (((string)obj).Equals(printerName))
                {
                    return true;
                }
            }
            return false;
        }

        private string GetPrinterPort(string printerName)
        {
            // The name is escaped for a quoted WQL string. Backslashes are doubled first so the
            // backslashes added by the two quote replacements are not doubled again; the name a'b
            // becomes a\'b, and null is treated as empty.
            string escapedName = (printerName ?? "").Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"");
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(Lookup.GetString(5090) + escapedName + Lookup.GetString(5174));
            foreach (ManagementBaseObject managementBaseObject in searcher.Get())
            {
                // Only the first matching printer is used; no match returns an empty string.
                return ((ManagementObject)managementBaseObject).GetPropertyValue(Lookup.GetString(5180)).ToString();
            }
            return "";
        }

        /// <summary>
        /// 这个属性是关键，委托的实例，一般为FORM窗体内的方法委托
        /// </summary>
        public LogHandle ComplateLogHandle
        {
            // Assigning replaces every handler already attached to logOutput instead of adding
            // one.
            set { this.logOutput = value; }
        }

        /// <summary>
        /// 结合上面的这条语句就可以实现属性的读写和委托的具体定义了
        /// </summary>
        public event LogHandle logOutput;

        /// <summary>
        /// 定义一个函数判断当前是否有返回注册事件
        /// </summary>
        private void WriteLog(string message, int percent)
        {
            // A looked-up text in the message is replaced first, and nothing is sent when no
            // handler is attached. When the looked-up pattern matches, each match is sent wrapped
            // in a looked-up prefix and suffix, and the first empty match stops the rest; with no
            // match the whole message is sent. percent passes through unchanged as progress, for
            // example 10 at the start of a conversion and 85 for Ghostscript output.
            message = message.Replace(Lookup.GetString(4194), Lookup.GetString(5200));
            if (this.logOutput != null)
            {
                MatchCollection matchCollection = Regex.Matches(message, Lookup.GetString(5206));
                if (matchCollection.Count > 0)
                {
                    foreach (Match match in matchCollection)
                    {
                        if (match.Value == "")
                        {
                            return;
                        }
                        this.logOutput(Lookup.GetString(5246) + match.Value + Lookup.GetString(5262), percent);
                    }
                }
                else
                {
                    this.logOutput(message, percent);
                }
            }
        }

        /// <summary>
        /// Feeds Ghostscript's stdin from the console one character per call: a request for 0 bytes
        /// or the end of input returns 0; otherwise the character's low byte is copied into
        /// Ghostscript's buffer and 1 is returned.
        /// </summary>
        int gsprint_stdin(IntPtr handle, IntPtr strptr, int count)
        {
            int result = 0;
            if (count == 0)
            {
                return 0;
            }
            else
            {
                int c = Console.Read();
                if (c == -1)
                {
                    result = 0;
                }
                else
                {
                    // The byte is boxed and pinned so RtlMoveMemory can copy from a fixed address;
                    // the handle is freed right after the copy.
                    GCHandle gCHandle = GCHandle.Alloc((byte)c, GCHandleType.Pinned);
                    IntPtr intPtr = gCHandle.AddrOfPinnedObject();
                    ConvertToPDF.RtlMoveMemory(strptr, intPtr, 1L);
                    intPtr = default(IntPtr);
                    gCHandle.Free();
                    result = 1;
                }
                return result;
            }
        }

        /// <summary>
        /// Copies the count bytes Ghostscript offers into a pinned array, turns each byte into a
        /// character with Strings.Chr and logs the text at 85 percent; returning count tells
        /// Ghostscript all of it was taken.
        /// </summary>
        int gsprint_stdout(IntPtr handle, IntPtr strptr, int count)
        {
            byte[] array = new byte[count + 1];
            GCHandle gCHandle = GCHandle.Alloc(array, GCHandleType.Pinned);
            ConvertToPDF.RtlMoveMemory(gCHandle.AddrOfPinnedObject(), strptr, count);
            gCHandle.Free();
            string text = "";
            for (int i = 0; i <= count - 1; i++)
            {
                text += Strings.Chr((int)array[i]).ToString();
            }
            WriteLog(text, 85);
            return count;
        }

        /// <summary>
        /// Error output is handled exactly like normal output.
        /// </summary>
        int gsprint_stderr(IntPtr handle, IntPtr strptr, int count)
        {
            return gsprint_stdout(handle, strptr, count);
        }

        /// <summary>
        /// Reads a null-terminated string one byte at a time through a pinned two-byte buffer,
        /// using only its first byte; each byte becomes one character through Strings.Chr.
        /// </summary>
        private static string PtrToAnsiString(IntPtr p)
        {
            p.ToString();
            byte[] array = new byte[2];
            bool reading = true;
            GCHandle gCHandle = GCHandle.Alloc(array, GCHandleType.Pinned);
            IntPtr intPtr = gCHandle.AddrOfPinnedObject();
            int offset = 0;
            string text = "";
            while (reading)
            {
                IntPtr current = new IntPtr(p.ToInt64() + offset);
                ConvertToPDF.RtlMoveMemory(intPtr, current, 1L);
                if (array[0] == 0)
                {
                    reading = false;
                }
                else
                {
                    text += Strings.Chr((int)array[0]).ToString();
                }
                offset++;
            }
            return text;
        }

        private static bool CheckGsRevision(int revision)
        {
            ConvertToPDF.GsRevisionInfo revisionInfo = default(ConvertToPDF.GsRevisionInfo);
            GCHandle gCHandle = GCHandle.Alloc(revisionInfo, GCHandleType.Pinned);
            Convert.ToInt32(ConvertToPDF.gsapi_revision(ref revisionInfo, 16));
            Console.WriteLine(Lookup.GetString(5270) + revisionInfo.Revision.ToString());
            Console.WriteLine(Lookup.GetString(5296) + revisionInfo.RevisionDate.ToString());
            Console.WriteLine(Lookup.GetString(5330) + ConvertToPDF.PtrToAnsiString(revisionInfo.ProductPtr));
            Console.WriteLine(Lookup.GetString(5354) + ConvertToPDF.PtrToAnsiString(revisionInfo.CopyrightPtr));
            bool result;
            if (revisionInfo.Revision == revision)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            gCHandle.Free();
            return result;
        }

        /// <summary>
        /// Drives the Ghostscript DLL in-process with the argument list built by ConvertPsToPdf. It
        /// returns true when every gsapi call that ran returned a non-negative code or, from the init
        /// call, a quit. The instance is always deleted once it was created.
        /// </summary>
        private bool RunGhostscript(Collection<string> args)
        {
            bool result;
            int code = 0;
            IntPtr instance = IntPtr.Zero;

            // The returned bool is not used here; this call only writes the revision details to
            // the console.
            CheckGsRevision(704);
            // A negative code from any step skips the steps after it and becomes the false result;
            // gsapi_delete_instance still runs once an instance was created.
            code = Convert.ToInt32(ConvertToPDF.gsapi_new_instance(ref instance, IntPtr.Zero));
            if (code >= 0)
            {
                ConvertToPDF.GsIoCallback stdinCallback = new ConvertToPDF.GsIoCallback(this.gsprint_stdin);
                ConvertToPDF.GsIoCallback stdoutCallback = new ConvertToPDF.GsIoCallback(this.gsprint_stdout);
                ConvertToPDF.GsIoCallback stderrCallback = new ConvertToPDF.GsIoCallback(this.gsprint_stderr);
                code = Convert.ToInt32(ConvertToPDF.gsapi_set_stdio(instance, stdinCallback, stdoutCallback, stderrCallback));
                if (code >= 0)
                {
                    // Each argument is encoded with Encoding.Default and pinned, and argPtrs
                    // collects the pinned addresses; argPtrs is then pinned itself to serve as the
                    // argv array.
                    int lastIndex = args.Count - 1;
                    object[] argBytes = new object[lastIndex + 1];
                    IntPtr[] argPtrs = new IntPtr[lastIndex + 1];
                    GCHandle[] argHandles = new GCHandle[lastIndex + 1];
                    int i = 0;

                    while (i <= lastIndex)
                    {
                        Application.DoEvents();
                        argBytes[i] = Encoding.Default.GetBytes(args[i]);
                        argHandles[i] = GCHandle.Alloc(argBytes[i], GCHandleType.Pinned);
                        argPtrs[i] = argHandles[i].AddrOfPinnedObject();
                        i++;
                    }
                    GCHandle argvHandle = GCHandle.Alloc(argPtrs, GCHandleType.Pinned);
                    IntPtr argv = argvHandle.AddrOfPinnedObject();
                    code = Convert.ToInt32(ConvertToPDF.gsapi_init_with_args(instance, lastIndex + 1, argv));
                    // -101 (gs_error_Quit) means the interpreter ran quit, as -dBATCH makes it do:
                    // the conversion ended without an error.
                    if (code == -101)
                    {
                        code = 0;
                    }
                    // The buffers are freed only after gsapi_init_with_args has returned, because
                    // Ghostscript reads them during that call.
                    i = 0;
                    while (i <= lastIndex)
                    {
                        Application.DoEvents();
                        argHandles[i].Free();
                        i++;
                    }
                    argvHandle.Free();
                    // gsapi_exit runs before gsapi_delete_instance, and its return code is not
                    // checked. The KeepAlive calls keep the three delegates reachable until after
                    // exit, so Ghostscript never calls through a collected delegate.
                    ConvertToPDF.gsapi_exit(instance);
                    GC.KeepAlive(stdinCallback);
                    GC.KeepAlive(stdoutCallback);
                    GC.KeepAlive(stderrCallback);
                }
                ConvertToPDF.gsapi_delete_instance(instance);
            }
            // The result follows the code of the last gsapi call whose value was stored.
            if (code >= 0)
            {
                result = true;
            }
            else
            {
                result = false;
            }
            return result;
        }
    }
}
