/*
 * Specializes the shared custom-material page for this UI variant. A button handler lets the user
 * pick scanned materials for the selected tree node in one of two selector dialogs, then rebuilds
 * and shows the node's HTML view. A cell-value resolver turns template expressions such as
 * @root.X, @projectinfor.X or a few fixed URL keys into text or links for that view, and a
 * document-path resolver finds or builds the Word file behind a node. A node is identified by its
 * Tag: the text before '★' is a material code and the text after it is an optional title. In both
 * selection and link building, whether the configured viewer address contains "mirror" decides
 * between ZhiLiaoSelector2 and a link assembled here from file IDs.
 */
using TorveRex.Bizlogic;
using TorveRex.Bizlogic.Common;
using System;
using System.Collections;
using System.Data;
using System.IO;
using System.Windows.Forms;

namespace TorveRex.UI.RenbeZa
{
    [TBUI("23", true)]
    public class ZDYZiLiaoInfo : TorveRex.UI.HyZhiLiao.ZDYZiLiaoInfo
    {
        /// <summary>
        /// Guards run in a fixed order before any dialog opens: no node or tag returns silently,
        /// while an import-only node type, an empty QyXinYongList table, or a non-"A" code with no
        /// TableName each return after a warning.
        /// </summary>
        protected override void epbtnSel_Click(object sender, EventArgs e)
        {
            if (this.treeView.SelectedNode == null || this.treeView.SelectedNode.Tag == null)
                return;
            // The material code is the tag text before the first '★', so a tag "A5★Title" gives
            // "A5", and a tag with no '★' gives the whole text.
            string fileName = this.treeView.SelectedNode.Tag.ToString().Split('★')[0];

            // The load type of the current sub-node decides whether picking applies. A non-empty
            // file tag for that type, or type "6", means the node is filled by importing a
            // document instead.
            string thisNodeloadtype = this.TBContext.ProjectFileInfo.GetFileLX(this.SubNodeName, this.NodeFileCatalog);
            if (!string.IsNullOrEmpty(this.TBContext.ProjectFileInfo.GetFileTagByFileLx(thisNodeloadtype)) || thisNodeloadtype == "6")
            {
                MsgBoxA.ShowWarning("此节点无需挑选材料，请直接通过【导入文档】按钮将编制好的文档进行导入！");
                return;
            }
            // Picking needs synced QyXinYongList rows. With zero rows the user is asked to sync
            // first.
            if (TBContext.ProjectFileInfo.ExecuteToInt("select count(*) from QyXinYongList") == 0)
            {
                MsgBoxA.ShowWarning("没有相应信息，请先点击【同步诚信库】后，再挑选相应扫描件！");
                return;
            }

            // Codes starting with "A" always go on to the selector. Other codes go on only when
            // this page has a TableName.
            if (!string.IsNullOrEmpty(fileName) && fileName.StartsWith("A"))
            {
            }
            else if (string.IsNullOrEmpty(this.TableName))//无扫描件直接可以录入的表单
            {
                MsgBoxA.ShowWarning("表单不需要挑选，直接填写");
                return;
            }
            BaseForm bf = null;
            // The "mirror" test is case-insensitive. That path opens ZhiLiaoSelector2 with code,
            // table and filter. The other path also passes the node text as TagName to the shared
            // selector.
            if (TBContext.BasicDB.ShowZhiLiaoIP.ToLower().Contains("mirror"))
            {
                bf = new ZhiLiaoSelector2();
                bf.TBContext = this.TBContext;
                ((ZhiLiaoSelector2)bf).CLBM = fileName;
                ((ZhiLiaoSelector2)bf).TableName = TableName;
                ((ZhiLiaoSelector2)bf).tbwhere = tblwhere;
            }
            else
            {
                bf = new HyZhiLiao.ZhiLiaoSelector();
                bf.TBContext = this.TBContext;
                ((HyZhiLiao.ZhiLiaoSelector)bf).CLBM = fileName;
                ((HyZhiLiao.ZhiLiaoSelector)bf).TagName = this.treeView.SelectedNode.Text;
                ((HyZhiLiao.ZhiLiaoSelector)bf).TableName = TableName;
                ((HyZhiLiao.ZhiLiaoSelector)bf).tbwhere = tblwhere;
            }
            // Saving and re-rendering happen only on an OK result. The node is saved both before
            // the HTML is built and after the browser is pointed at it.
            if (bf.ShowDialog() == DialogResult.OK)
            {
                TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, "", "0", "");

                string insertTitle = "";
                // The title is chosen in this order: the tag text after '★', then the CLMC for the
                // code in NetZiLiao, then the fileCatalog in TBFileForm, then the code itself.
                // Single quotes are doubled so the code fits inside the SQL literal.
                if (this.treeView.SelectedNode.Tag.ToString().Split('★').Length > 1)
                {
                    insertTitle = this.treeView.SelectedNode.Tag.ToString().Split('★')[1];
                }
                else
                {
                    insertTitle = TBContext.ProjectFileInfo.ExecuteToString("select CLMC from NetZiLiao where CLBM = '" + fileName.Replace("'", "''") + "'");
                    if (insertTitle == "")
                        insertTitle = TBContext.ProjectFileInfo.ExecuteToString("select fileCatalog from TBFileForm where Filename = '" + fileName.Replace("'", "''") + "'");
                    if (string.IsNullOrEmpty(insertTitle))
                        insertTitle = fileName;
                }
                // The temp template folder is created if missing, so that the folder handed to
                // GetHTMLPath exists.
                string tmpFile = TBContext.TemplateTmpPath;
                if (!Directory.Exists(tmpFile))
                {
                    Directory.CreateDirectory(tmpFile);
                }
                string path = GetHTMLPath(tmpFile, this.treeView.SelectedNode.Text.ToString(), fileName, insertTitle);
                this.TBContext.CopyTempCtyle();
                webBrowser.Url = new System.Uri(path);
                TBContext.ProjectFileInfo.SaveFile(OpenNodeName, FileCatalog, "", "0", "");
            }
        }
        /// <summary>
        /// 根据材料表，列名进行取值
        /// </summary>
        /// <param name="rootdv">根表</param>
        /// <param name="Itemdv">项表</param>
        /// <param name="index">当前行</param>
        /// <param name="val">取值字段</param>
        protected override string GetCellValue(DataView rootdv, DataView Itemdv, int index, string val)
        {
            // Returns an empty string when there is no root view or when index is not below
            // rootdv.Count, so template rows past the data render blank.
            if (rootdv == null)
                return "";
            DataRowView drv = null;
            if (index < rootdv.Count)
                drv = rootdv[index];

            if (drv == null)
            {
                return "";
            }
            // Expressions are matched in this order: the @root prefix (case-sensitive StartsWith),
            // the @projectinfor prefix, then the exact keys @qyyejilist.url, @currentrow.url and
            // @qyaqsclist.zhengshubm (compared lowercase). Anything else is read as table.column
            // from the current row.
            if (val.StartsWith("@root"))
            {
                // Stripping "@root." turns "@root.Guid" into "Guid". The special names below are
                // checked before a plain column read.
                string iv = val.Substring("@root.".Length);
                if (iv.Equals("CommonViewNodeName"))
                {
                    return "点击查看";
                }
                else if (iv.Equals("UrlMeterialName"))
                {
                    // Lists the CLMC names of depth-2 NetZiLiao entries whose code starts with the
                    // node's code, comma-joined in code order. Names X and Y give "X,Y"; no match
                    // gives an empty string.
                    string sp1 = this.treeView.SelectedNode.Tag.ToString().Split('★')[0];
                    DataView dv = TBContext.ProjectFileInfo.ExecuteDataView("select CLMC,CLBM from NetZiLiao where CLBM like '" + sp1.Replace("'", "''") + "%' and Depth=2 order by CLBM");
                    string fileURL = "";
                    foreach (DataRowView drv02 in dv)
                    {
                        fileURL += drv02["CLMC"]?.ToString() + ",";
                    }
                    fileURL = fileURL.Trim(',');
                    return fileURL;
                }
                else if (iv.ToLower() == "url")
                {
                    // For the DQHeTian region or the HMFJSZSG template the link is a javascript
                    // no-op, so nothing opens.
                    if (TBContext.DQInfo == "DQHeTian" || TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode == "HMFJSZSG")
                    {
                        return "javascript:void(0)";
                    }
                    else if (TBContext.BasicDB.ShowZhiLiaoIP.ToLower().Contains("mirror"))
                    {
                        // Mirror mode hands link building to ZhiLiaoSelector2.GetMeterialLink with
                        // the row's Guid, the unit type, the node code and this page's table.
                        // DanWeiGuid is passed as the unit id when the table has that column;
                        // otherwise the row Guid is passed for both.
                        DataRowView _current = rootdv[index] as DataRowView;
                        string tableGuid = _current["Guid"].ToString();
                        string DanweiType = TBContext.ProjectFileInfo.CurrentProject.DanWeType;
                        string CLBM = this.treeView.SelectedNode.Tag.ToString().Split('★')[0];

                        string danweiGuid = tableGuid;
                        string TableName = this.TableName;
                        if (rootdv.Table.Columns.Contains("DanWeiGuid"))
                            danweiGuid = _current["DanWeiGuid"].ToString();
                        return ZhiLiaoSelector2.GetMeterialLink(TBContext, danweiGuid, tableGuid, DanweiType, CLBM, "", TableName);
                    }
                    else
                    {
                        // The local path groups file IDs by Type. Itemdv, filtered to this row's
                        // Guid, supplies the distinct types; PicItemdv, filtered by type and Guid,
                        // supplies the IDs. The Hashtable holds each type once.
                        Hashtable ht = new Hashtable();
                        Itemdv.RowFilter = "Guid='" + rootdv[index]["Guid"]?.ToString() + "'";
                        foreach (DataRowView drv2 in Itemdv)
                        {
                            string typename = drv2["Type"].ToString();
                            if (!ht.ContainsKey(typename))
                            {
                                ht.Add(typename, "");
                                PicItemdv.RowFilter = "Type='" + typename + "' and Guid='" + rootdv[index]["Guid"]?.ToString() + "'";
                                foreach (DataRowView dview in PicItemdv)
                                {
                                    ht[typename] = ht[typename]?.ToString() + dview["FileID"]?.ToString() + ",";
                                }
                            }
                        }
                        // Builds type=id1,id2& pairs and skips types with no IDs. They are
                        // appended to the viewer address after it is made to end in '?'. For
                        // example, type P with IDs 1 and 2 and type Q with none give
                        // "address?P=1,2". Pair order follows Hashtable enumeration, which is
                        // unordered.
                        string fileURL = "";
                        foreach (string key in ht.Keys)
                        {
                            if (!String.IsNullOrEmpty(ht[key].ToString()))
                            {
                                fileURL = fileURL + key + "=" + ht[key].ToString().TrimEnd(',') + "&";
                            }
                        }
                        string url = TBContext.BasicDB.ShowZhiLiaoIP;
                        if (!url.EndsWith("?"))
                            url += "?";
                        url += fileURL;
                        url = url.TrimEnd('&');
                        return url;
                    }
                }
                else if (iv.ToLower() == "xh")
                {
                    // xh is the one-based serial number, so index 0 gives "1".
                    return Convert.ToString(index + 1);
                }
                else
                {
                    // Any other @root name reads that column of the current row. A DBNull value
                    // becomes an empty string through ToString.
                    object iv01 = drv[iv];
                    return iv01 == null ? "" : iv01.ToString();
                }
            }
            else if (val.StartsWith("@projectinfor"))
            {
                // @projectinfor.X selects column X from projectinfor. The text after the prefix
                // goes into the SQL unchanged.
                string ent = val.Substring("@projectinfor.".Length);
                return TBContext.ProjectFileInfo.ExecuteToString("select " + ent + " from projectinfor");
            }
            else if (val.ToLower() == "@qyyejilist.url")
            {
                // In mirror mode the qyyejilist link uses the fixed code "A5" and an empty table
                // name.
                if (TBContext.BasicDB.ShowZhiLiaoIP.ToLower().Contains("mirror"))
                {
                    DataRowView _current = rootdv[index] as DataRowView;
                    string tableGuid = _current["Guid"].ToString();
                    string DanweiType = TBContext.ProjectFileInfo.CurrentProject.DanWeType;
                    string CLBM = "A5";

                    string danweiGuid = tableGuid;
                    string TableName = "";
                    if (rootdv.Table.Columns.Contains("DanWeiGuid"))
                        danweiGuid = _current["DanWeiGuid"].ToString();

                    return ZhiLiaoSelector2.GetMeterialLink(TBContext, danweiGuid, tableGuid, DanweiType, CLBM, "", TableName);
                }
                else
                {
                    // Otherwise the file IDs come from qyyejilist rows for this row's Guid with
                    // MyType=1 and IsNode not 0. A second view over the same table is filtered per
                    // type, and empty FileIDs are skipped. The pairs are joined onto the viewer
                    // address as in the @root.url case.
                    Hashtable ht = new Hashtable();
                    DataView qyyejiDV = TBContext.ProjectFileInfo.ExecuteDataView("SELECT Type,FIleID from qyyejilist where guid='" + drv["Guid"]?.ToString().Replace("'", "''") + "' and MyType=1 and IsNode<>0");
                    DataView dv = new DataView(qyyejiDV.Table);
                    foreach (DataRowView drv2 in qyyejiDV)
                    {
                        string typename = drv2["Type"].ToString();
                        if (!ht.ContainsKey(typename))
                        {
                            ht.Add(typename, "");
                            dv.RowFilter = "Type='" + typename + "'";
                            foreach (DataRowView dview in dv)
                            {
                                if (!String.IsNullOrEmpty(dview["FileID"].ToString()))
                                {
                                    ht[typename] = ht[typename]?.ToString() + dview["FileID"]?.ToString() + ",";
                                }
                            }
                        }
                    }
                    string fileURL = TBContext.BasicDB.ShowZhiLiaoIP;
                    if (!fileURL.EndsWith("?"))
                        fileURL += "?";
                    foreach (string key in ht.Keys)
                    {
                        if (!String.IsNullOrEmpty(ht[key].ToString()))
                        {
                            fileURL = fileURL + key + "=" + ht[key].ToString().TrimEnd(',') + "&";
                        }
                    }
                    fileURL = fileURL.TrimEnd('&');
                    return fileURL;
                }

            }
            else if (val.ToLower() == "@currentrow.url")
            {
                // For @currentrow.url the row's own Type is passed as the table argument and this
                // page's TableName as the second, so the link covers a single type.
                if (TBContext.BasicDB.ShowZhiLiaoIP.ToLower().Contains("mirror"))
                {
                    DataRowView _current = rootdv[index] as DataRowView;
                    string tableGuid = _current["Guid"].ToString();
                    string DanweiType = TBContext.ProjectFileInfo.CurrentProject.DanWeType;
                    string CLBM = this.treeView.SelectedNode.Tag.ToString().Split('★')[0];

                    string danweiGuid = tableGuid;
                    string TableName = drv["Type"].ToString();
                    string TableName2 = this.TableName;
                    if (rootdv.Table.Columns.Contains("DanWeiGuid"))
                        danweiGuid = _current["DanWeiGuid"].ToString();

                    return ZhiLiaoSelector2.GetMeterialLink(TBContext, danweiGuid, tableGuid, DanweiType, CLBM, TableName, TableName2);
                }
                else
                {
                    // Collects the non-empty FileIDs of this row's Type from PicItemdv's table.
                    // They are matched on the Guid obtained by calling this method again with
                    // "@root.Guid". Type P with IDs 3 and 4 gives "P=3,4".
                    DataView dv = new DataView(PicItemdv.Table);
                    string type = drv["Type"].ToString();
                    dv.RowFilter = "Type='" + type + "'";
                    string tableguid = GetCellValue(rootdv, Itemdv, index, "@root.Guid");
                    dv.RowFilter += " and Guid='" + tableguid + "'";
                    string fileURL = type + "=";
                    foreach (DataRowView dview in dv)
                    {
                        if (!String.IsNullOrEmpty(dview["FileID"].ToString()))
                        {
                            fileURL = fileURL + dview["FileID"]?.ToString() + ",";
                        }
                    }
                    fileURL = fileURL.TrimEnd(',');
                    // The whole address is lowercased before the page name is swapped. The
                    // returned link is therefore lowercase except for ShowZiLiao.aspx and the
                    // appended query.
                    string url = TBContext.BasicDB.ShowZhiLiaoIP;
                    //因为河北结构化原因。。 需要把查看时，链接提前
                    url = url.ToLower().Replace("MirrorZiLiao.aspx".ToLower(), "ShowZiLiao.aspx");
                    if (!url.EndsWith("?"))
                        url += "?";
                    url = url.TrimEnd('&');
                    url += fileURL;
                    return url;
                }

            }
            else if (val.ToLower() == "@qyaqsclist.zhengshubm")
            {
                // Returns the first ZhengShuBM in qyaqsclist for this row's Guid, or an empty
                // string when there is none.
                DataView dv = TBContext.ProjectFileInfo.ExecuteDataView("SELECT ZhengShuBM from qyaqsclist where guid='" + drv["Guid"]?.ToString().Replace("'", "''") + "'");
                if (dv.Count == 0)
                    return "";
                return dv[0]["ZhengShuBM"].ToString();
            }
            else
            {
                // The fallback uses the text after the first '.' as the column name, so "tbl.Name"
                // reads Name. With no '.', IndexOf returns -1 and the whole expression is used.
                string va = val.Substring(val.IndexOf(".") + 1);
                if (drv == null)
                {
                    return "";
                }
                object tvalue = drv[va];
                return tvalue == null ? "" : tvalue.ToString();
            }
        }
        /// <summary>
        /// Tries sources in order and stops at the first that exists: a stored PDF, the last saved
        /// Word file, a template file under the startup folder, and finally a Base64 template
        /// inside the project's parse XML. An empty string means nothing was found.
        /// </summary>
        public override string GetDocPath(string tmpFile, string RealName, string NodeType, string NodeCatalogy)
        {
            string filepath = this.TBContext.ProjectFileInfo.GetPDFFile(RealName, NodeCatalogy);
            if (FileOpi.Exists(filepath))
                return filepath;
            // tmpFile is joined by plain concatenation, so it must already end with a path
            // separator.
            string tmppath1 = tmpFile + RealName + ".doc";
            string lastfile = this.TBContext.ProjectFileInfo.GetFile(RealName, NodeCatalogy, "0");
            // When the last saved file is Word, it keeps the extension returned by GetDocprefx.
            // The file is moved, not copied, into the temp folder.
            if (ComFunction.IsWord(lastfile))
            {
                tmppath1 = tmpFile + RealName + ComFunction.GetDocprefx(lastfile);
                FileOpi.Move(lastfile, tmppath1);
            }
            if (!File.Exists(tmppath1))
            {
                // The template path falls back from the buyer-code folder to the area's TbWordFile
                // folder, then to TBNetFileTemplate. Each candidate ends in NodeType + ".doc".
                string MBDocfilepath = Application.StartupPath + "\\" + this.TBContext.Area + "\\TbWordFile\\" + this.TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode + "\\" + NodeType + ".doc";//加购买人代码
                if (!File.Exists(MBDocfilepath))
                {
                    MBDocfilepath = Application.StartupPath + "\\" + this.TBContext.Area + "\\TbWordFile\\" + NodeType + ".doc";
                }
                if (!File.Exists(MBDocfilepath))
                {
                    MBDocfilepath = Application.StartupPath + "\\" + this.TBContext.Area + "\\TBNetFileTemplate\\" + NodeType + ".doc";
                }
                //针对特定工程专做
                if (this.TBContext.ProjectFileInfo.CurrentProject.GCBH == "E6542003930000016001001" || this.TBContext.ProjectFileInfo.CurrentProject.GCBH == "E6542003930000045001001")
                {
                    // For the two listed project codes this path replaces whatever the fallbacks
                    // found, even when that file does not exist.
                    MBDocfilepath = Application.StartupPath + "\\" + this.TBContext.Area + "\\TbWordFile\\" + this.TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode + "\\临时处理\\" + NodeType + ".doc";
                }

                if (File.Exists(MBDocfilepath))
                {
                    File.Copy(MBDocfilepath, tmppath1);
                }
            }
            //解析模板获取
            if (!File.Exists(tmppath1))
            {
                // Reads PbzbPath as XML and takes FileBase64 from the first TBFileMx node whose
                // FileCatalog equals NodeCatalogy. The bytes are written only if IsWord accepts
                // them.
                string pbzbpath = this.TBContext.ProjectFileInfo.PbzbPath; //获取解析模板
                if (File.Exists(pbzbpath))
                {
                    System.Xml.XmlDocument xmldoc = new System.Xml.XmlDocument();
                    xmldoc.Load(pbzbpath);
                    byte[] wordtemplatebyte = null;
                    //根据文件目录加载模板
                    foreach (System.Xml.XmlNode pbnode in xmldoc.SelectNodes("/XiangMuInfo/BiaoShu/TBFileTender/TBFileMx"))
                    {
                        if (pbnode.Attributes["FileCatalog"] != null && pbnode.Attributes["FileCatalog"].Value == NodeCatalogy)
                        {
                            wordtemplatebyte = Convert.FromBase64String(pbnode.Attributes["FileBase64"].Value);
                            break;
                        }
                    }
                    if (ComFunction.IsWord(wordtemplatebyte))
                        File.WriteAllBytes(tmppath1, wordtemplatebyte);
                }
            }

            // Returns "" rather than a path that does not exist.
            if (!File.Exists(tmppath1))
                return "";
            return tmppath1;
        }
    }
}
