/*
 * Groups seven string fields as plain get/set properties over private backing fields. Their
 * PascalCase names differ from the lowercase names used in the sibling classes. None of the values
 * is parsed or checked here, so their formats are whatever the caller assigns.
 */
namespace TelneRa.SendMsg
{
	public class Control
	{
		private string dateValue;

		private string msgTypeValue;

		private string statusCodeValue;

		private string softTypeValue;

		private string softVersionValue;

		private string softXiaQuValue;

		private string useUrlValue;

		/// <summary>
		/// Kept as a string rather than a DateTime, so no date format is enforced.
		/// </summary>
		public string Date
		{
			get
			{
				return dateValue;
			}
			set
			{
				dateValue = value;
			}
		}

		public string MsgType
		{
			get
			{
				return msgTypeValue;
			}
			set
			{
				msgTypeValue = value;
			}
		}

		public string StatusCode
		{
			get
			{
				return statusCodeValue;
			}
			set
			{
				statusCodeValue = value;
			}
		}

		public string SoftType
		{
			get
			{
				return softTypeValue;
			}
			set
			{
				softTypeValue = value;
			}
		}

		public string SoftVersion
		{
			get
			{
				return softVersionValue;
			}
			set
			{
				softVersionValue = value;
			}
		}

		public string SoftXiaQu
		{
			get
			{
				return softXiaQuValue;
			}
			set
			{
				softXiaQuValue = value;
			}
		}

		public string UseUrl
		{
			get
			{
				return useUrlValue;
			}
			set
			{
				useUrlValue = value;
			}
		}
	}
}
