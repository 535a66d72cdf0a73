/*
 * Builds a signing request for one file and sends it as JSON over the shared WebSocket connection.
 * The request combines the source file's path, title and extension, the target directory and name
 * taken from strNewFileName, and connection settings read from BasicDB.Instance.
 */
using TorveRex.Bizlogic.@global;


namespace TorveRex.Bizlogic.Common
{
    public  class ZhongZhaoServiceHelper
    {

        /// <summary>
        /// The field initializer takes the process-wide WebSocketManager, so every helper instance
        /// shares one connection.
        /// </summary>
        private WebSocketManager ws = WebSocketManager.GetInstance();

        /// <summary>
        /// 启动中招工具
        /// </summary>
        /// <param name="FilePath"></param>
        /// <param name="strNewFileName"></param>
        public virtual void StartZhongZhaoService(string FilePath, string strNewFileName)
        {
            // Example: FilePath "C:\in\a.pdf" with strNewFileName "D:\out\b.pdf" gives
            // DocumentTitle "a.pdf", Extension "pdf", SaveDirectory "D:\out" and DocumentName "b".
            var taskData = new
            {
                code = "00",
                data = new
                {
                    files = new[]
                    {
                        new
                        {
                            Path = FilePath,
                            DocumentTitle = System.IO.Path.GetFileName(FilePath),
                            Extension = System.IO.Path.GetExtension(FilePath).Replace(".", ""),
                            SaveDirectory = System.IO.Path.GetDirectoryName(strNewFileName),
                            DocumentName = System.IO.Path.GetFileNameWithoutExtension(strNewFileName)
                        }
                    },
                    data = new
                    {
                        tradingSystemCode = BasicDB.Instance.ZZ_TradingSystemCode,
                        serviceUrl = BasicDB.Instance.ZZ_ServiceUrl,
                        clientId = BasicDB.Instance.ZZ_ClientId,
                        clientSecret = BasicDB.Instance.ZZ_ClientSecret,
                        signatureSecret = BasicDB.Instance.ZZ_SignatureSecret
                    },
                    callBackData = new
                    {
                        callbackRequestUrl = BasicDB.Instance.ZZ_CallBackRequestUrl
                    }
                }
            };
            // The returned task is not awaited, so the method returns before the message is sent
            // and any exception stays on that task.
            ws.SendMessageAsync(taskData);

        }
    }
}
