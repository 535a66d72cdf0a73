using System.Data;
using System.IO;
using Alvorio.Data;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// Opens an unencrypted bid file (TB.xml of BiaoShuManage) as the opening would: SeparateBS splits it into its
    /// header (manifest), its documents and its signature info; ImportBiaoShu loads the documents into a check
    /// database.
    /// </summary>
    public class KaiBiaoManage
    {
        private readonly TBContext context;

        public KaiBiaoManage(TBContext context)
        {
            this.context = context;
        }

        /// <summary>
        /// Splits the bid file into KBPath: manifest.xml (XiangMuInfo), bs.xml (documents, opening list and extra
        /// files), nosign.xml (the documents without their bytes) and sign.txt (who signed: the bidder unit).
        /// </summary>
        public void SeparateBS(string bsFile, string KBPath, out string manifestFilePath, out string bsDBPath, out string noSignBSDBPath, out string signFilePath)
        {
            DataSet ds = new DataSet();
            ds.ReadXml(bsFile, XmlReadMode.ReadSchema);
            if (ds.Tables["XiangMuInfo"] == null || ds.Tables["TBFileTender"] == null)
                throw new InvalidDataException("不是投标文件：" + bsFile);
            Directory.CreateDirectory(KBPath);
            manifestFilePath = Path.Combine(KBPath, "manifest.xml");
            bsDBPath = Path.Combine(KBPath, "bs.xml");
            noSignBSDBPath = Path.Combine(KBPath, "nosign.xml");
            signFilePath = Path.Combine(KBPath, "sign.txt");
            ds.Tables["XiangMuInfo"].WriteXml(manifestFilePath, XmlWriteMode.WriteSchema);
            DataSet bs = ds.Copy();
            bs.Tables.Remove("XiangMuInfo");
            bs.WriteXml(bsDBPath, XmlWriteMode.WriteSchema);
            DataTable noSign = ds.Tables["TBFileTender"].Copy();
            noSign.Columns.Remove("BinFile");
            noSign.WriteXml(noSignBSDBPath, XmlWriteMode.WriteSchema);
            File.WriteAllText(signFilePath, ds.Tables["XiangMuInfo"].Rows[0]["TBDW"].ToString());
        }

        /// <summary>Loads the split documents into the SQLite database dbPath (tables TBFileTender and KBYLB).</summary>
        public void ImportBiaoShu(string bsDBPath, string noSignBSDBPath, string dbPath)
        {
            DataSet bs = new DataSet();
            bs.ReadXml(bsDBPath, XmlReadMode.ReadSchema);
            DB db = new DB(dbPath, "", ProviderType.Sqlite);
            try
            {
                foreach (string name in new[] { "TBFileTender", "KBYLB" })
                {
                    DataTable table = bs.Tables[name];
                    if (table == null || table.Columns.Count == 0)
                        continue;
                    string[] columns = new string[table.Columns.Count];
                    for (int i = 0; i < columns.Length; i++)
                        columns[i] = "[" + table.Columns[i].ColumnName + "]";
                    db.ExecuteNonQuery("create table if not exists [" + name + "] (" + string.Join(",", columns) + ")");
                    db.InsertBatch(name, table);
                }
            }
            finally
            {
                db.CloseConn();
            }
        }
    }
}
