/*
 * Builds a fresh SQLite check database from a script next to the program, then writes a two-level
 * project tree for the tender and one bidder. It adds two tender bill items and a bidder bill that
 * changes one price, leaves one item out and adds another. It then calls QingBiaoHelper's reset
 * before CheckItem on the same database, connection and industry type, and prints the accord-check
 * and math-error tables. The connection stays open through every step and is closed even when one
 * of them throws.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Alvorio.PingBiao.QingBiao;
using Microsoft.Practices.EnterpriseLibrary.Data;

/// <summary>
/// pingbiao [XMType] [checkDb]
/// Makes a check database (123.db3) from 123.db3.sql, fills a tender bill and one bidder's bill that differs from it,
/// runs the bid-list checks through QingBiaoHelper as the client does (reset, then CheckItem) and prints the result rows.
/// XMType picks the industry variant ("1" building works ... "7" power); checkDb defaults to a new temp file.
/// </summary>
static class PingBiaoExample
{
    public static int Run(string[] args)
    {
        // Defaults to industry type "1" and a temp-folder file.
        string xmType = args.Length > 0 ? args[0] : "1";
        string file = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "123.db3");
        // Any existing file at the path is removed, so the script always runs against an empty
        // database.
        if (File.Exists(file)) File.Delete(file);
        Database db = DatabaseFactory.CreateDatabase("Data Source=" + file + ";Version=3;", "System.Data.SQLite");
        DbConnection conn = db.CreateConnection();
        conn.Open();
        try
        {
            // The whole script runs as a single command.
            Exec(conn, File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "123.db3.sql")));
            // Both the tender "ZB001" and bidder "DW1" get unit project "01" with child "001",
            // whose Parent_No is "01".
            foreach (string dw in new[] { "ZB001", "DW1" })
                foreach (object[] gc in new[] { new object[] { "1", "01", "教学楼", "" }, new object[] { "2", "001", "土建工程", "01" } })
                    Insert(conn, "PingBiao_ZB_DanWeiGC", "BiaoDuanGuid,DanWeiGuid,GCType,DanWeiGCNo,DanWeiGCName,Parent_No", "BD", dw, gc[0], gc[1], gc[2], gc[3]);
            // Marks the bidder as taking part in evaluation and as passed, so the check covers it.
            Insert(conn, "PingBiao_KaibiaoTouBiao", "BiaoDuanGuid,DanWeiGuid,DanWeiName,IsCanYuPb,ISNextPass", "BD", "DW1", "甲公司", "1", "1");
            string zb = "BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongheUnitPrice,ZongheTotalPrice,Parent_Qdbm,js";
            // Tender items: 100 × 10 = 1000 and 50 × 20 = 1000.
            Insert(conn, "PingBiao_ZB_QingDanItem", zb, "BD", "001", "土建工程", "010101001", "平整场地", "一类土", "m2", 100, 10, 1000, "", "1");
            Insert(conn, "PingBiao_ZB_QingDanItem", zb, "BD", "001", "土建工程", "010101002", "挖一般土方", "深2m", "m3", 50, 20, 1000, "", "1");
            string tb = "BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongHeUnitPrice,ZongHeTotalPrice," +
                "Quantity_OK,ZongHeUnitPrice_OK,ZongHeTotalPrice_OK,LaborUnitPrice_OK,MaterialUnitPrice_OK,MachineUnitPrice_OK,OverheadUnitPrice_OK,Profit_OK,Parent_Qdbm,js";
            // 010101001: 100 x 10 priced as 1200; 010101002 is missing; 010101009 is not in the tender.
            Insert(conn, "PingBiao_TB_QingDanItem", tb, "BD", "001", "土建工程", "DW1", "甲公司", "010101001", "平整场地", "一类土", "m2", 100, 10, 1200, 100, 10, 1200, 10, 0, 0, 0, 0, "", "1");
            // Consistent extra item, 5 × 8 = 40.
            Insert(conn, "PingBiao_TB_QingDanItem", tb, "BD", "001", "土建工程", "DW1", "甲公司", "010101009", "余方弃置", "", "m3", 5, 8, 40, 5, 8, 40, 8, 0, 0, 0, 0, "", "1");
            Insert(conn, "PingBiao_ZB_QingDanItem_BiaoTi", "BiaoDuanGuid,DanWeiGCNo,Xh,Mc", "BD", "001", "A", "土石方工程");
            // The section total 1240 equals 1200 + 40, the bidder's two item totals.
            Insert(conn, "PingBiao_TB_QdFb", "BiaoDuanGuid,DanWeiGCNo,DanWeiGuid,lb,Xh,Mc,Je", "BD", "001", "DW1", "1", "A", "土石方工程", 1240);
            // The fee summary carries the same 1240.
            Insert(conn, "PingBiao_TB_FywjMx", "BiaoDuanGuid,DanWeiGCNo,DanWeiGuid,fyxlb,Je_OK", "BD", "001", "DW1", "分部分项工程费", 1240);

            QingBiaoHelper helper = new QingBiaoHelper();
            // Prints each progress report as percent, step and bidder name.
            helper.processEvent += (step, dwName, dwgcName, pct) => Console.WriteLine("[" + pct + "%] " + step + " " + dwName);
            // Both calls take the same section "BD", database, connection and xmType.
            helper.QingBiaoReset("BD", db, conn, "", xmType);
            helper.CheckItem("BD", "DW1", "甲公司", db, conn, "", xmType);

            Print(conn, "PingBiao_Eval_QingDanAccordCheck", "QingDanNO,QingDanName,ErrorType,ErrorContent,RightContent");
            Print(conn, "PingBiao_Eval_MathErrors", "DanWeiGCName,Formula,TSXX,TotalPrice,CalTotalPrice");
            Console.WriteLine("check database: " + file);
            return 0;
        }
        finally
        {
            // Runs even when the script or a check throws.
            conn.Close();
        }
    }

    static void Exec(DbConnection conn, string sql)
    {
        using (DbCommand cmd = conn.CreateCommand())
        {
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }
    }

    static void Insert(DbConnection conn, string table, string cols, params object[] vals)
    {
        using (DbCommand cmd = conn.CreateCommand())
        {
            string[] names = cols.Split(',');
            // Parameter names repeat the column names. For "A,B" the command is "INSERT INTO T
            // (A,B) VALUES (@A,@B)", and vals must supply at least one value per column in that
            // order.
            cmd.CommandText = "INSERT INTO " + table + " (" + cols + ") VALUES (@" + string.Join(",@", names) + ")";
            for (int i = 0; i < names.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = names[i];
                p.Value = vals[i];
                cmd.Parameters.Add(p);
            }
            cmd.ExecuteNonQuery();
        }
    }

    static void Print(DbConnection conn, string table, string cols)
    {
        Console.WriteLine("== " + table);
        using (DbCommand cmd = conn.CreateCommand())
        {
            // The selected table must have a Row_ID column to order by, so rows print in insertion
            // order.
            cmd.CommandText = "SELECT " + cols + " FROM " + table + " ORDER BY Row_ID";
            using (DbDataReader r = cmd.ExecuteReader())
                while (r.Read())
                {
                    object[] v = new object[r.FieldCount];
                    r.GetValues(v);
                    // Convert.ToString turns DBNull fields into empty text.
                    Console.WriteLine(string.Join(" | ", Array.ConvertAll(v, Convert.ToString)));
                }
        }
    }
}
