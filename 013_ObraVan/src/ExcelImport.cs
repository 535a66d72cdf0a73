/*
 * Tags the rows of an imported spreadsheet and saves them through the shared ConvertContext.
 * FillData reads a workbook into a DataTable and inserts a blank row at index 0. For one business
 * bill layout it merges the sheets named 100 to 700 into that table. It then adds an FF column and
 * binds the table to the grid. CheckData writes a class code into FF for the rows after that blank
 * row, choosing its rules by ProjectType, the target table name and sometimes the Where filter,
 * with -1 for rows it does not take as data. btnImport_Click reads those codes back, derives
 * numbering columns from them, clears the target rows and passes the table to ImportTable, or
 * sends a PDF to ImportPDF instead.
 */
using System;
using System.Collections;
using System.Data; 
using System.Collections.Generic; 
using System.Data.OleDb; 
using System.Text.RegularExpressions;   
using System.Windows.Forms; 
 
using GalneNix.Bizlogic; 

using AlvorioWinLib.Common;

namespace ObraVan
{
    /// <summary>
    /// Import form subclass whose behaviour lives in three overrides plus hasDigit. The fields it
    /// uses, such as tableInfo, HeaderTbl, data, sheets, imExcel, comboBox1 and dataGridView1, are
    /// not declared here and come from the base class.
    /// </summary>
    public class ExcelImport : GalneNix.ExcelImport
    {
        //检查数据
        public override void CheckData(DataTable dt)
        {
            //表名
            string tabName = tableInfo[0]["SaveDateTable"].ToString();
            // tableInfo[0] is the configuration row for the current table. Its SaveDateTable value
            // chooses the branch below, and its TableName value is read only by the business
            // day-work branch, where its text decides the flag for the whole sheet.
            string tableGuid = tableInfo[0]["TableName"].ToString();
            // Where tells apart variants that share one table name, such as Xmbm='tb1', Xmbm='tb2'
            // and Xmbm='ZY' for the bill table, or Pblb='CL', 'RCJ' and 'GC' for the resource
            // summary.
            string where = tableInfo[0]["Where"].ToString();
            //工程
            if (base.ProjectType == "1")
            {
                //清单表
                if (tabName == "PingBiao_ZB_QingDanItem" || tabName == "PingBiao_TB_QingDanItem")
                {
                    //工程量清单
                    int colxmbm = GetColIndex("项目编码", dt);
                    int colxmmc = GetColIndex("项目名称", dt);
                    int colxh = GetColIndex("序号", dt);
                    // Each GetColIndex result becomes the suffix of an F-named column, and 0 is
                    // treated as not found. Every branch requires the columns it reads to be above
                    // 0 before it tags anything, so when a header is missing the whole sheet keeps
                    // FF as it was.
                    if (colxmbm > 0 && colxmmc > 0 && colxh > 0)
                    {
                        string msg = "";                       
                        // Starting at 1 skips row 0, the blank row FillData inserts before it adds
                        // FF. Every loop in this method starts there for the same reason.
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            // Cells are read as text, and DBNull.ToString() gives an empty string,
                            // so missing and empty cells are both seen as blank.
                            string xmbm = dt.Rows[i]["F" + colxmbm].ToString();
                            string xmmc = dt.Rows[i]["F" + colxmmc].ToString();
                            string xh = dt.Rows[i]["F" + colxh].ToString();
                            // Order matters here. A codeless name that mentions 措施 becomes 4
                            // before the general codeless heading test below can make it 3. A
                            // codeless name containing 小计 passes neither heading test and, lacking
                            // a valid code, ends at -1.
                            if (xmbm.Length == 0 && xmmc.Length > 0 && !xmmc.Contains("小计") && xmmc.Contains("措施"))
                            {
                                //措施项目标题行
                                dt.Rows[i]["FF"] = 4;
                            }
                            else if (xmbm.Length == 0 && xmmc.Length > 0 && !xmmc.Contains("小计"))
                            {
                                //清单项目分部标题行
                                dt.Rows[i]["FF"] = 3;
                            }
                            else if (xmbm.Length == 12 || xmbm.ToUpper().Contains("B") || xmbm.Contains("补"))
                            {
                                //清单项目行
                                if (xmbm.Length > 4)
                                {
                                    // Only codes longer than four characters get a flag in this
                                    // branch; a short code that passed the test above, such as
                                    // "B1", leaves FF unchanged. For a longer code the first four
                                    // characters decide: "011701001001" starts with "0117" and
                                    // gets 2, while "010101001001" matches none of the listed
                                    // prefixes and gets 1.
                                    if (xmbm.Substring(0, 4) == "0117" || xmbm.Substring(0, 4) == "0210" || xmbm.Substring(0, 4) == "0313"
                                        || xmbm.Substring(0, 4) == "0411" || xmbm.Substring(0, 4) == "0504" || xmbm.Substring(0, 4) == "0603"
                                        || xmbm.Substring(0, 4) == "0703" || xmbm.Substring(0, 4) == "0813" || xmbm.Substring(0, 4) == "0907")
                                    {
                                        dt.Rows[i]["FF"] = 2;
                                    }
                                    else
                                    {
                                        dt.Rows[i]["FF"] = 1;
                                    }
                                }                            
                            }
                            else //无序号（ Err_JC002 ）
                            {
                                // Rows that are neither a named heading nor carry a 12-character
                                // code or a B/补 code get -1, including fully empty rows.
                                dt.Rows[i]["FF"] = -1;
                            }
                        }
                        if (!string.IsNullOrEmpty(msg))
                            { MsgBox.ShowInformation(msg); }
                    }
                }
                //以下共有项目表
                //工程量清单
                if ((tabName == "PingBiao_ZB_MeasureItem_Main" || tabName == "PingBiao_TB_Csxm1Mx") )
                {
                    // In this branch colxmbm holds the 项目名称 column, not a code column. Title rows
                    // are told apart by a blank 序号 cell rather than by an item code.
                    int colxmbm = GetColIndex("项目名称", dt);
                    int colxh = GetColIndex("序号", dt);
                    // HeaderTbl is a view whose Table is later passed to ImportTable by
                    // btnImport_Click. Here only its row filter is reset.
                    HeaderTbl.RowFilter = "";
                    if ( colxmbm > 0 && colxh > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            // Trim removes only edge whitespace. A repeated header row whose name
                            // is exactly 项目名称 fails both tests below and ends at -1, as does a row
                            // with an empty name.
                            string xmmc = dt.Rows[i]["F" + colxmbm].ToString().Trim();
                            string xh = dt.Rows[i]["F" + colxh].ToString().Trim();
                            // A name with an empty 序号 is a group title, 11, and btnImport_Click
                            // opens a new FB group at each such row. For numbered rows the tests
                            // below are ordered: 安全文明施工 is checked before 文明施工 because any name
                            // containing the first also contains the second and would otherwise
                            // get 1.2 instead of 1. Numbered names matching no keyword get 0.
                            if (string.IsNullOrEmpty(xh) && !string.IsNullOrEmpty( xmmc ) && xmmc != "项目名称")
                            {
                                //措施项目标题行
                                dt.Rows[i]["FF"] = 11;
                            }
                            else if (!string.IsNullOrEmpty(xh) && !string.IsNullOrEmpty(xmmc) && xmmc != "项目名称")
                            {
                                //项目分部标题行
                                if (xmmc.Contains("安全文明施工"))
                                    dt.Rows[i]["FF"] = 1;
                                else if (xmmc.Contains("环境保护"))
                                    dt.Rows[i]["FF"] = 1.1;
                                else if (xmmc.Contains("文明施工"))
                                    dt.Rows[i]["FF"] = 1.2;
                                else if (xmmc.Contains("安全施工"))
                                    dt.Rows[i]["FF"] = 1.3;
                                else if (xmmc.Contains("临时设施"))
                                    dt.Rows[i]["FF"] = 1.4;
                                else
                                    dt.Rows[i]["FF"] = 0;
                            }
                            else //无序号（ Err_JC002 ）
                            {
                                // Reached when the name is empty or equals the header text,
                                // whatever the 序号 cell holds.
                                dt.Rows[i]["FF"] = -1;
                            }
                        }
                    }                
                }
                //材料表
                if ( (tabName == "PingBiao_TB_FbrgyclMx" || tabName == "PingBiao_TB_Resource"||tabName=="PingBiao_ZB_JiaGongCL"))
                {
                    //工程量清单
                    int colxmbm = GetColIndex("材料名称", dt);//材料名称列名称也可能为  材料
                    if (colxmbm == 0)
                    {
                        colxmbm = GetColIndex("材料", dt);
                    }
                    if (colxmbm > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            // All spaces are stripped, so a total written as "合 计" still matches
                            // 合计 below.
                            string xmbm = dt.Rows[i]["F" + colxmbm].ToString().Replace(" ", "");
                            string xh = "";
                            // The serial number is taken from the column immediately left of the
                            // name column, so this branch relies on that column order. A row needs
                            // text in both cells to be kept.
                            if (colxmbm > 0)
                                xh = dt.Rows[i]["F" + (colxmbm - 1)].ToString().Replace(" ", "");
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xh))
                            {
                                // Total rows are dropped with -1. Every other row with both cells
                                // filled gets 0 in this branch, not 1.
                                if (xmbm.Contains("合计"))
                                {
                                    dt.Rows[i]["FF"] = -1;
                                }
                                //清单项目行
                                else
                                    dt.Rows[i]["FF"] = 0;
                            }
                            else//无序号（ Err_JC002 ）
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                        }

                    }
                }
                //主要工程量表
                if ((tabName == "PingBiao_ZB_MeasureItem" || tabName == "PingBiao_TB_MeasureItem"))
                {
                    //工程量清单
                    int colxmbm = GetColIndex("项目名称", dt);
                    if (colxmbm >0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + colxmbm].ToString().Trim();
                            // && binds tighter than ||, so a row gets 1 when it has a name free of
                            // 计 and 投标人, or when its name contains 新点 whatever else it holds.
                            // Blank names and other names containing 计 or 投标人 get -1.
                            if (xmmc.Length > 0 && !xmmc.Contains("计") && !xmmc.Contains("投标人")   || xmmc.Contains("新点") )
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                //其他项目
                if ((tabName == "PingBiao_ZB_OtherItem" || tabName == "PingBiao_TB_OtherItem"))
                {
                    //工程量清单
                    int colxmbm = GetColIndex("项目名称", dt);
                    if (colxmbm > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + colxmbm].ToString().Trim();
                            // The keyword tests below run in order. 材料暂估价 and 专业工程暂估价 come before
                            // the plain 暂估价 test because both contain it and would otherwise get
                            // 2. Names containing 投标人 and blank names get -1, and any other name,
                            // 索赔与现场签证 included, gets 0.
                            if (xmmc.Length > 0 && !xmmc.Contains("投标人") )
                            {
                                if (xmmc.Contains("暂列金额"))
                                    dt.Rows[i]["FF"] = 1;
                                else if (xmmc.Contains("材料暂估价"))
                                    dt.Rows[i]["FF"] = 2.1;
                                else if (xmmc.Contains("专业工程暂估价"))
                                    dt.Rows[i]["FF"] = 2.2;
                                else if (xmmc.Contains("暂估价"))
                                    dt.Rows[i]["FF"] = 2;
                                else if (xmmc.Contains("计日工"))
                                    dt.Rows[i]["FF"] = 3;
                                else if (xmmc.Contains("总承包服务费"))
                                    dt.Rows[i]["FF"] = 4;
                                else if (xmmc.Contains("索赔与现场签证"))
                                    dt.Rows[i]["FF"] = 0;
                                else
                                    dt.Rows[i]["FF"] = 0;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                //暂列金表
                if ((tabName == "PingBiao_ZB_ZanLieJEMX" || tabName == "PingBiao_TB_ZanLieJEMX"))
                {
                    //工程量清单
                    int colxmbm = GetColIndex("项目名称", dt);
                    if (colxmbm > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + colxmbm].ToString().Trim();
                            // Only a name exactly equal to 合计 is treated as a total; names that
                            // merely contain it are kept as 1.
                            if (xmmc.Length > 0 && xmmc != "合计")
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                //材料暂估价
                if ((tabName == "PingBiao_ZB_CaiLiaoZGMX" || tabName == "PingBiao_TB_CaiLiaoZGMX"))
                {
                    //工程量清单
                    int colxmbm = GetColIndex("材料名称", dt);
                    // Three header spellings are tried in turn and the first one found is used. If
                    // none exists, the sheet is left untagged.
                    if (colxmbm == 0)
                    {
                        colxmbm = GetColIndex("材料名称、规格、型号", dt);
                    }
                    if (colxmbm == 0)
                    {
                        colxmbm = GetColIndex("材料(工程设备)名称、规格、型号", dt);
                    }
                    if (colxmbm > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + colxmbm].ToString().Trim();
                            if (xmmc.Length > 0)
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                //专业工程暂估价
                if ((tabName == "PingBiao_ZB_ZhuanYeGCZGJ" || tabName == "PingBiao_TB_ZhuanYeGCZGJMX"))
                {
                    //工程量清单
                    int colxmbm = GetColIndex("工程名称", dt);
                    if (colxmbm > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + colxmbm].ToString().Trim();
                            // Same precedence as the main quantity list: text without 计 is kept,
                            // and text containing 新点 is kept even if it also holds 计.
                            if (xmmc.Length > 0 && !xmmc.Contains("计") ||xmmc.Contains("新点") )
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                //计日工
                if ((tabName == "PingBiao_ZB_JiRiGMX" || tabName == "PingBiao_TB_JiRiGMX"))
                {
                    //工程量清单
                    int colxmbm = GetColIndex("编号", dt);
                    int colmc = GetColIndex("项目名称", dt);
                    // Day-work sheets are tagged in two passes. The first pass needs both columns
                    // and classifies rows by the 编号 cell. The second needs only 项目名称 and
                    // overwrites the first result wherever the name matches a category.
                    if (colxmbm > 0 && colmc > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + colxmbm].ToString().Trim();
                            // xmbm2 is the code with inner spaces removed, so a cell written "人工
                            // 小计" still matches 人工小计.
                            string xmbm2 = xmbm.Replace(" ", "");
                            if (xmbm.Length > 0)
                            {
                                // Exact heading names are tested before subtotals and the broader
                                // Contains tests: 人工 4, 材料 5, 施工机械 6, 其他类别 7. The subtotal codes
                                // do not follow that sequence: 人工小计 11, 材料小计 8, 施工机械小计 9, and 合计
                                // or 总计 13. Other text containing 人工, 材料 or 机械 becomes 1, 2 or 3.
                                if (xmbm == "人工")
                                    dt.Rows[i]["FF"] = 4;
                                else if (xmbm == "材料")
                                    dt.Rows[i]["FF"] = 5;
                                else if (xmbm == "施工机械")
                                    dt.Rows[i]["FF"] = 6;
                                else if (xmbm == "其他类别")
                                    dt.Rows[i]["FF"] = 7;
                                else if (xmbm == "人工小计" || xmbm2 == "人工小计")
                                    dt.Rows[i]["FF"] = 11;
                                else if (xmbm == "材料小计" || xmbm2 == "材料小计")
                                    dt.Rows[i]["FF"] = 8;
                                else if (xmbm == "施工机械小计" || xmbm2 == "施工机械小计")
                                    dt.Rows[i]["FF"] = 9;
                                else if (xmbm == "合计" || xmbm == "总计")
                                    dt.Rows[i]["FF"] = 13;
                                else if (xmbm .Contains("人工" ))
                                    dt.Rows[i]["FF"] = 1;
                                else if (xmbm.Contains("材料"))
                                    dt.Rows[i]["FF"] = 2;
                                else if (xmbm.Contains("机械"))
                                    dt.Rows[i]["FF"] = 3;
                                else if (xmbm.Contains("其他类别"))
                                    dt.Rows[i]["FF"] = 11;
                                else
                                    dt.Rows[i]["FF"] = -1;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                    if (colmc > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + colmc].ToString().Trim();
                            string xmbm2 = xmmc.Replace(" ", "");
                            // A row enters this pass if it has a name, or if the first pass gave
                            // it a flag other than -1. In the second case the blank name matches
                            // none of the tests, and the final else leaves that flag in place.
                            if (xmmc.Length > 0 || dt.Rows[i]["FF"].ToString() != "-1")
                            {
                                if (xmmc == "人工")
                                    dt.Rows[i]["FF"] = 4;
                                else if (xmmc == "材料")
                                    dt.Rows[i]["FF"] = 5;
                                else if (xmmc == "施工机械")
                                    dt.Rows[i]["FF"] = 6;
                                else if (xmmc == "其他类别")
                                    dt.Rows[i]["FF"] = 7;
                                else if (xmmc == "人工小计" || xmbm2 == "人工小计")
                                    dt.Rows[i]["FF"] = 11;
                                else if (xmmc == "材料小计" || xmbm2 == "材料小计")
                                    dt.Rows[i]["FF"] = 8;
                                else if (xmmc == "施工机械小计" || xmbm2 == "施工机械小计")
                                    dt.Rows[i]["FF"] = 9;
                                else if (xmmc == "合计" || xmmc == "总计")
                                    dt.Rows[i]["FF"] = 13;
                                else if (xmmc.Contains("人工"))
                                    dt.Rows[i]["FF"] = 1;
                                else if (xmmc.Contains("材料"))
                                    dt.Rows[i]["FF"] = 2;
                                else if (xmmc.Contains("机械"))
                                    dt.Rows[i]["FF"] = 3;
                                else if (xmmc.Contains("其他类别"))
                                    dt.Rows[i]["FF"] = 11;
                                else
                                {
                                    // An unmatched name changes nothing, so the flag from the code
                                    // pass stands, -1 included.
                                    if (dt.Rows[i]["FF"].ToString() == "-1")
                                    { dt.Rows[i]["FF"] = -1; }
                                }
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                //总承包服务费
                if ((tabName == "PingBiao_ZB_ZongChengBFWFMX" || tabName == "PingBiao_TB_ZongChengBFWFMX"))
                {
                    //工程量清单
                    int colmc = GetColIndex("项目名称", dt);
                    int colxh = GetColIndex("序号", dt);
                    if (colmc > 0 && colxh > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + colmc].ToString().Trim();
                            string xh = dt.Rows[i]["F" + colxh].ToString().Trim();
                            // Spaces are removed before the test, so a cell holding only spaces
                            // counts as empty. Both 序号 and the name must remain non-empty for flag
                            // 1.
                            xmmc = xmmc.Replace(" ", "");
                            xh = xh.Replace(" ", "");
                            if (xmmc.Length > 0 && xh.Length>0)
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                //施工企业报价费用文件下载
                if ((tabName == "PingBiao_TB_FeiYongWj" || tabName == "PingBiao_Eval_GuiFeiProjectSet" ||  tabName == "PingBiao_ZB_FeiYongWj"))
                {
                    //费用文件
                    int colmc = GetColIndex("项目名称", dt);

                    if (colmc > 0)
                    {
                        // The fee-file scheme depends on DQInfo. The "39" scheme below matches 规费
                        // only as the whole name and gives unmatched names -1. The default scheme
                        // matches 规费 anywhere in the name and gives unmatched names 1.8.
                        if (this.DQInfo == "39") 
                        {
                            //费用文件
                            for (int i = 1; i < dt.Rows.Count; i++)
                            {
                                // Flags in this branch are dotted strings such as "1.3.2", apart
                                // from the int -1 used for rejected rows.
                                string xmmc = dt.Rows[i]["F" + colmc].ToString().Replace(" ", "");
                                if (string.IsNullOrEmpty(xmmc))
                                    dt.Rows[i]["FF"] = -1;
                                else if (xmmc == "规费")
                                    dt.Rows[i]["FF"] = "1";
                                else if (xmmc.Contains("工程排污费"))
                                    dt.Rows[i]["FF"] = "1.1";
                                else if (xmmc.Contains("安全生产监督费"))
                                    dt.Rows[i]["FF"] = "1.2";
                                else if (xmmc.Contains("社会保障费"))
                                    dt.Rows[i]["FF"] = "1.3";
                                else if (xmmc.Contains("养老保险费"))
                                    dt.Rows[i]["FF"] = "1.3.1";
                                else if (xmmc.Contains("失业保险费"))
                                    dt.Rows[i]["FF"] = "1.3.2";
                                else if (xmmc.Contains("医疗保险费"))
                                    dt.Rows[i]["FF"] = "1.3.3";
                                else if (xmmc.Contains("生育保险费"))
                                    dt.Rows[i]["FF"] = "1.3.4";
                                else if (xmmc.Contains("工伤保险费"))
                                    dt.Rows[i]["FF"] = "1.3.5";
                                else if (xmmc.Contains("住房公积金"))
                                    dt.Rows[i]["FF"] = "1.4";
                                else if (xmmc.Contains("税金"))
                                    dt.Rows[i]["FF"] = "2";
                                else if (xmmc.Contains("合计"))
                                    dt.Rows[i]["FF"] = "3";
                                else
                                    dt.Rows[i]["FF"] = -1;
                            }
                        }
                        else //默认
                        {
                            //费用文件
                            for (int i = 1; i < dt.Rows.Count; i++)
                            {
                                string xmmc = dt.Rows[i]["F" + colmc].ToString().Replace(" ", "");
                                // Only blank names get -1 here, because every non-empty name ends
                                // with some flag. Since 规费 is tested first with Contains, any name
                                // holding it becomes "1" before the specific tests run. Several
                                // insurance and fund names share "1.1.1", and 税金 and 增值 both give
                                // "2".
                                if (string.IsNullOrEmpty(xmmc))
                                    dt.Rows[i]["FF"] = -1;
                                else if (xmmc.Contains("规费"))
                                    dt.Rows[i]["FF"] = "1";
                                else if (xmmc.Contains("安全文明施工费"))
                                    dt.Rows[i]["FF"] = "1.1";
                                else if (xmmc.Contains("社会保险费,养老、失业、医疗、住房公积金"))
                                    dt.Rows[i]["FF"] = "1.1.1";
                                else if (xmmc.Contains("社会保险费"))
                                    dt.Rows[i]["FF"] = "1.1.1";
                                else if (xmmc.Contains("养老"))
                                    dt.Rows[i]["FF"] = "1.1.1";
                                else if (xmmc.Contains("失业"))
                                    dt.Rows[i]["FF"] = "1.1.1";
                                else if (xmmc.Contains("医疗"))
                                    dt.Rows[i]["FF"] = "1.1.1";
                                else if (xmmc.Contains("住房公积金"))
                                    dt.Rows[i]["FF"] = "1.1.1";
                                else if (xmmc.Contains("生育保险费"))
                                    dt.Rows[i]["FF"] = "1.1.2";
                                else if (xmmc.Contains("工伤保险费"))
                                    dt.Rows[i]["FF"] = "1.1.3";
                                else if (xmmc.Contains("工程排污费"))
                                    dt.Rows[i]["FF"] = "1.2";
                                else if (xmmc.Contains("防洪基础设施建设资金"))//23地区
                                    dt.Rows[i]["FF"] = "1.3";
                                else if (xmmc.Contains("副食品价格调节基金"))//30地区
                                    dt.Rows[i]["FF"] = "1.4";
                                else if (xmmc.Contains("残疾人就业保障金"))//30地区
                                    dt.Rows[i]["FF"] = "1.5";
                                else if (xmmc.Contains("危险作业意外伤害保险费"))//30地区
                                    dt.Rows[i]["FF"] = "1.6";
                                else if (xmmc.Contains("工程质量检测"))//30地区
                                    dt.Rows[i]["FF"] = "1.7";
                                else if (xmmc.Contains("室内环境质量检测费"))//13地区
                                    dt.Rows[i]["FF"] = "1.7";
                                else if (xmmc.Contains("税金"))
                                    dt.Rows[i]["FF"] = "2";
                                else if (xmmc.Contains("增值"))
                                    dt.Rows[i]["FF"] = "2";
                                else if (xmmc.Contains("合计"))
                                    dt.Rows[i]["FF"] = "3";
                                else
                                    dt.Rows[i]["FF"] = "1.8";
                            }
                        }
                    }
                }
                if ((tabName == "PingBiao_ZB_CbrZyClMxZjxx" || tabName == "PingBiao_ZB_CbrgyclMx" || tabName == "PingBiao_TB_CbrZyClMxZjxx" || tabName == "PingBiao_TB_CbrgyclMx"))
                {
                    //序号、 单位、设备型号
                    int colxmbm = GetColIndex("序号", dt);
                    int colxmbm2 = GetColIndex("名称、规格、型号", dt);
                    // A row is kept only when both 序号 and 名称、规格、型号 still hold text after spaces
                    // are removed.
                    if (colxmbm > 0 && colxmbm2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + colxmbm].ToString().Replace(" ", "");
                            string xmbm2 = dt.Rows[i]["F" + colxmbm2].ToString().Replace(" ", "");
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmbm2))
                            {
                                dt.Rows[i]["FF"] = 1;
                            }
                            else
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                        }
                    }

                }
                //加工材料
                if (tabName == "PingBiao_ZB_JiaGongCL")
                {
                    // This if opens a chain with the two else-if branches below. For
                    // PingBiao_ZB_JiaGongCL it runs after the materials block above has tagged the
                    // sheet and overwrites those flags: any row with text under 材料名称 becomes 1,
                    // without the serial-number or 合计 tests used there.
                    int colxmbm = GetColIndex("材料名称", dt);
                    if (colxmbm > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + colxmbm].ToString().Replace(" ", "");
                            if (!string.IsNullOrEmpty(xmbm))
                            {
                                dt.Rows[i]["FF"] = 1;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                //费用文件汇总
                else if (tabName == "PingBiao_TB_FywjMx")
                {
                    //工程量清单
                    int colxmbm = GetColIndex("汇总内容", dt);
                    int colxmbm2 = GetColIndex("序号", dt);
                    if (colxmbm > 0 && colxmbm2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            // The blank test and the header test run on the 汇总内容 cell alone,
                            // before any joining.
                            string xmbm = dt.Rows[i]["F" + colxmbm].ToString().Replace(" ", "");
                            string xmbm2 = dt.Rows[i]["F" + colxmbm2].ToString().Replace(" ", "");
                            if (xmbm != "" && xmbm2 != "" && xmbm != "汇总内容")
                            {
                                // When a column exists to the left of 汇总内容, its text is joined in
                                // front, so a label split over two cells is matched as one string.
                                if (colxmbm > 1)
                                    xmbm = dt.Rows[i]["F" + (colxmbm - 1)].ToString().Replace(" ", "") + xmbm;
                                // Text holding both 新点 and 清单造价 is dropped first. After that the
                                // first keyword found decides, so text holding both 措施 and 其他 gets
                                // 2. Any kept row that matches no keyword gets 8 through either of
                                // the last two branches.
                                if (xmbm.Contains("新点") && xmbm.Contains("清单造价"))
                                    dt.Rows[i]["FF"] = -1;
                                else if (xmbm.Contains("分部分项"))
                                    dt.Rows[i]["FF"] = 1;
                                else if (xmbm.Contains("措施"))
                                    dt.Rows[i]["FF"] = 2;
                                else if (xmbm.Contains("其他"))
                                    dt.Rows[i]["FF"] = 3;
                                else if (xmbm.Contains("规费"))
                                    dt.Rows[i]["FF"] = 4;
                                else if (xmbm.Contains("税金"))
                                    dt.Rows[i]["FF"] = 5;
                                else if (xmbm.Contains("增值"))
                                    dt.Rows[i]["FF"] = 5;
                                else if (xmbm.Contains("工程造价"))
                                    dt.Rows[i]["FF"] = 6;
                                else if (xmbm.Contains("合计"))
                                    dt.Rows[i]["FF"] = 6;
                                else if (xmbm.Contains("其他费用（在工程造价内）"))
                                    dt.Rows[i]["FF"] = 7;
                                else if (xmbm.Contains("优质优价"))
                                    dt.Rows[i]["FF"] = 9;
                                else if (xmbm2.Contains(".") && !string.IsNullOrEmpty(xmbm))
                                {
                                    dt.Rows[i]["FF"] = 8;
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = 8;
                                }
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }

                }
                else if (tabName == "PingBiao_TB_FbrgyclMx" || tabName == "PingBiao_TB_Resource"||tabName=="PingBiao_ZB_JiaGongCL")
                {
                    //工程量清单
                    int colxmbm = GetColIndex("材料名称", dt);//材料名称列名称也可能为  材料
                    if (colxmbm == 0)
                    {
                        colxmbm = GetColIndex("材料", dt);
                    }
                    if (colxmbm > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            // Same rules as the materials block above: spaces stripped, serial
                            // number taken from the column left of the name, 合计 rows and rows
                            // missing either cell set to -1, and the rest set to 0.
                            string xmbm = dt.Rows[i]["F" + colxmbm].ToString().Replace(" ", "");
                            string xh = "";
                            if (colxmbm > 0)
                                xh = dt.Rows[i]["F" + (colxmbm - 1)].ToString().Replace(" ", "");
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xh))
                            {
                                if (xmbm.Contains("合计"))
                                {
                                    dt.Rows[i]["FF"] = -1;
                                }
                                //清单项目行
                                else
                                    dt.Rows[i]["FF"] = 0;
                            }
                            else//无序号（ Err_JC002 ）
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                        }

                    }
                }
                else if (tabName == "PingBiao_ZB_ZbgyclMx"||tabName=="PingBiao_TB_ZyclsbMx")
                {
                    //工程量清单
                    int colxh = GetColIndex("序号", dt);
                    if ( colxh > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + colxh].ToString().Replace(" ", "");
                            // When a column exists left of 序号, its text is joined in front. A row
                            // then counts if either cell has text and the joined text has no 合计. A
                            // 序号 in the first column is read alone.
                            if (colxh - 1 > 0)
                                xh = dt.Rows[i]["F" + (colxh - 1)].ToString().Replace(" ", "") + xh;
                            if (!string.IsNullOrEmpty(xh)&&!xh.Contains("合计"))
                            {
                                //清单划分子目标题行
                                dt.Rows[i]["FF"] = 1;
                            }
                            else//无序号（ Err_JC002 ）
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                        }

                    }
                }
                //定额子目
                if ((tabName == "PingBiao_TB_QingDanItemDEZJ"))
                {
                    int colzmbm = GetColIndex("定额编号", dt);
                    int colzmmc = GetColIndex("子目名称", dt);
                    if (colzmbm > 0 && colzmmc > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string zmbm = dt.Rows[i]["F" + colzmbm].ToString().Replace(" ", "");
                            string zmmc = dt.Rows[i]["F" + colzmmc].ToString().Replace(" ", "");
                            // Rows with a 子目名称 other than the header text are kept: a blank 定额编号
                            // makes the row 1 and a filled one makes it 2.
                            if (!string.IsNullOrEmpty(zmmc) && zmmc != "子目名称")
                            {
                                if (zmbm == "")
                                {
                                    dt.Rows[i]["FF"] = 1;
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = 2;
                                }
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }                
                }
            }
            //商务
            else if (base.ProjectType == "2")
            {
                // Business projects use one else-if chain, so only the first branch whose table
                // name, and Where value where one is given, matches will tag the sheet.
                if (tabName == "PingBiao_ZB_QingDanItem_BiaoTi" || tabName == "PingBiao_TB_QdFb")
                {
                    //章节
                    int colzh = GetColIndex("章次", dt);
                    // For DQInfo 13, 97 and 30 the chapter text is looked up under 科目名称 instead of
                    // 章次. If that header is missing, the index becomes 0 and the sheet is left
                    // untagged even when 章次 exists.
                    if (ConvertContext.Instance.DQInfo == "13" || ConvertContext.Instance.DQInfo == "97" || ConvertContext.Instance.DQInfo == "30")
                    {
                        //章节
                        colzh = GetColIndex("科目名称", dt);
                    }
                    if (colzh > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string zh = dt.Rows[i]["F" + colzh].ToString();
                            // Letters are used as flags here, tested in order. Lines holding 第, 章
                            // and 合计 get A. 暂估价合计 lines get B, or C when they also mention 减去.
                            // Then 计日工合计 gives D, 暂列金额 E and 投标报价 Z, while any other text gets 0.
                            if (string.IsNullOrEmpty(zh))
                                dt.Rows[i]["FF"] = -1;
                            else if (zh.Contains("第") && zh.Contains("章") && zh.Contains("合计"))
                                dt.Rows[i]["FF"] = "A";
                            else if (zh.Contains("暂估价合计") && !zh.Contains("减去"))
                                dt.Rows[i]["FF"] = "B";
                            else if (zh.Contains("暂估价合计") && zh.Contains("减去"))
                                dt.Rows[i]["FF"] = "C";
                            else if (zh.Contains("计日工合计"))
                                dt.Rows[i]["FF"] = "D";
                            else if (zh.Contains("暂列金额"))
                                dt.Rows[i]["FF"] = "E";
                            else if (zh.Contains("投标报价"))
                                dt.Rows[i]["FF"] = "Z";
                            else
                                dt.Rows[i]["FF"] = 0;
                        }
                    }
                
                }
                //清单表
                else if ((tabName == "PingBiao_ZB_QingDanItem" || tabName == "PingBiao_TB_QingDanItem") && where == "Xmbm='tb1'")
                {
                    int colzmbm = GetColIndex("子目号", dt);
                    int colzmmc = GetColIndex("子目名称", dt);
                    // g0 to g4 record which outline levels have been seen. Each branch sets its
                    // own level to 1 and clears the deeper ones, and FF is the sum of the set
                    // levels minus 1, which gives the row's depth.
                    int g0 = 0, g1 = 0, g2 = 0, g3 = 0, g4 = 0;
                    if (colzmbm > 0 && colzmmc > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string zmbm = dt.Rows[i]["F" + colzmbm].ToString();
                            string zmmc = dt.Rows[i]["F" + colzmmc].ToString();
                            // Totals and repeated 子目号 headers get -1 before the level tests. An
                            // empty code fails every level test below and also ends at -1.
                            if (zmbm.Contains("合计"))
                                dt.Rows[i]["FF"] = -1;
                            else if (zmbm=="子目号")
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                            else if (!string.IsNullOrEmpty(zmbm) && string.IsNullOrEmpty(zmmc))
                            {
                                // A code with no name opens level 0 and clears the deeper levels,
                                // giving FF = 1 - 1 = 0.
                                g0 = 1; g1 = 0; g2 = 0;g3=0;g4=0;
                                dt.Rows[i]["FF"] = g0 - 1;
                            }
                            else if (!string.IsNullOrEmpty(zmbm) && !zmbm.Contains("-") && zmbm!="100"&&zmbm!="200"&&zmbm!="300"&&zmbm!="400"&&zmbm!="500"&&zmbm!="600"&&zmbm!="700")
                            {
                                // A code without "-" other than 100 to 700 is level 1. After a
                                // level-0 row FF = 1 + 1 - 1 = 1, but if no level-0 row has been
                                // seen yet it is 0.
                                g1 = 1; g2 = 0;g3=0;g4=0;
                                dt.Rows[i]["FF"] = g0 + g1 - 1;
                            }
                            else if (!string.IsNullOrEmpty(zmbm) && !zmbm.StartsWith("-"))
                            {
                                // Codes 100 to 700, and codes containing "-" that do not start
                                // with it, land here as level 2. With both upper levels set, FF =
                                // 1 + 1 + 1 - 1 = 2.
                                g2 = 1; g3 = 0; g4 = 0;
                                dt.Rows[i]["FF"] = g0 + g1 + g2 - 1;
                            }
                            else if (zmbm.StartsWith("-"))
                            {
                                // Codes starting with "-" split on hasDigit. Without a digit the
                                // row is level 3, giving FF 3 under a full chain, and level 4 is
                                // cleared. With a digit it is level 4 and keeps g3, so FF is 4
                                // after a level-3 row but 3 when none has come since the last
                                // level-2 row.
                                if (hasDigit(zmbm))
                                {
                                    g4 = 1;
                                    dt.Rows[i]["FF"] = g0 + g1 + g2 + g3 + g4 - 1;
                                }
                                else
                                {
                                    g3 = 1; g4 = 0;
                                    dt.Rows[i]["FF"] = g0 + g1 + g2 + g3 - 1;
                                }                              
                            }
                            
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                //计日工表，有两张表 工作表  金额表PingBiao_TB_JiRiGBT
                else if (tabName == "PingBiao_TB_JiRiGBT")
                {
                    int colcllb = GetColIndex("名称", dt);
                    int colje = GetColIndex("金额", dt);

                    // Rows need both a 名称 and a 金额, and totals written as 合计 or 合  计 are dropped.
                    // Names with 人工 or 劳务 get 1, 材料 2, 机械 3, and any other name falls back to 1.
                    if (colcllb > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string cllb = dt.Rows[i]["F" + colcllb].ToString();
                            string je = dt.Rows[i]["F" + colje].ToString();
                            if (!string.IsNullOrEmpty(cllb)&&!string.IsNullOrEmpty(je) && !cllb.Contains("合  计") && !cllb.Contains("合计"))
                            {
                                if (cllb.Contains("人工") || cllb.Contains("劳务"))
                                    dt.Rows[i]["FF"] = 1;
                                else if (cllb.Contains("材料"))
                                    dt.Rows[i]["FF"] = 2;
                                else if (cllb.Contains("机械"))
                                    dt.Rows[i]["FF"] = 3;
                                else
                                    dt.Rows[i]["FF"] = 1;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                //计日工明细表
                else if (tabName == "PingBiao_ZB_JiRiGMX" || tabName == "PingBiao_TB_JiRiGMX")
                {
                    int colcllb = GetColIndex("编号", dt);
                    int colzdmc = GetColIndex("子目名称", dt);
                    if (colcllb > 0 && colzdmc > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string cllb = dt.Rows[i]["F" + colcllb].ToString();
                            string mc = dt.Rows[i]["F" + colzdmc].ToString();
                            // The class comes from the table's TableName value, not from the row.
                            // Every row with both 编号 and 子目名称 gets the same flag: 1 when TableName
                            // contains 劳务, 2 for 材料, 3 for 机械. If TableName holds none of these,
                            // every row gets -1.
                            if (tableGuid.Contains("劳务") && !string.IsNullOrEmpty(cllb) && !string.IsNullOrEmpty(mc))
                                dt.Rows[i]["FF"] = 1;
                            else if (tableGuid.Contains("材料") && !string.IsNullOrEmpty(cllb) && !string.IsNullOrEmpty(mc))
                                dt.Rows[i]["FF"] = 2;
                            else if (tableGuid.Contains("机械") && !string.IsNullOrEmpty(cllb) && !string.IsNullOrEmpty(mc))
                                dt.Rows[i]["FF"] = 3;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                //人材机
                else if (tabName == "PingBiao_TB_QingDanItemRCJHL")
                {
                    int colbm = GetColIndex("编码", dt);
                    int colmc = GetColIndex("子目名称", dt);
                    int coldw = GetColIndex("单位", dt);
                    // The 单位 header is required even though most rows are decided by code or name.
                    if (colbm > 0 && colmc > 0 && coldw > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string bm = dt.Rows[i]["F" + colbm].ToString();
                            string mc = dt.Rows[i]["F" + colmc].ToString();
                            string dw = dt.Rows[i]["F" + coldw].ToString();
                            if (!string.IsNullOrEmpty(bm) && !string.IsNullOrEmpty(mc))
                            {
                                // A code containing "-" gives 4 before any other test. Otherwise
                                // an exact 人工 name gives 1, a unit containing 台班 gives 3, and
                                // every other row with code and name gives 2.
                                if (bm.Contains("-"))
                                    dt.Rows[i]["FF"] = 4;
                                else if (mc == "人工")
                                    dt.Rows[i]["FF"] = 1;
                                else if (dw.Contains("台班"))
                                    dt.Rows[i]["FF"] = 3;
                                else
                                    dt.Rows[i]["FF"] = 2;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                //人材机汇总
                else if ((tabName == "PingBiao_ZB_RcjhzMx" || tabName == "PingBiao_TB_RcjhzMx") && where == "Pblb='CL'")
                {
                    // Pblb='CL' sheets: every row with a 名称 is tagged 2.
                    int col = GetColIndex("名称", dt);
                    if (col > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string txt = dt.Rows[i]["F" + col].ToString();
                            if (!string.IsNullOrEmpty(txt))
                                dt.Rows[i]["FF"] = 2;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                else if ((tabName == "PingBiao_ZB_RcjhzMx" || tabName == "PingBiao_TB_RcjhzMx") && where == "Pblb='RCJ'")
                {
                    int col = GetColIndex("名称", dt);
                    int col2 = GetColIndex("单位", dt);
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string txt = dt.Rows[i]["F" + col].ToString();
                            string dw = dt.Rows[i]["F" + col2].ToString();
                            if (!string.IsNullOrEmpty(txt) && !string.IsNullOrEmpty(dw))
                            {
                                // For Pblb='RCJ' the unit is tested before the name. 工日 gives 1
                                // and 台班 gives 3, so a 混凝土 item measured in 台班 gets 3, not 4.
                                // Otherwise 砼 or 混凝土 gives 4, 设备暂估价 gives 5, and the rest get 2.
                                // Rows missing the name or the unit get -1.
                                if (dw.Contains("工日"))
                                {
                                    dt.Rows[i]["FF"] = 1;
                                }
                                else if (dw.Contains("台班"))
                                {
                                    dt.Rows[i]["FF"] = 3;
                                }
                                else if (txt.Contains("砼") || txt.Contains("混凝土"))
                                {
                                    dt.Rows[i]["FF"] = 4;
                                }
                                else if (txt.Contains("设备暂估价"))
                                {
                                    dt.Rows[i]["FF"] = 5;
                                }
                                else
                                    dt.Rows[i]["FF"] = 2;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;                            
                        }

                    }
                }
                else if ((tabName == "PingBiao_ZB_RcjhzMx" || tabName == "PingBiao_TB_RcjhzMx") && where == "Pblb='GC'")
                {
                    // Pblb='GC' sheets: every row with a 名称 is tagged 5.
                    int col = GetColIndex("名称", dt);
                    if (col > 0 )
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string txt = dt.Rows[i]["F" + col].ToString();                            
                            if (!string.IsNullOrEmpty(txt))
                                dt.Rows[i]["FF"] = 5;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                else if ((tabName == "PingBiao_ZB_QingDanItem" || tabName == "PingBiao_TB_QingDanItem") && where == "Xmbm='ZY'")
                {
                    // Xmbm='ZY' sheets: rows with both 序号 and 专业工程名称 get 1. Totals and repeated 序号
                    // headers get -1.
                    int colzmbm = GetColIndex("序号", dt);
                    int colzmmc = GetColIndex("专业工程名称", dt);
                    if (colzmbm > 0 && colzmmc > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string zmbm = dt.Rows[i]["F" + colzmbm].ToString();
                            string zmmc = dt.Rows[i]["F" + colzmmc].ToString();
                            if (zmbm.Contains("合计"))
                                dt.Rows[i]["FF"] = -1;
                            else if (zmbm == "序号")
                            {
                                dt.Rows[i]["FF"] = -1;
                            }
                            else if (!string.IsNullOrEmpty(zmbm) && !string.IsNullOrEmpty(zmmc))
                            {
                                dt.Rows[i]["FF"] = 1;
                            }

                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if ((tabName == "PingBiao_ZB_JiaGongCL" ||tabName == "PingBiao_TB_FbrgyclMx" ))
                {
                    // Any row with text under 材料名称 gets 1, regardless of the other columns.
                    int col = GetColIndex("材料名称", dt);
                    if (col > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string mc = dt.Rows[i]["F" + col].ToString();
                            if (string.IsNullOrEmpty(mc))
                                dt.Rows[i]["FF"] = -1;
                            else
                                dt.Rows[i]["FF"] = 1;
                        }
                    }
                }
                else if ((tabName == "PingBiao_ZB_ZhuanYeGCZGJ" || tabName == "PingBiao_TB_ZhuanYeGCZGJMX"))
                {
                    // In business projects these two tables key on 子目名称, not on the 工程名称 header
                    // used when ProjectType is 1.
                    int col = GetColIndex("子目名称", dt);

                    if (col > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string mc = dt.Rows[i]["F" + col].ToString();
                            if (string.IsNullOrEmpty(mc))
                                dt.Rows[i]["FF"] = -1;
                            else
                                dt.Rows[i]["FF"] = 1;
                        }
                    }
                }
            }
            else if (base.ProjectType == "3")   //商务签章报价
            {
                // ProjectType 3 also uses a single else-if chain, so the first branch whose table
                // name, and Where where given, matches decides.
                if (tabName == "PingBiao_TB_FywjMx")
                {                    
                    int colxh = GetColIndex("序号", dt);
                    // Header fallbacks: 组号 is used when 序号 is missing, and 工程项目名称 when 项目分组名称 is
                    // missing.
                    if (0 == colxh)
                    {
                        colxh = GetColIndex("组号", dt);
                    }
                    int colFb = GetColIndex("项目分组名称", dt);
                    if (0 == colFb)
                    {
                        colFb = GetColIndex("工程项目名称", dt);
                    }
                    if (colxh > 0 && colFb > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + colxh].ToString();
                            string mc = dt.Rows[i]["F" + colFb].ToString();
                            // Repeated 组号 headers and 工程名称: lines are skipped even when both cells
                            // hold text.
                            if (xh != "" && mc != "" && xh != "组号" && xh != "工程名称:")
                            {
                                // Tests run in order, so narrower names come first. 金属结构及安装工程 and
                                // 设备及安装工程 are checked before the plain 安装工程 that both contain. 其他
                                // alone gives 3.1 only when it is not part of 其他项目 or 其他费用.
                                if (mc.Contains("分类分项"))
                                {
                                    dt.Rows[i]["FF"] = "1";
                                }
                                else if (mc.Contains("建筑工程"))
                                {
                                    dt.Rows[i]["FF"] = "1.1";
                                }
                                else if (mc.Contains("金属结构及安装工程"))
                                {
                                    dt.Rows[i]["FF"] = "1.21";
                                }
                                else if (mc.Contains("设备及安装工程"))
                                {
                                    dt.Rows[i]["FF"] = "1.22";
                                }
                                else if (mc.Contains("安装工程"))
                                {
                                    dt.Rows[i]["FF"] = "1.2";
                                }
                                else if (mc.Contains("措施项目"))
                                {
                                    dt.Rows[i]["FF"] = "2";
                                }
                                else if (mc.Contains("基数*费率 "))
                                {
                                    dt.Rows[i]["FF"] = "2.1";
                                }
                                else if (mc.Contains("套定额"))
                                {
                                    dt.Rows[i]["FF"] = "2.2";
                                }
                                else if (mc.Contains("其他") && !mc.Contains("其他项目") && !mc.Contains("其他费用"))
                                {
                                    dt.Rows[i]["FF"] = "3.1";
                                }
                                else if (mc.Contains("预留金"))
                                {
                                    dt.Rows[i]["FF"] = "3.2";
                                }
                                else if (mc.Contains("其他项目"))
                                {
                                    dt.Rows[i]["FF"] = "3";
                                }
                                else if (mc.Contains("零星工作项目"))
                                {
                                    dt.Rows[i]["FF"] = "4";
                                }
                                else if (mc.Contains("税金"))
                                {
                                    dt.Rows[i]["FF"] = "5";
                                }
                                else if ((mc.Contains("工程造价") && !mc.Contains("其他费用")) || mc.Contains("合计"))
                                {
                                    dt.Rows[i]["FF"] = "6";
                                }
                                else if (mc.Contains("其他费用（在工程造价内）"))
                                {
                                    dt.Rows[i]["FF"] = "7";
                                }
                                else if (mc.Contains("其他费用（不在工程造价内）"))
                                {
                                    dt.Rows[i]["FF"] = "8";
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = 7;
                                }
                            }
                            else if (mc.Contains("合计") && xh == "")
                            {
                                // A 合计 line with an empty 序号 is still kept, as 6.
                                dt.Rows[i]["FF"] = "6";
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (tabName == "PingBiao_TB_GCDJHZ"
                    || tabName == "PingBiao_ZB_MeasureItem" || tabName == "PingBiao_ZB_OtherItem")
                {
                    int colxh = GetColIndex("序号", dt);
                    int colxmmc = GetColIndex("项目名称", dt);
                    // Rows with both 序号 and 项目名称 get 1. Everything else gets -1.
                    if (colxh > 0 && colxmmc > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + colxh].ToString();
                            string mc = dt.Rows[i]["F" + colxmmc].ToString();
                            if (!string.IsNullOrEmpty(xh) && !string.IsNullOrEmpty(mc))
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (tabName == "PingBiao_TB_Dlxm")
                {
                    int colxh = GetColIndex("序号", dt);
                    int col = GetColIndex("工程类别", dt);
                    // FF holds the current category and carries down the sheet. A 建筑工程 row sets 0,
                    // an exact 安装工程 row sets 1, and each later row with a 工程类别 takes the last
                    // value. Rows before any category row get 0.
                    int FF = 0;
                    if (colxh > 0 && col > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + colxh].ToString();
                            string gclb = dt.Rows[i]["F" + col].ToString();
                            // Only a 序号 cell containing the header text drops a row here; an empty
                            // 序号 does not.
                            if (!xh.Contains("序号"))
                            {
                                if (gclb.Contains("建筑工程"))
                                {
                                    FF = 0;
                                    dt.Rows[i]["FF"] = FF;
                                }
                                else if (gclb.Trim() == "安装工程")
                                {
                                    FF = 1;
                                    dt.Rows[i]["FF"] = FF;
                                }
                                else if (!string.IsNullOrEmpty(gclb))
                                    dt.Rows[i]["FF"] = FF;
                                else
                                    dt.Rows[i]["FF"] = -1;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (tabName == "PingBiao_TB_CbrgyclMx")
                {
                    int colxh = GetColIndex("序号", dt);
                    int col = GetColIndex("名称", dt);
                    if (colxh > 0 && col > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + colxh].ToString();
                            string sbmc = dt.Rows[i]["F" + col].ToString();
                            // Rows whose name equals 名称 are repeated header lines and get -1.
                            if (!string.IsNullOrEmpty(xh) && !string.IsNullOrEmpty(sbmc) && sbmc != "名称")
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (tabName == "PingBiao_TB_CaiLiaoZGMX")
                {
                    //工程量清单
                    int colxh = GetColIndex("序号", dt);
                    // Only the 序号 column is read, though the variable is named xmmc: any row with
                    // a serial number gets 1.
                    if (colxh > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmmc = dt.Rows[i]["F" + colxh].ToString().Trim();
                            if (xmmc.Length > 0)
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (tabName == "PingBiao_TB_OtherItem")
                {
                    //工程量清单
                    int colxh = GetColIndex("序号", dt);
                    int colxmmc = GetColIndex("项目名称", dt);
                    if (colxh > 0 && colxmmc > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + colxh].ToString();
                            string mc = dt.Rows[i]["F" + colxmmc].ToString();
                            // Names containing 合 or 计 anywhere are treated as totals and dropped,
                            // along with repeated 序号 headers and blank names.
                            if (!xh.Contains("序号") && !string.IsNullOrEmpty(mc) && !mc.Contains("合") && !mc.Contains("计") )
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if ((tabName == "PingBiao_ZB_QingDanItem" || tabName == "PingBiao_TB_QingDanItem") && where == "Xmbm='tb1'")//清单
                {
                    //工程量清单
                    int colxh = GetColIndex("序号", dt);
                    int colxmmc = GetColIndex("项目名称", dt);
                    if (!dt.Columns.Contains("FMainBQItem"))
                    {
                        dt.Columns.Add("FMainBQItem");
                    }
                    if (colxh > 0 && colxmmc > 0)
                    {
                        // FF1 carries the current part number down the sheet. A row naming 第二部分
                        // sets 2, and later kept rows also get 2 until another part name appears.
                        // Rows before the first part name get 1.
                        int FF1 = 1;
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + colxh].ToString();
                            string xmmc = dt.Rows[i]["F" + colxmmc].ToString();
                            if (!string.IsNullOrEmpty(xh) && !string.IsNullOrEmpty(xmmc) && !xh.Contains("组号") && !xh.Contains("序号"))
                            {
                                if (xmmc.Contains("第一部分"))
                                    FF1 = 1;
                                else if (xmmc.Contains("第二部分"))
                                    FF1 = 2;
                                else if (xmmc.Contains("第三部分"))
                                    FF1 = 3;
                                else if (xmmc.Contains("第四部分"))
                                    FF1 = 4;
                                else if (xmmc.Contains("第五部分"))
                                    FF1 = 5;
                                dt.Rows[i]["FF"] = FF1;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }

                else if ((tabName == "PingBiao_ZB_QingDanItem" || tabName == "PingBiao_TB_QingDanItem") && where == "Xmbm='tb2'")//措施清单
                {
                    //工程量清单
                    int colxh = GetColIndex("序号", dt);
                    int colxmmc = GetColIndex("项目名称", dt);
                    if (!dt.Columns.Contains("FMainBQItem"))
                    {
                        dt.Columns.Add("FMainBQItem");
                    }
                    if (colxh > 0 && colxmmc > 0)
                    {
                        // Every kept row gets 1 in FF and 2 in FMainBQItem; the column is added
                        // first if it is missing.
                        int FF1 = 2;
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xh = dt.Rows[i]["F" + colxh].ToString();
                            string xmmc = dt.Rows[i]["F" + colxmmc].ToString();
                            if (!string.IsNullOrEmpty(xh) && !string.IsNullOrEmpty(xmmc) && !xh.Contains("组号") && !xh.Contains("序号"))
                            {
                                dt.Rows[i]["FF"] = 1;
                                dt.Rows[i]["FMainBQItem"] = FF1;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (tabName == "PingBiao_TB_QingDanItem" || tabName == "PingBiao_TB_ZbgyssMx" || tabName == "PingBiao_ZB_ZbgyssMx")
                {
                    // TB_QingDanItem sheets whose Where is neither tb1 nor tb2 reach this branch.
                    // Kept rows need a 序号 and a 项目名称, and the 序号 must not be the header text.
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("项目名称", dt);
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc) && xmbm != "序号")
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                else if (tabName == "PingBiao_TB_Gcslbmx")
                {
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("混凝土强度等级", dt);
                    // The second required column is 混凝土强度等级. A row gets 1 when both cells have
                    // text and its 序号 is not the header.
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc) && xmbm != "序号")
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                //定额子目
                else if ((tabName == "PingBiao_TB_QingDanItemDEZJ"))
                {
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("项目名称", dt);
                    // Category rows are dropped themselves. A 建筑工程 line sets the running value to
                    // 0 and an exact 安装工程 line sets it to 1, both with FF -1. Each following
                    // numbered item takes that value, and 取费基础 rows get -1.
                    int FF = 0;
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            if (!xmbm.Contains("序号"))
                            {
                                if (!string.IsNullOrEmpty(xmbm) && xmmc.Contains("建筑工程"))
                                {
                                    FF = 0;
                                    dt.Rows[i]["FF"] = -1;
                                }
                                else if (!string.IsNullOrEmpty(xmbm) && xmmc.Trim() == "安装工程")
                                {
                                    FF = 1;
                                    dt.Rows[i]["FF"] = -1;
                                }
                                else if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc) && xmmc != "取费基础")
                                    dt.Rows[i]["FF"] = FF;
                                else
                                    dt.Rows[i]["FF"] = -1;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                else if (tabName == "PingBiao_TB_Csxm1Mx" || tabName == "PingBiao_ZB_MeasureItem_Main")
                {
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("项目名称", dt);
                    //项目名称列也可能是“项 目 名 称”
                    if (col2 == 0)
                    {
                        col2 = GetColIndex("项 目 名 称", dt);
                    }
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc) && xmbm != "序号")
                            {
                                // A dotted 序号 such as "1.2" is a detail row, 1. An undotted one
                                // such as "1" is a group row, 2, which btnImport_Click uses to
                                // open each FGCType group.
                                if (xmbm.Contains("."))
                                {
                                    dt.Rows[i]["FF"] = 1;
                                }
                                else
                                {
                                    dt.Rows[i]["FF"] = 2;
                                }
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (tabName == "PingBiao_TB_LxgzMx" || tabName == "PingBiao_ZB_LxgzMx")
                {
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("名称", dt);
                    // FF is the running category for detail rows. Heading rows 人工, 材料 and 施工机械 or
                    // 机械 get 7, 8 and 9 and set the category to 1, 2 and 3 for the rows under
                    // them. Subtotal rows with an empty 序号 get 4, 5 and 6. Rows before any heading
                    // count as 1.
                    int FF = 1;
                    if (col > 0 & col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {

                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            // Heading names must match exactly, and a heading is tagged even when
                            // its 序号 is empty.
                            if (xmmc == "人工")
                            {
                                FF = 1;
                                dt.Rows[i]["FF"] = 7;
                            }
                            else if (xmmc == "材料")
                            {
                                FF = 2;
                                dt.Rows[i]["FF"] = 8;
                            }
                            else if (xmmc == "施工机械" || xmmc == "机械")
                            {
                                FF = 3;
                                dt.Rows[i]["FF"] = 9;
                            }
                            else
                            {
                                if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc))
                                    dt.Rows[i]["FF"] = FF;
                                else if (string.IsNullOrEmpty(xmbm) && xmmc.Contains("人工小计"))
                                    dt.Rows[i]["FF"] = 4;
                                else if (string.IsNullOrEmpty(xmbm) && xmmc.Contains("材料小计"))
                                    dt.Rows[i]["FF"] = 5;
                                else if (string.IsNullOrEmpty(xmbm) && xmmc.Contains("机械小计"))
                                    dt.Rows[i]["FF"] = 6;
                                else
                                    dt.Rows[i]["FF"] = -1;
                            }
                        }

                    }
                }
                else if (tabName == "PingBiao_ZB_Gcslbmx")
                {
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("工程类别", dt);
                    // Same carry-down as the 工程类别 branch above, except that only rows with a 序号
                    // can set or take the category, and 取费基础 rows get -1.
                    int FF = 0;
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            if (!xmbm.Contains("序号"))
                            {
                                if (!string.IsNullOrEmpty(xmbm) && xmmc.Contains("建筑工程"))
                                {
                                    FF = 0;
                                    dt.Rows[i]["FF"] = FF;
                                }
                                else if (!string.IsNullOrEmpty(xmbm) && xmmc.Trim() == "安装工程")
                                {
                                    FF = 1;
                                    dt.Rows[i]["FF"] = FF;
                                }
                                else if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc) && xmmc != "取费基础")
                                    dt.Rows[i]["FF"] = FF;
                                else
                                    dt.Rows[i]["FF"] = -1;
                            }
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                //事前材料、事前机械
                else if (tabName == "PingBiao_TB_SJCQResource")
                {
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("材料名称", dt);
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            // Rows with both 序号 and 材料名称 get 2 here, not 1 as in the other
                            // material lists of this project type.
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc) && xmmc != "材料名称")
                                dt.Rows[i]["FF"] = 2;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }

                }
                //乙供费用表
                else if (tabName == "PingBiao_TB_SCHNTPHBCLF"
                     || tabName == "PingBiao_TB_ZbgyclMx"
                     || tabName == "PingBiao_TB_Zxcgzyclysjghz"
                     || tabName == "PingBiao_ZB_Sgjxtsfhz"
                     || tabName == "PingBiao_TB_Sgjxtsfhz"
                     || tabName == "PingBiao_TB_GCDJJS"
                     || tabName == "PingBiao_ZB_ZbgyclMx"
                     || tabName == "PingBiao_ZB_JiaGongCL")
                {
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("材料名称", dt);
                    // One rule serves all the tables listed above: a row gets 1 when both 序号 and
                    // 材料名称 hold text.
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc))
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }

                }
                else if (tabName == "PingBiao_TB_FbrgyclMx")
                {
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("机械名称", dt);
                    // This table is matched on 机械名称 here, and repeated header lines are dropped.
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc) && xmmc != "机械名称")
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }
                    }
                }
                else if (tabName == "PingBiao_ZB_ZbgyclMx")
                {
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("工程类别", dt);
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc))
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                else if (tabName == "PingBiao_TB_ZbgySbMx" || tabName == "PingBiao_ZB_ZbgySbMx")
                {
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("设备名称", dt);
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            // A 序号 cell containing 序号 marks a repeated header and is dropped.
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc) && !xmbm.Contains("序号"))
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
                else if (tabName == "PingBiao_TB_RcjhzMx")
                {
                    // For ProjectType 3 this table keys on 材料名称, not on the 名称 and Pblb tests used
                    // for business projects.
                    int col = GetColIndex("序号", dt);
                    int col2 = GetColIndex("材料名称", dt);
                    if (col > 0 && col2 > 0)
                    {
                        for (int i = 1; i < dt.Rows.Count; i++)
                        {
                            string xmbm = dt.Rows[i]["F" + col].ToString();
                            string xmmc = dt.Rows[i]["F" + col2].ToString();
                            if (!string.IsNullOrEmpty(xmbm) && !string.IsNullOrEmpty(xmmc))
                                dt.Rows[i]["FF"] = 1;
                            else
                                dt.Rows[i]["FF"] = -1;
                        }

                    }
                }
            }
        }

        //加载工作表数据
        public override void FillData()
        {
            imExcel.InitWorkbook(base.ExcelPath);
            // sheets lists the workbook's sheets in a table with a Name column. The combo box is
            // filled from it only when it is empty, so later calls keep the existing list.
            sheets = imExcel.GetExcelSheets();
            // The current selection is saved before the items are added so it can be restored
            // afterwards.
            object selectedSheet = comboBox1.SelectedItem;
            if (comboBox1.Items.Count == 0)
            {
                foreach (DataRow sheet in sheets.Rows)
                {
                    comboBox1.Items.Add(sheet["Name"].ToString());
                }
                // Selection falls back in order: the saved item, then a sheet named like the form
                // title, then that title with {PDF} appended, then the first sheet. Each step runs
                // only while SelectedIndex is still -1.
                comboBox1.SelectedItem = selectedSheet;
                if (comboBox1.Items.Count > 0 && comboBox1.SelectedIndex == -1)
                    comboBox1.SelectedItem = lblTitle.Text;
                if (comboBox1.Items.Count > 0 && comboBox1.SelectedIndex == -1)
                    comboBox1.SelectedItem = lblTitle.Text + "{PDF}";
                if (comboBox1.Items.Count > 0 && comboBox1.SelectedIndex == -1)
                    comboBox1.SelectedIndex = 0;
            }
            // tableInfo and HeaderTbl are reloaded for the current TableGuid on every call;
            // CheckData and btnImport_Click read both.
            tableInfo = ConvertContext.Instance.GetTableInfo(base.TableGuid);
            HeaderTbl = ConvertContext.Instance.GetTableHeaderInfo(base.TableGuid);
            string tabName = tableInfo[0]["SaveDateTable"].ToString();
            string where = tableInfo[0]["Where"].ToString();
            // Sheets named exactly 100 to 700 are merged only for the business bill with Where
            // Xmbm='tb1'. They are collected in the order sheets lists them, not in numeric order.
            string[] chapterSheets = new string[] { "100", "200", "300", "400", "500", "600", "700" };
            ArrayList sheetNames = new ArrayList();
            if (base.ProjectType == "2" && (tabName == "PingBiao_ZB_QingDanItem" || tabName == "PingBiao_TB_QingDanItem") && where == "Xmbm='tb1'")
            {
                //商务清单按章节工作表合并
                foreach (DataRowView sheet in sheets.DefaultView)
                {
                    foreach (string chapter in chapterSheets)
                    {
                        if (sheet["Name"].ToString() == chapter)
                            sheetNames.Add(sheet["Name"].ToString());
                    }
                }
                data = Getexcel(sheetNames);
                // If no sheet has one of those names, Getexcel returns an empty table and the
                // selected sheet is read instead.
                if (data.Rows.Count == 0)
                {
                    data = imExcel.ExcelToDataTable(comboBox1.SelectedItem.ToString());
                }
                // The blank row is passed to CheckData2 before it is inserted at index 0. It is
                // the row that CheckData and btnImport_Click skip.
                DataRow headerRow = data.NewRow();
                CheckData2(data, headerRow);
                data.Rows.InsertAt(headerRow, 0);
                // The merged path adds only FF; FXh and FMainBQItem are added only on the other
                // path.
                data.Columns.Add("FF");
            }
            else
            {
                DataTable table = imExcel.ExcelToDataTable(comboBox1.SelectedItem.ToString());
                DataRow headerRow = table.NewRow();
                CheckData2(table, headerRow);
                table.Rows.InsertAt(headerRow, 0);
                // These columns are added after the data is read, so they start as DBNull in every
                // row. Columns.Add with just a name creates string columns, which is why FF is
                // later compared as text.
                table.Columns.Add("FF");
                table.Columns.Add("FXh");
                table.Columns.Add("FMainBQItem");
                data = table;
            }
            // With AutoGenerateColumns off, the grid shows only the columns defined on it, but the
            // bound table still carries FF and the added columns.
            dataGridView1.AutoGenerateColumns = false;
            dataGridView1.DataSource = data;
            dataGridView1.ColumnWidthChanged += new DataGridViewColumnEventHandler(dataGridView1_ColumnWidthChanged);
            // allHeight is recomputed from zero as the sum of all grid row heights after binding.
            allHeight = 0;
            foreach (DataGridViewRow gridRow in dataGridView1.Rows)
            {
                allHeight += gridRow.Height;
            }
        }

        /// <summary>
        /// Returns true when content has at least one character matched by \d, which in .NET also
        /// covers non-ASCII decimal digits. For example "-a" gives false and "-1" true. CheckData
        /// uses it on business bill codes that start with "-".
        /// </summary>
        public bool hasDigit(string content)
        {
            bool result = false;
            int charInt = Regex.Matches(content, @"\d").Count;
            if (charInt != 0)
            {
                result = true;
            }
            return result;
        }

        //获取EXCEL数据
        public override System.Data.DataTable Getexcel(ArrayList TableNames)
        {
            System.Data.DataTable data2 = new System.Data.DataTable();
            ReadExcel exc = new ReadExcel();
            int columns2 = 0;
            // Joins the named sheets into one table. The first sheet that has rows becomes the
            // result object itself and sets the remembered column count. Empty sheets before it
            // are passed over because the result still has no rows.
            for (int i = 0; i < TableNames.Count; i++)
            {
                System.Data.DataTable data = imExcel.ExcelToDataTable((string)TableNames[i]);
                if (data2.Rows.Count == 0)
                {
                    data2 = data;
                    columns2 = data.Columns.Count;
                }
                else
                {
                    object[] ss = new object[data.Columns.Count];
                    // When a later sheet is wider, its extra column names are added so its rows
                    // fit. Rows from a narrower sheet leave the trailing cells empty.
                    if (data.Columns.Count > columns2)
                    {
                        for (int j = 0; j < data.Columns.Count - columns2; j++)
                        {
                            data2.Columns.Add((data.Columns[columns2 + j].ColumnName));
                        }
                        columns2 = data.Columns.Count;
                    }
                    // Rows 0 to 2 of every sheet after the first are skipped, so only the first
                    // sheet keeps its leading rows. For example, sheets of 20 and 15 rows give 20
                    // + 12 = 32 rows.
                    for (int k = 3; k < data.Rows.Count; k++)
                    {
                        // ItemArray returns the row's values as a new array, which is copied into
                        // ss and added as a new row of the result.
                        data.Rows[k].ItemArray.CopyTo(ss, 0);
                        data2.Rows.Add(ss);
                    }
                }
            }
            return data2;
        }


        /// <summary>
        /// Imports either the grid's table, when ShowType is "2", or the PDF file. It then builds
        /// ImportInfo from the count and msg and closes with DialogResult.OK.
        /// </summary>
        public override void btnImport_Click(object sender, EventArgs e)
        {
            int allCount = 0;
            string msg = "";
            string tablename = "";
            string tableGuid = "";

            string saveWhere = "";
            // c is filled only by ImportTable and stays 0 on the PDF path, so the format warning
            // below can appear only after a table import.
            int c = 0;
            if (this.ShowType == "2")
            {
                // tb is the DataTable bound to the grid by FillData, so the columns added below
                // belong to it and are sent with it to ImportTable.
                DataTable tb = dataGridView1.DataSource as DataTable;
                //表名
                tablename = tableInfo[0]["SaveDateTable"].ToString();
                saveWhere = tableInfo[0]["where"].ToString();
                //序号权限,工程
                if ((tablename.ToString() == "PingBiao_TB_QingDanItem" || tablename.ToString() == "PingBiao_ZB_QingDanItem")&&ConvertContext.Instance.ProjectType=="1")
                {
                    //已组织措施项目说明序号
                    if (!tb.Columns.Contains("FRemark"))
                    {
                        tb.Columns.Add("FRemark");
                    }
                    // For engineering bills, FRemark numbers headings and links items to them. FF
                    // 3 rows get 1.1, 1.2 and so on, and FF 4 rows get 2.1, 2.2 and so on. FF 1
                    // and FF 2 rows copy the latest 1.n and 2.n label, or get an empty string if
                    // none came yet. For example FF 3, 1, 4, 2 gives 1.1, 1.1, 2.1, 2.1.
                    int xh1 = 0;
                    int xh2 = 0;
                    string xh31 = "";
                    string xh41 = "";
                    int row = 0;
                    // The first row visited, the inserted blank row, is skipped through the row
                    // counter.
                    foreach (DataRowView dr in tb.DefaultView)
                    {
                        if (row == 0)
                        {
                            row++;
                            continue;
                        }
                        // FF is compared as text because the column holds strings.
                        if (dr["FF"].ToString() == "3")
                        {
                            xh1 += 1;
                            dr["FRemark"] = "1." + xh1.ToString();//项目分部标题行
                            xh31 = dr["FRemark"].ToString();
                        }
                        else if (dr["FF"].ToString() == "4")
                        {
                            xh2 += 1;
                            dr["FRemark"] = "2." + xh2.ToString();//措施项目分部标题行
                            xh41 = dr["FRemark"].ToString();
                        }
                        else if (dr["FF"].ToString() == "1")
                        {
                            dr["FRemark"] = xh31;
                        }
                        else if (dr["FF"].ToString() == "2")
                        {
                            dr["FRemark"] = xh41;
                        }
                        row++;
                    }
                    // After numbering, both measure-item tables are cleared for this unit using
                    // the same Where value.
                    ConvertContext.Instance.ClearData("PingBiao_ZB_MeasureItem", DanWeiGCNo, saveWhere);
                    ConvertContext.Instance.ClearData("PingBiao_TB_MeasureItem", DanWeiGCNo, saveWhere);
                }
                // Contains is used, so any table name including either of these strings gets FB
                // numbers. For FF values 11, 1, 1.1, 11, 0 the FB values are 1, 1.1, 1.2, 2, 2.1.
                // Rows with -1 get no FB, and kept rows before the first 11 get 0.1, 0.2 and so
                // on.
                if (tablename.Contains("PingBiao_ZB_MeasureItem_Main") || tablename.Contains("PingBiao_TB_Csxm1Mx"))
                {
                    if (!tb.Columns.Contains("FB"))
                    {
                        tb.Columns.Add("FB");
                    }
                    int xh1 = 0;
                    int xh2 = 0;
                    int row = 0;
                    foreach (DataRowView dr in tb.DefaultView)
                    {
                        if (row == 0)
                        {
                            row++;
                            continue;
                        }
                        // Each 11-row starts group n and resets the counter, so other kept rows
                        // under it get n.1, n.2, and so on.
                        if (dr["FF"].ToString() != "-1")
                        {
                            if (dr["FF"].ToString()=="11")
                            {
                                xh1 += 1;
                                dr["FB"] = xh1;//项目分部标题行
                                xh2 = 0;
                            }
                            else
                            {
                                xh2 += 1;
                                dr["FB"] = xh1 + "." + xh2;//措施项目分部标题行
                            }
                        }
                    }
                }
                //确定工程分类
                if ((tablename == "PingBiao_TB_Csxm1Mx" || tablename.Contains("PingBiao_ZB_MeasureItem_Main")) && ConvertContext.Instance.ProjectType == "3")
                {
                    if (!tb.Columns.Contains("FGCType"))
                    {
                        tb.Columns.Add("FGCType");
                    }
                    // For ProjectType 3 these tables also get FGCType. Each FF 2 row opens group
                    // n, and the following kept rows get n.1, n.2 and so on, with xh2 restarting
                    // at 1. 序号 values 1, 1.1, 1.2, 2, 2.1 (FF 2, 1, 1, 2, 1) give 1, 1.1, 1.2, 2,
                    // 2.1.
                    int xh1 = 0;
                    int xh2 = 1;
                    int row = 0;
                    foreach (DataRowView dr in tb.DefaultView)
                    {
                        if (row == 0)
                        {
                            row++;
                            continue;
                        }
                        if (dr["FF"].ToString() != "-1")
                        {
                            if (dr["FF"].ToString()=="2")
                            {
                                xh1 += 1;
                                dr["FGCType"] = xh1;//项目分部标题行
                                xh2 = 1;
                            }
                            else
                            {                                 
                                dr["FGCType"] = xh1 + "." + (xh2++);//措施项目分部标题行
                            }
                        }
                    }
                }
                //清空数据
                if (!string.IsNullOrEmpty(tablename))
                {
                    // Existing rows for this table are removed before the import. ClearDataxm
                    // removes them by unit name when DanWeiGCNo is empty; otherwise ClearData
                    // removes them by DanWeiGCNo. Both use the saved Where value.
                    if (DanWeiGCNo == "")
                    {
                        ConvertContext.Instance.ClearDataxm(tablename, DanWeiGCName, saveWhere);
                    }
                    else
                    {
                        ConvertContext.Instance.ClearData(tablename, DanWeiGCNo, saveWhere);
                    }
                }
                // ImportTable receives the whole table, the table behind HeaderTbl, and the
                // section and unit identifiers. It returns the imported count, error text in msg,
                // and c, whose positive value triggers the warning below.
                allCount = ConvertContext.Instance.ImportTable(tb, HeaderTbl.Table, tablename, ConvertContext.Instance.BiaoDuanGuid, ConvertContext.Instance.DanWeiGuid, DanWeiGCNo,DanWeiGCName, out msg,out c);
            }
            else
            {
                // The PDF path passes the TableGuid field of tableInfo, not its TableName.
                tablename = tableInfo[0]["SaveDateTable"].ToString();
                tableGuid = tableInfo[0]["TableGuid"].ToString();
                allCount = ConvertContext.Instance.ImportPDF(this.PDFPath, tablename, tableGuid, ConvertContext.Instance.BiaoDuanGuid, ConvertContext.Instance.DanWeiGuid, DanWeiGCNo,DanWeiGCName, out msg);
            }
            if (c>0)
            {
                MsgBox.ShowInformation("表格格式与规定报表格式不一致，请确认是否选择正确的表格进行导入！");
            }
            // An empty msg is reported as full success; otherwise the count is shown together with
            // the error text.
            if (string.IsNullOrEmpty(msg))
                this.ImportInfo = "成功导入" + allCount + "条数据！";
            else
                this.ImportInfo = "导入" + allCount + "条数据！但出错:" + msg;
            // Batch imports skip the message box but still set ImportInfo.
            if (!this.IsBatchImport)
            {
                MsgBox.ShowInformation(this.ImportInfo);

            }
            // Setting DialogResult closes the form when it is shown modally. It is set whether or
            // not msg reported an error.
            this.DialogResult = DialogResult.OK;
        }        
    }
}
