/*
 * Implements ICustom with two plain strings, merchantorderno and codeurl. The first matches
 * OrderDataEnity's property name, and both values stay null until set.
 */
namespace TelneRa.SendMsg
{
	public class ZhiFuCustomEnity : ICustom
	{
		private string merchantOrderNoValue;

		private string codeUrlValue;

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

		public string codeurl
		{
			get
			{
				return codeUrlValue;
			}
			set
			{
				codeUrlValue = value;
			}
		}
	}
}
