/*
 * Declares a QingBiaoBase subclass with a parameterless constructor and an overridable Reset
 * method, neither of which performs any work.
 */
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.OleDb;

namespace Alvorio.PingBiao.QingBiao.Eco_TL
{
    // PingBiao_Eval_ExternCheck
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
