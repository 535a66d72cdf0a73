/*
 * Supplies an empty static method and an empty constructor, both barred from JIT inlining.
 */
using System.IO.Compression;
using System.Management;
using System.Runtime.CompilerServices;

namespace Placeholder
{
	internal class NoOpHelper
	{
		/// <summary>
		/// NoInlining keeps each call a real call despite the empty body.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void NoOp()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public NoOpHelper()
		{
		}
	}
}
