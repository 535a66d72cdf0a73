/*
 * Shows a borderless, topmost tip dialog for one message entry. The entry comes either from the
 * shared TBContext.MsgCodeList by code or from a key/value dictionary. The Load handler fills the
 * title, description and content through TranslatorTxt, which swaps "{{.Env.Key}}" placeholders
 * for values from the same dictionary. The entry's MsgBtn string picks which buttons appear, and
 * merge-PDF failures can show the problem file's name with an Export button that copies the file.
 * Finally the form height is adjusted in 18-pixel steps according to which rows stay visible.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using CCWin;
using Alvorio.CtlSkin;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.Entities;
using TorveRex.Bizlogic.@global;

namespace TorveRex.Bizlogic
{
    public class MsgTips : PopupBaseForm
    {
        /// <summary>
        /// Entry being shown; each constructor sets it before Load reads it.
        /// </summary>
        private MsgCodeInfo msgCodeInfo = null;
        /// <summary>
        /// Placeholder values and special keys read by TranslatorTxt; left null by the code-only
        /// constructor, and then text is shown unchanged.
        /// </summary>
        private Dictionary<string, String> paramList;

        /// <summary>
        /// 构造
        /// </summary>
        /// <param name="msgCode"></param>
        public MsgTips(string msgCode)
        {
            InitializeComponent();
            // The dictionary indexer is used directly, so the code must already be present in
            // TBContext.MsgCodeList.
            msgCodeInfo = TBContext.MsgCodeList[msgCode];

        }

        public MsgTips(string msgCode, Dictionary<string, String> tmpparamList)
        {
            InitializeComponent();
            msgCodeInfo = TBContext.MsgCodeList[msgCode];
            this.paramList = tmpparamList;
            // Msgcontent overrides the entry's content on a copy of the MsgCodeList object, so
            // later uses of the same code keep their configured content.
            if (tmpparamList.ContainsKey("Msgcontent"))
            {
                MsgCodeInfo src = msgCodeInfo;
                msgCodeInfo = new MsgCodeInfo { MsgCode = src.MsgCode, MsgPic = src.MsgPic, MsgTitle = src.MsgTitle, MsgDesp = src.MsgDesp, Msgcontent = tmpparamList["Msgcontent"], MsgType = src.MsgType, MsgBtn = src.MsgBtn, MsgUrl = src.MsgUrl };
            }

        }
        public MsgTips(Dictionary<string, String> tmpparamList)
        {
            InitializeComponent();
            // Each field is taken from the dictionary only if its key is present. MsgCode starts
            // as "" so the title gets no code prefix and the code comparisons in Load still have a
            // string to test.
            msgCodeInfo = new MsgCodeInfo();
            msgCodeInfo.MsgCode = "";
            if (tmpparamList.ContainsKey("MsgPic"))
                msgCodeInfo.MsgPic = tmpparamList["MsgPic"];
            if (tmpparamList.ContainsKey("MsgTitle"))
                msgCodeInfo.MsgTitle = tmpparamList["MsgTitle"];
            if (tmpparamList.ContainsKey("MsgDesp"))
                msgCodeInfo.MsgDesp = tmpparamList["MsgDesp"];
            if (tmpparamList.ContainsKey("Msgcontent"))
                msgCodeInfo.Msgcontent = tmpparamList["Msgcontent"];
            if (tmpparamList.ContainsKey("MsgType"))
                msgCodeInfo.MsgType = tmpparamList["MsgType"];
            if (tmpparamList.ContainsKey("MsgBtn"))
                msgCodeInfo.MsgBtn = tmpparamList["MsgBtn"];
            if (tmpparamList.ContainsKey("MsgUrl"))
                msgCodeInfo.MsgUrl = tmpparamList["MsgUrl"];
            if (tmpparamList.ContainsKey("MsgCode"))
                msgCodeInfo.MsgCode = tmpparamList["MsgCode"];
            this.paramList = tmpparamList;
        }
        private void MsgTips_Load(object sender, EventArgs e)
        {
            // "Tips" is the resource name used when the entry names no picture.
            string picid = "Tips";
            if (!string.IsNullOrEmpty(msgCodeInfo.MsgPic))
            {
                picid = msgCodeInfo.MsgPic;
            }

            Image imgBackGround = null;
            // First the image is looked up in this assembly's TorveRex resources. The RalroTec
            // resource set is tried only if that lookup throws, not if it returns null.
            try
            {
                System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("TorveRex.Bizlogic.Properties.Resources", this.GetType().Assembly);
                imgBackGround = resourceManager.GetObject(picid) as Image;

            }
            catch
            {
                try
                {
                    System.Resources.ResourceManager resourceManager = new System.Resources.ResourceManager("RalroTec.Properties.Resources", this.GetType().Assembly);
                    imgBackGround = resourceManager.GetObject(picid) as Image;
                }
                catch
                {
                }
            }
            picTips.BackgroundImage = imgBackGround;
            // With a code the title reads "code:title", for example "GZ008:" followed by the
            // translated title; without one only the translated title is shown.
            lblShowErrorT.Text = string.IsNullOrEmpty(msgCodeInfo.MsgCode) ? TranslatorTxt(msgCodeInfo.MsgTitle) : msgCodeInfo.MsgCode + ":" + TranslatorTxt(msgCodeInfo.MsgTitle);
            lblErrorDesp.Text = TranslatorTxt(msgCodeInfo.MsgDesp);
            lblContent.Text = TranslatorTxt(msgCodeInfo.Msgcontent);

            // Both labels use AutoEllipsis and may cut the text short, so the tooltips carry the
            // full text.
            toolTip.SetToolTip(lblErrorDesp, TranslatorTxt(msgCodeInfo.MsgDesp));
            toolTip.SetToolTip(lblContent, TranslatorTxt(msgCodeInfo.Msgcontent));

            // Type "TextBox" swaps the label for the read-only multiline box with a vertical
            // scroll bar, so long content can be scrolled.
            if (!string.IsNullOrEmpty(msgCodeInfo.MsgType) && msgCodeInfo.MsgType.Equals("TextBox"))
            {
                lblContent.Visible = false;
                tbxContent.Visible = true;
                tbxContent.Text = TranslatorTxt(msgCodeInfo.Msgcontent);
            }

            // For code W001 a configured WordToPdfUrl replaces the entry's MsgUrl; the Tag holds
            // what a link click opens.
            linkDetail.Tag = msgCodeInfo.MsgCode.Equals("W001") && !string.IsNullOrEmpty(BasicDB.Instance.WordToPdfUrl) ? BasicDB.Instance.WordToPdfUrl : msgCodeInfo.MsgUrl;
            // Flags are matched as substrings, so one value such as "CONTINUE,CLOSE" shows several
            // buttons. CONFIRM reuses btnContinue with the label "确定", and CANCEL reuses btnClose
            // with the label "取消".
            if (!string.IsNullOrEmpty(msgCodeInfo.MsgBtn))
            {
                if (msgCodeInfo.MsgBtn.Contains("CONTINUE"))
                {
                    btnContinue.Visible = true;
                }
                if (msgCodeInfo.MsgBtn.Contains("CONFIRM"))
                {
                    btnContinue.Text = "确定";
                    btnContinue.Visible = true;
                }
                if (msgCodeInfo.MsgBtn.Contains("CLOSE"))
                {
                    btnClose.Visible = true;
                }
                if (msgCodeInfo.MsgBtn.Contains("CANCEL"))
                {
                    btnClose.Text = "取消";
                    btnClose.Visible = true;
                }
                if (msgCodeInfo.MsgBtn.Contains("OK"))
                {
                    bnOK.Visible = true;
                }
                // Checked only when MsgBtn is set; a GZ008 merge error then enters the export view
                // even without an EXPORT flag.
                if (msgCodeInfo.MsgBtn.Contains("EXPORT") || IsMergePDFError())
                {
                    SetBtnExportView();
                }
            }
            else
            {
                // With no button flags the dialog shows just the OK button.
                bnOK.Visible = true;
            }

            // j counts 18-pixel rows to add or remove: a description over 36 characters adds one
            // row, an empty description hides its panel (-1), and a hidden link row removes
            // another.
            var j = 0;
            if (lblErrorDesp.Text.Length > 36)
            {
                panErrorDesp.Height += 18;
                j++;
            }
            else if (lblErrorDesp.Text.Length == 0)
            {
                panErrorDesp.Visible = false;
                j--;
            }
            // The link row is hidden when T_SHOW_QUrl is "1" or when the link target resolved
            // above is empty or null.
            if (BasicDB.Instance.T_SHOW_QUrl == "1" || string.IsNullOrEmpty(linkDetail.Tag as string))
            {
                panLink.Visible = false;
                j--;
            }
            // Example: a 40-character description with the link hidden gives j = 0, so the height
            // is unchanged; an empty description with the link hidden gives j = -2, so the height
            // shrinks by 36.
            this.ClientSize = new Size(Width, Height + j * 18);
        }

        private void SetBtnExportView()
        {
            // The lookbehind and lookahead capture the text between 【 and 】 without the brackets,
            // across line breaks, and the lazy match stops at the first closing bracket.
            Regex regex = new Regex(@"(?<=(【))[.\s\S]*?(?=(】))", RegexOptions.Multiline | RegexOptions.Singleline);
            if (!string.IsNullOrEmpty(regex.Match(lblErrorDesp.Text).Value))
            {
                // The full description, which contains the complete path, is saved in Tag because
                // the label is rewritten to show only the file name; btnExport_Click reads the
                // path back from Tag.
                lblErrorDesp.Tag = lblErrorDesp.Text;
                lblErrorDesp.Text = "有问题的文档名称：【" + Path.GetFileName(regex.Match(lblErrorDesp.Text).Value) + "】";
                toolTip.SetToolTip(lblErrorDesp, lblErrorDesp.Text);
                btnExport.Visible = true;
            }
            else
            {
                // When there is no bracketed path, a file-in-use description keeps its text and
                // gets a restart hint; any other description is replaced with a generic
                // merge-failure text and a hint to re-save the PDF.
                if (!lblErrorDesp.Text.Contains("存在文档被占用"))
                {
                    lblErrorDesp.Text = "合并文档失败！导入的文档中存在问题。";
                    lblContent.Text = "请将导入的PDF格式文档使用Adobe Reader另存为PDF后再导入。\r\n如无需打印标书，可点击【继续生成】进行下一步骤，不会影响标书生成。";
                }
                else
                    lblContent.Text = "请重启投标文件制作软件或电脑后再试。";
            }

        }

        private bool IsMergePDFError()
        {
            // Counts as a merge error only for code GZ008 whose description already mentions a
            // problem document name.
            if (msgCodeInfo.MsgCode.Equals("GZ008") && msgCodeInfo.MsgDesp.Contains("有问题的文档名称"))
                return true;
            return false;
        }

        /// <summary>
        /// Load calls this for each shown string, and each call also applies _solutionTitle and
        /// _solutionColor to the labels instead of substituting them. For example, key "Name" with
        /// value "a.pdf" turns "{{.Env.Name}}" into "a.pdf".
        /// </summary>
        private string TranslatorTxt(string txt)
        {
            // Null becomes empty text, which lets Load hide the description row when its length is
            // zero.
            if (txt == null)
            {
                return "";
            }
            if (paramList == null)
            {
                return txt;
            }
            foreach (var item in paramList)
            {
                if (item.Key.Equals("_solutionTitle"))
                {
                    lblSolution.Text = item.Value;
                }
                else if (item.Key.Equals("_solutionColor"))
                {
                    lblSolution.ForeColor = Color.FromName(item.Value);
                    lblContent.ForeColor = Color.FromName(item.Value);
                }
                else
                    txt = txt.Replace("{{.Env." + item.Key + "}}", item.Value);
            }
            return txt;
        }

        private void linkDetail_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Opens the target resolved in Load; the link row is hidden when that target is empty.
            ComFunction.CallWebBrowserRun(linkDetail.Tag.ToString());
        }

        private void bnOK_Click(object sender, EventArgs e)
        {
            // Yes sets the OK button apart from Continue and Enter, which both give OK.
            DialogResult = DialogResult.Yes;
        }

        private void btnClose_Click(object sender, EventArgs e)
        {
            // Closes without setting a result, so a form shown modally reports Cancel.
            Close();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            Regex regex = new Regex(@"(?<=(【))[.\s\S]*?(?=(】))", RegexOptions.Multiline | RegexOptions.Singleline);
            // Reads the full path saved by SetBtnExportView, not the shortened label text.
            string filepath = regex.Match(lblErrorDesp.Tag.ToString()).Value;
            FolderBrowserDialog dlg = new FolderBrowserDialog();
            dlg.Description = "请选择文件存放目录";
            if (dlg.ShowDialog() == DialogResult.OK)
            {
                string targetfilePath = dlg.SelectedPath + "\\" + Path.GetFileName(filepath);
                // Replaces any same-named file in the chosen folder, then passes the copied path
                // to Explorer.
                File.Copy(filepath, targetfilePath, true);
                MsgBoxA.ShowInformation("导出成功！");
                System.Diagnostics.Process.Start("Explorer", targetfilePath);
            }
        }

        private void btnContinue_Click(object sender, EventArgs e)
        {
            // Same result as pressing Enter in MsgTips_KeyDown.
            DialogResult = DialogResult.OK;
        }

        private void MsgTips_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // KeyPreview lets Enter reach the form even when a child control has focus; it gives
            // OK whichever buttons are visible.
            switch (e.KeyCode)
            {
                case Keys.Enter:
                    {
                        DialogResult = DialogResult.OK;
                        break;
                    }
            }
        }

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Disposing the designer container also disposes the tooltip and the skinned buttons
        /// created with it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The rows are docked to the top, so the order they are added in sets their vertical
        /// order; the optional buttons and the text box start hidden, and Load reveals the ones it
        /// needs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MsgTips));
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.panTop = new System.Windows.Forms.Panel();
            this.lblShowErrorT = new System.Windows.Forms.Label();
            this.picTips = new CCWin.SkinControl.SkinPictureBox();
            this.skinLine1 = new CCWin.SkinControl.SkinLine();
            this.btnExport = new Alvorio.CtlSkin.EpButton(this.components);
            this.panErrorDesp = new System.Windows.Forms.Panel();
            this.lblErrorDesp = new System.Windows.Forms.Label();
            this.panMsg = new System.Windows.Forms.Panel();
            this.tbxContent = new System.Windows.Forms.TextBox();
            this.lblContent = new System.Windows.Forms.Label();
            this.lblSolution = new System.Windows.Forms.Label();
            this.panLink = new System.Windows.Forms.Panel();
            this.linkDetail = new System.Windows.Forms.LinkLabel();
            this.panButton = new System.Windows.Forms.Panel();
            this.btnContinue = new Alvorio.CtlSkin.EpButton(this.components);
            this.btnClose = new Alvorio.CtlSkin.EpButton(this.components);
            this.bnOK = new Alvorio.CtlSkin.EpButton(this.components);
            this.panTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.picTips)).BeginInit();
            this.panErrorDesp.SuspendLayout();
            this.panMsg.SuspendLayout();
            this.panLink.SuspendLayout();
            this.panButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // panTop
            // 
            this.panTop.Controls.Add(this.btnExport);
            this.panTop.Controls.Add(this.lblShowErrorT);
            this.panTop.Controls.Add(this.picTips);
            this.panTop.Controls.Add(this.skinLine1);
            this.panTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panTop.Location = new System.Drawing.Point(4, 29);
            this.panTop.Name = "panTop";
            this.panTop.Size = new System.Drawing.Size(582, 110);
            this.panTop.TabIndex = 50;
            // 
            // lblShowErrorT
            // 
            this.lblShowErrorT.AutoEllipsis = true;
            this.lblShowErrorT.BackColor = System.Drawing.Color.Transparent;
            this.lblShowErrorT.Font = new System.Drawing.Font("微软雅黑", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblShowErrorT.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(75)))), ((int)(((byte)(98)))));
            this.lblShowErrorT.Location = new System.Drawing.Point(133, 44);
            this.lblShowErrorT.Name = "lblShowErrorT";
            this.lblShowErrorT.Size = new System.Drawing.Size(446, 22);
            this.lblShowErrorT.TabIndex = 51;
            this.lblShowErrorT.Text = "1";
            // 
            // picTips
            // 
            this.picTips.BackColor = System.Drawing.Color.Transparent;
            this.picTips.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.picTips.Location = new System.Drawing.Point(36, 17);
            this.picTips.Name = "picTips";
            this.picTips.Size = new System.Drawing.Size(82, 76);
            this.picTips.TabIndex = 50;
            this.picTips.TabStop = false;
            // 
            // skinLine1
            // 
            this.skinLine1.BackColor = System.Drawing.Color.Transparent;
            this.skinLine1.LineColor = System.Drawing.Color.Silver;
            this.skinLine1.LineHeight = 1;
            this.skinLine1.Location = new System.Drawing.Point(15, 100);
            this.skinLine1.Name = "skinLine1";
            this.skinLine1.Size = new System.Drawing.Size(548, 7);
            this.skinLine1.TabIndex = 49;
            this.skinLine1.Text = "skinLine1";
            // 
            // btnExport
            // 
            this.btnExport.BackColor = System.Drawing.Color.Transparent;
            this.btnExport.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(133)))), ((int)(((byte)(219)))));
            this.btnExport.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnExport.DownBack = null;
            this.btnExport.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnExport.ForeColor = System.Drawing.Color.White;
            this.btnExport.IsDrawBorder = false;
            this.btnExport.IsDrawGlass = false;
            this.btnExport.Location = new System.Drawing.Point(455, 38);
            this.btnExport.MouseBack = null;
            this.btnExport.MouseBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(149)))), ((int)(((byte)(223)))));
            this.btnExport.Name = "btnExport";
            this.btnExport.NormlBack = null;
            this.btnExport.Radius = 32;
            this.btnExport.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.btnExport.Size = new System.Drawing.Size(85, 32);
            this.btnExport.TabIndex = 47;
            this.btnExport.Text = "导出文档";
            this.btnExport.UseVisualStyleBackColor = false;
            this.btnExport.Visible = false;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // panErrorDesp
            // 
            this.panErrorDesp.Controls.Add(this.lblErrorDesp);
            this.panErrorDesp.Dock = System.Windows.Forms.DockStyle.Top;
            this.panErrorDesp.Location = new System.Drawing.Point(4, 139);
            this.panErrorDesp.Name = "panErrorDesp";
            this.panErrorDesp.Size = new System.Drawing.Size(582, 25);
            this.panErrorDesp.TabIndex = 51;
            // 
            // lblErrorDesp
            // 
            this.lblErrorDesp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)));
            this.lblErrorDesp.AutoEllipsis = true;
            this.lblErrorDesp.Font = new System.Drawing.Font("微软雅黑", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblErrorDesp.ForeColor = System.Drawing.Color.Red;
            this.lblErrorDesp.Location = new System.Drawing.Point(57, 3);
            this.lblErrorDesp.Name = "lblErrorDesp";
            this.lblErrorDesp.Size = new System.Drawing.Size(483, 20);
            this.lblErrorDesp.TabIndex = 50;
            this.lblErrorDesp.Text = "1";
            // 
            // panMsg
            // 
            this.panMsg.Controls.Add(this.tbxContent);
            this.panMsg.Controls.Add(this.lblContent);
            this.panMsg.Controls.Add(this.lblSolution);
            this.panMsg.Dock = System.Windows.Forms.DockStyle.Top;
            this.panMsg.Location = new System.Drawing.Point(4, 164);
            this.panMsg.Name = "panMsg";
            this.panMsg.Size = new System.Drawing.Size(582, 89);
            this.panMsg.TabIndex = 52;
            // 
            // tbxContent
            // 
            this.tbxContent.BackColor = System.Drawing.Color.White;
            this.tbxContent.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbxContent.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.tbxContent.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(75)))), ((int)(((byte)(98)))));
            this.tbxContent.Location = new System.Drawing.Point(133, 6);
            this.tbxContent.Multiline = true;
            this.tbxContent.Name = "tbxContent";
            this.tbxContent.ReadOnly = true;
            this.tbxContent.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.tbxContent.Size = new System.Drawing.Size(430, 76);
            this.tbxContent.TabIndex = 23;
            this.tbxContent.Visible = false;
            // 
            // lblContent
            // 
            this.lblContent.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblContent.AutoEllipsis = true;
            this.lblContent.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.lblContent.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(75)))), ((int)(((byte)(98)))));
            this.lblContent.Location = new System.Drawing.Point(133, 6);
            this.lblContent.Name = "lblContent";
            this.lblContent.Size = new System.Drawing.Size(430, 76);
            this.lblContent.TabIndex = 22;
            this.lblContent.Text = "2";
            // 
            // lblSolution
            // 
            this.lblSolution.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblSolution.AutoSize = true;
            this.lblSolution.Font = new System.Drawing.Font("微软雅黑", 9.75F);
            this.lblSolution.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(61)))), ((int)(((byte)(75)))), ((int)(((byte)(98)))));
            this.lblSolution.Location = new System.Drawing.Point(57, 6);
            this.lblSolution.Name = "lblSolution";
            this.lblSolution.Size = new System.Drawing.Size(74, 19);
            this.lblSolution.TabIndex = 21;
            this.lblSolution.Text = "解决方法：";
            // 
            // panLink
            // 
            this.panLink.Controls.Add(this.linkDetail);
            this.panLink.Dock = System.Windows.Forms.DockStyle.Top;
            this.panLink.Location = new System.Drawing.Point(4, 253);
            this.panLink.Name = "panLink";
            this.panLink.Size = new System.Drawing.Size(582, 25);
            this.panLink.TabIndex = 53;
            // 
            // linkDetail
            // 
            this.linkDetail.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.linkDetail.AutoSize = true;
            this.linkDetail.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.linkDetail.LinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(105)))), ((int)(((byte)(203)))));
            this.linkDetail.LinkVisited = true;
            this.linkDetail.Location = new System.Drawing.Point(134, 3);
            this.linkDetail.Name = "linkDetail";
            this.linkDetail.Size = new System.Drawing.Size(104, 17);
            this.linkDetail.TabIndex = 25;
            this.linkDetail.TabStop = true;
            this.linkDetail.Text = "点此查看详细信息";
            this.linkDetail.VisitedLinkColor = System.Drawing.Color.FromArgb(((int)(((byte)(45)))), ((int)(((byte)(105)))), ((int)(((byte)(203)))));
            this.linkDetail.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkDetail_LinkClicked);
            // 
            // panButton
            // 
            this.panButton.Controls.Add(this.btnContinue);
            this.panButton.Controls.Add(this.btnClose);
            this.panButton.Controls.Add(this.bnOK);
            this.panButton.Dock = System.Windows.Forms.DockStyle.Top;
            this.panButton.Location = new System.Drawing.Point(4, 278);
            this.panButton.Name = "panButton";
            this.panButton.Size = new System.Drawing.Size(582, 55);
            this.panButton.TabIndex = 54;
            // 
            // btnContinue
            // 
            this.btnContinue.BackColor = System.Drawing.Color.Transparent;
            this.btnContinue.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(133)))), ((int)(((byte)(219)))));
            this.btnContinue.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnContinue.DownBack = null;
            this.btnContinue.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnContinue.ForeColor = System.Drawing.Color.White;
            this.btnContinue.IsDrawBorder = false;
            this.btnContinue.IsDrawGlass = false;
            this.btnContinue.Location = new System.Drawing.Point(139, 11);
            this.btnContinue.MouseBack = null;
            this.btnContinue.MouseBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(149)))), ((int)(((byte)(223)))));
            this.btnContinue.Name = "btnContinue";
            this.btnContinue.NormlBack = null;
            this.btnContinue.Radius = 34;
            this.btnContinue.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.btnContinue.Size = new System.Drawing.Size(85, 32);
            this.btnContinue.TabIndex = 46;
            this.btnContinue.Text = "继续生成";
            this.btnContinue.UseVisualStyleBackColor = false;
            this.btnContinue.Visible = false;
            this.btnContinue.Click += new System.EventHandler(this.btnContinue_Click);
            // 
            // btnClose
            // 
            this.btnClose.BackColor = System.Drawing.Color.Transparent;
            this.btnClose.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(133)))), ((int)(((byte)(219)))));
            this.btnClose.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnClose.DownBack = null;
            this.btnClose.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.btnClose.ForeColor = System.Drawing.Color.White;
            this.btnClose.IsDrawBorder = false;
            this.btnClose.IsDrawGlass = false;
            this.btnClose.Location = new System.Drawing.Point(359, 11);
            this.btnClose.MouseBack = null;
            this.btnClose.MouseBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(149)))), ((int)(((byte)(223)))));
            this.btnClose.Name = "btnClose";
            this.btnClose.NormlBack = null;
            this.btnClose.Radius = 32;
            this.btnClose.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.btnClose.Size = new System.Drawing.Size(85, 32);
            this.btnClose.TabIndex = 45;
            this.btnClose.Text = "关闭";
            this.btnClose.UseVisualStyleBackColor = false;
            this.btnClose.Visible = false;
            this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
            // 
            // bnOK
            // 
            this.bnOK.BackColor = System.Drawing.Color.Transparent;
            this.bnOK.BaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(78)))), ((int)(((byte)(133)))), ((int)(((byte)(219)))));
            this.bnOK.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.bnOK.DownBack = null;
            this.bnOK.Font = new System.Drawing.Font("微软雅黑", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.bnOK.ForeColor = System.Drawing.Color.White;
            this.bnOK.IsDrawBorder = false;
            this.bnOK.IsDrawGlass = false;
            this.bnOK.Location = new System.Drawing.Point(249, 11);
            this.bnOK.MouseBack = null;
            this.bnOK.MouseBaseColor = System.Drawing.Color.FromArgb(((int)(((byte)(102)))), ((int)(((byte)(149)))), ((int)(((byte)(223)))));
            this.bnOK.Name = "bnOK";
            this.bnOK.NormlBack = null;
            this.bnOK.Radius = 32;
            this.bnOK.RoundStyle = CCWin.SkinClass.RoundStyle.All;
            this.bnOK.Size = new System.Drawing.Size(85, 32);
            this.bnOK.TabIndex = 44;
            this.bnOK.Text = "确定";
            this.bnOK.UseVisualStyleBackColor = false;
            this.bnOK.Visible = false;
            this.bnOK.Click += new System.EventHandler(this.bnOK_Click);
            // 
            // MsgTips
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(590, 337);
            this.Controls.Add(this.panButton);
            this.Controls.Add(this.panLink);
            this.Controls.Add(this.panMsg);
            this.Controls.Add(this.panErrorDesp);
            this.Controls.Add(this.panTop);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MsgTips";
            this.ShowBorder = true;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "提示";
            this.TopMost = true;
            this.VisibleTitle = false;
            this.Load += new System.EventHandler(this.MsgTips_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.MsgTips_KeyDown);
            this.panTop.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.picTips)).EndInit();
            this.panErrorDesp.ResumeLayout(false);
            this.panMsg.ResumeLayout(false);
            this.panMsg.PerformLayout();
            this.panLink.ResumeLayout(false);
            this.panLink.PerformLayout();
            this.panButton.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Load and the click handlers change these controls' text, visibility, colour and Tag at
        /// run time.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Panel panTop;
        private System.Windows.Forms.Label lblShowErrorT;
        private CCWin.SkinControl.SkinPictureBox picTips;
        private CCWin.SkinControl.SkinLine skinLine1;
        private System.Windows.Forms.Panel panErrorDesp;
        private System.Windows.Forms.Label lblErrorDesp;
        private System.Windows.Forms.Panel panMsg;
        private System.Windows.Forms.Label lblContent;
        private System.Windows.Forms.Label lblSolution;
        private System.Windows.Forms.Panel panLink;
        private System.Windows.Forms.LinkLabel linkDetail;
        private System.Windows.Forms.Panel panButton;
        private Alvorio.CtlSkin.EpButton btnContinue;
        private Alvorio.CtlSkin.EpButton btnClose;
        private Alvorio.CtlSkin.EpButton bnOK;
        private Alvorio.CtlSkin.EpButton btnExport;
        private System.Windows.Forms.TextBox tbxContent;
    }
}
