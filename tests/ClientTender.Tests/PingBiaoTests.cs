/*
 * Builds a throwaway SQLite evaluation database for each test, fills one section with a tender and
 * two bids, runs the QingBiaoHelper or QingBiaoFactory checks and asserts on the rows they write
 * into the PingBiao_Eval_* result tables. QingBiaoDb owns the file and one open connection, which
 * the inserts, the queries and the check calls all share. Section seeds the data through the Z, T,
 * TQ and TM row builders. Check resets the section and then checks bidders one at a time, and Res
 * and Cell read the results back. DW2 copies the tender in most lists, so most expected findings
 * belong to DW1.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using Alvorio.PingBiao.QingBiao;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Xunit;

namespace ClientTender.Tests
{
    /// <summary>A check database (123.db3) made from 009's schema and filled in code: section BD, tender ZB001, bidders DW1/DW2.</summary>
    public sealed class QingBiaoDb : IDisposable
    {
        /// <summary>
        /// Path of the temporary .db3 file. Its name embeds a fresh GUID so separate instances get
        /// separate files, and Dispose deletes it.
        /// </summary>
        public readonly string File;
        /// <summary>
        /// Enterprise Library Database built on the same connection string as Conn. Check and the
        /// factory tests pass it to the helper together with Conn.
        /// </summary>
        public readonly Database Db;
        /// <summary>
        /// The one open connection that Exec, Row and Query use and that every check receives, so
        /// seeded rows and written results are read and written through the same connection.
        /// </summary>
        public readonly DbConnection Conn;

        public QingBiaoDb()
        {
            File = Path.Combine(Path.GetTempPath(), "qb" + Guid.NewGuid().ToString("N") + ".db3");
            // Version=3 selects the SQLite 3 format; System.Data.SQLite creates the file when the
            // connection first opens.
            Db = DatabaseFactory.CreateDatabase("Data Source=" + File + ";Version=3;", "System.Data.SQLite");
            Conn = Db.CreateConnection();
            Conn.Open();
            // Runs the whole schema script from the test output folder as one command text, so
            // 123.db3.sql must be copied next to the test assembly and must define every table the
            // tests insert into or query.
            Exec(System.IO.File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "123.db3.sql")));
        }

        /// <summary>
        /// Runs SQL that needs no parameters and returns no rows; the tests use it for the schema
        /// and for deletes and updates between checks.
        /// </summary>
        public void Exec(string sql)
        {
            DbCommand cmd = Conn.CreateCommand();
            cmd.CommandText = sql;
            cmd.ExecuteNonQuery();
        }

        /// <summary>Inserts one row: cols "A,B,C" and their values.</summary>
        public QingBiaoDb Row(string table, string cols, params object[] vals)
        {
            DbCommand cmd = Conn.CreateCommand();
            string[] names = cols.Split(',');
            // The statement is built from the column list itself. For example, cols "Xh,Mc" gives
            // INSERT INTO t (Xh,Mc) VALUES (@Xh,@Mc), so column names double as parameter names
            // and the list must not have spaces around its commas.
            cmd.CommandText = "INSERT INTO " + table + " (" + cols + ") VALUES (@" + string.Join(",@", names) + ")";
            for (int i = 0; i < names.Length; i++)
            {
                DbParameter p = cmd.CreateParameter();
                p.ParameterName = names[i];
                // vals needs at least one value per column. A null is stored as NULL through
                // DBNull, which is how tests plant headings and measure items that have no number.
                p.Value = vals[i] ?? DBNull.Value;
                cmd.Parameters.Add(p);
            }
            cmd.ExecuteNonQuery();
            // Returning the same instance lets Section and the building-variant test chain several
            // inserts in one statement.
            return this;
        }

        public DataTable Query(string sql)
        {
            DataTable dt = new DataTable();
            using (DbCommand cmd = Conn.CreateCommand())
            {
                cmd.CommandText = sql;
                // Load reads every row and column before the reader and command are disposed, so
                // the returned table holds a complete copy of the result.
                using (DbDataReader r = cmd.ExecuteReader()) dt.Load(r);
            }
            return dt;
        }

        public void Dispose()
        {
            // The connection is closed before the file is deleted, so the file is no longer held
            // open by it.
            Conn.Close();
            System.IO.File.Delete(File);
        }
    }

    public class PingBiaoTests
    {
        /// <summary>
        /// Section key used by the rows that Section seeds and by every check call in this class.
        /// </summary>
        const string BD = "BD";
        /// <summary>
        /// Split at the commas into the three leading values of each row built by Z and T: section
        /// BD, unit project 001 and its name. These match the 001 unit-project rows that Section
        /// inserts for the tender and both bidders.
        /// </summary>
        const string GC = "BD,001,土建工程";

        /// <summary>Tender row: BiaoDuanGuid,DanWeiGCNo,DanWeiGCName then the given columns.</summary>
        static void Z(QingBiaoDb d, string table, string cols, params object[] vals)
        {
            object[] all = new object[vals.Length + 3];
            // The first three slots take BD, 001 and 土建工程, and the caller's values follow. For
            // example, Z(d, t, "Xh,Mc", "A", "土石方工程") inserts BD, 001, 土建工程, A, 土石方工程.
            GC.Split(',').CopyTo(all, 0);
            vals.CopyTo(all, 3);
            d.Row(table, "BiaoDuanGuid,DanWeiGCNo,DanWeiGCName," + cols, all);
        }

        /// <summary>Bid row of bidder dw: BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName then the given columns.</summary>
        static void T(QingBiaoDb d, string dw, string table, string cols, params object[] vals)
        {
            object[] all = new object[vals.Length + 5];
            GC.Split(',').CopyTo(all, 0);
            all[3] = dw;
            // Same name rule as in Section, Check and the reflection test: DW1 is 甲公司 and any
            // other guid is 乙公司, so results keyed by name agree with results keyed by guid.
            all[4] = dw == "DW1" ? "甲公司" : "乙公司";
            vals.CopyTo(all, 5);
            d.Row(table, "BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName," + cols, all);
        }

        // Priced rows carry the checked (_OK) copies and the unit price split (all labour here).
        const string OK = "MaterialUnitPrice,MachineUnitPrice,OverheadUnitPrice,Profit,MaterialUnitPrice_OK,MachineUnitPrice_OK,OverheadUnitPrice_OK,Profit_OK,DuoQueX,LaborUnitPrice,LaborUnitPrice_OK,";
        /// <summary>
        /// Seeds one bid list item. The eight price-split columns and their _OK copies are zero,
        /// DuoQueX is "0", labour carries the whole unit price, and each _OK column repeats the bid
        /// value. The total is taken as given, not computed, so a row of 100 × 10 with total 1200
        /// plants an arithmetic error.
        /// </summary>
        static void TQ(QingBiaoDb d, string dw, string no, string name, string tz, string unit, double qty, double price, double total)
        {
            T(d, dw, "PingBiao_TB_QingDanItem", OK + "QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongHeUnitPrice,ZongHeTotalPrice,Quantity_OK,ZongHeUnitPrice_OK,ZongHeTotalPrice_OK,QingDanName_OK,XiangMuTZ_OK,Unit_OK,Parent_Qdbm,js",
                0, 0, 0, 0, 0, 0, 0, 0, "0", price, price, no, name, tz, unit, qty, price, total, qty, price, total, name, tz, unit, "", "1");
        }
        /// <summary>
        /// Same pattern for a quantity measure item, with OrderNum as the item number. The total
        /// again is taken as given rather than derived from quantity times price.
        /// </summary>
        static void TM(QingBiaoDb d, string dw, string no, string name, string unit, double qty, double price, double total)
        {
            T(d, dw, "PingBiao_TB_MeasureItem", OK + "OrderNum,MeasureItemName,Unit,Quantity,ZongHeUnitPrice,ZongHeTotalPrice,Quantity_OK,ZongHeUnitPrice_OK,ZongHeTotalPrice_OK,MeasureItemName_OK",
                0, 0, 0, 0, 0, 0, 0, 0, "0", price, price, no, name, unit, qty, price, total, qty, price, total, name);
        }

        /// <summary>
        /// Section BD with one unit project (001 土建工程 under single project 01); bidder DW2 prices every list as the tender
        /// gives it, DW1 differs in each list.
        /// </summary>
        static QingBiaoDb Section()
        {
            // Each call creates a new database, so rows that one test inserts or deletes never
            // reach another test.
            QingBiaoDb d = new QingBiaoDb();
            // ZB001 is the tender and DW1 and DW2 are the bidders. Each gets single project 01
            // (GCType 1, no parent) and unit project 001 (GCType 2), whose Parent_No points at 01.
            foreach (string dw in new[] { "ZB001", "DW1", "DW2" })
                d.Row("PingBiao_ZB_DanWeiGC", "BiaoDuanGuid,DanWeiGuid,GCType,DanWeiGCNo,DanWeiGCName,Parent_No", BD, dw, "1", "01", "教学楼", "")
                 .Row("PingBiao_ZB_DanWeiGC", "BiaoDuanGuid,DanWeiGuid,GCType,DanWeiGCNo,DanWeiGCName,Parent_No", BD, dw, "2", "001", "土建工程", "01");
            // Bid totals: DW2 = 2450 + 20098 + 16500, DW1 = 3340 + 23628 + 15500 (bill, measures, other items).
            foreach (string dw in new[] { "DW1", "DW2" })
            {
                // Bill, measure and other-item fees plus their sum at index 3, which is also
                // stored as TouBiaoTotal. DW1's 3340 is 1200 + 1000 + 1100 + 40 from its list
                // rows, and its 23628 is 49 + 49 + 30 + 10000 + 10500 + 3000. DW2's 20098 is 49 +
                // 24.5 + 24.5 + 10000 + 10000.
                double[] fee = dw == "DW1" ? new double[] { 3340, 23628, 15500, 42468 } : new double[] { 2450, 20098, 16500, 39048 };
                d.Row("PingBiao_KaibiaoTouBiao", "BiaoDuanGuid,DanWeiGuid,DanWeiName,AnBiaoNo,IsCanYuPb,ISNextPass,TouBiaoTotal", BD, dw, dw == "DW1" ? "甲公司" : "乙公司", dw, "1", "1", fee[3]);
                string[] lb = { "分部分项工程费", "措施项目费", "其他项目费", "合计" };
                for (int i = 0; i < 4; i++)
                    T(d, dw, "PingBiao_TB_FywjMx", "fyxlb,Je_OK", lb[i], fee[i]);
                // The same total is repeated in the detail quote and in the 投标总价 bookmark text, so
                // every place that stores a bidder's total agrees with fee[3].
                T(d, dw, "PingBiao_TouBiao_DetailBaoJia", "OrderNum,TouBiaoTotal", "1", fee[3]);
                T(d, dw, "PingBiao_TBInfoMx", "BookMarkName,Markvalue", "投标总价", fee[3].ToString());
                // Day-work labour amount: 1200 for DW1 (8 × 150) and 1500 for DW2 (10 × 150),
                // matching the 计日工 details seeded further down.
                T(d, dw, "PingBiao_TB_JiRiGBT", "Lb,je_OK", "人工", dw == "DW1" ? 1200 : 1500);
                // One bid heading A per bidder, with the bill fee fee[0] as its amount, matching
                // the tender heading A inserted just below.
                T(d, dw, "PingBiao_TB_QdFb", "lb,Xh,Mc,Je", "1", "A", "土石方工程", fee[0]);
            }
            // 分部分项清单（一个分部标题）
            Z(d, "PingBiao_ZB_QingDanItem_BiaoTi", "Xh,Mc", "A", "土石方工程");
            string zq = "QingDanNO,QingDanName,XiangMuTZ,Unit,Quantity,ZongheUnitPrice,ZongheTotalPrice,Parent_Qdbm,js";
            Z(d, "PingBiao_ZB_QingDanItem", zq, "010101001", "平整场地", "一类土", "m2", 100, 10, 1000, "", "1");
            Z(d, "PingBiao_ZB_QingDanItem", zq, "010101002", "挖一般土方", "深2m", "m3", 50, 20, 1000, "", "1");
            Z(d, "PingBiao_ZB_QingDanItem", zq, "010101003", "回填方", "夯填", "m3", 30, 15, 450, "", "1");
            // DW2 repeats the three tender items field for field, so the list check writes no rows
            // for it.
            TQ(d, "DW2", "010101001", "平整场地", "一类土", "m2", 100, 10, 1000);
            TQ(d, "DW2", "010101002", "挖一般土方", "深2m", "m3", 50, 20, 1000);
            TQ(d, "DW2", "010101003", "回填方", "夯填", "m3", 30, 15, 450);
            // DW1 plants one case of each kind. 010101001 appears twice, the first time with total
            // 1200 against 100 × 10. 010101002 has a changed name, feature, unit and quantity.
            // 010101003 is left out, and 010101009 is added.
            TQ(d, "DW1", "010101001", "平整场地", "一类土", "m2", 100, 10, 1200);
            TQ(d, "DW1", "010101001", "平整场地", "一类土", "m2", 100, 10, 1000);
            TQ(d, "DW1", "010101002", "挖基坑土方", "深3m", "m2", 55, 20, 1100);
            TQ(d, "DW1", "010101009", "余方弃置", "", "m3", 5, 8, 40);
            // 措施项目一（费率项）
            Z(d, "PingBiao_ZB_MeasureItem_Main", "Xh,Mc,Xmlb", "1", "安全文明施工费", "安全文明");
            Z(d, "PingBiao_ZB_MeasureItem_Main", "Xh,Mc,Xmlb", "2", "夜间施工增加费", "夜间");
            Z(d, "PingBiao_ZB_MeasureItem_Main", "Xh,Mc,Xmlb", "3", "二次搬运费", "搬运");
            string cs1 = "Xh,Mc,Xmlb,Js,Fl,Je,Js_OK,Fl_OK,Je_OK";
            // Both bidders bid rate item 1 at base 2450 and rate 2, giving 49.
            foreach (string dw in new[] { "DW1", "DW2" })
                T(d, dw, "PingBiao_TB_Csxm1Mx", cs1, "1", "安全文明施工费", "安全文明", 2450, 2, 49, 2450, 2, 49);
            // DW2 bids items 2 and 3 at rate 1: 2450 × 1% = 24.5 each.
            T(d, "DW2", "PingBiao_TB_Csxm1Mx", cs1, "2", "夜间施工增加费", "夜间", 2450, 1, 24.5, 2450, 1, 24.5);
            T(d, "DW2", "PingBiao_TB_Csxm1Mx", cs1, "3", "二次搬运费", "搬运", 2450, 1, 24.5, 2450, 1, 24.5);
            // DW1 repeats item 1, names item 2 夜间施工费 and states 30 where 2450 × 1% gives 24.5. It
            // has no item 3.
            T(d, "DW1", "PingBiao_TB_Csxm1Mx", cs1, "1", "安全文明施工费", "安全文明", 2450, 2, 49, 2450, 2, 49);
            T(d, "DW1", "PingBiao_TB_Csxm1Mx", cs1, "2", "夜间施工费", "夜间", 2450, 1, 30, 2450, 1, 30);
            // 措施项目二（计量项）
            Z(d, "PingBiao_ZB_MeasureItem", "OrderNum,MeasureItemName,Unit,Quantity,MeasureItemType", "011701001", "综合脚手架", "m2", 500, "1");
            Z(d, "PingBiao_ZB_MeasureItem", "OrderNum,MeasureItemName,Unit,Quantity,MeasureItemType", "011702001", "模板", "m2", 200, "1");
            foreach (string dw in new[] { "DW1", "DW2" })
                TM(d, dw, "011701001", "综合脚手架", "m2", 500, 20, 10000);
            TM(d, "DW2", "011702001", "模板", "m2", 200, 50, 10000);
            // DW1 bids the formwork at quantity 210 against the tender's 200, and adds 011703001,
            // which the tender does not have.
            TM(d, "DW1", "011702001", "模板", "m2", 210, 50, 10500);
            TM(d, "DW1", "011703001", "垂直运输", "天", 30, 100, 3000);
            // 其他项目
            string qt = "OrderNum,OtherItemName,TotalPrice";
            Z(d, "PingBiao_ZB_OtherItem", qt, "1", "暂列金额", 10000);
            Z(d, "PingBiao_ZB_OtherItem", qt, "2", "专业工程暂估价", 5000);
            Z(d, "PingBiao_ZB_OtherItem", qt, "3", "计日工", 1500);
            foreach (string dw in new[] { "DW1", "DW2" })
            {
                // DW1 bids the 暂列金额 at 9000 against the tender's 10000; the other two items match
                // for both bidders.
                T(d, dw, "PingBiao_TB_OtherItem", qt + ",TotalPrice_OK", "1", "暂列金额", dw == "DW1" ? 9000 : 10000, dw == "DW1" ? 9000 : 10000);
                T(d, dw, "PingBiao_TB_OtherItem", qt + ",TotalPrice_OK", "2", "专业工程暂估价", 5000, 5000);
                T(d, dw, "PingBiao_TB_OtherItem", qt + ",TotalPrice_OK", "3", "计日工", 1500, 1500);
            }
            // 暂列金额明细
            Z(d, "PingBiao_ZB_ZanLieJEMX", "Xh,Mc,Dw,ZdJe", "1", "设计变更", "项", 6000);
            Z(d, "PingBiao_ZB_ZanLieJEMX", "Xh,Mc,Dw,ZdJe", "2", "材料价差", "项", 4000);
            foreach (string dw in new[] { "DW1", "DW2" })
                T(d, dw, "PingBiao_TB_ZanLieJEMX", "Xh,Mc,Dw,ZdJe,ZdJe_OK", "1", "设计变更", "项", 6000, 6000);
            T(d, "DW2", "PingBiao_TB_ZanLieJEMX", "Xh,Mc,Dw,ZdJe,ZdJe_OK", "2", "材料价差", "项", 4000, 4000);
            // DW1 replaces detail 2 with a different name, unit and amount: 3000 in 元 against 4000
            // in 项.
            T(d, "DW1", "PingBiao_TB_ZanLieJEMX", "Xh,Mc,Dw,ZdJe,ZdJe_OK", "2", "材料价格风险", "元", 3000, 3000);
            // 材料暂估单价
            string cl = "Xh,Clbh,RcjId,Mc,Ggxh,Dw,Sl,Dj,Hj", tcl = cl + ",Sl_OK,Dj_OK,Hj_OK";
            Z(d, "PingBiao_ZB_CaiLiaoZGMX", cl, "1", "C1", "C1", "钢筋", "HRB400", "t", 10, 4000, 40000);
            Z(d, "PingBiao_ZB_CaiLiaoZGMX", cl, "2", "C2", "C2", "水泥", "P.O42.5", "t", 20, 500, 10000);
            T(d, "DW2", "PingBiao_TB_CaiLiaoZGMX", tcl, "1", "C1", "C1", "钢筋", "HRB400", "t", 10, 4000, 40000, 10, 4000, 40000);
            T(d, "DW2", "PingBiao_TB_CaiLiaoZGMX", tcl, "2", "C2", "C2", "水泥", "P.O42.5", "t", 20, 500, 10000, 20, 500, 10000);
            // DW1 prices C1 at 4200 instead of 4000, leaves out C2 and adds C3.
            T(d, "DW1", "PingBiao_TB_CaiLiaoZGMX", tcl, "1", "C1", "C1", "钢筋", "HRB400", "t", 10, 4200, 42000, 10, 4200, 42000);
            T(d, "DW1", "PingBiao_TB_CaiLiaoZGMX", tcl, "3", "C3", "C3", "砂", "中砂", "m3", 30, 100, 3000, 30, 100, 3000);
            // 专业工程暂估价
            Z(d, "PingBiao_ZB_ZhuanYeGCZGJ", "Xh,Mc,Gcnr,Je", "1", "幕墙工程", "玻璃幕墙", 5000);
            // DW1 bids 4500 against the tender's 5000, and DW2 bids 5000.
            foreach (string dw in new[] { "DW1", "DW2" })
                T(d, dw, "PingBiao_TB_ZhuanYeGCZGJMX", "Xh,Mc,Gcnr,Je,Je_OK", "1", "幕墙工程", "玻璃幕墙", dw == "DW1" ? 4500 : 5000, dw == "DW1" ? 4500 : 5000);
            // 计日工
            Z(d, "PingBiao_ZB_JiRiGMX", "Xh,Mc,Dw,ZdSl,Zhdj,Zhhj", "1", "普工", "工日", 10, 150, 1500);
            // DW1 states 8 工日 against the tender's 10, so its total is 8 × 150 = 1200 instead of
            // 1500.
            foreach (string dw in new[] { "DW1", "DW2" })
                T(d, dw, "PingBiao_TB_JiRiGMX", "Xh,Mc,Dw,ZdSl,Zhdj,Zhhj,ZdSl_OK,Zhdj_OK,Zhhj_OK,Lb", "1", "普工", "工日", dw == "DW1" ? 8 : 10, 150, dw == "DW1" ? 1200 : 1500, dw == "DW1" ? 8 : 10, 150, dw == "DW1" ? 1200 : 1500, "人工");
            // 发包人供应材料
            Z(d, "PingBiao_ZB_JiaGongCL", cl, "1", "J1", "J1", "商品混凝土", "C30", "m3", 100, 450, 45000);
            // DW1 prices J1 at 460 (total 46000) instead of the tender's 450.
            foreach (string dw in new[] { "DW1", "DW2" })
                T(d, dw, "PingBiao_TB_FbrgyclMx", tcl, "1", "J1", "J1", "商品混凝土", "C30", "m3", 100, dw == "DW1" ? 460 : 450, dw == "DW1" ? 46000 : 45000, 100, dw == "DW1" ? 460 : 450, dw == "DW1" ? 46000 : 45000);
            // 规费
            d.Row("PingBiao_Eval_GuiFeiList", "GuifeiId,GuifeiName,GuifeiType,GuifeiLb", 1, "社会保障费", "1", "社保");
            // Guifei1 holds the rate that the fee check reports for fee id 1. Here it is 0.03.
            d.Row("PingBiao_Eval_GuiFeiProjectSet", "BiaoDuanGuid,DanWeiGcNO,DanWeiGcName,Guifei1", BD, "001", "土建工程", "0.03");
            // Both bidders state base 100000. 100000 × 0.03 = 3000, so DW2's 3000 agrees and DW1's
            // 3100 is 100 too high.
            foreach (string dw in new[] { "DW1", "DW2" })
                T(d, dw, "PingBiao_TB_FeiYongWJ", "OrderNum,FeiYongName,FeiYongXType,QuFeiJS,FeiLv,TotalPrice", "5", "社会保障费", "社保", 100000, 3, dw == "DW1" ? 3100 : 3000);
            return d;
        }

        /// <summary>Runs 006's call sequence (reset, then one bidder at a time) through the helper.</summary>
        static void Check(QingBiaoDb d, string xmType, params string[] bidders)
        {
            // A new helper is created on each call. QingBiaoReset runs before any bidder is
            // checked, so the result tables hold only this run's rows.
            QingBiaoHelper h = new QingBiaoHelper();
            h.QingBiaoReset(BD, d.Db, d.Conn, "", xmType);
            foreach (string dw in bidders)
                h.CheckItem(BD, dw, dw == "DW1" ? "甲公司" : "乙公司", d.Db, d.Conn, "", xmType);
        }

        /// <summary>"key:value" of two columns of a result table for one bidder, in insert order.</summary>
        static string[] Res(QingBiaoDb d, string table, string dw, string key, string col)
        {
            // Assertions compare whole arrays, so both the row order and the row count matter.
            DataTable dt = d.Query("SELECT " + key + "," + col + " FROM " + table + " WHERE DanWeiGuid='" + dw + "' ORDER BY Row_ID");
            string[] r = new string[dt.Rows.Count];
            // A NULL key reads as an empty string, so a heading stored without a number shows up
            // as ":清单标题重复".
            for (int i = 0; i < r.Length; i++) r[i] = dt.Rows[i][0] + ":" + dt.Rows[i][1];
            return r;
        }

        static string Cell(QingBiaoDb d, string sql)
        {
            // Returns the first column of the first row, with NULL read as an empty string.
            // Rows[0] throws when the query returns no row.
            return Convert.ToString(d.Query(sql).Rows[0][0]);
        }

        // Called back by the helper's processEvent, bound by reflection as CheckBSForm binds its own handler.
        readonly System.Collections.Generic.List<string> steps = new System.Collections.Generic.List<string>();
        /// <summary>
        /// Records each progress call as step/name/percent, for example 完成/甲公司/100. The steps list
        /// keeps the entries in call order for the reflection test.
        /// </summary>
        void QingBiaoProgressBar(string StepName, string DWName, string DWGCName, int process)
        {
            steps.Add(StepName + "/" + DWName + "/" + process);
        }

        [Fact]
        public void CheckBSFormCallsTheHelperByReflectionForOneBidder()
        {
            using (QingBiaoDb d = Section())
            {
                System.Reflection.Assembly ass = System.Reflection.Assembly.LoadFile(typeof(QingBiaoHelper).Assembly.Location);
                Type type = ass.GetType("Alvorio.PingBiao.QingBiao.QingBiaoHelper");
                object obj = Activator.CreateInstance(type);
                System.Reflection.EventInfo ev = type.GetEvent("processEvent");
                // CreateDelegate needs the private handler's signature to match processEvent's
                // delegate type, and throws when it does not.
                ev.AddEventHandler(obj, Delegate.CreateDelegate(ev.EventHandlerType, this, GetType().GetMethod("QingBiaoProgressBar", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)));
                // Overloads are picked by their exact parameter lists. Invoke wraps any exception
                // the helper throws in a TargetInvocationException.
                type.GetMethod("QingBiaoReset", new[] { typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).Invoke(obj, new object[] { BD, d.Db, d.Conn, "", "1" });
                type.GetMethod("CheckItem", new[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).Invoke(obj, new object[] { BD, "DW1", "甲公司", d.Db, d.Conn, "", "1" });

                // A single-bidder run reports 13 steps in all, from 0 at the list check to 100 at
                // 完成.
                Assert.Equal("清单合规性检查/甲公司/0", steps[0]);
                Assert.Equal("完成/甲公司/100", steps[steps.Count - 1]);
                Assert.Equal(13, steps.Count);
                // Only DW1 was checked, so the list result table holds no other bidder's rows.
                Assert.Equal("0", Cell(d, "SELECT count(*) FROM PingBiao_Eval_QingDanAccordCheck WHERE DanWeiGuid<>'DW1'"));
                Assert.Equal(4, Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW1", "QingDanNO", "ErrorType").Length);
            }
        }

        [Fact]
        public void ListCheckFindsMissingExtraDuplicateAndChangedItems()
        {
            using (QingBiaoDb d = Section())
            {
                Check(d, "1", "DW1", "DW2");
                // Findings come in this order, not in tender order: missing 003 is type 8, changed
                // 002 is 10, extra 009 is 9 and duplicated 001 is 18.
                Assert.Equal(new[] { "010101003:8", "010101002:10", "010101009:9", "010101001:18" }, Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW1", "QingDanNO", "ErrorType"));
                // The missing and extra items get adjustment types 801 and 901. The changed and
                // duplicated items both get 100.
                Assert.Equal(new[] { "010101003:801", "010101002:100", "010101009:901", "010101001:100" }, Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW1", "QingDanNO", "TiaoZhengType"));
                // ErrorNum counts the four fields that differ. ErrorContent lists DW1's values and
                // RightContent the tender's, each joined with ~.
                Assert.Equal("4|错误清单名称：挖基坑土方~错误项目特征：深3m~错误清单单位：m2~错误清单数量：55|正确清单名称：挖一般土方~正确项目特征：深2m~正确清单单位：m3~正确清单数量：50",
                    Cell(d, "SELECT ErrorNum||'|'||ErrorContent||'|'||RightContent FROM PingBiao_Eval_QingDanAccordCheck WHERE QingDanNO='010101002'"));
                Assert.Empty(Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW2", "QingDanNO", "ErrorType"));
                // An extra item is taken out at its bid amount, price times bid quantity (5 x 8), and a missing one added at
                // the highest unit price bid for it times the tender quantity (15 x 30), here and in variants 7, 6 and 5.
                Assert.Equal("-40", Cell(d, "SELECT TiaoZhengTotal FROM PingBiao_Eval_QingDanAccordCheck WHERE QingDanNO='010101009'"));
                Assert.Equal("450", Cell(d, "SELECT TiaoZhengTotal FROM PingBiao_Eval_QingDanAccordCheck WHERE QingDanNO='010101003'"));
                foreach (string xmType in new[] { "7", "6", "5" })
                {
                    d.Exec("DELETE FROM PingBiao_Eval_QingDanAccordCheck");
                    Check(d, xmType, "DW1");
                    Assert.Equal("-40", Cell(d, "SELECT TiaoZhengTotal FROM PingBiao_Eval_QingDanAccordCheck WHERE QingDanNO='010101009'"));
                    Assert.Equal("450", Cell(d, "SELECT TiaoZhengTotal FROM PingBiao_Eval_QingDanAccordCheck WHERE QingDanNO='010101003'"));
                }
                // A bid heading without a number does not stop the load; it goes to the repeat list as the other loads do.
                T(d, "DW1", "PingBiao_TB_QdFb", "lb,Xh,Mc,Je", "1", null, "无编号", 0);
                Check(d, "1", "DW1");
                Assert.Equal(new[] { "010101003:8", "010101002:10", "010101009:9", "010101001:18", ":清单标题重复" }, Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW1", "QingDanNO", "ErrorType"));
            }
        }

        [Fact]
        public void MeasureItemChecksCoverRateItemsAndQuantityItems()
        {
            using (QingBiaoDb d = Section())
            {
                Check(d, "1", "DW1", "DW2");
                // Both measure lists are covered: rate item 3 missing (8), item 2 renamed (5),
                // item 1 duplicated (19) and quantity item 011702001 at 210 against 200 (7). DW1's
                // extra 011703001 adds no row.
                Assert.Equal(new[] { "3:8", "2:5", "1:19", "011702001:7" }, Res(d, "PingBiao_Eval_MeasureAccordCheck", "DW1", "XH", "ErrorType"));
                Assert.Equal(new[] { "3:措施项目一", "2:措施项目一", "1:措施项目一", "011702001:措施项目二" }, Res(d, "PingBiao_Eval_MeasureAccordCheck", "DW1", "XH", "ErrorDescription"));
                // A missing rate item is priced at the highest amount bid for it.
                Assert.Equal("24.5", Cell(d, "SELECT TiaoZhengTotal FROM PingBiao_Eval_MeasureAccordCheck WHERE XH='3'"));
                Assert.Empty(Res(d, "PingBiao_Eval_MeasureAccordCheck", "DW2", "XH", "ErrorType"));
                // A bid measure item without a number does not stop the load.
                TM(d, "DW1", null, "无编号", "项", 1, 0, 0);
                Check(d, "1", "DW1");
                Assert.Equal(new[] { "3:8", "2:5", "1:19", "011702001:7" }, Res(d, "PingBiao_Eval_MeasureAccordCheck", "DW1", "XH", "ErrorType"));
                // A missing quantity item is priced at the highest amount bid for it (DW2's 10000), in variants 7, 6 and 5 too.
                d.Exec("DELETE FROM PingBiao_TB_MeasureItem WHERE DanWeiGuid='DW1' AND OrderNum='011701001'");
                foreach (string xmType in new[] { "1", "7", "6", "5" })
                {
                    Check(d, xmType, "DW1");
                    // The variant is prefixed on both sides, so a failing assertion shows which
                    // variant gave the wrong value.
                    Assert.Equal(xmType + ":10000", xmType + ":" + Cell(d, "SELECT TiaoZhengTotal FROM PingBiao_Eval_MeasureAccordCheck WHERE XH='011701001'"));
                }
            }
        }

        [Theory]
        [InlineData("其他项目", "1:暂列金额不同", "1000")]
        [InlineData("暂列金额", "2:暂列金额名称错误,<br/>单位错误,<br/>金额错误", "1000")]
        [InlineData("暂估材料", "C2:暂估材料缺项目|C1:暂估材料单价错误|C3:暂估材料多项目", "0")]
        [InlineData("专业工程暂估价", "1:专业工程暂估价金额错误", "500")]
        [InlineData("计日工", "1:计日工数量错误", "300")]
        [InlineData("甲供材料", "J1:甲供材料单价错误", "0")]
        public void OtherListChecksReportEachDifference(string list, string rows, string firstAdjustment)
        {
            using (QingBiaoDb d = Section())
            {
                Check(d, "1", "DW1", "DW2");
                // Rows of one list for both bidders in insert order, with XH and ErrorType joined
                // the way the expected strings are written.
                DataTable dt = d.Query("SELECT XH||':'||ErrorType, TiaoZhengTotal, DanWeiGuid FROM PingBiao_Eval_OtherAccordCheck WHERE ErrorDescription='" + list + "' ORDER BY Row_ID");
                string[] got = new string[dt.Rows.Count];
                // A DW2 row would get an @DW2 suffix, so an expected string without one also
                // proves that DW2 produced nothing for that list.
                for (int i = 0; i < got.Length; i++) got[i] = dt.Rows[i][0] + (dt.Rows[i][2].ToString() == "DW1" ? "" : "@DW2");
                Assert.Equal(rows, string.Join("|", got));
                // First adjustment per list: 10000 − 9000 = 1000 for 其他项目, 4000 − 3000 = 1000 for
                // detail 2, 5000 − 4500 = 500 for the specialist works, and (10 − 8) × 150 = 300
                // for day work. The material rows carry 0.
                Assert.Equal(firstAdjustment, dt.Rows[0][1].ToString());
            }
        }

        [Fact]
        public void SpecialistWorksSubItemsAreCountedInTheirOwnTenderList()
        {
            using (QingBiaoDb d = Section())
            {
                // A 序 repeated in the provisional-sum details does not make 专业工程暂估价 序 1 a sub-item.
                Z(d, "PingBiao_ZB_ZanLieJEMX", "Xh,Mc,Dw,ZdJe", "1", "设计变更二", "项", 1000);
                Check(d, "1", "DW1");
                // group_concat joins every result row of the list, so a second row caused by the
                // repeated 序 1 would show in the string.
                Assert.Equal("1:专业工程暂估价金额错误", Cell(d, "SELECT group_concat(XH||':'||ErrorType) FROM PingBiao_Eval_OtherAccordCheck WHERE ErrorDescription='专业工程暂估价'"));
            }
        }

        [Fact]
        public void FeeCheckComparesRateAndAmountWithTheTender()
        {
            using (QingBiaoDb d = Section())
            {
                Check(d, "1", "DW1", "DW2");
                Assert.Equal(new[] { "社会保障费:0" }, Res(d, "PingBiao_Eval_QuFeiCheck", "DW1", "QuFeiName", "IsOK"));
                // DW1's stated 3100 is set against the computed 100000 × 0.03 = 3000.
                Assert.Equal(new[] { "3100:3000" }, Res(d, "PingBiao_Eval_QuFeiCheck", "DW1", "TouBiaoPriced", "CalPrice"));
                // The reported rate is the project set's 0.03, and the adjustment is 3000 − 3100 =
                // −100.
                Assert.Equal(new[] { "0.03:-100" }, Res(d, "PingBiao_Eval_QuFeiCheck", "DW1", "GuiDingFl", "TiaoZhengPrice"));
                Assert.Equal(new[] { "社会保障费:1" }, Res(d, "PingBiao_Eval_QuFeiCheck", "DW2", "QuFeiName", "IsOK"));
                // Variants 7 and 6 check every fee item, each at its own tender rate.
                d.Row("PingBiao_Eval_GuiFeiList", "GuifeiId,GuifeiName,GuifeiType,GuifeiLb", 2, "住房公积金", "1", "公积金");
                // Fee id 2 takes its rate from Guifei2 (0.01), and DW1 states 1000 = 100000 × 0.01
                // for it.
                d.Exec("UPDATE PingBiao_Eval_GuiFeiProjectSet SET Guifei2='0.01'");
                T(d, "DW1", "PingBiao_TB_FeiYongWJ", "OrderNum,FeiYongName,FeiYongXType,QuFeiJS,FeiLv,TotalPrice", "6", "住房公积金", "公积金", 100000, 1, 1000);
                foreach (string xmType in new[] { "7", "6" })
                {
                    Check(d, xmType, "DW1");
                    Assert.Equal(new[] { "社会保障费:0.03", "住房公积金:0.01" }, Res(d, "PingBiao_Eval_QuFeiCheck", "DW1", "QuFeiName", "GuiDingFl"));
                }
            }
        }

        [Fact]
        public void ArithmeticCheckFindsPriceTimesQuantityAndRateErrors()
        {
            using (QingBiaoDb d = Section())
            {
                Check(d, "1", "DW1", "DW2");
                // DW1 has three arithmetic findings. Type 14 sets 1200, its day-work amount (8 ×
                // 150), against the 1500 of its 计日工 other item. Type 1 sets 100 × 10 = 1000
                // against the list total 1200. Type 2 sets 2450 × 1% = 24.5 against the stated 30.
                Assert.Equal(new[] { "14:1200", "1:1000", "2:24.5" }, Res(d, "PingBiao_Eval_MathErrors", "DW1", "ErrorType", "CalTotalPrice"));
                Assert.Equal(new[] { "14:1500", "1:1200", "2:30" }, Res(d, "PingBiao_Eval_MathErrors", "DW1", "ErrorType", "TotalPrice"));
                Assert.Empty(Res(d, "PingBiao_Eval_MathErrors", "DW2", "ErrorType", "TotalPrice"));
            }
        }

        [Fact]
        public void ResetClearsTheSectionsResults()
        {
            using (QingBiaoDb d = Section())
            {
                Check(d, "1", "DW1");
                // Makes sure there are results to clear before the reset is run on its own, with
                // no bidder check after it.
                Assert.NotEqual("0", Cell(d, "SELECT count(*) FROM PingBiao_Eval_OtherAccordCheck"));
                new QingBiaoHelper().QingBiaoReset(BD, d.Db, d.Conn, "", "1");
                // The table name is prefixed on both sides, so a failure names the table that kept
                // rows.
                foreach (string t in new[] { "QingDanAccordCheck", "MeasureAccordCheck", "OtherAccordCheck", "QuFeiCheck", "MathErrors" })
                    Assert.Equal(t + "0", t + Cell(d, "SELECT count(*) FROM PingBiao_Eval_" + t));
            }
        }

        [Fact]
        public void AllBiddersCheckTakesEachBiddersOwnList()
        {
            using (QingBiaoDb d = Section())
            {
                // A factory for xmType 1, used without the helper and without a reset. Each check
                // object is given only the section and covers every bidder in it.
                QingBiaoFactory f = new QingBiaoFactory(BD, d.Db, d.Conn, "", "1");
                f.DB_PingBiao_Eval_QingDanAccordCheck.CheckItem(BD);
                f.DB_PingBiao_Eval_OKZanLieJEMX.CheckItem(BD);
                Assert.Equal(4, Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW1", "QingDanNO", "ErrorType").Length);
                Assert.Empty(Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW2", "QingDanNO", "ErrorType"));
                Assert.Empty(Res(d, "PingBiao_Eval_OtherAccordCheck", "DW2", "XH", "ErrorType"));
            }
        }

        [Theory]
        [InlineData("2", "Eco_JT", "010101003|010101002|010101009|010101001")]
        [InlineData("3", "Eco_SL", "010101003|010101002|010101009|010101001")]
        [InlineData("5", "DorvaTo", "010101003|010101002|010101009|010101001")]
        [InlineData("6", "Eco_TL", "010101003|010101002|010101009|010101001")]
        [InlineData("7", "BriteRo", "010101003|010101002|010101009|010101001")]
        [InlineData("9", "Eco", "010101003|010101002|010101009|010101001")]
        public void FactoryPicksTheIndustryVariant(string xmType, string ns, string rows)
        {
            using (QingBiaoDb d = Section())
            {
                QingBiaoFactory f = new QingBiaoFactory(BD, d.Db, d.Conn, "", xmType);
                // The factory chooses the variant from xmType, so the check object's namespace
                // must be the one named in the test data.
                Assert.Equal("Alvorio.PingBiao.QingBiao." + ns, f.DB_PingBiao_Eval_QingDanAccordCheck.GetType().Namespace);
                Check(d, xmType, "DW1", "DW2");
                // Only the item number before the first colon is kept, so the variants are
                // compared on which items they report and in what order, not on ErrorNum.
                Assert.Equal(rows, string.Join("|", Array.ConvertAll(Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW1", "QingDanNO", "ErrorNum"), x => x.Split(':')[0])));
                Assert.Empty(Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW2", "QingDanNO", "ErrorType"));
                // Every variant must also write arithmetic findings for DW1.
                Assert.NotEmpty(Res(d, "PingBiao_Eval_MathErrors", "DW1", "ErrorType", "TotalPrice"));
            }
        }

        [Fact]
        public void BuildingVariantChecksListParameters()
        {
            using (QingBiaoDb d = Section())
            {
                string cs = "CanShuNumber,CanShuName,CanShuData,CanShuNeedQB,DanWeiGcNo,DanWeiGcName";
                // The tender parameters 层高 3.6 and 层数 5 both have CanShuNeedQB "1". DW1 states
                // only 层高, as 3.9, and DW2 states none.
                d.Row("PingBiao_ZB_QdCSData", "BiaoDuanGuid," + cs, BD, "1", "层高", "3.6", "1", "001", "土建工程")
                 .Row("PingBiao_ZB_QdCSData", "BiaoDuanGuid," + cs, BD, "2", "层数", "5", "1", "001", "土建工程")
                 .Row("PingBiao_TB_QdCSData", "BiaoDuanGuid,DanWeiGuid,DanWeiName," + cs, BD, "DW1", "甲公司", "1", "层高", "3.9", "1", "001", "土建工程");
                QingBiaoFactory f = new QingBiaoFactory(BD, d.Db, d.Conn, "", "4");
                // xmType 4 selects the Eco_H check object, which compares list parameters.
                Assert.IsType<Alvorio.PingBiao.QingBiao.Eco_H.DB_PingBiao_Eval_QingDanAccordCheck>(f.DB_PingBiao_Eval_QingDanAccordCheck);
                f.DB_PingBiao_Eval_QingDanAccordCheck.CheckItem(BD);
                // DW1 gets 层数 as missing (8) and 层高 as different (7). DW2 gets both as missing, in
                // tender order.
                Assert.Equal(new[] { "层数:8", "层高:7" }, Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW1", "QingDanName", "ErrorType"));
                Assert.Equal(new[] { "层高:8", "层数:8" }, Res(d, "PingBiao_Eval_QingDanAccordCheck", "DW2", "QingDanName", "ErrorType"));
            }
        }
    }
}
