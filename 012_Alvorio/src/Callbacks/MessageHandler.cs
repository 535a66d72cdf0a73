/*
 * Defines an internal callback type that takes an integer message code and a pointer-sized
 * parameter.
 */
using System;

namespace Callbacks
{
	internal delegate void MessageHandler(int wXceedMessage, IntPtr lParam);
}
