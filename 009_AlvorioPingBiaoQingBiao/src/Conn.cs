/*
 * GetConnectionString maps a name to a connection string held in the current web session.
 * BaseDBName reads the database name out of the configured AlvorioMis_ConnectionString, and pars
 * holds one named, typed parameter value.
 */
using System;

using System.Data.OracleClient;
using System.Data.SqlClient;
using System.Web;
using System.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Configuration;
using System.Text.RegularExpressions;

namespace Alvorio.PingBiao.QingBiao
{
    class Conn
    {

        public static string GetConnectionString(string ConnectionStringName)
        {
            string s = "";
            // Needs a current HTTP request with session state. With no session entry the name
            // itself is returned, so a caller may pass a literal connection string.
            if (System.Web.HttpContext.Current.Session[ConnectionStringName]!=null)
            {
                s = System.Web.HttpContext.Current.Session[ConnectionStringName].ToString();
            }
            else
            {
                s = ConnectionStringName;
            }
            return s;
        }


        public static string BaseDBName
        {
            get
            {
                string database = "";
                string connString = ConfigurationManager.ConnectionStrings["AlvorioMis_ConnectionString"].ConnectionString;
                // Captures the text between "Database=" and the next semicolon, so
                // "Server=a;Database=Mis;" gives "Mis". Without a closing semicolon nothing
                // matches and the named group's value is "".
                Regex re = new Regex(@"Database=(?<name>[^;]*);", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Singleline);
                Match m = re.Match(connString);
                if (m.Groups.Count > 0)
                {
                    database = m.Groups["name"].Value;
                }
                return database;
            }
        }
    }

    public class pars
    {
        public string name;
        public object value;
        /// <summary>
        /// Stays String unless the caller sets another type.
        /// </summary>
        public DbType dbtype = DbType.String;
    }

}
