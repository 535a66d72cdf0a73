/*
 * Validates a zipped bill for an area. The first two bytes must be the zip signature, and the
 * archive is unpacked into a tempfolder under the template path. The decryptionKey of the first
 * families element in the unpacked XML is run through the native StringSet call and must contain
 * one of the area's listed Code values. Rejections return a message and passes return an empty
 * string. When extra strings are supplied, ConvertXML2PDF instead calls a pdfDefault method found
 * by reflection on the given type.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
namespace ZipPackageAuthorizationCheck
{
    [AreaIdent("197", "", "DQZiBo", "1", "", "")]
    class ZipAuthorizationImportChecker : QingBiaoCore.ImportCheckBase
    {
        [System.Runtime.InteropServices.DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string s);

        /// <summary>
        /// One ZipFile is kept per checker instance and reused on every call.
        /// </summary>
        private Alvorio.ZTB.QingBiao.Common.ZipFile  zipFile = new Alvorio.ZTB.QingBiao.Common.ZipFile();

        public override string QDImportCheck(string filePath, string templatefile = "")
        {
            string tempfolder = Alvorio.ZTB.QingBiao.AlvoRioQD.context.TemplatePath + "\\tempfolder\\";

            templatefile = context.ZBDecryptQDPath;
            //清除模板缓存
            DirectoryOpi.TruncateDirPath(tempfolder, false);

            //打开的文件判断是否为压缩文件
            FileStream stream = File.OpenRead(filePath);
            byte[] checkbyte = new byte[2];//用于检查文件头，标准的ZIP文件为80,75
            // 0x50 and 0x4B are the 80 and 75 of the existing note, the ASCII letters PK. A file
            // shorter than two bytes leaves zeros in the array and fails the test.
            stream.Read(checkbyte, 0, 2);
            stream.Close();
            if (checkbyte[0] != 0x50 || checkbyte[1] != 0x4b)
            {
                return "该UBTB文件非法，请开标方咨询UBTB文件是否存在问题";
            }

            zipFile.UnZipFile(filePath, tempfolder, "");

            DirectoryInfo TheFolder = new DirectoryInfo(tempfolder);
            // The last file enumerated wins, and GetFiles does not promise an order. With no XML
            // file, filePath still points at the archive.
            foreach (FileInfo NextFile in TheFolder.GetFiles("*.xml"))//遍历文件夹自动获取主文件名
            {
                filePath = NextFile.FullName;
            }
            System.Xml.XmlReader reader = null;
            System.Xml.XmlReaderSettings xset = new XmlReaderSettings();
            xset.ConformanceLevel = ConformanceLevel.Fragment;
            xset.IgnoreWhitespace = true;
            xset.IgnoreComments = true;
            try
            {
                reader = System.Xml.XmlReader.Create(filePath, xset);
                // When no families element exists the reader reaches the end, MoveToNextAttribute
                // returns false, and the method returns an empty string as a pass.
                reader.ReadToFollowing("families");
                while (reader.MoveToNextAttribute())
                {
                    if (reader.Name == "decryptionKey")
                    {
                        String code = Marshal.PtrToStringAnsi(StringSet(reader.Value == null ? "" : reader.Value));

                        bool flag = false;
                        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                        xmlDoc.LoadXml(Alvorio.ZTB.QingBiao.Properties.Resources.开放接口授权码);
                        System.Xml.XmlNode node = xmlDoc.SelectSingleNode("开放接口授权码/QDAuthCode/" + AlvoRioQD.GetProjectInfor().AreaName + "/AuthCode");

                        string authCode = "";
                        foreach (System.Xml.XmlNode n in node.ChildNodes)
                        {
                            authCode += n.Attributes["Code"].Value + ",";
                        }
                        if (authCode.EndsWith(","))
                        {
                            authCode = authCode.TrimEnd(new char[] { ',' });
                        }
                        foreach (string authstr in authCode.Split(','))
                        {
                            // Substring match: code AB passes tracking text XABY. An empty code
                            // list yields one empty string, which every text contains.
                            if (code.Contains(authstr))
                            {
                                flag = true;
                            }
                        }

                        if (!flag)
                        {
                            Golobal.Log.Error("清单追踪码:" + code);
                            // Returning here still runs the finally block, which closes the
                            // reader.
                            return "当前清单不是此区域清单或未进行注册";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Golobal.Log.Error("清单打开失败:", ex);
                return "清单打开失败:未找到指定清单";
            }
            finally
            {
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return "";
        }

        /// <summary>
        /// Without extra strings the base behavior runs. Otherwise the ten-string pdfDefault
        /// overload gets TBPdf, the paths and settings, strings[0] and an empty string, so strings
        /// needs at least one element. If that overload is absent, a pdfDefault found by name alone
        /// is called with only the first five values.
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
