/*
 * Implements the area "395" import strategy: it checks whether an imported bill file can be
 * loaded, validates the template XML against an XSD, and produces the PDF. QDImportCheck reads the
 * file once as a stream, keeps the name of the latest columnvalue element and, inside the
 * "IsImportVerify" block, compares each row's columnname text with its column text. CheckQDXML
 * first hands validation to ZtbQingBiaoProxy when a hand-area path is set. Otherwise it uses a
 * routing rule shared with ConvertXML2PDF: the three H5 template codes go to the proxy with an XSD
 * folder built from context and infor values, and other codes go to the local XSD checker or the
 * base PDF conversion.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;

namespace Province.Default
{
    /// <summary>
    /// 策略类，职能包括：
    /// 1）导入模板判断；
    /// 2）模板XSD校验处理；
    /// 3）模板XSD转PDF处理等
    /// </summary>
    [AreaIdent("395", "", "", "2", "", "")]
    internal class DefaultQdValidator : QingBiaoCore.ImportCheckBase
    {
        // The code the other regions pass to the template's Convert and ConvertQDPDF (hidden string 8156).
        private static readonly string AddressStrings = StringLookup.StringTable.GetString(8156);

        /// <summary>
        /// 验证导入文件能否导入成功
        /// </summary>
        /// <param name="filepath">导入文件全路径</param>
        /// <returns>成功返回空字符串，失败返回错误提示</returns>
        public override string QDImportCheck(string filepath, string pdfpath = "")
        {
            // The path is swapped for the one ComFunction.GetEconTBFile returns for the numeric
            // QDType, and the rest of the method reads that file. This call is outside the try
            // block, so a failure here reaches the caller instead of becoming the format message.
            filepath = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(context.QDType), filepath, TBContext.Econ.TB);
            string the_result = "";
            string appname = "";

            // projectname is the name attribute of the most recent columnvalue element, and it
            // stays set until another named columnvalue appears; projectAddRemark and projectvalue
            // hold the texts of the current row.
            string projectAddRemark = null;
            string projectname = null;
            string projectvalue = null;
            int lineNum = 0;
            List<int> lineNums = new List<int>();
            // Comparison only happens while projectname equals this value, so rows under other
            // columnvalue names are ignored.
            string strItFlag = "IsImportVerify";

            try
            {

                XmlReader reader = XmlReader.Create(filepath);
                // ReadElementContentAsString leaves the reader on the node after the end tag, so
                // calling Read again would skip that node; skipRead makes the loop examine the
                // current node first.
                bool skipRead = false;
                while (skipRead || reader.Read())
                {
                    skipRead = false;
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // The line of every element is recorded, so a mismatch is reported at the
                        // line of its column element.
                        var lineInfo = (System.Xml.IXmlLineInfo)reader;
                        lineNum = lineInfo.LineNumber;
                        switch (reader.Name)
                        {
                            case "export":
                                if (reader["app"] != null)
                                {
                                    appname = reader["app"].ToString();
                                }
                                break;
                            case "columnvalue":
                                if (reader["name"] != null)
                                {
                                    projectname = reader["name"].ToString();
                                }
                                break;
                            // Clearing both values at each row start stops one row's texts from
                            // being compared with the next row's.
                            case "row":
                                if (!string.IsNullOrEmpty(projectname) && projectname.Equals(strItFlag))
                                {
                                    projectAddRemark = null;
                                    projectvalue = null;
                                }
                                break;
                            case "columnname":
                                if (!string.IsNullOrEmpty(projectname) && projectname.Equals(strItFlag))
                                {
                                    projectAddRemark = reader.ReadElementContentAsString();
                                    skipRead = true;
                                }
                                break;
                            case "column":
                                if (!string.IsNullOrEmpty(projectname) && projectname.Equals(strItFlag))
                                {
                                    projectvalue = reader.ReadElementContentAsString();
                                    skipRead = true;
                                    if (projectAddRemark != projectvalue)
                                    {
                                        lineNums.Add(lineNum);
                                    }
                                }
                                break;
                        }
                    }
                }
                reader.Close();
                // Any app value other than "1", including a file with no export element, yields
                // the version message.
                if (appname == "1")
                {
                    //投标版
                    the_result = "";
                }
                else
                {
                    //招标版
                    the_result = "生成插件程序为招标版，文件和项目不符合，请检查";
                }
                // A mismatch takes priority over the app result, because this return skips the
                // final one.
                if (lineNums.Count > 0)
                {

                    Golobal.Log.Info("项目加备注在第" + string.Join(",", lineNums));

                    return "清单插件和投标文件的地区版本不一致，请在插件并检查招标人信息与标段信息之间是否存在特殊字符";
                }

            }
            catch
            {
                // Any exception while parsing or comparing, including a missing or malformed file,
                // is turned into this message.
                return "模板加载格式不对，请重新生成！";
            }
            return the_result;
        }


        /// <summary>
        /// 模板XML验证XSD
        /// </summary>
        /// <param name="xmlFlag">模板编码</param>
        /// <param name="s">导入文件全路径</param>
        /// <param name="localXsd">XSD文件路径</param>
        /// <param name="bindingFlag">标书-new，清单-qd，投标-tb</param>
        /// <param name="bindingRemark">标书-标后，回标，投标-预算</param>
        /// <param name="JieDuanDesc">阶段显示内容</param>
        /// <returns>成功返回空字符串，失败返回错误提示</returns>
        public override string CheckQDXML(string xmlFlag, string s, string localXsd, string bindingFlag, string bindingRemark, string JieDuanDesc)
        {
            // When a hand-area path is configured, the proxy does all of the validation, and
            // localXsd, bindingFlag and JieDuanDesc are not used.
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // An empty custom node means the proxy is asked to check "All" nodes.
                context.CustomNode = GetNodeByQDHashTable("CUSTOM_HDCheckNode");
                ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
                QingBiaoInfo info;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    info = proxy.CheckQDXSD(context.QDHandAreaPath, s, "All");
                }
                else
                {
                    info = proxy.CheckQDXSD(context.QDHandAreaPath, s, context.CustomNode);
                }


                // Proxy errors are logged and thrown rather than returned; otherwise the proxy's
                // Message is the result.
                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
                return info.Message;

            }
            string dllAppPath;
            string html;
            if (xmlFlag == "tbwch5" || xmlFlag == "qdwch5" || xmlFlag == "tbzd_wch5")
            {
                // The XSD folder is StartupPath\XSD\{Area}\{XSDCheckArea}\{XMType}\{BiaoDuanType},
                // the same folder ConvertXML2PDF passes for these codes.
                dllAppPath = Application.StartupPath + "\\XSD\\" + context.Area + "\\" + context.XSDCheckArea + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.XMType + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.BiaoDuanType;//H5试算、投标
                context.CustomNode = GetNodeByQDHashTable("CUSTOM_HDCheckNode");
                ZtbQingBiaoProxy proxy = new ZtbQingBiaoProxy();
                QingBiaoInfo info;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    info = proxy.CheckQDXSD(dllAppPath, s, "All");
                }
                else
                {
                    info = proxy.CheckQDXSD(dllAppPath, s, context.CustomNode);
                }

                if (!string.IsNullOrEmpty(info.ErrorInfo))
                {
                    Golobal.Log.Error(info.ErrorInfo);
                    throw new Exception(info.ErrorInfo);
                }
                return info.Message;
            }

            // BiaoDuanTypeReset is read as "flag:remark"; e.g. "qd:X" with bindingFlag "qd"
            // replaces bindingRemark with "X", and any other flag leaves it unchanged.
            if (!string.IsNullOrEmpty(context.BiaoDuanTypeReset))
            {
                string[] BiaoDuanTypeReset = context.BiaoDuanTypeReset.Split(':');
                if (bindingFlag == BiaoDuanTypeReset[0])
                {
                    bindingRemark = BiaoDuanTypeReset[1];
                }
            }
            // The local check returns one message per problem and also gives html, which is placed
            // in front of the messages.
            List<string> strResult = new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(s, localXsd, bindingFlag, bindingRemark, "qd", JieDuanDesc, "", "", "", out html);

            MethodInfo myMethod;
            // When no method is found for this template code, the messages are kept unchanged.
            myMethod = FindQDMethod(xmlFlag);
            string record_result = "";
            foreach (string each_result in strResult)
            {
                string show_result = each_result;
                if (myMethod != null)
                {
                    // The found method is called as a static method with the code from
                    // AddressStrings and the message, and its result replaces the message.
                    show_result = myMethod.Invoke(null, new object[] { AddressStrings, show_result }).ToString();
                }
                record_result = record_result + show_result + "\r\n";
            }
            // Only a non-empty result gets the html and heading; an empty message list returns ""
            // as success.
            if (record_result != "")
            {
                record_result = html + "\r\n特⍺约定：\r\n" + record_result;
            }
            return record_result;
        }
        /// <summary>
        /// 模板转成PDF
        /// </summary>
        /// <param name="html">HTML</param>
        /// <param name="ImageCompany_VersionNumberInfo">多版本图片制作单位信息</param>
        /// <param name="xmlFlag">模板编码</param>
        public override void ConvertXML2PDF(object html, Type typeName, string filename, string ProjectName, string ImageCompany_VersionNumberInfo, string ImagesInfo, string UnitName, string path, string xmlFlag, string[] supplierDecry = null)
        {
            //投标打pdf
            if (xmlFlag == "tbwch5" || xmlFlag == "qdwch5" || xmlFlag == "tbzd_wch5")
            {
                // html and typeName are not used in this branch; XSDCheckArea, AddressStrings and
                // 12000 are passed through to the proxy.
                QingBiaoInfo qingBiaoInfo = new ZtbQingBiaoProxy().ConvertQDPDF(Application.StartupPath + "\\XSD\\" + context.Area + "\\" + context.XSDCheckArea + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.XMType + "\\" + Alvorio.ZTB.QingBiao.AlvoRioQD.infor.BiaoDuanType, filename, ProjectName, ImageCompany_VersionNumberInfo, ImagesInfo, UnitName, path, context.XSDCheckArea, AddressStrings, "", "", 12000);
                // A conversion error is logged and thrown, and the method returns nothing on
                // success.
                if (!string.IsNullOrEmpty(qingBiaoInfo.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiaoInfo.ErrorInfo);
                    throw new Exception(qingBiaoInfo.ErrorInfo);
                }
            }
            else
            {
                // All other template codes use the inherited conversion.
                base.ConvertXML2PDF(html, typeName, filename, ProjectName, ImageCompany_VersionNumberInfo, ImagesInfo, UnitName, path, xmlFlag);
            }
        }
    }
}
