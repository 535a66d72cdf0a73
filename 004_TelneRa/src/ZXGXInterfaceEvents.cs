using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net.NetworkInformation;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using Microsoft.Win32;
using Newtonsoft.Json;

internal class d
{
	internal static Dictionary<string, int> Counts;
}
[GeneratedCode("wsdl", "2.0.50727.1432")]
public delegate void CheckMD5CompletedEventHandler(object sender, CheckMD5CompletedEventArgs e);
[GeneratedCode("wsdl", "2.0.50727.1432")]
public delegate void CheckNetWorkCompletedEventHandler(object sender, CheckNetWorkCompletedEventArgs e);
[GeneratedCode("wsdl", "2.0.50727.1432")]
public delegate void DeletePackageCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
[GeneratedCode("wsdl", "2.0.50727.1432")]
public delegate void DownLoadPackageCompletedEventHandler(object sender, DownLoadPackageCompletedEventArgs e);
[GeneratedCode("wsdl", "2.0.50727.1432")]
public delegate void EndSaveCompletedEventHandler(object sender, EndSaveCompletedEventArgs e);
[GeneratedCode("wsdl", "2.0.50727.1432")]
public delegate void GetPackageDetailCompletedEventHandler(object sender, GetPackageDetailCompletedEventArgs e);
[GeneratedCode("wsdl", "2.0.50727.1432")]
public delegate void GetPackageListCompletedEventHandler(object sender, GetPackageListCompletedEventArgs e);
[GeneratedCode("wsdl", "2.0.50727.1432")]
public delegate void PushPackageCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
[GeneratedCode("wsdl", "2.0.50727.1432")]
public delegate void SavePackage_SingleCompletedEventHandler(object sender, SavePackage_SingleCompletedEventArgs e);
[GeneratedCode("wsdl", "2.0.50727.1432")]
public delegate void SetIsQiYingCompletedEventHandler(object sender, AsyncCompletedEventArgs e);
