// Stand-in for ExpertPdf.HtmlToPdf (a commercial HTML renderer, not served). Only the members Alvorio.Common
// calls. No HTML is rendered here: GetPdfBytesFromUrl checks that the page can be read and gives no PDF bytes.
using System;
using System.Drawing;
using System.IO;

namespace ExpertPdf.HtmlToPdf
{
    public enum PDFPageOrientation { Portrait = 0, Landscape = 1 }
    public enum PdfPageSize { A4 = 0, A3 = 1, A5 = 2, Letter = 3 }
    public enum PdfCompressionLevel { NoCompression = 0, Normal = 1, Best = 2 }

    public class PdfDocumentOptions
    {
        public PDFPageOrientation PdfPageOrientation { get; set; }
        public PdfPageSize PdfPageSize { get; set; }
        public PdfCompressionLevel PdfCompressionLevel { get; set; }
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }
        public int TopMargin { get; set; }
        public int BottomMargin { get; set; }
        public bool GenerateSelectablePdf { get; set; }
        public bool EmbedFonts { get; set; }
    }

    public class PdfFooterOptions
    {
        public string FooterText { get; set; }
        public Color FooterTextColor { get; set; }
        public string PageNumberText { get; set; }
        public bool DrawFooterLine { get; set; }
        public bool ShowPageNumber { get; set; }
    }

    public class PdfConverter
    {
        public string LicenseKey { get; set; }
        public PdfDocumentOptions PdfDocumentOptions { get; } = new PdfDocumentOptions();
        public PdfFooterOptions PdfFooterOptions { get; } = new PdfFooterOptions();

        public byte[] GetPdfBytesFromUrl(string url)
        {
            Uri uri = new Uri(url, UriKind.RelativeOrAbsolute);
            string path = uri.IsAbsoluteUri && uri.IsFile ? uri.LocalPath : url;
            // Only a local file or file URI gets past this check; ExpertPdf fetches and renders an
            // http address, but here one throws.
            if (!File.Exists(path))
            {
                throw new FileNotFoundException("The page cannot be read: " + url, path);
            }
            // An empty array in this stub, where ExpertPdf returns the rendered PDF.
            return new byte[0];
        }
    }
}
