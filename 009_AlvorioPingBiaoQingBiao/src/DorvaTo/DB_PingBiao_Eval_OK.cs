/*
 * Compares bill items between the ZB and TB entity sets for one bid section and saves each
 * mismatch found as a row in an evaluation table. Each of the three classes builds
 * per-unit-project dictionaries keyed the same way on both sides. It then reports keys present
 * only on the ZB side (missing), keys present only on the TB side (extra), field differences on
 * matching keys, and repeated TB entries, depending on QingBiaoCfgTD switches. Rows are collected
 * in a DataTable from BeginInsert and bulk-saved once per unit project at the end of the protected
 * five-argument CheckItem. The public CheckItem overloads preload dictionaries and then defer to
 * QingBiaoBase.
 */
using System;
using System.Data;
using System.Collections.Generic;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common; 
using Alvorio.PingBiao.QingBiao.Entity;
 
namespace Alvorio.PingBiao.QingBiao.DorvaTo
{    
	/// <summary>
	/// Checks PingBiao_TB_CaiLiaoZGMX entries against PingBiao_ZB_CaiLiaoZGMX entries and writes
	/// its findings to PingBiao_Eval_OtherAccordCheck with the category label 暂估材料.
	/// </summary>
	public class DB_PingBiao_Eval_OKCaiLiaoZGMX : QingBiaoBase
	{
        #region 表名、字段列表定义
        /// <summary>
        /// 主表名
        /// </summary>
        protected string tableName = "";
        /// <summary>
        /// 字段列表
        /// </summary>
        protected string fieldList = "";
       #endregion
	
        /// <summary>
        /// Outer key is the unit project number (DanWeiGCNo) and inner key is the item key, so a
        /// unit project can be looked up with one ContainsKey before reaching the items.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_CaiLiaoZGMX>> lstZBs = null; 
        /// <summary>
        /// Loaded per bidding unit in the three-argument CheckItem, so it holds only the entries of
        /// the unit most recently passed there.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>> lstTBs = null;

        private Dictionary<string, Dictionary<string, Dictionary<string, PingBiao_TB_CaiLiaoZGMX>>> tblsts = null;
        private Dictionary<string, Dictionary<string, PingBiao_ZB_CaiLiaoZGMX>> zblsts = null;

        /// <summary>
        /// 定义ResourcePriceInfo字典
        /// </summary>
        private Dictionary<string, Dictionary<string, System.Collections.Hashtable>> ResourcePriceInfo = null;

        /// <summary>
        /// The table name and field list are fixed here, so this class can run without Init, unlike
        /// DB_PingBiao_Eval_OKCsxm1Mx.
        /// </summary>
        public DB_PingBiao_Eval_OKCaiLiaoZGMX()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        /// <summary>
        /// Loads the ZB items of the whole section once, so per-unit-project checks reached through
        /// the base call can reuse them instead of querying each time.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid)
        { 
            lstZBs = (new Entity.PingBiao_ZB_CaiLiaoZGMX(this)).GetItems(BiaoDuanGuid); 
            base.CheckItem(BiaoDuanGuid);
        }

        /// <summary>
        /// The ZB cache is kept if it is already loaded, while the TB items are always reloaded
        /// because they belong to the given bidding unit.
        /// </summary>
        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            if (lstZBs == null)
                lstZBs = (new Entity.PingBiao_ZB_CaiLiaoZGMX(this)).GetItems(BiaoDuanGuid);
            lstTBs = (new Entity.PingBiao_TB_CaiLiaoZGMX(this)).GetItems(BiaoDuanGuid, DanWeiGuid);

            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }
        
        /// <summary>
        /// 开始评标
        /// </summary>
        public void StartCheck()
        { 
            DataView dvDWList = this.GetAllCanYuChuBuPSDanWei(BiaoDuanGuid);

            DataView dwgc = this.SelectDWGC(BiaoDuanGuid, "ZB001");
            // 获取 ResourcePriceInfo 信息
            ResourcePriceInfo = this.Load_ResourceCaiLiaoPrice(BiaoDuanGuid);

            tblsts = (new Entity.PingBiao_TB_CaiLiaoZGMX(this)).GetItems(BiaoDuanGuid);
            zblsts = (new Entity.PingBiao_ZB_CaiLiaoZGMX(this)).GetItems(BiaoDuanGuid);
        }

        /// <summary>
        /// Runs all checks for one unit project of one bidding unit and saves the resulting rows;
        /// everything it writes goes through InsertError_OtherItem into dt.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            if (ResourcePriceInfo == null)
            {
                // 获取 ResourcePriceInfo 信息
                ResourcePriceInfo = this.Load_ResourceCaiLiaoPrice(BiaoDuanGuid);
            }
            // dt holds only this call's rows and is written out only at the final save, so an
            // exception before then writes nothing for this unit project.
            DataTable dt = BeginInsert(tableName, fieldList); 

