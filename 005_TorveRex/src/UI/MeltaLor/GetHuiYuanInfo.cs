/*
 * Fetches a unit's records from a web service and rebuilds the project's local tables from the XML
 * it returns. GetHuiYuanInfo_Load asks the service which type codes the account may use and shows
 * one radio button per code. OnPrepareOpen can collect a login and keep the encrypted password. Do
 * then takes the checked code and calls one of three service methods. It passes the parsed
 * XmlDocument, a composite unit guid and the object from GetProjectDB through a fixed sequence of
 * Qy*Info methods, each of which deletes and reinserts its own table's rows. Earlier user choices
 * survive a refresh because each of these methods reads the chosen keys before deleting and sets
 * IsChoose on the matching new rows.
 */
using System;
using System.Text;
using TorveRex.Bizlogic;
using System.Xml;
using TorveRex.Bizlogic.Common;
using System.Windows.Forms;
using AlvorioWinLib.Common;
using static TorveRex.Bizlogic.Golobal;
using System.Collections;
using Alvorio.Data;
using System.IO;
using System.Data;
using LorroLin;

namespace TorveRex.UI.MeltaLor
{
    /// <summary> 同步企业诚信库信息 </summary>
    [TBUIAttribute("M_GetHYInfo", true)]
    public class GetHuiYuanInfo : LorroLin.GetHuiYuanInfo
    {
        private System.Threading.Thread thd;

        /// <summary>
        /// GetHuiYuanInfo_Load gets each button caption by casting a numeric code from the service
        /// to this enum and calling ToString. The button keeps the raw code string in its Tag, so
        /// these numbers must equal the server's codes for a code to show a name.
        /// </summary>
        public enum Sys_DanWeiType
        {
            自然人 = 7,
            /// <summary>建设单位 </summary>
            建设单位 = 11,
            /// <summary>采购单位 </summary>
            采购单位 = 12,
            /// <summary>施工单位 </summary>
            施工单位 = 13,
            /// <summary>监理单位 </summary>
            监理单位 = 14,
            /// <summary>勘察单位 </summary>
            勘察单位 = 15,
            /// <summary>设计单位 </summary>
            设计单位 = 16,
            /// <summary>供应商 </summary>
            供应商 = 17,
            /// <summary>招标代理 </summary>
            招标代理 = 18,
            /// <summary>项目管理 </summary>
            项目管理 = 19,
            /// <summary>园林单位 </summary>
            园林单位 = 20,
            /// <summary>采购代理 </summary>
            政府采购代理 = 21,
            /// <summary>拍卖代理 </summary>
            拍卖代理 = 33,
            /// <summary>咨询 </summary>
            咨询 = 42,
            单位A = 51,
            单位B = 52,
            土地拍卖 = 44,
            房建及市政施工单位 = 131,
            交通施工单位 = 132,
            水利施工单位 = 133,
            专家 = 59,
            投标人 = 81,
        }

        /// <summary>
        /// Used instead of Sys_DanWeiType for DQNingDe and DQLongYan projects. It holds the same
        /// codes and names only 13 differently.
        /// </summary>
        public enum Sys_DanWeiType2
        {
            自然人 = 7,
            /// <summary>建设单位 </summary>
            建设单位 = 11,
            /// <summary>采购单位 </summary>
            采购单位 = 12,
            /// <summary>投标单位 </summary>
            投标单位 = 13,
            /// <summary>监理单位 </summary>
            监理单位 = 14,
            /// <summary>勘察单位 </summary>
            勘察单位 = 15,
            /// <summary>设计单位 </summary>
            设计单位 = 16,
            /// <summary>供应商 </summary>
            供应商 = 17,
            /// <summary>招标代理 </summary>
            招标代理 = 18,
            /// <summary>项目管理 </summary>
            项目管理 = 19,
            /// <summary>园林单位 </summary>
            园林单位 = 20,
            /// <summary>采购代理 </summary>
            政府采购代理 = 21,
            /// <summary>拍卖代理 </summary>
            拍卖代理 = 33,
            /// <summary>咨询 </summary>
            咨询 = 42,
            单位A = 51,
            单位B = 52,
            土地拍卖 = 44,
            房建及市政施工单位 = 131,
            交通施工单位 = 132,
            水利施工单位 = 133,
            专家 = 59,
            投标人 = 81,
        }

        /// <summary>
        /// Holds the uppercase hex DES ciphertext from Encrypt, not the typed text, and is empty
        /// unless the login path in OnPrepareOpen ran. Do and GetHuiYuanInfo_Load both sign it and
        /// send it.
        /// </summary>
        protected string PassWord = "";

