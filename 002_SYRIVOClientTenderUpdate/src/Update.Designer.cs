namespace SYRIVO.ClientTender.Update
{
    partial class Update
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private PanelEx.PanelEx panelEx1;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Panel palLeft;
        private System.Windows.Forms.Panel panelhead;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ImageButton btnCancle;
        private System.Windows.Forms.ImageButton btnDown;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label lalState;
        private System.Windows.Forms.ListView listView;
        private System.Windows.Forms.ColumnHeader fileName;
        private System.Windows.Forms.ColumnHeader ver;
        private System.Windows.Forms.ColumnHeader progress;
        private System.ComponentModel.BackgroundWorker backgroundWorker1;

        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Update));
            this.panelEx1 = new PanelEx.PanelEx();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.btnCancle = new System.Windows.Forms.ImageButton();
            this.btnDown = new System.Windows.Forms.ImageButton();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.lalState = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.listView = new System.Windows.Forms.ListView();
            this.fileName = new System.Windows.Forms.ColumnHeader();
            this.ver = new System.Windows.Forms.ColumnHeader();
            this.progress = new System.Windows.Forms.ColumnHeader();
            this.palLeft = new System.Windows.Forms.Panel();
            this.panelhead = new System.Windows.Forms.Panel();
            this.label2 = new System.Windows.Forms.Label();
            this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
            this.panelEx1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDown)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.panelhead.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelEx1
            // 
            this.panelEx1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(219)))), ((int)(((byte)(229)))), ((int)(((byte)(242)))));
            this.panelEx1.BottomBorder = true;
            this.panelEx1.BottomBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(120)))), ((int)(((byte)(195)))));
            this.panelEx1.BottomBorderStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.panelEx1.BottomBorderWidth = 1F;
            this.panelEx1.Controls.Add(this.panel1);
            this.panelEx1.Controls.Add(this.panelhead);
            this.panelEx1.CornerMode = PanelEx.CornerMode.Round;
            this.panelEx1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelEx1.LeftBorder = true;
            this.panelEx1.LeftBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(120)))), ((int)(((byte)(195)))));
            this.panelEx1.LeftBorderStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.panelEx1.LeftBorderWidth = 1F;
            this.panelEx1.Location = new System.Drawing.Point(0, 0);
            this.panelEx1.MonocerasSize = 1F;
            this.panelEx1.Name = "panelEx1";
            this.panelEx1.Padding = new System.Windows.Forms.Padding(1, 1, 1, 1);
            this.panelEx1.RightBorder = true;
            this.panelEx1.RightBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(120)))), ((int)(((byte)(195)))));
            this.panelEx1.RightBorderStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.panelEx1.RightBorderWidth = 1F;
            this.panelEx1.Size = new System.Drawing.Size(541, 372);
            this.panelEx1.TabIndex = 0;
            this.panelEx1.TopBorder = true;
            this.panelEx1.TopBorderColor = System.Drawing.Color.FromArgb(((int)(((byte)(14)))), ((int)(((byte)(120)))), ((int)(((byte)(195)))));
            this.panelEx1.TopBorderStyle = System.Drawing.Drawing2D.DashStyle.Solid;
            this.panelEx1.TopBorderWidth = 1F;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Controls.Add(this.palLeft);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.Location = new System.Drawing.Point(1, 25);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(539, 346);
            this.panel1.TabIndex = 2;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.btnCancle);
            this.panel2.Controls.Add(this.btnDown);
            this.panel2.Controls.Add(this.progressBar);
            this.panel2.Controls.Add(this.lalState);
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(143, 0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(396, 346);
            this.panel2.TabIndex = 1;
            // 
            // btnCancle
            // 
            this.btnCancle.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnCancle.DownImage = null;
            this.btnCancle.HoverImage = ((System.Drawing.Image)(resources.GetObject("btnCancle.HoverImage")));
            this.btnCancle.Location = new System.Drawing.Point(275, 313);
            this.btnCancle.Name = "btnCancle";
            this.btnCancle.NormalImage = ((System.Drawing.Image)(resources.GetObject("btnCancle.NormalImage")));
            this.btnCancle.Size = new System.Drawing.Size(75, 22);
            this.btnCancle.TabIndex = 4;
            this.btnCancle.TabStop = false;
            this.btnCancle.Text = "取消";
            this.btnCancle.Click += new System.EventHandler(this.btnCancle_Click);
            // 
            // btnDown
            // 
            this.btnDown.DialogResult = System.Windows.Forms.DialogResult.None;
            this.btnDown.DownImage = null;
            this.btnDown.HoverImage = ((System.Drawing.Image)(resources.GetObject("btnDown.HoverImage")));
            this.btnDown.Location = new System.Drawing.Point(168, 313);
            this.btnDown.Name = "btnDown";
            this.btnDown.NormalImage = ((System.Drawing.Image)(resources.GetObject("btnDown.NormalImage")));
            this.btnDown.Size = new System.Drawing.Size(75, 22);
            this.btnDown.TabIndex = 3;
            this.btnDown.TabStop = false;
            this.btnDown.Text = "下一步";
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // progressBar
            // 
            this.progressBar.Location = new System.Drawing.Point(22, 270);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new System.Drawing.Size(349, 23);
            this.progressBar.TabIndex = 2;
            // 
            // lalState
            // 
            this.lalState.AutoSize = true;
            this.lalState.Location = new System.Drawing.Point(22, 242);
            this.lalState.Name = "lalState";
            this.lalState.Size = new System.Drawing.Size(155, 12);
            this.lalState.TabIndex = 1;
            this.lalState.Text = "点击下一步开始更新文件...";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.listView);
            this.groupBox1.Location = new System.Drawing.Point(22, 16);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(349, 219);
            this.groupBox1.TabIndex = 0;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "以下为更新的列表";
            // 
            // listView
            // 
            this.listView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.fileName,
            this.ver,
            this.progress});
            this.listView.Location = new System.Drawing.Point(18, 20);
            this.listView.Name = "listView";
            this.listView.Size = new System.Drawing.Size(310, 184);
            this.listView.TabIndex = 0;
            this.listView.UseCompatibleStateImageBehavior = false;
            this.listView.View = System.Windows.Forms.View.Details;
            this.listView.SelectedIndexChanged += new System.EventHandler(this.listView_SelectedIndexChanged);
            // 
            // fileName
            // 
            this.fileName.Text = "组件名";
            this.fileName.Width = 120;
            // 
            // ver
            // 
            this.ver.Text = "版本号";
            this.ver.Width = 80;
            // 
            // progress
            // 
            this.progress.Text = "进度";
            this.progress.Width = 105;
            // 
            // palLeft
            // 
            this.palLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.palLeft.Location = new System.Drawing.Point(0, 0);
            this.palLeft.Name = "palLeft";
            this.palLeft.Size = new System.Drawing.Size(143, 346);
            this.palLeft.TabIndex = 0;
            // 
            // panelhead
            // 
            this.panelhead.BackColor = System.Drawing.Color.Transparent;
            this.panelhead.BackgroundImage = global::SYRIVO.ClientTender.Update.Properties.Resources.alertTitle;
            this.panelhead.Controls.Add(this.label2);
            this.panelhead.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelhead.Location = new System.Drawing.Point(1, 1);
            this.panelhead.Name = "panelhead";
            this.panelhead.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);
            this.panelhead.Size = new System.Drawing.Size(539, 24);
            this.panelhead.TabIndex = 1;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Font = new System.Drawing.Font("宋体", 10F, System.Drawing.FontStyle.Bold);
            this.label2.ForeColor = System.Drawing.SystemColors.Window;
            this.label2.Location = new System.Drawing.Point(3, 4);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(67, 14);
            this.label2.TabIndex = 2;
            this.label2.Text = "自动更新";
            // 
            // backgroundWorker1
            // 
            this.backgroundWorker1.WorkerReportsProgress = true;
            this.backgroundWorker1.WorkerSupportsCancellation = true;
            this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
            this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker1_ProgressChanged);
            this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker1_RunWorkerCompleted);
            // 
            // Update
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(541, 372);
            this.ControlBox = false;
            this.Controls.Add(this.panelEx1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Update";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "自动更新";
            this.Load += new System.EventHandler(this.Update_Load);
            this.panelEx1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.btnCancle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.btnDown)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.panelhead.ResumeLayout(false);
            this.panelhead.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
