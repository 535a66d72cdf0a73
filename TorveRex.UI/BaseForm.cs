using System.Drawing;
using System.Windows.Forms;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.global;
using TorveRex.UI.UserControls;

namespace TorveRex.UI
{
    /// <summary>
    /// The base of the client's screens. A screen works on one node of the bid file (OpenNodeName in the
    /// catalogue FileCatalog) through TBContext; the host calls OnPrepareOpen, shows the screen with its
    /// content in mainPanel, calls ShowLoad, and calls OnPrepareClose before it closes it.
    /// </summary>
    public class BaseForm : Form
    {
        protected Panel mainPanel;
        private OpaqueLayer opaqueLayer;
        private WarningPage warningPage;

        public BaseForm()
        {
            mainPanel = new Panel();
            mainPanel.Name = "mainPanel";
            mainPanel.Dock = DockStyle.Fill;
            mainPanel.BackColor = Color.White;
            Controls.Add(mainPanel);
            Font = new Font("宋体", 9F);
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>投标上下文</summary>
        public TBContext TBContext { get; set; }

        /// <summary>当前节点所在目录</summary>
        public string FileCatalog { get; set; }

        /// <summary>当前节点名称</summary>
        public string OpenNodeName { get; set; }

        /// <summary>打开前的准备；返回 false 时不打开</summary>
        public virtual bool OnPrepareOpen()
        {
            return true;
        }

        /// <summary>关闭前的保存；返回 false 时不关闭</summary>
        public virtual bool OnPrepareClose()
        {
            return true;
        }

        /// <summary>打开后加载界面内容</summary>
        public virtual void ShowLoad()
        {
        }

        /// <summary>把当前节点转换成 PDF 并保存到工程；界面本身就是 PDF 时不用转换</summary>
        public virtual void ConvertToPDF()
        {
        }

        /// <summary>当前节点转换后的 PDF 文件，没有时为空</summary>
        public string GetPDFPath()
        {
            return TBContext.ProjectFileInfo.GetPDFFile(OpenNodeName, FileCatalog);
        }

        /// <summary>
        /// Covers ctl with a half-transparent layer while a long step runs. With doEvents the layer is
        /// painted at once; a caller inside a control's own event passes false.
        /// </summary>
        public void ShowOpaqueLayer(Control ctl, int alpha = 125, bool isShowLoadingImage = true, bool doEvents = true)
        {
            HideOpaqueLayer();
            opaqueLayer = new OpaqueLayer(alpha, isShowLoadingImage);
            opaqueLayer.Bounds = ctl.ClientRectangle;
            ctl.Controls.Add(opaqueLayer);
            opaqueLayer.BringToFront();
            if (doEvents)
                Application.DoEvents();
        }

        public void HideOpaqueLayer()
        {
            if (opaqueLayer == null)
                return;
            opaqueLayer.Parent?.Controls.Remove(opaqueLayer);
            opaqueLayer.Dispose();
            opaqueLayer = null;
        }

        /// <summary>在 parent 的 location/size 处显示提示页，提示文字为资源 key</summary>
        public void InitWarningPage(Control parent, Point location, Size size, string key)
        {
            HideWarningPage();
            warningPage = new WarningPage(Properties.Resources.ResourceManager.GetString(key) ?? key);
            warningPage.Location = location;
            warningPage.Size = size;
            parent.Controls.Add(warningPage);
            warningPage.BringToFront();
        }

        public void HideWarningPage()
        {
            if (warningPage == null)
                return;
            warningPage.Parent?.Controls.Remove(warningPage);
            warningPage.Dispose();
            warningPage = null;
        }

        /// <summary>按当前语言设置控件文字和按钮图片</summary>
        public void InitCultureUI(Control ctl)
        {
            ResourceCulture.SetUIChanges(ctl);
            ResourceCulture.SetButtonUI(ctl);
        }
    }
}
