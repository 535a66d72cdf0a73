/*
 * Checks a server for a newer client version and, if one exists, downloads, unpacks and installs
 * it next to the updater. On load, Upgrade compares the version text fetched from DownloadUrl with
 * the version stored in localFiles.xml, and adds one entry to fileList and the list view when the
 * server is newer. The first button click starts the background worker. The worker fetches the
 * archive name, downloads it into an Update subfolder, unzips it there, moves the contents up into
 * the startup folder and records the new version through SaveXml. ProgressChanged and
 * RunWorkerCompleted drive the progress bar and status label, and a second click launches the
 * client.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using System.Net;
using System.IO;
using System.Configuration;
using System.Resources;
using System.Windows.Forms.VisualStyles;
using Newtonsoft.Json;
using Viman.Library.Common.Utility;

namespace SYRIVO.ClientTender.Update
{
    public partial class Update : Form
    {
        #region 册

        /// <summary>
        /// Read once when the type is initialised; beianURLformat keeps six placeholders that
        /// GetNewNO fills in.
        /// </summary>
        private static string strAppKey = ConfigurationUtility.GetAppSetting("AppKey");
        private static string strBeianAppInternetUrl = ConfigurationUtility.GetAppSetting("BeianAppInternetUrl"); //备案程序的访问地址
        private static string beianURLformat = strBeianAppInternetUrl + "/sysquery/query.htm?code={0}&page={1}&pagesize={2}&where={3}&sortname={4}&sortorder={5}";

        /// <summary>
        /// Filled only by Upgrade, with at most one entry; its indexes line up with the list view
        /// rows that SetItemState updates by index.
        /// </summary>
        List<myFile> fileList = new List<myFile>();//需要更新的文件列表
        /// <summary>
        /// _downloadPath returns the server version text and _fileName returns the archive name;
        /// _getFileUrl is joined directly to that name, so it must already end with a separator.
        /// </summary>
        string _downloadPath = ConfigurationManager.AppSettings["DownloadUrl"];
        string _getFileUrl = ConfigurationManager.AppSettings["GetFile"];
        string _fileName = ConfigurationManager.AppSettings["FileName"];
        /// <summary>
        /// Holds the quote-stripped server version set by Upgrade and written back by SaveXml;
        /// empty means no server version was obtained.
        /// </summary>
        string _ver = "";

        #endregion

        /// <para>
        /// 构造函数
        /// </para >
        public Update()
        {
            InitializeComponent();
        }

        /// <para >窗体加载
        /// </para >
        private void Update_Load(object sender, EventArgs e)
        {
            // Upgrade must run first because it is what fills fileList; each row has three
            // columns, and the third (index 2) is the status text the worker rewrites.
            Upgrade();
            if (fileList.Count > 0)
            {
                foreach (myFile file in fileList)
                {
                    listView.Items.Add(new ListViewItem(new[] { file.ServerFile, file.Ver, "未下载" }));
                }
            }
            else
            {
                lalState.Text = "无更新列表";
                // Hiding the button leaves no way to start the worker when nothing is newer.
                this.btnDown.Visible = false;
            }
        }

        /// <para >下一步
        /// </para >
        private void btnDown_Click(object sender, EventArgs e)
        {
            // The button caption doubles as state: RunWorkerCompleted sets it to the finish
            // caption, after which a click launches the client instead of downloading.
            if (btnDown.Text.Equals("完成"))
            {
                try
                {
                    string str = " OK";
                    Application.Exit();
                    // Starts the client executable from the startup folder, passing " OK" as its
                    // argument.
                    Process ps = new Process();
                    ps.StartInfo.WorkingDirectory = Application.StartupPath;
                    ps.StartInfo.FileName = "TenderApp.ClientForm.exe";
                    ps.StartInfo.Arguments = str;
                    ps.Start();
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    return;
                }

            }
            else
            {
                // The button stays disabled until RunWorkerCompleted re-enables it, so the worker
                // cannot be started twice.
                backgroundWorker1.RunWorkerAsync();
                btnDown.Enabled = false;
            }
        }

        /// <para >获取网页是否存在
        /// </para >
        protected bool GetUrlStatus(string url)
        {
            try
            {
                // Sends a synchronous request (the async flag is false); any status other than
                // 200, or any exception, yields false.
                MSXML2.XMLHTTP http = new MSXML2.XMLHTTP();
                http.open("GET", url, false, null, null);
                http.send(null);
                int userStatus = http.status;
                return (userStatus == 200);
            }
            catch
            {
                return false;
            }
        }

        /// <para >获取网页源代码
        /// </para >
        public static string GetResponseByGet(string Url)
        {
            // Network exceptions are not caught here, so they reach the caller; Upgrade and DoWork
            // each catch them.
            System.Net.WebRequest wReq = System.Net.WebRequest.Create(Url);
            System.Net.WebResponse wResp = wReq.GetResponse();
            System.IO.Stream s = wResp.GetResponseStream();
            // The body is decoded as UTF-8, whatever the server declares.
            using (System.IO.StreamReader _create = new System.IO.StreamReader(s, System.Text.Encoding.UTF8))
            {
                return _create.ReadToEnd();
            }
        }


        /// <para >获取版本信息
        /// </para >
        public static ZTBVersionInfo GetNewNO()
        {
            // Builds a JSON filter that matches rows whose appkey field equals the configured key,
            // with the value quoted in single quotes.
            string strCondition = "{ \"op\": \"and\", \"rules\": [" +
                 "{ \"op\": \"equal\", \"field\": \"appkey\", \"value\": '" + strAppKey + "' , \"type\": \"string\"}" +
             "]}";

            // Page 1 with page size 1, sorted by VersionNO descending, so the single returned row
            // is the one with the highest version number.
            string strHttpUrl = string.Format(beianURLformat, "tools_GetNewNO", 1, 1, strCondition, "VersionNO", "desc");
            // Post returns an empty string on any failure, which the next line turns into null.
            string strContent = Post(strHttpUrl, "", "utf-8"); //获取数据
            if (string.IsNullOrEmpty(strContent)) return null;

            QueryResponse JsonResult = JsonConvert.DeserializeObject<QueryResponse>(strContent);
            if (JsonResult != null && JsonResult.Rows != null)
            {
                List<ZTBVersionInfo> entityInfoList = new ModelHandler<ZTBVersionInfo>().FillModel(JsonResult.Rows);
                if (entityInfoList != null && entityInfoList.Count > 0)
                {
                    return entityInfoList[0];
                }
            }

            return null;
        }


        /// <summary>
        /// 发送post请求,返回网页内容。
        /// </summary>
        public static string Post(string URL, string strPostdata, string strEncoding)
        {
            try
            {
                // The response is decoded with strEncoding (UTF-8 when blank), while the request
                // body is encoded with Encoding.Default.
                System.Text.Encoding encoding = System.Text.Encoding.UTF8;

                if (!string.IsNullOrWhiteSpace(strEncoding))
                {
                    encoding = System.Text.Encoding.GetEncoding(strEncoding);
                }

                System.Text.Encoding encd = System.Text.Encoding.Default;

                System.Net.HttpWebRequest http = (System.Net.HttpWebRequest)System.Net.WebRequest.Create(URL);

                http.Method = "post";
                byte[] postdatabytes = encd.GetBytes(strPostdata);
                // HttpWebRequest needs ContentLength set before the request stream is written.
                http.ContentLength = postdatabytes.Length;
                http.GetRequestStream().Write(postdatabytes, 0, postdatabytes.Length);

                System.Net.HttpWebResponse response = (System.Net.HttpWebResponse)http.GetResponse();
                using (System.IO.StreamReader _create = new System.IO.StreamReader(response.GetResponseStream(), encoding))
                {
                    return _create.ReadToEnd();
                }
            }
            catch (Exception)
            {
                // Every failure, network or encoding, comes back as an empty string rather than an
                // exception.
                return string.Empty;
            }
        }

        /// <para >检查升级
        /// </para >
        private void Upgrade()
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, no external DTDs or entities are fetched while loading.
            doc.XmlResolver = null;
            doc.Load(Application.StartupPath + "\\localFiles.xml");
            // Takes the first file element anywhere in the document; its text is the local
            // version, and it stays empty when the element is absent.
            XmlNode node = doc.SelectSingleNode("//file");
            string str = "";
            if (node != null)
            {
                str = node.InnerText;
            }
            try
            {
                _ver = GetResponseByGet(_downloadPath);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                _ver = "";
            }
            if (_ver.Length != 0)
            {
                _ver = _ver.Replace("\"", "");
                Version serverVersion, localVersion;
                // The && binds before ?:, so the numeric path applies only when both strings parse
                // as versions. For example, "1.10.0" against "1.9.0" compares numerically and
                // counts as newer. If either string fails to parse, string.Compare decides
                // instead, where "1.10" sorts before "1.9".
                if (Version.TryParse(_ver, out serverVersion) && Version.TryParse(str, out localVersion) ? serverVersion > localVersion : string.Compare(_ver, str) > 0)
                {
                    myFile file = new myFile();
                    // The entry only feeds the list view; the file actually downloaded is named by
                    // the _fileName response.
                    file.ServerFile = "TenderApp.ClientForm.exe";
                    file.Ver = _ver;
                    fileList.Add(file);
                }
            }
        }

        /// <para >更新版本号
        /// </para >
        private void SaveXml()
        {
            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.Load(Application.StartupPath + "\\localFiles.xml");
            // When the element is missing nothing is saved, so the new version goes unrecorded and
            // the update is offered again on the next start.
            XmlNode node = doc.SelectSingleNode("//file");
            if (node != null)
            {
                node.InnerText = _ver;
                doc.Save(Application.StartupPath + "\\localFiles.xml");
            }
        }

        /// <para >取消操作
        /// </para >
        private void btnCancle_Click(object sender, EventArgs e)
        {
            Application.Exit();
        }

        #region 更新

        /// <para >更新列表项状态
        /// </para >
        private void SetItemState(int index, string text, Color color)
        {
            // Called from the worker thread, so it re-enters itself on the UI thread through a
            // synchronous Invoke.
            if (listView.InvokeRequired)
            {
                listView.Invoke(new Action(() => SetItemState(index, text, color)));
                return;
            }
            listView.Items[index].SubItems[2].Text = text;
            listView.Items[index].ForeColor = color;
        }

        /// <para >子线程进度显示
        /// </para >
        private void backgroundWorker1_DoWork(object sender, DoWorkEventArgs e)
        {  //子线程不能操作GUI控件
            CheckForIllegalCrossThreadCalls = false;
            bool finalExe = false;
            //下载过程已完成
            bool success = true;
            //下载过程是否成功

            if (fileList.Count > 0)
            {
                //创建 程序运行文件夹/Update 文件夹
                string mypath = Application.StartupPath + "\\";
                if (!Directory.Exists(mypath + "Update"))
                {
                    Directory.CreateDirectory(mypath + "Update");
                }

                WebClient myDownload = new WebClient();

                // finalExe becomes true on the last file and travels as UserState, letting
                // ProgressChanged force 100. With three files, 100 / 3 is 33, so the last report
                // would otherwise be 99.
                for (int i = 0; i < fileList.Count; i++)
                {
                    //完成后标记
                    if ((i + 1) == fileList.Count)
                    {
                        finalExe = true;
                    }
                    // Cancellation is checked once per file, before its download starts.
                    if (backgroundWorker1.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    try
                    {
                        //更新界面
                        SetItemState(i, "正在下载...", Color.LightGreen);
                        string fileName = GetResponseByGet(_fileName);
                        if (fileName.Length != 0)
                        {
                            fileName = fileName.Replace("\"", "");
                            string updateFolder = Path.GetFullPath(Path.Combine(Application.StartupPath, "Update"));
                            string fileDownloadPath = Path.GetFullPath(Path.Combine(updateFolder, fileName));
                            // The name is resolved to a full path, which must sit inside the
                            // Update folder (folder plus separator). A name such as "..\x.zip"
                            // resolves outside it and throws, and the catch below marks the row as
                            // failed.
                            if (!fileDownloadPath.StartsWith(updateFolder + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                            {
                                throw new InvalidOperationException("文件名无效：" + fileName);
                            }
                            //下载
                            myDownload.DownloadFile(_getFileUrl + fileName, fileDownloadPath);

                            //下载完成
                            SetItemState(i, "已下载", Color.LightGray);

                            //解压缩文件
                            new Alvorio.ZTB.QingBiao.Common.ZipFile().UnZipFile(fileDownloadPath, Application.StartupPath + "/Update/", "");
                        }
                    }
                    catch (Exception ex)
                    {
                        //自动更新下载可能有问题（没有打包程序文件到网站，或者网站文件更新有问题）
                        MessageBox.Show(ex.Message);
                        // The first failure stops the loop, and success = false skips both the
                        // copy step and SaveXml.
                        SetItemState(i, "下载失败", Color.Red);
                        success = false;
                        break;
                    }

                    //汇报进度
                    backgroundWorker1.ReportProgress(((i + 1) * (100 / fileList.Count)), finalExe);

                    // Adds a half-second pause after each file.
                    System.Threading.Thread.Sleep(500);
                }

                //更新成功，覆盖文件
                if (success)
                {
                    if (Directory.Exists(mypath + "Update"))
                    {
                        DirectoryInfo softwareupdate = new DirectoryInfo(mypath + "Update"); //临时目录
                        DirectoryInfo updatepath = new DirectoryInfo(mypath);                //更新目录
                        //遍历文件
                        foreach (FileInfo file in softwareupdate.GetFiles())
                        {
                            try
                            {
                                bool fileExist = false;
                                //查找对比
                                foreach (FileInfo file2 in updatepath.GetFiles())
                                {
                                    // A same-named file in the startup folder is deleted and then
                                    // replaced. Exceptions are swallowed per file, so a file that
                                    // cannot be moved stays in Update and is removed with that
                                    // folder.
                                    if (file2.Name == file.Name)
                                    {
                                        fileExist = true;
                                        file2.Delete();
                                        file.MoveTo(Application.StartupPath + "\\" + file.Name);
                                        break;
                                    }
                                }
                                //文件不存在
                                if (!fileExist)
                                {
                                    // With no same-named file already in the startup folder, a
                                    // .zip file (the downloaded archive) is left behind rather
                                    // than moved.
                                    if (file.Name.ToLower().EndsWith(".zip"))
                                    {
                                        continue;
                                    }

                                    file.MoveTo(Application.StartupPath + "\\" + file.Name);
                                }
                            }
                            catch { }

                        }
                        //遍历目录
                        foreach (DirectoryInfo directory in softwareupdate.GetDirectories())
                        {
                            // Directories are moved whole. This loop has no catch, so an exception
                            // from a move escapes DoWork and shows up as e.Error in
                            // RunWorkerCompleted.
                            directory.MoveTo(Application.StartupPath + "\\" + directory.Name);
                        }

                        //删除临时目录
                        Directory.Delete(mypath + "Update", true);
                    }
                    //更新版本号
                    SaveXml();
                }
                else
                {
                    //失败
                    backgroundWorker1.ReportProgress(0, false);
                }
            }
        }

        /// <para >子线程进度改变
        /// </para >
        private void backgroundWorker1_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // UserState is always the bool passed by DoWork; true means the last file was reached.
            if ((bool)e.UserState)
            {
                progressBar.Value = 100;
            }
            else
            {
                progressBar.Value = e.ProgressPercentage;
            }
        }

        /// <para >子线程完成
        /// </para >
        private void backgroundWorker1_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Success requires both no exception from DoWork and a bar at 100; the failure path
            // has reset the bar to 0.
            if (e.Error == null && progressBar.Value == 100)
            {
                lalState.Text = "更新成功！";
            }
            else
            {
                lalState.Text = "更新失败！";
            }
            // Switching the caption makes the next click in btnDown_Click launch the client.
            btnDown.Text = "完成";
            btnDown.Enabled = true;
        }

        #endregion

        /// <summary>
        /// Empty handler; selecting a row has no effect.
        /// </summary>
        private void listView_SelectedIndexChanged(object sender, EventArgs e)
        {
        }
    }

}
