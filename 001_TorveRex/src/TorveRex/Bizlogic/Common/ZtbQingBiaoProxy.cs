/*
 * Wraps three tasks of the bill-checking tool, each built the same way. The arguments go into a
 * string dictionary serialized as ParamData, a TaskName selects the operation, and ZtbCommonProxy
 * runs the tool and returns its reply. A reply starting with the common error prefix, or any
 * exception, is logged and recorded in ErrorInfo of the returned QingBiaoInfo, so no exception
 * leaves these methods.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao.Common;

namespace TorveRex.Bizlogic.Common
{
    public class ZtbQingBiaoProxy
    {
        /// <summary>
        /// Each proxy owns its ZtbCommonProxy, which the constructor configures with the tool
        /// folder and executable name.
        /// </summary>
        private ZtbCommonProxy ztbCommonProxy = new ZtbCommonProxy();

        /// <summary>
        /// 启动清标工具代理
        /// </summary>
        public ZtbQingBiaoProxy()
        {
            // The trailing backslash is needed because ZtbCommonProxy joins this path directly
            // with file and folder names.
            ztbCommonProxy.ZtbToolPath = Application.StartupPath + "\\EpQingBiaoTool\\";
            ztbCommonProxy.ZtbToolExeName = "AlvorioQingBiaoTool.exe";
        }

        /// <summary>
        /// 清标操作
        /// </summary>
        /// <param name="QDHandAreaPath">签到区域</param>
        /// <param name="ZBQDPath">招标清单</param>
        /// <param name="TBQDPath">投标清单</param>
        /// <param name="DBPath">地标清单</param>
        /// <param name="BDQDPath">标底清单</param>
        /// <returns></returns>
        public QingBiaoInfo DoQingBiao(string QDHandAreaPath, string ZBQDPath, string TBQDPath, string DBPath, string BDQDPath = "")
        {
            // Keys are the parameter names passed to the tool; values may be empty, as BDQDPath
            // defaults to an empty string.
            Dictionary<string, string> paramdic = new Dictionary<string, string>();
            paramdic.Add("QDHandAreaPath", QDHandAreaPath);
            paramdic.Add("ZBQDPath", ZBQDPath);
            paramdic.Add("TBQDPath", TBQDPath);
            paramdic.Add("DBPath", DBPath);
            paramdic.Add("BDQDPath", BDQDPath);

            InteraInfo interinfo = new InteraInfo();
            interinfo.TaskName = "DoQingBiao";
            interinfo.ParamData = Bizlogic.Common.JSONHelper.JsonSerializer(paramdic);

            QingBiaoInfo result = new QingBiaoInfo();
            /***开始调用***/
            string res = "";
            try
            {
                // Uses the default timeout of 3000 polls, about 300 seconds.
                res = ztbCommonProxy.ExecuteZtbTool(interinfo);

                // ExecuteZtbTool signals failure only through this text prefix; throwing here
                // routes that case into the same catch as real exceptions.
                if (res.StartsWith("调用服务出现异常，请联系系统管理员！"))
                {
                    result.ErrorInfo = res;
                    throw new Exception(result.ErrorInfo);
                }
            }
            catch (Exception ex)
            {
                // ErrorInfo is rebuilt from the prefix plus ex.ToString(), which holds the
                // exception type, the message set above and a stack trace, replacing the shorter
                // text assigned before the throw.
                result.ErrorInfo = "调用服务出现异常，请联系系统管理员！" + ex.ToString();
                Golobal.Log.Error("调用服务出现异常，请联系系统管理员！", ex);
            }
            // In this method ErrorInfo is set only when the call failed.
            return result;
        }

        /// <summary>
        /// 完整清单转化为签名签章后PDF
        /// </summary>
        /// <param name="QDHandAreaPath"></param>
        /// <param name="QDPath"></param>
        /// <param name="SMPath"></param>
        /// <param name="CoverPath"></param>
        /// <param name="OutPath"></param>
        /// <param name="FileType"></param>
        /// <param name="BiaoDuanType"></param>
        /// <param name="ProjectType"></param>
        /// <param name="DQInfo"></param>
        /// <param name="timeout"></param>
        /// <returns></returns>
        public QingBiaoInfo ConvertQDPDF(string QDHandAreaPath, string QDPath, string SMPath, string CoverPath, string OutPath, string ProjectType, string BiaoDuanType, string DQInfo, string FileType = "TB", string AddPdfPath = "", int timeout = 12000)
        {
            // FileType defaults to "TB" and AddPdfPath to empty; both are always sent.
            Dictionary<string, string> paramdic = new Dictionary<string, string>();
            paramdic.Add("QDHandAreaPath", QDHandAreaPath);
            paramdic.Add("QDPath", QDPath);
            paramdic.Add("SMPath", SMPath);
            paramdic.Add("CoverPath", CoverPath);
            paramdic.Add("OutPath", OutPath);
            paramdic.Add("ProjectType", ProjectType);
            paramdic.Add("BiaoDuanType", BiaoDuanType);
            paramdic.Add("FileType", FileType);
            paramdic.Add("DQInfo", DQInfo);
            paramdic.Add("AddPdfPath", AddPdfPath);

            InteraInfo interinfo = new InteraInfo();
            interinfo.TaskName = "ConvertQDPDF";
            interinfo.ParamData = Bizlogic.Common.JSONHelper.JsonSerializer(paramdic);

            QingBiaoInfo result = new QingBiaoInfo();
            /***开始调用***/
            string res = "";
            try
            {
                // Passes the caller's timeout, 12000 polls by default, about 1200 seconds, four
                // times the other tasks' limit.
                res = ztbCommonProxy.ExecuteZtbTool(interinfo, timeout);

                if (res.StartsWith("调用服务出现异常，请联系系统管理员！"))
                {
                    result.ErrorInfo = res;
                    throw new Exception(result.ErrorInfo);
                }
            }
            catch (Exception ex)
            {
                // Same handling as DoQingBiao: the error prefix or any exception ends up in
                // ErrorInfo with the full exception text.
                result.ErrorInfo = "调用服务出现异常，请联系系统管理员！" + ex.ToString();
                Golobal.Log.Error("调用服务出现异常，请联系系统管理员！", ex);
            }
            return result;
        }

        /// <summary>
        /// 检查XSD
        /// </summary>
        /// <param name="QDHandAreaPath"></param>
        /// <param name="FilePath"></param>
        /// <param name="XSDName"></param>
        /// <returns></returns>
        public QingBiaoInfo CheckQDXSD(string QDHandAreaPath, string FilePath, string XSDName = "投标清单.xsd")
        {
            // XSDName has a default schema file name and is sent along with the file to validate.
            Dictionary<string, string> paramdic = new Dictionary<string, string>();
            paramdic.Add("QDHandAreaPath", QDHandAreaPath);
            paramdic.Add("FilePath", FilePath);
            paramdic.Add("XSDName", XSDName);

            InteraInfo interinfo = new InteraInfo();
            interinfo.TaskName = "CheckQDXSD";
            interinfo.ParamData = Bizlogic.Common.JSONHelper.JsonSerializer(paramdic);

            QingBiaoInfo result = new QingBiaoInfo();
            /***开始调用***/
            string res = "";
            try
            {
                // Passes 3000 explicitly, the same limit as the default.
                res = ztbCommonProxy.ExecuteZtbTool(interinfo, 3000);

                if (res.StartsWith("调用服务出现异常，请联系系统管理员！"))
                {
                    // Long replies are cut to 300 characters plus "..." before the throw, which
                    // also shortens the message embedded in ErrorInfo below.
                    if (res.Length > 300) res = res.Substring(0, 300) + "...";
                    result.ErrorInfo = res;
                    throw new Exception(result.ErrorInfo);
                }
            }
            catch (Exception ex)
            {
                result.ErrorInfo = "调用服务出现异常，请联系系统管理员！" + ex.ToString();
                Golobal.Log.Error("调用服务出现异常，请联系系统管理员！", ex);
            }
            return result;
        }
    }
}
