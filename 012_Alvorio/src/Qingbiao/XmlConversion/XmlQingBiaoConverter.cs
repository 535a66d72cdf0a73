/*
 * Provides this area's GenDQTable and ConvertXML2PDF hooks for list files that are plain XML after
 * optional zlib decoding rather than archives. GenDQTable pulls one area code and name out of
 * element text into a one-row table serialized as JSON, and ConvertXML2PDF passes the decoded file
 * path to the area proxy or to a reflected LoadQD2XmlByArea method.
 */
using System;
using System.Data;
using System.IO;
using System.Xml;
using System.Reflection;
using Alvorio.ZTB.QingBiao.Common;

namespace QingBiao.XmlConversion
{
    [AreaIdent("474", "", "DQDF", "", "", "")]
    internal class XmlQingBiaoConverter : QingBiaoCore.ImportCheckBase
    {
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string econGCInfo = ComFunction.GetEconGCInfo();         //从经济量控件中取"表名|字段1名称|字段2名称"

            // Without economic configuration the base class does the extraction.
            if (string.IsNullOrEmpty(econGCInfo))
            {
                return base.GenDQTable(dllPath, qdPath, XMType);
            }

            //如果 zlib 文件   先解压
            string decZB = qdPath;
            if (ComFunction.IsZlibFile(qdPath))
            {
                decZB = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, qdPath, TBContext.Econ.ZB);
            }

            //生成地区端datatable
            DataTable dtdq;
            string qdtabname, qdtab;
            dtdq = new DataTable("地区端");
            dtdq.Columns.Add(new DataColumn("序号"));
            dtdq.Columns.Add(new DataColumn("地区代码"));
            dtdq.Columns.Add(new DataColumn("地区名称"));

            // Here gcInfo[1] names the element whose text is the area name and gcInfo[2] the
            // element whose text is the area code, the reverse of the attribute mapping in
            // QingBiaoTemplateChecker.
            string[] gcInfo = econGCInfo.Split('|');

            // The decoded file is read directly as XML; no archive is unpacked.
            XmlReader xmlr = System.Xml.XmlReader.Create(decZB);

            qdtabname = "地区端";
            qdtab = "DQDF";

            string dqdm = "";
            string dqmc = "";


            bool advanced = false;
            // Elements are matched by name at any depth, and a later match overwrites an earlier
            // value until both values are non-empty.
            while (advanced || xmlr.Read())
            {
                advanced = false;
                if (xmlr.NodeType == XmlNodeType.Element)
                {
                    // ReadElementContentAsString moves the reader past the element, so the loop
                    // then examines the node it lands on without calling Read again.
                    if (xmlr.Name == gcInfo[1])
                    {
                        dqmc = xmlr.ReadElementContentAsString();
                        advanced = true;
                    }
                    else if (xmlr.Name == gcInfo[2])
                    {
                        dqdm = xmlr.ReadElementContentAsString();
                        advanced = true;
                    }

                    // Scanning stops once both values are set; if either is never found it stays
                    // empty and the row is still added.
                    if (!string.IsNullOrEmpty(dqdm) && !string.IsNullOrEmpty(dqmc))
                    {
                        break;
                    }
                }
            }

            xmlr.Close();

            // Exactly one row, numbered 1, is produced whatever the file contains.
            DataRow drnew = dtdq.NewRow();

            drnew["序号"] = 1;
            drnew["地区代码"] = dqdm;
            drnew["地区名称"] = dqmc;
            dtdq.Rows.Add(drnew);


            //采用Json 统一格式
            return qdtabname + "★" + qdtab + "★" + JSONHelper.JsonSerializer(dtdq);
        }

        public override void ConvertXML2PDF(object Obj, Type t, string QingBiaoFilePath, string XMName, string ZBBHead, string TBBHead, string ExportPDFPath, string ExportRepPath, string ExportXMLPath, string[] XMCodeCustom = null)
        {
            // The decoded file itself, not an unpacked folder, goes to the proxy or to
            // LoadQD2XmlByArea.
            string decQD = QingBiaoFilePath;
            if (ComFunction.IsZlibFile(QingBiaoFilePath))
            {
                decQD = ComFunction.GetEconTBFile(TBContext.EconType.DotZLib, QingBiaoFilePath, TBContext.Econ.ZB);
            }

            //如存在，调用全局变量中的“地区转换格式化输出”类
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                QingBiaoInfo qingBiao = new ZtbQingBiaoProxy().ConvertQDPDF(context.QDHandAreaPath,
                    decQD,
                    XMName,
                    ZBBHead,
                    TBBHead,
                    ExportPDFPath,
                    ExportRepPath,
                    context.XSDCheckArea, "", "", "", 12000);

                if (!string.IsNullOrEmpty(qingBiao.ErrorInfo))
                {
                    Golobal.Log.Error(qingBiao.ErrorInfo);
                    throw new Exception(qingBiao.ErrorInfo);
                }
            }
            else
            {
                //取地区端格式化输出服务方法，动态加载 
                MethodInfo method = t.GetMethod("LoadQD2XmlByArea", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });//这些类型必须是这种
                if (method != null)//说明有LoadQD2XmlByArea这个函数重载
                {
                    method.Invoke(Obj, new object[] { "", decQD, XMName, ZBBHead, TBBHead, ExportPDFPath, ExportRepPath, ExportXMLPath });
                }
                else
                {
                    // The fallback looks the method up by name alone and passes five values;
                    // Type.GetMethod(string) throws AmbiguousMatchException when more than one
                    // public method has that name.
                    method = t.GetMethod("LoadQD2XmlByArea");
                    method.Invoke(Obj, new object[] { "", decQD, XMName, ZBBHead, TBBHead });
                }
            }
        }
    }
}
