/*
 * Skinned button whose background follows the mouse. The mouse overrides set ControlState, and its
 * setter calls ApplyState. ApplyState picks the background image and base color for the Normal,
 * Hover or Pressed state.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CCWin.SkinClass;

namespace Alvorio.CtlSkin
{
    /// <summary>
    /// 皮肤按钮：保存皮肤属性，按钮底色取 BaseColor（鼠标悬停/按下时取 MouseBaseColor/DownBaseColor），
    /// 有背景图时按状态取 NormlBack/MouseBack/DownBack。
    /// </summary>
    public class EpButton : Button
    {
        private ControlState controlState = ControlState.Normal;

        public EpButton() { }

        public EpButton(IContainer container) : this() { container.Add(this); }

        /// <summary>
        /// Every assignment reapplies the look, even one that sets the same value again.
        /// </summary>
        public ControlState ControlState { get { return controlState; } set { controlState = value; ApplyState(); } }

        public Image NormlBack { get; set; }

        public Image MouseBack { get; set; }

        public Image DownBack { get; set; }

        public Color BaseColor { get; set; } = Color.FromArgb(78, 133, 219);

        public Color MouseBaseColor { get; set; } = Color.FromArgb(102, 149, 223);

        public Color DownBaseColor { get; set; } = Color.FromArgb(240, 153, 75);

        public Color BorderColor { get; set; }

        public bool FadeGlow { get; set; }

        public bool IsDrawBorder { get; set; }

        public bool IsDrawGlass { get; set; }

        public int Radius { get; set; }

        public RoundStyle RoundStyle { get; set; }

        /// <summary>默认样式：平面按钮，白字，底色 BaseColor</summary>
        public void SetDefaultStyle()
        {
            FlatStyle = FlatStyle.Flat;
            FlatAppearance.BorderSize = 0;
            ForeColor = Color.White;
            // Assigning Normal applies BaseColor, and NormlBack when it is set, at once.
            ControlState = ControlState.Normal;
        }

        protected override void OnMouseEnter(System.EventArgs e) { base.OnMouseEnter(e); ControlState = ControlState.Hover; }

        protected override void OnMouseLeave(System.EventArgs e) { base.OnMouseLeave(e); ControlState = ControlState.Normal; }

        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); ControlState = ControlState.Pressed; }

        /// <summary>
        /// Releasing the button returns to Hover because the pointer is still over it. OnMouseLeave
        /// later brings the state back to Normal.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e) { base.OnMouseUp(e); ControlState = ControlState.Hover; }

        private void ApplyState()
        {
            Image back = controlState == ControlState.Pressed ? DownBack : controlState == ControlState.Hover ? MouseBack : NormlBack;
            // A null image for a state keeps the previous background. For example, with only
            // NormlBack set, hovering and pressing still show NormlBack.
            if (back != null) BackgroundImage = back;
            Color color = controlState == ControlState.Pressed ? DownBaseColor : controlState == ControlState.Hover ? MouseBaseColor : BaseColor;
            // Transparent or empty colors are skipped, so BackColor keeps whatever it had before.
            if (color != Color.Transparent && !color.IsEmpty) BackColor = color;
        }
    }
}
