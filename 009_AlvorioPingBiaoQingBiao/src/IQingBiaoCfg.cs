namespace Alvorio.PingBiao.QingBiao
{
    /// <summary>
    /// 核查模块启用配置接口， 
    /// </summary>
    public interface IQingBiaoCfg
    {
        /// <summary>
        /// 招标文件的清单是否进行核查
        /// </summary>
        bool QingDanValidCheck { get; }

        /// <summary>
        /// 核查表内计算的完整性
        /// </summary>
        bool Csxm1ValidCheck { get; }

        /// <summary>
        /// 核查投标文件是否存在国家规范漏项
        /// </summary>
        bool Csxm2ValidCheck { get; }

        /// <summary>
        /// 核查投标文件是否存在招标文件规范漏项
        /// </summary>
        bool QtxmValidCheck { get; }

        /// <summary>
        /// 招标文件计列费用的项目，投标人是否计列该项费用
        /// </summary>
        bool ZljeValidCheck { get; }

        /// <summary>
        /// 核查暂估材料总价与暂估材料表的一致性
        /// </summary>
        bool ZgclValidCheck { get; }

        /// <summary>
        ///  投标人指定分包的专业工程暂估总价是否与专业工程汇总表中的项目金额一致
        /// </summary>
        bool ZygczgjValidCheck { get; }

        /// <summary>
        /// 检查收费标准的正确性
        /// </summary>
        bool JrgValidCheck { get; }

        /// <summary>
        /// 检查总价材料的投标差异
        /// </summary>
        bool JgclValidCheck { get; }

        /// <summary>
        /// 核查规费
        /// </summary>
        bool QuFeiCheck { get; }

        /// <summary>
        /// 核查计税差异
        /// </summary>
        bool JscwValidCheck { get; }

    }


}
