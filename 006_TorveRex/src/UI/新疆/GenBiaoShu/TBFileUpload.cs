/*
 * Sets up the tender upload and print tabs when the form loads. It works out the encrypted and
 * unencrypted file extensions and shows the paths of any tender files already in the project's
 * backup folder. It also shows or hides the burn and upload controls according to the basic
 * settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using TorveRex.Bizlogic;

namespace TorveRex.UI.新疆.GenBiaoShu
{
    public class TBFileUpload: TorveRex.UI.GenBiaoShu.TBFileUpload
    {
        protected override void TBFileUpload_Load(object sender, EventArgs e)
        {

             if (TBContext.BasicDB.IsShowRecord == "1")
            {
                label1.Visible = true;
                cmbKLJ.Visible = true;
                epBtnBurnFile.Visible = true;
                this.tabPagePrint.Text = "刻录/复制标书";
            }
            if (TBContext.ProjectFileInfo.CurrentProject.IsZGYS != 1)
            {
                // Replace puts an n after every dot, so a FileFilter of ".AB" gives ".ABTF" and
                // ".nABTF". When IsZGYS equals 1, SF is used instead of TF.
                prefx = TBContext.BasicDB.FileFilter + "TF";
                prefxUn = TBContext.BasicDB.FileFilter.Replace(".", ".n") + "TF";
            }
            else
            {
                prefx = TBContext.BasicDB.FileFilter + "SF";
                prefxUn = TBContext.BasicDB.FileFilter.Replace(".", ".n") + "SF";
            }
            // This template code sets both extensions regardless of FileFilter and IsZGYS.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HTDQSLGCSG")
            {
                prefxUn = ".nXJTF";
                prefx = ".XJTF";
            }
            lblJMFile.Text = "加密投标文件路径(*" + prefx + ")：";
            lblUnJMFile.Text = "未加密投标文件路径(*"+prefxUn+")：";
            ProjectName = this.TBContext.ProjectFileInfo.ProjectName;
            ProjectNO = ComFunction.ReplaceFileName(this.TBContext.ProjectFileInfo.CurrentProject.GCBH);
            // Files are looked for under the start-up folder's 标书备份\ProjectNO, where ProjectNO is
            // GCBH run through ReplaceFileName. A missing file shows 标书未生成 in its box.
            string path = Application.StartupPath + "\\标书备份\\" + ProjectNO;
            if (System.IO.File.Exists(path + "\\" + ProjectName + "(不加密)"+prefxUn))
            {
                txtUnJMFile.Text = path + "\\" + ProjectName + "(不加密)"+prefxUn;
            }
            else
            {
                txtUnJMFile.Text = "标书未生成";
            }

            if (System.IO.File.Exists(path + "\\" + ProjectName +prefx))
            {
                txtJMFile.Text = path + "\\" + ProjectName + prefx;
            }
            else
            {
                txtJMFile.Text = "标书未生成";
            }
            /*
            加载列表
             */
            if (TBContext.BasicDB.IsShowRecord == "1")
            {
                InitComb();
            }

            //如果系统里没有任何上传配置信息，则不显示上传的功能，
            if (string.IsNullOrEmpty(TBContext.BasicDB.TBFileUploadIP))
            {
                this.tabPageUpload.Text = "打印标书";
                this.epBtnUploadBS.Visible = false;
                this.epBtnUploadHistroy.Visible = false;
                this.epBtnPrintFile.Location = new Point(23, 91);
                return;
            }


            this.tabPageUpload.Text = "上传/打印标书";
            this.epBtnUploadBS.Visible = true;
            this.epBtnUploadHistroy.Visible = true;

        }
    }
}
