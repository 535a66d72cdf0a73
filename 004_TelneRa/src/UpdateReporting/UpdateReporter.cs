using CyviLia.Bizlogic;

namespace UpdateReporting
{
	/// <summary>
	/// Records the outcome of an update. The update service has no report method, so the
	/// report goes to the updater's log.
	/// </summary>
	internal static class UpdateReporter
	{
		public static void SendReport(string kind, string result, string detail)
		{
			Log2.InsertLog(kind + " | " + result + " | " + detail);
		}
	}
}
