/*
 * Base form for popups: the constructor centers it on its parent, keeps it out of the taskbar and
 * makes the background white. The window border changes only when VisibleTitle is set. OnPaint
 * draws optional inner shadow rings and then an optional gray one-pixel frame on top of them.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Alvorio.CtlSkin
{
    /// <summary>
    /// 弹出窗体基类：无系统边框的居中窗体；ShowBorder 时画一像素边框，Shadow 时按 ShadowColor/ShadowWidth 在内侧画阴影。
    /// VisibleTitle 为 false 时不显示标题栏。
    /// </summary>
    public class PopupBaseForm : Form
    {
        private bool visibleTitle = true;

        public PopupBaseForm()
        {
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            BackColor = Color.White;
        }

        public bool Shadow { get; set; }

        public Color ShadowColor { get; set; } = Color.DimGray;

        public int ShadowWidth { get; set; } = 4;

        public bool ShowBorder { get; set; }

        public bool VisibleTitle
        {
            get { return visibleTitle; }
            // true gives FixedDialog and false gives None. The field starts true, but the border
            // style changes only when this setter runs.
            set { visibleTitle = value; FormBorderStyle = value ? FormBorderStyle.FixedDialog : FormBorderStyle.None; }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Ring i is inset i pixels with alpha 60*(ShadowWidth-i)/ShadowWidth. With width 4
            // that is 60, 45, 30 and 15, fading inward; a ShadowWidth of 0 draws nothing.
            if (Shadow)
                for (int i = 0; i < ShadowWidth; i++)
                    using (Pen pen = new Pen(Color.FromArgb(60 * (ShadowWidth - i) / ShadowWidth, ShadowColor)))
                        e.Graphics.DrawRectangle(pen, i, i, Width - 1 - 2 * i, Height - 1 - 2 * i);
            // The frame is drawn after the shadow, so it covers the outermost shadow ring.
            if (ShowBorder)
                e.Graphics.DrawRectangle(Pens.Gray, 0, 0, Width - 1, Height - 1);
        }
    }
}
