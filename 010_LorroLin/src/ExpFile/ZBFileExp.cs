/*
 * Module for unpacking a tender or clarification file. The user picks the file and a target
 * folder. The file is unpacked into a GUID-named temporary folder under the program's FileTemp.
 * The documents GetZBFileTender lists, and EcoMain.xml, are then copied from its ZB subfolder into
 * a new folder under the target. DYFileExp reuses this through ExpZBORDYFile("DY"). The finally
 * block deletes the temporary folder even when unpacking fails.
 */
using System;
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
    /// 解开招标文件: unpacks a tender file ("ZB") or a clarification file ("DY") into a new folder (time of day and
    /// bid section code) under a folder the user picks: its documents and its bill (EcoMain.xml as 工程量清单).
    /// </summary>
    [TBUI("M_ExpZBFile", false)]
    public class ZBFileExp : IModule
    {
        public TBContext TBContext { get; set; }

        public virtual void RunModule(params object[] parameters)
        {
            ExpZBORDYFile("ZB");
        }

        public virtual void ExpZBORDYFile(string FileType)
        {
            OpenFileDialog fileDialog = new OpenFileDialog { Title = "选择文件" };
            // Any FileType other than "DY" gets the ZF/ZS filter.
            fileDialog.Filter = FileType == "DY"
                ? "答疑文件、资审澄清文件|" + TBContext.BasicDB.GetAllFileFilter(new[] { "CF", "CS" })
                : "招标文件、资格审查文件|" + TBContext.BasicDB.GetAllFileFilter(new[] { "ZF", "ZS" });
            if (fileDialog.ShowDialog() != DialogResult.OK)
                return;
            FolderBrowserDialog folderDialog = new FolderBrowserDialog { Description = "请选择解开后文件存放目录" };
            if (folderDialog.ShowDialog() != DialogResult.OK)
                return;
            // A fresh GUID keeps concurrent or repeated runs from sharing a temporary folder.
            string path = Application.StartupPath + "\\FileTemp\\" + Guid.NewGuid();
            Directory.CreateDirectory(path);
            try
            {
                ZBFileInfo zbfileInfo = ZBFileInfo.CreateInstance(TBContext.Area, path);
                zbfileInfo.InitFormFile(fileDialog.FileName);
                zbfileInfo.SeparateZBFile();
                // Example: 09:30:15 with section code B01 gives "093015B01". Two exports of one
                // section within the same second reuse the folder, and the copies overwrite.
                string timeFolder = Path.Combine(folderDialog.SelectedPath, ComFunction.ReplaceFileName(DateTime.Now.ToString("HHmmss") + zbfileInfo.BiaoDuanBM));
                Directory.CreateDirectory(timeFolder);
                foreach (DataRowView row in zbfileInfo.GetZBFileTender())
                {
                    string name = ComFunction.ReplaceFileName(row["FileName"].ToString());
                    // Listed documents missing from the unpacked folder are skipped.
                    if (File.Exists(path + "\\ZB\\" + name))
                        File.Copy(path + "\\ZB\\" + name, timeFolder + "\\" + name, true);
                }
                if (File.Exists(path + "\\ZB\\EcoMain.xml"))
                    File.Copy(path + "\\ZB\\EcoMain.xml", timeFolder + "\\工程量清单." + TBContext.BasicDB.EconZBFileFilter.TrimStart('.'), true);
                MsgBox.ShowInformation("文件解开成功!\r\n请查看" + timeFolder + "目录");
            }
            finally
            {
                Directory.Delete(path, true);
            }
        }
    }
}
