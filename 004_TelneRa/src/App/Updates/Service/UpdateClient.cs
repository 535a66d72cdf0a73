/*
 * Routes each update-service call either to SocketUpdateClient or to ZXGXInterface, depending on
 * UpConfig.Instance.IsUseSocket, so callers get the same string or DataTable from both. The
 * network check and the package list switch on that flag. Package details always use
 * ZXGXInterface. XML replies are parsed into a DataSet, and the first table is returned.
 */
using System;
using System.Text;
using System.Data;
using System.IO;
using TelneRa;
using System.Web.Security;

namespace App.Updates.Service
{
  class UpdateClient
    {

        #region 请求主服务
        /// <summary>
        /// 代码请求服务端
        /// </summary>
        public string CheckNetwork(string address)
        {
            try
            {
                if (TelneRa.UpConfig.Instance.IsUseSocket)
                {
                    // The flag is read on every call, so changing it in UpConfig switches
                    // transports for the next request without rebuilding anything.
                    return new SocketUpdateClient().CheckNetworkOverSocket(address);
                }
                else
                {
                    return new ZXGXInterface(address).CheckNetWork();
                }
            }
            catch (Exception e)
            {
                // Errors from either transport are passed on to the caller unchanged in type.
                throw e;
            }
        }
        #endregion

        #region 获取升级包列表
        /// <summary>
        /// 获取升级包列表
        /// 2013-12-15
        /// </summary>
        public DataTable GetPackageTable()
        {

            if (TelneRa.UpConfig.Instance.IsUseSocket)
            {
                return new SocketUpdateClient().GetPackageTable();
            }
            else
            {
                // This builds the same header as the socket path: SoftName, plus the MD5 hex hash
                // of the configured password as ValidateCode.
                ZXGXInterface zxgxI = new ZXGXInterface(TelneRa.UpConfig.Instance.MainUrl);
                EncrySoapHeader es = new EncrySoapHeader();
                es.SoftName = TelneRa.UpConfig.Instance.SoftName;
                es.ValidateCode = FormsAuthentication.HashPasswordForStoringInConfigFile(TelneRa.UpConfig.Instance.PassWord, "MD5");
                zxgxI.EncrySoapHeaderValue = es;
                // Version, area and Type are passed as separate arguments here, while the socket
                // path writes them into the version, xiaqu and FilterContent elements.
                string xmlstr = zxgxI.GetPackageList(TelneRa.UpConfig.Instance.CurrentVersion, TelneRa.UpConfig.Instance.CurrentArea, TelneRa.UpConfig.Instance.Type);

                byte[] xmlBytes = System.Text.Encoding.UTF8.GetBytes(xmlstr);
                MemoryStream msComp = new MemoryStream(xmlBytes);
                DataSet dsComp = new DataSet();
                dsComp.ReadXml(msComp);

                // A reply that yields no table makes Tables[0] throw.
                return dsComp.Tables[0];
            }
        }
        #endregion

        #region 获取升级包详细信息
        /// <summary>
        /// 获取升级包详细信息
        /// 2013-12-15
        /// </summary>
        /// <param name="packageID">升级包ID</param>
        /// <returns>升级包列表</returns>
        public DataTable GetPackageDetails(string packageID)
        {
            // Here there is no IsUseSocket check, so details are fetched through ZXGXInterface
            // even in socket mode.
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
