/*
 * Exposes on/off switches and query strings for a set of checks, read lazily from one XML
 * configuration document and memoized in a string dictionary. Each boolean property goes through
 * GetCommonValue or GetCommonValue2, which find the first element anywhere in the document whose
 * name equals the key and turn its IsDo attribute into "0" or "1". The *Config methods pass an
 * index and instead return one of that element's Query attributes, with two SQL rewrites applied
 * when the instance was built for Access. Init supplies the XML text, preferring a resource inside
 * an external QDPDFWriterDlg.dll selected by the DQInfo suffix and otherwise using the resource
 * compiled into this assembly. GetNodeValue reads a named attribute by XPath and can take
 * MathCheckData from a separate MathCheckData.xml. The first lookup that misses the cache while no
 * document is loaded triggers Init, so callers need no setup call.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Text;
using System.Resources;
using System.Reflection;
using System.IO;
using System.Web;

namespace Alvorio.PingBiao.QingBiao
{
    /// <summary>
    /// 清标检查配置类
    /// </summary>
    public class QingBiaoConfig : IQingBiaoCfg
    {
        /// <summary>
        /// Set by the constructor; when true, each indexed query string returned by GetCommonValue
        /// and GetCommonValue2 has its "!=" and charindex forms rewritten before it is cached.
        /// </summary>
        private bool IsAccess = false;

        /// <summary>
        /// Suffix appended to "QingBiaoConfig_" when Init looks for a resource in the external
        /// assembly; for DQInfo "A" the first name tried is "QingBiaoConfig_A", and an empty DQInfo
        /// gives "QingBiaoConfig_", which falls back to the plain entry only if that lookup returns
        /// nothing.
        /// </summary>
        private string DQInfo = "";
        /// <summary>
        /// 初始化QingBiaoConfig类的新实例
        /// </summary>
        /// <param name="IsAccess">是否是Access的</param>
        public QingBiaoConfig(bool IsAccess, string DQInfo)
        {
            // Nothing is loaded here; the XML is read and cached on the first property or method
            // lookup, so these two values decide every result this instance will return.
            this.IsAccess = IsAccess;
            this.DQInfo = DQInfo;
        }
        public QingBiaoConfig(string dllPath,bool IsAccess, string DQInfo)
            : this(IsAccess, DQInfo)
        {
            // Init uses this only outside a web request, and only when QDPDFWriterDlg.dll is not
            // found next to this class's assembly; inside a web request the bin folder path is
            // used and this value is ignored.
            sDllPath = dllPath;
        }

        #region 清单类
        /// <summary>
        /// 清单特征值有效性检测
        /// </summary>
        public bool QingDanValidCheck
        {
            get
            {
                // Like every flag that uses GetCommonValue, this is true unless a
                // QingDanValidCheck element exists and carries an IsDo attribute other than "1". A
                // missing element or a missing attribute both count as enabled. Example:
                // <QingDanValidCheck IsDo="0"/> gives "0" and so false; <QingDanValidCheck/> gives
                // "1" and so true.
                return GetCommonValue("QingDanValidCheck") == "1";
            }
        }
        /// <summary>
        /// 缺清单
        /// </summary>
        public bool QueQingDan
        {
            get
            {
                return GetCommonValue("QueQingDan") == "1";
            }
        }
        /// <summary>
        /// 多清单
        /// </summary>
        public bool DuoQingDan
        {
            get
            {
                return GetCommonValue("DuoQingDan") == "1";
            }
        }

        /// <summary>
        /// 清单层面--名称错误
        /// </summary>
        public bool QingDanMcError
        {
            get
            {
                return GetCommonValue("QingDanMcError") == "1";
            }
        }

        /// <summary>
        /// 清单层面--项目特征值或规格错误
        /// </summary>
        public bool QingDanXMTZError
        {
            get
            {
                return GetCommonValue("QingDanXMTZError") == "1";
            }
        }

        /// <summary>
        /// 清单层面--计量单位错误
        /// </summary>
        public bool QingDanDwError
        {
            get
            {
                return GetCommonValue("QingDanDwError") == "1";
            }
        }

        /// <summary>
        /// 清单层面--工程量错误
        /// </summary>
        public bool QingDanSlError
        {
            get
            {
                return GetCommonValue("QingDanSlError") == "1";
            }
        }
        /// <summary>
        /// 清单层面--词汇错误
        /// </summary>
        public bool QingDanCFError
        {
            get
            {
                return GetCommonValue("QingDanCFError") == "1";
            }
        }
        /// <summary>
        /// 检查单位工程范围
        /// </summary>
        public bool CheckDanWeiGC_ParentNo
        {
            get
            {
                return GetCommonValue("CheckDanWeiGC_ParentNo") == "1";
            }
        }
        /// <summary>
        /// 检查单项工程范围
        /// </summary>
        public bool CheckDanXiangGC
        {
            get
            {
                return GetCommonValue("CheckDanXiangGC") == "1";
            }
        }
        /// <summary>
        /// 检查单位工程范围
        /// </summary>
        public bool CheckDanWeiGC
        {
            get
            {
                // An empty value is treated as enabled; otherwise only "1" enables the check. The
                // lookup is written twice, but the second call is answered from the cache.
                return (GetCommonValue("CheckDanWeiGC") == "" ? true : GetCommonValue("CheckDanWeiGC") == "1");
            }
        }
        #endregion

        #region 清单补充类
        /// <summary>
        /// 清单补充层面--特征值有效性检测
        /// </summary>
        public bool QingDanBTValidCheck
        {
            get
            {
                // Uses GetCommonValue2, so unlike its neighbours this check is off when no
                // QingDanBTValidCheck element exists in the document; an element without IsDo
                // still counts as on.
                return GetCommonValue2("QingDanBTValidCheck") == "1";
            }
        }
        /// <summary>
        /// 清单补充层面--缺清单
        /// </summary>
        public bool QueQingDanBT
        {
            get
            {
                // Only QingDanBTValidCheck in this group uses GetCommonValue2; this flag and the
                // other supplementary flags are on when their element is missing.
                return GetCommonValue("QueQingDanBT") == "1";
            }
        }
        /// <summary>
        /// 清单补充层面--多清单
        /// </summary>
        public bool DuoQingDanBT
        {
            get
            {
                return GetCommonValue("DuoQingDanBT") == "1";
            }
        }

        /// <summary>
        /// 清单补充层面--名称错误
        /// </summary>
        public bool QingDanBTMcError
        {
            get
            {
                return GetCommonValue("QingDanBTMcError") == "1";
            }
        }

        /// <summary>
        /// 清单补充层面--计量单位错误
        /// </summary>
        public bool QingDanBTDwError
        {
            get
            {
                return GetCommonValue("QingDanBTDwError") == "1";
            }
        }

        /// <summary>
        /// 清单补充层面--工程量错误
        /// </summary>
        public bool QingDanBTSlError
        {
            get
            {
                return GetCommonValue("QingDanBTSlError") == "1";
            }
        }
        /// <summary>
        /// 清单补充层面--词汇错误
        /// </summary>
        public bool QingDanBTCFError
        {
            get
            {
                return GetCommonValue("QingDanBTCFError") == "1";
            }
        }
        #endregion

        #region 措施项目1类
        /// <summary>
        /// 措施项目1层面--特征值有效性检测
        /// </summary>
        public bool Csxm1ValidCheck
        {
            get
            {
                return GetCommonValue("Csxm1ValidCheck") == "1";
            }
        }
        /// <summary>
        /// 措施项目1层面--缺措施
        /// </summary>
        public bool QueCsxm1
        {
            get
            {
                return GetCommonValue("QueCsxm1") == "1";
            }
        }

        /// <summary>
        /// 措施项目1层面--名称错误
        /// </summary>
        public bool Csxm1MCError
        {
            get
            {
                return GetCommonValue("Csxm1MCError") == "1";
            }
        }
        /// <summary>
        /// 措施项目1层面--词汇错误
        /// </summary>
        public bool Csxm1CFError
        {
            get
            {
                return GetCommonValue("Csxm1CFError") == "1";
            }
        }
        #endregion

        #region 措施项目2类

        /// <summary>
        /// 措施项目2层面--特征值有效性检测
        /// </summary>
        public bool Csxm2ValidCheck
        {
            get
            {
                return GetCommonValue("Csxm2ValidCheck") == "1";
            }
        }
        /// <summary>
        /// 措施项目2层面--缺措施
        /// </summary>
        public bool QueCsxm2
        {
            get
            {
                return GetCommonValue("QueCsxm2") == "1";
            }
        }

        /// <summary>
        /// 措施项目2层面--名称错误
        /// </summary>
        public bool Csxm2MCError
        {
            get
            {
                return GetCommonValue("Csxm2MCError") == "1";
            }
        }
        /// <summary>
        /// 措施项目2层面--词汇错误
        /// </summary>
        public bool Csxm2CFError
        {
            get
            {
                return GetCommonValue("Csxm2CFError") == "1";
            }
        }
        #endregion

        #region 其他项目

        /// <summary>
        /// 其他项目特征值有效性检测
        /// </summary>
        public bool QtxmValidCheck
        {
            get
            {
                return GetCommonValue("QtxmValidCheck") == "1";
            }
        }
        /// <summary>
        /// The QtxmZLJEError element also supplies query text through QtxmZLJEErrorConfig; this
        /// flag reads only its IsDo attribute and is cached under the bare key.
        /// </summary>
        public bool QtxmZLJEError
        {
            get
            {
                return GetCommonValue("QtxmZLJEError") == "1";
            }
        }

        /// <summary>
        /// Paired with QtxmZYGCZGJErrorConfig, which reads Query attributes from the same element;
        /// this property looks only at IsDo.
        /// </summary>
        public bool QtxmZYGCZGJError
        {
            get
            {
                return GetCommonValue("QtxmZYGCZGJError") == "1";
            }
        }
        #endregion

        #region 暂列金额检测
        /// <summary>
        /// 特征值有效性检测
        /// </summary>
        public bool ZljeValidCheck
        {
            get
            {
                return GetCommonValue("ZljeValidCheck") == "1";
            }
        }
        /// <summary>
        /// 缺序号
        /// </summary>
        public bool ZljeQXError
        {
            get
            {
                return GetCommonValue("ZljeQXError") == "1";
            }
        }

        /// <summary>
        /// 多序号
        /// </summary>
        public bool ZljeDXError
        {
            get
            {
                return GetCommonValue("ZljeDXError") == "1";
            }
        }

        /// <summary>
        /// 名称错误
        /// </summary>
        public bool ZljeMcError
        {
            get
            {
                return GetCommonValue("ZljeMcError") == "1";
            }
        }

        /// <summary>
        /// 计量单位错误
        /// </summary>
        public bool ZljeDWError
        {
            get
            {
                return GetCommonValue("ZljeDWError") == "1";
            }
        }

        /// <summary>
        /// 金额错误
        /// </summary>
        public bool ZljeJEError
        {
            get
            {
                return GetCommonValue("ZljeJEError") == "1";
            }
        }
        /// <summary>
        /// 词汇错误
        /// </summary>
        public bool ZljeCFError
        {
            get
            {
                return GetCommonValue("ZljeCFError") == "1";
            }
        }
        #endregion

        #region 暂估材料检测
        /// <summary>
        /// 特征值有效性检测
        /// </summary>
        public bool ZgclValidCheck
        {
            get
            {
                return GetCommonValue("ZgclValidCheck") == "1";
            }
        }
        /// <summary>
        /// 缺项
        /// </summary>
        public bool ZgclQueXiang
        {
            get
            {
                return GetCommonValue("ZgclQueXiang") == "1";
            }
        }
        /// <summary>
        /// 多项
        /// </summary>
        public bool ZgclDuoXiang
        {
            get
            {
                return GetCommonValue("ZgclDuoXiang") == "1";
            }
        }
        /// <summary>
        /// 名称错误
        /// </summary>
        public bool ZgclMcError
        {
            get
            {
                return GetCommonValue("ZgclMcError") == "1";
            }
        }
        /// <summary>
        ///  规格型号错误
        /// </summary>
        public bool ZgclGEXHError
        {
            get
            {
                return GetCommonValue("ZgclGEXHError") == "1";
            }
        }

        /// <summary>
        /// 计量单位错误
        /// </summary>
        public bool ZgclDWError
        {
            get
            {
                return GetCommonValue("ZgclDWError") == "1";
            }
        }

        /// <summary>
        /// 单价错误
        /// </summary>
        public bool ZgclDJError
        {
            get
            {
                return GetCommonValue("ZgclDJError") == "1";
            }
        }
        /// <summary>
        /// 词汇错误
        /// </summary>
        public bool ZgclCFError
        {
            get
            {
                return GetCommonValue("ZgclCFError") == "1";
            }
        }

        #endregion

        #region 暂估专业工程类

        /// <summary>
        /// 特征值有效性检测
        /// </summary>
        public bool ZygczgjValidCheck
        {
            get
            {
                // ZygczgjValidCheck and QtxmZYGCZGJError are different element names, so each is
                // switched on or off by its own IsDo attribute.
                return GetCommonValue("ZygczgjValidCheck") == "1";
            }
        }
        /// <summary>
        /// 缺项
        /// </summary>
        public bool ZygczgjQueXiang
        {
            get
            {
                return GetCommonValue("ZygczgjQueXiang") == "1";
            }
        }
        /// <summary>
        /// 多项
        /// </summary>
        public bool ZygczgjDuoXiang
        {
            get
            {
                return GetCommonValue("ZygczgjDuoXiang") == "1";
            }
        }
        /// <summary>
        /// 名称错误
        /// </summary>
        public bool ZygczgjMCError
        {
            get
            {
                return GetCommonValue("ZygczgjMCError") == "1";
            }
        }
        /// <summary>
        /// 工程内容错误
        /// </summary>
        public bool ZygczgjGCMRError
        {
            get
            {
                return GetCommonValue("ZygczgjGCMRError") == "1";
            }
        }

        /// <summary>
        /// 金额错误
        /// </summary>
        public bool ZygczgjJEError
        {
            get
            {
                return GetCommonValue("ZygczgjJEError") == "1";
            }
        }
        /// <summary>
        /// 词汇错误
        /// </summary>
        public bool ZygczgjCFError
        {
            get
            {
                return GetCommonValue("ZygczgjCFError") == "1";
            }
        }
        #endregion

        #region 计日工人工
        /// <summary>
        /// 特征值有效性检测
        /// </summary>
        public bool JrgValidCheck
        {
            get
            {
                return GetCommonValue("JrgValidCheck") == "1";
            }
        }
        /// <summary>
        /// 缺项
        /// </summary>
        public bool JrgQueXiang
        {
            get
            {
                return GetCommonValue("JrgQueXiang") == "1";
            }
        }
        /// <summary>
        /// 多项
        /// </summary>
        public bool JrgDuoXiang
        {
            get
            {
                return GetCommonValue("JrgDuoXiang") == "1";
            }
        }
        /// <summary>
        /// 名称错误
        /// </summary>
        public bool JrgMcError
        {
            get
            {
                return GetCommonValue("JrgMcError") == "1";
            }
        }

        /// <summary>
        /// 计量单位错误
        /// </summary>
        public bool JrgDwError
        {
            get
            {
                // Same empty-as-enabled rule as CheckDanWeiGC; the other Jrg flags use the plain
                // comparison with "1".
                return (GetCommonValue("JrgDwError") == "" ? true : GetCommonValue("JrgDwError") == "1");
            }
        }

        /// <summary>
        ///  数量错误
        /// </summary>
        public bool JrgSLError
        {
            get
            {
                return GetCommonValue("JrgSLError") == "1";
            }
        }
        /// <summary>
        /// 词汇错误
        /// </summary>
        public bool JrgCFError
        {
            get
            {
                return GetCommonValue("JrgCFError") == "1";
            }
        }
        #endregion

        #region 甲供材料

        /// <summary>
        /// 特征值有效性检测
        /// </summary>
        public bool JgclValidCheck
        {
            get
            {
                return GetCommonValue("JgclValidCheck") == "1";
            }
        }
        /// <summary>
        /// 缺项
        /// </summary>
        public bool JgclQueXiang
        {
            get
            {
                return GetCommonValue("JgclQueXiang") == "1";
            }
        }
        /// <summary>
        /// 多项
        /// </summary>
        public bool JgclDuoXiang
        {
            get
            {
                return GetCommonValue("JgclDuoXiang") == "1";
            }
        }
        /// <summary>
        /// 名称错误
        /// </summary>
        public bool JgclMcError
        {
            get
            {
                return GetCommonValue("JgclMcError") == "1";
            }
        }
        /// <summary>
        ///  规格型号错误
        /// </summary>
        public bool JgclGGXHError
        {
            get
            {
                return GetCommonValue("JgclGGXHError") == "1";
            }
        }

        /// <summary>
        /// 计量单位错误
        /// </summary>
        public bool JgclDWError
        {
            get
            {
                return GetCommonValue("JgclDWError") == "1";
            }
        }

        /// <summary>
        /// 单价错误
        /// </summary>
        public bool JgclDJError
        {
            get
            {
                return GetCommonValue("JgclDJError") == "1";
            }
        }
        /// <summary>
        /// 词汇错误
        /// </summary>
        public bool JgclCFError
        {
            get
            {
                return GetCommonValue("JgclCFError") == "1";
            }
        }
        #endregion

        #region 取费表检测
        /// <summary>
        /// 取费检测
        /// </summary>
        public bool QuFeiCheck
        {
            get
            {
                // The element is found with the descendant axis, so a QuFeiCheck element at any
                // depth works, and the first one in document order wins.
                return GetCommonValue("QuFeiCheck") == "1";
            }
        }
        #endregion
        #region 计算错误检测
        /// <summary>
        /// 特征值有效性检测
        /// </summary>
        public bool JscwValidCheck
        {
            get
            {
                // Reads only the IsDo of the first element named JscwValidCheck; MathCheckMothed
                // and MathCheckData use the same name as a path segment to reach its CheckMethod
                // child through GetNodeValue.
                return GetCommonValue("JscwValidCheck") == "1";
            }
        }
        /// <summary>
        /// 项目清单（含单价）合计，
        /// </summary>
        public bool JscwXMQDHJError
        {
            get
            {
                return GetCommonValue("JscwXMQDHJError") == "1";
            }
        }
        /// <summary>
        /// 措施项目清单及计价合计
        /// </summary>
        public bool JscwCSXMQDJJHJError
        {
            get
            {
                return GetCommonValue("JscwCSXMQDJJHJError") == "1";
            }
        }
        /// <summary>
        /// 其他项目合计
        /// </summary>
        public bool JscwQTXMHJError
        {
            get
            {
                return GetCommonValue("JscwQTXMHJError") == "1";
            }
        }
        /// <summary>
        /// 其中：计日工人工
        /// </summary>
        public bool JscwJRGRGError
        {
            get
            {
                return GetCommonValue("JscwJRGRGError") == "1";
            }
        }
        /// <summary>
        /// 其中：计日工材料
        /// </summary>
        public bool JscwJRGCLError
        {
            get
            {
                return GetCommonValue("JscwJRGCLError") == "1";
            }
        }
        /// <summary>
        /// 其中：计日工机械
        /// </summary>
        public bool JscwJRGJXError
        {
            get
            {
                return GetCommonValue("JscwJRGJXError") == "1";
            }
        }
        /// <summary>
        /// 其中：计日工项目费用计价表
        /// </summary>
        public bool JscwJRGXMFYZJError
        {
            get
            {
                return GetCommonValue("JscwJRGXMFYZJError") == "1";
            }
        }
        /// <summary>
        /// 其中：暂估工程及材料及各清单中材料使用
        /// </summary>
        public bool JscwZCBFUFXMQDJJBError
        {
            get
            {
                return GetCommonValue("JscwZCBFUFXMQDJJBError") == "1";
            }
        }
        /// <summary>
        /// 清单暂估价合计
        /// </summary>
        public bool JscwQdzgjError
        {
            get
            {
                return GetCommonValue("JscwQdzgjError") == "1";
            }
        }
        /// <summary>
        /// 措施暂估价合计
        /// </summary>
        public bool JscwCszgjError
        {
            get
            {
                return GetCommonValue("JscwCszgjError") == "1";
            }
        }
        /// <summary>
        /// 单位工程造价
        /// </summary>
        public bool JscwDwgczj
        {
            get
            {
                return GetCommonValue("JscwDwgczj") == "1";
            }
        }
        /// <summary>
        /// 清单合价
        /// </summary>
        public bool JscwQDZJ
        {
            get
            {
                return GetCommonValue("JscwQDZJ") == "1";
            }
        }
        /// <summary>
        /// 单项措施的值
        /// </summary>
        public bool JscwCSXM1JE
        {
            get
            {
                // The JscwCSXM1JE element serves both as this flag through IsDo and, through
                // JscwCSXM1JEConfig, as the source of indexed Query attributes.
                return GetCommonValue("JscwCSXM1JE") == "1";
            }
        }
        /// <summary>
        /// 措施项目2
        /// </summary>
        public bool JscwCSXM2HJ
        {
            get
            {
                return GetCommonValue("JscwCSXM2HJ") == "1";
            }
        }
        /// <summary>
        /// 计日工项目
        /// </summary>
        public bool JscwJRGXMHJ
        {
            get
            {
                return GetCommonValue("JscwJRGXMHJ") == "1";
            }
        }
        /// <summary>
        /// 暂估工程及材料汇总金额
        /// </summary>
        public bool JscwZGJCLHJ
        {
            get
            {
                return GetCommonValue("JscwZGJCLHJ") == "1";
            }
        }
        /// <summary>
        /// 甲供材料价值
        /// </summary>
        public bool JscwJGCLHJ
        {
            get
            {
                return GetCommonValue("JscwJGCLHJ") == "1";
            }
        }
        /// <summary>
        /// 清单暂估价汇总与建设程序汇总对应
        /// </summary>
        public bool JscwQDZHDJ
        {
            get
            {
                return GetCommonValue("JscwQDZHDJ") == "1";
            }
        }
        /// <summary>
        /// 措施暂估清单汇总对应
        /// </summary>
        public bool JscwCSXMZHDJ
        {
            get
            {
                return GetCommonValue("JscwCSXMZHDJ") == "1";
            }
        }
        /// <summary>
        /// 工程暂估价
        /// </summary>
        public bool JscwGCZZJ
        {
            get
            {
                return GetCommonValue("JscwGCZZJ") == "1";
            }
        }
        #endregion

        public bool QingDanBJYZ
        {
            get
            {
                return GetCommonValue("QingDanBJYZ") == "1";
            }
        }
        /// <summary>
        /// 单项工程的工程费用主材费,未计价材料  主材费，工程设备费
        /// </summary>
        public bool JscwDXGC1
        {
            get
            {
                // JscwDXGC1 and JscwDXGC2 use GetCommonValue2, so both stay off until a matching
                // element is present in the configuration.
                return GetCommonValue2("JscwDXGC1") == "1";
            }
        }
        /// <summary>
        /// 单项工程的工程费用 未计价材料主材费
        /// </summary>
        public bool JscwDXGC2
        {
            get
            {
                return GetCommonValue2("JscwDXGC2") == "1";
            }
        }

        #region 自己的函数
        /// <summary>
        /// 返回其他项目的表里的检验规则
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns>检验规则</returns>
        public string QtxmZLJEErrorConfig(string ConfigIndex)
        {
            // Reads attribute "Query" + ConfigIndex of the QtxmZLJEError element; for ConfigIndex
            // "1" that is Query1, cached under "QtxmZLJEError1". A missing element or attribute
            // yields an empty string.
            return GetCommonValue("QtxmZLJEError", ConfigIndex);
        }
        /// <summary>
        /// 返回其他项目的表里的检验规则
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string QtxmZYGCZGJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("QtxmZYGCZGJError", ConfigIndex);
        }
        /// <summary>
        /// 项目清单（含单价）合计
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwXMQDHJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwXMQDHJError", ConfigIndex);
        }
        /// <summary>
        /// 措施项目清单及计价合计
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwCSXMQDJJHJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwCSXMQDJJHJError", ConfigIndex);
        }
        /// <summary>
        /// 其他项目合计
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwQTXMHJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwQTXMHJError", ConfigIndex);
        }
        /// <summary>
        /// 其中：计日工人工
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwJRGRGErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGRGError", ConfigIndex);
        }
        /// <summary>
        /// 其中：计日工材料
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwJRGCLErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGCLError", ConfigIndex);
        }
        /// <summary>
        /// 其中：计日工机械
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwJRGJXErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGJXError", ConfigIndex);
        }
        /// <summary>
        /// 其中：计日工项目费用计价表
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwJRGXMFYZJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGXMFYZJError", ConfigIndex);
        }
        /// <summary>
        /// 其中：暂估工程及材料及各清单中材料使用
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwZCBFUFXMQDJJBErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwZCBFUFXMQDJJBError", ConfigIndex);
        }
        /// <summary>
        /// 返回单位工程计算式
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwDwgczjConfig(string ConfigIndex)
        {
            // Returns Query attribute text for JscwDwgczj, already rewritten for Access when
            // IsAccess is set. An empty ConfigIndex would instead return the "0"/"1" IsDo flag,
            // because GetCommonValue branches on whether the index is empty.
            return GetCommonValue("JscwDwgczj", ConfigIndex);
        }
        /// <summary>
        /// 工程暂估价合计
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwGCZZJConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwGCZZJ", ConfigIndex);
        }
        /// <summary>
        /// 措施项目1
        /// </summary>
        /// <param name="ConfigIndex">检验规则索引</param>
        /// <returns></returns>
        public string JscwCSXM1JEConfig(string ConfigIndex)
        {
            // The index is appended to the key for caching, so JscwCSXM1JEConfig("2") and the flag
            // JscwCSXM1JE are stored separately as "JscwCSXM1JE2" and "JscwCSXM1JE".
            return GetCommonValue("JscwCSXM1JE", ConfigIndex);
        }

        /// <summary>
        /// 获取校验数据校验方法
        /// </summary>
        public string MathCheckMothed
        {
            get
            {
                // GetNodeValue evaluates this absolute path from the document root, so it matches
                // only a CheckMethod directly under JscwValidCheck under the root element
                // QingBiaoConfig. The method name always comes from the main configuration,
                // because MathCheckData.xml is consulted only for the MathCheckData attribute.
                return GetNodeValue("/QingBiaoConfig/JscwValidCheck/CheckMethod", "MathCheckMothed");
            }
        }
        /// <summary>
        /// 获取校验数据最小值
        /// </summary>
        public decimal MathCheckData
        {
            get
            {
                // The text may come from MathCheckData.xml rather than the main configuration (see
                // GetNodeValue). decimal.Parse uses the current culture and throws FormatException
                // when the value is empty, which is what GetNodeValue returns when the node is
                // missing.
                return decimal.Parse(GetNodeValue("/QingBiaoConfig/JscwValidCheck/CheckMethod", "MathCheckData"));
            }
        }

        /// <summary>
        /// 获取通用值
        /// </summary>
        /// <param name="key">Key值</param>
        /// <returns></returns>
        public string GetCommonValue(string key, string ConfigIndex = "")
        {
            // The cache key is the key and index joined as text. GetCommonValue2 and GetNodeValue
            // write into the same dictionary, so whichever method first stores a key fixes its
            // value for this instance until Init runs again.
            if (hashvalue.ContainsKey(key + ConfigIndex))
                return hashvalue[key + ConfigIndex];
            else
            {
                // Init also replaces hashvalue with an empty dictionary. The current key was just
                // found missing, so nothing is lost for it, but any entries GetNodeValue stored
                // before this first load are dropped.
                if (xmlDoc == null)
                {
                    Init();
                }
                string val = "";
                // The descendant axis searches the whole tree under the root element, and
                // SelectSingleNode returns the first match in document order, so an element name
                // repeated in two sections resolves to the earlier one.
                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("descendant::" + key);
                if (string.IsNullOrEmpty(ConfigIndex))
                {
                    // Only an existing element whose IsDo attribute is present and not "1" yields
                    // "0"; a null node, a missing IsDo or IsDo="1" all yield "1".
                    if (node != null && node.Attributes["IsDo"] != null && node.Attributes["IsDo"].Value != "1")
                        val = "0";
                    else
                        val = "1";
                }
                else
                {
                    // An attribute that is present but empty is treated the same as an absent one
                    // and gives "".
                    if (node != null && node.Attributes["Query" + ConfigIndex] != null && node.Attributes["Query" + ConfigIndex].Value != "")
                        val = node.Attributes["Query" + ConfigIndex].Value;
                    else
                        val = "";
                    // Rewrites into forms Access accepts: "xh != ''" becomes "xh <> ''", and
                    // "charindex('.',xh)" becomes "instr(xh,'.')". Only that exact spelling with
                    // xh is replaced; other charindex calls pass through unchanged.
                    if (IsAccess)
                    {
                        //替换关键字
                        val = val.Replace("!=", "<>");
                        val = val.Replace("charindex('.',xh)", "instr(xh,'.')");
                    }
                }
                // Stores the final text, after any Access rewrite, so later calls with the same
                // key and index skip both the XML lookup and the rewrite.
                hashvalue.Add(key + ConfigIndex, val);

                return val;
            }
        }
        /// <summary>
        /// 获取通用值
        /// </summary>
        /// <param name="key">Key值</param>
        /// <returns></returns>
        public string GetCommonValue2(string key, string ConfigIndex = "")
        {
            // Shares hashvalue and its key scheme with GetCommonValue. If GetCommonValue cached
            // this key first, that value is returned here, and a missing element then reads as "1"
            // rather than "0".
            if (hashvalue.ContainsKey(key + ConfigIndex))
                return hashvalue[key + ConfigIndex];
            else
            {
                if (xmlDoc == null)
                {
                    Init();
                }
                string val = "";
                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("descendant::" + key);
                if (string.IsNullOrEmpty(ConfigIndex))
                {
                    // This is the only difference from GetCommonValue: a missing element means
                    // off. Example: with no JscwDXGC1 element, GetCommonValue2 gives "0" where
                    // GetCommonValue would give "1".
                    if (node == null)
                    {
                        val = "0";
                    }
                    else
                    {
                        if (node.Attributes["IsDo"] != null && node.Attributes["IsDo"].Value != "1")
                            val = "0";
                        else
                            val = "1";
                    }
                }
                else
                {
                    // Indexed lookups behave exactly as in GetCommonValue, including the
                    // empty-attribute rule and the Access rewrites.
                    if (node != null && node.Attributes["Query" + ConfigIndex] != null && node.Attributes["Query" + ConfigIndex].Value != "")
                        val = node.Attributes["Query" + ConfigIndex].Value;
                    else
                        val = "";
                    if (IsAccess)
                    {
                        //替换关键字
                        val = val.Replace("!=", "<>");
                        val = val.Replace("charindex('.',xh)", "instr(xh,'.')");
                    }
                }
                hashvalue.Add(key + ConfigIndex, val);
                return val;
            }
        }
        #endregion

        #region 获取节点特殊值
        /// <summary>
        /// 获取节点值AttribName
        /// </summary>
        /// <param name="key">Key值</param>
        /// <returns></returns>
        public string GetNodeValue(string key, string AttribName)
        {
            // Unlike the other lookups, key here is an XPath expression and AttribName names the
            // attribute to read. Results go into the shared dictionary under key joined with
            // AttribName.
            string val = "";
            if (hashvalue.ContainsKey(key + AttribName))
                return hashvalue[key + AttribName];
            else
            {
                // Only the MathCheckData attribute can come from an external MathCheckData.xml. If
                // that file is absent from the chosen folder, control falls through to the main
                // configuration below.
                if (AttribName == "MathCheckData")
                {
                    if (HttpContext.Current != null)
                    {
                        // In a web request the file is looked for in the application's bin
                        // directory.
                        string DLLPath = HttpRuntime.BinDirectory;
                        if (File.Exists(DLLPath + "MathCheckData.xml"))
                        {
                            XmlDocument dataDoc = new XmlDocument();
                            // With XmlResolver set to null the loader does not fetch external DTDs
                            // or entities referenced by the file.
                            dataDoc.XmlResolver = null;
                            dataDoc.Load(DLLPath + "MathCheckData.xml");
                            // key is applied as an XPath to this separate document, so
                            // MathCheckData.xml must mirror the
                            // /QingBiaoConfig/JscwValidCheck/CheckMethod path. A missing node
                            // leaves val empty, and that empty value is cached and returned.
                            XmlNode node = dataDoc.SelectSingleNode(key);
                            if (node != null)
                                val = node.Attributes[AttribName].Value;
                            hashvalue.Add(key + AttribName, val);
                            return val;
                        }
                    }
                    else
                    {
                        // Outside a web request the process's current directory is used, joined
                        // with a backslash, not the folder of this assembly that Init uses.
                        string path = Environment.CurrentDirectory;
                        if (File.Exists(path + @"\MathCheckData.xml"))
                        {
                            XmlDocument dataDoc = new XmlDocument();
                            dataDoc.XmlResolver = null;
                            dataDoc.Load(path + @"\MathCheckData.xml");
                            XmlNode Wnode = dataDoc.SelectSingleNode(key);
                            if (Wnode != null)
                                val = Wnode.Attributes[AttribName].Value;
                            hashvalue.Add(key + AttribName, val);
                            return val;
                        }
                    }
                }

                // Reached for every attribute other than MathCheckData, and for MathCheckData when
                // the external file does not exist.
                if (xmlDoc == null)
                {
                    Init();
                }
                // With an absolute path, SelectSingleNode from DocumentElement still evaluates
                // from the document root. A missing node leaves val as "", which is cached like
                // any other value.
                XmlNode node2 = xmlDoc.DocumentElement.SelectSingleNode(key);
                if (node2 != null)
                    val = node2.Attributes[AttribName].Value;

                hashvalue.Add(key + AttribName, val);

                return val;
            }
        }
        #endregion

        #region 初始化
        /// <summary>
        /// 初始化配置文件
        /// </summary>
        public void Init()
        {
            // Called lazily by the lookups whenever xmlDoc is null; calling it directly reloads
            // the XML and clears every cached value.
            xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            string VAL = "";
            // Replacing the dictionary discards all cached flags and query strings, so they stay
            // consistent with the newly loaded document.
            hashvalue = new Dictionary<string, string>();
            string str = string.Empty;

            // Web requests look for the external assembly in the site's bin folder. Otherwise it
            // is looked for next to the assembly containing this class, and then at sDllPath.
            if (HttpContext.Current != null)
                str = HttpContext.Current.Server.MapPath("~/bin") + "/QDPDFWriterDlg.dll";
            else
            {
                string dir = this.GetType().Assembly.Location;
                dir = System.IO.Path.GetDirectoryName(dir);
                str = System.IO.Path.Combine(dir, "QDPDFWriterDlg.dll");
                // sDllPath is empty unless the three-argument constructor supplied it. In that
                // case File.Exists below fails and the embedded resource is used.
                if (!File.Exists(str))
                    str = sDllPath;
            }

            if (File.Exists(str))
            {
                // The external assembly is loaded to read its QDPDFWriterDlg.Properties.Resources
                // table, which supplies the XML text.
                Assembly dd = Assembly.LoadFile(str);
                ResourceManager _rm = new ResourceManager("QDPDFWriterDlg.Properties.Resources", dd);
                // Lookup order: "QingBiaoConfig_" + DQInfo first, then the plain "QingBiaoConfig"
                // entry when the region-specific one is null or empty.
                VAL = _rm.GetString("QingBiaoConfig_" + DQInfo);
                if (string.IsNullOrEmpty(VAL))
                {
                    VAL = _rm.GetString("QingBiaoConfig");
                }
            }

            // Falls back to the XML compiled into this assembly when the external file is missing
            // or both of its entries are empty, so a document is still loaded.
            if (string.IsNullOrEmpty(VAL))
                VAL = Alvorio.PingBiao.QingBiao.Properties.Resources.QingBiaoConfig;
            // LoadXml parses the chosen text; malformed XML raises XmlException here, during the
            // first lookup that needed the document.
            xmlDoc.LoadXml(VAL);
        }
        #endregion

        #region 字段
        /// <summary>
        ///DLL文件地址
        /// </summary>
        protected string sDllPath = string.Empty;
        /// <summary>
        /// xml配置文件
        /// </summary>
        private XmlDocument xmlDoc = null;
        /// <summary>
        /// Hash值
        /// </summary>
        private Dictionary<string, string> hashvalue = new Dictionary<string, string>();
        #endregion
    }
}