        /// <summary>
        /// Doubles each single quote so the value can sit inside a '...' SQL literal, e.g. a'b
        /// becomes a''b. A null value becomes an empty string.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        public override bool OnPrepareOpen()
        {
            try
            {
                // Any existing QyXinYongList row counts as an earlier fetch. If the user declines
                // the question the method returns false; with zero rows the question is never
                // asked.
                int i = TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from QyXinYongList");
                if (i > 0 && !MsgBox.ShowQuestionYesNo("企业信息已经获取，是否重新获取？"))
                    return false;

                // IsShowRecord "1" selects the user-name and password path, which returns true
                // without calling the base. Any other value falls through to the base.
                string strIsShowRecord = TorveRex.Bizlogic.@global.BasicDB.Instance.IsShowRecord;
                if (strIsShowRecord == "1")
                {
                    frmLogin frm = new frmLogin();
                    frm.LID = "";
                    frm.pwd = "";
                    // frmLogin starts with empty LID and pwd. A result other than OK, or either
                    // field left empty, returns false.
                    if (frm.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                    else if (string.IsNullOrEmpty(frm.LID) || string.IsNullOrEmpty(frm.pwd))
                    {
                        MsgBox.ShowWarning("请输入用户名和密码");
                        return false;
                    }
                    // LoginID is kept as typed. Only the password is encrypted, and the hex result
                    // is what later calls sign and send.
                    LoginID = frm.LID;
                    PassWord = Encrypt(frm.pwd, "YOUR_DES_KEY");//需要加密
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            // The login name, certificate or dongle the settings ask for (IsNeedCADogNum) is the base's step.
            return base.OnPrepareOpen();
        }

        /// <summary>
        /// Runs one synchronization. The chosen code is saved to ProjectInfor and CurrentProject
        /// before the fetch, because the composite guid and the DanWeiType column of the rebuilt
        /// rows read it back. Every Qy*Info call shares the same xdoc, guid, name and GetProjectDB
        /// object, and the finally block calls CloseConn on that object whichever way Do leaves.
        /// </summary>
        protected override void Do()
        {
            string danweitype = "";
            // The first checked button wins, and its Tag holds the code string set in
            // GetHuiYuanInfo_Load. The cast requires every child of panUserList to be a
            // RadioButton.
            foreach (Control c in panUserList.Controls)
            {
                RadioButton ra = (RadioButton)c;
                if (ra.Checked)
                {
                    danweitype = ra.Tag.ToString();
                    break;
                }
            }
            // No checked button stops the run here, before any control is disabled. This happens,
            // for example, when no server code matched the project's stored type.
            if (string.IsNullOrEmpty(danweitype))
            {
                MsgBox.ShowWarning("选择身份类型后开始同步诚信库信息！");
                return;
            }
            // On success these controls stay disabled. Only the no-member path and the general
            // catch turn them back on.
            btnOk.Enabled = false;
            btnClose.Enabled = false;
            panUserList.Enabled = false;
            Alvorio.Data.DB db = TBContext.ProjectFileInfo.GetProjectDB();
            {
                try
                {
                    // The signature text is a fixed prefix, then CertSN, LoginID and
                    // BiaoShuDogNum, then a fixed suffix. Its MD5 is the first argument of the
                    // certificate and dog-number service calls.
                    string strMD5Text = "**YOUR_APP_ID" + CertSN + LoginID + BiaoShuDogNum + "##";
                    string strMD5 = TorveRex.Bizlogic.ComFunction.GetMD5(strMD5Text);

                    // DoEvents lets the form process pending messages, such as repainting the
                    // disabled controls, before the blocking service call.
                    Application.DoEvents();

                    // The chosen code is written before the service is called, so it stays saved
                    // even if the fetch later fails.
                    db.ExecuteNonQuery("update ProjectInfor set danwetype = '" + SqlEscape(danweitype) + "'");
                    TBContext.ProjectFileInfo.CurrentProject.DanWeType = danweitype;
                    object oXml = "";
                    string strIsShowRecord = TorveRex.Bizlogic.@global.BasicDB.Instance.IsShowRecord;
                    // Exactly one service method is called. IsShowRecord "1" sends PassWord and
                    // LoginID; otherwise IsNeedCADogNum "3" sends BiaoShuDogNum; otherwise CertSN
                    // and LoginID are sent. Each call passes the chosen code last.
                    if (strIsShowRecord == "1")
                    {
                        // In the password path the signature is rebuilt with the encrypted
                        // PassWord in place of CertSN.
                        strMD5Text = "**YOUR_APP_ID" + PassWord + LoginID + BiaoShuDogNum + "##";
                        strMD5 = TorveRex.Bizlogic.ComFunction.GetMD5(strMD5Text);
                        Application.DoEvents();
                        oXml = ComFunction.InvokeWebService(TBContext.BasicDB.WebServiceIP, "WebService", "GetAllQyInfoByPwd"
                            , new string[]{   
                                        strMD5, "YOUR_APP_ID", "", PassWord, LoginID ,danweitype
                                    });
                    }
                    else if (TBContext.BasicDB.IsNeedCADogNum == "3")
                    {
                        oXml = ComFunction.InvokeWebService(TBContext.BasicDB.WebServiceIP, "WebService", "GetAllQyInfoByBiaoShuDogNum"
                            , new string[]{   
                                        strMD5, "YOUR_APP_ID", "", BiaoShuDogNum ,danweitype
                                    });
                    }
                    else
                    {
                        oXml = ComFunction.InvokeWebService(TBContext.BasicDB.WebServiceIP, "WebService", "GetAllQyInfo"
                            , new string[]{   
                                        strMD5, "YOUR_APP_ID", "", CertSN, LoginID ,danweitype
                                    });
                    }
                    string strXML = "";
                    // A null result leaves strXML empty. LoadXml then throws XmlException on the
                    // empty string, which the general catch reports and recovers from.
                    if (oXml != null)
                    {
                        strXML = oXml.ToString();
                    }
                    XmlDocument xdoc = new XmlDocument();
                    xdoc.LoadXml(strXML.ToString());

                    #region 获取企业及其信誉等人员
                    TBContext_DoProcess("", 0, 100, 25);
                    // The unit guid is the text before the first '★' in DanWeiGuid of the first
                    // child of the A0 Main node. DanWeiGuid "G1★x" gives "G1", and a value without
                    // '★' is taken whole. A missing A0 node or a node with no child throws and
                    // ends in the general catch.
                    string strCurrDWGuid = GetNodeValue(xdoc.SelectSingleNode("/ZhengType/Main[@Type='A0']").ChildNodes[0], "DanWeiGuid").Split('★')[0];
                    string strCurrDWName = GetNodeValue(xdoc.SelectSingleNode("/ZhengType/Main[@Type='A0']").ChildNodes[0], "DanWeiName");
                    // An empty guid ends the run: progress is set to 100, the opaque layer is
                    // hidden and the controls are re-enabled. The finally block still calls
                    // CloseConn.
                    if (string.IsNullOrEmpty(strCurrDWGuid))
                    {
                        MsgBox.ShowWarning("未找到会员信息!");
                        TBContext_DoProcess("", 0, 100, 100);
                        HideOpaqueLayer();
                        btnOk.Enabled = true;
                        btnClose.Enabled = true;
                        panUserList.Enabled = true;
                        return;
                    }
                    // Every table keys the unit by guid plus the chosen code, e.g. "G1" with code
                    // 13 becomes "G1★13". Fetches for different codes of the same unit therefore
                    // keep separate rows.
                    strCurrDWGuid = strCurrDWGuid + "★" + TBContext.ProjectFileInfo.CurrentProject.DanWeType;
                    // The progress value moves in steps of five from 25 up to 95 as the calls
                    // proceed.
                    QyXinYongInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 30);
                    QyPMListInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 35);
                    QyAQSCInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 40);
                    QyRyListInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 45);
                    QyZCZJSInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 50);
                    // The three calls differ only in MyType 0, 1 and 2. Each deletes only rows of
                    // its own MyType, so the calls do not erase one another. In the DQPuTian
                    // override all three read the same A5 node, so the same records are stored
                    // once per MyType.
                    QyYeJiInfo(xdoc, strCurrDWGuid, strCurrDWName, "0", db);
                    QyYeJiInfo(xdoc, strCurrDWGuid, strCurrDWName, "1", db);
                    QyYeJiInfo(xdoc, strCurrDWGuid, strCurrDWName, "2", db);
                    TBContext_DoProcess("", 0, 100, 55);
                    QyCaiWuInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 60);
                    QyXinYuInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 65);
                    QySuSongInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 70);
                    QyZaiJianXMInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 75);
                    QyQiTaInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 80);
                    QyZJLZGInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 85);
                    QyQiTaZhengMingInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 90);
                    QyOtherInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                    TBContext_DoProcess("", 0, 100, 95);
                    // GetExtProjectInfor receives the signature from whichever path ran above. In
                    // the password path that is the PassWord-based one.
                    GetExtProjectInfor(strMD5);

                    // Each form with DisplayType 5, 6, 7, 14 or 23 gets its own DeletePDF call
                    // with that row's FileName and FileCatalog.
                    DataView dv = TBContext.ProjectFileInfo.ExecuteDataView("select FileName,FileCatalog from TBFileForm where DisplayType in (5,6,7,14,23)");
                    #region 删除下载下来的PDF
                    foreach (DataRowView drv in dv)
                    {
                        TBContext.ProjectFileInfo.DeletePDF(drv["FileName"].ToString(), drv["FileCatalog"].ToString());
                    }
                    #endregion
                    // The fetch date is cleared on every successful run. It is set again below
                    // only when ShowZhiLiaoIP contains "mirror" in any letter case.
                    TBContext.ProjectFileInfo.ExecuteNonQuery("update  ProjectInfor set FetchHuiYuanInfoDate=null");

                    if (TBContext.BasicDB.ShowZhiLiaoIP.ToLower().Contains("mirror"))
                    {
                        object oDate = ComFunction.InvokeWebService(TBContext.BasicDB.WebServiceIP,
                            "WebService", "GetSysDate", new string[0]);

                        DateTime time = DateTime.Now;
                        // If the server's date text fails to parse, TryParse sets time to
                        // DateTime.MinValue and overwrites the DateTime.Now it started with. A
                        // null oDate throws at ToString and goes to the general catch.
                        DateTime.TryParse(oDate.ToString(), out time);

                        // The value is formatted with the invariant culture, so the stored text
                        // does not depend on the machine's regional settings.
                        TBContext.ProjectFileInfo.CurrentProject.FetchHuiYuanInfoDate = time.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                        TBContext.ProjectFileInfo.ExecuteNonQuery("update  ProjectInfor set FetchHuiYuanInfoDate='" + TBContext.ProjectFileInfo.CurrentProject.FetchHuiYuanInfoDate + "'");
                    }
                    xdoc = null;
                    TBContext_DoProcess("", 0, 100, 100);
                    // Files whose catalog has DisplayType 5, 6, 7 or 23 get IsQianZhang and
                    // IsPdfMarked reset to 0. DisplayType 14 is in the PDF deletion set above but
                    // not in this one.
                    TBContext.ProjectFileInfo.ExecuteNonQuery("update TBFiles set IsQianZhang=0,IsPdfMarked=0 where FileCatalog in (select FileCatalog from TBFileForm  where DisplayType =23 or DisplayType=5 or DisplayType=6 or DisplayType=7)");
                    MsgBox.ShowInformation("获取成功!");
                    #endregion
                }
                catch (System.Threading.ThreadAbortException)
                { }
                catch (Exception ex)
                {
                    // Any other failure is logged and shown with its message, progress is reset to
                    // 0 and the controls are re-enabled. A ThreadAbortException is caught above
                    // and leaves the controls disabled.
                    TorveRex.Bizlogic.Golobal.Log.Error("获取失败!出错信息", ex);
                    MsgBox.ShowError("获取失败!出错信息:" + ex.Message);
                    TBContext_DoProcess("", 0, 100, 0);
                    btnOk.Enabled = true;
                    btnClose.Enabled = true;
                    panUserList.Enabled = true;
                }
                finally
                {
                    // This runs on success, on the early return and after both catches, so
                    // CloseConn is called once per call to Do.
                    db.CloseConn();
                }
            }
        }

        /// <summary>
        /// Outside DQPuTian the base version runs. Here the A0 node becomes a three-level tree in
        /// QyXinYongList under one Guid: IsNode 0 for each unit child, 1 for each DetailZheng under
        /// it, and 2 for each file child of that. A missing A0 node returns before anything is
        /// deleted.
        /// </summary>
        protected override void QyXinYongInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db)
        {
            if (TBContext.DQInfo != "DQPuTian")
            {
                base.QyXinYongInfo(xdoc, strCurrDWGuid, strCurrDWName, db);
                return;
            }
            XmlNode xnodeOne = xdoc.SelectSingleNode("/ZhengType/Main[@Type='A0']");
            if (xnodeOne == null)
                return;
            // Earlier choices are read first because the delete below removes them. Each key is
            // DWName and MC joined by a comma, matching the column list given here and the
            // Contains check later.
            ArrayList arrChoose = GetIsChooseGuidlst("QyXinYongList", "DWName,MC", "guid = '" + SqlEscape(strCurrDWGuid) + "'", db);

            db.ExecuteNonQuery("delete from QyXinYongList where guid = '" + SqlEscape(strCurrDWGuid) + "'");
            // The always-false condition 1<>1 returns no rows but still gives a DataTable with the
            // table's schema, which NewRow uses.
            DataTable dtTarget = db.ExecuteDataView("select * from QyXinYongList where 1<>1 ").Table;
            foreach (XmlNode xnodeTmp in xnodeOne.ChildNodes)
            {
                #region 人员信息

                DataRow drTmp = dtTarget.NewRow();

                // On a level 0 row, mc and Type come from the A0 Main node itself, not from the
                // child. A missing attribute makes .Value throw on null.
                drTmp["mc"] = xnodeOne.Attributes["mc"].Value;
                drTmp["Type"] = xnodeOne.Attributes["Type"].Value;

                drTmp["Guid"] = strCurrDWGuid;
                drTmp["DWName"] = GetNodeValue(xnodeTmp, "DanWeiName");
                drTmp["ZhuCeAddress"] = GetNodeValue(xnodeTmp, "AreaName");
                drTmp["LianXiRen"] = GetNodeValue(xnodeTmp, "LocalLianXiRen");
                drTmp["TelPhone"] = GetNodeValue(xnodeTmp, "LocalTel");
                drTmp["ChuanZhen"] = GetNodeValue(xnodeTmp, "LocalFax");
                drTmp["NetAddress"] = GetNodeValue(xnodeTmp, "WebAddress");

                drTmp["FaDingDBR"] = GetNodeValue(xnodeTmp, "FaRen");
                drTmp["FaDingDBRZhiChen"] = GetNodeValue(xnodeTmp, "FaRenZhiCheng");
                drTmp["JiShuFuZeRen"] = GetNodeValue(xnodeTmp, "JiShuFuZheRenName");
                drTmp["JiShuFuZeRenZhiCheng"] = GetNodeValue(xnodeTmp, "JiShuFuZheRenZhiCheng");
                drTmp["ChengLiDate"] = GetNodeValue(xnodeTmp, "ChenLiTime");
                drTmp["ZiZhilevel"] = GetNodeValue(xnodeTmp, "MainZiZhiDengJi");
                drTmp["YingYeZhiZhaoHao"] = GetNodeValue(xnodeTmp, "LiCenCeNum");
                drTmp["ShenChanHao"] = GetNodeValue(xnodeTmp, "AnQuanXuKeZhenNum");
                drTmp["KaiHuBank"] = GetNodeValue(xnodeTmp, "BaoZhengJinBank");
                drTmp["ZhangHao"] = GetNodeValue(xnodeTmp, "BaoZhengJinAccount");
                drTmp["ZhuCeZiBen"] = GetNodeValue(xnodeTmp, "ZhuCeZiBen");
                drTmp["JinYingFanWei"] = GetNodeValue(xnodeTmp, "JinYingFanWei");
                drTmp["QYZiZhi"] = GetNodeValue(xnodeTmp, "QYZiZhi");
                drTmp["ZuZhiJiGou"] = GetNodeValue(xnodeTmp, "UnitOrgNum");
                // CurrentProject.DanWeType holds the code Do saved before calling, so every level
                // 0 row carries the chosen code.
                drTmp["DanWeiType"] = TBContext.ProjectFileInfo.CurrentProject.DanWeType;
                drTmp["IsNode"] = 0;
                // Only level 0 rows restore an earlier choice. drTmp["MC"] finds the mc column
                // because DataRow column lookup falls back to a case-insensitive match. Rows at
                // levels 1 and 2 always start chosen.
                drTmp["IsChoose"] = arrChoose.Contains(drTmp["DWName"] + "," + drTmp["MC"]);



                dtTarget.Rows.Add(drTmp);

                #endregion
                // Only children named DetailZheng become level 1 rows; other child elements are
                // skipped.
                foreach (XmlNode xnodeIn in xnodeTmp.ChildNodes)
                {
                    if (xnodeIn.Name != "DetailZheng")
                        continue;
                    DataRow drTmpIn = dtTarget.NewRow();

                    drTmpIn["DWName"] = GetNodeValue(xnodeTmp, "DanWeiName");
                    drTmpIn["Guid"] = strCurrDWGuid;
                    drTmpIn["mc"] = xnodeIn.Attributes["mc"].Value;
                    drTmpIn["Type"] = xnodeIn.Attributes["Type"].Value;

                    drTmpIn["IsNode"] = 1;
                    drTmpIn["IsChoose"] = true;
                    dtTarget.Rows.Add(drTmpIn);
                    // Each child of a DetailZheng becomes a file row. It copies its parent's mc
                    // and Type and adds the FileID and FileGuid attributes, which must both be
                    // present.
                    foreach (XmlNode xnodeTmp1 in xnodeIn.ChildNodes)
                    {
                        DataRow drTmpIn2 = dtTarget.NewRow();

                        drTmpIn2["DWName"] = GetNodeValue(xnodeTmp, "DanWeiName");
                        drTmpIn2["Guid"] = strCurrDWGuid;
                        drTmpIn2["Type"] = xnodeIn.Attributes["Type"].Value;//0

                        drTmpIn2["mc"] = xnodeIn.Attributes["mc"].Value;//0

                        drTmpIn2["FileId"] = xnodeTmp1.Attributes["FileID"].Value;
                        drTmpIn2["FileGuid"] = xnodeTmp1.Attributes["FileGuid"].Value;
                        drTmpIn2["IsNode"] = 2;
                        drTmpIn2["IsChoose"] = true;
                        dtTarget.Rows.Add(drTmpIn2);
                    }
                }
            }
            // All rows are added in one InsertBatch call after the whole tree is built.
            db.InsertBatch("QyXinYongList", dtTarget);

            #region 隐藏掉当前单位节点
            // The count covers the whole table, not just this guid. When exactly one level 0 row
            // exists, every row in QyXinYongList is marked chosen; with two or more units, choices
            // stay as restored. This runs through TBContext.ProjectFileInfo rather than db.
            int iTmp = TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from QyXinYongList where IsNode=0");
            if (iTmp == 1)
            {
                TBContext.ProjectFileInfo.ExecuteNonQuery("update QyXinYongList set IsChoose=true ");
            }
            #endregion
        }

        /// <summary>
        /// Outside DQPuTian the base version runs. Rows go to QyYeJiList, keyed by danweiguid and
        /// MyType. Every level uses the record's YJGuid as Guid, so child rows group under their
        /// parent.
        /// </summary>
        protected override void QyYeJiInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, string MyType, DB db)
        {
            if (TBContext.DQInfo != "DQPuTian")
            {
                base.QyYeJiInfo(xdoc, strCurrDWGuid, strCurrDWName, MyType, db);
                return;
            }
            // A missing A5 node returns before the delete, so this MyType's old rows are kept.
            XmlNode xnodeOne = xdoc.SelectSingleNode("/ZhengType/Main[@Type='A5']");
            if (xnodeOne == null)
                return;

            #region 插入数据
            DataTable dtTarget = db.ExecuteDataView("select * from QyYeJiList where 1<>1 ").Table;
            // Earlier choices are read only from level 0 rows of this MyType, keyed by Guid and
            // MC. MyType goes into the SQL as bare text, so it has to be numeric, as Do's 0, 1 and
            // 2 are.
            ArrayList arrChoose = GetIsChooseGuidlst("QyYeJiList", "Guid,MC", "danweiguid = '" + SqlEscape(strCurrDWGuid) + "' and IsNode=0 and myType=" + MyType, db);

            // This delete goes through TBContext.ProjectFileInfo, while the choice list and the
            // insert use db. It removes only this MyType's rows for the unit.
            TBContext.ProjectFileInfo.ExecuteNonQuery("delete from QyYeJiList where danweiguid = '" + SqlEscape(strCurrDWGuid) + "' and MyType=" + MyType);
            foreach (XmlNode xnodeTmp in xnodeOne.ChildNodes)
            {
                #region 业绩信息

                DataRow drTmp = dtTarget.NewRow();


                drTmp["danweiguid"] = strCurrDWGuid;
                drTmp["danweiname"] = strCurrDWName;
                drTmp["mc"] = xnodeOne.Attributes["mc"].Value;
                drTmp["Type"] = xnodeOne.Attributes["Type"].Value;

                drTmp["Guid"] = GetNodeValue(xnodeTmp, "YJGuid");
                drTmp["XMname"] = GetNodeValue(xnodeTmp, "YJName");
                drTmp["JianSheDW"] = GetNodeValue(xnodeTmp, "JianSheDanWei");
                drTmp["PGuid"] = GetNodeValue(xnodeTmp, "PMGuid");
                drTmp["PName"] = GetNodeValue(xnodeTmp, "PMName");
                drTmp["ZhongBiaoJia"] = GetNodeValue(xnodeTmp, "ZhongBiaoPrice");
                drTmp["ZhongBiaoFL"] = GetNodeValue(xnodeTmp, "ZhongBiaoFeiLv");
                drTmp["ZhongBiaoDate"] = GetNodeValue(xnodeTmp, "ZhongBiaoDate");
                drTmp["MyType"] = MyType;
                drTmp["IsNode"] = 0;
                // Example: a record with Guid Y1 and mc M that was chosen before matches the key
                // "Y1,M" and starts chosen again. A record seen for the first time starts
                // unchosen.
                drTmp["IsChoose"] = arrChoose.Contains(drTmp["Guid"] + "," + drTmp["MC"]);

                drTmp["jiansheguimo"] = GetNodeValue(xnodeTmp, "BiaoDuanSize");
                drTmp["kaigongdate"] = GetNodeValue(xnodeTmp, "KaiGongDate");
                drTmp["jungongdate"] = GetNodeValue(xnodeTmp, "JunGongDate");

                dtTarget.Rows.Add(drTmp);

                #endregion

                #region 具体项目
                foreach (XmlNode xnodeIn in xnodeTmp.ChildNodes)
                {
                    if (xnodeIn.Name != "DetailZheng")
                        continue;
                    DataRow drTmpIn = dtTarget.NewRow();

                    drTmpIn["danweiguid"] = strCurrDWGuid;
                    drTmpIn["danweiname"] = strCurrDWName;
                    drTmpIn["Guid"] = GetNodeValue(xnodeTmp, "YJGuid");
                    drTmpIn["mc"] = xnodeIn.Attributes["mc"].Value;
                    drTmpIn["Type"] = xnodeIn.Attributes["Type"].Value;
                    drTmpIn["MyType"] = MyType;
                    drTmpIn["IsNode"] = 1;
                    drTmpIn["IsChoose"] = true;
                    dtTarget.Rows.Add(drTmpIn);
                    foreach (XmlNode xnodeTmp1 in xnodeIn.ChildNodes)
                    {
                        DataRow drTmpIn2 = dtTarget.NewRow();

                        drTmpIn2["danweiguid"] = strCurrDWGuid;
                        drTmpIn2["danweiname"] = strCurrDWName;
                        drTmpIn2["Guid"] = GetNodeValue(xnodeTmp, "YJGuid"); ;
                        drTmpIn2["Type"] = xnodeIn.Attributes["Type"].Value;//0

                        drTmpIn2["mc"] = xnodeIn.Attributes["mc"].Value;//0

                        drTmpIn2["FileId"] = xnodeTmp1.Attributes["FileID"].Value;
                        drTmpIn2["MyType"] = MyType;
                        drTmpIn2["FileGuid"] = xnodeTmp1.Attributes["FileGuid"].Value;
                        drTmpIn2["IsNode"] = 2;
                        drTmpIn2["IsChoose"] = true;
                        dtTarget.Rows.Add(drTmpIn2);
                    }
                }
                #endregion
            }

            #endregion

            // All of this MyType's rows are added in one call after the loop.
            db.InsertBatch("QyYeJiList", dtTarget);
        }

        /// <summary>
        /// Only DQPuTian, DQZhangZhou and DQLongYan are handled here; any other area defers to the
        /// base. All three branches build the same three-level QyPMList tree from the A1 node,
        /// keyed by PMGuid. They differ in which fields they copy, how myType is set and which old
        /// rows they delete.
        /// </summary>
        public override void QyPMListInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db, string myType = "")
        {
            if (TBContext.DQInfo != "DQPuTian" && TBContext.DQInfo != "DQZhangZhou" && TBContext.DQInfo != "DQLongYan")
            {
                base.QyPMListInfo(xdoc, strCurrDWGuid, strCurrDWName, db, myType);
                return;
            }
            // For DQZhangZhou, myType comes from the project's code: "15" gives "0", "16" gives
            // "1", and any other code keeps the passed value, which is empty by default.
            if (TBContext.DQInfo == "DQZhangZhou")
            {
                if (TBContext.ProjectFileInfo.CurrentProject.DanWeType == "15")
                {
                    myType = "0";
                }
                else if (TBContext.ProjectFileInfo.CurrentProject.DanWeType == "16")
                {
                    myType = "1";
                }
                // A missing A1 node returns before the delete, so the old rows are kept.
                XmlNode xnodeOne1 = xdoc.SelectSingleNode("/ZhengType/Main[@Type='A1']");
                if (xnodeOne1 == null)
                    return;
                ArrayList arrChoose1 = GetIsChooseGuidlst("QyPMList", "Guid,MC", "danweiguid = '" + SqlEscape(strCurrDWGuid) + "'", db);

                // An empty myType deletes all of the unit's rows and leaves the myType column
                // unset on the new rows. A set myType deletes only rows with that MyType.
                if (string.IsNullOrEmpty(myType))
                {
                    db.ExecuteNonQuery("delete from QyPMList where danweiguid = '" + SqlEscape(strCurrDWGuid) + "'");
                }
                else
                {
                    db.ExecuteNonQuery("delete from QyPMList where danweiguid = '" + SqlEscape(strCurrDWGuid) + "' and MyType=" + myType);
                }
                DataTable dtTarget1 = db.ExecuteDataView("select * from QyPMList where 1<>1 ").Table;
                foreach (XmlNode xnodeTmp in xnodeOne1.ChildNodes)
                {
                    DataRow drTmp = dtTarget1.NewRow();

                    drTmp["danweiguid"] = strCurrDWGuid;
                    drTmp["danweiname"] = strCurrDWName;
                    drTmp["mc"] = xnodeOne1.Attributes["mc"].Value;
                    drTmp["Type"] = xnodeOne1.Attributes["Type"].Value;

                    drTmp["Guid"] = GetNodeValue(xnodeTmp, "PMGuid");
                    drTmp["Pmname"] = GetNodeValue(xnodeTmp, "PMName");
                    drTmp["PmAge"] = GetNodeValue(xnodeTmp, "PMAge");
                    drTmp["PmSFZH"] = GetNodeValue(xnodeTmp, "PMIDCardNo");
                    drTmp["PmZhiChen"] = GetNodeValue(xnodeTmp, "ZhiCheng");
                    drTmp["PmZhiWu"] = GetNodeValue(xnodeTmp, "ZhiWu");
                    drTmp["PmJZSlevel"] = GetNodeValue(xnodeTmp, "PMZheng");
                    drTmp["PmXueLi"] = GetNodeValue(xnodeTmp, "XueLi");
                    // Only this branch copies Birthday; the DQPuTian and DQLongYan branches leave
                    // it unset.
                    drTmp["Birthday"] = GetNodeValue(xnodeTmp, "Birthday");
                    drTmp["PmZhuanYe"] = GetNodeValue(xnodeTmp, "StudyZy");

                    drTmp["IsNode"] = 0;
                    if (!string.IsNullOrEmpty(myType))
                    {
                        drTmp["myType"] = myType;
                    }
                    drTmp["IsChoose"] = arrChoose1.Contains(drTmp["Guid"] + "," + drTmp["MC"]);

                    dtTarget1.Rows.Add(drTmp);

                    foreach (XmlNode xnodeIn in xnodeTmp.ChildNodes)
                    {
                        if (xnodeIn.Name != "DetailZheng")
                            continue;
                        DataRow drTmpIn = dtTarget1.NewRow();

                        drTmpIn["danweiguid"] = strCurrDWGuid;
                        drTmpIn["danweiname"] = strCurrDWName;
                        drTmpIn["Guid"] = GetNodeValue(xnodeTmp, "PMGuid");

                        drTmpIn["mc"] = xnodeIn.Attributes["mc"].Value;
                        drTmpIn["Type"] = xnodeIn.Attributes["Type"].Value;
                        drTmpIn["IsNode"] = 1;
                        drTmpIn["IsChoose"] = true;
                        if (!string.IsNullOrEmpty(myType))
                        {
                            drTmpIn["myType"] = myType;
                        }
                        dtTarget1.Rows.Add(drTmpIn);
                        foreach (XmlNode xnodeTmp1 in xnodeIn.ChildNodes)
                        {

                            DataRow drTmpIn2 = dtTarget1.NewRow();

                            drTmpIn2["danweiguid"] = strCurrDWGuid;
                            drTmpIn2["danweiname"] = strCurrDWName;
                            drTmpIn2["Guid"] = GetNodeValue(xnodeTmp, "PMGuid"); ;
                            drTmpIn2["Type"] = xnodeIn.Attributes["Type"].Value;//0

                            drTmpIn2["mc"] = xnodeIn.Attributes["mc"].Value;//0

                            drTmpIn2["FileId"] = xnodeTmp1.Attributes["FileID"].Value;
                            drTmpIn2["FileGuid"] = xnodeTmp1.Attributes["FileGuid"].Value;
                            drTmpIn2["IsNode"] = 2;
                            drTmpIn2["IsChoose"] = true;
                            if (!string.IsNullOrEmpty(myType))
                            {
                                drTmpIn2["myType"] = myType;
                            }
                            dtTarget1.Rows.Add(drTmpIn2);
                        }
                    }
                }
                db.InsertBatch("QyPMList", dtTarget1);

                return;
            }
            // The DQPuTian branch uses myType as passed. It also fills PMZJNo, Duty and
            // NowSubject, which the DQZhangZhou branch leaves unset.
            if (TBContext.DQInfo == "DQPuTian")
            {
                XmlNode xnodeOne = xdoc.SelectSingleNode("/ZhengType/Main[@Type='A1']");
                if (xnodeOne == null)
                    return;

                ArrayList arrChoose = GetIsChooseGuidlst("QyPMList", "Guid,MC", "danweiguid = '" + SqlEscape(strCurrDWGuid) + "'", db);

                if (string.IsNullOrEmpty(myType))
                {
                    db.ExecuteNonQuery("delete from QyPMList where danweiguid = '" + SqlEscape(strCurrDWGuid) + "'");
                }
                else
                {
                    db.ExecuteNonQuery("delete from QyPMList where danweiguid = '" + SqlEscape(strCurrDWGuid) + "' and MyType=" + myType);
                }
                DataTable dtTarget = db.ExecuteDataView("select * from QyPMList where 1<>1 ").Table;
                foreach (XmlNode xnodeTmp in xnodeOne.ChildNodes)
                {
                    #region 视图项目经理信息

                    DataRow drTmp = dtTarget.NewRow();

                    drTmp["danweiguid"] = strCurrDWGuid;
                    drTmp["danweiname"] = strCurrDWName;
                    drTmp["mc"] = xnodeOne.Attributes["mc"].Value;
                    drTmp["Type"] = xnodeOne.Attributes["Type"].Value;

                    drTmp["Guid"] = GetNodeValue(xnodeTmp, "PMGuid");
                    drTmp["Pmname"] = GetNodeValue(xnodeTmp, "PMName");
                    drTmp["PmAge"] = GetNodeValue(xnodeTmp, "PMAge");
                    drTmp["PmSFZH"] = GetNodeValue(xnodeTmp, "PMIDCardNo");
                    drTmp["PmZhiChen"] = GetNodeValue(xnodeTmp, "ZhiCheng");
                    drTmp["PmZhiWu"] = GetNodeValue(xnodeTmp, "ZhiWu");
                    drTmp["PmJZSlevel"] = GetNodeValue(xnodeTmp, "PMZheng");
                    drTmp["PmXueLi"] = GetNodeValue(xnodeTmp, "XueLi");

                    drTmp["PmZhuanYe"] = GetNodeValue(xnodeTmp, "StudyZy");

                    // Within this branch DQInfo is always DQPuTian, so PMZJNo is read from
                    // ZhengNO.
                    if (TBContext.DQInfo == "DQPuTian")
                    {
                        drTmp["PMZJNo"] = GetNodeValue(xnodeTmp, "ZhengNO");
                    }
                    else
                    {
                        drTmp["PMZJNo"] = GetNodeValue(xnodeTmp, "PMZhengID");
                    }
                    // Duty is filled from SafeZhengCode, and NowSubject below from PMSex.
                    drTmp["Duty"] = GetNodeValue(xnodeTmp, "SafeZhengCode");

                    drTmp["NowSubject"] = GetNodeValue(xnodeTmp, "PMSex");
                    drTmp["IsNode"] = 0;
                    if (!string.IsNullOrEmpty(myType))
                    {
                        drTmp["myType"] = myType;
                    }
                    drTmp["IsChoose"] = arrChoose.Contains(drTmp["Guid"] + "," + drTmp["MC"]);

                    dtTarget.Rows.Add(drTmp);

                    #endregion

                    #region 视图建造师安全岗位

                    foreach (XmlNode xnodeIn in xnodeTmp.ChildNodes)
                    {
                        if (xnodeIn.Name != "DetailZheng")
                            continue;
                        DataRow drTmpIn = dtTarget.NewRow();

                        drTmpIn["danweiguid"] = strCurrDWGuid;
                        drTmpIn["danweiname"] = strCurrDWName;
                        drTmpIn["Guid"] = GetNodeValue(xnodeTmp, "PMGuid");

                        drTmpIn["mc"] = xnodeIn.Attributes["mc"].Value;
                        drTmpIn["Type"] = xnodeIn.Attributes["Type"].Value;
                        drTmpIn["IsNode"] = 1;
                        drTmpIn["IsChoose"] = true;
                        if (!string.IsNullOrEmpty(myType))
                        {
                            drTmpIn["myType"] = myType;
                        }
                        dtTarget.Rows.Add(drTmpIn);
                        foreach (XmlNode xnodeTmp1 in xnodeIn.ChildNodes)
                        {

                            DataRow drTmpIn2 = dtTarget.NewRow();

                            drTmpIn2["danweiguid"] = strCurrDWGuid;
                            drTmpIn2["danweiname"] = strCurrDWName;
                            drTmpIn2["Guid"] = GetNodeValue(xnodeTmp, "PMGuid"); ;
                            drTmpIn2["Type"] = xnodeIn.Attributes["Type"].Value;//0

                            drTmpIn2["mc"] = xnodeIn.Attributes["mc"].Value;//0

                            drTmpIn2["FileId"] = xnodeTmp1.Attributes["FileID"].Value;
                            drTmpIn2["FileGuid"] = xnodeTmp1.Attributes["FileGuid"].Value;
                            drTmpIn2["IsNode"] = 2;
                            drTmpIn2["IsChoose"] = true;
                            if (!string.IsNullOrEmpty(myType))
                            {
                                drTmpIn2["myType"] = myType;
                            }
                            dtTarget.Rows.Add(drTmpIn2);
                        }
                    }
                    #endregion
                }
                db.InsertBatch("QyPMList", dtTarget);
                return;

            }
            // The DQLongYan branch matches old rows under both the composite guid and its part
            // before '★'. Rows stored under the bare unit guid are therefore replaced too.
            if (TBContext.DQInfo == "DQLongYan")
            {
                XmlNode xnodeOne = xdoc.SelectSingleNode("/ZhengType/Main[@Type='A1']");
                if (xnodeOne == null)
                    return;
                ArrayList arrChoose = GetIsChooseGuidlst("QyPMList", "Guid,MC", "danweiguid = '" + SqlEscape(strCurrDWGuid) + "'", db);
                // Before the delete, dv keeps the previously chosen level 0 rows under either guid
                // form. After the delete it is the only copy of their stored values.
                DataView dv = db.ExecuteDataView("select * from QyPMList where (danweiguid = '" + SqlEscape(strCurrDWGuid) + "' or danweiguid ='" + SqlEscape(strCurrDWGuid.Split('★')[0]) + "') and IsChoose=true and IsNode=0");

                if (string.IsNullOrEmpty(myType))
                {
                    // The delete covers both guid forms; a set myType narrows it to that MyType.
                    db.ExecuteNonQuery("delete from QyPMList where (danweiguid = '" + SqlEscape(strCurrDWGuid) + "'or danweiguid ='" + SqlEscape(strCurrDWGuid.Split('★')[0]) + "')");
                }
                else
                {
                    db.ExecuteNonQuery("delete from QyPMList where (danweiguid = '" + SqlEscape(strCurrDWGuid) + "'or danweiguid ='" + SqlEscape(strCurrDWGuid.Split('★')[0]) + "') and MyType=" + myType);
                }
                DataTable dtTarget = db.ExecuteDataView("select * from QyPMList where 1<>1 ").Table;
                foreach (XmlNode xnodeTmp in xnodeOne.ChildNodes)
                {
                    #region 视图项目经理信息

                    DataRow drTmp = dtTarget.NewRow();

                    drTmp["danweiguid"] = strCurrDWGuid;
                    drTmp["danweiname"] = strCurrDWName;
                    drTmp["mc"] = xnodeOne.Attributes["mc"].Value;
                    drTmp["Type"] = xnodeOne.Attributes["Type"].Value;
                    drTmp["Guid"] = GetNodeValue(xnodeTmp, "PMGuid");
                    drTmp["Pmname"] = GetNodeValue(xnodeTmp, "PMName");
                    drTmp["PmAge"] = GetNodeValue(xnodeTmp, "PMAge");
                    drTmp["PmSFZH"] = GetNodeValue(xnodeTmp, "PMIDCardNo");
                    drTmp["PmZhiChen"] = GetNodeValue(xnodeTmp, "ZhiCheng");
                    drTmp["PmZhiWu"] = GetNodeValue(xnodeTmp, "ZhiWu");
                    drTmp["PmJZSlevel"] = GetNodeValue(xnodeTmp, "PMZheng");
                    drTmp["PmXueLi"] = GetNodeValue(xnodeTmp, "XueLi");
                    drTmp["PmZhuanYe"] = GetNodeValue(xnodeTmp, "StudyZy");
                    drTmp["NowSubject"] = GetNodeValue(xnodeTmp, "PMSex");
                    drTmp["IsNode"] = 0;
                    if (!string.IsNullOrEmpty(myType))
                    {
                        drTmp["myType"] = myType;
                    }
                    // arrChoose was read with the composite guid only, so an old row stored under
                    // the bare guid does not set IsChoose here.
                    drTmp["IsChoose"] = arrChoose.Contains(drTmp["Guid"] + "," + drTmp["MC"]);

                    // When a new level 0 row matches an earlier choice, GetDBValue receives the
                    // snapshot and the new row, keyed on Guid.
                    if (arrChoose.Contains(drTmp["Guid"] + "," + drTmp["MC"]))
                    {
                        GetDBValue(dv, "Guid", drTmp);
                    }

                    dtTarget.Rows.Add(drTmp);
                    #endregion

                    #region 视图建造师安全岗位

                    foreach (XmlNode xnodeIn in xnodeTmp.ChildNodes)
                    {
                        if (xnodeIn.Name != "DetailZheng")
                            continue;
                        DataRow drTmpIn = dtTarget.NewRow();

                        drTmpIn["danweiguid"] = strCurrDWGuid;
                        drTmpIn["danweiname"] = strCurrDWName;
                        drTmpIn["Guid"] = GetNodeValue(xnodeTmp, "PMGuid");

                        drTmpIn["mc"] = xnodeIn.Attributes["mc"].Value;
                        drTmpIn["Type"] = xnodeIn.Attributes["Type"].Value;
                        drTmpIn["IsNode"] = 1;
                        drTmpIn["IsChoose"] = true;
                        if (!string.IsNullOrEmpty(myType))
                        {
                            drTmpIn["myType"] = myType;
                        }
                        dtTarget.Rows.Add(drTmpIn);
                        foreach (XmlNode xnodeTmp1 in xnodeIn.ChildNodes)
                        {

                            DataRow drTmpIn2 = dtTarget.NewRow();

                            drTmpIn2["danweiguid"] = strCurrDWGuid;
                            drTmpIn2["danweiname"] = strCurrDWName;
                            drTmpIn2["Guid"] = GetNodeValue(xnodeTmp, "PMGuid"); ;
                            drTmpIn2["Type"] = xnodeIn.Attributes["Type"].Value;//0

                            drTmpIn2["mc"] = xnodeIn.Attributes["mc"].Value;//0

                            drTmpIn2["FileId"] = xnodeTmp1.Attributes["FileID"].Value;
                            drTmpIn2["FileGuid"] = xnodeTmp1.Attributes["FileGuid"].Value;
                            drTmpIn2["IsNode"] = 2;
                            drTmpIn2["IsChoose"] = true;
                            if (!string.IsNullOrEmpty(myType))
                            {
                                drTmpIn2["myType"] = myType;
                            }
                            dtTarget.Rows.Add(drTmpIn2);
                        }
                    }
                    #endregion
                }
                db.InsertBatch("QyPMList", dtTarget);
                return;
            }
        }

        /// <summary>
        /// This override runs for every area and never calls the base. It rebuilds QyXMManageList
        /// from the A3 node, keyed by XMGLPMGuid, with the same three-level layout and myType
        /// handling as QyPMListInfo. A missing A3 node returns before anything is deleted.
        /// </summary>
        protected override void QyRyListInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db, string myType = "")
        {
            XmlNode xnodeOne = xdoc.SelectSingleNode("/ZhengType/Main[@Type='A3']");
            if (xnodeOne == null)
                return;

            #region 项目管理人员信息

            // Earlier choices, keyed by Guid and MC, are read for the whole unit regardless of
            // myType, before the delete.
            ArrayList arrChoose = GetIsChooseGuidlst("QyXMManageList", "Guid,MC", "danweiguid = '" + SqlEscape(strCurrDWGuid) + "'", db);

            DataTable dtTarget = db.ExecuteDataView("select * from QyXMManageList where 1<>1 ").Table;

            if (string.IsNullOrEmpty(myType))
            {
                db.ExecuteNonQuery("delete from QyXMManageList where danweiguid = '" + SqlEscape(strCurrDWGuid) + "'");
            }
            else
            {
                db.ExecuteNonQuery("delete from QyXMManageList where danweiguid = '" + SqlEscape(strCurrDWGuid) + "' and MyType=" + myType);
            }
            foreach (XmlNode xnodeTmp in xnodeOne.ChildNodes)
            {
                #region 项目管理

                DataRow drTmp = dtTarget.NewRow();

                drTmp["danweiguid"] = strCurrDWGuid;
                drTmp["danweiname"] = strCurrDWName;
                drTmp["mc"] = xnodeOne.Attributes["mc"].Value;
                drTmp["Type"] = xnodeOne.Attributes["Type"].Value;


                drTmp["Guid"] = GetNodeValue(xnodeTmp, "XMGLPMGuid");
                drTmp["Name"] = GetNodeValue(xnodeTmp, "XMGLPMName");
                drTmp["ZhiChen"] = GetNodeValue(xnodeTmp, "ZhiCheng");
                drTmp["ZhiWu"] = GetNodeValue(xnodeTmp, "ZhiWu");
                // The ID number element depends on the area: IDCardNo in DQPuTian and IDCard
                // elsewhere.
                if (TBContext.DQInfo == "DQPuTian")
                {
                    drTmp["SFZH"] = GetNodeValue(xnodeTmp, "IDCardNo");
                }
                else
                {
                    drTmp["SFZH"] = GetNodeValue(xnodeTmp, "IDCard");
                }
                drTmp["ZhengHao"] = GetNodeValue(xnodeTmp, "GangWeiZhengNo");
                drTmp["IsNode"] = 0;
                drTmp["IsChoose"] = arrChoose.Contains(drTmp["Guid"] + "," + drTmp["MC"]);
                if (!string.IsNullOrEmpty(myType))
                {
                    drTmp["myType"] = myType;
                }
                dtTarget.Rows.Add(drTmp);
                #endregion

                #region 中间数据
                // DetailZheng children become level 1 rows, and each of their children becomes a
                // level 2 file row that shares the parent's XMGLPMGuid.
                foreach (XmlNode xnodeIn in xnodeTmp.ChildNodes)
                {
                    if (xnodeIn.Name != "DetailZheng")
                        continue;
                    DataRow drTmpIn = dtTarget.NewRow();

                    drTmpIn["danweiguid"] = strCurrDWGuid;
                    drTmpIn["danweiname"] = strCurrDWName;
                    drTmpIn["Guid"] = GetNodeValue(xnodeTmp, "XMGLPMGuid");

                    drTmpIn["mc"] = xnodeIn.Attributes["mc"].Value;
                    drTmpIn["Type"] = xnodeIn.Attributes["Type"].Value;
                    drTmpIn["IsNode"] = 1;
                    drTmpIn["IsChoose"] = true;
                    if (!string.IsNullOrEmpty(myType))
                    {
                        drTmpIn["myType"] = myType;
                    }
                    dtTarget.Rows.Add(drTmpIn);
                    foreach (XmlNode xnodeTmp1 in xnodeIn.ChildNodes)
                    {
                        DataRow drTmpIn2 = dtTarget.NewRow();

                        drTmpIn2["danweiguid"] = strCurrDWGuid;
                        drTmpIn2["danweiname"] = strCurrDWName;
                        drTmpIn2["Guid"] = GetNodeValue(xnodeTmp, "XMGLPMGuid"); ;
                        drTmpIn2["Type"] = xnodeIn.Attributes["Type"].Value;//0

                        drTmpIn2["mc"] = xnodeIn.Attributes["mc"].Value;//0

                        drTmpIn2["FileId"] = xnodeTmp1.Attributes["FileID"].Value;
                        drTmpIn2["FileGuid"] = xnodeTmp1.Attributes["FileGuid"].Value;
                        drTmpIn2["IsNode"] = 2;
                        drTmpIn2["IsChoose"] = true;
                        if (!string.IsNullOrEmpty(myType))
                        {
                            drTmpIn2["myType"] = myType;
                        }
                        dtTarget.Rows.Add(drTmpIn2);
                    }
                }
                #endregion
            }
            db.InsertBatch("QyXMManageList", dtTarget);
            #endregion
        }

        /// <summary>
        /// Builds the type choices. It asks the service for the account's codes, using the password
        /// call when IsShowRecord is "1" and the certificate call otherwise. It then adds one
        /// RadioButton per non-empty code, with the code in Tag for Do to read back.
        /// </summary>
        public override void GetHuiYuanInfo_Load(object sender, EventArgs e)
        {
            progressBar.Minimum = 0;
            progressBar.Maximum = 100;
            progressBar.Value = 0;
            string[] danweiTyes = null;
            // This is the same signature text Do builds for the certificate path.
            string msgPayText = "**YOUR_APP_ID" + CertSN + LoginID + BiaoShuDogNum + "##";
            string md5 = ComFunction.GetMD5(msgPayText);
            try
            {
                string strIsShowRecord = TorveRex.Bizlogic.@global.BasicDB.Instance.IsShowRecord;
                if (strIsShowRecord == "1")
                {
                    // The password path signs the PassWord left by OnPrepareOpen. If that field is
                    // still empty, an empty string is signed and sent.
                    msgPayText = "**YOUR_APP_ID" + PassWord + LoginID + BiaoShuDogNum + "##";
                    md5 = ComFunction.GetMD5(msgPayText);
                    Application.DoEvents();
                    object o = ComFunction.InvokeWebService(TBContext.BasicDB.WebServiceIP, "WebService", "GetUserTypeListByPwd"
                       , new string[]{   
                                        md5, "YOUR_APP_ID", "", PassWord, LoginID,BiaoShuDogNum
									});
                    // The reply is a semicolon-separated list of codes, e.g. "13;14" gives two
                    // entries. A null reply throws at ToString and ends in the catch below.
                    string retVal = o.ToString();
                    danweiTyes = retVal.Trim().Split(';');
                    // An empty reply splits into one empty entry, so index 0 exists and is set to
                    // "13" as the default code.
                    if (string.IsNullOrEmpty(retVal))
                    {
                        danweiTyes[0] = "13";
                    }
                }
                else
                {
                    object o = ComFunction.InvokeWebService(TBContext.BasicDB.WebServiceIP, "WebService", "GetUserTypeList"
                       , new string[]{   
                                        md5, "YOUR_APP_ID", "", CertSN, LoginID,BiaoShuDogNum
									});
                    string retVal = o.ToString();
                    danweiTyes = retVal.Trim().Split(';');
                    if (string.IsNullOrEmpty(retVal))
                    {
                        danweiTyes[0] = "13";
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure while fetching codes shows the full exception, logs it and closes
                // the form before any button is created.
                System.Windows.Forms.MessageBox.Show("获取身份类型出错,请联系系统管理员！" + ex.ToString());
                TorveRex.Bizlogic.Golobal.Log.Error("获取身份类型出错", ex);
                Close();
                return;
            }

            // Empty entries, such as the last one after a trailing ';', are skipped but still use
            // up an index, so the layout keeps a gap. int.Parse runs outside the try, so a
            // non-numeric code throws here.
            for (int i = 0; i < danweiTyes.Length; i++)
            {
                if (!string.IsNullOrEmpty(danweiTyes[i]))
                {
                    string strName = "";
                    // The choice between the two enums uses CurrentProject.AreaName. A code
                    // neither enum defines keeps its number as the caption, e.g. 99 shows as "99".
                    if (TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQNingDe" || TBContext.ProjectFileInfo.CurrentProject.AreaName == "DQLongYan")
                    {
                        strName = ((Sys_DanWeiType2)int.Parse(danweiTyes[i])).ToString();
                    }
                    else
                    {
                        strName = ((Sys_DanWeiType)int.Parse(danweiTyes[i])).ToString();
                    }
                    RadioButton ra = new RadioButton();
                    ra.AutoSize = true;
                    ra.Size = new System.Drawing.Size(75, 20);
                    // Buttons fill six columns 75 pixels apart, in rows 20 pixels apart starting
                    // 13 pixels down. For example, index 7 is placed at x 75, y 33.
                    ra.Location = new System.Drawing.Point(i % 6 * 75, i / 6 * 20 + 13);
                    ra.Text = strName;
                    ra.Tag = danweiTyes[i];
                    ra.Name = "radioButton" + i;
                    ra.ForeColor = System.Drawing.Color.Black;
                    panUserList.Controls.Add(ra);
                    // For a project with no stored code, index 0 is checked; if that entry was
                    // empty, nothing is checked. Otherwise the button whose code equals the stored
                    // code is checked, and none is if no code matches.
                    if (string.IsNullOrEmpty(TBContext.ProjectFileInfo.CurrentProject.DanWeType))//新创建的项目
                    {
                        if (i == 0)
                        {
                            ra.Checked = true;
                        }
                    }
                    else
                    {
                        if (TBContext.ProjectFileInfo.CurrentProject.DanWeType.Equals(danweiTyes[i]))
                        {
                            ra.Checked = true;
                        }
                    }
                }
            }
        }

        #region 加解密
        /// <summary>
        /// 加密
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string Encrypt(string Text, string sKey)
        {
            // DES-encrypts Text with the default CBC mode and PKCS7 padding and returns the
            // ciphertext as uppercase hex, two characters per byte. Padding rounds up to whole
            // 8-byte blocks and adds a full block on an exact multiple, so 3 input bytes give 16
            // hex characters and 8 give 32.
            System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
            byte[] inputByteArray;
            // Encoding.Default is the machine's active code page on .NET Framework. Decrypt
            // decodes with the same encoding, so text round-trips only under the same setting.
            inputByteArray = System.Text.Encoding.Default.GetBytes(Text);
            // The key is the ASCII bytes of the first 8 characters of the MD5 hex digest of sKey,
            // which is exactly the 8 bytes DES needs. The IV is built the same way, so key and IV
            // are equal.
            des.Key = System.Text.Encoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            des.IV = System.Text.Encoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // CryptoStream in Write mode encrypts what is written to it and passes the result into
            // ms.
            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, des.CreateEncryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock pads and writes the last block; without it ms would lack the final
            // block.
            cs.FlushFinalBlock();
            StringBuilder ret = new StringBuilder();
            // AppendFormat with X2 turns each byte into two uppercase hex digits, e.g. 10 becomes
            // 0A.
            foreach (byte b in ms.ToArray())
            {
                ret.AppendFormat("{0:X2}", b);
            }
            return ret.ToString();
        }


        /// <summary>
        /// 解密
        /// </summary>
        /// <param name="Text"></param>
        /// <param name="sKey"></param>
        /// <returns></returns>
        public static string Decrypt(string Text, string sKey)
        {
            // Reverses Encrypt. Pairs of hex characters become bytes, these are DES-decrypted with
            // a key and IV derived from sKey the same way, and the result is decoded with
            // Encoding.Default.
            System.Security.Cryptography.DESCryptoServiceProvider des = new System.Security.Cryptography.DESCryptoServiceProvider();
            // An odd-length Text drops its last character. For example, "0aFF" gives the bytes 10
            // and 255.
            int len = Text.Length / 2;
            byte[] inputByteArray = new byte[len];
            int x, i;
            for (x = 0; x < len; x++)
            {
                // A pair that is not valid hex makes Convert.ToInt32 throw FormatException.
                i = System.Convert.ToInt32(Text.Substring(x * 2, 2), 16);
                inputByteArray[x] = (byte)i;
            }
            // The key and IV must come from the same sKey that Encrypt used, or the output will
            // not match the original text.
            des.Key = System.Text.Encoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            des.IV = System.Text.Encoding.ASCII.GetBytes(System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(sKey, "md5").Substring(0, 8));
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            System.Security.Cryptography.CryptoStream cs = new System.Security.Cryptography.CryptoStream(ms, des.CreateDecryptor(), System.Security.Cryptography.CryptoStreamMode.Write);
            cs.Write(inputByteArray, 0, inputByteArray.Length);
            // FlushFinalBlock removes the padding. Ciphertext made with another key, or altered,
            // generally fails here with a CryptographicException.
            cs.FlushFinalBlock();
            return System.Text.Encoding.Default.GetString(ms.ToArray());
        }
        #endregion
    }
}
