/*
 * Defines a callback type taking an integer message code and a pointer-sized IntPtr value from
 * System.
 */
using System;

namespace Messaging
{
	internal delegate void WindowMessageHandler(int wXceedMessage, IntPtr lParam);
}
