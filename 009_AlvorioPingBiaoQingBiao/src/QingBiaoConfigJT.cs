/*
 * Reads on/off switches and query strings for bill-checking rules from an XML configuration, and
 * exposes them as properties and methods. The XML is loaded lazily on first use. Init takes the
 * XML text from string resources in a QDPDFWriterDlg.dll, found in the web app's bin folder,
 * beside this assembly, or at a path the caller supplies. It tries a DQInfo-suffixed resource name
 * first, then the plain name, then this assembly's own QingBiaoConfig resource. Each bool property
 * is true when GetCommonValue returns "1" for its element name; the ...Config(string) methods pass
 * an index to read a Query attribute, and the MathCheck properties use GetNodeValue with a fixed
 * XPath. Both lookups share one dictionary cache, so each answer is computed once per instance
 * until Init runs again.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml;
using System.IO;
using System.Resources;
using System.Xml.Serialization;
using System.Reflection;

namespace Alvorio.PingBiao.QingBiao
{
    /// <summary>
    /// Each instance holds its own parsed XML and cache, and nothing is static, so instances with
    /// different DQInfo or IsAccess values read and cache independently.
    /// </summary>
    public class QingBiaoConfigJT
    {
        /// <summary>
        /// When true, query strings returned by GetCommonValue with a non-empty index are rewritten
        /// to Access SQL forms before they are cached. Only the constructor sets it.
        /// </summary>
        private bool IsAccess = false;
        /// <summary>
        /// Joined after an underscore to the first resource name Init tries, e.g. "A1" gives
        /// "QingBiaoConfigJT_A1". An empty value gives "QingBiaoConfigJT_", which is tried like any
        /// other name before the plain one.
        /// </summary>
        private string DQInfo = "";
        /// <summary>
        /// Leaves sDllPath empty, so outside a web request Init can only use a QDPDFWriterDlg.dll
        /// placed beside this assembly before falling back to the built-in XML.
        /// </summary>
        public QingBiaoConfigJT(bool IsAccess, string DQInfo) 
        {
            this.IsAccess = IsAccess;
            this.DQInfo = DQInfo;
        }


        /// <summary>
        /// Fallback location of the resource DLL. Init uses it only when there is no HttpContext
        /// and no QDPDFWriterDlg.dll sits beside this assembly. File.Exists returns false for an
        /// empty string, so leaving this unset skips straight to the built-in XML.
        /// </summary>
        protected string sDllPath = string.Empty;
        /// <summary>
        /// Runs the two-argument constructor first to set IsAccess and DQInfo, then records the
        /// explicit DLL path.
        /// </summary>
        public QingBiaoConfigJT(string dllPath, bool IsAccess, string DQInfo)
            : this(IsAccess, DQInfo)
        {
            this.sDllPath = dllPath;
        }
       
        #region 清单级校验器
        //清单合法性校验器
        public bool QingDanValidCheck
        {
            get
            {
                // A missing element or a missing IsDo attribute makes GetCommonValue return "1".
                // So this switch, like every other switch here, counts as enabled unless the XML
                // sets IsDo to something other than "1".
                return this.GetCommonValue("QingDanValidCheck") == "1";
            }
        }
        //清单:缺清单行
        public bool QueQingDan
        {
            get
            {
                // The getter calls GetCommonValue on every read, but only the first read for a key
                // touches the XML; later reads come from the cache.
                return this.GetCommonValue("QueQingDan") == "1";
            }
        }
        //清单:多清单行
        public bool DuoQingDan
        {
            get
            {
                return this.GetCommonValue("DuoQingDan") == "1";
            }
        }
        //清单:名称为空
        public bool QingDanMcError
        {
            get
            {
                return this.GetCommonValue("QingDanMcError") == "1";
            }
        }
        //清单:项目特征为空
        public bool QingDanXMTZError
        {
            get
            {
                return this.GetCommonValue("QingDanXMTZError") == "1";
            }
        }
        //清单:单位为空
        public bool QingDanDwError
        {
            get
            {
                return this.GetCommonValue("QingDanDwError") == "1";
            }
        }
        //清单:数量为空
        public bool QingDanSlError
        {
            get
            {
                return this.GetCommonValue("QingDanSlError") == "1";
            }
        }
        //清单:类编码含空格或&
        public bool QingDanCFError
        {
            get
            {
                return this.GetCommonValue("QingDanCFError") == "1";
            }
        }
        #endregion

        #region 措施项目1级校验器
        //措施项目1合法性校验
        public bool Csxm1ValidCheck
        {
            get
            {
                // XPath matches element names case-sensitively, so the XML must spell
                // Csxm1ValidCheck exactly as written here.
                return this.GetCommonValue("Csxm1ValidCheck") == "1";
            }
        }
        //措施项目1:缺措施项目
        public bool QueCsxm1
        {
            get
            {
                return this.GetCommonValue("QueCsxm1")=="1";
            }
        }
        //措施项目1:名称为空
        public bool Csxm1MCError
        {
            get
            {
                return this.GetCommonValue("Csxm1MCError") == "1";
            }
        }
        //措施项目1:类编码含空格或&
        public bool Csxm1CFError
        {
            get
            {
                return this.GetCommonValue("Csxm1CFError") == "1";
            }
        }
        #endregion

        #region 措施项目2级校验器
        //措施项目2合法性校验
        public bool Csxm2ValidCheck
        {
            get
            {
                return this.GetCommonValue("Csxm2ValidCheck") == "1";
            }
        }
        //措施项目2:缺措施项目
        public bool QueCsxm2
        {
            get
            {
                return this.GetCommonValue("QueCsxm2") == "1";
            }
        }
        //措施项目2:名称为空
        public bool Csxm2MCError
        {
            get
            {
                return this.GetCommonValue("Csxm2MCError") == "1";
            }
        }
        //措施项目2:类编码含空格或&
        public bool Csxm2CFError
        {
            get
            {
                return this.GetCommonValue("Csxm2CFError") == "1";
            }
        }
        #endregion

        #region 其他项目校验器
        //其他项目合法性校验
        public bool QtxmValidCheck
        {
            get
            {
                // This group switch is not linked to the detail switches below it in this class;
                // each one is read from its own element.
                return this.GetCommonValue("QtxmValidCheck") == "1";
            }
        }
        //其他项目:暂列金额不等于合计
        public bool QtxmZLJEError
        {
            get
            {
                // The flag and the query for this check share one element. The flag is cached
                // under "QtxmZLJEError" and the query under "QtxmZLJEError" plus its index, so
                // both can be read from one instance.
                return this.GetCommonValue("QtxmZLJEError") == "1";
            }
        }
        //其他项目:暂估材料费不等于暂估价材料合计
        public bool QtxmZYGCZGJError
        {
            get
            {
                return this.GetCommonValue("QtxmZYGCZGJError") == "1";
            }
        }
        #endregion

        #region "暂列金额行"检验器
        //暂列金额合法性校验
        public bool ZljeValidCheck
        {
            get
            {
                // IsDo is compared as an exact string. "1" enables the switch, while "0", "true"
                // or " 1" all disable it.
                return this.GetCommonValue("ZljeValidCheck") == "1";
            }
        }
        //暂列金额:漏项
        public bool ZljeQXError
        {
            get
            {
                return this.GetCommonValue("ZljeQXError") == "1";
            }
        }
        //暂列金额:多项
        public bool ZljeDXError
        {
            get
            {
                return this.GetCommonValue("ZljeDXError") == "1";
            }
        }
        //暂列金额:名称为空
        public bool ZljeMcError
        {
            get
            {
                return this.GetCommonValue("ZljeMcError") == "1";
            }
        }
        //暂列金额:单位为空
        public bool ZljeDWError
        {
            get
            {
                return this.GetCommonValue("ZljeDWError") == "1";
            }
        }
        //暂列金额:金额为空
        public bool ZljeJEError
        {
            get
            {
                return this.GetCommonValue("ZljeJEError") == "1";
            }
        }
        //暂列金额:类编码含空格或&或.
        public bool ZljeCFError
        {
            get
            {
                return this.GetCommonValue("ZljeCFError") == "1";
            }
        }
        #endregion

        #region "暂估材料行"检验器
        //暂估材料合法性校验
        public bool ZgclValidCheck
        {
            get
            {
                // An empty IsDo="" also turns this off, because "" differs from "1".
                return this.GetCommonValue("ZgclValidCheck") == "1";
            }
        }
        //暂估材料:缺项
        public bool ZgclQueXiang
        {
            get
            {
                return this.GetCommonValue("ZgclQueXiang") == "1";
            }
        }
        //暂估材料:多项
        public bool ZgclDuoXiang
        {
            get
            {
                return this.GetCommonValue("ZgclDuoXiang") == "1";
            }
        }
        //暂估材料:名称为空
        public bool ZgclMcError
        {
            get
            {
                return this.GetCommonValue("ZgclMcError") == "1";
            }
        }
        //暂估材料:规格型号为空
        public bool ZgclGEXHError
        {
            get
            {
                return this.GetCommonValue("ZgclGEXHError") == "1";
            }
        }
        //暂估材料:单位为空
        public bool ZgclDWError
        {
            get
            {
                return this.GetCommonValue("ZgclDWError") == "1";
            }
        }
        //暂估材料:单价为空
        public bool ZgclDJError
        {
            get
            {
                return this.GetCommonValue("ZgclDJError") == "1";
            }
        }
        //暂估材料:类编码含空格或&
        public bool ZgclCFError
        {
            get
            {
                return this.GetCommonValue("ZgclCFError") == "1";
            }
        }
        #endregion

        #region "暂估专业工程行"检验器
        //暂估专业工程合法性校验
        public bool ZygczgjValidCheck
        {
            get
            {
                return this.GetCommonValue("ZygczgjValidCheck") == "1";
            }
        }
        //暂估专业工程:缺项
        public bool ZygczgjQueXiang
        {
            get
            {
                return this.GetCommonValue("ZygczgjQueXiang") == "1";
            }
        }
        //暂估专业工程:多项
        public bool ZygczgjDuoXiang
        {
            get
            {
                return this.GetCommonValue("ZygczgjDuoXiang") == "1";
            }
        }
        //暂估专业工程:名称为空
        public bool ZygczgjMCError
        {
            get
            {
                return this.GetCommonValue("ZygczgjMCError") == "1";
            }
        }
        //暂估专业工程:工程内容为空
        public bool ZygczgjGCMRError
        {
            get
            {
                return this.GetCommonValue("ZygczgjGCMRError") == "1";
            }
        }
        //暂估专业工程:金额为空
        public bool ZygczgjJEError
        {
            get
            {
                return this.GetCommonValue("ZygczgjJEError") == "1";
            }
        }
        //暂估专业工程:类编码含空格或&
        public bool ZygczgjCFError
        {
            get
            {
                return this.GetCommonValue("ZygczgjCFError") == "1";
            }
        }
        #endregion


        #region 分部分项工程检验器
        //分部分项工程合法性校验
        public bool JrgValidCheck
        {
            get
            {
                // Once a value is cached it is fixed. A different XML takes effect for this
                // instance only after Init is called again.
                return this.GetCommonValue("JrgValidCheck") == "1";
            }
        }
        //分部分项工程:缺项
        public bool JrgQueXiang
        {
            get
            {
                return this.GetCommonValue("JrgQueXiang") == "1";
            }
        }
        //分部分项工程:多项
        public bool JrgDuoXiang
        {
            get
            {
                return this.GetCommonValue("JrgDuoXiang") == "1";
            }
        }
        //分部分项工程:名称为空
        public bool JrgMcError
        {
            get
            {
                return this.GetCommonValue("JrgMcError") == "1";
            }
        }
        //分部分项工程:算量为空
        public bool JrgSLError
        {
            get
            {
                return this.GetCommonValue("JrgSLError") == "1";
            }
        }
        //分部分项工程:类编码含空格或&
        public bool JrgCFError
        {
            get
            {
                return this.GetCommonValue("JrgCFError") == "1";
            }
        }
        #endregion

        #region 措施项目_技术措施项目检验器
        //技术措施项目合法性校验
        public bool JgclValidCheck
        {
            get
            {
                // When several elements share a name, the descendant search returns the first in
                // document order. A name reused in another section therefore resolves to whichever
                // appears earlier.
                return this.GetCommonValue("JgclValidCheck") == "1";
            }
        }
        //技术措施项目:缺项
        public bool JgclQueXiang
        {
            get
            {
                return this.GetCommonValue("JgclQueXiang") == "1";
            }
        }
        //技术措施项目:多项
        public bool JgclDuoXiang
        {
            get
            {
                return this.GetCommonValue("JgclDuoXiang") == "1";
            }
        }
        //技术措施项目:名称为空
        public bool JgclMcError
        {
            get
            {
                return this.GetCommonValue("JgclMcError") == "1";
            }
        }
        //技术措施项目:规格型号为空
        public bool JgclGGXHError
        {
            get
            {
                return this.GetCommonValue("JgclGGXHError") == "1";
            }
        }
        //技术措施项目:单位为空
        public bool JgclDWError
        {
            get
            {
                return this.GetCommonValue("JgclDWError") == "1";
            }
        }
        //技术措施项目:单价为空
        public bool JgclDJError
        {
            get
            {
                return this.GetCommonValue("JgclDJError") == "1";
            }
        }
        //技术措施项目:类编码含空格或&
        public bool JgclCFError
        {
            get
            {
                return this.GetCommonValue("JgclCFError") == "1";
            }
        }

        #endregion

        #region 去除负代码检验
        /// <summary>
        /// Switch read from the QuFeiCheck element in the same way as the others; it is true when
        /// that element is absent.
        /// </summary>
        public bool QuFeiCheck
        {
            get
            {
                return this.GetCommonValue("QuFeiCheck") == "1";
            }
        }
        #endregion

        #region "计算逻辑"校验器
        public bool JscwValidCheck
        {
            get
            {
                // The MathCheck properties read a CheckMethod child under a JscwValidCheck element
                // by absolute path, while this switch reads the first JscwValidCheck found by the
                // descendant search. The two lookups are cached under different keys.
                return this.GetCommonValue("JscwValidCheck") == "1";
            }
        }

        //项目清单合计不等于其它项目合计
        public bool JscwXMQDHJError
        {
            get
            {
                return this.GetCommonValue("JscwXMQDHJError") == "1";
            }
        }
        //措施项目清单计价合计不等于步骤6
        public bool JscwCSXMQDJJHJError
        {
            get
            {
                return this.GetCommonValue("JscwCSXMQDJJHJError") == "1";
            }
        }
        //其它项目合计不等于步骤4
        public bool JscwQTXMHJError
        {
            get
            {
                return this.GetCommonValue("JscwQTXMHJError") == "1";
            }
        }
        //分部分项工程人工费不等于材料表里的人工费
        public bool JscwJRGRGError
        {
            get
            {
                return this.GetCommonValue("JscwJRGRGError") == "1";
            }
        }
        //分部分项工程材料费不等于材料表里的材料费
        public bool JscwJRGCLError
        {
            get
            {
                return this.GetCommonValue("JscwJRGCLError") == "1";
            }
        }
        //分部分项工程机械费不等于材料表里的机械费
        public bool JscwJRGJXError
        {
            get
            {
                return this.GetCommonValue("JscwJRGJXError") == "1";
            }
        }
        //分部分项工程项目费用中资金不等于材料表里的资金
        public bool JscwJRGXMFYZJError
        {
            get
            {
                return this.GetCommonValue("JscwJRGXMFYZJError") == "1";
            }
        }
        //分部分项与措施项目清单计价表中不含脚注性文字
        public bool JscwZCBFUFXMQDJJBError
        {
            get
            {
                return this.GetCommonValue("JscwZCBFUFXMQDJJBError") == "1";
            }
        }
        //清单暂估价不等于暂估价材料表里的暂估价
        public bool JscwQdzgjError
        {
            get
            {
                return this.GetCommonValue("JscwQdzgjError") == "1";
            }
        }
        //措施项目清单暂估价不等于暂估价材料表里的暂估价
        public bool JscwCszgjError
        {
            get
            {
                return this.GetCommonValue("JscwCszgjError") == "1";
            }
        }
        //单位工程暂估价与清单暂估价
        public bool JscwDwgczj
        {
            get
            {
                // JscwDwgczj also has a query form, JscwDwgczjConfig. This flag only reports
                // whether the check is switched on.
                return this.GetCommonValue("JscwDwgczj") == "1";
            }
        }
        //清单项中暂估价不参与取费
        public bool JscwQDZJ
        {
            get
            {
                return this.GetCommonValue("JscwQDZJ") == "1";
            }
        }
        //措施项目清单暂估价不参与取费
        public bool JscwCSXM1JE
        {
            get
            {
                return this.GetCommonValue("JscwCSXM1JE") == "1";
            }
        }
        //其它项目合计的暂估价不参与取费
        public bool JscwCSXM2HJ
        {
            get
            {
                return this.GetCommonValue("JscwCSXM2HJ") == "1";
            }
        }
        //分部分项工程合计承包人自主分包工程超出二级风险费用
        public bool JscwJRGXMHJ
        {
            get
            {
                return this.GetCommonValue("JscwJRGXMHJ") == "1";
            }
        }
        //暂估价材料合计承包人自主分包工程超出二级风险费用
        public bool JscwZGJCLHJ
        {
            get
            {
                return this.GetCommonValue("JscwZGJCLHJ") == "1";
            }
        }
        //甲供材料合计承包人自主分包工程超出二级风险费用
        public bool JscwJGCLHJ
        {
            get
            {
                return this.GetCommonValue("JscwJGCLHJ") == "1";
            }
        }
        //清单暂估价合计大于单位工程暂估价合计
        public bool JscwQDZHDJ
        {
            get
            {
                return this.GetCommonValue("JscwQDZHDJ") == "1";
            }
        }
        //措施项目清单暂估价合计大于单位工程暂估价合计
        public bool JscwCSXMZHDJ
        {
            get
            {
                return this.GetCommonValue("JscwCSXMZHDJ") == "1";
            }
        }
        //工程总造价和（甲）单位工程造价不一致，请检查!
        public bool JscwGCZZJ
        {
            get
            {
                // Reads IsDo from the first JscwGCZZJ element; JscwGCZZJConfig reads a Query
                // attribute from the same element.
                return this.GetCommonValue("JscwGCZZJ") == "1";
            }
        }
        #endregion

        #region 	"清单表"编辑框校验器
        //"清单表"编辑框校验器
        public bool QingDanBJYZ
        {
            get
            {
                // Same IsDo rule as the other switches, so an absent QingDanBJYZ element leaves it
                // true.
                return this.GetCommonValue("QingDanBJYZ") == "1";
            }
        }

        #endregion

        /// <summary>
        /// Returns the text of the attribute "Query" plus ConfigIndex on the first QtxmZLJEError
        /// element, e.g. ConfigIndex "2" reads Query2. A missing element, a missing attribute or an
        /// empty value all give "". When IsAccess is set, the text comes back already converted to
        /// Access syntax.
        /// </summary>
        public string QtxmZLJEErrorConfig(string ConfigIndex)
        {
            return this.GetCommonValue("QtxmZLJEError", ConfigIndex);
        }

        /// <summary>
        /// Same lookup as QtxmZLJEErrorConfig, against the QtxmZYGCZGJError element.
        /// </summary>
        public string QtxmZYGCZGJErrorConfig(string ConfigIndex)
        {
            return this.GetCommonValue("QtxmZYGCZGJError", ConfigIndex);
        }


        /// <summary>
        /// An empty ConfigIndex sends GetCommonValue down the switch branch, so this and the other
        /// ...Config methods would then return "1" or "0" instead of a query.
        /// </summary>
        public string JscwXMQDHJErrorConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwXMQDHJError", ConfigIndex);
        }

        /// <summary>
        /// Reads the indexed Query attribute of JscwCSXMQDJJHJError. Each distinct index is cached
        /// separately.
        /// </summary>
        public string JscwCSXMQDJJHJErrorConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwCSXMQDJJHJError", ConfigIndex);
        }

        public string JscwQTXMHJErrorConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwQTXMHJError", ConfigIndex);
        }

        public string JscwJRGRGErrorConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwJRGRGError", ConfigIndex);
        }

        public string JscwJRGCLErrorConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwJRGCLError", ConfigIndex);
        }

        public string JscwJRGJXErrorConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwJRGJXError", ConfigIndex);
        }

        public string JscwJRGXMFYZJErrorConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwJRGXMFYZJError", ConfigIndex);
        }

        public string JscwZCBFUFXMQDJJBErrorConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwZCBFUFXMQDJJBError", ConfigIndex);
        }

        /// <summary>
        /// Reads the indexed Query attribute of JscwDwgczj; the cache key is "JscwDwgczj" plus the
        /// index.
        /// </summary>
        public string JscwDwgczjConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwDwgczj", ConfigIndex);
        }

        public string JscwGCZZJConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwGCZZJ", ConfigIndex);
        }

        public string JscwCSXM1JEConfig(string ConfigIndex)
        {
            return this.GetCommonValue("JscwCSXM1JE", ConfigIndex);
        }
       
        #region 总价
        /// <summary>
        /// Returns the MathCheckMothed attribute of CheckMethod, or "" when that element is absent.
        /// The path starts with "/", so XPath evaluates it from the document root even though the
        /// query is issued on the document element.
        /// </summary>
        public string MathCheckMothed
        {
            get
            {
                return this.GetNodeValue("/QingBiaoConfig/JscwValidCheck/CheckMethod", "MathCheckMothed");
            }
        }
        /// <summary>
        /// decimal.Parse uses the current culture, so MathCheckData must hold a number in that
        /// culture's format. An empty result, such as when CheckMethod is absent, makes it throw
        /// FormatException. Only the string is cached, so the parse runs on every read.
        /// </summary>
        public decimal MathCheckData
        {
            get
            {
                return decimal.Parse(this.GetNodeValue("/QingBiaoConfig/JscwValidCheck/CheckMethod", "MathCheckData"));
            }
        }
        #endregion

        /// <summary>
        /// Parsed configuration, created by Init and read by both lookup methods.
        /// </summary>
        private XmlDocument xmlDoc = null;
        /// <summary>
        /// Cache shared by GetCommonValue and GetNodeValue. Keys are the two arguments joined with
        /// no separator, e.g. "QtxmZLJEError" + "1" gives "QtxmZLJEError1". It is null until Init
        /// runs, and Init replaces it with an empty dictionary, dropping every cached answer.
        /// </summary>
        private Dictionary<string, string> hashvalue = null;

        /// <summary>
        /// Answers a switch when ConfigIndex is empty and a query string otherwise. The result is
        /// computed once and later calls are served from hashvalue.
        /// </summary>
        public string GetCommonValue(string key, string ConfigIndex = "")
        {
            // The first call on a new instance triggers Init, which creates both the document and
            // the cache.
            if (hashvalue == null)
                this.Init();
            if (hashvalue.ContainsKey(key + ConfigIndex)) return hashvalue[key + ConfigIndex];
            else
            {
                if (xmlDoc == null)
                {
                    this.Init();
                }
                string value = "";
                // descendant:: matches an element with this name at any depth below the root, and
                // the first match in document order wins. The key is inserted into the XPath text,
                // so it must be a valid element name.
                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("descendant::" + key);
                // An empty index selects switch mode; a non-empty one selects query mode.
                if (string.IsNullOrEmpty(ConfigIndex))
                {
                    // The result is "0" only when the element exists, carries IsDo, and IsDo is
                    // not exactly "1". <X IsDo="0"/> gives "0"; <X IsDo="1"/>, <X/> and no X
                    // element at all each give "1".
                    if (node != null && node.Attributes["IsDo"] != null && node.Attributes["IsDo"].Value != "1")
                        value = "0";
                    else
                        value = "1";
                }
                else
                {
                    // Reads the attribute "Query" plus the index, e.g. ConfigIndex "3" reads
                    // Query3.
                    if (node != null && node.Attributes["Query" + ConfigIndex] != null && node.Attributes["Query" + ConfigIndex].Value != "")
                        value = node.Attributes["Query" + ConfigIndex].Value;
                    else
                        value = "";
                    // Converts SQL Server style text for Access: "!=" becomes "<>" and
                    // charindex('.',xh) becomes instr(xh,'.'). So "a!=0 and charindex('.',xh)>0"
                    // becomes "a<>0 and instr(xh,'.')>0". Only these exact substrings change.
                    if (this.IsAccess)
                    {
                        value = value.Replace("!=", "<>");
                        value = value.Replace("charindex('.',xh)", "instr(xh,'.')");
                    }
                }
                // The converted text is what gets stored, so a cached query already reflects this
                // instance's IsAccess setting. The key was checked just above, so Add meets no
                // existing entry.
                hashvalue.Add(key + ConfigIndex, value);
                return value;
            }
        }

        /// <summary>
        /// Reads one attribute from the element at a caller-given XPath. The result is cached under
        /// path plus attribute name in the same dictionary GetCommonValue uses.
        /// </summary>
        public string GetNodeValue(string key, string AttribName)
        {
            if (hashvalue == null)
                this.Init();
            if (hashvalue.ContainsKey(key + AttribName)) return hashvalue[key + AttribName];
            else
            {
                if (xmlDoc == null)
                {
                    this.Init();
                }
                string value = "";
                // Unlike GetCommonValue, the key here is used as a whole XPath expression, not as
                // an element name.
                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode(key);
                // An absent element yields "", and that empty result is cached as well. A found
                // element is expected to carry AttribName.
                if (node != null)
                    value = node.Attributes[AttribName].Value;
                hashvalue.Add(key + AttribName, value);
                return value;
            }
        }

        /// <summary>
        /// Builds the document and a fresh cache, then picks the XML text in order of precedence:
        /// the DQInfo-specific resource in QDPDFWriterDlg.dll, then the plain QingBiaoConfigJT
        /// resource there, then this assembly's QingBiaoConfig resource. Calling it again reloads
        /// the XML and discards all cached answers.
        /// </summary>
        public void Init()
        {
            xmlDoc = new XmlDocument();
            // With no resolver, LoadXml does not fetch external DTDs or entities that the XML
            // refers to.
            xmlDoc.XmlResolver = null;
            string configxml = "";
            // Replacing the dictionary here is what clears cached answers when Init runs again.
            hashvalue = new Dictionary<string, string>();
            string sPath = "";
            // Inside an ASP.NET request, the DLL is looked for only in the site's bin folder;
            // sDllPath is not used in this branch.
            if (HttpContext.Current != null)
                sPath = HttpContext.Current.Server.MapPath("~/bin") + "/QDPDFWriterDlg.dll";
            else
            {
                // Outside a request, the code looks first in the folder of the assembly that
                // contains this class.
                string assemblypath = this.GetType().Assembly.Location;
                assemblypath = System.IO.Path.GetDirectoryName(assemblypath);
                sPath = System.IO.Path.Combine(assemblypath, "QDPDFWriterDlg.dll");
                if (!File.Exists(sPath))
                    sPath = sDllPath;
            }
            // If no candidate file exists, configxml stays empty and the built-in resource is
            // used.
            if (File.Exists(sPath))
            {
                // Assembly.LoadFile loads from this exact path. The assembly is used here only as
                // a source of string resources.
                Assembly pingBiaoAssembly = Assembly.LoadFile(sPath);
                ResourceManager rm = new ResourceManager("QDPDFWriterDlg.Properties.Resources", pingBiaoAssembly);
                // GetString returns null when this name is absent from the resource set; the
                // IsNullOrEmpty check treats that like an empty string.
                configxml = rm.GetString("QingBiaoConfigJT_" + DQInfo);
                if (string.IsNullOrEmpty(configxml))
                {
                    configxml = rm.GetString("QingBiaoConfigJT");
                }
            }
            // Final fallback, reached when the DLL is missing or holds neither resource name.
            if (string.IsNullOrEmpty(configxml))
                configxml = Properties.Resources.QingBiaoConfig;
            // LoadXml throws XmlException if the chosen text is not well-formed XML.
            xmlDoc.LoadXml(configxml);
        }
    }
}
