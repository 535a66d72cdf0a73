using System;
using System.IO;
using System.Windows.Forms;

namespace GalneNix.Bizlogic
{
    /// <summary>
    /// 公共方法: the project file's connection and creation, and the forms picked by short name for a region.
    /// </summary>
    public class Common
    {
        /// <summary>
        /// The connection string of a project file (a SQLite database here, see DB); a password is passed on when given.
        /// </summary>
        public static string GetConnStr(string path, string pwd)
        {
            string connStr = "Data Source=" + path.Replace('\\', '/') + ";";
            if (!string.IsNullOrEmpty(pwd))
                connStr += "Password=" + pwd + ";";
            return connStr;
        }

        /// <summary>
        /// Creates an empty project file at path from the schema shipped in this assembly (ProjectFile.sql).
        /// </summary>
        public static void GenProjectFile(string path)
        {
            string sql;
            using (Stream s = typeof(Common).Assembly.GetManifestResourceStream("GalneNix.Bizlogic.ProjectFile.sql"))
            using (StreamReader reader = new StreamReader(s))
                sql = reader.ReadToEnd();
            DB db = new DB(GetConnStr(path, ""), DB.ProviderType.Access2007);
            db.ExecuteNonQuery(sql);
            db.CloseConn();
        }

        /// <summary>
        /// Creates the form of that short name: the region's ObraVan.dll is searched first, then GalneNix.dll
        /// (ConvertContext.FormTypelst). A region dq sets up the context for that region first.
        /// </summary>
        public Form GetFrm(string name, object[] args, string dq)
        {
            if (dq != null)
                ConvertContext.CreateInstance(dq);
            Type type;
            if (!ConvertContext.Instance.FormTypelst.TryGetValue(name, out type))
                return null;
            return Activator.CreateInstance(type, args) as Form;
        }
    }
}
