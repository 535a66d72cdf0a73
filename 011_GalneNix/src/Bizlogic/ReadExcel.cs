/*
 * Reads a workbook through the ACE OLE DB provider instead of NPOI. Each method opens its own
 * connection to the file, runs one operation and closes it. HDR=NO makes the first row ordinary
 * data instead of column names, and IMEX=1 reads mixed-type columns as text.
 */
using System.Data;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;

namespace GalneNix.Bizlogic
{
    public class ReadExcel
    {
        /// <summary>
        /// 从excel文件中读取
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public DataTable ReadExcelFromFile(string FilePath, string tableName)
        {
            string strConn = "Provider=Microsoft.ACE.OLEDB.12.0;" +
                "Data Source = " + FilePath + ";" + "Extended Properties = 'Excel 12.0;HDR=NO;IMEX=1'";
            System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(strConn);
            conn.Open();
            string strExcel = tableName;
            // Adding "$" inside the brackets selects the whole worksheet, so tableName is a bare
            // sheet name; "Sheet1", for example, becomes [Sheet1$].
            string sql = "SELECT * FROM [" + strExcel + "$]";
            System.Data.OleDb.OleDbDataAdapter adapter = new System.Data.OleDb.OleDbDataAdapter(sql, conn);
            DataTable table = new DataTable(strExcel);
            adapter.Fill(table);
            conn.Close();
            return table;
        }

        /// <summary>
        /// 获得所有表sheet
        /// </summary>
        /// <param name="FilePath"></param>
        /// <returns></returns>
        public DataTable GetAllSheets(string FilePath)
        {
            string strConn = "Provider=Microsoft.ACE.OLEDB.12.0;" +
                "Data Source = " + FilePath + ";" + "Extended Properties = 'Excel 12.0;HDR=NO;IMEX=1'";
            System.Data.OleDb.OleDbConnection conn = new System.Data.OleDb.OleDbConnection(strConn);
            conn.Open();
            // The restriction array filters only on table type, keeping the rows of type "TABLE";
            // the three nulls match any catalog, schema and name.
            DataTable schemaDataTable = conn.GetOleDbSchemaTable(System.Data.OleDb.OleDbSchemaGuid.Tables, new object[] { null, null, null, "TABLE" });
            conn.Close();
            return schemaDataTable;
        }
    }
}
