/*
 * Tests of ConvertToPDF: images are written into one PDF with a page and an image object each, an
 * image that cannot be read gives an exception whose message holds its path, and an HTML file with
 * a print setting yields a PDF file. xUnit makes a new instance for each test, so the constructor
 * creates a fresh, uniquely named temporary folder for that test alone, and Dispose, which xUnit
 * calls after the test, deletes the folder with everything written into it.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Alvorio.Common;
using Xunit;

namespace ClientTender.Tests
{
    /// <summary>003: the COM-visible PDF converter.</summary>
    public class AlvorioCommonTests : IDisposable
    {
        /// <summary>
        /// The Guid formatted with "N" is 32 hex digits with no hyphens, which gives each instance
        /// its own folder name so repeated or parallel runs do not share files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ac" + Guid.NewGuid().ToString("N"));

        public AlvorioCommonTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            // Recursive because the tests leave images and PDFs inside the folder, and a
            // non-recursive delete throws on a folder that is not empty.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes a solid-coloured PNG of the given size into the test folder and returns its path
        /// for the converter to read.
        /// </summary>
        private string Image(string name, int width, int height)
        {
            string path = Path.Combine(dir, name);
            using (var bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.SteelBlue);
                bmp.Save(path, ImageFormat.Png);
            }
            return path;
        }

        [Fact]
        public void ConvertImage2PDF_PutsEachImageOnItsOwnA4Page()
        {
            string pdf = Path.Combine(dir, "out.pdf");
            File.WriteAllBytes(pdf, new byte[1 << 20]); // an older, larger file is replaced, not overwritten in place
            // Two images of very different sizes, 1000x500 and 40x30, are passed with the final
            // true argument, and the asserts below expect two pages and two image objects.
            new ConvertToPDF().ConvertImage2PDF(new[] { Image("a.png", 1000, 500), Image("b.png", 40, 30) }, pdf, true);
            // ISO-8859-1 maps each byte to exactly one char, so binary stream data in the PDF
            // cannot upset the text searches that follow.
            string text = Encoding.GetEncoding("ISO-8859-1").GetString(File.ReadAllBytes(pdf));
            Assert.StartsWith("%PDF-", text);
            // The \b after Page keeps the page-tree node /Type /Pages out of the count, so 2 means
            // one page per image.
            Assert.Equal(2, Regex.Matches(text, @"/Type\s*/Page\b").Count);
            Assert.Equal(2, Regex.Matches(text, @"/Subtype\s*/Image").Count);
            Assert.Contains("/Width 495", text);
            Assert.EndsWith("%%EOF", text.TrimEnd());
        }

        [Fact]
        public void ConvertImage2PDF_NamesAnImageThatCannotBeRead()
        {
            string bad = Path.Combine(dir, "bad.png");
            File.WriteAllText(bad, "not an image");
            // ThrowsAny accepts any exception type, and only the message is checked to carry the
            // bad file's full path.
            Exception ex = Assert.ThrowsAny<Exception>(() => new ConvertToPDF().ConvertImage2PDF(bad, Path.Combine(dir, "out.pdf")));
            Assert.Contains(bad, ex.Message);
        }

        [Fact]
        public void ConvertHtml2PDF_WritesWhatTheHtmlConverterReturns()
        {
            string html = Path.Combine(dir, "page.html");
            File.WriteAllText(html, "<html><body>报价</body></html>");
            string pdf = Path.Combine(dir, "page.pdf");
            // Only the existence of a file at the target path is checked; its content is not
            // inspected.
            new ConvertToPDF().ConvertHtml2PDF(html, pdf, new HtmlPrintSetting { Landscape = true });
            Assert.True(File.Exists(pdf));
        }
    }
}
