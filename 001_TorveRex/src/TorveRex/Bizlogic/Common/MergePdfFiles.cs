/*
 * Joins a list of PDF files into one with bookmarks and optional page numbers, lays out a text,
 * HTML or picture file as a PDF, and stamps an image onto every page. The three named merge entry
 * points only forward to MergePDF. MergePDF checks the whole list before writing anything and
 * copies pages with PdfCopy. When numbering is asked, it writes a temporary file that Stamp then
 * rewrites into outFile. AddWaterImage shares Stamp with it, and ToPdf takes its Chinese font from
 * CjkFont through Font.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using iTextSharp.text;
using iTextSharp.text.pdf;
using TorveRex.Bizlogic.global;

namespace TorveRex.Bizlogic.Common
{
    /// <summary>
    /// Joins the PDFs of a bid into one (iTextSharp). The list is the bid's file list
    /// [&lt;files&gt;]&lt;file id='..' bname='bookmark'&gt;path&lt;/file&gt;...; each file gets a bookmark, and page numbers when asked.
    /// The PDF controls (XS, DJ, H5 by the PDF open type) differ only in how they sign, so all merge the same way here.
    /// </summary>
    public class MergePdfFiles
    {
        /// <summary>
        /// Exact match only, so null or any other code gives false.
        /// </summary>
        public static bool IsXSPDF(string pdfOpenType) { return pdfOpenType == "1"; }

        public static bool IsDJPDF(string pdfOpenType) { return pdfOpenType == "2"; }

        public static bool IsH5PDF(string pdfOpenType)
        {
            // Null is passed on as "", so the helper never receives null.
            return new PDFShowHelper().IsCefPdfType(pdfOpenType ?? "");
        }

        public static string MergePDFWidhQZandLog(string outFile, string fileList, bool isSign, bool showPageNum, string sealInfo, string log)
        {
            return MergePDF(outFile, fileList, isSign, showPageNum, sealInfo, log);
        }

        public static string MergePDFWidhQZ4DJ(string outFile, string fileList, bool isSign, bool showPageNum, string sealInfo, string log)
        {
            return MergePDF(outFile, fileList, isSign, showPageNum, sealInfo, log);
        }

        public static string MergePdfFilesOverloadXML(string outFile, string fileList, bool isSign, bool showPageNum, string sealInfo, string log)
        {
            return MergePDF(outFile, fileList, isSign, showPageNum, sealInfo, log);
        }

        /// <summary>Merges the listed PDFs into outFile; "" when done, else the reason.</summary>
        public static string MergePDF(string outFile, string fileList, bool isSign, bool showPageNum, string sealInfo, string log)
        {
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.LoadXml(fileList.TrimStart().StartsWith("<files>") ? fileList : "<files>" + fileList + "</files>");
            }
            catch (XmlException ex)
            {
                return "文件列表有误：" + ex.Message;
            }
            List<KeyValuePair<string, string>> files = new List<KeyValuePair<string, string>>();
            // Every file is checked before the output is opened, so a missing file returns its
            // bookmark name and leaves outFile untouched.
            foreach (XmlElement file in doc.DocumentElement.SelectNodes("file"))
            {
                if (!File.Exists(file.InnerText))
                    return "文件不存在：" + file.GetAttribute("bname");
                files.Add(new KeyValuePair<string, string>(file.GetAttribute("bname"), file.InnerText));
            }
            if (files.Count == 0)
                return "没有可合并的PDF文件！";
            try
            {
                // With page numbers, the copy goes to outFile + ".tmp" first. The numbers need the
                // finished page count and are written by a second pass into outFile.
                string merged = showPageNum ? outFile + ".tmp" : outFile;
                using (FileStream fs = new FileStream(merged, FileMode.Create))
                {
                    Document document = new Document();
                    PdfCopy copy = new PdfCopy(document, fs);
                    document.Open();
                    List<System.util.INullValueDictionary<string, object>> outlines = new List<System.util.INullValueDictionary<string, object>>();
                    // Holds the first output page of the next file: files of 3 and 5 pages get
                    // bookmarks to pages 1 and 4, and page ends at 9.
                    int page = 1;
                    foreach (KeyValuePair<string, string> file in files)
                    {
                        PdfReader reader = new PdfReader(file.Value);
                        // The bookmark is made before the pages are copied, so it points at the
                        // file's first page and opens it fitted to the window.
                        outlines.Add(new System.util.NullValueDictionary<string, object> { { "Title", file.Key }, { "Action", "GoTo" }, { "Page", page + " Fit" } });
                        for (int i = 1; i <= reader.NumberOfPages; i++)
                            copy.AddPage(copy.GetImportedPage(reader, i));
                        page += reader.NumberOfPages;
                        // Frees the writer's data for this reader after its pages are copied,
                        // before the next file is read.
                        copy.FreeReader(reader);
                        reader.Close();
                    }
                    // The outlines must be set before document.Close, which writes the finished
                    // file.
                    copy.Outlines = outlines;
                    document.Close();
                }
                if (showPageNum)
                {
                    // Each page gets "i / n" centred 20 points above its bottom edge, so page 3 of
                    // 10 shows "3 / 10".
                    Stamp(merged, outFile, (stamper, i, n) =>
                    {
                        Rectangle size = stamper.Reader.GetPageSize(i);
                        ColumnText.ShowTextAligned(stamper.GetOverContent(i), Element.ALIGN_CENTER, new Phrase(i + " / " + n), size.Width / 2, 20, 0);
                    });
                    // The temporary file is deleted only after stamping succeeds; if stamping
                    // throws, the file stays and the error text is returned.
                    File.Delete(merged);
                }
                return "";
            }
            catch (Exception ex)
            {
                return "合并PDF失败：" + ex.Message;
            }
        }

        /// <summary>Puts the image in the middle of every page of the PDF, written to outFile.</summary>
        public static void AddWaterImage(string pdfFile, string imageFile, string outFile)
        {
            // The image is loaded once and reused for every page.
            Image image = Image.GetInstance(imageFile);
            Stamp(pdfFile, outFile, (stamper, i, n) =>
            {
                Rectangle size = stamper.Reader.GetPageSize(i);
                // Centred by the image's own unscaled width and height: a 200-wide image on a
                // 595-wide page starts at x = 197.5.
                image.SetAbsolutePosition((size.Width - image.Width) / 2, (size.Height - image.Height) / 2);
                // Under content places the image beneath the page's existing text and graphics.
                stamper.GetUnderContent(i).AddImage(image);
            });
        }

        private static void Stamp(string pdfFile, string outFile, Action<PdfStamper, int, int> onPage)
        {
            // The reader stays open until the stamper has written outFile and is closed only
            // afterwards.
            PdfReader reader = new PdfReader(pdfFile);
            using (FileStream fs = new FileStream(outFile, FileMode.Create))
            {
                PdfStamper stamper = new PdfStamper(reader, fs);
                for (int i = 1; i <= reader.NumberOfPages; i++)
                    onPage(stamper, i, reader.NumberOfPages);
                stamper.Close();
            }
            reader.Close();
        }

        /// <summary>Lays out a text or HTML page, or a picture, as a PDF.</summary>
        public static void ToPdf(string file, string pdfFile)
        {
            string ext = Path.GetExtension(file).ToLowerInvariant();
            using (FileStream fs = new FileStream(pdfFile, FileMode.Create))
            {
                // Every layout uses an A4 page with the default margins.
                Document document = new Document(PageSize.A4);
                PdfWriter.GetInstance(document, fs);
                document.Open();
                if (ext == ".txt")
                    document.Add(new Paragraph(File.ReadAllText(file, Encoding.UTF8), Font()));
                else if (ext == ".htm" || ext == ".html")
                {
                    iTextSharp.text.html.simpleparser.StyleSheet style = new iTextSharp.text.html.simpleparser.StyleSheet();
                    string font = CjkFont();
                    // Without a Chinese font, the HTML is parsed with default styles.
                    if (font != null)
                    {
                        // The body style then names the registered alias "cjk" as its face, with
                        // Identity-H encoding for Unicode text.
                        FontFactory.Register(font, "cjk");
                        style.LoadTagStyle("body", "face", "cjk");
                        style.LoadTagStyle("body", "encoding", BaseFont.IDENTITY_H);
                    }
                    foreach (IElement element in iTextSharp.text.html.simpleparser.HtmlWorker.ParseToList(new StringReader(File.ReadAllText(file, Encoding.UTF8)), style))
                        document.Add(element);
                }
                else
                {
                    Image image = Image.GetInstance(file);
                    // ScaleToFit keeps the aspect ratio and fits the picture into the area inside
                    // the margins.
                    image.ScaleToFit(document.PageSize.Width - document.LeftMargin - document.RightMargin, document.PageSize.Height - document.TopMargin - document.BottomMargin);
                    document.Add(image);
                }
                document.Close();
            }
        }

        /// <summary>A font with Chinese glyphs: WenQuanYi here, SimSun on Windows; null when neither is installed.</summary>
        private static string CjkFont()
        {
            // The first path found wins; ",0" selects the first font in the .ttc collection.
            foreach (string path in new[] { "/usr/share/fonts/truetype/wqy/wqy-zenhei.ttc", Environment.GetFolderPath(Environment.SpecialFolder.Fonts) + "\\simsun.ttc" })
                if (File.Exists(path))
                    return path + ",0";
            return null;
        }

        private static Font Font()
        {
            string font = CjkFont();
            // The font is embedded in the PDF with Identity-H encoding at size 11; without a
            // Chinese font, a default Font is used.
            return font == null ? new Font() : new Font(BaseFont.CreateFont(font, BaseFont.IDENTITY_H, BaseFont.EMBEDDED), 11);
        }
    }
}
