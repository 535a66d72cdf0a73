namespace TorveRex.Bizlogic.Common
{
    /// <summary>
    /// 与中招软件交互的参数列表
    /// </summary>
    public class ZhongZhaoEntity
    {
        /// <summary>
        /// 待签章文件文件路径（多个以英文分号间隔；或传文件夹路径签章）
        /// </summary>
        public string awaitingSignatureFilePath { get; set; }

        /// <summary>
        /// 待签章文件名称（不含后缀，防止特殊符号，如果不传则不改名称）
        /// </summary>
        public string awaitingSignatureFileName { get; set; }

        /// <summary>
        /// 待签章文件类型（后缀名）
        /// </summary>
        public string awaitingSignatureFileType { get; set; }

        /// <summary>
        /// 签章文件保存路径（不指定默认保存于源文件同路径下；文件保存路径为文件夹时，文件名称为待签文件名称+签章文件前缀）
        /// </summary>
        public string signatureFileSavePath { get; set; }

        /// <summary>
        /// 签章文件名称（路径有效则传，不包含后缀，防止特殊符号）
        /// </summary>
        public string signatureFileName { get; set; }

        /// <summary>
        /// 交易系统编码
        /// </summary>
        public string tradingSystemCode { get; set; }

        /// <summary>
        /// 服务地址
        /// </summary>
        public string serviceUrl { get; set; }

        /// <summary>
        /// 客户端标识
        /// </summary>
        public string clientId { get; set; }

        /// <summary>
        /// 客户端密钥
        /// </summary>
        public string clientSecret { get; set; }

        /// <summary>
        /// 签章密钥
        /// </summary>
        public string signatureSecret { get; set; }

        /// <summary>
        /// 回调请求地址
        /// </summary>
        public string callbackRequestUrl { get; set; }

    }
}
