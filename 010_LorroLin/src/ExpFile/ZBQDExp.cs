using System.Data;
using System.IO;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using LorroLin.Inferface;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.global;

namespace LorroLin.ExpFile
{
    /// <summary>
    /// 导出工程量清单: writes the tender's bill of quantities of the open project (the latest round) into a folder.
    /// The tender's bill is kept in the project as file type 911 (InsertQDZBFile, when the project is made).
    /// </summary>
    [TBUI("M_ExpQD", false)]
    public class ZBQDExp : IModule
    {
        public TBContext TBContext { get; set; }

        public virtual void RunModule(params object[] parameters)
        {
            int times = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            string fileName;
            string path = TBContext.ProjectFileInfo.GetFilePathByFileType("911", out fileName, times);
            if (string.IsNullOrEmpty(path))
                path = TBContext.ProjectFileInfo.GetFilePathByFileType("99", out fileName, times);
            if (string.IsNullOrEmpty(path))
            {
                MsgBox.ShowWarning("清单文件不存在");
                return;
            }
            FolderBrowserDialog folderDialog = new FolderBrowserDialog { Description = "请选择您要导出清单文件的位置：" };
            if (folderDialog.ShowDialog() != DialogResult.OK)
                return;
            string savefile = Path.Combine(folderDialog.SelectedPath, ComFunction.ReplaceFileName(TBContext.ProjectFileInfo.CurrentProject.XiangMuMC + fileName));
            if (File.Exists(savefile) && !MsgBox.ShowQuestionOKCancel("目录下存在同名文件，是否覆盖？"))
                return;
            File.Copy(path, savefile, true);
            MsgBox.ShowInformation("清单文件导出成功，保存在：" + folderDialog.SelectedPath);
        }

        /// <summary>
        /// Keeps the tender's bill (file type 99 of the latest round) as the project's tender bill (file type 911,
        /// 工程量清单.&lt;EconZBFileFilter&gt;), unless that round has one already, and saves the project.
        /// </summary>
        public void InsertQDZBFile()
        {
            int times = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            string fileName;
            if (!string.IsNullOrEmpty(TBContext.ProjectFileInfo.GetFilePathByFileType("911", out fileName, times)))
                return;
            byte[] bill = TBContext.ProjectFileInfo.GetFileByFileType("99", out fileName, times);
            // A project just made holds the tender's files in the database until it is opened.
            foreach (DataRowView row in TBContext.ProjectFileInfo.ExecuteDataView("select BinFile,ZBDYTimes from TBFiles where FileType='99' order by ZBDYTimes desc"))
                if (bill == null && row["ZBDYTimes"].ToString() == times.ToString())
                    bill = row["BinFile"] as byte[];
            if (bill == null)
                return;
            string name = "工程量清单." + TBContext.BasicDB.EconZBFileFilter.TrimStart('.');
            TBContext.ProjectFileInfo.InsertFiles(name, name, bill, "911", "0", "-1", "", times);
            TBContext.ProjectFileInfo.SaveProject(TBContext.ProjectFilePathName);
        }
    }
}
