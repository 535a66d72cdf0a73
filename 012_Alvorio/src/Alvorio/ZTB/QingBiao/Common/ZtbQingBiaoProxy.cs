/*
 * Exposes four jobs of the external tool as typed methods. Each method builds a dictionary of
 * string parameters, serializes it into InteraInfo.ParamData with a fixed TaskName, and runs it
 * through ZtbCommonProxy.ExecuteZtbTool. The constructor points that proxy at
 * QingBiaoClientTool.exe in a folder under the application's startup directory. Errors raised by
 * the tool call are caught, logged and reported through QingBiaoInfo.ErrorInfo, which these
 * methods assign only on failure, so callers check ErrorInfo instead of catching.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Alvorio.ZTB.QingBiao.Common
{
    /// <summary>
    /// 系统公共的清标DLL代理服务
    /// 描述：采用外部程序调用 DLL，支持32位和64位操作系统
    /// </summary>
    public class ZtbQingBiaoProxy
    {
        private ZtbCommonProxy ztbCommonProxy;


        /// <summary>
        /// 无参构造函数
        /// </summary>
        public ZtbQingBiaoProxy()
        {
            // The trailing backslash on the folder is required, because ExecuteZtbTool appends the
            // exe name directly.
            ztbCommonProxy = new ZtbCommonProxy();
            //toolPath是清标工具在相应语种下的路径文件夹
            ztbCommonProxy.ZtbToolPath = Application.StartupPath + "\\QingBiaoClientTool [Java]\\";
            ztbCommonProxy.ZtbToolExeName = "QingBiaoClientTool.exe";
        }

        /// <summary>
        /// 清标DLL
        /// </summary>
        /// <param name="QDHandAreaPath">清单规则包</param>
        /// <param name="ZBQDPath">招标清单文件路径</param>
        /// <param name="TBQDPath">投标清单文件路径</param>
        /// <param name="DBPath">底标文件路径</param>
        /// <param name="BDQDPath">补单清单</param>
        /// <param name="EnableQBPersonalization">是否进行清标过滤</param>
        public QingBiaoInfo DoQingBiao(string QDHandAreaPath, string ZBQDPath, string TBQDPath, string DBPath, string BDQDPath = "", bool EnableQBPersonalization = false)
        {
            // Keys are sent as written, so their spelling and case reach the tool unchanged; an
            // empty BDQDPath is still sent.
            Dictionary<string, string> paramData = new Dictionary<string, string>();
            paramData.Add("QDHandAreaPath", QDHandAreaPath);
            paramData.Add("ZBQDPath", ZBQDPath);
            paramData.Add("TBQDPath", TBQDPath);
            paramData.Add("DBPath", DBPath);
            paramData.Add("BDQDPath", BDQDPath);
            // The key is added only when enabled, so by default the tool sees no key at all rather
            // than false.
            if (EnableQBPersonalization)
            {
                paramData.Add("IsEnableQBPersonalization", "true");
            }

            //封装编码
            InteraInfo interinfo = new InteraInfo();
            interinfo.TaskName = "QDCheck";
            interinfo.ParamData = JSONHelper.JsonSerializer(paramData);

            //调用DQDLL
            QingBiaoInfo result = new QingBiaoInfo();
            string dllResult = "";
            try
            {
                // Uses the default timeout of 3000 polling steps, about 300 seconds.
                dllResult = ztbCommonProxy.ExecuteZtbTool(interinfo);
                if (dllResult.StartsWith("文件转换失败"))
                {
                    //失败
                    result.ErrorInfo = dllResult;
                    // This throw is caught just below. ErrorInfo therefore ends up as the prefix
                    // plus ex.ToString(), which repeats the prefix inside the message and adds the
                    // exception type and stack trace.
                    throw new Exception(result.ErrorInfo);
                }
            }
            catch (Exception ex)
            {
                result.ErrorInfo = "文件转换失败" + ex.ToString();
                Golobal.Log.Error("文件转换失败", ex);
            }
            return result;
        }

        /// <summary>
        /// 转PDF打印
        /// </summary>
        public QingBiaoInfo ConvertQDPDF(string QDHandAreaPath, string QDPath, string SMPath,
            string CoverPath, string OutPath, string ProjectType, string BiaoDuanType, string DQInfo, string FileType = "TB", string addPdfPaths = "", string projectInfos = "", int timeout = 12000)
        {
            // Sends the QdCoverSet task. The timeout defaults to 12000 polling steps, roughly 20
            // minutes.
            Dictionary<string, string> paramData = new Dictionary<string, string>();
            paramData.Add("QDHandAreaPath", QDHandAreaPath);
            paramData.Add("QDPath", QDPath);
            paramData.Add("SMPath", SMPath);
            paramData.Add("CoverPath", CoverPath);
            paramData.Add("OutPath", OutPath);
            paramData.Add("ProjectType", ProjectType);
            paramData.Add("BiaoDuanType", BiaoDuanType);
            paramData.Add("FileType", FileType);
            // Here key names differ from parameter names: DQInfo is sent as lowercase dqinfo, and
            // addPdfPaths is sent as AttachmentList.
            paramData.Add("dqinfo", DQInfo);
            paramData.Add("AttachmentList", addPdfPaths);

            paramData.Add("projectInfos", projectInfos);

            //封装编码
            InteraInfo interinfo = new InteraInfo();
            interinfo.TaskName = "QdCoverSet";
            interinfo.ParamData = JSONHelper.JsonSerializer(paramData);

            //调用DQDLL
            QingBiaoInfo result = new QingBiaoInfo();
            string dllResult = "";
            try
            {
                dllResult = ztbCommonProxy.ExecuteZtbTool(interinfo, timeout);
                if (dllResult.StartsWith("文件转换失败"))
                {
                    //失败
                    result.ErrorInfo = dllResult;
                    throw new Exception(result.ErrorInfo);
                }
            }
            catch (Exception ex)
            {
                result.ErrorInfo = "文件转换失败" + ex.ToString();
                Golobal.Log.Error("文件转换失败", ex);
            }
            return result;
        }

        /// <summary>
        /// 清单XSD校验
        /// </summary>
        public QingBiaoInfo CheckQDXSD(string QDHandAreaPath, string FilePath, string XSDName = "投标清单.xsd")
        {
            // XSDName defaults to 投标清单.xsd, and the tool runs with the default timeout.
            Dictionary<string, string> paramData = new Dictionary<string, string>();
            paramData.Add("QDHandAreaPath", QDHandAreaPath);
            paramData.Add("FilePath", FilePath);
            paramData.Add("XSDName", XSDName);

            //封装编码
            InteraInfo interinfo = new InteraInfo();
            interinfo.TaskName = "QDXSDCheck";
            interinfo.ParamData = JSONHelper.JsonSerializer(paramData);

            //调用DQDLL
            QingBiaoInfo result = new QingBiaoInfo();
            string dllResult = "";
            try
            {
                dllResult = ztbCommonProxy.ExecuteZtbTool(interinfo);
                if (dllResult.StartsWith("文件转换失败"))
                {
                    //失败
                    result.ErrorInfo = dllResult;
                    throw new Exception(result.ErrorInfo);
                }
            }
            catch (Exception ex)
            {
                result.ErrorInfo = "文件转换失败" + ex.ToString();
                Golobal.Log.Error("文件转换失败", ex);
            }
            return result;

        }


        /// <summary>
        /// 外部清单检查
        /// </summary>
        public QingBiaoInfo ExternCheckQDExt(string QDHandAreaPath, string area, string fileType, string zbPath, string tbPath, string kzjPath = "", string projectType = "1", string biaoDuanType = "1", string dqinfo="", int timeout = 12000)
        {
            // The optional paths default to empty strings and the two type values default to 1;
            // all nine keys are always sent.
            Dictionary<string, string> paramData = new Dictionary<string, string>();
            paramData.Add("QDHandAreaPath", QDHandAreaPath);
            paramData.Add("area", area);
            paramData.Add("FileType", fileType);
            paramData.Add("ZBPath", zbPath);
            paramData.Add("TBPath", tbPath);
            paramData.Add("KZJPath", kzjPath);
            paramData.Add("ProjectType", projectType);
            paramData.Add("BiaoDuanType", biaoDuanType);
            paramData.Add("dqinfo", dqinfo);

            //封装编码
            InteraInfo interinfo = new InteraInfo();
            interinfo.TaskName = "ExternCheckQDExt";
            interinfo.ParamData = JSONHelper.JsonSerializer(paramData);

            //调用DQDLL
            QingBiaoInfo result = new QingBiaoInfo();
            string dllResult = "";
            try
            {
                // Passes the caller's timeout, which is 12000 steps by default.
                dllResult = ztbCommonProxy.ExecuteZtbTool(interinfo, timeout);
                if (dllResult.StartsWith("文件转换失败"))
                {
                    //失败
                    result.ErrorInfo = dllResult;
                    throw new Exception(result.ErrorInfo);
                }
            }
            catch (Exception ex)
            {
                result.ErrorInfo = "文件转换失败" + ex.ToString();
                Golobal.Log.Error("文件转换失败", ex);
            }
            return result;

        }
    }

}
