/*
 * Extends ImportCheckBase with checks for the bid XML files. Most overrides take their own path
 * only when context.QDVersion equals string-table entry 16346 and otherwise call the base class or
 * use a simpler rule. CheckQDXML unzips the bid package into a temp folder and checks its files
 * against schema files through ValidateXmlAgainstSchema; validationHandler collects each message
 * into the shared validationErrors list. QDImportCheck reads attributes passed through the native
 * StringSet function and writes three JSON result files; for each file it finds in that same temp
 * folder it calls AppendFileRows. So the folder must already hold CheckQDXML's unzipped output
 * when QDImportCheck runs. CallQDCheck loads checker assemblies by reflection and feeds them file
 * bytes in a fixed order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Schema;
using System.Reflection;
using System.Windows.Forms;
using Newtonsoft.Json;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;

namespace QingDan.Validation
{
    [AreaIdent("131", "", "", "", "", "")]
    class QingDanChecker : QingBiaoCore.ImportCheckBase
    {

        public QingDanChecker()
        {
            // The list is made here so that validationHandler and ValidateXmlAgainstSchema can
            // call Add and Clear on it without a null check. The same instance is kept for the
            // object's whole lifetime.
            validationErrors = new List<string>();
        }

        #region 输出DW表
        /// <summary>
        /// Native entry point that takes a managed string and returns a pointer. Every caller in
        /// this class reads that pointer as an ANSI string through Marshal.PtrToStringAnsi.
        /// </summary>
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string p0);

        /// <summary>
        /// 生成DQ表
        /// </summary>
        public override String GenDQTable(string dllPath, String path, string XMType = "")
        {
            // For the special version, the path is first passed through ComFunction.GetEconTBFile,
            // so the XML that is read is the one it returns and not the caller's path.
            if (context.QDVersion == StringLookup.StringTable.Get(16346))
            {
                path = ComFunction.GetEconTBFile(path);
            }

            // The configuration string decides which element and attributes make up the table.
            // When it is null or empty, the base implementation produces the whole result and none
            // of the code below runs.
            string dqtbcfg = ComFunction.GetEconGCInfo();

            if (string.IsNullOrEmpty(dqtbcfg))
            {
                return base.GenDQTable(dllPath, path, XMType);
            }

            string dqTableName = "";
            string dqTableNamecn = "";

            // The table has three text columns: dwbh gets a running number, while dwmc and grade
            // are copied from two attributes of each matching element.
            DataTable dqtable = new DataTable("dw");
            dqtable.Columns.Add(new DataColumn("dwbh"));
            dqtable.Columns.Add(new DataColumn("dwmc"));
            dqtable.Columns.Add(new DataColumn("grade"));

            // Split on '|', the config gives the element name at index 0 and two attribute names
            // at indexes 1 and 2. Index 0 is read for every node, but indexes 1 and 2 are read
            // only when an element matches, so a config with fewer than three parts fails only on
            // the first match. For example, "E|N|G" turns each <E N=".." G=".."> into one row.
            string[] dqArry = dqtbcfg.Split('|');
            var reader = XmlReader.Create(path);
            dqTableName = "DW";
            dqTableNamecn = "单位工程表";
            // rownum counts matching elements in document order, so dwbh comes out as "1", "2",
            // "3" and so on, whatever the attributes contain.
            int rownum = 0;
            while (reader.Read())
            {
                // The reader is forward-only and checks every element of the document. Matching
                // elements at any depth each add a row.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == dqArry[0])
                {
                    rownum++;
                    DataRow dwdidr = dqtable.NewRow();
                    dwdidr["dwbh"] = rownum.ToString();
                    dwdidr["dwmc"] = reader.GetAttribute(dqArry[1]);
                    dwdidr["grade"] = reader.GetAttribute(dqArry[2]);
                    dqtable.Rows.Add(dwdidr);
                }
            }
            reader.Close();
            // Returns three parts joined by "||": the name "DW", the Chinese table title and the
            // table serialized by JSONHelper.JsonSerializer. Callers must split on "||" to get
            // them apart.
            return dqTableName + "||" + dqTableNamecn + "||" + JSONHelper.JsonSerializer(dqtable);
        }


        #endregion


        /// <summary>
        /// XML转PDF
        /// </summary>
        /// <param name="pdftransformobj">PDF转换对象</param>
        /// <param name="pdftransformtype">PDF转换对象的类型</param>
        /// <param name="xmlPath">XML报文文件路径</param>
        /// <param name="rootPath">临时目录-预留路径</param>
        /// <param name="ztbbh">项目编号</param>
        /// <param name="mfqs">电子签名数据包 base64</param>
        /// <param name="ds">电子签章数</param>
        /// <param name="QSToken">电子签章的token</param>
        /// <param name="type">标段类型</param>
        /// <param name="qtcsdz">其他参数</param>
        public override void ConvertXML2PDF(object pdftransformobj ,Type pdftransformtype , String xmlPath, String rootPath, String ztbbh, String mfqs, String ds, String QSToken, String type, String[] qtcsdz = null)
        {
            if (context.QDVersion == StringLookup.StringTable.Get(16346))
            {
                // A file with no extension is copied before conversion, so the converter gets a
                // path ending in ".xml". Other files are passed unchanged.
                if (string.IsNullOrEmpty(Path.GetExtension(xmlPath)))//标段文件无扩展名时,拷贝到临时文件
                {
                    // The temp copy always has the same name under context.TemplateTmpPath. Any
                    // earlier copy is deleted, and File.Copy is also told to overwrite, so each
                    // call replaces the previous one.
                    string tempxmlpath = context.TemplateTmpPath + "\\temp.xml";
                    if (File.Exists(tempxmlpath))
                    {
                        File.Delete(tempxmlpath);
                    }
                    File.Copy(xmlPath, tempxmlpath,true);
                    xmlPath = tempxmlpath;
                }
            }

            // Looks up the Cts2PDF overload that takes exactly ten string parameters. When it
            // exists, it gets the five common arguments, then ds, QSToken and type, then the first
            // element of qtcsdz or "", and finally "".
            MethodInfo cts2pdfFun = pdftransformtype.GetMethod("Cts2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
            if (cts2pdfFun != null)
            {
                // "C0" is passed as the first argument in both branches. Index 0 of qtcsdz is read
                // here when qtcsdz is given, so a non-null qtcsdz must hold at least one element.
                cts2pdfFun.Invoke(pdftransformobj, new object[] { "C0", xmlPath, rootPath, ztbbh, mfqs, ds, QSToken, type, qtcsdz == null ? "" : qtcsdz[0], "" });
            }
            else
            {
                // Fallback when the ten-string overload is missing: GetMethod by name alone. This
                // needs exactly one public method named Cts2PDF, and it must accept the five
                // arguments passed here. More than one overload with that name makes GetMethod
                // throw, and none makes the Invoke line fail on null.
                cts2pdfFun = pdftransformtype.GetMethod("Cts2PDF");
                cts2pdfFun.Invoke(pdftransformobj, new object[] { "C0", xmlPath, rootPath, ztbbh, mfqs });
            }
           
        }

     
      /// <summary>
      /// Returns "" when the file passes and a string-table message otherwise. Every exception
      /// raised inside the outer try is turned into entry 6162, so callers only ever see a message
      /// and never an exception.
      /// </summary>
      public override string QDImportCheck(string xmlPath, string constractguid = "")
      {
            // The caller's path is kept apart from the resolved one because later tests look for
            // entry 26708 in the lowercased original path. The XML itself is read from the path
            // returned by ComFunction.GetEconTBFile.
            string srcxmlpath = xmlPath;
            xmlPath = ComFunction.GetEconTBFile(xmlPath);
            string qdxmlversion = "";
            string qdxmlos = "";
            try
            {
                if (context.QDVersion == StringLookup.StringTable.Get(16346))
                {
                    #region 江苏二版签标专用
                    string qdcttype = "";
                    // One forward-only pass serves two jobs: elements named entry 5804 start the
                    // decode-and-export step, and elements named entry 5838 supply qdcttype. A
                    // return inside the loop ends the pass early.
                    var reader = XmlReader.Create(xmlPath);
                    while (reader.Read())
                    {
                        // When several elements have this name, each one overwrites qdxmlos. Any
                        // failure while decoding attribute 5828 is swallowed and leaves qdxmlos at
                        // its last value, which starts as "".
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == StringLookup.StringTable.Get(5804))
                        {
                            try
                            {
                                qdxmlos = Marshal.PtrToStringAnsi(StringSet(reader.GetAttribute(StringLookup.StringTable.Get(5828))));
                            }
                            catch { }
                            // The export of the three result files runs only when the project's
                            // area name equals entry 26686 and the lowercased original path does
                            // not contain entry 26708. For every other combination the loop just
                            // keeps reading.
                            if (AlvoRioQD.GetProjectInfor().AreaName == StringLookup.StringTable.Get(26686) && !srcxmlpath.ToLower().Contains(StringLookup.StringTable.Get(26708)))
                            {
                                Golobal.Log.Info(StringLookup.StringTable.Get(26720));
                                // All three output files sit under context.TemplateSavaPath and
                                // are deleted before any new content is built. After a failed run,
                                // none of them is left over from an earlier run.
                                string check_sheet_path = context.TemplateSavaPath + StringLookup.StringTable.Get(26746);
                                string check_nx_path = context.TemplateSavaPath + StringLookup.StringTable.Get(26772);
                                string check_gl_path = context.TemplateSavaPath + StringLookup.StringTable.Get(26810);
                                FileOpi.Delete(check_sheet_path);
                                FileOpi.Delete(check_nx_path);
                                FileOpi.Delete(check_gl_path);
                                // Attributes 26848 and 26858 must both be present. If either is
                                // missing, the outputs are deleted, an error is logged and entry
                                // 26918 is returned at once, without reading the rest of the
                                // document.
                                if (reader.GetAttribute(StringLookup.StringTable.Get(26848)) == null || reader.GetAttribute(StringLookup.StringTable.Get(26858)) == null)
                                {
                                    FileOpi.Delete(check_sheet_path);
                                    FileOpi.Delete(check_nx_path);
                                    FileOpi.Delete(check_gl_path);
                                    Golobal.Log.Error(StringLookup.StringTable.Get(26868));
                                    return StringLookup.StringTable.Get(26918);
                                }
                                // Having both attributes is not enough: each value must also be
                                // non-blank after Trim. Otherwise the method returns the same
                                // 26918 result as for a missing attribute.
                                if (reader.GetAttribute(StringLookup.StringTable.Get(26848)).Trim() == "" || reader.GetAttribute(StringLookup.StringTable.Get(26858)).Trim() == "")
                                {
                                    FileOpi.Delete(check_sheet_path);
                                    FileOpi.Delete(check_nx_path);
                                    FileOpi.Delete(check_gl_path);
                                    Golobal.Log.Error(StringLookup.StringTable.Get(26992));
                                    return StringLookup.StringTable.Get(26918);
                                }

                                // Any exception while decoding, matching, splitting or writing the
                                // sheet file leads to the catch below. There the three outputs are
                                // removed and 26918 is returned, so a value with the wrong shape
                                // fails the import instead of giving a partial file.
                                try
                                {
                                    // Both attribute values pass through the native StringSet
                                    // call, and the rest of the block works on the returned ANSI
                                    // text.
                                    string tmpXmlData_sheet = Marshal.PtrToStringAnsi(StringSet(reader.GetAttribute(StringLookup.StringTable.Get(26848))));
                                    string tmpXmlData_nx = Marshal.PtrToStringAnsi(StringSet(reader.GetAttribute(StringLookup.StringTable.Get(26858))));
                                    string tmpxmldcode = "";
                                    // When the decoded text contains marker 27046, up to four
                                    // patterns are tried in order, and the first that matches puts
                                    // its group 1 into tmpxmldcode. If none matches, a message is
                                    // printed and tmpxmldcode stays as it was.
                                    if (tmpXmlData_sheet.Contains(StringLookup.StringTable.Get(27046)))
                                    {
                                        string pattern = StringLookup.StringTable.Get(27056);
                                        Match match = Regex.Match(tmpXmlData_sheet, pattern);
                                        if (match.Success)
                                        {
                                            tmpxmldcode = match.Groups[1].Value;
                                            Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                        }
                                        else
                                        {
                                            pattern = StringLookup.StringTable.Get(27098);
                                            match = Regex.Match(tmpXmlData_sheet, pattern);
                                            if (match.Success)
                                            {
                                                tmpxmldcode = match.Groups[1].Value;
                                                Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                            }
                                            else
                                            {
                                                pattern = StringLookup.StringTable.Get(27124);
                                                match = Regex.Match(tmpXmlData_sheet, pattern);
                                                if (match.Success)
                                                {
                                                    tmpxmldcode = match.Groups[1].Value;
                                                    Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                                }
                                                else
                                                {
                                                    pattern = StringLookup.StringTable.Get(27150);
                                                    match = Regex.Match(tmpXmlData_sheet, pattern);
                                                    if (match.Success)
                                                    {
                                                        tmpxmldcode = match.Groups[1].Value;
                                                        Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                                    }
                                                    else
                                                    {
                                                        Console.WriteLine(StringLookup.StringTable.Get(27176));
                                                    }
                                                }
                                            }
                                        }
                                        // The text is rebuilt as everything before the first
                                        // marker, then entry 27198, then the third ':'-separated
                                        // segment. For "p:q:r:s", Split(':')[2] is "r". With fewer
                                        // than two colons the index throws, and the catch turns
                                        // that into 26918.
                                        string divider1 = tmpXmlData_sheet.Substring(0, tmpXmlData_sheet.IndexOf(StringLookup.StringTable.Get(27046)));
                                        string divider2 = tmpXmlData_sheet.Split(':')[2];
                                        tmpXmlData_sheet = divider1 + StringLookup.StringTable.Get(27198) + divider2;
                                    }
                                    // The nx value goes through the same marker handling as the
                                    // sheet value. tmpxmldcode is shared: if nx matches a pattern,
                                    // its code replaces the one found in the sheet value, and both
                                    // rows below use whichever value was set last.
                                    if (tmpXmlData_nx.Contains(StringLookup.StringTable.Get(27046)))
                                    {
                                        string pattern1 = StringLookup.StringTable.Get(27056);
                                        Match match1 = Regex.Match(tmpXmlData_nx, pattern1);
                                        if (match1.Success)
                                        {
                                            tmpxmldcode = match1.Groups[1].Value;
                                            Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                        }
                                        else
                                        {
                                            pattern1 = StringLookup.StringTable.Get(27098);
                                            match1 = Regex.Match(tmpXmlData_nx, pattern1);
                                            if (match1.Success)
                                            {
                                                tmpxmldcode = match1.Groups[1].Value;
                                                Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                            }
                                            else
                                            {
                                                pattern1 = StringLookup.StringTable.Get(27124);
                                                match1 = Regex.Match(tmpXmlData_nx, pattern1);
                                                if (match1.Success)
                                                {
                                                    tmpxmldcode = match1.Groups[1].Value;
                                                    Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                                }
                                                else
                                                {
                                                    pattern1 = StringLookup.StringTable.Get(27150);
                                                    match1 = Regex.Match(tmpXmlData_nx, pattern1);
                                                    if (match1.Success)
                                                    {
                                                        tmpxmldcode = match1.Groups[1].Value;
                                                        Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                                    }
                                                    else
                                                    {
                                                        Console.WriteLine(StringLookup.StringTable.Get(27176));
                                                    }
                                                }
                                            }
                                        }

                                        string divider1 = tmpXmlData_nx.Substring(0, tmpXmlData_nx.IndexOf(StringLookup.StringTable.Get(27046)));
                                        string divider2 = tmpXmlData_nx.Split(':')[2];
                                        tmpXmlData_nx = divider1 + StringLookup.StringTable.Get(27198) + divider2;
                                    }
                                    // The seven columns here are the same ones used for
                                    // resultTable_nx1, resultTable_gl and every row added by
                                    // AppendFileRows, so all three JSON files share one layout.
                                    DataTable resultTable_sheet = new DataTable();
                                    resultTable_sheet.Columns.Add(StringLookup.StringTable.Get(27216));
                                    resultTable_sheet.Columns.Add(StringLookup.StringTable.Get(27238));
                                    resultTable_sheet.Columns.Add(StringLookup.StringTable.Get(27250));
                                    resultTable_sheet.Columns.Add(StringLookup.StringTable.Get(27260));
                                    resultTable_sheet.Columns.Add(StringLookup.StringTable.Get(27276));
                                    resultTable_sheet.Columns.Add(StringLookup.StringTable.Get(27288));
                                    resultTable_sheet.Columns.Add(StringLookup.StringTable.Get(27314));
                                    // Only the dash count of the sheet value chooses the layout.
                                    // With 5 parts the seventh column is "", with 6 it takes part
                                    // 5, and with any other count no rows are added and an empty
                                    // table is written. The nx value is split with the same
                                    // indexes, so an nx value with fewer parts throws into the
                                    // catch.
                                    if (tmpXmlData_sheet.Split('-').Length == 5)
                                    {
                                        DataRow dr1 = resultTable_sheet.NewRow();
                                        // In this file the first column holds the attribute name
                                        // itself (entry 26848 here, 26858 for the next row), so
                                        // each of the two rows shows which attribute it came from.
                                        dr1[StringLookup.StringTable.Get(27216)] = StringLookup.StringTable.Get(26848);
                                        dr1[StringLookup.StringTable.Get(27238)] = tmpXmlData_sheet.Split('-')[0];
                                        dr1[StringLookup.StringTable.Get(27250)] = tmpXmlData_sheet.Split('-')[1];
                                        dr1[StringLookup.StringTable.Get(27260)] = tmpXmlData_sheet.Split('-')[2];
                                        dr1[StringLookup.StringTable.Get(27276)] = tmpXmlData_sheet.Split('-')[3];
                                        // Column 27288 takes the fifth dash part only when no code
                                        // was found. Otherwise it gets entry 27322 followed by the
                                        // code, so a found code always takes the place of that
                                        // part.
                                        if (string.IsNullOrEmpty(tmpxmldcode))
                                        {
                                            dr1[StringLookup.StringTable.Get(27288)] = tmpXmlData_sheet.Split('-')[4];
                                        }
                                        else
                                        {
                                            dr1[StringLookup.StringTable.Get(27288)] = StringLookup.StringTable.Get(27322) + tmpxmldcode;
                                        }
                                        dr1[StringLookup.StringTable.Get(27314)] = "";
                                        resultTable_sheet.Rows.Add(dr1);

                                        dr1 = resultTable_sheet.NewRow();
                                        dr1[StringLookup.StringTable.Get(27216)] = StringLookup.StringTable.Get(26858);
                                        dr1[StringLookup.StringTable.Get(27238)] = tmpXmlData_nx.Split('-')[0];
                                        dr1[StringLookup.StringTable.Get(27250)] = tmpXmlData_nx.Split('-')[1];
                                        dr1[StringLookup.StringTable.Get(27260)] = tmpXmlData_nx.Split('-')[2];
                                        dr1[StringLookup.StringTable.Get(27276)] = tmpXmlData_nx.Split('-')[3];
                                        if (string.IsNullOrEmpty(tmpxmldcode))
                                        {
                                            dr1[StringLookup.StringTable.Get(27288)] = tmpXmlData_nx.Split('-')[4];
                                        }
                                        else
                                        {
                                            dr1[StringLookup.StringTable.Get(27288)] = StringLookup.StringTable.Get(27322) + tmpxmldcode;
                                        }
                                        dr1[StringLookup.StringTable.Get(27314)] = "";
                                        resultTable_sheet.Rows.Add(dr1);
                                    }
                                    else if (tmpXmlData_sheet.Split('-').Length == 6)
                                    {
                                        // Same mapping as the five-part branch. The only
                                        // difference is that the seventh column takes the sixth
                                        // dash part instead of "". For example, "A-B-C-D-E-F"
                                        // gives A, B, C, D, then E (or 27322 plus the code), then
                                        // F.
                                        DataRow dr1 = resultTable_sheet.NewRow();
                                        dr1[StringLookup.StringTable.Get(27216)] = StringLookup.StringTable.Get(26848);
                                        dr1[StringLookup.StringTable.Get(27238)] = tmpXmlData_sheet.Split('-')[0];
                                        dr1[StringLookup.StringTable.Get(27250)] = tmpXmlData_sheet.Split('-')[1];
                                        dr1[StringLookup.StringTable.Get(27260)] = tmpXmlData_sheet.Split('-')[2];
                                        dr1[StringLookup.StringTable.Get(27276)] = tmpXmlData_sheet.Split('-')[3];
                                        if (string.IsNullOrEmpty(tmpxmldcode))
                                        {
                                            dr1[StringLookup.StringTable.Get(27288)] = tmpXmlData_sheet.Split('-')[4];
                                        }
                                        else
                                        {
                                            dr1[StringLookup.StringTable.Get(27288)] = StringLookup.StringTable.Get(27322) + tmpxmldcode;
                                        }
                                        dr1[StringLookup.StringTable.Get(27314)] = tmpXmlData_sheet.Split('-')[5];
                                        resultTable_sheet.Rows.Add(dr1);

                                        dr1 = resultTable_sheet.NewRow();
                                        dr1[StringLookup.StringTable.Get(27216)] = StringLookup.StringTable.Get(26858);
                                        dr1[StringLookup.StringTable.Get(27238)] = tmpXmlData_nx.Split('-')[0];
                                        dr1[StringLookup.StringTable.Get(27250)] = tmpXmlData_nx.Split('-')[1];
                                        dr1[StringLookup.StringTable.Get(27260)] = tmpXmlData_nx.Split('-')[2];
                                        dr1[StringLookup.StringTable.Get(27276)] = tmpXmlData_nx.Split('-')[3];
                                        if (string.IsNullOrEmpty(tmpxmldcode))
                                        {
                                            dr1[StringLookup.StringTable.Get(27288)] = tmpXmlData_nx.Split('-')[4];
                                        }
                                        else
                                        {
                                            dr1[StringLookup.StringTable.Get(27288)] = StringLookup.StringTable.Get(27322) + tmpxmldcode;
                                        }
                                        dr1[StringLookup.StringTable.Get(27314)] = tmpXmlData_nx.Split('-')[5];
                                        resultTable_sheet.Rows.Add(dr1);
                                    }
                                    // The sheet file is written at this point, before the folder
                                    // scan. If the scan fails later, the cleanup deletes this file
                                    // too, so the three files are only ever kept together.
                                    File.WriteAllText(check_sheet_path, JsonConvert.SerializeObject(resultTable_sheet));
                                }
                                catch
                                {
                                    FileOpi.Delete(check_sheet_path);
                                    FileOpi.Delete(check_nx_path);
                                    FileOpi.Delete(check_gl_path);
                                    Golobal.Log.Error(StringLookup.StringTable.Get(27330));
                                    return StringLookup.StringTable.Get(26918);
                                }
                                // Both tables start empty and are passed by reference to
                                // AppendFileRows, which adds rows for each matching file in the
                                // folder.
                                DataTable resultTable_nx1 = new DataTable();
                                resultTable_nx1.Columns.Add(StringLookup.StringTable.Get(27216));
                                resultTable_nx1.Columns.Add(StringLookup.StringTable.Get(27238));
                                resultTable_nx1.Columns.Add(StringLookup.StringTable.Get(27250));
                                resultTable_nx1.Columns.Add(StringLookup.StringTable.Get(27260));
                                resultTable_nx1.Columns.Add(StringLookup.StringTable.Get(27276));
                                resultTable_nx1.Columns.Add(StringLookup.StringTable.Get(27288));
                                resultTable_nx1.Columns.Add(StringLookup.StringTable.Get(27314));
                                DataTable resultTable_gl = new DataTable();
                                resultTable_gl.Columns.Add(StringLookup.StringTable.Get(27216));
                                resultTable_gl.Columns.Add(StringLookup.StringTable.Get(27238));
                                resultTable_gl.Columns.Add(StringLookup.StringTable.Get(27250));
                                resultTable_gl.Columns.Add(StringLookup.StringTable.Get(27260));
                                resultTable_gl.Columns.Add(StringLookup.StringTable.Get(27276));
                                resultTable_gl.Columns.Add(StringLookup.StringTable.Get(27288));
                                resultTable_gl.Columns.Add(StringLookup.StringTable.Get(27314));
                                // This is the same folder path that CheckQDXML deletes and refills
                                // when it unzips the bid package. If the folder does not exist,
                                // GetFiles throws, and the outer catch returns 6162.
                                System.IO.DirectoryInfo di = new DirectoryInfo(Path.Combine(AlvoRioQD.context.TemplateTmpPath, StringLookup.StringTable.Get(16844)));
                                foreach (FileInfo Folder in di.GetFiles())
                                {
                                    // Only top-level files are scanned. A file is used when its
                                    // full name does not contain entry 27384 but does contain
                                    // entry 27404, in the order GetFiles returns them.
                                    if (!Folder.FullName.Contains(StringLookup.StringTable.Get(27384)) && Folder.FullName.Contains(StringLookup.StringTable.Get(27404)))
                                    {
                                        try
                                        {
                                            // A false result or an exception from AppendFileRows
                                            // deletes all three outputs and returns 26918. Rows
                                            // already added from earlier files are dropped with
                                            // the tables.
                                            if (!AppendFileRows(Folder.FullName, resultTable_nx1, resultTable_gl))
                                            {
                                                FileOpi.Delete(check_sheet_path);
                                                FileOpi.Delete(check_nx_path);
                                                FileOpi.Delete(check_gl_path);
                                                return StringLookup.StringTable.Get(26918);
                                            }
                                        }
                                        catch
                                        {
                                            FileOpi.Delete(check_sheet_path);
                                            FileOpi.Delete(check_nx_path);
                                            FileOpi.Delete(check_gl_path);
                                            return StringLookup.StringTable.Get(26918);
                                        }
                                    }
                                }
                                // The nx and gl files are written only after every matching file
                                // has been processed without failure.
                                File.WriteAllText(check_nx_path, JsonConvert.SerializeObject(resultTable_nx1));
                                File.WriteAllText(check_gl_path, JsonConvert.SerializeObject(resultTable_gl));
                            }
                        }
                        // This test is separate from the one above, so it runs for every element.
                        // If several elements carry the name, the last one's attribute is used. A
                        // missing attribute sets qdcttype to null.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == StringLookup.StringTable.Get(5838))
                        {
                            qdcttype = reader.GetAttribute(StringLookup.StringTable.Get(5880));
                        }
                    }
                    reader.Close();
                    // The qdxmlos checks are skipped only when the original path contains entry
                    // 26708 and the area name is entry 27412 or 27448. Every other combination
                    // runs them.
                    if (!srcxmlpath.ToLower().Contains(StringLookup.StringTable.Get(26708)) || (AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.Get(27412) && AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.Get(27448)))
                    {
                        // When qdxmlos contains entry 5900, only the part before the first ';'
                        // (after removing 5906) is tested for 5912. If it matches, fields 2 and 3
                        // of the unmodified ';'-split value must be non-empty. For example,
                        // "a;b;;d" fails because field 2 is empty, and a value with fewer than
                        // four fields throws and also gives 5944.
                        if (qdxmlos.Contains(StringLookup.StringTable.Get(5900)))
                        {
                            if (qdxmlos.Replace(StringLookup.StringTable.Get(5906), "").Split(';')[0].Contains(StringLookup.StringTable.Get(5912)))
                            {
                                try
                                {
                                    if (string.IsNullOrEmpty(qdxmlos.Split(';')[2]) || string.IsNullOrEmpty(qdxmlos.Split(';')[3]))
                                    {
                                        return StringLookup.StringTable.Get(5944);
                                    }
                                }
                                catch
                                {
                                    return StringLookup.StringTable.Get(5944);
                                }
                            }
                        }
                        else if (qdxmlos.Replace(StringLookup.StringTable.Get(5906), "").Contains(StringLookup.StringTable.Get(5912)))
                        {
                            return StringLookup.StringTable.Get(5944);
                        }
                    }
                    string qdcttxt = "";
                    // Maps the codes "0" to "8" to display text for the message. Any other code,
                    // including null or "", gets empty text.
                    switch (qdcttype)
                    {
                        case "0": qdcttxt = StringLookup.StringTable.Get(6006); break;
                        case "1": qdcttxt = StringLookup.StringTable.Get(6016); break;
                        case "2": qdcttxt = StringLookup.StringTable.Get(6026); break;
                        case "3": qdcttxt = StringLookup.StringTable.Get(6036); break;
                        case "4": qdcttxt = StringLookup.StringTable.Get(6050); break;
                        case "5": qdcttxt = StringLookup.StringTable.Get(6068); break;
                        case "6": qdcttxt = StringLookup.StringTable.Get(6080); break;
                        case "7": qdcttxt = StringLookup.StringTable.Get(6090); break;
                        case "8": qdcttxt = StringLookup.StringTable.Get(6102); break;
                        default: qdcttxt = ""; break;
                    }
                    // Every qdcttype other than entry 6112 rejects the file with 6118 + text +
                    // 6132. This includes the "" left when no 5838 element was found, in which
                    // case the message has nothing between its two fixed parts.
                    if (qdcttype != StringLookup.StringTable.Get(6112))
                    {
                        return StringLookup.StringTable.Get(6118) + qdcttxt + StringLookup.StringTable.Get(6132);
                    }
                    #endregion
                }
                else
                {
                    #region 标准版
                    //-检查标段文件的版本;
                    var reader = XmlReader.Create(xmlPath);
                    while (reader.Read())
                    {
                        // Only the first element named 8164 is used, and the loop stops there. If
                        // no such element exists, qdxmlversion stays "" and the comparison below
                        // fails.
                        if (reader.NodeType == XmlNodeType.Element && reader.Name == StringLookup.StringTable.Get(8164))
                        {
                            qdxmlversion = reader.GetAttribute(StringLookup.StringTable.Get(8188));
                            break;
                        }
                    }
                    reader.Close();
                    // Exact, case-sensitive string comparison with context.QDVersion. A missing
                    // attribute gives null, which also fails unless QDVersion is null too.
                    if (qdxmlversion != context.QDVersion)
                    {
                        return StringLookup.StringTable.Get(6162);
                    }
                    #endregion
                }
            }
            catch
            {
                // Covers both branches: a missing file, malformed XML, a missing temp folder or
                // any other exception all give the same 6162 result.
                return StringLookup.StringTable.Get(6162);
            }

            return "";
        }


        /// <summary>
        /// 更新单位费用项表
        /// </summary>
        /// <param name="folderName"></param>
        /// <param name="resultTable_nx1"></param>
        /// <param name="resultTable_gl"></param>
        /// <returns></returns>
        public static Boolean AppendFileRows(string folderName, DataTable resultTable_nx1, DataTable resultTable_gl)
        {
            // Done becomes true after the first element named 27468 is processed without a return.
            // A file with no such element gives false, which the caller treats as a failure.
            Boolean Done = false;
            var reader = XmlReader.Create(folderName);
            while (reader.Read())
            {
                // Every element with this name adds rows, so one file can add several rows to each
                // table. The tables belong to the caller and grow across files.
                if (reader.NodeType == XmlNodeType.Element && reader.Name == StringLookup.StringTable.Get(27468))
                {
                    try
                    {
                        // Both attributes must exist, but only 27480 must be non-blank. A blank
                        // 27504 is allowed and is handled by the placeholder row further down.
                        if (reader.GetAttribute(StringLookup.StringTable.Get(27480)) == null || reader.GetAttribute(StringLookup.StringTable.Get(27504)) == null)
                        {
                            Golobal.Log.Error(Path.GetFileName(folderName) + StringLookup.StringTable.Get(27528));
                            return false;
                        }
                        if (reader.GetAttribute(StringLookup.StringTable.Get(27480)).Trim() == "")
                        {
                            Golobal.Log.Error(Path.GetFileName(folderName) + StringLookup.StringTable.Get(27582));
                            return false;
                        }
                        // tmpxmldcode starts empty for each element here, unlike the sheet and nx
                        // pair in QDImportCheck, so codes found in one element do not carry over
                        // to the next one.
                        string tmpxmlData_nx = Marshal.PtrToStringAnsi(StringSet(reader.GetAttribute(StringLookup.StringTable.Get(27480))));
                        string tmpxmldcode = "";
                        if (tmpxmlData_nx.Contains(StringLookup.StringTable.Get(27046)))
                        {
                            string pattern = StringLookup.StringTable.Get(27056);
                            Match match = Regex.Match(tmpxmlData_nx, pattern);
                            if (match.Success)
                            {
                                tmpxmldcode = match.Groups[1].Value;
                                Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                            }
                            else
                            {
                                pattern = StringLookup.StringTable.Get(27098);
                                match = Regex.Match(tmpxmlData_nx, pattern);
                                if (match.Success)
                                {
                                    tmpxmldcode = match.Groups[1].Value;
                                    Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                }
                                else
                                {
                                    pattern = StringLookup.StringTable.Get(27124);
                                    match = Regex.Match(tmpxmlData_nx, pattern);
                                    if (match.Success)
                                    {
                                        tmpxmldcode = match.Groups[1].Value;
                                        Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                    }
                                    else
                                    {
                                        pattern = StringLookup.StringTable.Get(27150);
                                        match = Regex.Match(tmpxmlData_nx, pattern);
                                        if (match.Success)
                                        {
                                            tmpxmldcode = match.Groups[1].Value;
                                            Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                        }
                                        else
                                        {
                                            Console.WriteLine(StringLookup.StringTable.Get(27176));
                                        }
                                    }
                                }
                            }
                            // Same rebuild as in QDImportCheck: the text before the first marker,
                            // then entry 27198, then Split(':')[2]. With fewer than two colons
                            // this throws, and the catch below logs and returns false.
                            string divider1 = tmpxmlData_nx.Substring(0, tmpxmlData_nx.IndexOf(StringLookup.StringTable.Get(27046)));
                            string divider2 = tmpxmlData_nx.Split(':')[2];
                            tmpxmlData_nx = divider1 + StringLookup.StringTable.Get(27198) + divider2;
                        }
                        // Five or six dash parts add an nx row, and any other count adds none.
                        // Done still becomes true in that case, so a value with an unexpected
                        // shape is left out without failing the file.
                        if (tmpxmlData_nx.Split('-').Length == 5)
                        {
                            DataRow dr1 = resultTable_nx1.NewRow();
                            // Unlike the sheet file, the first column here holds the source file's
                            // name and not an attribute name, so rows from different files can be
                            // told apart.
                            dr1[StringLookup.StringTable.Get(27216)] = Path.GetFileName(folderName);
                            dr1[StringLookup.StringTable.Get(27238)] = tmpxmlData_nx.Split('-')[0];
                            dr1[StringLookup.StringTable.Get(27250)] = tmpxmlData_nx.Split('-')[1];
                            dr1[StringLookup.StringTable.Get(27260)] = tmpxmlData_nx.Split('-')[2];
                            dr1[StringLookup.StringTable.Get(27276)] = tmpxmlData_nx.Split('-')[3];
                            if (string.IsNullOrEmpty(tmpxmldcode))
                            {
                                dr1[StringLookup.StringTable.Get(27288)] = tmpxmlData_nx.Split('-')[4];
                            }
                            else
                            {
                                dr1[StringLookup.StringTable.Get(27288)] = StringLookup.StringTable.Get(27322) + tmpxmldcode;
                            }
                            dr1[StringLookup.StringTable.Get(27314)] = "";
                            resultTable_nx1.Rows.Add(dr1);
                        }
                        else if (tmpxmlData_nx.Split('-').Length == 6)
                        {
                            DataRow dr1 = resultTable_nx1.NewRow();
                            dr1[StringLookup.StringTable.Get(27216)] = Path.GetFileName(folderName);
                            dr1[StringLookup.StringTable.Get(27238)] = tmpxmlData_nx.Split('-')[0];
                            dr1[StringLookup.StringTable.Get(27250)] = tmpxmlData_nx.Split('-')[1];
                            dr1[StringLookup.StringTable.Get(27260)] = tmpxmlData_nx.Split('-')[2];
                            dr1[StringLookup.StringTable.Get(27276)] = tmpxmlData_nx.Split('-')[3];
                            if (string.IsNullOrEmpty(tmpxmldcode))
                            {
                                dr1[StringLookup.StringTable.Get(27288)] = tmpxmlData_nx.Split('-')[4];
                            }
                            else
                            {
                                dr1[StringLookup.StringTable.Get(27288)] = StringLookup.StringTable.Get(27322) + tmpxmldcode;
                            }
                            dr1[StringLookup.StringTable.Get(27314)] = tmpxmlData_nx.Split('-')[5];
                            resultTable_nx1.Rows.Add(dr1);
                        }
                        // For a non-blank gl attribute, a code found in it overwrites the nx code.
                        // If the gl value has no marker, the gl row reuses whatever code the nx
                        // value set.
                        if (reader.GetAttribute(StringLookup.StringTable.Get(27504)).Trim() != "")
                        {
                            string tmpxmlData_gl = Marshal.PtrToStringAnsi(StringSet(reader.GetAttribute(StringLookup.StringTable.Get(27504))));
                            if (tmpxmlData_gl.Contains(StringLookup.StringTable.Get(27046)))
                            {
                                string pattern = StringLookup.StringTable.Get(27056);
                                Match match = Regex.Match(tmpxmlData_gl, pattern);
                                if (match.Success)
                                {
                                    tmpxmldcode = match.Groups[1].Value;
                                    Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                }
                                else
                                {
                                    pattern = StringLookup.StringTable.Get(27098);
                                    match = Regex.Match(tmpxmlData_gl, pattern);
                                    if (match.Success)
                                    {
                                        tmpxmldcode = match.Groups[1].Value;
                                        Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                    }
                                    else
                                    {
                                        pattern = StringLookup.StringTable.Get(27124);
                                        match = Regex.Match(tmpxmlData_gl, pattern);
                                        if (match.Success)
                                        {
                                            tmpxmldcode = match.Groups[1].Value;
                                            Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                        }
                                        else
                                        {
                                            pattern = StringLookup.StringTable.Get(27150);
                                            match = Regex.Match(tmpxmlData_gl, pattern);
                                            if (match.Success)
                                            {
                                                tmpxmldcode = match.Groups[1].Value;
                                                Console.WriteLine(StringLookup.StringTable.Get(27082) + tmpxmldcode);
                                            }
                                            else
                                            {
                                                Console.WriteLine(StringLookup.StringTable.Get(27176));
                                            }
                                        }
                                    }
                                }
                                string divider11 = tmpxmlData_gl.Substring(0, tmpxmlData_gl.IndexOf(StringLookup.StringTable.Get(27046)));
                                string divider21 = tmpxmlData_gl.Split(':')[2];
                                tmpxmlData_gl = divider11 + StringLookup.StringTable.Get(27198) + divider21;
                            }
                            if (tmpxmlData_gl.Split('-').Length == 5)
                            {
                                DataRow dr2 = resultTable_gl.NewRow();
                                dr2[StringLookup.StringTable.Get(27216)] = Path.GetFileName(folderName);
                                dr2[StringLookup.StringTable.Get(27238)] = tmpxmlData_gl.Split('-')[0];
                                dr2[StringLookup.StringTable.Get(27250)] = tmpxmlData_gl.Split('-')[1];
                                dr2[StringLookup.StringTable.Get(27260)] = tmpxmlData_gl.Split('-')[2];
                                dr2[StringLookup.StringTable.Get(27276)] = tmpxmlData_gl.Split('-')[3];
                                if (string.IsNullOrEmpty(tmpxmldcode))
                                {
                                    dr2[StringLookup.StringTable.Get(27288)] = tmpxmlData_gl.Split('-')[4];
                                }
                                else
                                {
                                    dr2[StringLookup.StringTable.Get(27288)] = StringLookup.StringTable.Get(27322) + tmpxmldcode;
                                }
                                dr2[StringLookup.StringTable.Get(27314)] = "";
                                resultTable_gl.Rows.Add(dr2);
                            }
                            else if (tmpxmlData_gl.Split('-').Length == 6)
                            {
                                DataRow dr2 = resultTable_gl.NewRow();
                                dr2[StringLookup.StringTable.Get(27216)] = Path.GetFileName(folderName);
                                dr2[StringLookup.StringTable.Get(27238)] = tmpxmlData_gl.Split('-')[0];
                                dr2[StringLookup.StringTable.Get(27250)] = tmpxmlData_gl.Split('-')[1];
                                dr2[StringLookup.StringTable.Get(27260)] = tmpxmlData_gl.Split('-')[2];
                                dr2[StringLookup.StringTable.Get(27276)] = tmpxmlData_gl.Split('-')[3];
                                if (string.IsNullOrEmpty(tmpxmldcode))
                                {
                                    dr2[StringLookup.StringTable.Get(27288)] = tmpxmlData_gl.Split('-')[4];
                                }
                                else
                                {
                                    dr2[StringLookup.StringTable.Get(27288)] = StringLookup.StringTable.Get(27322) + tmpxmldcode;
                                }
                                dr2[StringLookup.StringTable.Get(27314)] = tmpxmlData_gl.Split('-')[5];
                                resultTable_gl.Rows.Add(dr2);
                            }
                        }
                        else
                        {
                            // A blank gl attribute still adds a row with the file name and empty
                            // fields, so each processed element leaves a row in the gl table.
                            DataRow dr2 = resultTable_gl.NewRow();
                            dr2[StringLookup.StringTable.Get(27216)] = Path.GetFileName(folderName);
                            dr2[StringLookup.StringTable.Get(27238)] = "";
                            dr2[StringLookup.StringTable.Get(27250)] = "";
                            dr2[StringLookup.StringTable.Get(27260)] = "";
                            dr2[StringLookup.StringTable.Get(27276)] = "";
                            dr2[StringLookup.StringTable.Get(27288)] = "";
                            dr2[StringLookup.StringTable.Get(27314)] = "";
                            resultTable_gl.Rows.Add(dr2);
                        }
                    }
                    catch
                    {
                        // Any exception for an element is logged with the file name and returns
                        // false at once. Rows added earlier by this call stay in the caller's
                        // tables.
                        Golobal.Log.Error(Path.GetFileName(folderName) + StringLookup.StringTable.Get(27612));
                        return false;
                    }

                    Done = true;
                }
            }
            reader.Close();
            return Done;
        }

        /// <summary>
        /// Always returns false, so in CheckQDXML the condition for returning early depends only on
        /// the area name.
        /// </summary>
        public Boolean ShouldSkipExtraCheck()
        {
            return false;
        }

        /// <summary>
        /// XML校验
        /// </summary>
        /// <param name="tbbpath"></param>
        /// <param name="tbsxpath"></param>
        /// <param name="csjbpath"></param>
        /// <param name="otherpath"></param>
        /// <param name="cfgpath"></param>
        /// <returns></returns>
        public override string CheckQDXML(String tbbpath, String tbsxpath, String csjbpath, String otherpath, String cfgpath, String ifNewClean)
        {
            // An empty result means no problems. Each message is followed by entry 6354, so the
            // result is a run of separated messages and never ends with a partial one.
            String checkresult = "";
            if (context.QDVersion == StringLookup.StringTable.Get(16346))
            {
                // Areas 27448 and 27670 use two fixed schema files. All other areas go to the else
                // branch, where the schema file names can depend on a version attribute in the
                // package.
                if (AlvoRioQD.GetProjectInfor().AreaName == StringLookup.StringTable.Get(27448) || AlvoRioQD.GetProjectInfor().AreaName == StringLookup.StringTable.Get(27670))
                {
                    var tbpath = Path.GetDirectoryName(tbsxpath);
                    try
                    {
                        // Deleting the folder recursively before unzipping makes sure only files
                        // from this package are in it. QDImportCheck later scans this same folder.
                        string tmptmppathtbs = Path.Combine(AlvoRioQD.context.TemplateTmpPath, StringLookup.StringTable.Get(16844));
                        if (Directory.Exists(tmptmppathtbs))
                        {
                            Directory.Delete(tmptmppathtbs, true);
                        }
                        new Alvorio.ZTB.QingBiao.Common.ZipFile().UnZipFile(tbsxpath, tmptmppathtbs, "");
                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        // XmlResolver is set to null, so loading does not fetch any external DTDs
                        // or entities named in the file.
                        doc.Load(tmptmppathtbs + StringLookup.StringTable.Get(27692));
                        XmlNode root = doc.SelectSingleNode(StringLookup.StringTable.Get(15182));

                        //校验结果文件的路径.不是节点
                        string ResultFilePath = Application.StartupPath + StringLookup.StringTable.Get(6312) + tbbpath + StringLookup.StringTable.Get(27722);

                        List<String> messagelist = new List<string>();
                        System.IO.Stream stream = null;
                        try
                        {
                            // The schema file is read fully into memory. A missing schema or a
                            // validation exception adds message 6538 and does not stop the method,
                            // so the per-node checks below still run.
                            stream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(ResultFilePath));

                            // The returned list is the validationErrors field itself. It is read
                            // completely here, before the next call to ValidateXmlAgainstSchema
                            // clears it.
                            messagelist = ValidateXmlAgainstSchema(tmptmppathtbs + StringLookup.StringTable.Get(27692), stream);
                            if (messagelist.Count > 0)
                            {
                                foreach (string t in messagelist)
                                {
                                    checkresult = checkresult + t + StringLookup.StringTable.Get(6354);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            checkresult = checkresult + StringLookup.StringTable.Get(6538) + StringLookup.StringTable.Get(6354);
                        }
                        finally
                        {
                            if (stream != null)
                            {
                                stream.Close();
                            }
                        }
                        String ResultFilePath1 = "";
                        List<String> messagelist1 = new List<string>();
                        String ResultFilePath2 = Application.StartupPath + StringLookup.StringTable.Get(6312) + tbbpath + StringLookup.StringTable.Get(27768);
                        Stream stream1 = null;
                        // Each node selected by entry 6396 names, in attribute 6512, a file
                        // relative to the temp folder, and that file is checked against the second
                        // schema. A node missing 6208 or 6512 throws outside the inner try, and
                        // the outer catch then replaces all gathered messages with 6538.
                        foreach (XmlNode item in doc.SelectNodes(StringLookup.StringTable.Get(6396)))
                        {
                            String value1 = item.Attributes[StringLookup.StringTable.Get(6208)].Value;
                            ResultFilePath1 = item.Attributes[StringLookup.StringTable.Get(6512)].Value;
                            try
                            {
                                // The schema bytes are read again for every node because the
                                // finally block closes the stream after each validation.
                                stream1 = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(ResultFilePath2));
                                messagelist1 = ValidateXmlAgainstSchema(tmptmppathtbs + StringLookup.StringTable.Get(6312) + ResultFilePath1, stream1);
                                if (messagelist1.Count > 0)
                                {
                                    foreach (string t in messagelist1)
                                    {
                                        checkresult = checkresult + t + StringLookup.StringTable.Get(6354);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                checkresult = checkresult + StringLookup.StringTable.Get(6538) + StringLookup.StringTable.Get(6354);
                            }
                            finally
                            {
                                if (stream1 != null)
                                {
                                    stream1.Close();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Unlike the inner catches, this one replaces checkresult instead of
                        // appending to it, so messages gathered before the failure are lost.
                        checkresult = StringLookup.StringTable.Get(6538);
                    }
                }
                else
                {
                    // Outside the two named areas (27814 and 27834), this branch returns ""
                    // without unzipping or validating anything.
                    if (!ShouldSkipExtraCheck() && AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.Get(27814) && AlvoRioQD.GetProjectInfor().AreaName != StringLookup.StringTable.Get(27834))
                    {
                        return checkresult;
                    }

                    var tbpath = Path.GetDirectoryName(tbsxpath);
                    try
                    {
                        string tmppathtbs = Path.Combine(AlvoRioQD.context.TemplateTmpPath, StringLookup.StringTable.Get(16844));
                        if (Directory.Exists(tmppathtbs))
                        {
                            Directory.Delete(tmppathtbs, true);
                        }
                        new Alvorio.ZTB.QingBiao.Common.ZipFile().UnZipFile(tbsxpath, tmppathtbs, "");

                        XmlDocument doc = new XmlDocument();
                        doc.XmlResolver = null;
                        doc.Load(tmppathtbs + StringLookup.StringTable.Get(27692));
                        XmlNode root = doc.SelectSingleNode(StringLookup.StringTable.Get(15182));
                        string xsdversion = "";
                        // The version attribute is optional. A missing root or attribute throws,
                        // the exception is swallowed and xsdversion stays "", which keeps the
                        // default schema names 6318 and 6360.
                        try
                        {
                            xsdversion = root.Attributes[StringLookup.StringTable.Get(8188)].Value;
                        }
                        catch
                        {
                        }

                        //校验结果文件的路径.不是节点
                        string ResultFilePath = Application.StartupPath + StringLookup.StringTable.Get(6312) + tbbpath + StringLookup.StringTable.Get(6318);
                        // With a version, the schema path becomes StartupPath + 6312 + tbbpath +
                        // 6680 + version + 6692. The same pattern with 6714 is used for the
                        // per-node schema, so each version needs its own pair of files.
                        if (!string.IsNullOrEmpty(xsdversion))
                        {
                            ResultFilePath = Application.StartupPath + StringLookup.StringTable.Get(6312) + tbbpath + StringLookup.StringTable.Get(6680) + xsdversion + StringLookup.StringTable.Get(6692);
                        }

                        List<String> messagelist = new List<string>();
                        System.IO.Stream stream = null;
                        try
                        {
                            stream = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(ResultFilePath));

                            messagelist = ValidateXmlAgainstSchema(tmppathtbs + StringLookup.StringTable.Get(27692), stream);
                            if (messagelist.Count > 0)
                            {
                                foreach (string t in messagelist)
                                {
                                    checkresult = checkresult + t + StringLookup.StringTable.Get(6354);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            checkresult = checkresult + StringLookup.StringTable.Get(6538) + StringLookup.StringTable.Get(6354);
                        }
                        finally
                        {
                            if (stream != null)
                            {
                                stream.Close();
                            }
                        }
                        // The per-node loop works as in the other area branch: it rereads the
                        // schema for every node and appends messages, and the outer catch
                        // overwrites the result.
                        String ResultFilePath1 = "";
                        List<String> messagelist1 = new List<string>();
                        String ResultFilePath2 = Application.StartupPath + StringLookup.StringTable.Get(6312) + tbbpath + StringLookup.StringTable.Get(6360);
                        if (!string.IsNullOrEmpty(xsdversion))
                        {
                            ResultFilePath2 = Application.StartupPath + StringLookup.StringTable.Get(6312) + tbbpath + StringLookup.StringTable.Get(6680) + xsdversion + StringLookup.StringTable.Get(6714);
                        }
                        Stream stream1 = null;
                        foreach (XmlNode xml_item in doc.SelectNodes(StringLookup.StringTable.Get(6396)))
                        {
                            String value1 = xml_item.Attributes[StringLookup.StringTable.Get(6208)].Value;
                            ResultFilePath1 = xml_item.Attributes[StringLookup.StringTable.Get(6512)].Value;
                            try
                            {
                                stream1 = new System.IO.MemoryStream(System.IO.File.ReadAllBytes(ResultFilePath2));
                                messagelist1 = ValidateXmlAgainstSchema(tmppathtbs + StringLookup.StringTable.Get(6312) + ResultFilePath1, stream1);
                                if (messagelist1.Count > 0)
                                {
                                    foreach (string t in messagelist1)
                                    {
                                        checkresult = checkresult + t + StringLookup.StringTable.Get(6354);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                checkresult = checkresult + StringLookup.StringTable.Get(6538) + StringLookup.StringTable.Get(6354);
                            }
                            finally
                            {
                                if (stream1 != null)
                                {
                                    stream1.Close();
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        checkresult = StringLookup.StringTable.Get(6538);
                    }
                }
            }
            else
            {
                // For any other version, the base class does all of the checking.
                checkresult = base.CheckQDXML(tbbpath, tbsxpath, csjbpath, otherpath, cfgpath, ifNewClean);
            }
            return checkresult;
        }

        public List<string> ValidateXmlAgainstSchema(string xmlpath, Stream exceldata)
        {
            // The list is cleared here so that messages from an earlier call are not mixed in. It
            // is cleared again just before Validate, which removes anything that schema
            // compilation may have produced.
            validationErrors.Clear();
            //解析XML
            XmlDocument xdoc = new XmlDocument();
            xdoc.XmlResolver = null;
            //要解析的xml文件
            xdoc.Load(xmlpath);
            //-创建Xml验证器
            XmlReaderSettings config = new XmlReaderSettings();
            // DTD processing is allowed for the schema stream, and setting XmlResolver to null
            // means nothing outside the stream is loaded.
            config.DtdProcessing = DtdProcessing.Parse;
            config.XmlResolver = null;
            using (XmlReader reader = XmlReader.Create(exceldata, config))
            {
                XmlSchemaSet set = new XmlSchemaSet();
                // A null target namespace makes the schema set use the namespace declared in the
                // schema itself. A schema that cannot be compiled throws to the caller, which then
                // adds 6538.
                set.Add(null, reader);
                //验证文件的xml文件结构
                xdoc.Schemas = set;

                //-验证xml文件
                validationErrors.Clear();
                // With a handler given, validation problems are passed to validationHandler
                // instead of being thrown, so every problem in the document is collected and the
                // first one does not end the call.
                xdoc.Validate(validationHandler);
            }
            //-生成Xml读取流
            XmlReader xmlReader = XmlReader.Create(xmlpath);
            while (xmlReader.Read())
            {
                if (xmlReader.IsStartElement())
                {
                    xmlReader.Read();
                }
            }
            xmlReader.Close();
            // Returns the field itself, not a copy, so a later call clears the list any caller
            // still holds.
            return validationErrors;
        }
        /// <summary>
        /// XML校验
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void validationHandler(object sender, ValidationEventArgs e)
        {
            var path = "";
            string errorMessage;
            // Only schema validation exceptions carry a source object. For those, the node or the
            // owning element of an attribute becomes the start of the path.
            if (e.Exception is XmlSchemaValidationException)
            {
                var temp = (((XmlSchemaValidationException)e.Exception).SourceObject);
                XmlNode validationResult = null;
                if (temp is XmlAttribute)
                    validationResult = (temp as XmlAttribute).OwnerElement;
                else if (temp is XmlNode)
                    validationResult = temp as XmlNode;
                // Walks up through the parents, adding each name in front. For <c> inside <b>
                // inside <a> the loop gives "#document\a\b\c\", the prefix removal leaves "a\b\c\"
                // and TrimEnd gives "a\b\c".
                while (validationResult != null)
                {
                    path = validationResult.Name + "\\" + path;
                    validationResult = validationResult.ParentNode;
                }
                if (path.StartsWith("#document\\"))
                {
                    path = path.Substring("#document\\".Length);
                }
                path = path.TrimEnd('\\');
            }
            // A message with a path becomes the path, four spaces and the validator's text.
            // Without a path, only the text is used. Warnings and errors are both added, because
            // severity is not checked.
            if (!string.IsNullOrEmpty(path))
            {
                errorMessage = path + "    " + e.Message;
            }
            else
            {
                errorMessage = e.Message;
            }
            validationErrors.Add(errorMessage);
        }

        public override String GetOrgEconTBFile(String path)
        {
            // The reverse of the other overrides: for the special version the path is returned
            // unchanged, and for all others it is resolved through ComFunction.GetEconTBFile.
            if (context.QDVersion == StringLookup.StringTable.Get(16346))
            {
                return path;
            }
            else
            {
                return ComFunction.GetEconTBFile(path);
            }
        } 

       
   /// <summary>
   /// Feeds bid data to checker types loaded by reflection, in this order: two calls on a type from
   /// dllPath with the main file (and, when newxmlname is set, the same two calls with that file),
   /// then two calls on a second type with the dqFilePath bytes, then two calls on a type from the
   /// fileName assembly. Any missing type, member or file throws to the caller.
   /// </summary>
   public override void CallQDCheck(string dllPath, String fileName, DbConnection con, Database db, String dqFilePath, string xmlLSCheckGuid, string newxmlname, string tbGuid)
        {
                
            // xmlLSCheckGuid is treated as a file path: it is resolved here and its bytes are read
            // further down.
            xmlLSCheckGuid = GetOrgEconTBFile(xmlLSCheckGuid);
            
            Assembly assembly = Assembly.LoadFile(dllPath);
            //在反射出的dll中获取到对象
            Type type = assembly.GetType(StringLookup.StringTable.Get(17938));
            object instance = Activator.CreateInstance(type);

            // The event is handled by a non-public instance method of this object, found by the
            // name in entry 18016. Its signature must match the event's handler type, or
            // CreateDelegate throws.
            EventInfo ei = type.GetEvent(StringLookup.StringTable.Get(17986));
            MethodInfo mi = this.GetType().GetMethod(StringLookup.StringTable.Get(18016), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            Delegate delegateObj = Delegate.CreateDelegate(ei.EventHandlerType, this, mi);
            ei.AddEventHandler(instance, delegateObj);
            // Property 18054 is set to tbGuid before the two method calls on the instance. It is
            // set again before the second pair, so that pair gets the same value.
            type.GetProperty(StringLookup.StringTable.Get(18054)).SetValue(instance, tbGuid, null);
            // Each key is first passed to method 18070, then to method 18116 with the file bytes,
            // on the same instance. The key given to both calls is entry 18100 for the main file
            // and entry 18138 for the new file.
            type.GetMethod(StringLookup.StringTable.Get(18070), new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) }).
                Invoke(instance, new object[] { StringLookup.StringTable.Get(18088), StringLookup.StringTable.Get(18100), db, con });
            type.GetMethod(StringLookup.StringTable.Get(18116), new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).
                Invoke(instance, new object[] { StringLookup.StringTable.Get(18088), StringLookup.StringTable.Get(18100), StringLookup.StringTable.Get(18100), File.ReadAllBytes(xmlLSCheckGuid), db, con, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });

            //业务判断
            if (!string.IsNullOrEmpty(newxmlname))
            {
                type.GetProperty(StringLookup.StringTable.Get(18054)).SetValue(instance, tbGuid, null);
                type.GetMethod(StringLookup.StringTable.Get(18070), new Type[] { typeof(string), typeof(string), typeof(Database), typeof(DbConnection) }).
                    Invoke(instance, new object[] { StringLookup.StringTable.Get(18088), StringLookup.StringTable.Get(18138), db, con });
                type.GetMethod(StringLookup.StringTable.Get(18116), new Type[] { typeof(string), typeof(string), typeof(string), typeof(byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).
                    Invoke(instance, new object[] { StringLookup.StringTable.Get(18088), StringLookup.StringTable.Get(18138), StringLookup.StringTable.Get(18138), File.ReadAllBytes(newxmlname), db, con, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });
            }

            // The second type gets its own instance and its own event subscription. It uses
            // overloads of 18070 and 18116 with fewer parameters, and only the dqFilePath bytes
            // are passed to it.
            type = assembly.GetType(StringLookup.StringTable.Get(18152));
            instance = Activator.CreateInstance(type);
            ei = type.GetEvent(StringLookup.StringTable.Get(17986));
            mi = this.GetType().GetMethod(StringLookup.StringTable.Get(18016), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
            delegateObj = Delegate.CreateDelegate(ei.EventHandlerType, this, mi);
            ei.AddEventHandler(instance, delegateObj);
            type.GetProperty(StringLookup.StringTable.Get(18054)).SetValue(instance, tbGuid, null);
            type.GetMethod(StringLookup.StringTable.Get(18070), new Type[] { typeof(string), typeof(Database), typeof(DbConnection) }).Invoke(instance, new object[] { StringLookup.StringTable.Get(18088), db, con });
            type.GetMethod(StringLookup.StringTable.Get(18116), new Type[] { typeof(String), typeof(Byte[]), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).Invoke(instance, new object[] { StringLookup.StringTable.Get(18088), File.ReadAllBytes(dqFilePath), db, con, AlvoRioQD.GetProjectInfor().XMType, AlvoRioQD.GetProjectInfor().BiaoDuanType });

            // The last type comes from a different assembly and gets no event subscription. Method
            // 18352 is called before 18382, and both get tbGuid and the project's XMType.
            assembly = Assembly.LoadFile(fileName);
            type = assembly.GetType(StringLookup.StringTable.Get(18200));
            object ins = Activator.CreateInstance(type);
            type.GetMethod(StringLookup.StringTable.Get(18352), new Type[] { typeof(String), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).
                Invoke(ins, new object[] { StringLookup.StringTable.Get(18088), db, con, tbGuid, AlvoRioQD.GetProjectInfor().XMType });
            type.GetMethod(StringLookup.StringTable.Get(18382), new Type[] { typeof(string), typeof(string), typeof(string), typeof(Database), typeof(DbConnection), typeof(string), typeof(string) }).
                Invoke(ins, new object[] { StringLookup.StringTable.Get(18088), StringLookup.StringTable.Get(18100), StringLookup.StringTable.Get(18100), db, con, tbGuid, AlvoRioQD.GetProjectInfor().XMType });
        }

        /// <summary>
        /// Filled by validationHandler and cleared by ValidateXmlAgainstSchema. Callers receive
        /// this same instance, so its contents are valid only until the next validation.
        /// </summary>
        private List<string> validationErrors;

    }
}
