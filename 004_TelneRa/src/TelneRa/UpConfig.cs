/*
 * Loads an updater's settings from an XML config file into one shared instance, including per-area
 * line lists whose addresses are stored DES-encrypted as hex. Init must run first: it fills the
 * area list and the line list for the chosen area, and SetMainArea later rebuilds that line list.
 * CheckNetwork then fixes MainUrl by having TestSpeed time each line on a background thread
 * through DataStandardTime and GetDT. The tick helpers measure elapsed seconds from Stopwatch
 * timestamps.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Xml;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using TelneRa.Bizlogic;
using CyviLia.Bizlogic;
using App.Updates.Service;
using System.Management;
using System.Net.Sockets;
using System.Runtime.InteropServices;

namespace TelneRa
{
	public class UpConfig
	{
		/// <summary>
		/// Created on first access through Instance, so every caller shares these settings.
		/// </summary>
		private static UpConfig _instance;

		private string _CurrentVersion;

		/// <summary>
		/// Maps each line's Value attribute to its decrypted Key attribute, holding only lines of
		/// the current main area.
		/// </summary>
		private Dictionary<string, string> _Urllist;

		private bool _IsUseSocket;

		/// <summary>
		/// Area code to area name, for every area that has at least one UrlList entry.
		/// </summary>
		public Dictionary<string, string> Arealst;

		public Dictionary<string, string> CheckFilelst;

		private string _OutTime;

		/// <summary>
		/// Stopwatch ticks per second; stays 0 until GetStartTick first runs.
		/// </summary>
		private static long Freq;

		private static bool QueryPerformanceCounter(ref long x) { x = System.Diagnostics.Stopwatch.GetTimestamp(); return true; }

		private static bool QueryPerformanceFrequency(ref long x) { x = System.Diagnostics.Stopwatch.Frequency; return true; }

		private string _MainHandle;

		private string _ConfigPath;

		private string _Title;

		private string _AppName;

		private int _PackageSize;//分片大小

		private string _Type;

		private string _MainUrl;

		private string _MainArea;


		private string _CheckXml;

		private  UpConfig()
		{
            this._CurrentVersion = "";
            this._OutTime = "";
        }

		public static UpConfig Instance
		{
			get
			{
				if (UpConfig._instance == null)
				{
					UpConfig._instance = new UpConfig();
				}
				return UpConfig._instance;
			}
		}

		public string UpStyle { get; set; }

		public  string MainHandle
		{
			get
			{
				return this._MainHandle;
			}
			set
			{
				this._MainHandle = value;
			}
		}

		public string ConfigPath
		{
			get
			{
				return this._ConfigPath;
			}
			set
			{
				this._ConfigPath = value;
			}
		}

		public  string CurrentVersion
		{
			get
			{
				if (string.IsNullOrEmpty(this._CurrentVersion))
				{
					return "1.0.5.0";
				}
				return this._CurrentVersion;
			}
			set
			{
				this._CurrentVersion = value;
			}
		}

		public  string Title
		{
			get
			{
				return this._Title;
			}
			set
			{
				this._Title = value;
			}
		}

		public string AppName
		{
			get
			{
				return this._AppName;
			}
			set
			{
				this._AppName = value;
			}
		}

		public  string CurrentArea
		{
			get
			{
				return this._MainArea;
			}
		}

		public int PackageSize
		{
			get
			{
				return this._PackageSize;
			}
			set
			{
				this._PackageSize = value;
			}
		}

		public string Type
		{
			get
			{
				return this._Type;
			}
			set
			{
				this._Type = value;
			}
		}

		public Dictionary<string, string> UrlList
		{
			get
			{
				return this._Urllist;
			}
		}

		public bool IsUseSocket
		{
			get
			{
				return this._IsUseSocket;
			}
			set
			{
				this._IsUseSocket = value;
			}
		}

		public string MainUrl
		{
			get
			{
				return this._MainUrl;
			}
			set
			{
				this._MainUrl = value;
			}
		}

		public string MainArea
		{
			get
			{
				return this._MainArea;
			}
			set
			{
				this._MainArea = value;
			}
		}

		public string SoftName { get; set; }

		public string PassWord { get; set; }

		public string CheckXml
		{
			get
			{
				return this._CheckXml;
			}
			set
			{
				this._CheckXml = value;
			}
		}

		/// <summary>
		/// Returns false only when the config file is missing. A missing required element makes
		/// InnerText throw, and a non-numeric PackageSize makes int.Parse throw.
		/// </summary>
		public  bool Init()
		{
			
			if (!File.Exists(this.ConfigPath))
			{
				MessageBox.Show("配置文件不存在，请检查");
				return false;
			}
			this.Arealst = new Dictionary<string, string>();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(this.ConfigPath);
			this.Title = xmlDocument.SelectSingleNode("Config/Title").InnerText;
            if (string.IsNullOrEmpty(this.Title))
            {
				this.Title = "省更新";
            }
			this.AppName = xmlDocument.SelectSingleNode("Config/AppName").InnerText;
			this.PackageSize = int.Parse(xmlDocument.SelectSingleNode("Config/PackageSize").InnerText);
			this.Type = xmlDocument.SelectSingleNode("Config/Type").InnerText;
			this.SoftName = xmlDocument.SelectSingleNode("Config/SoftName").InnerText;
			this.PassWord = xmlDocument.SelectSingleNode("Config/PassWord").InnerText;
			// IsUseSocket is optional and keeps its previous value when absent; only the exact
			// lowercase "true" enables it.
			XmlNode xmlNode = xmlDocument.SelectSingleNode("Config/IsUseSocket");
			if (xmlNode != null)
			{
				this._IsUseSocket = xmlNode.InnerText.Equals("true");
			}
			this._Urllist = new Dictionary<string, string>();
			string mainAreaFile =ConfigPath;
			// The saved area file sits beside the config, for example "dir\Config.xml" gives
			// "dir\MainArea".
			mainAreaFile = mainAreaFile.Substring(0, mainAreaFile.LastIndexOf("\\")) + "\\MainArea";
			if (File.Exists(mainAreaFile))
			{
				this._MainArea = File.ReadAllText(mainAreaFile);
				
			}
			XmlNodeList xmlNodeList = xmlDocument.SelectNodes("Config/AreaList");
			// A single AreaList overrides any saved area, since there is nothing to choose
			// between.
			if (xmlNodeList.Count == 1)
			{
				this._MainArea = xmlNodeList[0].Attributes["Code"].Value;
			}
			XmlNodeList xmlNodeList2 = xmlDocument.SelectNodes("Config/AreaList/UrlList");
			foreach (XmlNode xmlNode2 in xmlNodeList2)
			{
				string value = xmlNode2.ParentNode.Attributes["Code"].Value;
				if (!this.Arealst.ContainsKey(value))
				{
					this.Arealst.Add(value, xmlNode2.ParentNode.Attributes["Name"].Value);
				}
				// Equivalent to value == _MainArea. Only the main area's lines are decrypted, and
				// a repeated Value attribute makes Dictionary.Add throw.
				if (!(value != this._MainArea))
				{
					this._Urllist.Add(xmlNode2.Attributes["Value"].Value, Decrypt(xmlNode2.Attributes["Key"].Value, "pass1234"));
				}
			}
			// An area code with no matching lines is treated as no area chosen at all.
			if (this._Urllist.Count == 0)
			{
				this._MainArea = "";
			}
            return true;
        }

		/// <summary>
		/// Requires Init to have run, because Arealst and _Urllist must already exist. Saves the
		/// code to the MainArea file so the next Init picks it up, then reloads that area's lines.
		/// </summary>
		public void SetMainArea(string areacode)
		{
			if (!File.Exists(this.ConfigPath))
			{
				throw new Exception("配置文件不存在,请检查");
			}
			this._MainArea = areacode;
			string mainAreaFile = ConfigPath;
			mainAreaFile = mainAreaFile.Substring(0, mainAreaFile.LastIndexOf("\\")) + "\\MainArea";
			if (File.Exists(mainAreaFile))
			{
				File.Delete(mainAreaFile);
			}
			File.WriteAllText(mainAreaFile, this._MainArea);
			this._Urllist.Clear();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(this.ConfigPath);
			XmlNodeList xmlNodeList = xmlDocument.SelectNodes("Config/AreaList/UrlList");
			foreach (XmlNode xmlNode in xmlNodeList)
			{
				string value = xmlNode.ParentNode.Attributes["Code"].Value;
				if (!this.Arealst.ContainsKey(value))
				{
					this.Arealst.Add(value, xmlNode.ParentNode.Attributes["Name"].Value);
				}
				if (!(value != this._MainArea))
				{
					this._Urllist.Add(xmlNode.Attributes["Value"].Value, Decrypt(xmlNode.Attributes["Key"].Value, "pass1234"));
				}
			}
			// Clearing MainUrl forces the next CheckNetwork to retest the new area's lines.
			this._MainUrl = "";
		}

		/// <summary>
		/// Takes a hex string of two digits per byte, for example "0A" gives 10; an odd trailing
		/// digit is ignored. The same ASCII bytes of sKey serve as both key and IV, so sKey must be
		/// exactly 8 ASCII characters. FlushFinalBlock removes the padding before the plaintext
		/// bytes are read out.
		/// </summary>
		public static string Decrypt(string pToDecrypt,string sKey)
		{
			DESCryptoServiceProvider dESCryptoServiceProvider = new DESCryptoServiceProvider();
			byte[] array = new byte[pToDecrypt.Length / 2];
			int i;
			int value;
			for (i = 0; i < pToDecrypt.Length / 2; i++)
			{
				value = Convert.ToInt32(pToDecrypt.Substring(i * 2, 2), 16);
				array[i] = (byte)value;
			}
			dESCryptoServiceProvider.Key = Encoding.ASCII.GetBytes(sKey);
			dESCryptoServiceProvider.IV = Encoding.ASCII.GetBytes(sKey);
			MemoryStream memoryStream = new MemoryStream();
			CryptoStream cryptoStream = new CryptoStream(memoryStream, dESCryptoServiceProvider.CreateDecryptor(), CryptoStreamMode.Write);
			cryptoStream.Write(array, 0, array.Length);
			cryptoStream.FlushFinalBlock();
			new StringBuilder();
			return Encoding.Default.GetString(memoryStream.ToArray());
		}

		/// <summary>
		/// A line chosen earlier is reused, so speed testing runs only once per area selection.
		/// </summary>
		public  bool CheckNetwork()
		{
			if (!string.IsNullOrEmpty(this.MainUrl))
			{
				return true;
			}
			Log2.InsertLog("开始测试线路速度");
			string bestLine = this.TestSpeed();
			if (string.IsNullOrEmpty(bestLine))
			{
				return false;
			}
			// TestSpeed returns the line's key, and the address stored under it becomes MainUrl.
			this.MainUrl = this._Urllist[bestLine];
			return true;
		}

		/// <summary>
		/// With one line, its key is returned untested. With none, the loop does nothing and "" is
		/// returned, so CheckNetwork fails. With several, the fastest successful line wins.
		/// </summary>
		public  string TestSpeed()
		{
			string result = "";
			double bestTime = double.MaxValue;
			string testLog = "";
			double time;
			if (Instance.UrlList.Count > 1)
			{
				foreach (KeyValuePair<string,string> kvp in Instance.UrlList)
				{
					if (!string.IsNullOrEmpty(kvp.Key))
					{
						// Each line gets 5 seconds unless UpStyle is "ZeroTime"; a negative time
						// means it failed or timed out.
						time = DataStandardTime(kvp.Value, 5);
                        if (time < 0.0)
                        {
                            testLog = string.Concat(new string[]
                            {
                                testLog,
                                kvp.Key,"测试线路不成功","测试线路耗时:",time.ToString(),"s;"
                            });
                            continue;
                        }
                        if (kvp.Key.Contains("rsync"))
                        {
                            // Rsync lines are penalised fivefold: 0.4 s counts as 2.0 s, so a 1.5
                            // s HTTP line beats it.
                            time *= 5;
                        }
                        if (bestTime > time)
                        {
                            bestTime = time;
                            result = kvp.Key;
                        }
                        testLog = string.Concat(new string[]
                        {
                            testLog,
                            kvp.Key,"测试线路成功","测试线路耗时:",time.ToString(),"s;"
                        });
                        
                    }
				}
			}
			else
			{
                foreach (KeyValuePair<string,string> kvp in Instance.UrlList)
                {
					return kvp.Key;
				}
			}
            Log2.InsertLog("已测试内部线路优先选择，最终选择线路:" + testLog+";选择线路:"+ result);
            return result;
		}

		/// <summary>
		/// Runs GetDT on a new thread and polls every 50 ms. The one-element array lets the thread
		/// hand back its result. It returns -1 on timeout or a "TimeOut" reply, otherwise the
		/// seconds elapsed until the reply arrived.
		/// </summary>
		public double DataStandardTime(string url, int second)
		{
                string[] outTime = new string[] { "" };
                new Thread(() => outTime[0] = this.GetDT(url)).Start();
                long startTick = UpConfig.GetStartTick();
                while (true)
                {
                    double spanSecond = UpConfig.GetSpanSecond(startTick);
                    // Under "ZeroTime" there is no limit, and the loop waits until GetDT returns a
                    // non-empty string.
                    if (UpConfig.Instance.UpStyle != "ZeroTime" && spanSecond > second)
                    {
                        return -1.0;
                    }
                    if (!string.IsNullOrEmpty(outTime[0]))
                    {
                        break;
                    }
                    Thread.Sleep(50);
                }
                if (outTime[0] == "TimeOut")
                {
                    return -1.0;
                }
                return UpConfig.GetSpanSecond(startTick);
            
            
        }

		/// <summary>
		/// Same check as GetDT, but the result is stored in _OutTime instead of returned.
		/// </summary>
		public void DOGetDT(object url)
		{
			this._OutTime = this.GetDT(url);
		}

		/// <summary>
		/// Addresses containing "rsync" are checked with UpdateClient, others with Http. Any
		/// exception becomes "TimeOut", which DataStandardTime counts as failure.
		/// </summary>
		private string GetDT(object url)
		{
			try
			{
				if (url.ToString().Contains("rsync"))
				{
					return new UpdateClient().CheckNetwork(url.ToString());
				}
				else
				{
					return new Http().CheckNetWork(url.ToString());
                }
			}
			catch (Exception ex)
			{
				Log2.InsertLog("测试线路success:false:msg:" + ex.Message);
				return "TimeOut";
			}
		}

		/// <summary>
		/// Must run before GetSpanSecond, because it fills Freq on first use.
		/// </summary>
		public static long GetStartTick()
		{
			long result = 0;
			if (UpConfig.Freq == 0)
			{
				UpConfig.QueryPerformanceFrequency(ref Freq);
			}
			UpConfig.QueryPerformanceCounter(ref result);
			return result;
		}

		/// <summary>
		/// Divides the tick difference by Freq: 25,000,000 ticks at 10,000,000 per second gives 2.5
		/// s.
		/// </summary>
		public static double GetSpanSecond(long startTick)
		{
			long value = 0;
			QueryPerformanceCounter(ref value);
			long num = value - startTick;
			return (double)num / (double)UpConfig.Freq;
		}
	}
}
