/*
 * Reads the bid-clearing check switches and their SQL query texts from an XML configuration and
 * exposes them as properties and methods. The bool properties call GetCommonValue without an
 * index. That call gives "1" unless the matching element carries an IsDo attribute other than "1".
 * The ...Config methods pass an index and get the element's Query{index} attribute, rewritten to
 * Access syntax when IsAccess is set. Init loads the XML lazily on the first lookup, from a string
 * resource in QDPDFWriterDlg.dll when that library is found and otherwise from this assembly's own
 * resources. Every answer is cached in one dictionary keyed by concatenated strings, so a changed
 * configuration is seen only after Init runs again.
 */
using System.Xml;
using System.Collections.Generic;

namespace Alvorio.PingBiao.QingBiao
{
    /// <summary>
    /// 用于实现配置化清标功能
    /// </summary>
    public class QingBiaoConfigDL : IQingBiaoCfg
    {
        /// <summary>
        /// 是否是ACCESS数据库（否为SQLSERVER）
        /// </summary>
        private bool IsAccess = false;
        /// <summary>
        /// Suffix used only in Init to pick a resource entry: "QingBiaoConfigDL_" + DQInfo is tried
        /// before the plain "QingBiaoConfigDL" entry, so one library can carry several variants of
        /// the configuration.
        /// </summary>
        private string DQInfo = "";

        /// <summary>
        /// Fallback location of the resource library. It is used only outside a web request, and
        /// only when the library is not beside this assembly. It stays empty with the two-argument
        /// constructor; File.Exists then fails and Init uses the built-in configuration.
        /// </summary>
        protected string sDllPath = string.Empty;

        /// <summary>
        /// Only stores the settings; nothing is loaded here. The XML is read on the first property
        /// or method call that misses the cache, so a bad resource shows up there rather than at
        /// construction.
        /// </summary>
        public QingBiaoConfigDL(bool IsAccess, string DQInfo)
        { this.IsAccess = IsAccess; this.DQInfo = DQInfo; }

        /// <summary>
        /// Chains to the two-argument constructor first, then records the library path that Init
        /// tries when the library is not found next to this assembly.
        /// </summary>
        public QingBiaoConfigDL(string dllPath, bool IsAccess, string DQInfo): this(IsAccess, DQInfo)
        {
            sDllPath = dllPath;
        }

