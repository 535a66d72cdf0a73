/*
 * Streams once through the imported bill's XML elements, then decides the result from what it saw.
 * A document element makes the result the name 210.xml and skips all other tests. Otherwise, when
 * a Bin210 element was seen, the decryptionKey of the families element goes through the native
 * StringSet call. The returned text must then contain one of the Code values listed for the
 * current area in the resource named 开放接口授权码. An empty result means the file passed or had neither
 * marker, and any exception becomes a fixed rejection message.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
namespace OpenApiAuthorizationCheck
{
    [AreaIdent("199", "", "", "1", "", "")]
    class NativeAuthorizationImportChecker : QingBiaoCore.ImportCheckBase
    {
        [System.Runtime.InteropServices.DllImport("StringCal.Dll")]
        public static extern IntPtr StringSet(string s);

        public override string QDImportCheck(string filePath, string templatefile = "")
        {
            //--------文件格式检查---------
            string result = "";
            String QDfilename = "";
            String QDMD5 = "";

            bool Has210 = false;
            // The path is replaced with what GetEconTBFile returns for the context's QDType, so
            // the reader opens that file rather than the one passed in.
            filePath = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(context.QDType), filePath, TBContext.Econ.TB);
            System.Xml.XmlReader reader = null;
            try
            {
                reader = System.Xml.XmlReader.Create(filePath);
                // Every element is visited and the outcome is decided only after the loop, so the
                // document marker wins whatever order the elements appear in.
                while (reader.Read())
                {
                    if (reader.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        switch (reader.Name)
                        {
                            case "document":
                                QDfilename = "210.xml";
                                break;
                            case "families":
                                // If several families elements carry the attribute, the last one
                                // read supplies the key.
                                if (reader["decryptionKey"] != null)
                                    QDMD5 = reader["decryptionKey"].ToString();
                                break;
                            case "Bin210":
                                Has210 = true;
                                break;
                        }
                    }
                }
                reader.Close();

                if (!string.IsNullOrEmpty(QDfilename))
                {
                    //老清单
                    result = QDfilename;
                }
                else
                {//新清单
                    if (Has210)
                    {
                        //如果老版本的清单则不检查
                        string code = Marshal.PtrToStringAnsi(StringSet(QDMD5));

                        bool flag = false;
                        System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                        xmlDoc.LoadXml(Alvorio.ZTB.QingBiao.Properties.Resources.开放接口授权码);
                        // If the area has no matching AuthCode node, node is null and reading
                        // ChildNodes throws, which ends in the catch below.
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
                        // Matching is by substring: a code of AB passes a tracking text of XABY.
                        // With no listed codes, authCode is empty, Split returns one empty string,
                        // and every text contains the empty string, so the file passes.
                        foreach (string authstr in authCode.Split(','))
                        {
                            if (code.Contains(authstr))
                            {
                                flag = true;
                            }
                        }
                        if (!flag)
                        {
                            result = "当前清单不是此区域清单或未进行注册";
                            Golobal.Log.Error("清单追踪码:" + code);
                        }
                    }
                }
            }
            catch
            {
                result = "当前清单不是合法的电子清单";
            }
            return result;
        }

    }
}
