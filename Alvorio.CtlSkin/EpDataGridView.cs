/*
 * Skinned grid. SetDefaultStyle copies the stored colors and fonts onto the header, cell and
 * alternating-row styles. Under Mono the grid listens to its bound list and raises
 * DataBindingComplete again on each list Reset. EpDataGridViewButtonColumn fills its rows with
 * EpDataGridViewButtonCell, whose Visible flag limits painting to background and border.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Alvorio.CtlSkin
{
    /// <summary>
    /// 皮肤表格：保存皮肤属性，SetDefaultStyle 按这些属性设置表头、单元格和交替行的样式。
    /// </summary>
    public class EpDataGridView : DataGridView
    {
        public Image TitleBack { get; set; }

        public Color TitleBackColorBegin { get; set; } = Color.White;

        public Color TitleBackColorEnd { get; set; } = Color.FromArgb(83, 196, 242);

        public Font HeadFont { get; set; }

        public Color HeadForeColor { get; set; } = Color.Black;

        public Color HeadSelectForeColor { get; set; } = SystemColors.HighlightText;

        public Font ColumnFont { get; set; }

        public Color ColumnSelectForeColor { get; set; } = SystemColors.HighlightText;

        public Color DefaultCellBackColor { get; set; } = SystemColors.Window;

        public Color AlternatingCellBackColor { get; set; } = Color.FromArgb(242, 242, 242);

        public Color MouseCellBackColor { get; set; } = Color.FromArgb(255, 255, 192);

        public Color SkinGridColor { get; set; } = Color.White;

        private IBindingList boundList;

        /// <summary>
        /// Mono 的表格在数据源重置（如改 RowFilter）时重建各行，却不像 .NET 那样再引发 DataBindingComplete：
        /// 此时由表格自己引发（在行重建之后）。
        /// </summary>
        protected override void OnDataBindingComplete(DataGridViewBindingCompleteEventArgs e)
        {
            // The handler is removed from the previous list first, so rebinding leaves no handler
            // on an old list and never subscribes twice.
            if (boundList != null) boundList.ListChanged -= BoundListChanged;
            // Mono is detected by the presence of the Mono.Runtime type, so on .NET boundList
            // stays null and nothing is subscribed. A DataSource that is not itself an
            // IBindingList, such as a DataTable (an IListSource), also gives null.
            boundList = Type.GetType("Mono.Runtime") == null ? null : DataSource as IBindingList;
            // BoundListChanged calls back into this method, which removes and re-adds the handler
            // on the same list, so the list keeps exactly one subscription.
            if (boundList != null) boundList.ListChanged += BoundListChanged;
            base.OnDataBindingComplete(e);
        }

        private void BoundListChanged(object sender, ListChangedEventArgs e)
        {
            // Only Reset re-raises the event; item additions, deletions and changes do not.
            if (e.ListChangedType == ListChangedType.Reset)
                OnDataBindingComplete(new DataGridViewBindingCompleteEventArgs(ListChangedType.Reset));
        }

        public void SetDefaultStyle()
        {
            // Header style colors take effect only with visual styles turned off for headers.
            EnableHeadersVisualStyles = false;
            // The header background is the single color TitleBackColorEnd.
            ColumnHeadersDefaultCellStyle.BackColor = TitleBackColorEnd;
            ColumnHeadersDefaultCellStyle.ForeColor = HeadForeColor;
            ColumnHeadersDefaultCellStyle.SelectionForeColor = HeadSelectForeColor;
            // A null font leaves the current header or cell font unchanged.
            if (HeadFont != null) ColumnHeadersDefaultCellStyle.Font = HeadFont;
            DefaultCellStyle.BackColor = DefaultCellBackColor;
            DefaultCellStyle.SelectionForeColor = ColumnSelectForeColor;
            if (ColumnFont != null) DefaultCellStyle.Font = ColumnFont;
            AlternatingRowsDefaultCellStyle.BackColor = AlternatingCellBackColor;
            GridColor = SkinGridColor;
            BackgroundColor = Color.White;
        }
    }

    public class EpDataGridViewButtonColumn : DataGridViewButtonColumn
    {
        /// <summary>
        /// Setting CellTemplate makes the grid create EpDataGridViewButtonCell cells for this
        /// column's rows.
        /// </summary>
        public EpDataGridViewButtonColumn() { CellTemplate = new EpDataGridViewButtonCell(); }
    }

    /// <summary>The cells of EpDataGridViewButtonColumn; their value is the button's text.</summary>
    public class EpDataGridViewButtonCell : DataGridViewButtonCell
    {
        /// <summary>
        /// This hides the base Value. A value that is not a string reads as null, and code holding
        /// the cell as a base-type reference still sees the base property.
        /// </summary>
        public new string Value { get { return base.Value as string; } set { base.Value = value; } }

        /// <summary>按钮是否显示；隐藏时只画单元格背景</summary>
        public new bool Visible { get; set; } = true;

        protected override void Paint(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds, System.Drawing.Rectangle cellBounds, int rowIndex, DataGridViewElementStates elementState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // When the cell is hidden, the requested parts are masked down to Background and
            // Border. For example, All becomes Background|Border, so the button face and its text
            // are not drawn.
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, Visible ? paintParts : paintParts & (DataGridViewPaintParts.Background | DataGridViewPaintParts.Border));
        }
    }
}
