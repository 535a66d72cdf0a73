/*
 * A modal dialog that binds the updatelst view, which the caller sets, to a read-only grid. Both
 * buttons close it through their DialogResult. The caller must assign updatelst before showing the
 * form and read _lastedDrv after an OK close.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace TelneRa
{
	/// <summary>
	/// Lists the packages the server offers and asks whether to update; OK hands the newest
	/// (last) package back in _lastedDrv.
	/// </summary>
	public class UpInfoShowForm : Form
	{
		public DataView updatelst;

		public DataRowView _lastedDrv;

		private DataGridView dgvList;

		private Button btnOK;

		private Button btnCancel;

		public UpInfoShowForm()
		{
			this.dgvList = new DataGridView();
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.dgvList.Location = new Point(12, 12);
			this.dgvList.Size = new Size(460, 200);
			this.dgvList.ReadOnly = true;
			this.dgvList.AllowUserToAddRows = false;
			this.dgvList.RowHeadersVisible = false;
			this.btnOK.Location = new Point(316, 224);
			this.btnOK.Size = new Size(75, 24);
			this.btnOK.Text = "立即更新";
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnCancel.Location = new Point(397, 224);
			this.btnCancel.Size = new Size(75, 24);
			this.btnCancel.Text = "取消";
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.ClientSize = new Size(484, 260);
			this.Controls.Add(this.dgvList);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.TopMost = true;
			this.Text = UpConfig.Instance.Title;
			this.Load += new EventHandler(this.UpInfoShowForm_Load);
			this.FormClosing += new FormClosingEventHandler(this.UpInfoShowForm_FormClosing);
		}

		private void UpInfoShowForm_Load(object sender, EventArgs e)
		{
			this.dgvList.DataSource = this.updatelst;
			// A null or empty view disables OK. OK is the only way to close with DialogResult.OK,
			// so the closing handler never indexes an empty view.
			this.btnOK.Enabled = this.updatelst != null && this.updatelst.Count > 0;
		}

		private void UpInfoShowForm_FormClosing(object sender, FormClosingEventArgs e)
		{
			if (this.DialogResult == DialogResult.OK)
			{
				// The row is taken by position in the view's current order. For example, with 3
				// rows it is index 2.
				this._lastedDrv = this.updatelst[this.updatelst.Count - 1];
			}
		}
	}
}
