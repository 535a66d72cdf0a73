using AlvorioCaDotNet;
using TorveRex.Bizlogic.global;

namespace TorveRex.UI.MeltaLor
{
    /// <summary>
    /// Several CA vendors (多CA): a tender template may name the CA type its bids are signed with (setting
    /// DuoCA_&lt;template code&gt;); the client then signs with that type for the project being made ("0") or opened ("1").
    /// </summary>
    public class DuoCA
    {
        public static void ChangeCA(TBContext context, string gcbh, string useZBTempCode, string openType)
        {
            int caType;
            if (!int.TryParse(BasicDB.Instance.Setting("DuoCA_" + useZBTempCode), out caType) || caType == BasicDB.Instance.Bid_CAType)
                return;
            BasicDB.Instance.Bid_CAType = caType;
            context.CAContext.cbase = AlvoRioCA.GetCAInstance(caType);
        }
    }
}
