using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using LorroLin.Reg;
using TorveRex.Bizlogic.global;
using TorveRex.UI;

namespace LorroLin
{
    /// <summary>
    /// The project window of a bid project file: on the left the tender file, the bid materials of TBFileForm (by
    /// FileCatalog) and the fixed steps; a node opens the region's [TBUI] screen registered for its DisplayType.
    /// </summary>
    public class MainForm : frmBase
    {
        private readonly string fileName;
        private readonly TreeView tvModule;
        private readonly Panel panScreen;
        private BaseForm screen;

        public MainForm(string fileName)
        {
            this.fileName = fileName;
            Text = Path.GetFileNameWithoutExtension(fileName.Replace('\\', '/'));
            ToolStrip toolBar = new ToolStrip();
            toolBar.Items.Add("导出工程量清单", null, (s, e) => frmHomeBase.OpenFormByModuleCode("M_ExpQD", null));
            toolBar.Items.Add("同步企业诚信库", null, (s, e) => frmHomeBase.OpenFormByModuleCode("M_GetHYInfo", null));
            toolBar.Items.Add("关闭工程", null, (s, e) => frmHomeBase.OpenFormByModuleCode("M_CloseProj", null));
            tvModule = new TreeView { Dock = DockStyle.Left, Width = 260, HideSelection = false };
            tvModule.AfterSelect += tvModule_AfterSelect;
            panScreen = new Panel { Dock = DockStyle.Fill };
            mainPanel.Controls.Add(panScreen);
            mainPanel.Controls.Add(new Splitter { Dock = DockStyle.Left });
            mainPanel.Controls.Add(tvModule);
            mainPanel.Controls.Add(toolBar);
        }

        /// <summary>Opens the project file and lists its materials; false when it cannot be opened.</summary>
        public override bool OnPrepareOpen()
        {
            try
            {
                if (!TBContext.ProjectFileInfo.OpenProject(fileName))
                    return false;
            }
            catch (Exception ex)
            {
                TorveRex.Bizlogic.Golobal.Log.Error("打开工程失败", ex);
                MsgBox.ShowError("打开工程失败：" + ex.Message);
                return false;
            }
            SelectCAMode();
            AddStep("-104", "查看招标文件");
            Dictionary<string, TreeNode> catalogs = new Dictionary<string, TreeNode>();
            foreach (DataRowView row in TBContext.ProjectFileInfo.ExecuteDataView("select FileName,FileCatalog,DisplayType from TBFileForm order by FileCatalog"))
            {
                string catalog = row["FileCatalog"].ToString();
                TreeNode node = new TreeNode(row["FileName"].ToString()) { Tag = row };
                TreeNode parent = null;
                for (int dot = catalog.LastIndexOf('.'); dot > 0 && parent == null; dot = catalog.LastIndexOf('.', dot - 1))
                    catalogs.TryGetValue(catalog.Substring(0, dot), out parent);
                (parent == null ? tvModule.Nodes : parent.Nodes).Add(node);
                catalogs[catalog] = node;
            }
            AddStep("-101", "投标文件检查");
            AddStep("-100", "生成投标文件");
            tvModule.ExpandAll();
            return true;
        }

        /// <summary>
        /// The certificate mode of the work on the project, from the settings (CAModeType): in CA mode the key is
        /// initialised (EMPCAInit), CAMode when it answers and None when not; the other modes work without a certificate,
        /// as does a project the platform opened so (NotCAMode stays).
        /// </summary>
        private void SelectCAMode()
        {
            if (TBContext.IsSelectedEntity == BasicDB.CAModeSelected.NotCAMode)
                return;
            if (TBContext.BasicDB.CAModeType != BasicDB.EpCAModeType.EpCAMode_CA)
            {
                TBContext.IsSelectedEntity = BasicDB.CAModeSelected.NotCAMode;
                return;
            }
            TBContext.CAContext.EMPCAInit();
            TBContext.IsSelectedEntity = TBContext.CAContext.IsCAInit == 1 ? BasicDB.CAModeSelected.CAMode : BasicDB.CAModeSelected.None;
        }

        /// <summary>A fixed step of the project, listed when the region has a screen for it.</summary>
        private void AddStep(string key, string text)
        {
            if (TBUIReg.GetUIType(key) != null)
                tvModule.Nodes.Add(new TreeNode(text) { Tag = key });
        }

        private void tvModule_AfterSelect(object sender, TreeViewEventArgs e)
        {
            DataRowView row = e.Node.Tag as DataRowView;
            string key = row == null ? (string)e.Node.Tag : row["DisplayType"].ToString();
            Type type = TBUIReg.GetUIType(key);
            if (type == null || !CloseScreen())
                return;
            try
            {
                BaseForm frm = (BaseForm)Activator.CreateInstance(type);
                frm.TBContext = TBContext;
                frm.OpenNodeName = row == null ? e.Node.Text : row["FileName"].ToString();
                frm.FileCatalog = row == null ? "" : row["FileCatalog"].ToString();
                if (frm is frmBase)
                    ((frmBase)frm).frmHomeBase = frmHomeBase;
                if (!frm.OnPrepareOpen())
                    return;
                frm.TopLevel = false;
                frm.FormBorderStyle = FormBorderStyle.None;
                frm.Dock = DockStyle.Fill;
                panScreen.Controls.Add(frm);
                screen = frm;
                frm.Show();
                frm.ShowLoad();
            }
            catch (Exception ex)
            {
                TorveRex.Bizlogic.Golobal.Log.Error(e.Node.Text, ex);
                MsgBox.ShowError(ex.Message);
            }
        }

        /// <summary>Closes the open screen; false when it refuses.</summary>
        private bool CloseScreen()
        {
            if (screen == null)
                return true;
            if (!screen.OnPrepareClose())
                return false;
            panScreen.Controls.Remove(screen);
            screen.Dispose();
            screen = null;
            return true;
        }

        /// <summary>Closes the open screen and saves the project into its file.</summary>
        public override bool OnPrepareClose()
        {
            if (!CloseScreen())
                return false;
            TBContext.ProjectFileInfo.SaveProject(TBContext.ProjectFilePathName);
            return true;
        }
    }
}
