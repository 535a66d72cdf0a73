// Stand-in for the maker's security library (Alvorio.Security): its native signed-document converter and the
// launcher of the external seal tool, which this machine does not have. The converter's signed documents are PDFs
// here, so converting one copies it; the seal tool is a device program: the stand-in starts nothing and seals nothing.
using System.IO;

namespace Alvorio.Security
{
    /// <summary>The native converter of signed (EDC) documents.</summary>
    public static class GetDll
    {
        /// <summary>Writes the plain PDF of a signed document to outPath; 0 on success, 1 when the document is missing.</summary>
        public static uint Com_EdcToPdf(string inPath, string outPath)
        {
            if (!File.Exists(inPath))
                return 1;
            File.Copy(inPath, outPath, true);
            return 0;
        }
    }

    /// <summary>Launcher of the external seal tool, which signs a PDF into an output folder.</summary>
    public class PDF49
    {
        /// <summary>No seal tool here: nothing is signed and no output is written.</summary>
        public void SignPdf(string pdfPath, string outFolder)
        {
        }
    }
}
