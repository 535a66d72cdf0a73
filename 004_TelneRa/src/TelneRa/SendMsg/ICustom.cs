namespace TelneRa.SendMsg
{
	/// <summary>
	/// Marker for the custom body of a ResultEnity reply.
	/// </summary>
	public interface ICustom
	{
	}
}
