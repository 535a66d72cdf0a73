using System.Drawing;

namespace SYRIVO.ClientTender.Update.Properties
{
    /// <summary>
    /// The form's pictures; the original title bar image is not in the suite, so this is a plain
    /// placeholder in the window's border colour, the size of the title panel.
    /// </summary>
    internal static class Resources
    {
        internal static Bitmap alertTitle
        {
            get
            {
                Bitmap bitmap = new Bitmap(539, 24);
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.FromArgb(14, 120, 195));
                }
                return bitmap;
            }
        }
    }
}
