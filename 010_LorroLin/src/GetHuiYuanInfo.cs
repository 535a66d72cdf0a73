/*
 * Form for syncing the member's company records into the project. OnPrepareOpen runs before the
 * form opens and gathers the identity that the IsNeedCADogNum setting asks for, filling LoginID,
 * CertSN or BiaoShuDogNum. Load calls GetUserTypeList with MD5Token and shows the returned
 * identity types as radio buttons. "开始同步" runs Do. Do saves the chosen type and calls
 * GetAllQyInfo. It takes the company guid from the A0 section and imports sections A0, A1, A3 and
 * A5 through ImportRecords into the Qy* tables. It then deletes the PDFs of member-info forms and
 * stamps the fetch time. The three identity fields are the state shared by the token and every
 * service call.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Data.SQLite;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;
using Alvorio.Data;
using AlvorioWinLib.Common;
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;

namespace LorroLin
{
    /// <summary>
    /// 同步企业诚信库: fetches the member's company records from the member web service (WebServiceIP, SOAP
    /// GetUserTypeList / GetAllQyInfo) for the chosen identity and writes them into the project's Qy* tables. The
    /// reply is ZhengType/Main[@Type][@mc] sections of records; a record's DetailZheng groups hold its certificate files.
    /// What the user chose for this project before (IsChoose) stays chosen.
    /// </summary>
    [TBUI("M_GetHYInfo", false)]
    public class GetHuiYuanInfo : frmBase
    {
        /// <summary>
        /// Sent both inside MD5Token and as its own argument of each service call.
        /// </summary>
        protected const string AppID = "YOUR_APP_ID";
        /// <summary>
        /// The identity fields start empty; OnPrepareOpen fills only the one its mode needs, and
        /// the rest still go out as "".
        /// </summary>
        protected string CertSN = "";
        protected string LoginID = "";
        protected string BiaoShuDogNum = "";
        protected Panel panUserList;
        protected ProgressBar progressBar;
        protected Button btnOk;
        protected Button btnClose;

        public GetHuiYuanInfo()
        {
            Text = "同步企业诚信库";
            ClientSize = new Size(480, 200);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            panUserList = new Panel { Location = new Point(12, 28), Size = new Size(456, 80), AutoScroll = true };
            progressBar = new ProgressBar { Location = new Point(12, 118), Size = new Size(456, 18) };
            btnOk = new Button { Text = "开始同步", Location = new Point(292, 156), Size = new Size(84, 28) };
            btnClose = new Button { Text = "关闭", Location = new Point(384, 156), Size = new Size(84, 28), DialogResult = DialogResult.Cancel };
            btnOk.Click += (s, e) => Do();
            mainPanel.Controls.AddRange(new Control[] { new Label { Text = "身份类型：", Location = new Point(12, 8), AutoSize = true },
                panUserList, progressBar, btnOk, btnClose });
            CancelButton = btnClose;
            Load += GetHuiYuanInfo_Load;
        }

        /// <summary>
        /// Recomputed at each read from the current fields. Example: with only LoginID set to abc,
        /// the hashed text is "**", AppID, "abc", "##" in that order.
        /// </summary>
        protected string MD5Token { get { return ComFunction.GetMD5("**" + AppID + CertSN + LoginID + BiaoShuDogNum + "##"); } }

        /// <summary>
        /// Who the member is, as the settings say (IsNeedCADogNum): 0 the login name asked for, 1 the CA certificate's serial
        /// number, 2 the certificate or else the login name, 3 the dongle number, 4 a certificate serial number asked for.
        /// </summary>
        public override bool OnPrepareOpen()
        {
            // The mode is compared as a string; a value other than "0" to "4" gathers nothing and
            // goes straight to base.OnPrepareOpen.
            if (TBContext.BasicDB.IsNeedCADogNum == "0")//手动输入登陆名
            {
                InputHYLoginID frm = new InputHYLoginID();
                frm.LoginID = "";
                frm.Text = "输入登陆名";
                if (frm.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                LoginID = frm.LoginID;
                if (string.IsNullOrEmpty(LoginID))
                {
                    MsgBox.ShowWarning("请输入登陆名");
                    return false;
                }
            }
            else if (TBContext.BasicDB.IsNeedCADogNum == "1")//CA证书
            {
                // In mode 1 a reported ErrorInfo stops the opening before the serial is even
                // looked at.
                CaCerInfo certinfo = new ZtbCaExternalProxy().GetCertInfo(TBContext.BasicDB.Bid_CAType, TBContext.BasicDB.Bid_KeyType, "GetCertSN", null);
                if (!string.IsNullOrEmpty(certinfo.ErrorInfo))
                {
                    MsgBox.ShowError(certinfo.ErrorInfo);
                    return false;
                }
                CertSN = certinfo.CertSN;
                if (string.IsNullOrEmpty(CertSN))
                {
                    MsgBox.ShowWarning("请确认插入CA数字证书，如再不行，请重新插拔一下！");
                    return false;
                }
            }
            else if (TBContext.BasicDB.IsNeedCADogNum == "2")//CA证书或者登陆名
            {
                // Mode 2 ignores ErrorInfo: an empty serial, for any reason, falls back to asking
                // for a login name.
                CaCerInfo certinfo = new ZtbCaExternalProxy().GetCertInfo(TBContext.BasicDB.Bid_CAType, TBContext.BasicDB.Bid_KeyType, "GetCertSN", null);
                CertSN = certinfo.CertSN;
                if (string.IsNullOrEmpty(CertSN))
                {
                    InputHYLoginID frm = new InputHYLoginID();
                    frm.LoginID = "";
                    if (frm.ShowDialog() != DialogResult.OK)
                    {
                        return false;
                    }
                    LoginID = frm.LoginID;
                    if (string.IsNullOrEmpty(LoginID))
                    {
                        MsgBox.ShowWarning("请输入登陆名");
                        return false;
                    }
                }
            }
            else if (TBContext.BasicDB.IsNeedCADogNum == "3")
            {
                // Mode 3 identifies the member by the dongle number alone.
                BiaoShuDogNum = Sense4.GetDogNum();
                if (string.IsNullOrEmpty(BiaoShuDogNum))
                {
                    MsgBox.ShowWarning("请插上白锁");
                    return false;

                }
            }
            else if (TBContext.BasicDB.IsNeedCADogNum == "4")//手动输入证书序列号
            {
                InputHYLoginID frm = new InputHYLoginID();
                frm.LoginID = "";
                frm.Text = "输入证书序列号";
                if (frm.ShowDialog() != DialogResult.OK)
                {
                    return false;
                }
                // In mode 4 the typed text goes into CertSN, so the service receives it in the
                // certificate slot.
                CertSN = frm.LoginID;
                if (string.IsNullOrEmpty(CertSN))
                {
                    MsgBox.ShowWarning("请输入证书序列号");
                    return false;
                }
            }
            // Identity gathering only decides whether to stop early; base.OnPrepareOpen gives the
            // final answer.
            return base.OnPrepareOpen();
        }

        /// <summary>Lists the identities the member has (GetUserTypeList); the project's own one is checked.</summary>
        public virtual void GetHuiYuanInfo_Load(object sender, EventArgs e)
        {
            string types;
            try
            {
                // Arguments in order: token, AppID, an empty string, CertSN, LoginID, dongle
                // number. The reply is trimmed before it is split.
                types = Convert.ToString(ComFunction.InvokeWebService(TBContext.BasicDB.WebServiceIP, "WebService", "GetUserTypeList",
                    new string[] { MD5Token, AppID, "", CertSN, LoginID, BiaoShuDogNum })).Trim();
            }
            catch (Exception ex)
            {
                TorveRex.Bizlogic.Golobal.Log.Error("获取身份类型出错", ex);
                MsgBox.ShowError("获取身份类型出错,请联系系统管理员！" + ex.Message);
                // On failure the form closes itself, so Do can never run without a type list.
                Close();
                return;
            }
            // An empty reply falls back to the single type "13". Example: "11;13" gives two radio
            // buttons.
            string[] list = string.IsNullOrEmpty(types) ? new[] { "13" } : types.Split(';');
            string own = TBContext.ProjectFileInfo.CurrentProject.DanWeType;
            for (int i = 0; i < list.Length; i++)
            {
                // Six buttons per row, 75 px apart, with rows 20 px apart: index 7 sits at (75,
                // 24).
                RadioButton ra = new RadioButton { AutoSize = true, Text = list[i], Tag = list[i], Location = new Point(i % 6 * 75, i / 6 * 20 + 4) };
                // Without a stored type, the first button is checked; with one, only the matching
                // button is checked, and if none matches none is, so Do warns.
                ra.Checked = string.IsNullOrEmpty(own) ? i == 0 : own == list[i];
                panUserList.Controls.Add(ra);
            }
        }

        /// <summary>Fetches the records for the checked identity and stores them in the project.</summary>
        protected virtual void Do()
        {
            string danweitype = "";
            // Buttons in one panel check each other off, so at most one is found.
            foreach (Control c in panUserList.Controls)
                if (((RadioButton)c).Checked)
                    danweitype = c.Tag.ToString();
            if (string.IsNullOrEmpty(danweitype))
            {
                MsgBox.ShowWarning("选择身份类型后开始同步诚信库信息！");
                return;
            }
            // Disabling the buttons matters because TBContext_DoProcess calls DoEvents: a second
            // click could otherwise start Do again mid-run.
            btnOk.Enabled = btnClose.Enabled = panUserList.Enabled = false;
            // The connection is closed in finally on every path, including the early return.
            DB db = TBContext.ProjectFileInfo.GetProjectDB();
            try
            {
                // The token is computed once and reused for GetExtProjectInfor.
                string md5 = MD5Token;
                // The chosen type is saved before the service call, so it stays even if fetching
                // fails.
                db.ExecuteNonQuery("update ProjectInfor set DanWeType=@p0", Params(danweitype));
                TBContext.ProjectFileInfo.CurrentProject.DanWeType = danweitype;
                XmlDocument xdoc = new XmlDocument();
                // GetAllQyInfo takes the chosen type in the last slot, where GetUserTypeList took
                // the dongle number.
                xdoc.LoadXml(Convert.ToString(ComFunction.InvokeWebService(TBContext.BasicDB.WebServiceIP, "WebService", "GetAllQyInfo",
                    new string[] { md5, AppID, "", CertSN, LoginID, danweitype })));
                TBContext_DoProcess("", 0, 100, 25);
                XmlNode main = xdoc.SelectSingleNode("/ZhengType/Main[@Type='A0']");
                // Only the part before '★' is kept: "G1★X" gives "G1". A missing A0 section or an
                // empty one gives "".
                string guid = main == null || main.FirstChild == null ? "" : GetNodeValue(main.FirstChild, "DanWeiGuid").Split('★')[0];
                if (string.IsNullOrEmpty(guid))
                {
                    MsgBox.ShowWarning("未找到会员信息!");
                    TBContext_DoProcess("", 0, 100, 100);
                    // DialogResult stays unset, so the form remains open after the warning.
                    return;
                }
                string name = GetNodeValue(main.FirstChild, "DanWeiName");
                // The stored owner key joins guid and type, e.g. "G1★13", so each identity type
                // keeps its own rows.
                guid = guid + "★" + danweitype;
                QyXinYongInfo(xdoc, guid, name, db);
                QyPMListInfo(xdoc, guid, name, db);
                QyAQSCInfo(xdoc, guid, name, db);
                QyRyListInfo(xdoc, guid, name, db);
                QyZCZJSInfo(xdoc, guid, name, db);
                TBContext_DoProcess("", 0, 100, 50);
                // Each call reads the same A5 section and stores its records under its own MyType,
                // replacing only rows of that MyType.
                QyYeJiInfo(xdoc, guid, name, "0", db);
                QyYeJiInfo(xdoc, guid, name, "1", db);
                QyYeJiInfo(xdoc, guid, name, "2", db);
                QyCaiWuInfo(xdoc, guid, name, db);
                QyXinYuInfo(xdoc, guid, name, db);
                QySuSongInfo(xdoc, guid, name, db);
                QyZaiJianXMInfo(xdoc, guid, name, db);
                QyQiTaInfo(xdoc, guid, name, db);
                QyZJLZGInfo(xdoc, guid, name, db);
                QyQiTaZhengMingInfo(xdoc, guid, name, db);
                QyOtherInfo(xdoc, guid, name, db);
                TBContext_DoProcess("", 0, 100, 90);
                GetExtProjectInfor(md5);
                // 会员资料表单的 PDF 按新资料重新生成
                foreach (DataRowView drv in TBContext.ProjectFileInfo.ExecuteDataView("select FileName,FileCatalog from TBFileForm where DisplayType in (5,6,7,14,23)"))
                    TBContext.ProjectFileInfo.DeletePDF(drv["FileName"].ToString(), drv["FileCatalog"].ToString());
                // The invariant format keeps the stamp independent of the machine's culture
                // settings.
                TBContext.ProjectFileInfo.FetchHuiYuanInfoDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", System.Globalization.DateTimeFormatInfo.InvariantInfo);
                TBContext_DoProcess("", 0, 100, 100);
                MsgBox.ShowInformation("获取成功!");
                // Setting DialogResult closes the dialog with OK.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                TorveRex.Bizlogic.Golobal.Log.Error("获取失败!出错信息", ex);
                MsgBox.ShowError("获取失败!出错信息:" + ex.Message);
                // The bar is reset to 0; tables imported before the failure keep their new rows.
                TBContext_DoProcess("", 0, 100, 0);
            }
            finally
            {
                db.CloseConn();
                btnOk.Enabled = btnClose.Enabled = panUserList.Enabled = true;
            }
        }

        /// <summary>A0: the company itself (one record, keyed by the company guid).</summary>
        protected virtual void QyXinYongInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db)
        {
            // With a null key field, the company guid fills Guid and IsChoose is always true. The
            // list holds column/field pairs: DWName is filled from DanWeiName, and ZhuCeZiBen from
            // itself.
            ImportRecords(xdoc, "A0", "QyXinYongList", "Guid", strCurrDWGuid, strCurrDWName, "", db, null, "DWName", "DanWeiName", "ZhuCeAddress", "AreaName",
                "LianXiRen", "LocalLianXiRen", "TelPhone", "LocalTel", "ChuanZhen", "LocalFax", "NetAddress", "WebAddress", "FaDingDBR", "FaRen",
                "JiShuFuZeRen", "JiShuFuZheRenName", "ChengLiDate", "ChenLiTime", "ZiZhilevel", "MainZiZhiDengJi", "YingYeZhiZhaoHao", "LiCenCeNum",
                "ShenChanHao", "AnQuanXuKeZhenNum", "KaiHuBank", "BaoZhengJinBank", "ZhangHao", "BaoZhengJinAccount", "ZhuCeZiBen", "ZhuCeZiBen",
                "ZuZhiJiGou", "UnitOrgNum");
        }

        /// <summary>A1: the project managers, keyed by PMGuid.</summary>
        public virtual void QyPMListInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db, string myType = "")
        {
            // An empty myType leaves out the MyType condition, so all of the company's rows in
            // QyPMList are replaced.
            ImportRecords(xdoc, "A1", "QyPMList", "danweiguid", strCurrDWGuid, strCurrDWName, myType, db, "PMGuid", "Pmname", "PMName", "PmAge", "PMAge",
                "PmSFZH", "PMIDCardNo", "PmZhiChen", "ZhiCheng", "PmZhiWu", "ZhiWu", "PmJZSlevel", "PMZheng", "PmXueLi", "XueLi", "PmZhuanYe", "StudyZy");
        }

        /// <summary>A3: the project management staff, keyed by XMGLPMGuid.</summary>
        protected virtual void QyRyListInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db, string myType = "")
        {
            ImportRecords(xdoc, "A3", "QyXMManageList", "danweiguid", strCurrDWGuid, strCurrDWName, myType, db, "XMGLPMGuid", "Name", "XMGLPMName",
                "ZhiChen", "ZhiCheng", "ZhiWu", "ZhiWu", "SFZH", "IDCard", "ZhengHao", "GangWeiZhengNo");
        }

        /// <summary>A5: the company's past projects, keyed by YJGuid; MyType tells the three kinds of record apart.</summary>
        protected virtual void QyYeJiInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, string MyType, DB db)
        {
            ImportRecords(xdoc, "A5", "QyYeJiList", "danweiguid", strCurrDWGuid, strCurrDWName, MyType, db, "YJGuid", "XMname", "YJName",
                "JianSheDW", "JianSheDanWei", "PGuid", "PMGuid", "PName", "PMName", "ZhongBiaoJia", "ZhongBiaoPrice", "ZhongBiaoDate", "ZhongBiaoDate");
        }

        // The records below have no table in the project database and nothing in the client reads them; the sections
        // are left in the service's reply.
        protected void QyAQSCInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db) { }
        protected void QyZCZJSInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db) { }
        protected void QyCaiWuInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db) { }
        protected void QyXinYuInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db) { }
        protected void QySuSongInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db) { }
        protected void QyZaiJianXMInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db) { }
        protected void QyQiTaInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db) { }
        protected void QyZJLZGInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db) { }
        protected void QyQiTaZhengMingInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db) { }
        protected void QyOtherInfo(XmlDocument xdoc, string strCurrDWGuid, string strCurrDWName, DB db) { }
        protected void GetExtProjectInfor(string md5) { }

        /// <summary>
        /// Replaces the company's rows of table (of one myType when given) by the records of section type: a row per
        /// record (IsNode 0; map holds column/field pairs; keyField names the record's guid, or null for the company
        /// itself), a row per DetailZheng group (IsNode 1) and one per certificate file in it (IsNode 2).
        /// </summary>
        private void ImportRecords(XmlDocument xdoc, string type, string table, string ownerColumn, string dwGuid, string dwName, string myType,
            DB db, string keyField, params string[] map)
        {
            // A missing section leaves the table untouched; its rows are not even deleted.
            XmlNode main = xdoc.SelectSingleNode("/ZhengType/Main[@Type='" + type + "']");
            if (main == null)
                return;
            // Example: owner column danweiguid with myType "1" gives "danweiguid=@p0 and
            // MyType=@p1" and values {guid, "1"}.
            string where = ownerColumn + "=@p0" + (string.IsNullOrEmpty(myType) ? "" : " and MyType=@p1");
            object[] values = string.IsNullOrEmpty(myType) ? new object[] { dwGuid } : new object[] { dwGuid, myType };
            // Earlier choices are read before the delete, so they survive the replacement.
            ArrayList chosen = Chosen(table, "Guid,MC", where, db, values);
            db.ExecuteNonQuery("delete from " + table + " where " + where, Params(values));
            // "1<>1" matches no row but returns the table's columns for building new rows.
            DataTable dt = db.ExecuteDataView("select * from " + table + " where 1<>1").Table;
            foreach (XmlNode record in main.ChildNodes)
            {
                string guid = keyField == null ? dwGuid : GetNodeValue(record, keyField);
                DataRow row = NewRow(dt, ownerColumn, dwGuid, dwName, guid, main, 0, myType);
                // The map is read in pairs (column, field); an odd last entry is ignored.
                for (int i = 0; i + 1 < map.Length; i += 2)
                    row[map[i]] = GetNodeValue(record, map[i + 1]);
                if (dt.Columns.Contains("DanWeiType"))
                    row["DanWeiType"] = TBContext.ProjectFileInfo.CurrentProject.DanWeType;
                // A record's row is chosen only if "guid,MC" was chosen before; new records start
                // unchosen. Detail and file rows keep NewRow's true.
                row["IsChoose"] = chosen.Contains(guid + "," + row["MC"]) || keyField == null;
                dt.Rows.Add(row);
                foreach (XmlNode detail in record.SelectNodes("DetailZheng"))
                {
                    dt.Rows.Add(NewRow(dt, ownerColumn, dwGuid, dwName, guid, detail, 1, myType));
                    foreach (XmlNode file in detail.ChildNodes)
                    {
                        DataRow fileRow = NewRow(dt, ownerColumn, dwGuid, dwName, guid, detail, 2, myType);
                        // Each file element must carry FileID and FileGuid attributes, or this
                        // throws.
                        fileRow["FileId"] = file.Attributes["FileID"].Value;
                        fileRow["FileGuid"] = file.Attributes["FileGuid"].Value;
                        dt.Rows.Add(fileRow);
                    }
                }
            }
            // All rows, at every IsNode level, go in one batch after the loop.
            db.InsertBatch(table, dt);
        }

        private static DataRow NewRow(DataTable dt, string ownerColumn, string dwGuid, string dwName, string guid, XmlNode section, int isNode, string myType)
        {
            DataRow row = dt.NewRow();
            row[ownerColumn] = dwGuid;
            // The A0 table (owner column Guid) names the company in DWName; the other tables use
            // danweiname.
            row[ownerColumn == "Guid" ? "DWName" : "danweiname"] = dwName;
            row["Guid"] = guid;
            // The section or group must carry mc and Type attributes.
            row["mc"] = section.Attributes["mc"].Value;
            row["Type"] = section.Attributes["Type"].Value;
            row["IsNode"] = isNode;
            row["IsChoose"] = true;
            // MyType is written only when given, so tables without that column work with an empty
            // myType.
            if (!string.IsNullOrEmpty(myType))
                row["MyType"] = myType;
            return row;
        }

        /// <summary>"field1,field2" of the rows of table (meeting where) chosen for this project.</summary>
        protected ArrayList GetIsChooseGuidlst(string table, string fields, string where, DB db)
        {
            // No parameter values are passed, so where must not contain @p placeholders.
            return Chosen(table, fields, where, db);
        }

        private ArrayList Chosen(string table, string fields, string where, DB db, params object[] values)
        {
            ArrayList list = new ArrayList();
            // Example: fields "Guid,MC" give entries like "G1★13,项目经理", matched at 995 against
            // guid plus "," plus MC.
            foreach (DataRowView row in db.ExecuteDataView("select " + fields + " from " + table + " where IsChoose=1 and " + where, Params(values)))
            {
                string[] items = new string[row.Row.ItemArray.Length];
                for (int i = 0; i < items.Length; i++)
                    items[i] = row[i].ToString();
                list.Add(string.Join(",", items));
            }
            return list;
        }

        private static DbParameter[] Params(params object[] values)
        {
            DbParameter[] parameters = new DbParameter[values.Length];
            for (int i = 0; i < values.Length; i++)
                parameters[i] = new SQLiteParameter("@p" + i, values[i] ?? DBNull.Value);
            return parameters;
        }

        /// <summary>The text of the child element name of node; "" when there is none.</summary>
        protected string GetNodeValue(XmlNode node, string name)
        {
            // name is used as a relative XPath, so only a direct child element with that name
            // matches; a null node gives "".
            XmlNode child = node == null ? null : node.SelectSingleNode(name);
            return child == null ? "" : child.InnerText;
        }

        /// <summary>Keeps what the user filled in a chosen row before (the row of dv with the same key) in the new row.</summary>
        protected void GetDBValue(DataView dv, string key, DataRow dr)
        {
            // Only the first old row with the same key is used; without a match dr is left as it
            // is.
            foreach (DataRowView old in dv)
            {
                if (old[key].ToString() != dr[key].ToString())
                    continue;
                foreach (DataColumn column in dr.Table.Columns)
                    if (dv.Table.Columns.Contains(column.ColumnName) && (dr.IsNull(column) || dr[column].ToString() == "") && !column.AutoIncrement)
                        dr[column] = old[column.ColumnName];
                return;
            }
        }

        protected void TBContext_DoProcess(string name, int min, int max, int value)
        {
            // Minimum and Maximum are set before Value; a value outside the range throws.
            progressBar.Minimum = min;
            progressBar.Maximum = max;
            progressBar.Value = value;
            // DoEvents repaints the bar while the work runs on the UI thread, and also lets other
            // queued UI events run.
            Application.DoEvents();
        }
    }
}
