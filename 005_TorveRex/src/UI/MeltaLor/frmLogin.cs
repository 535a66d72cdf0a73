/*
 * Collects a login ID and password in a small dialog, copies them into the public LID and pwd
 * fields when OK is pressed, and closes the dialog with an OK result only when both are non-empty,
 * so the two fields can be read after it closes.
 */
using System;
using System.Windows.Forms;
using AlvorioWinLib.Common;

namespace TorveRex.UI.MeltaLor
{
	public class frmLogin : BaseForm
	{
		private System.ComponentModel.IContainer components;
		private TextBox PasWord;
		private TextBox LoginID;
		private Alvorio.CtlSkin.EpButton btnCancel;
		private Alvorio.CtlSkin.EpButton BtnOK;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label label1;
		public string LID = "";
		public string pwd = "";
		private Label label3;


		public frmLogin()
		{
			InitializeComponent();
		}

		private void BtnOK_Click(object sender, EventArgs e)
		{
			// The text is copied before validation, so LID and pwd hold whatever was typed even
			// when the check below rejects it.
			LID = LoginID.Text;
			pwd = PasWord.Text;
			if (string.IsNullOrEmpty(LID) || string.IsNullOrEmpty(pwd))
			{
				MsgBox.ShowWarning( "用户名和密码不能为空");
				return;
			}
			// Setting DialogResult on a modal form closes it; an empty field returns above and
			// leaves the dialog open.
			this.DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		///  清理所有正在使用的资源。
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is the container both skinned buttons were created with in
			// InitializeComponent, so disposing it releases them too.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows 窗体设计器生成的代码

		/// <summary>
		///  设计器支持所需的方法 - 不要使用代码编辑器修改
		///  此方法的内容。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.BtnOK = new Alvorio.CtlSkin.EpButton( components );
			this.btnCancel = new Alvorio.CtlSkin.EpButton( components );
			this.LoginID = new System.Windows.Forms.TextBox();
			this.PasWord = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.mainPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// mainPanel
			// 
			this.mainPanel.Controls.Add( this.label3 );
			this.mainPanel.Controls.Add( this.PasWord );
			this.mainPanel.Controls.Add( this.LoginID );
			this.mainPanel.Controls.Add( this.btnCancel );
			this.mainPanel.Controls.Add( this.BtnOK );
			this.mainPanel.Controls.Add( this.label2 );
			this.mainPanel.Controls.Add( this.label1 );
			this.mainPanel.Size = new System.Drawing.Size( 389, 164 );
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.ForeColor = System.Drawing.Color.Black;
			this.label1.Location = new System.Drawing.Point( 65, 53 );
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size( 53, 12 );
			this.label1.TabIndex = 0;
			this.label1.Text = "用户名：";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.ForeColor = System.Drawing.Color.Black;
			this.label2.Location = new System.Drawing.Point( 65, 84 );
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size( 53, 12 );
			this.label2.TabIndex = 1;
			this.label2.Text = "密  码：";
			// 
			// BtnOK
			// 
			this.BtnOK.BackColor = System.Drawing.Color.FromArgb( ((int)(((byte)(102)))), ((int)(((byte)(149)))), ((int)(((byte)(223)))) );
			this.BtnOK.BaseColor = System.Drawing.Color.FromArgb( ((int)(((byte)(102)))), ((int)(((byte)(149)))), ((int)(((byte)(223)))) );
			this.BtnOK.BorderColor = System.Drawing.Color.Transparent;
			this.BtnOK.ControlState = CCWin.SkinClass.ControlState.Normal;
			this.BtnOK.DownBack = null;
			this.BtnOK.DownBaseColor = System.Drawing.Color.FromArgb( ((int)(((byte)(240)))), ((int)(((byte)(153)))), ((int)(((byte)(75)))) );
			this.BtnOK.FadeGlow = false;
			this.BtnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.BtnOK.Font = new System.Drawing.Font( "微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
			this.BtnOK.ForeColor = System.Drawing.Color.White;
			this.BtnOK.IsDrawBorder = false;
			this.BtnOK.IsDrawGlass = false;
			this.BtnOK.Location = new System.Drawing.Point( 69, 117 );
			this.BtnOK.MouseBack = null;
			this.BtnOK.MouseBaseColor = System.Drawing.Color.FromArgb( ((int)(((byte)(102)))), ((int)(((byte)(149)))), ((int)(((byte)(223)))) );
			this.BtnOK.Name = "BtnOK";
			this.BtnOK.NormlBack = null;
			this.BtnOK.Size = new System.Drawing.Size( 75, 23 );
			this.BtnOK.TabIndex = 2;
			this.BtnOK.Text = "确定";
			this.BtnOK.UseVisualStyleBackColor = false;
			this.BtnOK.Click += new System.EventHandler(this.BtnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.BackColor = System.Drawing.Color.Transparent;
			this.btnCancel.BaseColor = System.Drawing.Color.FromArgb( ((int)(((byte)(102)))), ((int)(((byte)(149)))), ((int)(((byte)(223)))) );
			this.btnCancel.BorderColor = System.Drawing.Color.Transparent;
			this.btnCancel.ControlState = CCWin.SkinClass.ControlState.Normal;
			this.btnCancel.DownBack = null;
			this.btnCancel.DownBaseColor = System.Drawing.Color.FromArgb( ((int)(((byte)(240)))), ((int)(((byte)(153)))), ((int)(((byte)(75)))) );
			this.btnCancel.FadeGlow = false;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.Font = new System.Drawing.Font( "微软雅黑", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)) );
			this.btnCancel.ForeColor = System.Drawing.Color.White;
			this.btnCancel.IsDrawBorder = false;
			this.btnCancel.IsDrawGlass = false;
			this.btnCancel.Location = new System.Drawing.Point( 248, 117 );
			this.btnCancel.MouseBack = null;
			this.btnCancel.MouseBaseColor = System.Drawing.Color.FromArgb( ((int)(((byte)(102)))), ((int)(((byte)(149)))), ((int)(((byte)(223)))) );
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.NormlBack = null;
			this.btnCancel.Size = new System.Drawing.Size( 75, 23 );
			this.btnCancel.TabIndex = 3;
			this.btnCancel.Text = "取消";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// LoginID
			// 
			this.LoginID.Location = new System.Drawing.Point( 129, 50 );
			this.LoginID.Name = "LoginID";
			this.LoginID.Size = new System.Drawing.Size( 194, 21 );
			this.LoginID.TabIndex = 4;
			// 
			// PasWord
			// 
			this.PasWord.Location = new System.Drawing.Point( 129, 81 );
			this.PasWord.Name = "PasWord";
			this.PasWord.PasswordChar = '*';
			this.PasWord.Size = new System.Drawing.Size( 194, 21 );
			this.PasWord.TabIndex = 5;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.ForeColor = System.Drawing.Color.Red;
			this.label3.Location = new System.Drawing.Point( 67, 20 );
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size( 197, 12 );
			this.label3.TabIndex = 6;
			this.label3.Text = "请输入您会员系统的账号以及密码。";
			// 
			// frmLogin
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size( 397, 197 );
			this.Name = "frmLogin";
			this.Text = "输入用户名和密码";
			this.mainPanel.ResumeLayout( false );
			this.mainPanel.PerformLayout();
			this.ResumeLayout( false );

		}
		#endregion

	}
}
