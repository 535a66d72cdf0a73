/*
 * Customises the dialog that creates a tender project file. It sets up the dialog's file filters
 * on load, opens the new project when creation finishes, and may offer to export the stored bill
 * of quantities. CreateFinish may arrive off the UI thread, so it marshals itself back before
 * opening the main form. When CanExpQD is set, it then looks up the stored bill and picks a file
 * extension from the project type and the bill version. frmNew_Load builds its filters through
 * GetAllFileFilter. When the dialog is opened in Project mode, frmNew_Load reads the tender file
 * and starts creation at once by calling btnNew_Click. GetZBQDVersion reads the version attribute
 * from the root of a stored bill.
 */
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.@global;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.Profile;
using AlvorioWinLib.Common;
using LorroLin.Inferface;
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace TorveRex.UI.RenbeZa
{
    [TBUIAttribute("M_NewFile", true)]
    public class frmNew : LorroLin.frmNew
    {
        /// <summary>
        /// Called when file creation completes. Off the UI thread it calls itself again through
        /// Invoke, and the call is dropped if the form is already disposed.
        /// </summary>
        protected override void CreateFinish(string FileName)
        {
            if (this.InvokeRequired)
            {
                dlgCreateFinish DlgCF = new dlgCreateFinish(CreateFinish);
                if (!this.IsDisposed)
                {
                    Invoke(DlgCF, FileName);
                }
            }
            else
            {
                // The result is set before the bill file is initialised and the main form opened.
                DialogResult = DialogResult.OK;
                //初始化投标结构的时候同时初始化清单文件
                InsertQDZBFile();
                // Detaches the progress handlers, so later progress events no longer reach this
                // dialog.
                TBContext.InitProcessBar -= new TBContext.ProcessHandler(TBContext_InitProcessBar);
                TBContext.DoProcess -= new TBContext.ProcessHandler(TBContext_DoProcess);
                LorroLin.MainForm lMainForm = new LorroLin.MainForm(FileName);
                lMainForm.TBContext = TBContext;

                // A home form that implements IFrmHome takes the main form's title for both itself
                // and its home tab.
                if (frmHomeBase is IFrmHome)
                {
                    lMainForm.frmHomeBase = frmHomeBase;
                    IFrmHome t = frmHomeBase as IFrmHome;
                    t.Text = lMainForm.Text;
                    t.Tab_Home.Text = lMainForm.Text;
                }

                // If OnPrepareOpen refuses, nothing is opened and no export is offered.
                if (!lMainForm.OnPrepareOpen())
                {
                    return;
                }

                OpenNewFrm(lMainForm, "");
                if (TBContext.CanExpQD)
                {
                    string ZBQDFileName = "工程量清单.zip";
                    byte[] bin = null;

                    //新疆要求默认导出的是最后打开界面的版本的清单，修改到下面代码
                    DataView dtQD = TBContext.ProjectFileInfo.ExecuteDataView(@"select BinFile,RealName from TBFiles where FileType=12 and RealName ='" + ZBQDFileName + "' order by ZBDYTimes desc");///////按QD上传选择
                    // Prefers the newest stored row (sorted by ZBDYTimes descending) of FileType
                    // 12 named 工程量清单.zip. Otherwise types "911" and then "99" are read, and those
                    // calls replace ZBQDFileName with the stored name.
                    if (dtQD.Count != 0 && dtQD[0]["BinFile"] is byte[])
                    {
                        bin = dtQD[0]["BinFile"] as byte[];
                    }
                    else
                    {
                        bin = TBContext.ProjectFileInfo.GetFileByFileType("911", out ZBQDFileName, 0);/////如果按QD上传找不到再按文件类型查
                        if (bin == null)
                        {
                            bin = TBContext.ProjectFileInfo.GetFileByFileType("99", out ZBQDFileName, 0);
                        }
                    }

                    // Returns quietly when no bill exists or the user declines the export.
                    if (bin == null || bin.Length == 0)
                    {
                        return;
                    }
                    if (!MsgBox.ShowQuestionYesNo("是否需要导出工程量清单?"))
                    {
                        return;
                    }
                    // The default extension is overridden by project type and version. For
                    // example, XMType "2" with version "2.1" gives "xjnczb", and XMType "1"
                    // changes it only for "4.0".
                    string ext = TBContext.BasicDB.EconZBFileFilter;
                    string CheckVersion = TBContext.QDContext.GetQDVersion().ToString();
                    if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3")//针对新疆
                    {
                        if (CheckVersion == "3.1" || CheckVersion == "3.2" || CheckVersion == "3.4" || CheckVersion == "3.5")
                        {
                            ext = "slzbx";
                        }
                        else if (CheckVersion == "1.0")
                        {
                            ext = "xml";
                        }
                        else
                        {
                            ext = "slzb";
                        }
                    }

                    if(TBContext.ProjectFileInfo.CurrentProject.XMType == "2")
                    {
                        if (CheckVersion == "1.0" || CheckVersion == "1.1")
                        {
                            ext = "xjglzbx";
                        }
                        else if (CheckVersion == "2.1")
                        {
                            ext = "xjnczb";
                        }
                        else 
                        {
                            ext = "glzb";
                        }
                    }

                    if(TBContext.ProjectFileInfo.CurrentProject.XMType == "1" && CheckVersion == "4.0")
                    {
                        ext = "xml";
                    }


                    // Replaces every "xml" in the name, so "工程量清单.xml" with ext "slzb" becomes
                    // "工程量清单.slzb". A name without "xml", such as the .zip name from the first
                    // lookup, is left unchanged.
                    ZBQDFileName = ZBQDFileName.Replace("xml", ext);
                    SaveFileDialog sfd = new SaveFileDialog();
                    sfd.FileName = TBContext.ProjectFileInfo.CurrentProject.XiangMuMC + ZBQDFileName;
                    sfd.Filter = "工程量清单|*." + ext;

                    if (sfd.ShowDialog() == DialogResult.OK)
                    {
                        // The stored bytes are written as they are, without decompression, and
                        // Explorer then opens with the saved file selected.
                        File.WriteAllBytes(sfd.FileName, bin);

                        ComFunction.CallAppExRun("Explorer", "/select," + sfd.FileName);
                    }
                }
            }
        }

        /// <summary>
        /// 获取招标工程清单的版本
        /// </summary>
        /// <returns></returns>
        private string GetZBQDVersion()
        {
            // Returns "" when no type "911" file exists on disk or when XMType is not "1", "2" or
            // "3".
            string version = "";
            int pbId = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");

            TBContext.ProjectFileInfo.GetFileBinary("工程量清单.xml", "-1", pbId, "0");
            string moban2 = "";
            // Path of the type "911" file for the newest round.
            string Path1 = TBContext.ProjectFileInfo.GetFilePathByFileType("911", out moban2, pbId);
            if (File.Exists(Path1 ))
            {
                moban2 = TBContext.ProjectFileInfo.ExecuteToString("select FileName from TBFiles where FileType=911");
                string lFile2 = TBContext.GetTemplatePath() + @"\解密招标清单.xml";
                // If decompression throws, Path1 is kept and the file is loaded as plain XML.
                try
                {
                    DelSole.DotZLibCompressor.DotZLib.Decompress(Path1, lFile2);
                    Path1 = lFile2;
                }
                catch { }
                System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
                // Stops external DTDs and entities from being fetched while the file loads.
                doc.XmlResolver = null;
                doc.Load(Path1);
                System.Xml.XmlNode node = doc.SelectSingleNode(@"/JingJiBiao");
                // For XMType "2", a missing Bbh attribute makes the indexer return null, so the
                // catch falls back to Version.
                if (TBContext.ProjectFileInfo.CurrentProject.XMType == "2")
                {
                    try
                    {
                        version = node.Attributes["Bbh"].Value.ToString();
                    }catch
                    {
                        version = node.Attributes["Version"].Value.ToString();
                    }
                }
                else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3")
                {
                    version = node.Attributes["Version"].Value.ToString();
                }
                else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "1")
                {
                    version = node.Attributes["Version"].Value.ToString();
                }
            }
            return version;

        }

        /// <summary>
        /// 功能模块加载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void frmNew_Load(object sender, EventArgs e)
        {
            // panTBDW is hidden only when basic info is not loaded by browsing and the CA mode is
            // FileMode.
            if (!TBContext.BasicDB.BrouseLoadBasicInfo)
            {
                if (BasicDB.Instance.CAModeType == BasicDB.EpCAModeType.FileMode)
                {
                    panTBDW.Visible = false;
                }
            }

            // A Windows Forms filter is "description|patterns", and the patterns for the ZF, CF,
            // ZS and CS kinds come from GetAllFileFilter.
            openFileDialog1.Filter = ResourceCulture.GetString("招标文件、答疑文件、资审文件、资审澄清文件") + "|" +
                GetAllFileFilter(new string[] { "ZF", "CF", "ZS", "CS" });

            saveFileDialog1.Filter = "投标工程文件(*" + TBContext.BasicDB.ExtendFileName + ")|*"
                + TBContext.BasicDB.ExtendFileName;

            SetLinkSuffix(openFileDialog1.Filter);


            RefreshControl("", "");

            cboZBFilePath.SelectedIndexChanged += cboZBFilePath_SelectedIndexChanged;

            //新疆样式修改
            if (BasicDB.Instance.T_SHOW_QUrl == "1")
            {
                lbkNewTBFile.Visible = false;
                lbkDlZBFile.Visible = false;
            }

            // In Project mode the tender file named by ZbFilePathName is read and recorded in
            // history. Creation then starts without a user click, because btnNew_Click is called
            // directly with null arguments.
            if (this.TBContext.OpenModel == TBContext.OCType.Project)
            {
                ZBFileInfo lInfo = ZBFileInfo.CreateInstance(TBContext.Area, "");

                lInfo.InitFormFile(TBContext.ZbFilePathName);

                if (TBContext.BasicDB.BrouseLoadBasicInfo)
                {
                    lInfo.SeparateZBFile();
                    TBContext.BasicDB.ReloadBasinInfo(lInfo.AreaName, lInfo.UseZBTempCode);
                    TBContext.IsSelectedEntity = BasicDB.CAModeSelected.NotCAMode;
                }

                //选的是平台网站方式打开电子标书,不一定要CA
                if (TBContext.BasicDB.CentralizedConfiguration)
                {
                    TBContext.ZBPlatFormCode = lInfo.PlatFormCode;
                }
                ProZBFileHistory lHistory = new ProZBFileHistory();

                lHistory.InsertHistory(TBContext.ZbFilePathName);
                RefreshControl("ZB", TBContext.ZbFilePathName);

                btnNew_Click(null, null);
            }

            ResourceCulture.SetUIChanges(this);
        }

        /// <summary>
        /// Builds semicolon-terminated patterns. With FileFilter ".abc" and kinds {"ZF","TF"} it
        /// yields "*.abcZF;*.nabcTF;*.ntabcTF;". intFilter is always true and softCName always
        /// empty here, so TF and SF always take the "n"/"nt" form and the RowFilter branch never
        /// runs.
        /// </summary>
        public string GetAllFileFilter(string[] endFilter)//该方法新疆专用
        {
            string upSuffix = TBContext.BasicDB.FileFilter;
            string strRet = "";
            bool intFilter = true;
            string softCName = "";
            BasicDB bdb = BasicDB.Instance;

            foreach (string end in endFilter)
            {
                // With an empty FileFilter, this first loop adds nothing.
                if (!string.IsNullOrEmpty(upSuffix))
                {
                    if (end.Equals("TF") || end.Equals("SF"))
                    {
                        string downSuffix = upSuffix.Contains(".") ? upSuffix.Substring(1) : upSuffix;
                        strRet += intFilter ? "*.n" + downSuffix + end + ";*.nt" + downSuffix + end + ";" : "*" + upSuffix + end + ";*.t" + downSuffix + end + ";";
                    }
                    else
                    {
                        strRet += "*" + upSuffix + end + ";";
                    }
                }
            }
            DataView suffixs = bdb.GetFileSuffixs();

            if (!string.IsNullOrEmpty(softCName))
            {
                suffixs.RowFilter = "SoftWare='" + softCName + "'";
                if (suffixs.Count == 0)
                {
                    return strRet;
                }
            }

            foreach (DataRowView row in suffixs)
            {
                // Repeats the same patterns for every other configured suffix; empty suffixes and
                // the one equal to FileFilter are skipped, so the main suffix is not added twice.
                if (!string.IsNullOrEmpty(row["FileSuffix"].ToString()) && !row["FileSuffix"].ToString().Equals(TBContext.BasicDB.FileFilter))
                {
                    upSuffix = row["FileSuffix"].ToString();
                    foreach (string end in endFilter)
                    {
                        if (end.Equals("TF") || end.Equals("SF"))
                        {
                            string downSuffix = upSuffix.Contains(".") ? upSuffix.Substring(1) : upSuffix;
                            strRet += intFilter ? "*.n" + downSuffix + end + ";*.nt" + downSuffix + end + ";" : "*" + upSuffix + end + ";*.t" + downSuffix + end + ";";
                        }
                        else
                        {
                            strRet += "*" + upSuffix + end + ";";
                        }
                    }
                }
            }
            return strRet;
        }
    }
}
