using System.Windows.Forms;
using TorveRex.UI;

namespace LorroLin
{
    /// <summary>The base of LorroLin's windows: a client screen that knows the home form which opened it.</summary>
    public class frmBase : BaseForm
    {
        public frmHomeBase frmHomeBase { get; set; }

        /// <summary>Shows frm in the home form in place of the start page (the project window).</summary>
        protected void OpenNewFrm(Form frm, string title)
        {
            frmHomeBase.OpenNewFrm(frm, title);
        }
    }
}
