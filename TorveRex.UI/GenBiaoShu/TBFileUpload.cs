/*
 * Finds the encrypted and unencrypted bid files under the startup folder's 标书备份\project
 * number\project name path. When an upload host is configured, it posts the encrypted file over
 * HTTP; it also prints the last preview PDF and copies the files to a removable or CD drive.
 * TBFileUpload_Load fills the two read-only text boxes with either an existing path or the
 * placeholder 标书未生成. The buttons read the file paths back from those boxes, so a File.Exists check
 * on a box's text is how each button tells whether its file is present. ProjectNO, set during
 * Load, also keys the upload and history requests.
 */
using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Text;
using System.Windows.Forms;
using Alvorio.CtlSkin;
using AlvorioWinLib.Common;
using TorveRex.Bizlogic;

namespace TorveRex.UI.GenBiaoShu
{
    /// <summary>
    /// 上传/打印标书：显示标书备份中生成的加密、未加密投标文件；设置了上传地址（TBFileUploadIP）时把加密文件
    /// 上传到交易平台并核对回执的 MD5、查看上传记录；把投标文件复制（刻录）到移动盘。
    /// </summary>
    public class TBFileUpload : BaseForm
    {
        protected TabControl tabControl1;
        protected TabPage tabPageUpload, tabPagePrint;
        protected Label lblJMFile, lblUnJMFile, label1;
        protected TextBox txtJMFile, txtUnJMFile;
        protected ComboBox cmbKLJ;
        protected EpButton epBtnUploadBS, epBtnUploadHistroy, epBtnPrintFile, epBtnBurnFile;
        /// <summary>加密、未加密投标文件的后缀</summary>
        protected string prefx, prefxUn;
        protected string ProjectName, ProjectNO;

        public TBFileUpload()
        {
            Text = "上传标书";
            ClientSize = new Size(620, 240);
            tabControl1 = new TabControl { Dock = DockStyle.Fill };
            tabPageUpload = new TabPage("上传/打印标书");
            tabPagePrint = new TabPage("复制标书");
            lblJMFile = new Label { Location = new Point(20, 16), AutoSize = true };
            txtJMFile = new TextBox { Location = new Point(20, 36), Width = 560, ReadOnly = true };
            lblUnJMFile = new Label { Location = new Point(20, 66), AutoSize = true };
            txtUnJMFile = new TextBox { Location = new Point(20, 86), Width = 560, ReadOnly = true };
            epBtnUploadBS = Button("上传标书", new Point(23, 130), epBtnUploadBS_Click);
            epBtnUploadHistroy = Button("上传记录", new Point(133, 130), epBtnUploadHistroy_Click);
            epBtnPrintFile = Button("打印标书", new Point(243, 130), epBtnPrintFile_Click);
            tabPageUpload.Controls.AddRange(new Control[] { lblJMFile, txtJMFile, lblUnJMFile, txtUnJMFile, epBtnUploadBS, epBtnUploadHistroy, epBtnPrintFile });
            label1 = new Label { Text = "复制到：", Location = new Point(20, 24), AutoSize = true };
            cmbKLJ = new ComboBox { Location = new Point(80, 20), Width = 200, DropDownStyle = ComboBoxStyle.DropDownList };
            epBtnBurnFile = Button("复制标书", new Point(300, 18), epBtnBurnFile_Click);
            tabPagePrint.Controls.AddRange(new Control[] { label1, cmbKLJ, epBtnBurnFile });
            tabControl1.TabPages.Add(tabPageUpload);
            tabControl1.TabPages.Add(tabPagePrint);
            mainPanel.Controls.Add(tabControl1);
            // Routing Load through the virtual method lets derived forms replace the load step.
            Load += (s, e) => TBFileUpload_Load(s, e);
        }

        private static EpButton Button(string text, Point location, EventHandler click)
        {
            EpButton button = new EpButton { Text = text, Location = location, Size = new Size(100, 28) };
            button.Click += click;
            return button;
        }

        /// <summary>找出标书备份目录中的投标文件，按上传地址是否设置显示上传按钮</summary>
        protected virtual void TBFileUpload_Load(object sender, EventArgs e)
        {
            // IsZGYS equal to 1 selects "SF"; any other value selects "TF".
            string suffix = TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1 ? "SF" : "TF";
            prefx = TBContext.BasicDB.FileFilter + suffix;
            prefxUn = TBContext.BasicDB.FileFilter.Replace(".", ".n") + suffix;
            lblJMFile.Text = "加密投标文件路径(*" + prefx + ")：";
            lblUnJMFile.Text = "未加密投标文件路径(*" + prefxUn + ")：";
            ProjectName = TBContext.ProjectFileInfo.ProjectName;
            // Passed through ReplaceFileName because it becomes a folder name; the same value is
            // sent as the gcbh query parameter.
            ProjectNO = ComFunction.ReplaceFileName(TBContext.ProjectFileInfo.CurrentProject.GCBH);
            string path = Application.StartupPath + "\\标书备份\\" + ProjectNO + "\\" + ProjectName;
            // The unencrypted file name puts "(不加密)" between the project name and the suffix. A
            // missing file leaves the placeholder text, which later fails File.Exists.
            txtUnJMFile.Text = File.Exists(path + "(不加密)" + prefxUn) ? path + "(不加密)" + prefxUn : "标书未生成";
            txtJMFile.Text = File.Exists(path + prefx) ? path + prefx : "标书未生成";
            InitComb();
            // With no upload host, the upload and history buttons are hidden and the print button
            // moves into the first button slot.
            bool upload = !string.IsNullOrEmpty(TBContext.BasicDB.TBFileUploadIP);
            tabPageUpload.Text = upload ? "上传/打印标书" : "打印标书";
            epBtnUploadBS.Visible = epBtnUploadHistroy.Visible = upload;
            if (!upload)
                epBtnPrintFile.Location = new Point(23, 130);
        }

