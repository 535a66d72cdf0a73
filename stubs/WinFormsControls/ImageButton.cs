// Stand-in for the outside control System.Windows.Forms.ImageButton (not served by any registry): a picture
// button showing NormalImage, HoverImage under the mouse and DownImage while pressed, with its Text on top;
// without images it draws a plain button face.
using System.ComponentModel;
using System.Drawing;

namespace System.Windows.Forms
{
    public class ImageButton : PictureBox, IButtonControl
    {
        private bool hover, down;

        public Image NormalImage { get; set; }

        public Image HoverImage { get; set; }

        public Image DownImage { get; set; }

        public DialogResult DialogResult { get; set; }

        [Browsable(true)]
        public override string Text
        {
            get { return base.Text; }
            set { base.Text = value; Invalidate(); }
        }

        public void NotifyDefault(bool value)
        {
        }

        public void PerformClick()
        {
            OnClick(EventArgs.Empty);
        }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            Form form = FindForm();
            if (form != null && DialogResult != DialogResult.None)
            {
                form.DialogResult = DialogResult;
            }
        }

        protected override void OnMouseEnter(EventArgs e) { hover = true; Invalidate(); base.OnMouseEnter(e); }

        protected override void OnMouseLeave(EventArgs e) { hover = false; Invalidate(); base.OnMouseLeave(e); }

        protected override void OnMouseDown(MouseEventArgs e) { down = true; Invalidate(); base.OnMouseDown(e); }

        protected override void OnMouseUp(MouseEventArgs e) { down = false; Invalidate(); base.OnMouseUp(e); }

        protected override void OnPaint(PaintEventArgs pe)
        {
            Image image = down && DownImage != null ? DownImage : hover && HoverImage != null ? HoverImage : NormalImage;
            if (image != null)
            {
                pe.Graphics.DrawImage(image, ClientRectangle);
            }
            else
            {
                ControlPaint.DrawButton(pe.Graphics, ClientRectangle, down ? ButtonState.Pushed : ButtonState.Normal);
            }
            TextRenderer.DrawText(pe.Graphics, Text, Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
            base.OnPaint(pe);
        }
    }
}
