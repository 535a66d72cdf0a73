/*
 * Compares a CA bid file before and after decryption. QDImportCheck resolves the economic bid file
 * and reads the CODE attribute of its first File element. Only for "CA" does it pass the decrypted
 * path from context.ZBDecryptQDPath and the resolved file to checkFile. checkFile collects Key and
 * Value from every standard and table element of both files in document order, and isTrue compares
 * the lists row by row, writing any differences into ErrorMessage. An empty return means both
 * lists matched.
 */
using System;
using System.Xml;
using System.Data;
using Common = Alvorio.ZTB.QingBiao.Common;

namespace App.Import.XmlTables
{
    [Common.AreaIdent("159", "DQChongQingGGZY", "", "", "", "")]
    class XmlTableDiffCheck : QingBiaoCore.ImportCheckBase
    {
        #region 数据检查
        /// <summary>
        /// Shared between the methods: QDImportCheck clears it at the start and isTrue overwrites
        /// it on each call.
        /// </summary>
        public string ErrorMessage = "";
        
        
        /// <summary>
        /// 导入交易时检查是否适用该导入模块
        /// </summary>
        public override string QDImportCheck(string path, string option = "")
        {
            ErrorMessage = "";

            // QDType is converted to an integer and cast to EconType to choose which file
            // GetEconTBFile returns for the TB side.
            path = Common.ComFunction.GetEconTBFile((Common.TBContext.EconType)Convert.ToInt32(context.QDType), path,
                Common.TBContext.Econ.TB);

            //读取文件编码
            System.Xml.XmlReader reader = System.Xml.XmlReader.Create(path);

            string CODE = string.Empty;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.Name == "File")
                    {
                        // GetAttribute returns null when CODE is absent, so ToString throws; an
                        // attribute that is present but empty returns 标书编码为空. With no File
                        // element, CODE stays empty and the CA test rejects the file.
                        CODE = reader.GetAttribute("CODE").ToString();
                        if (CODE == string.Empty)
                            return "标书编码为空";
                        else
                            break;
                    }
                }
            }
            //判断是否为CA标书，是则对比解密前后的数据
            if (CODE != "CA")
            {
                return "不支持的标书编码";
            }
            // The bool result is not used; the outcome is read from ErrorMessage.
            checkFile(context.ZBDecryptQDPath, path);
            return ErrorMessage;
        }
        
        /// <summary>
        /// 对比技术标解密前后的文件
        /// </summary>
        private bool checkFile(string afterdecrypt, string before)
        {
            System.Xml.XmlReader readerAfter = System.Xml.XmlReader.Create(afterdecrypt);
            System.Xml.XmlReader readerBefore = System.Xml.XmlReader.Create(before);
            DataTable table1 = new DataTable();
            table1.Columns.Add("Key");
            table1.Columns.Add("Value");
            DataTable table2 = new DataTable();
            table2.Columns.Add("Key");
            table2.Columns.Add("Value");
            DataTable table3 = new DataTable();
            table3.Columns.Add("Key");
            table3.Columns.Add("Value");
            DataTable table4 = new DataTable();
            table4.Columns.Add("Key");
            table4.Columns.Add("Value");

            // DefaultView.Table is the same table, so rows added through the view land directly in
            // table1 to table4.
            DataView View1 = table1.DefaultView;
            DataView View2 = table2.DefaultView;
            DataView View3 = table3.DefaultView;
            DataView View4 = table4.DefaultView;
            // A standard element goes to table1 and a table element to table2, in document order,
            // which isTrue relies on because it compares rows by position.
            while (readerAfter.Read())
            {
                if (readerAfter.NodeType == XmlNodeType.Element)
                {
                    if (readerAfter.Name == "standard")
                    {
                        DataRow dr = View1.Table.NewRow();
                        // An element without Key or Value makes GetAttribute return null and
                        // ToString throw, and nothing in this class catches it.
                        dr["Key"] = readerAfter.GetAttribute("Key").ToString();
                        dr["Value"] = readerAfter.GetAttribute("Value").ToString();
                        View1.Table.Rows.Add(dr);
                    }
                }
                if (readerAfter.NodeType == XmlNodeType.Element)
                {
                    if (readerAfter.Name == "table")
                    {
                        DataRow dr = View2.Table.NewRow();
                        dr["Key"] = readerAfter.GetAttribute("Key").ToString();
                        dr["Value"] = readerAfter.GetAttribute("Value").ToString();
                        View2.Table.Rows.Add(dr);
                    }
                }

            }
            View1.Table.AcceptChanges();

            DataTable table1tb = View1.ToTable();


            View2.Table.AcceptChanges();

            DataTable table2tb = View2.ToTable();



            while (readerBefore.Read())
            {
                if (readerBefore.NodeType == XmlNodeType.Element)
                {
                    if (readerBefore.Name == "standard")
                    {
                        DataRow dr = View3.Table.NewRow();
                        dr["Key"] = readerBefore.GetAttribute("Key").ToString();
                        dr["Value"] = readerBefore.GetAttribute("Value").ToString();
                        View3.Table.Rows.Add(dr);
                    }
                }
                if (readerBefore.NodeType == XmlNodeType.Element)
                {
                    if (readerBefore.Name == "table")
                    {
                        DataRow dr = View4.Table.NewRow();
                        dr["Key"] = readerBefore.GetAttribute("Key").ToString();
                        dr["Value"] = readerBefore.GetAttribute("Value").ToString();
                        View4.Table.Rows.Add(dr);
                    }
                }
            }
            View3.Table.AcceptChanges();

            DataTable table3tb = View3.ToTable();


            View4.Table.AcceptChanges();

            DataTable table4tb = View4.ToTable();

            // standard is checked first; on a mismatch, table is not compared, so ErrorMessage
            // describes only the standard rows.
            if (!isTrue(table1tb, table3tb, "standard"))
            {
                return false;
            }

            if (!isTrue(table2tb, table4tb, "table"))
            {
                return false;
            }


            return true;
        }

        /// <summary>
        /// First holds the decrypted rows, Last the rows from before decryption, and First_last is
        /// the element name used in messages; column 0 is Key and column 1 is Value.
        /// </summary>
        private bool isTrue(DataTable First, DataTable Last, string First_last)
        {
            ErrorMessage = "";
            // Differing counts end the check at once: three decrypted standard rows against two
            // gives a message quoting 3 and 2 rows, with no per-row detail.
            if (First.Rows.Count == Last.Rows.Count)
            {
                for (int k = 0; k < First.Rows.Count; k++)
                {

                    if (!Convert.ToString(First.Rows[k][0]).Equals(Convert.ToString(Last.Rows[k][0])))
                    {
                        ErrorMessage += "解密后数据为标段ID:[" + Convert.ToString(First.Rows[k][0]) + "] 项目名称:[" + Convert.ToString(First.Rows[k][1]) + "]的信息;";
                        ErrorMessage += "解密前数据为标段ID:[" + Convert.ToString(Last.Rows[k][0]) + "] 项目名称:[" + Convert.ToString(Last.Rows[k][1]) + "]的信息;\n";
                    }
                    else
                    {
                        // The value is compared only when keys match; either kind of difference
                        // adds the same pair of lines showing both rows.
                        if (!Convert.ToString(First.Rows[k][1]).Equals(Convert.ToString(Last.Rows[k][1])))
                        {
                            ErrorMessage += "解密后数据为标段ID:[" + Convert.ToString(First.Rows[k][0]) + "] 项目名称:[" + Convert.ToString(First.Rows[k][1]) + "]的信息;";
                            ErrorMessage += "解密前数据为标段ID:[" + Convert.ToString(Last.Rows[k][0]) + "] 项目名称:[" + Convert.ToString(Last.Rows[k][1]) + "]的信息;\n";
                        }
                    }

                }
                if (!string.IsNullOrEmpty(ErrorMessage))
                {
                    // The element name and a header go before the collected row lines, for example
                    // <standard> followed by each differing pair.
                    ErrorMessage = "<" + First_last + ">表在解密后与解密前的数据不统一,标段错误\n" + ErrorMessage + "请核对再导入";
                    return false;
                }

                return true;
            }
            else
            {
                ErrorMessage = "<" + First_last + ">表在解密前后的数据不统一，解密后<" + First_last
                        + ">表的数据是" + First.Rows.Count.ToString() + "行，解密前<" + First_last
                        + ">表的数据是" + Last.Rows.Count.ToString() + "行，请核对再导入";
                return false;
            }
        }
        #endregion
    }
}
