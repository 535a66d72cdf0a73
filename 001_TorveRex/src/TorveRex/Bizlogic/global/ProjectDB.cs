/*
 * Opens the project's SQLite file and reads, inserts or updates one row of a table by its key
 * field. ProjectDB turns a file path into connections, and CommonDataRow2 builds on it so that
 * rows can be read as entities. CommonDataRow keeps field values in a dictionary and builds SQL
 * from table and field names, binding the values as parameters. Each statement runs on a
 * connection it is given, else on a given Database, else on one made from the file path. A caller
 * sets the key and calls Init, or sets values and calls Insert or Update.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Reflection;
using Alvorio.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace TorveRex.Bizlogic.global
{
    /// <summary>The project database (a SQLite file made from BasicDB\Project.sql).</summary>
    public class ProjectDB
    {
        public const string Password = "AlvorioBZBTB";

        public ProjectDB(string fileName)
        {
            FileName = fileName;
        }

        public string FileName { get; private set; }

        /// <summary>A new open connection to the project database; the caller closes it.</summary>
        public DB GetProjectDB()
        {
            return new DB(FileName, Password, ProviderType.Sqlite);
        }

        public Database GetDataBase()
        {
            // The connection string holds only the file path and SQLite version 3;
            // CommonDataRow.Run uses this when it has neither a connection nor a Database.
            return DatabaseFactory.CreateDatabase("Data Source=" + FileName + ";Version=3;", "System.Data.SQLite");
        }
    }

    /// <summary>The project database whose rows are also read as entities of type T.</summary>
    public class ProjectDB2<T> : ProjectDB where T : new()
    {
        public ProjectDB2(string fileName) : base(fileName) { }

        public CommonDataRow2<T> GetCommonDataRow(string tableName, DataField keyField)
        {
            // The row is keyed by keyField's name only; its FieldType is not used, and the auto
            // key holds only when that name is "ID".
            CommonDataRow2<T> row = new CommonDataRow2<T>(tableName, keyField.FieldName, FileName);
            // Setting the key value here readies the row for Init.
            row.R_KeyField.FieldValue = keyField.FieldValue;
            return row;
        }
    }
}

namespace TorveRex.Bizlogic
{
    /// <summary>A field of a row: name, type and value.</summary>
    public class DataField
    {
        public DataField(string fieldName, Type fieldType, object fieldValue)
        {
            FieldName = fieldName;
            FieldType = fieldType;
            FieldValue = fieldValue;
        }

        public string FieldName { get; private set; }
        public Type FieldType { get; private set; }
        public object FieldValue { get; set; }
    }

    /// <summary>
    /// One row of a table, addressed by its key field: Init reads it, Insert adds the values set, Update writes them back.
    /// With an auto key (ID) Insert leaves the new key in R_KeyField. It runs on the connection it is given, else on its own.
    /// </summary>
    public class CommonDataRow
    {
        private readonly string tableName;
        private readonly bool isAutoKey;
        private readonly string dbPath;
        private readonly Database db;
        private readonly DbConnection conn;
        /// <summary>
        /// Case-insensitive, so "id" and "ID" are one entry. Values read by Init stay here too, so
        /// Update writes them back along with those set.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        public CommonDataRow(string tableName, string keyField, bool isAutoKey, string dbPath, string password, ProviderType providerType, Database db, DbConnection conn)
        {
            this.tableName = tableName;
            this.isAutoKey = isAutoKey;
            this.dbPath = dbPath;
            this.db = db;
            this.conn = conn;
            // The key is typed string whatever the column is; only FieldName and FieldValue are
            // read.
            R_KeyField = new DataField(keyField, typeof(string), null);
        }

        public DataField R_KeyField { get; private set; }

        public object this[string fieldName]
        {
            get
            {
                object value;
                // An unknown field gives null, so a field never set and a NULL column look the
                // same.
                return values.TryGetValue(fieldName, out value) ? value : null;
            }
            set { values[fieldName] = value; }
        }

        /// <summary>Reads the row whose key is R_KeyField.FieldValue; false when there is none.</summary>
        public bool Init()
        {
            return Run(cmd =>
            {
                // Table and key names go into the text in brackets; only the key value is bound.
                cmd.CommandText = "select * from [" + tableName + "] where [" + R_KeyField.FieldName + "]=@key";
                AddParameter(cmd, "@key", R_KeyField.FieldValue);
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    // With no row, false is returned and earlier values are left as they were.
                    if (!reader.Read())
                        return false;
                    for (int i = 0; i < reader.FieldCount; i++)
                        values[reader.GetName(i)] = reader.IsDBNull(i) ? null : reader.GetValue(i);
                    return true;
                }
            });
        }

        public void Insert()
        {
            List<string> names = new List<string>();
            // With an auto key the key column is left out so the database assigns it: values {ID,
            // Name} insert only Name.
            foreach (string name in values.Keys)
                if (!(isAutoKey && name.Equals(R_KeyField.FieldName, StringComparison.OrdinalIgnoreCase)))
                    names.Add(name);
            Run(cmd =>
            {
                string[] parameters = new string[names.Count];
                for (int i = 0; i < names.Count; i++)
                {
                    parameters[i] = "@p" + i;
                    AddParameter(cmd, parameters[i], values[names[i]]);
                }
                cmd.CommandText = "insert into [" + tableName + "] ([" + string.Join("],[", names) + "]) values (" + string.Join(",", parameters) + ")";
                cmd.ExecuteNonQuery();
                if (isAutoKey)
                {
                    // The insert's parameters are cleared for the follow-up query, which reads
                    // last_insert_rowid on the same connection inside the same Run call.
                    cmd.Parameters.Clear();
                    cmd.CommandText = "select last_insert_rowid()";
                    R_KeyField.FieldValue = Convert.ToInt32(cmd.ExecuteScalar());
                    values[R_KeyField.FieldName] = R_KeyField.FieldValue;
                }
                else
                    R_KeyField.FieldValue = this[R_KeyField.FieldName];
                return 0;
            });
        }

        public void Update()
        {
            Run(cmd =>
            {
                List<string> sets = new List<string>();
                int i = 0;
                foreach (KeyValuePair<string, object> value in values)
                {
                    // The key never enters the SET list and is bound as @key; numbering counts
                    // only written fields, so {ID, A, B} gives "[A]=@p0,[B]=@p1".
                    if (value.Key.Equals(R_KeyField.FieldName, StringComparison.OrdinalIgnoreCase))
                        continue;
                    sets.Add("[" + value.Key + "]=@p" + i);
                    AddParameter(cmd, "@p" + i++, value.Value);
                }
                AddParameter(cmd, "@key", R_KeyField.FieldValue);
                cmd.CommandText = "update [" + tableName + "] set " + string.Join(",", sets) + " where [" + R_KeyField.FieldName + "]=@key";
                return cmd.ExecuteNonQuery();
            });
        }

        /// <summary>The values read or set, by field name.</summary>
        protected IDictionary<string, object> Values { get { return values; } }

        private static void AddParameter(DbCommand cmd, string name, object value)
        {
            DbParameter p = cmd.CreateParameter();
            p.ParameterName = name;
            // null is sent as DBNull.Value so that a null field is written as SQL NULL.
            p.Value = value ?? DBNull.Value;
            cmd.Parameters.Add(p);
        }

        private T Run<T>(Func<DbCommand, T> action)
        {
            // A given connection is opened if needed but not closed here; its owner does that, and
            // only the command is disposed.
            if (conn != null)
            {
                if (conn.State != ConnectionState.Open)
                    conn.Open();
                using (DbCommand cmd = conn.CreateCommand())
                    return action(cmd);
            }
            // Otherwise the connection belongs to this call and is disposed when the action
            // returns or throws.
            Database database = db ?? new global.ProjectDB(dbPath).GetDataBase();
            using (DbConnection own = database.CreateConnection())
            {
                own.Open();
                using (DbCommand cmd = own.CreateCommand())
                    return action(cmd);
            }
        }
    }

    /// <summary>A row that is also read as an entity: POCO_Entity holds the row's values in the properties of the same name.</summary>
    public class CommonDataRow2<T> : CommonDataRow where T : new()
    {
        /// <summary>
        /// The key is auto exactly when its name is "ID" (case-sensitive); with db and conn null,
        /// every call opens its own connection.
        /// </summary>
        public CommonDataRow2(string tableName, string keyField, string dbPath)
            : base(tableName, keyField, keyField == "ID", dbPath, global.ProjectDB.Password, ProviderType.Sqlite, null, null)
        {
        }

        public T POCO_Entity
        {
            get
            {
                // Each read builds a new T, so changes to it do not reach the row.
                T entity = new T();
                foreach (PropertyInfo property in typeof(T).GetProperties())
                {
                    object value = this[property.Name];
                    // Null values and read-only properties are skipped, leaving T's defaults.
                    if (value == null || !property.CanWrite)
                        continue;
                    // Nullable properties convert to their underlying type, so an int? column
                    // value "42" becomes 42.
                    Type type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
                    // An empty string cannot convert to int, so that property is skipped rather
                    // than throwing.
                    if (type == typeof(int) && string.IsNullOrEmpty(value.ToString()))
                        continue;
                    // Any other value that cannot convert throws from Convert.ChangeType.
                    property.SetValue(entity, Convert.ChangeType(value, type));
                }
                return entity;
            }
        }
    }
}
