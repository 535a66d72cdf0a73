/*
 * A combo box that shows a TreeView in a ToolStripDropDown popup instead of its native list. A
 * borderless read-only TextBox laid over the combo displays the selected node's Text, and its Tag
 * holds the node's Tag as Value. WndProc intercepts reflected dropdown notifications and left
 * mouse presses so that they open the tree. The _txtValueInFocus flag is set when the tree opens
 * and cleared when the popup closes or a click consumes it, so a click that dismisses the popup
 * does not reopen it at once. SetDataSource fills the tree from a DataView, and the Text setter
 * finds a node by its text.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace TelneRa
{
    [Serializable]
    public class ComboBoxTree : ComboBox
    {

        const int CBN_SETFOCUS = 3;
        const int WM_USER = 0x400;
        /// <summary>
        /// Windows Forms reflects a parent's WM_COMMAND back to the child as WM_REFLECT +
        /// WM_COMMAND, which is the message WndProc checks.
        /// </summary>
        const int WM_REFLECT = 0x2000;
        const int WM_COMMAND = 0x111;      
        const int WM_LBUTTONDBLCLK = 0x203;
        const int WM_LBUTTONDOWN = 0x201;
    



        /// <summary>
        /// Combo notification codes arrive in the high word of wParam.
        /// </summary>
        const int CBN_DROPDOWN = 7;
        const int CBN_CLOSEUP = 8;


        #region Constructors

        /// <summary>
        /// Wraps the TreeView so it can be an item of the ToolStripDropDown.
        /// </summary>
        private ToolStripControlHost stripControl;

        protected ToolStripDropDown myToolStripDropDown = null;
        
        
        /// <summary>
        /// Overlay showing the selected node's text; its Tag carries the selected value.
        /// </summary>
        private TextBox _txtValue = null;

        #endregion

        #region Public fields
        protected TreeView myTreeView = null;
        #endregion
        #region Protected and Private fields

        protected TreeNode _intiallySelectedNode = null;

        #endregion

        #region Constructors

        public ComboBoxTree()
            : base()
        {
            initUI();
        }
        

        /// <summary>
        /// Root rows are those whose catalog column is an empty string. Each row becomes a node
        /// with display text and Tag taken from the named columns. Children are then looked up by
        /// the row's Catalogs column, not by the value column.
        /// </summary>
        public void SetDataSource(DataView dv, string catalog, string text, string value)
        {
            dv.RowFilter = catalog + "=''";
            foreach (DataRowView child in dv)
            {
                TreeNode tnChild = new TreeNode();
                tnChild.Text = child[text].ToString();
                tnChild.Tag = child[value].ToString();
                myTreeView.Nodes.Add(tnChild);
                addSubNode(dv, tnChild.Nodes, text, value, child["Catalogs"].ToString());
            }
        }

        /// <summary>
        /// Filters for rows whose Code starts with cat (quotes doubled for the filter literal) and
        /// is longer than cat.Length + 3. For example, cat "A01" gives SUBSTRING(Code,1,3)='A01'
        /// and LEN(Code)&gt;6.
        /// </summary>
        private void addSubNode(DataView dv, System.Windows.Forms.TreeNodeCollection tnc, string text, string value, string cat)
        {
            // dvSub refers to the same DataView object, so the new RowFilter also applies to dv.
            DataView dvSub = dv;
            dvSub.RowFilter = "SUBSTRING(Code,1,3)='" + cat.Replace("'", "''") + "' and LEN(Code)>" + (cat.Length + 3);
            foreach (DataRowView drv in dv)
            {
                TreeNode tnChild = new TreeNode();
                tnChild.Text = drv[text].ToString();
                tnChild.Tag = drv[value].ToString();
                tnc.Add(tnChild);
                addSubNode(dv, tnChild.Nodes, text, value, drv["Catalogs"].ToString());
            }

        }

        private void initUI()
        {
            try
            {
                // initialize textbox
                _txtValue = new TextBox();
                _txtValue.TabStop = false;
                // TabIndex is copied once at construction and does not follow later changes.
                _txtValue.TabIndex = this.TabIndex;
                _txtValue.KeyDown += new KeyEventHandler(_txtValue_KeyDown);

                _txtValue.BackColor = BackColor;
                _txtValue.BorderStyle = BorderStyle.None;
                _txtValue.ForeColor = ForeColor;
                _txtValue.Location = new System.Drawing.Point(3, 3);
                // Multiline lets the height be set freely instead of being fixed by the font.
                _txtValue.Multiline = true;
                _txtValue.ReadOnly = true;
                // Leaves room for the drop arrow plus a 3-pixel margin on each side. A 200x24
                // combo with a 17-pixel scroll bar gives 177x18.
                _txtValue.Size = new System.Drawing.Size(this.Size.Width - SystemInformation.VerticalScrollBarWidth - 6, this.Size.Height - 6);
                _txtValue.SizeChanged += new EventHandler(_txtValue_SizeChanged);
                _txtValue.Click += new EventHandler(_txtValue_Click);
                _txtValue.Enter += new EventHandler(_txtValue_Enter);
                this.Controls.Add(_txtValue);


                myTreeView = new TreeView();
                myTreeView.BorderStyle = BorderStyle.None;
                // Keeps the chosen node highlighted after the tree loses focus.
                myTreeView.HideSelection = false;
                myTreeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
                myTreeView.DoubleClick += new EventHandler(myTreeView_DoubleClick);
                myTreeView.AfterSelect += new TreeViewEventHandler(myTreeView_AfterSelect);

                //Dropdownlist
                myToolStripDropDown = new ToolStripDropDown();

                stripControl = new ToolStripControlHost(myTreeView);
                myToolStripDropDown.Items.Add(stripControl);

                myToolStripDropDown.AutoClose = true;
                this.myToolStripDropDown.Closed += new ToolStripDropDownClosedEventHandler(this.myToolStripDropDown_Closed);

                this.EnabledChanged += new EventHandler(ComboBoxTree_EnabledChanged);
                // DropDownList stops typing into the native edit area, so only the overlay shows
                // text.
                this.DropDownStyle = ComboBoxStyle.DropDownList;

            }
            catch (Exception ex)
            {
                // Any setup error is shown to the user rather than thrown.
                MessageBox.Show(ex.Message);
            }
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            // Reuses the textbox handler so the overlay tracks the combo's new size.
            _txtValue_SizeChanged(_txtValue, e);
        }

        /// <summary>
        /// Also hooked to the textbox's own SizeChanged, so any resize of the overlay is reset to
        /// the size derived from the combo. A second pass computes the same size.
        /// </summary>
        private void _txtValue_SizeChanged(object sender, EventArgs e)
        {
            _txtValue.Size = new System.Drawing.Size(this.Size.Width - SystemInformation.VerticalScrollBarWidth - 6, this.Size.Height - 6);
        }


        /// <summary>
        /// Sets the flag after opening so the next click or mouse press is consumed instead of
        /// reopening the tree.
        /// </summary>
        private void ShowTreeView()
        {

            DropDownTree();
            _txtValueInFocus = true;
        }

        /// <summary>
        /// Sizes the host, popup and tree to DropDownWidth and DropDownHeight. It then shows the
        /// popup at (0, Height) relative to the combo, directly beneath it, and focuses the tree
        /// for keyboard navigation.
        /// </summary>
        void DropDownTree()
        {
            stripControl.Width = this.DropDownWidth;
            stripControl.Height = this.DropDownHeight;
            this.myToolStripDropDown.Width = this.DropDownWidth;
            this.myTreeView.Width = this.DropDownWidth;
            myToolStripDropDown.Show(this, 0, this.Height);
            myTreeView.Focus();

        }

        /// <summary>
        /// Shows or hides the overlay and the combo together.
        /// </summary>
        private void ShowInTaskbar(bool show)
        {
            _txtValue.Visible = show;
            this.Visible = show;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Exposes the tree so callers can add or read nodes directly.
        /// </summary>
        public TreeView ChildItems
        {
            get { return this.myTreeView; }
        }

        public override string Text  
        {
            // Returns the overlay text, not the native combo text.
            get { return _txtValue.Text; }

            set {
                // Selects the first node whose text matches exactly. When none matches,
                // SelectedNode becomes null and the display and value are cleared.
                TreeNode tn = IntiallySelectedNode(value);
                myTreeView.SelectedNode = tn;
                _txtValue.Text = (tn == null) ? string.Empty : tn.Text;
                _txtValue.Tag = (tn == null) ? string.Empty : tn.Tag;
                
            }
        }

        public string Value
        {
            get
            {
                // A null Tag yields an empty string, so Value never returns null.
                return _txtValue.Tag == null ? string.Empty : _txtValue.Tag.ToString();
            }
        }
        #endregion

        #region Events Handler
        private void _txtValue_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    case Keys.Down:
                        // The Down arrow is the only key that opens the tree.
                        ShowTreeView();
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

        }


        private void ComboBoxTree_EnabledChanged(object sender, EventArgs e)
        {
            try
            {
                if (!this.Enabled)
                {
                    // Greys the overlay when disabled, because it does not change colour by
                    // itself.
                    _txtValue.BackColor = SystemColors.Control;
                }
                else
                {
                    _txtValue.BackColor = this.BackColor;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void _txtValue_Enter(object sender, EventArgs e)
        {
            try
            {
                _txtValue.Focus();
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }

        /// <summary>
        /// Clearing the flag lets the next click open the popup again.
        /// </summary>
        protected virtual void myToolStripDropDown_Closed(object sender, System.Windows.Forms.ToolStripDropDownClosedEventArgs e)
        {
            try
            {
                _txtValueInFocus = false;
            }
            catch (Exception ex)
            {

                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// True from the moment the tree opens until a click consumes it or the popup closes.
        /// </summary>
        bool _txtValueInFocus = false;
        private void _txtValue_Click(object sender, EventArgs e)
        {
            try
            {
                // A click arriving while the flag is set is consumed once and does not reopen the
                // tree.
                if (_txtValueInFocus)
                {
                    _txtValueInFocus = false;
                    return;
                }
                ShowTreeView();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }


        private void myTreeView_DoubleClick(object sender, System.EventArgs e)
        {
            // The selection is already applied by AfterSelect, so a double-click only closes the
            // popup.
            myToolStripDropDown.Close();
        }



        /// <summary>
        /// Copies the selected node's text and Tag (as a string) into the overlay. A null selection
        /// clears both.
        /// </summary>
        private void myTreeView_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            if (myTreeView.SelectedNode == null)
            {
                _txtValue.Text = string.Empty;
                _txtValue.Tag = string.Empty;
                return;
            }

            _txtValue.Text = myTreeView.SelectedNode.Text;
            _txtValue.Tag = myTreeView.SelectedNode.Tag == null ? string.Empty : myTreeView.SelectedNode.Tag.ToString();
        }

        #endregion Events Handler

        #region Other Methods / Functions


        /// <summary>
        /// Searches each root in order and returns the first match, or null if no node matches.
        /// </summary>
        private TreeNode IntiallySelectedNode(string txt)
        {
            TreeNode tnReturn = null;
            foreach (TreeNode tn in myTreeView.Nodes)
            {
                tnReturn = findTreeNode(tn, txt);
                if (tnReturn != null)
                    break;
            }
            return tnReturn;
        }

        /// <summary>
        /// Pre-order search with case-sensitive ordinal comparison. With roots A (children B, C)
        /// and D, searching for "C" visits A, B, then C and stops.
        /// </summary>
        private TreeNode findTreeNode(TreeNode startNode, string text)
        {

            if (startNode == null)
            {
                return null;
            }
            if (startNode.Text == text)
            {
                return startNode;
            }
            TreeNode tnReturn = null;
            foreach (TreeNode tn in startNode.Nodes)
            {
                tnReturn = findTreeNode(tn, text);
                if (tnReturn != null)
                    break;
            }
            return tnReturn;

        }
        #endregion

        #region Overide

        public static int HIWORD(int n)
        {
            // Shifts right by 16 bits and masks, so wParam 0x00070000 gives 7, which is
            // CBN_DROPDOWN.
            return (n >> 0x10) & 0xffff;
        }

        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_REFLECT + WM_COMMAND)
            {
                if (HIWORD((int)m.WParam) == CBN_DROPDOWN)
                {
                    // The return below skips the base call, so the native list never opens; the
                    // tree opens unless the flag is set.
                    if (!_txtValueInFocus)
                        ShowTreeView();

                    return;
                }
            }
            else if (m.Msg == WM_LBUTTONDOWN)
            {
                // The press never reaches the base combo. A press toggles between opening the tree
                // and consuming the flag.
                if (!_txtValueInFocus)
                {
                    ShowTreeView();
                }
                else
                {
                    _txtValueInFocus = false;
                }
                return;
            }
            else if (m.Msg == WM_LBUTTONDBLCLK)
            {
                // Double-clicks are swallowed so they cannot reach the native combo's list
                // handling.
                return;
            }
            base.WndProc(ref m);
        }

        protected override void Dispose(bool disposing)
        {
            // The popup is not in the Controls collection, so it is disposed here. Setting it to
            // null prevents a second disposal.
            if (disposing && myToolStripDropDown != null)
            {
                myToolStripDropDown.Dispose();
                myToolStripDropDown = null;
            }
            base.Dispose(disposing);
        }

        #endregion overide
    }
}
