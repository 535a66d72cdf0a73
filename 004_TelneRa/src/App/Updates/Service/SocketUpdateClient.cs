/*
 * Sends update-service requests over a raw socket by hand-building SOAP-style XML and reading the
 * reply through SocketHelper. Each socket request runs in a fixed order: build the body, open the
 * socket with it, receive the payload using the header string OpenPostSocket returned, then
 * extract the XML text. The package list reply is loaded into a DataSet and its first table
 * returned. Package details go through ZXGXInterface instead of the socket. Credentials and query
 * values all come from the shared UpConfig singleton.
 */
using System;
using System.Text;
using System.Web.Security;
using System.Data;
using System.Net.Sockets;
using System.IO;
using System.IO.Compression;
using App.Updates.Network;
using TelneRa;


namespace App.Updates.Service
{
  class SocketUpdateClient
    {
        #region 基础功能
        /// <summary>
        /// 代码请求服务端
        /// </summary>
        public string CheckNetworkOverSocket(string address)
        {
            try
            {
                // csHeader is filled only as an out value of OpenPostSocket and then passed to
                // ReceivePayload, so the receive call depends on the open call having run first.
                string m = "";

                string csHeader = "";

                string soapAction = "";

                //拼包体
                string aczContentMain = SocketHelper.BuildRequestBody("", "");

                // The probe sends an empty soapAction and a body built from two empty strings, so
                // it carries no request content of its own.
                Socket socket = SocketHelper.OpenPostSocket(address, out m, out csHeader, soapAction, aczContentMain);


                //获取返回封装包
                string retSoapData = SocketHelper.ReceivePayload(csHeader, socket);

                //从返回封装包中提取数据
                retSoapData = SocketHelper.ExtractXmlText(retSoapData);

                return retSoapData;
            }
            catch (Exception e)
            {
                // Any failure reaches the caller as an exception; no fallback value is returned.
                throw e;
            }

        }
        #endregion

        #region 获取升级包列表
        /// <summary>
        /// 获取升级包列表
        /// </summary>
        public System.Data.DataTable GetPackageTable()
        {
            // The lowercase packageheader is a separate variable from packageHeader below; it only
            // receives an out value from OpenPostSocket.
            string packageheader = "";
            string messageheader = "";

            string soapAction = "";

            // ValidateCode is the hex MD5 hash that HashPasswordForStoringInConfigFile makes from
            // the configured password. The <root> element opened here is closed at the end of the
            // body string, so the two strings only form valid XML as a pair.
            string packageHeader = "<?xml version=\"1.0\" encoding=\"utf-8\" ?>" +
                         "<root>" +
                         "<soap:Header><EncrySoapHeader xmlns=\"http://tempuri.org/\">" +
                         "<SoftName>" + TelneRa.UpConfig.Instance.SoftName + "</SoftName><ValidateCode>" + FormsAuthentication.HashPasswordForStoringInConfigFile(
                   TelneRa.UpConfig.Instance.PassWord, "MD5") + "</ValidateCode></EncrySoapHeader>" +
                          "</soap:Header>";

            //拼包体
            string aczContentMain = SocketHelper.BuildRequestBody(packageHeader,
                          "<soap:Body>" +
                          "<GetPackageList xmlns=\"http://tempuri.org/\">" +
                          "<version>" + TelneRa.UpConfig.Instance.CurrentVersion + "</version>" +
                          "<xiaqu>" + TelneRa.UpConfig.Instance.CurrentArea + "</xiaqu><FilterContent>" +
                          TelneRa.UpConfig.Instance.Type +
                          "</FilterContent></GetPackageList>" +
                         "</soap:Body></root>");

            // messageheader, the second out value, is the one handed to ReceivePayload next.
            Socket socket = SocketHelper.OpenPostSocket(TelneRa.UpConfig.Instance.MainUrl, out packageheader, out messageheader, soapAction, aczContentMain);

            //获取返回封装包
            string retSoapData = SocketHelper.ReceivePayload(messageheader, socket);

            //从返回封装包中提取数据
            retSoapData = SocketHelper.ExtractXmlText(retSoapData);
            DataSet dsComp = new DataSet();
            // The extracted text is re-encoded as UTF-8 so ReadXml can read it as a stream, and
            // ReadXml infers the tables from the XML shape.
            dsComp.ReadXml(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(retSoapData)));
            // If the reply produces no table, Tables[0] throws instead of returning an empty
            // result.
            return dsComp.Tables[0];

        }
        #endregion

        #region 获取升级包详细信息
        /// <summary>
        /// 获取升级包详细信息
        /// </summary>
        /// <param name="packageID">升级包ID</param>
        /// <returns>升级包信息</returns>
        public System.Data.DataTable GetPackageDetails(string packageID)
        {
            // This uses the same SoftName and hashed-password header as the socket list request,
            // but goes through ZXGXInterface whatever IsUseSocket says.
            ZXGXInterface zxgxI = new ZXGXInterface(TelneRa.UpConfig.Instance.MainUrl);
            EncrySoapHeader es = new EncrySoapHeader();
            es.SoftName = TelneRa.UpConfig.Instance.SoftName;
            es.ValidateCode = FormsAuthentication.HashPasswordForStoringInConfigFile(TelneRa.UpConfig.Instance.PassWord, "MD5");
            zxgxI.EncrySoapHeaderValue = es;
            string xmlstr = zxgxI.GetPackageDetail(packageID);

            MemoryStream ms = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xmlstr));
            DataSet ds = new DataSet();
            ds.ReadXml(ms);

            return ds.Tables[0];
        }
        #endregion

    }
}
