/*
 * Lets the user pick a compressed bill file and builds a new project file from it. The file is
 * decompressed to a fixed path under the application folder and stored as an attachment row in the
 * project database. That same decompressed copy then supplies the project type and the imported
 * data. The shared ConvertContext is updated in order: type, import, current path, domain, then
 * the bill type chosen in comboBox1.
 */
using System;
using System.Windows.Forms;
using GalneNix.Bizlogic;

namespace ObraVan
{
    public class Form_ChooseFileTB : GalneNix.UI.Form_ChooseFileTB
    {
        public override void button1_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Filter = "清单文件(*.slzb)|*.slzb";
            if (ofd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                // Both the text box and FileQDName receive the path; FileQDName is the file that
                // OK_Btn_Click decompresses.
                ItemCodesTX.Text = this.FileQDName = ofd.FileName;
            }
        }

        public override void OK_Btn_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrEmpty(ItemCodesTX.Text.ToString()) && !string.IsNullOrEmpty(ItemNameTX.Text.ToString()))
            {
                // Both text boxes must be non-empty before IsRight is checked and before anything
                // is written.
                if (!IsRight())
                    return;
                GalneNix.Bizlogic.Common.GenProjectFile(ProjectFilePath);


                try
                {
                    // The decompressed copy always goes to the same file, Application.StartupPath
                    // + "\\清单", replacing the bytes from any earlier run at that path.
                    DelSole.DotZLibCompressor.DotZLib.Decompress(FileQDName, Application.StartupPath + "\\清单");

                    GalneNix.Bizlogic.DB commDB = new GalneNix.Bizlogic.DB(
                        GalneNix.Bizlogic.Common.GetConnStr(ProjectFilePath, ""),
                        GalneNix.Bizlogic.DB.ProviderType.JET_OLEDB);
                    string comm = "insert into Frame_AttachStorage(AttachGuid,AttachFileName,Content,CliengTag)values(@AttachGuid,@AttachFileName,@Content,@CliengTag)";
                    System.Data.Common.DbCommand cmd = commDB.CreateCommand(comm);
                    // The guid and file name are fixed strings, and Content is the raw bytes of
                    // the decompressed copy.
                    cmd.Parameters.AddWithValue("AttachGuid", "招标清单");
                    cmd.Parameters.AddWithValue("AttachFileName", "招标清单");
                    cmd.Parameters.AddWithValue("Content", System.IO.File.ReadAllBytes(Application.StartupPath + "\\清单"));
                    cmd.Parameters.AddWithValue("CliengTag", Application.StartupPath + "\\清单");

                    cmd.ExecuteNonQuery();
                    commDB.CloseConn();


                }
                catch (Exception ex)
                {
                    // On any failure the full exception text is shown and the dialog stays open
                    // without changing the shared context.
                    AlvorioWinLib.Common.MsgBox.ShowWarning(ex.ToString());
                    return;
                }

                //从工程提出清单类型
                byte[] QDdata = System.IO.File.ReadAllBytes(Application.StartupPath + "\\清单");
                // The project type is read from the decompressed bytes before the import, so
                // UpdateDomain and the type "5" branch use the new value.
                GalneNix.Bizlogic.ConvertContext.Instance.ProjectType = GalneNix.Bizlogic.ConvertContext.Instance.GetQDProjectType(QDdata);
                // The import opens the project file with a literal ACE OLEDB connection string,
                // while the attachment insert above used GetConnStr with a JET provider.
                string ConnStr = "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + ProjectFilePath + ";Persist Security Info=True";
                GalneNix.Bizlogic.ConvertContext.Instance.importEco(Application.StartupPath + "\\清单", ConnStr);
                GalneNix.Bizlogic.ConvertContext.Instance.CurrentProjectFilePath = ProjectFilePath;
                GalneNix.Bizlogic.ConvertContext.Instance.UpdateDomain(GalneNix.Bizlogic.ConvertContext.Instance.ProjectType);
                // For type "5" the unit-project data is cleared and a single fixed entry is added.
                if (GalneNix.Bizlogic.ConvertContext.Instance.ProjectType == "5")
                {
                    GalneNix.Bizlogic.ConvertContext.Instance.ClearDWGC();
                    GalneNix.Bizlogic.ConvertContext.Instance.AddGCToDB("土整项目", "土整项目", "1", "");
                }
                // Other combo text leaves QDType at its previous value, and that value is still
                // passed to UpdateQDType.
                if (this.comboBox1.Text == "投标")
                    GalneNix.Bizlogic.ConvertContext.Instance.QDType = 1;
                else if (this.comboBox1.Text == "招标控制价")
                    GalneNix.Bizlogic.ConvertContext.Instance.QDType = 2;
                GalneNix.Bizlogic.ConvertContext.Instance.UpdateQDType(GalneNix.Bizlogic.ConvertContext.Instance.QDType);//更新清单类型

                this.DialogResult = System.Windows.Forms.DialogResult.OK;
                Application.DoEvents();
                System.Threading.Thread.Sleep(1000);
            }
            else
                AlvorioWinLib.Common.MsgBox.ShowInformation("请选择招标清单和存放路径！");
        }
    }
}
