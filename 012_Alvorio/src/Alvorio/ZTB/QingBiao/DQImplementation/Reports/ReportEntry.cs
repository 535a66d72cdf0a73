/*
 * Stores one report entry as a Content string and its Signature string, each a get/set property
 * over a private field with no checks, so null or empty values pass through unchanged.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Alvorio.ZTB.QingBiao.DQImplementation.Reports
{
	public class ReportEntry
	{
		private string content;
		public string Content
		{
			[DebuggerNonUserCode]
			get
			{
				return this.content;
			}
			[DebuggerNonUserCode]
			set
			{
				this.content = value;
			}
		}

		private string signature;
		public string Signature
		{
			[DebuggerNonUserCode]
			get
			{
				return this.signature;
			}
			[DebuggerNonUserCode]
			set
			{
				this.signature = value;
			}
		}
	}
}
