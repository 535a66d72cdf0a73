/*
 * Carries a line-based text protocol over raw TCP sockets. Header strings are parsed for host,
 * port, service name and length, a connection is opened, a command line is sent, and replies are
 * read byte by byte until a known terminator appears. The open methods return the still-connected
 * socket, so the caller can pass it with a response header to ReceivePayload or ReceiveXmlText.
 * Both receive methods use ReadLengthHeader, and its -1 result makes ReceivePayload read until
 * close and gzip-decode. BuildRequestBody and ExtractXmlText build an HTTP SOAP POST and pull the
 * text out of a SOAP reply.
 */
using System;
using System.Text;
using System.Xml;
using System.Net.Sockets;
using System.IO;
using System.IO.Compression;
using System.Text.RegularExpressions;

namespace App.Updates.Network
{
  class SocketHelper
    {
        #region 处理接收头

        /**
     * 取得字符串的长度
     */
        public static int ReadLengthHeader(string packageHeader)
        {
            //取得字符串长度
            System.Text.RegularExpressions.Regex r = new System.Text.RegularExpressions.Regex(@".*length=([0-9]+)");
            // The greedy ".*" picks the last "length=" in the header, and the match is
            // case-sensitive, so "id=1 length=120" gives 120 but "LENGTH=120" does not match.
            System.Text.RegularExpressions.Match m = r.Match(packageHeader);
            // -1 means no length was found, and callers read until the peer closes.
            if (m.Success)
            {
                // int.Parse throws OverflowException for digit runs beyond int range.
                return int.Parse(m.Groups[1].ToString());
            }
            else
                return -1 ;
        }
        #endregion

        #region 根据字符处理socket

        /**
        * 处理AUTH命令
        */
        public static System.Net.Sockets.Socket OpenRequestSocket(string packageHeader, out string reserved, out string strFeedBack, int zoneNo = 0)
        {
            reserved = "";
            // The prefix is skipped by its length without being checked. For "TLS-AUTH:URI=h:8080,
            // TYPE=CAN NAME=svc", host is "h:8080" and the name part is " NAME=svc", leading space
            // included.
            string uriPart = packageHeader.Substring("TLS-AUTH:URI=".Length);
            string host = uriPart.Substring(0, uriPart.IndexOf(", TYPE=CAN"));
            string strWebServiceName = uriPart.Substring(uriPart.IndexOf(" NAME="));

            // Port 80 is used when the URI carries no ":port".
            int port = 80;

            if (host.Contains(":"))
            {
                // "h:8080" splits into host "h" and port 8080.
                port = int.Parse(host.Split(':')[1]);
                host = host.Split(':')[0];
            }

            // The socket is IPv4 TCP only.
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(host, port);

            string requestHeader = "AUTH SSL " + strWebServiceName + " ";
            //如果有动态端口
            if (zoneNo > 0)
                requestHeader += "ZONE=" + zoneNo + " ";

            // The trailing CRLF ends the command line.
            requestHeader += "URI=soap://" + host + ":" + port + "/ ENCODE=None\r\n";
            byte[] bytes = Encoding.UTF8.GetBytes(requestHeader);
            socket.Send(bytes);


            strFeedBack = "";
            do
            {
                // Reading one byte per Receive means nothing past the terminator is consumed, so
                // later data stays in the socket for the receive methods.
                byte[] tempBytes = new byte[1];
                int lInfoLength = socket.Receive(tempBytes, 0, 1, System.Net.Sockets.SocketFlags.None);

                // Zero bytes means the peer closed, and the partial reply is kept.
                if (lInfoLength == 0)
                {
                    break;
                }

                strFeedBack += Encoding.ASCII.GetString(tempBytes);

            }
            while (!(strFeedBack.Contains(".0\r\n")));


            return socket;

        }

        /**
     * 处理ACA命令
     */
        public static Socket OpenPostSocket(string packageHeader, out string reserved, out string strFeedBack, string soapAction, string content)
        {

            reserved = "";
            string uriPart = packageHeader.Substring("TLS-ACA:URI=".Length);
            // Here the host ends at " NAME=", not at ", TYPE=CAN".
            string host = uriPart.Substring(0, uriPart.IndexOf(" NAME="));

            string strWebServiceName = uriPart.Substring(uriPart.IndexOf(" NAME="));

            int port = 80;

            if (host.Contains(":"))
            {
                port = int.Parse(host.Split(':')[1]);
                host = host.Split(':')[0];
            }

            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            socket.Connect(host, port);


            // LENGTH announces the body size as content.Length.
            int lPackingLength = content.Length;
            //构建请求头
            string requestHeader = "ACA SSL /soap " + strWebServiceName + " ACTION=\"" + soapAction + "\" URI=//" + host + ":" + port + "/ ENCODE=None LENGTH=" + lPackingLength + "\r\n";

            byte[] bytes = Encoding.UTF8.GetBytes(requestHeader);
            socket.Send(bytes);


            strFeedBack = "";
            // The body must not be sent until a reply ending in "0 Continue" arrives.
            do
            {
                byte[] tempBytes = new byte[1];
                int lInfoLength = socket.Receive(tempBytes, 0, 1, System.Net.Sockets.SocketFlags.None);

                if (lInfoLength == 0)
                {
                    break;
                }

                strFeedBack += Encoding.ASCII.GetString(tempBytes);

            }
            while (!(strFeedBack.Contains("0 Continue\r\n")));

            //开始发送实际网络请求信息（xml）
            bytes = Encoding.UTF8.GetBytes(content);
            socket.Send(bytes);


            // strFeedBack is reset, so it ends up holding only the final reply.
            strFeedBack = "";
            do
            {
                byte[] tempBytes = new byte[1];
                int lInfoLength = socket.Receive(tempBytes, 0, 1, System.Net.Sockets.SocketFlags.None);

                if (lInfoLength == 0)
                {
                    break;
                }

                strFeedBack += Encoding.ASCII.GetString(tempBytes);

            }
            while (!(strFeedBack.Contains(".1 OK Finished\r\n")));


            // The socket is returned open, and the caller owns and closes it.
            return socket;
        }
        #endregion

