/*
 * Defines a generic result envelope with controls, custom and status parts, plus two IStatus
 * implementations that can fill its status slot. ResultEnity<T, R> types custom as an ICustom
 * implementation, while ResultEnity<R> keeps custom as a plain string. In both, controls is typed
 * as a string rather than a Control object.
 */
namespace TelneRa.SendMsg
{
	public class ResultEnity<T, R> where T : ICustom where R : IStatus
	{
		private string controlsValue;

		private T customValue;

		private R statusValue;

		public string controls
		{
			get
			{
				return controlsValue;
			}
			set
			{
				controlsValue = value;
			}
		}

		public T custom
		{
			get
			{
				return customValue;
			}
			set
			{
				customValue = value;
			}
		}

		public R status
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
	}
	public class ResultEnity<R> where R : IStatus
	{
		private string controlsValue2;

		private string customValue;

		private R statusValue;

		public string controls
		{
			get
			{
				return controlsValue2;
			}
			set
			{
				controlsValue2 = value;
			}
		}

		public string custom
		{
			get
			{
				return customValue;
			}
			set
			{
				customValue = value;
			}
		}

		public R status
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
	}
	public class StatusEnity : IStatus
	{
		private string codeValue;

		private string textValue;

		public string code
		{
			get
			{
				return codeValue;
			}
			set
			{
				codeValue = value;
			}
		}

		public string text
		{
			get
			{
				return textValue;
			}
			set
			{
				textValue = value;
			}
		}
	}
	/// <summary>
	/// Here paystatus is a string, while OrderCustomEnity holds a bool under the same name.
	/// </summary>
	public class PayStatusEnity : IStatus
	{
		private string payStatusValue;

		private string textValue;

		public string paystatus
		{
			get
			{
				return payStatusValue;
			}
			set
			{
				payStatusValue = value;
			}
		}

		public string text
		{
			get
			{
				return textValue;
			}
			set
			{
				textValue = value;
			}
		}
	}
}
