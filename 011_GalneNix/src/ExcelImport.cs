/*
 * Loads a sheet from an Excel workbook into a grid, lets the user match its columns to a
 * configured header and review a class for each row, then imports the rows through ConvertContext.
 * FillData reads the workbook and the configuration for TableGuid and inserts a mapping row of
 * header column numbers at row 0. InitForm builds the grid, turns that row into drop-downs and
 * calls CheckData, which writes each row's class into the FF column. ShowCalcInfo colours rows
 * classed "-1" and unmapped columns, and btnImport_Click sends the table on. Most methods
 * overwrite HeaderTbl's RowFilter, so each sets its own before reading.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Data;

using Alvorio.CtlSkin;

using GalneNix;
using GalneNix.Bizlogic;
using AlvorioWinLib.Common;
namespace GalneNix
{
    /// <summary>
    /// Popup form whose calls run Load (or ImportExcel with auto import), then FillData, then
    /// InitForm, then user edits, then btnImport_Click; edits to the mapping row rerun CheckData
    /// through the CellValueChanged handler.
    /// </summary>
    public class ExcelImport : Alvorio.CtlSkin.PopupBaseForm
    {
        
        /// <summary>
        /// Table configuration for TableGuid; only its row 0 is read, for TableName, SaveDateTable,
        /// Where, ListText, ListLb, StartField, Check and TableGuid.
        /// </summary>
        protected DataView tableInfo=null;
        /// <summary>
        /// Header cell configuration with CellName, Col, Colspan, Row, ShowLength and CellOrderNum.
        /// CheckData2, InitForm, GetColIndex and CheckData all change its RowFilter and Sort in
        /// place, so any reader must set the filter it needs first.
        /// </summary>
        protected DataView HeaderTbl= null;
        protected ReadExcel reExcel = new ReadExcel();
        /// <summary>
        /// Workbook reader; InitWorkbook in FillData must run before GetExcelSheets or
        /// ExcelToDataTable, which Getexcel also calls.
        /// </summary>
        protected ImportExcelData imExcel = new ImportExcelData();
        private    Alvorio.CtlSkin.EpButton btnImport;
        private    Alvorio.CtlSkin.EpButton btnReload;
        protected  ComboBox comboBox1;
        protected  System.Windows.Forms.Label lblTitle;
        protected System.Windows.Forms.Label label2;
        protected System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblInfo;
        /// <summary>
        /// Sheet list of the opened workbook; the Name column of each row fills comboBox1.
        /// </summary>
        protected System.Data.DataTable sheets = null;
        protected Alvorio.CtlSkin.EpDataGridView dataGridView1;
        /// <summary>
        /// Table bound to dataGridView1: row 0 is the column mapping row, and the FF column holds
        /// each row's class.
        /// </summary>
        protected System.Data.DataTable data;
        protected System.Data.DataTable data1;
        /// <summary>
        /// Width of the class column as added by InitForm or btnReload_Click, adjusted by
        /// dataGridView1_ColumnWidthChanged.
        /// </summary>
        public int allwidth;
        public int allHeight;
        /// <summary>
        /// Last known width of the class column, so a width change can replace its old share of
        /// allwidth.
        /// </summary>
        public int cbowith;
 
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Panel panel3;



        public ExcelImport()
        {
            InitializeComponent();

            // Styling goes after InitializeComponent because that call creates dataGridView1.
            dataGridView1.SetDefaultStyle();
        }

        private string dqInfo;
        /// <summary>
        /// 地区信息
        /// </summary>
        public string DQInfo
        {
            get { return dqInfo; }
            set { dqInfo = value; }
        }
        /// <summary>
        /// 项目类型
        /// </summary>
        private string projectType;
        public string ProjectType
        {
            get { return projectType; }
            set { projectType = value; }
        }
        /// <summary>
        /// Key for the tableInfo and HeaderTbl lookups in FillData; it has to be set before Load or
        /// ImportExcel.
        /// </summary>
        private string tableGuid;
        public string TableGuid
        {
            get { return tableGuid; }
            set { tableGuid = value; }
        }
        /// <summary>
        /// excel路径
        /// </summary>
        private string excelPath;
        /// <summary>
        /// Workbook path opened by FillData on every call, including reloads.
        /// </summary>
        public string ExcelPath
        {
            get { return excelPath; }
            set { excelPath = value; }
        }
        /// <summary>
        /// 单位工程编号
        /// </summary>
        private string danWeiGCNo;
        /// <summary>
        /// Passed to the import; when it is exactly "", btnImport_Click clears old rows by
        /// DanWeiGCName instead of by number.
        /// </summary>
        public string DanWeiGCNo
        {
            get { return danWeiGCNo; }
            set { danWeiGCNo = value; }
        }
        /// <summary>
        /// 单位工程名称
        /// </summary>
        private string danWeiGCName;
        public string DanWeiGCName
        {
            get { return danWeiGCName; }
            set { danWeiGCName = value; }
        }
        /// <summary>
        /// Set by InitForm: "2" when header configuration exists, otherwise "1"; btnImport_Click
        /// uses it to choose between table import and PDF import, and ShowCalcInfo only counts in
        /// "2".
        /// </summary>
        private string showType;
        /// <summary>
        /// 数据形式 为1表格形式，为2dataGridView
        /// </summary>
        public string ShowType
        {
            get { return showType; }
            set { showType = value; }
        }
        /// <summary>
        /// Only read by btnImport_Click on the "1" path, where it is passed to ImportPDF.
        /// </summary>
        private string pdfPath;
        /// <summary>
        /// pdf路径
        /// </summary>
        public string PDFPath
        {
            get { return pdfPath; }
            set { pdfPath = value; }
        }
      
        /// <summary>
        /// Order matters: InitForm reads tableInfo, HeaderTbl and the grid data source, all of
        /// which FillData sets up.
        /// </summary>
        public virtual void Form_ExcelImport_Load(object sender, System.EventArgs e)
        {
            FillData();
            InitForm();
        }




        /// <summary>
        /// 是否正整数
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public bool IsInteger(string s)
        {
            // Because the pattern is \d*, an empty string also matches. InitForm applies it to
            // column names minus their first character, so "F12" gives "12" (true), "FF" gives "F"
            // (false) and a one-letter name gives "" (true).
            string pattern = @"^\d*$";
            return Regex.IsMatch(s, pattern);
        }
        /// <summary>
        /// 初始化信息
        /// </summary>
        public virtual void InitForm()
        {
            // Only row 0 of tableInfo is used; its TableName becomes both the window text and the
            // title.
            string sheetname = tableInfo[0]["TableName"].ToString();
            this.Text = lblTitle.Text = sheetname;//把Excel表名 表名等信息 显示到label
            // Bid section name and number come from row 0 of ConvertContext's section view.
            DataView biaoDuanInfo = ConvertContext.Instance.GetBiaoDuanInfo();//创建标段信息视图
            label2.Text = "标段名称：" + biaoDuanInfo[0]["BiaoDuanName"];//label显示 标段的名称
            label3.Text = "标段编号：" + biaoDuanInfo[0]["BiaoDuanNo"];//label 显示标段编号


            // HeaderTbl.Count honours the RowFilter left by CheckData2 during FillData
            // ("ShowLength>0 and Row=1"), so table mode is chosen only when at least one visible
            // first-row header cell is configured.
            if (HeaderTbl != null && HeaderTbl.Count > 0)//表格头部字段不为空
            {
                ShowType = "2";//DataGridView形式
            }
            else ShowType = "1";//表格形式展示
            if (ShowType == "2")
            {
                // allwidth restarts at 0, so after this block it holds only the class column's
                // width.
                allwidth = 0;
                // The handler cancels grid data errors, such as an FF value with no entry in the
                // class drop-down list, so binding does not stop on them.
                dataGridView1.DataError +=new DataGridViewDataErrorEventHandler(dataGridView1_DataError);
                // Column 0 is a drop-down bound to FF, so the user can change a row's class; its
                // items pair ListLb keys with ListText labels.
                DataGridViewComboBoxColumn cbCol = new DataGridViewComboBoxColumn();
                System.Data.DataTable c = new System.Data.DataTable();
                c.Columns.Add("Key");
                c.Columns.Add("Value");

                // ListText and ListLb are parallel comma-separated lists, and ListLb needs at
                // least as many entries as ListText because lb[i] is read for every text entry.
                // Example: ListText "a,b" with ListLb "1,2" gives items a with key 1 and b with
                // key 2.
                string[] text = tableInfo[0]["ListText"].ToString().Split(',');
                string[] lb = tableInfo[0]["ListLb"].ToString().Split(',');
                for (int i = 0; i < text.Length; i++)
                {
                    DataRow dr = c.NewRow();
                    dr["Key"] = lb[i];
                    dr["Value"] = text[i];
                    c.Rows.Add(dr);
                }

                cbCol.DataPropertyName = "FF";
                cbCol.DisplayMember = "Value";
                cbCol.ValueMember = "Key";
                cbCol.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                cbCol.Resizable = DataGridViewTriState.True;
                cbCol.SortMode = DataGridViewColumnSortMode.Automatic;
                cbCol.DisplayStyleForCurrentCellOnly = true;
                cbCol.DataSource = c;
                cbCol.Width = 120;
                cbCol.ReadOnly = false;
                // cbowith and allwidth start from this width; dataGridView1_ColumnWidthChanged
                // adjusts both later.
                cbowith = cbCol.Width;
                allwidth += cbCol.Width;
                dataGridView1.Columns.Add(cbCol);
                // Only source columns whose name after its first character is all digits become
                // visible text columns, so FF and any Parent_Qdbm column stay out of the grid.
                // FillData switched AutoGenerateColumns off, so these and the class column are the
                // only columns.
                DataTable dt = (DataTable)dataGridView1.DataSource;
                foreach (DataColumn item in dt.Columns)
                {
                    if(!IsInteger(item.ColumnName.ToString().Substring(1)))
                    {
                        continue;
                    }
                    DataGridViewTextBoxColumn txtCol = new DataGridViewTextBoxColumn
                                                                   {
                                                                       HeaderText = item.ColumnName.ToString(),
                                                                       DataPropertyName = item.ColumnName.ToString(),
                                                                       ReadOnly = true
                                                                   };

                    txtCol.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                    txtCol.DefaultCellStyle.SelectionBackColor = Color.FromArgb(255, 255, 192);
                    txtCol.DefaultCellStyle.SelectionForeColor = Color.Black;
                    dataGridView1.Columns.Add(txtCol);
                }
                dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
                // Second-row header cells are group headings; each covers the first-row cells from
                // its Col across Colspan columns.
                HeaderTbl.RowFilter = "Row=2 and ShowLength >0";

                
                // dt1 stays an empty table with no rows when no group headings exist, so the
                // prefix loop below does nothing.
                DataTable dt1 = new DataTable();
                if (HeaderTbl.Count > 0)
                {
                    dt1 = HeaderTbl.ToTable();

                }
                // The first-row cells, in CellOrderNum order, become the choices offered by the
                // mapping drop-downs.
                HeaderTbl.RowFilter = "Row=1 and ShowLength >0";
                HeaderTbl.Sort = "CellOrderNum";
                DataTable dt2 = HeaderTbl.ToTable();
                // The entry "无效行" with Col 0 sits at the top so a column can be unmapped;
                // ShowCalcInfo paints columns mapped to 0 pink.
                DataRow dttemp = dt2.NewRow();
                dttemp["CellName"] = "无效行";
                dttemp["Col"] = 0;
                dt2.Rows.InsertAt(dttemp, 0);
                DataView view = dt2.DefaultView;
                // Each group heading prefixes the names of the first-row cells it spans. Example:
                // a second-row cell "G" with Col 4 and Colspan 3 filters Col 4 to 6 and renames
                // those three entries to "G|name". btnReload_Click writes the same range as Col <
                // r1 + r2.
                for (int i = 0; i < dt1.Rows.Count; i++)
                {
                    int r1 = Convert.ToInt32(dt1.Rows[i]["Col"]);
                    int r2 = Convert.ToInt32(dt1.Rows[i]["Colspan"]);
                    string cellname = dt1.Rows[i]["CellName"].ToString();
                    view.RowFilter = "Col>=" + r1 + " and Col<=" + (r1 + r2-1);
                    foreach (DataRowView item in view)
                    {
                        item["CellName"] = cellname + "|" + item["CellName"];
                    }
                }
                // The filter is cleared before copying so the drop-down list keeps every entry,
                // not just the last heading's range.
                view.RowFilter = "";
                dt2 = view.ToTable();
                // Grid row 0 shows the mapping row; its class cell is replaced by a read-only text
                // cell because that row carries no class.
                dataGridView1.Rows[0].Cells[0].Value = "";
                dataGridView1.Rows[0].Cells[0] = new DataGridViewTextBoxCell();
                dataGridView1.Rows[0].Cells[0].ReadOnly = true;//把第一行的第一列的ReadOn改为 true
                // Every data column gets its own row-0 drop-down bound to dt2 with Col as value,
                // so the cell shows the header name for the number CheckData2 stored, and choosing
                // another entry writes a new number into the mapping row.
                for (int i = 1; i < dataGridView1.Columns.Count; i++)//把第一行的 从第二列开始的格式 改变 
                {
                    DataGridViewComboBoxCell cbo = new DataGridViewComboBoxCell();
                    cbo.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                    cbo.DisplayStyleForCurrentCellOnly = true;
                    cbo.DataSource = dt2;
                    cbo.DisplayMember = "CellName";
                    cbo.ValueMember = "Col";
                    DataGridViewCellStyle cellStylenew = new DataGridViewCellStyle();
                    cellStylenew.Font = new Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                    cbo.Style.ApplyStyle(cellStylenew);
                    cbo.DropDownWidth = 200;
                    dataGridView1.Rows[0].Cells[i] = cbo;
                    dataGridView1.Rows[0].Cells[i].ReadOnly = false;
                }
                // CheckData reads column positions from the mapping row just set up, then
                // ShowCalcInfo counts and colours the result.
                CheckData((DataTable)dataGridView1.DataSource);

               
                ShowCalcInfo();
                dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            
            }
          
        }
        private void dataGridView1_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {
            // Cancelling stops the grid from reporting the error for the offending cell.
            e.Cancel = true;
        }
        /// <summary>
        /// 导入表格
        /// </summary>
        /// <param name="IsAutoImport"></param>
        /// <returns></returns>
        public virtual bool ImportExcel(bool IsAutoImport)
        {
            // Auto import runs the same steps as Load without showing the form and always returns
            // true; the outcome text ends up in ImportInfo.
            if (IsAutoImport)
            {
                FillData();
                InitForm();
                // btnImport_Click is called directly here and still sets DialogResult, although
                // the form was never shown.
                btnImport_Click(this, EventArgs.Empty);
                return true;
            }
            else
            {
                // Shown modally, the result is true only when btnImport_Click has set DialogResult
                // to OK; closing the window any other way gives false.
                if (this.ShowDialog() == DialogResult.OK)
                {
                    return true;
                }
                else return false;
            }
        }



        /// <summary>
        /// 填充数据集
        /// </summary>
        public virtual void FillData()
        {
            // The workbook is reopened on every call, so a reload picks up changes to the file.
            imExcel.InitWorkbook(ExcelPath);
            sheets = imExcel.GetExcelSheets();//获取表中所有的sheet
            // The current selection is captured before the list is filled so it can be restored.
            // The list is only filled while empty, so a reload keeps the existing items and the
            // user's choice.
            object selectedSheet = comboBox1.SelectedItem;
            if (comboBox1.Items.Count == 0)
            {

                foreach (DataRow dr in sheets.Rows)//加入所有的sheets的Name
                {
                    comboBox1.Items.Add(dr["Name"].ToString());
                }
                // Fallbacks in order: previous selection, the title label's current text, that
                // text plus "{PDF}", then the first sheet; each applies only if nothing is
                // selected yet.
                comboBox1.SelectedItem = selectedSheet;
                if (comboBox1.Items.Count > 0 && comboBox1.SelectedIndex == -1)
                {
                    comboBox1.SelectedItem = lblTitle.Text;
                }
                if (comboBox1.Items.Count > 0 && comboBox1.SelectedIndex == -1)
                {
                    comboBox1.SelectedItem = lblTitle.Text + "{PDF}";
                }
                if (comboBox1.Items.Count > 0 && comboBox1.SelectedIndex == -1)
                    comboBox1.SelectedIndex = 0;
            }


            // Both configuration views are fetched from ConvertContext for TableGuid on every
            // call, and the two values below pick the special case.
            tableInfo = ConvertContext.Instance.GetTableInfo(TableGuid);
            HeaderTbl = ConvertContext.Instance.GetTableHeaderInfo(TableGuid);
            string savetable = tableInfo[0]["SaveDateTable"].ToString();
            string where = tableInfo[0]["Where"].ToString();

            #region 根据接口数据不同做的
            // For ProjectType "2" bill tables filtered by Xmbm='tb1', the sheets whose names equal
            // these codes are stacked into one table by Getexcel, in the workbook's sheet order.
            string[] gcse = new string[] { "100", "200", "300", "400", "500", "600", "700", "800", "900" };
            ArrayList sjhs = new ArrayList();
            if (ProjectType == "2" && (savetable == "PingBiao_ZB_QingDanItem" || savetable == "PingBiao_TB_QingDanItem") && where == "Xmbm='tb1'")//项目类型为施工招标控制价，且表是 工程量清单
            {

                foreach (DataRowView dr in sheets.DefaultView)//获取本身转换器中 Excel表的工作簿
                {
                    foreach (string gcsh in gcse)//遍历所有的100 200 300 400 ...900
                    {
                        if (dr["Name"].ToString() == gcsh)//表的工作簿 Name =100 200 等  加入
                            sjhs.Add(dr["Name"].ToString());
                    }
                }
                data = Getexcel(sjhs);//获取出之前工作簿Name为100 200 300 等的工作簿
                // When none of those sheets exist, or they hold no rows, the sheet selected in
                // comboBox1 is read instead.
                if (data.Rows.Count == 0)//如果在100 200 300等中没有获取到任何 数据 继续判断
                {
                    data = imExcel.ExcelToDataTable(comboBox1.SelectedItem.ToString());
                }
                // CheckData2 fills the mapping row before it is inserted at index 0, where
                // GetColIndex and the grid's row 0 expect it. FF is added afterwards, so it is not
                // among the columns CheckData2 zero-fills.
                DataRow drd = data.NewRow();
                CheckData2(data, drd);
                data.Rows.InsertAt(drd, 0);
                data.Columns.Add("FF");
            }
            #endregion
            else
            {
                // Single-sheet path: the same mapping row and FF column are built for the sheet
                // selected in comboBox1.
                DataTable data1 = imExcel.ExcelToDataTable(comboBox1.SelectedItem.ToString());
                DataRow dr = data1.NewRow();
                CheckData2(data1, dr);
                data1.Rows.InsertAt(dr, 0);//插入一行
                data1.Columns.Add("FF");//插入一列
                data = data1;
                
            }

            // With auto-generation off, only the columns that InitForm or btnReload_Click add are
            // shown.
            dataGridView1.AutoGenerateColumns = false;//禁用自动生成列
            dataGridView1.DataSource = data;
            dataGridView1.ColumnWidthChanged += new DataGridViewColumnEventHandler(dataGridView1_ColumnWidthChanged);

        }
        /// <summary>
        /// check 
        /// </summary>
        /// <param name="excelTable"></param>
        /// <param name="dr"></param>
        public virtual void CheckData2(DataTable excelTable,DataRow dr)
        {
            // For each visible first-row header cell, in Col order, the sheet is searched for a
            // cell whose trimmed text equals the header name.
            HeaderTbl.RowFilter = "ShowLength>0 and Row=1";
            HeaderTbl.Sort = "Col asc";
            int count = 1;
            foreach (DataRowView dataRowView in HeaderTbl)//在表头字段进行循环
            {
                string filter = dataRowView["CellName"].ToString();//获取表头字段名
                // max ends as the column of the last match in row order, and within that row the
                // rightmost match. Example: a name found at column 2 in row 1 and at column 5 in
                // row 4 gives max 5.
                int max = -1;
                for (int i = 0; i < excelTable.Rows.Count; i++)//excel大循环
                {
                    DataRow dr2 = excelTable.Rows[i];
                    for (int j = 0; j < excelTable.Columns.Count-1; j++)
                    {
                        if (j == max) continue;
                        if (dr2[excelTable.Columns[j].ToString()].ToString().Trim() == filter)
                        {
                            max = j;
                        }
                    }
                }
                // The mapping cell under that column receives the header's Col number, e.g. a
                // header with Col 3 matched at column 1 sets dr[1] to 3; a header not found leaves
                // every cell untouched.
                if (max != -1)
                {
                    dr[max] = dataRowView["Col"];
                }
                count++;
            }    
            // Columns still blank, because no header matched them, become 0, the value the mapping
            // drop-down and ShowCalcInfo treat as unmapped.
            for (int i = 0; i < excelTable.Columns.Count;i++ )
            {
                if(dr[i].ToString()=="")
                {
                    dr[i] = 0;
                }
            }
        }

        /// <summary>
        /// 单元格变化 重新检查
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void dataGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Only the class column's width is tracked: its old width is taken out of allwidth and
            // the new one added. Example: widening it from 120 to 150 raises allwidth by 30.
            if (e.Column.Index == 0)
            {
                allwidth = allwidth - cbowith;
                cbowith = dataGridView1.Columns[0].Width;
                allwidth = allwidth + cbowith;
                this.Refresh();
            }
        }
        public virtual System.Data.DataTable Getexcel(ArrayList TableNames)
        {
            // table starts empty; the first sheet that has rows is taken as it is, its leading
            // rows included.
            DataTable table = new DataTable();
            ReadExcel iEx = new ReadExcel();
            int oldnum = 0;//列的初始值0
            for (int comg = 0; comg < TableNames.Count; comg++)//100 200 300...900
            {
                DataTable t1 = imExcel.ExcelToDataTable(TableNames[comg].ToString());
                object[] rows;
                // A sheet with no rows leaves table empty, so the next sheet replaces it.
                if (table.Rows.Count == 0)//如果竖着没有值
                {
                    table = t1;//直接赋给目标表
                    oldnum = t1.Columns.Count;//列的数目赋给 oldnum
                }
                else//综合竖着表
                {
                    // Values are copied through an array sized to the current sheet; when table
                    // has more columns than that sheet, the extra cells stay empty.
                    rows = new object[t1.Columns.Count];
                    // When a later sheet is wider, its extra columns are appended to table by name
                    // and oldnum grows. Example: first sheet 8 columns, second 10: columns 8 and 9
                    // of the second sheet are added.
                    if (t1.Columns.Count > oldnum)//列的数量要大于  列初始值0
                    {
                        for (int co = 0; co < t1.Columns.Count - oldnum; co++)
                        {
                            table.Columns.Add(t1.Columns[oldnum + co].ColumnName);
                        }
                        oldnum = t1.Columns.Count;
                    }
                    // Rows 0 to 2 of every later sheet are skipped, so only rows from index 3 on
                    // are appended.
                    for (int h = 3; h < t1.Rows.Count; h++)//循环 大于等于100 200 300 ...900中表的行数
                    {
                        t1.Rows[h].ItemArray.CopyTo(rows, 0);
                        table.Rows.Add(rows);
                    }
                }
            }
            return table;
        }
    

        /// <summary>
        /// 统计数据
        /// </summary>
        public virtual void ShowCalcInfo()
        {
            // Only table mode has counts; in PDF mode the label is cleared.
            if (ShowType == "2")
            {
                
                int invalidCount = 0;
                int totalCount = 0;
                // Rows with FF "-1" count as invalid and turn pink; every other row, including the
                // mapping row whose FF CheckData blanks, counts toward the total and turns white.
                for (int i = 0; i < dataGridView1.Rows.Count; i++)
                {
                    string ff =((DataRowView)dataGridView1.Rows[i].DataBoundItem)["FF"].ToString();//每一行FF的结果
                    if (ff == "-1")
                    {
                        invalidCount += 1;
                        dataGridView1.Rows[i].DefaultCellStyle.BackColor = Color.Pink;
                    }
                    else
                    {
                        totalCount += 1;
                        dataGridView1.Rows[i].DefaultCellStyle.BackColor = Color.White;
                    }
                        
                }
                // Column 0 is the class column, so mapping checks start at 1; a mapping value of
                // "0" marks the column unmapped and paints its header pink.
                for (int i = 1; i < dataGridView1.Columns.Count; i++)
                {
                    string mapping = dataGridView1.Rows[0].Cells[i].Value.ToString();
                    if (mapping == "0")
                    {
                        dataGridView1.Columns[i].HeaderCell.Style.BackColor = Color.Pink;
                    }
                    else
                    {
                        dataGridView1.Columns[i].HeaderCell.Style.BackColor = Color.White;
                    }
                }
                lblInfo.Text = "记录总条数：" + totalCount + "，其中" + invalidCount + "条无效行"; ;//lblinfo显示
            }
            else
                lblInfo.Text = "";
        }

        /// <summary>
        /// 数据审核
        /// </summary>
        /// <param name="dt"></param>
        public virtual void CheckData(DataTable dt)
        {
            // Values are read once from row 0 of tableInfo; ProjectType, savetable and, for some
            // tables, where choose a branch below. Column positions come either from GetColIndex,
            // which follows the mapping row, or directly from HeaderTbl's Col, which reads sheet
            // column F{Col} whatever the mapping row says.
            int StartField = int.Parse(tableInfo[0]["StartField"].ToString());//获取数据集第一个字段
            string ListText = tableInfo[0]["ListText"].ToString();
            string ListLb = tableInfo[0]["ListLb"].ToString();
            string savetable = tableInfo[0]["SaveDateTable"].ToString();
            string tablename = tableInfo[0]["TableName"].ToString();
            string where = tableInfo[0]["Where"].ToString();
            // FF was added with Columns.Add(name), so it is a string column and the numbers
            // written below are stored as text; -1 therefore reads back as "-1", which
            // ShowCalcInfo and the cell handler compare against.
            if (ProjectType == "1")//工程量清单
            {
                if (savetable == "PingBiao_ZB_QingDanItem" || savetable == "PingBiao_TB_QingDanItem")
                {

                    // GetColIndex returns 0 for a header that is absent or unmapped, so the branch
                    // only runs when all four columns were found.
                    int i_xh = GetColIndex("序号", dt);
                    int i_xm = GetColIndex("项目编码", dt);
                    int i_xmms = GetColIndex("项目特征描述", dt);
                    int i_xmmc = GetColIndex("清单项目名称", dt);
                    if (i_xh > 0 && i_xm > 0 && i_xmms > 0 && i_xmmc > 0)
                    {

                        string rowNo = "";
                        #region 行号
                        // Row 0 is the mapping row, so the loop starts at 1. Rows with number and
                        // code but no description get 3 when the name contains "措施", else 1;
                        // otherwise a code of length 10, or one containing "B" in either case or
                        // "补", gives 2; anything else is -1.
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + i_xh].ToString();
                            string xmms = dt.Rows[i]["F" + i_xmms].ToString();
                            string xmmc = dt.Rows[i]["F" + i_xmmc].ToString();
                            string xm = dt.Rows[i]["F" + i_xm].ToString();
                            if ((xh!=""&&xm!="")&& xmms == "")
                            {
                                if (xmmc.Contains("措施"))
                                {
                                    dt.Rows[i]["FF"] = 3;
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = 1;
                                }
                            }
                            else if (xm.Length == 10 || xm.ToUpper().Contains("B") || xm.Contains("补"))
                            {
                                dt.Rows[i]["FF"] = 2;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                        #endregion
                    }
                }
                else if (savetable == "PingBiao_ZB_MeasureItem_Main" || savetable == "PingBiao_TB_Csxm1Mx")
                {
                    int Col = -1;

                    Col = GetColIndex("项目编码", dt);
                    int j = GetColIndex("序号", dt);
                    // Code and number both present, with the code not the header word "名称", gives
                    // 1; a code without a number gives 2; anything else is -1.
                    if (Col > 0 && j > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + Col].ToString().Trim();
                            string rowNo = dt.Rows[i]["F" + j].ToString().Trim();
                            if (!string.IsNullOrEmpty(xmmc) && !string.IsNullOrEmpty(rowNo) && xmmc != "名称")
                            {
                                dt.Rows[i]["FF"] = 1;
                            }
                            else if (string.IsNullOrEmpty(rowNo) && !string.IsNullOrEmpty(xmmc))
                            {
                                dt.Rows[i]["FF"] = 2;

                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (savetable == "PingBiao_TB_FbrgyclMx" || savetable == "PingBiao_TB_Resource" || savetable == "PingBiao_ZB_JiaGongCL")
                {
                    int Col = -1;
                    // The first header, in view order, whose name contains "材料" supplies Col, and
                    // the text of F{Col - 1} is also read when Col is above 0. For
                    // PingBiao_ZB_JiaGongCL the dedicated block further down overwrites every FF
                    // set here, and for PingBiao_TB_FbrgyclMx a later copy of this rule runs again
                    // from row 0.
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "材料名称" || HeaderTbl[i]["CellName"].ToString().Contains("材料"))
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    if (Col > -1)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + Col].ToString().Replace(" ", "");
                            string xmmc1 = "";
                            if (Col > 0) xmmc1 = dt.Rows[i]["F" + (Col - 1)].ToString().Replace(" ", "");
                            if (!string.IsNullOrEmpty(xmmc) && !string.IsNullOrEmpty(xmmc1))
                            {
                                if (xmmc.Contains("合计"))
                                {
                                    dt.Rows[i]["FF"] = -1;
                                }
                                // A non-blank pair ends as 0 unless its name contains "合计".
                                else dt.Rows[i]["FF"] = 0;
                            }
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (savetable == "PingBiao_ZB_MeasureItem" || savetable == "PingBiao_TB_MeasureItem")
                {
                    int Col = -1;
                    // A non-empty name free of "计", "投标人" and "新点" marks the row 1; blank or
                    // matching names give -1.
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "项目名称")
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    if (Col > -1)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString().Trim();
                            if (Text.Length >0 &&
                                !Text.Contains("计") &&
                                !Text.Contains("投标人")
                                && !Text.Contains("新点"))
                            {
                                dt.Rows[i]["FF"] = 1;
                            }

                            else dt.Rows[i]["FF"] = -1;

                        }
                    }
                }
                else if (savetable == "PingBiao_ZB_OtherItem" || savetable == "PingBiao_TB_OtherItem")
                {
                    // Rows need both a name and a number other than the header word "序号" before
                    // any name test applies.
                    int i_xh = -1;
                    i_xh = GetColIndex("序号", dt);
                    int i_xm = GetColIndex("清单项目名称", dt);
                    if (i_xh > 0 && i_xm > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + i_xm].ToString();
                            string xh = dt.Rows[i]["F" + i_xh].ToString();
                            if (xmmc != "" && xh != "" && xh != "序号")
                            {
                                // The first Contains that matches decides. A name containing a
                                // "明细" form takes the detail branch, not the total one.
                                if (xmmc.Contains("其他"))
                                {
                                    dt.Rows[i]["FF"] = "0";
                                }
                                else if (xmmc.Contains("暂列金额") && !xmmc.Contains("暂列金额明细"))
                                {
                                    dt.Rows[i]["FF"] = "1";
                                }
                                else if (xmmc.Contains("暂列金额明细"))
                                {
                                    dt.Rows[i]["FF"] = "1.1";
                                }
                                else if (xmmc.Contains("专业工程暂估价") && !xmmc.Contains("专业工程暂估价明细"))
                                {
                                    dt.Rows[i]["FF"] = "2";
                                }
                                else if (xmmc.Contains("专业工程暂估价明细"))
                                {
                                    dt.Rows[i]["FF"] = "2.1";
                                }
                                else if (xmmc.Contains("计日工") && !xmmc.Contains("计日工明细"))
                                {
                                    dt.Rows[i]["FF"] = "3";
                                }
                                else if (xmmc.Contains("计日工明细"))
                                {
                                    dt.Rows[i]["FF"] = "3.1";
                                }
                                else if (xmmc.Contains("总承包服务费") && !xmmc.Contains("总承包服务费明细"))
                                {
                                    dt.Rows[i]["FF"] = "4";
                                }
                                else if (xmmc.Contains("总承包服务费明细"))
                                {
                                    dt.Rows[i]["FF"] = "4.1";
                                }
                                else if (xh.Replace(" ", "").Contains("合计"))
                                {
                                    dt.Rows[i]["FF"] = "5";
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = 0;
                                }
                            }
                            else
                            {
                                dt.Rows[i]["FF"] = -1;
                            }


                        }
                    }
                }
                // From here the tests are separate if statements rather than one chain, so a table
                // name matched above can be matched again below and have its FF values
                // overwritten.
                if (savetable == "PingBiao_ZB_ZanLieJEMX" || savetable == "PingBiao_TB_ZanLieJEMX")
                {
                    int Col = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "项目名称")
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    if (Col > -1)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString().Trim();
                            // Any non-empty name except exactly "合计" is a detail row (1).
                            if (Text.Length > 0 &&
                                Text != "合计")
                            {
                                dt.Rows[i]["FF"] = 1;
                            }

                            else dt.Rows[i]["FF"] = -1;

                        }
                    }
                }
                // Rows with number and name, neither being the header or total word, are 1; rows
                // with only a name are 3 if it contains "合计", else 2. This loop starts at row 0;
                // CheckData blanks row 0's FF at the end.
                if (savetable == "PingBiao_TB_TsxmzgMx" || savetable == "PingBiao_ZB_TsxmzgMx")
                {
                    int i_mc = -1;
                    i_mc = GetColIndex("名称", dt);
                    int i_xh = GetColIndex("序号", dt);
                    if (i_mc > 0 && i_xh > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + i_mc].ToString().Replace(" ", "");
                            string xh = dt.Rows[i]["F" + i_xh].ToString().Replace(" ", "");
                            if (xh != "" && xmmc != "" && xmmc.Replace(" ", "") != "合计" && xh != "序号")
                            {
                                dt.Rows[i]["FF"] = 1;
                            }
                            else if (xh == "" && xmmc != "")
                            {
                                if (xmmc.Replace(" ", "").Contains("合计"))
                                {
                                    dt.Rows[i]["FF"] = 3;
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = 2;
                                }
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }

                }
                if (savetable == "PingBiao_ZB_CaiLiaoZGMX" || savetable == "PingBiao_TB_CaiLiaoZGMX")
                {
                    int Col = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        // The name column is found by an exact match against three header
                        // spellings; any non-empty trimmed value then marks the row 1.
                        if (HeaderTbl[i]["CellName"].ToString() == "材料名称" || HeaderTbl[i]["CellName"].ToString() == "材料名称、规格、型号" || HeaderTbl[i]["CellName"].ToString() == "材料(工程设备)名称、规格、型号")
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    if (Col > -1)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString().Trim();
                            if (Text.Length > 0)
                            {
                                dt.Rows[i]["FF"] = 1;
                            }
                            else dt.Rows[i]["FF"] = -1;

                        }
                    }
                }
                if (savetable == "PingBiao_ZB_ZhuanYeGCZGJ" || savetable == "PingBiao_TB_ZhuanYeGCZGJMX")
                {
                    int Col = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        // Col comes from whichever of "序号" or "工程名称" appears first in HeaderTbl;
                        // values containing "计" or "新点" are excluded.
                        if (HeaderTbl[i]["CellName"].ToString() == "序号" || HeaderTbl[i]["CellName"].ToString() == "工程名称")
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    if (Col > -1)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString().Trim();
                            if (Text.Length > 0 &&
                                !Text.Contains("计")
                                && !Text.Contains("新点"))
                            {
                                dt.Rows[i]["FF"] = 1;
                            }

                            else dt.Rows[i]["FF"] = -1;

                        }
                    }
                }

                if (savetable == "PingBiao_ZB_JiRiGMX" || savetable == "PingBiao_TB_JiRiGMX")
                {
                    int Col = -1;
                    int Colbh = -1;
                    // The first header named "项目名称" or "编号" sets Col and every later match sets
                    // Colbh, so with three matches Colbh holds the last.
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "项目名称" || HeaderTbl[i]["CellName"].ToString() == "编号")
                        {
                            if (Col < 0)
                            {
                                Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            }
                            else Colbh = int.Parse(HeaderTbl[i]["Col"].ToString());
                        }
                    }
                    if (Col > -1)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString().Trim();
                            string Text2 = Text.Replace(" ", "");
                            // Exact category words and exact subtotals are tested before the
                            // Contains checks, so "人工小计" yields 11 rather than 1. Text2 has inner
                            // spaces removed, so "人工 小计" also yields 11.
                            if (Text.Length > 0)
                            {
                                if (Text == "人工") dt.Rows[i]["FF"] = 4;
                                else if (Text == "材料") dt.Rows[i]["FF"] = 5;
                                else if (Text == "施工机械") dt.Rows[i]["FF"] = 6;
                                else if (Text == "其他类别") dt.Rows[i]["FF"] = 7;
                                else if (Text == "人工小计" || Text2 == "人工小计") dt.Rows[i]["FF"] = 11;
                                else if (Text == "材料小计" || Text2 == "材料小计") dt.Rows[i]["FF"] = 8;
                                else if (Text == "施工机械小计" || Text2 == "施工机械小计") dt.Rows[i]["FF"] = 9;
                                else if (Text == "合计" || Text == "总计") dt.Rows[i]["FF"] = 13;
                                else if (Text.Contains("人工")) dt.Rows[i]["FF"] = 1;
                                else if (Text.Contains("材料")) dt.Rows[i]["FF"] = 2;
                                else if (Text.Contains("机械")) dt.Rows[i]["FF"] = 3;
                                else if (Text.Contains("其他类别")) dt.Rows[i]["FF"] = 11;
                                else dt.Rows[i]["FF"] = -1;
                            }
                            else dt.Rows[i]["FF"] = -1;

                        }
                    }
                    // The second column can only overwrite a class when its text matches one of
                    // the same rules; an unmatched value keeps the class from the first pass, and
                    // a blank value after an earlier -1 stays -1.
                    if (Colbh > -1)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Colbh].ToString().Trim();
                            string Text2 = Text.Replace(" ", "");
                            if (Text.Length > 0||dt.Rows[i]["FF"].ToString()!="-1")
                            {
                                if (Text == "人工") dt.Rows[i]["FF"] = 4;
                                else if (Text == "材料") dt.Rows[i]["FF"] = 5;
                                else if (Text == "施工机械") dt.Rows[i]["FF"] = 6;
                                else if (Text == "其他类别") dt.Rows[i]["FF"] = 7;
                                else if (Text == "人工小计" || Text2 == "人工小计") dt.Rows[i]["FF"] = 11;
                                else if (Text == "材料小计" || Text2 == "材料小计") dt.Rows[i]["FF"] = 8;
                                else if (Text == "施工机械小计" || Text2 == "施工机械小计") dt.Rows[i]["FF"] = 9;
                                else if (Text == "合计" || Text == "总计") dt.Rows[i]["FF"] = 13;
                                else if (Text.Contains("人工")) dt.Rows[i]["FF"] = 1;
                                else if (Text.Contains("材料")) dt.Rows[i]["FF"] = 2;
                                else if (Text.Contains("机械")) dt.Rows[i]["FF"] = 3;
                                else if (Text.Contains("其他类别")) dt.Rows[i]["FF"] = 11;
                                else
                                {
                                    if (dt.Rows[i]["FF"].ToString() == "-1")
                                    {
                                        dt.Rows[i]["FF"] = -1;
                                    }
                                }
                            }
                            else dt.Rows[i]["FF"] = -1;

                        }
                    }
                }
                if (savetable == "PingBiao_ZB_ZongChengBFWFMX" || savetable == "PingBiao_TB_ZongChengBFWFMX")
                {
                    int Col = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "项目名称")
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    // Col2 locates the "序号" column; a row is 1 only when both the name and the
                    // number, spaces removed, are non-empty.
                    int Col2 = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "序号")
                        {
                            Col2 = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "项目名称")
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }

                    if (Col > -1)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString().Trim();
                            string Text2 = dt.Rows[i]["F" + Col2].ToString().Trim();
                            
                            Text = Text.Replace(" ", "");
                            Text2 = Text2.Replace(" ", "");
                            if (Text.Length > 0 && Text2.Length > 0)
                            {
                                dt.Rows[i]["FF"] = 1;
                            }
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                } 
                // These tables are classified from ListText and ListLb through checklist, using
                // the "项目名称" column.
                if (savetable == "PingBiao_TB_FeiYongWj"||savetable== "PingBiao_Eval_GuiFeiProjectSet"||savetable == "PingBiao_ZB_FeiYongWj")
                {
                    int Col = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "项目名称")
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    if (Col > -1)
                    {
                        checklist(dt, ListText, ListLb, Col);
                    }
                }
                if (savetable=="PingBiao_ZB_CbrZyClMxZjxx" ||
                    savetable=="PingBiao_ZB_CbrgyclMx" ||
                    savetable=="PingBiao_TB_CbrZyClMxZjxx" ||
                    savetable=="PingBiao_TB_CbrgyclMx")
                {
                    int Col = -1;
                    // This search starts from the second HeaderTbl entry; a row is 1 when both the
                    // number and "名称、规格、型号" values, spaces removed, are non-empty.
                    HeaderTbl.RowFilter = ""; for (int i = 1; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "序号")
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    int Cola = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 1; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "名称、规格、型号")
                        {
                            Cola = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    
                    if (Col > -1)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString().Replace(" ", "");
                            string Text1 = dt.Rows[i]["F" + Cola].ToString().Replace(" ", "");
                            
                            if (!string.IsNullOrEmpty(Text)&&!string.IsNullOrEmpty( Text1))
                            {
                                dt.Rows[i]["FF"] = 1;
                            }
                            else
                            {
                                dt.Rows[i]["FF"] = -1;
                            }

                        }
                    }
                }
                // This if starts a new chain: the else-if branches below run only when savetable
                // is not PingBiao_ZB_JiaGongCL, whose rows get 1 for any material name here.
                if (savetable == "PingBiao_ZB_JiaGongCL")
                {
                    int Col = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "材料名称")
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    if (Col > -1)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString().Replace(" ", "");
                            if (!string.IsNullOrEmpty(Text))
                               
                                dt.Rows[i]["FF"] = 1;
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (savetable == "PingBiao_TB_FywjMx")
                {
                    // Keyword order decides the class, so "分类分项工程" is tested before "建筑工程" and a
                    // summary line naming both gets "1".
                    int kc = GetColIndex("汇总内容", dt);
                    int ks = GetColIndex("序号", dt);
                    if (kc > 0 && ks > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + kc].ToString();
                            if (Text != "")
                            {
                                if (Text.Contains("分类分项工程"))
                                {
                                    dt.Rows[i]["FF"] = "1";
                                }
                                else if (Text.Contains("建筑工程"))
                                {
                                    dt.Rows[i]["FF"] = "1.1";
                                }
                                else if (Text.Contains("安装工程工程"))
                                {
                                    dt.Rows[i]["FF"] = "1.2";
                                }//措施项目
                                else if (Text.Contains("措施项目"))
                                {
                                    dt.Rows[i]["FF"] = "2";
                                }
                                else if (Text.Contains("其他项目费"))
                                {
                                    dt.Rows[i]["FF"] = "3";
                                }
                                else if (Text.Contains("零星工作项目"))
                                {
                                    dt.Rows[i]["FF"] = "4";
                                }
                                else if (Text.Contains("税金"))
                                {
                                    dt.Rows[i]["FF"] = "5";
                                }
                                else if (Text.Contains("工程造价"))
                                {
                                    dt.Rows[i]["FF"] = "6";
                                }
                                else if (Text.Contains("其他费用（在工程造价内）"))
                                {
                                    dt.Rows[i]["FF"] = "7";
                                }
                                else if (Text.Contains("其他费用（不在工程造价内）"))
                                {
                                    dt.Rows[i]["FF"] = "8";
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = -1;
                                }
                            }
                            else
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                        }
                    }
                }
                else if (savetable == "PingBiao_TB_FbrgyclMx" || savetable == "PingBiao_TB_Resource" || savetable == "PingBiao_ZB_JiaGongCL")
                {
                    // For PingBiao_TB_FbrgyclMx this repeats the rule from the first chain, but
                    // from row 0, replacing the values written earlier.
                    int Col = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString() == "材料名称" || HeaderTbl[i]["CellName"].ToString().Contains("材料"))
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    if (Col > -1)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + Col].ToString().Replace(" ", "");
                            string xmmc1 = "";
                            if (Col >0) xmmc1 = dt.Rows[i]["F" + (Col - 1)].ToString().Replace(" ", "");
                            if (!string.IsNullOrEmpty(xmmc)&&!string.IsNullOrEmpty(xmmc1))
                            {
                                if (xmmc.Contains("合计"))
                                {
                                    dt.Rows[i]["FF"] = -1;
                                }
                                else dt.Rows[i]["FF"] = 0;
                            }
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (savetable == "PingBiao_ZB_ZbgyclMx" ||savetable== "PingBiao_TB_ZyclsbMx")
                {
                    // The first header containing "序号" sets Col; when Col - 1 is above 0 that
                    // column's text is put in front, so a row is 1 when either has text and the
                    // joined text lacks "合计".
                    int Col = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString().Contains("序号"))
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    if (Col > -1)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + Col].ToString().Replace(" ", "");
                            if (Col - 1 > 0) xmmc = dt.Rows[i]["F" + (Col - 1)].ToString().Replace(" ", "") + xmmc;
                            if (!string.IsNullOrEmpty(xmmc) && !xmmc.Contains("合计"))
                                dt.Rows[i]["FF"] = 1;
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                // Rows with a sub-item name other than the header word get 2 when they carry a
                // quota number and 1 when they do not.
                if (savetable == "PingBiao_TB_QingDanItemDEZJ")
                {
                    int Col = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString().Contains("定额编号"))
                        {
                            Col = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    int Col2 = -1;
                    HeaderTbl.RowFilter = ""; for (int i = 0; i < HeaderTbl.Count; i++)
                    {
                        if (HeaderTbl[i]["CellName"].ToString().Contains("子目名称"))
                        {
                            Col2 = int.Parse(HeaderTbl[i]["Col"].ToString());
                            break;
                        }
                    }
                    if (Col > -1)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + Col].ToString().Replace(" ", "");
                            string xmmc2 = dt.Rows[i]["F" + Col2].ToString().Replace(" ", "");
                            if (!string.IsNullOrEmpty(xmmc2) && xmmc2 != "子目名称")
                                if (xmmc == "")
                                    dt.Rows[i]["FF"] = 1;
                                else
                                    dt.Rows[i]["FF"] = 2;
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
            }
            else if (ProjectType == "2")
            {
                #region 招标文件开始
                if (savetable == "PingBiao_ZB_QingDanItem_BiaoTi"|| savetable == "PingBiao_TB_QdFb")
                {
                    int i_xh = -1;
                    i_xh = GetColIndex("章次", dt);
                    // The region code read here is ConvertContext's DQInfo, not this form's DQInfo
                    // property; codes "13", "97" and "30" use the "科目名称" column instead of "章次".
                    if (GalneNix.Bizlogic.ConvertContext.Instance.DQInfo == "13" || GalneNix.Bizlogic.ConvertContext.Instance.DQInfo == "97" || GalneNix.Bizlogic.ConvertContext.Instance.DQInfo == "30")
                    {
                        i_xh = GetColIndex("科目名称", dt);
                    }
                    if (i_xh > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + i_xh].ToString();
                            if (!string.IsNullOrEmpty(xh))
                            {
                                // Tests run in order: chapter totals A, provisional totals B or C
                                // depending on "减去", day-work total D, "暂列金额" E, "投标报价" Z, other
                                // text 0; blank cells are -1.
                                if (xh.Contains("第") && xh.Contains("章") && xh.Contains("合计"))
                                {
                                    dt.Rows[i]["FF"] = "A";
                                }
                                else if (xh.Contains("暂估价合计") && !xh.Contains("减去"))
                                {
                                    dt.Rows[i]["FF"] = "B";
                                }
                                else if (xh.Contains("暂估价合计" ) && xh.Contains("减去"))
                                {
                                    dt.Rows[i]["FF"] = "C";
                                }
                                else if (xh.Contains("计日工合计"))
                                {
                                    dt.Rows[i]["FF"] = "D";
                                }
                                else if (xh.Contains("暂列金额"))
                                {
                                    dt.Rows[i]["FF"] = "E";
                                }
                                else if (xh.Contains("投标报价"))
                                {
                                    dt.Rows[i]["FF"] = "Z";
                                }
                                else
                                    dt.Rows[i]["FF"] = 0;
                            }
                            else
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                        }
                    }
                }
                else if ((savetable == "PingBiao_ZB_QingDanItem" || savetable == "PingBiao_TB_QingDanItem") && where == "Xmbm='tb1'")
                {//清单项目主体
                    #region 清单项目
                    // Parent links are built top to bottom. A row with a number but no name is a
                    // heading (0) and its F1 becomes parent_bm2; a number starting with "-" marks
                    // a child (2) linked to the last item's F1; any other named row is an item (1)
                    // linked to the last heading's F1 and remembered as parent_bm. Example:
                    // heading H, item I, child C give I.Parent_Qdbm = H and C.Parent_Qdbm = I.
                    int i_zzh = -1; string parent_bm = ""; string parent_bm2 = "";
                    i_zzh = GetColIndex("子目号", dt);
                    int i_xh = -1;
                    i_xh = GetColIndex("子目名称", dt);
                    // The column is added only when missing because CheckData runs again on the
                    // same table after each mapping edit.
                    if (!dt.Columns.Contains("Parent_Qdbm")) dt.Columns.Add("Parent_Qdbm");
                    if (i_zzh > 0 && i_xh > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + i_zzh].ToString();

                            string xm = dt.Rows[i]["F" + i_xh].ToString();
                            if (!string.IsNullOrEmpty(xh))
                            {
                                if (!xh.Contains("合计") && xh != "子目号")
                                {
                                    if (string.IsNullOrEmpty(xm))
                                    {
                                        dt.Rows[i]["FF"] = 0;
                                        parent_bm2 = dt.Rows[i]["F1"].ToString();
                                    }
                                    else
                                    {
                                        // xh is non-empty here, so Substring(0, 1) cannot throw.
                                        if (xh.Substring(0, 1) == "-")
                                        {
                                            dt.Rows[i]["FF"] = 2;
                                            dt.Rows[i]["Parent_Qdbm"] = parent_bm;
                                        }
                                        else
                                        {
                                            dt.Rows[i]["FF"] = 1;
                                            parent_bm = dt.Rows[i]["F1"].ToString();
                                            dt.Rows[i]["Parent_Qdbm"] = parent_bm2;
                                        }
                                    }
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = -1;
                                }

                            }
                            else
                            {
                                dt.Rows[i]["FF"] = -1;
                            }

                        }
                    }
                    #endregion
                }
                else if ((savetable == "PingBiao_ZB_QingDanItem" || savetable == "PingBiao_TB_QingDanItem") && where == "Xmbm='ZY'")
                {
                    #region 专业工程
                    int i_zzh = -1;
                    i_zzh = GetColIndex("序号", dt);
                    int i_xh = -1;
                    i_xh = GetColIndex("专业工程名称", dt);
                    if (i_zzh > 0 && i_xh > 0)
                    {

                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + i_zzh].ToString();

                            string xm = dt.Rows[i]["F" + i_xh].ToString();
                            // Total and header rows are -1; any other row needs both number and
                            // name to be 1.
                            if (xh.Contains("合计"))
                                dt.Rows[i]["FF"] = -1;
                            else if (xh == "序号")
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(xh) && !string.IsNullOrEmpty(xm))
                                {
                                    dt.Rows[i]["FF"] = 1;
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = -1;
                                }
                            }
                        }
                    }
                    #endregion
                }
                else if (savetable == "PingBiao_ZB_JiRiGMX" || savetable == "PingBiao_TB_JiRiGMX")
                {
                    #region 计日工
                    int i_zzh = -1;
                    i_zzh = GetColIndex("编号", dt);
                    int i_xh = -1;
                    i_xh = GetColIndex("子目名称", dt);
                    if (i_zzh > 0 && i_xh > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + i_zzh].ToString();
                            string xm1 = dt.Rows[i]["F" + i_xh].ToString();
                            // The class depends on the table name, not the row: a row with number
                            // and name is 1, 2 or 3 when TableName contains "劳务", "材料" or "机械",
                            // tested in that order.
                            if (tablename.Contains("劳务")&&!string.IsNullOrEmpty(xh)&&!string.IsNullOrEmpty(xm1))
                            {
                                dt.Rows[i]["FF"] = 1;
                            }
                            else if (tablename.Contains("材料")&&!string.IsNullOrEmpty(xh)&&!string.IsNullOrEmpty(xm1))
                            {
                                dt.Rows[i]["FF"] = 2;
                            }else if (tablename.Contains("机械") && !string.IsNullOrEmpty(xh) && !string.IsNullOrEmpty(xm1))
                            {
                                dt.Rows[i]["FF"] = 3;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                           
                        }
                    }
                    #endregion
                }
                else if (savetable == "PingBiao_ZB_JiaGongCL" || savetable == "PingBiao_TB_FbrgyclMx")
                {
                    #region 甲供材料
                    int Col = -1;
                    // Any row with a material name is 1, from row 0; the mapping row's value is
                    // blanked at the end.
                    Col = GetColIndex("材料名称", dt);
                    if (Col > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString();
                            if (!string.IsNullOrEmpty(Text))

                                dt.Rows[i]["FF"] = 1;
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                    #endregion
                }
                else if (savetable == "PingBiao_ZB_ZhuanYeGCZGJ" || savetable == "PingBiao_TB_ZhuanYeGCZGJMX")
                {
                    #region 专业工程暂估价
                    int Col = -1;
                    Col = GetColIndex("子目名称", dt);
                    if (Col > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString();
                            if (!string.IsNullOrEmpty(Text))

                                dt.Rows[i]["FF"] = 1;
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                    #endregion
                }
                else if ((savetable == "PingBiao_ZB_RcjhzMx" || savetable == "PingBiao_TB_RcjhzMx") && where =="Pblb='CL'")
                {
                    #region 材料人材机汇总表格
                    // Material summaries: every row with a name is 2.
                    int Col = -1;
                    Col = GetColIndex("名称", dt);
                    if (Col > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString();
                            if (!string.IsNullOrEmpty(Text))

                                dt.Rows[i]["FF"] = 2;
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                    #endregion
                }else if ((savetable == "PingBiao_ZB_RcjhzMx" || savetable == "PingBiao_TB_RcjhzMx") && where == "Pblb='RCJ'")
                {
                    #region 材料人材机汇总表格
                    int Col = -1;
                    int Col1 = -1;
                    Col = GetColIndex("名称", dt);
                    Col1 = GetColIndex("单位", dt);
                    // The unit decides first ("工日" gives 1, "台班" gives 3), then the name (concrete
                    // gives 4, "设备暂估价" gives 5), else 2; rows missing name or unit are -1.
                    if (Col > 0 && Col1 > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString();
                            string Text2 = dt.Rows[i]["F" + Col1].ToString();
                            if (!string.IsNullOrEmpty(Text)&&!string.IsNullOrEmpty(Text2))
                            {
                                if (Text2.Contains("工日"))
                                {
                                    dt.Rows[i]["FF"] = 1;
                                }
                                else if (Text2.Contains("台班"))
                                {
                                    dt.Rows[i]["FF"] = 3;
                                }
                                else if (Text.Contains("砼") || Text.Contains("混凝土"))
                                {
                                    dt.Rows[i]["FF"] = 4;
                                }
                                else if (Text.Contains("设备暂估价")){
                                    dt.Rows[i]["FF"] = 5;
                                }
                                else
                                    dt.Rows[i]["FF"] = 2;
                            }
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                    #endregion
                }else if ((savetable == "PingBiao_ZB_RcjhzMx" || savetable == "PingBiao_TB_RcjhzMx") && where == "Pblb='GC'")
                {
                    #region 材料人材机汇总表格
                    int Col = -1;
                    // Equipment summaries: every row with a name is 5.
                    Col = GetColIndex("名称", dt);
                    if (Col > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string Text = dt.Rows[i]["F" + Col].ToString();
                            if (!string.IsNullOrEmpty(Text))

                                dt.Rows[i]["FF"] = 5;
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                    #endregion
                }
                #endregion
            }
            #region 投标文件
            else if (ProjectType == "3")
            {
                // Rows need both number and name; keywords are tested in order, so "合计" is checked
                // only after the cost-type words, and a row without a number still gets "6" when
                // its name contains "合计".
                if (savetable == "PingBiao_TB_FywjMx")
                {
                    int ks = GetColIndex("序号", dt);
                    int kc = GetColIndex("工程项目名称", dt);
                    if (ks > 0 && kc > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xl = dt.Rows[i]["F" + ks].ToString();
                            string kcc = dt.Rows[i]["F" + kc].ToString();
                            if (xl != "" && kcc != "")
                            {
                                #region 清单判断
                                if (kcc.Contains("分类分项"))
                                {
                                    dt.Rows[i]["FF"] = "1";
                                }
                                else if (kcc.Contains("措施"))
                                {
                                    dt.Rows[i]["FF"] = "2";
                                }
                                else if (kcc.Contains("其他"))
                                {
                                    dt.Rows[i]["FF"] = "3";
                                }
                                else if (kcc.Contains("零星"))
                                {
                                    dt.Rows[i]["FF"] = "4";
                                }
                                else if (kcc.Contains("税金"))
                                {
                                    dt.Rows[i]["FF"] = "5";
                                }
                                else if (kcc.Contains("合计"))
                                {
                                    dt.Rows[i]["FF"] = "6";
                                }
                                else if (kcc.Contains("建筑工程"))
                                {
                                    dt.Rows[i]["FF"] = "1.1";
                                }
                                else if (kcc.Contains("安装工程"))
                                {
                                    dt.Rows[i]["FF"] = "1.2";
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = "8";
                                }
                                #endregion
                            }
                            else
                            {
                                if (kcc.Contains("合计"))
                                {
                                    dt.Rows[i]["FF"] = "6";
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = -1;
                                }
                            }
                        }
                    }
                }
                else if (savetable == "PingBiao_TB_QingDanItem" ||
                    savetable == "PingBiao_TB_QingDanItemDEZJ" ||
                    savetable == "PingBiao_TB_Csxm1Mx" ||
                    savetable == "PingBiao_TB_OtherItem" ||
                    savetable == "PingBiao_TB_GCDJHZ" ||
                    savetable == "PingBiao_ZB_QingDanItem" ||
                    savetable == "PingBiao_ZB_MeasureItem" ||
                    savetable == "PingBiao_ZB_OtherItem" ||
                    savetable == "PingBiao_ZB_ZbgyssMx" ||
                    savetable == "PingBiao_TB_ZbgyssMx"
                    )
                {
                 
                    // Shared rule for these bill tables: number and name both present, with the
                    // name not the header word, gives 1.
                    int ks = GetColIndex("序号", dt);
                    int kc = GetColIndex("项目名称", dt);
                    if (ks > 0 && kc > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xl = dt.Rows[i]["F" + ks].ToString();
                            string kcc = dt.Rows[i]["F" + kc].ToString();
                            if (!string.IsNullOrEmpty(xl) && !string.IsNullOrEmpty(kcc) && kcc != "项目名称")
                            {
                                #region 清单判断
                                dt.Rows[i]["FF"] = 1;
                                #endregion
                            }
                            else
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                        }
                    }
                }
                else if (savetable == "PingBiao_TB_LxgzMx" ||
                    savetable == "PingBiao_ZB_LxgzMx")
                {
                    int ks = GetColIndex("序号", dt);
                    int kc = GetColIndex("名称", dt);
                    // rggf remembers the category of the last "人工", "材料" or "机械" heading as 1, 2
                    // or 3, starting at 1. Headings get 7, 8 or 9, numbered detail rows get rggf,
                    // and unnumbered subtotal rows get 4, 5 or 6. Example: rows 人工, r1, 材料, r2
                    // give 7, 1, 8, 2.
                    int rggf = 1;
                    if (ks > 0 && kc > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xl = dt.Rows[i]["F" + ks].ToString();
                            string kcc = dt.Rows[i]["F" + kc].ToString();
                            if (kcc == "人工")
                            {
                                rggf = 1;
                                dt.Rows[i]["FF"] = 7;
                            }
                            else if (kcc == "材料")
                            {
                                rggf = 2;
                                dt.Rows[i]["FF"] = 8;
                            }
                            else if (kcc == "施工机械" || kcc == "机械")
                            {
                                rggf = 3;
                                dt.Rows[i]["FF"] = 9;
                            }
                            else if (!string.IsNullOrEmpty(xl) && !string.IsNullOrEmpty(kcc))
                            {
                                dt.Rows[i]["FF"] = rggf;
                            }
                            else if (string.IsNullOrEmpty(xl) && kcc.Contains("人工小计"))
                            {
                                dt.Rows[i]["FF"] = 4;
                            }
                            else if (string.IsNullOrEmpty(xl) && kcc.Contains("材料小计"))
                            {
                                dt.Rows[i]["FF"] = 5;
                            }
                            else if (string.IsNullOrEmpty(xl) && (kcc.Contains("施工机械小计") || kcc.Contains("机械小计")))
                            {
                                dt.Rows[i]["FF"] = 6;
                            }
                            else
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                        }
                    }
                }
                else if (savetable == "PingBiao_TB_Gcslbmx")
                {
                    int ks = GetColIndex("序号", dt);
                    int kc = GetColIndex("工程类别", dt);
                    if (ks > 0 && kc > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xl = dt.Rows[i]["F" + ks].ToString();
                            string kcc = dt.Rows[i]["F" + kc].ToString();
                            // Any category text other than "取费基础", on a row whose number is not
                            // the header word, gives 0.
                            if (kcc.Length > 0 && xl != "序号" && kcc != "取费基础")
                            {
                                dt.Rows[i]["FF"] = 0;
                            }
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (savetable == "PingBiao_TB_RcjhzMx")
                {
                    int ks = GetColIndex("序号", dt);
                    int kc = GetColIndex("材料名称", dt);
                    if (ks > 0 && kc > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xl = dt.Rows[i]["F" + ks].ToString();
                            string kcc = dt.Rows[i]["F" + kc].ToString();
                            // Rows with number and material name, the number not being the header
                            // word, get 0; the rest are -1.
                            if (xl.Length > 0 && kcc.Length > 0 && xl != "序号")
                            {
                                dt.Rows[i]["FF"] = 0;
                            }
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (savetable == "PingBiao_TB_SCHNTPHBCLF" ||
                    savetable == "PingBiao_TB_ZbgyclMx" ||
                    savetable == "PingBiao_TB_Zxcgzyclysjghz" ||
                    savetable == "PingBiao_ZB_Sgjxtsfhz" ||
                    savetable == "PingBiao_TB_Sgjxtsfhz" ||
                    savetable == "PingBiao_TB_GCDJJS" ||
                    savetable == "PingBiao_ZB_ZbgyclMx" ||
                    savetable == "PingBiao_ZB_JiaGongCL" ||
                    savetable == "PingBiao_TB_FbrgyclMx"
                    )
                {
                    int ks = GetColIndex("序号", dt);
                    int kc = GetColIndex("材料名称", dt);
                    if (ks > 0 && kc > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xl = dt.Rows[i]["F" + ks].ToString();
                            string kcc = dt.Rows[i]["F" + kc].ToString();
                            // The number counts only if Convert.ToDecimal accepts it after dots
                            // are removed; "1.2" becomes "12" and passes, while text or a blank
                            // fails. xl keeps the dot-free value for the check below.
                            bool sfszx = true;
                            try 
                            {
                                xl = xl.Replace(".", "");
                                Convert.ToDecimal(xl);
                                
                            }
                            catch
                            {
                                sfszx = false;
                            }
                            if (!string.IsNullOrEmpty(xl) && !string.IsNullOrEmpty(kcc)&& sfszx)
                            {
                                dt.Rows[i]["FF"] = 1;
                            }
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (savetable == "PingBiao_ZB_ZbgySbMx")
                {
                    int ks = GetColIndex("序号", dt);
                    int kc = GetColIndex("机械名称", dt);
                    if (ks > 0 && kc > 0)
                    {
                        for (int i = 0; i < dt.Rows.Count; i++)
                        {
                            string xl = dt.Rows[i]["F" + ks].ToString();
                            string kcc = dt.Rows[i]["F" + kc].ToString();
                            // Same numeric test as above, applied to the "机械名称" table.
                            bool sfszx = true;
                            try
                            {
                                xl = xl.Replace(".", "");
                                Convert.ToDecimal(xl);

                            }
                            catch
                            {
                                sfszx = false;
                            }
                            if (!string.IsNullOrEmpty(xl) && !string.IsNullOrEmpty(kcc) && sfszx)
                            {
                                dt.Rows[i]["FF"] = 1;
                            }
                            else dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
            }
            #endregion
            // Whatever a loop starting at row 0 wrote, the mapping row ends with a blank class.
            dt.Rows[0]["FF"] = "";
        }

        /// <summary>
        /// 非造价工程 费用文件检测用单
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="ListText"></param>
        /// <param name="ListLb"></param>
        /// <param name="j"></param>
        protected virtual void checklist(DataTable dt, string ListText, string ListLb, int j)
        {
            // Each ListText entry found in the row's text assigns the matching ListLb value, so
            // the last matching entry wins. Example: ListText "a,b", ListLb "5,6" and text "ab"
            // give 6. A row with no match gets 1 only while FF is blank; when CheckData runs again
            // on the same table, an existing value is kept.
            for (int i = 1; i < dt.Rows.Count; i++)
            {

                string Text = dt.Rows[i]["F" + j].ToString().Replace(" ", "");

                if (Text.Length > 0)
                {
                    string[] txt = ListText.Split(',');
                    string[] lb = ListLb.Split(',');
                    for (int p = 0; p < txt.Length; p++)
                    {
                        string lis = txt[p];
                        if (Text.Contains(lis))
                        {
                            dt.Rows[i]["FF"] = lb[p];
                        }
                    }
                    if (dt.Rows[i]["FF"].ToString() == "")
                    {
                        dt.Rows[i]["FF"] = 1;
                    }
                }
                else
                    dt.Rows[i]["FF"] = -1;

            }
        }
        /// <summary>
        /// 获取表头字段对应的 列号
        /// </summary>
        /// <param name="ColHeadName">字段</param>
        /// <param name="dt"></param>
        /// <returns></returns>
        public virtual int GetColIndex(string ColHeadName, DataTable dt)
        {
            // The filter covers header cells of every row and replaces whatever filter the caller
            // had set. The last header whose trimmed name contains ColHeadName wins, so a short
            // name such as "名称" can pick a longer header like "项目名称".
            HeaderTbl.RowFilter = "ShowLength>0";
            int Sortcol = 0; int Col = 0;
            foreach (DataRowView item in HeaderTbl)
            {
                string filter = item["CellName"].ToString().Trim();
                if (filter.Contains(ColHeadName))
                {
                    Sortcol = int.Parse(item["Col"].ToString());
                }
            }
            // The mapping row is then searched for that Col number and the result is the position
            // plus one; callers read "F" + result, which is column index i when columns are named
            // F1, F2 and so on. Example: Col 7 stored at index 2 returns 3. 0 means not found or
            // unmapped.
            for (int i = 0; i < dt.Columns.Count; i++)
            {
                if (dt.Rows[0][i].ToString() == Sortcol.ToString() && Sortcol != 0)
                {
                    Col = i + 1;
                }
            }
            return Col;
        }


        /// <summary>
        /// When true, btnImport_Click keeps the outcome in ImportInfo without showing a message
        /// box.
        /// </summary>
        public bool IsBatchImport { get; set; }
        public string ImportInfo { get; set; }

        /// <summary>
        /// 得到各文本框的值并保存
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void btnImport_Click(object sender, EventArgs e)
        {

            int i = 0;
            string err = "";
            int TableError = 0;
            string savetable = "";
            string guid = "";//表的编码归档号
            string where = "";
            string ColHeadCheck = tableInfo[0]["Check"].ToString();
            if (ShowType == "2")
            {
                #region 正常模式
                // The grid's data source still contains the mapping row and the FF column; it goes
                // to ImportTable together with the unfiltered table behind HeaderTbl.
                DataTable excelTable = dataGridView1.DataSource as DataTable;
                savetable = tableInfo[0]["SaveDateTable"].ToString();
                where = tableInfo[0]["where"].ToString();
                if (!string.IsNullOrEmpty(savetable))//存储表不为空
                {
                    // Existing rows for this unit are cleared before ImportTable writes new ones:
                    // by name when DanWeiGCNo is exactly "", by number otherwise.
                    if (DanWeiGCNo == "")//单位工程编号为""
                    {
                        ConvertContext.Instance.ClearDataxm(savetable, DanWeiGCName,where);
                    }
                    else
                    {
                        ConvertContext.Instance.ClearData(savetable, DanWeiGCNo,where);
                    }
                }
                // i is the imported row count; err and TableError are returned by ImportTable.
                i = ConvertContext.Instance.ImportTable(excelTable, HeaderTbl.Table, savetable, ConvertContext.Instance.BiaoDuanGuid, ConvertContext.Instance.DanWeiGuid, DanWeiGCNo, DanWeiGCName, out err, out TableError);
                #endregion
            }
            else
            { //pdf数据
           
                    // PDF mode imports from PDFPath using the table's own TableGuid from
                    // tableInfo.
                    savetable = tableInfo[0]["SaveDateTable"].ToString();
                    guid = tableInfo[0]["TableGuid"].ToString();
                    i = ConvertContext.Instance.ImportPDF(PDFPath, savetable, guid, ConvertContext.Instance.BiaoDuanGuid, ConvertContext.Instance.DanWeiGuid, DanWeiGCNo, DanWeiGCName, out err);
                }
            // A TableError above 0 shows a format warning, but the count message and the OK result
            // still follow.
            if (TableError > 0)
            {
                AlvorioWinLib.Common.MsgBox.ShowInformation("表格格式与规定报表格式不一致，请确认是否选择正确的表格进行导入！");
            }
            if (string.IsNullOrEmpty(err))
                ImportInfo = "成功导入" + i + "条数据！";
            else
                ImportInfo = "导入" + i + "条数据！但出错:" + err;
            if (!IsBatchImport) AlvorioWinLib.Common.MsgBox.ShowInformation(ImportInfo);
            // Setting DialogResult closes a modal dialog and makes ImportExcel return true.
            this.DialogResult = DialogResult.OK;
        }

        public virtual void panel1_Paint(object sender, PaintEventArgs e)
        {

        }

        public virtual void panHeader_Paint(object sender, PaintEventArgs e)
        {

        }

        public virtual void panBottom_Paint(object sender, PaintEventArgs e)
        {

        }

        public virtual void btnReload_Click(object sender, EventArgs e)
        {
            // Rereads the sheet currently selected in comboBox1 and rebuilds the grid the same way
            // InitForm does in table mode, without checking ShowType; a change to either copy
            // needs the same change in the other.
            FillData();

            // Old columns are removed before the class column and the text columns are recreated
            // for the new data source.
            dataGridView1.Columns.Clear();
            DataGridViewComboBoxColumn cbCol = new DataGridViewComboBoxColumn();
            System.Data.DataTable c = new System.Data.DataTable();
            c.Columns.Add("Key");
            c.Columns.Add("Value");

            string[] text = tableInfo[0]["ListText"].ToString().Split(',');
            string[] lb = tableInfo[0]["ListLb"].ToString().Split(',');
            for (int i = 0; i < text.Length; i++)
            {
                DataRow dr = c.NewRow();
                dr["Key"] = lb[i];
                dr["Value"] = text[i];
                c.Rows.Add(dr);
            }

            cbCol.DataPropertyName = "FF";
            cbCol.DisplayMember = "Value";
            cbCol.ValueMember = "Key";
            cbCol.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
            cbCol.Resizable = DataGridViewTriState.True;
            cbCol.SortMode = DataGridViewColumnSortMode.Automatic;
            cbCol.DisplayStyleForCurrentCellOnly = true;
            cbCol.DataSource = c;
            cbCol.Width = 120;
            cbCol.ReadOnly = false;
            cbowith = cbCol.Width;
            allwidth += cbCol.Width;
            dataGridView1.Columns.Add(cbCol);


            DataTable dt = (DataTable)dataGridView1.DataSource;
            foreach (DataColumn item in dt.Columns)
            {
                if (!IsInteger(item.ColumnName.ToString().Substring(1)))
                {
                    continue;
                }
                DataGridViewTextBoxColumn txtCol = new DataGridViewTextBoxColumn
                {
                    HeaderText = item.ColumnName.ToString(),
                    DataPropertyName = item.ColumnName.ToString(),
                    ReadOnly = true
                };

                txtCol.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
                txtCol.DefaultCellStyle.SelectionBackColor = Color.FromArgb(255, 255, 192);
                txtCol.DefaultCellStyle.SelectionForeColor = Color.Black;
                dataGridView1.Columns.Add(txtCol);
            }
            dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
            HeaderTbl.RowFilter = "Row=2 and ShowLength >0";


            DataTable dt1 = new DataTable();
            if (HeaderTbl.Count > 0)
            {
                dt1 = HeaderTbl.ToTable();

            }
            HeaderTbl.RowFilter = "Row=1 and ShowLength >0";
            HeaderTbl.Sort = "CellOrderNum";
            DataTable dt2 = HeaderTbl.ToTable();
            DataRow dttemp = dt2.NewRow();
            dttemp["CellName"] = "无效行";
            dttemp["Col"] = 0;
            dt2.Rows.InsertAt(dttemp, 0);
            DataView view = dt2.DefaultView;
            for (int i = 0; i < dt1.Rows.Count; i++)
            {
                int r1 = Convert.ToInt32(dt1.Rows[i]["Col"]);
                int r2 = Convert.ToInt32(dt1.Rows[i]["Colspan"]);
                string cellname = dt1.Rows[i]["CellName"].ToString();
                view.RowFilter = "Col>=" + r1 + " and Col<" + (r1 + r2);
                foreach (DataRowView item in view)
                {
                    item["CellName"] = cellname + "|" + item["CellName"];
                }
            }
            view.RowFilter = "";
            dt2 = view.ToTable();
            dataGridView1.Rows[0].Cells[0].Value = "";
            dataGridView1.Rows[0].Cells[0] = new DataGridViewTextBoxCell();
            dataGridView1.Rows[0].Cells[0].ReadOnly = true;
            for (int i = 1; i < dataGridView1.Columns.Count; i++)
            {
                DataGridViewComboBoxCell cbo = new DataGridViewComboBoxCell();
                cbo.DisplayStyle = DataGridViewComboBoxDisplayStyle.ComboBox;
                cbo.DisplayStyleForCurrentCellOnly = true;
                cbo.DataSource = dt2;
                cbo.DisplayMember = "CellName";
                cbo.ValueMember = "Col";
                DataGridViewCellStyle cellStylenew = new DataGridViewCellStyle();
                cellStylenew.Font = new Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
                cbo.Style.ApplyStyle(cellStylenew);
                cbo.DropDownWidth = 200;
                dataGridView1.Rows[0].Cells[i] = cbo;
                dataGridView1.Rows[0].Cells[i].ReadOnly = false;
            }
            // As in InitForm, classes are recomputed from the new mapping row and then counted and
            // coloured.
            CheckData((DataTable)dataGridView1.DataSource);


            ShowCalcInfo();
            dataGridView1.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.AllCellsExceptHeaders;
        }

        public virtual void epDataGridView1_CellValidated(object sender, DataGridViewCellEventArgs e)
        {
            // Counts and colours are refreshed after each validated cell edit.
            ShowCalcInfo();
        }

        private void dataGridView1_Scroll(object sender, ScrollEventArgs e)
        {

        }

        private void dataGridView1_Paint(object sender, PaintEventArgs e)
        {

        }

        private void dataGridView1_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // A change in column 0, the class, paints the row pink for "-1"; a change in any
            // column that is not "-1" in column 0 paints the row white.
            if (e.ColumnIndex == 0 && dataGridView1.Rows[e.RowIndex].Cells[0].Value.ToString() == "-1") 
            {

                dataGridView1.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.Pink;
            }
            else 
            {
                dataGridView1.Rows[e.RowIndex].DefaultCellStyle.BackColor = Color.White;
            }
            // A change in row 0 is a mapping change: CheckData reruns with the new column
            // positions, counts are refreshed, and the column's cells turn pink when it is now
            // unmapped (0), white otherwise.
            if (e.RowIndex == 0 && dataGridView1.Rows[0].Cells[e.ColumnIndex].Value.ToString() == "0") 
            {
                CheckData((DataTable)dataGridView1.DataSource);
                ShowCalcInfo();
                dataGridView1.Columns[e.ColumnIndex].DefaultCellStyle.BackColor = Color.Pink;
            }
            else if (e.RowIndex == 0 && dataGridView1.Rows[0].Cells[e.ColumnIndex].Value.ToString() != "0")
            {
                CheckData((DataTable)dataGridView1.DataSource);
                ShowCalcInfo();
                dataGridView1.Columns[e.ColumnIndex].DefaultCellStyle.BackColor = Color.White;
            }
        }

        /// <summary>
        /// 清理资源
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components container is disposed here; base.Dispose handles the
            // form and its controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要使用代码编辑器修改
        /// 此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExcelImport));
            this.btnImport = new Alvorio.CtlSkin.EpButton(this.components);
            this.btnReload = new Alvorio.CtlSkin.EpButton(this.components);
            this.comboBox1 = new System.Windows.Forms.ComboBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.lblInfo = new System.Windows.Forms.Label();
            this.dataGridView1 = new Alvorio.CtlSkin.EpDataGridView();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnImport
            // 
            this.btnImport.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnImport.BackColor = System.Drawing.Color.Transparent;
            this.btnImport.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnImport.DownBack = null;
            this.btnImport.Location = new System.Drawing.Point(1116, 14);
            this.btnImport.Margin = new System.Windows.Forms.Padding(4);
            this.btnImport.MouseBack = null;
            this.btnImport.Name = "btnImport";
            this.btnImport.NormlBack = null;
            this.btnImport.Size = new System.Drawing.Size(126, 44);
            this.btnImport.TabIndex = 2;
            this.btnImport.Text = "导入数据";
            this.btnImport.UseVisualStyleBackColor = true;
            this.btnImport.Click += new System.EventHandler(this.btnImport_Click);
            // 
            // btnReload
            // 
            this.btnReload.BackColor = System.Drawing.Color.Transparent;
            this.btnReload.ControlState = CCWin.SkinClass.ControlState.Normal;
            this.btnReload.DownBack = null;
            this.btnReload.Location = new System.Drawing.Point(379, 21);
            this.btnReload.Margin = new System.Windows.Forms.Padding(4);
            this.btnReload.MouseBack = null;
            this.btnReload.Name = "btnReload";
            this.btnReload.NormlBack = null;
            this.btnReload.Size = new System.Drawing.Size(126, 39);
            this.btnReload.TabIndex = 6;
            this.btnReload.Text = "重新读取";
            this.btnReload.UseVisualStyleBackColor = true;
            this.btnReload.Click += new System.EventHandler(this.btnReload_Click);
            // 
            // comboBox1
            // 
            this.comboBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.comboBox1.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox1.FormattingEnabled = true;
            this.comboBox1.Location = new System.Drawing.Point(17, 34);
            this.comboBox1.Margin = new System.Windows.Forms.Padding(4);
            this.comboBox1.Name = "comboBox1";
            this.comboBox1.Size = new System.Drawing.Size(320, 26);
            this.comboBox1.TabIndex = 7;
            // 
            // lblTitle
            // 
            this.lblTitle.Font = new System.Drawing.Font("宋体", 15.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblTitle.ForeColor = System.Drawing.Color.Black;
            this.lblTitle.Location = new System.Drawing.Point(4, 0);
            this.lblTitle.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(1295, 42);
            this.lblTitle.TabIndex = 8;
            this.lblTitle.Text = "标题信息";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.ForeColor = System.Drawing.Color.Black;
            this.label2.Location = new System.Drawing.Point(220, 61);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(98, 18);
            this.label2.TabIndex = 9;
            this.label2.Text = "工程名称：";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.label3.AutoSize = true;
            this.label3.ForeColor = System.Drawing.Color.Black;
            this.label3.Location = new System.Drawing.Point(925, 61);
            this.label3.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(62, 18);
            this.label3.TabIndex = 10;
            this.label3.Text = "标段：";
            // 
            // lblInfo
            // 
            this.lblInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblInfo.AutoSize = true;
            this.lblInfo.Font = new System.Drawing.Font("宋体", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.lblInfo.ForeColor = System.Drawing.Color.Black;
            this.lblInfo.Location = new System.Drawing.Point(543, 34);
            this.lblInfo.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.lblInfo.Name = "lblInfo";
            this.lblInfo.Size = new System.Drawing.Size(62, 24);
            this.lblInfo.TabIndex = 14;
            this.lblInfo.Text = "Info";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.AllowUserToResizeColumns = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(231, 246, 253);
            this.dataGridView1.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.ColumnFont = null;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.Black;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.ColumnHeadersHeight = 26;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            this.dataGridView1.ColumnHeadersVisible = false;
            this.dataGridView1.ColumnSelectForeColor = System.Drawing.SystemColors.HighlightText;
            this.dataGridView1.DefaultCellBackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.White;
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.GridColor = System.Drawing.SystemColors.GradientActiveCaption;
            this.dataGridView1.HeadFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.dataGridView1.HeadForeColor = System.Drawing.Color.Black;
            this.dataGridView1.HeadSelectForeColor = System.Drawing.SystemColors.HighlightText;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Margin = new System.Windows.Forms.Padding(4);
            this.dataGridView1.MultiSelect = false;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeadersWidthSizeMode = System.Windows.Forms.DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            this.dataGridView1.RowsDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.Size = new System.Drawing.Size(1303, 779);
            this.dataGridView1.TabIndex = 15;
            this.dataGridView1.TitleBack = null;
            this.dataGridView1.TitleBackColorBegin = System.Drawing.Color.White;
            this.dataGridView1.TitleBackColorEnd = System.Drawing.Color.FromArgb(((int)(((byte)(83)))), ((int)(((byte)(196)))), ((int)(((byte)(242)))));
            this.dataGridView1.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellValueChanged);
            this.dataGridView1.Scroll += new System.Windows.Forms.ScrollEventHandler(this.dataGridView1_Scroll);
            this.dataGridView1.Paint += new System.Windows.Forms.PaintEventHandler(this.dataGridView1_Paint);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.btnReload);
            this.panel1.Controls.Add(this.lblInfo);
            this.panel1.Controls.Add(this.comboBox1);
            this.panel1.Controls.Add(this.btnImport);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(4, 905);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(1303, 78);
            this.panel1.TabIndex = 16;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.dataGridView1);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel2.Location = new System.Drawing.Point(4, 126);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(1303, 779);
            this.panel2.TabIndex = 17;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.lblTitle);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Controls.Add(this.label3);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel3.Location = new System.Drawing.Point(4, 29);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(1303, 97);
            this.panel3.TabIndex = 18;
            // 
            // ExcelImport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 18F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1311, 987);
            this.Controls.Add(this.panel2);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "ExcelImport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "数据转换—分部分项工程量清单计价表";
            this.Load += new System.EventHandler(this.Form_ExcelImport_Load);
            this.Controls.SetChildIndex(this.panel1, 0);
            this.Controls.SetChildIndex(this.panel3, 0);
            this.Controls.SetChildIndex(this.panel2, 0);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

    }
}
