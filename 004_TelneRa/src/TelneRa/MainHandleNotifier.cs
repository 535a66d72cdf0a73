using System;
using System.Runtime.InteropServices;

namespace TelneRa
{
	/// <summary>
	/// Closes the calling program's window (-close:&lt;hwnd&gt;,16,0: message 16 is WM_CLOSE) before
	/// the downloaded package runs. Windows only: user32 is not on this machine.
	/// </summary>
	internal class MainHandleNotifier
	{
		private const int WM_CLOSE = 16;

		[DllImport("user32.dll")]
		private static extern bool PostMessage(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

		public void CloseMainWindow()
		{
			PostMessage(new IntPtr(long.Parse(UpConfig.Instance.MainHandle)), WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
		}
	}
}
