/*
 * Pairs a bool paystatus, which is false until set, with a text string. Implementing ICustom lets
 * it fill ResultEnity's T slot.
 */
namespace TelneRa.SendMsg
{
	public class OrderCustomEnity : ICustom
	{
		private bool payStatusValue;

		private string textValue;

		public bool paystatus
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