        /// <summary>
        /// 是否进行清单序号合理性检测
        /// </summary>
        public bool QingDanValidCheck { get { return GetCommonValue("QingDanValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行清单序号为空检测
        /// </summary>
        public bool QueQingDan { get { return GetCommonValue("QueQingDan") == "1"; } }

        /// <summary>
        /// 是否进行清单序号多分项检测
        /// </summary>
        public bool DuoQingDan { get { return GetCommonValue("DuoQingDan") == "1"; } }

        /// <summary>
        /// 是否进行清单项目名称错漏项目检测
        /// </summary>
        public bool QingDanMcError { get { return GetCommonValue("QingDanMcError") == "1"; } }

        /// <summary>
        /// 是否进行清单项目特征错漏项目检测
        /// </summary>
        public bool QingDanXMTZError { get { return GetCommonValue("QingDanXMTZError") == "1"; } }

        /// <summary>
        /// 是否进行清单计量单位错漏项目检测
        /// </summary>
        public bool QingDanDwError { get { return GetCommonValue("QingDanDwError") == "1"; } }

        /// <summary>
        /// 是否进行清单计量数量错漏项目检测
        /// </summary>
        public bool QingDanSlError { get { return GetCommonValue("QingDanSlError") == "1"; } }

        /// <summary>
        /// 是否进行清单计量等于0项目检测
        /// </summary>
        public bool QingDanCFError { get { return GetCommonValue("QingDanCFError") == "1"; } }

        /// <summary>
        /// 是否进行清单小项工程数量等于0检测
        /// </summary>
        public bool CheckDanWeiGC_ParentNo { get { return GetCommonValue("CheckDanWeiGC_ParentNo") == "1"; } }

        /// <summary>
        /// 是否进行单项单位工程数量等于0检测
        /// </summary>
        public bool CheckDanXiangGC { get { return GetCommonValue("CheckDanXiangGC") == "1"; } }

        /// <summary>
        /// 是否进行单位单位工程数量等于0检测
        /// </summary>
        public bool CheckDanWeiGC
        {
            // Unlike the other switches, an empty value is read as enabled; any other value
            // enables the check only when it is "1".
            get
            {
                // GetCommonValue is called twice here, but the second call is answered from the
                // cache that the first call filled.
                if (GetCommonValue("CheckDanWeiGC") == "")
                { return true; }
                else
                { return GetCommonValue("CheckDanWeiGC") == "1"; }
            }
        }

        /// <summary>
        /// 是否进行工料机清单序号编码验证
        /// </summary>
        public bool QingDanBJYZ { get { return GetCommonValue("QingDanBJYZ") == "1"; } }

        /// <summary>
        /// 是否进行清单表头合理性检测
        /// </summary>
        public bool QingDanBTValidCheck { get { return GetCommonValue("QingDanBTValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行清单表头序号为空检测
        /// </summary>
        public bool QueQingDanBT { get { return GetCommonValue("QueQingDanBT") == "1"; } }

        /// <summary>
        /// 是否进行清单表头序号多分项检测
        /// </summary>
        public bool DuoQingDanBT { get { return GetCommonValue("DuoQingDanBT") == "1"; } }

        /// <summary>
        /// 是否进行清单表头项目名称错漏项目检测
        /// </summary>
        public bool QingDanBTMcError { get { return GetCommonValue("QingDanBTMcError") == "1"; } }

        /// <summary>
        /// 是否进行清单表头计量单位错漏项目检测
        /// </summary>
        public bool QingDanBTDwError { get { return GetCommonValue("QingDanBTDwError") == "1"; } }

        /// <summary>
        /// 是否进行清单表头计量数量错漏项目检测
        /// </summary>
        public bool QingDanBTSlError { get { return GetCommonValue("QingDanBTSlError") == "1"; } }

        /// <summary>
        /// 是否进行清单表头计量等于0项目检测
        /// </summary>
        public bool QingDanBTCFError { get { return GetCommonValue("QingDanBTCFError") == "1"; } }

        /// <summary>
        /// 是否进行措施项目1合理性检测
        /// </summary>
        public bool Csxm1ValidCheck { get { return GetCommonValue("Csxm1ValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行措施项目1项为空检测
        /// </summary>
        public bool QueCsxm1 { get { return GetCommonValue("QueCsxm1") == "1"; } }

        /// <summary>
        /// 是否进行措施项目1项目名称错漏项目检测
        /// </summary>
        public bool Csxm1MCError { get { return GetCommonValue("Csxm1MCError") == "1"; } }

        /// <summary>
        /// 是否进行措施项目1计量等于0项目检测
        /// </summary>
        public bool Csxm1CFError { get { return GetCommonValue("Csxm1CFError") == "1"; } }

        /// <summary>
        /// 是否进行措施项目2合理性检测
        /// </summary>
        public bool Csxm2ValidCheck { get { return GetCommonValue("Csxm2ValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行措施项目2序号为空检测
        /// </summary>
        public bool QueCsxm2 { get { return GetCommonValue("QueCsxm2") == "1"; } }

        /// <summary>
        /// 是否进行措施项目2项目名称错漏项目检测
        /// </summary>
        public bool Csxm2MCError { get { return GetCommonValue("Csxm2MCError") == "1"; } }

        /// <summary>
        /// 是否进行措施项目2计量等于0项目检测
        /// </summary>
        public bool Csxm2CFError { get { return GetCommonValue("Csxm2CFError") == "1"; } }

        /// <summary>
        /// 是否进行其他项目合理性检测
        /// </summary>
        public bool QtxmValidCheck { get { return GetCommonValue("QtxmValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行暂列金额错漏项目检测
        /// </summary>
        public bool QtxmZLJEError { get { return GetCommonValue("QtxmZLJEError") == "1"; } }

        /// <summary>
        /// 是否进行暂估工程总价错漏项目检测
        /// </summary>
        public bool QtxmZYGCZGJError { get { return GetCommonValue("QtxmZYGCZGJError") == "1"; } }

        /// <summary>
        /// 是否进行暂列金额合理性检测
        /// </summary>
        public bool ZljeValidCheck { get { return GetCommonValue("ZljeValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行暂列金额序号为空检测
        /// </summary>
        public bool ZljeQXError { get { return GetCommonValue("ZljeQXError") == "1"; } }

        /// <summary>
        /// 是否进行暂列金额多序号检测
        /// </summary>
        public bool ZljeDXError { get { return GetCommonValue("ZljeDXError") == "1"; } }

        /// <summary>
        /// 是否进行暂列金额名称为空检测
        /// </summary>
        public bool ZljeMcError { get { return GetCommonValue("ZljeMcError") == "1"; } }

        /// <summary>
        /// 是否进行暂列金额单位不为空检测
        /// </summary>
        public bool ZljeDWError { get { return GetCommonValue("ZljeDWError") == "1"; } }

        /// <summary>
        /// 是否进行暂列金额金额等于0项目检测
        /// </summary>
        public bool ZljeJEError { get { return GetCommonValue("ZljeJEError") == "1"; } }


        /// <summary>
        /// 是否进行暂列金额单项工程等于0项目检测
        /// </summary>
        public bool ZljeCFError { get { return GetCommonValue("ZljeCFError") == "1"; } }

        /// <summary>
        /// 是否进行暂估材料合理性检测
        /// </summary>
        public bool ZgclValidCheck { get { return GetCommonValue("ZgclValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行暂估材料序号为空检测
        /// </summary>
        public bool ZgclQueXiang { get { return GetCommonValue("ZgclQueXiang") == "1"; } }

        /// <summary>
        /// 是否进行暂估材料多序号检测
        /// </summary>
        public bool ZgclDuoXiang { get { return GetCommonValue("ZgclDuoXiang") == "1"; } }

        /// <summary>
        /// 是否进行暂估材料名称为空检测
        /// </summary>
        public bool ZgclMcError { get { return GetCommonValue("ZgclMcError") == "1"; } }

        /// <summary>
        /// 是否进行暂估材料规格型号为空检测
        /// </summary>
        public bool ZgclGEXHError { get { return GetCommonValue("ZgclGEXHError") == "1"; } }

        /// <summary>
        /// 是否进行暂估材料单位不为空检测
        /// </summary>
        public bool ZgclDWError { get { return GetCommonValue("ZgclDWError") == "1"; } }

        /// <summary>
        /// 是否进行暂估材料单价等于0项目检测
        /// </summary>
        public bool ZgclDJError { get { return GetCommonValue("ZgclDJError") == "1"; } }


        /// <summary>
        /// 是否进行暂估材料计量等于0项目检测
        /// </summary>
        public bool ZgclCFError { get { return GetCommonValue("ZgclCFError") == "1"; } }

        /// <summary>
        /// 是否进行暂估工程师合理性检测
        /// </summary>
        public bool ZygczgjValidCheck { get { return GetCommonValue("ZygczgjValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行暂估工程师序号为空检测
        /// </summary>
        public bool ZygczgjQueXiang { get { return GetCommonValue("ZygczgjQueXiang") == "1"; } }

        /// <summary>
        /// 是否进行暂估工程师多序号检测
        /// </summary>
        public bool ZygczgjDuoXiang { get { return GetCommonValue("ZygczgjDuoXiang") == "1"; } }

        /// <summary>
        /// 是否进行暂估工程师名称为空检测
        /// </summary>
        public bool ZygczgjMCError { get { return GetCommonValue("ZygczgjMCError") == "1"; } }

        /// <summary>
        /// 是否进行暂估工程师工程明细为空检测
        /// </summary>
        public bool ZygczgjGCMRError { get { return GetCommonValue("ZygczgjGCMRError") == "1"; } }

        /// <summary>
        /// 是否进行暂估工程师金额为空检测
        /// </summary>
        public bool ZygczgjJEError { get { return GetCommonValue("ZygczgjJEError") == "1"; } }

        /// <summary>
        /// 是否进行暂估工程师计量等于0项目检测
        /// </summary>
        public bool ZygczgjCFError { get { return GetCommonValue("ZygczgjCFError") == "1"; } }

        /// <summary>
        /// 是否进行计日工合理性检测
        /// </summary>
        public bool JrgValidCheck { get { return GetCommonValue("JrgValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行计日工序号为空检测
        /// </summary>
        public bool JrgQueXiang { get { return GetCommonValue("JrgQueXiang") == "1"; } }

        /// <summary>
        /// 是否进行计日工多序号检测
        /// </summary>
        public bool JrgDuoXiang { get { return GetCommonValue("JrgDuoXiang") == "1"; } }

        /// <summary>
        /// 是否进行计日工名称为空检测
        /// </summary>
        public bool JrgMcError { get { return GetCommonValue("JrgMcError") == "1"; } }

        /// <summary>
        /// 是否进行计日工项目检测
        /// </summary>
        public bool JrgSLError { get { return GetCommonValue("JrgSLError") == "1"; } }

        /// <summary>
        /// 是否进行计日工计量等于0项目检测
        /// </summary>
        public bool JrgCFError { get { return GetCommonValue("JrgCFError") == "1"; } }

        /// <summary>
        /// 是否进行发包人供应材料合理性检测
        /// </summary>
        public bool JgclValidCheck { get { return GetCommonValue("JgclValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行发包人供应材料序号为空检测
        /// </summary>
        public bool JgclQueXiang { get { return GetCommonValue("JgclQueXiang") == "1"; } }

        /// <summary>
        /// 是否进行发包人多序号检测
        /// </summary>
        public bool JgclDuoXiang { get { return GetCommonValue("JgclDuoXiang") == "1"; } }

        /// <summary>
        /// 是否进行发包人供应材料名称为空检测
        /// </summary>
        public bool JgclMcError { get { return GetCommonValue("JgclMcError") == "1"; } }

        /// <summary>
        /// 是否进行发包人供应材料规格型号为空检测
        /// </summary>
        public bool JgclGGXHError { get { return GetCommonValue("JgclGGXHError") == "1"; } }

        /// <summary>
        /// 是否进行发包人供应材料单位不为空检测
        /// </summary>
        public bool JgclDWError { get { return GetCommonValue("JgclDWError") == "1"; } }

        /// <summary>
        /// 是否进行发包人供应材料单价合理性检测
        /// </summary>
        public bool JgclDJError { get { return GetCommonValue("JgclDJError") == "1"; } }

        /// <summary>
        /// 是否进行发包人供应材料单价等于0项目检测
        /// </summary>
        public bool JgclCFError { get { return GetCommonValue("JgclCFError") == "1"; } }

        /// <summary>
        /// 是否对覆盖之前内容进行检测
        /// </summary>
        public bool QuFeiCheck { get { return GetCommonValue("QuFeiCheck") == "1"; } }

        /// <summary>
        /// 是否进行总价子目检测
        /// </summary>
        public bool JscwValidCheck { get { return GetCommonValue("JscwValidCheck") == "1"; } }

        /// <summary>
        /// 是否进行是否进行单项工程总价子目分部小计合计错漏检测
        /// </summary>
        public bool JscwXMQDHJError { get { return GetCommonValue("JscwXMQDHJError") == "1"; } }

        /// <summary>
        /// 是否进行措施费一其他费中措施费一合计数字错漏检测
        /// </summary>
        public bool JscwCSXMQDJJHJError { get { return GetCommonValue("JscwCSXMQDJJHJError") == "1"; } }

        /// <summary>
        /// 是否进行措施费一其他费中其他项目合计数字错漏检测
        /// </summary>
        public bool JscwQTXMHJError { get { return GetCommonValue("JscwQTXMHJError") == "1"; } }

        /// <summary>
        /// 是否进行措施费一其他费中计日工的人工数字错漏检测
        /// </summary>
        public bool JscwJRGRGError { get { return GetCommonValue("JscwJRGRGError") == "1"; } }

        /// <summary>
        /// 是否进行措施费一其他费中计日工数字错漏检测
        /// </summary>
        public bool JscwJRGCLError { get { return GetCommonValue("JscwJRGCLError") == "1"; } }

        /// <summary>
        /// 是否进行措施费一其他费中计日工的机械数字错漏检测
        /// </summary>
        public bool JscwJRGJXError { get { return GetCommonValue("JscwJRGJXError") == "1"; } }

        /// <summary>
        /// 是否进行措施费一其他费中计日工的项目费用合计数字错漏检测
        /// </summary>
        public bool JscwJRGXMFYZJError { get { return GetCommonValue("JscwJRGXMFYZJError") == "1"; } }

        /// <summary>
        /// 是否进行措施费一其他费中总承包服务费金额数字错漏检测
        /// </summary>
        public bool JscwZCBFUFXMQDJJBError { get { return GetCommonValue("JscwZCBFUFXMQDJJBError") == "1"; } }

        /// <summary>
        /// 是否进行汉字前金额与后金额相等检测
        /// </summary>
        public bool JscwQdzgjError { get { return GetCommonValue("JscwQdzgjError") == "1"; } }

        /// <summary>
        /// 是否进行阿拉伯前金额与后金额相等检测
        /// </summary>
        public bool JscwCszgjError { get { return GetCommonValue("JscwCszgjError") == "1"; } }

        /// <summary>
        /// 是否进行单位工程汇总与检测
        /// </summary>
        public bool JscwDwgczj { get { return GetCommonValue("JscwDwgczj") == "1"; } }

        /// <summary>
        /// 是否进行前单价汇总值
        /// </summary>
        public bool JscwQDZJ { get { return GetCommonValue("JscwQDZJ") == "1"; } }

        /// <summary>
        /// 是否进行措施项目一是否等于措施项目二金额总和
        /// </summary>
        public bool JscwCSXM1JE { get { return GetCommonValue("JscwCSXM1JE") == "1"; } }

        /// <summary>
        /// 是否进行分部分项工程量清单计价合计和措施项目清单合计（其中不预见项目-其他项目）。
        /// </summary>
        public bool JscwCSXM2HJ { get { return GetCommonValue("JscwCSXM2HJ") == "1"; } }

        /// <summary>
        /// 是否进行其他项目清单计价-1工程量清单合计金额是否等于计价表的合计。
        /// </summary>
        public bool JscwJRGXMHJ { get { return GetCommonValue("JscwJRGXMHJ") == "1"; } }

        /// <summary>
        /// 是否进行暂列金额项目的合计和暂估价项目的合计。
        /// </summary>
        public bool JscwZGJCLHJ { get { return GetCommonValue("JscwZGJCLHJ") == "1"; } }

        /// <summary>
        /// 是否进行暂估价项目的合计和甲供材料合计是否相等。
        /// </summary>
        public bool JscwJGCLHJ { get { return GetCommonValue("JscwJGCLHJ") == "1"; } }

        /// <summary>
        /// 是否进行汉字单价和计价表里单价表的合计是否相等。
        /// </summary>
        public bool JscwQDZHDJ { get { return GetCommonValue("JscwQDZHDJ") == "1"; } }

        /// <summary>
        /// 是否进行（措施项目清单）和（措施项目-计价表）是否相等
        /// </summary>
        public bool JscwCSXMZHDJ { get { return GetCommonValue("JscwCSXMZHDJ") == "1"; } }

        /// <summary>
        /// 是否进行参与工程造价是否相等
        /// </summary>
        public bool JscwGCZZJ { get { return GetCommonValue("JscwGCZZJ") == "1"; } }

        /// <summary>
        /// 启动序号为空报错需配置查询语句
        /// </summary>
        public string QtxmZLJEErrorConfig(string ConfigIndex) { return GetCommonValue("QtxmZLJEError", ConfigIndex); }

        /// <summary>
        /// 暂估价项目为空报错需配置查询语句
        /// </summary>
        public string QtxmZYGCZGJErrorConfig(string ConfigIndex) { return GetCommonValue("QtxmZYGCZGJError", ConfigIndex); }

        /// <summary>
        /// 启动单项工程总价子目分部小计合计错漏检测
        /// </summary>
        public string JscwXMQDHJErrorConfig(string ConfigIndex) { return GetCommonValue("JscwXMQDHJError", ConfigIndex); }

        /// <summary>
        /// 措施费一其他费中措施费一合计数字错漏报错需配置查询语句
        /// </summary>
        public string JscwCSXMQDJJHJErrorConfig(string ConfigIndex) { return GetCommonValue("JscwCSXMQDJJHJError", ConfigIndex); }

        /// <summary>
        /// 启动措施费一其他费中其他项目合计数字错漏检测
        /// </summary>
        public string JscwQTXMHJErrorConfig(string ConfigIndex) { return GetCommonValue("JscwQTXMHJError", ConfigIndex); }

        /// <summary>
        /// 启动措施费一其他费中计日工的人工数字错漏检测
        /// </summary>
        public string JscwJRGRGErrorConfig(string ConfigIndex) { return GetCommonValue("JscwJRGRGError", ConfigIndex); }

        /// <summary>
        /// 启动措施费一其他费中计日工数字错漏检测
        /// </summary>
        public string JscwJRGCLErrorConfig(string ConfigIndex) { return GetCommonValue("JscwJRGCLError", ConfigIndex); }

        /// <summary>
        /// 启动措施费一其他费中计日工的机械数字错漏检测
        /// </summary>
        public string JscwJRGJXErrorConfig(string ConfigIndex) { return GetCommonValue("JscwJRGJXError", ConfigIndex); }

        /// <summary>
        /// 启动措施费一其他费中计日工的项目费用合计数字错漏检测
        /// </summary>
        public string JscwJRGXMFYZJErrorConfig(string ConfigIndex) { return GetCommonValue("JscwJRGXMFYZJError", ConfigIndex); }

        /// <summary>
        /// 启动措施费一其他费中总承包服务费金额数字错漏检测
        /// </summary>
        public string JscwZCBFUFXMQDJJBErrorConfig(string ConfigIndex) { return GetCommonValue("JscwZCBFUFXMQDJJBError", ConfigIndex); }

        /// <summary>
        /// 启动单位工程汇总与检测需配置查询语句
        /// </summary>
        public string JscwDwgczjConfig(string ConfigIndex) { return GetCommonValue("JscwDwgczj", ConfigIndex); }

        /// <summary>
        /// 参与工程造价是否相等需配置查询语句
        /// </summary>
		public string JscwGCZZJConfig(string ConfigIndex) { return GetCommonValue("JscwGCZZJ", ConfigIndex); }

        /// <summary>
        /// 是否进行措施项目一是否等于措施项目二金额总和需配置查询语句
        /// </summary>
		public string JscwCSXM1JEConfig(string ConfigIndex) { return GetCommonValue("JscwCSXM1JE", ConfigIndex); }

        /// <summary>
        /// 计算方式
        /// </summary>
        public string MathCheckMothed
        {
            // Reads the MathCheckMothed attribute of the CheckMethod element under JscwValidCheck
            // through GetNodeValue. It returns an empty string when that element is absent, and
            // the result is cached under the path plus the attribute name.
            get
            {
                return GetNodeValue("/QingBiaoConfig/JscwValidCheck/CheckMethod", "MathCheckMothed");
            }
        }

        /// <summary>
        /// 总价子目计算精度
        /// </summary>
        public decimal MathCheckData
        {
            get
            {
                // decimal.Parse uses the current culture, so the attribute must hold a number such
                // as "0.01", giving 0.01m. If the element is absent, the value is "" and
                // decimal.Parse throws a FormatException. Only the string is cached, so the parse
                // repeats on every read.
                return decimal.Parse(GetNodeValue("/QingBiaoConfig/JscwValidCheck/CheckMethod", "MathCheckData"));
            }
        }

        /// <summary>
        /// 获取配置（调用该方法自动完成检测生成规则）
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetCommonValue(string key, string ConfigIndex = "")
        {
            // Cache lookup by key + ConfigIndex: "JscwGCZZJ" with index "2" is stored as
            // "JscwGCZZJ2", and the plain switch read "JscwGCZZJ" stays a separate entry. Before
            // Init has run, hashvalue is null, so the null test lets the first call fall through
            // to loading.
            if (hashvalue != null && hashvalue.ContainsKey(key + ConfigIndex)) return hashvalue[key + ConfigIndex];
            // Lazy load: Init builds the document and a fresh cache together, so once it
            // completes, both are set for the lines below.
            if (xmlDoc == null) { Init(); }
            string valus = "";

            // The descendant axis finds the first element with this name at any depth under the
            // root, in document order, so switches need not sit at a fixed path. A later element
            // with the same name is never read.
            System.Xml.XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("descendant::" + key);
            // With no index this is a switch read, answered only with "0" or "1".
            if (string.IsNullOrEmpty(ConfigIndex))
            {
                // Opt-out rule: the result is "0" only when the element exists and has an IsDo
                // attribute whose value is not "1", for example IsDo="0". A missing element or a
                // missing IsDo gives "1", so checks are on by default.
                if (node != null && node.Attributes["IsDo"] != null && node.Attributes["IsDo"].Value != "1")
                    valus = "0";
                else
                    valus = "1";
            }
            else
            {
                // With an index, the query text comes from the attribute named "Query" +
                // ConfigIndex; index "1" reads Query1. A missing element, a missing attribute or
                // an empty attribute all give "", which callers receive as no query.
                if (node != null && node.Attributes["Query" + ConfigIndex] != null && node.Attributes["Query" + ConfigIndex].Value != "") valus = node.Attributes["Query" + ConfigIndex].Value; else valus = "";
                //ACCESS数据库替换!=为<>，替换charindex(.,xh)为instr(xh,'.')
                if (IsAccess)
                {
                    // The stored queries use SQL Server syntax. For Access the inequality operator
                    // is rewritten, so "xh != ''" becomes "xh <> ''".
                    valus = valus.Replace("!=", "<>");
                    // Only this exact spelling, with no spaces, is replaced; any other form of the
                    // charindex call passes through unchanged.
                    valus = valus.Replace("charindex('.',xh)", "instr(xh,'.')");
                }
            }
            // Add runs only after the lookup at the top of the method missed. The value is cached
            // whatever it is, including "" or "0", so the XML is not consulted again for this key
            // until Init resets the cache.
            hashvalue.Add(key+ConfigIndex, valus);
            return valus;
        }
        /// <summary>
        /// Reads one attribute from the element selected by an XPath. Unlike GetCommonValue, the
        /// key is used as given, so callers pass an absolute path such as
        /// "/QingBiaoConfig/JscwValidCheck/CheckMethod". An absolute path is evaluated from the
        /// document root whatever the context node is.
        /// </summary>
        public string GetNodeValue(string key, string AttribName)
        {
            // Shares the cache with GetCommonValue, keyed by path + attribute name.
            if (hashvalue != null && hashvalue.ContainsKey(key + AttribName)) return hashvalue[key + AttribName];
            if (xmlDoc == null) { Init(); }
            string valus = "";

            System.Xml.XmlNode node = xmlDoc.DocumentElement.SelectSingleNode(key);
            // When the element exists, its attribute is read without a null check, so the
            // attribute must be present. When the element is absent, the result is "" and that
            // empty value is cached.
            if (node != null)
                valus = node.Attributes[AttribName].Value;
            hashvalue.Add(key + AttribName, valus);
            return valus;
        }

        /// <summary>
        /// Parsed configuration; null until Init runs, and its null state is what triggers the lazy
        /// load in both lookup methods.
        /// </summary>
        XmlDocument xmlDoc = null;

        /// <summary>
        /// Cache of every answer from both lookup methods. Init creates it, so it is null before
        /// the first load and is replaced by an empty dictionary each time Init is called.
        /// </summary>
        private Dictionary<string, string> hashvalue = null;

        /// <summary>
        /// Loads the configuration XML text and resets the cache. Sources are tried in order: the
        /// DQInfo-specific string resource in QDPDFWriterDlg.dll, then the library's general
        /// QingBiaoConfigDL resource, then this assembly's own QingBiaoConfig resource.
        /// </summary>
        public void Init()
        {
            xmlDoc = new XmlDocument();
            // Despite its name, this holds the XML content itself, which is later passed to
            // LoadXml, not a path.
            string fileName = "";
            hashvalue = new Dictionary<string, string>();
            string strdllpath = "";
            // Inside an ASP.NET request, the library is looked for only in the site's bin folder
            // via Server.MapPath; sDllPath is not consulted on this branch.
            if (System.Web.HttpContext.Current != null)
                strdllpath = System.Web.HttpContext.Current.Server.MapPath("~/bin") + @"/QDPDFWriterDlg.dll";
            else
            {
                // Assembly.Location is the full path of the loaded file. Its folder is where the
                // library is looked for first.
                string tempPath = this.GetType().Assembly.Location;
                tempPath = System.IO.Path.GetDirectoryName(tempPath);
                strdllpath = System.IO.Path.Combine(tempPath, "QDPDFWriterDlg.dll");
                // Falls back to the constructor-supplied path; with the two-argument constructor
                // this is empty.
                if (!System.IO.File.Exists(strdllpath))
                    strdllpath = sDllPath;
            }

            // File.Exists returns false for an empty or nonexistent path, so the library step is
            // skipped and the built-in resource below is used.
            if (System.IO.File.Exists(strdllpath))
            {
                // LoadFile loads the library from its exact path. Only its embedded string
                // resources are used, through the ResourceManager below; no type in it is called.
                System.Reflection.Assembly dll = System.Reflection.Assembly.LoadFile(strdllpath);
                // The base name must match the library's embedded resources class. GetString then
                // returns null for an entry that does not exist, which the empty checks below rely
                // on.
                System.Resources.ResourceManager rsm = new System.Resources.ResourceManager("QDPDFWriterDlg.Properties.Resources", dll);
                // With DQInfo "X", for example, the entry "QingBiaoConfigDL_X" is tried first.
                fileName = rsm.GetString("QingBiaoConfigDL_" + DQInfo);
                if (string.IsNullOrEmpty(fileName))
                {
                    // Falls back to the library's general entry when no entry exists for this
                    // DQInfo or that entry is empty.
                    fileName = rsm.GetString("QingBiaoConfigDL");
                }
            }

            // Last resort: the configuration compiled into this assembly, used when the library is
            // not found or has neither entry.
            if (string.IsNullOrEmpty(fileName))
                fileName = Alvorio.PingBiao.QingBiao.Properties.Resources.QingBiaoConfig;
            // Parses the chosen text. Malformed XML throws an XmlException here, which reaches
            // whichever property or method triggered the load.
            xmlDoc.LoadXml(fileName);
        }
    }
}
