namespace TelneRa
{
	/// <summary>
	/// Repair window, opened when the installed files fail verification: it offers the server's
	/// packages and installs the chosen one like the update window.
	/// </summary>
	public class RepairMainForm : MainForm
	{
		public RepairMainForm()
		{
			this.CheckHasUpdate();
		}
	}
}
