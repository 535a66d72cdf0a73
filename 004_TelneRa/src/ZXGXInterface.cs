using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml.Serialization;

/// <summary>
/// SOAP client of the update service (namespace http://tempuri.org/), as wsdl.exe makes it; the
/// event delegates are in ZXGXInterfaceEvents.cs.
/// </summary>
[GeneratedCode("wsdl", "2.0.50727.1432")]
[DebuggerStepThrough]
[DesignerCategory("code")]
[WebServiceBinding(Name = "ZXGXInterfaceSoap", Namespace = "http://tempuri.org/")]
public partial class ZXGXInterface : SoapHttpClientProtocol
{
	public EncrySoapHeader EncrySoapHeaderValue;

	public ZXGXInterface(string url)
	{
		this.Url = url;
	}

	[SoapHeader("EncrySoapHeaderValue")]
	[SoapDocumentMethod("http://tempuri.org/CheckNetWork", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
	public string CheckNetWork()
	{
		return (string)this.Invoke("CheckNetWork", new object[0])[0];
	}

	[SoapHeader("EncrySoapHeaderValue")]
	[SoapDocumentMethod("http://tempuri.org/GetPackageList", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
	public string GetPackageList(string version, string xiaqu, string FilterContent)
	{
		return (string)this.Invoke("GetPackageList", new object[] { version, xiaqu, FilterContent })[0];
	}

	[SoapHeader("EncrySoapHeaderValue")]
	[SoapDocumentMethod("http://tempuri.org/GetPackageDetail", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
	public string GetPackageDetail(string id)
	{
		return (string)this.Invoke("GetPackageDetail", new object[] { id })[0];
	}

	[SoapHeader("EncrySoapHeaderValue")]
	[SoapDocumentMethod("http://tempuri.org/DownLoadPackage", RequestNamespace = "http://tempuri.org/", ResponseNamespace = "http://tempuri.org/", Use = SoapBindingUse.Literal, ParameterStyle = SoapParameterStyle.Wrapped)]
	[return: XmlElement(DataType = "base64Binary")]
	public byte[] DownLoadPackage(int size, int index, string id)
	{
		return (byte[])this.Invoke("DownLoadPackage", new object[] { size, index, id })[0];
	}
}

[GeneratedCode("wsdl", "2.0.50727.1432")]
[Serializable]
[DebuggerStepThrough]
[DesignerCategory("code")]
[XmlType(Namespace = "http://tempuri.org/")]
[XmlRoot(Namespace = "http://tempuri.org/", IsNullable = false)]
public partial class EncrySoapHeader : SoapHeader
{
	public string SoftName;

	public string ValidateCode;
}

// Event arguments of the service's asynchronous calls, for the delegates in ZXGXInterfaceEvents.cs; the updater
// makes only synchronous calls.
[GeneratedCode("wsdl", "2.0.50727.1432")]
public partial class CheckMD5CompletedEventArgs : AsyncCompletedEventArgs
{
	internal CheckMD5CompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
	}
}

[GeneratedCode("wsdl", "2.0.50727.1432")]
public partial class CheckNetWorkCompletedEventArgs : AsyncCompletedEventArgs
{
	internal CheckNetWorkCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
	}
}

[GeneratedCode("wsdl", "2.0.50727.1432")]
public partial class DownLoadPackageCompletedEventArgs : AsyncCompletedEventArgs
{
	internal DownLoadPackageCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
	}
}

[GeneratedCode("wsdl", "2.0.50727.1432")]
public partial class EndSaveCompletedEventArgs : AsyncCompletedEventArgs
{
	internal EndSaveCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
	}
}

[GeneratedCode("wsdl", "2.0.50727.1432")]
public partial class GetPackageDetailCompletedEventArgs : AsyncCompletedEventArgs
{
	internal GetPackageDetailCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
	}
}

[GeneratedCode("wsdl", "2.0.50727.1432")]
public partial class GetPackageListCompletedEventArgs : AsyncCompletedEventArgs
{
	internal GetPackageListCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
	}
}

[GeneratedCode("wsdl", "2.0.50727.1432")]
public partial class SavePackage_SingleCompletedEventArgs : AsyncCompletedEventArgs
{
	internal SavePackage_SingleCompletedEventArgs(Exception exception, bool cancelled, object userState) : base(exception, cancelled, userState)
	{
	}
}
