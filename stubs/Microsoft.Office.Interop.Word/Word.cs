// Stand-in for Microsoft.Office.Interop.Word (the Word host program is not on this machine). Only the members
// Alvorio.Common calls: opening a document gives an empty one, and printing, saving, updating fields and
// closing do nothing, so a caller runs to its end without producing output.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Word
{
    /// <summary>
    /// Each opened document has no paragraphs, so a loop over Paragraphs never runs, while Word
    /// gives every paragraph of the opened file.
    /// </summary>
    public enum WdSaveOptions { wdPromptToSaveChanges = -2, wdSaveChanges = -1, wdDoNotSaveChanges = 0 }
    public enum WdInformation { wdActiveEndPageNumber = 3, wdVerticalPositionRelativeToPage = 6 }
    public enum WdExportFormat { wdExportFormatPDF = 17, wdExportFormatXPS = 18 }
    public enum WdExportOptimizeFor { wdExportOptimizeForPrint = 0, wdExportOptimizeForOnScreen = 1 }
    public enum WdExportRange { wdExportAllDocument = 0 }
    public enum WdExportItem { wdExportDocumentContent = 0 }
    public enum WdExportCreateBookmarks { wdExportCreateNoBookmarks = 0, wdExportCreateHeadingBookmarks = 1 }

    public class ApplicationClass
    {
        public bool Visible { get; set; }
        public Documents Documents { get; } = new Documents();
        /// <summary>
        /// This gives null before any Open, where Word raises an error when no document is open.
        /// </summary>
        public Document ActiveDocument { get { return Documents.Active; } }
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class Documents
    {
        internal Document Active;

        public Document Open(ref object FileName, ref object ConfirmConversions, ref object ReadOnly, ref object AddToRecentFiles,
            ref object PasswordDocument, ref object PasswordTemplate, ref object Revert, ref object WritePasswordDocument,
            ref object WritePasswordTemplate, ref object Format, ref object Encoding, ref object Visible, ref object OpenAndRepair,
            ref object DocumentDirection, ref object NoEncodingDialog, ref object XMLTransform)
        {
            Active = new Document();
            return Active;
        }

        public void Save(ref object NoPrompt, ref object OriginalFormat) { }
    }

    public class Document
    {
        public Paragraphs Paragraphs { get; } = new Paragraphs();
        public Fields Fields { get; } = new Fields();

        public void PrintOut(ref object Background, ref object Append, ref object Range, ref object OutputFileName, ref object From,
            ref object To, ref object Item, ref object Copies, ref object Pages, ref object PageType, ref object PrintToFile,
            ref object Collate, ref object FileName, ref object ActivePrinterMacGX, ref object ManualDuplexPrint,
            ref object PrintZoomColumn, ref object PrintZoomRow, ref object PrintZoomPaperWidth) { }

        public void Close(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public class Paragraphs : IEnumerable
    {
        private readonly List<Paragraph> items = new List<Paragraph>();
        public IEnumerator GetEnumerator() { return items.GetEnumerator(); }
    }

    public class Paragraph
    {
        public int OutlineLevel { get; set; }
        public Range Range { get; } = new Range();
    }

    public class Range
    {
        public string Text { get; set; }
        /// <summary>
        /// This stub gives 0 for every type asked, where Word gives the range's page number or its
        /// vertical position on the page.
        /// </summary>
        public object get_Information(WdInformation Type) { return 0; }
    }

    public class Fields
    {
        public int Update() { return 0; }
    }
}
