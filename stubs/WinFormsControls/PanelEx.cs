// Stand-in for the outside control PanelEx.PanelEx (not served by any registry): a panel that draws each
// border it is told to, in its colour, dash style and width. CornerMode and MonocerasSize are kept, not drawn.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace PanelEx
{
    public enum CornerMode
    {
        None,
        Round
    }

    public class PanelEx : Panel
    {
        public bool TopBorder { get; set; }
        public Color TopBorderColor { get; set; }
        public DashStyle TopBorderStyle { get; set; }
        public float TopBorderWidth { get; set; }
        public bool BottomBorder { get; set; }
        public Color BottomBorderColor { get; set; }
        public DashStyle BottomBorderStyle { get; set; }
        public float BottomBorderWidth { get; set; }
        public bool LeftBorder { get; set; }
        public Color LeftBorderColor { get; set; }
        public DashStyle LeftBorderStyle { get; set; }
        public float LeftBorderWidth { get; set; }
        public bool RightBorder { get; set; }
        public Color RightBorderColor { get; set; }
        public DashStyle RightBorderStyle { get; set; }
        public float RightBorderWidth { get; set; }
        public CornerMode CornerMode { get; set; }
        public float MonocerasSize { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            int r = Width - 1, b = Height - 1;
            Line(e.Graphics, TopBorder, TopBorderColor, TopBorderStyle, TopBorderWidth, 0, 0, r, 0);
            Line(e.Graphics, BottomBorder, BottomBorderColor, BottomBorderStyle, BottomBorderWidth, 0, b, r, b);
            Line(e.Graphics, LeftBorder, LeftBorderColor, LeftBorderStyle, LeftBorderWidth, 0, 0, 0, b);
            Line(e.Graphics, RightBorder, RightBorderColor, RightBorderStyle, RightBorderWidth, r, 0, r, b);
        }

        private static void Line(Graphics g, bool on, Color color, DashStyle style, float width, int x1, int y1, int x2, int y2)
        {
            if (!on || width <= 0)
            {
                return;
            }
            using (Pen pen = new Pen(color, width) { DashStyle = style })
            {
                g.DrawLine(pen, x1, y1, x2, y2);
            }
        }
    }
}
