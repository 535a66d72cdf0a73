/*
 * Declares the StringSet export of StringCal.Dll on an area-tagged ImportCheckBase subclass. No
 * check is overridden, so the base behaviour applies.
 */
using QingBiaoCore;
using System;
using System.Runtime.InteropServices;

namespace StringCalNativeBinding
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("317", "", "", "1", "", "")]
	internal class StringCalNativeBinding2 : ImportCheckBase
	{
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string str);
	}
}
