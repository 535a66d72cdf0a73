/*
 * A ComboBox subclass whose constructor does nothing; InitializeComponent would only create an
 * empty component container.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace Controls
{
    class ContainerComboBox : ComboBox
    {
        private System.ComponentModel.IContainer components;
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        public ContainerComboBox()
        {
        }
    }
}
