/*
 * Keeps one process-wide WebSocket client to a local server and sends and receives JSON text
 * messages over it. GetInstance hands out the shared object. SendMessageAsync reconnects through
 * StartAsync whenever the socket is not open, so callers need no explicit start, while
 * ReceiveMessageAsync and CloseAsync act on whatever socket is current. Two semaphores keep
 * connecting apart from sending, so concurrent callers neither open two connections at once nor
 * overlap sends.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace TorveRex.Bizlogic.Common
{
    /// <summary>
    /// WebSocket管理器
    /// </summary>
    public class WebSocketManager
    {
        /// <summary>
        /// Lazily created shared instance, guarded by LockObj in GetInstance.
        /// </summary>
        private static WebSocketManager _instance;
        /// <summary>
        /// Replaced by a new object on every reconnect, because a ClientWebSocket cannot be
        /// connected a second time once used.
        /// </summary>
        private ClientWebSocket _webSocket;
        /// <summary>
        /// Lets only one caller at a time check the state and reconnect in StartAsync.
        /// </summary>
        private readonly SemaphoreSlim _connectLock = new SemaphoreSlim(1, 1);
        /// <summary>
        /// ClientWebSocket allows only one send in progress at a time, so SendMessageAsync holds
        /// this around each send.
        /// </summary>
        private readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        private const string ServerUrl = "ws://localhost:12345";

        private readonly Uri _serverUri = new Uri(ServerUrl);

        private WebSocketManager()
        {
            // Created unconnected; its state is not Open, so the first start or send replaces it
            // with a freshly connected one.
            _webSocket = new ClientWebSocket();
        }

        /// <summary>
        /// 获取工具类实例
        /// </summary>
        /// <returns></returns>
        public static WebSocketManager GetInstance()
        {
            // Taking the lock before the null check prevents two instances from being created;
            // every call pays for the lock.
            lock (LockObj)
            {
                if (_instance == null)
                {
                    _instance = new WebSocketManager();
                }
                return _instance;
            }
        }

        /// <summary>
        /// 启动WebSocket连接
        /// </summary>
        /// <returns></returns>
        public async Task StartAsync()
        {
            await _connectLock.WaitAsync();
            try
            {
                // The state is checked again under the lock, so a caller that waited behind
                // another reconnect does not connect twice. Failures from ConnectAsync are not
                // caught and reach the caller.
                if (_webSocket == null || _webSocket.State != WebSocketState.Open)
                {
                    _webSocket = new ClientWebSocket();
                    await _webSocket.ConnectAsync(_serverUri, CancellationToken.None);
                    Console.WriteLine("Connected to WebSocket server.");
                }
            }
            finally
            {
                _connectLock.Release();
            }
        }

        /// <summary>
        /// 发送消息到服务端
        /// </summary>
        /// <returns></returns>
        public async Task SendMessageAsync(object message)
        {
            // Quick check without the lock; StartAsync repeats it under the lock.
            if (_webSocket == null || _webSocket.State != WebSocketState.Open)
            {
                Console.WriteLine("WebSocket未连接，尝试重新连接...");
                await StartAsync();
            }

            // Covers a reconnect that returned without reaching Open; the message is then dropped
            // with only a console line.
            if (_webSocket == null || _webSocket.State != WebSocketState.Open)
            {
                Console.WriteLine("无法发送消息，WebSocket连接不可用。");
                return;
            }

            // Newtonsoft.Json turns an anonymous object into a JSON object keyed by its property
            // names, and the result is sent as one complete UTF-8 text frame.
            string messageJson = JsonConvert.SerializeObject(message);
            var bytesToSend = new ArraySegment<byte>(Encoding.UTF8.GetBytes(messageJson));
            try
            {
                // 发送消息
                await _sendLock.WaitAsync();
                try
                {
                    await _webSocket.SendAsync(bytesToSend, WebSocketMessageType.Text, true, CancellationToken.None);
                }
                finally
                {
                    _sendLock.Release();
                }
                Console.WriteLine($"Message sent: {messageJson}");
            }
            catch (Exception ex)
            {
                // Send errors go to the console and are not rethrown, so callers see no difference
                // from success; only connect errors from StartAsync escape.
                Console.WriteLine($"发送消息时出错: {ex.Message}");

            }
        }

        /// <summary>
        /// 接收服务端消息
        /// </summary>
        /// <returns></returns>
        public async Task<string> ReceiveMessageAsync()
        {
            // Reads in 1024-byte chunks until EndOfMessage, then decodes the whole message.
            // Returns null when the server sends a close frame.
            byte[] buffer = new byte[1024];
            WebSocketReceiveResult result;
            string receivedMessage;
            using (var stream = new MemoryStream())
            {
                do
                {
                    // Fragments collect in the MemoryStream and are decoded only after the last
                    // one, so a multi-byte UTF-8 character split across two 1024-byte reads still
                    // decodes correctly.
                    result = await _webSocket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (result.MessageType == WebSocketMessageType.Close)
                    {
                        Console.WriteLine("WebSocket connection closed by server.");
                        return null;
                    }
                    stream.Write(buffer, 0, result.Count);
                } while (!result.EndOfMessage);

                receivedMessage = Encoding.UTF8.GetString(stream.ToArray());
            }

            Console.WriteLine($"Message received: {receivedMessage}");

            return receivedMessage;
        }

        /// <summary>
        /// 关闭WebSocket连接
        /// </summary>
        /// <returns></returns>
        public async Task CloseAsync()
        {
            // Closes only from Open. The socket object is left in place, and the next send builds
            // a new one through StartAsync.
            if (_webSocket != null && _webSocket.State == WebSocketState.Open)
            {
                await _webSocket.CloseAsync(WebSocketCloseStatus.NormalClosure, "Closing", CancellationToken.None);
                Console.WriteLine("WebSocket connection closed.");
            }
        }

        /// <summary>
        /// The static initializer runs before any static member is used, so this object exists
        /// before GetInstance first locks on it.
        /// </summary>
        private static readonly object LockObj = new object();
    }
}
