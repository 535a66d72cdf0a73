/*
 * Imports the bid list file into a project. ShowLoad sets flags and removes tabs before the base
 * form loads. toolAdd_Click lets the user pick a file whose extension depends on XMType, and
 * decompresses it into a temp copy for types 2 and 3 under the new layout. It may then reset the
 * shared XSDCheckArea from the tender list, validate the file with XSDCheckQD, and fill the grid
 * with InitDataGrid. It saves the file twice only when all of that left checkJinJi true.
 * XSDCheckQD maps version attributes of the tender list and the bid list to area codes and rejects
 * mismatches before running the schema check.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;
using DelSole.DotZLibCompressor;
using AlvorioWinLib.Common;
using TorveRex.Bizlogic;
using TorveRex.UI.QDManage;
using System.IO;
using TorveRex.Bizlogic.@global;
using TorveRex.Bizlogic.Common;
using CCWin.SkinControl;
using System.Xml.Linq;
using System.Xml.XPath;
using System.Xml.Serialization;
using NPOI.HSSF.Model;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Linq;
using CCWin;

namespace TorveRex.UI.MeltaLor
{
    [TBUI("3", true)]
    public class frmXMLQD : TorveRex_UI.QDManage.frmXMLQD
    {
        /// <summary>
        /// This flag is reset to true on every import. A failed decompression, or an InitDataGrid
        /// failure or empty result, sets it to false, and toolAdd_Click then returns before saving.
        /// </summary>
        protected bool checkJinJi = true;//设置是否校验企业基本信息
        /// <summary>
        /// Only ShowLoad clears this flag, for transport or water-conservancy templates whose
        /// XSDCheckArea is "97". It decides whether the file is decompressed and which XML layout
        /// InitDataGrid reads.
        /// </summary>
        protected bool IsNewQd = true;
        public frmXMLQD()
        {
            // Because Column3 is removed here, InitDataGrid checks that the column exists before
            // setting its header.
            dgvList.Columns.Remove("Column3");
        }
        public override void ShowLoad()
        {
            // AllowExcelQDImport is read later by InitExcelQDPanel to choose how the Excel import
            // panel starts.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempName.Contains("交通") || TBContext.ProjectFileInfo.CurrentProject.UseZBTempName.Contains("水利"))
            {
                AllowExcelQDImport = true;
                if (TBContext.BasicDB.XSDCheckArea == "97")//添加   加载参考清单里的07福建2016招标文件下工程量核对问题    
                {
                    IsNewQd = false;
                }
            }

            // This is the same template-code and GCBH condition that toolAdd_Click uses for
            // iszxbzversion.
            if (TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "LYZDJXB_MQD" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "LYZHPGFX_MQD" ||
                TBContext.ProjectFileInfo.CurrentProject.GCBH == "A3205820001000444001001")
            {
                tabUploadQD.TabPages.Remove(tabPageCover);
                tabUploadQD.TabPages.Remove(tabZongSM);
            }

            // The base load runs only after these flags and tab removals are in place.
            base.ShowLoad();
        }
        protected override bool XSDCheckQD(string XMLPath)
        {
            // Only the listed AreaName values use the version matching below; every other area
            // goes to the base check.
            if (TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQZhangZhou"
                || TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQSanMing"
                || TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQSanMing2"
                || TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQPuTian"
                || TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQNingDe"
                || TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQLongYan"
                || TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQNanPing" || TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQZhangZhou2")
            {
                string ErrMsg = "";
                // The configured area code is only the starting value. It is replaced when the
                // tender list's attributes match one of the known versions, and kept otherwise.
                string xsdCheckArea = TBContext.BasicDB.XSDCheckArea;

                XmlDocument PBZBXMLInfo = new XmlDocument();
                PBZBXMLInfo.Load(TBContext.ProjectFileInfo.PbzbPath);

                // The tender list is taken as file type 911 from the highest ZBDYTimes round. When
                // that file is absent, the PBZB JingJiBiao node at PbzbPath is read instead.
                int maxTimes = TBContext.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles");
                byte[] file = TBContext.ProjectFileInfo.GetFileByFileType("911", maxTimes);

                if (file != null)
                {
                    //从tmp中获取清单
                    string strTmpQDFile = TBContext.TemplateTmpPath + "招标工程量清单.xml";
                    // The bytes are written to a fixed temp file, replacing any earlier copy, so
                    // that XmlDocument can load them from disk.
                    if (File.Exists(strTmpQDFile)) File.Delete(strTmpQDFile);
                    File.WriteAllBytes(strTmpQDFile, file);
                    XmlDocument QDXMLInfo = new XmlDocument();
                    QDXMLInfo.Load(strTmpQDFile);
                    // The mapping is VER 1.2 to 156, 2.0 to 160 and 2.1 to 195. When ZXBZMC is
                    // present, VER 1.1 maps to 146 and any other VER to 140. When only WJMC is
                    // present, the code is 88.
                    if (QDXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"] != null && QDXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"].Value.Equals("1.2"))//添加   加载参考清单里的07福建2016招标文件下工程量核对问题   
                    {
                        xsdCheckArea = "156";
                    }
                    else if (QDXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"] != null && QDXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"].Value.Equals("2.0"))
                    {
                        xsdCheckArea = "160";
                    }
                    else if (QDXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"] != null && QDXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"].Value.Equals("2.1"))
                    {
                        xsdCheckArea = "195";
                    }
                    else if (QDXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["ZXBZMC"] != null)//2017v兼容
                    {
                        if (QDXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"] != null && QDXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"].Value.Equals("1.1"))
                        {
                            xsdCheckArea = "146";
                        }
                        else
                        {
                            xsdCheckArea = "140";
                        }
                    }
                    else if (QDXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["WJMC"] != null)//2016兼容
                    {
                        xsdCheckArea = "88";
                    }
                }
                else
                {
                    // This uses the same mapping as the tender-list branch, applied to the PBZB
                    // JingJiBiao attributes.
                    if (PBZBXMLInfo.SelectSingleNode("/XiangMuInfo/JingJiBiao").Attributes["VER"] != null && PBZBXMLInfo.SelectSingleNode("/XiangMuInfo/JingJiBiao").Attributes["VER"].Value.Equals("1.2"))//添加   加载参考清单里的07福建2016招标文件下工程量核对问题 
                    {
                        xsdCheckArea = "156";
                    }
                    else if (PBZBXMLInfo.SelectSingleNode("/XiangMuInfo/JingJiBiao").Attributes["VER"] != null && PBZBXMLInfo.SelectSingleNode("/XiangMuInfo/JingJiBiao").Attributes["VER"].Value.Equals("2.0"))
                    {
                        xsdCheckArea = "160";
                    }
                    else if (PBZBXMLInfo.SelectSingleNode("/XiangMuInfo/JingJiBiao").Attributes["VER"] != null && PBZBXMLInfo.SelectSingleNode("/XiangMuInfo/JingJiBiao").Attributes["VER"].Value.Equals("2.1"))
                    {
                        xsdCheckArea = "195";
                    }
                    else if (PBZBXMLInfo.SelectSingleNode("/XiangMuInfo/JingJiBiao").Attributes["ZXBZMC"] != null)//2017兼容
                    {
                        if (PBZBXMLInfo.SelectSingleNode("/XiangMuInfo/JingJiBiao").Attributes["VER"] != null && PBZBXMLInfo.SelectSingleNode("/XiangMuInfo/JingJiBiao").Attributes["VER"].Value.Equals("1.1"))
                        {
                            xsdCheckArea = "146";
                        }
                        else
                        {
                            xsdCheckArea = "140";
                        }
                    }
                    else if (PBZBXMLInfo.SelectSingleNode("/XiangMuInfo/JingJiBiao").Attributes["WJMC"] != null)//2016兼容
                    {
                        xsdCheckArea = "88";
                    }
                }
                string zbqdType = "";
                string dqQDType = "";
                XmlDocument DQXMLInfo = new XmlDocument();
                DQXMLInfo.XmlResolver = null;
                // The bid file uses the same mapping, but with no WJMC check: anything unmatched
                // is treated as code 88, labelled "2016".
                DQXMLInfo.Load(XMLPath);
                if (DQXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"] != null && DQXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"].Value.Equals("1.2"))
                {
                    zbqdType = "156";
                    dqQDType = "2017 v1.2";
                }
                else if (DQXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"] != null && DQXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"].Value.Equals("2.0"))
                {
                    zbqdType = "160";
                    dqQDType = "2017 v2.0";
                }
                else if (DQXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"] != null && DQXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"].Value.Equals("2.1"))
                {
                    zbqdType = "195";
                    dqQDType = "2017 v2.1";
                }
                else if (DQXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["ZXBZMC"] != null)//2017兼容
                {
                    if (DQXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"] != null && DQXMLInfo.SelectSingleNode("/GCZJWJ").Attributes["VER"].Value.Equals("1.1"))
                    {
                        zbqdType = "146";
                        dqQDType = "2017 v1.1";
                    }
                    else
                    {
                        zbqdType = "140";
                        dqQDType = "2017 v1.0";
                    }
                }
                else//2016兼容
                {
                    zbqdType = "88";
                    dqQDType = "2016";
                }
                // For example, a tender VER of 2.0 gives "160" and a bid VER of 1.2 gives "156",
                // so the error names tender 2017 v2.0 and bid "2017 v1.2". When xsdCheckArea is
                // none of the six codes, no message is shown but the check still returns false.
                if (zbqdType != xsdCheckArea)
                {
                    if (xsdCheckArea == "88")
                    {
                        MsgBox.ShowError("投标清单版本与招标清单版本不匹配，当前招标清单版本为2016 v1.1，投标清单版本为" + dqQDType + "，请导入对应版本投标清单！\r\n");
                    }
                    else if (xsdCheckArea == "140")
                    {
                        MsgBox.ShowError("投标清单版本与招标清单版本不匹配，当前招标清单版本为2017 v1.0，投标清单版本为" + dqQDType + "，请导入对应版本投标清单！\r\n");
                    }
                    else if (xsdCheckArea == "146")
                    {
                        MsgBox.ShowError("投标清单版本与招标清单版本不匹配，当前招标清单版本为2017 v1.1，投标清单版本为" + dqQDType + "，请导入对应版本投标清单！\r\n");
                    }
                    else if (xsdCheckArea == "156")
                    {
                        MsgBox.ShowError("投标清单版本与招标清单版本不匹配，当前招标清单版本为2017 v1.2，投标清单版本为" + dqQDType + "，请导入对应版本投标清单！\r\n");
                    }
                    else if (xsdCheckArea == "160")
                    {
                        MsgBox.ShowError("投标清单版本与招标清单版本不匹配，当前招标清单版本为2017 v2.0，投标清单版本为" + dqQDType + "，请导入对应版本投标清单！\r\n");
                    }
                    else if (xsdCheckArea == "195")
                    {
                        MsgBox.ShowError("投标清单版本与招标清单版本不匹配，当前招标清单版本为2017 v2.1，投标清单版本为" + dqQDType + "，请导入对应版本投标清单！\r\n");
                    }
                    return false;
                }
                // CheckQD is given the derived area code, not the configured one, and any
                // non-empty result counts as a failure.
                ErrMsg = new ComFunction().CheckQDXML(TBContext, XMLPath, xsdCheckArea, TBContext.ProjectFileInfo.CurrentProject.XMType, TBContext.ProjectFileInfo.CurrentProject.BiaoDuanType, TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode);
                if (!string.IsNullOrEmpty(ErrMsg))
                {
                    Golobal.Log.Error("工程量清单导入失败，清单校验不通过" + ErrMsg);
                    // The full message goes to the log. The dialog shows at most 300 characters
                    // followed by "...".
                    if (ErrMsg.Length > 300)
                    {
                        ErrMsg = ErrMsg.Substring(0, 300) + "...";
                    }
                    MsgBox.ShowError("导入失败:清单XML文件存在问题:\r\n" + ErrMsg);
                    return false;
                }
                return true;
            }
            else
            {
                return base.XSDCheckQD(XMLPath);
            }


        }
        /// <summary>
        /// This override accepts every file without any further confirmation.
        /// </summary>
        protected override bool ConfirmQD(string XMLPath)
        {
            return true;
        }
        protected override void toolAdd_Click(object sender, EventArgs e)
        {
            OpenFileDialog openFileDialog1 = new OpenFileDialog();
            openFileDialog1.Title = "导入工程量清单";
            string strItem = TBContext.BasicDB.EconTBFileFilter;
            // The extension comes only from XMType: "2" gives gltb, "3" gives mstb, and anything
            // else gives xml. For example, type 2 produces the filter "*.gltb".
            switch (TBContext.ProjectFileInfo.CurrentProject.XMType)
            {
                case "2":
                    strItem = "gltb";
                    break;
                case "3":
                    strItem = "mstb";
                    break;
                default:
                    strItem = "xml";
                    break;
            }

            openFileDialog1.Filter = "清单文件(*." + strItem + ")|*." + strItem;
            openFileDialog1.Multiselect = false;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                filePath = openFileDialog1.FileName;
                checkJinJi = true; //每次校验将标识重置为true

                try
                {
                    //先对加密过的清单进行解密，然后再进行XSD校验
                    if (TBContext.ProjectFileInfo.CurrentProject.XMType == "2"
                        || TBContext.ProjectFileInfo.CurrentProject.XMType == "3")
                    {
                        // Only the new layout is decompressed, into 解密清单.xml under the template
                        // tmp folder. An old-layout file is validated and loaded exactly as the
                        // user picked it.
                        if (IsNewQd)
                        {
                            XmlDocument bqdDoc = new XmlDocument();
                            bqdDoc.XmlResolver = null;
                            string strTemp = TBContext.GetTemplatePath() + "\\tmp\\解密清单.xml";
                            try
                            {
                                // On failure the user sees an error and checkJinJi is cleared.
                                // Execution still continues to the Load below, and an exception
                                // from that Load ends up in the outer catch.
                                DelSole.DotZLibCompressor.DotZLib.Decompress(filePath, strTemp);
                            }
                            catch
                            {
                                //解密失败则提示“清单文件不符合，请确认无误后再导入”
                                MsgBox.ShowError("清单文件不符合，请确认无误后再导入！");
                                checkJinJi = false;
                            }
                            // From this point filePath names the decompressed copy. Validation,
                            // the grid and both SaveFile calls all use that copy.
                            filePath = strTemp;
                            bqdDoc.Load(filePath);
                        }
                    }
                    bool iszxbzversion = false;
                    iszxbzversion = TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "LYZDJXB_MQD" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "LYZHPGFX_MQD";
                    // A matching GCBH forces the flag to true even when the template code did not
                    // match.
                    iszxbzversion = TBContext.ProjectFileInfo.CurrentProject.GCBH == "A3205820001000444001001" ? true : iszxbzversion;
                    if (iszxbzversion)
                    {
                        string zbFileGuid = TBContext.ProjectFileInfo.ExecuteToString("select UseZBFileGuid from ProjectInfor");
                        // The tender list is read from saveDate/UseZBFileGuid/OpenNodeName under
                        // the template path. It is used only when that file exists.
                        string PBZBZBQDPath = TBContext.GetTemplatePath() + "\\saveDate\\" + zbFileGuid + "\\" + OpenNodeName;
                        if (System.IO.File.Exists(PBZBZBQDPath))
                        {

                            XmlDocument bqdDoc = new XmlDocument();
                            bqdDoc.Load(PBZBZBQDPath);
                            XmlNode rootNode = bqdDoc.SelectSingleNode("/GCZJWJ");
                            // WJMC containing "2016" sets 88. Otherwise ZXBZMC containing "2017"
                            // sets 146 for VER 1.1 and 140 for anything else. The value is written
                            // into the shared TBContext setting that XSDCheckQD later reads.
                            if (rootNode.Attributes["WJMC"] != null && rootNode.Attributes["WJMC"].Value.Contains("2016"))
                            {
                                TBContext.BasicDB.XSDCheckArea = "88";
                            }
                            else if (rootNode.Attributes["ZXBZMC"].Value.Contains("2017"))
                            {
                                if (rootNode.Attributes["VER"] != null && rootNode.Attributes["VER"].Value.Equals("1.1"))
                                {
                                    TBContext.BasicDB.XSDCheckArea = "146";//2017滁州 v1.11有清单税率
                                }
                                else
                                {
                                    TBContext.BasicDB.XSDCheckArea = "140";//2017滁州 v1，v1.1无清单税率
                                }
                            }
                        }
                    }
                    if (!XSDCheckQD(filePath))
                    {
                        return;
                    }
                    // InitDataGrid can clear checkJinJi, so the flag must be checked after this
                    // call and before saving.
                    InitDataGrid(filePath);
                    //如果企业基本信息不对 提示“清单文件不符合，请确认无误后再导入
                    if (!checkJinJi)
                    {
                        return;
                    }
                    // The same file is saved twice: under OpenNodeName with type "0", and as
                    // 投标原始清单 with type "330". ClearGenPDF runs only after both saves.
                    TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, filePath, "0", "");
                    TBContext.ProjectFileInfo.SaveFile("投标原始清单", FileCatalog, filePath, "330", "");
                    ClearGenPDF();


                }
                catch (Exception ex)
                {
                    // Any exception from decompression, loading, validation or saving ends the
                    // import here, and the exception message is shown to the user.
                    Golobal.Log.Error("接受清单出错", ex);
                    MsgBox.ShowError("请导入正确清单:" + ex.Message);
                }
            }
        }
        protected override void InitDataGrid(string filePath)
        {

            // A missing file unbinds and clears the grid and leaves dt untouched.
            if (!File.Exists(filePath))
            {
                dgvList.DataSource = null;
                dgvList.ClearSelection();
                return;
            }


            try
            {
                // dt is created once and reused across imports. Clear removes the rows but keeps
                // the XH/BH/Name columns.
                if (dt == null)
                {
                    dt = new DataTable("List");
                    dt.Columns.Add(new DataColumn("XH"));
                    dt.Columns.Add(new DataColumn("BH"));
                    dt.Columns.Add(new DataColumn("Name"));



                }
                else
                {
                    dt.Clear();

                }
                XmlDocument document = new XmlDocument();
                document.XmlResolver = null;
                document.Load(filePath);
                //最外层1.工程施工 2.建设项目
                if (TBContext.ProjectFileInfo.CurrentProject.XMType == "1") //工程施工
                {
                    int i = 0;
                    foreach (XmlNode xmlnode in document.SelectNodes("GCZJWJ/DXGC/DWGC"))
                    {
                        i++;
                        DataRow row = dt.NewRow();
                        row["XH"] = i.ToString();
                        row["BH"] = i.ToString();
                        row["Name"] = xmlnode.Attributes["DWGCMC"].Value;
                        dt.Rows.Add(row);
                    }
                    foreach (XmlNode xmlnodez in document.SelectNodes("GCZJWJ/GCZJZC/DXGC/DWGC"))
                    {
                        i++;
                        DataRow row = dt.NewRow();
                        row["XH"] = i.ToString();
                        row["BH"] = i.ToString();
                        row["Name"] = xmlnodez.Attributes["DWGCMC"].Value;
                        dt.Rows.Add(row);
                    }
                    //如果企业基本信息不对 提示“清单文件不符合，请确认无误后再导入
                    if (dt.Rows.Count == 0)
                    {
                        MsgBox.ShowError("清单文件不符合，请确认无误后再导入！");
                        checkJinJi = false;
                    }
                }
                //建设项目显示单位工程
                else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "2" || TBContext.ProjectFileInfo.CurrentProject.XMType == "3")
                {
                    if (TBContext.ProjectFileInfo.CurrentProject.XMType == "2") //建设工程
                    {
                        // In the new layout, each child of /JingJiBiao/Dxgcxx becomes a row with
                        // BH from Dwgcbh and Name from Dwgcmc.
                        if (IsNewQd)//福建新版
                        {
                            XmlNode bqdNode = document.SelectSingleNode("/JingJiBiao/Dxgcxx");
                            int j = 1;
                            foreach (XmlNode xmlnd in bqdNode.ChildNodes)
                            {
                                DataRow row = dt.NewRow();
                                row["XH"] = j;
                                row["BH"] = xmlnd.Attributes["Dwgcbh"].Value;
                                row["Name"] = xmlnd.Attributes["Dwgcmc"].Value;
                                dt.Rows.Add(row);
                                j++;
                            }
                        }
                        else//福建旧版
                        {
                            if (dgvList.Columns["Column3"] != null)
                                dgvList.Columns["Column3"].HeaderText = "章次";//福建旧版专用章次（这是应该要可以填写数字的位置）
                            dgvList.Columns["Column4"].HeaderText = "科目名称";
                            XmlNode bqdNode = document.SelectSingleNode("/JingJiBiao/Qdhz");
                            int j = 1;
                            // In the old layout, each child of /JingJiBiao/Qdhz becomes a row with
                            // BH from Zc and Name from Kmmc. The Column4 header is relabelled to
                            // match.
                            foreach (XmlNode xmlnd in bqdNode.ChildNodes)
                            {
                                DataRow row = dt.NewRow();
                                row["XH"] = j;
                                row["BH"] = xmlnd.Attributes["Zc"].Value;
                                row["Name"] = xmlnd.Attributes["Kmmc"].Value;
                                dt.Rows.Add(row);
                                j++;
                            }
                        }

                    }
                    else if (TBContext.ProjectFileInfo.CurrentProject.XMType == "3") //市政项目
                    {
                        // In the new layout for XMType 3, there is exactly one row, taken from the
                        // Gcbh and Gcmc attributes of the root.
                        if (IsNewQd)
                        {
                            XmlNode bqdNode = document.SelectSingleNode("/JingJiBiao");
                            DataRow row = dt.NewRow();
                            row["XH"] = "1";
                            row["BH"] = bqdNode.Attributes["Gcbh"].Value;
                            row["Name"] = bqdNode.Attributes["Gcmc"].Value;
                            dt.Rows.Add(row);
                        }
                        else
                        {
                            if (dgvList.Columns["Column3"] != null)
                                dgvList.Columns["Column3"].HeaderText = "项目编号";//福建市政
                            dgvList.Columns["Column4"].HeaderText = "项目名称";//福建市政
                            XmlNode bqdNode = document.SelectSingleNode("/JingJiBiao/Gczj");
                            int j = 1;
                            // In the old layout for XMType 3, each child of /JingJiBiao/Gczj
                            // becomes a row with BH from Xmbh and Name from Xmmc.
                            foreach (XmlNode xmlnd in bqdNode.ChildNodes)
                            {
                                DataRow row = dt.NewRow();
                                row["XH"] = j;
                                row["BH"] = xmlnd.Attributes["Xmbh"].Value;
                                row["Name"] = xmlnd.Attributes["Xmmc"].Value;
                                dt.Rows.Add(row);
                                j++;
                            }
                        }

                    }
                }
                // Turning off AutoGenerateColumns keeps the grid's designed columns instead of
                // adding one column per DataTable column.
                dgvList.AutoGenerateColumns = false;
                dgvList.DataSource = dt;
                dgvList.ClearSelection();
            }
            catch (Exception ex)
            {
                // A missing node or attribute raises an exception in the lookups above. It lands
                // here, shows the generic message and clears checkJinJi.
                Golobal.Log.Error("接受清单出错", ex);
                MsgBox.ShowError("清单文件不符合，请确认无误后再导入！");
                checkJinJi = false;
            }
        }

        protected override void InitExcelQDPanel()
        {
            // The panel is created hidden and wired to this form's events and context. DQInfo
            // captures XSDCheckArea as it is at this moment, so later changes in toolAdd_Click do
            // not reach it.
            excelQDImportPanel = new ExcelQDImportPanel();
            excelQDImportPanel.Dock = DockStyle.Fill;
            excelQDImportPanel.Visible = false;
            excelQDImportPanel.TBContext = this.TBContext;
            excelQDImportPanel.useQDFileclick += excelQDImportPanel_useQDFileclick;
            excelQDImportPanel.RemoveAllQD += excelQDImportPanel_RemoveAllQD;
            excelQDImportPanel.FileCatalog = FileCatalog;
            excelQDImportPanel.OpenNodeName = OpenNodeName;
            excelQDImportPanel.DQInfo = TBContext.BasicDB.XSDCheckArea;
            this.tabSelectQD.Controls.Add(excelQDImportPanel);
            this.tabUploadQD.SelectedIndexChanged += tabUploadQD_SelectedIndexChanged;
            // An existing Excel list takes precedence. It calls ShowExcelQDPanel with true and is
            // the only case that runs Init. Otherwise an existing XML list calls it with false,
            // and having neither list calls it with true.
            if (AllowExcelQDImport)
            {
                bool ContainsXmlQD = TBContext.ProjectFileInfo.ContainsFile(OpenNodeName, FileCatalog, "");
                bool ContainsExcelQD = TBContext.ProjectFileInfo.ContainsFile("Excel清单工程", FileCatalog, EditFileType.EXCEL_QD);
                if (ContainsExcelQD)
                {
                    ShowExcelQDPanel(true);
                    excelQDImportPanel.Init();
                }
                else if (ContainsXmlQD)
                {
                    ShowExcelQDPanel(false);
                }
                else
                {
                    ShowExcelQDPanel(true);
                }
            }


        }

    }
}
