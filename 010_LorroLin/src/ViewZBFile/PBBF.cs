using System.Drawing;
using System.Windows.Forms;
using TorveRex.Bizlogic.global;

namespace LorroLin.ViewZBFile
{
    /// <summary>
    /// 评标办法: the scoring method of a tender file (PBZB.xml): its name (BiaoShu/PFMethod/PBBFSet's PBBFCode, as the
    /// region names it) and its scoring items (TechPS/PS) with their attributes.
    /// </summary>
    public class PBBF : UserControl
    {
        private readonly Label lblPBBF = new Label { Dock = DockStyle.Top, Height = 32, Font = new Font("宋体", 11F, FontStyle.Bold), TextAlign = ContentAlignment.MiddleLeft };
        private readonly DataGridView dgvPF = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, RowHeadersVisible = false,
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill, BackgroundColor = Color.White };

        public PBBF()
        {
            Controls.Add(dgvPF);
            Controls.Add(lblPBBF);
        }

        public void InitData(string pbzbPath)
        {
            ZBFileInfo info = ZBFileInfo.CreateFormPBZB(TBContext.Instance, pbzbPath);
            lblPBBF.Text = "评标办法：" + ChangePBBFData(info.PBBF);
            dgvPF.DataSource = info.GetTechPS();
        }

        /// <summary>The name shown for a scoring-method code; the regions name their codes.</summary>
        protected virtual string ChangePBBFData(string OldData)
        {
            return OldData;
        }
    }
}
