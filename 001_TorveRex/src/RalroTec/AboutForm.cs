/*
 * Shows an About dialog whose OK button uses the skin library's default style.
 */
using System.Windows.Forms;

namespace RalroTec
{
    public partial class AboutForm : Form
    {
        public AboutForm()
        {
            InitializeComponent();
            btnOK.SetDefaultStyle();
        }
    }
}
