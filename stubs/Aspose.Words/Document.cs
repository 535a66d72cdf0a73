// Stand-in for Aspose.Words (a paid library, not used here): only what 006 TechManualMake2 calls, opening a Word
// document to check that it is a readable Word file. A .docx must be a zip holding word/document.xml, a .doc an OLE
// compound file; anything else is refused as the library refuses a file it cannot load. It renders nothing.
using System;
using System.IO;

namespace Aspose.Words
{
    /// <summary>Loading options; PreserveIncludePictureField is kept and changes nothing here.</summary>
    public class LoadOptions
    {
        public bool PreserveIncludePictureField { get; set; }
    }

    public class Document
    {
        private static readonly byte[] OleHeader = { 0xD0, 0xCF, 0x11, 0xE0, 0xA1, 0xB1, 0x1A, 0xE1 };

        public Document(string fileName) : this(fileName, null)
        {
        }

        public Document(string fileName, LoadOptions loadOptions)
        {
            byte[] head = new byte[8];
            using (FileStream fs = File.OpenRead(fileName))
                fs.Read(head, 0, head.Length);
            if (head[0] == 'P' && head[1] == 'K')
            {
                using (var zip = new ICSharpCode.SharpZipLib.Zip.ZipFile(fileName))
                    if (zip.GetEntry("word/document.xml") != null)
                        return;
            }
            else if (System.Linq.Enumerable.SequenceEqual(head, OleHeader))
                return;
            throw new Exception("The document appears to be corrupted and cannot be loaded.");
        }
    }
}
