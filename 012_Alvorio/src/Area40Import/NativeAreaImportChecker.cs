/*
 * Checks an imported bid XML for area 40 before it is loaded. QDImportCheck resolves the real file
 * path from the context's list type and scans every element with a forward-only reader. A
 * ZBQDVersion element rejects the file. A 声明函 element sends its EncryKey attribute to the native
 * StringSet function, and the ANSI reply must contain one phrase from the list chosen by the
 * current project's area name. ConvertXML2PDF first tries a nine-string ConvertXML2PDF overload on
 * the converter type, passing a watermark tag, and otherwise uses the base conversion.
 */
using System;
using System.Linq;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using System.Reflection;
using System.Runtime.InteropServices;

namespace Area40Import
{

    [AreaIdent("40", DQCAName = "", AreaName = "", WaterMarkType = "1", JAName = "", ToolType = "")]

    class NativeAreaImportChecker : QingBiaoCore.ImportCheckBase
    {
        #region 重写方法
        /// <summary>
        /// The DLL is loaded on the first call. If it cannot be found, the DllNotFoundException is
        /// thrown inside QDImportCheck's try and becomes the generic format error.
        /// </summary>
        [DllImport("StringCal.Dll", EntryPoint = "StringSet")]
        public static extern IntPtr StringSet(string RandSN); //电子签章
        /// <summary>
        /// 数据格式导入格式校验
        /// </summary>
        /// <param name="pPath">导入文件的物理路径</param>
        /// <returns>是否校验成功,成功返回空</returns>
        public override string QDImportCheck(string pPath, string ProjectCode = "")
        {
            // Also serves as the return value: an empty string means the file passed.
            string WarnMsg = "";
            // Despite its name, this holds the EncryKey attribute value that is sent to StringSet,
            // not an error text.
            string errorMsg = "";
            bool isyiti = false;
            // From here on, the path the helper returns is the file that is read, not the caller's
            // path.
            pPath = ComFunction.GetEconTBFile((TBContext.EconType)Convert.ToInt32(context.QDType), pPath, TBContext.Econ.TB);
            try
            {
                XmlReader xReader = XmlReader.Create(pPath);
                while (xReader.Read())
                {
                    if (xReader.NodeType == XmlNodeType.Element)
                    {
                        switch (xReader.Name)
                        {
                            // continue moves on to the next Read, so the scan still reaches later
                            // 声明函 elements. The warning is only returned after the whole file has
                            // been read.
                            case "ZBQDVersion":
                                WarnMsg = "不能导入当前文件";
                                continue;
                            // If several 声明函 elements exist, the last EncryKey wins. Without the
                            // attribute, isyiti is still set and the empty key is passed to
                            // StringSet.
                            case "声明函":
                                isyiti = true;
                                if (xReader["EncryKey"] != null)
                                    errorMsg = xReader["EncryKey"].ToString();
                                break;
                        }
                    }
                }
                xReader.Close();
                // A version element rejects the file before any seal check is made.
                if (!string.IsNullOrEmpty(WarnMsg))
                {
                    return WarnMsg;
                }
                //电子签章验证
                if (isyiti == true)
                {
                    // PtrToStringAnsi returns null for a zero pointer. Message.Contains would then
                    // throw, and the catch turns that into the format error.
                    var Message = Marshal.PtrToStringAnsi(StringSet(errorMsg));
                    var IsSuccess = false;
                    // When the area name matches neither branch, the list stays empty and
                    // IsSuccess stays false, so the file fails the seal check.
                    string[] StrArry = new string[0];
                    if (AlvoRioQD.GetProjectInfor().AreaName == "天水市" || AlvoRioQD.GetProjectInfor().AreaName == "天水市-黑龙江联交中心")
                    {
                        StrArry = new string[] { "}", "姓名：甘肃省达标数据标准检测软件", "签名：甘肃省达标数据标准检测软件", "姓名：黑龙江省数字证书认证中心股份有限公司项目电子认证服务系统", "签名：黑龙江省数字证书认证中心股份有限公司项目电子认证服务系统", "签名：甘肃省定西市政府采购数据标准检测软件" };
                    }
                    if (AlvoRioQD.GetProjectInfor().AreaName == "太平保险印章")
                    {
                        StrArry = new string[] { "}", "姓名：投标文件数据标准检测软件", "签名：投标文件数据标准检测软件", "姓名：鸿星印章中间件", "签名：鸿星印章中间件", "姓名：CFCA项目电子认证服务系统", "签名：CFCA项目电子认证服务系统" };
                    }
                    // One matching phrase is enough, and the loop does not stop early.
                    foreach (string item in StrArry)
                    {
                        if (Message.Contains(item))
                        {
                            IsSuccess = true;
                        }
                    }
                    if (IsSuccess == false)
                    {
                        WarnMsg = "数据格式与电子印章签名检验不符！";
                        // The raw reply is logged so a failed match can be inspected.
                        Golobal.Log.Error("应答字符集为：" + Message);
                    }
                }
            }
            catch
            {
                // Any exception is reported with this one message, whether it comes from a missing
                // file, malformed XML or the native call.
                return "导入文件格式错误";
            }
            return WarnMsg;

        }

        /// <summary>
        /// 其他特殊场合业务格式
        /// </summary>
        public override void ConvertXML2PDF(object pdfconvert, Type MyType, string p0, string p1, string p2, string p3, string p4, string p5, string p6, string[] param = null)
        {
            //先判断是否有尝试地方业务方法
            MethodInfo mi = MyType.GetMethod("ConvertXML2PDF"
                , new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) }
                );
            // GetMethod finds only a public method taking exactly nine strings. The caller's param
            // array is not passed on, and the base call also omits it.
            if (mi != null)
            {
                //如果有则调用重载方法
                mi.Invoke(pdfconvert, new object[] { "40WaterMark", p0, p1, p2, p3, p4, p5, p6, "" });
            }
            else
            {
                //没有则调用原方法
                base.ConvertXML2PDF(pdfconvert, MyType, p0, p1, p2, p3, p4, p5, p6);
            }
        }
        #endregion
    }
}
