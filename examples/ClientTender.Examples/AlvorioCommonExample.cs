/*
 * Converts a list of images into one PDF through ConvertToPDF, printing each progress report and
 * finally the image count and output size; the sample images are drawn first only when no image
 * path is passed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Alvorio.Common;

/// <summary>
/// Verb "topdf" [out.pdf] [image ...]: the PDF converter of Alvorio.Common (003) puts each image on its own A4 page.
/// Without images it draws two in the temp folder.
/// </summary>
static class AlvorioCommonExample
{
    public static int Run(string[] args)
    {
        string dir = Path.Combine(Path.GetTempPath(), "topdf-example");
        Directory.CreateDirectory(dir);
        string pdf = args.Length > 0 ? args[0] : Path.Combine(dir, "images.pdf");
        // args[0] is always the output path, so images start at args[1]: ["out.pdf", "a.png"]
        // gives ["a.png"], while ["out.pdf"] alone still draws the two samples.
        string[] images = args.Length > 1 ? System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Skip(args, 1)) : new[] { Draw(dir, "wide.png", 1200, 400), Draw(dir, "small.png", 200, 150) };
        ConvertToPDF converter = new ConvertToPDF();
        converter.logOutput += (log, per) => Console.WriteLine(per + "% " + log);
        converter.ConvertImage2PDF(images, pdf, true);
        // Reading the length needs the PDF to exist; FileInfo.Length throws when the converter
        // wrote nothing.
        Console.WriteLine(images.Length + " image(s) -> " + pdf + " (" + new FileInfo(pdf).Length + " bytes)");
        return 0;
    }

    private static string Draw(string dir, string name, int width, int height)
    {
        string path = Path.Combine(dir, name);
        using (Bitmap bmp = new Bitmap(width, height))
        {
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.White);
                // The ellipse sits 10 px inside each edge: for 1200x400 it is 1180x380 at (10,10).
                g.FillEllipse(Brushes.SteelBlue, 10, 10, width - 20, height - 20);
            }
            bmp.Save(path, ImageFormat.Png);
        }
        return path;
    }
}
