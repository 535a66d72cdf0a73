/*
 * Builds, amends and opens a bid project packed as a zipped database file. CreateProject copies a
 * template database into context.TemplatePath and fills it from a ZBFileInfo, covering the project
 * row, tender files, templates, forms, keys, the CAD tree, online materials, the technical
 * outline, the opening table and extra info. It then zips that database under the section name and
 * copies the zip to ProjectName. ImportDYFile applies a later amendment numbered dyNum to the open
 * database, tagging its rows with that number. OpenProject unpacks a project zip, checks the
 * software area, moves the database into TemplatePath as Project.<ext> and writes stored blobs out
 * to the saveData folders. GetFile, GetFilePathByFileType and the PDF getters then find files
 * under TemplateSavaPath through FileGuid or FileCatalog subfolders.
 */
using System;
using System.Linq;
using System.Text;
using TorveRex.Bizlogic.Common;
using System.IO;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Data;
using TorveRex.Bizlogic.Entities;
using System.Threading;
using Alvorio.Data;
using AlvorioWinLib.Common;
using DirectoryOpi = TorveRex.Bizlogic.Common.DirectoryOpi;
using FileOpi = TorveRex.Bizlogic.Common.FileOpi;

namespace TorveRex.Bizlogic.福建省
{
    /// <summary>
    /// 工程相关操作
    /// </summary>
    public class ProjectFileInfo : global.ProjectFileInfo
    {

