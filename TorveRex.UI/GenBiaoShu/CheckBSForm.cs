/*
 * Runs the area's bill-of-quantities check for the current bid and lists the problems it left in
 * the check database. The start button writes the bid list and the tender list to the temp folder,
 * clears CheckDone and calls CallQDCheck. Only a QingBiaoProgressBar report of 100 sets CheckDone
 * again, and ShowResult refuses to read results while it is false. On opening, ShowLoad shows
 * whatever an earlier check left in the temp folder.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Alvorio.CtlSkin;
using Alvorio.Data;
using AlvorioWinLib.Common;

namespace TorveRex.UI.GenBiaoShu
{
    /// <summary>
    /// 标书检查（清标）：把招标清单、投标清单（及标底清单）导入检查库（临时目录的 123.db3 或 123.mdb），
    /// 由区域的 CallQDCheck 运行清单检查，再列出检查库中本投标单位（TestDW）的检查结果。
    /// </summary>
    public class CheckBSForm : BaseForm
    {
        /// <summary>检查的名称，用于进度和提示</summary>
        protected string CheckName = "清单检查";
        protected EpButton btnCheck;
        protected EpDataGridView dgvResult;
        protected Label lblInfo;
        /// <summary>清单检查程序是否把检查做完（报到 100%）；检查中途停下时为 false</summary>
        protected bool CheckDone = true;

        public CheckBSForm()
        {
            Text = "标书检查";
            btnCheck = new EpButton { Text = "开始检查", Location = new Point(8, 6), Size = new Size(90, 26) };
            btnCheck.Click += btnCheck_Click;
            lblInfo = new Label { Location = new Point(110, 12), AutoSize = true };
            Panel top = new Panel { Dock = DockStyle.Top, Height = 38 };
            top.Controls.Add(btnCheck);
            top.Controls.Add(lblInfo);
            dgvResult = new EpDataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false, AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill };
            mainPanel.Controls.Add(dgvResult);
            mainPanel.Controls.Add(top);
        }

        public override void ShowLoad()
        {
            ShowResult();
        }

        private void btnCheck_Click(object sender, EventArgs e)
        {
            string name;
            byte[] tb = TBContext.ProjectFileInfo.GetFileByFileType("330", out name);
            if (tb == null)
            {
                MsgBox.ShowWarning("请先导入投标工程量清单！");
                return;
            }
            string tbqd = TBContext.TemplateTmpPath + "投标工程量清单.xml";
            File.WriteAllBytes(tbqd, tb);
            // Uses the tender list for the highest ZBDYTimes value recorded in TBFiles. File type
            // 99 is tried when type 911 is missing or empty.
            int times = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            byte[] zb = TBContext.ProjectFileInfo.GetFileByFileType("911", times);
            if (zb == null || zb.Length == 0)
                zb = TBContext.ProjectFileInfo.GetFileByFileType("99", times);
            if (zb == null || zb.Length == 0)
            {
                MsgBox.ShowWarning("招标文件中没有工程量清单，无法检查！");
                return;
            }
            string zbqd = TBContext.TemplateTmpPath + "招标工程量清单.xml";
            File.WriteAllBytes(zbqd, zb);
            ShowOpaqueLayer(mainPanel);
            // Cleared before the check, so that a check which never reports 100 percent is shown
            // as unfinished instead of showing stale results.
            CheckDone = false;
            try
            {
                // The third list path is passed empty. The base CallQDCheck does nothing, so
                // without an override CheckDone stays false and the result shows as unfinished.
                CallQDCheck(zbqd, tbqd, "", TBContext.DQInfo);
            }
            finally
            {
                // The finally block ends the progress bar and removes the overlay even if the
                // check throws. The exception then propagates and ShowResult is skipped.
                TBContext.FireProcessEnd();
                HideOpaqueLayer();
            }
            ShowResult();
        }

        /// <summary>区域的清单检查：导入三份清单到检查库并运行检查</summary>
        public virtual void CallQDCheck(string ZBQDXML, string TBQDXML, string BDQDXML, string DQInfo)
        {
        }

        /// <summary>检查库中本投标单位的检查结果，每个问题一行</summary>
        protected void ShowResult()
        {
            if (!CheckDone)
            {
                dgvResult.DataSource = null;
                lblInfo.Text = CheckName + "未完成";
                return;
            }
            // The SQLite file takes precedence. The Access file is read only when no .db3 exists.
            string file = TBContext.TemplateTmpPath + "123.db3";
            if (!File.Exists(file))
                file = TBContext.TemplateTmpPath + "123.mdb";
            if (!File.Exists(file))
            {
                lblInfo.Text = "尚未检查";
                return;
            }
            // The provider is chosen from the file extension.
            DB db = new DB(file, "", file.EndsWith(".mdb") ? ProviderType.Access2007 : ProviderType.Sqlite);
            try
            {
                // Five result tables are merged with union all, and the column names come from the
                // first select. Each problem therefore has a check item, unit project, item, wrong
                // content and correct content. Only rows for TestDW are read, and fee rows only
                // where IsOK is not '1'.
                DataView dv = db.ExecuteDataView(
                    "select '清单项目' as 检查项,DanWeiGCName as 单位工程,QingDanNO||' '||QingDanName as 项目,ErrorContent as 错误内容,RightContent as 正确内容 from PingBiao_Eval_QingDanAccordCheck where DanWeiGuid='TestDW'"
                    + " union all select '措施项目',DanWeiGCName,MeasureItemName,ErrorContent,RightContent from PingBiao_Eval_MeasureAccordCheck where DanWeiGuid='TestDW'"
                    + " union all select '其他项目',DanWeiGCName,ItemName,ErrorContent,RightContent from PingBiao_Eval_OtherAccordCheck where DanWeiGuid='TestDW'"
                    + " union all select '取费',DanWeiGCName,QuFeiName,'费率'||FeiLv,'规定费率'||GuiDingFl from PingBiao_Eval_QuFeiCheck where DanWeiGuid='TestDW' and IsOK<>'1'"
                    + " union all select '计算错误',DanWeiGCName,Name,TSXX,Formula from PingBiao_Eval_MathErrors where DanWeiGuid='TestDW'");
                dgvResult.DataSource = dv;
                lblInfo.Text = CheckName + "完成，共发现 " + dv.Count + " 个问题";
            }
            catch (Exception ex)
            {
                lblInfo.Text = "检查结果读取失败：" + ex.Message;
            }
            finally
            {
                // Closes the connection also when the query throws.
                db.CloseConn();
            }
        }

        /// <summary>清单导入的进度</summary>
        protected void ImportProgressBar(string stepName, int percent, string stepUserTime)
        {
            // The percent is forwarded unchanged to the progress bar.
            TBContext.FireDoProcess(stepName, percent);
        }

        /// <summary>清单检查的进度</summary>
        protected void QingBiaoProgressBar(string StepName, string DWName, string DWGCName, int process)
        {
            // Any report below 100 marks the check unfinished, and the last report decides. For
            // example, 60 gives false and 100 gives true.
            CheckDone = process >= 100;
            TBContext.FireDoProcess(CheckName + "：" + StepName, process);
        }
    }
}
