/*
 * Loads encrypted bookmark data from the saved bill file into the AlvoRioQB_BM table of the
 * template's SQLite database. The file is decrypted with SM4Utils.Decrypt_CBCFJ and written out as
 * tmp.xml, then read into a DataSet. Each row of the DataSet's second table becomes one INSERT,
 * whose uedit1 combines the chapter value and name. EscapeSql quotes every value that is
 * concatenated into the SQL.
 */
using QingBiaoCore;
using System;
using System.Data;
using System.IO;

namespace TaizhouGgzyExport
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("398", "", "DQTaiZhouGGZY", "1", "", "")]
    class TaizhouGgzyExporter : ImportCheckBase
    {
        /// <summary>
        /// Decrypts the saved bill file and inserts one AlvoRioQB_BM row per bookmark; if the file
        /// is missing, nothing is inserted but the database is still closed.
        /// </summary>
        public override void DoQingBiaoExt()
        {
            Alvorio.Data.DB newDBOp = new Alvorio.Data.DB(base.context.TemplateTmpPath + "Database.db", "", Alvorio.Data.ProviderType.SQLite);
            string qbXmlPath = base.context.TemplateSavaPath + "/" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.UseZBFileGuid + "qb.xml";
            DataSet dsTemp = new DataSet();
            if (File.Exists(qbXmlPath))
            {
                string tmpXmlPath = Path.Combine(base.context.TemplateTmpPath, "tmp.xml");
                // Removes any tmp.xml left from an earlier run before the decrypted text is
                // written.
                if (File.Exists(tmpXmlPath))
                {
                    File.Delete(tmpXmlPath);
                }
                string xmlText = File.ReadAllText(qbXmlPath, System.Text.Encoding.UTF8);
                string key = "<SM4_KEY>";
                string iv = "<SM4_IV>";
                Alvorio.ZTB.QingBiao.GMCryptoUti.SM4Utils sm4Utils = new Alvorio.ZTB.QingBiao.GMCryptoUti.SM4Utils(key, iv, true, System.Text.Encoding.UTF8);
                xmlText = sm4Utils.Decrypt_CBCFJ(xmlText);
                File.WriteAllText(tmpXmlPath, xmlText);
                dsTemp.ReadXml(tmpXmlPath);
                // Tables[1] is the second table ReadXml builds from the decrypted XML; a file
                // yielding fewer tables throws here.
                DataView dataView = dsTemp.Tables[1].DefaultView;
                string markColumn = "MarkecAutoID";
                for (int i = 0; i < dataView.Count; i++)
                {
                    // With chapter_value "A" and ChapterName "B" this gives "A：B" with a
                    // full-width colon; an empty ChapterName leaves just "A".
                    string chapterText = (string.IsNullOrEmpty(dataView[i]["ChapterName"].ToString()) ? dataView[i]["chapter_value"].ToString() : (dataView[i]["chapter_value"].ToString() + "：" + dataView[i]["ChapterName"].ToString()));
                    string cmdText = "insert into AlvoRioQB_BM(BM,BMPath,MarkecAutoID,Bh,ApplicationGuid,uedit1)";
                    cmdText = cmdText + " values('" + EscapeSql(dataView[i]["BM"]) + "','" + EscapeSql(dataView[i]["BMPath"]) + "','" + EscapeSql(dataView[i][markColumn]) + "','" + EscapeSql(dataView[i]["Bh"]) + "','" + EscapeSql(dataView[i]["ApplicationGuid"]) + "','" + EscapeSql(chapterText) + "')";
                    newDBOp.ExecuteNonQuery(cmdText, null);
                }
            }
            System.Windows.Forms.Application.DoEvents();
            GC.Collect();
            // Reached only when nothing above threw; an exception skips the close.
            newDBOp.CloseConn();
        }

        private static string EscapeSql(object value)
        {
            // Doubles single quotes, so O'Neil becomes O''Neil inside the quoted literal; DBNull
            // values turn into empty text.
            return value.ToString().Replace("'", "''");
        }
    }
}
