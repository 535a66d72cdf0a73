using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace Alvorio.PingBiao.QingBiao.BriteRo
{
    /// <summary>
    /// This object represents the properties and methods of a DB_PingBiao_Eval_ExternCheck.
    /// </summary>
    public class DB_PingBiao_Eval_ExternCheck : QingBiaoBase
    {
        public DB_PingBiao_Eval_ExternCheck()
            : base()
        {
        }

        /// <summary>
        /// Reset is empty, so calling it clears nothing for this check.
        /// </summary>
        public virtual void Reset()
        {
        }
    }
}
