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
            cbase = AlvoRioCA.GetCAInstance(BasicDB.Instance.Bid_CAType);
        }

        protected TBContext context { get { return TBContext.Instance; } }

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

        /// <summary>证书持有人单位组织机构代码，证书不带时为空</summary>
        public string GetUnitOrgNum() { return ""; }

        /// <summary>识别信息：catype 为当前 CA 类型</summary>
        public string GetRecognitionInfo(string key)
        {
            return key == "catype" ? CAType.ToString() : "";
        }
    }
}
