/*
 * Rebuilds a section's bid-price rows. StartCreate first deletes every PingBiao_Eval_BiaoJiaBJB
 * row for the section GUID given to the constructor, so rows from an earlier run are gone before
 * new ones are written. It then walks the section's units from GetAllDanWei and passes each one,
 * with a running serial number, first to RecursiveInsert at level 1 and then to InsertProjectInfo.
 */
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Microsoft.Practices.EnterpriseLibrary.Data.Configuration;

namespace Alvorio.PingBiao.QingBiao.Eco_SL
{
    public class DB_PingBiao_Eval_BiaoJiaBJB_SL : QingBiaoBase
    {
        private string m_BiaoDuanGuid = "";

        public DB_PingBiao_Eval_BiaoJiaBJB_SL(string biaoDuanGuid)
        {
            this.m_BiaoDuanGuid = biaoDuanGuid;
        }

        public void StartCreate()
        {
            //先删再插入
            DeleteByBiaoDuanGuid(this.m_BiaoDuanGuid);

            DataView dvDanWei = this.GetAllDanWei(this.m_BiaoDuanGuid);

            if (dvDanWei.Count > 0)
            {
                // Serial numbers start at 1 and rise only after both inserts for a unit, so the
                // first unit gets 1 and the third gets 3.
                int serial = 1;//行号


                foreach (System.Data.DataRowView drvDanWei in dvDanWei)
                {
                    string DanWeiGuid = Convert.ToString(drvDanWei["DanWeiGuid"]);
                    string DanWeiName = Convert.ToString(drvDanWei["DanWeiName"]);

                    this.RecursiveInsert(null, DanWeiGuid, DanWeiName, 1, serial);
                    this.InsertProjectInfo(DanWeiGuid, DanWeiName, serial);
                    ++serial;
                }
            }
        }

        /// <summary>
        /// 根据标段GUID删除表格PingBiao_Eval_BiaoJiaBJB对应数据
        /// </summary>
        /// <param name="BiaoDuanGuid"></param>
        public void DeleteByBiaoDuanGuid(string BiaoDuanGuid)
        {
            Database db = DatabaseFactory.CreateDatabase(Conn.GetConnectionString("AlvorioMis_ConnectionString"));

            // CmdSwitch is given the same DELETE twice, once with the @ parameter marker and once
            // with the : marker. The bound parameter name BiaoDuanGuid is the same in both.
            string cmdText = DatabaseSettings.CmdSwitch(
                "DELETE FROM PingBiao_Eval_BiaoJiaBJB WHERE  BiaoDuanGuid=@BiaoDuanGuid ",
                "DELETE FROM PingBiao_Eval_BiaoJiaBJB WHERE  BiaoDuanGuid=:BiaoDuanGuid "
            );

            DbCommand dbc = db.GetSqlStringCommand(cmdText);
            // In ADO.NET a CommandTimeout of 0 means the command waits without any time limit.
            dbc.CommandTimeout = 0;//避免超时
            db.AddInParameter(dbc, "BiaoDuanGuid", DbType.String, BiaoDuanGuid);

            db.ExecuteNonQuery(dbc);
        }


        /// <param name="DanWeiGcNo">单位工程编号</param>
        /// <param name="DanWeiGuid">单位GUID</param>
        /// <param name="DanWeiName">单位名称</param>
        /// <param name="level">层级【1:单位；2：单位工程】</param>
        /// <param name="xh">序号</param>
        protected void RecursiveInsert(string DanWeiGcNo, string DanWeiGuid, string DanWeiName, int level, int xh)
        {

        }

        protected void InsertProjectInfo(string DanWeiGuid, string DanWeiName, int xh)
        {

        }
    }
}
