using System.Drawing;
using System.Windows.Forms;

namespace TorveRex.UI.UserControls
{
    /// <summary>The half-transparent layer that covers a screen while it works; it takes the clicks meant for what lies beneath.</summary>
    public class OpaqueLayer : Control
    {
        private readonly bool showLoading;

        public OpaqueLayer(int alpha, bool isShowLoadingImage)
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, true);
            BackColor = Color.FromArgb(alpha, Color.LightGray);
            showLoading = isShowLoadingImage;
            Cursor = Cursors.WaitCursor;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (showLoading)
                TextRenderer.DrawText(e.Graphics, "正在处理，请稍候……", Font, ClientRectangle, Color.Black,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }
    }

    /// <summary>A tip shown in place of a document that cannot be edited or shown here.</summary>
    public class WarningPage : Label
    {
        public WarningPage(string text)
        {
            Text = text;
            BackColor = Color.White;
            ForeColor = Color.Red;
            TextAlign = ContentAlignment.MiddleCenter;
        }
    }

    /// <summary>The step bar of a screen: one label per step, the selected step highlighted.</summary>
    public class EpStepButton : FlowLayoutPanel
    {
        public int SelectIndex { get; private set; } = -1;

        public void AddStep(Control step)
        {
            step.Margin = new Padding(6, 4, 6, 4);
            Controls.Add(step);
        }

        public void SetSelectIndex(int index)
        {
            SelectIndex = index;
            for (int i = 0; i < Controls.Count; i++)
            {
                Controls[i].BackColor = i == index ? Color.FromArgb(78, 133, 219) : Color.FromArgb(189, 219, 255);
                Controls[i].ForeColor = i == index ? Color.White : Color.Black;
            }
        }
    }
}
