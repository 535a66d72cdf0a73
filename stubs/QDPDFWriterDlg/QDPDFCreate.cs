// Stand-in for the region bill plug-in QDPDFWriterDlg.dll (see QingDan.cs): a bill file to PDF (iTextSharp), each of
// its rows a line, after the bill's cover and general notes when given.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using iTextSharp.text;
using iTextSharp.text.pdf;

namespace QDPDFWriterDlg
{
    public class QDPDFCreate
    {
        public event ProcessHandle convertProcess;

        /// <summary>The bill comes from the Excel bill tool.</summary>
        public bool ExcelQD { get; set; }

        /// <summary>Unit price analyses are wanted too.</summary>
        public bool GenZHQDFX { get; set; }

        /// <summary>
        /// Writes OutPDF: the cover (CoverPDFFile) and general notes (SMPDFFile) when they exist, then the bill XMLPath of
        /// kind QDType (TB, BD, ZB), one line per row: its table and its values.
        /// </summary>
        public void ConvertQDPDF(string QDType, string XMLPath, string SMPDFFile, string CoverPDFFile, string OutPDF, string XMType, string BiaoDuanType, string AreaName)
        {
            Progress("读取清单", 10);
            XmlDocument bill = new XmlDocument();
            bill.Load(XMLPath);
            Progress("生成清单PDF", 30);
            byte[] rows;
            using (MemoryStream ms = new MemoryStream())
            {
                Document doc = new Document(PageSize.A4.Rotate(), 36, 36, 36, 36);
                PdfWriter.GetInstance(doc, ms);
                doc.Open();
                BaseFont bf = ChineseFont();
                XmlElement root = bill.DocumentElement;
                doc.Add(new Paragraph((root.GetAttribute("Xmmc") + " 工程量清单 " + QDType).Trim(), new Font(bf, 16)) { Alignment = Element.ALIGN_CENTER });
                Font font = new Font(bf, 9);
                int n = 0;
                foreach (XmlElement e in root.SelectNodes("//*"))
                {
                    if (e.Attributes.Count == 0 || e == root)
                        continue;
                    StringBuilder line = new StringBuilder((++n) + ". " + XmlConvert.DecodeName(e.LocalName) + "：");
                    foreach (XmlAttribute a in e.Attributes)
                        line.Append(XmlConvert.DecodeName(a.LocalName) + "=" + a.Value + "；");
                    doc.Add(new Paragraph(line.ToString(), font));
                }
                doc.Close();
                rows = ms.ToArray();
            }
            Progress("合并PDF", 80);
            List<byte[]> parts = new List<byte[]>();
            foreach (string f in new[] { CoverPDFFile, SMPDFFile })
                if (!string.IsNullOrEmpty(f) && File.Exists(f))
                    parts.Add(File.ReadAllBytes(f));
            parts.Add(rows);
            using (FileStream fs = new FileStream(OutPDF, FileMode.Create))
            {
                Document doc = new Document();
                PdfCopy copy = new PdfCopy(doc, fs);
                doc.Open();
                foreach (byte[] part in parts)
                {
                    PdfReader reader = new PdfReader(part);
                    for (int i = 1; i <= reader.NumberOfPages; i++)
                        copy.AddPage(copy.GetImportedPage(reader, i));
                }
                doc.Close();
            }
            Progress("完成", 100);
        }

        private void Progress(string step, int percent)
        {
            if (convertProcess != null)
                convertProcess(step, percent, "");
        }

        /// <summary>A font for Chinese: Windows' SimSun, else this machine's WenQuanYi.</summary>
        private static BaseFont ChineseFont()
        {
            foreach (string f in new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts) + "\\simsun.ttc,0", "/usr/share/fonts/truetype/wqy/wqy-zenhei.ttc,0" })
                if (File.Exists(f.Substring(0, f.Length - 2)))
                    return BaseFont.CreateFont(f, BaseFont.IDENTITY_H, BaseFont.EMBEDDED);
            return BaseFont.CreateFont();
        }
    }
}
