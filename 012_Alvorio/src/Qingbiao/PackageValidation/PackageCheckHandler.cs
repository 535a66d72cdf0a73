/*
 * Validates and converts a zipped clearing package through one shared folder, TemplatePath\tmp.
 * QDImportCheck calls CheckXSD, which recreates that folder, unpacks the package and reads Japp
 * and prize from Japp.xml. It then empties the folder except for file.zip, unpacks file.zip there
 * and requires the new Japp.xml to carry the same Japp value. CheckQDXML and the reflection path
 * of ConvertXML2PDF read from the same folder. Schema checks go through ValidateAgainstSchema,
 * whose messages collect in the listErrs field via ValidationEventHandler.
 */
using System; 
using System.Collections.Generic; 
using System.Xml; 
using System.IO; 
using System.Reflection; 
using Alvorio.ZTB.QingBiao; 
using Alvorio.ZTB.QingBiao.Common; 
using System.Windows.Forms; 
using System.Xml.Schema; 
using QingBiaoCore; 
namespace QingBiao.PackageValidation
{
    /// <summary>
    /// 贵州 
    /// </summary>
    [AreaIdent("512", "", "", "1", "", "")]
    class PackageCheckHandler : ImportCheckBase
    {
        #region 字段

        /// <summary>
        /// Shared by ValidateAgainstSchema and ValidationEventHandler; every validation clears this
        /// list and returns the same instance, so a caller must consume the result before
        /// validating again, as CheckQDXML does by appending it to errInfo.
        /// </summary>
        private List<string> listErrs = new List<string>();

        #endregion

        #region  加密锁

        [System.Runtime.InteropServices.DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string str);

        #endregion
        /// <summary>
        /// 清标系统文件导入检查
        /// </summary>
        /// <param name="p">清标文件路径</param>
        /// <param name="p_2">工程二进制文件路径</param>
        /// <returns></returns>
        public override string QDImportCheck(string p, string p_2 = "")
        {
            string flag = "";
            //检查清标文件
            string[] checkstr = CheckXSD(p).Split('★');
            // CheckXSD returns "Japp★prize", so checkstr[1] is the prize attribute and only an
            // empty prize lets the check go on; for example, "X★" splits into "X" and "".
            if (checkstr[1] != "")
            {
                flag = "清标文件损坏，请重新制作清标文件后再尝试";
                return flag;
            }

            //清空临时文件夹
            string tempPath = context.TemplatePath + @"\tmp\";
            if (Directory.Exists(tempPath))
            {
                // CheckXSD has just unpacked into this same folder, so everything it extracted is
                // removed except file.zip, which is unpacked next.
                foreach (string f in Directory.GetFiles(tempPath))
                {
                    if (!string.Equals(Path.GetFileName(f), "file.zip", StringComparison.OrdinalIgnoreCase))
                        File.Delete(f);
                }
                foreach (string d in Directory.GetDirectories(tempPath))
                {
                    Directory.Delete(d, true);
                }
            }

            //解压招标文件压缩包
            p_2 = context.TemplatePath + @"\tmp\file.zip";

            // p_2 has just been replaced with file.zip inside tmp, so the caller's value is not
            // read; the cleanup above deleted the outer Japp.xml, so the Japp.xml read next comes
            // from this inner archive.
            ZipFile zipfile = new ZipFile();
            zipfile.UnZipFile(p_2, tempPath);

            //读取标书文件xml
            p_2 = tempPath + "Japp.xml";
            if (File.Exists(p_2))
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(p_2);
                XmlNode xn = doc.SelectSingleNode("App");
                // The inner Japp value must equal the outer one from CheckXSD; the file's root
                // must be App, and a missing Japp attribute throws.
                if (xn.Attributes["Japp"].Value.ToString() != checkstr[0])
                {
                    flag = "该清标文件中不包含合格的标段信息，请重新制作清标文件后再尝试";
                    return flag;
                }
            }
            else
            {
                // A missing Japp.xml gives this message instead of throwing, and it is returned
                // just below.
                flag = "读取标书信息错误,请重新上传新的文件";
            }
            return flag;

        }

        /// <summary>
        /// 将xml转换成需要的格式（pdf，doc）
        /// </summary>
        /// <param name="p">调用对象</param>
        /// <param name="p_Type">读取DLL所属类型</param>
        /// <param name="p_Path">读取程序路径</param>
        /// <param name="p_BDXMLPath">标书文件路径</param>
        /// <param name="p_BDTime">招标文件的标段二进制文件（不能为Dat文件）</param>
        /// <param name="p_QDXMLPath">清标结果文件</param>
        /// <param name="p_QDTime">清标结果文件二进制文件（不能为Dat文件）</param>
        /// <param name="p_SavePath">保存路径</param>
        /// <param name="p_SaveType">保存类型</param>
        