        /// <summary>可复制到的移动盘和光驱</summary>
        protected void InitComb()
        {
            // Cleared first so a repeat call does not add drives twice. Drives that are not ready,
            // such as an empty CD tray, are skipped.
            cmbKLJ.Items.Clear();
            foreach (DriveInfo drive in DriveInfo.GetDrives())
                if (drive.IsReady && (drive.DriveType == DriveType.Removable || drive.DriveType == DriveType.CDRom))
                    cmbKLJ.Items.Add(drive.RootDirectory.FullName);
            // With no drive, nothing is selected, and the copy button then warns instead of
            // copying.
            if (cmbKLJ.Items.Count > 0)
                cmbKLJ.SelectedIndex = 0;
        }

        /// <summary>上传地址：TBFileUploadIP 为主机:端口或完整地址</summary>
        private string UploadUrl(string action)
        {
            string ip = TBContext.BasicDB.TBFileUploadIP.TrimEnd('/');
            return (ip.StartsWith("http") ? ip : "http://" + ip) + "/" + action + "?gcbh=" + Uri.EscapeDataString(ProjectNO);
        }

        private void epBtnUploadBS_Click(object sender, EventArgs e)
        {
            if (!File.Exists(txtJMFile.Text))
            {
                MsgBox.ShowWarning("加密投标文件未生成，请先生成投标文件！");
                return;
            }
            try
            {
                using (WebClient client = new WebClient())
                {
                    string url = UploadUrl("upload") + "&name=" + Uri.EscapeDataString(Path.GetFileName(txtJMFile.Text));
                    // The whole file is read into memory and sent as the request body. The reply
                    // is decoded as UTF-8, trimmed and compared case-insensitively with
                    // FileOpi.HashFile of the local file.
                    string md5 = Encoding.UTF8.GetString(client.UploadData(url, File.ReadAllBytes(txtJMFile.Text))).Trim();
                    if (!md5.Equals(FileOpi.HashFile(txtJMFile.Text), StringComparison.OrdinalIgnoreCase))
                        throw new Exception("平台收到的文件与本地文件不一致，请重新上传");
                }
                MsgBox.ShowInformation("投标文件上传成功！");
            }
            catch (Exception ex)
            {
                Golobal.Log.Error("上传投标文件失败", ex);
                MsgBox.ShowError("上传投标文件失败：" + ex.Message);
            }
        }

        private void epBtnUploadHistroy_Click(object sender, EventArgs e)
        {
            try
            {
                using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    string history = client.DownloadString(UploadUrl("history"));
                    // The reply text is shown as it is, and a blank reply means there are no
                    // records. Failures here are shown but not logged.
                    MsgBox.ShowInformation(string.IsNullOrEmpty(history.Trim()) ? "没有上传记录" : "上传记录：\r\n" + history);
                }
            }
            catch (Exception ex)
            {
                MsgBox.ShowError("查询上传记录失败：" + ex.Message);
            }
        }

        /// <summary>打印最近一次预览的整本标书</summary>
        private void epBtnPrintFile_Click(object sender, EventArgs e)
        {
            // TemplateTmpPath is joined without a separator, so it must end with one. The preview
            // PDF must already exist from an earlier preview.
            string preview = TBContext.TemplateTmpPath + "投标文件(预览).pdf";
            if (!File.Exists(preview))
            {
                MsgBox.ShowWarning("请先在生成投标文件页面预览标书！");
                return;
            }
            try
            {
                // The shell "print" verb hands the file to the program registered to print it; if
                // there is none, the start throws and the error is shown below.
                System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo(preview) { Verb = "print", UseShellExecute = true });
            }
            catch (Exception ex)
            {
                MsgBox.ShowError("打印失败：" + ex.Message);
            }
        }

        /// <summary>把加密和未加密投标文件复制到所选的盘</summary>
        private void epBtnBurnFile_Click(object sender, EventArgs e)
        {
            if (cmbKLJ.SelectedItem == null)
            {
                MsgBox.ShowWarning("没有找到可用的移动盘或光驱！");
                return;
            }
            int count = 0;
            // Both boxes are tried; placeholder text fails File.Exists and is skipped, so count
            // ends as 0, 1 or 2.
            foreach (string file in new[] { txtJMFile.Text, txtUnJMFile.Text })
                if (File.Exists(file))
                {
                    // Copies to the drive's root under the same file name and overwrites any
                    // existing copy.
                    File.Copy(file, Path.Combine(cmbKLJ.SelectedItem.ToString(), Path.GetFileName(file)), true);
                    count++;
                }
            if (count == 0)
                MsgBox.ShowWarning("标书未生成！");
            else
                MsgBox.ShowInformation("已复制 " + count + " 个投标文件。");
        }
    }
}
