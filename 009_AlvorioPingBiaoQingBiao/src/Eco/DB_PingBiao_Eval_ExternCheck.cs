/*
 * Empty check for the Eco namespace; the constructor and Reset do nothing.
 */
using Alvorio.PingBiao.QingBiao;

namespace Alvorio.PingBiao.QingBiao.Eco
{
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
