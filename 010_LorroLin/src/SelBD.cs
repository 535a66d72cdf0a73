/*
 * A resizable dialog that lists the names set through BiaoDuanS; OK or a double-click on an item
 * closes it, and index then gives the chosen position.
 */
using System.Drawing;
using System.Windows.Forms;

namespace LorroLin
{
    /// <summary>Picks one bid section (标段) of a tender file that holds several; index is the chosen one.</summary>
    public class SelBD : Form
    {
        private readonly ListBox lstBD = new ListBox { Dock = DockStyle.Fill };

        public SelBD()
        {
            Text = "选择标段";
            Size = new Size(360, 300);
            StartPosition = FormStartPosition.CenterParent;
            Button btnOK = new Button { Text = "确定", Dock = DockStyle.Bottom, Height = 30, DialogResult = DialogResult.OK };
            Controls.Add(lstBD);
            Controls.Add(btnOK);
            AcceptButton = btnOK;
            lstBD.DoubleClick += (s, e) => { if (lstBD.SelectedIndex >= 0) DialogResult = DialogResult.OK; };
            // An OK close is refused while nothing is selected, so after an OK result index is
            // never -1; closing any other way goes through.
            FormClosing += (s, e) => { if (DialogResult == DialogResult.OK && lstBD.SelectedIndex < 0) e.Cancel = true; };
        }

        /// <summary>
        /// Write-only; each assignment replaces the whole list.
        /// </summary>
        public string[] BiaoDuanS { set { lstBD.Items.Clear(); lstBD.Items.AddRange(value); } }

        public int index { get { return lstBD.SelectedIndex; } }
    }
}
