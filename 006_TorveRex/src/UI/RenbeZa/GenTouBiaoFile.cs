/*
 * Produces the final bid files for a project and shows a merged PDF preview. A button click runs a
 * chain of checks (Check1, Check2, Check3, CheckSignCount, CheckTBFileForm, CheckTBDW) against one
 * shared DataView of the file list, then a confirmation dialog. It then writes the bid XML through
 * BiaoShuManage and, when a CA certificate is present and IsNeedJM allows it, has the CA context
 * encrypt that XML against the tenderer's public certificate. Results are copied to a backup
 * folder under the startup path and to an output folder, and hashes of source and copy are
 * compared. StepGen reads the same backup names to decide whether generation still has to run, and
 * ViewBSFile merges the listed PDFs into a preview file.
 */
using TorveRex.Bizlogic.@global;
using TorveRex.UI.GenBiaoShu;
using AlvorioCaDotNet;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using static TorveRex.Bizlogic.Golobal;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Runtime.InteropServices;

namespace TorveRex.UI.RenbeZa
{
    /// <summary>
    /// Registers this subclass of the shared GenBiaoShu generation page under the attribute key
    /// "-100". It overrides the check steps, the confirmation dialog, the generate click and the
    /// preview.
    /// </summary>
    [TBUI("-100", true)]
    public class GenTouBiaoFile : UI.GenBiaoShu.GenTouBiaoFile
    {
        /// <summary>
        /// Native export that takes a string and returns a pointer to an ANSI string. CheckTBDW
        /// reads that string with PtrToStringAnsi and treats it as ';'-separated fields, of which
        /// the second is compared with unit names.
        /// </summary>
        [DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string content);
        /// <summary>
        /// Compares three unit names: the bidder ("Tbr") in the stored file of type "330", the unit
        /// on the CA certificate, and the second field of the string StringSet returns for the
        /// file's SoftNum. A mismatch only shows an information message, and the method returns
        /// true on every path, so the click pipeline continues either way.
        /// </summary>
        private bool CheckTBDW()
        {
            string filename = "";
            // The file name comes back through the out parameter. A null byte array means the
            // project holds no file of this type, so there is nothing to compare.
            byte[] bs = TBContext.ProjectFileInfo.GetFileByFileType("330", out filename);
            if (bs == null)
            {
                DialogResult = DialogResult.OK;
                return true;
            }
            string tmpPath = TBContext.TemplateTmpPath;
            // The bytes are written to the template temp folder because both XmlDocument and
            // XmlReader below read the file from disk by path.
            if (System.IO.File.Exists(tmpPath + "\\" + filename))
            {
                System.IO.File.Delete(tmpPath + "\\" + filename);
            }
            System.IO.File.WriteAllBytes(tmpPath + "\\" + filename, bs);
            // Loading parses the whole file, so malformed XML throws here, before either reader
            // pass.
            XmlDocument doc1 = new XmlDocument();
            doc1.Load(tmpPath + "\\" + filename);
            string softNum = "";
            string softNum1 = "";
            string tbDW = "";
            string certDW = TBContext.CAContext.GetCertUnitName();
            // Projects of XMType "3" whose bill version ZBQDVersion is "1.0" skip the comparison
            // entirely and pass.
            if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3"
    && TBContext.QDContext.CurrentQDInfo.ZBQDVersion == "1.0")
    {
                return true;
    }
            // For XMType "1" the reader stops at the first TouBiaoXx element. SoftNum is therefore
            // picked up only if a JingJiBiao element comes before it in document order; otherwise
            // softNum stays "".
            if (TBContext.ProjectFileInfo.CurrentProject.XMType == "1")
            {
                XmlReader reader = XmlReader.Create(tmpPath + "\\" + filename);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "JingJiBiao")
                        {
                            softNum = reader.GetAttribute("SoftNum");
                        }
                        else if (reader.Name == "TouBiaoXx")
                        {
                            tbDW = reader.GetAttribute("Tbr");
                            break;
                        }
                    }
                }
                reader.Close();
            }
            else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "2" || TBContext.ProjectFileInfo.CurrentProject.XMType == "3")
            {
                XmlReader reader = XmlReader.Create(tmpPath + "\\" + filename);
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        if (reader.Name == "TouBiaoXx")
                        {
                            tbDW = reader.GetAttribute("Tbr");
                        }
                        else if (reader.Name == "Jyxx")
                        {
                            softNum = reader.GetAttribute("SoftNum");
                            break;
                        }
                    }
                }
                reader.Close();
            }

            try
            {
                // If the string returned by StringSet has fewer than two ';'-separated fields,
                // Split(...)[1] throws IndexOutOfRangeException. The empty catch swallows it, and
                // no message is shown.
                softNum1 = Marshal.PtrToStringAnsi(StringSet(softNum));
                // All three names must agree. For example, with returned text "X;UnitA", Tbr
                // "UnitA" and certificate unit "UnitA", nothing is shown; any one differing value
                // triggers the warning.
                if (!tbDW.Equals(certDW) || !tbDW.Equals(softNum1.Split(new char[] { ';' })[1]) || !certDW.Equals(softNum1.Split(new char[] { ';' })[1]))
                {
                    MsgBoxA.ShowInformation("制作工程量清单中的单位名称与投标文件锁中单位不一致，为防止废标风险，请修改工程量清单中的单位名称后再上传。");
                }
            }
            catch//if文件中锁软件号为空加try catch 调用dll报错使用前需微处理软件绑定dll
            {

            }
            return true;
        }
        /// <summary>
        /// Decides whether the generate step still has to run. It returns true and selects step
        /// index as soon as an expected unencrypted backup file is missing, and returns false only
        /// when every expected file exists.
        /// </summary>
        public override bool StepGen(int index)
        {
            #region 检测生成文件是否已存在
            // Suffix example: with FileFilter ".xyz" the suffix becomes ".nxyzTF", or ".nxyzSF"
            // when IsZGYS is 1. These are the same names pStepGen_Click uses when it copies the
            // unencrypted backups.
            string strTemp1 = TBContext.BasicDB.FileFilter.Replace(".", ".n") + (TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1 ? "SF" : "TF");//如果是资格预审就将投标换成申请
            string projectName = TBContext.ProjectFileInfo.ProjectName;
            string gcbh = ComFunction.ReplaceFileName(TBContext.ProjectFileInfo.CurrentProject.GCBH);
            // Backups live in a folder named after the project's GCBH, after ReplaceFileName,
            // under the application's startup folder. pStepGen_Click builds the same path.
            string tbfpath = Application.StartupPath + "\\标书备份\\" + gcbh;
            // This template code replaces the computed suffix with a fixed one, matching the
            // override pStepGen_Click applies to strTemp1.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HTDQSLGCSG")
            {
                strTemp1 = ".nXJTF";
            }
            // When IXSXF is true, output is split into a technical part (技术标) and an economic part
            // (经济标), and both unencrypted backups must exist. Otherwise a single unencrypted file
            // is expected.
            if (IXSXF())
            {
                if (!File.Exists(tbfpath + "\\" + projectName + "(不加密技术标)" + strTemp1))
                {
                    epStepButton.SetSelectIndex(index);
                    return true;
                }
                if (!File.Exists(tbfpath + "\\" + projectName + "(不加密经济标)" + strTemp1))
                {
                    epStepButton.SetSelectIndex(index);
                    return true;
                }
            }
            else
            {
                if (!File.Exists(tbfpath + "\\" + projectName + "(不加密)" + strTemp1))
                {
                    epStepButton.SetSelectIndex(index);
                    return true;
                }
            }
            #endregion
            // Every expected backup was found, so the step is treated as already done.
            return false;
        }
        /// <summary>
        /// Runs the whole generation: checks, confirmation, cleanup of old backups, XML generation,
        /// optional encryption, backup copies, copying to the output folder with hash verification,
        /// and the success message. Early returns before the try only hide the overlay; returns
        /// inside the try rely on the finally block to refresh and hide it.
        /// </summary>
        protected override void pStepGen_Click(object sender, EventArgs e)
        {
            // The overlay blocks the page during generation. Each early exit below must call
            // HideOpaqueLayer, or the finally block must run.
            ShowOpaqueLayer(mainPanel);
            // Generation cannot start until a certificate authentication mode has been selected.
            if (TorveRex.Bizlogic.@global.TBContext.Instance.IsSelectedEntity == TorveRex.Bizlogic.@global.BasicDB.CAModeSelected.None)
            {
                TorveRex.Bizlogic.Common.MsgBoxA.ShowInformation("请先选择证书认证方式！"); HideOpaqueLayer(); return;
            }
            // A non-empty result from GetRepositoryFile is only shown to the user; the checks
            // continue afterwards.
            string error = ComFunction.GetRepositoryFile();
            if (!string.IsNullOrEmpty(error))
            {
                MsgBoxA.ShowInformation(error);
            }
            // The progress bar advances 20, 40, 60, 80 and 99 as each check passes. Every failing
            // check ends the bar and hides the overlay before returning.
            TBContext.FireInitProcessBar("文件检测中，请稍候....", 0, 100, ProcessEventArgs.SowType.Normal, false);

            // Filled by Check3 with the PDF links that passed validation, then handed to the
            // confirmation dialog.
            List<string> lstPdfLinks;
            // One DataView is shared by all checks. Each check changes its RowFilter, so a check
            // must set its own filter before reading rows.
            DataView dv = GetListData();
            TBContext.FireDoProcess("检测文件是否完成", 20);
            Golobal.Log.Info("检测文件是否完成");
            if (!Check1(dv))
            {
                TBContext.FireProcessEnd(); HideOpaqueLayer(); return;
            }
            TBContext.FireDoProcess("检测是否转PDF", 40);
            Golobal.Log.Info("检测是否转PDF");
            if (!Check2(dv))
            {
                TBContext.FireProcessEnd(); HideOpaqueLayer(); return;
            }
            TBContext.FireDoProcess("检测PDF超链接是否正常", 60);
            Golobal.Log.Info("检测PDF超链接是否正常");
            if (!Check3(dv, out lstPdfLinks))
            {
                TBContext.FireProcessEnd(); HideOpaqueLayer(); return;
            }
            TBContext.FireDoProcess("检测PDF文件中是否存在章", 80);
            Golobal.Log.Info("检测PDF文件中是否存在章");

            // Although the progress text speaks of seals, the step actually run here is
            // CheckSignCount.
            if (!CheckSignCount())
            {
                TBContext.FireProcessEnd(); HideOpaqueLayer(); return;
            }
            TBContext.FireDoProcess("检测投标文件菜单是否符合招标文件要求", 99);
            Golobal.Log.Info("检测投标文件菜单是否符合招标文件要求");
            if (!CheckTBFileForm())
            {
                TBContext.FireProcessEnd(); HideOpaqueLayer(); return;
            }
            // CheckTBDW in this class returns true, so this branch does not stop the flow; it only
            // shows its warning.
            if (!CheckTBDW())
            {
                TBContext.FireProcessEnd(); HideOpaqueLayer(); return;
            }

            // The check progress bar is closed before the modal confirmation dialog opens.
            TBContext.FireProcessEnd();

            Boolean IsRegistCert = false;
            Boolean IsNeedCheckBS = false;
            Boolean IsLimitBS = false;
            DataTable KBYLB = null;
            // Cancelling the confirmation dialog stops generation. On OK the ref values come back
            // from that dialog.
            if (!ShowConvertFrm(ref IsRegistCert, ref KBYLB, ref IsNeedCheckBS, ref IsLimitBS, lstPdfLinks))
            {
                HideOpaqueLayer(); return;
            }
            // A failed Check5 stops generation only when the dialog set IsLimitBS; otherwise it is
            // ignored.
            if (!Check5(dv))
            {
                if (IsLimitBS)
                {
                    HideOpaqueLayer();
                    return;
                }
            }
            // True means two-part output: technical content in TB2.xml and economic content in
            // TB.xml.
            bool IsNeedCreateDZLB = IXSXF();
            #region 清空备份文件夹中之前生成的文件
            string projectName1 = TBContext.ProjectFileInfo.ProjectName;
            string gcbh1 = ComFunction.ReplaceFileName(TBContext.ProjectFileInfo.CurrentProject.GCBH);
            // Suffix example for FileFilter ".xyz": temp2 ".xyzTF" (encrypted single or economic),
            // strTemp1 ".nxyzTF" (unencrypted), strTemp2 ".txyzTF" (encrypted technical).
            string temp2 = TBContext.BasicDB.FileFilter + "TF";
            string strTemp1 = TBContext.BasicDB.FileFilter.Replace(".", ".n") + "TF";
            string strTemp2 = ".t" + TBContext.BasicDB.FileFilter.Replace(".", "") + "TF";
            // For IsZGYS projects only strTemp1 and temp2 switch TF to SF; strTemp2 keeps TF.
            if (TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1)
            {
                strTemp1 = strTemp1.Replace("TF", "SF");
                temp2 = temp2.Replace("TF", "SF");
            }
            // This template code fixes strTemp1 and temp2 to literal suffixes and leaves strTemp2
            // as computed.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HTDQSLGCSG")
            {
                strTemp1 = ".nXJTF";
                temp2 = ".XJTF";
            }
            //不论是否生成所有的文件 都清空之前的分包文件
            string tbfpath = Application.StartupPath + "\\标书备份\\" + gcbh1;
            DirectoryOpi.Exists(tbfpath);
            // Every naming variant is removed from the backup folder before generating. File.Copy
            // later is called without overwrite and would throw on a leftover file, and StepGen
            // would otherwise see stale files as done.
            FileOpi.Delete(tbfpath + "\\" + projectName1 + "(不加密)" + strTemp1);
            FileOpi.Delete(tbfpath + "\\" + projectName1 + temp2);
            FileOpi.Delete(tbfpath + "\\" + projectName1 + "(不加密经济标)" + strTemp1);
            FileOpi.Delete(tbfpath + "\\" + projectName1 + "(不加密技术标)" + strTemp1);
            FileOpi.Delete(tbfpath + "\\" + projectName1 + "(加密经济标)" + temp2);
            FileOpi.Delete(tbfpath + "\\" + projectName1 + "(加密技术标)" + strTemp2);
            #endregion
            // Errors thrown below are handled by the catch, and the finally block refreshes the
            // page and hides the overlay on every exit, including plain returns.
            try
            {
                TBContext.FireInitProcessBar("文件生成中，请稍候....", 0, 100, ProcessEventArgs.SowType.Normal, false);
                //投标一体机注册单位验证
                if (TBContext.AlvorioAllOneContext.IsInstallAlvorioAllOne())
                {
                    string companyName = TBContext.AlvorioAllOneContext.GetCompanyName();
                    if (string.IsNullOrEmpty(companyName) || !companyName.Equals(TBContext.CAContext.GetCertUnitName()))
                    {
                        Golobal.Log.Error("当前投标单位非投标一体机注册单位，无法生成文件！一体机：" + companyName + ";CA锁：" + TBContext.CAContext.GetCertUnitName());
                        TorveRex.Bizlogic.Common.MsgBoxA.ShowError("当前投标单位非投标一体机注册单位，无法生成文件！\r\n一体机单位名称为：" + companyName + "\r\n当前CA锁单位名称为：" + TBContext.CAContext.GetCertUnitName());
                        TBContext.FireProcessEnd();
                        return;
                    }
                }

                // An empty certificate serial means no CA certificate is present. For area
                // "DQHaMi" that blocks generation unless the project is an IsZGYS project.
                string signNo = TBContext.CAContext.GetCertSN();
                if (TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQHaMi" && string.IsNullOrEmpty(signNo) && TBContext.ProjectFileInfo.CurrentProject.IsZGYS != 1)
                {
                    TorveRex.Bizlogic.Common.MsgBoxA.ShowError("请使用新疆CA数字证书进行投标文件生成!"); TBContext.FireProcessEnd(); return;
                }
                // Elsewhere, a missing certificate outside IsZGYS projects asks the user whether
                // to continue without producing an encrypted file; answering No stops generation.
                if (string.IsNullOrEmpty(signNo) && TBContext.ProjectFileInfo.CurrentProject.IsZGYS != 1)
                {
                    if (!TorveRex.Bizlogic.Common.MsgBoxA.ShowQuestionYesNo("未检测到CA锁，将无法生成加密文件！是否继续？"))
                    {
                        TBContext.FireProcessEnd();
                        return;
                    }
                }
                // TBDW fallback chain: empty, "none" or a single space is replaced by the
                // certificate unit name. If that is still empty or "none", the first DWName from
                // QyXinYongList is used.
                if (string.IsNullOrEmpty(TBContext.TBDW) || TBContext.TBDW == "none" || TBContext.TBDW == " ")
                {
                    TBContext.TBDW = TBContext.CAContext.GetCertUnitName();
                }
                if (TBContext.TBDW == "none" || TBContext.TBDW == "" || TBContext.TBDW == null)
                {
                    TBContext.TBDW = TBContext.ProjectFileInfo.ExecuteToString("select DWName from QyXinYongList");
                }
                // This flag, together with IsNeedJM, decides whether the encryption branch and the
                // encrypted copies run.
                TBContext.IsHaveCAZhengShu = !string.IsNullOrEmpty(signNo);

                // TB.xml and TB2.xml are deleted first so a file left from an earlier run cannot
                // be mistaken for fresh output later.
                string genXmlFilePath = TBContext.TemplatePath + "\\TB.xml";
                FileOpi.Delete(genXmlFilePath);
                string genNgrsXmlFilePath = TBContext.TemplatePath + "\\TB2.xml";
                FileOpi.Delete(genNgrsXmlFilePath);

                // The temp_TB folder is recreated empty on each run.
                string xsdtempPath = TBContext.TemplatePath + "\\temp_TB";
                if (Directory.Exists(xsdtempPath))
                {
                    Directory.Delete(xsdtempPath, true);
                }
                Directory.CreateDirectory(xsdtempPath);
                string resultBS = "";
                string resultGL = "";
                // genType is a field on the shared BiaoShuManage object, so it must be set before
                // each CreatXMLFiles call. JJ writes TB.xml and JS writes TB2.xml. The returned
                // strings are passed to the CA step as FileGLGuid.
                if (IsNeedCreateDZLB)
                {
                    TBContext.BiaoShuManage.genType = BiaoShuManage.GenType.JJ;
                    resultBS = TBContext.BiaoShuManage.CreatXMLFiles(genXmlFilePath, KBYLB);
                    TBContext.BiaoShuManage.genType = BiaoShuManage.GenType.JS;
                    resultGL = TBContext.BiaoShuManage.CreatXMLFiles(genNgrsXmlFilePath, KBYLB);
                }
                else
                {
                    TBContext.BiaoShuManage.genType = BiaoShuManage.GenType.DZLB;
                    resultBS = TBContext.BiaoShuManage.CreatXMLFiles(genXmlFilePath, KBYLB);
                }
                TBContext.FireDoProcess("XSD校验", 55);
                string encryptXMLFilePath = ""; string encryptXMLFilePathSec = "";
                // The encryption branch needs both a certificate and IsNeedJM. Without it, only
                // the unencrypted XML is produced and copied.
                if (TBContext.IsHaveCAZhengShu && IsNeedJM())
                {
                    // A TBDW of fewer than 5 characters shows tip GZ007 with that name, and
                    // anything but OK stops generation.
                    if (TBContext.TBDW.Length < 5)
                    {
                        Dictionary<string, string> paramArray = new Dictionary<string, string>();
                        paramArray.Add("TBDW", TBContext.TBDW);
                        paramArray.Add("_solutionTitle", @"具体步骤：");
                        if (new MsgTips("GZ007", paramArray).ShowDialog() != DialogResult.OK)
                        {
                            TBContext.FireProcessEnd();
                            return;
                        }
                    }
                    encryptXMLFilePath = TBContext.TemplatePath + "\\TB(加密).xml";
                    encryptXMLFilePathSec = TBContext.TemplatePath + "\\TB技术标(加密).xml";

                    FileOpi.Delete(encryptXMLFilePath);
                    string filePath = TBContext.TemplatePath + "\\ZBRcer.cer";
                    FileOpi.Delete(filePath);
                    //写入招标人公钥证书
                    dv = TBContext.ProjectFileInfo.ExecuteDataView("select ZBREncryptPubKey from ZBRPubKey");
                    string zbrcb64str = Convert.ToBase64String(dv[0][0] as byte[]);
                    zbrcb64str = zbrcb64str.Replace('\r', ' ');
                    zbrcb64str = zbrcb64str.Replace(" ", "");
                    string retstr = "-----BEGIN CERTIFICATE-----\r\n" + zbrcb64str + "\r\n-----END CERTIFICATE-----";
                    File.WriteAllText(filePath, retstr);

                    // When CheckFileSize fails, the method returns inside the try and the finally
                    // block hides the overlay.
                    if (!CheckFileSize(genXmlFilePath))
                    {
                        return;
                    }
                    //哈密地区无CA锁时提示无法生成
                    if (TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQHaMi" && string.IsNullOrEmpty(TBContext.CAContext.GetCertSN()))
                    {
                        TorveRex.Bizlogic.Common.MsgBoxA.ShowError("请使用新疆CA数字证书制作生成投标文件!");
                        return;
                    }
                    TBContext.FireDoProcess("文件加密", 60);
                    // Progress events raised by the CA library during encryption are forwarded to
                    // ImportProgressBar.
                    AlvorioCaDotNet.CABase.importProcess += ImportProgressBar;
                    //软件版本信息
                    string strMD5 = BasicDB.Instance.BanBenHao;
                    string strMD6 = ComFunction.ComputeHashString(Encoding.UTF8.GetBytes(strMD5));
                    string bdNo = ComFunction.ReplaceZhunYiFileName(TBContext.ProjectFileInfo.CurrentProject.GCBH);
                    // The bid section name is passed through ReplaceZhunYiFileName, and "m³" is
                    // spelled out as 立方米 before it is handed to the CA library.
                    string bdName = ComFunction.ReplaceZhunYiFileName(TBContext.ProjectFileInfo.CurrentProject.GCMC).Replace("m³", "立方米");
                    Dictionary<string, string> paramArrayCA = TBContext.CAContext.CAParamInstance();
                    // Two paths are joined with the separator "*_@_#", technical (TB2.xml) first
                    // and then economic (TB.xml). Two output paths are given only when TBFileCount
                    // is "2"; otherwise there is one encrypted output even for two inputs.
                    paramArrayCA["OrgFilePath"] = IsNeedCreateDZLB == true ? genNgrsXmlFilePath + "*_@_#" + genXmlFilePath : genXmlFilePath;  //签名原始文件
                    paramArrayCA["TBFilePath"] = IsNeedCreateDZLB == true && TBContext.BasicDB.TBFileCount == "2" ? encryptXMLFilePathSec + "*_@_#" + encryptXMLFilePath : encryptXMLFilePath; //输出文件
                    // IsZGYS projects use crypt type "4"; all others use BasicDB's JiaMi value.
                    paramArrayCA["CryptType"] = TBContext.ProjectFileInfo.CurrentProject.IsZGYS == 1 ? "4" : BasicDB.Instance.JiaMi.ToString();  //加密类型
                    // AppSecret is cleared unless the CA type matches EMPCAType. The ZhongZhao
                    // branch below sets it again from BasicDB.
                    if (!TBContext.CAContext.CAType.ToString().Equals(TorveRex.Bizlogic.@global.TBContext.Instance.EMPCAType))
                    {
                        paramArrayCA["AppSecret"] = "";
                    }
                    // A ZhongZhao project using the national CA type switches to EncryMode "5",
                    // passes the ZZ service settings and QrCodeType "2", and restores CryptType to
                    // JiaMi even for IsZGYS projects.
                    if (TBContext.BasicDB.IsZhongZhaoProject && TBContext.CAContext.GetRecognitionInfo("catype").Equals(TBContext.QGCAType))
                    {
                        paramArrayCA["CryptType"] = BasicDB.Instance.JiaMi.ToString();
                        paramArrayCA["EncryMode"] = "5";
                        paramArrayCA["ZZTradingSystemCode"] = TBContext.BasicDB.ZZ_TradingSystemCode;
                        paramArrayCA["ZZCaShareComponentServiceUrl"] = TBContext.BasicDB.ZZ_ServiceUrl;
                        paramArrayCA["ZZClientId"] = TBContext.BasicDB.ZZ_ClientId;
                        paramArrayCA["ZZClientSecret"] = TBContext.BasicDB.ZZ_ClientSecret;
                        paramArrayCA["ZZSignatureSecret"] = TBContext.BasicDB.ZZ_SignatureSecret;
                        paramArrayCA["QrCodeType"] = "2";
                        paramArrayCA["AppSecret"] = TBContext.BasicDB.AppSecret;
                    }
                    else
                    {
                        // Other projects use QrCodeType "9" and EncryMode "3" when the SM
                        // algorithm is on, else "1".
                        paramArrayCA["QrCodeType"] = "9";
                        paramArrayCA["EncryMode"] = (TBContext.BasicDB.IsSMAlgorithm ? 3 : 1).ToString();
                    }
                    // EnvelopeAlgorithm follows the same mapping: "3" with the SM algorithm, "1"
                    // otherwise. Digest is "3" only with the SM algorithm and empty otherwise.
                    paramArrayCA["EnvelopeAlgorithm"] = (TBContext.BasicDB.IsSMAlgorithm ? 3 : 1).ToString();
                    paramArrayCA["ZBBCertCAType"] = "";
                    paramArrayCA["ZBBCertPaths"] = "";
                    paramArrayCA["ZBRCertCAType"] = TBContext.ProjectFileInfo.CurrentProject.ZBFileCAType;
                    paramArrayCA["CertPath"] = filePath;
                    paramArrayCA["TBFileGuid"] = TBContext.ProjectFileInfo.CurrentProject.UseZBFileGuid;
                    paramArrayCA["FileGLGuid"] = IsNeedCreateDZLB ? resultGL + "*_@_#" + resultBS : resultBS;
                    paramArrayCA["BiaoDuanNo"] = bdNo;
                    paramArrayCA["BiaoDuanName"] = bdName;
                    paramArrayCA["Version"] = TBContext.BasicDB.DataFileVersion.Replace("V", "");
                    paramArrayCA["SoftVersion"] = strMD5;
                    paramArrayCA["FileType"] = strMD6;
                    paramArrayCA["Digest"] = TBContext.BasicDB.IsSMAlgorithm ? "3" : "";
                    // UnitName is passed only when a CA mode is in use, that is, when CAModeType
                    // is not EpCAMode_NoCA.
                    if (TBContext.BasicDB.CAModeType != BasicDB.EpCAModeType.EpCAMode_NoCA)//bjca取消设置
                    {
                        paramArrayCA["UnitName"] = TBContext.TBDW;
                    }
                    // MachineKey and isNeedTBRCertInfo are added only when their BasicDB settings
                    // call for them, so the CA library receives them only for those
                    // configurations.
                    if (TBContext.BasicDB.IsUseEpReadFile)
                    {
                        paramArrayCA["MachineKey"] = TBContext.CAContext.GetCurrentMachineKey2();
                    }
                    if (!string.IsNullOrEmpty(TBContext.BasicDB.IsNeedTBRCertInfo))
                    {
                        paramArrayCA["isNeedTBRCertInfo"] = TBContext.BasicDB.IsNeedTBRCertInfo;
                    }
                    // A return code of "1" means success; any other code is logged and turned into
                    // an exception.
                    AlvorioCaDotNet.TBFile.RtnMsg creatTBretMsg = TBContext.CAContext.CreateTBFile(paramArrayCA);
                    if (creatTBretMsg.RtnCode != "1")
                    {
                        Golobal.Log.Error("生成最终加密投标文件XML失败！ 返回值：" + creatTBretMsg.RtnCode + "--" + creatTBretMsg.RtnContent);
                        // C010 and C005 are raised as plain exceptions so they reach the catch's
                        // message box. Other codes become AlvorioCaDotNetException, which the
                        // catch rethrows.
                        if (creatTBretMsg.RtnCode == "C010" || creatTBretMsg.RtnCode == "C005")
                        {
                            throw new Exception(creatTBretMsg.RtnCode + ":" + creatTBretMsg.RtnContent);
                        }
                        else
                        {
                            throw new TorveRex.Bizlogic.Common.AlvorioCaDotNetException("生成最终加密投标文件XML失败：" + creatTBretMsg.RtnCode + "！\r\n" + creatTBretMsg.RtnContent);
                        }
                    }
                    // A success code without the encrypted file also counts as failure. The
                    // parameters are written to gen.xml in the template folder, and that file is
                    // left there when the exception is thrown.
                    if (!File.Exists(encryptXMLFilePath))
                    {
                        string endecjmstr = "<genconfig>\r\n<cfg Name='strOrgFilePath'>TB.xml</cfg>\r\n<cfg Name='strTBFilePath'>TB(加密).xml</cfg>\r\n<cfg Name='strCertPath'>ZBRcer.cer</cfg>\r\n<cfg Name='intCryptType'>" + BasicDB.Instance.JiaMi.ToString() + "</cfg>\r\n<cfg Name='nDigest'>0</cfg>\r\n<cfg Name='TBFileGuid'>" + TBContext.ProjectFileInfo.CurrentProject.UseZBFileGuid + "</cfg>\r\n<cfg Name='FileGLGuid'>" + resultBS + "</cfg>\r\n<cfg Name='strBiaoDuanNo'>" + bdNo + "</cfg>\r\n<cfg Name='strBiaoDuanName'>" + bdName + "</cfg>\r\n<cfg Name='strVersion'>" + TBContext.BasicDB.DataFileVersion.Replace("V", "") + "</cfg>\r\n</genconfig>";
                        string endecruptpath = TBContext.TemplatePath + "\\gen.xml";
                        FileOpi.Delete(endecruptpath);
                        File.WriteAllText(endecruptpath, endecjmstr, System.Text.Encoding.UTF8);
                        Golobal.Log.Error("生成最终加密投标文件XML失败！ 返回值：null");
                        throw new TorveRex.Bizlogic.Common.AlvorioCaDotNetException("生成最终加密投标文件XML失败：未找到生成后的加密文件");
                    }
                    //等待文件使用结束
                    while (true)
                    {
                        if (!ComFunction.IsFileOpen(encryptXMLFilePath))
                        {
                            break;
                        }
                        Thread.Sleep(2000);
                    }
                    // A non-empty result lists XSD problems in the encrypted XML. Messages longer
                    // than 300 characters are cut; for example, a 450-character message keeps its
                    // first 300 characters plus "...".
                    string retstrs = ComFunction.CheckGenTBXML(TBContext, encryptXMLFilePath, TBContext.BasicDB.XSDCheckArea, TBContext.ProjectFileInfo.CurrentProject.XMType, TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType);
                    if (!string.IsNullOrEmpty(retstrs))
                    {
                        if (retstrs.Length > 300)
                        {
                            retstrs = retstrs.Substring(0, 300) + "...";
                        }
                        throw new Exception("生成的投标文件存在问题:\r\n" + retstrs);
                    }
                }
                // EncryptIV and EncryptKey in ProjectInfor are set to null on every successful
                // run, whether or not the encryption branch ran.
                TBContext.ProjectFileInfo.ExecuteNonQuery("update ProjectInfor set EncryptIV=null,EncryptKey=null", null);//将EncryptIV和EncryptKey保存为空
                TBContext.FireDoProcess("文件生成成功", 100);
                TBContext.FireProcessEnd();

                #region 备份目录文件 以保存分包文件
                // The backups use the same names StepGen checks. The deletes near the start of
                // this method keep these non-overwriting copies from throwing.
                if (IsNeedCreateDZLB)
                {
                    File.Copy(genNgrsXmlFilePath, tbfpath + "\\" + projectName1 + "(不加密技术标)" + strTemp1);
                    File.Copy(genXmlFilePath, tbfpath + "\\" + projectName1 + "(不加密经济标)" + strTemp1);
                }
                else
                {
                    File.Copy(genXmlFilePath, tbfpath + "\\" + projectName1 + "(不加密)" + strTemp1);
                }
                // Encrypted backups are made only when the encryption branch ran, and each copy is
                // then passed to CheckTBREncrpt. There are two encrypted copies only for split
                // output with TBFileCount "2".
                if (TBContext.IsHaveCAZhengShu && IsNeedJM())
                {
                    if (IsNeedCreateDZLB && TBContext.BasicDB.TBFileCount == "2")
                    {
                        File.Copy(encryptXMLFilePath, tbfpath + "\\" + projectName1 + "(加密经济标)" + temp2);
                        CheckTBREncrpt(tbfpath + "\\" + projectName1 + "(加密经济标)" + temp2);
                        File.Copy(encryptXMLFilePathSec, tbfpath + "\\" + projectName1 + "(加密技术标)" + strTemp2);
                        CheckTBREncrpt(tbfpath + "\\" + projectName1 + "(加密技术标)" + strTemp2);
                    }
                    else
                    {
                        File.Copy(encryptXMLFilePath, tbfpath + "\\" + projectName1 + temp2);
                        CheckTBREncrpt(tbfpath + "\\" + projectName1 + temp2);
                    }
                }
                #endregion

                #region 成功之后的操作
                // In client mode the user must pick an output folder, and cancelling skips the
                // whole output phase. In other modes no dialog is shown, and the folder of the
                // project file is used.
                if (TBContext.OpenModel != TBContext.OCType.Clinet || dlgSaveTBFile.ShowDialog() == DialogResult.OK)
                {
                    String outPath = dlgSaveTBFile.SelectedPath;
                    if (TBContext.OpenModel != TBContext.OCType.Clinet)
                    {
                        outPath = Path.GetDirectoryName(TBContext.ProjectFilePathName);
                    }
                    // The economic XML is checked first, and the technical XML only if that check
                    // passed. A failure empties the backup folder, so StepGen will ask for
                    // generation again.
                    if (IsNeedCheckBS)
                    {
                        string strErr = CheckBS(genXmlFilePath, BiaoShuManage.GenType.JJ);
                        if (File.Exists(genNgrsXmlFilePath) && string.IsNullOrEmpty(strErr))
                        {
                            strErr = CheckBS(genNgrsXmlFilePath, BiaoShuManage.GenType.JS);
                        }
                        if (!string.IsNullOrEmpty(strErr))
                        {
                            MsgBoxA.ShowError("标书校验失败：" + strErr);
                            DirectoryOpi.TruncateDirPath(tbfpath, false);
                            return;
                        }
                    }
                    // Earlier outputs of every naming variant are removed because the copies below
                    // do not overwrite.
                    FileOpi.Delete(outPath + "\\" + projectName1 + "(加密经济标)" + temp2);//服务器生成文件
                    FileOpi.Delete(outPath + "\\" + projectName1 + "(加密技术标)" + strTemp2);//服务器生成文件
                    FileOpi.Delete(outPath + "\\" + projectName1 + "(不加密经济标)" + strTemp1);//服务器生成文件
                    FileOpi.Delete(outPath + "\\" + projectName1 + "(不加密技术标)" + strTemp1);//服务器生成文件
                    FileOpi.Delete(outPath + "\\" + projectName1 + "(加密)" + temp2);//单一文件
                    FileOpi.Delete(outPath + "\\" + projectName1 + "(不加密)" + strTemp1);//单一文件

                    // Hashes of the source files are taken before copying and compared with hashes
                    // of the copies afterwards. A missing source leaves its hash as "", which
                    // matches a missing copy.
                    string JMJJFilePath = "";
                    if (System.IO.File.Exists(encryptXMLFilePath))
                    {
                        JMJJFilePath = FileOpi.HashFile(encryptXMLFilePath);
                    }
                    string JMBJXFilePath = "";
                    string BJJSFilePath = "";
                    string BJJJFilePath = "";
                    string BJJSFilePath1 = "";
                    string BJJJFilePath1 = "";
                    // For split output, BJJJ holds the TB.xml hash and BJJS the TB2.xml hash, and
                    // JMBJX holds the encrypted technical file only for TBFileCount "2". For
                    // single output, JMBJX holds the hash of the unencrypted TB.xml.
                    if (IsNeedCreateDZLB)
                    {
                        if (TBContext.BasicDB.TBFileCount == "2" && System.IO.File.Exists(encryptXMLFilePathSec))
                        {
                            JMBJXFilePath = FileOpi.HashFile(encryptXMLFilePathSec);
                        }
                        BJJJFilePath = FileOpi.HashFile(genXmlFilePath);
                        BJJSFilePath = FileOpi.HashFile(genNgrsXmlFilePath);
                    }
                    else
                    {
                        JMBJXFilePath = FileOpi.HashFile(genXmlFilePath);
                    }
                    string JMJJFile = ""; string JMBJXFile = ""; string BJJJFile=""; string BJJSFile = "";
                    if (IsNeedCreateDZLB)
                    {
                        // Encrypted output copies are made only when the encryption branch ran.
                        // TBFileCount "1" gives one "(加密)" file and "2" gives separate economic
                        // and technical files.
                        if (IsNeedCreateDZLB && TBContext.IsHaveCAZhengShu && IsNeedJM())
                        {
                            if (TBContext.BasicDB.TBFileCount == "1")
                            {
                                System.IO.File.Copy(encryptXMLFilePath, outPath + "\\" + projectName1 + "(加密)" + temp2);
                                JMJJFile = outPath + "\\" + projectName1 + "(加密)" + temp2;
                            }
                            else if (TBContext.BasicDB.TBFileCount == "2")
                            {
                                System.IO.File.Copy(encryptXMLFilePath, outPath + "\\" + projectName1 + "(加密经济标)" + temp2);
                                System.IO.File.Copy(encryptXMLFilePathSec, outPath + "\\" + projectName1 + "(加密技术标)" + strTemp2);
                                JMJJFile = outPath + "\\" + projectName1 + "(加密经济标)" + temp2;
                                JMBJXFile = outPath + "\\" + projectName1 + "(加密技术标)" + strTemp2;
                            }
                        }
                        System.IO.File.Copy(genNgrsXmlFilePath, outPath + "\\" + projectName1 + "(不加密技术标)" + strTemp1);//非加密
                        System.IO.File.Copy(genXmlFilePath, outPath + "\\" + projectName1 + "(不加密经济标)" + strTemp1);//非加密
                        BJJSFile = outPath + "\\" + projectName1 + "(不加密经济标)" + strTemp1;
                        BJJJFile = outPath + "\\" + projectName1 + "(不加密技术标)" + strTemp1;
                    }
                    else
                    {
                        if (TBContext.IsHaveCAZhengShu && IsNeedJM())
                        {
                            System.IO.File.Copy(encryptXMLFilePath, outPath + "\\" + projectName1 + "(加密)" + temp2);
                            JMJJFile = outPath + "\\" + projectName1 + "(加密)" + temp2;
                        }
                        System.IO.File.Copy(genXmlFilePath, outPath + "\\" + projectName1 + "(不加密)" + strTemp1);//非加密
                        BJJSFile = outPath + "\\" + projectName1 + "(不加密)" + strTemp1;
                    }
                    // The copied file paths are passed to the all-in-one machine context keyed by
                    // the project's CreateGuid. Paths that were not produced remain "".
                    TBContext.AlvorioAllOneContext.PushTBFilesPath(TBContext.ProjectFileInfo.CurrentProject.CreateGuid, BJJSFile, JMJJFile, BJJJFile, JMBJXFile);

                    // The copies in the output folder are hashed under the same pairing as the
                    // sources, so each pair can be compared below.
                    string JMJJFilePath1 = "";
                    string JMBJXFilePath1 = "";
                    if (IsNeedCreateDZLB)
                    {
                        if (TBContext.BasicDB.TBFileCount == "1")
                        {
                            if (System.IO.File.Exists(outPath + "\\" + projectName1 + "(加密)" + temp2))
                            {
                                JMJJFilePath1 = FileOpi.HashFile(outPath + "\\" + projectName1 + "(加密)" + temp2);
                            }
                            if (System.IO.File.Exists(outPath + "\\" + projectName1 + "(加密技术标)" + strTemp2))
                            {
                                JMBJXFilePath1 = FileOpi.HashFile(outPath + "\\" + projectName1 + "(加密技术标)" + strTemp2);
                            }
                        }
                        else if (TBContext.BasicDB.TBFileCount == "2")
                        {
                            if (System.IO.File.Exists(outPath + "\\" + projectName1 + "(加密经济标)" + temp2))
                            {
                                JMJJFilePath1 = FileOpi.HashFile(outPath + "\\" + projectName1 + "(加密经济标)" + temp2);
                            }
                            if (System.IO.File.Exists(outPath + "\\" + projectName1 + "(加密技术标)" + strTemp2))
                            {
                                JMBJXFilePath1 = FileOpi.HashFile(outPath + "\\" + projectName1 + "(加密技术标)" + strTemp2);
                            }
                        }
                        BJJJFilePath1 = FileOpi.HashFile(outPath + "\\" + projectName1 + "(不加密经济标)" + strTemp1);
                        BJJSFilePath1 = FileOpi.HashFile(outPath + "\\" + projectName1 + "(不加密技术标)" + strTemp1);
                    }
                    else
                    {
                        if (System.IO.File.Exists(outPath + "\\" + projectName1 + "(加密)" + temp2))
                        {
                            JMJJFilePath1 = FileOpi.HashFile(outPath + "\\" + projectName1 + "(加密)" + temp2);
                        }
                        JMBJXFilePath1 = FileOpi.HashFile(outPath + "\\" + projectName1 + "(不加密)" + strTemp1);
                    }
                    // Any differing pair removes every output variant, logs the hashes and asks
                    // the user to generate again. The backup folder is left as it is.
                    if (JMJJFilePath != JMJJFilePath1 || JMBJXFilePath != JMBJXFilePath1 || BJJJFilePath != BJJJFilePath1 || BJJSFilePath != BJJSFilePath1)
                    {
                        FileOpi.Delete(outPath + "\\" + projectName1 + "(不加密)" + strTemp1);//删除原路径
                        FileOpi.Delete(outPath + "\\" + projectName1 + "(加密)" + temp2);
                        FileOpi.Delete(outPath + "\\" + projectName1 + "(加密经济标)" + temp2);
                        FileOpi.Delete(outPath + "\\" + projectName1 + "(加密技术标)" + strTemp2);
                        FileOpi.Delete(outPath + "\\" + projectName1 + "(不加密经济标)" + strTemp1);
                        FileOpi.Delete(outPath + "\\" + projectName1 + "(不加密技术标)" + strTemp1);
                        Golobal.Log.Error("投标文件生成出错!" + "\r\n" + "复制到指定目录时失败，原md5:" + JMJJFilePath + "和" + JMBJXFilePath + " 复制后md5:" + JMJJFilePath1 + "和" + JMBJXFilePath1);
                        TorveRex.Bizlogic.Common.MsgBoxA.ShowError("投标文件生成出错，请重新生成!" + "\r\n" + "复制到指定目录时失败");
                        return;
                    }
                    // Certificate types of the EMP kind get a reminder to bring the phone
                    // certificate (or, for DQHaMi, the area's certificate device) for decryption.
                    // Other types get the CA lock reminder. A configured tip text replaces the
                    // default message.
                    if (TBContext.IsEMPCAType(TBContext.CAContext.CAType.ToString()))
                    {
                        if (TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQHaMi")
                        {
                            TorveRex.Bizlogic.Common.MsgBoxA.ShowInformation(string.IsNullOrEmpty(TBContext.BasicDB.BZT_CreateTip) ? "文件生成成功!\r\n请务必携带当前生成标书时所使用的标证通按招标文件要求进行解密!" : TBContext.BasicDB.BZT_CreateTip);
                        }
                        else
                        {
                            TorveRex.Bizlogic.Common.MsgBoxA.ShowInformation(string.IsNullOrEmpty(TBContext.BasicDB.BZT_CreateTip) ? "文件生成成功!\r\n请务必携带当前生成标书时所使用的手机证书按招标文件要求进行解密!" : TBContext.BasicDB.BZT_CreateTip);
                        }
                    }
                    else
                    {
                        TorveRex.Bizlogic.Common.MsgBoxA.ShowInformation(string.IsNullOrEmpty(TBContext.BasicDB.CA_CreateTip) ? "文件生成成功!\r\n请务必携带当前生成标书时所插的CA锁按招标文件要求进行解密!" : TBContext.BasicDB.CA_CreateTip);
                    }
                    // Explorer opens with the economic unencrypted file selected for split output,
                    // or with the single unencrypted file otherwise.
                    if (IsNeedCreateDZLB)
                    {
                        ComFunction.CallAppExRun("Explorer", "/select," + outPath + "\\" + projectName1 + "(不加密经济标)" + strTemp1);
                    }
                    else
                    {
                        ComFunction.CallAppExRun("Explorer", "/select," + outPath + "\\" + projectName1 + "(不加密)" + strTemp1);
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // CA library errors are matched by type name and rethrown as a new exception
                // carrying only the message. The finally block still runs, but the backup folder
                // is not emptied for them.
                TBContext.FireProcessEnd();
                if (ex.GetType().Name == "AlvorioCaDotNetException")
                {
                    throw new TorveRex.Bizlogic.Common.AlvorioCaDotNetException(ex.Message);
                }
                // Every other error is logged and shown, and the project's backup folder is
                // emptied so StepGen reports generation as not done.
                Golobal.Log.Error("生成失败", ex);
                TorveRex.Bizlogic.Common.MsgBoxA.ShowError("生成失败:" + ex.Message);
                string gcbh = ComFunction.ReplaceFileName(TBContext.ProjectFileInfo.CurrentProject.GCBH);
                //清空文件夹
                DirectoryOpi.TruncateDirPath(Application.StartupPath + "\\标书备份\\" + gcbh, false);
            }
            finally
            {
                // Runs after every path through the try, including the early returns and the
                // rethrow.
                this.RefreshPage();
                HideOpaqueLayer();
            }
        }
        /// <summary>
        /// Shows the BiaoShuInfoConfirm dialog on top, with the context and the validated PDF
        /// links. The four ref values are reset first, so a cancelled dialog returns false with
        /// IsRegistCert, IsNeedCheckBS and IsLimitBS false and KBYLB null.
        /// </summary>
        protected override bool ShowConvertFrm(ref bool IsRegistCert, ref DataTable KBYLB, ref bool IsNeedCheckBS, ref bool IsLimitBS, List<string> lstPdfLinks)
        {
            if (TorveRex.Bizlogic.@global.TBContext.Instance.IsSelectedEntity == TorveRex.Bizlogic.@global.BasicDB.CAModeSelected.None)
            {
                TorveRex.Bizlogic.Common.MsgBoxA.ShowInformation("请先选择证书认证方式！"); return false;
            }
            IsRegistCert = false;
            IsNeedCheckBS = false;
            IsLimitBS = false;
            KBYLB = null;
            BiaoShuInfoConfirm ifm = new BiaoShuInfoConfirm();
            ifm.TopMost = true;
            ifm.TBContext = TBContext;
            ifm.lstPdfLinks = lstPdfLinks;
            if (ifm.ShowDialog() != DialogResult.OK)
            {
                return false;
            }
            KBYLB = ifm.KBYLB;
            IsRegistCert = ifm.IsRegistCert;
            IsNeedCheckBS = ifm.IsNeedCheckBS;
            IsLimitBS = ifm.IsLimitBS;
            return true;
        }
        /// <summary>
        /// Adds a check to the base Check1. For template HTGCSGJL2022 with CheckNetZiLiao on, a
        /// bidder-information row (投标人基本情况表, DisplayType 23) requires at least one chosen node row
        /// (IsChoose true, isnode 0) in QyXinYongList.
        /// </summary>
        public override bool Check1(DataView dv)
        {
            if (!base.Check1(dv))
            {
                return false;
            }
            //检测投标人基本情况表是否已挑选诚信库资料
            if (BasicDB.Instance.CheckNetZiLiao && TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HTGCSGJL2022")
            {
                // The RowFilter set here, or "IsGen =0" below, stays on the shared view when the
                // method returns; Check3 resets the filter itself before reading.
                dv.RowFilter = "FileName='投标人基本情况表' and DisplayType =23 ";
                if (dv.Count > 0)
                {
                    string ContentXM = "";
                    foreach (DataRowView dr in dv)
                    {
                        ContentXM += dr["FileName"]?.ToString() + "\r\n";
                    }
                    dv.RowFilter = "IsGen =0";
                    // If nothing is chosen, tip GZ010 lists the menu names. Its message tells the
                    // user to sync the credit library first when QyXinYongList is empty, or to go
                    // back and pick materials otherwise.
                    if (TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from QyXinYongList where IsChoose=true and isnode = 0") == 0)
                    {
                        Dictionary<string, string> paramArray = new Dictionary<string, string>();
                        paramArray.Add("NodeList", ContentXM);
                        if (TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from QyXinYongList") == 0)
                        {
                            paramArray.Add("Message", "请先点击【同步诚信库】获取会员库信息，再点击【挑选材料】进行资料挑选！");
                        }
                        else
                        {
                            paramArray.Add("Message", "请先返回以下菜单，再点击【挑选材料】进行资料挑选！");
                        }
                        paramArray.Add("_solutionTitle", @"菜单名称：");
                        new MsgTips("GZ010", paramArray).ShowDialog();
                        return false;
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Runs in two phases. First, rows that need a seal but have none, excluding FileLX "4",
        /// are listed in tip GZ009 and the check fails. Then the links in the PDFs of rows with
        /// DisplayType 23, 5, 6, 7 or 14 are validated, and the mirror links that pass are
        /// collected for the confirmation dialog.
        /// </summary>
        protected override bool Check3(DataView dv, out List<string> lstPdfLinks)
        {
            lstPdfLinks = new List<string>();

            //检查投标阶段必须签章
            dv.RowFilter = "IsNeedQianZhang =1 and IsQianZhang=0";

            string strerr = "";
            foreach (DataRowView dr in dv)
            {
                if (dr["FileLX"].ToString() == "4")
                {
                    continue;//暂时不管施工方案类型的图纸
                }
                strerr += dr["RealName"]?.ToString() + "\r\n";
            }
            // Removes the trailing line break. For example, "A\r\nB\r\n" becomes "A\r\nB".
            strerr = strerr.TrimEnd('\n').TrimEnd('\r'); ;
            dv.RowFilter = "";
            if (!string.IsNullOrEmpty(strerr))
            {
                Dictionary<string, string> paramArray = new Dictionary<string, string>();
                paramArray.Add("NodeList", strerr);
                paramArray.Add("_solutionTitle", @"节点名称：");
                new MsgTips("GZ009", paramArray).ShowDialog();
                return false;
            }
            //检查里的菜单都检查 超链接
            dv.RowFilter = "DisplayType in(23,5,6,7,14)";
            strerr = "";
            for (int i = 0; i < dv.Count; i++)
            {
                List<string> beforeList = ComFunction.GetPdfLinks(TBContext.ProjectFileInfo.GetPDFFile(dv[i]["RealName"].ToString(), dv[i]["FileCatalog"].ToString()), false);
                foreach (string s in beforeList)
                {
                    // Outside DQHeTian and template HMFJSZSG, every link must contain the
                    // configured ShowZhiLiaoIP, compared case-insensitively. The first failing
                    // link stops only this inner loop.
                    if (TBContext.DQInfo != "DQHeTian" && TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode != "HMFJSZSG")
                    {
                        if (!s.ToLower().Contains(TBContext.BasicDB.ShowZhiLiaoIP.ToLower()))
                        {
                            // strerr is overwritten rather than appended, so when several files
                            // fail, the warning names the last one checked.
                            strerr = ("经检测您的投标文件【" + dv[i]["RealName"]?.ToString() + ".pdf】文件中企业和人员的超链接地址不是最新的，请重新同步诚信库后再继续操作！" + "\r\n");
                            break;
                        }
                    }
                }
                #region 检测所属企业和人员没有选择情况
                foreach (string s in beforeList)
                {
                    // 15 is the length of "showziliao.aspx". A link with nothing after it except
                    // '?' counts as a missed selection. This loop does not break, so every link is
                    // examined.
                    int i1 = s.ToLower().IndexOf("showziliao.aspx");
                    if ((i1 >= 0 && string.IsNullOrEmpty(s.Substring(i1 + 15).TrimStart('?'))))
                    {
                        strerr = ("经检测您的投标文件【" + dv[i]["RealName"]?.ToString() + ".pdf】文件中企业和人员的扫描件存在漏选的可能，请核实修正后再继续操作！" + "\r\n");
                    }
                }
                foreach (string s in beforeList)
                {
                    // Mirror links must carry a query containing danweiguid, clientguid, filecode
                    // and stamptime.
                    if (s.ToLower().Contains("mirror"))
                    {
                        int t = s.IndexOf("?");
                        string ss = s.Substring(t + 1).ToLower();
                        if (string.IsNullOrEmpty(ss) || !ss.Contains("danweiguid") || !ss.Contains("clientguid") || !ss.Contains("filecode") || !ss.Contains("stamptime"))
                        {
                            strerr = ("经检测您的投标文件【" + dv[i]["RealName"]?.ToString() + ".pdf】文件中企业和人员的扫描件存在漏选的可能，请核实修正后再继续操作！" + "\r\n");
                            break;
                        }
                        string[] sss = ss.Split('&');
                        // After splitting the query on '&', parts 0 and 1 must be exactly 47
                        // characters, part 2 longer than 11, part 3 longer than 5, and part 6
                        // either 29 or 31 characters.
                        if (sss[0].Length != 47 || sss[1].Length != 47 || sss[2].Length <= 11 || sss[3].Length <= 5 || (sss[6].Length != 29 && sss[6].Length != 31))
                        {
                            strerr = ("经检测您的投标文件【" + dv[i]["RealName"]?.ToString() + ".pdf】文件中企业和人员的扫描件存在漏选的可能，请核实修正后再继续操作！" + "\r\n");
                            break;
                        }
                        // If FetchHuiYuanInfoDate does not parse, date stays DateTime.MinValue.
                        // Part 6, with %20 turned into spaces, must contain the date formatted as
                        // yyyy/MM/dd HH:mm:ss with invariant culture.
                        DateTime date;
                        DateTime.TryParse(TBContext.ProjectFileInfo.FetchHuiYuanInfoDate, out date);
                        if (!sss[6].ToString().Replace("%20", " ").Contains(date.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo)))
                        {
                            strerr = ("经检测您的投标文件【" + dv[i]["RealName"]?.ToString() + ".pdf】文件中企业和人员的扫描件时间不正确，请重新同步后再挑选资料！" + "\r\n");
                            break;
                        }
                        // Only mirror links that pass every rule reach lstPdfLinks. Links without
                        // "mirror" are validated above but never collected.
                        lstPdfLinks.Add(s);
                    }
                }
                #endregion
            }
            // The filter is cleared so later checks start from the full list.
            dv.RowFilter = "";
            strerr = strerr.TrimEnd('\n').TrimEnd('\r'); ;
            if (!string.IsNullOrEmpty(strerr))
            {
                MsgBoxA.ShowWarning(strerr);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Builds a &lt;files&gt; XML list of PDFs in order: directory, selected rows, then the
        /// scan printout. It merges them into 投标文件(预览).pdf and stores the result path and a note in
        /// retViewBs. The lock on this instance keeps a second preview from running on the same
        /// page at the same time.
        /// </summary>
        protected override void ViewBSFile()
        {
            lock (this)
            {
                DataView dv = GetListData();
                if (!Check1(dv))
                {
                    return;
                }
                if (!Check2(dv))
                {
                    return;
                }

                string filepath = "投标文件(预览).pdf";
                TBContext.FireInitProcessBar("准备预览标书", 0, 100, ProcessEventArgs.SowType.Normal, false);
                TBContext.FireDoProcess("下载扫描件...", 10);
                string gsfile = "";
                // Scanned attachments are not downloaded for DQHeTian; gsfile stays "", and the
                // later File.Exists check skips it.
                if (TBContext.DQInfo != "DQHeTian")
                {
                    gsfile = GenScanFilePDF();
                }
                TBContext.FireDoProcess("自动生成标书文件目录...", 40);
                string mulufile = GenDirectoryPDFFile(dv);
                TBContext.FireDoProcess("文件转换准备中...", 60);
                string bsfile = "<files>";
                if (File.Exists(mulufile))
                {
                    // The generated directory PDF is always listed first, with id 0.
                    bsfile += "<file id='" + 0 + "' bname='" + "目录" + "'>" + mulufile + "</file>";
                }
                ArrayList exisitName = new ArrayList();
                int i = 0;
                for (i = 0; i < dv.Count; i++)
                {
                    // With FileTypeForPrint JS, a row is kept only if its DisplayType is "-1" or
                    // its FileLX is "9" or "7". JJ keeps the opposite set. For example,
                    // DisplayType 5 with FileLX 9 is kept for JS and skipped for JJ.
                    if (FileTypeForPrint == BiaoShuManage.GenType.JS && dv[i]["DisplayType"].ToString() != "-1" && dv[i]["FileLX"].ToString() != "9" && dv[i]["FileLX"].ToString() != "7")
                    {
                        continue;
                    }
                    if (FileTypeForPrint == BiaoShuManage.GenType.JJ && dv[i]["DisplayType"].ToString() != "-1" && (dv[i]["FileLX"].ToString() == "9" || dv[i]["FileLX"].ToString() == "7"))
                    {
                        continue;
                    }
                    if (dv[i]["DisplayType"].ToString() == "31" && dv[i]["FileLX"].ToString() == "66")
                    {
                        continue;
                    }
                    // When a RealName repeats, the temp PDF already listed under that name is
                    // moved to a free file name, and every occurrence of the old path in bsfile is
                    // replaced with the new one.
                    if (exisitName.Contains(dv[i]["RealName"].ToString()))
                    {
                        string fileName1 = TBContext.TemplateTmpPath + dv[i]["RealName"] + ".pdf";
                        string filename2 = FileOpi.GetAvailableFileName(fileName1);
                        File.Move(fileName1, filename2);
                        bsfile = bsfile.Replace(fileName1, filename2);
                    }
                    //施工方案和流程编辑的文件按目录逐个加入
                    if (TBContext.ProjectFileInfo.GetTechMakeType(dv[i]["DisplayType"].ToString()) == TBContext.TechMakeType.LoadContent)
                    {
                        DataView dvFolders = TBContext.ProjectFileInfo.ExecuteDataView("select *,(select FileType from TechPDFFile where FileName=TechTreeList.FileName) as RealType from TechTreeList  order by ID");
                        dvFolders.RowFilter = "NodeDepth=2";
                        if (dvFolders.Count == 0)
                        {
                            dvFolders.RowFilter = "NodeDepth=1";
                        }
                        foreach (DataRowView drv in dvFolders)
                        {
                            String where = "Ehash='" + ComFunction.ReplaceSql(Convert.ToString(drv["NodeName"])) + "'";
                            DataView dvContents = TBContext.ProjectFileInfo.ExecuteDataView("select * from TechPDFFile where " + where);
                            foreach (DataRowView drvContent in dvContents)
                            {
                                if (drvContent["FileType"].ToString() == "1")//文件
                                {
                                    string filePath = TBContext.ProjectFileInfo.GetTechPDFFile(drvContent["FileName"].ToString());
                                    // bname joins RealName, Ehash and FileName with '-' after
                                    // ReplaceZhunYiFileName, and any '|' is removed.
                                    bsfile += "<file id='" + i + "' bname='" + ComFunction.ReplaceZhunYiFileName(dv[i]["RealName"] + "-" + drvContent["Ehash"] + "-" + drvContent["FileName"]).Replace("|", "") + "'>" + filePath + "</file>";
                                }
                            }
                        }
                    }
                    else
                    {
                        string filePath2 = TBContext.ProjectFileInfo.GetPDFFile(dv[i]["RealName"]?.ToString(), dv[i]["FileCatalog"]?.ToString());
                        bsfile += "<file id='" + i + "' bname='" + dv[i]["RealName"] + "'>" + filePath2 + "</file>";
                    }
                    exisitName.Add(dv[i]["RealName"].ToString());
                }
                // After the loop i equals dv.Count, so the scan printout gets an id one past the
                // last row, or 0 when the view is empty.
                if (File.Exists(gsfile))
                {
                    bsfile += "<file id='" + i + "' bname='" + "扫描件打印" + "'>" + gsfile + "</file>";
                }
                bsfile += "</files>";
                TBContext.FireDoProcess("文件转换PDF格式中，请耐心等待...", 70);
                string mergefilename = TBContext.TemplateTmpPath + filepath;
                string strErr1 = "";
                // Without mixed signatures, the merge routine is chosen by PdfOpenType in the
                // order XS, DJ, H5, then the default MergePDF. With mixed signatures MergePDF is
                // always used. retViewBs[1] receives the note matching each routine.
                if (!MixedSignature())
                {
                    if (MergePdfFiles.IsXSPDF(TBContext.BasicDB.PdfOpenType))
                    {
                        strErr1 = MergePdfFiles.MergePDFWidhQZandLog(mergefilename, bsfile, false, TBContext.BasicDB.IsNeedShowPageNum, "", "");
                        this.retViewBs[1] = "此处预览将不会显示图纸文件，不会影响正常投标。";
                    }
                    else if (MergePdfFiles.IsDJPDF(TBContext.BasicDB.PdfOpenType))
                    {
                        strErr1 = MergePdfFiles.MergePDFWidhQZ4DJ(mergefilename, bsfile, false, TBContext.BasicDB.IsNeedShowPageNum, "", "");
                        this.retViewBs[1] = "此处预览将不会显示签章信息以及图纸文件，不会影响正常投标。\r\n如果需要打印带章的文件，请在下面列表中点击查看！";
                    }
                    else if (MergePdfFiles.IsH5PDF(TBContext.BasicDB.PdfOpenType))
                    {
                        strErr1 = MergePdfFiles.MergePdfFilesOverloadXML(mergefilename, bsfile, false, TBContext.BasicDB.IsNeedShowPageNum, "", "");
                        this.retViewBs[1] = "此处预览将不会显示图纸文件，不会影响正常投标。";
                    }
                    else
                    {
                        strErr1 = MergePdfFiles.MergePDF(mergefilename, bsfile, false, TBContext.BasicDB.IsNeedShowPageNum, "", "");
                        this.retViewBs[1] = "此处预览将不会显示签章信息以及图纸文件，不会影响正常投标。\r\n如果需要打印带章的文件，请在下面列表中点击查看！";
                    }
                }
                else
                {
                    strErr1 = MergePdfFiles.MergePDF(mergefilename, bsfile, false, TBContext.BasicDB.IsNeedShowPageNum, "", "");
                    this.retViewBs[1] = "此处预览将不会显示签章信息以及图纸文件，不会影响正常投标。\r\n如果需要打印带章的文件，请在下面列表中点击查看！";
                }

                // A non-empty result from the merge is shown in tip GZ012. Cancel just finishes
                // the progress bar. OK overwrites the saved preview with the EmptyDoc resource and
                // clears retViewBs[0].
                if (!string.IsNullOrEmpty(strErr1))
                {
                    Dictionary<string, string> paramArray = new Dictionary<string, string>();
                    paramArray.Add("Message", strErr1);
                    paramArray.Add("_solutionTitle", @"解决方法：");
                    if (new MsgTips("GZ012", paramArray).ShowDialog() != DialogResult.OK)
                    {
                        TBContext.FireDoProcess("", 100);
                        return;
                    }
                    else
                    {
                        //清除本次投标文件预览
                        File.WriteAllBytes(TBContext.TemplateSavaPath + filepath, TorveRex.Bizlogic.Properties.Resources.EmptyDoc);
                        retViewBs[0] = "";
                        return;
                    }

                }
                else
                {
                    // The saved preview is replaced by a copy of the merged file, and retViewBs[0]
                    // points at the merged file in the temp folder.
                    TBContext.FireDoProcess("文件保存中...", 80);
                    FileOpi.Delete(TBContext.TemplateSavaPath + filepath);
                    TBContext.FileOpi.Copy(mergefilename, TBContext.TemplateSavaPath + filepath, false);
                    TBContext.FireDoProcess("文件合并完成", 100);
                    retViewBs[0] = mergefilename;
                }
            }
        }
        public GenTouBiaoFile()
            : base()
        {
        }
    }
}
