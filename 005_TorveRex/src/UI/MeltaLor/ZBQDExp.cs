/*
 * Exports the current project's list file to a folder the user picks, trying three sources in a
 * fixed order. A stored type-911 file is copied if it exists on disk; otherwise the newest
 * 工程量清单.zip record in TBFiles is written out. Failing both, a JingJiBiao node is taken from the
 * template's tmp\PBZB.xml or the project's 工程量清单.xml. That node is written either as a decoded zip
 * or as GB2312 XML renamed to GCZJWJ. Each write asks before replacing an existing file and, if
 * declined, prefixes the name with a new GUID.
 */
using System;
using System.Xml;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using Alvorio.Data;
using System.Data;
using System.IO;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using System.Diagnostics;
using LorroLin.Reg;
using LorroLin.ExpFile;
using LorroLin.Context;

namespace TorveRex.UI.MeltaLor
{
    [TBUI("M_ExpQD", true)]
    public class ZBQDExp : LorroLin.ExpFile.ZBQDExp
    {
        /// <summary>
        /// 导出清单文件
        /// </summary>
        public override void RunModule(params object[] parameters)
        {
            // Projects whose UseZBTempCode is in this list get an information message naming the
            // template, and the method returns before any folder is asked for. Matching is exact
            // and case-sensitive, so a code that differs only in spacing or in full-width brackets
            // does not match.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSJZH" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDJZSGZH" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDJZSGDJ" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBY" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSGY" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJDZKCSJZBFB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "LYTYMB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSSLZB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "LYSLZTB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFBE" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDKCSJ" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSG" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDKCSJ" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTYHSGY" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSGFB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDJLZBWJFB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJFJJL" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSSLJLZBFB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLKC" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "PTSLDZZBWJ" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSLGCSGZBFB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSLDZSGJL" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZKCSJ" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPZHPGFX" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPSLDZJL" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPSLSGZTBFB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPKCSJ" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLJL" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLKCSJ" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLSG" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NDSLSGFB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLSG2018"  ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "NPCQF" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLGCSGJL" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLKCSJFB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSLGCDZZBTBSGFB" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJPTGLYHGC" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZSJJM" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSZJICSS-2018" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "ZZZHPGTPF" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJGSGLFB（JDSG）" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGLZBFB (KCSJ)" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGL（TJSGJL）" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "莆田PTZFCG(综合评分)" ||
                TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "FJSGSGL(YSQZJ)")

            
            {
                MsgBox.ShowInformation("此文件范本为："+TBContext.ProjectFileInfo.CurrentProject.UseZBTempName +",无招标清单导出！");
                return;
            }
            // Cancelling the folder dialog ends the export with no message.
            FolderBrowserDialog folderDialog = new FolderBrowserDialog();
            folderDialog.Description = "请选择您要导出清单文件的位置：";
            if (folderDialog.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            string savefile = "";
            string filePath = "";
            string fileName = "工程量清单.zip";
            XmlDocument tmpDoc = new XmlDocument();
            // The highest ZBDYTimes in TBFiles is passed to the file lookups below.
            int _ZBDYTimes = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
            string gcqdFilePath = TBContext.ProjectFileInfo.GetFilePathByFileType("911", out filePath, _ZBDYTimes);
            // First source: the path returned for type 911 is copied as is when that file exists
            // on disk.
            if (TorveRex.Bizlogic.Common.FileOpi.Exists(gcqdFilePath))
            {
                // The export name comes from the FileName column of the type-911 record, not from
                // the on-disk path.
                filePath = TBContext.ProjectFileInfo.ExecuteToString("select FileName from TBFiles where FileType=911");
                savefile = folderDialog.SelectedPath + @"\" + filePath;
                if (TorveRex.Bizlogic.Common.FileOpi.Exists(savefile))
                {
                    // Declining the overwrite keeps both files by writing under a new GUID prefix,
                    // e.g. <guid> followed by the stored name. Accepting lets File.Copy with
                    // overwrite true replace the existing file.
                    if (!MsgBox.ShowQuestionOKCancel("目录下存在同名文件，是否覆盖？"))
                    {
                        savefile = folderDialog.SelectedPath + "\\" + Guid.NewGuid() + filePath;
                    }
                }

                File.Copy(gcqdFilePath, savefile, true);
                 
            }
            else
            {
                // Second source: ordering by ZBDYTimes descending puts the newest 工程量清单.zip record
                // in row 0.
                DataView tmpdv = TBContext.ProjectFileInfo.ExecuteDataView("select BinFile,FileName from TBFiles where FileType=12 and FileName ='" + fileName + "' order by ZBDYTimes desc");
                // A DBNull BinFile fails the byte[] test, so the export falls through to the XML
                // source.
                if (tmpdv.Count > 0 && tmpdv[0]["BinFile"] is byte[])
                {
                    byte[] zipfile = tmpdv[0]["BinFile"] as byte[];
                    if (File.Exists(folderDialog.SelectedPath + @"\" + tmpdv[0]["FileName"]))
                    {
                        if (MsgBox.ShowQuestionOKCancel("目录下存在同名文件，是否覆盖？"))
                        {
                            File.WriteAllBytes(folderDialog.SelectedPath + @"\" + tmpdv[0]["FileName"], zipfile);
                        }
                        else
                        {
                            File.WriteAllBytes(folderDialog.SelectedPath + "\\" +Guid.NewGuid() + tmpdv[0]["FileName"], zipfile);
                        }
                    }
                    else
                    {
                        File.WriteAllBytes(folderDialog.SelectedPath + @"\" + tmpdv[0]["FileName"], zipfile);
                    }

                }
                else
                {
                    // Third source: the template folder's tmp\PBZB.xml is preferred when present;
                    // otherwise the 工程量清单.xml path returned by GetFile is used.
                    gcqdFilePath = TBContext.ProjectFileInfo.GetFile("工程量清单.xml", "-1", true, _ZBDYTimes);

                    if (File.Exists(TBContext.GetTemplatePath() + @"\tmp\PBZB.xml"))
                    {
                        tmpDoc.Load(TBContext.GetTemplatePath() + @"\tmp\PBZB.xml");
                    }
                    else
                    {
                        tmpDoc.Load(gcqdFilePath);
                    }
                    // The JingJiBiao node is accepted either under a XiangMuInfo root or as the
                    // document root itself.
                    XmlNode gclqdtpxn = tmpDoc.SelectSingleNode("/XiangMuInfo/JingJiBiao");
                    if (gclqdtpxn == null)
                        gclqdtpxn = tmpDoc.SelectSingleNode("/JingJiBiao");
                    // With no such node, InsertQDZBFile handles the export, and the success
                    // message at the end is not shown.
                    if (gclqdtpxn == null)
                    {
                        this.InsertQDZBFile();
                        return;
                    }
                    // DataType zip means the node's text is the base64 of a zip archive, which is
                    // written out as 工程量清单.zip.
                    if (gclqdtpxn.Attributes["DataType"] != null && gclqdtpxn.Attributes["DataType"].Value == "zip")
                    {
                        byte[] bt = Convert.FromBase64String(gclqdtpxn.InnerText);
                        if (File.Exists(folderDialog.SelectedPath + @"\" + fileName))
                        {
                            if (MsgBox.ShowQuestionOKCancel("目录下存在同名文件，是否覆盖？"))
                            {
                                System.IO.File.WriteAllBytes(folderDialog.SelectedPath + @"\" + fileName, bt);
                            }
                            else
                            {
                                System.IO.File.WriteAllBytes(folderDialog.SelectedPath + "\\" + Guid.NewGuid() + fileName, bt);
                            }
                            
                        }
                        else
                        {
                            System.IO.File.WriteAllBytes(folderDialog.SelectedPath + @"\" + fileName, bt);
                        }

                    }
                    else
                    {
                        // Otherwise the XML is rebuilt. GetFileByFileType with type 99 supplies a
                        // byte array and, through filePath, the base file name for the output; a
                        // null result stops the export with a warning.
                        byte[] tmpacBYTE = TBContext.ProjectFileInfo.GetFileByFileType("99", out filePath, 0);

                        if (tmpacBYTE == null)
                        {
                            MsgBox.ShowWarning("清单文件不存在");
                            return;
                        }

                        // Unless the filter is jszb, the .xml in the name is swapped for the
                        // filter, e.g. filter abc turns x.xml into x.abc; the project name is then
                        // prefixed to the result.
                        if (TBContext.BasicDB.EconZBFileFilter != "jszb")
                        {
                            filePath = filePath.Replace(".xml", "." + TBContext.BasicDB.EconZBFileFilter);
                        }

                        filePath = TBContext.ProjectFileInfo.CurrentProject.XiangMuMC + filePath;
                        // Loading and then clearing tmpDoc leaves it empty. gclqdtpxn still has
                        // tmpDoc as its owner document, which lets it be appended below as the new
                        // root.
                        MemoryStream ms = new MemoryStream(tmpacBYTE);
                        tmpDoc.Load(ms);
                        tmpDoc.RemoveAll();
                        foreach (XmlNode xnt in gclqdtpxn.ChildNodes)
                        {
                            if (xnt.Name == "KBInfo")
                            {
                                gclqdtpxn.RemoveChild(xnt);
                                continue;
                            }
                        }
                        tmpDoc.AppendChild(gclqdtpxn);

                        // JingJiBiao is replaced everywhere in the markup, not only in the element
                        // name, and a GB2312 declaration is prepended. Save then encodes the
                        // stream in GB2312, following that declaration.
                        tmpDoc.InnerXml = "<?xml version=\"1.0\" encoding=\"GB2312\"?>" + tmpDoc.InnerXml.Replace("JingJiBiao", "GCZJWJ");
                        ms = new MemoryStream();
                        tmpDoc.Save(ms);

                        ms.Position = 0;
                        tmpacBYTE = new byte[ms.Length];
                        ms.Read(tmpacBYTE, 0, tmpacBYTE.Length);

                        // Same overwrite prompt and GUID-prefix fallback as in the other branches.
                        if (File.Exists(folderDialog.SelectedPath + @"\" + filePath))
                        {
                            if (MsgBox.ShowQuestionOKCancel("目录下存在同名文件，是否覆盖？"))
                            {
                                System.IO.File.WriteAllBytes(folderDialog.SelectedPath + @"\" + filePath, tmpacBYTE);
                            }
                            else
                            {
                                System.IO.File.WriteAllBytes(folderDialog.SelectedPath + "\\" +Guid.NewGuid() + filePath, tmpacBYTE);
                            }
                            
                        }
                        else
                        {
                            System.IO.File.WriteAllBytes(folderDialog.SelectedPath + @"\" + filePath, tmpacBYTE);
                        }



                    }
                }
            }

            // Reached by every branch that wrote a file; Explorer is then opened on the chosen
            // folder.
            MsgBox.ShowInformation("清单文件导出成功，保存在：" +folderDialog.SelectedPath);
            Process.Start("Explorer",folderDialog.SelectedPath); 
        }
    }
}