        /// <summary>
        /// 组织新建工程
        /// </summary>
        /// <param name="ProjectName">工程名称</param>
        /// <param name="zbInfo">招标文件信息</param>
        public override void CreateProject(string ProjectName, global.ZBFileInfo zbInfo)
        {
            // ProjectName is the output zip path; it is deleted and overwritten near the end, once
            // the database has been filled and packed.
            context.FireDoProcess("新建工程", 20);
            context.ProjectFilePathName = ProjectName;

            // 基本信息
            m_currentProject = new ProjectInfor();
            // At this point m_currentProject holds only the number and cleaned name; it is
            // reloaded in full from the stored ProjectInfor row after packing.
            m_currentProject.GCBH = zbInfo.BiaoDuanBM;
            m_currentProject.GCMC = ComFunction.ReplaceFileName(zbInfo.BiaoDuanMC);

            // 创建工程数据库
            DirectoryOpi.TruncateDirPath(context.TemplatePath, true);
            // The working database has the fixed name Project.db3. The loop retries CopyTemplateDB
            // every 100 ms and pumps the UI message queue until the file exists, so it keeps
            // waiting for as long as the copy does not appear.
            ProjectFile = context.TemplatePath + "\\Project.db3";
            while (!File.Exists(ProjectFile))
            {
                context.CopyTemplateDB(ProjectFile);
                Thread.Sleep(100);
                Application.DoEvents();
            }

            // db and conn are passed to every GetCommonDataRow and InsertFiles call below, so all
            // inserts share this one opened connection; the finally block closes it.
            Database db = GetDataBase();

            System.Data.Common.DbConnection conn = db.CreateConnection();
            try
            {
                conn.Open();
                
                // Holds the bill-of-quantities XML read from the extracted tender; it is written
                // out only after the project zip is produced, and stays null when EcoMain.xml is
                // absent.
                byte[] ecoMainBytes = null;

                #region 1、导入招标文件
                // 1.1工程基本信息
               
                CommonDataRow cdr = GetCommonDataRow("ProjectInfor", db, conn);
                cdr["XiangMuMC"] = ComFunction.ReplaceFileName(zbInfo.XiangMuMC);
                cdr["GCBH"] = zbInfo.BiaoDuanBM;
                cdr["GCMC"] = ComFunction.ReplaceFileName(zbInfo.BiaoDuanMC);
                cdr["JSDW"] = zbInfo.JianSheDW;
                cdr["ZBDL"] = zbInfo.ZhaoBiaoDL;
                cdr["AreaName"] = zbInfo.AreaName;
                // Contains on the joined list matches any code that is a substring of it, e.g.
                // 'PTWFB' or 'PTJS', and an empty code matches as well. Branch order matters: the
                // two code checks come before the 交通 and 水利 name keywords, and the fallback copies
                // ProjectType and BiaoDuanType from the tender.
                if ("PTFWZB;PTWFB;PTJSZB".Contains(zbInfo.UseZBTempCode))
                {
                    cdr["XMType"] = "1";//项目类型
                    cdr["BiaoDuanType"] = "2";//标段类型
                }
                else if (zbInfo.UseZBTempCode == "莆田PTZFCG(综合评分)")
                {
                    cdr["XMType"] = "4";//项目类型
                    cdr["BiaoDuanType"] = "3";//标段类型
                }
                else if (zbInfo.UseZBTempName.Contains("交通"))
                {
                    cdr["XMType"] = "2";//项目类型
                    cdr["BiaoDuanType"] = "1";//标段类型
                }
                else if (zbInfo.UseZBTempName.Contains("水利"))
                {
                    cdr["XMType"] = "3";//项目类型
                    cdr["BiaoDuanType"] = "1";//标段类型
                }
                else
                {
                    cdr["XMType"] = zbInfo.ProjectType;//项目类型
                    cdr["BiaoDuanType"] = zbInfo.BiaoDuanType;//标段类型
                }
                cdr["UseZBTempCode"] = zbInfo.UseZBTempCode;
                cdr["UseZBTempName"] = zbInfo.UseZBTempName;
                // DBVersion records the basic database's BanBenHao; OpenProject later passes the
                // stored value to CheckDBVersion.
                cdr["DBVersion"] = global.BasicDB.Instance.BanBenHao;
                // IsZGYS is '1' when the template name mentions 资格预审 or 资格审查; OpenProject turns
                // this flag into context.IsNoZGYS.
                if ((zbInfo.UseZBTempName.Contains("资格预审")) || zbInfo.UseZBTempName.Contains("资格审查"))
                {
                    cdr["IsZGYS"] = "1";
                }
                else
                {
                    cdr["IsZGYS"] = "0";
                }
                // BanBenHao takes the tender's Version, which is separate from the DBVersion
                // stored above.
                cdr["BanBenHao"] = zbInfo.Version;
                cdr["UseZBFileGuid"] = zbInfo.ZBGuid;
                cdr["CreateDate"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                // TechAB is normalised: '1' stays '1', any other non-empty value becomes '0', and
                // an empty value leaves the column at its template default.
                if (zbInfo.TechAB != "")
                {
                    cdr["TechAB"] = zbInfo.TechAB == "1" ? "1" : "0";
                }
                // IsZGHS is written only when the tender supplies IsAllowZGYS.
                if (!string.IsNullOrEmpty(zbInfo.IsAllowZGYS))
                {
                    cdr["IsZGHS"] = zbInfo.IsAllowZGYS;
                }
                cdr["TechPFLX"] = zbInfo.TechPFLX;
                cdr["ZBMoBanFileName"] = zbInfo.ZBMoBanFileName;
                cdr["ZBQDFileName"] = zbInfo.ZBQDFileName;
                cdr["ZBQDPDFFileName"] = zbInfo.ZBQDPDFFileName;
                cdr["ZBDYFileName"] = zbInfo.ZBDYFileName;
                string guid = Guid.NewGuid().ToString();
                cdr["CreateGuid"] = guid;
                cdr.Insert();

                context.FireDoProcess("新建工程", 30);

                // 1.2招标文件
                DataView dvZBFile = zbInfo.GetZBFileTender();
                // Each tender file row gets FileCatalog '-1' and the tender GUID, and its content
                // path points into the extracted TmpPath/ZB folder.
                foreach (DataRowView drv in dvZBFile)
                {
                    InsertFiles(drv["FileName"].ToString(), drv["RealName"].ToString()
                        , zbInfo.TmpPath + "/ZB/" + drv["FileName"], drv["FileType"].ToString(), drv["FileLX"].ToString(), "-1", db, conn,zbInfo.ZBGuid);
                }

                // PBZB.xml and the bill XML get the fixed FileType codes 199 and 99, which
                // GetFilePathByFileType and the amendment lookup rely on. EcoMain.xml is stored
                // under the name 工程量清单.xml, and only when the extracted file exists.
                InsertFiles("PBZB.xml", "PBZB.xml",
                        zbInfo.TmpPath + "/ZB/" + "PBZB.xml",
                        "199", "0", "-1", db, conn,zbInfo.ZBGuid);

                if (File.Exists(zbInfo.TmpPath + "/ZB/" + "EcoMain.xml"))
                {
                    InsertFiles("工程量清单.xml", "工程量清单.xml",
                            zbInfo.TmpPath + "/ZB/" + "EcoMain.xml",
                            "99", "0", "-1", db, conn,zbInfo.ZBGuid);

                    ecoMainBytes = File.ReadAllBytes(zbInfo.TmpPath + "/ZB/" + "EcoMain.xml");
                }

                //2019-09-11交通部重新修改标准投标文本，存在多个文本重复的问题。
                // 1.3招标文件模板 并导出到固定目录
                dvZBFile = zbInfo.GetTBFileTender();
                // The 'other' view holds the alternative text files that a DisplayType 10 row
                // stands for. When that view is empty, DisplayType 10 rows are skipped both here
                // and in the form loop below.
                DataView dvZBFileOther = zbInfo.GetTBFileTenderOther();
                foreach (DataRowView drv in dvZBFile)
                {
                    //2019-09-11交通部重新修改标准投标文本，存在多个文本重复的问题。
                    if (drv["DisplayType"].ToString() == "10" && dvZBFileOther.Count == 0)
                    {
                        continue;
                    }
                    byte[] bytes = null;
                    // DisplayType 3 rows are inserted without content; every other type carries
                    // its BinFile blob.
                    if (drv["DisplayType"].ToString() != "3")
                    {
                        bytes = drv["BinFile"] as byte[];
                    }
                    InsertFiles(drv["FileName"].ToString(), drv["RealName"].ToString(), bytes
                        , "0", drv["FileLX"].ToString(), drv["FileCatalog"].ToString(), db, conn);
                }
 
                // Alternative files are stored with FileLX '0' under their own FileCatalog.
                foreach (DataRowView drv in dvZBFileOther)
                {
                    byte[] bytes = null;
                    bytes = drv["BinFile"] as byte[];
                    InsertFiles(drv["FileName"].ToString(), drv["RealName"].ToString(), bytes
                    , "0", "0", drv["FileCatalog"].ToString(), db, conn);
                }

                context.FireDoProcess("新建工程", 40);


                // 1.4填写材料
                dvZBFile = zbInfo.GetTBFileTender();

                // Applies the same DisplayType 10 skip as the file loop, which keeps TBFileForm in
                // step with the TBFiles rows inserted above.
                foreach (DataRowView drv in dvZBFile)
                {
                    if (drv["DisplayType"].ToString() == "10" && dvZBFileOther.Count == 0)
                    {
                        continue;
                    }
                    // FileName here receives RealName, so TBFileForm.FileName lines up with
                    // TBFiles.RealName; OpenProject's library check depends on that match.
                    cdr = GetCommonDataRow("TBFileForm", db, conn);
                    cdr["FileName"] = drv["RealName"];
                    cdr["FileLX"] = drv["FileLx"];
                    cdr["FileCatalog"] = drv["FileCatalog"];
                    cdr["DisplayType"] = drv["DisplayType"];
                    cdr["IsNeedQianZhang"] = drv["IsNeedQianZhang"];
                    cdr.Insert();
                }
                // Tags every tender-supplied row (non-zero FileType) of the original issue
                // (ZBDYTimes 0) with the tender GUID. GetFile uses that GUID as a subfolder name
                // under TemplateSavaPath.
                ExecuteNonQuery("update TBFiles set FileGuid='" + zbInfo.ZBGuid + "' where ZBDYTimes=0 and FileType<>0");

                context.FireDoProcess("新建工程", 50);

                // 1.5 招标人公钥
                ExecuteNonQuery(" alter table ZBRPubKey add column ZBRCAType Note ");

                cdr = GetCommonDataRow("ZBRPubKey", db, conn);
                // With JiaMi level 2 or higher, an empty encryption key aborts creation with a
                // certificate error. At lower levels an empty string goes on to FromBase64String,
                // which returns an empty array; null makes that call throw.
                if (global.BasicDB.Instance.JiaMi >= 2 && string.IsNullOrEmpty(zbInfo.ZBREncryptPublicKey))
                {
                    throw new Exception("您使用的招标文件加密证书有误，请联系代理！");
                }
                cdr["ZBREncryptPubKey"] = Convert.FromBase64String(zbInfo.ZBREncryptPublicKey);
                cdr["ZBRPubKey"] = Convert.FromBase64String(zbInfo.ZBRPublicKey);
                cdr["ZBRQianMingBase64"] = Convert.FromBase64String(zbInfo.ZBRQianMingBase64);
                string strZbrPubKeyType = "";
                // ZBRCAType is stored as an empty string when the tender has none.
                if (!string.IsNullOrEmpty(zbInfo.ZBRCAType))
                {
                    strZbrPubKeyType = zbInfo.ZBRCAType.ToString();
                }
                cdr["ZBRCAType"] = strZbrPubKeyType;

                cdr.Insert();

                context.FireDoProcess("新建工程", 60);

                #endregion

                #region 2、导入Cad/网上会员资料/技术文件/开标一览表及其他等

                // 2.1cad
                XmlNode nodCad = zbInfo.GetZBFileCAD();
                // The CAD tree is rebuilt from scratch. Each top-level XML node becomes a depth-1
                // folder row, and each of its children a depth-2 file row whose Realxh is the
                // parent Xh, a dot and NO; e.g. Xh '2' and NO '3' give '2.3'.
                ExecuteNonQuery("delete from CADFile");
                foreach (XmlNode nod in nodCad.ChildNodes)
                {
                    cdr = GetCommonDataRow("CADFile", "RealName", db, conn);
                    cdr["RealName"] = nod.Attributes["MuLuName"].Value;
                    cdr["NodeDepth"] = "1";
                    cdr["IsDaoRu"] = "0";
                    cdr["MotherXh"] = nod.Attributes["Xh"].Value;
                    cdr["Realxh"] = nod.Attributes["Xh"].Value;
                    cdr["ZBDYTimes"] = 0;
                    cdr.Insert();

                    foreach (XmlNode nodFile in nod.ChildNodes)
                    {
                        cdr = GetCommonDataRow("CADFile", "RealName", db, conn);
                        cdr["RealName"] = nodFile.Attributes["CADTenderName"].Value;
                        cdr["FileName"] = nodFile.Attributes["CADFileName"].Value;
                        cdr["NodeDepth"] = "2";
                        cdr["IsDaoRu"] = "1";
                        cdr["MotherXh"] = nod.Attributes["Xh"].Value;
                        cdr["Realxh"] = nod.Attributes["Xh"].Value + "." + nodFile.Attributes["NO"].Value;
                        cdr["ZBDYTimes"] = 0;
                        // CADFileLx '9' marks a link entry (IsUrl '1') that carries no content.
                        // Other entries load the file from TmpPath/ZB when it exists and store
                        // null otherwise.
                        cdr["IsUrl"] = nodFile.Attributes["CADFileLx"].Value == "9" ? "1" : "0";
                        if (cdr["IsUrl"] == "0")
                        {
                            byte[] cadBytes = null;
                            if (File.Exists(zbInfo.TmpPath + "/ZB/" + nodFile.Attributes["CADTenderName"].Value))
                            {
                                cadBytes = File.ReadAllBytes(zbInfo.TmpPath + "/ZB/" + nodFile.Attributes["CADTenderName"].Value);
                            }
                            cdr["BinFile"] = cadBytes;
                        }
                        cdr.Insert();
                    }
                }
                context.FireDoProcess("新建工程", 70);

                // 2.2网上会员资料
                XmlNode nodNetFile = zbInfo.GetNetFile();

                // Online member materials form a two-level list: categories are stored at Depth 1
                // with their NetType, and items at Depth 2 with their Remark.
                foreach (XmlNode nod in nodNetFile.ChildNodes)
                {
                    cdr = cdr = GetCommonDataRow("NetZiLiao", "CLMC", db, conn);
                    cdr["CLMC"] = nod.Attributes["ZLMC"].Value;
                    cdr["CLBM"] = nod.Attributes["ZLLX"].Value;
                    cdr["Depth"] = "1";
                    cdr["NetType"] = nod.Attributes["NetType"].Value;
                    cdr["BeiZhu"] = "";
                    cdr.Insert();
                    foreach (XmlNode nodFile in nod.ChildNodes)
                    {
                        cdr = GetCommonDataRow("NetZiLiao", "CLMC", db, conn);
                        cdr["CLMC"] = nodFile.Attributes["ZLMC"].Value;
                        cdr["CLBM"] = nodFile.Attributes["ZLLX"].Value;
                        cdr["Depth"] = "2";
                        cdr["BeiZhu"] = nodFile.Attributes["Remark"].Value;
                        cdr.Insert();
                    }
                }
                context.FireDoProcess("新建工程", 80);

                // 2.3技术文件
                dvZBFile = zbInfo.GetTBFileTender();
                // The outline title comes from the first template row of DisplayType 1, 17 or 37;
                // without one, the root node falls back to 施工组织设计.
                dvZBFile.RowFilter = "DisplayType =\'1\' or DisplayType =\'17\' or DisplayType =\'37\'";
                string projectName = "施工组织设计";
                if (dvZBFile.Count > 0)
                {
                    projectName = dvZBFile[0]["RealName"].ToString();
                }

                // Builds the fixed technical outline. A root node (NodeType 0, depth 0) is
                // followed by the depth-1 sections 编制说明 and 正文内容, the scoring items as depth-2
                // children, then 其他内容 and 附件部分 (FileType 2). Each node gets a new GUID bookmark
                // and IsZBHave '1', which ImportDYFile uses to keep tender-defined nodes.
                cdr = GetCommonDataRow("TechTreeList", "BookMark", db, conn);
                cdr["NodeName"] = projectName;
                cdr["NodeType"] = "0";
                cdr["NodeDepth"] = "0";
                cdr["BookMark"] = System.Guid.NewGuid().ToString();
                cdr["FileType"] = "1";
                cdr["NodePage"] = "0";
                cdr["IsZBHave"] = "1";
                cdr.Insert();

                cdr = GetCommonDataRow("TechTreeList", "BookMark", db, conn);
                cdr["NodeName"] = "编制说明";
                cdr["NodeType"] = "1";
                cdr["NodeDepth"] = "1";
                cdr["BookMark"] = System.Guid.NewGuid().ToString();
                cdr["FileType"] = "1";
                cdr["NodePage"] = "0";
                cdr["IsZBHave"] = "1";
                cdr.Insert();

                cdr = GetCommonDataRow("TechTreeList", "BookMark", db, conn);
                cdr["NodeName"] = "正文内容";
                cdr["NodeType"] = "2";
                cdr["NodeDepth"] = "1";
                cdr["BookMark"] = System.Guid.NewGuid().ToString();
                cdr["FileType"] = "1";
                cdr["NodePage"] = "0";
                cdr["IsZBHave"] = "1";
                cdr.Insert();

                DataView dv = zbInfo.GetTechPS();
                // This query depends on TBFileForm having been filled in step 1.4. Scoring items
                // are narrowed to those whose MapUrl contains the technical form's FileCatalog,
                // and an empty result keeps all items.
                string strFileCatalog = ExecuteToString("select FileCatalog from TBFileForm where DisplayType in (1,17)");
                if (!string.IsNullOrEmpty(strFileCatalog))
                {
                    dv.RowFilter = "MapUrl like '%" + strFileCatalog + "%'";
                }
                foreach (DataRowView drv in dv)
                {
                    cdr = GetCommonDataRow("TechTreeList", "BookMark", db, conn);
                    cdr["NodeName"] = drv["PSYS"];
                    cdr["NodeType"] = "2";
                    cdr["NodeDepth"] = "2";
                    cdr["BookMark"] = System.Guid.NewGuid().ToString();
                    cdr["FileType"] = "1";
                    cdr["NodePage"] = "0";
                    cdr["IsZBHave"] = "1";
                    cdr.Insert();
                }

                cdr = GetCommonDataRow("TechTreeList", "BookMark", db, conn);
                cdr["NodeName"] = "其他内容";
                cdr["NodeType"] = "3";
                cdr["NodeDepth"] = "1";
                cdr["BookMark"] = System.Guid.NewGuid().ToString();
                cdr["FileType"] = "1";
                cdr["NodePage"] = "0";
                cdr["IsZBHave"] = "1";
                cdr.Insert();

                cdr = GetCommonDataRow("TechTreeList", "BookMark", db, conn);
                cdr["NodeName"] = "附件部分";
                cdr["NodeType"] = "4";
                cdr["NodeDepth"] = "1";
                cdr["BookMark"] = System.Guid.NewGuid().ToString();
                cdr["FileType"] = "2";
                cdr["NodePage"] = "0";
                cdr["IsZBHave"] = "1";
                cdr.Insert();
                context.FireDoProcess("新建工程", 85);

                // 2.4开标一览表及其他
                XmlNode nodExcel = zbInfo.GetKBInfo();
                // The opening summary table is cleared and refilled only when the tender provides
                // one; otherwise the template's rows stay.
                if (nodExcel != null)
                {
                    ExecuteNonQuery("delete from TBYiLanBiao");
                    foreach (XmlNode nod in nodExcel.ChildNodes)
                    {
                        cdr = GetCommonDataRow("TBYiLanBiao", db, conn);
                        cdr["MC"] = nod.Attributes["MC"].Value;
                        cdr["DW"] = nod.Attributes["DW"].Value;
                        cdr["Type"] = nod.Attributes["Type"].Value;
                        cdr["AttributeBeiZhu"] = nod.Attributes["AttributeBeiZhu"].Value;
                        cdr.Insert();
                    }
                }

                // Each extra key/value pair from the tender is stored in ProjectInforEx through
                // SaveProjectExInfor.
                dv = zbInfo.GetZBExInfo();
                foreach (DataRowView drv in dv)
                {
                    SaveProjectExInfor(drv["KeyName"].ToString(), drv["Value"].ToString());
                }

                #endregion

                #region 发行项目文件

                // The filled database is copied to a file named after the section and zipped on
                // its own, using the same key string that OpenProject passes to UnZipFile.
                // Project.db3 itself stays in TemplatePath as the working database.
                context.FileOpi.Copy(context.TemplatePath + "\\Project.db3", context.TemplatePath + "\\" + zbInfo.BiaoDuanMC + ".db3", false);

                context.ZipFile.MakeZipFile(context.TemplatePath + "\\", new string[] { context.TemplatePath + "\\" + zbInfo.BiaoDuanMC + ".db3" },
                     context.TemplatePath + "\\tmp.zip", 6, "AlvorioTB", "");

                context.FireDoProcess("新建工程", 90);

                // Any existing file at ProjectName is removed before the zip is copied there; the
                // temporary zip and the section-named copy are then deleted.
                FileOpi.Delete(ProjectName);
                context.FileOpi.Copy(context.TemplatePath + "\\tmp.zip", ProjectName, false);
                FileOpi.Delete(context.TemplatePath + "\\tmp.zip");
                FileOpi.Delete(context.TemplatePath + "\\" + zbInfo.BiaoDuanMC + ".db3");
                // Re-reads ProjectInfor row ID 1 through the typed wrapper, so m_currentProject
                // carries every stored column and not just the two set at the start.
                global.ProjectDB2<ProjectInfor> db2 = new global.ProjectDB2<ProjectInfor>(ProjectFile);
                CommonDataRow2<ProjectInfor> ent = db2.GetCommonDataRow("ProjectInfor", new DataField("ID", typeof(string), 1));
                ((CommonDataRow)ent).Init();
                m_currentProject = ent.POCO_Entity;
                // The project is recorded in the recent-files list under its number, and the
                // tender info is closed afterwards, so zbInfo cannot be used once this method
                // returns.
                context.BasicDB.RecordOpenProjectInfo(m_currentProject.GCBH, ProjectName);
                zbInfo.Close();

                //导出清单Xml
                if (ecoMainBytes != null && ecoMainBytes.Length > 0)
                {
                    // The bill XML is exported as 招标工程量清单.xml only when EcoMain.xml existed and
                    // was non-empty.
                    File.WriteAllBytes(context.TemplatePath + "\\招标工程量清单.xml", ecoMainBytes);
                }
                context.CanExpQD = true;

                #endregion
                context.FireDoProcess("就绪", 100);

            }
            catch (Exception err)
            {
                throw err;
            }
            finally
            {
                // The connection is closed on success and failure alike; files already created in
                // TemplatePath are left in place either way.
                conn.Close();
            }
        }

        /// <summary>
        /// Applies amendment number dyNum to the open project. Unlike CreateProject, it uses the
        /// overloads without db/conn and passes dyNum to InsertFiles. tbFileChgInfo lists, for each
        /// template file, whether it changed (NeedChange) and how (ChangeDesc), and these entries
        /// drive which stored data is cleared and re-inserted.
        /// </summary>
        public override void ImportDYFile(global.ZBFileInfo dyFileInfo, int dyNum, DataTable tbFileChgInfo)
        {
            CommonDataRow cdr = null;

            #region 基本信息
            // 基本信息
            cdr = GetCommonDataRow("ProjectInfor");
            // Loads the existing ProjectInfor row with ID 1 and updates it in place instead of
            // inserting a new one.
            cdr.R_KeyField.FieldValue = 1;
            cdr.Init();

            cdr["XiangMuMC"] = ComFunction.ReplaceFileName(dyFileInfo.XiangMuMC);
            cdr["GCBH"] = dyFileInfo.BiaoDuanBM;
            cdr["GCMC"] = ComFunction.ReplaceFileName(dyFileInfo.BiaoDuanMC);
            cdr["JSDW"] = dyFileInfo.JianSheDW;
            cdr["ZBDL"] = dyFileInfo.ZhaoBiaoDL;

            // Uses the same type classification as CreateProject, with the branches in the same
            // order.
            if ("PTFWZB;PTWFB;PTJSZB".Contains(dyFileInfo.UseZBTempCode))
            {
                cdr["XMType"] = "1";//项目类型
                cdr["BiaoDuanType"] = "2";//标段类型
            }else if(dyFileInfo.UseZBTempCode == "莆田PTZFCG(综合评分)")
            {
                cdr["XMType"] = "4";//项目类型
                cdr["BiaoDuanType"] = "3";//标段类型
            }
            else if (dyFileInfo.UseZBTempName.Contains("交通"))
            {
                cdr["XMType"] = "2";//项目类型
                cdr["BiaoDuanType"] = "1";//标段类型
            }
            else if (dyFileInfo.UseZBTempName.Contains("水利"))
            {
                cdr["XMType"] = "3";//项目类型
                cdr["BiaoDuanType"] = "1";//标段类型
            }
            else
            {
                cdr["XMType"] = dyFileInfo.ProjectType;//项目类型
                cdr["BiaoDuanType"] = dyFileInfo.BiaoDuanType;//标段类型
            }


            cdr["AreaName"] = dyFileInfo.AreaName;
            if ((dyFileInfo.UseZBTempName.Contains("资格预审")) || dyFileInfo.UseZBTempName.Contains("资格审查"))
            {
                cdr["IsZGYS"] = "1";
            }
            else
            {
                cdr["IsZGYS"] = "0";
            }
            cdr["BanBenHao"] = dyFileInfo.Version;
            cdr["UseZBFileGuid"] = dyFileInfo.ZBGuid;
            cdr["CreateDate"] = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
            // Unlike CreateProject, TechAB is copied as given rather than normalised to '1' or
            // '0'.
            if (dyFileInfo.TechAB != "")
            {
                cdr["TechAB"] = dyFileInfo.TechAB;
            }
            if (!string.IsNullOrEmpty(dyFileInfo.IsAllowZGYS))
            {
                cdr["IsZGHS"] = dyFileInfo.IsAllowZGYS;
            }
            cdr["TechPFLX"] = dyFileInfo.TechPFLX;
            cdr["ZBMoBanFileName"] = dyFileInfo.ZBMoBanFileName;
            cdr["ZBQDFileName"] = dyFileInfo.ZBQDFileName;
            cdr["ZBQDPDFFileName"] = dyFileInfo.ZBQDPDFFileName;
            cdr["ZBDYFileName"] = dyFileInfo.ZBDYFileName;
            cdr.Update();


            #endregion

            #region 招标文件
            // 1.2招标文件
            DataView dvZBFile = dyFileInfo.GetZBFileTender();
            byte[] bytes = null;
            // Tender files, PBZB.xml and the bill XML are inserted for this amendment with dyNum.
            // The bill XML is passed without the existence check that CreateProject performs.
            foreach (DataRowView drv in dvZBFile)
            {
                InsertFiles(drv["FileName"].ToString(), drv["RealName"].ToString()
                    , dyFileInfo.TmpPath + "/ZB/" + drv["FileName"], drv["FileType"].ToString(), drv["FileLX"].ToString(), "-1", dyFileInfo.ZBGuid, dyNum);
            }

            InsertFiles("PBZB.xml", "PBZB.xml",
                    dyFileInfo.TmpPath + "/ZB/" + "PBZB.xml",
                    "199", "0", "-1", dyFileInfo.ZBGuid, dyNum);

            InsertFiles("工程量清单.xml", "工程量清单.xml",
                    dyFileInfo.TmpPath + "/ZB/" + "EcoMain.xml",
                    "99", "0", "-1", dyFileInfo.ZBGuid, dyNum);

            context.FireDoProcess("更新基本信息", 20);

            // 1.3招标文件模板

            DataView dvChgInfo = new DataView(tbFileChgInfo);
            // Only entries flagged NeedChange are processed; unchanged template files keep their
            // stored copies and derived data.
            dvChgInfo.RowFilter = "NeedChange=true";


            // First pass: remove each changed file's stored copy, then clear data derived from it
            // according to DisplayType. Type 1 resets the technical document; types 3 and 12 drop
            // file types 330, 105 and 108 (drawings); type 4 blanks the bid prices and parameters
            // in the goods list; type 11 empties the matching '<name>库' library folder.
            foreach (DataRowView drv in dvChgInfo)
            {
                DeleteFiles(drv["RealName"].ToString(), drv["FileCatalog"].ToString());


                if (drv["DisplayType"].ToString() == "1")
                {
                    ExecuteNonQuery("delete from TechPDFFile");
                    ExecuteNonQuery("update TechTreeList set FileName=null, NodePage=0");
                    // Outline nodes with IsZBHave 1, the tender-defined ones, survive; only nodes
                    // added in the project are removed, and file links and page numbers are reset.
                    ExecuteNonQuery("delete from TechTreeList where isZBHave<>1");
                    ExecuteNonQuery("delete from TechTreeList1");
                    //清空目录导出模板文件夹
                    DirectoryOpi.TruncateDirPath(context.TemplateSavaPath + "\\Tech", false);
                }
                else if (drv["DisplayType"].ToString() == "3" || drv["DisplayType"].ToString() == "12")
                {
                    DeleteFilesByFileType("FileType=330");
                    DeleteFilesByFileType("FileType=105");
                    DeleteFilesByFileType("FileType=108");//图纸
                }
                else if (drv["DisplayType"].ToString() == "4")
                {
                    ExecuteNonQuery("update EconHWQingDanCS set DanJia = '',TBTotal='',ZZShName ='',PinPai ='',ChanDi ='',TBCanShu=''");
                }
                else if (drv["DisplayType"].ToString() == "11")//库
                {
                    DirectoryOpi.TruncateDirPath(context.TemplateSavaPath + drv["RealName"].ToString() + "库", false);
                }
            }


            dvZBFile = dyFileInfo.GetTBFileTender();

            // Second pass: re-inserts the new version of every changed file not marked 删除,
            // matching template rows by RealName and DisplayType.
            dvChgInfo.RowFilter = "NeedChange=true and ChangeDesc<>'删除'";
            for (int i = 0; i < dvChgInfo.Count; i++)
            {
                dvZBFile.RowFilter = "RealName='" + dvChgInfo[i]["RealName"] + "' and DisplayType='" + dvChgInfo[i]["DisplayType"] + "'";
                bytes = null;
                string FileLx = "0";
                string FileCatalog = "";
                string FileName = "";
                string RealName = "";
                // When the template has the row, its BinFile, FileLX, FileCatalog and names are
                // used; otherwise an empty file is inserted under the change entry's name and
                // catalog, with FileLx '0'.
                if (dvZBFile.Count > 0)
                {
                    if (dvZBFile[0]["DisplayType"].ToString() == "3")
                    {
                        bytes = new byte[0];
                    }
                    else
                    {
                        bytes = dvZBFile[0]["BinFile"] as byte[];
                    }
                    bytes = dvZBFile[0]["BinFile"] as byte[];
                    FileLx = dvZBFile[0]["FileLX"].ToString();
                    FileCatalog = dvZBFile[0]["FileCatalog"].ToString();
                    FileName = dvZBFile[0]["FileName"].ToString();
                    RealName = dvZBFile[0]["RealName"].ToString();
                }
                else
                {
                    // The filter is narrowed to this RealName so its catalog can be read at index
                    // 0, then restored. Index i remains valid only because the restored filter
                    // yields the same rows in the same order.
                    bytes = System.Text.Encoding.Default.GetBytes("");
                    dvChgInfo.RowFilter = "NeedChange=true and ChangeDesc<>'删除' and RealName='" + dvChgInfo[i]["RealName"] + "'";
                    FileCatalog = dvChgInfo[0]["FileCatalog"].ToString();
                    FileName = dvChgInfo[0]["RealName"].ToString();
                    RealName = dvChgInfo[0]["RealName"].ToString();
                    dvChgInfo.RowFilter = "NeedChange=true and ChangeDesc<>'删除'";
                }

                InsertFiles(FileName, RealName, bytes
                    , "0", FileLx, FileCatalog, "");
            }

            context.FireDoProcess("更新投标材料", 40);

            // 1.4填写材料
            dvZBFile = dyFileInfo.GetTBFileTender();
            DataView dvZBFileOther = dyFileInfo.GetTBFileTenderOther();
            // TBFileForm is rebuilt completely from the new template list. Unlike CreateProject,
            // DisplayType 10 rows are always kept in the form, and each one first inserts every
            // alternative file under its own catalog, with names cleaned by ReplaceFileName.
            ExecuteNonQuery("delete from TBFileForm");
            foreach (DataRowView drv in dvZBFile)
            {
                //2019-09-11交通部重新修改标准投标文本，存在多个文本重复的问题。
                if (drv["DisplayType"].ToString() == "10")
                {
                    foreach (DataRowView drv1 in dvZBFileOther)
                    {
                        bytes = null;
                        bytes = drv1["BinFile"] as byte[];
                        InsertFiles(drv1["FileName"].ToString(), ComFunction.ReplaceFileName(drv1["RealName"].ToString()), bytes
                        , "0", "0", drv["FileCatalog"].ToString(), "");
                    }
                }

                cdr = GetCommonDataRow("TBFileForm");
                cdr["FileName"] = drv["RealName"];
                cdr["FileLX"] = drv["FileLx"];
                cdr["FileCatalog"] = drv["FileCatalog"];
                cdr["DisplayType"] = drv["DisplayType"];
                cdr["IsNeedQianZhang"] = drv["IsNeedQianZhang"];
                cdr.Insert();
            }

            string sql = "select RealName from TBFiles where FileCatalog not in (select FileCatalog from TBFileForm) and FileType=0";
            ExecuteDataView(sql);

            // Tags this amendment's rows with its tender GUID; unlike CreateProject, rows of every
            // FileType are included.
            sql = "update TBFiles set FileGuid='" + dyFileInfo.ZBGuid + "' where ZBDYTimes=" + dyNum;
            ExecuteNonQuery(sql);
            context.FireDoProcess("更新投标所需材料", 50);

            // 1.5 招标人公钥
            ExecuteNonQuery("delete from ZBRPubKey");
            // The key table holds a single replaced row. There is no JiaMi check here, so an empty
            // encryption key is stored as an empty array.
            cdr = GetCommonDataRow("ZBRPubKey");
            cdr["ZBREncryptPubKey"] = Convert.FromBase64String(dyFileInfo.ZBREncryptPublicKey);
            cdr["ZBRPubKey"] = Convert.FromBase64String(dyFileInfo.ZBRPublicKey);
            cdr["ZBRQianMingBase64"] = Convert.FromBase64String(dyFileInfo.ZBRQianMingBase64);
            string strZbrPubKeyType = "";
            if (!string.IsNullOrEmpty(dyFileInfo.ZBRCAType))
            {
                strZbrPubKeyType = dyFileInfo.ZBRCAType.ToString();
            }
            cdr["ZBRCAType"] = strZbrPubKeyType;
            cdr.Insert();

            context.FireDoProcess("更新招标人公钥", 60);

            #endregion

            #region 重要的CAD文件、网上会员资料

            // 更新重要CAD
            XmlNode nodCad = dyFileInfo.GetZBFileCAD();
            // Only this amendment's CAD rows are deleted, so entries from earlier issues remain;
            // the rebuilt rows carry ZBDYTimes dyNum.
            context.ProjectFileInfo.ExecuteNonQuery("delete from CADFile where ZBDYTimes=" + dyNum);
            foreach (XmlNode nod in nodCad.ChildNodes)
            {
                cdr = GetCommonDataRow("CADFile", "RealName");
                cdr["RealName"] = nod.Attributes["MuLuName"].Value;
                cdr["NodeDepth"] = "1";
                cdr["IsDaoRu"] = "0";
                cdr["MotherXh"] = nod.Attributes["Xh"].Value;
                cdr["Realxh"] = nod.Attributes["Xh"].Value;
                cdr["ZBDYTimes"] = dyNum;
                cdr.Insert();

                foreach (XmlNode nodFile in nod.ChildNodes)
                {
                    cdr = GetCommonDataRow("CADFile", "RealName");
                    cdr["RealName"] = nodFile.Attributes["CADTenderName"].Value;
                    cdr["FileName"] = nodFile.Attributes["CADFileName"].Value;
                    cdr["NodeDepth"] = "2";
                    cdr["IsDaoRu"] = "1";
                    cdr["MotherXh"] = nod.Attributes["Xh"].Value;
                    cdr["Realxh"] = nod.Attributes["Xh"].Value + "." + nodFile.Attributes["NO"].Value;
                    cdr["IsUrl"] = nodFile.Attributes["CADFileLx"].Value == "9" ? "1" : "0";
                    if (cdr["IsUrl"] == "0")
                    {
                        byte[] cadBytes = null;
                        if (File.Exists(dyFileInfo.TmpPath + "/ZB/" + nodFile.Attributes["CADTenderName"].Value))
                        {
                            cadBytes = File.ReadAllBytes(dyFileInfo.TmpPath + "/ZB/" + nodFile.Attributes["CADTenderName"].Value);
                        }
                        cdr["BinFile"] = cadBytes;
                    }
                    cdr["ZBDYTimes"] = dyNum;
                    cdr.Insert();
                }
            }
            context.FireDoProcess("更新CAD", 70);

            // 更新网上会员资料
            XmlNode nodNetFile = dyFileInfo.GetNetFile();
            // Online materials carry no amendment number, so the whole table is replaced.
            ExecuteNonQuery("delete from NetZiLiao");
            foreach (XmlNode nod in nodNetFile.ChildNodes)
            {
                cdr = GetCommonDataRow("NetZiLiao", "CLMC");
                cdr["CLMC"] = nod.Attributes["ZLMC"].Value;
                cdr["CLBM"] = nod.Attributes["ZLLX"].Value;
                cdr["Depth"] = "1";
                cdr["NetType"] = nod.Attributes["NetType"].Value;
                cdr["BeiZhu"] = "";
                cdr.Insert();
                foreach (XmlNode nodFile in nod.ChildNodes)
                {
                    cdr = GetCommonDataRow("NetZiLiao", "CLMC");
                    cdr["CLMC"] = nodFile.Attributes["ZLMC"].Value;
                    cdr["CLBM"] = nodFile.Attributes["ZLLX"].Value;
                    cdr["Depth"] = "2";
                    cdr["BeiZhu"] = nodFile.Attributes["Remark"].Value;
                    cdr.Insert();
                }
            }
            context.FireDoProcess("更新网上会员资料", 80);

            #endregion

            # region 重新生成技术文件tabel

            // 重新生成技术文件tabel
            if (tbFileChgInfo.Select("DisplayType in (1,17) and ChangeDesc='修改'").Length > 0)
            {
                // Runs only when a technical template (DisplayType 1 or 17) is marked 修改. It
                // replaces just the depth-2 scoring items under 正文内容 and keeps the fixed outline
                // nodes.
                ExecuteNonQuery("delete from TechTreeList where NodeType=2 and NodeDepth=2");
                dvZBFile = dyFileInfo.GetTechPS();
                string strFileCatalog = ExecuteToString("select FileCatalog from TBFileForm where DisplayType in (1,17)");
                if (!string.IsNullOrEmpty(strFileCatalog))
                {
                    dvZBFile.RowFilter = "MapUrl like '%" + strFileCatalog + "%'";
                }
                foreach (DataRowView drv in dvZBFile)
                {
                    cdr = GetCommonDataRow("TechTreeList");
                    cdr["NodeName"] = drv["Psys"];
                    cdr["NodeType"] = "2";
                    cdr["NodeDepth"] = "2";
                    cdr["BookMark"] = System.Guid.NewGuid().ToString();
                    cdr["FileType"] = "1";
                    cdr["NodePage"] = "0";
                    cdr["IsZBHave"] = "1";
                    cdr.Insert();
                }
            }
            #endregion

            # region 开标一览表

            // 开标一览表
            XmlNode nodExcel = dyFileInfo.GetKBInfo();
            // Filled-in values are read before the table is cleared and then copied back onto
            // rebuilt rows with an identical MC, so a bidder's entries survive when an item name
            // is unchanged. Renamed items start empty, and the table ends up empty if the
            // amendment has none.
            DataView dvOld = ExecuteDataView("SELECT MC,Value from TBYiLanBiao");
            ExecuteNonQuery("delete from TBYiLanBiao");
            if (nodExcel != null)
            {
                foreach (XmlNode nod in nodExcel.ChildNodes)
                {
                    cdr = new CommonDataRow("TBYiLanBiao", "ID", true, ProjectFile, "AlvorioBZBTB", Alvorio.Data.ProviderType.Jet4_0,null,null);
                    cdr["MC"] = nod.Attributes["MC"].Value;
                    cdr["DW"] = nod.Attributes["DW"].Value;
                    cdr["Type"] = nod.Attributes["Type"].Value;
                    cdr["AttributeBeiZhu"] = nod.Attributes["AttributeBeiZhu"].Value;
                    cdr.Insert();
                    // If several old rows share an MC, the first row's value is the one used.
                    dvOld.RowFilter = ("MC ='" + cdr["MC"] + "'");
                    if (dvOld.Count > 0)
                    {
                        ExecuteNonQuery("update TBYiLanBiao set [value]='" + Convert.ToString(dvOld[0]["Value"]).Replace("'", "''") + "' where MC='" + Convert.ToString(cdr["MC"]).Replace("'", "''") + "' ");
                    }
                }
            }

            #endregion
            # region 校验ZBRCAType
            // Takes the previous issue number as the highest ZBDYTimes minus one; e.g. with
            // amendment 2 stored, the PBZB.xml at ZBDYTimes 1 is used. That row's FileGuid locates
            // the earlier PBZB.xml, which is reloaded so the extra keys it introduced can be
            // removed from ProjectInforEx.
            int dyTimes = ExecuteToInt("select max(ZBDYTimes) from TBFiles") - 1;
            string ZBFileGuid = context.ProjectFileInfo.ExecuteToString("select FileGuid from TBFiles where FileName=\'PBZB.xml\' and  ZBDYTimes =" + dyTimes);
            string strPBZB = context.TemplateSavaPath + ZBFileGuid + "\\" + "PBZB.xml";
            global.ZBFileInfo zbInfo = global.ZBFileInfo.CreateFormPBZB(context, strPBZB);

            DataView dvExInfo = zbInfo.GetZBExInfo();
            if (dvExInfo.Count > 0)
            {
                foreach (DataRowView drv in dvExInfo)
                {
                    ExecuteNonQuery("Delete From ProjectInforEx where KeyName =\'" + drv["KeyName"].ToString().Replace("'", "''") + "\'");
                }
            }
            #endregion
            #region 更新附加信息（ProjectInforEx）
            // New extra keys are saved after the old ones were deleted, so keys the amendment
            // drops disappear and repeated keys take the new value.
            DataView dvEX = dyFileInfo.GetZBExInfo();
            foreach (DataRowView drv in dvEX)
            {
                SaveProjectExInfor(drv["KeyName"].ToString(), drv["Value"].ToString());
            }

            #endregion
            #region 销毁
            // Closes the amendment file info; dyFileInfo cannot be used after this method returns.
            dyFileInfo.Close();

            #endregion
        }

        /// <summary>
        /// Opens a project zip. It returns false only when the software area check fails; other
        /// failures are thrown, and FireProcessEnd runs in every case. On success, TemplatePath
        /// holds the working database as Project.&lt;ext&gt; with its files under saveData, and the
        /// context flags are set.
        /// </summary>
        public override bool OpenProject(string FileName)
        {
            try
            {
                context.FireInitProcessBar("打开工程", 0, 100);
                context.ProjectFilePathName = FileName;
                string saveDatapath = context.FileTmpPath;

                DirectoryOpi.TruncateDirPath(saveDatapath, true);//清空文件夹

                try
                {
                    // Any unzip failure is rethrown as a damaged-file error, with the original
                    // exception kept as the inner exception.
                    context.ZipFile.UnZipFile(FileName, saveDatapath, "AlvorioTB");
                }
                catch (Exception err)
                {
                    throw new Exception("文件已经损坏!", err);
                }


                string zipFileName = "";

                // Sorts the extracted top-level files: a path containing '.zip' after its first
                // character marks the saved-data archive, and a .db3 or .accdb file is the
                // database. With several matches, the last one enumerated wins.
                string[] files = Directory.GetFiles(saveDatapath);
                foreach (string file in files)
                {
                    int n = file.ToLower().IndexOf(".zip");
                    if (n > 0)
                    {
                        zipFileName = file;
                    }
                    else if (file.ToLower().EndsWith(".db3"))
                    {
                        ProjectFile = file;
                    }
                    else if (file.ToLower().EndsWith(".accdb"))
                    {
                        ProjectFile = file;
                    }

                }
                // ProjectInfor is read through a GUID-named copy of the database. Replace
                // substitutes every occurrence of the name in the path, including directory parts
                // that contain it.
                if (System.IO.File.Exists(ProjectFile))
                {
                    string name = System.IO.Path.GetFileNameWithoutExtension(ProjectFile);
                    string newName = ProjectFile.Replace(name, Guid.NewGuid().ToString());
                    System.IO.File.Copy(ProjectFile, newName);
                    ProjectFile = newName;
                }

                // Without an inner zip, a saveData folder next to the extracted files is treated
                // as already unpacked and is copied instead.
                if (string.IsNullOrEmpty(zipFileName))
                {
                    zipFileName = saveDatapath + "\\saveData";
                }


                // 取出招标文件名称
                global.ProjectDB2<ProjectInfor> dbPsoj = new global.ProjectDB2<ProjectInfor>(ProjectFile);
                // Reads the single ProjectInfor row (ID 1) so the number, template code, area,
                // IsZGYS and DBVersion are available before the database is moved.
                CommonDataRow2<ProjectInfor> ent = dbPsoj.GetCommonDataRow("ProjectInfor", new DataField("ID", typeof(string), 1));
                ((CommonDataRow)ent).Init();
                m_currentProject = ent.POCO_Entity;


                string ProjectName = context.ProjectFileInfo.CurrentProject.UseZBTempCode;
                TorveRex.UI.MeltaLor.DuoCA.ChangeCA(context, m_currentProject.GCBH.ToString(), ProjectName, "1");
                // For one specific project number, two attachment forms in catalogs 1.08.09 and
                // 1.08.10 are removed from the PDF store, TBFileForm and TBFiles each time the
                // project is opened.
                if (context.ProjectFileInfo.CurrentProject.GCBH == "E35060106010000056001001")
                {
                    context.ProjectFileInfo.DeletePDF("安全生产考核合格证扫描件附件", "1.08.09");
                    context.ProjectFileInfo.DeletePDF("项目管理人员扫描件附件", "1.08.10");
                    ExecuteNonQuery("delete from TBFileForm where FileName='安全生产考核合格证扫描件附件' and FileCatalog = '1.08.09'");
                    ExecuteNonQuery("delete from TBFileForm where FileName='项目管理人员扫描件附件' and FileCatalog = '1.08.10'");
                    ExecuteNonQuery("delete from TBFiles where RealName='安全生产考核合格证扫描件附件' and FileCatalog = '1.08.09'");
                    ExecuteNonQuery("delete from TBFiles where RealName='项目管理人员扫描件附件' and FileCatalog = '1.08.10'");
                }

                //检查是否具备打开条件
                DataView dvareas = global.BasicDB.GetdvAreaSouse();
                // The area check applies only when either area lookup returns a name or the
                // software list contains DQInfo. DQInfo must then equal one of the two area names
                // (ignoring case) or be listed; otherwise the user is told to use the matching
                // software and false is returned.
                string DQInfo = context.DQInfo;
                string softArea = global.BasicDB.GetSoftWareArea(context.Area, dvareas);
                string softArea1 = global.BasicDB.GetSoftWareArea(context.BasicDB.AreaAliasName, dvareas);
                DataView dvSoftware = context.BasicDB.GetSoftWares();
                dvSoftware.RowFilter = "SoftWare =\'" + DQInfo + "\'";
                if (!string.IsNullOrEmpty(softArea) || !string.IsNullOrEmpty(softArea1) || dvSoftware.Count != 0)
                {
                    if (!(DQInfo.ToUpper() == softArea.ToUpper() || DQInfo.ToUpper() == softArea1.ToUpper() || dvSoftware.Count > 0))
                    {
                        Golobal.Log.Error("此投标文件制作软件不能打开此文件，请选择对应的投标文件制作软件!");
                        MsgBox.ShowInformation("此投标文件制作软件不能打开此文件，请选择对应的投标文件制作软件!");
                        context.FireDoProcess("", 100);
                        return false;
                    }
                }

                #region 导入新文件

                // From here on, saveDatapath means TemplatePath, the same working folder
                // CreateProject uses.
                saveDatapath = context.TemplatePath;

                DirectoryOpi.Exists(context.TemplateSavaPath, true);
                DirectoryOpi.Exists(context.TemplateTmpPath, true);

                // The working database keeps the original extension, e.g. Project.db3 or
                // Project.accdb.
                string newFile = "Project" + Path.GetExtension(ProjectFile);

                context.FireDoProcess("打开工程", 40);
                // A leftover Project.<ext> in TemplatePath is treated as an abnormally closed
                // session. Answering yes keeps that working copy and its saveData and skips the
                // import; answering no, or having no leftover, clears TemplatePath and moves the
                // new database and saved files in.
                if (!System.IO.File.Exists(saveDatapath + "\\" + newFile) || (System.IO.File.Exists(saveDatapath + "\\" + newFile) && !MsgBox.ShowQuestionYesNo("系统非法关闭，是否打开上次的文件")))
                {
                    DirectoryOpi.TruncateDirPath(saveDatapath, true);

                    System.IO.File.Move(ProjectFile, saveDatapath + "\\" + newFile);

                    // The inner zip is moved to saveDate.zip, unpacked with an empty key into
                    // saveData and then deleted.
                    if (!string.IsNullOrEmpty(zipFileName) && zipFileName.ToLower().IndexOf(".zip") > 0)
                    {
                        if (FileOpi.Exists(zipFileName))
                        {
                            FileOpi.Delete(saveDatapath + "\\saveDate.zip");
                            System.IO.File.Move(zipFileName, saveDatapath + "\\saveDate.zip");
                            try
                            {
                                context.ZipFile.UnZipFile(saveDatapath + "\\saveDate.zip", saveDatapath + "\\saveData", "");
                                Application.DoEvents();
                                File.Delete(saveDatapath + "\\saveDate.zip");

                            }
                            catch (Exception)
                            {
                                throw;
                            }
                        }
                    }
                    else if (System.IO.Directory.Exists(zipFileName))
                    {
                        // The saveData folder from the outer zip is copied into TemplatePath
                        // instead.
                        DirectoryOpi.TruncateDirPath(saveDatapath + "\\saveData");
                        DirectoryOpi.Copy(zipFileName, saveDatapath, true);
                    }
                }
                // Removes the GUID-named copy when it was not moved in; after a move, this path no
                // longer exists.
                FileOpi.Delete(ProjectFile);
                #endregion

                // 开始连接数据库
                context.FireDoProcess("检查工程文件版本", 60);
                ProjectFile = context.TemplatePath + "\\" + newFile;

                // The version check runs against the working database before any query is made on
                // it.
                CheckDBVersion(ProjectFile, m_currentProject.DBVersion);

                DB db = new global.ProjectDB(ProjectFile).GetProjectDB();


                DirectoryOpi.Exists(saveDatapath + "\\tmp", true);
                DirectoryOpi.Exists(saveDatapath + "\\saveData\\Tech", true);
                context.FireDoProcess("打开工程", 80);

                string saveDataPath = saveDatapath + "\\saveData";




                // 新老版本 标书的兼容处理
                //需创建 saveData文件夹下有ZB文件夹、待定文件夹（有...guId的文件夹）
                DataView dv = db.ExecuteDataView("select ID,FileName,RealName,FileGuid,BinFile,PDFFile from TBFiles order by ZBDYTimes desc");

                // File contents may sit in the BinFile and PDFFile columns, read newest amendment
                // first. Each non-empty blob is written under saveData, or its FileGuid subfolder,
                // as RealName or RealName.pdf, and its column is then set to null, so each blob is
                // written out on only one open.
                foreach (DataRowView drv in dv)
                {

                    string path = string.IsNullOrEmpty(drv["FileGuid"].ToString()) ? saveDataPath : (saveDataPath + "\\" + drv["FileGuid"].ToString());
                    // Rows whose RealName would resolve outside saveData, e.g. a name with '..\'
                    // parts, are skipped; the check is made both with and without the FileGuid
                    // folder.
                    if (!IsInsideFolder(saveDataPath, path + "\\" + drv["RealName"])
                        || !IsInsideFolder(saveDataPath, saveDataPath + "\\" + drv["RealName"]))
                    {
                        continue;
                    }
                    DirectoryOpi.Exists(path, true);
                    byte[] bytes = drv["BinFile"] as byte[];
                    if (bytes != null && bytes.Length > 0)
                    {
                        string fullFileName = path + "\\" + drv["RealName"];
                        File.WriteAllBytes(fullFileName, bytes);
                        ExecuteNonQuery("update TBFiles set BinFile=null where ID=" + drv["ID"]);
                    }
                    else
                    {
                        // When a row has no blob, a file lying directly in saveData is moved into
                        // its FileGuid folder if the target is missing.
                        if (!string.IsNullOrEmpty(drv["FileGuid"].ToString())
                            && !File.Exists(path + "\\" + drv["RealName"])
                            && File.Exists(saveDataPath + "\\" + drv["RealName"]))
                        {
                            FileOpi.Move(saveDataPath + "\\" + drv["RealName"], path + "\\" + drv["RealName"]);
                        }
                    }


                    bytes = drv["PDFFile"] as byte[];
                    if (bytes != null && bytes.Length > 0)
                    {
                        string fullFileName = path +
                            "\\" + drv["RealName"] + ".pdf";
                        File.WriteAllBytes(fullFileName, bytes);
                        ExecuteNonQuery("update TBFiles set PDFFile=null where ID=" + drv["ID"]);
                    }


                }


                // 库的兼容处理
                dv = db.ExecuteDataView("select * from TBFileForm where DisplayType=11");

                // Library forms (DisplayType 11) with a matching TBFiles row are converted when
                // their XML has a 'bin' column. GetLHTTable builds a table from the '<name>库'
                // folder and the file, and the result is written with its schema to
                // saveData\FileCatalog\name. Any error is ignored, leaving the file unchanged.
                foreach (DataRowView drv in dv)
                {
                    string strFileName = drv["FileName"].ToString();
                    string FileCatalog = drv["FileCatalog"].ToString();

                    // n counts the TBFiles rows for this library; libraries without a stored file
                    // are skipped.
                    int n = db.ExecuteToInt("select count(*) from TBFiles where RealName='" + strFileName.Replace("'", "''") + "' and FileCatalog='" + FileCatalog.Replace("'", "''") + "'");
                    if (n == 0)
                    {
                        continue;
                    }

                    // The '<name>库' folder is the same one ImportDYFile empties when a DisplayType
                    // 11 file changes.
                    string path = saveDataPath + "\\" + strFileName + "库";
                    if (!IsInsideFolder(saveDataPath, path)
                        || !IsInsideFolder(saveDataPath, saveDataPath + "\\" + strFileName)
                        || !IsInsideFolder(saveDataPath, saveDataPath + "\\" + FileCatalog + "\\" + strFileName))
                    {
                        continue;
                    }
                    DirectoryOpi.Exists(path, true);

                    // The file is looked up first under the catalog subfolder and then directly in
                    // saveData; converted output always goes to the catalog path.
                    string file = saveDataPath + "\\" + FileCatalog + "\\" + strFileName;

                    if (!System.IO.File.Exists(file))
                    {
                        file = saveDataPath + "\\" + strFileName;
                    }

                    if (System.IO.File.Exists(file))
                    {
                        //东莞库兼容
                        try
                        {
                            DataTable dt = new DataTable();
                            dt.ReadXml(file);
                            if (dt.Columns.Contains("bin"))
                            {
                                DataTable dt1 = GetLHTTable(path, file);
                                MemoryStream ms = new MemoryStream();
                                dt1.WriteXml(ms, XmlWriteMode.WriteSchema);
                                ms.Position = 0;
                                byte[] Buff = new byte[ms.Length];
                                ms.Read(Buff, 0, Buff.Length);
                                System.IO.File.WriteAllBytes(saveDataPath + "\\" + FileCatalog + "\\" + strFileName, Buff);
                            }
                        }
                        catch
                        {
                        }
                    }
                }


                System.Threading.Thread.Sleep(2000);
                db.CloseConn();
                //记录到最近打开
                context.BasicDB.RecordOpenProjectInfo(m_currentProject.GCBH, FileName);
                // Zhangzhou and Sanming projects whose number starts with 'E' reload the alternate
                // '2' area sets; every other project reloads context.DQInfo.
                if (context.ProjectFileInfo.CurrentProject.AreaName == "DQZhangZhou" && m_currentProject.GCBH.StartsWith("E"))
                {
                    context.BasicDB.ReloadBasinInfo("DQZhangZhou2");
                }
                else if (context.ProjectFileInfo.CurrentProject.AreaName == "DQSanMing" && m_currentProject.GCBH.StartsWith("E")) //公路，铁路等专用模板也会调到 basicdb/dldq
                {
                    context.BasicDB.ReloadBasinInfo("DQSanMing2");
                }
                else
                {
                    context.BasicDB.ReloadBasinInfo(context.DQInfo);
                }
                //为了不增加数据库，判断省级模板，清空《一揽表》
                if (context.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGLGCJLFB")
                {
                    // Template FJSGLGCJLFB clears the opening summary table on every open.
                    ExecuteNonQuery("delete from TBYiLanBiao");
                }
                //加入工期是日历天还是工作日
                if (context.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSG2018")
                {
                    // For template FJPTGLSG2018, the duration unit defaults to 日历天 when no value
                    // has been stored yet.
                    string strjsfs = context.ProjectFileInfo.GetProjectInforEx("GongQiUnit");
                    if (string.IsNullOrEmpty(strjsfs))
                    {
                        context.ProjectFileInfo.SaveProjectExInfor("GongQiUnit", "日历天");
                    }
                }
                // Marks the project as opened and enables bill export, as CreateProject does.
                context.IsOpened = true;
                // IsNoZGYS is the inverse of the stored flag; any IsZGYS value other than 1 counts
                // as not prequalification.
                if (m_currentProject.IsZGYS == 1)//资格预审
                {
                    context.IsNoZGYS = false;
                }
                else
                {
                    context.IsNoZGYS = true;
                }
                context.CanExpQD = true;
                context.CopyTempCtyle();
                context.FireDoProcess("打开成功", 100);
                return true;
            }
            catch (Exception err)
            {
                // Exceptions whose type name is AlvorioCaDotNetException, from any namespace, are
                // rethrown as this library's type carrying only the message.
                Type errType = err.GetType();
                if (errType.Name == "AlvorioCaDotNetException")
                {
                    throw new Bizlogic.Common.AlvorioCaDotNetException(err.Message);
                }
                throw err;

            }
            finally
            {
                context.FireProcessEnd();
                
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks case-insensitively that the target
        /// starts with the base plus a separator. E.g. base C:\p\saveData accepts
        /// C:\p\saveData\a.doc but rejects C:\p\saveData2\a.doc and C:\p\a.doc; the base folder
        /// itself does not count as inside, and invalid path characters make GetFullPath throw.
        /// </summary>
        private static bool IsInsideFolder(string baseFolder, string fullPath)
        {
            string root = Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 根据RealName获取文件路径
        /// </summary>
        /// <param name="RealName">RealName</param>
        /// <returns>文件路径</returns>
        public override string GetFile(string RealName, string FileCatalog, string FileType = "0", bool ReLoad = true, int ZBDYTimes = 0)
        {
            // An empty catalog becomes '-1', as tender files are stored, and an empty FileType
            // becomes '0'. Quotes are doubled for the SQL literals, while FileType and ZBDYTimes
            // are inserted unquoted.
            FileCatalog = string.IsNullOrEmpty(FileCatalog) ? "-1" : FileCatalog;
            FileType = string.IsNullOrEmpty(FileType) ? "0" : FileType;
            DataView dv = null;
            string sqlRealName = (RealName ?? "").Replace("'", "''");
            string sqlFileCatalog = FileCatalog.Replace("'", "''");

            // A specific FileType must match ZBDYTimes exactly. For FileType 0, the lookup falls
            // back to rows with null ZBDYTimes and then to RealName plus '.pdf' at the given
            // ZBDYTimes, and the first row found is used.
            if (FileType != "0")
            {
                dv = ExecuteDataView("select FileName,BinFile,FileGuid,SignatureType from TBFiles where RealName='" + sqlRealName + "' and FileType=" + FileType + " and FileCatalog='" + sqlFileCatalog + "' and ZBDYTimes=" + ZBDYTimes + "  order by ZBDYTimes desc");
            }
            else
            {
                dv = ExecuteDataView("select FileName,BinFile,FileGuid,SignatureType from TBFiles where RealName='" + sqlRealName + "' and FileCatalog='" + sqlFileCatalog + "' and ZBDYTimes=" + ZBDYTimes + "  order by ZBDYTimes desc");
                if (dv.Count == 0)
                {
                    dv = ExecuteDataView("select FileName,BinFile,FileGuid,SignatureType from TBFiles where RealName='" + sqlRealName + "' and FileCatalog='" + sqlFileCatalog + "' and ZBDYTimes is null  order by ZBDYTimes desc");
                }
                if (dv.Count == 0)//pdf文件兼容处理
                {
                    dv = ExecuteDataView("select FileName,BinFile,FileGuid,SignatureType from TBFiles where RealName='" + sqlRealName + ".pdf' and FileCatalog='" + sqlFileCatalog + "' and ZBDYTimes=" + ZBDYTimes + "  order by ZBDYTimes desc");
                }
            }

            if (dv.Count == 0)
            {
                return "";
            }

            string signType = dv[0]["SignatureType"].ToString();
            string tmpSaveFile = context.TemplateTmpPath + dv[0]["FileName"];

            // With ReLoad false, an existing temp copy named after the row's FileName is returned
            // without looking at the stored file.
            if (!ReLoad && System.IO.File.Exists(tmpSaveFile))
            {
                return tmpSaveFile;
            }

            // The stored file is TemplateSavaPath\FileGuid\RealName when the row has a GUID, with
            // no fallback. Otherwise it is TemplateSavaPath\FileCatalog\RealName, falling back to
            // TemplateSavaPath\RealName; the catalog branch is always taken because of the '-1'
            // default. A missing file returns an empty string, and a found one is copied into
            // TemplateTmpPath.
            string file = context.TemplateSavaPath + RealName;
            if (!string.IsNullOrEmpty(dv[0]["FileGuid"].ToString()))//FileGuid不为空
            {
                file = context.TemplateSavaPath + dv[0]["FileGuid"] + "\\" + RealName;
            }

            else if (!string.IsNullOrEmpty(FileCatalog))
            {
                file = context.TemplateSavaPath + FileCatalog + "\\" + RealName;

                if (!System.IO.File.Exists(file))
                {
                    file = context.TemplateSavaPath + RealName;
                }
            }
            if (!System.IO.File.Exists(file))
            {
                return "";
            }
            context.FileOpi.Copy(file, tmpSaveFile, true);
            return tmpSaveFile;
        }

        /// <summary>
        /// 根据文件类型获取文件路径
        /// </summary>
        /// <param name="FileType">文件类型</param>
        /// <returns>文件路径</returns>
        /// <remarks>2012-10-12修改文件名称也取出来了</remarks>
        public override string GetFilePathByFileType(string FileType, out string FileName, int DYTimes = 0)
        {
            // DYTimes 0 also matches rows with null ZBDYTimes, while any other value must match
            // exactly; the first row in descending ZBDYTimes order wins. The method returns null
            // when no row exists but an empty string when no file is found, so callers must check
            // for both.
            string sql = "select BinFile,RealName,FileGuid,FileCatalog,SignatureType from TBFiles where FileType=" + FileType + " ";


            if (DYTimes == 0)
            {
                sql += " and (ZBDYTimes=" + DYTimes + " or ZBDYTimes is null) ";
            }
            else
            {
                sql += " and ZBDYTimes=" + DYTimes + " ";
            }
            sql += " order by ZBDYTimes desc";
            FileName = "";
            DataView dv = ExecuteDataView(sql);
            if (dv.Count == 0)
            {
                return null;
            }


            string signType = dv[0]["SignatureType"].ToString();
            FileName = dv[0]["RealName"].ToString();
            string file = context.TemplateSavaPath + FileName;

            // Unlike GetFile, the root TemplateSavaPath\RealName fallback also applies after a
            // FileGuid or catalog path misses, and the stored path is returned directly instead of
            // a temp copy.
            if (!string.IsNullOrEmpty(dv[0]["FileGuid"].ToString()))//FileGuid不为空
            {
                file = context.TemplateSavaPath + dv[0]["FileGuid"] + "\\" + FileName;
            }

            else if (!string.IsNullOrEmpty(dv[0]["FileCatalog"].ToString()))
            {
                file = context.TemplateSavaPath + dv[0]["FileCatalog"] + "\\" + FileName;
            }

            if (!System.IO.File.Exists(file))
            {
                file = context.TemplateSavaPath + FileName;
            }
            if (!System.IO.File.Exists(file))
            {
                return "";
            }
            return file;
        }



        /// <summary>
        /// 取出PDF
        /// </summary>
        /// <param name="RealName">文件名</param>
        /// <param name="FileCatalog"></param>
        /// <param name="FileType">文件类型</param>
        /// <returns>文件路径</returns>
        public override string GetPDFFile(string RealName, string FileCatalog, string FileType)
        {
            // The query only confirms that a TBFiles row exists. The PDF is looked for as
            // RealName.pdf under the FileCatalog folder and then in the root of TemplateSavaPath;
            // FileGuid folders are not searched.
            DataView dv = ExecuteDataView("select SignatureType from TBFiles where RealName='" + (RealName ?? "").Replace("'", "''") + "' and FileCatalog='" + (FileCatalog ?? "").Replace("'", "''") + "' and FileType=" + FileType + "");
            if (dv.Count == 0)
            {
                return "";
            }
            string signType = dv[0]["SignatureType"].ToString();
            // The temp copy is named RealName.pdf, so repeated calls for one name reuse the same
            // path, and the previous copy is deleted before copying.
            string tmpSaveFile = context.TemplateTmpPath + RealName + ".pdf";
            string file = context.TemplateSavaPath + FileCatalog + "\\" + RealName + ".pdf";
            if (!System.IO.File.Exists(file))
            {
                file = context.TemplateSavaPath + RealName + ".pdf";
                if (!System.IO.File.Exists(file))
                {
                    return "";
                }
            }
            FileOpi.Delete(tmpSaveFile);
            context.FileOpi.Copy(file, tmpSaveFile, false);
            return tmpSaveFile;
        }
     

        /// <summary>
        /// Uses the same lookup as GetPDFFile, but each call copies to a new GUID-named temp PDF,
        /// so every call gets its own temp path and nothing earlier is deleted.
        /// </summary>
        public override string GetPDFFileReName(string RealName, string FileCatalog, string FileType)
        {
            DataView dv = ExecuteDataView("select SignatureType from TBFiles where RealName='" + (RealName ?? "").Replace("'", "''") + "' and FileCatalog='" + (FileCatalog ?? "").Replace("'", "''") + "' and FileType=" + FileType + "");

            if (dv.Count == 0)
            {
                return "";
            }

            string signType = dv[0]["SignatureType"].ToString();
            string tmpSaveFile = context.TemplateTmpPath + Guid.NewGuid() + ".pdf";
            string file = context.TemplateSavaPath + FileCatalog + "\\" + RealName + ".pdf";
            if (!System.IO.File.Exists(file))
            {
                file = context.TemplateSavaPath + RealName + ".pdf";
                if (!System.IO.File.Exists(file))
                {
                    return "";
                }
            }
            FileOpi.Delete(tmpSaveFile);
            context.FileOpi.Copy(file, tmpSaveFile, false);
            return tmpSaveFile;
        }
    }
}
