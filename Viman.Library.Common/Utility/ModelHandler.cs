using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;

namespace Viman.Library.Common.Utility
{
    /// <summary>
    /// Turns table rows into objects: each public writable property takes the column of the same
    /// name (any case); null values and missing columns leave the property as it is.
    /// </summary>
    public class ModelHandler<T> where T : new()
    {
        public List<T> FillModel(DataTable dt)
        {
            if (dt == null || dt.Rows.Count == 0)
            {
                return null;
            }
            List<T> list = new List<T>();
            foreach (DataRow row in dt.Rows)
            {
                T model = new T();
                foreach (PropertyInfo prop in typeof(T).GetProperties())
                {
                    DataColumn col = dt.Columns[prop.Name];
                    if (col != null && prop.CanWrite && row[col] != DBNull.Value)
                    {
                        Type type = Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType;
                        prop.SetValue(model, Convert.ChangeType(row[col], type), null);
                    }
                }
                list.Add(model);
            }
            return list;
        }
    }
}
