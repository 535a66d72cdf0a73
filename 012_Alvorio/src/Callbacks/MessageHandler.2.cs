using System;

namespace Callbacks
{
	/// <summary>
	/// Same signature as the other MessageHandler; both declare Callbacks.MessageHandler, so only
	/// one can compile per assembly.
	/// </summary>
	internal delegate void MessageHandler(int wXceedMessage, IntPtr lParam);
}
