/*
 * Extends the base bid-file generation page with a unified-signature mode, pre-generation checks
 * and a per-file status list. The mode applies when the machine setting IsShowRecord and the
 * project value "istyqz" are both "1". In that mode, ShowLoad adds an extra button column,
 * DataBindingComplete sets up the row buttons, and cell clicks and batch signing are routed
 * differently. GetListData builds the DataView of files and their generated, marked and signed
 * flags. Check1 and Check3 read that view, change its RowFilter as they go, and show a message
 * before returning false. CheckBS unpacks a finished bid into temporary files, imports it and
 * returns an error string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.@global;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Alvorio.CtlSkin;
using AlvorioWinLib.Common;
using System.Web;
using Alvorio.Data;
using static Alvorio.ZTB.WebControls.EpDocShowCtl;
using System.Diagnostics;
using TorveRex.Bizlogic.Common;
using static TorveRex.Bizlogic.ProcessEventArgs;
using System.Threading;
using Alvorio.Security;
using System.Drawing;
using System.Runtime.InteropServices.ComTypes;
using System.IO;
using AlvorioCaDotNet;
using FileOpi = TorveRex.Bizlogic.Common.FileOpi;
namespace TorveRex.UI.MeltaLor
{
    /// <summary>
    /// Registers the page through the attribute. Everything below relies on TBContext and on grid
    /// columns declared in the base page.
    /// </summary>
    [TBUIAttribute("-100", true)]
    public class GenTouBiaoFile : TorveRex.UI.GenBiaoShu.GenTouBiaoFile
    {
        /// <summary>
        /// Button column for unified signing. It is added to dataGridView1 only by ShowLoad. Its
        /// Index is then used by DataBindingComplete and CellContentClick to find its cells.
        /// </summary>
        Alvorio.CtlSkin.EpDataGridViewButtonColumn colTYQZ = new Alvorio.CtlSkin.EpDataGridViewButtonColumn();
        /// <summary>
        /// Interop declaration for a routine in the native DLL that takes a load path and a save
        /// path and returns a string.
        /// </summary>
        [DllImport("distillOriginalText.dll")]
        public static extern string EdcParse(string loadFile, string saveFile);
        public override void ShowLoad()
        {
            string IsShowRecord = BasicDB.Instance.IsShowRecord;
            // The same two-part check (IsShowRecord "1" and project value "istyqz" "1") recurs in
            // DataBindingComplete, pStepQZ_Click and CellContentClick. All four must agree for the
            // mode to behave consistently.
            if (IsShowRecord == "1" && base.TBContext.ProjectFileInfo.GetProjectInforEx("istyqz") == "1")
            {
                // ShowLoad runs again after each conversion click, so the lookup by name keeps the
                // column from being added a second time.
                if (dataGridView1.Columns["colTYQZ"] == null)
                {
                    this.colTYQZ.HeaderText = "统一签章";
                    this.colTYQZ.Name = "colTYQZ";
                    colTYQZ.ReadOnly = true;
                    colTYQZ.Width = 150;
                    dataGridView1.Columns.Add(colTYQZ);
                    // In unified mode the per-file sign column is hidden, and the new column takes
                    // over the signing action.
                    colBSQZ.Visible = false;
                }
            }
            // The base load runs after the column is added, and ShowDataView then refreshes the
            // grid.
            base.ShowLoad();
            ShowDataView();
        }
        protected override bool ShowConvertFrm(ref bool IsRegistCert, ref DataTable KBYLB, ref bool IsNeedCheckBS, ref bool IsLimitBS, List<string> lstPdfLinks)
        {
            // All outputs are reset before the dialog opens. A cancelled dialog therefore returns
            // false with every flag false and KBYLB null.
            IsRegistCert = false;
            IsNeedCheckBS = false;
            IsLimitBS = false;
            KBYLB = null;
            BiaoShuInfoConfirm ffrm = new BiaoShuInfoConfirm();
            ffrm.TopMost = true;
            ffrm.TBContext = this.TBContext;
            ffrm.lstPdfLinks = lstPdfLinks;
            if (ffrm.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            // On OK, each output is copied from the values the confirmation dialog exposes after
            // it closes.
            KBYLB = ffrm.KBYLB;
            IsRegistCert = ffrm.IsRegistCert;
            IsNeedCheckBS = ffrm.IsNeedCheckBS;
            IsLimitBS = ffrm.IsLimitBS;

            return true;
        }
        //投标文件生成前检查
        public override bool Check1(DataView dv)
        {
            //所有文件是否已经经过电子标书文件转换
            dv.RowFilter = "IsGen =0";
            // Collects the names of rows still not generated, skipping rows whose FileLX is "4".
            // Each name is followed by CRLF, so rows "A" and "B" give "A\r\nB\r\n" before
            // trimming.
            string UnConvertNames = "";
            foreach (DataRowView drv in dv)
            {
                if (drv["FileLX"].ToString() != "4")
                {
                    UnConvertNames += drv["RealName"] + "\r\n";
                }
            }
            // '\n' must be trimmed before '\r' because the text ends in "\r\n". The reverse order
            // would leave a stray '\r'.
            UnConvertNames = UnConvertNames.TrimEnd('\n').TrimEnd('\r');
            // This count is taken under the IsGen=0 filter and includes FileLX "4" rows. Bookmark
            // binding is checked only when exactly one ungenerated row remains and its DisplayType
            // is 1, 2 or 17.
            if (dv.Count == 1)
            {
                if (dv[0]["DisplayType"].ToString() == "2" || dv[0]["DisplayType"].ToString() == "1" || dv[0]["DisplayType"].ToString() == "17")
                {
                    string UnBindTech = this.TBContext.ProjectFileInfo.GetUnBandedTechNode();
                    if (!string.IsNullOrEmpty(UnBindTech))
                    {
                        AlvorioWinLib.Common.MsgBox.ShowWarning("还有以下书签未关联:\r\n" + UnBindTech);
                        return false;
                    }
                }
            }
            // Clears the filter so the following filters start from the full list.
            dv.RowFilter = "";
            if (!string.IsNullOrEmpty(UnConvertNames))
            {
                AlvorioWinLib.Common.MsgBox.ShowWarning("还有以下文件未提交:\r\n" + UnConvertNames);
                return false;
            }
            // For these three template codes, any region other than "dqzhangzhou" (compared in
            // lower case) passes here and skips the member-data and material checks below.
            if (this.TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLGCSGJL"
                || this.TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLGCDZZBTBSGFB"
                || this.TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLKCSJFB"
                )
            {
                if (this.TBContext.DQInfo.ToLower() != "dqzhangzhou")
                {
                    return true;
                }
            }

            //判断是否挑选了投标文件中至少包含的法定代表人身份证、联合体协议书未选择，提示
            dv.RowFilter = "DisplayType =23 or DisplayType=5 or DisplayType=6 or DisplayType=7";
            // The member-data check applies only if at least one row has DisplayType 23, 5, 6 or
            // 7.
            if (dv.Count > 0)
            {
                dv.RowFilter = "IsGen =0";
                // NetZiLiao must hold a row with clbm 'A0' for the check to apply. When it does,
                // at least one chosen non-node row in QyXinYongList is required. The warning tells
                // an empty table (resync needed) apart from a table where nothing was chosen.
                int hasNet = this.TBContext.ProjectFileInfo.ExecuteToInt("SELECT count(1) from NetZiLiao where clbm='A0'");
                if (hasNet > 0)
                {
                    {
                        int QyXinYongListCount = this.TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from QyXinYongList where IsChoose=true and isnode = 0");
                        if (QyXinYongListCount == 0)
                        {
                            QyXinYongListCount = this.TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from QyXinYongList");
                            if (QyXinYongListCount == 0)
                            {
                                AlvorioWinLib.Common.MsgBox.ShowWarning("未获取网上会员资料，请重新同步诚信库信息");
                            }
                            else
                            {
                                AlvorioWinLib.Common.MsgBox.ShowWarning("未挑选网上会员资料，请到投标单位基本信息界面挑选资料");
                            }
                            return false;
                        }
                    }
                }
            }
            dv.RowFilter = "IsGen =0";
            //判断是否挑选了营业执照、税务登记证、组织机构代码证，提示（项目类型是施工环境周边）
            string unUpZlName = new HyZhiLiaoManage().GetZhiliaoUpInfo(TBContext, "", "");
            if (!string.IsNullOrEmpty(unUpZlName))
            {
                // For project types "03" and "04", a pending business licence, tax registration or
                // organisation code certificate blocks outright. Other pending items only ask the
                // user.
                if (this.TBContext.ProjectFileInfo.CurrentProject.XMType == "03" || this.TBContext.ProjectFileInfo.CurrentProject.XMType == "04")
                {
                    if (unUpZlName.Contains("组织机构代码证") ||
                      unUpZlName.Contains("营业执照") ||
                      unUpZlName.Contains("税务登记证")
                     )
                    {
                        AlvorioWinLib.Common.MsgBox.ShowInformation("组织机构代码证、营业执照、税务登记证必须进行挑选。");
                        return false;
                    }
                }

                // Answering No cancels generation, and answering Yes lets Check1 return true.
                if (!AlvorioWinLib.Common.MsgBox.ShowQuestionYesNo("还有以下资料没有提交到会员系统中，是否继续？\r\n" + unUpZlName))
                {
                    return false;
                }
            }
            return true;
        }
        protected override bool Check3(DataView dv, out List<string> lstPdfLinks)
        {
            lstPdfLinks = new List<string>();
            //所有文件是否已经经过电子标书文件转换
            dv.RowFilter = "IsNeedQianZhang =1 and IsQianZhang=0";
            string UnMarkNames = "";
            foreach (DataRowView drv in dv)
            {
                if (drv["FileLX"].ToString() != "4")//可补充文件不需要检查
                {
                    UnMarkNames += drv["RealName"] + "\r\n";
                }
            }
            UnMarkNames = UnMarkNames.TrimEnd('\n').TrimEnd('\r');
            dv.RowFilter = "";
            if (!string.IsNullOrEmpty(UnMarkNames))
            {
                AlvorioWinLib.Common.MsgBox.ShowWarning("还有以下文件未签章:\r\n" + UnMarkNames);
                return false;
            }

            // Second pass, over rows with DisplayType 23, 5, 6, 7 or 14. UnMarkNames is reused,
            // and each failing row overwrites it, so only the last failing file's message is
            // shown.
            dv.RowFilter = "DisplayType in(23,5,6,7,14)";
            UnMarkNames = "";
            foreach (DataRowView drv in dv)
            {
                //文件内容提取
                string f = this.TBContext.ProjectFileInfo.GetPDFFile(drv["RealName"].ToString(), drv["FileCatalog"].ToString());
                // Only for CA type 6 and only for rows already sealed, the sealed PDF is first
                // converted to a temporary file. Links are then read from that file instead of the
                // original.
                if (BasicDB.Instance.Bid_CAType == 6)
                {
                    {
                        uint result = 1;
                        // One fixed output path is shared by all rows, so each row's conversion
                        // overwrites the previous one.
                        string outpath = TBContext.GetTemplatePath()+@"\tmp\dataFile.pdf";
                        if (drv["IsQianZhang"].ToString() == "1")//已经签章过的不能重复
                        {
                            // Deleting first ensures the File.Exists test below cannot pass on a
                            // file left over from an earlier row or run.
                            if (File.Exists(outpath))
                            {
                                File.Delete(outpath);
                            }
                            // The converter runs once to write the output file. A nonzero result
                            // or a missing output file shows an error and fails the check.
                            result = GetDll.Com_EdcToPdf(f, outpath);
                            if (result != 0u || !File.Exists(outpath))
                            {
                                AlvorioWinLib.Common.MsgBox.ShowError("经检测您的投标文件【" + drv["RealName"].ToString() + ".pdf】存在问题，请重新转换！");
                                dv.RowFilter = "";
                                return false;
                            }

                            // From here on, links are read from the converted copy.
                            f = outpath;
                        }
                        
                    }
                }
                List<string> lstLinks = TorveRex.Bizlogic.ComFunction.GetPdfLinks(f, false);
                string fileValue = "";

                // A link to showziliao.aspx (case-insensitive) must carry a non-empty query. The
                // 15 skipped characters are the length of "showziliao.aspx", so
                // ".../ShowZiLiao.aspx?" leaves "" after TrimStart and flags the file.
                foreach (string url in lstLinks)
                {
                    Int32 indexOf1 = url.ToLower().IndexOf("showziliao.aspx");
                    if (indexOf1 >= 0)//判断有showziliao页面的原件是否为空
                    {
                        string file = url.Substring(indexOf1 + 15);
                        file = file.TrimStart('?');
                        if (string.IsNullOrEmpty(file))
                        {
                            UnMarkNames = "经检测您的投标文件【" + drv["RealName"].ToString() + ".pdf】文件中企业和人员的扫描件存在漏选的可能，请核实修正后再继续操作！\r\n";
                        }
                        fileValue += file;
                    }
                } 
                // Every "mirror" link must have a query, lowercased, that contains all four key
                // names. If the link has no '?', IndexOf gives -1 and the whole URL is tested. The
                // first bad link ends the scan for this file.
                foreach (string url in lstLinks)
                {
                    if (url.ToLower().Contains("mirror"))
                    {
                        int indexOf2 = url.IndexOf("?");
                        string strnew = url.Substring(indexOf2 + 1).ToLower();
                        if (string.IsNullOrEmpty(strnew)
                          || !strnew.Contains("danweiguid")
                           || !strnew.Contains("clientguid")
                            || !strnew.Contains("filecode")
                             || !strnew.Contains("stamptime"))
                        {
                            UnMarkNames = "经检测您的投标文件【" + drv["RealName"].ToString() + ".pdf】文件中企业和人员的扫描件存在漏选的可能，请核实修正后再继续操作！\r\n";
                            break;
                        }
                        // The query is split on '&' and checked by position.
                        string[] array = strnew.Split('&');
                        // At least 7 parts are required, and the Count test runs first so array[6]
                        // is read only when it exists. Parts 0 and 1 must be exactly 47
                        // characters, part 2 longer than 11, part 3 longer than 5, and part 6
                        // exactly 29.
                        if (array.Length < 7 || array[0].Length != 47 || array[1].Length != 47 || array[2].Length <= 11 || array[3].Length <= 5 || array[6].Length != 29)
                        {
                            UnMarkNames = "经检测您的投标文件【" + drv["RealName"].ToString() + ".pdf】文件中企业和人员的扫描件存在漏选的可能，请核实修正后再继续操作！\r\n";
                            break;
                        }
                    }
                }
            }
            // Clears the filter before the result is reported, so the caller gets an unfiltered
            // view back.
            dv.RowFilter = "";
            
            // Trimmed in the same order as in the first pass.
            UnMarkNames = UnMarkNames.TrimEnd('\n').TrimEnd('\r');
            if (!string.IsNullOrEmpty(UnMarkNames))
            {
                AlvorioWinLib.Common.MsgBox.ShowWarning(UnMarkNames);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Uses the view with whatever filter it already has. A file fails when iTextSharp cannot
        /// open it or reports zero pages, and all failures are listed together.
        /// </summary>
        protected virtual bool isnopdf(DataView dv)
        {
            //所有文件是否已经经过电子标书文件转换
            string UnMarkNames = "";
            iTextSharp.text.pdf.PdfReader pr = null;
            foreach (DataRowView drv in dv)
            {
                string f = this.TBContext.ProjectFileInfo.GetPDFFile(drv["RealName"].ToString(), drv["FileCatalog"].ToString());
                try
                {
                    pr = new iTextSharp.text.pdf.PdfReader(f);
                    int a = pr.NumberOfPages;
                    if (a <= 0)
                    {
                        UnMarkNames += drv["RealName"] + "\r\n";
                    }
                }
                catch
                {
                    UnMarkNames += drv["RealName"] + "\r\n";
                }
                finally
                {
                    // Each reader is closed in finally, even when the page count throws. Setting
                    // it to null keeps a failed open on the next row from closing the previous
                    // reader twice.
                    if (pr != null)
                    {
                        pr.Close();
                    }
                    pr = null;
                }
            }
            UnMarkNames = UnMarkNames.TrimEnd('\n').TrimEnd('\r');
            if (!string.IsNullOrEmpty(UnMarkNames))
            {
                AlvorioWinLib.Common.MsgBox.ShowWarning("以下文件存在问题:\r\n" + UnMarkNames);
                return false;
            }
            return true;
        }
        protected virtual bool CheckFjSj()
        {
            // An empty result means no design-drawing menus, so the check passes at once.
            DataView dvMenu = base.TBContext.ProjectFileInfo.ExecuteDataView("select * from tbfileform where DisplayType=2 order by FileCatalog");
            if (dvMenu.Count == 0)
            {
                return true;
            }
            string strMSg = "以下目录未导入设计图纸：请导入后再生成：\r\n";
            foreach (DataRowView drv in dvMenu)
            {
                // Single quotes are doubled so a catalog name containing a quote stays inside the
                // SQL string literal.
                DataView dv = base.TBContext.ProjectFileInfo.ExecuteDataView("select * from TBFiles where FileCatalog='" + drv["FileCatalog"].ToString().Replace("'", "''") + "'");
                if (dv.Count == 0)
                {
                    strMSg += drv["FileName"].ToString() + ";\r\n";
                }
            }
            // Success is detected by the message still equalling its header text. The header and
            // this literal must stay identical, or the check always fails.
            if (strMSg == "以下目录未导入设计图纸：请导入后再生成：\r\n")
            {
                return true;
            }
            AlvorioWinLib.Common.MsgBox.ShowError(strMSg);
            return false;
        }
        //生成投标文件前进行标书中是否存在错误的判断
        protected override string CheckBS(string UnJMFile, BiaoShuManage.GenType TBFileType)
        {
            //判断一下,如果存在,则强制删除
            string FilePath = TBContext.TemplateTmpPath + "123.mdb";
            // The temporary import database is 123.mdb, or 123.db3 when IsSpliteQB is set. Any
            // existing copy is deleted first, and a failed delete is ignored.
            try
            {
                if (BasicDB.Instance.IsSpliteQB)
                {
                    //解压缩后的投标文件
                    FilePath = TBContext.TemplateTmpPath + "123.db3";
                }
                FileOpi.Delete(FilePath);
            }
            catch
            {

            }
            //展示操作日志
            TBContext.FireInitProcessBar("准备校验标书", 0, 100, SowType.ShowLoadingIcon);
            //创建KBTMP目录
            string KBPath = TBContext.GetTemplatePath() + @"\tmpKB";
            // tmpKB is recreated empty on every run so files from an earlier unpack cannot mix
            // with this one. It is not removed afterwards.
            if (System.IO.Directory.Exists(KBPath))
            {
                System.IO.Directory.Delete(KBPath, true);
            }
            System.IO.Directory.CreateDirectory(KBPath);
            KaiBiaoManage kbm = new KaiBiaoManage(TBContext);
            try
            {
                string manifestFilePath, bsDBPath, noSignBSDBPath, signFilePath;
                // Each stage logs the real exception and rethrows a fixed message. The outer catch
                // turns that message into the return value, so the caller sees "" on success, the
                // CheckBSExtern text, or one of the two fixed messages.
                try
                {
                    //解压缩数据库文件
                    kbm.SeparateBS(UnJMFile, KBPath, out manifestFilePath, out bsDBPath, out noSignBSDBPath, out signFilePath);
                }
                catch (Exception cex)
                {
                    TorveRex.Bizlogic.Golobal.Log.Error("拆分标书出错", cex);
                    throw new Exception("标书文件存在问题!");
                }
                try
                {
                    //导入标书
                    kbm.ImportBiaoShu(bsDBPath, noSignBSDBPath, FilePath);
                }
                catch (Exception ex)
                {
                    TorveRex.Bizlogic.Golobal.Log.Error("导入标书出错", ex);
                    throw new Exception("标书文件中存在问题!");
                }
                // The extended checks run against the database just imported into FilePath.
                string strMsg = this.CheckBSExtern(FilePath);
                if (!string.IsNullOrEmpty(strMsg))
                {
                    return strMsg;
                }
                return "";
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            finally
            {
                //关闭操作日志
                TBContext.FireProcessEnd();
                try
                {
                    //删除
                    if (File.Exists(FilePath))
                    {
                        File.Delete(FilePath);
                    }
                }
                catch { }
            }
        }
        #region 获取文件列表
        /// <summary>
        /// Lists forms from TBFileForm, excluding DisplayType -1, 2 and 24, with placeholder status
        /// columns. Each form is matched against TBFiles rows of FileType 0 on FileCatalog and
        /// RealName = form FileName to fill IsGen, isPDFMarked and IsQianZhang. Three image columns
        /// are added for display.
        /// </summary>
        public override DataView GetListData()
        {
            //xh,FileName,RealName,FileCatalog,DisplayType,isPDFMarked,IsQianZhang,IsNeedQianZhang
            DataView dv = base.TBContext.ProjectFileInfo.ExecuteDataView("select 0 as xh,FileName,FileName as RealName,FileCatalog,DisplayType, 0 as IsGen,0 as isPDFMarked,0 as IsQianZhang,IsNeedQianZhang,FileLX from TBFileForm where DisplayType not in (-1,2,24) order by FileCatalog");
            DataView dv1 = base.TBContext.ProjectFileInfo.ExecuteDataView("select FileName,RealName,isPDFMarked,IsQianZhang,FileCatalog from TBFiles where FileType=0");
            DataTable dt = dv.Table;
            dt.Columns.Add(new DataColumn("IsGenImage", typeof(Image)));
            dt.Columns.Add(new DataColumn("isPDFMarkedImage", typeof(Image)));
            dt.Columns.Add(new DataColumn("IsQianZhangImage", typeof(Image)));

            for (int i = 0; i < dv.Count; i++)
            {
                // xh is a 1-based sequence in FileCatalog order.
                dv[i]["xh"] = i + 1;
                dv1.RowFilter = "FileCatalog='" + dv[i]["FileCatalog"] + "' and RealName='" + dv[i]["FileName"] + "'";
                // DisplayType 10 counts as generated only when no other file in the same catalog
                // is unmarked. For example, files X (same name as the form) and Y with isPDFMarked
                // false give IsGen 0. Otherwise IsGen is 1, and the flags come from the file named
                // like the form.
                if (dv[i]["DisplayType"].ToString() == "10")
                {
                    dv1.RowFilter = "FileCatalog='" + dv[i]["FileCatalog"] + "' and isPDFMarked=false and RealName<>'" + dv[i]["FileName"] + "'";
                    if (dv1.Count > 0)
                    {
                        dv[i]["IsGen"] = 0; ;
                    }
                    else
                    {
                        dv[i]["IsGen"] = 1;
                        dv1.RowFilter = "FileCatalog='" + dv[i]["FileCatalog"] + "' and RealName='" + dv[i]["FileName"] + "'";
                        if (dv1.Count > 0)
                        {
                            dv[i]["isPDFMarked"] = dv1[0]["isPDFMarked"]; ;
                            dv[i]["IsQianZhang"] = dv1[0]["IsQianZhang"];
                        }
                    }
                }
                else if (dv[i]["DisplayType"].ToString() == "1" || dv[i]["DisplayType"].ToString() == "2")
                {
                    // For DisplayType 1 and 2, generation depends only on whether techTreeList1
                    // has rows. This count is queried again for every such row.
                    int TechTreeCnt = this.TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from techTreeList1");
                    if (TechTreeCnt == 0)
                    {
                        dv[i]["IsGen"] = 0; ;
                    }
                    else
                    {
                        dv[i]["IsGen"] = 1;
                        if (dv1.Count > 0)
                        {
                            dv[i]["isPDFMarked"] = dv1[0]["isPDFMarked"]; ;
                            dv[i]["IsQianZhang"] = dv1[0]["IsQianZhang"];
                        }
                    }
                }
                else if (dv[i]["DisplayType"].ToString() == "11")//判断联合体协议书的内容是否为空
                {
                    // DisplayType 11 reads an XML file into a four-column table. A missing or
                    // unreadable file leaves the table empty, which gives IsGen 0.
                    string fileCatalog = base.TBContext.ProjectFileInfo.GetFile(dv[i]["FileName"].ToString(), dv[i]["FileCatalog"].ToString(), "0", true, 0);
                    DataTable dtLHTXY = new DataTable();
                    dtLHTXY.TableName = "LHTXY";
                    dtLHTXY.Columns.Add("XH");
                    dtLHTXY.Columns.Add("Name");
                    dtLHTXY.Columns.Add("Path");
                    dtLHTXY.Columns.Add("Hash");
                    if (FileOpi.Exists(fileCatalog))
                    {
                        try
                        {
                            dtLHTXY.ReadXml(fileCatalog);
                        }
                        catch (Exception) { }
                    }
                    if (dtLHTXY.Rows.Count == 0)
                    {
                        dv[i]["IsGen"] = 0; ;
                    }
                    else
                    {
                        dv[i]["IsGen"] = 1;
                        if (dv1.Count > 0)
                        {
                            dv[i]["isPDFMarked"] = dv1[0]["isPDFMarked"]; ;
                            dv[i]["IsQianZhang"] = dv1[0]["IsQianZhang"];
                        }
                    }
                }
                else if (dv1.Count > 0)
                {
                    dv[i]["IsGen"] = 1; ;
                    dv[i]["isPDFMarked"] = dv1[0]["isPDFMarked"];
                    dv[i]["IsQianZhang"] = dv1[0]["IsQianZhang"];
                }
                else
                {
                    dv[i]["IsGen"] = 0; ;
                }
            }
            //针对签章方式(工具签章)和非签章方式中 需要签章单不一样的情况  进行特殊处理
            if (TBContext.BasicDB.PdfOpenType == "1")
            {
                foreach (DataRowView drv in dv)
                {
                    drv["IsNeedQianZhang"] = 0;
                }
            }
            //进行图标替换
            System.Resources.ResourceManager rm = new System.Resources.ResourceManager(typeof(TorveRex.UI.Properties.Resources));
            Image imgOk = (Image)rm.GetObject("gou");
            Image imgCancel = (Image)rm.GetObject("kong");
            for (int i = 0; i < dv.Count; i++)
            {
                dv[i]["IsGenImage"] = dv[i]["IsGen"].ToString() == "1" ? imgOk : imgCancel;
                dv[i]["isPDFMarkedImage"] = dv[i]["isPDFMarked"].ToString() == "1" ? imgOk : imgCancel;
                dv[i]["IsQianZhangImage"] = dv[i]["IsQianZhang"].ToString() == "1" ? imgOk : imgCancel;
            }

            return dv;
        }
        #endregion
        public override void dataGridView1_DataBindingComplete(object sender, DataGridViewBindingCompleteEventArgs e)
        {
            string IsShowRecord = BasicDB.Instance.IsShowRecord;
            bool IsOpened = TBContext.IsOpened;
            // Custom button setup happens only when a project is open and unified mode is on.
            // Every other case uses the base behaviour.
            if(IsOpened)
            {
                if (IsShowRecord == "1" && base.TBContext.ProjectFileInfo.GetProjectInforEx("istyqz") == "1")
                {
                    for (int i = 0; i < dataGridView1.Rows.Count; i++)
                    {
                        ((EpDataGridViewButtonCell)dataGridView1.Rows[i].Cells[colConvertBS.Index]).Value = "转换";
                        ((EpDataGridViewButtonCell)dataGridView1.Rows[i].Cells[colViewBS.Index]).Value = "查看/打印";
                        dataGridView1.Rows[i].Cells[colViewBS.Index].ToolTipText = "查看、电子签章、打印投标章节";
                        
                        ((EpDataGridViewButtonCell)dataGridView1.Rows[i].Cells[colTYQZ.Index]).Value = "统一签章";
                       
                       
                        DataRowView drv = dataGridView1.Rows[i].DataBoundItem as DataRowView;
                        // Marked files show only the view button and unmarked files only the
                        // convert button, so each row offers one of the two.
                        if (drv["isPDFMarked"].ToString() == "1")
                        {
                            ((EpDataGridViewButtonCell)dataGridView1.Rows[i].Cells[colConvertBS.Index]).Visible = false;
                            ((EpDataGridViewButtonCell)dataGridView1.Rows[i].Cells[colViewBS.Index]).Visible = true;
                        }
                        else
                        {
                            ((EpDataGridViewButtonCell)dataGridView1.Rows[i].Cells[colConvertBS.Index]).Visible = true;
                            ((EpDataGridViewButtonCell)dataGridView1.Rows[i].Cells[colViewBS.Index]).Visible = false;
                        }
                        // Rows that need no seal lose the unified-sign button. Rows that need one
                        // keep the column's default visibility.
                        if (drv["IsNeedQianZhang"].ToString() == "0")
                        {
                            ((EpDataGridViewButtonCell)dataGridView1.Rows[i].Cells[colTYQZ.Index]).Visible = false;
                        }

                    }
                }
                else
                {
                    base.dataGridView1_DataBindingComplete(sender, e);
                }
            }
            else
            {
                base.dataGridView1_DataBindingComplete(sender, e);
            }
        }
        protected override void pStepQZ_Click(object sender, EventArgs e)
        {
            string IsShowRecord = BasicDB.Instance.IsShowRecord;
            // Batch signing is refused in unified mode, where signing goes through the per-row
            // button instead.
            if (IsShowRecord == "1" && base.TBContext.ProjectFileInfo.GetProjectInforEx("istyqz") == "1")
            {
                AlvorioWinLib.Common.MsgBox.ShowInformation("统一签章生成不支持批量签章！");
                return;
            }
            // The list is rebuilt fresh and must pass Check1 before any signing starts.
            DataView dv = GetListData();

            if (!Check1(dv))
            {
                return;
            }
            //本项目招标文件是否需要签章
            dv.RowFilter = "IsNeedQianZhang<>0 ";
            if (dv.Count == 0)
            {
                AlvorioWinLib.Common.MsgBox.ShowInformation("根据招标文件要求此次投标无需签章！");
                return;
            }
            TorveRex.UI.GenBiaoShu.SignfrmViewPDF frmSign = new TorveRex.UI.GenBiaoShu.SignfrmViewPDF(dv, this.TBContext);
            frmSign.IsQianZhang = true;
            frmSign.WindowState = FormWindowState.Maximized;
            // The signing form is modal, so RefreshPage runs only after it closes.
            frmSign.ShowDialog();
            this.RefreshPage();
        }

        protected override void dataGridView1_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            string IsShowRecord = BasicDB.Instance.IsShowRecord;
            // Both branches treat the convert column alike. In unified mode the view column opens
            // ViewPDF and the new column runs PDFQZ2. Otherwise the view and sign columns both go
            // to PDFQZ, and DisplayType 30 cannot be viewed. RowIndex >= 0 ignores header clicks.
            if (IsShowRecord == "1" && base.TBContext.ProjectFileInfo.GetProjectInforEx("istyqz") == "1")
            {
                if (e.ColumnIndex == colConvertBS.Index && e.RowIndex >= 0)//检测文件
                {
                    DataRowView drv = dataGridView1.Rows[e.RowIndex].DataBoundItem as DataRowView;
                    if (drv["DisplayType"].ToString() == "23")
                    {
                        // DisplayType 23 is converted only after Check1 passes on the single-row
                        // view built from a freshly loaded list.
                        if (Check1(base.SingleDr2Dv(GetListData(), e.RowIndex)))
                        {
                            ConvertPDF(drv["RealName"].ToString(), drv["DisplayType"].ToString(), drv["FileCatalog"].ToString());
                        }
                    }
                    else
                    {
                        ConvertPDF(drv["RealName"].ToString(), drv["DisplayType"].ToString(), drv["FileCatalog"].ToString());
                    }
                    // Reloading after conversion picks up the new status. The name check in
                    // ShowLoad keeps the extra column from being added again.
                    ShowLoad();
                }
                else if (e.ColumnIndex == colViewBS.Index && e.RowIndex >= 0)//查看、打印文件
                {
                    DataRowView drv = dataGridView1.Rows[e.RowIndex].DataBoundItem as DataRowView;
                    // The drawing notice is informational only, and viewing continues after it.
                    if (drv["DisplayType"].ToString() == "1" || drv["DisplayType"].ToString() == "17")
                    {
                        AlvorioWinLib.Common.MsgBox.ShowInformation("转换后的文件无法查看图纸文件，请在查看工具中查看对应文件！");
                    }
                    ViewPDF(drv["RealName"].ToString(), drv["DisplayType"].ToString(), drv["FileCatalog"].ToString());
                }
                else if (e.ColumnIndex == colTYQZ.Index && e.RowIndex >= 0)
                {
                    DataRowView drv = dataGridView1.Rows[e.RowIndex].DataBoundItem as DataRowView;
                    PDFQZ2(drv["RealName"].ToString(), drv["DisplayType"].ToString(), drv["FileCatalog"].ToString());
                }
            }
            else
            {
                if (e.ColumnIndex == colConvertBS.Index && e.RowIndex >= 0)//检测文件
                {
                    DataRowView drv = dataGridView1.Rows[e.RowIndex].DataBoundItem as DataRowView;
                    if (drv["DisplayType"].ToString() == "23")
                    {
                        if (Check1(base.SingleDr2Dv(GetListData(), e.RowIndex)))
                        {
                            ConvertPDF(drv["RealName"].ToString(), drv["DisplayType"].ToString(), drv["FileCatalog"].ToString());
                        }
                    }
                    else
                    {
                        ConvertPDF(drv["RealName"].ToString(), drv["DisplayType"].ToString(), drv["FileCatalog"].ToString());
                    }
                    ShowLoad();
                }
                else if (e.ColumnIndex == colViewBS.Index && e.RowIndex >= 0)//查看、打印文件
                {
                    DataRowView drv = dataGridView1.Rows[e.RowIndex].DataBoundItem as DataRowView;
                    if (drv["DisplayType"].ToString() == "17" || drv["DisplayType"].ToString() == "1")
                    {
                        AlvorioWinLib.Common.MsgBox.ShowInformation("转换后的文件无法查看图纸文件，请在查看工具中查看对应文件！");
                    }
                    // Unlike the drawing notice, DisplayType 30 stops here without opening
                    // anything.
                    if (drv["DisplayType"].ToString() == "30")
                    {
                        AlvorioWinLib.Common.MsgBox.ShowInformation("该菜单不支持查看，请在查看工具中查看对应文件！");
                        return;
                    }
                    PDFQZ(drv["RealName"].ToString(), drv["DisplayType"].ToString(), drv["FileCatalog"].ToString());
                }
                else if (e.ColumnIndex == colBSQZ.Index && e.RowIndex >= 0)//签章文件
                {
                    DataRowView drv = dataGridView1.Rows[e.RowIndex].DataBoundItem as DataRowView;
                    PDFQZ(drv["RealName"].ToString(), drv["DisplayType"].ToString(), drv["FileCatalog"].ToString());
                }
            }
        }
        protected virtual void PDFQZ2(string FileName, string DisplayType, string FileCatalog)
        {
            // A DisplayType with no registered form type, or one mapped to null, ends the method
            // with no action.
            if (!TBContext.FormTypelst.ContainsKey(DisplayType))
            {
                return;
            }
            Type t = TBContext.FormTypelst[DisplayType];
            if (t == null)
            {
                return;
            }
            string InPath = Application.StartupPath + @"\test";
            // The output folder is wiped and recreated below, so any test.pdf found there later
            // was written during this call.
            string OutPath = Application.StartupPath + @"\Out\QZML";
            BaseForm frm = new BaseForm();
            frm.TBContext = TBContext;
            frm.OpenNodeName = FileName;
            if (!Directory.Exists(InPath))
            {
                Directory.CreateDirectory(InPath);
            }
            if (!Directory.Exists(Application.StartupPath + @"\Out"))
            {
                Directory.CreateDirectory(Application.StartupPath + @"\Out");
            }
            if (Directory.Exists(OutPath))
            {
                Directory.Delete(OutPath, true);
            }
            if (!Directory.Exists(OutPath))
            {
                Directory.CreateDirectory(OutPath);
            }
            string PdfPath = "";
            {
                frm.FileCatalog = FileCatalog;
                // The form supplies the source PDF path for the catalog. An empty path ends the
                // method before anything is copied.
                PdfPath = frm.GetPDFPath();
            }
            if (string.IsNullOrEmpty(PdfPath))
            {
                return;
            }
            // The source is copied to a fixed input name, overwriting any earlier copy, and the
            // signer writes into OutPath.
            File.Copy(PdfPath, InPath + @"\test.pdf", true);
            PDF49 pdf = new PDF49();
            pdf.SignPdf(InPath + @"\test.pdf", OutPath);
            // Waits two seconds after starting the signer, then polls the process list.
            Thread.Sleep(2000);
            Process[] ps;

            string strMC;
            // Each pass joins every process name and main window title into one string. An
            // exception on one process replaces the whole string with its message for that pass.
            // The loop has no upper bound and exits only once none of the listed names or titles
            // appear.
            do
            {
                ps = Process.GetProcesses();
                strMC = "";
                foreach (Process processes in ps)
                {
                    try
                    {
                        strMC += processes.ProcessName;
                        strMC += processes.MainWindowTitle;
                    }
                    catch (Exception ex)
                    {
                        strMC = ex.Message;
                    }
                }
                // The extra two-second pause applies only while the client-selection window is
                // present. Other matches poll again at once.
                if (strMC.Contains("统一选择客户端"))
                {
                    Thread.Sleep(2000);
                }
            } while (strMC.Contains("KtWebTriggerSigna") || strMC.Contains("SZPDFTool") || strMC.Contains("stamp") || strMC.Contains("统一选择客户端"));
            // The signed file is saved to the project and copied into the temp path as
            // FileName.pdf only if the signer produced it.
            if (File.Exists(OutPath + "\\test.pdf"))
            {
                TBContext.ProjectFileInfo.SaveSignedPDF(FileName, FileCatalog, OutPath + "\\test.pdf", "");

                File.Copy(OutPath + "\\test.pdf", TBContext.TemplateTmpPath + FileName + ".pdf", true);
            }
            // The grid is refreshed whether or not a signed file was produced.
            ShowDataView();
        }
    }
}
