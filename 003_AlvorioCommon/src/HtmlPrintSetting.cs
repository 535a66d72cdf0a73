/*
 * Page settings for one HTML-to-PDF conversion. Unless they are set, pages are portrait A4 with
 * selectable text, and the footer and page-number texts are empty with black footer text.
 */
using System.Drawing;
using ExpertPdf.HtmlToPdf;

namespace Alvorio.Common
{
    /// <summary>
    /// Html转换pdf的页面设置
    /// </summary>
    public class HtmlPrintSetting
    {
        public bool Landscape { get; set; }
        public PdfPageSize PageSize { get; set; } = PdfPageSize.A4;
        public bool ShowHeader { get; set; }
        public bool ShowFooter { get; set; }
        /// <summary>
        /// Margins have no initialisers, so they start at 0.
        /// </summary>
        public int LeftMargin { get; set; }
        public int RightMargin { get; set; }
        public int TopMargin { get; set; }
        public int BottomMargin { get; set; }
        public bool GenerateSelectablePdf { get; set; } = true;
        public string FooterText { get; set; } = "";
        public Color FooterTextColor { get; set; } = Color.Black;
        public string PageNumberText { get; set; } = "";
        public bool DrawFooterLine { get; set; }
        public bool ShowPageNumber { get; set; }
    }
}
