using System;

namespace Alvorio.Minonor.Api.MinonorSaas
{
    /// <summary>
    /// 返回结果的头信息
    /// </summary>
    public class MinonorSaaSHeader
    {
        /// <summary>
        /// 获取返回状态码，“200”代表成功，其它错误
        /// </summary>
        /// <returns></returns>
        public String getCode()
        {
            return code;
        }
        /// <summary>
        /// 设置返回状态码
        /// </summary>
        /// <param name="code"></param>
        public void setCode(String code)
        {
            this.code = code;
        }
        /// <summary>
        /// 获取返回状态文本描述。
        /// </summary>
        /// <returns></returns>
        public String getText()
        {
            return text;
        }
        /// <summary>
        /// 设置返回状态文本描述。
        /// </summary>
        /// <param name="text"></param>
        public void setText(String text)
        {
            this.text = text;
        }
        /// <summary>
        /// Defaults to "200", so a header that is never set reads as success. The code is a string
        /// and must be compared as one.
        /// </summary>
        private String code = "200";
        /// <summary>
        /// Default text that goes with the default code. Set it together with setCode so the two
        /// stay consistent.
        /// </summary>
        private String text = "成功";
    }
}