            Dictionary<string, PingBiao_ZB_CaiLiaoZGMX> dicZB = null;
            // Uses the cached dictionary when it covers this unit project; a missing cache or a
            // missing key falls back to a direct query for this unit project alone.
            if (lstZBs != null && lstZBs.ContainsKey(DanWeiGCNo)) dicZB = lstZBs[DanWeiGCNo];
            else dicZB = (new Entity.PingBiao_ZB_CaiLiaoZGMX(this)).GetItems(BiaoDuanGuid, DanWeiGCNo);
             
            Dictionary<string, PingBiao_TB_CaiLiaoZGMX> dicTB = null;
            // The TB side uses the same cache-or-query rule, with the bidding unit added to the
            // query.
            if (lstTBs != null && lstTBs.ContainsKey(DanWeiGCNo)) dicTB = lstTBs[DanWeiGCNo];
            else dicTB = (new Entity.PingBiao_TB_CaiLiaoZGMX(this)).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
 
            //缺项
            if (QingBiaoCfgTD.ZgclQueXiang)
            {
                // A ZB key with no TB entry is reported as missing: the expected name goes into
                // RightContent, ErrorNum is 1, the adjustment amount is zero and RowID_QingDanItem
                // is 0.
                foreach (KeyValuePair<string, PingBiao_ZB_CaiLiaoZGMX> aa in dicZB)
                {
                    if (!dicTB.ContainsKey(aa.Key))
                    {
                        // Arguments are positional: 暂估材料 lands in the ErrorDescription column and
                        // 缺项目 in ErrorType.
                        InsertError_OtherItem(ref dt, BiaoDuanGuid, aa.Value.DanWeiGCNO, aa.Value.DanWeiGCName, DanWeiGuid, DanWeiName, aa.Value.Clbh, aa.Value.Mc, "", aa.Value.Mc, 1, decimal.Zero, "000", "暂估材料", "缺项目", 0);
                    }
                }
            }

