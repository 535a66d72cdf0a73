/*
 * Runs a package update in a small topmost window. CheckHasUpdate fills updatelst with the package
 * list. When the form is shown, UpInfoShowForm lets the user pick a package, and a background
 * thread downloads it, checks its MD5 and starts it. The download resumes from the length of an
 * existing file, either as numbered chunks from a service or as one stream from an offset, over
 * HttpWebRequest/SOAP or raw sockets as UpConfig dictates. The worker touches the UI only through
 * refreshProgress and tellClose, which re-enter on the UI thread with Invoke, while
 * closeWithoutPrompt and downloadThread tie the worker's end to the closing logic.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using TelneRa.Properties;
using App.Updates.Network;
using UpdateReporting;
using System.Net;
using System.Net.Sockets;
using System.Web.Security;
using System.Security.Cryptography;
using System.IO;
using TelneRa.Bizlogic;
using CyviLia.Bizlogic;
using ModuleLoader;
using App.Updates.Service;


namespace TelneRa
{
    public class MainForm : Form
    {
        public MainForm()
        {
			this._addr = string.Empty;
            this.InitializeComponent();
            this.WindowState = FormWindowState.Minimized;
            this.notifyIcon1.Visible = false;
            this.notifyIcon1.Text = string.Empty;
            // Setting StartPosition to Manual after InitializeComponent overrides its
            // CenterScreen, so the Location below places the form at the bottom-right corner of
            // the working area.
            this.StartPosition = FormStartPosition.Manual;
            this.Location = new Point(SystemInformation.WorkingArea.Width - this.Width,SystemInformation.WorkingArea.Height - this.Height);
            
        }

        private void MainForm_Load(object sender, EventArgs e)
        {
        }


        /// <summary>
        /// Restores the window from the tray; the icon stays hidden until the next minimize raises
        /// SizeChanged.
        /// </summary>
        private void notifyIcon1_Click(object sender, EventArgs e)
        {
            this.WindowState = FormWindowState.Normal;
            this.notifyIcon1.Visible = false;
            this.Activate();
        }

        private void MainForm_SizeChanged(object sender, EventArgs e)
        {
            // Minimizing sends the form to the tray only; ShowInTaskbar is false, so the tray icon
            // is the way back.
            if (this.WindowState == FormWindowState.Minimized)
            {
                this.notifyIcon1.Visible = true;
            }
        }

        /// <summary>
        /// Filled by CheckHasUpdate and handed to UpInfoShowForm in MainForm_Shown; if
        /// CheckHasUpdate has not run first, null is handed over.
        /// </summary>
        private DataView updatelst;

        protected string _addr;

        /// <summary>
        /// Returns true when the package list has at least one row; a failure is logged with its
        /// message and rethrown to the caller.
        /// </summary>
        public bool CheckHasUpdate()
        {
            try
            {
                Log2.InsertLog(MemoryPatcher.DecodeResourceString(8358));
                this.updatelst = MainForm.GetUpdateLst();
                return this.updatelst.Count > 0;
            }
            catch (System.Exception ex)
            {
                Log2.InsertLog(MemoryPatcher.DecodeResourceString(8376) + ex.Message);
                throw ex;
            }
        }

        /// <summary>
        /// Picks the list source by whether MainUrl contains a marker string: UpdateClient's
        /// package table in that case, Http's package list otherwise. Either way the caller gets
        /// the table's DefaultView.
        /// </summary>
        public static DataView GetUpdateLst()
        {
            DataTable dataTable = new DataTable();
            if (UpConfig.Instance.MainUrl.Contains(MemoryPatcher.DecodeResourceString(8390)))
            {
                dataTable = new UpdateClient().GetPackageTable();
            }
            else
            {
                dataTable = new Http().GetPackageList();
            }
            return dataTable.DefaultView;
        }

        /// <summary>
        /// The row chosen in UpInfoShowForm; DownloadPackage and the download methods read the
        /// expected MD5 value, the maxSize values and request parts from its columns.
        /// </summary>
        public DataRowView SelectedPackage;

        protected bool isSucceed;

        /// <summary>
        /// Set only by tellClose, so a close driven by the worker skips the confirmation in
        /// MainForm_FormClosing.
        /// </summary>
        private bool closeWithoutPrompt;

        /// <summary>
        /// Cancel in the package dialog closes the form with no download; otherwise the window is
        /// restored, timer1 starts blinking the tray icon and the download runs on its own thread
        /// so the UI keeps responding.
        /// </summary>
        private void MainForm_Shown(object sender, EventArgs e)
        {
            UpInfoShowForm upInfoShowForm = new UpInfoShowForm();
            upInfoShowForm.updatelst = this.updatelst;
            if (upInfoShowForm.ShowDialog() == DialogResult.Cancel)
            {
                base.Close();
                return;
            }
            this.WindowState = FormWindowState.Normal;
            this.notifyIcon1.Visible = true;
            this.SelectedPackage = upInfoShowForm._lastedDrv;
            this.timer1.Enabled = true;
            this.downloadThread = new Thread(new ThreadStart(this.DownloadPackage));
            this.downloadThread.Start();
        }

        /// <summary>
        /// Callable from any thread: from the worker it re-invokes itself on the UI thread, which
        /// then marks the close as prompt-free, sets DialogResult to OK and closes.
        /// </summary>
        private void tellClose()
        {
            if (this.InvokeRequired)
            {
                MainForm.CloseDelegate d = delegate
                {
                    this.tellClose();
                };
                base.Invoke(d, new object[0]);
                return;
            }
            this.closeWithoutPrompt = true;
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        /// <summary>
        /// Same marshalling as tellClose: a call from the worker thread is replayed on the UI
        /// thread with the same arguments before the bar and label are touched.
        /// </summary>
        private void refreshProgress(ProgressBar p, int values, string text)
        {
            if (p.InvokeRequired)
            {
                MainForm.ProgressUpdateDelegate d = new MainForm.ProgressUpdateDelegate(this.refreshProgress);
                base.Invoke(d, new object[]
                {
                    p,
                    values,
                    text
                });
                return;
            }
            p.Value = values;
            this.label1.Text = text;
        }

        /// <summary>
        /// Worker thread body; every path ends by closing the form through tellClose, except a
        /// thread abort.
        /// </summary>
        protected void DownloadPackage()
        {
            this.refreshProgress(this.progressBar1, 0, MemoryPatcher.DecodeResourceString(8404));
            string packageMd5 = "";
            try
            {
                // The expected hash comes from the selected row and is passed to both download
                // attempts as md5check.
                packageMd5 = this.SelectedPackage[MemoryPatcher.DecodeResourceString(8416)].ToString();
                // The package directory under the startup folder is created on demand; the file
                // name then joins it with UpConfig.Instance.AppName and a column of the selected
                // row.
                string packagePath = Application.StartupPath + MemoryPatcher.DecodeResourceString(8426);
                if (!Directory.Exists(packagePath))
                {
                    Directory.CreateDirectory(packagePath);
                }
                packagePath = string.Concat(new object[]
                {
                    packagePath,
                    MemoryPatcher.DecodeResourceString(8462),
                    UpConfig.Instance.AppName,
                    this.SelectedPackage[MemoryPatcher.DecodeResourceString(8468)],
                    MemoryPatcher.DecodeResourceString(8486)
                });
                // The first attempt uses one column as maxSize. A file that fails its hash check
                // has already been deleted by DownloadFile, so the retry with a second column
                // starts from an empty file.
                bool downloaded = this.DownloadFile(Convert.ToInt32(this.SelectedPackage[MemoryPatcher.DecodeResourceString(8498)].ToString()), packagePath, packageMd5);
                if (!downloaded)
                {
                    downloaded = this.DownloadFile(Convert.ToInt32(this.SelectedPackage[MemoryPatcher.DecodeResourceString(8510)].ToString()), packagePath, packageMd5);
                }
                if (!downloaded)
                {
                    // Both attempts failed: the user is told and the form closes without starting
                    // anything.
                    MessageBox.Show(MemoryPatcher.DecodeResourceString(8522), MemoryPatcher.DecodeResourceString(8544), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    this.tellClose();
                    return;
                }
                this.refreshProgress(this.progressBar1, 100, MemoryPatcher.DecodeResourceString(8552));
                // With a MainHandle configured, the main application's window is asked to close
                // before the report is sent and the downloaded file is started.
                if (!string.IsNullOrEmpty(UpConfig.Instance.MainHandle))
                {
                    new MainHandleNotifier().CloseMainWindow();
                }
                UpdateReporter.SendReport(MemoryPatcher.DecodeResourceString(8570), MemoryPatcher.DecodeResourceString(8578), this.SelectedPackage[MemoryPatcher.DecodeResourceString(8586)].ToString());
                this.refreshProgress(this.progressBar1, 100, MemoryPatcher.DecodeResourceString(8604));
                base.Invalidate();
                // Process.Start opens the downloaded file itself; the form then closes through
                // tellClose below.
                Process.Start(packagePath);
            }
            catch (System.Threading.ThreadAbortException)
            {
            }
            catch (System.Exception ex)
            {
                // Any other failure is reported and shown, then control falls through to
                // tellClose.
                UpdateReporter.SendReport(MemoryPatcher.DecodeResourceString(8626), MemoryPatcher.DecodeResourceString(8634), ex.ToString());
                MessageBox.Show(MemoryPatcher.DecodeResourceString(8642) + ex.Message, MemoryPatcher.DecodeResourceString(8668), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            // A ThreadAbortException from Abort in MainForm_FormClosing is caught above, but the
            // runtime raises it again at the end of that catch, so this call is not reached on
            // that path.
            this.tellClose();
        }

        /// <summary>
        /// Socket version of DownloadFile with the same resume, progress and MD5 rules: maxSize is
        /// the expected length in bytes and md5check the Base64 form of the expected MD5 digest.
        /// </summary>
        public bool DownloadFile_Socket(long maxSize, string exePath, string md5check)
        {
            this.refreshProgress(this.progressBar1, 0, MemoryPatcher.DecodeResourceString(8676));
            // PackageSize is in kilobytes: 64 gives 65536-byte chunks, used both for chunk
            // requests and as the stream buffer size.
            int chunkSize = UpConfig.Instance.PackageSize * 1024;
            int startChunk = 0;
            long downloadedSize = 0L;
            // An existing file means a resume: startChunk is its length in whole chunks rounded
            // up, e.g. with 65536-byte chunks a 131072-byte file gives 2 and a 100000-byte file
            // gives 1 + 1 = 2. A missing file is created empty so the later FileMode.Open calls
            // succeed.
            if (File.Exists(exePath))
            {
                this.refreshProgress(this.progressBar1, 10, MemoryPatcher.DecodeResourceString(8688));
                downloadedSize = new FileInfo(exePath).Length;
                startChunk = (int)(downloadedSize / chunkSize + 1L);
                if (downloadedSize % chunkSize == 0L)
                {
                    startChunk = (int)(downloadedSize / chunkSize);
                }
            }
            else
            {
                File.Create(exePath).Close();
            }
            if (UpConfig.Instance.MainUrl.Contains(MemoryPatcher.DecodeResourceString(8702)))
            {
                // chunkCount is maxSize rounded up to whole chunks: 200000 bytes in 65536-byte
                // chunks gives 3 + 1 = 4.
                int chunkCount = (int)(maxSize / chunkSize + 1L);
                if (maxSize % chunkSize == 0L)
                {
                    chunkCount = (int)(maxSize / chunkSize);
                }
                // Chunks fill the bar up to 90 percent, leaving the rest for the hash check; with
                // 4 chunks each adds 22.5, and resuming at chunk 2 starts at 45.
                double percentPerChunk = 90f / chunkCount;
                double percent = startChunk * percentPerChunk;
                this.refreshProgress(this.progressBar1, (int)percent, MemoryPatcher.DecodeResourceString(8716) + percent.ToString(MemoryPatcher.DecodeResourceString(8728)) + MemoryPatcher.DecodeResourceString(8734));
                for (int i = startChunk; i < chunkCount; i++)
                {
                    // The file is opened and closed for each chunk, so every finished chunk is on
                    // disk before the next request and a later run can resume from the file's
                    // length.
                    FileStream fileStream = new FileStream(exePath, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                    string reserved = "";
                    string feedBack = "";
                    string soapAction = MemoryPatcher.DecodeResourceString(8740);
                    // The endpoint text embeds a hash made by HashPasswordForStoringInConfigFile
                    // from two resource strings, and requestParts interleaves fixed text with the
                    // chunk size, the chunk index i and a package column.
                    string endPoint = MemoryPatcher.DecodeResourceString(8816) + FormsAuthentication.HashPasswordForStoringInConfigFile(MemoryPatcher.DecodeResourceString(8996), MemoryPatcher.DecodeResourceString(9020)) + MemoryPatcher.DecodeResourceString(9030);
                    object[] requestParts = new object[7];
                    requestParts[0] = MemoryPatcher.DecodeResourceString(9100);
                    requestParts[1] = chunkSize;
                    requestParts[2] = MemoryPatcher.DecodeResourceString(9220);
                    requestParts[3] = i;
                    requestParts[4] = MemoryPatcher.DecodeResourceString(9262);
                    requestParts[5] = this.SelectedPackage[MemoryPatcher.DecodeResourceString(9300)];
                    requestParts[6] = MemoryPatcher.DecodeResourceString(9318);
                    string input = SocketHelper.BuildRequestBody(endPoint, string.Concat(requestParts));
                    Socket rqConnected = SocketHelper.OpenPostSocket(UpConfig.Instance.MainUrl, out reserved, out feedBack, soapAction, input);
                    // The reply text is read from the socket and Base64-decoded into the chunk's
                    // bytes, which are written at offset i * chunkSize.
                    string str = SocketHelper.ReceiveXmlText(feedBack, rqConnected);
                    byte[] chunk = Convert.FromBase64String(str);
                    fileStream.Position = i * chunkSize;
                    fileStream.Write(chunk, 0, chunk.Length);
                    fileStream.Close();
                    percent = (i + 1) * percentPerChunk;
                    this.refreshProgress(this.progressBar1, (int)percent, MemoryPatcher.DecodeResourceString(9378) + percent.ToString(MemoryPatcher.DecodeResourceString(9390)) + MemoryPatcher.DecodeResourceString(9396));
                }
            }
            else
            {
                // Stream mode: percent uses long integer division before conversion, e.g. 150000
                // of 200000 bytes gives 75; a file already at full length gives exactly 100 and
                // skips the request.
                double percent = downloadedSize * 100L / maxSize;
                if (percent != 100.0)
                {
                    string contentType = "";
                    string s = "";
                    // downloadedSize is passed as the start offset of the request so that only the
                    // remaining bytes are asked for.
                    Socket socket = SocketHelper.OpenRequestSocket(UpConfig.Instance.MainUrl + MemoryPatcher.DecodeResourceString(9402) + this.SelectedPackage[MemoryPatcher.DecodeResourceString(9426)].ToString() + MemoryPatcher.DecodeResourceString(9440) + this.SelectedPackage[MemoryPatcher.DecodeResourceString(9446)].ToString() + MemoryPatcher.DecodeResourceString(9458) + this.SelectedPackage[MemoryPatcher.DecodeResourceString(9464)].ToString() + MemoryPatcher.DecodeResourceString(9482), out s, out contentType, (int)downloadedSize);
                    // A reply that matches neither accepted content type raises an exception,
                    // which ends up in DownloadPackage's handler.
                    if (!contentType.Contains(MemoryPatcher.DecodeResourceString(9496)) && !contentType.Contains(MemoryPatcher.DecodeResourceString(9512)))
                    {
                        throw new Exception(MemoryPatcher.DecodeResourceString(9554) + contentType);
                    }
                    // packetLength is read from the header text; the loop below stops once that
                    // many bytes have arrived or the stream ends.
                    int packetLength = SocketHelper.ReadLengthHeader(contentType);
                    Stream stream = new SocketReadStream(socket);
                    int bytesRead = 0;
                    byte[] buffer = new byte[chunkSize];
                    this.refreshProgress(this.progressBar1, (int)percent, MemoryPatcher.DecodeResourceString(9574) + percent.ToString(MemoryPatcher.DecodeResourceString(9586)) + MemoryPatcher.DecodeResourceString(9592));
                    FileStream fileStream2 = new FileStream(exePath, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                    // Writing starts at the old file length, so the received bytes extend the
                    // partial file.
                    fileStream2.Position = downloadedSize;
                    try
                    {
                        int receivedSize = 0;
                        while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fileStream2.Write(buffer, 0, bytesRead);
                            downloadedSize += bytesRead;
                            percent = downloadedSize * 100L / maxSize;
                            this.refreshProgress(this.progressBar1, (int)percent, MemoryPatcher.DecodeResourceString(9598) + percent.ToString(MemoryPatcher.DecodeResourceString(9610)) + MemoryPatcher.DecodeResourceString(9616));
                            receivedSize += bytesRead;
                            if (packetLength == receivedSize)
                            {
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        fileStream2.Close();
                        stream.Close();
                    }
                }
            }
            // The whole file is hashed, whichever path wrote it; a mismatch deletes the file and
            // returns false so the caller's retry starts fresh.
            FileStream inputStream = System.IO.File.Open(exePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            byte[] b = MD5.Create().ComputeHash(inputStream);
            inputStream.Close();
            this.refreshProgress(this.progressBar1, 100, MemoryPatcher.DecodeResourceString(9622));
            if (md5check.Equals(Convert.ToBase64String(b)))
            {
                return true;
            }
            File.Delete(exePath);
            return false;
        }

        /// <summary>
        /// Hands off to DownloadFile_Socket when UpConfig.Instance.IsUseSocket is set; otherwise
        /// performs the same steps, with a SOAP proxy for chunks and HttpWebRequest for the stream.
        /// </summary>
        public bool DownloadFile(long maxSize, string exePath, string md5check)
        {
            if (UpConfig.Instance.IsUseSocket)
            {
                return this.DownloadFile_Socket(maxSize, exePath, md5check);
            }
            this.refreshProgress(this.progressBar1, 0, MemoryPatcher.DecodeResourceString(9642));
            int chunkSize = UpConfig.Instance.PackageSize * 1024;
            int startChunk = 0;
            long downloadedSize = 0L;
            if (File.Exists(exePath))
            {
                this.refreshProgress(this.progressBar1, 10, MemoryPatcher.DecodeResourceString(9654));
                downloadedSize = new FileInfo(exePath).Length;
                startChunk = (int)(downloadedSize / chunkSize + 1L);
                if (downloadedSize % chunkSize == 0L)
                {
                    startChunk = (int)(downloadedSize / chunkSize);
                }
            }
            else
            {
                File.Create(exePath).Close();
            }
            if (UpConfig.Instance.MainUrl.Contains(MemoryPatcher.DecodeResourceString(9668)))
            {
                int chunkCount = (int)(maxSize / chunkSize + 1L);
                if (maxSize % chunkSize == 0L)
                {
                    chunkCount = (int)(maxSize / chunkSize);
                }
                // The proxy carries an EncrySoapHeader whose ValidateCode is a hash built from two
                // resource strings; it is attached once and reused for every chunk call.
                ZXGXInterface zXGXInterface = new ZXGXInterface(UpConfig.Instance.MainUrl);
                EncrySoapHeader encrySoapHeader = new EncrySoapHeader();
                encrySoapHeader.SoftName = MemoryPatcher.DecodeResourceString(9682);
                encrySoapHeader.ValidateCode = FormsAuthentication.HashPasswordForStoringInConfigFile(MemoryPatcher.DecodeResourceString(9698), MemoryPatcher.DecodeResourceString(9722));
                zXGXInterface.EncrySoapHeaderValue = encrySoapHeader;
                double percentPerChunk = 90f / chunkCount;
                double percent = startChunk * percentPerChunk;
                this.refreshProgress(this.progressBar1, (int)percent, MemoryPatcher.DecodeResourceString(9732) + percent.ToString(MemoryPatcher.DecodeResourceString(9744)) + MemoryPatcher.DecodeResourceString(9750));
                for (int i = startChunk; i < chunkCount; i++)
                {
                    FileStream fileStream = new FileStream(exePath, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                    // Each call fetches chunk i of chunkSize bytes for the package named by a row
                    // column; the returned bytes go to offset i * chunkSize.
                    byte[] chunk = zXGXInterface.DownLoadPackage(chunkSize, i, this.SelectedPackage[MemoryPatcher.DecodeResourceString(9756)].ToString());
                    fileStream.Position = i * chunkSize;
                    fileStream.Write(chunk, 0, chunk.Length);
                    fileStream.Close();
                    percent = (i + 1) * percentPerChunk;
                    this.refreshProgress(this.progressBar1, (int)percent, MemoryPatcher.DecodeResourceString(9774) + percent.ToString(MemoryPatcher.DecodeResourceString(9786)) + MemoryPatcher.DecodeResourceString(9792));
                }
            }
            else
            {
                double percent = downloadedSize * 100L / maxSize;
                if (percent != 100.0)
                {
                    string requestUriString = UpConfig.Instance.MainUrl + MemoryPatcher.DecodeResourceString(9798) + this.SelectedPackage[MemoryPatcher.DecodeResourceString(9822)].ToString() + MemoryPatcher.DecodeResourceString(9836) + this.SelectedPackage[MemoryPatcher.DecodeResourceString(9842)].ToString() + MemoryPatcher.DecodeResourceString(9854) + this.SelectedPackage[MemoryPatcher.DecodeResourceString(9860)].ToString() + MemoryPatcher.DecodeResourceString(9878);
                    HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(requestUriString);
                    // When resuming, AddRange asks for bytes from downloadedSize onward, matching
                    // the file position set below.
                    if (downloadedSize > 0L)
                    {
                        httpWebRequest.AddRange((int)downloadedSize);
                    }
                    Stream responseStream = httpWebRequest.GetResponse().GetResponseStream();
                    int bytesRead = 0;
                    byte[] buffer = new byte[chunkSize];
                    this.refreshProgress(this.progressBar1, (int)percent, MemoryPatcher.DecodeResourceString(9892) + percent.ToString(MemoryPatcher.DecodeResourceString(9904)) + MemoryPatcher.DecodeResourceString(9910));
                    FileStream fileStream2 = new FileStream(exePath, System.IO.FileMode.Open, System.IO.FileAccess.Write);
                    fileStream2.Position = downloadedSize;
                    try
                    {
                        // Reads until the response ends; unlike the socket path there is no length
                        // counter.
                        while ((bytesRead = responseStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            fileStream2.Write(buffer, 0, bytesRead);
                            downloadedSize += bytesRead;
                            percent = downloadedSize * 100L / maxSize;
                            this.refreshProgress(this.progressBar1, (int)percent, MemoryPatcher.DecodeResourceString(9916) + percent.ToString(MemoryPatcher.DecodeResourceString(9928)) + MemoryPatcher.DecodeResourceString(9934));
                        }
                    }
                    catch (Exception ex)
                    {
                        throw ex;
                    }
                    finally
                    {
                        fileStream2.Close();
                        responseStream.Close();
                    }
                }
            }
            FileStream inputStream = System.IO.File.Open(exePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            byte[] b = MD5.Create().ComputeHash(inputStream);
            inputStream.Close();
            this.refreshProgress(this.progressBar1, 100, MemoryPatcher.DecodeResourceString(9940));
            if (md5check.Equals(Convert.ToBase64String(b)))
            {
                return true;
            }
            File.Delete(exePath);
            return false;
        }

        /// <summary>
        /// Closes requested by tellClose pass straight through. If the worker is still running, No
        /// cancels the close, and Yes aborts the thread, whose abort DownloadPackage swallows.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.closeWithoutPrompt)
            {
                return;
            }
            if (this.downloadThread != null && this.downloadThread.IsAlive)
            {
                if (MessageBox.Show(MemoryPatcher.DecodeResourceString(9960), MemoryPatcher.DecodeResourceString(9998), MessageBoxButtons.YesNo) == DialogResult.No)
                {
                    e.Cancel = true;
                    return;
                }
                this.downloadThread.Abort();
            }
        }

        private void cBtnClose_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.notifyIcon1.Visible = false;
        }

        private Thread downloadThread;

        /// <summary>
        /// Called every 500 ms while timer1 runs, swapping between two icons so the tray icon
        /// blinks during the download.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            if (this.enable)
            {
                this.notifyIcon1.Icon = Resources.dl02;
            }
            else
            {
                this.notifyIcon1.Icon = Resources.dl01;
            }
            this.enable = !this.enable;
        }

        /// <summary>
        /// Selects which of the two tray icons timer1_Tick shows next; flipped on every tick.
        /// </summary>
        private bool enable;

        private IContainer components;

        private Button cBtnClose;

        private ProgressBar progressBar1;

        private Label label1;

        private NotifyIcon notifyIcon1;

        private System.Windows.Forms.Timer timer1;

        /// <summary>
        /// Disposing components also disposes notifyIcon1 and timer1, which were created with it as
        /// their container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls, wires every event handler used above and sets the form topmost with
        /// a fixed dialog border; the constructor's changes that follow this call override
        /// WindowState, StartPosition and the icon's visibility and text.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            this.cBtnClose = new Button();
            this.progressBar1 = new ProgressBar();
            this.label1 = new Label();
            this.notifyIcon1 = new NotifyIcon(this.components);
            this.timer1 = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();
            this.cBtnClose.Image = Resources.btn;
            this.cBtnClose.Location = new Point(297, 87);
            this.cBtnClose.Name = MemoryPatcher.DecodeResourceString(9986);
            this.cBtnClose.Size = new Size(70, 24);
            this.cBtnClose.TabIndex = 0;
            this.cBtnClose.Text = MemoryPatcher.DecodeResourceString(10008);
            this.cBtnClose.UseVisualStyleBackColor = true;
            this.cBtnClose.Click += new EventHandler(this.cBtnClose_Click);
            this.progressBar1.Location = new Point(12, 46);
            this.progressBar1.Name = MemoryPatcher.DecodeResourceString(10020);
            this.progressBar1.Size = new Size(360, 23);
            this.progressBar1.TabIndex = 1;
            this.label1.AutoSize = true;
            this.label1.BackColor = Color.Transparent;
            this.label1.Location = new Point(12, 20);
            this.label1.Name = MemoryPatcher.DecodeResourceString(10048);
            this.label1.Size = new Size(0, 12);
            this.label1.TabIndex = 2;
            this.notifyIcon1.Icon = (Icon)resources.GetObject(MemoryPatcher.DecodeResourceString(10072));
            this.notifyIcon1.Text = MemoryPatcher.DecodeResourceString(10108);
            this.notifyIcon1.Click += new EventHandler(this.notifyIcon1_Click);
            this.timer1.Interval = 500;
            this.timer1.Tick += new EventHandler(this.timer1_Tick);
            this.AutoScaleDimensions = new SizeF(6f, 12f);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackgroundImage = Resources.bar;
            this.ClientSize = new Size(384, 122);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.cBtnClose);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = MemoryPatcher.DecodeResourceString(10134);
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Text = MemoryPatcher.DecodeResourceString(10154);
            this.TopMost = true;
            this.FormClosing += new FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new FormClosedEventHandler(this.MainForm_FormClosed);
            this.Load += new EventHandler(this.MainForm_Load);
            this.Shown += new EventHandler(this.MainForm_Shown);
            this.SizeChanged += new EventHandler(this.MainForm_SizeChanged);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Signature matching refreshProgress so Invoke can replay a progress call on the UI
        /// thread.
        /// </summary>
        private delegate void ProgressUpdateDelegate(ProgressBar p0, int p1, string p2);

        /// <summary>
        /// Parameterless signature used by tellClose to re-invoke itself on the UI thread.
        /// </summary>
        private delegate void CloseDelegate();
    }
}
