/*
 * Supplies the bid-checking configuration: each boolean property switches one check on or off, and
 * each ...Config method returns a query string, all read from an XML document that Init loads from
 * string resources. Init first looks for QDPDFWriterDlg.dll in the web bin folder, or beside this
 * assembly, or at the constructor's path. It tries a resource named with the DQInfo suffix, then
 * an unsuffixed one, and finally this assembly's own QingBiaoConfig resource. GetCommonValue and
 * GetNodeValue call Init lazily on first use and memoize every answer, found or not, in one
 * dictionary, so repeated reads skip the XML. Calling Init again replaces both the document and
 * the cache.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Data.OracleClient;
using System.Xml;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Reflection;
using System.Web;

namespace Alvorio.PingBiao.QingBiao
{
    /// <summary>
    /// 清标unity中使用的常规逻辑类
    /// </summary>
    public class QingBiaoConfigTL : IQingBiaoCfg
    {
        /// <summary>
        /// When true, query strings returned by GetCommonValue are rewritten into Access syntax
        /// before they are cached.
        /// </summary>
        bool IsAccess = false;
        /// <summary>
        /// Appended to "QingBiaoConfigTL_" to pick a variant resource in the external DLL before
        /// the generic one is tried.
        /// </summary>
        string DQInfo = "";
        /// <summary>
        /// Fallback location of QDPDFWriterDlg.dll. It is used only outside a web request, and only
        /// when the DLL is not beside this assembly. It stays empty with the two-argument
        /// constructor.
        /// </summary>
        protected string sDllPath = string.Empty;
        /// <summary>
        /// Parsed configuration, null until Init runs.
        /// </summary>
        XmlDocument xmlDoc = null;
        /// <summary>
        /// Memo of every looked-up value for both GetCommonValue and GetNodeValue. It is null until
        /// Init runs, and each Init replaces it with a new empty dictionary.
        /// </summary>
        Dictionary<string, string> hashvalue = null;
        /// <summary>
        /// Loads nothing here; the XML is read on the first property or method call that needs a
        /// value.
        /// </summary>
        public QingBiaoConfigTL(bool IsAccess, string DQInfo)
        {
            this.IsAccess = IsAccess;
            this.DQInfo = DQInfo;
        }
        /// <summary>
        /// Adds an explicit DLL path, consulted by Init only on the non-web branch.
        /// </summary>
        public QingBiaoConfigTL(string dllPath, bool IsAccess, string DQInfo)
            : this(IsAccess, DQInfo)
        {
            this.sDllPath = dllPath;
        }
        #region 清单校验
        /// <summary>
        /// 清单校验
        /// </summary>
        public bool QingDanValidCheck
        {
            get
            {
                // Like every flag getter here, this is true when GetCommonValue yields "1". That
                // happens for an element named QingDanValidCheck at any depth with IsDo="1", with
                // no IsDo attribute, or with no such element at all. Only an IsDo holding any
                // other value turns it off.
                return GetCommonValue("QingDanValidCheck") == "1";
            }
        }
        /// <summary>
        /// 缺项
        /// </summary>
        public bool QueQingDan
        {
            get
            {
                return GetCommonValue("QueQingDan")=="1";
            }
        }
        /// <summary>
        /// 多项
        /// </summary>
        public bool DuoQingDan
        {
            get
            {
                return GetCommonValue("DuoQingDan") == "1";
            }
        }
        /// <summary>
        /// 名称错误
        /// </summary>
        public bool QingDanMcError
        {
            get
            {
                return GetCommonValue("QingDanMcError") == "1";
            }
        }
        /// <summary>
        /// 项目特征错误
        /// </summary>
        public bool QingDanXMTZError
        {
            get
            {
                return GetCommonValue("QingDanXMTZError") == "1";
            }
        }
        /// <summary>
        /// 单位错误
        /// </summary>
        public bool QingDanDwError
        {
            get
            {
                return GetCommonValue("QingDanDwError") == "1";
            }
        }
        /// <summary>
        /// 数量错误
        /// </summary>
        public bool QingDanSlError
        {
            get
            {
                return GetCommonValue("QingDanSlError") == "1";
            }
        }
        public bool QingDanCFError
        {
            get
            {
                return GetCommonValue("QingDanCFError") == "1";
            }
        }
#endregion
        #region 措施项目(1)
        /// <summary>
        /// 措施项目(1)
        /// </summary>
        public bool Csxm1ValidCheck
        {
            get
            {
                // The module switch and its item flags are separate elements, each looked up on
                // its own, so a switch set off here does not change what QueCsxm1 and the other
                // flags in this group return.
                return GetCommonValue("Csxm1ValidCheck") == "1";
            }
        }

        public bool QueCsxm1
        {
            get
            {
                return GetCommonValue("QueCsxm1") == "1";
            }
        }
        public bool Csxm1MCError
        {
            get
            {
                return GetCommonValue("Csxm1MCError") == "1";
            }
        }
        public bool Csxm1CFError
        {
            get
            {
                return GetCommonValue("Csxm1CFError") == "1";
            }
        }
        #endregion

        #region 措施项目(2)
        /// <summary>
        /// 措施项目(2)
        /// </summary>
        public bool Csxm2ValidCheck
        {
            get
            {
                return GetCommonValue("Csxm2ValidCheck")=="1";
            }
        }

        public bool QueCsxm2
        {
            get
            {
                return GetCommonValue("QueCsxm2") == "1";
            }
        }
        public bool Csxm2MCError
        {
            get
            {
                return GetCommonValue("Csxm2MCError") == "1";
            }
        }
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
        /// 其他项目
        /// </summary>
        public bool QtxmValidCheck
        {
            get
            {
                // The two flags below share their elements with QtxmZLJEErrorConfig and
                // QtxmZYGCZGJErrorConfig, which read QueryN attributes from those same elements.
                return GetCommonValue("QtxmValidCheck") == "1";
            }
        }

        public bool QtxmZLJEError
        {
            get
            {
                return GetCommonValue("QtxmZLJEError") == "1";
            }
        }

        public bool QtxmZYGCZGJError
        {
            get
            {
                return GetCommonValue("QtxmZYGCZGJError") == "1";
            }
        }
        #endregion

        #region 主料甲供材料表
        /// <summary>
        /// 主料甲供材料表
        /// </summary>
        public bool ZljeValidCheck
        {
            get
            {
                return GetCommonValue("ZljeValidCheck") == "1";
            }
        }

        public bool ZljeQXError
        {
            get
            {
                return GetCommonValue("ZljeQXError") == "1";
            }
        }
        public bool ZljeDXError
        {
            get
            {
                return GetCommonValue("ZljeDXError") == "1";
            }
        }
        public bool ZljeMcError
        {
            get
            {
                return GetCommonValue("ZljeMcError") == "1";
            }
        }
        public bool ZljeDWError
        {
            get
            {
                return GetCommonValue("ZljeDWError") == "1";
            }
        }
        public bool ZljeJEError
        {
            get
            {
                return GetCommonValue("ZljeJEError") == "1";
            }
        }
        public bool ZljeCFError
        {
            get
            {
                return GetCommonValue("ZljeCFError") == "1";
            }
        }




        #endregion

        #region 暂估材料表
        /// <summary>
        /// 暂估材料表
        /// </summary>
        public bool ZgclValidCheck
        {
            get
            {
                // Each key string doubles as the element name searched for in the XML. Renaming a
                // property leaves behaviour unchanged, but editing its string breaks the link to
                // its element.
                return GetCommonValue("ZgclValidCheck") == "1";
            }
        }

        public bool ZgclQueXiang
        {
            get
            {
                return GetCommonValue("ZgclQueXiang") == "1";
            }
        }
        public bool ZgclDuoXiang
        {
            get
            {
                return GetCommonValue("ZgclDuoXiang") == "1";
            }
        }
        public bool ZgclMcError
        {
            get
            {
                return GetCommonValue("ZgclMcError") == "1";
            }
        }
        public bool ZgclGEXHError
        {
            get
            {
                return GetCommonValue("ZgclGEXHError") == "1";
            }
        }
        public bool ZgclDWError
        {
            get
            {
                return GetCommonValue("ZgclDWError") == "1";
            }
        }
        public bool ZgclDJError
        {
            get
            {
                return GetCommonValue("ZgclDJError") == "1";
            }
        }
        public bool ZgclCFError
        {
            get
            {
                return GetCommonValue("ZgclCFError") == "1";
            }
        }

        #endregion

        #region 主要工程重估价
        /// <summary>
        /// 主要工程重估价
        /// </summary>
        public bool ZygczgjValidCheck
        {
            get
            {
                return GetCommonValue("ZygczgjValidCheck") == "1";
            }
        }

        public bool ZygczgjQueXiang
        {
            get
            {
                return GetCommonValue("ZygczgjQueXiang") == "1";
            }
        }
        public bool ZygczgjDuoXiang
        {
            get
            {
                return GetCommonValue("ZygczgjDuoXiang") == "1";
            }
        }
        public bool ZygczgjMCError
        {
            get
            {
                return GetCommonValue("ZygczgjMCError") == "1";
            }
        }
        public bool ZygczgjGCMRError
        {
            get
            {
                return GetCommonValue("ZygczgjGCMRError") == "1";
            }
        }
        public bool ZygczgjJEError
        {
            get
            {
                return GetCommonValue("ZygczgjJEError") == "1";
            }
        }
        public bool ZygczgjCFError
        {
            get
            {
                return GetCommonValue("ZygczgjCFError") == "1";
            }
        }


        #endregion

        #region 人工
        /// <summary>
        /// 人工
        /// </summary>
        public bool JrgValidCheck
        {
            get
            {
                return GetCommonValue("JrgValidCheck") == "1";
            }
        }

        public bool JrgQueXiang
        {
            get
            {
                return GetCommonValue("JrgQueXiang") == "1";
            }
        }
        public bool JrgDuoXiang
        {
            get
            {
                return GetCommonValue("JrgDuoXiang") == "1";
            }
        }
        public bool JrgMcError
        {
            get
            {
                return GetCommonValue("JrgMcError") == "1";
            }
        }
        public bool JrgSLError
        {
            get
            {
                return GetCommonValue("JrgSLError") == "1";
            }
        }
        public bool JrgCFError
        {
            get
            {
                return GetCommonValue("JrgCFError") == "1";
            }
        }




        #endregion

        #region 甲供材料
        public bool JgclValidCheck
        {
            get
            {
                return GetCommonValue("JgclValidCheck") == "1";
            }
        }

        public bool JgclQueXiang
        {
            get
            {
                return GetCommonValue("JgclQueXiang") == "1";
            }
        }
        public bool JgclDuoXiang
        {
            get
            {
                return GetCommonValue("JgclDuoXiang") == "1";
            }
        }
        public bool JgclMcError
        {
            get
            {
                return GetCommonValue("JgclMcError") == "1";
            }
        }
        public bool JgclGGXHError
        {
            get
            {
                return GetCommonValue("JgclGGXHError") == "1";
            }
        }
        public bool JgclDWError
        {
            get
            {
                return GetCommonValue("JgclDWError") == "1";
            }
        }
        public bool JgclDJError
        {
            get
            {
                return GetCommonValue("JgclDJError") == "1";
            }
        }
        public bool JgclCFError
        {
            get
            {
                return GetCommonValue("JgclCFError") == "1";
            }
        }




        #endregion
        /// <summary>
        /// Stands outside any region but is read the same way: on unless its element carries an
        /// IsDo other than "1".
        /// </summary>
        public bool QuFeiCheck
        {
            get
            {
                return GetCommonValue("QuFeiCheck") == "1";
            }
        }

        #region 计税程序文件
        /// <summary>
        /// 是否启用核对计税程序文件模块
        /// </summary>
        public bool JscwValidCheck
        {
            get
            {
                // The JscwValidCheck element also holds the CheckMethod child read by
                // MathCheckMothed and MathCheckData. Those two reach it by absolute path rather
                // than by this descendant search.
                return GetCommonValue("JscwValidCheck") == "1";
            }
        }

        /// <summary>
        /// 分部分项工程费
        /// </summary>
        public bool JscwXMQDHJError
        {
            get
            {
                return GetCommonValue("JscwXMQDHJError") == "1";
            }
        }
        /// <summary>
        /// 措施项目清单计价合计
        /// </summary>
        public bool JscwCSXMQDJJHJError
        {
            get
            {
                return GetCommonValue("JscwCSXMQDJJHJError") == "1";
            }
        }
        /// <summary>
        /// 其他项目清单计价合计
        /// </summary>
        public bool JscwQTXMHJError
        {
            get
            {
                return GetCommonValue("JscwQTXMHJError") == "1";
            }
        }
        /// <summary>
        /// The Jscw flags without summaries work the same way, and several of them also have a
        /// ...Config method reading query text from the same element.
        /// </summary>
        public bool JscwJRGRGError
        {
            get
            {
                return GetCommonValue("JscwJRGRGError") == "1";
            }
        }
        public bool JscwJRGCLError
        {
            get
            {
                return GetCommonValue("JscwJRGCLError") == "1";
            }
        }
        public bool JscwJRGJXError
        {
            get
            {
                return GetCommonValue("JscwJRGJXError") == "1";
            }
        }
        public bool JscwJRGXMFYZJError
        {
            get
            {
                return GetCommonValue("JscwJRGXMFYZJError") == "1";
            }
        
        }
        public bool JscwZCBFUFXMQDJJBError
        {
            get
            {
                return GetCommonValue("JscwZCBFUFXMQDJJBError") == "1";
            }

        }

        /// <summary>
        /// 清单暂估价
        /// </summary>
        public bool JscwQdzgjError
        {
            get
            {
                return GetCommonValue("JscwQdzgjError") == "1";
            }
        }
        /// <summary>
        /// 措施项目暂估价
        /// </summary>
        public bool JscwCszgjError
        {
            get
            {
                return GetCommonValue("JscwCszgjError") == "1";
            }
        }
        /// <summary>
        /// 单位工程一般计税法总计
        /// </summary>
        public bool JscwDwgczj
        {
            get
            {
                return GetCommonValue("JscwDwgczj") == "1";
            }
        }
        /// <summary>
        /// 分部分项工程费
        /// </summary>
        public bool JscwQDZJ
        {
            get
            {
                return GetCommonValue("JscwQDZJ") == "1";
            }
        }
        /// <summary>
        /// 措施项目费
        /// </summary>
        public bool JscwCSXM1JE
        {
            get
            {
                return GetCommonValue("JscwCSXM1JE") == "1";
            }
        }
        /// <summary>
        /// 安全文明施工费
        /// </summary>
        public bool JscwCSXM2HJ
        {
            get
            {
                return GetCommonValue("JscwCSXM2HJ") == "1";
            }
        }
        /// <summary>
        /// Only a flag is exposed for this one and the next two; no ...Config method reads their
        /// Query attributes here.
        /// </summary>
        public bool JscwJRGXMHJ
        {
            get
            {
                return GetCommonValue("JscwJRGXMHJ") == "1";
            }
        }
        public bool JscwZGJCLHJ
        {
            get
            {
                return GetCommonValue("JscwZGJCLHJ") == "1";
            }
        }
        public bool JscwJGCLHJ
        {
            get
            {
                return GetCommonValue("JscwJGCLHJ") == "1";
            }
        }
        /// <summary>
        /// 工程造价
        /// </summary>
        public bool JscwGCZZJ
        {
            get
            {
                return GetCommonValue("JscwGCZZJ") == "1";
            }
        }
        public bool JscwQDZHDJ
        {
            get
            {
                return GetCommonValue("JscwQDZHDJ") == "1";
            }
        }
        public bool JscwCSXMZHDJ
        {
            get
            {
                return GetCommonValue("JscwCSXMZHDJ") == "1";
            }
        }
     
        #endregion
        /// <summary>
        /// 清单审核编辑预警
        /// </summary>
        public bool QingDanBJYZ
        {
            get
            {
                return GetCommonValue("QingDanBJYZ") == "1";
            }
        }
        /// <summary>
        /// Returns the Query attribute selected by ConfigIndex on the element the QtxmZLJEError
        /// flag reads. For example, ConfigIndex "2" reads Query2 and is cached under
        /// "QtxmZLJEError2". A missing element or attribute gives an empty string, and an empty
        /// ConfigIndex returns the IsDo flag string instead.
        /// </summary>
        public string QtxmZLJEErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("QtxmZLJEError",ConfigIndex);
        }

        public string QtxmZYGCZGJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("QtxmZYGCZGJError", ConfigIndex);
        }


        /// <summary>
        /// The Jscw...Config methods below all follow that pattern. When IsAccess is set, the text
        /// they return has already been rewritten by GetCommonValue.
        /// </summary>
        public string JscwXMQDHJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwXMQDHJError", ConfigIndex);
        }
        public string JscwCSXMQDJJHJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwCSXMQDJJHJError", ConfigIndex);
        }
        public string JscwQTXMHJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwQTXMHJError", ConfigIndex);
        }
        public string JscwJRGRGErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGRGError", ConfigIndex);
        }
        public string JscwJRGCLErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGCLError", ConfigIndex);
        }
        public string JscwJRGJXErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGJXError", ConfigIndex);
        }
        public string JscwJRGXMFYZJErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwJRGXMFYZJError", ConfigIndex);

        }
        public string JscwZCBFUFXMQDJJBErrorConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwZCBFUFXMQDJJBError", ConfigIndex);

        }

        /// <summary>
        /// Shares its element with the JscwDwgczj flag: the flag comes from IsDo, this from a
        /// QueryN attribute, and each is cached under its own key.
        /// </summary>
        public string JscwDwgczjConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwDwgczj", ConfigIndex);
        }

        public string JscwGCZZJConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwGCZZJ", ConfigIndex);
        }

        public string JscwCSXM1JEConfig(string ConfigIndex)
        {
            return GetCommonValue("JscwCSXM1JE", ConfigIndex);
        }

        public string MathCheckMothed
        {
            get
            {
                // The absolute XPath requires the root to be QingBiaoConfig with a JscwValidCheck
                // child holding CheckMethod. If that path is absent, the cached result is an empty
                // string.
                return GetNodeValue("/QingBiaoConfig/JscwValidCheck/CheckMethod", "MathCheckMothed");
            }
        }

        public decimal MathCheckData
        {
            get
            {
                // decimal.Parse uses the current culture and throws FormatException when
                // GetNodeValue returns an empty string for a missing node. Only the string is
                // cached, so the parse runs on every read.
                return decimal.Parse(GetNodeValue("/QingBiaoConfig/JscwValidCheck/CheckMethod", "MathCheckData"));
            }
        }

        /// <summary>
        /// 根据提供的key获取配置值，若没有则读取本地资源
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public string GetCommonValue(string key,string ConfigIndex="")
        {
            // hashvalue is null only before the first Init, so this is the lazy load point; Init
            // builds both the dictionary and xmlDoc.
            if (hashvalue == null)
            {
                Init();
            }
            // The cache key is the element name joined with ConfigIndex, so "JscwGCZZJ" with "1"
            // is stored as "JscwGCZZJ1". An empty ConfigIndex leaves the bare name, which holds
            // the flag string.
            if (hashvalue.ContainsKey(key + ConfigIndex))
                return hashvalue[key + ConfigIndex];
            else
            {
                if (xmlDoc == null)
                {
                    Init();
                }
                string result="";
                // The descendant:: axis from the document element searches all depths below the
                // root and returns the first match in document order. An element name used in two
                // places therefore resolves to the earlier one, and the root itself is never
                // matched.
                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode("descendant::" + key);
                if (string.IsNullOrEmpty(ConfigIndex))
                {
                    // Flag mode gives "0" only when the element exists, has IsDo, and IsDo is not
                    // "1". So <QueQingDan IsDo="0"/> gives "0", <QueQingDan/> gives "1", and a
                    // missing element also gives "1".
                    if (node != null && node.Attributes["IsDo"] != null && node.Attributes["IsDo"].Value != "1")
                        result = "0";
                    else
                        result = "1";
                }
                else
                {
                    // Query mode builds the attribute name as "Query" plus ConfigIndex, e.g.
                    // Query3. An absent element, an absent attribute or an empty value all give an
                    // empty string.
                    if (node != null && node.Attributes["Query" + ConfigIndex] != null && node.Attributes["Query" + ConfigIndex].Value != "")
                        result = node.Attributes["Query" + ConfigIndex].Value;
                    else
                        result = "";
                    //适应access的数据库修改
                    if (IsAccess)
                    {
                        // This is plain text replacement. For example, "lb!=1 and
                        // charindex('.',xh)>0" becomes "lb<>1 and instr(xh,'.')>0". The charindex
                        // call is matched only in exactly that spelling, with no spaces.
                        result=result.Replace("!=","<>");
                        result = result.Replace("charindex('.',xh)", "instr(xh,'.')");
                    }
                }
                // Misses are cached too, so a missing element is searched for once per Init. Add
                // cannot hit a duplicate here, because ContainsKey was false for this key just
                // above.
                hashvalue.Add(key + ConfigIndex, result);
                return result;
            }
        }

        /// <summary>
        /// Reads attribute AttribName of the node at the absolute XPath key, sharing the same lazy
        /// Init and the same cache as GetCommonValue. The cache key is the path joined with the
        /// attribute name.
        /// </summary>
        public string GetNodeValue(string key,string AttribName)
        {
            if (hashvalue == null)
            {
                Init();
            }
              if (hashvalue.ContainsKey(key + AttribName))
                return hashvalue[key + AttribName];
            else
            {
                if (xmlDoc == null)
                {
                    Init();
                }
                string result = "";
                XmlNode node = xmlDoc.DocumentElement.SelectSingleNode(key);
              // When the node is found, its attribute is read directly, so that attribute has to
              // be present. A missing node yields an empty string, which is cached like any other
              // result.
              if(node!=null)
                result=node.Attributes[AttribName].Value;
                hashvalue.Add(key + AttribName, result);
                return result;
            }
        }

        /// <summary>
        /// 系统读取配置的方法
        /// </summary>
        public void Init()
        {
            // Replaces the document and starts an empty cache, so values read before a repeated
            // Init are discarded and fetched again from the newly loaded XML.
            xmlDoc = new XmlDocument();
            string strInfo = "";
            hashvalue = new Dictionary<string, string>();
            string xmlPath="";
            // Inside an ASP.NET request the DLL is looked for only in the site's bin folder;
            // sDllPath is not consulted on this branch.
            if(HttpContext.Current != null)
                xmlPath = HttpContext.Current.Server.MapPath("~/bin") + "/QDPDFWriterDlg.dll";
            else
            {
                // Outside a request, the DLL is first expected in the directory of the assembly
                // containing this class, and the constructor path is tried only when it is not
                // there.
                string loc = GetType().Assembly.Location;
                      loc = System.IO.Path.GetDirectoryName(loc);
                      xmlPath = System.IO.Path.Combine(loc, "QDPDFWriterDlg.dll");
                      if (!File.Exists(xmlPath))
                          xmlPath = sDllPath;
            }


           
                // If no candidate file exists, both resource lookups are skipped and the embedded
                // default below is used.
                if (File.Exists(xmlPath))
                {
                    // The DLL is loaded only so its string resources can be read.
                    Assembly assem = Assembly.LoadFile(xmlPath);
                    // The base name has to match the name of the embedded resources inside that
                    // DLL for any lookup to succeed.
                    System.Resources.ResourceManager resources = new System.Resources.ResourceManager("QDPDFWriterDlg.Properties.Resources", assem);
                    // GetString returns null for an absent name, which sends control to the
                    // fallbacks below. A DQInfo of "A" tries QingBiaoConfigTL_A first, then
                    // QingBiaoConfigTL.
                    strInfo = resources.GetString("QingBiaoConfigTL_" + DQInfo);
                    if(string.IsNullOrEmpty(strInfo))
                    {
                        strInfo=resources.GetString("QingBiaoConfigTL");
                    }

                }
                // As the last fallback, the XML bundled in this assembly's own resources is used,
                // so a configuration is loaded even without the external DLL.
                if(string.IsNullOrEmpty(strInfo))
              strInfo = Properties.Resources.QingBiaoConfig;
                // LoadXml throws XmlException if the chosen text is not well-formed XML.
                xmlDoc.LoadXml(strInfo);
            

        }
    }

}
