// Stand-in for Microsoft Enterprise Library Data (not served): the Database members the parts call, over the real
// ADO.NET provider factories. Mono has no OleDb/Access: an OleDb (Jet/ACE) connection string opens its
// "Data Source" file as a SQLite database instead.
using System;
using System.Configuration;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public class Database
    {
        private readonly string connectionString;

        public Database(string connectionString, DbProviderFactory factory)
        {
            this.connectionString = connectionString;
            DbProviderFactory = factory;
        }

        public DbProviderFactory DbProviderFactory { get; private set; }

        public string ConnectionString { get { return connectionString; } }

        public DbConnection CreateConnection()
        {
            DbConnection conn = DbProviderFactory.CreateConnection();
            conn.ConnectionString = connectionString;
            return conn;
        }

        public DbCommand GetSqlStringCommand(string query)
        {
            DbCommand cmd = DbProviderFactory.CreateCommand();
            cmd.CommandText = query;
            cmd.CommandType = CommandType.Text;
            return cmd;
        }

        public void AddInParameter(DbCommand command, string name, DbType dbType, object value)
        {
            DbParameter p = DbProviderFactory.CreateParameter();
            p.ParameterName = name;
            p.DbType = dbType;
            p.Direction = ParameterDirection.Input;
            p.Value = value ?? DBNull.Value;
            command.Parameters.Add(p);
        }

        public DbDataAdapter GetDataAdapter()
        {
            return DbProviderFactory.CreateDataAdapter();
        }

        public IDataReader ExecuteReader(DbCommand command)
        {
            if (command.Connection != null)
            {
                if (command.Connection.State != ConnectionState.Open) command.Connection.Open();
                return command.ExecuteReader();
            }
            DbConnection conn = CreateConnection();
            conn.Open();
            command.Connection = conn;
            try { return command.ExecuteReader(CommandBehavior.CloseConnection); }
            catch { conn.Close(); throw; }
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            return Run(command, c => c.ExecuteNonQuery());
        }

        public object ExecuteScalar(DbCommand command)
        {
            return Run(command, c => c.ExecuteScalar());
        }

        public DataSet ExecuteDataSet(DbCommand command)
        {
            return Run(command, c =>
            {
                DataSet ds = new DataSet();
                DbDataAdapter adapter = GetDataAdapter();
                adapter.SelectCommand = c;
                adapter.Fill(ds);
                return ds;
            });
        }

        public DataView ExecuteDataView(DbCommand command)
        {
            return ExecuteDataSet(command).Tables[0].DefaultView;
        }

        // Runs on the command's own connection when the caller set one (it stays open), else on a new one.
        private T Run<T>(DbCommand command, Func<DbCommand, T> action)
        {
            if (command.Connection != null)
            {
                if (command.Connection.State != ConnectionState.Open) command.Connection.Open();
                return action(command);
            }
            using (DbConnection conn = CreateConnection())
            {
                conn.Open();
                command.Connection = conn;
                try { return action(command); }
                finally { command.Connection = null; }
            }
        }
    }

    public static class DatabaseFactory
    {
        /// <summary>The database of a connection string named in the application's configuration.</summary>
        public static Database CreateDatabase(string name)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings[name];
            if (settings == null)
                throw new ConfigurationErrorsException("The connection string '" + name + "' is not in the configuration.");
            return CreateDatabase(settings.ConnectionString, settings.ProviderName);
        }

        public static Database CreateDatabase(string connectionString, string providerName)
        {
            if (string.Equals(providerName, "System.Data.SQLite", StringComparison.OrdinalIgnoreCase))
                return new Database(connectionString, SQLiteFactory.Instance);
            if (string.Equals(providerName, "System.Data.OleDb", StringComparison.OrdinalIgnoreCase))
                return new Database(SQLiteConnectionString(connectionString), SQLiteFactory.Instance);
            return new Database(connectionString, DbProviderFactories.GetFactory(providerName));
        }

        /// <summary>The SQLite connection string for the file of an OleDb (Jet/ACE) one. The password is left out:
        /// SQLite's Linux build has no encryption.</summary>
        public static string SQLiteConnectionString(string oleDbConnectionString)
        {
            Match file = Regex.Match(oleDbConnectionString, @"Data Source\s*=\s*([^;]+)", RegexOptions.IgnoreCase);
            return "Data Source=" + (file.Success ? file.Groups[1].Value.Trim() : "") + ";Version=3;";
        }
    }
}

namespace Microsoft.Practices.EnterpriseLibrary.Data.Configuration
{
    public static class DatabaseSettings
    {
        /// <summary>Picks the statement written for the configured database kind: the first (SQL Server, SQLite style
        /// "@name" parameters) unless the configured provider is Oracle, whose statement uses ":name".</summary>
        public static string CmdSwitch(string sqlServerText, string oracleText)
        {
            ConnectionStringSettings settings = ConfigurationManager.ConnectionStrings["AlvorioMis_ConnectionString"];
            bool oracle = settings != null && settings.ProviderName != null && settings.ProviderName.IndexOf("Oracle", StringComparison.OrdinalIgnoreCase) >= 0;
            return oracle ? oracleText : sqlServerText;
        }
    }
}
