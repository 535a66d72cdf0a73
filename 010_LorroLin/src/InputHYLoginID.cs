/*
 * A fixed-size modal dialog with one text box and OK/Cancel buttons: the caller may preset
 * LoginID, shows the dialog, and reads LoginID back after an OK result.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LorroLin
{
    /// <summary>Asks for the member's login name (or, by its title, a certificate serial number).</summary>
    public class InputHYLoginID : Form
    {
        private readonly TextBox txtLoginID = new TextBox { Location = new Point(16, 16), Width = 300 };

        public InputHYLoginID()
        {
            Text = "输入登陆名";
            ClientSize = new Size(332, 90);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MaximizeBox = MinimizeBox = false;
            Button btnOK = new Button { Text = "确定", Location = new Point(160, 50), Size = new Size(75, 28), DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = "取消", Location = new Point(242, 50), Size = new Size(75, 28), DialogResult = DialogResult.Cancel };
            Controls.AddRange(new Control[] { txtLoginID, btnOK, btnCancel });
            // Enter presses OK and Escape presses Cancel; both buttons close the dialog through
            // their DialogResult, with no click handler.
            AcceptButton = btnOK;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Reading trims surrounding spaces, so an entry of only spaces gives an empty string.
        /// </summary>
        public string LoginID { get { return txtLoginID.Text.Trim(); } set { txtLoginID.Text = value; } }
    }
}
