/*
 * Holds the client's CA key object and reports what its certificate says. The constructor only
 * picks the key object for the bid CA type. EMPCAInit picks it again, initializes it and records
 * both results in IsCAInit and IsCertInit, while ResetTypeByRecognitionInfo swaps it to the EBUS
 * type. The other members forward to cbase or read BasicDB settings.
 */
using System.Collections.Generic;
using AlvorioCaDotNet;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// The CA context of the client: the current key (cbase) of the bid CA type and what its certificate says.
    /// Regions subclass it as TorveRex.Bizlogic.&lt;area&gt;.TBCABase.
    /// </summary>
    public class TBCABase
    {
        public CABase cbase;

        public TBCABase()
        {
            // Only selects the key object; nothing is initialized until EMPCAInit runs.
            cbase = AlvoRioCA.GetCAInstance(BasicDB.Instance.Bid_CAType);
        }

        protected TBContext context { get { return TBContext.Instance; } }

        /// <summary>
        /// Read from cbase on every call, so it follows any swap made by EMPCAInit or
        /// ResetTypeByRecognitionInfo.
        /// </summary>
        public int CAType { get { return cbase.CAType(); } }

        /// <summary>扫码验签参数</summary>
        public virtual Dictionary<string, string> CAParamInstance()
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            map["MP_ActiveCodeURL"] = BasicDB.Instance.MP_ActiveCodeURL;
            map["appkey"] = BasicDB.Instance.AppKey;
            map["xiaqucode"] = BasicDB.Instance.XiaQuCode;
            return map;
        }

        public string GetCertSN() { return cbase.GetCertSN(); }

        public string GetCertUnitName() { return cbase.GetCertUnitName(); }

        /// <summary>CA 初始化结果与证书初始化结果，1 为成功</summary>
        public int IsCAInit;
        public int IsCertInit;

        /// <summary>当前证书是 e办通（EBUS）类型</summary>
        public bool IsEBUSCA
        {
            // When both settings name the same type, this stays false even for that key.
            get { return BasicDB.Instance.EBUS_CAType != BasicDB.Instance.Bid_CAType && CAType == BasicDB.Instance.EBUS_CAType; }
        }

        /// <summary>按识别出的类型（e办通）重新取证书</summary>
        public void ResetTypeByRecognitionInfo()
        {
            // The new key object is not initialized here; IsCAInit and IsCertInit keep their
            // earlier values.
            cbase = AlvoRioCA.GetCAInstance(BasicDB.Instance.EBUS_CAType);
        }

        /// <summary>初始化 CA：取投标 CA 类型的锁并读其证书</summary>
        public virtual void EMPCAInit()
        {
            cbase = AlvoRioCA.GetCAInstance(BasicDB.Instance.Bid_CAType);
            IsCAInit = cbase.CAInit(BasicDB.Instance.Bid_CAType);
            // The certificate is read only when the key initialized with 1; otherwise IsCertInit
            // is set to 0 without calling CertInit.
            IsCertInit = IsCAInit == 1 ? cbase.CertInit(0) : 0;
        }

        /// <summary>签名并加密投标文件（参数见 CAParamInstance 与生成界面）</summary>
        public AlvorioCaDotNet.TBFile.RtnMsg CreateTBFile(Dictionary<string, string> param)
        {
            return cbase.CreateTBFile(param);
        }

        /// <summary>本机标识（硬盘号与网卡地址），生成文件时记录</summary>
        public string GetCurrentMachineKey2()
        {
            // A disk id D1 and a MAC M1 give "D1|M1".
            return AlvoRioCA.EpGetHardDiskID() + "|" + AlvoRioCA.GetMac("");
        }

        /// <summary>证书持有人单位组织机构代码，证书不带时为空</summary>
        public string GetUnitOrgNum() { return ""; }

        /// <summary>识别信息：catype 为当前 CA 类型</summary>
        public string GetRecognitionInfo(string key)
        {
            // Any other key gives "".
            return key == "catype" ? CAType.ToString() : "";
        }
    }
}
