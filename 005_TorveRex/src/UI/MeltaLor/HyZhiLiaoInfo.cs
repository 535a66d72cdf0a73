/*
 * Region-specific overrides for a base info form. GetCLBM maps codes such as A0 to A16 to Chinese
 * headings. GetHTMLPath finds or produces a node's HTML file in three steps. It first requests the
 * node from the project file store. It then decodes the Base64 payload from the project's XML file
 * when the file is still missing. Finally it copies the first existing template from a fixed list
 * of paths under the area folder.
 */
using System;
using System.Xml;
using TorveRex.UI.HyZhiLiao;
using TorveRex.Bizlogic;
using AlvorioWinLib.Common;
using System.Windows.Forms;
using System.IO;

namespace TorveRex.UI.MeltaLor
{
    [TBUI("6", true)]
    [TBUI("7", true)]
    [TBUI("5", true)]
    [TBUI("14", true)]
    public class HyZhiLiaoInfo : TorveRex.UI.HyZhiLiao.HyZhiLiaoInfo
    {
        /// <summary>
        /// A13, A14, any other unlisted code and null all reach default and return an empty string.
        /// </summary>
        protected override string GetCLBM(string CLBM)
        {
            string ClBMName = "";
            switch (CLBM)
            {
                case "A0":
                    ClBMName = "投标人基本情况信息";
                    break;
                case "A1":
                    ClBMName = "项目经理基本信息";
                    break;
                case "A2":
                    ClBMName = "安全生产考核合格信息";
                    break;
                case "A3":
                    ClBMName = "项目管理人员信息";
                    break;
                case "A4":
                    ClBMName = "注册造价师或造价员信息";
                    break;
                case "A5":
                    ClBMName = "业绩信息";
                    break;
                case "A6":
                    ClBMName = "财务信息";
                    break;
                case "A7":
                    ClBMName = "信誉相关材料";
                    break;
                case "A8":
                    ClBMName = "诉讼及仲裁情况";
                    break;
                case "A9":
                    ClBMName = "在建项目和新承接项目信息";
                    break;
                case "A10":
                    ClBMName = "企业各类证书";
                    break;
                case "A11":
                    ClBMName = "总监理工程师资格信息";
                    break;
                case "A12":
                    ClBMName = "其他投标材料需要证明的信息";
                    break;
                case "A15":
                    ClBMName = "拟担任主要勘察人员简历表";
                    break;
                case "A16":
                    ClBMName = "拟担任主要设计人员简历表";
                    break;
                default:
                    ClBMName = "";
                    break;
            }
            return ClBMName;
        }

        /// <summary>
        /// Returns tmpFile + RealName + ".html", or an empty string after an error message when
        /// nothing can supply it. The result of GetFile is not used; only the later File.Exists
        /// checks on TempFile decide what follows.
        /// </summary>
        protected override string GetHTMLPath(string tmpFile, string RealName, string NodeType, string NodeCatalogy)
        {
            string TempFile = "";
            TempFile = tmpFile + RealName + ".html";
            TBContext.ProjectFileInfo.GetFile(RealName, NodeCatalogy, "0", true, 0);
            if (!File.Exists(TempFile))
            {
                string PbzbPath = TBContext.ProjectFileInfo.PbzbPath;
                if (File.Exists(PbzbPath))
                {
                    XmlDocument XmlDoc = new XmlDocument();
                    XmlDoc.Load(PbzbPath);
                    byte[] bXml = null;
                    // Only the first TBFileMx whose FileCatalog attribute equals NodeCatalogy is
                    // decoded.
                    foreach (XmlNode xnXm in XmlDoc.SelectNodes("/XiangMuInfo/BiaoShu/TBFileTender/TBFileMx"))
                    {
                        if (xnXm.Attributes["FileCatalog"] != null && xnXm.Attributes["FileCatalog"].Value == NodeCatalogy)
                        {
                            bXml = Convert.FromBase64String(xnXm.Attributes["FileBase64"].Value);
                            break;
                        }
                    }
                    // A payload of two bytes or fewer, or Word content, is not written, so
                    // TempFile stays missing for the template search.
                    if (bXml != null && bXml.Length > 2)
                    {
                        if (!ComFunction.IsWord(bXml))
                        {
                            File.WriteAllBytes(TempFile, bXml);
                        }
                    }



                }
            }
            //再判断网上招评标根目录下是否存在对应的html模板
            {
                {
                    {
                        // Default paths are keyed by NodeType. DQInfo is lowercased before
                        // comparing: dqputian moves only the TbWordFile path to 莆田, dqsanming
                        // moves only the TBNetFileTemplate path to 三明, and dqnanping moves both to
                        // 南平.
                        string LocalTemplateHtml = Application.StartupPath + "\\" + TBContext.Area + "\\TbWordFile\\" + NodeType + ".html";
                        string LocalTemplateHtml_online = Application.StartupPath + "\\" + TBContext.Area + "\\TBNetFileTemplate\\" + NodeType + ".html";
                        if (TBContext.DQInfo.ToLower() == "dqputian")
                        {
                            LocalTemplateHtml = Application.StartupPath + "\\" + TBContext.Area + "\\TbWordFile\\莆田\\" + NodeType + ".html";
                        }
                        if (TBContext.DQInfo.ToLower() == "dqsanming")
                        {
                            LocalTemplateHtml_online = Application.StartupPath + "\\" + TBContext.Area + "\\TBNetFileTemplate\\三明\\" + NodeType + ".html";


                        }
                        if (TBContext.DQInfo.ToLower() == "dqnanping")
                        {
                            LocalTemplateHtml = Application.StartupPath + "\\" + TBContext.Area + "\\TbWordFile\\南平\\" + NodeType + ".html";
                            LocalTemplateHtml_online = Application.StartupPath + "\\" + TBContext.Area + "\\TBNetFileTemplate\\南平\\" + NodeType + ".html";
                        }
                        // Search order is the template-code folder by NodeType, then by RealName,
                        // then the regional TbWordFile path, then TbWordFile by RealName, then the
                        // TBNetFileTemplate path. The first path that exists is copied without
                        // overwriting.
                        if (!File.Exists(TempFile))
                        {
                            string tempfileall = Application.StartupPath + "\\" + TBContext.Area + "\\TbWordFile\\" + TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode + "\\" + NodeType + ".html";
                            if (!File.Exists(tempfileall))
                            {
                                tempfileall = Application.StartupPath + "\\" + TBContext.Area + "\\TbWordFile\\" + TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode + "\\" + RealName + ".html";
                            }
                            if (!File.Exists(tempfileall))
                            {
                                tempfileall = LocalTemplateHtml;
                            }
                            if (!File.Exists(tempfileall))
                            {
                                tempfileall = Application.StartupPath + "\\" + TBContext.Area + "\\TbWordFile\\" + RealName + ".html";
                            }
                            if (!File.Exists(tempfileall))
                            {
                                tempfileall = LocalTemplateHtml_online;
                            }
                            if (!File.Exists(tempfileall))
                            {
                                MsgBox.ShowError("该模板类型不存在，请与公司客服联系!");
                                return "";
                            }
                            TBContext.FileOpi.Copy(tempfileall, TempFile, false);
                        }
                        // Reached when TempFile already existed, was written from the payload, or
                        // was copied from a template.
                        return TempFile;
                    }
                }
            }
        }
    }
}
