using System.Drawing;

namespace TelneRa.Properties
{
	/// <summary>
	/// The updater's pictures and tray icons; the original images are not in the suite, so these
	/// are blank placeholders of the sizes the forms use.
	/// </summary>
	internal static class Resources
	{
		internal static Image btn { get { return new Bitmap(70, 24); } }

		internal static Image bar { get { return new Bitmap(384, 122); } }

		internal static Icon dl01 { get { return Icon.FromHandle(new Bitmap(16, 16).GetHicon()); } }

		internal static Icon dl02 { get { return Icon.FromHandle(new Bitmap(16, 16).GetHicon()); } }
	}
}
