/*
 * Decrypts the saved bill file with SM4Utils.Decrypt_CBCFJ and writes it to tmp.xml. It then
 * inserts one AlvoRioQB_BM row for each row of the second table in the resulting DataSet. uedit1
 * takes chapter_value alone, and ChapterName is not used. When qb.xml is absent nothing is
 * inserted, but DoEvents, GC.Collect and CloseConn still run.
 */
using QingBiaoCore;
using System;
using System.Data;
using System.IO;

namespace TiantaiGgzyExport
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("398", "", "DQTianTai", "1", "", "")]
    class TiantaiGgzyExporter : ImportCheckBase
    {
        public override void DoQingBiaoExt()
        {
            Alvorio.Data.DB newDBOp = new Alvorio.Data.DB(base.context.TemplateTmpPath + "Database.db", "", Alvorio.Data.ProviderType.SQLite);
            string qbXmlPath = base.context.TemplateSavaPath + "/" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.UseZBFileGuid + "qb.xml";
            DataSet dsTemp = new DataSet();
            if (File.Exists(qbXmlPath))
            {
                string tmpXmlPath = Path.Combine(base.context.TemplateTmpPath, "tmp.xml");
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
                // ReadXml parses the decrypted copy, so text that is not valid XML after
                // decryption throws here and CloseConn is skipped.
                dsTemp.ReadXml(tmpXmlPath);
                DataView dataView = dsTemp.Tables[1].DefaultView;
                string markColumn = "MarkecAutoID";
                for (int i = 0; i < dataView.Count; i++)
                {
                    string cmdText = "insert into AlvoRioQB_BM(BM,BMPath,MarkecAutoID,Bh,ApplicationGuid,uedit1)";
                    // Each column value goes through EscapeSql; a column name missing from the
                    // second table makes the row indexer throw.
                    cmdText = cmdText + " values('" + EscapeSql(dataView[i]["BM"]) + "','" + EscapeSql(dataView[i]["BMPath"]) + "','" + EscapeSql(dataView[i][markColumn]) + "','" + EscapeSql(dataView[i]["Bh"]) + "','" + EscapeSql(dataView[i]["ApplicationGuid"]) + "','" + EscapeSql(dataView[i]["chapter_value"]) + "')";
                    newDBOp.ExecuteNonQuery(cmdText, null);
                }
            }
            System.Windows.Forms.Application.DoEvents();
            GC.Collect();
            newDBOp.CloseConn();
        }

        private static string EscapeSql(object value)
        {
            // Doubling single quotes keeps a value like O'Neil inside its quoted SQL literal as
            // O''Neil.
            return value.ToString().Replace("'", "''");
        }
    }
}
