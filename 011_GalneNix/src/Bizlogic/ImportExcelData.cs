/*
 * Reads a spreadsheet into memory with NPOI and copies its sheets into DataTables whose cells are
 * all strings. InitWorkbook must run first; every reading method returns null while no workbook is
 * loaded. The ExcelToDataTable overloads choose either one sheet or a list of sheets by name and
 * hand each one to GetOneSheetData. GetOneSheetData appends the sheet's rows to the shared table
 * and widens it with columns F1, F2, … whenever a longer row appears. Dispose only drops the
 * workbook reference.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace GalneNix.Bizlogic
{
    /// <summary>
    /// 导入excel数据到服务器上
    /// </summary>
    public class ImportExcelData
    {
        // 表对象
        private IWorkbook workbook = null;

        /// <summary>
        /// 初始化WorkBook
        /// </summary>
        /// <param name="fileName">文件名</param>
        public void InitWorkbook(String fileName)
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                // The ".xlsx" check comes first because ".xls" is a substring of it. A match
                // anywhere after position 0 counts, so "a.xlsx.bak" loads as XSSF. If neither
                // extension matches, workbook keeps whatever it held before.
                if (fileName.IndexOf(".xlsx", StringComparison.OrdinalIgnoreCase) > 0) // 2007版本
                    workbook = new XSSFWorkbook(fs);
                else if (fileName.IndexOf(".xls", StringComparison.OrdinalIgnoreCase) > 0) // 2003版本
                    workbook = new HSSFWorkbook(fs);
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The file is closed whether or not loading succeeded, so later calls work only
                // from the loaded workbook and never from the file.
                if (fs != null)
                {
                    fs.Close();
                    fs = null;
                }
            }
        }

        /// <summary>
        /// 释放
        /// </summary>
        public void Dispose()
        {
            workbook = null;
        }


        /// <summary>
        /// 获得所有工作簿
        /// </summary>
        /// <returns>所有工作簿</returns>
        public DataTable GetExcelSheets()
        {
            // The Name column is created before the null check. With a workbook loaded, the table
            // gets one row per sheet in index order, and a workbook with no sheets gives zero
            // rows.
            DataTable dt = new DataTable();
            dt.Columns.Add("Name");
            try
            {
                if (workbook == null)
                    return null;
                int count = workbook.NumberOfSheets;
                for (int i = 0; i < count; i++)
                {
                    DataRow row = dt.NewRow();
                    row["Name"] = workbook.GetSheetAt(i).SheetName;
                    dt.Rows.Add(row);
                }
                return dt;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 读取Excel表到service datatable中
        /// </summary>
        /// <param name="sheetName">开始读取的sheet名</param>
        /// <returns>返回读取数据</returns>
        public DataTable ExcelToDataTable(string sheetName)
        {
            if (workbook == null)
                return null;
            ISheet sheet = null;
            DataTable data = new DataTable();
            try
            {
                // Both a null name and a name that does not exist fall back to the sheet at index
                // 0.
                if (sheetName != null)
                {
                    sheet = workbook.GetSheet(sheetName);
                    if (sheet == null) //如果没有找到指定的sheetName对应的sheet，则尝试获取第一个sheet
                    {
                        sheet = workbook.GetSheetAt(0);
                    }
                }
                else
                {
                    sheet = workbook.GetSheetAt(0);
                }
                if (sheet != null)
                {
                    GetOneSheetData(sheet, data);
                }
                return data;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 读取Excel表到service datatable中
        /// </summary>
        /// <param name="lstSheetName">要读取的sheet名列表</param>
        /// <returns>返回读取数据</returns>
        public DataTable ExcelToDataTable(List<string> lstSheetName)
        {
            if (workbook == null)
                return null;
            ISheet sheet = null;
            DataTable data = new DataTable();

            try
            {
                // All listed sheets are appended into one table. Null or unknown names are skipped
                // without error, a sheet listed twice is appended twice, an empty list gives an
                // empty table with no columns, and a null list throws on Count.
                if (lstSheetName.Count > 0)
                {
                    foreach (string sheetName in lstSheetName)
                    {
                        if (sheetName != null)
                        {
                            sheet = workbook.GetSheet(sheetName);
                            if (sheet != null)
                            {

                                GetOneSheetData(sheet, data);
                            }
                        }
                    }
                }
                return data;
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// 读取excel单sheet的数据
        /// </summary>
        /// <param name="sheet">excel表对象</param>
        /// <param name="data">Service DataTable</param>
        private void GetOneSheetData(ISheet sheet, DataTable data)
        {
            // Both counters start from the table's current width, so a second sheet extends the
            // existing columns instead of restarting. For example, a table with F1–F3 that meets a
            // 5-cell row gains F4 and F5.
            int column = data.Columns.Count;
            int columnPos = data.Columns.Count;
            try
            {
                // LastRowNum is the zero-based index of the last row, hence the +1. GetRow returns
                // null for rows that were never written, and those are skipped, so they produce no
                // table row.
                int rowsCnt = sheet.LastRowNum + 1;
                for (int i = 0; i < rowsCnt; i++)
                {
                    IRow row = sheet.GetRow(i);
                    if (row == null)
                        continue;
                    // LastCellNum is one past the last cell index and is capped here at 255
                    // columns. A row with no cells reports -1, which skips both loops and still
                    // adds a row filled with DBNull.
                    int currLen = row.LastCellNum > 255 ? 255 : row.LastCellNum;

                    if (column < currLen)
                    {
                        // Adds only the missing columns: moving from a width of 3 to a row of 5
                        // runs this loop twice. Earlier rows keep DBNull in the new columns.
                        for (int j = 0; j < currLen - column; j++)
                        {
                            DataColumn col = new DataColumn();
                            col.ColumnName = "F" + (columnPos + 1).ToString();
                            data.Columns.Add(col);
                            columnPos++;
                        }
                        column = currLen;
                    }
                    //创建新行
                    DataRow newRow = data.NewRow();
                    for (int j = 0; j < currLen; j++)
                    {
                        try
                        {
                            ICell cell = row.GetCell(j);
                            if (cell != null)
                            {
                                // Formula cells use the cached result and are never re-evaluated.
                                // Error and blank results become "", and dates and numbers are
                                // turned into text with the current culture; these values, unlike
                                // plain cells, are not trimmed.
                                if (cell.CellType == CellType.Formula)
                                {
                                    switch (cell.CachedFormulaResultType)
                                    {
                                        case CellType.Error:
                                            newRow[j] = "";
                                            break;
                                        case CellType.Numeric:
                                            if (DateUtil.IsCellDateFormatted(cell))
                                            {
                                                newRow[j] = cell.DateCellValue.ToString();
                                            }
                                            else
                                            {
                                                newRow[j] = cell.NumericCellValue.ToString();
                                            }
                                            break;
                                        case CellType.String:
                                            newRow[j] = cell.StringCellValue;
                                            break;
                                        case CellType.Boolean:
                                            newRow[j] = cell.BooleanCellValue.ToString();
                                            break;
                                        case CellType.Blank:
                                            newRow[j] = "";
                                            break;
                                        default:
                                            newRow[j] = cell.ToString();
                                            break;
                                    }

                                }
                                else
                                {
                                    newRow[j] = cell.ToString().Trim();
                                }
                            }
                            else
                            {
                                newRow[j] = "";

                            }
                        }
                        catch
                        {

                            // A failure while reading one cell blanks only that cell, so the rest
                            // of the row and the sheet are still read.
                            newRow[j] = "";
                        }
                    }
                    //添加行
                    data.Rows.Add(newRow);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
