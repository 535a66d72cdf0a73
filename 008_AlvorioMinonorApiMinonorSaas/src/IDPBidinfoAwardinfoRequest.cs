/// <summary>
/// Holds one bank name string, passed to the constructor or setter and read by the getter; it stays
/// null if never set.
/// </summary>
public class IDPBidinfoAwardinfoRequest
{
	private string bankname;

	public IDPBidinfoAwardinfoRequest()
	{
	}

	public IDPBidinfoAwardinfoRequest(string bankname)
	{
		this.bankname = bankname;
	}

	public string getBankname()
	{
		return bankname;
	}

	public void setBankname(string bankname)
	{
		this.bankname = bankname;
	}
}
