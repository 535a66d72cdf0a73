/*
 * Static message boxes that all use one caption. Each method picks its own buttons and icon, and
 * the two question methods turn the dialog result into a bool.
 */
using System.Windows.Forms;

namespace AlvorioWinLib.Common
{
    /// <summary>
    /// 消息框：按类别显示提示、错误、警告和询问
    /// </summary>
    public class MsgBox
    {
        public const string Caption = "提示";

        public static void ShowInformation(string message)
        {
            MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        public static void ShowError(string message)
        {
            MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public static void ShowWarning(string message)
        {
            MessageBox.Show(message, Caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        /// <summary>是/否询问，选"是"返回 true</summary>
        public static bool ShowQuestionYesNo(string message)
        {
            // Any result other than Yes returns false.
            return MessageBox.Show(message, Caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes;
        }

        /// <summary>确定/取消询问，选"确定"返回 true</summary>
        public static bool ShowQuestionOKCancel(string message)
        {
            // Cancel, or closing the box, returns false.
            return MessageBox.Show(message, Caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK;
        }
    }
}
