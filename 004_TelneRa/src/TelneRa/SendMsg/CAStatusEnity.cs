/*
 * Holds four string values as plain get/set wrappers over private fields, with no validation or
 * conversion, so each value stays null until a caller assigns it.
 */
namespace TelneRa.SendMsg
{
	public class CAStatusEnity
	{
		private string statusValue;

		private string logsValue;

		private string deviceNumValue;

		private string signatureCertValue;

		public string status
		{
			get
			{
				return statusValue;
			}
			set
			{
				statusValue = value;
			}
		}

		public string logs
		{
			get
			{
				return logsValue;
			}
			set
			{
				logsValue = value;
			}
		}

		public string deviceNum
		{
			get
			{
				return deviceNumValue;
			}
			set
			{
				deviceNumValue = value;
			}
		}

		public string signatureCert
		{
			get
			{
				return signatureCertValue;
			}
			set
			{
				signatureCertValue = value;
			}
		}
	}
}
