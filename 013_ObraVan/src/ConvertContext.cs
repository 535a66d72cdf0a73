/*
 * Imports the rows of a parsed spreadsheet table into an OLE DB project database and supplies the
 * converter's window titles. ImportTable does most of the work. For each target table named in its
 * TableName list, it builds one parameterized insert from the header mapping table. It then walks
 * the data rows and routes each one by its FF level code: to that insert, to a delete-and-insert
 * of a measure item, or to price updates on list items already stored. Rows must be handled in
 * table order because state carries from one row to the next: the last item code read is reused by
 * later rows, and the bt1 to bt4 fields keep the numbers of the current level 0 to 3 rows for
 * Getval and Getval2.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Data.OleDb;
using System.Globalization;
using GalneNix.Bizlogic;
using System.Configuration;

namespace ObraVan
{
    /// <summary>
    /// Overrides the base converter's titles and its table import. The bt fields make an instance
    /// carry numbering state from one imported row to the next, and from one ImportTable call to
    /// the next, because nothing here resets them.
    /// </summary>
    public class ConvertContext : GalneNix.Bizlogic.ConvertContext
    {
        #region 成员变量
        /// <summary>
        /// Holds the number of the latest level 0 row seen by Getval or Getval2; bt2, bt3 and bt4
        /// hold levels 1, 2 and 3 the same way. They start empty, so a level 2 row met before any
        /// level 0 or 1 row makes Getval return ".".
        /// </summary>
        string bt1 = "";
        string bt2 = "";
        string bt3 = "";
        string bt4 = "";


        #endregion
        #region 构造函数
        public ConvertContext()
        {
        }
        public ConvertContext(string dq)
            : base(dq)
        {

        }
        #endregion
        #region 属性

      
        
        /// <summary>
        /// Builds the full title with the Version app setting appended. SysType "1" gives the
        /// tender list title; otherwise QDType 1 gives the bid list title and any other QDType
        /// gives the control price title. A missing Version setting leaves the bare title, because
        /// concatenating a null string adds nothing.
        /// </summary>
        public override string GetSysName()
        {
            
            string AreaName = GetAreaName();
            if (SysType == "1")
                AreaName = "新疆水利招标清单转换工具" + ConfigurationManager.AppSettings["Version"];
            else
            {
                if (QDType == 1)
                {
                    AreaName = "新疆水利投标清单转换工具" + ConfigurationManager.AppSettings["Version"];
                }
                else
                {
                    AreaName = "新疆水利控制价清单转换工具" + ConfigurationManager.AppSettings["Version"];
                }
            }
            return AreaName;
        
        }
        /// <summary>
        /// Chooses the title the same way as GetSysName but leaves off the version suffix.
        /// </summary>
        public override string GetSysName1()
        {
            string AreaName = GetAreaName();
            if (SysType == "1")
                AreaName = "新疆水利招标清单转换工具";
            else
            {
                if (QDType == 1)
                {
                    AreaName = "新疆水利投标清单转换工具";
                }
                else
                {
                    AreaName = "新疆水利控制价清单转换工具";
                }
            }
            return AreaName;
           
        }
        #endregion

        #region 方法
        /// <summary>
        ///  将dt插入到项目库.从HeaderTbl取字段映射列表
        /// </summary>
        public override int ImportTable(DataTable dt, DataTable HeaderTbl, string TableName, string BiaoDuanGuid, string DanWeiGuid, string DanWeiGCNo, string DanWeiGCName, out string ErrorInfo, out int j)
        {
            // Returns the count of rows stored by the plain insert; rows routed to measure items
            // or price updates are not counted. j counts cell lookups that threw and fell back to
            // an empty value. ErrorInfo collects distinct insert error messages and is prefixed
            // with the failure count at the end.
            int imported = 0;
            // Lives across all rows and all targets: a code read from an item row is reused by
            // later quota rows and by @FB values until another item row replaces it.
            string ammeasure = "";
            ErrorInfo = "";
            j = 0;
            int failed = 0;
            // One connection to the current project file serves every command built below; it is
            // closed after the last target.
            DB db = new DB(Common.GetConnStr(ConvertContext.Instance.CurrentProjectFilePath, ""), DB.ProviderType.OleDb);
            int target;
            // TableName is a comma list of targets, each either a table name or queryId:table. The
            // index target also picks which comma entry of each header row's FieldName is used.
            // Example: TableName "1:A,2:B" with FieldName "Code,ItemCode" maps that column to Code
            // in A and to ItemCode in B.
            for (target = 0; target < TableName.Split(',').Length; ++target)
            {
                // An empty entry, such as the one after a trailing comma, skips its target but
                // still uses up its index, so the FieldName entries stay aligned with the targets.
                if (string.IsNullOrEmpty(TableName.Split(',')[target]))
                    continue;
                string table = TableName.Split(',')[target];
                string queryId = "";
                // Example: "8:T" gives table T and queryId "8". Without a colon, queryId stays
                // empty and rows of every level code are accepted.
                if (TableName.Split(',')[target].Split(':').Length > 1)
                {
                    table = TableName.Split(',')[target].Split(':')[1];
                    queryId = TableName.Split(',')[target].Split(':')[0];
                }
                DataView defaultView = HeaderTbl.DefaultView;
                // Header rows without a field name map nothing. The filter is set again here for
                // each target, which undoes the Row = 1 filter that a measure-item row may have
                // left from the previous target.
                defaultView.RowFilter = "FieldName is not null and FieldName<>''";
                string insertSql = "insert into " + table + "(";
                string placeholders = "";
                foreach (DataRowView rowView in defaultView)
                {
                    // A header row with fewer FieldName entries than target + 1, or with an empty
                    // entry at that position, has no column in this target table.
                    string[] fieldNames = rowView["FieldName"].ToString().Split(',');
                    if (fieldNames.Length > target && !string.IsNullOrEmpty(fieldNames[target]))
                    {
                        // An empty result from getcol means the header row is bound to no data
                        // column, so it adds nothing to the insert. Otherwise the placeholder is
                        // @F followed by that result, and the same text later decides how the
                        // value is found.
                        string col = getcol(dt, rowView);
                        if (col != "")
                        {
                            insertSql = insertSql + fieldNames[target] + ",";
                            placeholders = placeholders + "@F" + col + ",";
                        }
                    }
                }
                // The key columns always close the list. DanWeiGuid is only added for SysType "2",
                // and the parameter list below follows the same rule, so the placeholders and
                // parameters stay in step.
                insertSql += "BiaoDuanGuid";
                placeholders += "@BiaoDuanGuid";
                if (SysType == "2")
                {
                    insertSql += ",DanWeiGuid";
                    placeholders += ",@DanWeiGuid";
                }
                insertSql += ",DanWeiGCNo";
                placeholders += ",@DanWeiGCNo";
                insertSql += ",DanWeiGCName";
                placeholders += ",@DanWeiGCName";
                string sql = insertSql + ")values(" + placeholders + ")";
                // One command per target is built once and reused for every row; only its
                // parameter values change.
                System.Data.Common.DbCommand olecmd = db.CreateCommand(sql);
                // Parameters are added in the same order and under the same names as the
                // placeholders. Two fields mapped to one column share one parameter, so the
                // duplicate is skipped here.
                foreach (DataRowView rowView in defaultView)
                {
                    string[] fieldNames = rowView["FieldName"].ToString().Split(',');
                    if (fieldNames.Length > target && !string.IsNullOrEmpty(fieldNames[target]))
                    {
                        string col = getcol(dt, rowView);
                        if (olecmd.Parameters.Contains("@F" + col))
                            continue;
                        if (col != "")
                        {
                            // FieldType "1" marks a numeric column, which is bound as Decimal; any
                            // other type is bound as text.
                            if (rowView["FieldType"].ToString() == "1")
                                olecmd.Parameters.Add("@F" + col, OleDbType.Decimal);
                            else
                                olecmd.Parameters.Add("@F" + col, OleDbType.VarChar);
                        }
                    }
                }
                // The key parameters are added last, in the same order as their placeholders.
                olecmd.Parameters.Add("@BiaoDuanGuid", OleDbType.WChar);
                if (SysType == "2")
                    olecmd.Parameters.Add("@DanWeiGuid", OleDbType.WChar);
                olecmd.Parameters.Add("@DanWeiGCNo", OleDbType.WChar);
                olecmd.Parameters.Add("@DanWeiGCName", OleDbType.WChar);
                // Each data row carries its level code in column FF. Codes "-1" and empty are
                // skipped for every target.
                foreach (DataRow row in dt.Rows)
                {
                    if (!(row["FF"].ToString() == "-1") && !(row["FF"].ToString() == ""))
                    {
                        // With a queryId, only rows whose FF equals it go to this target, and the
                        // other-fees label is compared as "8". Example: queryId "8" accepts rows
                        // with FF "8" or with the label, and rejects rows with FF "1".
                        if (!(!string.IsNullOrEmpty(queryId) && !(row["FF"].ToString() == "其他费用（不在工程造价内）" ? "8" : row["FF"].ToString()).Equals(queryId)))
                        {
                            if (row["FF"].ToString() == "其他费用（不在工程造价内）")
                            {
                                // The label is rewritten in the row itself, so later targets and
                                // any later read of FF see "8".
                                row["FF"] = "8";
                            }
                            // The whole TableName is compared, so these branches fire only when it
                            // names exactly one table. With ProjectType "1", level 2 and level 4
                            // rows of a list-item import become measure items and are not inserted
                            // into the list table.
                            if ((TableName == "PingBiao_TB_QingDanItem" ||
                            TableName == "PingBiao_ZB_QingDanItem") && (row["FF"].ToString() == "2" || row["FF"].ToString() == "4") && ConvertContext.Instance.ProjectType == "1")
                            {
                                // The index is used as the F column number of the data cell; zero
                                // or less is treated as not found, which gives an empty code.
                                int index1 = GetColIndex("项目编码", dt, HeaderTbl.DefaultView);
                                ammeasure = index1 <= 0 ? "" : row["F" + index1].ToString();
                                string ammeasurename = "";
                                int index2 = GetColIndex("项目名称", dt, HeaderTbl.DefaultView);
                                if (index2 > 0)
                                    ammeasurename = row["F" + index2].ToString();
                                else
                                    ammeasurename = "";
                                string measureDeleteSql = "";
                                string measureInsertSql = "";
                                if (TableName == "PingBiao_ZB_QingDanItem")
                                {
                                    // The measure item with the same section, unit and item code
                                    // and name is deleted first, so importing the same item again
                                    // replaces it.
                                    measureDeleteSql = "delete from PingBiao_ZB_MeasureItem where BiaoDuanGuid=?" +
                                        " and DanWeiGcNO=? and DanWeiGCName=? and MeasureItemID=? and MeasureItemName=?";
                                    measureInsertSql =
                                    "insert into  PingBiao_ZB_MeasureItem (OrderNum,MeasureItemID,MeasureItemName,Xmtz,Unit,Quantity,HJBHF,AQSGF,Zgj,GCType,SummaryFlag,BiaoDuanGuid,DanWeiGcNO,DanWeiGCName) values (";
                                }
                                else
                                {
                                    measureDeleteSql = "delete from PingBiao_TB_MeasureItem where BiaoDuanGuid=?" +
                                    " and DanWeiGcNO=? and DanWeiGCName=?  and MeasureItemId=? and MeasureItemName=?";
                                    measureInsertSql =
                                    "insert into  PingBiao_TB_MeasureItem (OrderNum,MeasureItemId,MeasureItemName,Xmtz,Unit,Quantity,ZongHeUnitPrice,ZongHeTotalPrice,Zgj,GCType,Parent_No,BiaoDuanGuid,DANWEIGCNO,DanWeiGuid,DanWeiGCName) values (";
                                }
                                // Holds the insert values positionally, in the order of the ?
                                // marks.
                                List<object> values2 = new List<object>();
                                // The measure insert takes its columns from header rows with Row =
                                // 1, in view order, and this filter stays on the shared view for
                                // the rest of the current target. The column list in measureInsertSql must
                                // match that count and order.
                                defaultView.RowFilter = "Row =1";
                                // Counts the header rows so the comma rule below knows when the
                                // last placeholder is reached.
                                int position = 1;
                                foreach (DataRowView rowView in defaultView)
                                {
                                    string col = getcol(dt, rowView);
                                    // FieldType "0" columns are text, and a missing column is sent
                                    // as empty. Any other type is numeric: a missing column or a
                                    // blank cell is sent as 0, and text that does not parse is
                                    // passed on unchanged by ToNumber.
                                    if (rowView["FieldType"].ToString() == "0")
                                    {
                                        if (col == "")
                                            values2.Add("");
                                        else
                                            values2.Add(row["F" + col].ToString());
                                    }
                                    else if (col == "")
                                        values2.Add(0m);
                                    else
                                        values2.Add(ToNumber(row["F" + col].ToString() == "" ? "0" : row["F" + col].ToString()));
                                    measureInsertSql += "?";
                                    // Commas go only between these placeholders, so each key
                                    // placeholder is appended below with its own leading comma.
                                    if (position < defaultView.Count)
                                        measureInsertSql += ",";
                                    ++position;
                                }
                                // The key values follow the column order of each insert: section,
                                // then unit number, then unit guid for the bid table only, then
                                // unit name.
                                measureInsertSql = measureInsertSql + ",?";
                                values2.Add(BiaoDuanGuid);
                                measureInsertSql = measureInsertSql + ",?";
                                values2.Add(DanWeiGCNo);
                                if (TableName != "PingBiao_ZB_QingDanItem")
                                {
                                    measureInsertSql = measureInsertSql + ",?";
                                    values2.Add(DanWeiGuid);
                                }
                                measureInsertSql = measureInsertSql + ",?";
                                values2.Add(DanWeiGCName);
                                // OLE DB binds ? parameters by position, so the values must be
                                // added in the order of the where clause.
                                System.Data.Common.DbCommand deleteCommand = db.CreateCommand(measureDeleteSql);
                                // The delete keys are section, unit number, unit name, item code
                                // and item name, in that order, matching the ? placeholders in
                                // measureDeleteSql.
                                AddValues(deleteCommand, BiaoDuanGuid, DanWeiGCNo, DanWeiGCName, ammeasure, ammeasurename);
                                deleteCommand.ExecuteNonQuery();
                                // The closing parenthesis is added only here, after all
                                // placeholders.
                                System.Data.Common.DbCommand insertCommand = db.CreateCommand(measureInsertSql + ")");
                                AddValues(insertCommand, values2.ToArray());
                                insertCommand.ExecuteNonQuery();
                            }
                            else if (TableName == "PingBiao_TB_QingDanItemDEZJ" && row["FF"].ToString() == "1" && ConvertContext.Instance.ProjectType == "1")
                            {
                                int index1 = GetColIndex("项目编码", dt, HeaderTbl.DefaultView);
                                if (index1 > 0)
                                    ammeasure = row["F" + index1].ToString();
                                else
                                    ammeasure = "";
                                List<object> values3 = new List<object>();
                                string updateSql = "update PingBiao_TB_QingDanItem set ";
                                int index2 = GetColIndex("人工费", dt, HeaderTbl.DefaultView);
                                if (index2 > 0)
                                {
                                    updateSql = updateSql + "LaborUnitPrice=?,";
                                    values3.Add(CellNumber(row, index2));
                                }
                                int index3 = GetColIndex("材料费", dt, HeaderTbl.DefaultView);
                                if (index3 > 0)
                                {
                                    updateSql = updateSql + "MaterialUnitPrice=?,";
                                    values3.Add(CellNumber(row, index3));
                                }
                                int index4 = GetColIndex("机械费", dt, HeaderTbl.DefaultView);
                                if (index4 > 0)
                                {
                                    updateSql = updateSql + "MachineUnitPrice=?,";
                                    values3.Add(CellNumber(row, index4));
                                }
                                int index5 = GetColIndex("管理费", dt, HeaderTbl.DefaultView);
                                if (index5 > 0)
                                {
                                    updateSql = updateSql + "EquipmentRate=?,";
                                    values3.Add(CellNumber(row, index5));
                                }
                                int index6 = GetColIndex("利润", dt, HeaderTbl.DefaultView);
                                if (index6 > 0)
                                {
                                    updateSql = updateSql + "RestRate=?,";
                                    values3.Add(CellNumber(row, index6));
                                }
                                // Only the last SET clause has no trailing comma. If the 风险费
                                // column is missing, the comma left before the where clause is
                                // trimmed.
                                int index7 = GetColIndex("风险费", dt, HeaderTbl.DefaultView);
                                if (index7 > 0)
                                {
                                    updateSql = updateSql + "LawfeeRate=?";
                                    values3.Add(CellNumber(row, index7));
                                }
                                // The update is limited to the list item whose QingDanNO equals
                                // the row's item code within this section and unit.
                                string byCodeSql = updateSql.TrimEnd(',') + " where QingDanNO=?";
                                // The values match the ? marks in order: the SET values first,
                                // then code, section, unit guid, unit number and unit name.
                                values3.Add(ammeasure);
                                string byUnitSql = byCodeSql + " and BiaoDuanGuid=? and DanWeiGuid=? and  DanWeiGCNo=? and DanWeiGCName=?";
                                values3.Add(BiaoDuanGuid);
                                values3.Add(DanWeiGuid);
                                values3.Add(DanWeiGCNo);
                                values3.Add(DanWeiGCName);
                                System.Data.Common.DbCommand updateCommand = db.CreateCommand(byUnitSql);
                                AddValues(updateCommand, values3.ToArray());
                                // The affected row count decides whether the measure-item fallback
                                // below runs.
                                int updated = updateCommand.ExecuteNonQuery();
                                // When no list item matched, the same prices go to the measure
                                // item with that code. Here management, profit and risk go to
                                // RGFJC, RCJJC and Fcjj instead of the rate columns.
                                if (updated == 0)
                                {
                                    List<object> values4 = new List<object>();
                                    string measureSql = "update PingBiao_TB_MeasureItem set ";
                                    int index8 = GetColIndex("人工费", dt, HeaderTbl.DefaultView);
                                    if (index8 > 0)
                                    {
                                        measureSql = measureSql + "LaborUnitPrice=?,";
                                        values4.Add(CellNumber(row, index8));
                                    }
                                    int index9 = GetColIndex("材料费", dt, HeaderTbl.DefaultView);
                                    if (index9 > 0)
                                    {
                                        measureSql = measureSql + "MaterialUnitPrice=?,";
                                        values4.Add(CellNumber(row, index9));
                                    }
                                    int index10 = GetColIndex("机械费", dt, HeaderTbl.DefaultView);
                                    if (index10 > 0)
                                    {
                                        measureSql = measureSql + "MachineUnitPrice=?,";
                                        values4.Add(CellNumber(row, index10));
                                    }
                                    int index11 = GetColIndex("管理费", dt, HeaderTbl.DefaultView);
                                    if (index11 > 0)
                                    {
                                        measureSql = measureSql + "RGFJC=?,";
                                        values4.Add(CellNumber(row, index11));
                                    }
                                    int index12 = GetColIndex("利润", dt, HeaderTbl.DefaultView);
                                    if (index12 > 0)
                                    {
                                        measureSql = measureSql + "RCJJC=?,";
                                        values4.Add(CellNumber(row, index12));
                                    }
                                    int index13 = GetColIndex("风险费", dt, HeaderTbl.DefaultView);
                                    if (index13 > 0)
                                    {
                                        measureSql = measureSql + "Fcjj=?,";
                                        values4.Add(CellNumber(row, index13));
                                    }
                                    // The where clause puts unit number before unit guid, unlike
                                    // the list update, and the values are added in that same
                                    // order.
                                    string measureByUnitSql = measureSql.TrimEnd(',') + " where MeasureItemId=? and BiaoDuanGuid=? and DANWEIGCNO=? and DanWeiGuid =? and DanWeiGCName=?";
                                    values4.Add(ammeasure);
                                    values4.Add(BiaoDuanGuid);
                                    values4.Add(DanWeiGCNo);
                                    values4.Add(DanWeiGuid);
                                    values4.Add(DanWeiGCName);
                                    System.Data.Common.DbCommand measureCommand = db.CreateCommand(measureByUnitSql);
                                    AddValues(measureCommand, values4.ToArray());
                                    measureCommand.ExecuteNonQuery();
                                }
                            }
                            else if (TableName == "PingBiao_TB_QingDanItemRCJHL" && row["FF"].ToString() == "4")
                            {
                                int index1 = GetColIndex("编码", dt, HeaderTbl.DefaultView);
                                if (index1 > 0)
                                    ammeasure = row["F" + index1].ToString();
                                else
                                    ammeasure = "";
                                List<object> values3 = new List<object>();
                                string updateSql = "update PingBiao_TB_QingDanItem set ";
                                int index2 = GetColIndex("人工费*金额", dt, HeaderTbl.DefaultView);
                                if (index2 > 0)
                                {
                                    updateSql = updateSql + "LaborUnitPrice=?,";
                                    values3.Add(CellNumber(row, index2));
                                }
                                int index3 = GetColIndex("主材费", dt, HeaderTbl.DefaultView);
                                if (index3 > 0)
                                {
                                    updateSql = updateSql + "MaterialUnitPrice=?,";
                                    values3.Add(CellNumber(row, index3));
                                }
                                int index4 = GetColIndex("辅材费", dt, HeaderTbl.DefaultView);
                                if (index4 > 0)
                                {
                                    updateSql = updateSql + "Fcjj=?,";
                                    values3.Add(CellNumber(row, index4));
                                }
                                int index5 = GetColIndex("机械使用费", dt, HeaderTbl.DefaultView);
                                if (index5 > 0)
                                {
                                    updateSql = updateSql + "MachineUnitPrice=?,";
                                    values3.Add(CellNumber(row, index5));
                                }
                                int index6 = GetColIndex("其他", dt, HeaderTbl.DefaultView);
                                if (index6 > 0)
                                {
                                    updateSql = updateSql + "Sbjj=?,";
                                    values3.Add(CellNumber(row, index6));
                                }
                                int index7 = GetColIndex("管理费", dt, HeaderTbl.DefaultView);
                                if (index7 > 0)
                                {
                                    updateSql = updateSql + "EquipmentRate=?,";
                                    values3.Add(CellNumber(row, index7));
                                }
                                int index8 = GetColIndex("利润", dt, HeaderTbl.DefaultView);
                                if (index8 > 0)
                                {
                                    updateSql = updateSql + "RestRate=?,";
                                    values3.Add(CellNumber(row, index8));
                                }
                                int index9 = GetColIndex("税费", dt, HeaderTbl.DefaultView);
                                if (index9 > 0)
                                {
                                    // LawfeeRate=? has no trailing comma; TrimEnd removes the
                                    // comma left over when the 税费 column is missing.
                                    updateSql = updateSql + "LawfeeRate=?";
                                    values3.Add(CellNumber(row, index9));
                                }
                                // With % as the wildcard this is a suffix match: code "010"
                                // matches both "A010" and "B.010", so one row can update several
                                // items in the unit.
                                string byCodeSql = updateSql.TrimEnd(',') + " where Jsgz like ? ";
                                values3.Add("%" + ammeasure);
                                string byUnitSql = byCodeSql + " and BiaoDuanGuid=? and DanWeiGuid=? and  DanWeiGCNo=? and DanWeiGCName=?";
                                values3.Add(BiaoDuanGuid);
                                values3.Add(DanWeiGuid);
                                values3.Add(DanWeiGCNo);
                                values3.Add(DanWeiGCName);
                                System.Data.Common.DbCommand updateCommand = db.CreateCommand(byUnitSql);
                                AddValues(updateCommand, values3.ToArray());
                                updateCommand.ExecuteNonQuery();
                            }
                            else
                            {
                                // Level 2 quota rows of the detail table take the code of the last
                                // level 1 item row as F2 and a running order number as F1.
                                // imported + 1 counts only rows stored so far, so a row stored
                                // after two inserts gets 3.
                                if (TableName == "PingBiao_TB_QingDanItemDEZJ" && row["FF"].ToString() == "2" && ConvertContext.Instance.ProjectType == "1")
                                {
                                    row["F2"] = ammeasure;
                                    row["F1"] = imported + 1;
                                }
                                // Only this insert is wrapped, so one failing row is counted and
                                // the loop goes on. Exceptions from the measure and update
                                // commands above are not caught here.
                                try
                                {
                                    // Values are filled by walking the placeholder list that built
                                    // the insert, so parameter names and positions stay in
                                    // step.
                                    string[] placeholderNames = placeholders.Split(',');
                                    int index = 0;
                                    while (index < placeholderNames.Length)
                                    {
                                        string key = placeholderNames[index];
                                        // The parameter is fetched by name, and the value set
                                        // below replaces the one left from the previous row.
                                        System.Data.Common.DbParameter parameter = olecmd.Parameters[key];
                                        object value = null;
                                        if (key == "@BiaoDuanGuid")
                                            value = BiaoDuanGuid;
                                        else if (key == "@DanWeiGuid")
                                            value = DanWeiGuid;
                                        else if (key == "@DanWeiGCNo")
                                            value = DanWeiGCNo;
                                        else if (key == "@DanWeiGCName")
                                            value = DanWeiGCName;
                                        else if (key.StartsWith("@F_"))
                                        {
                                            // A @F_ key carries its own value: @F_1 stores the
                                            // text "1".
                                            value = key.Substring(3);
                                        }
                                        else
                                        {
                                            // @FA, @FB and @FC keys stand for derived values
                                            // rather than plain cells: the dotted parent path from
                                            // Getval, a row value or the last item code, and the
                                            // joined number from Getval2.
                                            if (key.StartsWith("@FA"))
                                            {
                                                value = Getval(row, dt, HeaderTbl.DefaultView);
                                            }
                                            else if (key.StartsWith("@FB"))
                                            {
                                                // For ProjectType "1" and "3" the value is read from
                                                // the row's column named by the key; any other
                                                // project type gets the last item code held in
                                                // ammeasure.
                                                if (ConvertContext.Instance.ProjectType == "1")
                                                {
                                                    value = row[key.TrimStart('@')];
                                                }
                                                else if (ConvertContext.Instance.ProjectType == "3")
                                                {
                                                    value = row[key.TrimStart('@')];
                                                }
                                                else
                                                    value = ammeasure;
                                            }
                                            else if (key.StartsWith("@FC"))
                                            {
                                                value = Getval2(row, dt, HeaderTbl.DefaultView);
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // A column missing from the row throws. The value
                                                    // then falls back to empty and j is increased, so
                                                    // the row is still inserted.
                                                    value = row[key.TrimStart('@')];
                                                }
                                                catch (Exception)
                                                {
                                                    value = "";
                                                    ++j;
                                                }
                                            }
                                            // Only values resolved in this branch are checked. A
                                            // decimal parameter whose text does not parse gets 0,
                                            // and that includes an empty cell, so blank numeric
                                            // cells are stored as 0 rather than NULL.
                                            if (parameter.DbType == DbType.Decimal)
                                            {
                                                Decimal result = new Decimal();
                                                if (!Decimal.TryParse(value.ToString(), out result))
                                                    value = 0;
                                            }
                                        }
                                        // An empty cell is stored as NULL, as in the Access project file, so that
                                        // CheckBM's count of a code column passes over rows without a code.
                                        string text = value.ToString().Trim();
                                        parameter.Value = text == "" ? (object)DBNull.Value : text;
                                        checked { ++index; }
                                    }
                                    // Each row runs the same command with fresh parameter values.
                                    olecmd.ExecuteNonQuery();
                                    checked { ++imported; }
                                }
                                catch (Exception ex)
                                {
                                    checked { ++failed; }
                                    // Each message is kept once, and messages are concatenated
                                    // with no separator, so a message already contained in the
                                    // collected text is also dropped.
                                    if (!ErrorInfo.Contains(ex.Message))
                                        ErrorInfo =ErrorInfo+ ex.Message;
                                }
                            }
                        }
                    }
                }
            }
            // Example: three failed rows with one shared message give "3条出错:" followed by that
            // message.
            if (failed > 0)
                ErrorInfo = Convert.ToString(failed) + "条出错:" + ErrorInfo;
            db.CloseConn();
            return imported;
        }

        /// <summary>
        /// Reads data column F plus index and treats a blank or whitespace-only cell as 0.
        /// Otherwise it passes the untrimmed text to ToNumber; " 12 " still parses, because
        /// NumberStyles.Float allows leading and trailing white space.
        /// </summary>
        private static object CellNumber(DataRow row, int index)
        {
            string text = row["F" + index].ToString();
            return ToNumber(text.Trim() == "" ? "0" : text);
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Float, which accept a sign, a decimal
        /// point and an exponent but not thousands separators. "1.5e2" becomes 150, while "1,200"
        /// fails and its original text is returned, so the conversion is left to the database.
        /// </summary>
        private static object ToNumber(string text)
        {
            decimal number;
            if (decimal.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                return number;
            return text;
        }

        /// <summary>
        /// Adds each value as an unnamed ? parameter in call order, because OLE DB binds by
        /// position. A null value is sent as an empty string.
        /// </summary>
        private static void AddValues(System.Data.Common.DbCommand command, params object[] values)
        {
            foreach (object value in values)
                command.Parameters.AddWithValue("?", value ?? "");
        }

        /// <summary>
        /// 获取 bt1  bt2 bt3  bt4值
        /// </summary>
        private string Getval(DataRow dr, DataTable dt, DataView HeaderTbl)
        {
            string s = "";
            int index = GetColIndex("子目号", dt, HeaderTbl);
            string ownNumber = "";
            // Without the 子目号 column the own number is empty, so the bt field for the row's level
            // is cleared.
            if (index > 0)
                ownNumber = dr["F" + index].ToString();
            // FF codes other than 0 to 4, such as "8", return empty and leave the bt fields
            // untouched. Deeper fields are not cleared when a higher level changes, so they keep
            // the previous branch's numbers until a row overwrites them.
            if (dr["FF"].ToString() == "0")
            {
                bt1 = ownNumber;
            }
            else if (dr["FF"].ToString() == "1")
            {
                bt2 = ownNumber;
                s = bt1;
            }

            else if (dr["FF"].ToString() == "2")
            {
                bt3 = ownNumber;
                s = bt1 + "." + bt2 ;
              
            }
            
            else if (dr["FF"].ToString() == "3")
            {
                bt4 = ownNumber;
                s = bt1+ "." + bt2+ "." + bt3 ;
  
            }
            else if (dr["FF"].ToString() == "4")
            {
                s = bt1 + "." + bt2 + "." + bt3 + "." + bt4;
            }

            return s;
        }
        private string Getval2(DataRow dr, DataTable dt, DataView HeaderTbl)
        {
            // Unlike Getval, this includes the row's own number and joins the parts with no
            // separator. Example: with bt1 "1" and bt2 "02", a level 2 row numbered 3 gives
            // "1023", and a level 0 row gives only its own number. It writes the same bt fields as
            // Getval, so calling both for one row records the same numbers.
            string s = "";
            int index = GetColIndex("子目号", dt, HeaderTbl);
            string ownNumber = "";
            if (index > 0)
                ownNumber = dr["F" + index].ToString();
            if (dr["FF"].ToString() == "0")
            {
                bt1 = ownNumber;
                s = ownNumber;
            }
            else if (dr["FF"].ToString() == "1")
            {
                bt2 = ownNumber;
                s = bt1 + ownNumber;
            }

            else if (dr["FF"].ToString() == "2")
            {
                bt3 = ownNumber;
                s = bt1 + bt2 + ownNumber;

            }

            else if (dr["FF"].ToString() == "3")
            {
                bt4 = ownNumber;
                s = bt1 + bt2 + bt3 + ownNumber;

            }
            else if (dr["FF"].ToString() == "4")
            {
                s = bt1 + bt2 + bt3 + bt4 + ownNumber;
            }

            return s;
        }

        #endregion
    }
}
