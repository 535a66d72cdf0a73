/*
 * Makes a new project from an existing tender bill file. The two boxes hold the bill path and the
 * new project path, which are filled by typing or by the two browse buttons; IsRight reads them
 * back and checks them when OK is pressed. OK then makes the project file, points ConvertContext
 * at it, imports the bill's bytes and stores the bill type chosen in the combo box.
 */
using System;
using System.IO;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using GalneNix.Bizlogic;

namespace GalneNix.UI
{
    /// <summary>
    /// 由招标清单新建工程: the tender bill file (ItemCodesTX), the new project file (ItemNameTX) and the bill type
    /// (投标 or 招标控制价); OK makes the project from the bill through the region's bill plug-in.
    /// </summary>
    public class Form_ChooseFileTB : Alvorio.CtlSkin.PopupBaseForm
    {
        /// <summary>The tender bill file.</summary>
        public string FileQDName { get; set; }

        /// <summary>The project file to make.</summary>
        public string ProjectFilePath { get; set; }

        public Form_ChooseFileTB()
        {
            InitializeComponent();
            // Starts on 投标, and the list is drop-down only, so a bill type is always chosen.
            comboBox1.SelectedIndex = 0;
        }

        /// <summary>Takes the two paths from their boxes: the bill must exist and the project's folder too.</summary>
        public bool IsRight()
        {
            // Read from the boxes, not from the dialogs, so a path typed by hand replaces one
            // picked earlier.
            FileQDName = ItemCodesTX.Text.Trim();
            ProjectFilePath = ItemNameTX.Text.Trim();
            if (!File.Exists(FileQDName))
            {
                MsgBox.ShowWarning("招标清单文件不存在！");
                return false;
            }
            // GetFullPath turns a bare file name into a path under the current folder before that
            // folder is checked.
            if (!Directory.Exists(Path.GetDirectoryName(Path.GetFullPath(ProjectFilePath))))
            {
                MsgBox.ShowWarning("工程存放路径不存在！");
                return false;
            }
            return true;
        }

        /// <summary>Chooses the tender bill.</summary>
        public virtual void button1_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            if (ofd.ShowDialog() == DialogResult.OK)
                ItemCodesTX.Text = FileQDName = ofd.FileName;
        }

        /// <summary>Chooses where the project file goes.</summary>
        private void button2_Click(object sender, EventArgs e)
        {
            SaveFileDialog sfd = new SaveFileDialog();
            sfd.Filter = "工程文件(*.etcp)|*.etcp";
            if (sfd.ShowDialog() == DialogResult.OK)
                ItemNameTX.Text = ProjectFilePath = sfd.FileName;
        }

        public virtual void OK_Btn_Click(object sender, EventArgs e)
        {
            if (!IsRight())
                return;
            Common.GenProjectFile(ProjectFilePath);
            ConvertContext.Instance.CurrentProjectFilePath = ProjectFilePath;
            ConvertContext.Instance.ImportZBQD(File.ReadAllBytes(FileQDName));
            // The selected index plus one is stored: 投标 gives 1 and 招标控制价 gives 2.
            ConvertContext.Instance.QDType = comboBox1.SelectedIndex + 1;
            ConvertContext.Instance.UpdateQDType(ConvertContext.Instance.QDType);
            DialogResult = DialogResult.OK;
        }

        private void CancalBtn_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        protected System.Windows.Forms.TextBox ItemCodesTX;
        protected System.Windows.Forms.TextBox ItemNameTX;
        protected System.Windows.Forms.ComboBox comboBox1;
        protected Alvorio.CtlSkin.EpButton OK_Btn;

        private void InitializeComponent()
        {
            Label label1 = new Label { Text = "招标清单", Location = new System.Drawing.Point(20, 23), AutoSize = true };
            Label label2 = new Label { Text = "工程存放路径", Location = new System.Drawing.Point(20, 63), AutoSize = true };
            Label label3 = new Label { Text = "清单类型", Location = new System.Drawing.Point(20, 103), AutoSize = true };
            ItemCodesTX = new TextBox { Location = new System.Drawing.Point(120, 20), Width = 330 };
            ItemNameTX = new TextBox { Location = new System.Drawing.Point(120, 60), Width = 330 };
            comboBox1 = new ComboBox { Location = new System.Drawing.Point(120, 100), Width = 150, DropDownStyle = ComboBoxStyle.DropDownList };
            comboBox1.Items.AddRange(new object[] { "投标", "招标控制价" });
            Button button1 = new Button { Text = "...", Location = new System.Drawing.Point(460, 18), Width = 40 };
            Button button2 = new Button { Text = "...", Location = new System.Drawing.Point(460, 58), Width = 40 };
            OK_Btn = new Alvorio.CtlSkin.EpButton { Text = "确定", Location = new System.Drawing.Point(300, 145), Size = new System.Drawing.Size(90, 30) };
            Alvorio.CtlSkin.EpButton CancalBtn = new Alvorio.CtlSkin.EpButton { Text = "取消", Location = new System.Drawing.Point(410, 145), Size = new System.Drawing.Size(90, 30) };
            button1.Click += button1_Click;
            button2.Click += button2_Click;
            OK_Btn.Click += OK_Btn_Click;
            CancalBtn.Click += CancalBtn_Click;
            Controls.AddRange(new Control[] { label1, label2, label3, ItemCodesTX, ItemNameTX, comboBox1, button1, button2, OK_Btn, CancalBtn });
            ClientSize = new System.Drawing.Size(525, 195);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Text = "由招标清单新建工程";
        }
    }
}
