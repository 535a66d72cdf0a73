using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;

namespace TelneRa.Bizlogic
{
	/// <summary>
	/// Plain HTTP route of the update server: the same answers as the SOAP service, as GET requests.
	/// </summary>
	public class Http
	{
		public string CheckNetWork(string url)
		{
			return Get(url.TrimEnd('/') + "/CheckNetWork");
		}

		public DataTable GetPackageList()
		{
			string xml = Get(UpConfig.Instance.MainUrl.TrimEnd('/') + "/GetPackageList?version=" + Uri.EscapeDataString(UpConfig.Instance.CurrentVersion)
				+ "&xiaqu=" + Uri.EscapeDataString(UpConfig.Instance.CurrentArea ?? "") + "&FilterContent=" + Uri.EscapeDataString(UpConfig.Instance.Type ?? ""));
			DataSet ds = new DataSet();
			ds.ReadXml(new MemoryStream(Encoding.UTF8.GetBytes(xml)));
			return ds.Tables[0];
		}

		private static string Get(string url)
		{
			using (WebClient client = new WebClient())
			{
				client.Encoding = Encoding.UTF8;
				return client.DownloadString(url);
			}
		}
	}
}
