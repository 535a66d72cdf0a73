// Stand-in for Microsoft.Office.Interop.Excel (the Excel host program is not on this machine). Only the members
// Alvorio.Common calls: a workbook opened or added from a file holds one sheet; printing, exporting, saving and
// closing do nothing, so a caller runs to its end without producing output.
using System.Collections.Generic;

namespace Microsoft.Office.Interop.Excel
{
    /// <summary>
    /// Open returns a workbook even for a file that does not exist, and its one sheet is always
    /// named Sheet1, whereas Excel raises an error for a missing file and otherwise loads the
    /// sheets stored in it.
    /// </summary>
    public enum XlPaperSize { xlPaperA3 = 8, xlPaperA4 = 9 }
    public enum XlFixedFormatType { xlTypePDF = 0, xlTypeXPS = 1 }
    public enum XlFixedFormatQuality { xlQualityStandard = 0, xlQualityMinimum = 1 }
    public enum XlSaveAsAccessMode { xlNoChange = 1, xlShared = 2, xlExclusive = 3 }

    public class ApplicationClass
    {
        public bool DisplayAlerts { get; set; }
        public Workbooks Workbooks { get; } = new Workbooks();
        public void Quit() { }
    }

    public class Workbooks
    {
        public Workbook Add(object Template) { return new Workbook(); }

        public Workbook Open(string Filename, object UpdateLinks, object ReadOnly, object Format, object Password, object WriteResPassword,
            object IgnoreReadOnlyRecommended, object Origin, object Delimiter, object Editable, object Notify, object Converter,
            object AddToMru, object Local, object CorruptLoad)
        {
            return new Workbook();
        }
    }

    public class Workbook
    {
        public Sheets Sheets { get; } = new Sheets();

        public void PrintOut(object From, object To, object Copies, object Preview, object ActivePrinter, object PrintToFile,
            object Collate, object PrToFileName) { }

        public void ExportAsFixedFormat(XlFixedFormatType Type, object Filename, object Quality, object IncludeDocProperties,
            object IgnorePrintAreas, object From, object To, object OpenAfterPublish, object FixedFormatExtClassPtr) { }

        public void SaveAs(object Filename, object FileFormat, object Password, object WriteResPassword, object ReadOnlyRecommended,
            object CreateBackup, XlSaveAsAccessMode AccessMode, object ConflictResolution, object AddToMru, object TextCodepage,
            object TextVisualLayout, object Local) { }

        public void Close(object SaveChanges, object Filename, object RouteWorkbook) { }
    }

    public class Sheets
    {
        private readonly List<Worksheet> items = new List<Worksheet> { new Worksheet { Name = "Sheet1" } };

        public int Count { get { return items.Count; } }

        /// <summary>1-based, like Excel.</summary>
        public object this[object Index] { get { return items[(int)Index - 1]; } }

    }

    public class Worksheet
    {
        public string Name { get; set; }
        public PageSetup PageSetup { get; } = new PageSetup();
        /// <summary>
        /// Delete leaves the sheet in the list, so Count stays 1, unlike Excel, which removes the
        /// sheet from the workbook.
        /// </summary>
        public void Delete() { }
    }

    public class PageSetup
    {
        public XlPaperSize PaperSize { get; set; }
    }
}
