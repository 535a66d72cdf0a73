/*
 * Modal dialog that opens WordPath with its shell-associated application when first shown. A timer
 * checks every half second and closes the dialog once that process has exited or was never
 * started. A caller's ShowDialog therefore returns only after editing ends.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace TorveRex.UI.WordShow
{
    /// <summary>用 Word 打开 WordPath 编辑，等 Word 退出后关闭；Word 打不开时提示后关闭</summary>
    public class WaitWordExit : Form
    {
        /// <summary>
        /// Polling interval in milliseconds for the exit check.
        /// </summary>
        private readonly Timer timer = new Timer { Interval = 500 };
        private Process word;

        /// <summary>要编辑的文档</summary>
        public string WordPath { get; set; }

        public WaitWordExit()
        {
            Text = "正在编辑文档";
            ClientSize = new System.Drawing.Size(320, 80);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new Label { Text = "请在 Word 中编辑文档，编辑完成后保存并关闭 Word。", Dock = DockStyle.Fill, TextAlign = System.Drawing.ContentAlignment.MiddleCenter });
            // word stays null when the start threw, so the first tick after a failed start closes
            // the dialog.
            timer.Tick += (s, e) => { if (word == null || word.HasExited) Close(); };
            Shown += (s, e) =>
            {
                try
                {
                    // Shell execute opens the document with whatever application is registered for
                    // its extension.
                    word = Process.Start(new ProcessStartInfo(WordPath) { UseShellExecute = true });
                }
                catch (Exception ex)
                {
                    AlvorioWinLib.Common.MsgBox.ShowError("无法打开 Word：" + ex.Message);
                }
                // Started even after a failed start, so the dialog still closes on its own after
                // the error message.
                timer.Start();
            };
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Stops the timer from firing Tick on a closed form.
            timer.Dispose();
            base.OnFormClosed(e);
        }
    }
}
