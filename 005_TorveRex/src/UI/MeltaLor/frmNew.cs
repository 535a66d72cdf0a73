/*
 * Creates a new bid project from a tender or Q&A file chosen by the user. btnNew_Click checks the
 * source file and the target folder and name. It then parses the file, asks which section to use
 * when there are several, matches the file's template code against the published list, reads the
 * CA certificate and rejects file versions below 2.0. If all of this passes, it starts
 * DoCreateProject on an STA thread with the target path and the parsed info. CreateFinish moves
 * back to the UI thread, detaches the progress handlers that btnNew_Click attached to the shared
 * TBContext, and opens a MainForm on the new file. frmNew_Load sets the dialog filters and fills
 * the history combo before it hooks the combo's selection handler.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.IO;
using System.Threading;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using static TorveRex.Bizlogic.Golobal;
using TorveRex.Bizlogic.@global;
using TorveRex.Bizlogic.Profile;
using LorroLin;
using AlvorioWinLib.Common;


namespace TorveRex.UI.MeltaLor
{
    /// <summary>
    /// 新建投标工程
    /// </summary>
    [TBUIAttribute("M_NewFile", true)]
    public class frmNew : LorroLin.frmNew
    {
        /*-----------------------生成工程完成之后操作------------------------*/
        protected override void CreateFinish(string FileName)
        {
            // When called off the UI thread, this re-invokes itself on the UI thread with the same
            // file name and returns, so the steps below touch controls only from the UI thread.
            if (this.InvokeRequired)
            {
                dlgCreateFinish dlg = new dlgCreateFinish(CreateFinish);
                this.Invoke(dlg, new object[] { FileName });
                return;
            }
            this.DialogResult = DialogResult.OK;

            InsertQDZBFile();
            // Removing a newly built delegate with the same target and method detaches the handler
            // added in btnNew_Click, so TBContext stops updating this form's progress bar.
            this.TBContext.InitProcessBar -= new TorveRex.Bizlogic.@global.TBContext.ProcessHandler(this.TBContext_InitProcessBar);
            this.TBContext.DoProcess -= new TorveRex.Bizlogic.@global.TBContext.ProcessHandler(this.TBContext_DoProcess);

            MainForm f = new MainForm(FileName);
            // The new MainForm shares this form's context and home form; if OnPrepareOpen returns
            // false, nothing is opened.
            f.TBContext = this.TBContext;
            f.frmHomeBase = this.frmHomeBase;
            if (!f.OnPrepareOpen()) return;

            this.OpenNewFrm(f, "");

        }

    /*---------------------------按钮操作------------------------------*/
        protected override void btnNew_Click(object sender, EventArgs e)
        {
            // Buttons are disabled first, and each early return below re-enables them with
            // GetButtonState(true).
            this.GetButtonState(false);

            AlvorioWinLib.Common.Entity.EpModule module;
            module = new AlvorioWinLib.Common.Entity.EpModule();
            module.ModuleCode = "M_CloseProj"; //打开文件表示退出试用
            this.frmHomeBase.OpenCustomForm(module, null);

            #region 检查输入和文件
            // SelectedValue is null when nothing is chosen, and a chosen path must still exist on
            // disk.
            if (cboZBFilePath.SelectedValue == null || !File.Exists(cboZBFilePath.SelectedValue.ToString()))
            {
                MsgBox.ShowWarning("请选择招标或答疑文件!");
                this.GetButtonState(true);
                return;
            }
            // Both tabs get the same three checks, on tbProjectNew or tbProjectCopy; a
            // 100-character name passes and a 101-character name is refused.
            if (this.tabControlNew.SelectedTab == this.tabPageNew)
            {
                if (string.IsNullOrEmpty( tbProjectNew.FilePath ) || !Directory.Exists( tbProjectNew.FilePath ))
                {
                    MsgBox.ShowWarning("请选择投标工程文件保存的路径或者所选目录不存在!");
                    this.GetButtonState(true);
                    return;
                }
                if (string.IsNullOrEmpty( tbProjectNew.FileName ))
                {
                    MsgBox.ShowWarning("投标工程文件名称未填写，请修改!");
                    this.GetButtonState(true);
                    return;
                }

                if (tbProjectNew.FileName.Length > 100)
                {
                    MsgBox.ShowWarning("请限制投标工程文件名称在100字符以内!");
                    this.GetButtonState(true);
                    return;
                }
            }
            else
            {
                if (string.IsNullOrEmpty( tbProjectCopy.FilePath ) || !Directory.Exists( tbProjectCopy.FilePath ))
                {
                    MsgBox.ShowWarning("请选择投标工程文件保存的路径或者所选目录不存在!");
                    this.GetButtonState(true);
                    return;
                }
                if (string.IsNullOrEmpty( tbProjectCopy.FileName ))
                {
                    MsgBox.ShowWarning("投标工程文件名称未填写，请修改!");
                    this.GetButtonState(true);
                    return;
                }

                if (tbProjectCopy.FileName.Length > 100)
                {
                    MsgBox.ShowWarning("请限制投标工程文件名称在100字符以内!");
                    this.GetButtonState(true);
                    return;
                }
            }
            #endregion
            // The bar is reset to the same 0 to 100 range that FireInitProcessBar announces below.
            pross.Minimum = 0;
            pross.Maximum = 100;
            pross.Value = 0;

            #region 读取解析文件
            ZBFileInfo zbInfo = ZBFileInfo.CreateInstance(TBContext.Area, "");
            try
            {
                zbInfo.InitFormFile(cboZBFilePath.SelectedValue.ToString());

                // The section dialog appears only for more than one section number; a null or
                // one-entry list goes straight to SeparateZBFile, and otherwise MultIndex is set
                // before that call.
                if (zbInfo.MultBiaoDuanNo != null && zbInfo.MultBiaoDuanNo.Length > 1)
                {
                    //存在多个标段
                    SelBD frm = new SelBD();
                    frm.BiaoDuanS = zbInfo.MultBiaoDuanName;
                    if (frm.ShowDialog() != DialogResult.OK)
                    {
                        this.GetButtonState(true);
                        return;
                    }
                    zbInfo.MultIndex = frm.index;
                }

                //分离招标文件
                zbInfo.SeparateZBFile();

                string fb = zbInfo.UseZBTempCode;
                DataView dat = BasicDB.Instance.OpenFBList();
                // An empty published list skips the check entirely; otherwise RowFilter must match
                // the file's template code, e.g. codes A and B with fb "C" leave 0 rows and throw.
                if(dat.Count > 0)
                {
                    dat.RowFilter = "FBCode='" + fb + "'";
                    if (dat.Count == 0)
                    {
                        this.GetButtonState(true);//检查发布途径

                        // The catch below recognises this case by comparing the exact message
                        // text, so the two strings must stay identical.
                        throw new Exception("该版本不支持接受该招标文件！");
                    }
                }
               
                DuoCA.ChangeCA( TBContext, zbInfo.BiaoDuanBM.ToString(), fb, "0" );
                //检查CA是否符合
                ZtbCaExternalProxy external = new ZtbCaExternalProxy();
                // Serial number and unit name are requested in one call; a non-empty ErrorInfo
                // stops creation before any handler is attached.
                CaCerInfo caInfo = external.GetCertInfo( TBContext.BasicDB.Bid_CAType, TBContext.BasicDB.Bid_KeyType, "GetCertSN★GetCertUnitName", null );
                if (!string.IsNullOrEmpty( caInfo.ErrorInfo ))//证书问题
                {
                    MsgBox.ShowError( caInfo.ErrorInfo );
                    this.GetButtonState( true );
                    return;
                }
                else
                {
                    this.GetButtonState( false );
                    TBContext.TBDW = caInfo.CertUnitName;
                    // The certificate's unit name becomes the bidding unit, and the certificate
                    // flag is true only when a serial number came back.
                    TBContext.IsHaveCAZhengShu = !string.IsNullOrEmpty( caInfo.CertSN );
                    // These are removed again in CreateFinish once the project has been created.
                    this.TBContext.InitProcessBar += new TorveRex.Bizlogic.@global.TBContext.ProcessHandler(this.TBContext_InitProcessBar);
                    this.TBContext.DoProcess += new TorveRex.Bizlogic.@global.TBContext.ProcessHandler(this.TBContext_DoProcess);

                    this.TBContext.FireInitProcessBar("新建工程", 0, 100,
                        TorveRex.Bizlogic.ProcessEventArgs.SowType.WinToolBarProcess);
                }
            }
            catch (Exception ex)
            {
                this.GetButtonState( true );
                TorveRex.Bizlogic.Golobal.Log.Error("招标或答疑文件有问题，无法正常解析", ex);
                // The unsupported-file message gets its own error text; any other parse failure
                // shows the NZB001 tips dialog instead.
                if(ex.Message.ToString().Equals( "该版本不支持接受该招标文件！" ))
                {
                    MsgBox.ShowError( "目前版本不支持接受该招标文件，请联系客服人员！" );
                }
                else
                {
                    MsgTips msg = new MsgTips("NZB001");
                    msg.ShowDialog();
                }
                return;
            }
            
            #endregion

            string banben = zbInfo.Version;
            // A leading 'V' is removed before comparing, e.g. "V1.5" becomes 1.5, which is below
            // 2.0 and is rejected; a single number such as "V1" reads as 1.0. A string that
            // Version cannot parse is not treated as an old version.
            Version banbenVer;
            string ver = ( banben ?? "" ).TrimStart( 'V' );
            if(!string.IsNullOrEmpty( banben ) && Version.TryParse(ver.Contains( "." ) ? ver : ver + ".0", out banbenVer) && banbenVer<new Version( "2.0" ))
            {
                this.GetButtonState( true );
                MsgBox.ShowWarning( "该招标文件需要用老版的投标工具来打开！" );
                return;
            }
            //*******验证基本完成生成的路径文件名*****
            if (string.IsNullOrEmpty(TBContext.ProjectFilePathName))
            {
                // The path is built only when TBContext has none yet: folder, a backslash, name,
                // then ExtendFileName; for example "bids" and "proj" give "bids\proj" followed by
                // the extension.
                if (this.tabControlNew.SelectedTab == this.tabPageNew) //直接新建
                    TBContext.ProjectFilePathName = tbProjectNew.FilePath + "\\" + tbProjectNew.FileName
                        + TBContext.BasicDB.ExtendFileName;
                else//复制新建
                    TBContext.ProjectFilePathName = tbProjectCopy.FilePath + "\\" + tbProjectCopy.FileName
                        + TBContext.BasicDB.ExtendFileName;
            }
            // An existing file is replaced only after the user answers yes.
            if (File.Exists(TBContext.ProjectFilePathName))
            {
                if (!MsgBox.ShowQuestionYesNo("目录下已存在相同文件，是否替换？"))
                {
                    this.GetButtonState(true);
                    return;
                }
            }

            //******开启线程新建工程******************************
            //记录文件名便于录入项目
            TBContext.ZbFilePathName = tbProjectNew.FileName;
            // The apartment state must be set before Start, because it cannot be changed once the
            // thread runs; path and zbInfo go to DoCreateProject as one object array.
            thd = new Thread(new ParameterizedThreadStart(this.DoCreateProject));
            thd.SetApartmentState(ApartmentState.STA);
            thd.Start(new object[] { TBContext.ProjectFilePathName, zbInfo });
        }
        private void cboZBFilePath_SelectedIndexChanged(object sender, EventArgs e)
        {
            // -1 comes from RefreshControl clearing the selection or from an empty history list.
            if (cboZBFilePath.SelectedIndex == -1) return;

            string za=cboZBFilePath.SelectedValue.ToString();
            // A history entry whose file has disappeared is removed from the history, and the name
            // fields are left as they are.
            if (!File.Exists(cboZBFilePath.SelectedValue.ToString()))
            {
                ProZBFileHistory _zbfh = new ProZBFileHistory();
               _zbfh.RemoveHistory( cboZBFilePath.SelectedValue.ToString() );
                return;
            }
            // For a chosen file "folder\tender.ext", the project name becomes "tender" and the
            // save folder becomes "folder".
            tbProjectNew.FileName = Path.GetFileNameWithoutExtension( za );
            tbProjectNew.FilePath = Path.GetDirectoryName( za );
        }

        protected override void frmNew_Load( object sender, EventArgs e )
        {
            string tmpFilter = TBContext.BasicDB.FileFilter;
            tmpFilter = "*.ndZF;*.ndCF;*.ndZS;*.ndCS;";
            tmpFilter += "*.ptZF;*.ptCF;*.ptZS;*.ptCS;";
            tmpFilter += "*.smZF;*.smCF;*.smZS;*.smCS;";
            tmpFilter += "*.zzZF;*.zzCF;*.zzZS;*.zzCS;";
            tmpFilter += "*.lyZF;*.lyCF;*.lyZS;*.lyCS;";
            tmpFilter += "*.npZF;*.npCF;*.npZS;*.npCS;";
            //打开
            this.openFileDialog1.Filter = "招标文件、答疑文件、资审文件、资审澄清文件|*" + tmpFilter +
                                          "ZF;*" + tmpFilter + "CF;*" + tmpFilter + "ZS;*" + tmpFilter + "CS";
            //保存
            this.saveFileDialog1.Filter = "投标工程文件(*" + TBContext.BasicDB.ExtendFileName + ")|*" + TBContext.BasicDB.ExtendFileName;
            // The handler is hooked only after RefreshControl, so the DataSource and SelectedIndex
            // changes made there do not run it during load.
            RefreshControl();
            this.cboZBFilePath.SelectedIndexChanged += new System.EventHandler( this.cboZBFilePath_SelectedIndexChanged );
        }
        /// <summary>
        /// 刷新其它控件
        /// </summary>
        private void RefreshControl(string FileLx = "",string FilePath="")
        {
            ProZBFileHistory dd = new ProZBFileHistory();
            // The combo is rebound from the stored history on every call; an empty FileLx clears
            // the selection, and otherwise FilePath is selected.
            string[] hi = dd.ShowHistory();
            cboZBFilePath.DataSource = hi;
            if (string.IsNullOrEmpty(FileLx))
            {
                cboZBFilePath.SelectedIndex = -1;
               
            }
            else
                cboZBFilePath.SelectedItem = FilePath;

            // For "ZB", the name comes from FilePath but the folder comes from openFileDialog1's
            // last file name.
            if (FileLx == "ZB")
            {
                tbProjectNew.FileName = Path.GetFileNameWithoutExtension(FilePath);
                tbProjectNew.FilePath = Path.GetDirectoryName(this.openFileDialog1.FileName);
            }

            // The copy tab is removed unless the setting is "1", so btnNew_Click's copy branch
            // applies only then.
            if(BasicDB.Instance.IsCopyFromTBFile != "1")
            {
                this.tabControlNew.TabPages.Remove(this.tabPageCopy);
                
            }
        }
      
    }
    
}
