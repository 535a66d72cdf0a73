using System;
using System.Collections.Generic;
using System.IO;
using AlvorioCaDotNet;

namespace TorveRex.Bizlogic.Common
{
    /// <summary>证书信息（CertSN、CertUnitName）；出错时 ErrorInfo 说明原因</summary>
    public class CaCerInfo
    {
        public string CertSN { get; set; } = "";
        public string CertUnitName { get; set; } = "";
        public string ErrorInfo { get; set; } = "";
    }

    /// <summary>加密锁（一体机）信息；出错时 ErrorInfo 说明原因</summary>
    public class AllOneInfo
    {
        public string DogNum { get; set; } = "";
        public string ProductYXQ { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string ErrorInfo { get; set; } = "";
    }

    /// <summary>The CA key through the CA middleware (AlvorioCaDotNet).</summary>
    public class ZtbCaExternalProxy
    {
        /// <summary>
        /// Reads the items asked for ("GetCertSN★GetCertUnitName") from the key of the CA type; a missing key or
        /// certificate gives ErrorInfo.
        /// </summary>
        public CaCerInfo GetCertInfo(int caType, int keyType, string items, Dictionary<string, string> param)
        {
            CaCerInfo info = new CaCerInfo();
            try
            {
                CABase ca = AlvoRioCA.GetCAInstance(caType);
                if (ca.CAInit(caType) != 1 || ca.CertInit(keyType) != 1)
                {
                    info.ErrorInfo = "未检测到CA数字证书，请插入CA锁！";
                    return info;
                }
                foreach (string item in items.Split('★'))
                {
                    if (item == "GetCertSN") info.CertSN = ca.GetCertSN();
                    else if (item == "GetCertUnitName") info.CertUnitName = ca.GetCertUnitName();
                }
            }
            catch (Exception ex)
            {
                info.ErrorInfo = "读取CA数字证书失败：" + ex.Message;
            }
            return info;
        }
    }

    /// <summary>
    /// Converts documents to PDF. A PDF is copied, an HTML page or a picture is laid out with iTextSharp; Word and
    /// Excel need Office or WPS, which this machine lacks, and are refused with a message.
    /// </summary>
    public class ZtbFileExternalProxy
    {
        /// <summary>"" when the PDF was made, else the reason.</summary>
        public string ConvertFile2PDF(string fileName, string pdfFile, bool canLandScape, bool isTech = false)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(pdfFile)));
                switch (Path.GetExtension(fileName).ToLowerInvariant())
                {
                    case ".pdf":
                        File.Copy(fileName, pdfFile, true);
                        return "";
                    case ".htm":
                    case ".html":
                    case ".txt":
                    case ".jpg":
                    case ".jpeg":
                    case ".png":
                    case ".bmp":
                        MergePdfFiles.ToPdf(fileName, pdfFile);
                        return "";
                    default:
                        return "未检测到Office或WPS，无法把" + Path.GetFileName(fileName) + "转换为PDF！";
                }
            }
            catch (Exception ex)
            {
                return "转换PDF失败：" + ex.Message;
            }
        }
    }

    /// <summary>文件类型（FileType）</summary>
    public static class EditFileType
    {
        /// <summary>Excel 清单工程</summary>
        public const string EXCEL_QD = "108";
    }

    /// <summary>文件类型（FileType）：转换后的清单即材料本身（0）</summary>
    public enum FileTypeEnum
    {
        转换后工程量清单 = 0,
        EXCEL_QD = 108
    }
}
