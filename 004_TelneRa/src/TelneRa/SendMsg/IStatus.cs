namespace TelneRa.SendMsg
{
	/// <summary>
	/// Marker for the status part of a ResultEnity reply.
	/// </summary>
	public interface IStatus
	{
	}
}
