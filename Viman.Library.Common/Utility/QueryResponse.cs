using System.Data;

namespace Viman.Library.Common.Utility
{
    /// <summary>
    /// Answer of the record query service (sysquery/query.htm): the rows found, as a table.
    /// </summary>
    public class QueryResponse
    {
        public DataTable Rows { get; set; }
    }
}
