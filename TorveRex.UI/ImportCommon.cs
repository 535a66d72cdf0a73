using Alvorio.Data;
using System.IO;
using System.Windows.Forms;

namespace TorveRex.UI
{
    /// <summary>The empty check database (清标库) that a bill check imports the bills into, made from 123.db3.sql beside the program.</summary>
    public static class ImportCommon
    {
        /// <summary>A new, empty SQLite check database at path (123.db3).</summary>
        public static void CopyDB2(string path)
        {
            Create(path, ProviderType.Sqlite);
        }

        /// <summary>A new, empty Access check database at path (123.mdb; Access files open as SQLite here).</summary>
        public static void CopyDB(string path)
        {
            Create(path, ProviderType.Access2007);
        }

        private static void Create(string path, ProviderType type)
        {
            File.Delete(path);
            DB db = new DB(path, "", type);
            try
            {
                db.ExecuteNonQuery(File.ReadAllText(Path.Combine(Application.StartupPath, "123.db3.sql")));
            }
            finally
            {
                db.CloseConn();
            }
        }
    }
}
