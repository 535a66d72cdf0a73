// Stand-in for the CSkin (CCWin) WinForms skin library (not served): only the types the parts name, as plain
// WinForms controls that keep their properties; no skin drawing engine.
using System.Drawing;
using System.Windows.Forms;

namespace CCWin.SkinClass
{
    public enum ControlState { Normal, Hover, Pressed, Focused }

    public enum RoundStyle { None, All, Left, Right, Top, Bottom, BottomLeft, BottomRight }
}

namespace CCWin.SkinControl
{
    public class SkinPictureBox : PictureBox
    {
    }

    /// <summary>A horizontal line of LineColor, LineHeight pixels high.</summary>
    public class SkinLine : Control
    {
        private Color lineColor = Color.Black;
        private int lineHeight = 1;

        public SkinLine() { SetStyle(ControlStyles.SupportsTransparentBackColor, true); }

        public Color LineColor { get { return lineColor; } set { lineColor = value; Invalidate(); } }

        public int LineHeight { get { return lineHeight; } set { lineHeight = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (SolidBrush brush = new SolidBrush(lineColor))
                e.Graphics.FillRectangle(brush, 0, (Height - lineHeight) / 2, Width, lineHeight);
        }
    }
}
