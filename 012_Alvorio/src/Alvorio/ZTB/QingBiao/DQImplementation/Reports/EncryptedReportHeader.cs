/*
 * Holds four strings for a report header as get/set properties over private fields, with no
 * validation, conversion or defaults, so any value, null included, is stored and returned
 * unchanged; the class itself neither encrypts nor checks the signature.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Alvorio.ZTB.QingBiao.DQImplementation.Reports
{
	public class EncryptedReportHeader
	{
		private string content;
		public string Content
		{
			// DebuggerNonUserCode lets a debugger step over these trivial accessors when only user
			// code is debugged.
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

		private string serialNumber;
		public string SerialNumber
		{
			[DebuggerNonUserCode]
			get
			{
				return this.serialNumber;
			}
			[DebuggerNonUserCode]
			set
			{
				this.serialNumber = value;
			}
		}

		private string owner;
		public string Owner
		{
			[DebuggerNonUserCode]
			get
			{
				return this.owner;
			}
			[DebuggerNonUserCode]
			set
			{
				this.owner = value;
			}
		}
	}
}