        #region 返回数据处理

        /**
    * 返回字符串
    */
        /// <summary>
        /// -此方法返回网页字符串
        /// </summary>
        public static string ReceivePayload(string packageHeader, Socket socket)
        {

            //读取返回数据
            int packetLength = ReadLengthHeader(packageHeader);
            if (packetLength >= 0)
            {
                System.IO.MemoryStream msMessage = new System.IO.MemoryStream();
                byte[] buffer = new byte[4096];
                int intHaveRev = 0;

                while (intHaveRev < packetLength)
                {
                    // Math.Min keeps reads from passing the announced length. For example, a
                    // length of 5000 reads up to 4096 bytes and then up to 904.
                    int received = socket.Receive(buffer, 0, Math.Min(buffer.Length, packetLength - intHaveRev), System.Net.Sockets.SocketFlags.None);
                    if (received == 0)
                    {
                        // An early close returns whatever bytes arrived.
                        break;
                    }
                    msMessage.Write(buffer, 0, received);
                    intHaveRev += received;
                }

                //返回，此处可以根据安全要求灵活处理
                return Encoding.UTF8.GetString(msMessage.ToArray());
            }

            else
            {

                // Without a length, everything until close is buffered and then treated as gzip
                // data.
                System.IO.MemoryStream ms = new System.IO.MemoryStream();

                while (true)
                {
                    //声明缓冲区
                    byte[] tempBytes = new byte[100];
                    //每次读取的实际长度
                    int length = socket.Receive(tempBytes, 0, 100, System.Net.Sockets.SocketFlags.None);

                    if (length == 0)
                    {
                        break;
                    }

                    ms.Write(tempBytes, 0, length);
                }


                //重置位置
                ms.Position = 0;
                string tempStr = "";

                // Position was rewound to 0 above; without that, decompression would start at the
                // end of the stream.
                GZipStream gZipStreams = new GZipStream(ms, CompressionMode.Decompress);
                // Disposing the reader also disposes the GZipStream and the MemoryStream under it.
                using (StreamReader reader = new StreamReader(gZipStreams, System.Text.Encoding.GetEncoding("gb2312")))
                {
                    tempStr = reader.ReadToEnd();
                }

                return tempStr;
            }

        }
        #endregion
        #region 报文格式相关

        /**
        * 处理发送报文
        */
        public static string BuildRequestBody(string csWebServiceName, string aczContentMain)
        {

            // The request always posts to "/".
            string str = ("POST " + "/") + " HTTP/1.1\r\n";
            // The SOAPAction header is left out for a null or empty name.
            if (!string.IsNullOrEmpty(csWebServiceName))
                str += ("SOAPAction: \"http://tempuri.org/" + csWebServiceName + "\"\r\n");
            // Content-Length counts UTF-8 bytes, so "é" counts 2, and the body follows the blank
            // line.
            str = (str + "Content-Length: " + Encoding.UTF8.GetByteCount(aczContentMain) + "\r\n\r\n" + aczContentMain);

            return str;
        }

        /**
     * 处理接收报文
     */
        public static string ExtractXmlText(string strRetSoap)
        {
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            // A null resolver stops the document from fetching external resources during load.
            doc.XmlResolver = null;
            doc.LoadXml(strRetSoap);
            // This assumes node 0 is the XML declaration and node 1 the root element, and it
            // returns the text of the root's first child. A document without a declaration shifts
            // these indexes.
            return doc.ChildNodes[1].ChildNodes[0].InnerText;
        }
        #endregion

        #region 重载
        /**
     * 返回值处理
     */
        public static string ReceiveXmlText(string packageHeader, Socket socket)
        {
            // -1 is passed along when the header has no length.
            int packetLength = ReadLengthHeader(packageHeader);
            System.Xml.XmlDocument doc = new System.Xml.XmlDocument();
            doc.XmlResolver = null;
            // The XML is parsed straight from the socket through SocketReadStream instead of from
            // a buffered string.
            doc.Load(new SocketReadStream(socket, packetLength));

            // This uses the same node path as ExtractXmlText.
            return doc.ChildNodes[1].ChildNodes[0].InnerText;
        }
        #endregion
    }
}
