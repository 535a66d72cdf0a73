/*
 * Validates a zipped bill against the decrypted template at context.ZBDecryptQDPath, which
 * replaces the templatefile argument. It runs the same zip-signature test and extraction as the
 * authorization checker, then reads the template's wzDmbbh element. There, isService says whether
 * the version check applies and setvalue gives the template's version. When isService is true, the
 * setvalue of the bill's wzDmbbh must equal it. Projects whose GCBH is CTZC read wzDmbbh with a
 * streaming reader, taking the first such element anywhere, while others use the XPath
 * bidDocument/wzDmbbh.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;

namespace ZipTemplateVersionCheck
{
    [AreaIdent("197", "", "DQRiZhao", "1", "", "")]
    class ZipTemplateImportChecker : QingBiaoCore.ImportCheckBase
    {
        [System.Runtime.InteropServices.DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string s);

        private Alvorio.ZTB.QingBiao.Common.ZipFile zipFile = new Alvorio.ZTB.QingBiao.Common.ZipFile();

        public override string QDImportCheck(string filePath, string templatefile = "")
        {
            string tempfolder = Alvorio.ZTB.QingBiao.AlvoRioQD.context.TemplatePath + "\\tempfolder\\";

            // Whatever the caller passed is ignored, and the template always comes from the
            // context.
            templatefile = context.ZBDecryptQDPath;
            //清除模板缓存
            DirectoryOpi.TruncateDirPath(tempfolder, false);

            //打开的文件判断是否为压缩文件
            FileStream stream = File.OpenRead(filePath);
            byte[] checkbyte = new byte[2];//用于检查文件头，标准的ZIP文件为80,75
            stream.Read(checkbyte, 0, 2);
            stream.Close();
            // Same signature test as the authorization checker: 0x50 0x4B, or 80 75, and files
            // under two bytes keep zeros and fail.
            if (checkbyte[0] != 0x50 || checkbyte[1] != 0x4b)
            {
                return "该UBTB文件非法，请开标方咨询UBTB文件是否存在问题";
            }

            zipFile.UnZipFile(filePath, tempfolder, "");

            DirectoryInfo TheFolder = new DirectoryInfo(tempfolder);
            // The last XML file listed becomes the bill, and listing order is not guaranteed.
            foreach (FileInfo NextFile in TheFolder.GetFiles("*.xml"))//遍历文件夹自动获取主文件名
            {
                filePath = NextFile.FullName;
            }

            System.Xml.XmlDocument qbDoc = new XmlDocument();
            qbDoc.XmlResolver = null;
            // Loaded outside the try, so a bill that is not well-formed XML throws to the caller
            // instead of returning the open-failure message.
            qbDoc.Load(filePath);
            try
            {
                string getCCPaperVersion = "";
                string TemplateVersion = "";
                string ccPaperDmbbh = "";

                System.Xml.XmlDocument ccDoc = new System.Xml.XmlDocument();
                ccDoc.XmlResolver = null;
                // A missing or unreadable template throws here and is reported as the open-failure
                // message.
                ccDoc.Load(templatefile);
                System.Xml.XmlNode wzDmbbhNode = ccDoc.SelectSingleNode("bidDocument/wzDmbbh");//获取编制平台文件格式版本号
                // For CTZC the streaming reader stops at the first wzDmbbh element at any depth,
                // so it can find one that the XPath lookup would not.
                if (AlvoRioQD.GetProjectInfor().GCBH == "CTZC")//城投专用
                {
                    System.Xml.XmlReader reader = System.Xml.XmlReader.Create(templatefile);
                    try
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == System.Xml.XmlNodeType.Element)
                            {
                                if (reader.Name == "wzDmbbh")
                                {
                                    // GetAttribute yields null when an attribute is absent. A null
                                    // setvalue counts as empty in the later IsNullOrEmpty test,
                                    // and a null isService matches neither accepted spelling.
                                    getCCPaperVersion = reader.GetAttribute("setvalue");
                                    ccPaperDmbbh = reader.GetAttribute("isService");
                                    break;
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Golobal.Log.Error("城投审核获取模板代码版本失败:", ex);
                        return "城投审核获取模板代码版本失败:";
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
                else
                {
                    // This line reads the isService attribute of wzDmbbh. If either is
                    // missing, ccPaperDmbbh stays empty and the check is skipped.
                    if (wzDmbbhNode != null && wzDmbbhNode.Attributes["isService"] != null)
                        ccPaperDmbbh = wzDmbbhNode.Attributes["isService"].Value;
                }
                
                XmlDocument qbXMLPaperDoc = new XmlDocument();
                qbXMLPaperDoc.XmlResolver = null;
                // The comparison runs only if the template had a wzDmbbh under bidDocument or the
                // CTZC reader found a setvalue. Otherwise the bill passes.
                if (wzDmbbhNode != null || !string.IsNullOrEmpty(getCCPaperVersion))
                {
                    // The match is exact: true and True enable the check, while TRUE or an empty
                    // value skip it and the method returns an empty string.
                    if (ccPaperDmbbh == "true" || ccPaperDmbbh == "True")//服务器插入格式代码版本号
                    {
                        // A value found by the CTZC reader is kept. Otherwise setvalue comes from
                        // the XPath node, and a missing setvalue attribute throws and ends in the
                        // open-failure message.
                        getCCPaperVersion = string.IsNullOrEmpty(getCCPaperVersion) ? wzDmbbhNode.Attributes["setvalue"].Value : getCCPaperVersion;//获取编制平台文件格式版本号
                        if (AlvoRioQD.GetProjectInfor().GCBH == "CTZC")//城投专用
                        {
                            XmlReader reader = System.Xml.XmlReader.Create(filePath);
                            try
                            {
                                while (reader.Read())
                                {
                                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                                    {
                                        if (reader.Name == "wzDmbbh")
                                        {
                                            TemplateVersion = reader.GetAttribute("setvalue");
                                            break;
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Golobal.Log.Error("城投审核获取模板代码版本失败:", ex);
                                return "城投审核获取模板代码版本失败:";
                            }
                            finally
                            {
                                reader.Close();
                            }
                        }
                        else
                        {
                            // If the bill has no bidDocument/wzDmbbh, TemplateVersion stays empty,
                            // so a non-empty template version fails the comparison.
                            qbXMLPaperDoc.Load(filePath);
                            XmlNode qbwzDmbbhNode = qbXMLPaperDoc.SelectSingleNode("bidDocument/wzDmbbh");//获取清单文件文本模板代码版本
                            if (qbwzDmbbhNode != null)
                            {
                                TemplateVersion = qbwzDmbbhNode.Attributes["setvalue"].Value;
                            }
                        }

                        // Plain ordinal string equality: 2.1 and 2.10 differ, as do values that
                        // differ only in letter case.
                        if (getCCPaperVersion != TemplateVersion)
                        {
                            Golobal.Log.Info("清单代码版本与模板文件代码版本不一致,清单代码版本为" + getCCPaperVersion + "模板文件代码版本为" + TemplateVersion);
                            return "清单代码版本与模板文件代码版本不一致";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Golobal.Log.Error("清单打开失败:", ex);
                return "清单打开失败:未找到指定清单";
            }

            return "";
        }

        /// <summary>
        /// Same as in the authorization checker: without extra strings the base conversion runs.
        /// Otherwise the ten-string pdfDefault receives strings[0] plus an empty final argument,
        /// falling back to a five-argument call by name.
        /// </summary>
        public override void ConvertXML2PDF(object oTBXML2PDF, Type t, string xmlpath, string pdfpath, string wpf, string tplpath, string pSubProjectin, string pGLaw, string BidLetterSettlePrecision, string[] strings = null)
        {
            if (strings == null)
            {
                base.ConvertXML2PDF(oTBXML2PDF, t, xmlpath, pdfpath, wpf, tplpath, pSubProjectin, pGLaw, BidLetterSettlePrecision);
                return;
            }
            MethodInfo method = t.GetMethod("pdfDefault", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
            if (method != null)
            {
                method.Invoke(oTBXML2PDF, new object[] { "TBPdf", xmlpath, pdfpath, wpf, tplpath, pSubProjectin, pGLaw, BidLetterSettlePrecision, strings[0], "" });
            }
            else
            {
                method = t.GetMethod("pdfDefault");
                method.Invoke(oTBXML2PDF, new object[] { "TBPdf", xmlpath, pdfpath, wpf, tplpath });
            }
        }
    }
}
