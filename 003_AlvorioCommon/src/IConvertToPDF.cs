/*
 * Declares a COM-visible contract that turns a Word or HTML file into a PDF at a given output
 * path.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;

namespace Alvorio.Common
{
    [ComVisible(true)]
    public interface IConvertToPDF
    {
        void ConvertWord2PDF(string docPath, string OutPDFPath);
        void ConvertHtml2PDF(string HtmlPath, string OutPDFPath);
    }
}
