/*
 * Updates uedit1 of existing AlvoRioQB_BM rows from the saved bill file, which is read as plain
 * XML without decryption. Each row of the file's first table is matched on BM, Bh and
 * MarkecAutoID, and uedit1 is set to the chapter value joined to the chapter name.
 */
using System;
using System.Data;
using System.IO;
using QingBiaoCore;

namespace TaizhouGgzyTableExport
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("387", "", "DQTaiZhouGGZY", "1", "", "")]
    class TaizhouGgzyTableExporter : ImportCheckBase
    {
        public override void DoQingBiaoExt()
        {
            Alvorio.Data.DB newDBOp = new Alvorio.Data.DB(base.context.TemplateTmpPath + "Database.db", "", Alvorio.Data.ProviderType.SQLite);
            string text = base.context.TemplateSavaPath + "/" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.UseZBFileGuid + "qb.xml";
            DataSet dataSet = new DataSet();
            if (File.Exists(text))
            {
                dataSet.ReadXml(text);
                // Uses the first table, whereas the exporters that decrypt qb.xml read Tables[1].
                DataView dataView = dataSet.Tables[0].DefaultView;
                string text2 = "MarkecAutoID";
                // Both tables are cleared before the updates; AlvoRioQB_BM itself is not cleared.
                newDBOp.ExecuteNonQuery("delete from AlvorioQB_CommonInfo ", null);
                newDBOp.ExecuteNonQuery("delete from epointqb_bm", null);
                for (int i = 0; i < dataView.Count; i++)
                {
                    string str = (string.IsNullOrEmpty(dataView[i]["ChapterName"].ToString()) ? dataView[i]["chapter_value"].ToString() : (dataView[i]["chapter_value"].ToString() + "：" + dataView[i]["ChapterName"].ToString()));
                    // A file row with no matching database row updates nothing, and several
                    // matching rows all get the same text. Values pass through EscapeSql, which
                    // doubles single quotes.
                    newDBOp.ExecuteNonQuery("update AlvoRioQB_BM set uedit1='" + EscapeSql(str) + "' where BM='" + EscapeSql(dataView[i]["BM"]) + "' and Bh='" + EscapeSql(dataView[i]["Bh"]) + "' and MarkecAutoID='" + EscapeSql(dataView[i][text2]) + "'", null);
                }
            }
            System.Windows.Forms.Application.DoEvents();
            GC.Collect();
            // Reached only if no exception occurred above.
            newDBOp.CloseConn();
        }

        private static string EscapeSql(object value)
        {
            return value.ToString().Replace("'", "''");
        }
    }
}
