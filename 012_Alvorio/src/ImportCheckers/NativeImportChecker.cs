/*
 * Checks an uploaded bill file before import and returns an empty string if it is accepted, or an
 * error message if not. It maps the path to the TB file and scans its elements once. A "signature"
 * element causes rejection as an old format. An "Endec" element marks the file as encrypted, and
 * its JMStr value is passed to the native StringSet function. The file is accepted only if the
 * returned text contains one of a fixed set of markers.
 */
using System;
using System.Xml;
using System.Web;
using System.IO;
using System.Runtime.InteropServices;
using System.Web.Security;
using System.Windows.Forms;
using System.Security.Cryptography;
using System.Data.SqlClient;
using Alvorio.ZTB.QingBiao.Common;

#pragma warning disable CS8618

namespace ImportCheckers
{
    [AreaIdent("92", "", "", "1", "", "")]
    class NativeImportChecker : QingBiaoCore.ImportCheckBase
    {
        [DllImport("StringCal.Dll", EntryPoint = "StringSet") ]
        public   static extern IntPtr StringSet(string x);
        public override string QDImportCheck(string qdPath, string qyBM = "")
        {

            string errMsg = "";
            string errMsgJMXX = "";
            bool isJMPassWord = false;
            string tbFile = qdPath;
            // The context's QDType goes through Convert.ToInt32 and is cast to the enum. A value
            // that cannot be converted throws here, outside the try, so it is not turned into the
            // bad-format message.
            tbFile = Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile((Alvorio.ZTB.QingBiao.Common.TBContext.EconType)Convert.ToInt32(context.QDType), tbFile, Alvorio.ZTB.QingBiao.Common.TBContext.Econ.TB);
            try
            {
                XmlReader r = XmlReader.Create(tbFile);
                // The pass covers every element. A signature element anywhere sets the old-format
                // message, and only the last Endec element's JMStr is kept.
                while (r.Read())
                {
                    if (r.NodeType == XmlNodeType.Element)
                    {
                        switch (r.Name)
                        {
                            case "signature":
                                errMsg = "系统不支持老版本格式的清单文件上传";
                                break;
                            case "Endec":
                                isJMPassWord = true;
                                if (r["JMStr"] != null)
                                {
                                    errMsgJMXX = r["JMStr"].ToString();                                 
                                }
                                break;
                        }
                    }
                }
                r.Close();

                // The old-format rejection is returned before the encryption check runs.
                if (!string.IsNullOrEmpty(errMsg))
                {
                    return errMsg;
                }
                if (isJMPassWord == true)//文件被加密
                {
                    string errMsg1 = "QDEncerpt";
                    string errMsg0 = "errorEncerpt";
                    string errMsg2_1 = "ystag";
                    string errMsg4 = "formatEncerpt";
                    string errMsg2 = "RETCODE_2";
                    string errMsg3 = "RETCODE_3";
                    string errMsg5 = "RETCODE_5";
                    string errMsg6 = "RETCODE_6";
                    string errMsg7 = "RETCODE_7";
                    bool isFind = false;

                    string[] cfmArr = new string[] { errMsg0, errMsg1, errMsg2_1, errMsg4, errMsg2, errMsg3, errMsg5, errMsg6, errMsg7 };

                    // The native result is read as an ANSI string. If the Endec element had no
                    // JMStr, an empty string is passed in.
                    string sRetDesc = System.Runtime.InteropServices.Marshal.PtrToStringAnsi(StringSet(errMsgJMXX));

                    // The file passes when the native result contains any one of the nine marker
                    // substrings. The loop keeps scanning after a match, which does not change the
                    // outcome.
                    foreach (string item in cfmArr)
                    {
                        if(sRetDesc.Contains(item))
                        {
                            isFind=true;
                        }
                    }

                    // No marker was found, so the file is rejected with code 302 and the native
                    // result is logged.
                    if(!isFind)
                    {
                        errMsg = "清单不符合规则-302";
                        Golobal.Log.Error("清单不符合规则-302："+sRetDesc);
                    }

                    
                }
                // An empty string means the file passed both checks.
                return errMsg;
            }
            catch
            {
                // Any exception inside the try yields this generic bad-format message. That
                // includes a missing file, malformed XML, or a failure in the native call.
                return "清单格式不正确";
            }
        }
        public  NativeImportChecker()
        {
        }
    }
}
