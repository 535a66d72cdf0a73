/*
 * Writes chapter_value into uedit1 of existing AlvoRioQB_BM rows. Each row of the first table of
 * the plain saved bill file is matched on BM, Bh and MarkecAutoID. AlvorioQB_CommonInfo and
 * epointqb_bm are emptied first, while AlvoRioQB_BM keeps its rows.
 */
using System;
using System.Data;
using System.IO;
using QingBiaoCore;

namespace TiantaiTableExport
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("387", "", "DQTianTai", "1", "", "")]
    class TiantaiTableExporter : ImportCheckBase
    {
        public override void DoQingBiaoExt()
        {
            Alvorio.Data.DB newDBOp = new Alvorio.Data.DB(base.context.TemplateTmpPath + "Database.db", "", Alvorio.Data.ProviderType.SQLite);
            string text = base.context.TemplateSavaPath + "/" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.UseZBFileGuid + "qb.xml";
            DataSet dataSet = new DataSet();
            if (File.Exists(text))
            {
                // The file is read without decryption, unlike the exporters that decrypt qb.xml
                // first.
                dataSet.ReadXml(text);
                DataView dataView = dataSet.Tables[0].DefaultView;
                string text2 = "MarkecAutoID";
                newDBOp.ExecuteNonQuery("delete from AlvorioQB_CommonInfo ", null);
                newDBOp.ExecuteNonQuery("delete from epointqb_bm", null);
                for (int i = 0; i < dataView.Count; i++)
                {
                    // Rows with no match change nothing; every value is quoted through EscapeSql.
                    newDBOp.ExecuteNonQuery("update AlvoRioQB_BM set uedit1='" + EscapeSql(dataView[i]["chapter_value"]) + "' where BM='" + EscapeSql(dataView[i]["BM"]) + "' and Bh='" + EscapeSql(dataView[i]["Bh"]) + "' and MarkecAutoID='" + EscapeSql(dataView[i][text2]) + "'", null);
                }
            }
            System.Windows.Forms.Application.DoEvents();
            GC.Collect();
            // Runs whether or not qb.xml existed, but not after an exception.
            newDBOp.CloseConn();
        }

        private static string EscapeSql(object value)
        {
            return value.ToString().Replace("'", "''");
        }
    }
}
