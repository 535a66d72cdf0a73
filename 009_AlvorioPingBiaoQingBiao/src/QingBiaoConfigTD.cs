/*
 * Reads a bid-clearing (清标) configuration held as XML. It exposes that configuration as on/off
 * switches for each check and as numbered query fragments. Every property and Config method calls
 * GetCommonValue or GetNodeValue. On first use these call Init, which loads the XML text from a
 * string resource in an external DLL, chosen by DQInfo. If that fails it falls back to a generic
 * entry, then to this assembly's own resource. Each answer is then cached in a dictionary keyed by
 * the lookup strings. The constructors load nothing; the first read does, and a later Init call
 * replaces both the document and the cache.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Alvorio.PingBiao.QingBiao
{
    /// <summary>
    /// 清标配置文件操作
    /// </summary>
    public class QingBiaoConfigTD : IQingBiaoCfg
    {
        /// <summary>
        /// When true, query fragments returned by GetCommonValue with a ConfigIndex are rewritten
        /// from SQL Server style ("!=", charindex) into Access style ("&lt;&gt;", instr). It is set
        /// only by the constructor.
        /// </summary>
        private bool IsAccess = false;

        /// <summary>
        /// Suffix appended to the resource name in Init. A value such as "A" first tries the entry
        /// QingBiaoConfigTD_A; an empty or unmatched value falls back to the plain QingBiaoConfigTD
        /// entry.
        /// </summary>
        private string DQInfo = "";

        /// <summary>
        /// Fallback location of the resource DLL. Init uses it only outside a web request, and only
        /// when no DLL sits beside this assembly. It stays empty with the two-argument constructor;
        /// File.Exists then fails and the built-in resource is used.
        /// </summary>
        protected string sDllPath = string.Empty;
       
        /// <summary>
        /// Stores the options only. The XML is read lazily on the first property or lookup call,
        /// using the DQInfo and IsAccess values given here.
        /// </summary>
        public QingBiaoConfigTD(bool IsAccess, string DQInfo)
        {
            this.IsAccess = IsAccess;
            this.DQInfo = DQInfo;
        }

        /// <summary>
        /// Chains to the other constructor first, then records the fallback DLL path. Init tries
        /// that path when the DLL beside this assembly is absent.
        /// </summary>
        public QingBiaoConfigTD(string dllPath, bool IsAccess, string DQInfo):this(IsAccess, DQInfo)
        {
            sDllPath = dllPath;
           
        }
        #region "工程量清单清标实体"

        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool QingDanValidCheck
        {
            get
            {
                // True when GetCommonValue yields "1". That happens when the element is missing,
                // has no IsDo attribute, or has IsDo="1". Any other IsDo value, including an empty
                // one, gives "0" and so false. The same default-on rule holds for every boolean
                // switch in this class.
                return GetCommonValue("QingDanValidCheck", "") == "1";
            }
        }
        /// <summary>
        /// 缺清单
        /// </summary>
        public bool QueQingDan
        {
            get
            {
                // The key string must match the XML element name exactly, because it is spliced
                // into an XPath expression. A misspelt key finds no node and so reads as enabled.
                return GetCommonValue("QueQingDan", "") == "1";
            }
        }
        /// <summary>
        /// 多清单
        /// </summary>
        public bool DuoQingDan
        {
            get
            {
                return GetCommonValue("DuoQingDan", "") == "1";
            }
        }
        /// <summary>
        /// 名称错误
        /// </summary>
        public bool QingDanMcError
        {
            get
            {
                return GetCommonValue("QingDanMcError", "") == "1";
            }
        }

        /// <summary>
        /// 项目特征错误
        /// </summary>
        public bool QingDanXMTZError
        {
            get
            {
                // The enabled state comes only from the element's IsDo attribute. Any Query
                // attributes on the same element do not affect it.
                return GetCommonValue("QingDanXMTZError", "") == "1";
            }
        }

        /// <summary>
        /// 单位错误
        /// </summary>
        public bool QingDanDwError
        {
            get
            {
                return GetCommonValue("QingDanDwError", "") == "1";
            }
        }
        /// <summary>
        /// 数量错误
        /// </summary>
        public bool QingDanSlError
        {
            get
            {
                return GetCommonValue("QingDanSlError", "") == "1";
            }
        }
        /// <summary>
        /// 串烽
        /// </summary>
        public bool QingDanCFError
        {
            get
            {
                return GetCommonValue("QingDanCFError", "") == "1";
            }
        }
        /// <summary>
        /// 单位工程指定上级单位工程比对
        /// </summary>
        public bool CheckDanWeiGC_ParentNo
        {
            get
            {
                // CheckDanWeiGC_ParentNo is a different element name from CheckDanWeiGC below.
                // Because XPath matches whole names, neither lookup picks up the other's element.
                return GetCommonValue("CheckDanWeiGC_ParentNo", "") == "1";
            }
        }

        /// <summary>
        /// 单项工程指定上级工程比对
        /// </summary>
        public bool CheckDanXiangGC
        {
            get
            {
                return GetCommonValue("CheckDanXiangGC", "") == "1";
            }
        }

        /// <summary>
        /// 单位工程指定上级工程比对
        /// </summary>
        public bool CheckDanWeiGC
        {
            get
            {
                // Treats an empty value as enabled. The second call is served from the cache entry
                // the first call stored, so the XML is searched only once.
                if (GetCommonValue("CheckDanWeiGC", "") == "") { return true; }
                return GetCommonValue("CheckDanWeiGC", "") == "1";
            }
        }
        #endregion

        #region "北京清单清标实体"
        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool QingDanBTValidCheck
        {
            get
            {
                // These switches use their own BT-suffixed element names, so they are configured
                // separately from the same kinds of check in the region above.
                return GetCommonValue("QingDanBTValidCheck", "") == "1";
            }
        }
        /// <summary>
        /// 缺清单
        /// </summary>
        public bool QueQingDanBT
        {
            get
            {
                return GetCommonValue("QueQingDanBT", "") == "1";
            }
        }
        /// <summary>
        /// 多清单
        /// </summary>
        public bool DuoQingDanBT
        {
            get
            {
                return GetCommonValue("DuoQingDanBT", "") == "1";
            }
        }
        /// <summary>
        /// 名称错误
        /// </summary>
        public bool QingDanBTMcError
        {
            get
            {
                return GetCommonValue("QingDanBTMcError", "") == "1";
            }
        }

        /// <summary>
        /// 单位错误
        /// </summary>
        public bool QingDanBTDwError
        {
            get
            {
                return GetCommonValue("QingDanBTDwError", "") == "1";
            }
        }
        /// <summary>
        /// 数量错误
        /// </summary>
        public bool QingDanBTSlError
        {
            get
            {
                return GetCommonValue("QingDanBTSlError", "") == "1";
            }
        }
        /// <summary>
        /// 串烽
        /// </summary>
        public bool QingDanBTCFError
        {
            get
            {
                return GetCommonValue("QingDanBTCFError", "") == "1";
            }
        }
        #endregion
        #region "措施项目1清标实体"

        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool Csxm1ValidCheck
        {
            get
            {
                // Reads the IsDo attribute of the first element named Csxm1ValidCheck found
                // anywhere under the root. Only the element's name and document order matter, not
                // its nesting.
                return GetCommonValue("Csxm1ValidCheck", "") == "1";
            }
        }
        /// <summary>
        /// 缺措施项目
        /// </summary>
        public bool QueCsxm1
        {
            get
            {
                return GetCommonValue("QueCsxm1", "") == "1";
            }
        }

        /// <summary>
        /// 名称错误
        /// </summary>
        public bool Csxm1MCError
        {
            get
            {
                return GetCommonValue("Csxm1MCError", "") == "1";
            }
        }

        /// <summary>
        /// 串烽
        /// </summary>
        public bool Csxm1CFError
        {
            get
            {
                return GetCommonValue("Csxm1CFError", "") == "1";
            }
        }

        #endregion
        #region "措施项目2清标实体"
       
        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool Csxm2ValidCheck
        {
            get
            {
                // These keys differ from the Csxm1 ones only by the digit, and each one is cached
                // under its own dictionary entry.
                return GetCommonValue("Csxm2ValidCheck", "") == "1";
            }
        }
        /// <summary>
        /// 缺措施项目
        /// </summary>
        public bool QueCsxm2
        {
            get
            {
                return GetCommonValue("QueCsxm2", "") == "1";
            }
        }

        /// <summary>
        /// 名称错误
        /// </summary>
        public bool Csxm2MCError
        {
            get
            {
                return GetCommonValue("Csxm2MCError", "") == "1";
            }
        }

        /// <summary>
        /// 串烽
        /// </summary>
        public bool Csxm2CFError
        {
            get
            {
                return GetCommonValue("Csxm2CFError", "") == "1";
            }
        }

        #endregion
        #region "其他项目清标实体"
      
        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool QtxmValidCheck
        {
            get
            {
                return GetCommonValue("QtxmValidCheck", "") == "1";
            }
        }
        /// <summary>
        /// 发包人计价录入暂列金额和材料暂估价录入是否一致
        /// </summary>
        public bool QtxmZLJEError
        {
            get
            {
                // The same element is also read by QtxmZLJEErrorConfig. This getter reads its IsDo
                // attribute while the Config method reads a Query attribute, and the two results
                // are cached under different keys.
                return GetCommonValue("QtxmZLJEError", "") == "1";
            }
        }

        /// <summary>
        /// 拥有暂估材料但材料暂估价是否录入
        /// </summary>
        public bool QtxmZYGCZGJError
        {
            get
            {
                return GetCommonValue("QtxmZYGCZGJError", "") == "1";
            }
        }
        #endregion
        #region "暂列金额明细表清标实体"
     
        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool ZljeValidCheck
        {
            get
            {
                return GetCommonValue("ZljeValidCheck", "") == "1";
            }
        }
        /// <summary>
        /// 缺项
        /// </summary>
        public bool ZljeQXError
        {
            get
            {
                // The cache lookup runs on every read; only the first read of a given key costs an
                // XPath search.
                return GetCommonValue("ZljeQXError", "") == "1";
            }
        }

        /// <summary>
        /// 多项
        /// </summary>
        public bool ZljeDXError
        {
            get
            {
                return GetCommonValue("ZljeDXError", "") == "1";
            }
        }

        /// <summary>
        /// 名称错误
        /// </summary>
        public bool ZljeMcError
        {
            get
            {
                return GetCommonValue("ZljeMcError", "") == "1";
            }
        }

        /// <summary>
        /// 单位错误
        /// </summary>
        public bool ZljeDWError
        {
            get
            {
                return GetCommonValue("ZljeDWError", "") == "1";
            }
        }

        /// <summary>
        /// 金额错误
        /// </summary>
        public bool ZljeJEError
        {
            get
            {
                return GetCommonValue("ZljeJEError", "") == "1";
            }
        }

        /// <summary>
        /// 串烽
        /// </summary>
        public bool ZljeCFError
        {
            get
            {
                return GetCommonValue("ZljeCFError", "") == "1";
            }
        }

        #endregion
        #region "暂估材料明细表清标实体"
     
        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool ZgclValidCheck
        {
            get
            {
                return GetCommonValue("ZgclValidCheck", "") == "1";
            }
        }
        /// <summary>
        /// 缺项
        /// </summary>
        public bool ZgclQueXiang
        {
            get
            {
                return GetCommonValue("ZgclQueXiang", "") == "1";
            }
        }

        /// <summary>
        /// 多项
        /// </summary>
        public bool ZgclDuoXiang
        {
            get
            {
                return GetCommonValue("ZgclDuoXiang", "") == "1";
            }
        }

        /// <summary>
        /// 名称错误
        /// </summary>
        public bool ZgclMcError
        {
            get
            {
                return GetCommonValue("ZgclMcError", "") == "1";
            }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        public bool ZgclGEXHError
        {
            get
            {
                return GetCommonValue("ZgclGEXHError", "") == "1";
            }
        }

        /// <summary>
        /// 单位错误
        /// </summary>
        public bool ZgclDWError
        {
            get
            {
                return GetCommonValue("ZgclDWError", "") == "1";
            }
        }

        /// <summary>
        /// 单价错误
        /// </summary>
        public bool ZgclDJError
        {
            get
            {
                return GetCommonValue("ZgclDJError", "") == "1";
            }
        }
        /// <summary>
        /// 串烽
        /// </summary>
        public bool ZgclCFError
        {
            get
            {
                return GetCommonValue("ZgclCFError", "") == "1";
            }
        }

        #endregion
        #region "专业工程暂估价清标实体"
       
        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool ZygczgjValidCheck
        {
            get
            {
                // Setting IsDo to "0" on this element disables the check, while deleting the
                // element leaves it enabled.
                return GetCommonValue("ZygczgjValidCheck", "") == "1";
            }
        }
        /// <summary>
        /// 缺项
        /// </summary>
        public bool ZygczgjQueXiang
        {
            get
            {
                return GetCommonValue("ZygczgjQueXiang", "") == "1";
            }
        }

        /// <summary>
        /// 多项
        /// </summary>
        public bool ZygczgjDuoXiang
        {
            get
            {
                return GetCommonValue("ZygczgjDuoXiang", "") == "1";
            }
        }

        /// <summary>
        /// 名称错误
        /// </summary>
        public bool ZygczgjMCError
        {
            get
            {
                return GetCommonValue("ZygczgjMCError", "") == "1";
            }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        public bool ZygczgjGCMRError
        {
            get
            {
                return GetCommonValue("ZygczgjGCMRError", "") == "1";
            }
        }

        /// <summary>
        /// 金额错误
        /// </summary>
        public bool ZygczgjJEError
        {
            get
            {
                return GetCommonValue("ZygczgjJEError", "") == "1";
            }
        }
     
        /// <summary>
        /// 串烽
        /// </summary>
        public bool ZygczgjCFError
        {
            get
            {
                return GetCommonValue("ZygczgjCFError", "") == "1";
            }
        }

        #endregion
        #region "计日工计价表清标实体"
      
        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool JrgValidCheck
        {
            get
            {
                return GetCommonValue("JrgValidCheck", "") == "1";
            }
        }
        /// <summary>
        /// 缺项
        /// </summary>
        public bool JrgQueXiang
        {
            get
            {
                return GetCommonValue("JrgQueXiang", "") == "1";
            }
        }

        /// <summary>
        /// 多项
        /// </summary>
        public bool JrgDuoXiang
        {
            get
            {
                return GetCommonValue("JrgDuoXiang", "") == "1";
            }
        }

        /// <summary>
        /// 名称错误
        /// </summary>
        public bool JrgMcError
        {
            get
            {
                return GetCommonValue("JrgMcError", "") == "1";
            }
        }

        /// <summary>
        /// 数量错误
        /// </summary>
        public bool JrgSLError
        {
            get
            {
                return GetCommonValue("JrgSLError", "") == "1";
            }
        }

        /// <summary>
        /// 串烽
        /// </summary>
        public bool JrgCFError
        {
            get
            {
                return GetCommonValue("JrgCFError", "") == "1";
            }
        }

        #endregion
        #region "分包人材料明细表清标实体"
      
        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool JgclValidCheck
        {
            get
            {
                // Only the key string ties a property to the configuration, so renaming the XML
                // element without changing this string turns the check permanently on.
                return GetCommonValue("JgclValidCheck", "") == "1";
            }
        }
        /// <summary>
        /// 缺项
        /// </summary>
        public bool JgclQueXiang
        {
            get
            {
                return GetCommonValue("JgclQueXiang", "") == "1";
            }
        }

        /// <summary>
        /// 多项
        /// </summary>
        public bool JgclDuoXiang
        {
            get
            {
                return GetCommonValue("JgclDuoXiang", "") == "1";
            }
        }

        /// <summary>
        /// 名称错误
        /// </summary>
        public bool JgclMcError
        {
            get
            {
                return GetCommonValue("JgclMcError", "") == "1";
            }
        }

        /// <summary>
        /// 规格型号
        /// </summary>
        public bool JgclGGXHError
        {
            get
            {
                return GetCommonValue("JgclGGXHError", "") == "1";
            }
        }

        /// <summary>
        /// 单位错误
        /// </summary>
        public bool JgclDWError
        {
            get
            {
                return GetCommonValue("JgclDWError", "") == "1";
            }
        }

        /// <summary>
        /// 单价错误
        /// </summary>
        public bool JgclDJError
        {
            get
            {
                return GetCommonValue("JgclDJError", "") == "1";
            }
        }


        /// <summary>
        /// 串烽
        /// </summary>
        public bool JgclCFError
        {
            get
            {
                return GetCommonValue("JgclCFError", "") == "1";
            }
        }

        #endregion
        #region "取费表清标实体"
       
        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool QuFeiCheck
        {
            get
            {
                // QuFeiCheck is the only switch in its region and follows the same IsDo rule.
                return GetCommonValue("QuFeiCheck", "") == "1";
            }
        }

        #endregion
        #region "计算错误(备用)"
       
        /// <summary>
        /// 清单有效性检查
        /// </summary>
        public bool JscwValidCheck
        {
            get
            {
                // MathCheckMothed and MathCheckData use an absolute path through a JscwValidCheck
                // element directly under QingBiaoConfig. This getter instead takes the first
                // JscwValidCheck element anywhere in the document.
                return GetCommonValue("JscwValidCheck", "") == "1";
            }
        }

        /// <summary>
        /// 项目清单合价
        /// </summary>
        public bool JscwXMQDHJError
        {
            get
            {
                // Also readable as query fragments through JscwXMQDHJErrorConfig. The switch and
                // the fragments are separate attributes of one element.
                return GetCommonValue("JscwXMQDHJError", "") == "1";
            }
        }

        /// <summary>
        /// 措施项目（一）小计
        /// </summary>
        public bool JscwCSXMQDJJHJError
        {
            get
            {
                return GetCommonValue("JscwCSXMQDJJHJError", "") == "1";
            }
        }

        /// <summary>
        /// 其它项目合计
        /// </summary>
        public bool JscwQTXMHJError
        {
            get
            {
                return GetCommonValue("JscwQTXMHJError", "") == "1";
            }
        }

        /// <summary>
        /// 计日工人工
        /// </summary>
        public bool JscwJRGRGError
        {
            get
            {
                return GetCommonValue("JscwJRGRGError", "") == "1";
            }
        }

        /// <summary>
        /// 计日工材料
        /// </summary>
        public bool JscwJRGCLError
        {
            get
            {
                return GetCommonValue("JscwJRGCLError", "") == "1";
            }
        }

        /// <summary>
        /// 计日工机械
        /// </summary>
        public bool JscwJRGJXError
        {
            get
            {
                return GetCommonValue("JscwJRGJXError", "") == "1";
            }
        }

        /// <summary>
        /// 计日工管理费及利润
        /// </summary>
        public bool JscwJRGXMFYZJError
        {
            get
            {
                return GetCommonValue("JscwJRGXMFYZJError", "") == "1";
            }
        }

        /// <summary>
        /// 施工组织设计±有偿费用
        /// </summary>
        public bool JscwZCBFUFXMQDJJBError
        {
            get
            {
                return GetCommonValue("JscwZCBFUFXMQDJJBError", "") == "1";
            }
        }

        /// <summary>
        /// 清单主材费
        /// </summary>
        public bool JscwQdzgjError
        {
            get
            {
                return GetCommonValue("JscwQdzgjError", "") == "1";
            }
        }
        
        /// <summary>
        /// 措施项目（一）主材费 
        /// </summary>
        public bool JscwCszgjError
        {
            get
            {
                return GetCommonValue("JscwCszgjError", "") == "1";
            }
        }

        /// <summary>
        /// 单位工程造价
        /// </summary>
        public bool JscwDwgczj
        {
            get
            {
                // The element name JscwDwgczj has no Error suffix; JscwDwgczjConfig uses the same
                // name.
                return GetCommonValue("JscwDwgczj", "") == "1";
            }
        }

        /// <summary>
        /// 清单造价
        /// </summary>
        public bool JscwQDZJ
        {
            get
            {
                return GetCommonValue("JscwQDZJ", "") == "1";
            }
        }

        /// <summary>
        /// 措施项目（一）金额
        /// </summary>
        public bool JscwCSXM1JE
        {
            get
            {
                return GetCommonValue("JscwCSXM1JE", "") == "1";
            }
        }

        /// <summary>
        /// 措施项目（二）合计
        /// </summary>
        public bool JscwCSXM2HJ
        {
            get
            {
                return GetCommonValue("JscwCSXM2HJ", "") == "1";
            }
        }

        /// <summary>
        /// 计日工项目合计
        /// </summary>
        public bool JscwJRGXMHJ
        {
            get
            {
                return GetCommonValue("JscwJRGXMHJ", "") == "1";
            }
        }

        /// <summary>
        /// 专供价材料合计
        /// </summary>
        public bool JscwZGJCLHJ
        {
            get
            {
                return GetCommonValue("JscwZGJCLHJ", "") == "1";
            }
        }

        /// <summary>
        /// 甲供材料合计
        /// </summary>
        public bool JscwJGCLHJ
        {
            get
            {
                return GetCommonValue("JscwJGCLHJ", "") == "1";
            }
        }

        /// <summary>
        /// 清单综合单价
        /// </summary>
        public bool JscwQDZHDJ
        {
            get
            {
                return GetCommonValue("JscwQDZHDJ", "") == "1";
            }
        }

        /// <summary>
        /// 措施项目综合单价
        /// </summary>
        public bool JscwCSXMZHDJ
        {
            get
            {
                return GetCommonValue("JscwCSXMZHDJ", "") == "1";
            }
        }

        /// <summary>
        /// 工程造价指数
        /// </summary>
        public bool JscwGCZZJ
        {
            get
            {
                return GetCommonValue("JscwGCZZJ", "") == "1";
            }
        }
        #endregion
        #region "报价偏差有误行清标"

        /// <summary>
        /// 报价偏差有误行清标
        /// </summary>
        public bool QingDanBJYZ
        {
            get
            {
                // Only the IsDo switch of QingDanBJYZ is exposed; no Config method reads its Query
                // attributes.
                return GetCommonValue("QingDanBJYZ", "") == "1";
            }
        }
        #endregion

        #region QingBiaoIndexConfig
        /// <summary>
        /// 其他项目-暂列金额-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string QtxmZLJEErrorConfig(string ConfigIndex)
        {
            // Returns the Query attribute numbered by ConfigIndex on this element. For example,
            // "2" reads Query2 and is cached as "QtxmZLJEError2". An absent or empty attribute
            // gives "", and with IsAccess set the text is rewritten to Access syntax.
            return GetCommonValue("QtxmZLJEError", ConfigIndex);
        }

        /// <summary>
        /// 其他项目-拥有暂估材料但材料暂估价是否录入-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string QtxmZYGCZGJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("QtxmZYGCZGJError", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-项目清单合价-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwXMQDHJErrorConfig(string ConfigIndex)
        {
            // Same pattern on the JscwXMQDHJError element: the fragment comes from its
            // Query{ConfigIndex} attribute.
            return GetCommonValue("JscwXMQDHJError", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-措施项目（一）小计-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwCSXMQDJJHJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwCSXMQDJJHJError", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-其它项目合计-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwQTXMHJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwQTXMHJError", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-计日工人工-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwJRGRGErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGRGError", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-计日工材料-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwJRGCLErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGCLError", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-计日工机械-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwJRGJXErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGJXError", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-计日工管理费及利润-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwJRGXMFYZJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGXMFYZJError", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-施工组织设计±有偿费用-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwZCBFUFXMQDJJBErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwZCBFUFXMQDJJBError", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-单位工程造价-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwDwgczjConfig(string ConfigIndex)
        {
            // Reads the Query attributes of the JscwDwgczj element, the same element behind the
            // JscwDwgczj switch.
            return GetCommonValue("JscwDwgczj", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-工程造价指数-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwGCZZJConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwGCZZJ", ConfigIndex);
        }

        /// <summary>
        /// 计算错误-措施项目（一）金额-报价偏差有误行清标
        /// </summary>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string JscwCSXM1JEConfig(string ConfigIndex)
        {
            // Passing an empty ConfigIndex here puts GetCommonValue into switch mode. It then
            // returns "0" or "1" instead of a query fragment.
            return GetCommonValue("JscwCSXM1JE", ConfigIndex);
        }

        #endregion

        #region "常用数学检查函数"
        /// <summary>
        /// 常用数学检查函数
        /// </summary>
        public string MathCheckMothed
        {
            get
            {
                // Uses an absolute XPath, unlike the descendant search in GetCommonValue. It
                // returns the raw attribute text with no "0"/"1" mapping, and a missing
                // CheckMethod node gives "".
                return GetNodeValue("/QingBiaoConfig/JscwValidCheck/CheckMethod", "MathCheckMothed");
            }
        }

        /// <summary>
        /// 常用数学检查函数的数据
        /// </summary>
        public decimal MathCheckData
        {
            get
            {
                // Parses the cached string on every read, using the current culture. An empty
                // value or non-numeric text makes decimal.Parse throw FormatException.
                return decimal.Parse(GetNodeValue("/QingBiaoConfig/JscwValidCheck/CheckMethod", "MathCheckData"));
            }
        }
        #endregion


        #region GetCommonValue
        /// <summary>
        /// 获取统一的配置值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="ConfigIndex"></param>
        /// <returns></returns>
        public string GetCommonValue(string key, string ConfigIndex = "")
        {
            // Cache lookup first. The key is the element name concatenated with ConfigIndex, so
            // "JscwGCZZJ" with index "1" is stored as "JscwGCZZJ1" and the plain switch as
            // "JscwGCZZJ". hashvalue is null until Init has run, hence the null check.
            if (hashvalue != null && hashvalue.ContainsKey(key+ConfigIndex))
            {
                return hashvalue[key + ConfigIndex];
            }
            else
            {
                // Loads the document on first use. Init also creates hashvalue, which the Add call
                // below relies on.
                if (xmlDoc == null)
                {
                    Init();
                }

                string value = "";
                // descendant:: finds the first element with this name at any depth under the root,
                // in document order.
                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("descendant::" + key);

                if (string.IsNullOrEmpty(ConfigIndex))
                {
                    // Switch mode: only an explicit IsDo other than "1" disables the check. A
                    // missing node or attribute yields "1".
                    if (node != null && node.Attributes["IsDo"] != null && node.Attributes["IsDo"].Value != "1")
                        value = "0";
                    else
                        value = "1";
                }
                else
                {
                    // Query mode returns the attribute named "Query" plus the index; for example,
                    // index "3" reads Query3. An absent or empty attribute gives "", which is
                    // cached as well.
                    if (node != null && node.Attributes["Query" + ConfigIndex] != null && node.Attributes["Query" + ConfigIndex].Value != "")
                        value = node.Attributes["Query" + ConfigIndex].Value;
                    else
                        value = "";

                    // Rewrites SQL Server-style tokens into Access equivalents: "a != b" becomes
                    // "a <> b", and charindex('.',xh) becomes instr(xh,'.'), which takes its
                    // arguments in reverse order. Only that exact spelling of the charindex call
                    // is matched.
                    if (IsAccess)
                    {
                        value = value.Replace("!=", "<>");
                        value = value.Replace("charindex('.',xh)","instr(xh,'.')");
                    }
                }

                // Caches even a "0" or "" result, so later reads never touch the XML. The
                // ContainsKey check above keeps Add from meeting a duplicate key.
                hashvalue.Add(key + ConfigIndex, value);
                return value;
            }
        }

        /// <summary>
        /// 根据节点和属性获取属性值
        /// </summary>
        /// <param name="key"></param>
        /// <param name="AttribName"></param>
        /// <returns></returns>
        public string GetNodeValue(string key, string AttribName)
        {
            // Shares the cache with GetCommonValue, keyed by XPath plus attribute name. For
            // example, "/QingBiaoConfig/JscwValidCheck/CheckMethod" plus "MathCheckData" forms one
            // key.
            if (hashvalue != null && hashvalue.ContainsKey(key + AttribName))
            {
                return hashvalue[key + AttribName];
            }
            else
            {
                if (xmlDoc == null)
                {
                    Init();
                }

                string value = "";
                // Here key is a full XPath evaluated from the document element, not a bare element
                // name.
                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode(key);

                // A missing node leaves the value empty. If the node exists without the attribute,
                // the indexer returns null and reading Value throws NullReferenceException.
                if (node != null)
                    value = node.Attributes[AttribName].Value;

                hashvalue.Add(key + AttribName, value);
                return value;
            }
        }

        /// <summary>
        /// The parsed configuration. It is null until Init runs, and both lookup methods test it to
        /// trigger lazy loading.
        /// </summary>
        private XmlDocument xmlDoc = null;

        /// <summary>
        /// Result cache for both lookup methods. It is created in Init alongside xmlDoc, and a
        /// repeat Init discards all cached values.
        /// </summary>
        private Dictionary<string, string> hashvalue = null;

        /// <summary>
        /// 共享清标配置文件提取公共配置到Xml文档对象
        /// </summary>
        public void Init()
        {
            // Resets both the document and the cache, so calling Init again reloads the
            // configuration and forgets earlier answers.
            xmlDoc = new XmlDocument();
            string strValue = "";
            hashvalue = new Dictionary<string, string>();

            string DllPath = "";

            // Inside an ASP.NET request the DLL is looked for in the site's bin folder via
            // MapPath. Outside one it is looked for beside this assembly's file. The sDllPath
            // fallback is consulted only in the non-web branch.
            if (System.Web.HttpContext.Current != null)
                DllPath = System.Web.HttpContext.Current.Server.MapPath("~/bin") + "/QDPDFWriterDlg.dll";
            else
            {
                var fileAssembly = this.GetType().Assembly.Location;
                fileAssembly = System.IO.Path.GetDirectoryName(fileAssembly);
                DllPath = System.IO.Path.Combine(fileAssembly, "QDPDFWriterDlg.dll");

                //判断文件是否存在，如果不存在则使用传入的路径
                if (!System.IO.File.Exists(DllPath))
                    DllPath = sDllPath;
            }

            // If no DLL is found, strValue stays empty and the built-in resource below is used.
            if (System.IO.File.Exists(DllPath))
            {
                // Loads the DLL by file path and reads its embedded string resources through a
                // ResourceManager on the given base name.
                System.Reflection.Assembly assem = System.Reflection.Assembly.LoadFile(DllPath);
                System.Resources.ResourceManager rs = new System.Resources.ResourceManager("QDPDFWriterDlg.Properties.Resources", assem);
                // Tries the variant named with DQInfo first. ResourceManager.GetString returns
                // null for an unknown name; the IsNullOrEmpty check treats that like an empty
                // entry and falls back to the plain name.
                strValue = rs.GetString("QingBiaoConfigTD_" + DQInfo);
                if (string.IsNullOrEmpty(strValue))
                {
                    strValue = rs.GetString("QingBiaoConfigTD");
                }
            }
            //如果DLL里没有此资源就取本程序集内置的配置
            if (string.IsNullOrEmpty(strValue))
                strValue = Alvorio.PingBiao.QingBiao.Properties.Resources.QingBiaoConfig;

            // Parses whichever text was chosen. Invalid XML makes LoadXml throw XmlException out
            // of Init, and so out of the property read that triggered it.
            xmlDoc.LoadXml(strValue);
        }
        #endregion
    }
}
