/*
 * Holds two strings, merchantorderno and paywaycode, as plain get/set properties. Both remain null
 * until assigned, and nothing here checks their format.
 */
namespace TelneRa.SendMsg
{
	public class OrderDataEnity
	{
		private string merchantOrderNoValue;

		private string payWayCodeValue;

		public string merchantorderno
		{
			get
			{
				return merchantOrderNoValue;
			}
			set
			{
				merchantOrderNoValue = value;
			}
		}

		public string paywaycode
		{
			get
			{
				return payWayCodeValue;
			}
			set
			{
				payWayCodeValue = value;
			}
		}
	}
}
