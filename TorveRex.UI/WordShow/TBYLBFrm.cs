/*
 * Saves the bid-opening summary page. For each item row in dv, it reads the page's input named
 * "text" followed by the row ID and writes that value into the row's Value column of TBYiLanBiao.
 */
using System;
using System.Data;
using TorveRex.Bizlogic;

namespace TorveRex.UI.WordShow
{
    /// <summary>
    /// 开标一览表：网页表单，每个唱标项（TBYiLanBiao 的一行）是页面表格中的一行，输入框为 text+ID；
    /// 保存时把各输入框的值写回 TBYiLanBiao，供标书信息确认和生成投标文件使用。
    /// </summary>
    [TBUI("9", false)]
    [TBUI("19", false)]
    public class TBYLBFrm : HtmlShowForm
    {
        /// <summary>开标一览表的各项</summary>
        protected DataView dv;

        /// <summary>
        /// Maps null and DBNull to "", and any other value to its ToString text.
        /// </summary>
        protected string Convertstr(object value)
        {
            return value == null || value == DBNull.Value ? "" : value.ToString();
        }

        protected override void SaveValues()
        {
            // With no item view loaded, nothing is written.
            if (dv == null)
                return;
            // For a row with ID 7, this reads input "text7" and updates the record where ID=7.
            // Single quotes in the input are doubled so the value stays inside the SQL string
            // literal.
            foreach (DataRowView row in dv)
                TBContext.ProjectFileInfo.ExecuteNonQuery("update TBYiLanBiao set [Value]='" + ComFunction.GetHtmlValue(webBrowser1.Document, "text" + row["ID"]).Replace("'", "''")
                    + "' where ID=" + Convert.ToInt32(row["ID"]), null);
        }
    }
}
