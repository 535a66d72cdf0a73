/*
 * A small dialog that lists UpConfig.Instance.Arealst in a drop-down, showing each pair's Value
 * and keeping its Key. OK stores the chosen key through SetMainArea, and setting DialogResult
 * closes the modal dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace TelneRa
{
	/// <summary>
	/// Asks for the area when the settings name none; the choice is kept through
	/// UpConfig.SetMainArea.
	/// </summary>
	public class SelUrlForm : Form
	{
		private ComboBox cboArea;

		private Button btnOK;

		public SelUrlForm()
		{
			this.cboArea = new ComboBox();
			this.btnOK = new Button();
			this.cboArea.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cboArea.DisplayMember = "Value";
			this.cboArea.ValueMember = "Key";
			this.cboArea.Location = new Point(12, 16);
			this.cboArea.Size = new Size(200, 20);
			this.btnOK.Location = new Point(222, 14);
			this.btnOK.Size = new Size(75, 24);
			this.btnOK.Text = "确定";
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.ClientSize = new Size(310, 54);
			this.Controls.Add(this.cboArea);
			this.Controls.Add(this.btnOK);
			this.AcceptButton = this.btnOK;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Text = "请选择地区";
			// The pairs are copied into a new list for binding. DisplayMember and ValueMember are
			// set earlier, so the combo box uses them as soon as it is bound.
			this.cboArea.DataSource = new List<KeyValuePair<string, string>>(UpConfig.Instance.Arealst);
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			// With nothing selected, the click does nothing and the dialog stays open.
			if (this.cboArea.SelectedValue == null)
			{
				return;
			}
			UpConfig.Instance.SetMainArea(this.cboArea.SelectedValue.ToString());
			this.DialogResult = DialogResult.OK;
		}
	}
}