            //明细检查
            {
                // Each TB entry is either reported as extra or compared field by field with the ZB
                // entry of the same key; the field differences are merged into one row per entry.
                foreach (KeyValuePair<string, PingBiao_TB_CaiLiaoZGMX> bb in dicTB)
                {
                    string XH = bb.Value.Xh; //序号
                    string QDItemId = bb.Value.Clbh; 
                    string ResourceGuid = bb.Value.RcjId; //子目Guid 
                    //名称
                    string Mc = bb.Value.Mc; 
                    //规格型号
                    string Ggxh = bb.Value.Ggxh; //规格型号
                    //单位
                    string Dw = bb.Value.Dw; //单位
                    //单价
                    decimal Dj = bb.Value.Dj; //单价                     
                    // ErrorContent collects the names of the differing fields, while RightContent
                    // and ErrorDescription collect the ZB and TB values, each part ending in "~".
                    string ErrorContent = "";
                    string RightContent = "";
                    string ErrorDescription = ""; 

                    if (QingBiaoCfgTD.ZgclDuoXiang)
                    {
                        // When the extra-item switch is on, an unmatched TB key gives one 多项目 row
                        // and skips the field checks for that entry.
                        if (!dicZB.ContainsKey(bb.Key))
                        {
                            InsertError_OtherItem(ref dt, BiaoDuanGuid, bb.Value.DanWeiGCNO, bb.Value.DanWeiGCName, DanWeiGuid, DanWeiName, bb.Value.Clbh, bb.Value.Mc, "", "", 1, decimal.Zero, "000", "暂估材料", "多项目", bb.Value.Row_ID);
                            continue;
                        }
                    }  
                     #region 名称错误
                    // Needed because the extra-item switch can be off; without this skip the
                    // dicZB[bb.Key] lookups below would throw KeyNotFoundException for unmatched
                    // keys.
                    if (!dicZB.ContainsKey(bb.Key)) continue;
                    if (QingBiaoCfgTD.ZgclMcError)
                    {
                        // Both sides pass through ComFunction.FormatSpecialStr before the ordinal
                        // string comparison, so only differences that survive that formatting are
                        // reported.
                        if (ComFunction.FormatSpecialStr(Mc) != ComFunction.FormatSpecialStr(dicZB[bb.Key].Mc))
                        {
                            ErrorContent += "名称,<br/>";
                            RightContent += "正确措施项目名称：" + dicZB[bb.Key].Mc + "~";
                            ErrorDescription += "错误措施项目名称：" + Mc + "~";
                        }  
                    }
                    #endregion
                     #region 规格型号错误
                    if (QingBiaoCfgTD.ZgclGEXHError)
                    {
                        if (ComFunction.FormatSpecialStr(Ggxh) != ComFunction.FormatSpecialStr(dicZB[bb.Key].Ggxh))
                        {
                            ErrorContent += "规格型号,<br/>";
                            RightContent += "正确规格型号：" + dicZB[bb.Key].Ggxh + "~";
                            ErrorDescription += "错误规格型号：" + Ggxh + "~";
                        }
                    }                    
                     #endregion
                    #region 单位错误
                    if (QingBiaoCfgTD.ZgclDWError)
                    {
                        if (ComFunction.FormatSpecialStr(Dw) != ComFunction.FormatSpecialStr(dicZB[bb.Key].Dw))
                        {
                            ErrorContent += "单位,<br/>";
                            RightContent += "正确单位：" + dicZB[bb.Key].Dw + "~";
                            ErrorDescription += "错误单位：" + Dw + "~";
                        }
                    }                    
                    #endregion
                    #region 单价错误
                    if (QingBiaoCfgTD.ZgclDJError)
                    {
                        // Both prices are formatted to two decimals with FormatXiaoShuCount and
                        // parsed back with a zero fallback, so the comparison happens at that
                        // precision rather than on the raw decimals.
                        if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(Dj, 2), decimal.Zero) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dicZB[bb.Key].Dj, 2), decimal.Zero))
                        {
                            ErrorContent += "单价,<br/>";
                            RightContent += "正确单价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(dicZB[bb.Key].Dj, decimal.Zero),2) + "~";
                            ErrorDescription += "错误单价：" + ComFunction.FormatXiaoShuCount(Dj,2) + "~";
                        }

                    }  
                    #endregion
                    // Drops the last separator, which is six characters long; for example
                    // "名称,<br/>单价,<br/>" becomes "名称,<br/>单价".
                    if (ErrorContent.EndsWith(",<br/>"))
                    {
                        ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 6);
                    } 

                    if(ErrorContent!="")
                    {
                        // ErrorNum counts the comma-separated parts, so "名称,<br/>单价" gives 2. The
                        // value order places the "错误…" text in the ErrorContent column, 暂估材料 in
                        // ErrorDescription and the field list in ErrorType.
                        InsertError_OtherItem(ref dt, BiaoDuanGuid, bb.Value.DanWeiGCNO, bb.Value.DanWeiGCName, DanWeiGuid, DanWeiName, bb.Value.Clbh, bb.Value.Mc, ErrorDescription, RightContent, ErrorContent.Split(',').Length, decimal.Zero, "000", "暂估材料", ErrorContent, bb.Value.Row_ID);
                    }
                }
            }
            //重复
            if (QingBiaoCfgTD.ZgclCFError)
            {
                // A separate entity instance is used so that GetRepeatQD is called on the instance
                // whose GetItems ran for this unit project; the dictionary that GetItems returns
                // is not used here.
                Entity.PingBiao_TB_CaiLiaoZGMX clZGMX = new Entity.PingBiao_TB_CaiLiaoZGMX(this);
                clZGMX.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid); 
                foreach (PingBiao_TB_CaiLiaoZGMX cl in clZGMX.GetRepeatQD())
	            {
		             // Repeat rows take the unit and bidder from each entry rather than from the
		             // method arguments, with adjustment type "100" and error type "22".
		             InsertError_OtherItem(ref dt, BiaoDuanGuid, cl.DanWeiGCNO, cl.DanWeiGCName, cl.DanWeiGuid, cl.DanWeiName, cl.Clbh, cl.Mc, "", "", 1, decimal.Zero, "100", "暂估材料","22", cl.Row_ID);
	            } 
            } 
            // All rows for this unit project are written in one bulk save, using the same field
            // list that built dt.
            ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);       
        }

        /// <summary> 
        /// </summary>
        /// <param name="dtError">dtError列表</param>
        /// <param name="BiaoDuanGuid">标段（包）Guid</param>
        /// <param name="DanWeiGCName">单位工程名称</param>
        /// <param name="DanWeiGuid">投标单位Guid</param>
        /// <param name="DanWeiName">投标单位名称</param>
        /// <param name="ItemName">工种名称</param>
        /// <param name="ErrorContent">错误内容</param>
        /// <param name="RightContent">正确内容</param>
        /// <param name="ErrorNum">错误项</param>
        ///  <param name="ErrorDescription">说明</param> 
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Removes a single trailing "~" so that the joined parts do not end in a separator;
            // "正确单位：m~正确单价：12.50~" becomes "正确单位：m~正确单价：12.50".
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);

            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // DataRowCollection.Add assigns values by position. These 17 values follow the order
            // of fieldList, with ISTiaoZheng fixed at "0" and TiaoZhengRemark left empty.
            object[] values = new object[] {
                System.Guid.NewGuid().ToString() //主键
                ,BiaoDuanGuid //标段GUID
                ,DanWeiGCNo //单位工程编号
                ,DanWeiGCName //单位工程名称
                ,DanWeiGuid //投标单位GUID
                ,DanWeiName //投标单位名称
                ,XH //序号
               ,ItemName //清单名称
               ,ErrorContent //错误内容
               ,RightContent //正确内容
               ,ErrorNum //错误项
               ,TiaoZhengTotal //调整金额
               ,TiaoZhengType //调整类型
               ,"0"//是否需要调整
               ,""//调整说明
               ,ErrorDescription//说明
               ,ErrorType//错误类型
                };
            dtError.Rows.Add(values);
        }
	} 
    /// <summary>
    /// 措施项目1 数据访问层
    /// </summary>
    public class DB_PingBiao_Eval_OKCsxm1Mx : QingBiaoBase
    	{
        #region 表名、字段列表定义
        /// <summary>
        /// 主表名
        /// </summary>
        protected string tableName = "";
        /// <summary>
        /// 字段列表
        /// </summary>
        protected string fieldList = "";
       #endregion
	
        /// <summary>
        /// Outer key is the unit project number and inner key the item key; the protected CheckItem
        /// below queries its own dictionaries instead of reading these.
        /// </summary>
        public Dictionary<string, Dictionary<string, PingBiao_ZB_MeasureItem_Main>> lstZBs = null;
        public Dictionary<string, Dictionary<string, PingBiao_TB_Csxm1Mx>> lstTBs = null;

        public DB_PingBiao_Eval_OKCsxm1Mx()
        {
        }

        /// <summary>
        /// tableName and fieldList are set only here, so Init has to run before CheckItem or either
        /// reset method, otherwise they still hold empty strings.
        /// </summary>
        public override void Init(string BiaoDuanGuid, Database db, DbConnection conn)
        {
            base.Init(BiaoDuanGuid, db, conn); 
            // The Oracle table name differs from the other database's name, so every query and
            // bulk save in this class follows that choice.
            if (IsOracle())
                tableName = "PB_Eval_MeasureAccordCheck";
            else
            tableName = "PingBiao_Eval_MeasureAccordCheck";
            // This list has 18 fields; compared with the other two classes, ISTiaoZheng comes
            // before TiaoZhengType and RowID_QingDanItem is added at the end, which
            // InsertError_Csxm1Item mirrors.
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,MeasureItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,ISTiaoZheng,TiaoZhengType,TiaoZhengRemark,ErrorDescription,ErrorType,RowID_QingDanItem";
             
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
            lstZBs = (new Entity.PingBiao_ZB_MeasureItem_Main(this)).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            if (lstZBs == null)
                lstZBs = (new Entity.PingBiao_ZB_MeasureItem_Main(this)).GetItems(BiaoDuanGuid);
            lstTBs = (new Entity.PingBiao_TB_Csxm1Mx(this)).GetItems(BiaoDuanGuid, DanWeiGuid);

            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// Runs the measure-item checks for one unit project and bidding unit; the ZB and TB
        /// dictionaries are queried fresh on every call.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dt = BeginInsert(tableName, fieldList);

          
            Dictionary<string, PingBiao_ZB_MeasureItem_Main> dicZB = (new Entity.PingBiao_ZB_MeasureItem_Main(this)).GetItems(BiaoDuanGuid, DanWeiGCNo); 
            Dictionary<string, PingBiao_TB_Csxm1Mx> dicTB = (new Entity.PingBiao_TB_Csxm1Mx(this)).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid); 
 
            //缺项
            if (QingBiaoCfgTD.QueCsxm1)
            {
                foreach (KeyValuePair<string, PingBiao_ZB_MeasureItem_Main> aa in dicZB)
                {
                    if (!dicTB.ContainsKey(aa.Key))
                    {
                        // Missing items carry an adjustment from GetTiaoZhengJE with type "801"
                        // and error type "8", while any other rows written here carry a zero
                        // amount.
                        InsertError_Csxm1Item(ref dt, BiaoDuanGuid, aa.Value.DanWeiGcNO, aa.Value.DanWeiGCName, DanWeiGuid, DanWeiName, aa.Value.Xh, aa.Value.Mc, "", aa.Value.Mc, 1,
                            GetTiaoZhengJE(aa.Value.Xh, DanWeiGCNo, DanWeiGuid, "801", "8"),  "801", "措施项目一", "8", 0);
                    }
                }
            }
             
            //明细检查
            if (QingBiaoCfgTD.Csxm1MCError)
            {
                // Only name differences are checked here, and only when Csxm1MCError is set; TB
                // keys without a ZB counterpart are skipped with no extra-item row.
                foreach (KeyValuePair<string, PingBiao_TB_Csxm1Mx> bb in dicTB)
                {
                    if (!dicZB.ContainsKey(bb.Key)) continue;
                    string XH = bb.Value.Xh; //序号 
                    //名称
                    string Mc = bb.Value.Mc;
                    string ErrorContent = "";
                    string RightContent = "";
                    string ErrorDescription = "";
                    // Names are compared after FormatSpecialStr on both sides; a mismatch records
                    // the code "1," for ComFunction.GetErrorType to interpret.
                    if (ComFunction.FormatSpecialStr(Mc) != ComFunction.FormatSpecialStr(dicZB[bb.Key].Mc))
                    {
                        ErrorContent += "1,";
                        RightContent += "正确措施项目名称：" + dicZB[bb.Key].Mc + "~";
                        ErrorDescription += "错误措施项目名称：" + Mc + "~";
                    }
                    if (ErrorContent != "")
                    {
                        // GetErrorType's result is split on "~": part 1 is parsed as the error
                        // count and part 0 becomes ErrorType. Convert.ToInt32 throws if part 1 is
                        // not an integer.
                        InsertError_Csxm1Item(ref dt, BiaoDuanGuid, bb.Value.DANWEIGCNO, bb.Value.DanWeiGCName, DanWeiGuid, DanWeiName, XH, Mc, ErrorDescription, RightContent,Convert.ToInt32(ComFunction.GetErrorType(ErrorContent).Split('~')[1]), 
                            decimal.Zero, "100", "措施项目一", ComFunction.GetErrorType(ErrorContent).Split('~')[0], bb.Value.Row_ID);
                    }
                }
            }
            //重复
            if (QingBiaoCfgTD.Csxm1CFError)
            {
                foreach (PingBiao_TB_Csxm1Mx cl in dicTB.Values)
                {
                    // Only entries whose Isduplicate flag is set produce a row, each with error
                    // type "19" and the entry's own unit and bidder.
                    if (!cl.Isduplicate) continue;
                    InsertError_Csxm1Item(ref dt, BiaoDuanGuid, cl.DANWEIGCNO, cl.DanWeiGCName, cl.DanWeiGuid, cl.DanWeiName, cl.Xh, cl.Mc, "", "", 1,
                          decimal.Zero, "100", "措施项目一","19", cl.Row_ID);
                }
            }

            // Saves this unit project's rows in one bulk call, using the table name chosen in
            // Init.
            ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);
        }

        /// <summary>
        /// 获取调整金额
        /// </summary>
        /// <param name="XH"></param>
        /// <param name="TiaoZhengType"></param>
        /// <param name="ErrorType"></param>
        /// <returns></returns>
        protected virtual decimal GetTiaoZhengJE(string XH, string DanWeiGCNo, string DanWeiGuid, string TiaoZhengType, string ErrorType)
        {
            // Returns the adjustment amount for an adjustment type. Only "801" and "901" query the
            // database; every other type, listed or not, returns zero.
            decimal TiaoZhengTotal = 0;
            // For "801" the query uses the largest je of the item number within the section and
            // unit project, regardless of bidder. For example, stored values 800 and 1250 give
            // 1250.
            if (TiaoZhengType == "801")
            {
                //招标文件中最大的值 
                List<pars> Parameters = new List<pars>();
                Parameters.Add(new pars() { name = "xh", value = XH }); 
                // BiaoDuanGuid here is the inherited member, because this method has no parameter
                // of that name.
                Parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                Parameters.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                // The where condition is completed by ExecuteToString from the parameter list; an
                // empty result string leaves the amount at zero.
                string tmpMaxValue = ExecuteToString("select max(je) from PingBiao_TB_Csxm1Mx where ", "", Parameters);
                if (tmpMaxValue != "")
                {
                    TiaoZhengTotal = ComFunction.ToDecimalNew(tmpMaxValue, decimal.Zero);
                }
                return TiaoZhengTotal;
            }
            else if (TiaoZhengType == "802")
            { 
                return decimal.Zero;
            }
            else if (TiaoZhengType == "803")
            {
                return decimal.Zero;
            }
            else if (TiaoZhengType == "901")
            {
                //投标文件中最大的值 
                List<pars> Parameters = new List<pars>();
                Parameters.Add(new pars() { name = "xh", value = XH });
                Parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });
                Parameters.Add(new pars() { name = "DanWeiGCNo", value = DanWeiGCNo });
                Parameters.Add(new pars() { name = "DanWeiGuid", value = DanWeiGuid });
                // For "901" the bidder is added to the filter and the single je value returned is
                // used.
                string tmpMaxValue = ExecuteToString("select je from PingBiao_TB_Csxm1Mx where ", "", Parameters);
                if (tmpMaxValue != "")
                {
                    TiaoZhengTotal = ComFunction.ToDecimalNew(tmpMaxValue, decimal.Zero);
                } 
                // The amount is negated for this type, so a stored je of 300 gives -300.
                return -TiaoZhengTotal;
            }
            else if (TiaoZhengType == "902")
            {
                return decimal.Zero;
            }
            else if (TiaoZhengType == "100")
            {
                return decimal.Zero;
            }
            return decimal.Zero;
        }

        /// <summary>
        /// 插入 Csxm1 单条记录
        /// </summary>
        /// <param name="dtError">数据错误列表</param>
        /// <param name="BiaoDuanGuid">标段Guid</param>
        /// <param name="DanWeiGCNo">单位工程编号</param>
        /// <param name="DanWeiGCName">单位工程名称</param>
        /// <param name="DanWeiGuid">单位Guid</param>
        /// <param name="DanWeiName">单位名称</param>
        /// <param name="XH">序号</param>
        /// <param name="MeasureItemName">措施项目名称</param>
        /// <param name="ErrorContent">错误信息</param>
        /// <param name="RightContent">正确信息</param>
        /// <param name="ErrorNum">错误项个数</param>
        /// <param name="TiaoZhengTotal">调整金额</param>
        /// <param name="TiaoZhengType">调整类型</param>
        /// <param name="ErrorDescription">错误描述</param>
        /// <param name="ErrorType">错误类型</param>
        protected void InsertError_Csxm1Item(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string MeasureItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Trims one trailing "~" from RightContent and ErrorContent, as in the other insert
            // helpers.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);

            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // These 18 values are in the same order as this class's fieldList, so
            // RowID_QingDanItem is stored in the last column.
            object[] values = new object[] {
                System.Guid.NewGuid().ToString() //主键
                ,BiaoDuanGuid //标段GUID
                ,DanWeiGCNo  //单位工程编号
                ,DanWeiGCName //单位工程名称
                ,DanWeiGuid //投标单位GUID
                ,DanWeiName //投标单位名称
                ,XH //序号
               ,MeasureItemName //清单名称
               ,ErrorContent //错误内容
               ,RightContent //正确内容
               ,ErrorNum //错误项
               ,TiaoZhengTotal //调整金额
                ,"0"//是否需要调整
               ,TiaoZhengType//调整类型
               ,""//调整说明
               ,ErrorDescription//说明
               ,ErrorType//错误类型
               ,RowID_QingDanItem //清单ID
                };
            dtError.Rows.Add(values);
        }

        /// <summary>
        /// 重置实质性符合性措施项目一
        /// </summary>
        /// <returns></returns>
        public void PingBiao_MeasureItemAccordCheck_Reset()
        {
            // Deletes every stored row of this section from the table picked in Init; it needs
            // Init to have set tableName.
            List<pars> Parameters = new List<pars>();
            Parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            ExecuteNonQuery("delete from " + tableName + " where ", "", Parameters);
        }

        /// <summary>
        /// 清标重置方法
        /// </summary>
        public override void QingBiao_Reset()
        {
            // Does the same delete as PingBiao_MeasureItemAccordCheck_Reset, here as the base
            // class's reset hook.
            List<pars> Parameters = new List<pars>();
            Parameters.Add(new pars() { name = "BiaoDuanGuid", value = BiaoDuanGuid });

            ExecuteNonQuery("delete from " + tableName + " where ", "", Parameters);
        }
    }

    /// <summary>
    /// 分部分项甲供材料明细 数据访问层
    /// </summary>
    public class DB_PingBiao_Eval_OKFbrgyclMx : QingBiaoBase
    {
        #region 表名、字段列表定义
        /// <summary>
        /// 主表名
        /// </summary>
        protected string tableName = "";
        /// <summary>
        /// 字段列表
        /// </summary>
        protected string fieldList = "";
       #endregion
	
        public Dictionary<string, Dictionary<string, PingBiao_ZB_JiaGongCL>> lstZBs = null; 
        public Dictionary<string, Dictionary<string, PingBiao_TB_FbrgyclMx>> lstTBs = null;
         
        /// <summary>
        /// Shares PingBiao_Eval_OtherAccordCheck and its 17-field list with the 暂估材料 class; the two
        /// sets of rows differ by the 甲供材料 label.
        /// </summary>
        public DB_PingBiao_Eval_OKFbrgyclMx()
        {
            tableName = "PingBiao_Eval_OtherAccordCheck";
            fieldList = "RowGuid,BiaoDuanGuid,DanWeiGCNo,DanWeiGCName,DanWeiGuid,DanWeiName,XH,ItemName,ErrorContent,RightContent,ErrorNum,TiaoZhengTotal,TiaoZhengType,ISTiaoZheng,TiaoZhengRemark,ErrorDescription,ErrorType";
        }

        public override void CheckItem(string BiaoDuanGuid)
        {
            lstZBs = (new Entity.PingBiao_ZB_JiaGongCL(this)).GetItems(BiaoDuanGuid);
            base.CheckItem(BiaoDuanGuid);
        }

        public override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName)
        {
            if (lstZBs == null)
                lstZBs = (new Entity.PingBiao_ZB_JiaGongCL(this)).GetItems(BiaoDuanGuid);
            lstTBs = (new Entity.PingBiao_TB_FbrgyclMx(this)).GetItems(BiaoDuanGuid, DanWeiGuid);

            base.CheckItem(BiaoDuanGuid, DanWeiGuid, DanWeiName);
        }

        /// <summary>
        /// Same flow as the 暂估材料 check, but both dictionaries are always queried for this unit
        /// project, and the caches loaded by the public overloads are not read.
        /// </summary>
        protected override void CheckItem(string BiaoDuanGuid, string DanWeiGuid, string DanWeiName, string DanWeiGCNo, string DanWeiGCName)
        {
            DataTable dt = BeginInsert(tableName, fieldList); 
            Dictionary<string, PingBiao_TB_FbrgyclMx> dicTB = (new Entity.PingBiao_TB_FbrgyclMx(this)).GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid);
             Dictionary<string, PingBiao_ZB_JiaGongCL> dicZB = (new Entity.PingBiao_ZB_JiaGongCL(this)).GetItems(BiaoDuanGuid, DanWeiGCNo); 
 
            //缺项
            if (QingBiaoCfgTD.JgclQueXiang)
            {
                // A ZB key with no TB entry yields a 缺项目 row whose RightContent holds the expected
                // name.
                foreach (KeyValuePair<string, PingBiao_ZB_JiaGongCL> aa in dicZB)
                {
                    if (!dicTB.ContainsKey(aa.Key))
                    {
                        InsertError_OtherItem(ref dt, BiaoDuanGuid, aa.Value.DanWeiGCNO, aa.Value.DanWeiGCName, DanWeiGuid, DanWeiName, aa.Value.Clbh, aa.Value.Mc, "", aa.Value.Mc, 1, decimal.Zero, "000", "甲供材料", "缺项目", 0);
                    }
                }
            }

            //明细检查
            {
                
                foreach (KeyValuePair<string, PingBiao_TB_FbrgyclMx> bb in dicTB)
                {
                    // Dj below is read through ComFunction.ToDecimalNew with decimal.Zero as the
                    // fallback argument before it is compared.
                    string XH = bb.Value.Xh; //序号
                    string QDItemId = bb.Value.Clbh; 
                    string ResourceGuid = bb.Value.RcjId; //子目Guid 
                    //名称
                    string Mc = bb.Value.Mc; 
                    //规格型号
                    string Ggxh = bb.Value.Ggxh; //规格型号
                    //单位
                    string Dw = bb.Value.Dw; //单位
                    //单价
                    decimal Dj = ComFunction.ToDecimalNew(bb.Value.Dj, decimal.Zero); //单价                      
                    string ErrorContent = "";
                    string RightContent = "";
                    string ErrorDescription = ""; 

                     if (QingBiaoCfgTD.JgclDuoXiang)
                     {
                         // Unlike the 暂估材料 version, the extra-item row passes the TB name as the
                         // ErrorContent value.
                         if (!dicZB.ContainsKey(bb.Key))
                         {
                             InsertError_OtherItem(ref dt, BiaoDuanGuid, bb.Value.DanWeiGCNO, bb.Value.DanWeiGCName, DanWeiGuid, DanWeiName, bb.Value.Clbh, bb.Value.Mc, bb.Value.Mc, "", 1, decimal.Zero, "000", "甲供材料", "多项目", bb.Value.Row_ID);
                             continue;
                         }
                     }
                     #region 名称错误
                     // Keeps the dicZB[bb.Key] lookups below from failing for unmatched keys when
                     // JgclDuoXiang is off.
                     if (!dicZB.ContainsKey(bb.Key)) continue;
                     if (QingBiaoCfgTD.JgclMcError)
                     {
                         if (ComFunction.FormatSpecialStr(Mc) != ComFunction.FormatSpecialStr(dicZB[bb.Key].Mc))
                         {
                             // Field names are separated by ",\r\n" here instead of ",<br/>", and
                             // the trimming below has to match that length.
                             ErrorContent += "名称,\r\n";
                             RightContent += "正确名称：" + dicZB[bb.Key].Mc + "~";
                             ErrorDescription += "错误名称：" + Mc + "~";
                         }
                     }
                    #endregion
                     #region 规格型号错误
                     if (QingBiaoCfgTD.JgclGGXHError)
                     {
                         if (ComFunction.FormatSpecialStr(Ggxh) != ComFunction.FormatSpecialStr(dicZB[bb.Key].Ggxh))
                         {
                             ErrorContent += "规格型号,\r\n";
                             RightContent += "正确规格型号：" + dicZB[bb.Key].Ggxh + "~";
                             ErrorDescription += "错误规格型号：" + Ggxh + "~";
                         }
                     }                    
                    #endregion
                     #region 单位错误
                     if (QingBiaoCfgTD.JgclDWError)
                     {
                         if (ComFunction.FormatSpecialStr(Dw) != ComFunction.FormatSpecialStr(dicZB[bb.Key].Dw))
                         {
                             ErrorContent += "单位,\r\n";
                             RightContent += "正确单位：" + dicZB[bb.Key].Dw + "~";
                             ErrorDescription += "错误单位：" + Dw + "~";
                         }
                     }                    
                    #endregion
                     #region 单价错误
                     if (QingBiaoCfgTD.JgclDJError)
                     {
                         // Prices are compared only as far as FormatXiaoShuCount to two decimals
                         // keeps them, with zero used when parsing fails.
                         if (ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(Dj, 2), decimal.Zero) != ComFunction.ToDecimalNew(ComFunction.FormatXiaoShuCount(dicZB[bb.Key].Dj, 2), decimal.Zero))
                         {
                             ErrorContent += "单价,\r\n";
                             RightContent += "正确单价：" + ComFunction.FormatXiaoShuCount(ComFunction.ToDecimalNew(dicZB[bb.Key].Dj, decimal.Zero), 2) + "~";
                             ErrorDescription += "错误单价：" + ComFunction.FormatXiaoShuCount(Dj, 2) + "~";
                         }

                     }  
                    #endregion
                     // Removes the three-character trailing separator; "名称,\r\n单位,\r\n" becomes
                     // "名称,\r\n单位".
                     if (ErrorContent.EndsWith(",\r\n"))
                    {
                        ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 3);
                    } 

                    if(ErrorContent!="")
                    {
                        // ErrorNum is the number of comma-separated parts, so "名称,\r\n单位" gives 2;
                        // the field list is stored as ErrorType.
                        InsertError_OtherItem(ref dt, BiaoDuanGuid, bb.Value.DanWeiGCNO, bb.Value.DanWeiGCName, DanWeiGuid, DanWeiName, bb.Value.Clbh, bb.Value.Mc, ErrorDescription, RightContent, ErrorContent.Split(',').Length, decimal.Zero, "000", "甲供材料", ErrorContent, bb.Value.Row_ID);
                    }
                }
            }
            //重复
            if (QingBiaoCfgTD.JgclCFError)
            {
                // A fresh entity loads this unit project's items before GetRepeatQD is called on
                // the same instance; the returned dictionary is discarded.
                Entity.PingBiao_TB_FbrgyclMx clGCL = new Entity.PingBiao_TB_FbrgyclMx(this);
                clGCL.GetItems(BiaoDuanGuid, DanWeiGCNo, DanWeiGuid); 
                foreach (PingBiao_TB_FbrgyclMx cl in clGCL.GetRepeatQD())
	            {
		             // Repeated entries are written with adjustment type "100" and error type
		             // "25", using each entry's own unit and bidder.
		             InsertError_OtherItem(ref dt, BiaoDuanGuid, cl.DanWeiGCNO, cl.DanWeiGCName, cl.DanWeiGuid, cl.DanWeiName, cl.Clbh, cl.Mc, "", "", 1, decimal.Zero, "100", "甲供材料", "25", cl.Row_ID);
	            } 
            } 
            // All rows gathered in this call are saved together at the end.
            ExecDBSaveTable_SqlBulkCopy(dt, tableName, 500, fieldList);       
        }

        /// <summary> 
        /// </summary>
        /// <param name="dtError">dtError列表</param>
        /// <param name="BiaoDuanGuid">标段（包）Guid</param>
        /// <param name="DanWeiGCName">单位工程名称</param>
        /// <param name="DanWeiGuid">投标单位Guid</param>
        /// <param name="DanWeiName">投标单位名称</param>
        /// <param name="ItemName">工种名称</param>
        /// <param name="ErrorContent">错误内容</param>
        /// <param name="RightContent">正确内容</param>
        /// <param name="ErrorNum">错误项</param>
        ///  <param name="ErrorType">错误类型</param> 
        public void InsertError_OtherItem(ref DataTable dtError, string BiaoDuanGuid, string DanWeiGCNo, string DanWeiGCName, string DanWeiGuid, string DanWeiName, string XH, string ItemName, string ErrorContent, string RightContent, int ErrorNum, decimal TiaoZhengTotal, string TiaoZhengType, string ErrorDescription, string ErrorType, int RowID_QingDanItem)
        {
            // Removes one trailing "~" from RightContent and ErrorContent before the row is built.
            if (!string.IsNullOrEmpty(RightContent) && RightContent.EndsWith("~"))
                RightContent = RightContent.Substring(0, RightContent.Length - 1);

            if (!string.IsNullOrEmpty(ErrorContent) && ErrorContent.EndsWith("~"))
                ErrorContent = ErrorContent.Substring(0, ErrorContent.Length - 1);
            // Values follow the 17-field order of fieldList, since DataRowCollection.Add assigns
            // them by column position.
            object[] values = new object[] {
                System.Guid.NewGuid().ToString() //主键
                ,BiaoDuanGuid //标段GUID
                ,DanWeiGCNo //单位工程编号
                ,DanWeiGCName //单位工程名称
                ,DanWeiGuid //投标单位GUID
                ,DanWeiName //投标单位名称
                ,XH //序号
               ,ItemName //清单名称
               ,ErrorContent //错误内容
               ,RightContent //正确内容
               ,ErrorNum //错误项
               ,TiaoZhengTotal //调整金额
               ,TiaoZhengType //调整类型
               ,"0"//是否需要调整
               ,""//调整说明
               ,ErrorDescription//说明
               ,ErrorType//错误类型
                };
            dtError.Rows.Add(values);
        }
	} 
     
}
