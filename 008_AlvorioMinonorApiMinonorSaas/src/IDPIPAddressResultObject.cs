/*
 * Holds one IP address string, which can be read or written through the public field or through
 * the get and set methods.
 */
using System;

public class IDPIPAddressResultObject
{
	public string ipaddress;

	public string getIPAddress()
	{
		return ipaddress;
	}

	public void setIPAddress(String ipaddress)
	{
		this.ipaddress = ipaddress;
	}
}
