using Alvorio.PingBiao.QingBiao;

namespace Alvorio.PingBiao.QingBiao.DorvaTo
{
    /// <summary>
    /// Same no-op placeholder as the Eco version, but in the DorvaTo namespace.
    /// </summary>
    public class DB_PingBiao_Eval_ExternCheck : QingBiaoBase
    {
        public DB_PingBiao_Eval_ExternCheck()
        {
        }

        public virtual void Reset()
        {

        }
    }
}
