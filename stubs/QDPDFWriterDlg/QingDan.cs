// Stand-in for the maker's region bill plug-in QDPDFWriterDlg.dll, written from its callers (011 ConvertContext,
// 006 CheckBSForm, the bill screens' frmXMLQD). Its bill is one plain XML format: the root JingJiBiao carries the
// section's number and name (Xmbh, Xmmc), the bill's kind (Type: ZB tender, TB bid, BD price ceiling), ProjectType and
// BiaoDuanType; below it one element per table row, named after its table, its columns as attributes. The section and
// bidder keys (BiaoDuanGuid, DanWeiGuid, DanWeiName, Row_ID) are left out and set by the import from the keys it is given.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace QDPDFWriterDlg
{
    /// <summary>导入、转换的进度：步骤、百分比、用时</summary>
    public delegate void ProcessHandle(string stepName, int percent, string stepUserTime);

    /// <summary>The bill format over the tables of a project file or check database (whatever tables they hold).</summary>
    internal static class Bill
    {
        /// <summary>The tender's bidder key (招标方), as the bill tool and the bill check name it.</summary>
        public const string TenderUnit = "ZB001";

        private static readonly string[] Keys = { "Row_ID", "BiaoDuanGuid", "DanWeiGuid", "DanWeiName" };

        /// <summary>The tender bill's tables: the section and the tender's lists.</summary>
        public static bool IsTenderTable(string table, DataTable columns)
        {
            return Is(table, "PingBiao_BiaoDuan") || table.StartsWith("PingBiao_ZB_", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The bid bill's tables: those of a bidder (with DanWeiGuid) but the tender's lists; the unit works too.</summary>
        public static bool IsBidTable(string table, DataTable columns)
        {
            return columns.Columns.Contains("DanWeiGuid")
                && (!table.StartsWith("PingBiao_ZB_", StringComparison.OrdinalIgnoreCase) || Is(table, "PingBiao_ZB_DanWeiGC"));
        }

        public static bool Is(string a, string b)
        {
            return string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>The bill tables of the database (PingBiao_*), each with its columns (an empty table).</summary>
        public static Dictionary<string, DataTable> Tables(Database db, DbConnection conn)
        {
            Dictionary<string, DataTable> tables = new Dictionary<string, DataTable>(StringComparer.OrdinalIgnoreCase);
            foreach (DataRow row in conn.GetSchema("Tables").Rows)
            {
                string name = row["TABLE_NAME"].ToString();
                if (name.StartsWith("PingBiao_", StringComparison.OrdinalIgnoreCase))
                {
                    tables[name] = Query(db, conn, "select * from [" + name + "] where 1=0");
                    tables[name].TableName = name;
                }
            }
            return tables;
        }

        public static DataTable Query(Database db, DbConnection conn, string sql, params object[] values)
        {
            DbCommand cmd = Command(db, conn, sql, values);
            DataTable dt = new DataTable();
            using (IDataReader reader = db.ExecuteReader(cmd))
                dt.Load(reader);
            return dt;
        }

        public static void Execute(Database db, DbConnection conn, string sql, params object[] values)
        {
            db.ExecuteNonQuery(Command(db, conn, sql, values));
        }

        /// <summary>A command on conn whose parameters @p0, @p1 ... take the values.</summary>
        private static DbCommand Command(Database db, DbConnection conn, string sql, object[] values)
        {
            DbCommand cmd = db.GetSqlStringCommand(sql);
            cmd.Connection = conn;
            for (int i = 0; i < values.Length; i++)
                db.AddInParameter(cmd, "@p" + i, values[i] is string ? DbType.String : DbType.Object, values[i]);
            return cmd;
        }

        /// <summary>
        /// The bill of one section: the root with the section's number and name and the given attributes, then every row
        /// of the section (BiaoDuanGuid) of the tables the filter takes.
        /// </summary>
        public static byte[] Export(string connString, string biaoDuanGuid, string type, string projectType, string biaoDuanType, Func<string, DataTable, bool> take)
        {
            Database db = DatabaseFactory.CreateDatabase(connString, "System.Data.OleDb");
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(doc.CreateXmlDeclaration("1.0", "utf-8", null));
            XmlElement root = doc.CreateElement("JingJiBiao");
            doc.AppendChild(root);
            using (DbConnection conn = db.CreateConnection())
            {
                conn.Open();
                Dictionary<string, DataTable> tables = Tables(db, conn);
                DataTable section = tables.ContainsKey("PingBiao_BiaoDuan")
                    ? Query(db, conn, "select * from PingBiao_BiaoDuan where BiaoDuanGuid=@p0", biaoDuanGuid) : new DataTable();
                root.SetAttribute("Xmbh", section.Rows.Count > 0 ? section.Rows[0]["BiaoDuanNo"].ToString() : "");
                root.SetAttribute("Xmmc", section.Rows.Count > 0 ? section.Rows[0]["BiaoDuanName"].ToString() : "");
                root.SetAttribute("Type", type);
                root.SetAttribute("ProjectType", projectType ?? "");
                root.SetAttribute("BiaoDuanType", biaoDuanType ?? "");
                foreach (KeyValuePair<string, DataTable> table in tables)
                {
                    if (!table.Value.Columns.Contains("BiaoDuanGuid") || !take(table.Key, table.Value))
                        continue;
                    foreach (DataRow row in Query(db, conn, "select * from [" + table.Key + "] where BiaoDuanGuid=@p0", biaoDuanGuid).Rows)
                    {
                        XmlElement e = doc.CreateElement(XmlConvert.EncodeLocalName(table.Key));
                        foreach (DataColumn col in row.Table.Columns)
                            if (Array.FindIndex(Keys, k => Is(k, col.ColumnName)) < 0 && row[col] != DBNull.Value)
                                e.SetAttribute(XmlConvert.EncodeLocalName(col.ColumnName), Convert.ToString(row[col], System.Globalization.CultureInfo.InvariantCulture));
                        root.AppendChild(e);
                    }
                }
            }
            using (MemoryStream ms = new MemoryStream())
            {
                doc.Save(ms);
                return ms.ToArray();
            }
        }

        public static XmlElement Load(byte[] bill)
        {
            XmlDocument doc = new XmlDocument();
            using (MemoryStream ms = new MemoryStream(bill))
                doc.Load(ms);
            return doc.DocumentElement;
        }

        /// <summary>
        /// Reads the rows of a bill into the tables of the database the filter takes, the columns the table has, under
        /// the keys given. A table's X_OK column (the checked copy) takes X when the bill gives no X_OK; the unit works'
        /// GCType, when the bill gives none, is 1 for a single work (no Parent_No) and 2 for a unit work.
        /// </summary>
        public static void Import(byte[] bill, Database db, DbConnection conn, Func<string, DataTable, bool> take, Dictionary<string, string> keys, ProcessHandle progress)
        {
            Dictionary<string, DataTable> tables = Tables(db, conn);
            XmlNodeList rows = Load(bill).ChildNodes;
            for (int i = 0; i < rows.Count; i++)
            {
                XmlElement row = rows[i] as XmlElement;
                DataTable table;
                if (row == null || !tables.TryGetValue(XmlConvert.DecodeName(row.LocalName), out table) || !take(table.TableName, table))
                    continue;
                Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                foreach (XmlAttribute a in row.Attributes)
                {
                    DataColumn col = table.Columns[XmlConvert.DecodeName(a.LocalName)];
                    if (col != null)
                        values[col.ColumnName] = a.Value == "" && col.DataType != typeof(string) ? (object)DBNull.Value : a.Value;
                }
                foreach (KeyValuePair<string, string> key in keys)
                    if (table.Columns.Contains(key.Key))
                        values[key.Key] = key.Value;
                foreach (DataColumn col in table.Columns)
                {
                    string name = col.ColumnName;
                    if (name.EndsWith("_OK", StringComparison.OrdinalIgnoreCase) && !values.ContainsKey(name) && values.ContainsKey(name.Substring(0, name.Length - 3)))
                        values[name] = values[name.Substring(0, name.Length - 3)];
                }
                if (Is(table.TableName, "PingBiao_ZB_DanWeiGC") && table.Columns.Contains("GCType") && !values.ContainsKey("GCType"))
                    values["GCType"] = values.ContainsKey("Parent_No") && values["Parent_No"].ToString() != "" ? "2" : "1";
                List<string> cols = new List<string>(values.Keys);
                string[] pars = new string[cols.Count];
                for (int p = 0; p < pars.Length; p++)
                    pars[p] = "@p" + p;
                Execute(db, conn, "insert into [" + table.TableName + "] ([" + string.Join("],[", cols) + "]) values (" + string.Join(",", pars) + ")",
                    cols.ConvertAll(c => values[c]).ToArray());
                if (progress != null)
                    progress("导入" + table.TableName, (i + 1) * 100 / rows.Count, "");
            }
        }

        /// <summary>Deletes the rows of the section (and, where the table has one, of the bidder) from the tables the filter takes.</summary>
        public static void Delete(Database db, DbConnection conn, Func<string, DataTable, bool> take, string biaoDuanGuid, string danWeiGuid)
        {
            foreach (KeyValuePair<string, DataTable> table in Tables(db, conn))
            {
                if (!table.Value.Columns.Contains("BiaoDuanGuid") || !take(table.Key, table.Value))
                    continue;
                if (table.Value.Columns.Contains("DanWeiGuid"))
                    Execute(db, conn, "delete from [" + table.Key + "] where BiaoDuanGuid=@p0 and DanWeiGuid=@p1", biaoDuanGuid, danWeiGuid);
                else
                    Execute(db, conn, "delete from [" + table.Key + "] where BiaoDuanGuid=@p0", biaoDuanGuid);
            }
        }
    }

    /// <summary>What the bill format supports, read from a bill.</summary>
    public class QingDanInfo : Alvorio.ZTB.Core.QingDanInfo
    {
        /// <summary>The format carries single works (unit works under their Parent_No) for every project type.</summary>
        public override bool SupportDXGC(string ProjectType)
        {
            return true;
        }

        /// <summary>The area code of the format, under which its schemas lie (XSD\00\).</summary>
        public override string GetCurrentAreaCode()
        {
            return "00";
        }

        /// <summary>The project type on the bill's root.</summary>
        public override string GetQDProjectType(byte[] bts)
        {
            return Bill.Load(bts).GetAttribute("ProjectType");
        }
    }

    /// <summary>The bill's schema check messages in words.</summary>
    public class QDCheck
    {
        private static readonly string[][] Words =
        {
            new[] { @"The required attribute '([^']*)' is missing\.?", "缺少必填项“$1”" },
            new[] { @"The value of the '([^']*)' attribute does not equal its fixed value\.?", "“$1”的值与规定值不符" },
            new[] { @"The '([^']*)' element is not declared\.?", "不是清单文件：没有“$1”的定义" },
        };

        /// <summary>One message of the XSD check (kind TB/ZB...) turned into readable words; others stay as they are.</summary>
        public static string GetXSDCheckDesc(string QDType, string Message)
        {
            foreach (string[] w in Words)
                if (Regex.IsMatch(Message ?? "", w[0]))
                    return Regex.Replace(Message, w[0], w[1]);
            return Message;
        }
    }
}
