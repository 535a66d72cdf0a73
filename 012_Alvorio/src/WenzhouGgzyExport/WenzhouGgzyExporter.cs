/*
 * Moves bookmark data from the saved, encrypted bill file into AlvoRioQB_BM of the template's
 * SQLite database. The text decrypted by SM4Utils is staged in tmp.xml so DataSet.ReadXml can
 * parse it. Every row of the second table yields one INSERT, with uedit1 built from chapter_value
 * and ChapterName. All values are quoted through EscapeSql before concatenation.
 */
using QingBiaoCore;
using System;
using System.Data;
using System.IO;

namespace WenzhouGgzyExport
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("398", "", "DQWenZhou", "1", "", "")]
    class WenzhouGgzyExporter : ImportCheckBase
    {
        /// <summary>
        /// Decrypts the saved bill and inserts one AlvoRioQB_BM row per bookmark; if the file is
        /// missing, only the close runs.
        /// </summary>
        public override void DoQingBiaoExt()
        {
            Alvorio.Data.DB newDBOp = new Alvorio.Data.DB(base.context.TemplateTmpPath + "Database.db", "", Alvorio.Data.ProviderType.SQLite);
            string qbXmlPath = base.context.TemplateSavaPath + "/" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.UseZBFileGuid + "qb.xml";
            DataSet dsTemp = new DataSet();
            if (File.Exists(qbXmlPath))
            {
                string tmpXmlPath = Path.Combine(base.context.TemplateTmpPath, "tmp.xml");
                // A stale tmp.xml from a previous run is removed before the new decrypted text is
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
                // Tables[1] must exist in the parsed file, or this line throws.
                DataView dataView = dsTemp.Tables[1].DefaultView;
                string markColumn = "MarkecAutoID";
                for (int i = 0; i < dataView.Count; i++)
                {
                    // chapter_value "A" with ChapterName "B" yields "A：B" with a full-width colon;
                    // an empty ChapterName yields "A".
                    string chapterText = (string.IsNullOrEmpty(dataView[i]["ChapterName"].ToString()) ? dataView[i]["chapter_value"].ToString() : (dataView[i]["chapter_value"].ToString() + "：" + dataView[i]["ChapterName"].ToString()));
                    string cmdText = "insert into AlvoRioQB_BM(BM,BMPath,MarkecAutoID,Bh,ApplicationGuid,uedit1)";
                    cmdText = cmdText + " values('" + EscapeSql(dataView[i]["BM"]) + "','" + EscapeSql(dataView[i]["BMPath"]) + "','" + EscapeSql(dataView[i][markColumn]) + "','" + EscapeSql(dataView[i]["Bh"]) + "','" + EscapeSql(dataView[i]["ApplicationGuid"]) + "','" + EscapeSql(chapterText) + "')";
                    newDBOp.ExecuteNonQuery(cmdText, null);
                }
            }
            System.Windows.Forms.Application.DoEvents();
            GC.Collect();
            // An exception earlier in the method leaves the connection open.
            newDBOp.CloseConn();
        }

        private static string EscapeSql(object value)
        {
            // A value like O'Neil becomes O''Neil, so it stays inside one SQL literal.
            return value.ToString().Replace("'", "''");
        }
    }
}
