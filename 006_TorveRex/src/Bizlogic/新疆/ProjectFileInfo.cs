/*
 * Creates, opens and updates bidding projects whose data lives in a local database plus a folder
 * of extracted files. CreateProject copies the template database into context.TemplatePath and
 * fills it from a ZBFileInfo package over one shared connection. It then zips a copy to the chosen
 * project path. OpenProject unzips such an archive into context.FileTmpPath, checks its area and
 * template code against BasicDB, moves the database into context.TemplatePath, and writes the
 * stored file blobs out under saveData, using IsUnderFolder to keep every path inside that folder.
 * ImportDYFile rewrites the open project's rows and files for amendment number dyNum, guided by
 * the NeedChange and ChangeDesc columns of the change table. All three report progress through
 * context.FireDoProcess and set or refresh m_currentProject.
 */
using Alvorio.Data;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using TorveRex.Bizlogic.Common;
using TorveRex.Bizlogic.Entities;
using TorveRex.Bizlogic.@global;
using AlvorioWinLib.Common;
using DirectoryOpi = TorveRex.Bizlogic.Common.DirectoryOpi;
using FileOpi = TorveRex.Bizlogic.Common.FileOpi;

namespace TorveRex.Bizlogic.新疆
{
    /// <summary>
    /// Subclass of the global ProjectFileInfo that shares the base class's context, ProjectFile and
    /// m_currentProject state and overrides only the import, open and create steps, adding a
    /// private path-containment check.
    /// </summary>
    public class ProjectFileInfo : TorveRex.Bizlogic.@global.ProjectFileInfo
    {
        //导入电议文件
        /// <summary>
        /// 导入电议文件
        /// </summary>
        /// <param name="dyFileInfo"></param>
        /// <param name="dyNum"></param>
        /// <param name="tbFileChgInfo"></param>
        public override void ImportDYFile(ZBFileInfo dyFileInfo, int dyNum, System.Data.DataTable tbFileChgInfo)
        {
            // ImportDYFile works on the already open project database through the base helpers,
            // and its step order matters: later steps read rows written earlier, e.g. the
            // TBFileForm rows rebuilt below are queried for FileCatalog when the technical tree is
            // refreshed.
            System.Data.DataView dv_n;
            System.Xml.XmlNode Node;
            CommonDataRow dr;
            System.Data.DataView tmpDv;

            // ZBRPubKey is refilled with one Insert further down, so clearing it first stops the
            // previous amendment's key row from staying next to the new one.
            ExecuteNonQuery("delete from ZBRPubKey");
            // ProjectInfor is addressed by key value 1 and Init loads that existing row, so the
            // assignments below overwrite fields in place and Update writes them back; columns not
            // set here, such as UseZBTempCode and DBVersion, keep their stored values.
            dr = this.GetCommonDataRow("ProjectInfor");
            dr.R_KeyField.FieldValue = 1;
            dr.Init();
            dr["XiangMuMC"] = dyFileInfo.XiangMuMC;
            dr["XiangMuBM"] = dyFileInfo.XiangMuBM;
            dr["GCBH"] = dyFileInfo.BiaoDuanBM;
            dr["GCMC"] = dyFileInfo.BiaoDuanMC;
            dr["JSDW"] = dyFileInfo.JianSheDW;
            dr["ZBDL"] = dyFileInfo.ZhaoBiaoDL;
            dr["XMType"] = dyFileInfo.ProjectType;
            dr["BiaoDuanType"] = dyFileInfo.BiaoDuanType;
            dr["AreaName"] = dyFileInfo.AreaName;
            // IsZGYS comes only from the template name: a name containing either phrase gives "1",
            // any other gives "0"; a null UseZBTempName makes Contains throw.
            if (dyFileInfo.UseZBTempName.Contains("资格预审") || dyFileInfo.UseZBTempName.Contains("资格审查"))
            {
                dr["IsZGYS"] = "1";
            }
            else
            {
                dr["IsZGYS"] = "0";
            }
            dr["BanBenHao"] = dyFileInfo.Version;
            dr["UseZBFileGuid"] = dyFileInfo.ZBGuid;
            // The invariant culture keeps the stored text in the fixed yyyy-MM-dd HH:mm:ss pattern
            // whatever the user's regional settings are.
            dr["CreateDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss",
System.Globalization.DateTimeFormatInfo.InvariantInfo);
            // TechAB and IsZGHS are only written when the package supplies them, so an amendment
            // without them keeps the values set at creation; TechAB is compared with the empty
            // string only, so a null value still reaches the assignment.
            if (dyFileInfo.TechAB != "")
            {
                dr["TechAB"] = dyFileInfo.TechAB;
            }
            if (!string.IsNullOrEmpty(dyFileInfo.IsAllowZGYS))
            {
                dr["IsZGHS"] = dyFileInfo.IsAllowZGYS;
            }
            dr["TechPFLX"] = dyFileInfo.TechPFLX;

            dr["ZBMoBanFileName"] = dyFileInfo.ZBMoBanFileName;
            dr["ZBQDFileName"] = dyFileInfo.ZBQDFileName;
            dr["ZBQDPDFFileName"] = dyFileInfo.ZBQDPDFFileName;
            dr["ZBDYFileName"] = dyFileInfo.ZBDYFileName;
            dr["ZBFileCAType"] = dyFileInfo.ZBFileCAType;
            dr.Update();


            // Each tender-side file in the package is read from TmpPath/ZB and stored with catalog
            // "-1" and amendment number dyNum, so files from several amendments coexist in TBFiles
            // and are told apart by ZBDYTimes.
            System.Data.DataView dv = dyFileInfo.GetZBFileTender();
            byte[] bytes = null;
            foreach (System.Data.DataRowView dRow in dv)
            {
                InsertFiles(dRow["FileName"].ToString(), dRow["RealName"].ToString(),
dyFileInfo.TmpPath + "/ZB/" + dRow["FileName"]?.ToString(), dRow["FileType"].ToString(),
dRow["FileLX"].ToString(), "-1", dyFileInfo.ZBGuid, dyNum, dRow["SignatureType"].ToString());
            }
            // PBZB.xml is always stored for this amendment with FileType "199"; the lookup near
            // the end of this method reads the previous amendment's PBZB.xml row to find its
            // folder.
            InsertFiles("PBZB.xml", "PBZB.xml", dyFileInfo.TmpPath + "/ZB/PBZB.xml", "199", "0", "-1", dyFileInfo.ZBGuid, dyNum);
            // The quantity-list XML is optional and, when present, is stored under a different
            // display name with FileType "99".
            if (System.IO.File.Exists(dyFileInfo.TmpPath + "/ZB/EcoMain.xml"))
            {
                InsertFiles("工程量清单.xml", "工程量清单.xml", dyFileInfo.TmpPath + "/ZB/EcoMain.xml", "99", "0", "-1", dyFileInfo.ZBGuid, dyNum);
            }

            context.FireDoProcess("更新基本信息", 20);
            // Only rows flagged NeedChange drive the clean-up; the same view is refiltered further
            // down, so the filter string alone decides which rows each pass sees.
            System.Data.DataView changeFiles = new System.Data.DataView(tbFileChgInfo);
            changeFiles.RowFilter = "NeedChange=true";

            foreach (System.Data.DataRowView chgRow in changeFiles)
            {
                // Every flagged item first loses its stored file, whatever its kind; the
                // DisplayType branches then clear data derived from it.
                DeleteFiles(chgRow["RealName"].ToString(), chgRow["FileCatalog"].ToString(), "0");
                if (chgRow["DisplayType"].ToString() == "1")
                {
                    // DisplayType "1" resets the technical section's derived data and empties the
                    // Tech folder; tree rows with isZBHave=1 are kept, so the template-defined
                    // nodes survive the reset.
                    this.ExecuteNonQuery("delete from TechPDFFile");//删除pdf文件
                    this.ExecuteNonQuery("update TechTreeList set FileName=null, NodePage=0");//删除pdf文件
                    this.ExecuteNonQuery("delete from TechTreeList where isZBHave<>1");//删除视图
                    this.ExecuteNonQuery("delete from TechTreeList1");//删除视图
                    TorveRex.Bizlogic.Common.DirectoryOpi.TruncateDirPath(context.TemplateSavaPath + "\\Tech", false);
                }
                else if (chgRow["DisplayType"].ToString() == "3" || chgRow["DisplayType"].ToString() == "12")
                {
                    // DisplayType "3" and "12" both clear the same three FileType groups, so a
                    // change to either item discards all three together.
                    DeleteFilesByFileType("FileType=330"); //删除授权投标人
                    DeleteFilesByFileType("FileType=105");//删除附件
                    DeleteFilesByFileType("FileType=108");//删除开标一览表
                }
                else if (chgRow["DisplayType"].ToString() == "4")
                {
                    // Only the bidder-entered columns of the quantity list are blanked; the rows
                    // stay, so the list structure from the tender side is kept.
                    this.ExecuteNonQuery("update EconHWQingDanCS set DanJia = '',TBTotal='',ZZShName ='',PinPai ='',ChanDi ='',TBCanShu=''");//删除报价信息
                }
                else if (chgRow["DisplayType"].ToString() == "11")
                {
                    //删除关联库中的数据
                    TorveRex.Bizlogic.Common.DirectoryOpi.TruncateDirPath(context.TemplateSavaPath + chgRow["RealName"].ToString() + "库",false);
                }
            }
            // Second pass: each flagged item that is not a deletion gets a stored file back from
            // the package's tender-file list, matched on both RealName and DisplayType.
            dv_n = dyFileInfo.GetTBFileTender();
            changeFiles.RowFilter = "NeedChange=true and ChangeDesc<>'删除'";
            for (int i = 0; i < changeFiles.Count; i++)
            {
                // dv_n is refiltered on every iteration, and only its first match is used if
                // several rows share the name and DisplayType.
                dv_n.RowFilter = "RealName='" + changeFiles[i]["RealName"]?.ToString() + "' and DisplayType='" + changeFiles[i]["DisplayType"]?.ToString() + "'";
                byte[] docContent = null;
                string fileType = "0", fileCatalog = "", filename = "", realName = "";

                if (dv_n.Count > 0)
                {
                    // DisplayType "3" items are recreated with an empty byte array instead of the
                    // package's BinFile, so only the row, without content, comes back.
                    if (dv_n[0]["DisplayType"].ToString() == "3")
                    {
                        docContent = new byte[] { };
                    }
                    else
                    {
                        docContent = dv_n[0]["BinFile"] as byte[];
                    }

                    fileType = dv_n[0]["FileLX"].ToString();
                    fileCatalog = dv_n[0]["FileCatalog"].ToString();
                    filename = dv_n[0]["FileName"].ToString();
                    realName = dv_n[0]["RealName"].ToString();
                }
                else
                {
                    // When the package no longer lists the item, an empty entry is inserted with
                    // the change row's name and catalog and file type "0", so the project still
                    // holds a row for it.
                    docContent = Encoding.Default.GetBytes("");
                    fileCatalog = changeFiles[i]["FileCatalog"].ToString();
                    filename = realName = changeFiles[i]["RealName"].ToString();

                }

                InsertFiles(filename, realName, docContent, "0", fileType, fileCatalog);
            }

            context.FireDoProcess("更新投标材料", 40);
            // The form table is rebuilt from scratch: every tender-file entry in the package
            // becomes one TBFileForm row, changed or not.
            dv = dyFileInfo.GetTBFileTender();
            System.Data.DataView dvTbOther = dyFileInfo.GetTBFileTenderOther();
            ExecuteNonQuery("delete from TBFileForm");
            foreach (System.Data.DataRowView dRow in dv)
            {
                // A DisplayType "10" entry also pulls in every file of the package's other-file
                // list, stored under that entry's FileCatalog with names passed through
                // ComFunction.ReplaceFileName.
                if (dRow["DisplayType"].ToString() == "10")
                {
                    foreach (System.Data.DataRowView dRowOther in dvTbOther)
                    {
                        bytes = dRowOther["BinFile"] as byte[];
                        InsertFiles(dRowOther["FileName"].ToString(),
ComFunction.ReplaceFileName(dRowOther["RealName"].ToString()), bytes, "0", "0", dRow["FileCatalog"].ToString());
                    }
                }
                dr = this.GetCommonDataRow("TBFileForm");
                dr["FileName"] = dRow["RealName"];
                // DataRow lookup by name falls back to a case-insensitive match, so "FileLx" reads
                // the FileLX column used elsewhere.
                dr["FileLX"] = dRow["FileLx"];
                dr["FileCatalog"] = dRow["FileCatalog"];
                dr["DisplayType"] = dRow["DisplayType"];
                dr["IsNeedQianZhang"] = dRow["IsNeedQianZhang"];
                dr.Insert();
            }

            string tmpStr = "select RealName from TBFiles where FileCatalog not in (select FileCatalog from TBFileForm) and FileType=0";
            ExecuteDataView(tmpStr);

            // Files stored for this amendment with catalog "-1" are tagged with the package GUID,
            // with single quotes doubled so the value stays a valid SQL literal and a null ZBGuid
            // becoming empty; OpenProject uses FileGuid as the subfolder of saveData for these
            // files.
            tmpStr = "update TBFiles set FileGuid='" + (dyFileInfo.ZBGuid ?? "").Replace("'", "''") + "' where ZBDYTimes="
                + dyNum.ToString() + " and FileCatalog='-1'";
            ExecuteNonQuery(tmpStr);

            context.FireDoProcess("更新投标所需材料", 50);
            dr = this.GetCommonDataRow("ZBRPubKey");
            // At encryption level JiaMi 2 or higher a missing encryption key stops the import
            // before the key row is written; at lower levels an empty string decodes to an empty
            // array, while null makes Convert.FromBase64String throw.
            if (BasicDB.Instance.JiaMi >= 2 && string.IsNullOrEmpty(dyFileInfo.ZBREncryptPublicKey))
            {
                throw new Exception("您使用的招标文件加密证书有误，请联系代理！");
            }
            // All three keys arrive as Base64 text and are stored as raw bytes; text that is not
            // valid Base64 throws FormatException after the earlier tables have already been
            // changed.
            dr["ZBREncryptPubKey"] = Convert.FromBase64String(dyFileInfo.ZBREncryptPublicKey);
            dr["ZBRPubKey"] = Convert.FromBase64String(dyFileInfo.ZBRPublicKey);
            dr["ZBRQianMingBase64"] = Convert.FromBase64String(dyFileInfo.ZBRQianMingBase64);
            dr.Insert();

            context.FireDoProcess("更新招标人公钥", 60);
            // CAD rows are replaced only for this amendment number, and rows of other amendments
            // stay; each top-level node becomes a depth-1 folder row and each child a depth-2 file
            // row.
            System.Xml.XmlNode CANode = dyFileInfo.GetZBFileCAD();
            context.ProjectFileInfo.ExecuteNonQuery("delete from CADFile where ZBDYTimes=" + dyNum.ToString());
            foreach (XmlNode tmpNode in CANode.ChildNodes)
            {
                dr = this.GetCommonDataRow("CADFile", "RealName");
                // Attributes are read without null checks, so a node lacking MuLuName or Xh throws
                // NullReferenceException.
                dr["RealName"] = tmpNode.Attributes["MuLuName"].Value;
                dr["NodeDepth"] = "1";
                dr["IsDaoRu"] = "0";
                dr["MotherXh"] = tmpNode.Attributes["Xh"].Value;
                dr["Realxh"] = tmpNode.Attributes["Xh"].Value;
                dr["ZBDYTimes"] = dyNum;
                dr.Insert();

                foreach (XmlNode cNode in tmpNode.ChildNodes)
                {
                    dr = this.GetCommonDataRow("CADFile", "RealName");
                    dr["RealName"] = cNode.Attributes["CADTenderName"].Value;
                    dr["FileName"] = cNode.Attributes["CADFileName"].Value;
                    dr["NodeDepth"] = "2";
                    dr["IsDaoRu"] = "1";
                    dr["MotherXh"] = tmpNode.Attributes["Xh"].Value;
                    // Realxh joins parent and child numbers: parent Xh "2" with child NO "3" gives
                    // "2.3", while MotherXh keeps "2" so children can be grouped under their
                    // folder row.
                    dr["Realxh"] = tmpNode.Attributes["Xh"].Value + "." + cNode.Attributes["NO"].Value;
                    // CADFileLx "9" sets IsUrl to "1"; the branch below loads content only when
                    // IsUrl reads back as "0", taking the bytes of the like-named file in
                    // TmpPath/ZB, or null when that file is absent.
                    dr["IsUrl"] = cNode.Attributes["CADFileLx"].Value == "9" ? "1" : "0";
                    if (dr["IsUrl"] == "0")
                    {
                        byte[] content = null;
                        if (System.IO.File.Exists(dyFileInfo.TmpPath + "/ZB/" + cNode.Attributes["CADTenderName"].Value))
                        {
                            content = System.IO.File.ReadAllBytes(dyFileInfo.TmpPath + "/ZB/" + cNode.Attributes["CADTenderName"].Value);
                        }
                        dr["BinFile"] = content;
                    }
                    dr["ZBDYTimes"] = dyNum;
                    dr.Insert();
                }
            }

            context.FireDoProcess("更新CAD", 70);
            // Network material rows are replaced in full, not per amendment: depth-1 rows carry
            // NetType, and depth-2 rows carry the Remark attribute as BeiZhu.
            Node = dyFileInfo.GetNetFile();
            this.ExecuteNonQuery("delete from NetZiLiao");
            foreach (XmlNode tmpNode in Node.ChildNodes)
            {
                dr = dr = this.GetCommonDataRow("NetZiLiao", "CLMC");
                dr["CLMC"] = tmpNode.Attributes["ZLMC"].Value;
                dr["CLBM"] = tmpNode.Attributes["ZLLX"].Value;
                dr["Depth"] = "1";
                dr["NetType"] = tmpNode.Attributes["NetType"].Value;
                dr["BeiZhu"] = "";
                dr.Insert();

                foreach (XmlNode cNode in tmpNode.ChildNodes)
                {
                    dr = this.GetCommonDataRow("NetZiLiao", "CLMC");
                    dr["CLMC"] = cNode.Attributes["ZLMC"].Value;
                    dr["CLBM"] = cNode.Attributes["ZLLX"].Value;
                    dr["Depth"] = "2";
                    dr["BeiZhu"] = cNode.Attributes["Remark"].Value;
                    dr.Insert();
                }
            }

            context.FireDoProcess("更新网上会员资料", 80);
            // The level-2 chapter nodes of the technical tree are rebuilt only when a change row
            // for DisplayType 1, 17 or 37 is an edit or an addition; unlike the passes above, this
            // Select ignores NeedChange.
            if (tbFileChgInfo.Select("DisplayType in (1,17,37) and ChangeDesc in('修改','新增')").Length > 0)//技术方案
            {
                this.ExecuteNonQuery("delete from TechTreeList where NodeType=2 and NodeDepth=2");
                tmpDv = dyFileInfo.GetTechPS();
                // ExecuteToString gives one FileCatalog, which narrows the chapters to MapUrl
                // values containing it and excludes PFDMapDesp "1" rows, as those go to the BIM
                // tree; with no catalog the view stays unfiltered and includes those rows.
                string tempStr = this.ExecuteToString("select FileCatalog from TBFileForm where DisplayType in (1,17,37)");
                if (!string.IsNullOrEmpty(tempStr))
                {
                    tmpDv.RowFilter = "MapUrl like '%" + tempStr + "%' and PFDMapDesp<>'1'";
                }
                foreach (System.Data.DataRowView dRowView in tmpDv)
                {
                    dr = this.GetCommonDataRow("TechTreeList");
                    dr["NodeName"] = dRowView["Psys"];
                    dr["NodeType"] = "2";
                    dr["NodeDepth"] = "2";
                    // Each node gets a fresh GUID bookmark, so rebuilt nodes never reuse the
                    // bookmarks of the nodes deleted above.
                    dr["BookMark"] = Guid.NewGuid().ToString();
                    dr["FileType"] = "1";
                    dr["NodePage"] = "0";
                    dr["IsZBHave"] = "1";
                    dr.Insert();
                }
            }
            if (tbFileChgInfo.Select("DisplayType in (30) and ChangeDesc in('修改','新增')").Length > 0)//BIM
            {
                // The BIM tree gets the same rebuild for DisplayType 30, taking only the
                // PFDMapDesp "1" rows of the chapter list.
                this.ExecuteNonQuery("delete from BIMTreeList where NodeType=2 and NodeDepth=2");
                tmpDv = dyFileInfo.GetTechPS();
                tmpDv.RowFilter = "PFDMapDesp='1'";
                string fileCatalog = this.ExecuteToString("select FileCatalog from TBFileForm where DisplayType in (30)");
                foreach (System.Data.DataRowView dRowView in tmpDv)
                {
                    dr = this.GetCommonDataRow("BIMTreeList");
                    dr["NodeName"] = dRowView["Psys"];
                    dr["NodeType"] = "2";
                    dr["NodeDepth"] = "2";
                    dr["BookMark"] = Guid.NewGuid().ToString();
                    dr["FileType"] = "1";
                    dr["NodePage"] = "0";
                    dr["IsZBHave"] = "1";
                    dr.Insert();
                }
            }

            // The opening-summary table is rebuilt from the package but keeps values the bidder
            // already entered: old MC/Value pairs are read into dv before the delete and restored
            // onto new rows with the same MC; if Node is null the table is left empty.
            Node = dyFileInfo.GetKBInfo();
            dv = ExecuteDataView("SELECT MC,Value from TBYiLanBiao");
            ExecuteNonQuery("delete from TBYiLanBiao");
            if (Node != null)
            {
                foreach (XmlNode tmpNode in Node.ChildNodes)
                {
                    dr = GetCommonDataRow("TBYiLanBiao");
                    dr["MC"] = tmpNode.Attributes["MC"].Value;
                    dr["DW"] = tmpNode.Attributes["DW"].Value;
                    dr["Type"] = tmpNode.Attributes["Type"].Value;
                    dr["AttributeBeiZhu"] = tmpNode.Attributes["AttributeBeiZhu"].Value;
                    dr.Insert();
                    // Matching is by MC only: an old row MC "X" with Value "100" and a new node MC
                    // "X" gets "100" back, while a renamed item starts empty.
                    dv.RowFilter = "MC ='" + dr["MC"]?.ToString() + "'";
                    if (dv.Count > 0)
                    {
                        // A separate row object keyed on MC reloads the row just inserted and
                        // writes the old Value into it.
                        CommonDataRow dtm1 = GetCommonDataRow("TBYiLanBiao", "MC");
                        dtm1.R_KeyField.FieldValue = dr["MC"];
                        dtm1.Init();
                        dtm1["Value"] = dv[0]["Value"].ToString();
                        dtm1.Update();
                    }
                }
            }

            // Extension keys listed in the previous amendment's PBZB.xml, found under
            // TemplateSavaPath plus that row's FileGuid, are deleted before the new keys are
            // saved, so keys dropped by this amendment disappear; for dyNum 1 the lookup reads
            // ZBDYTimes 0.
            int lastDyNum = dyNum - 1;
            string fileGuid = context.ProjectFileInfo.ExecuteToString("select FileGuid from TBFiles where FileName='PBZB.xml' and  ZBDYTimes =" + lastDyNum);
            string tempPath = context.TemplateSavaPath + fileGuid + "\\PBZB.xml";
            System.Data.DataView ExDv = ZBFileInfo.CreateFormPBZB(context, tempPath).GetZBExInfo();
            if (ExDv.Count > 0)
            {
                foreach (System.Data.DataRowView tempExDv in ExDv)
                {
                    // Key names are quote-escaped before they go into the SQL literal.
                    this.ExecuteNonQuery("Delete From ProjectInforEx where KeyName ='" + tempExDv["KeyName"].ToString().Replace("'", "''") + "'");
                }
            }
            dv = dyFileInfo.GetZBExInfo();
            foreach (System.Data.DataRowView tempExDv in dv)
            {
                // Every key in the new package is saved after the old ones were removed, so the
                // table ends with this amendment's set.
                this.SaveProjectExInfor(tempExDv["KeyName"].ToString(), tempExDv["Value"].ToString());
            }

            // The package is closed only after every table has been written from it.
            dyFileInfo.Close();
        }