        public override void ConvertXML2PDF(object p, Type p_Type, string p_Path, string p_BDXMLPath, string p_BDTime, string p_QDXMLPath, string p_QDTime, string p_SavePath, string p_SaveType, string[] s_CodeList=null)
        {
            // When QDHandAreaPath is set, the proxy does the conversion with the fixed code
            // "52_1", without p_Type or p_SaveType; a non-empty ErrorInfo is logged and then
            // thrown.
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                QingBiaoInfo result= new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath
                                            , p_Path, p_BDXMLPath, p_BDTime,p_QDXMLPath, p_QDTime, p_SavePath, context.XSDCheckArea,"52_1", "", "",12000);

                if (!string.IsNullOrEmpty(result.ErrorInfo))
                {
                    Golobal.Log.Error(result.ErrorInfo);
                    throw new Exception(result.ErrorInfo);
                }

                return;
            }
            //解压缩后文件路径
             p_Path = context.TemplatePath + @"\tmp\";
            // p_Path was just replaced with the tmp folder. An overload taking eight strings is
            // preferred; otherwise GetMethod by name alone is used and given five arguments, so
            // that method must accept exactly five, and GetMethod throws AmbiguousMatchException
            // if several methods share the name.
            MethodInfo mi = p_Type.GetMethod("ZtbQingBiao_ConvertOther", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string)});
            if (mi != null)
            {
                mi.Invoke(p, new object[] { "52_1", p_Path, p_BDXMLPath, p_BDTime, p_QDXMLPath, p_QDTime, p_SavePath, p_SaveType});
            }
            else
            {
                mi = p_Type.GetMethod("ZtbQingBiao_ConvertOther");
                mi.Invoke(p, new object[] { "52_1", p_Path, p_BDXMLPath, p_BDTime, p_QDXMLPath});
            }

        }

        /// <summary>
        /// 检测清标文件
        /// p_2=区划编码，p_3=标段断编码，p_4=文件路径，p_5文件流
        /// </summary>
        /// <param name="p_2"></param>
        /// <param name="p_3"></param>
        /// <param name="p_4"></param>
        /// <param name="p_5"></param>
        /// <returns></returns>
        public override string CheckQDXML(string p_2, string p_3, string p_4, string p_5,string p_df,string p_dw)
        {
            string errInfo = "";
            //解压缩后文件路径
            string path = context.TemplatePath + @"\tmp\";
            // Both schemas come from a folder named by p_2 under the application's startup
            // directory; KDL.xsd validates Japp.xml as a whole.
            Stream fileFstream = new MemoryStream(File.ReadAllBytes(Application.StartupPath + @"\" + p_2 + "/KDL.xsd"));
            // err_list is the listErrs field itself, so its messages are copied into errInfo
            // before the QD.xsd validations clear it.
            List<String> err_list = ValidateAgainstSchema(path + "Japp.xml", fileFstream);
            if (err_list.Count > 0)
            {
                foreach (string info in err_list)
                {
                    errInfo += info + ";";
                }
            }

            ////清标规则
            string xsdval = "";
            List<String> listSB = new List<string>();
            string qd_xsd_info = Application.StartupPath + @"\" + p_2 + "/QD.xsd";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(path + "Japp.xml");
            //读取规则
            XmlNodeList nlist = doc.SelectNodes("/BDNSDApp/Chapter/Section");
            Stream fileFstreamSB = null;
            foreach (XmlNode xml in nlist)
            {
                // Each Section's Code attribute names a file in tmp, and that file is validated
                // against QD.xsd.
                xsdval = xml.Attributes["Code"].Value;
                try
                {
                    // A new stream is made for every section because reading a schema leaves its
                    // stream at the end; the finally block closes each one after its pass.
                    fileFstreamSB = new MemoryStream(File.ReadAllBytes(qd_xsd_info));
                    listSB = ValidateAgainstSchema(path + @"\" + xsdval, fileFstreamSB);
                    if (listSB.Count > 0)
                    {
                        foreach (string info in listSB)
                        {
                            errInfo += info + ";";
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A section file that fails to load or validate adds an error and the
                    // remaining sections are still checked.
                    errInfo += xsdval + ":" + ex.Message + ";";
                    continue;
                }
                finally
                {
                    if (fileFstreamSB != null)
                        fileFstreamSB.Close();
                }
            }
            // The KDL.xsd messages come first, then those of each section in document order, each
            // ending in ";"; an empty string means everything validated.
            return errInfo;
        }

        /// <summary>
        /// 对清标文件的CheckCode码进行检测
        /// </summary>
        /// <param name="p_QDUrl">checkcode路径</param>
        /// <returns></returns>
        private string CheckXSD(string p_QDUrl)
        {
            string tempPath = context.TemplatePath + @"\tmp";
            if (Directory.Exists(tempPath))
            {
                // The whole tmp folder is deleted before unpacking, so nothing from an earlier
                // package remains.
                Directory.Delete(tempPath, true);
            }
            ZipFile zipfile = new ZipFile();
            zipfile.UnZipFile(p_QDUrl, tempPath);

            string url = tempPath + @"\" + "Japp.xml";
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(url);
            XmlNode xn = doc.SelectSingleNode("App");
            // The root of Japp.xml must be App with prize and Japp attributes, or this throws; for
            // example, Japp "J1" with an empty prize returns "J1★".
            string prize = xn.Attributes["prize"].Value.ToString();
            return xn.Attributes["Japp"].Value.ToString()+"★"+prize;


        }

        #region XSD校验
        public List<string> ValidateAgainstSchema(string xmlFile, Stream xsdStream)
        {
            listErrs.Clear();
            XmlDocument document = new XmlDocument();
            document.XmlResolver = null;
            document.Load(xmlFile);
            XmlReaderSettings settings = new XmlReaderSettings();
            // DTDs are allowed while reading the schema stream.
            settings.ProhibitDtd = false;
            using (XmlReader reader = XmlReader.Create(xsdStream, settings))
            {


                XmlSchemaSet sc = new XmlSchemaSet();
                // A null target namespace makes the set use the namespace declared in the schema
                // itself.
                sc.Add(null, reader);
                document.Schemas = sc;
                listErrs.Clear();
                // Because a handler is given, errors and warnings both go to
                // ValidationEventHandler instead of being thrown, and each one becomes an entry in
                // listErrs.
                document.Validate(new ValidationEventHandler(ValidationEventHandler));
            }



            XmlReader tr = XmlReader.Create(xmlFile);

            while (tr.Read())
            {
                if (tr.IsStartElement())
                {

                    tr.Read();

                }
            }
            tr.Close();
            return listErrs;
        }

        private void ValidationEventHandler(object sender, ValidationEventArgs e)
        {
            string parNodeInfo = "";
            string errInfo;

            // Only schema validation exceptions carry the offending node; other events are
            // recorded with the bare message.
            if (e.Exception is XmlSchemaValidationException)
            {
                object errNode = ((XmlSchemaValidationException)e.Exception).SourceObject;
                XmlNode node = null;
                // An attribute has no ParentNode, so its owner element is where the path starts.
                if (errNode is XmlAttribute)
                {
                    node = (errNode as XmlAttribute).OwnerElement;
                }
                else if (errNode is XmlNode)
                {
                    node = errNode as XmlNode;
                }

                // Walking up to the document puts each name in front; for example, an error on
                // Section under Chapter under BDNSDApp builds
                // "#document\BDNSDApp\Chapter\Section\", which the next steps cut to
                // "BDNSDApp\Chapter\Section".
                while (node != null)
                {
                    parNodeInfo = node.Name + @"\" + parNodeInfo;
                    node = node.ParentNode;
                }

                if (parNodeInfo.StartsWith("#document\\"))
                {
                    parNodeInfo = parNodeInfo.Substring("#document\\".Length);
                }

                parNodeInfo = parNodeInfo.TrimEnd('\\');
            }

            errInfo = "";
            if (!string.IsNullOrEmpty(parNodeInfo))
            {
                errInfo = parNodeInfo + ":" + e.Message;
            }
            else
            {
                errInfo = e.Message;
            }

            listErrs.Add(errInfo);
        }
        #endregion

        /// <summary>
        /// 获取正常清标文件路径
        /// </summary>
        /// <param name="p_TmpPath11"></param>
        /// <returns></returns>
        public override string GetEconZBFile(string p_TmpPath11)
        {
            string tmpEconZBFile ="";
                //判断是不是ZIP
                if (!ComFunction.IsZipOrRar(p_TmpPath11))
                {
                    // Any path that ComFunction.IsZipOrRar rejects is returned unchanged.
                    return p_TmpPath11;
                }
                string tmpPath0 = AlvoRioQD.context.TemplateTmpPath + @"\temp";
                if (DirectoryOpi.Exists(tmpPath0))
                {
                    // The folder is emptied first, so a checkcode.xml from an earlier archive
                    // cannot be found.
                    DirectoryOpi.TruncateDirPath(tmpPath0, false); //清空目录
                }
                ZipFile zipfile = new ZipFile();
                zipfile.UnZipFile(p_TmpPath11, tmpPath0);

                DirectoryInfo di = new DirectoryInfo(tmpPath0);
                //遍历并找到checkcode文件
                foreach (FileInfo fi in di.GetFiles())
                {
                    // Only top-level files are searched, and the name must match "checkcode.xml"
                    // exactly, case included; a match returns the folder path, not the file, and
                    // otherwise the result is "".
                    if (fi.Name.Equals("checkcode.xml"))
                    {
                         tmpEconZBFile = tmpPath0;
                    }
                }
                return tmpEconZBFile;
        }

        /// <summary>
        /// RAR文件交由基类处理，其余原样返回
        /// </summary>
        /// <param name="p_TmpPath11"></param>
        /// <returns></returns>
        public override string GetOrgEconTBFile(string p_TmpPath11)
        {
            string ext = Path.GetExtension(p_TmpPath11);
            // The extension test ignores case, so ".RAR" also goes to the base class; every other
            // path comes back unchanged.
            if (string.Equals(".rar", ext, StringComparison.OrdinalIgnoreCase))
            {
                return base.GetOrgEconTBFile(p_TmpPath11);
            }

            return p_TmpPath11;
        }
    }
}
