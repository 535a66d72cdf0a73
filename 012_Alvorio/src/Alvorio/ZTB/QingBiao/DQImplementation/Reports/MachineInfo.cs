/*
 * Carries five strings about a machine, one of them a content and signature pair, as get/set
 * properties over private fields; nothing here reads hardware, computes or checks a signature, or
 * validates values, so callers set and read each field directly and null passes through.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Alvorio.ZTB.QingBiao.DQImplementation.Reports
{
	public class MachineInfo
	{
		private string content;
		public string Content
		{
			// Each accessor is marked DebuggerNonUserCode so a debugger skips it under Just My
			// Code.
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

		private string address;
		public string Address
		{
			[DebuggerNonUserCode]
			get
			{
				return this.address;
			}
			[DebuggerNonUserCode]
			set
			{
				this.address = value;
			}
		}

		private string cpuSerial;
		public string CpuSerial
		{
			[DebuggerNonUserCode]
			get
			{
				return this.cpuSerial;
			}
			[DebuggerNonUserCode]
			set
			{
				this.cpuSerial = value;
			}
		}

		private string diskSerial;
		public string DiskSerial
		{
			[DebuggerNonUserCode]
			get
			{
				return this.diskSerial;
			}
			[DebuggerNonUserCode]
			set
			{
				this.diskSerial = value;
			}
		}
	}
}