        /// <summary>
        /// Returns false when the file belongs to another area's software, uses an unsupported
        /// template code or fails the CA type check; a corrupt archive and other errors come out as
        /// exceptions, and the finally block ends the progress bar on every path.
        /// </summary>
        public override bool OpenProject(string FileName)
        {


            try
            {
                context.FireInitProcessBar("打开工程", 0, 100);
                context.ProjectFilePathName = FileName;
                string fullPath = context.FileTmpPath;
                // The temp folder is emptied before unzipping, so leftovers from an earlier
                // project cannot be picked up as this archive's database.
                TorveRex.Bizlogic.Common.DirectoryOpi.TruncateDirPath(fullPath,true);
                try
                {
                    // Any unzip failure is rethrown as a damaged-file error, with the underlying
                    // exception kept as the inner one.
                    context.ZipFile.UnZipFile(FileName, fullPath, "AlvorioTB");
                }
                catch (Exception ex)
                {
                    throw new Exception("文件已经损坏!", ex);
                }

                string zipFileName = "";
                // The archive may contain a .db3 or .accdb database and an optional nested zip; if
                // several files match, the last one listed wins.
                string[] dd = System.IO.Directory.GetFiles(fullPath);
                foreach (string d in dd)
                {
                    if (d.ToLower().IndexOf(".zip") > 0)
                    {
                        zipFileName = d;
                    }
                    else if (d.ToLower().EndsWith(".db3"))
                    {
                        ProjectFile = d;
                    }
                    else if (d.ToLower().EndsWith(".accdb"))
                    {
                        ProjectFile = d;
                    }
                }
                // The database is copied to a GUID-named file in the same folder, e.g.
                // ...\ZTBProjectDB.db3 becomes ...\<guid>.db3, and ProjectFile now points at that
                // copy.
                if (File.Exists(ProjectFile))
                {
                    string filename = Path.GetFileNameWithoutExtension(ProjectFile);
                    string newName = ProjectFile.Replace(filename, Guid.NewGuid().ToString());
                    File.Copy(ProjectFile, newName);
                    ProjectFile = newName;
                }
                // Without a nested zip, zipFileName falls back to the path of a saveData folder in
                // the temp folder, which is copied as a directory further down.
                if (string.IsNullOrEmpty(zipFileName))
                {
                    zipFileName = fullPath + "\\saveData";
                }
                // The row with ID 1 is loaded through the typed POCO wrapper into m_currentProject
                // before the area and template checks run.
                ProjectDB2<ProjectInfor> newPdb = new ProjectDB2<ProjectInfor>(ProjectFile);
                CommonDataRow2<ProjectInfor> dr = newPdb.GetCommonDataRow("ProjectInfor", new DataField("ID", typeof(string), 1));
                ((CommonDataRow)dr).Init();
                m_currentProject = dr.POCO_Entity;


                DataView dvSouse = BasicDB.GetdvAreaSouse();
                string currAreaName = context.DQInfo;
                string currSoftwareArea = BasicDB.GetSoftWareArea(context.Area, dvSouse);
                string currSoftwareAlias = BasicDB.GetSoftWareArea(context.BasicDB.AreaAliasName, dvSouse);
                DataView dvSoftWare = context.BasicDB.GetSoftWares();
                dvSoftWare.RowFilter = "SoftWare ='" + currAreaName + "'";

                // For area "DQHaMi" without a certificate serial number only an error message is
                // shown; opening continues.
                if (currAreaName == "DQHaMi" && string.IsNullOrEmpty(context.CAContext.GetCertSN())) {
                    MsgBoxA.ShowError("请使用新疆CA数字证书制作生成投标文件!"); 
                }

                // The file is refused only when its area matches neither the software's area nor
                // its alias (case-insensitive) and no software entry is registered under that area
                // name.
                if (currAreaName.ToUpper() != currSoftwareArea.ToUpper() && currAreaName.ToUpper() != currSoftwareAlias.ToUpper() && dvSoftWare.Count <= 0)
                {
                    Golobal.Log.Error("此投标文件制作软件不能打开此文件 - 招标文件地区:" + currAreaName);

                    string sofeName = BasicDB.GetSoftWareName(currAreaName, dvSouse);
                    if (string.IsNullOrEmpty(sofeName))
                    {
                        MsgBox.ShowInformation("此投标文件制作软件不能打开此文件，请选择对应的投标文件制作软件!");
                    }
                    else
                    {
                        MsgBox.ShowInformation("此投标文件制作软件不能打开此文件，请选择【" + sofeName + "】投标文件制作软件!");
                    }
                    context.FireDoProcess("", 100);
                    return false;
                }

                DataView dv = BasicDB.Instance.OpenFBList();
                // An empty supported-template list means no restriction; otherwise the project's
                // UseZBTempCode must appear in FBCode.
                if (dv.Count != 0)
                {
                    dv.RowFilter = "FBCode='" + context.ProjectFileInfo.CurrentProject.UseZBTempCode + "'";
                    if (dv.Count == 0)
                    {
                        Golobal.Log.Info("UseZBTempCode：" + context.ProjectFileInfo.CurrentProject.UseZBTempCode);
                        MsgBox.ShowInformation("目前版本不支持接受该招标文件，请联系客服人员！");
                        context.FireDoProcess("", 100);
                        return false;
                    }
                }

                // From here the working folder is context.TemplatePath; it is emptied and the
                // database is moved in under the fixed name Project plus its extension, e.g.
                // Project.db3.
                fullPath = context.TemplatePath;
                DirectoryOpi.Exists(context.TemplateSavaPath, true);
                DirectoryOpi.Exists(context.TemplateTmpPath, true);
                string projectName = "Project" + System.IO.Path.GetExtension(ProjectFile);
                context.FireDoProcess("打开工程", 40);
                TorveRex.Bizlogic.Common.DirectoryOpi.TruncateDirPath(fullPath, true);
                System.IO.File.Move(ProjectFile, fullPath + "\\" + projectName);
                // A nested zip is moved to saveDate.zip, extracted into saveData with no password
                // and deleted; if instead a saveData directory was unpacked, the existing saveData
                // is truncated and the directory copied in.
                if (!string.IsNullOrEmpty(zipFileName) && zipFileName.ToLower().IndexOf(".zip") > 0)
                {
                    if (TorveRex.Bizlogic.Common.FileOpi.Exists(zipFileName))
                    {
                        TorveRex.Bizlogic.Common.FileOpi.Delete(fullPath + "\\saveDate.zip");
                        System.IO.File.Move(zipFileName, fullPath + "\\saveDate.zip");
                        try
                        {
                            context.ZipFile.UnZipFile(fullPath + "\\saveDate.zip", fullPath + "\\saveData", "");
                            Application.DoEvents();
                            System.IO.File.Delete(fullPath + "\\saveDate.zip");
                        }
                        catch (Exception)
                        {
                            throw;
                        }
                    }
                }
                else if (System.IO.Directory.Exists(zipFileName))
                {
                    TorveRex.Bizlogic.Common.DirectoryOpi.TruncateDirPath(fullPath + "\\saveData", false);
                    TorveRex.Bizlogic.Common.DirectoryOpi.Copy(zipFileName, fullPath, true);
                }
                TorveRex.Bizlogic.Common.FileOpi.Delete(ProjectFile);

                context.FireDoProcess("检查工程文件版本", 60);
                // ProjectFile now points at the moved database, which every later query and
                // CheckDBVersion use.
                ProjectFile = context.TemplatePath + "\\" + projectName;
                DB pdb = new ProjectDB(ProjectFile).GetProjectDB();


                TorveRex.Bizlogic.Common.DirectoryOpi.Exists(fullPath + "\\tmp", true);
                TorveRex.Bizlogic.Common.DirectoryOpi.Exists(fullPath + "\\saveData\\Tech", true);
                TorveRex.Bizlogic.Common.DirectoryOpi.Exists(fullPath + "\\saveData\\BIM", true);
                context.FireDoProcess("打开工程", 80);
                string strPath = fullPath + "\\saveData";

                // All stored file blobs are read once, newest amendment first, before the version
                // checks below may change TBFiles; the loop after CheckDBVersion works from this
                // snapshot.
                DataView tmpDvBigString = pdb.ExecuteDataView("select ID,FileName,RealName,FileGuid,BinFile,PDFFile from TBFiles order by ZBDYTimes desc");

                // 检查工程类型和版本
                if (context.ProjectFileInfo.CurrentProject.UseZBTempCode == "XJYTHCLCGTY")
                {
                    // For template "XJYTHCLCGTY", a project whose DBVersion is older than the
                    // installed BanBenHao loses its pricing-table file, PDF and quantity rows;
                    // Version compares numerically per part, so "1.9" counts as older than "1.10",
                    // and parse errors are swallowed here.
                    try
                    {
                        var dbVersion = BasicDB.Instance.BanBenHao;
                        var htNQDQXConfigKbPath = context.TemplateTmpKBPath + "\\FXBJB.xml";
                        if (new Version(m_currentProject.DBVersion) < new Version(dbVersion))
                        {
                            context.ProjectFileInfo.DeleteFilesByFileType("FileType=369");
                            ExecuteNonQuery("update TBFiles set pdfFile=null where RealName='投标配置与分项报价表'");
                            ExecuteNonQuery("update TBFiles set isPDFMarked=false where RealName='投标配置与分项报价表'");
                            ExecuteNonQuery("update TBFiles set BinFile=null where RealName='投标配置与分项报价表'");
                            ExecuteNonQuery("delete from EconHWQingDanCS");
                        }
                    }
                    catch
                    {
                    }
                }

                if (context.ProjectFileInfo.CurrentProject.UseZBTempCode == "HTFJSZSG")
                {
                    // For "HTFJSZSG" the same version test removes the PDF of the first FileLX 6
                    // file; this branch has no try, so a malformed version string ends OpenProject
                    // with an exception.
                    var dbVersion = BasicDB.Instance.BanBenHao;
                    var kbDv = pdb.ExecuteDataView("select RealName, FileCatalog from TBFiles where FileLX=6");
                    if (new Version(m_currentProject.DBVersion) < new Version(dbVersion) && kbDv.Count > 0)
                    {
                        context.ProjectFileInfo.DeletePDF(kbDv[0]["RealName"].ToString(), kbDv[0]["FileCatalog"].ToString());
                    }
                }


                // A failing CA type check returns false after the database has already been moved
                // into TemplatePath.
                CheckDBVersion(ProjectFile, m_currentProject.DBVersion);
                if (!this.CheckZBFileCAType())
                {
                    return false;
                }
                // Each file row is written to saveData, or to saveData\FileGuid when it has a
                // GUID; rows whose GUID or RealName would resolve outside that folder, e.g. a name
                // with ..\, are skipped.
                foreach (System.Data.DataRowView dRowView in tmpDvBigString)
                {
                    string saveFilePath = string.IsNullOrEmpty(dRowView["FileGuid"].ToString()) ? strPath : (strPath + "\\" + dRowView["FileGuid"].ToString());
                    if (!string.IsNullOrEmpty(dRowView["FileGuid"].ToString()) && !IsUnderFolder(strPath, saveFilePath))
                    {
                        continue;
                    }
                    if (!IsUnderFolder(saveFilePath, saveFilePath + "\\" + dRowView["RealName"]?.ToString()))
                    {
                        continue;
                    }
                    DirectoryOpi.Exists(saveFilePath, true);

                    // Blob content is written to disk and then cleared in the database, so after
                    // the first open the file exists only on disk and later opens take the branch
                    // below.
                    byte[] fileBuffer = dRowView["BinFile"] as byte[];
                    if (fileBuffer != null && fileBuffer.Length > 0)
                    {
                        System.IO.File.WriteAllBytes(saveFilePath + "\\" + dRowView["RealName"]?.ToString(), fileBuffer);
                        ExecuteNonQuery("update TBFiles set BinFile=null where ID=" + dRowView["ID"]?.ToString());
                    }
                    else if (!string.IsNullOrEmpty(dRowView["FileGuid"].ToString()))
                    {
                        if (!System.IO.File.Exists(saveFilePath + "\\" + dRowView["RealName"]?.ToString()))
                        {
                            if (System.IO.File.Exists(strPath + "\\" + dRowView["RealName"]?.ToString()))
                            {
                                TorveRex.Bizlogic.Common.FileOpi.Move(strPath + "\\" + dRowView["RealName"]?.ToString(), saveFilePath + "\\" + dRowView["RealName"]?.ToString());
                            }
                        }
                    }

                    // The PDF rendering is handled the same way and saved as RealName plus .pdf
                    // next to the file.
                    fileBuffer = dRowView["PDFFile"] as byte[];
                    if (fileBuffer != null && fileBuffer.Length > 0)
                    {
                        System.IO.File.WriteAllBytes(saveFilePath + "\\" + dRowView["RealName"]?.ToString() + ".pdf", fileBuffer);
                        ExecuteNonQuery("update TBFiles set PDFFile=null where ID=" + dRowView["ID"]?.ToString());
                    }
                }

                // DisplayType 11 entries with a TBFiles row get a folder named after the file plus
                // 库, and their XML source, looked up first under the catalog folder and then at
                // the saveData root, is rewritten through GetLHTTable when it has a bin column.
                tmpDvBigString = pdb.ExecuteDataView("select * from TBFileForm where DisplayType=11");
                foreach (DataRowView dr12 in tmpDvBigString)
                {
                    string fileName = dr12["FileName"].ToString();
                    string fileCatalog = dr12["FileCatalog"].ToString();
                    // Both values are quote-escaped before going into the count query; entries
                    // with no stored file are skipped.
                    if (pdb.ExecuteToInt("select count(*) from TBFiles where RealName='" + fileName.Replace("'", "''") + "' and FileCatalog='" + fileCatalog.Replace("'", "''") + "'", null) == 0)
                        continue;
                    string relateFile = strPath + "\\" + fileName + "库";
                    if (!IsUnderFolder(strPath, relateFile)
                        || !IsUnderFolder(strPath, strPath + "\\" + fileCatalog + "\\" + fileName)
                        || !IsUnderFolder(strPath, strPath + "\\" + fileName))
                        continue;
                    DirectoryOpi.Exists(relateFile, true);
                    string sourceFile = strPath + "\\" + fileCatalog + "\\" + fileName;
                    if (!File.Exists(sourceFile))
                        sourceFile = strPath + "\\" + fileName;
                    if (File.Exists(sourceFile))
                    {
                        try
                        {
                            System.Data.DataTable table = new System.Data.DataTable();
                            table.ReadXml(sourceFile);

                            // Only tables with a bin column are converted; the result is written
                            // with its schema and always to the catalog path, even when the source
                            // was found at the root.
                            if (table.Columns.Contains("bin"))
                            {
                                System.Data.DataTable LHTTable = ((Bizlogic.@global.ProjectFileInfo)(this)).GetLHTTable(relateFile, sourceFile);
                                System.IO.MemoryStream xmlStream = new System.IO.MemoryStream();
                                LHTTable.WriteXml(xmlStream, XmlWriteMode.WriteSchema);
                                xmlStream.Position = 0;
                                byte[] xmlByte = new byte[xmlStream.Length];
                                xmlStream.Read(xmlByte, 0, xmlByte.Length);
                                System.IO.File.WriteAllBytes(strPath + "\\" + fileCatalog + "\\" + fileName, xmlByte);
                            }

                        }
                        catch
                        {

                        }
                    }

                }
                System.Threading.Thread.Sleep(2000);
                pdb.CloseConn();
                // 如果时从EpointALLONE打开投标工程
                if (context.OpenModel == TorveRex.Bizlogic.@global.TBContext.OCType.EpoinAllOne)
                {
                    // When opened from the all-in-one host, the project is handed back to it and
                    // the mode switches to the standalone value, so the hand-off is not repeated.
                    context.AlvorioAllOneContext.PushTBPrjPath(m_currentProject);
                    context.OpenModel = TorveRex.Bizlogic.@global.TBContext.OCType.EpoinTB;
                }

                // Context services are initialised after the database connection is closed; IsZGYS
                // 1 clears IsNoZGYS and any other value sets it.
                this.GetXiangMuBMFromPBZB();
                context.BasicDB.ReloadBasinInfo(context.DQInfo, context.ProjectFileInfo.CurrentProject.UseZBTempCode);
                context.QDContext.QDInit(context.ProjectFileInfo.CurrentProject, null);
                context.CondtionContext.GetPerConditions();
                context.IsOpened = true;
                if (m_currentProject.IsZGYS == 1)
                {
                    context.IsNoZGYS = false;
                }
                else
                {
                    context.IsNoZGYS = true;
                }
                context.CanExpQD = true;

                context.CopyTempCtyle();

                // For "HMFJSZSG" the check looks only at LeaveDate6, and when it is missing all
                // sixteen text columns are added to QyPMList.
                if (context.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMFJSZSG")
                {
                    string sqlStr = "select * from QyPMList";
                    DataView dataview = this.ExecuteDataView(sqlStr);
                    if (!dataview.Table.Columns.Contains("LeaveDate6"))
                    {
                        string[] updateStrArr = { "LeaveDate1", "huojiangqingkuang1", "NowSubject1", "NowLianXiren1", "LeaveDate4", "huojiangqingkuang4", "NowSubject4", "NowLianXiren4", "LeaveDate5", "huojiangqingkuang5", "NowSubject5", "NowLianXiren5", "LeaveDate6", "huojiangqingkuang6", "NowSubject6", "NowLianXiren6" };
                        foreach (string columnName in updateStrArr)
                        {
                            string updateStr = "alter table QyPMList add column " + columnName + " TEXT";
                            this.ExecuteNonQuery(updateStr);
                        }
                    }
                }
                context.FireDoProcess("打开成功", 100);
                return true;
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                context.FireProcessEnd();
            }
        }

        /// <summary>
        /// Builds a new project from package zbInfo: copies the template database to
        /// TemplatePath\Project.db3, writes every table through one open connection that the
        /// finally block closes, then packs a copy as the project archive at ProjectName.
        /// </summary>
        public override void CreateProject(string ProjectName, ZBFileInfo zbInfo)
        {
            context.FireDoProcess("新建工程", 20);
            context.ProjectFilePathName = ProjectName;
            m_currentProject = new ProjectInfor();
            m_currentProject.XiangMuMC = zbInfo.XiangMuMC;
            m_currentProject.XiangMuBM = zbInfo.XiangMuBM;
            m_currentProject.GCBH = zbInfo.BiaoDuanBM;
            m_currentProject.GCMC = zbInfo.BiaoDuanMC;
            context.BasicDB.ReloadBasinInfo(zbInfo.AreaName, zbInfo.UseZBTempCode);
            DirectoryOpi.TruncateDirPath(context.TemplatePath, true);
            ProjectFile = context.TemplatePath + "\\" + "Project.db3";
            // The template copy is retried every 100 ms, pumping UI messages, until the file
            // exists.
            while (!System.IO.File.Exists(ProjectFile))
            {
                context.CopyTemplateDB(ProjectFile);
                System.Threading.Thread.Sleep(100);
                Application.DoEvents();
            }

            Database db = GetDataBase();
            DbConnection db_cnn = db.CreateConnection();
            try
            {
                db_cnn.Open();
                byte[] comContent = null;

                // These rows are written through the shared-connection overloads; ProjectInfor is
                // inserted new, with DBVersion stamped from the installed BanBenHao for
                // OpenProject's version checks.
                CommonDataRow dr = GetCommonDataRow("ProjectInfor", db, db_cnn);
                dr["XiangMuMC"] = m_currentProject.XiangMuMC;
                dr["XiangMuBM"] = m_currentProject.XiangMuBM;
                dr["GCBH"] = zbInfo.BiaoDuanBM;
                dr["GCMC"] = m_currentProject.GCMC;
                dr["JSDW"] = zbInfo.JianSheDW;
                dr["ZBDL"] = zbInfo.ZhaoBiaoDL;
                dr["AreaName"] = zbInfo.AreaName;
                dr["XMType"] = zbInfo.ProjectType;
                dr["BiaoDuanType"] = zbInfo.BiaoDuanType;
                dr["UseZBTempCode"] = zbInfo.UseZBTempCode;
                dr["UseZBTempName"] = zbInfo.UseZBTempName;
                dr["DBVersion"] = BasicDB.Instance.BanBenHao;
                if (zbInfo.UseZBTempName.Contains("资格预审") || zbInfo.UseZBTempName.Contains("资格审查"))
                {
                    dr["IsZGYS"] = "1";
                }
                else
                {
                    dr["IsZGYS"] = "0";
                }
                dr["BanBenHao"] = zbInfo.Version;
                dr["UseZBFileGuid"] = zbInfo.ZBGuid;
                dr["CreateDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss",
System.Globalization.DateTimeFormatInfo.InvariantInfo);
                if (zbInfo.TechAB != "")
                {
                    // TechAB is normalised: "1" stays "1", any other non-empty value becomes "0",
                    // and an empty value leaves the column unset.
                    dr["TechAB"] = zbInfo.TechAB == "1" ? "1" : "0";
                }
                if (!string.IsNullOrEmpty(zbInfo.IsAllowZGYS))
                {
                    dr["IsZGHS"] = zbInfo.IsAllowZGYS;
                }
                dr["TechPFLX"] = zbInfo.TechPFLX;

                dr["ZBMoBanFileName"] = zbInfo.ZBMoBanFileName;
                dr["ZBQDFileName"] = zbInfo.ZBQDFileName;
                dr["ZBQDPDFFileName"] = zbInfo.ZBQDPDFFileName;
                dr["ZBDYFileName"] = zbInfo.ZBDYFileName;

                string createGuid = Guid.NewGuid().ToString();

                //AlvorioAllONE来源时过来
                if (context.OpenModel == TorveRex.Bizlogic.@global.TBContext.OCType.EpoinAllOne)
                {
                    // A project created from the all-in-one host takes the host's CreateGuid
                    // instead of the new GUID, so both sides hold the same identifier.
                    createGuid = context.CreateGuid;
                }

                dr["CreateGuid"] = createGuid;
                dr["PlatFormCode"] = zbInfo.PlatFormCode;


                dr["ZBFileCAType"] = zbInfo.ZBFileCAType;
                dr.Insert();

                context.FireDoProcess("新建工程", 30);
                DataView dv = zbInfo.GetZBFileTender();
                foreach (System.Data.DataRowView dRow in dv)
                {
                    // Tender-side files get catalog "-1" and amendment number 0, the layout
                    // ImportDYFile repeats with dyNum.
                    InsertFiles(dRow["FileName"].ToString(), dRow["RealName"].ToString(),
zbInfo.TmpPath + "/ZB/" + dRow["FileName"]?.ToString(), dRow["FileType"].ToString(),
dRow["FileLX"].ToString(), "-1", db, db_cnn, zbInfo.ZBGuid, 0, dRow["SignatureType"]?.ToString());
                }

                InsertFiles("PBZB.xml", "PBZB.xml", zbInfo.TmpPath + "/ZB/PBZB.xml", "199", "0", "-1", db, db_cnn, zbInfo.ZBGuid);
                if (System.IO.File.Exists(zbInfo.TmpPath + "/ZB/EcoMain.xml"))
                {
                    InsertFiles("工程量清单.xml", "工程量清单.xml", zbInfo.TmpPath + "/ZB/EcoMain.xml", "99", "0", "-1", db, db_cnn, zbInfo.ZBGuid);
                    comContent = System.IO.File.ReadAllBytes(zbInfo.TmpPath + "/ZB/EcoMain.xml");
                }

                // Either anbiaoformat file is optional and is stored with FileType "912" when
                // present.
                if (System.IO.File.Exists(zbInfo.TmpPath + "/ZB/anbiaoformat.txt"))
                {
                    InsertFiles("anbiaoformat.txt", "anbiaoformat.txt", zbInfo.TmpPath + "/ZB/anbiaoformat.txt", "912", "0", "-1", db, db_cnn, zbInfo.ZBGuid);
                }
                if (System.IO.File.Exists(zbInfo.TmpPath + "/ZB/anbiaoformat.json"))
                {
                    InsertFiles("anbiaoformat.json", "anbiaoformat.json", zbInfo.TmpPath + "/ZB/anbiaoformat.json", "912", "0", "-1", db, db_cnn, zbInfo.ZBGuid);
                }

                context.FireDoProcess("新建工程", 35);
                System.Data.DataView dvTb = zbInfo.GetTBFileTender();
                System.Data.DataView dvTbOther = zbInfo.GetTBFileTenderOther();
                foreach (System.Data.DataRowView dRow in dvTb)
                {
                    byte[] content = null;
                    // DisplayType "10" entries are skipped when the package has no other-file
                    // list, "31" entries are never stored as files, and "3" entries get null
                    // content.
                    if (dRow["DisplayType"].ToString() == "10" && dvTbOther.Count == 0)
                        continue;
                    if (dRow["DisplayType"].ToString() == "31")
                        continue;
                    if (dRow["DisplayType"].ToString() != "3")
                    {
                        content = dRow["BinFile"] as byte[];
                    }
                    InsertFiles(dRow["FileName"].ToString(),
dRow["RealName"].ToString(), content, "0", dRow["FileLX"].ToString(),
dRow["FileCatalog"].ToString(), db, db_cnn);
                }
                // Every other-file entry is stored with file type "0" under its own catalog.
                foreach (System.Data.DataRowView dRow in dvTbOther)
                {
                    byte[] content = null;
                    content = dRow["BinFile"] as byte[];
                    InsertFiles(dRow["FileName"].ToString(),
dRow["RealName"].ToString(), content, "0", "0",
dRow["FileCatalog"].ToString(), db, db_cnn);
                }

                context.FireDoProcess("新建工程", 40);
                foreach (System.Data.DataRowView dRow in zbInfo.GetTBFileTender())
                {
                    // The same "10" skip keeps TBFileForm in step with TBFiles, while "31"
                    // entries, which have no file, still get a form row.
                    if (dRow["DisplayType"].ToString() == "10" && dvTbOther.Count == 0)
                        continue;
                    dr = this.GetCommonDataRow("TBFileForm", db, db_cnn);
                    dr["FileName"] = dRow["RealName"];
                    dr["FileLX"] = dRow["FileLx"];
                    dr["FileCatalog"] = dRow["FileCatalog"];
                    dr["DisplayType"] = dRow["DisplayType"];
                    dr["IsNeedQianZhang"] = dRow["IsNeedQianZhang"];
                    dr.Insert();
                }

                // Rows with ZBDYTimes 0 and a FileType other than 0 are tagged with the
                // quote-escaped package GUID.
                ExecuteNonQuery("update TBFiles set FileGuid='" + (zbInfo.ZBGuid ?? "").Replace("'", "''") + "' where ZBDYTimes=0 and FileType<>0");
                context.FireDoProcess("新建工程", 50);
                dr = this.GetCommonDataRow("ZBRPubKey", db, db_cnn);
                // Same key rule as in ImportDYFile: from JiaMi level 2 up, a missing encryption
                // key aborts creation.
                if (BasicDB.Instance.JiaMi >= 2 && string.IsNullOrEmpty(zbInfo.ZBREncryptPublicKey))
                {
                    throw new Exception("您使用的招标文件加密证书有误，请联系代理！");
                }
                dr["ZBREncryptPubKey"] = Convert.FromBase64String(zbInfo.ZBREncryptPublicKey);
                dr["ZBRPubKey"] = Convert.FromBase64String(zbInfo.ZBRPublicKey);
                dr["ZBRQianMingBase64"] = Convert.FromBase64String(zbInfo.ZBRQianMingBase64);
                dr.Insert();


                context.FireDoProcess("新建工程", 60);
                System.Xml.XmlNode CANode = zbInfo.GetZBFileCAD();
                // The CAD table is cleared in full, then filled as two levels with ZBDYTimes 0,
                // using the same Realxh numbering as ImportDYFile.
                ExecuteNonQuery("delete from CADFile");
                foreach (XmlNode tmpNode in CANode.ChildNodes)
                {
                    dr = this.GetCommonDataRow("CADFile", "RealName", db, db_cnn);
                    dr["RealName"] = tmpNode.Attributes["MuLuName"].Value;
                    dr["NodeDepth"] = "1";
                    dr["IsDaoRu"] = "0";
                    dr["MotherXh"] = tmpNode.Attributes["Xh"].Value;
                    dr["Realxh"] = tmpNode.Attributes["Xh"].Value;
                    dr["ZBDYTimes"] = 0;
                    dr.Insert();

                    foreach (XmlNode cNode in tmpNode.ChildNodes)
                    {
                        dr = this.GetCommonDataRow("CADFile", "RealName", db, db_cnn);
                        dr["RealName"] = cNode.Attributes["CADTenderName"].Value;
                        dr["FileName"] = cNode.Attributes["CADFileName"].Value;
                        dr["NodeDepth"] = "2";
                        dr["IsDaoRu"] = "1";
                        dr["MotherXh"] = tmpNode.Attributes["Xh"].Value;
                        dr["Realxh"] = tmpNode.Attributes["Xh"].Value + "." + cNode.Attributes["NO"].Value;
                        dr["ZBDYTimes"] = 0;
                        dr["IsUrl"] = cNode.Attributes["CADFileLx"].Value == "9" ? "1" : "0";
                        if (dr["IsUrl"] == "0")
                        {
                            byte[] content = null;
                            if (System.IO.File.Exists(zbInfo.TmpPath + "/ZB/" + cNode.Attributes["CADTenderName"].Value))
                            {
                                content = System.IO.File.ReadAllBytes(zbInfo.TmpPath + "/ZB/" + cNode.Attributes["CADTenderName"].Value);
                            }
                            dr["BinFile"] = content;
                        }
                        dr.Insert();
                    }
                }

                context.FireDoProcess("新建工程", 70);
                CANode = zbInfo.GetNetFile();
                foreach (XmlNode tmpNode in CANode.ChildNodes)
                {
                    dr = dr = this.GetCommonDataRow("NetZiLiao", "CLMC", db, db_cnn);
                    dr["CLMC"] = tmpNode.Attributes["ZLMC"].Value;
                    dr["CLBM"] = tmpNode.Attributes["ZLLX"].Value;
                    dr["Depth"] = "1";
                    dr["NetType"] = tmpNode.Attributes["NetType"].Value;
                    dr["BeiZhu"] = "";
                    dr.Insert();

                    foreach (XmlNode cNode in tmpNode.ChildNodes)
                    {
                        dr = this.GetCommonDataRow("NetZiLiao", "CLMC", db, db_cnn);
                        dr["CLMC"] = cNode.Attributes["ZLMC"].Value;
                        dr["CLBM"] = cNode.Attributes["ZLLX"].Value;
                        dr["Depth"] = "2";
                        dr["BeiZhu"] = cNode.Attributes["Remark"].Value;
                        dr.Insert();
                    }
                }

                context.FireDoProcess("新建工程", 80);
                // The technical tree starts with a root named after the first DisplayType 1, 17 or
                // 37 entry (fixed text otherwise), then depth-1 sections with NodeType 1 to 4; the
                // depth-2 chapter rows are inserted after the NodeType 2 section row and before
                // the NodeType 3 one.
                System.Data.DataView tmpDv = zbInfo.GetTBFileTender();
                tmpDv.RowFilter = "DisplayType ='1' or DisplayType ='17' or DisplayType ='37'";

                string rootName = "施工组织设计";
                if (tmpDv.Count > 0)
                {
                    rootName = tmpDv[0]["RealName"].ToString();
                }
                dr = this.GetCommonDataRow("TechTreeList", "BookMark", db, db_cnn);
                dr["NodeName"] = rootName;
                dr["NodeType"] = "0";
                dr["NodeDepth"] = "0";
                dr["BookMark"] = Guid.NewGuid().ToString();
                dr["FileType"] = "1";
                dr["NodePage"] = "0";
                dr["IsZBHave"] = "1";
                dr.Insert();
                dr = this.GetCommonDataRow("TechTreeList", "BookMark", db, db_cnn);
                dr["NodeName"] = "编制说明";
                dr["NodeType"] = "1";
                dr["NodeDepth"] = "1";
                dr["BookMark"] = Guid.NewGuid().ToString();
                dr["FileType"] = "1";
                dr["NodePage"] = "0";
                dr["IsZBHave"] = "1";
                dr.Insert();

                dr = this.GetCommonDataRow("TechTreeList", "BookMark", db, db_cnn);
                dr["NodeName"] = "正文内容";
                dr["NodeType"] = "2";
                dr["NodeDepth"] = "1";
                dr["BookMark"] = Guid.NewGuid().ToString();
                dr["FileType"] = "1";
                dr["NodePage"] = "0";
                dr["IsZBHave"] = "1";
                dr.Insert();
                System.Data.DataView pview = zbInfo.GetTechPS();
                string tempStr = this.ExecuteToString("select FileCatalog from TBFileForm where DisplayType in (1,17,37)");
                // MapUrl filtering applies only when a catalog exists and BasicDB asks for it;
                // FilterRoot may then replace the view.
                if (!string.IsNullOrEmpty(tempStr) && BasicDB.Instance.Bid_TB_NeedUseMapUrl)
                {
                    pview.RowFilter = "MapUrl like '%" + tempStr + "%' and PFDMapDesp<>'1'";
                }
                if (BasicDB.Instance.Bid_TB_NeedFilterRoot) {
                    pview = ComFunction.FilterRoot(pview);
                }

                // For these two templates, parents of dotted items are dropped: XH values 1, 2,
                // 2.1 and 2.2 collect "2,2,", the trailing comma is removed, and XH not in (2,2)
                // keeps 1, 2.1 and 2.2; this assignment replaces any earlier RowFilter on pview.
                if (zbInfo.UseZBTempCode == "HTDQSLGCSG" || zbInfo.UseZBTempCode == "HMSLSG2025")
                {
                    string tmpXh = "";
                    for (int i = 0; i < pview.Count; i++)
                    {
                        if (pview[i]["XH"].ToString().Contains("."))
                        { 
                            tmpXh = tmpXh + pview[i]["XH"].ToString().Split('.')[0] + ",";
                        }
                    }
                    if (!string.IsNullOrEmpty(tmpXh))
                    {
                        var xhStr = tmpXh.Remove(tmpXh.LastIndexOf(","), 1);
                        pview.RowFilter = "XH not in (" + xhStr + ")";
                    }
                }


                foreach (System.Data.DataRowView pdrv in pview)
                {
                    dr = this.GetCommonDataRow("TechTreeList", "BookMark", db, db_cnn);
                    dr["NodeName"] = pdrv["PSYS"];
                    dr["NodeType"] = "2";
                    dr["NodeDepth"] = "2";
                    dr["BookMark"] = Guid.NewGuid().ToString();
                    dr["FileType"] = "1";
                    dr["NodePage"] = "0";
                    dr["IsZBHave"] = "1";
                    dr.Insert();
                }

                dr = this.GetCommonDataRow("TechTreeList", "BookMark", db, db_cnn);
                dr["NodeName"] = "其他内容";
                dr["NodeType"] = "3";
                dr["NodeDepth"] = "1";
                dr["BookMark"] = Guid.NewGuid().ToString();
                dr["FileType"] = "1";
                dr["NodePage"] = "0";
                dr["IsZBHave"] = "1";
                dr.Insert();

                dr = this.GetCommonDataRow("TechTreeList", "BookMark", db, db_cnn);
                dr["NodeName"] = "附件部分";
                dr["NodeType"] = "4";
                dr["NodeDepth"] = "1";
                dr["BookMark"] = Guid.NewGuid().ToString();
                dr["FileType"] = "2";
                dr["NodePage"] = "0";
                dr["IsZBHave"] = "1";
                dr.Insert();

                // tmpDv is refiltered to DisplayType 30, and a BIM root row is added only when
                // such an entry exists; the PFDMapDesp "1" chapter rows below are added at depth 1
                // either way.
                tmpDv.RowFilter = "DisplayType ='30'";

                if (tmpDv.Count > 0)
                {
                    string name = tmpDv[0]["RealName"].ToString();

                    dr = this.GetCommonDataRow("BIMTreeList", "BookMark", db, db_cnn);
                    dr["NodeName"] = name;
                    dr["NodeType"] = "0";
                    dr["NodeDepth"] = "0";
                    dr["BookMark"] = Guid.NewGuid().ToString();
                    dr["FileType"] = "1";
                    dr["NodePage"] = "0";
                    dr["IsZBHave"] = "1";
                    dr.Insert();
                }

                // This assignment replaces the earlier RowFilter on pview, so the BIM nodes come
                // from the PFDMapDesp "1" rows without the XH or MapUrl conditions.
                pview.RowFilter = "PFDMapDesp='1'";
                foreach (System.Data.DataRowView pdrv in pview)
                {
                    dr = this.GetCommonDataRow("BIMTreeList", "BookMark", db, db_cnn);
                    dr["NodeName"] = pdrv["PSYS"];
                    dr["NodeType"] = "2";
                    dr["NodeDepth"] = "1";
                    dr["BookMark"] = Guid.NewGuid().ToString();
                    dr["FileType"] = "1";
                    dr["NodePage"] = "0";
                    dr["IsZBHave"] = "1";
                    dr.Insert();
                }


                // InsertRelateInfo receives the last row object used above and runs only when
                // BasicDB requires relation data.
                if (context.BasicDB.IsNeedRelate)
                {
                    InsertRelateInfo(zbInfo, dr);
                }
                context.FireDoProcess("新建工程", 85);
                CANode = zbInfo.GetKBInfo();
                if (CANode != null)
                {
                    // Unlike ImportDYFile, no earlier values are carried over; the optional istblr
                    // and type attributes are copied when present, and KBInfoType overrides
                    // kbinfotype if both exist.
                    this.ExecuteNonQuery("delete from TBYiLanBiao");
                    foreach (XmlNode tmpNode in CANode.ChildNodes)
                    {
                        dr = this.GetCommonDataRow("TBYiLanBiao", db, db_cnn);
                        dr["MC"] = tmpNode.Attributes["MC"].Value;
                        dr["DW"] = tmpNode.Attributes["DW"].Value;
                        dr["Type"] = tmpNode.Attributes["Type"].Value;
                        dr["AttributeBeiZhu"] = tmpNode.Attributes["AttributeBeiZhu"].Value;
                        if (tmpNode.Attributes["istblr"] != null)
                        {
                            dr["Istblr"] = tmpNode.Attributes["istblr"].Value;
                        }
                        if (tmpNode.Attributes["kbinfotype"] != null)
                        {
                            dr["XFType"] = tmpNode.Attributes["kbinfotype"].Value;
                        }
                        if (tmpNode.Attributes["KBInfoType"] != null)
                        {
                            dr["XFType"] = tmpNode.Attributes["KBInfoType"].Value;
                        }
                        dr.Insert();
                    }
                }
                DataView dataView = zbInfo.GetZBExInfo();
                foreach (System.Data.DataRowView dataV in dataView)
                {
                    this.SaveProjectExInfor(dataV["KeyName"].ToString(), dataV["Value"].ToString());
                }




                // The finished database is copied as ZTBProjectDB.db3 and zipped with the same
                // password argument OpenProject passes when unzipping; the zip then replaces the
                // file at ProjectName, while the working Project.db3 stays in TemplatePath.
                context.FileOpi.Copy(context.TemplatePath + "\\Project.db3", context.TemplatePath + "\\ZTBProjectDB.db3", false);
                context.ZipFile.MakeZipFile(context.TemplatePath + "\\", new string[] { context.TemplatePath + "\\ZTBProjectDB.db3" },
                    context.TemplatePath + "\\tmp.zip", 6, "AlvorioTB", "", true, false);


                context.FireDoProcess("新建工程", 90);
                TorveRex.Bizlogic.Common.FileOpi.Delete(ProjectName);
                context.FileOpi.Copy(context.TemplatePath + "\\tmp.zip", ProjectName, false);
                TorveRex.Bizlogic.Common.FileOpi.Delete(context.TemplatePath + "\\tmp.zip");
                TorveRex.Bizlogic.Common.FileOpi.Delete(context.TemplatePath + "\\ZTBProjectDB.db3");

                // m_currentProject is replaced by the row as read back from the database, so it
                // holds every stored column instead of the four set at the start.
                var poDB = new ProjectDB2<ProjectInfor>(ProjectFile);

                CommonDataRow2<ProjectInfor> poDR = poDB.GetCommonDataRow("ProjectInfor", new DataField("ID", typeof(string), 1));
                ((CommonDataRow)poDR).Init();
                this.m_currentProject = poDR.POCO_Entity;
                zbInfo.Close();

                // The quantity-list content read earlier is written next to the database when the
                // package had it.
                if (comContent != null && comContent.Length > 0)
                {
                    System.IO.File.WriteAllBytes(context.TemplatePath + "\\招标工程量清单.xml", comContent);
                }
                context.CanExpQD = true;
                context.FireDoProcess("打开工程文件中，请稍候", 100);
                return;

            }

            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // The shared connection is closed whether creation succeeded or threw.
                db_cnn.Close();
            }
        }

        /// <summary>
        /// Resolves both paths to absolute form and checks, case-insensitively, that the path
        /// starts with the base folder plus a separator: base C:\a\save and path C:\a\save\..\x
        /// become C:\a\save\ and C:\a\x, giving false; the separator also keeps C:\a\saveX from
        /// matching, and the base folder itself does not count as under itself.
        /// </summary>
        private static bool IsUnderFolder(string baseFolder, string path)
        {
            string root = Path.GetFullPath(baseFolder).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            return full.StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }
    }
}
