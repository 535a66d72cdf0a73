/*
 * Reads the regional configuration XML that ResourceHelper returns for
 * AlvoRioQD.context.SoftDQInfo, picks the node for the current project, and uses its
 * pipe-separated fields to decide how tender files are unpacked and which file filters and check
 * areas apply. GetXmlNodeByAreaName picks the region node. GetXmlInfo and GetDicInfo parse the
 * chosen entry and write QDType, XSDCheckArea and XSDCheckExtArea into the shared context.
 * GetEconTBFile then reads QDType to choose an unpacking branch. The hash-table readers
 * (GetQDHashTable, GetTips, GetEconGCInfo) look up their data with the check area set by that
 * step. Calling them before GetXmlInfo or ResetXSDCodeByQDFilter means they search with whatever
 * area the context held before.
 */
using DotZLibCompressor = DelSole.DotZLibCompressor;
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.OleDb;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using static Alvorio.ZTB.QingBiao.Common.TBContext;

namespace Alvorio.ZTB.QingBiao.Common
{
	/// <summary>
	/// Static helpers that read the regional settings XML, unpack tender files and fill Windows
	/// Forms controls. Many methods read the shared state in AlvoRioQD.context, and several write
	/// to it, so the order of calls matters.
	/// </summary>
	public class ComFunction
	{
		/// <summary>
		/// Hashes key through FormsAuthentication.HashPasswordForStoringInConfigFile, with the
		/// format name taken from the string table. Any exception from that call is rethrown to the
		/// caller.
		/// </summary>
		public static string GetMD5(string key)
		{
            string str;
            try
            {
                str = System.Web.Security.FormsAuthentication.HashPasswordForStoringInConfigFile(key, StringLookup.StringTable.GetString(13248));
            }
            catch (Exception e2)
            {
                throw e2;
            }
			return str;
		}

		/// <summary>
		/// Certificate callback that accepts a server certificate only when the TLS handshake
		/// reported no policy errors at all.
		/// </summary>
		private static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
		{
			return sslPolicyErrors == SslPolicyErrors.None;
		}

		/// <summary>
		/// Downloads a WSDL description, generates a client proxy from it with CodeDom, compiles
		/// that proxy in memory and calls one method on it. Each call compiles a new assembly. The
		/// ServicePointManager settings below apply to the whole process, so they also change every
		/// later HTTP request the application makes.
		/// </summary>
		public static object InvokeWebService(string wsdl, string typename, string methodName, object[] parameters)
		{
            ServicePointManager.Expect100Continue = false;
            // When the address does not already end with the expected lower-case suffix, a suffix
            // is appended so that the request returns the service description. The comparison
            // lower-cases the address first.
            if (!wsdl.ToLower().EndsWith(StringLookup.StringTable.GetString(28786)))
            {
                wsdl = wsdl + StringLookup.StringTable.GetString(28798);
            }
            object webServices = null;
            // Certificate checks are routed to CheckValidationResult, and TLS 1.0, 1.1 and 1.2 are
            // all enabled for the WSDL download and for the later service call.
            ServicePointManager.ServerCertificateValidationCallback = new RemoteCertificateValidationCallback(CheckValidationResult);
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            WebClient wc = new WebClient();
            ServiceDescription sdl = ServiceDescription.Read(wc.OpenRead(wsdl));
            ServiceDescriptionImporter sdi = new ServiceDescriptionImporter()
            {
                ProtocolName = StringLookup.StringTable.GetString(28812),
                Style = ServiceDescriptionImportStyle.Client,
                CodeGenerationOptions = CodeGenerationOptions.GenerateProperties | CodeGenerationOptions.GenerateNewAsync
            };
            // The imported description fills an empty namespace inside a compile unit. That unit
            // is what CompileAssemblyFromDom compiles.
            sdi.AddServiceDescription(sdl, null, null);
            CodeNamespace cn = new CodeNamespace();
            CodeCompileUnit ccu = new CodeCompileUnit();
            ccu.Namespaces.Add(cn);
            sdi.Import(cn, ccu);
            CodeDomProvider cpd = CodeDomProvider.CreateProvider(StringLookup.StringTable.GetString(28824));
            CompilerParameters cplr = new CompilerParameters()
            {
                GenerateExecutable = false,
                GenerateInMemory = true
            };
            cplr.ReferencedAssemblies.Add(StringLookup.StringTable.GetString(28840));
            cplr.ReferencedAssemblies.Add(StringLookup.StringTable.GetString(28864));
            cplr.ReferencedAssemblies.Add(StringLookup.StringTable.GetString(28896));
            cplr.ReferencedAssemblies.Add(StringLookup.StringTable.GetString(28946));
            CompilerResults cr = cpd.CompileAssemblyFromDom(cplr, new CodeCompileUnit[] { ccu });
            // When compilation reports errors, nothing is invoked and the method returns null,
            // because webServices is still unset.
            if (!cr.Errors.HasErrors)
            {
                Assembly assembly = cr.CompiledAssembly;
                Type t = null;
                Type[] types = assembly.GetTypes();
                int num = 0;
                // Takes the first compiled type whose lower-cased name contains the lower-cased
                // typename. For example, typename "Svc" matches a generated type named
                // "MySvcClient". With no match, t stays null and Activator.CreateInstance throws.
                while (num < types.Length)
                {
                    Type candidate = types[num];
                    if (!candidate.Name.ToLower().Contains(typename.ToLower()))
                    {
                        num++;
                    }
                    else
                    {
                        t = candidate;
                        break;
                    }
                }
                webServices = Activator.CreateInstance(t);
                // An unknown method name raises an Exception with a string-table message.
                // Otherwise the proxy is cast to WebClientProtocol, its timeout is set to 120000
                // ms (two minutes), and the method's return value is passed back.
                MethodInfo method = t.GetMethod(methodName);
                if (method == null)
                {
                    throw new Exception(StringLookup.StringTable.GetString(28980));
                }
                ((WebClientProtocol)webServices).Timeout = 120000;
                return method.Invoke(webServices, parameters);
            }
            return webServices;
        }

		/// <summary>
		/// Returns the file filter for the current project: the second pipe field of the matching
		/// entry in the region node. When the collecting mode below is on, it returns several such
		/// fields joined by a separator. If no region node matches, or no entry matches, it returns
		/// an empty string.
		/// </summary>
		public static string GetQDFilter()
		{
			// flag turns on collecting mode. In that mode matching entries add their filters to a
			// list instead of returning the first match.
			bool flag = false;
			XmlNode projectTypeNodeByAreaName = GetXmlNodeByAreaName();
			if (projectTypeNodeByAreaName == null)
			{
				return "";
			}
			List<string> list = new List<string>();
			XmlNode xmlNodes = projectTypeNodeByAreaName.SelectSingleNode(StringLookup.StringTable.GetString(29030));
			// The config child node is used without a null check, so the region node must contain
			// it.
			if (xmlNodes.Attributes[StringLookup.StringTable.GetString(29056)] != null && xmlNodes.Attributes[StringLookup.StringTable.GetString(29056)].Value.Equals(StringLookup.StringTable.GetString(8122)))
			{
				flag = true;
			}
			// When this config attribute is set, the entry is chosen only by its first field
			// matching context.XSDCheckArea, and every rule below is bypassed.
			if (xmlNodes.Attributes[StringLookup.StringTable.GetString(29082)] != null && xmlNodes.Attributes[StringLookup.StringTable.GetString(29082)].Value.Equals(StringLookup.StringTable.GetString(8122)))
			{
				string qDInfoElementElementByEconBZ = GetQDInfoElementElementByEconBZ(projectTypeNodeByAreaName);
				if (string.IsNullOrEmpty(qDInfoElementElementByEconBZ))
				{
					return "";
				}
				return qDInfoElementElementByEconBZ.Split('|')[1];
			}
			// Entries are checked in document order. The first entry that meets one of the three
			// rule blocks below returns, except in collecting mode.
			XmlNodeList xmlNodeLists = projectTypeNodeByAreaName.SelectNodes(StringLookup.StringTable.GetString(29110));
			foreach (XmlNode xmlNodes1 in xmlNodeLists)
			{
				// Each entry can name its own version key. The expected version then comes from
				// QDVersionDic under the prefixed key, the same key form that GetQDVersionAttr
				// builds, and falls back to context.QDVersion.
				string qDVersion = AlvoRioQD.context.QDVersion;
				if (AlvoRioQD.context.QDVersionDic != null && xmlNodes1.Attributes[StringLookup.StringTable.GetString(29160)] != null && AlvoRioQD.context.QDVersionDic.ContainsKey(StringLookup.StringTable.GetString(29192) + xmlNodes1.Attributes[StringLookup.StringTable.GetString(29160)].Value))
				{
					qDVersion = AlvoRioQD.context.QDVersionDic[StringLookup.StringTable.GetString(29192) + xmlNodes1.Attributes[StringLookup.StringTable.GetString(29160)].Value];
				}
				// Rule 1 applies to entries that list template codes. UseZBTempCode must be one of
				// them, or the entry is skipped. AttributeValEqual treats a missing XMType
				// attribute as a match.
				if (AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29220)], AlvoRioQD.GetProjectInfor().XMType) && xmlNodes1.Attributes[StringLookup.StringTable.GetString(29236)] != null)
				{
					if (!ContainsAreaName(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29236)].Value, AlvoRioQD.GetProjectInfor().UseZBTempCode))
					{
						continue;
					}
					// Unless the multi-file mode value is set, the first entry whose code matches
					// wins. In multi-file mode the entry must carry the same marker and a matching
					// version; if the version differs, the entry drops through to the later rules.
					if (!AlvoRioQD.context.MultiTBQD.Equals(StringLookup.StringTable.GetString(29252)))
					{
						return xmlNodes1.InnerText.Split('|')[1];
					}
					if (xmlNodes1.Attributes[StringLookup.StringTable.GetString(364)] == null || !xmlNodes1.Attributes[StringLookup.StringTable.GetString(364)].Value.Equals(StringLookup.StringTable.GetString(29252)))
					{
						continue;
					}
					if (AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29264)], qDVersion))
					{
						return xmlNodes1.InnerText.Split('|')[1];
					}
				}
				// Rule 2 covers entries carrying an econ-filter attribute. That attribute must
				// equal context.ZBEconFilter exactly, or the entry is skipped.
				if (AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29220)], AlvoRioQD.GetProjectInfor().XMType) && xmlNodes1.Attributes[StringLookup.StringTable.GetString(29286)] != null)
				{
					if (xmlNodes1.Attributes[StringLookup.StringTable.GetString(29286)].Value != AlvoRioQD.context.ZBEconFilter)
					{
						continue;
					}
					return xmlNodes1.InnerText.Split('|')[1];
				}
				if (AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29220)], AlvoRioQD.GetProjectInfor().XMType))
				{
					// Outside collecting mode, rule 3 needs the version to match. In collecting
					// mode the version is ignored.
					if (!flag && !AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29264)], qDVersion))
					{
						continue;
					}
					// In collecting mode, an entry whose template-code attribute exists and equals
					// UseZBTempCode is excluded. Outside collecting mode this test always passes.
					if (!flag || xmlNodes1.Attributes[StringLookup.StringTable.GetString(29306)] == null || !AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29306)], AlvoRioQD.GetProjectInfor().UseZBTempCode))
					{
						string[] fields = xmlNodes1.InnerText.Split('|');
						if (flag)
						{
							// Collecting keeps each distinct filter once and in document order, so
							// duplicate entries add nothing.
							if (!list.Contains(fields[1]))
							{
								list.Add(fields[1]);
							}
						}
						else
						{
							// When the project has IsHaveNode results, their values are joined
							// with the string-table separator and trailing ';' characters are
							// trimmed. The result must equal the entry's node-presence attribute,
							// or the entry is skipped. For example, values "1" and "0" give
							// "1<sep>0".
							if (AlvoRioQD.GetProjectInfor().IsHaveNode != null && AlvoRioQD.GetProjectInfor().IsHaveNode.Count > 0)
							{
								string str = "";
								foreach (KeyValuePair<string, string> keyValuePair in AlvoRioQD.GetProjectInfor().IsHaveNode)
								{
									str = string.Concat(str, keyValuePair.Value, StringLookup.StringTable.GetString(5900));
								}
								if (!AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29336)], str.TrimEnd(new char[] { ';' })))
								{
									continue;
								}
								return fields[1];
							}
							// With a DWGCInfo value that is neither empty nor the string-table
							// marker value, the entry's attribute must match it. Otherwise the
							// first entry that reaches this point is returned.
							if (AlvoRioQD.context.DWGCInfo != StringLookup.StringTable.GetString(29356) && !string.IsNullOrEmpty(AlvoRioQD.context.DWGCInfo))
							{
								if (!AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29364)], AlvoRioQD.context.DWGCInfo))
								{
									continue;
								}
								return fields[1];
							}
							return fields[1];
						}
					}
				}
			}
			// Outside collecting mode, reaching this point means no entry matched. In collecting
			// mode, an empty list also gives an empty string.
			if (!flag || list.Count <= 0)
			{
				return "";
			}
			string filters = "";
			foreach (string filter in list)
			{
				filters = string.Concat(filters, StringLookup.StringTable.GetString(29384), filter);
			}
			// Each filter was prefixed with the separator. Substring(3) removes the first three
			// characters, so the leading separator is dropped when it is three characters long:
			// with separator S, the list {"a","b"} gives S+"a"+S+"b" and then "a"+S+"b".
			return filters.Substring(3, filters.Length - 3);
		}

		/// <summary>
		/// Reads the econ type field from GetXmlInfo and returns a fixed string-table default when
		/// no entry matches. GetXmlInfo also writes QDType and the check area into the context as a
		/// side effect.
		/// </summary>
		public static string GetEconType()
		{
			Dictionary<string, string> xmlInfo = GetXmlInfo(AlvoRioQD.GetProjectInfor());
			if (xmlInfo != null && xmlInfo.ContainsKey(StringLookup.StringTable.GetString(29394)))
			{
				return xmlInfo[StringLookup.StringTable.GetString(29394)];
			}
			return StringLookup.StringTable.GetString(8122);
		}

		/// <summary>
		/// Like GetEconType, this returns one parsed field of the matched entry, or "" when it is
		/// absent. It also triggers GetXmlInfo's context updates. GetZBQDFilter and GetKZJQDFilter
		/// below follow the same pattern.
		/// </summary>
		public static string GetXsdCode()
		{
			Dictionary<string, string> xmlInfo = GetXmlInfo(AlvoRioQD.GetProjectInfor());
			if (xmlInfo != null && xmlInfo.ContainsKey(StringLookup.StringTable.GetString(29410)))
			{
				return xmlInfo[StringLookup.StringTable.GetString(29410)];
			}
			return "";
		}

		public static string GetZBQDFilter()
		{
			Dictionary<string, string> xmlInfo = GetXmlInfo(AlvoRioQD.GetProjectInfor());
			if (xmlInfo != null && xmlInfo.ContainsKey(StringLookup.StringTable.GetString(29428)))
			{
				return xmlInfo[StringLookup.StringTable.GetString(29428)];
			}
			return "";
		}

		public static string GetKZJQDFilter()
		{
			Dictionary<string, string> xmlInfo = GetXmlInfo(AlvoRioQD.GetProjectInfor());
			if (xmlInfo != null && xmlInfo.ContainsKey(StringLookup.StringTable.GetString(29452)))
			{
				return xmlInfo[StringLookup.StringTable.GetString(29452)];
			}
			return "";
		}

		/// <summary>
		/// Returns the whole pipe-separated text of the first entry whose XMType matches (a missing
		/// attribute counts as a match) and whose first field equals context.XSDCheckArea. Returns
		/// null when none matches.
		/// </summary>
		private static string GetQDInfoElementElementByEconBZ(XmlNode infoNode)
		{
			XmlNodeList xmlNodeLists = infoNode.SelectNodes(StringLookup.StringTable.GetString(29110));
			foreach (XmlNode xmlNodes in xmlNodeLists)
			{
				if (!AttributeValEqual(xmlNodes.Attributes[StringLookup.StringTable.GetString(29220)], AlvoRioQD.GetProjectInfor().XMType) || !xmlNodes.InnerText.Split('|')[0].Equals(AlvoRioQD.context.XSDCheckArea))
				{
					continue;
				}
				return xmlNodes.InnerText;
			}
			return null;
		}

		/// <summary>
		/// Streams the hash-table XML and returns the inner XML of one child of the region element
		/// for the current check area. Returns "" when there is no table, no region or no such
		/// child.
		/// </summary>
		public static string GetEconGCInfo()
		{
            string qDHashTable = ResourceHelper.GetQDHashTable(AlvoRioQD.context.SoftDQInfo);
			if (string.IsNullOrEmpty(qDHashTable))
			{
				return "";
			}
			using (StringReader stringReader = new StringReader(qDHashTable))
			{
				XmlReader xmlReader = XmlReader.Create(stringReader);
				// XSDCheckExtArea is preferred, and XSDCheckArea is used only when it is null. An
				// empty extended area is still used as the search value.
				if (XmlReaderAttrFit(xmlReader, StringLookup.StringTable.GetString(29478), StringLookup.StringTable.GetString(29504), (AlvoRioQD.context.XSDCheckExtArea ?? AlvoRioQD.context.XSDCheckArea)))
				{
					// The search for the child stops at the region's end element. That stop keeps
					// a child from a later region from being returned.
					return XmlReaderGetInnerXml(xmlReader, StringLookup.StringTable.GetString(29522), StringLookup.StringTable.GetString(29478));
				}
				xmlReader.Close();
			}
			return "";
		}

		/// <summary>
		/// Builds the version dictionary from the version node of the region. Children of the
		/// versioned kind are keyed either by a default key or by a prefix plus their own key
		/// attribute. Children of the other kind are keyed by their name. A repeated key makes
		/// Dictionary.Add throw.
		/// </summary>
		public static Dictionary<string, string> GetQDVersionAttr()
		{
			Dictionary<string, string> strs = new Dictionary<string, string>();
			XmlNode xmlNodeByAreaName = GetXmlNodeByAreaName();
			if (xmlNodeByAreaName == null)
			{
				return strs;
			}
			XmlNode xmlNodes = xmlNodeByAreaName.SelectSingleNode(StringLookup.StringTable.GetString(8188));
			if (xmlNodes != null)
			{
				foreach (XmlNode childNode in xmlNodes.ChildNodes)
				{
					if (childNode.Name.Equals(StringLookup.StringTable.GetString(29538)))
					{
						if (childNode.Attributes[StringLookup.StringTable.GetString(6200)] == null)
						{
							strs.Add(StringLookup.StringTable.GetString(29562), childNode.InnerText);
						}
						else
						{
							strs.Add(string.Concat(StringLookup.StringTable.GetString(29192), childNode.Attributes[StringLookup.StringTable.GetString(6200)].Value), childNode.InnerText);
						}
					}
					else if (childNode.Name.Equals(StringLookup.StringTable.GetString(29588)))
					{
						strs.Add(StringLookup.StringTable.GetString(29588), childNode.InnerText);
					}
				}
			}
			return strs;
		}

		/// <summary>
		/// Works out the drawing-info value for the file at xmlPath from up to three configured
		/// children: a location given as "element|attribute", a list of candidate values, and a
		/// default.
		/// </summary>
		public static string GetDWGCInfo(string xmlPath)
		{
			Dictionary<string, string> strs = new Dictionary<string, string>();
			XmlNode xmlNodeByAreaName = GetXmlNodeByAreaName();
			if (xmlNodeByAreaName == null)
			{
				return "";
			}
			XmlNode xmlNodes = xmlNodeByAreaName.SelectSingleNode(StringLookup.StringTable.GetString(29364));
			if (xmlNodes != null)
			{
				foreach (XmlNode childNode in xmlNodes.ChildNodes)
				{
					if (childNode.Name.Equals(StringLookup.StringTable.GetString(29620)))
					{
						strs.Add(StringLookup.StringTable.GetString(29364), childNode.InnerText);
					}
					else if (childNode.Name.Equals(StringLookup.StringTable.GetString(29646)))
					{
						strs.Add(StringLookup.StringTable.GetString(29674), childNode.InnerText);
					}
					else if (childNode.Name.Equals(StringLookup.StringTable.GetString(29696)))
					{
						strs.Add(StringLookup.StringTable.GetString(29696), childNode.InnerText);
					}
				}
			}
			string str = "";
			// The loop runs once per configured child, and each pass opens a new reader so that
			// every search starts at the top of the file. The value left in str after the last
			// pass is what gets returned.
			foreach (KeyValuePair<string, string> entry in strs)
			{
				XmlReader xmlReader = XmlReader.Create(xmlPath);
				try
				{
					// The entry value must hold "element|attribute". With no '|', indexing [1]
					// throws, and the catch below records the fallback marker.
					str = XmlReaderGetAttribute(xmlReader, entry.Value.Split('|')[0], entry.Value.Split('|')[1]);
					// When the candidate list contains commas, the first candidate found inside
					// the attribute text is stored in context.DWGCInfo and returned. For example,
					// candidates "A,B" and the attribute "xxBxx" give "B".
					if (strs[StringLookup.StringTable.GetString(29674)].Contains(','))
					{
						string[] strArrays = strs[StringLookup.StringTable.GetString(29674)].Split(new char[] { ',' });
						int num = 0;
						while (num < strArrays.Length)
						{
							string candidate = strArrays[num];
							if (!str.Contains(candidate))
							{
								num++;
							}
							else
							{
								AlvoRioQD.context.DWGCInfo = candidate;
								return candidate;
							}
						}
					}
					else if (str.Contains(strs[StringLookup.StringTable.GetString(29674)]))
					{
						// A single candidate is returned when found, but unlike the comma case it
						// is not stored in context.DWGCInfo.
						return strs[StringLookup.StringTable.GetString(29674)];
					}
					// When no candidate is found, the configured default becomes the result so
					// far. If the candidate key is missing, the lookup throws and the catch runs
					// instead.
					str = strs[StringLookup.StringTable.GetString(29696)];
				}
				catch
				{
					// Any failure in this pass, including a missing file or a missing key, sets
					// the string-table marker value. GetQDFilter and GetXmlInfo treat that value
					// as "no drawing info".
					str = StringLookup.StringTable.GetString(29356);
				}
				xmlReader.Close();
			}
			return str;
		}

		/// <summary>
		/// Maps each child of the node-presence config node to its inner text, using the child's
		/// key attribute as the key. A child without that attribute throws, and so does a repeated
		/// key.
		/// </summary>
		public static Dictionary<string, string> GetQDIsHaveNodeAttr()
		{
			Dictionary<string, string> strs = new Dictionary<string, string>();
			XmlNode xmlNodeByAreaName = GetXmlNodeByAreaName();
			if (xmlNodeByAreaName == null)
			{
				return strs;
			}
			XmlNode xmlNodes = xmlNodeByAreaName.SelectSingleNode(StringLookup.StringTable.GetString(29730));
			if (xmlNodes != null)
			{
				foreach (XmlNode childNode in xmlNodes.ChildNodes)
				{
					strs.Add(childNode.Attributes[StringLookup.StringTable.GetString(6200)].Value, childNode.InnerText);
				}
			}
			return strs;
		}

		/// <summary>
		/// Loads the hash table for the current check area, project type and section type, and
		/// returns each child element's first pipe field mapped to its remaining fields.
		/// </summary>
		public static Dictionary<string, string[]> GetQDHashTable()
		{
            Dictionary<string, string[]> qDHashTable;
            Dictionary<string, string[]> dictionarys = new Dictionary<string, string[]>();
            string hashTableXml = ResourceHelper.GetQDHashTable(AlvoRioQD.context.SoftDQInfo);
			if (string.IsNullOrEmpty(hashTableXml))
			{
				qDHashTable = dictionarys;
			}
			else
			{
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.LoadXml(hashTableXml);
				// XSDCheckExtArea takes priority over XSDCheckArea. The XPath is built by
				// inserting that value between two string-table fragments.
				string xSDCheckExtArea = AlvoRioQD.context.XSDCheckExtArea ?? AlvoRioQD.context.XSDCheckArea;
				string xMType = AlvoRioQD.GetProjectInfor().XMType;
				string biaoDuanType = AlvoRioQD.GetProjectInfor().BiaoDuanType;
				string areaName = AlvoRioQD.GetProjectInfor().AreaName;
				XmlNode xmlNodes = null;
				XmlNode fallbackNode = null;
				XmlNodeList xmlNodeLists = xmlDocument.SelectNodes(string.Concat(StringLookup.StringTable.GetString(29754), xSDCheckExtArea, StringLookup.StringTable.GetString(29832)));
				if (xmlNodeLists.Count > 0)
				{
					foreach (XmlNode xmlNodeList in xmlNodeLists)
					{
						// An exact match also needs the area attribute to equal the project's
						// AreaName. With several exact matches, the last one in document order is
						// kept.
						if (xmlNodeList.Attributes[StringLookup.StringTable.GetString(29220)].Value == xMType && xmlNodeList.Attributes[StringLookup.StringTable.GetString(82)].Value == biaoDuanType && xmlNodeList.Attributes[StringLookup.StringTable.GetString(36)] != null && xmlNodeList.Attributes[StringLookup.StringTable.GetString(36)].Value == areaName)
						{
							xmlNodes = xmlNodeList;
						}
						// A node with matching types but no area attribute becomes the fallback.
						// The fallback is used only when no exact match exists, and again the last
						// such node wins.
						if (xmlNodeList.Attributes[StringLookup.StringTable.GetString(29220)].Value != xMType || xmlNodeList.Attributes[StringLookup.StringTable.GetString(82)].Value != biaoDuanType || xmlNodeList.Attributes[StringLookup.StringTable.GetString(36)] != null)
						{
							continue;
						}
						fallbackNode = xmlNodeList;
					}
				}
				if (xmlNodes == null)
				{
					xmlNodes = fallbackNode;
				}
				if (xmlNodes != null)
				{
					foreach (XmlNode childNode in xmlNodes.ChildNodes)
					{
						if (childNode.NodeType != XmlNodeType.Element)
						{
							continue;
						}
						// For example, the text "K|a|b" becomes the key "K" with the value
						// {"a","b"}, and "K" alone gives an empty array. A repeated key makes Add
						// throw.
						string[] strArrays = childNode.InnerXml.Split('|');
						List<string> strs = new List<string>();
						for (int i = 1; i < strArrays.Length; i++)
						{
							strs.Add(strArrays[i]);
						}
						dictionarys.Add(strArrays[0], strs.ToArray());
					}
				}
				qDHashTable = dictionarys;
			}
			return qDHashTable;
		}

		/// <summary>
		/// Reads the whole file and reports whether XmlDocument can parse it. The file is opened
		/// outside the try, so a missing file throws instead of returning false.
		/// </summary>
		public static bool IsXml(string Path)
		{
            bool flag;
            StreamReader streamReader = new StreamReader(Path);
			string end = streamReader.ReadToEnd();
			streamReader.Close();
			streamReader.Dispose();
			try
			{
				new XmlDocument().LoadXml(end);
				flag = true;
			}
			catch
			{
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Turns a tender file into the path of a readable file by unpacking it according to
		/// econType. Most branches write into a temporary folder under context.TemplateTmpPath,
		/// chosen by econ. Several branches give back orgPath when the file is not in the expected
		/// format. Any EconType without a case below, such as dat, Jsslzb or Unknown, returns "".
		/// </summary>
		public static string GetEconTBFile(EconType econType, string orgPath, Econ econ = Econ.TB)
		{
            string str1 = "";
            string utTmpPathByEcon = Path.Combine(AlvoRioQD.context.TemplateTmpPath, StringLookup.StringTable.GetString(16844));
			// TB uses the default subfolder, and ZB and BD each get their own. Any other Econ
			// value keeps the default.
			switch (econ)
			{
				case Econ.ZB:
				{
					utTmpPathByEcon = Path.Combine(AlvoRioQD.context.TemplateTmpPath, StringLookup.StringTable.GetString(29862));
					break;
				}
				case Econ.BD:
				{
					utTmpPathByEcon = Path.Combine(AlvoRioQD.context.TemplateTmpPath, StringLookup.StringTable.GetString(29878));
					break;
				}
			}
			switch (econType)
			{
				case EconType.Xml:
				{
					str1 = orgPath;
					break;
				}
				case EconType.DotZLib:
				case EconType.DotZLib_Only:
				{
					// Only a file whose header passes IsZlibFile is decompressed. If decompression
					// throws, orgPath is not reassigned, so the original path is returned.
					if (IsZlibFile(orgPath))
					{
						try
						{
							utTmpPathByEcon = utTmpPathByEcon + StringLookup.StringTable.GetString(15136);
							DotZLibCompressor.DotZLib.Decompress(orgPath, utTmpPathByEcon);
							orgPath = utTmpPathByEcon;
						}
						catch
						{
						}
					}
					str1 = orgPath;
					break;
				}
				case EconType.XJSL5:
				{
					// A file that is not already XML is decoded by CheckHashQD with the
					// fifth-generation scheme. The SL6 branches below do the same with the sixth.
					if (!IsXml(orgPath))
					{
						str1 = CheckHashQD.GetXmlFromFileNew(orgPath, 1, CheckHashQD.EncryptGeneration.Fifth);
						break;
					}
					else
					{
						str1 = orgPath;
						break;
					}
				}
				case EconType.SL6:
				case EconType.SL6_Only:
				{
					if (!IsXml(orgPath))
					{
						str1 = CheckHashQD.GetXmlFromFileNew(orgPath, 1, CheckHashQD.EncryptGeneration.Sixth);
						break;
					}
					else
					{
						str1 = orgPath;
						break;
					}
				}
				case EconType.HNZip:
				{
					try
					{
						// The folder is deleted first so files from an earlier extraction cannot
						// be mistaken for this one. The result is the fixed entry name inside it.
						if (Directory.Exists(utTmpPathByEcon))
						{
							Directory.Delete(utTmpPathByEcon, true);
						}
						XceedZip xZip = new XceedZip(orgPath);
						xZip.UnZip(utTmpPathByEcon, "");
						xZip.ReleaseZip();
						str1 = utTmpPathByEcon + StringLookup.StringTable.GetString(27692);
						break;
					}
					catch
					{
						// If extraction fails but the expected file exists anyway, that file is
						// used. Otherwise "" is returned.
						if (File.Exists(utTmpPathByEcon + StringLookup.StringTable.GetString(27692)))
						{
							str1 = utTmpPathByEcon + StringLookup.StringTable.GetString(27692);
						}
						else
						{
							str1 = "";
						}
						break;
					}
				}
				case EconType.mdb:
				{
					if (IsZlibFile(orgPath))
					{
						try
						{
							// This branch decompresses into TemplateTmpPath directly with its own
							// file name, not into the econ subfolder.
							utTmpPathByEcon = AlvoRioQD.context.TemplateTmpPath + StringLookup.StringTable.GetString(29896);
							DotZLibCompressor.DotZLib.Decompress(orgPath, utTmpPathByEcon);
							orgPath = utTmpPathByEcon;
						}
						catch
						{
						}
					}
					str1 = orgPath;
					break;
				}
				case EconType.OCXZip:
				{
					try
					{
						// FileDecode reports the decoded path. If that file does not exist, the
						// original path is used. If FileDecode throws, str1 stays "".
						Zip zip = new Zip();
						str1 = zip.FileDecode(orgPath, utTmpPathByEcon);
						if (!File.Exists(str1))
						{
							str1 = orgPath;
						}
					}
					catch
					{
					}
					break;
				}
				case EconType.DotZLib_OCXZip:
				{
					string str2 = AlvoRioQD.context.TemplateTmpPath + StringLookup.StringTable.GetString(29916);
					try
					{
						// Zlib decompression is tried first. On any failure the file is decoded by
						// Zip.FileDecode into TemplateTmpPath, and the original path is returned
						// if nothing was written.
						DotZLibCompressor.DotZLib.Decompress(orgPath, str2);
						str1 = str2;
					}
					catch
					{
						Zip zip1 = new Zip();
						str1 = zip1.FileDecode(orgPath, AlvoRioQD.context.TemplateTmpPath);
						if (!File.Exists(str1))
						{
							str1 = orgPath;
						}
					}
					break;
				}
				case EconType.Zip:
				{
					// Files without a ZIP or RAR header are returned unchanged. Only TB extracts
					// to the shared unzip folder; ZB and BD use their econ subfolder.
					if (!IsZipOrRar(orgPath))
					{
						return orgPath;
					}
					string str3 = AlvoRioQD.context.TemplateTmpPath + StringLookup.StringTable.GetString(29936);
					if (econ != Econ.TB)
					{
						str3 = utTmpPathByEcon;
					}
					// The target folder is truncated before extraction so that leftover files are
					// not picked up.
					if (DirectoryOpi.Exists(str3, false))
					{
						DirectoryOpi.TruncateDirPath(str3, false);
					}
					(new ZipFile()).UnZipFile(orgPath, str3, "");
					DirectoryInfo directoryInfo = new DirectoryInfo(str3);
					FileInfo[] files = directoryInfo.GetFiles(StringLookup.StringTable.GetString(15100));
					// Every file matching the pattern overwrites str1, so with several matches the
					// last one listed wins. With none, "" is returned.
					for (int i = 0; i < files.Length; i++)
					{
						str1 = files[i].FullName;
					}
					break;
				}
				case EconType.GXZip:
				{
					// Only the first two bytes are read and compared with the same pair that
					// IsZipOrRar accepts as its second signature. A file that fails the check
					// returns "".
					byte[] numArray = new byte[2];
					FileStream fileStream = File.OpenRead(orgPath);
					fileStream.Read(numArray, 0, 2);
					fileStream.Close();
					if (numArray[0] == 80 && numArray[1] == 75)
					{
						// This branch extracts under TemplatePath, not TemplateTmpPath, and
						// deletes that folder first.
						string str4 = AlvoRioQD.context.TemplatePath + StringLookup.StringTable.GetString(29956);
						try
						{
							if (Directory.Exists(str4))
							{
								Directory.Delete(str4, true);
							}
							XceedZip xZip1 = new XceedZip(orgPath);
							string comment = xZip1.GetComment();
							xZip1.ReleaseZip();
							// The archive comment is wrapped in string-table text so it can be
							// parsed as XML. The inner XML of the selected node's children is then
							// joined.
							comment = string.Concat(StringLookup.StringTable.GetString(29970), comment, StringLookup.StringTable.GetString(29988));
							XmlDocument xmlDocument = new XmlDocument();
							xmlDocument.LoadXml(comment);
							XmlNode xmlNodes = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(30008));
							string innerXml = "";
							foreach (XmlNode childNode in xmlNodes.ChildNodes)
							{
								innerXml = string.Concat(innerXml, childNode.InnerXml);
							}
							// The joined text, prefixed with an application setting, is passed as
							// the third argument of UnZipFile. Elsewhere that argument is "".
							string str5 = ConfigurationManager.AppSettings[StringLookup.StringTable.GetString(30024)] + innerXml;
							(new ZipFile()).UnZipFile(orgPath, str4, str5);
							str1 = str4 + StringLookup.StringTable.GetString(30042);
						}
						catch
						{
							if (File.Exists(str4 + StringLookup.StringTable.GetString(30042)))
							{
								str1 = str4 + StringLookup.StringTable.GetString(30042);
							}
							else
							{
								str1 = "";
							}
						}
						break;
					}
					else
					{
						return str1;
					}
				}
				case EconType.SCZip:
				{
					// SCZip and XJZip work like Zip but always use the shared unzip folder and
					// look for one fixed file name. If that file is absent they return "".
					if (!IsZipOrRar(orgPath))
					{
						return orgPath;
					}
					string str6 = AlvoRioQD.context.TemplateTmpPath + StringLookup.StringTable.GetString(29936);
					if (DirectoryOpi.Exists(str6, false))
					{
						DirectoryOpi.TruncateDirPath(str6, false);
					}
					(new ZipFile()).UnZipFile(orgPath, str6, "");
					DirectoryInfo directoryInfo1 = new DirectoryInfo(str6);
					FileInfo[] fileInfoArray = directoryInfo1.GetFiles();
					for (int j = 0; j < fileInfoArray.Length; j++)
					{
						FileInfo fileInfo = fileInfoArray[j];
						if (fileInfo.Name.Equals(StringLookup.StringTable.GetString(7998)))
						{
							str1 = fileInfo.FullName;
						}
					}
					break;
				}
				case EconType.DotZLib_SL6:
				{
					// XML is returned as is. A zlib file is decompressed, and if that fails the
					// original path is kept. Anything else is decoded by CheckHashQD with the
					// sixth-generation scheme.
					if (!IsXml(orgPath))
					{
						if (!IsZlibFile(orgPath))
						{
							str1 = CheckHashQD.GetXmlFromFileNew(orgPath, 1, CheckHashQD.EncryptGeneration.Sixth);
							break;
						}
						else
						{
							try
							{
								utTmpPathByEcon = utTmpPathByEcon + StringLookup.StringTable.GetString(15136);
								DotZLibCompressor.DotZLib.Decompress(orgPath, utTmpPathByEcon);
								orgPath = utTmpPathByEcon;
							}
							catch
							{
							}
							str1 = orgPath;
						}
					}
					else
					{
						str1 = orgPath;
					}
					break;
				}
				case EconType.COSZIP:
				{
					// COSZIP combines a header check like Zip's with HNZip's clear-and-extract
					// step, and expects its own fixed entry name.
					if (!IsZipOrRar(orgPath))
					{
						return orgPath;
					}
					try
					{
						if (Directory.Exists(utTmpPathByEcon))
						{
							Directory.Delete(utTmpPathByEcon, true);
						}
						XceedZip xZip2 = new XceedZip(orgPath);
						xZip2.UnZip(utTmpPathByEcon, "");
						xZip2.ReleaseZip();
						str1 = utTmpPathByEcon + StringLookup.StringTable.GetString(17804);
						break;
					}
					catch
					{
						if (File.Exists(utTmpPathByEcon + StringLookup.StringTable.GetString(17804)))
						{
							str1 = utTmpPathByEcon + StringLookup.StringTable.GetString(17804);
						}
						else
						{
							str1 = "";
						}
						break;
					}
				}
				case EconType.XJZip:
				{
					if (!IsZipOrRar(orgPath))
					{
						return orgPath;
					}
					string str7 = AlvoRioQD.context.TemplateTmpPath + StringLookup.StringTable.GetString(29936);
					if (DirectoryOpi.Exists(str7, false))
					{
						DirectoryOpi.TruncateDirPath(str7, false);
					}
					(new ZipFile()).UnZipFile(orgPath, str7, "");
					DirectoryInfo directoryInfo2 = new DirectoryInfo(str7);
					FileInfo[] fileInfoArray1 = directoryInfo2.GetFiles();
					for (int k = 0; k < fileInfoArray1.Length; k++)
					{
						FileInfo fileInfo1 = fileInfoArray1[k];
						if (fileInfo1.Name.Equals(StringLookup.StringTable.GetString(21134)))
						{
							str1 = fileInfo1.FullName;
						}
					}
					break;
				}
			}
			return str1;
		}

		/// <summary>
		/// Extracts a ZIP or RAR file and returns true when it holds the marker file that signals
		/// several econ files. Files other than ZIP or RAR return false with qdProjectPath "".
		/// </summary>
		public static bool IsMutipleEcon(string qdPath, out string qdProjectPath)
		{
			bool flag = false;
			qdProjectPath = "";
			if (IsZipOrRar(qdPath))
			{
				string str = AlvoRioQD.context.TemplateTmpPath + StringLookup.StringTable.GetString(29936);
				if (DirectoryOpi.Exists(str, false))
				{
					DirectoryOpi.TruncateDirPath(str, false);
				}
				(new ZipFile()).UnZipFile(qdPath, str, "");
				DirectoryInfo directoryInfo = new DirectoryInfo(str);
				FileInfo[] files = directoryInfo.GetFiles();
				int num = 0;
				// Scanning stops at the marker file. qdProjectPath gets the full path of the last
				// of the two project file names seen before the stop, so it can be set even when
				// the method returns true.
				while (num < files.Length)
				{
					string name = files[num].Name;
					if (name == StringLookup.StringTable.GetString(30060))
					{
						flag = true;
						break;
					}
					else
					{
						if (name == StringLookup.StringTable.GetString(7998) || name == StringLookup.StringTable.GetString(21134))
						{
							qdProjectPath = files[num].FullName;
						}
						num++;
					}
				}
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Returns false for a missing file. A failed open leaves the buffer null, and a short or
		/// failed read leaves zero bytes; both end as false in the byte overload.
		/// </summary>
		public static bool IsZipOrRar(string filename)
		{
			if (!FileOpi.Exists(filename))
			{
				return false;
			}
			byte[] numArray = null;
			FileStream fileStream = null;
			try
			{
				fileStream = File.OpenRead(filename);
				numArray = new byte[2];
				(new BufferedStream(fileStream)).Read(numArray, 0, 2);
			}
			catch
			{
			}
			if (fileStream != null)
			{
				fileStream.Close();
			}
			return IsZipOrRar(numArray);
		}

		/// <summary>
		/// Accepts the buffer when its first two bytes equal either of two fixed pairs. A null or
		/// empty buffer gives false.
		/// </summary>
		public static bool IsZipOrRar(byte[] fbts)
		{
			bool flag;
			if (fbts != null && fbts.Length != 0 && ((fbts[0] == 82 && fbts[1] == 97) || (fbts[0] == 80 && fbts[1] == 75)))
			{
				flag = true;
			}
			else
			{
				flag = false;
			}
			return flag;
		}

		/// <summary>
		/// Shorthand for the TB variant of the overload below.
		/// </summary>
		public static string GetEconTBFile(string orgPath)
		{
			return ComFunction.GetEconTBFile(orgPath, Econ.TB);
		}

		/// <summary>
		/// Fills context.QDType lazily from GetEconType the first time it is needed. GetEconType's
		/// call to GetDicInfo writes QDType too, but the value returned here replaces it.
		/// </summary>
		public static string GetEconTBFile(string orgPath, Econ econ)
		{
			if (AlvoRioQD.context.QDType == null)
			{
				AlvoRioQD.context.QDType = ComFunction.GetEconType();
			}
			// QDType must hold a number that maps to an EconType. Non-numeric text makes
			// Convert.ToInt32 throw.
			return ComFunction.GetEconTBFile((EconType)Convert.ToInt32(AlvoRioQD.context.QDType), orgPath, econ);
		}

		/// <summary>
		/// Moves the reader forward to the first element with this name and attribute whose value,
		/// or one of whose ';'-separated pieces, equals attributeVal. The reader is consumed, so a
		/// second search needs a new reader.
		/// </summary>
		public static bool ContainsAreaName(XmlReader xmlReader, string elementName, string attributeName, string attributeVal)
		{
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == elementName && xmlReader.GetAttribute(attributeName) != null)
				{
					string attribute = xmlReader.GetAttribute(attributeName);
					// An attribute without the string-table separator must match in full. One with
					// the separator is split on ';' and each piece is compared exactly.
					if (!attribute.Contains(StringLookup.StringTable.GetString(5900)))
					{
						if (attribute.Equals(attributeVal))
						{
							return true;
						}
					}
					else
					{
						string[] strArrays = xmlReader.GetAttribute(attributeName).Split(new char[] { ';' });
						int num = 0;
						while (num < strArrays.Length)
						{
							if (!strArrays[num].Equals(attributeVal))
							{
								num++;
							}
							else
							{
								return true;
							}
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// For example, "x;y" checked against "y" fails the whole-value test. Splitting on ';' then
		/// gives "x" and "y", and the second piece matches, provided the value contains the
		/// separator that is tested first.
		/// </summary>
		public static bool ContainsAreaName(string attributeVal, string AreaName)
		{
			if (attributeVal.Equals(AreaName))
			{
				return true;
			}
			if (attributeVal.Contains(StringLookup.StringTable.GetString(5900)))
			{
				string[] strArrays = attributeVal.Split(new char[] { ';' });
				int num = 0;
				while (num < strArrays.Length)
				{
					if (!strArrays[num].Equals(AreaName))
					{
						num++;
					}
					else
					{
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// A missing attribute counts as a match, so config entries without an attribute are not
		/// restricted by it. Otherwise the comparison is an exact, case-sensitive Equals.
		/// </summary>
		public static bool AttributeValEqual(XmlAttribute xmlAttribute, string value)
		{
			if (xmlAttribute == null)
			{
				return true;
			}
			if (xmlAttribute.Value.Equals(value))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the attribute of the first element with this name after the reader's current
		/// position, or null when that element lacks it. Returns "" when no such element is found.
		/// </summary>
		public static string XmlReaderGetAttribute(XmlReader xmlReader, string elementName, string attributeName)
		{
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == elementName)
				{
					return xmlReader.GetAttribute(attributeName);
				}
			}
			return "";
		}

		/// <summary>
		/// Returns the inner XML of the first matching element. It gives up with "" at the end
		/// element of endElementName, which keeps the search inside one parent.
		/// </summary>
		public static string XmlReaderGetInnerXml(XmlReader xmlReader, string elementName, string endElementName)
		{
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == elementName)
				{
					return xmlReader.ReadInnerXml();
				}
				if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == endElementName)
				{
					return "";
				}
			}
			return "";
		}

		/// <summary>
		/// Collects inner XML from each matching element until the closing endElementName. Elements
		/// without attributeName share one string-table key, so a second such element, or any
		/// repeated key, makes Hashtable.Add throw.
		/// </summary>
		public static Hashtable XmlReaderGetInnerXmlList(XmlReader xmlReader, string elementName, string endElementName, string attributeName = "")
		{
			Hashtable hashtable = new Hashtable();
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == elementName)
				{
					string str = StringLookup.StringTable.GetString(5906);
					if (xmlReader.GetAttribute(attributeName) != null)
					{
						str = xmlReader.GetAttribute(attributeName);
					}
					hashtable.Add(str, xmlReader.ReadInnerXml());
				}
				else if (xmlReader.NodeType == XmlNodeType.EndElement && xmlReader.Name == endElementName)
				{
					break;
				}
			}
			return hashtable;
		}

		public static bool XmlReaderAttrFit(XmlReader xmlReader, string elementName, string attributeName, string attributeVal)
		{
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == elementName && xmlReader.GetAttribute(attributeName) != null && xmlReader.GetAttribute(attributeName).Equals(attributeVal))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Reads up to six header bytes and passes them to the byte overload. A missing file gives
		/// false, and a read failure leaves the bytes null or zeroed.
		/// </summary>
		public static bool IsZlibFile(string filename)
		{
			if (!FileOpi.Exists(filename))
			{
				return false;
			}
			byte[] numArray = null;
			FileStream fileStream = null;
			try
			{
				fileStream = File.OpenRead(filename);
				numArray = new byte[6];
				(new BufferedStream(fileStream)).Read(numArray, 0, 6);
			}
			catch
			{
			}
			if (fileStream != null)
			{
				fileStream.Close();
			}
			return ComFunction.IsZlibFile(numArray);
		}

		public static bool IsZlibFile(byte[] bts)
		{
			bool flag = false;
			if (bts != null && bts.Length != 0)
			{
				// Only bytes 3 to 5 are tested: byte 3 equal to zero together with byte 4, or byte
				// 4 paired with one of several fixed values of byte 5. A buffer shorter than six
				// bytes would fail on indexing.
				if (bts[3] == 0 && 120 == bts[4] || 120 == bts[4] && -100 == bts[5] || 120 == bts[4] && -38 == bts[5] || bts[4] == 120 && bts[5] == 156 || bts[4] == 120 && bts[5] == 1 || bts[4] == 120 && bts[5] == 218)
				{
					flag = true;
				}
			}
			return flag;
		}

		/// <summary>
		/// Reports whether elementName occurs in the document as one of three string-table values:
		/// found, not found, or read error. A single special element name is handled by
		/// XmlReaderGetIsHaveNodes.
		/// </summary>
		public static string XmlReaderGetIsHaveNode(XmlReader xmlReader, string elementName)
		{
			string str;
			if (elementName == StringLookup.StringTable.GetString(16244))
			{
				str = ComFunction.XmlReaderGetIsHaveNodes(xmlReader);
			}
			else
			{
				try
				{
					// ReadToFollowing scans forward from the current position, so the reader must
					// be a new one for each question.
					if (xmlReader.ReadToFollowing(elementName))
					{
						return StringLookup.StringTable.GetString(8122);
					}
				}
				catch
				{
					return StringLookup.StringTable.GetString(30088);
				}
				str = StringLookup.StringTable.GetString(10202);
			}
			return str;
		}

		/// <summary>
		/// Scans every element once and sets three flags. It returns the "absent" marker when the
		/// first element name never occurs, "found" when both other names occur, "not found"
		/// otherwise, and the error value when reading throws.
		/// </summary>
		private static string XmlReaderGetIsHaveNodes(XmlReader xmlReader)
		{
            bool flag2 = false;
            bool flag3 = false;
            bool flag4 = false;
			try
			{
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType != XmlNodeType.Element)
					{
						continue;
					}
					string name = xmlReader.Name;
					if (name != StringLookup.StringTable.GetString(30100))
					{
						if (name == StringLookup.StringTable.GetString(16228))
						{
							flag3 = true;
						}
						else if (name != StringLookup.StringTable.GetString(16244))
						{
							continue;
						}
						else
						{
							flag2 = true;
						}
					}
					else
					{
						flag4 = true;
					}
				}
			}
			catch
			{
				return StringLookup.StringTable.GetString(30088);
			}
			if (!flag4)
			{
				return StringLookup.StringTable.GetString(29356);
			}
			if (flag3 & flag2)
			{
				return StringLookup.StringTable.GetString(8122);
			}
			return StringLookup.StringTable.GetString(10202);
		}

		/// <summary>
		/// Loads the file and returns one attribute of the node that the XPath elementName selects,
		/// or "" when there is no such node. A missing attribute causes a NullReferenceException
		/// that is rethrown.
		/// </summary>
		public static string XmlDocumentGetAttribute(string xmlPath, string elementName, string attributeName)
		{
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.Load(xmlPath);
			string str = "";
			try
			{
				XmlNode xmlNodes = xmlDocument.SelectSingleNode(elementName);
				if (xmlNodes != null && xmlNodes.Attributes != null)
				{
					str = xmlNodes.Attributes[attributeName].Value;
				}
			}
			catch (Exception)
			{
				throw;
			}
			return str;
		}

		/// <summary>
		/// Uses the same selection order as GetQDFilter, but returns the node's fields parsed by
		/// GetDicInfo, which also updates QDType and the check area in context. Unlike GetQDFilter,
		/// the last rule always requires a version match. infor supplies only IsHaveNode; the other
		/// project values come from AlvoRioQD.GetProjectInfor().
		/// </summary>
		public static Dictionary<string, string> GetXmlInfo(ProjectInfor infor)
		{
			XmlNode xmlNodeByAreaName = GetXmlNodeByAreaName();
			if (xmlNodeByAreaName == null)
			{
				return null;
			}
			XmlNode xmlNodes = xmlNodeByAreaName.SelectSingleNode(StringLookup.StringTable.GetString(29030));
			// When the region's config node flags selection by area, the entry whose first field
			// equals XSDCheckArea is parsed directly and every rule below is skipped.
			if (xmlNodes.Attributes[StringLookup.StringTable.GetString(29082)] != null && xmlNodes.Attributes[StringLookup.StringTable.GetString(29082)].Value.Equals(StringLookup.StringTable.GetString(8122)))
			{
				string qDInfoElementElementByEconBZ = GetQDInfoElementElementByEconBZ(xmlNodeByAreaName);
				if (string.IsNullOrEmpty(qDInfoElementElementByEconBZ))
				{
					return null;
				}
				return GetDicInfo(qDInfoElementElementByEconBZ);
			}
			XmlNodeList xmlNodeLists = xmlNodeByAreaName.SelectNodes(StringLookup.StringTable.GetString(29110));
			foreach (XmlNode xmlNodes1 in xmlNodeLists)
			{
				string qDVersion = AlvoRioQD.context.QDVersion;
				if (AlvoRioQD.context.QDVersionDic != null && xmlNodes1.Attributes[StringLookup.StringTable.GetString(29160)] != null && AlvoRioQD.context.QDVersionDic.ContainsKey(StringLookup.StringTable.GetString(29192) + xmlNodes1.Attributes[StringLookup.StringTable.GetString(29160)].Value))
				{
					qDVersion = AlvoRioQD.context.QDVersionDic[StringLookup.StringTable.GetString(29192) + xmlNodes1.Attributes[StringLookup.StringTable.GetString(29160)].Value];
				}
				if (AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29220)], AlvoRioQD.GetProjectInfor().XMType) && xmlNodes1.Attributes[StringLookup.StringTable.GetString(29236)] != null)
				{
					if (!ContainsAreaName(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29236)].Value, AlvoRioQD.GetProjectInfor().UseZBTempCode))
					{
						continue;
					}
					if (!AlvoRioQD.context.MultiTBQD.Equals(StringLookup.StringTable.GetString(29252)))
					{
						return GetDicInfo(xmlNodes1.InnerText);
					}
					if (xmlNodes1.Attributes[StringLookup.StringTable.GetString(364)] == null || !xmlNodes1.Attributes[StringLookup.StringTable.GetString(364)].Value.Equals(StringLookup.StringTable.GetString(29252)))
					{
						continue;
					}
					if (AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29264)], qDVersion))
					{
						return GetDicInfo(xmlNodes1.InnerText);
					}
				}
				if (AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29220)], AlvoRioQD.GetProjectInfor().XMType) && xmlNodes1.Attributes[StringLookup.StringTable.GetString(29286)] != null)
				{
					if (xmlNodes1.Attributes[StringLookup.StringTable.GetString(29286)].Value != AlvoRioQD.context.ZBEconFilter)
					{
						continue;
					}
					return GetDicInfo(xmlNodes1.InnerText);
				}
				// In the last rule both the type and the version must match before the
				// node-presence and drawing-info checks run.
				if (AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29220)], AlvoRioQD.GetProjectInfor().XMType) && AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29264)], qDVersion))
				{
					if (infor.IsHaveNode != null && infor.IsHaveNode.Count > 0)
					{
						string str = "";
						foreach (KeyValuePair<string, string> keyValuePair in infor.IsHaveNode)
						{
							str = string.Concat(str, keyValuePair.Value, StringLookup.StringTable.GetString(5900));
						}
						if (!AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29336)], str.TrimEnd(new char[] { ';' })))
						{
							continue;
						}
						return GetDicInfo(xmlNodes1.InnerText);
					}
					if (AlvoRioQD.context.DWGCInfo != StringLookup.StringTable.GetString(29356) && !string.IsNullOrEmpty(AlvoRioQD.context.DWGCInfo))
					{
						if (!AttributeValEqual(xmlNodes1.Attributes[StringLookup.StringTable.GetString(29364)], AlvoRioQD.context.DWGCInfo))
						{
							continue;
						}
						return GetDicInfo(xmlNodes1.InnerText);
					}
					return GetDicInfo(xmlNodes1.InnerText);
				}
			}
			return null;
		}

		/// <summary>
		/// Splits a pipe-separated entry into named fields. Each index is turned into a string and
		/// compared with string-table values to decide which key it fills. It then writes the
		/// entry's first and third fields into the shared context.
		/// </summary>
		public static Dictionary<string, string> GetDicInfo(string innerXml)
		{
			string[] strArrays = innerXml.Split('|');
			Dictionary<string, string> strs = new Dictionary<string, string>();
			for (int i = 0; i < strArrays.Length; i++)
			{
				string str = i.ToString();
				if (str == StringLookup.StringTable.GetString(10202))
				{
					strs.Add(StringLookup.StringTable.GetString(29410), strArrays[i]);
				}
				else if (str == StringLookup.StringTable.GetString(8122))
				{
					strs.Add(StringLookup.StringTable.GetString(30116), strArrays[i]);
				}
				else if (str == StringLookup.StringTable.GetString(11412))
				{
					strs.Add(StringLookup.StringTable.GetString(29394), strArrays[i]);
				}
				else if (str == StringLookup.StringTable.GetString(7188))
				{
					// The filter field holds either one "NAME:value" pair or ';'-separated pairs.
					// Names are matched after upper-casing, and only two names are kept. A pair
					// without ':' throws when [1] is read.
					if (!strArrays[i].Contains(StringLookup.StringTable.GetString(5900)))
					{
						if (strArrays[i].Split(new char[] { ':' })[0].ToUpper().Equals(StringLookup.StringTable.GetString(30132)))
						{
							strs.Add(StringLookup.StringTable.GetString(29428), strArrays[i].Split(new char[] { ':' })[1]);
						}
						else if (strArrays[i].Split(new char[] { ':' })[0].ToUpper().Equals(StringLookup.StringTable.GetString(30140)))
						{
							strs.Add(StringLookup.StringTable.GetString(29452), strArrays[i].Split(new char[] { ':' })[1]);
						}
					}
					else
					{
						string[] pairs = strArrays[i].Split(new char[] { ';' });
						int num = 0;
						while (num < pairs.Length)
						{
							string pair = pairs[num];
							if (pair.Split(new char[] { ':' })[0].ToUpper().Equals(StringLookup.StringTable.GetString(30132)))
							{
								strs.Add(StringLookup.StringTable.GetString(29428), pair.Split(new char[] { ':' })[1]);
							}
							else if (pair.Split(new char[] { ':' })[0].ToUpper().Equals(StringLookup.StringTable.GetString(30140)))
							{
								strs.Add(StringLookup.StringTable.GetString(29452), pair.Split(new char[] { ':' })[1]);
							}
							num++;
						}
					}
				}
			}
			// The entry needs at least three fields, or indexing [2] throws. QDType is what
			// GetEconTBFile later converts to an EconType.
			AlvoRioQD.context.QDType = strArrays[2];
			AlvoRioQD.context.XSDCheckArea = strArrays[0];
			// When the first field contains the string-table marker, the area becomes the text
			// before the first ':' and the full field becomes the extended area. For example,
			// "X:Y" gives XSDCheckArea "X" and XSDCheckExtArea "X:Y".
			if (strArrays[0].Contains(StringLookup.StringTable.GetString(6612)))
			{
				AlvoRioQD.context.XSDCheckArea = strArrays[0].Split(new char[] { ':' })[0];
				AlvoRioQD.context.XSDCheckExtArea = strArrays[0];
			}
			return strs;
		}

		/// <summary>
		/// For each configured key, this checks the file at ZBQDPath for the configured element
		/// name and maps the key to the found, not-found or error value.
		/// </summary>
		public static Dictionary<string, string> GetQDIsHaveNode(string ZBQDPath)
		{
			Dictionary<string, string> qDIsHaveNodeAttr = ComFunction.GetQDIsHaveNodeAttr();
			Dictionary<string, string> strs = new Dictionary<string, string>();
			foreach (KeyValuePair<string, string> keyValuePair in qDIsHaveNodeAttr)
			{
				// A new reader is created for each key because XmlReaderGetIsHaveNode only reads
				// forward.
				XmlReader xmlReader = XmlReader.Create(ZBQDPath);
				strs.Add(keyValuePair.Key, ComFunction.XmlReaderGetIsHaveNode(xmlReader, keyValuePair.Value));
				xmlReader.Close();
			}
			return strs;
		}

		/// <summary>
		/// After the version provider has read the file, this picks the entry whose type and
		/// version match and whose second field equals the file's filter, then sets QDType and
		/// XSDCheckArea from it.
		/// </summary>
		public static void ResetXSDCodeByQDFilter(string TBQDPath)
		{
            string str;
            (new Bootstrap.QDVersionProvider()).GetQDVersion(TBQDPath, out str, Econ.TB);
            // With no filter set, the file extension becomes the filter. For example, "a.ABC"
            // gives ".ABC", which is compared below as "abc".
            if (string.IsNullOrEmpty(AlvoRioQD.context.TBQDFilter))
			{
				AlvoRioQD.context.TBQDFilter = Path.GetExtension(TBQDPath);
			}
			XmlNode xmlNodeByAreaName = GetXmlNodeByAreaName();
			if (xmlNodeByAreaName != null)
			{
				XmlNodeList xmlNodeLists = xmlNodeByAreaName.SelectNodes(StringLookup.StringTable.GetString(29110));
				foreach (XmlNode xmlNodes in xmlNodeLists)
				{
					if (!AttributeValEqual(xmlNodes.Attributes[StringLookup.StringTable.GetString(29220)], AlvoRioQD.GetProjectInfor().XMType) || !AttributeValEqual(xmlNodes.Attributes[StringLookup.StringTable.GetString(29264)], AlvoRioQD.context.QDVersion))
					{
						continue;
					}
					string[] strArrays = xmlNodes.InnerText.Split(new char[] { '|' });
					if (!AlvoRioQD.context.TBQDFilter.TrimStart(new char[] { '.' }).ToLower().Equals(strArrays[1].ToLower()))
					{
						continue;
					}
					// The loop does not stop at the first match, so the last matching entry sets
					// the context values. With no match, they are left as they were.
					AlvoRioQD.context.QDType = strArrays[2];
					AlvoRioQD.context.XSDCheckArea = strArrays[0];
				}
			}
		}

		/// <summary>
		/// Finds the package type from the file contents. A zlib header means DotZLib, decompressed
		/// at once. Otherwise the first element with the marker name decides. With no marker, or an
		/// unknown value, the type is Xml, and a parse error gives Unknown.
		/// </summary>
		public static EconType XmlReaderGetQDType(string QDPath, out string orgQDPath, Econ econ = Econ.TB)
		{
			orgQDPath = "";
			if (ComFunction.IsZlibFile(QDPath))
			{
				orgQDPath = ComFunction.GetEconTBFile(EconType.DotZLib, QDPath, econ);
				return EconType.DotZLib;
			}
			XmlReader xmlReader = XmlReader.Create(QDPath);
			try
			{
				while (xmlReader.Read())
				{
					if (xmlReader.NodeType != XmlNodeType.Element || !(xmlReader.Name == StringLookup.StringTable.GetString(8164)))
					{
						continue;
					}
					string attribute = xmlReader.GetAttribute(StringLookup.StringTable.GetString(30150));
					if (attribute == StringLookup.StringTable.GetString(30170))
					{
						return EconType.mdb;
					}
					else if (attribute == StringLookup.StringTable.GetString(30180))
					{
						// The element's content is Base64. It is written to a temporary file,
						// which is then OCX-decoded, and orgQDPath receives the result.
						string str1 = ComFunction.ConvertBase64ToFile(xmlReader.ReadInnerXml());
						orgQDPath = ComFunction.GetEconTBFile(EconType.OCXZip, str1, Econ.TB);
						return EconType.OCXZip;
					}
					else if (attribute == StringLookup.StringTable.GetString(30192))
					{
						return EconType.dat;
					}
					else
					{
						if (attribute != StringLookup.StringTable.GetString(30202))
						{
							break;
						}
						return EconType.Jsslzb;
					}
				}
				xmlReader.Close();
			}
			catch
			{
				return EconType.Unknown;
			}
			return EconType.Xml;
		}

		/// <summary>
		/// Returns the tips text configured for the current check area in the hash table, or the
		/// string-table default when there is no table, no region or no tips node.
		/// </summary>
		public static string GetTips()
		{
            string tips = StringLookup.StringTable.GetString(30220);
			string qDHashTable = ResourceHelper.GetQDHashTable(AlvoRioQD.context.SoftDQInfo);
			if (string.IsNullOrEmpty(qDHashTable))
			{
				return tips;
			}
			using (StringReader stringReader = new StringReader(qDHashTable))
			{
				XmlReader xmlReader = XmlReader.Create(stringReader);
				if (XmlReaderAttrFit(xmlReader, StringLookup.StringTable.GetString(29478), StringLookup.StringTable.GetString(29504), (AlvoRioQD.context.XSDCheckExtArea ?? AlvoRioQD.context.XSDCheckArea)))
				{
					XmlDocument xmlDocument = new XmlDocument();
					// ReadOuterXml copies only the matched region element into a new document, so
					// the XPath below runs on that region alone.
					xmlDocument.LoadXml(xmlReader.ReadOuterXml());
					XmlNode xmlNodes = xmlDocument.SelectSingleNode(StringLookup.StringTable.GetString(30268));
					if (xmlNodes != null)
					{
						tips = xmlNodes.InnerText;
					}
				}
				xmlReader.Close();
			}
            return tips;
        }

		/// <summary>
		/// Works like GetTips, but the XPath comes from the caller and the fallback is "".
		/// </summary>
		public static string GetQDHashTableByNode(string nodeName)
		{
            string innerText = "";
			string qDHashTable = ResourceHelper.GetQDHashTable(AlvoRioQD.context.SoftDQInfo);
			if (string.IsNullOrEmpty(qDHashTable))
			{
				return innerText;
			}
			using (StringReader stringReader = new StringReader(qDHashTable))
			{
				XmlReader xmlReader = XmlReader.Create(stringReader);
				if (XmlReaderAttrFit(xmlReader, StringLookup.StringTable.GetString(29478), StringLookup.StringTable.GetString(29504), (AlvoRioQD.context.XSDCheckExtArea ?? AlvoRioQD.context.XSDCheckArea)))
				{
					XmlDocument xmlDocument = new XmlDocument();
					xmlDocument.LoadXml(xmlReader.ReadOuterXml());
					XmlNode xmlNodes = xmlDocument.SelectSingleNode(nodeName);
					if (xmlNodes != null)
					{
						innerText = xmlNodes.InnerText;
					}
				}
				xmlReader.Close();
			}
            return innerText;
        }

		/// <summary>
		/// Returns the text of the child that matches the template code in the first hash-table
		/// node with matching project and section type. Returns "" when nothing matches.
		/// </summary>
		public static string GetQDHashTableByFBNode()
		{
			string str = "";
			string qDHashTable = ResourceHelper.GetQDHashTable(AlvoRioQD.context.SoftDQInfo);
			if (string.IsNullOrEmpty(qDHashTable))
			{
				return str;
			}
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(qDHashTable);
			string xSDCheckExtArea = AlvoRioQD.context.XSDCheckExtArea ?? AlvoRioQD.context.XSDCheckArea;
			string xMType = AlvoRioQD.GetProjectInfor().XMType;
			string biaoDuanType = AlvoRioQD.GetProjectInfor().BiaoDuanType;
			XmlNodeList xmlNodeLists = xmlDocument.SelectNodes(string.Concat(StringLookup.StringTable.GetString(29754), xSDCheckExtArea, StringLookup.StringTable.GetString(30308)));
			if (xmlNodeLists.Count > 0)
			{
				foreach (XmlNode xmlNodeList in xmlNodeLists)
				{
					if (xmlNodeList.Attributes[StringLookup.StringTable.GetString(29220)].Value != xMType || xmlNodeList.Attributes[StringLookup.StringTable.GetString(82)].Value != biaoDuanType)
					{
						continue;
					}
					foreach (XmlNode childNode in xmlNodeList.ChildNodes)
					{
						// A child matches when its name equals AlvoRioQD.infor.UseZBTempCode, or
						// when it has the generic name and its code attribute equals that code.
						// Both comparisons ignore case.
						if (!(childNode.Name.ToLower() == AlvoRioQD.infor.UseZBTempCode.ToLower()) && (!childNode.Name.Equals(StringLookup.StringTable.GetString(30344)) || !childNode.Attributes[StringLookup.StringTable.GetString(110)].Value.ToLower().Equals(AlvoRioQD.infor.UseZBTempCode.ToLower())))
						{
							continue;
						}
						return childNode.InnerText;
					}
					// Only the first node whose types match is searched. If none of its children
					// match, the search ends without looking at later nodes.
					break;
				}
			}
			return str;
		}

		/// <summary>
		/// Reads ZBEconFilter99 from the tender package and returns the value paired with that
		/// filter in multiZBQD. For example, "A:1;B:2" with filter "B" gives "2".
		/// </summary>
		public static string GetActXMType(string templatePath, string multiZBQD, string ZBTmpPath = "")
		{
			ComFunction.GetZBQDFilterByPBZB(templatePath, ZBTmpPath);
			string str = "";
			Dictionary<string, string> strs = new Dictionary<string, string>();
			// Pairs are parsed only when the string contains the separator, so a single "A:1"
			// yields "". A repeated key makes Add throw.
			if (multiZBQD.Contains(StringLookup.StringTable.GetString(5900)))
			{
				string[] strArrays = multiZBQD.Split(new char[] { ';' });
				for (int i = 0; i < strArrays.Length; i++)
				{
					string pair = strArrays[i];
					strs.Add(pair.Split(new char[] { ':' })[0], pair.Split(new char[] { ':' })[1]);
				}
			}
			foreach (KeyValuePair<string, string> entry in strs)
			{
				if (!(entry.Key == AlvoRioQD.context.ZBEconFilter99))
				{
					continue;
				}
				str = entry.Value;
				break;
			}
			return str;
		}

		/// <summary>
		/// Stores in context.ZBEconFilter99 the upper-cased extension of a file name read from the
		/// tender package's manifest. When no manifest file exists, the value is left unchanged.
		/// </summary>
		public static void GetZBQDFilterByPBZB(string templatePath, string ZBTmpPath = "")
		{
			string str = string.Concat(templatePath, StringLookup.StringTable.GetString(30374), AlvoRioQD.infor.UseZBFileGuid, StringLookup.StringTable.GetString(28624));
			// The file under templatePath is tried first. If it is missing and ZBTmpPath was
			// given, the file under ZBTmpPath is used instead.
			if (!File.Exists(str) && !string.IsNullOrEmpty(ZBTmpPath))
			{
				str = ZBTmpPath + StringLookup.StringTable.GetString(30398);
			}
			if (!File.Exists(str))
			{
                return;
            }
            XmlReader xmlReader = XmlReader.Create(str);
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType != XmlNodeType.Element || !(xmlReader.Name == StringLookup.StringTable.GetString(28646)) || !(xmlReader[StringLookup.StringTable.GetString(28662)] == StringLookup.StringTable.GetString(28682)) || xmlReader[StringLookup.StringTable.GetString(28690)] == null)
				{
					continue;
				}
				// The text after the last '.' is kept and upper-cased, so "x.y.abc" gives "ABC".
				// Without a '.', LastIndexOf returns -1 and the whole name is used.
				AlvoRioQD.context.ZBEconFilter99 = xmlReader[StringLookup.StringTable.GetString(28690)].Substring(xmlReader[StringLookup.StringTable.GetString(28690)].LastIndexOf('.') + 1).ToUpper();
				break;
			}
			xmlReader.Close();
		}

		/// <summary>
		/// Returns the first region node whose area list includes the project's AreaName. When none
		/// does, it returns the last node that includes the string-table default area name, and
		/// null when there is no config text or no such node.
		/// </summary>
		public static XmlNode GetXmlNodeByAreaName()
		{
            XmlNode xmlNode;
            XmlNode item = null;
            XmlDocument xmlDocument = new XmlDocument();
            string qDInfo = ResourceHelper.GetQDInfo(AlvoRioQD.context.SoftDQInfo);
			if (string.IsNullOrEmpty(qDInfo))
			{
                xmlNode = null;
            }
			else
			{
				xmlDocument.LoadXml(qDInfo);
				foreach (XmlNode xmlNodes in xmlDocument.SelectNodes(StringLookup.StringTable.GetString(30426)))
				{
					if (ContainsAreaName(xmlNodes.Attributes[StringLookup.StringTable.GetString(36)].Value, StringLookup.StringTable.GetString(30468)))
					{
						item = xmlNodes;
					}
					if (!ContainsAreaName(xmlNodes.Attributes[StringLookup.StringTable.GetString(36)].Value, AlvoRioQD.GetProjectInfor().AreaName))
					{
						continue;
					}
					return xmlNodes;
				}
                xmlNode = item;
            }
            return xmlNode;
        }

		/// <summary>
		/// Decodes Base64 text into a new file named by a GUID, with no extension, directly under
		/// TemplateTmpPath. Invalid Base64 makes FromBase64String throw.
		/// </summary>
		public static string ConvertBase64ToFile(string base64)
		{
			byte[] numArray = Convert.FromBase64String(base64);
			string str = AlvoRioQD.context.TemplateTmpPath + Guid.NewGuid().ToString();
			File.WriteAllBytes(str, numArray);
			return str;
		}

		/// <summary>
		/// Builds the table settings shown to the user. Defaults come from an embedded resource,
		/// chosen by whether QDHandAreaPath is set. Regional settings for the project's area and
		/// template code replace defaults key by key.
		/// </summary>
		public static Dictionary<string, List<Dictionary<string, string>>> GetQBInfoContent()
		{
            Dictionary<string, List<Dictionary<string, string>>> defaults;
            Dictionary<string, List<Dictionary<string, string>>> merged = new Dictionary<string, List<Dictionary<string, string>>>();
			if (!string.IsNullOrEmpty(AlvoRioQD.context.QDHandAreaPath))
			{
				defaults = ComFunction.GetXmlDocument(Alvorio.ZTB.QingBiao.Properties.Resources.QBBaseInfo, StringLookup.StringTable.GetString(30488), StringLookup.StringTable.GetString(30496));
			}
			else
			{
				defaults = ComFunction.GetXmlDocument(Alvorio.ZTB.QingBiao.Properties.Resources.QBInfo, StringLookup.StringTable.GetString(30488), StringLookup.StringTable.GetString(30496));
			}
			string qBInfo = ResourceHelper.GetQBInfo(AlvoRioQD.context.SoftDQInfo);
			if (string.IsNullOrEmpty(qBInfo))
			{
				return defaults;
			}
			Dictionary<string, List<Dictionary<string, string>>> regional = ComFunction.GetXmlDocument(qBInfo, AlvoRioQD.GetProjectInfor().AreaName, AlvoRioQD.GetProjectInfor().UseZBTempCode);
			// Only keys already present in the defaults are taken from the regional set. Extra
			// regional keys are dropped, except the one tied to the current XSDCheckArea.
			if (regional.Count != 0)
			{
				foreach (KeyValuePair<string, List<Dictionary<string, string>>> keyValuePair in defaults)
				{
					if (regional.ContainsKey(keyValuePair.Key))
					{
						merged.Add(keyValuePair.Key, regional[keyValuePair.Key]);
					}
					else
					{
						merged.Add(keyValuePair.Key, keyValuePair.Value);
					}
				}
				if (regional.ContainsKey(string.Concat(StringLookup.StringTable.GetString(30506), AlvoRioQD.context.XSDCheckArea)))
				{
					foreach (KeyValuePair<string, List<Dictionary<string, string>>> regionalEntry in regional)
					{
						if (!(regionalEntry.Key == string.Concat(StringLookup.StringTable.GetString(30506), AlvoRioQD.context.XSDCheckArea)))
						{
							continue;
						}
						merged.Add(regionalEntry.Key, regionalEntry.Value);
					}
				}
			}
			else
			{
				merged = defaults;
			}
			return merged;
		}

		/// <summary>
		/// xmlPath holds XML text, not a path, because it is passed to LoadXml. The method returns
		/// each child element of the matching area and code nodes, mapped to a list of its entries'
		/// attributes.
		/// </summary>
		public static Dictionary<string, List<Dictionary<string, string>>> GetXmlDocument(string xmlPath, string dqInfo = "00", string fbCode = "all")
		{
			Dictionary<string, List<Dictionary<string, string>>> strs = new Dictionary<string, List<Dictionary<string, string>>>();
			Dictionary<string, List<Dictionary<string, string>>> strs1 = new Dictionary<string, List<Dictionary<string, string>>>();
			XmlDocument xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xmlPath);
			foreach (XmlNode xmlNodes in xmlDocument.SelectNodes(StringLookup.StringTable.GetString(30524)))
			{
				if (xmlNodes.Attributes[StringLookup.StringTable.GetString(36)].Value != dqInfo)
				{
					continue;
				}
				foreach (XmlNode xmlNodes1 in xmlNodes.SelectNodes(StringLookup.StringTable.GetString(110)))
				{
					// A code node is used when its code equals fbCode or the catch-all value.
					// Empty code nodes are skipped.
					if (!(xmlNodes1.Attributes[StringLookup.StringTable.GetString(110)].Value == fbCode || xmlNodes1.Attributes[StringLookup.StringTable.GetString(110)].Value == StringLookup.StringTable.GetString(30496)) || xmlNodes1.ChildNodes.Count <= 0)
					{
						continue;
					}
					foreach (XmlNode childNode in xmlNodes1.ChildNodes)
					{
						if (childNode.NodeType == XmlNodeType.Comment)
						{
							continue;
						}
						List<Dictionary<string, string>> entries = new List<Dictionary<string, string>>();
						if (childNode.ChildNodes.Count > 0)
						{
							foreach (XmlNode entryNode in childNode.ChildNodes)
							{
								Dictionary<string, string> attributes = new Dictionary<string, string>();
								foreach (XmlAttribute attribute in entryNode.Attributes)
								{
									attributes.Add(attribute.Name, attribute.Value);
								}
								entries.Add(attributes);
							}
						}
						// Results go to strs when fbCode is a specific code and to strs1 when it
						// is the catch-all. A child name repeated across matched code nodes makes
						// Add throw.
						if (fbCode == StringLookup.StringTable.GetString(30496))
						{
							strs1.Add(childNode.Name, entries);
						}
						else
						{
							strs.Add(childNode.Name, entries);
						}
					}
				}
			}
			if (strs.Count != 0)
			{
				return strs;
			}
			return strs1;
		}

		/// <summary>
		/// Adds a leaf with image index 1 under the top-level node at index pt, with tableName
		/// stored in Tag. The index pt must exist.
		/// </summary>
		public static void AddNode(TreeView tv, string Title, string tableName, int pt)
		{
			TreeNode treeNode = new TreeNode()
			{
				Text = Title,
				Tag = tableName,
				ImageIndex = 1,
				SelectedImageIndex = 1
			};
			tv.Nodes[pt].Nodes.Add(treeNode);
		}

		/// <summary>
		/// Fills the table's first two columns, so the table needs at least two.
		/// </summary>
		public static void AddRow(string Name, string Value, DataTable table)
		{
			DataRow dataRow = table.NewRow();
			dataRow[0] = Name;
			dataRow[1] = Value;
			table.Rows.Add(dataRow);
		}

		/// <summary>
		/// A width of -1 fills the remaining space, -2 sizes to all cells, and any other value is a
		/// fixed pixel width. Text wraps in every column.
		/// </summary>
		public static void AddColumn(DataGridView dgv, string Title, string FieldName, int width, string Format = "")
		{
			DataGridViewTextBoxColumn dataGridViewTextBoxColumn = new DataGridViewTextBoxColumn()
			{
				DataPropertyName = FieldName,
				HeaderText = Title
			};
			if (width == -1)
			{
				dataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			}
			else if (width != -2)
			{
				dataGridViewTextBoxColumn.Width = width;
			}
			else
			{
				dataGridViewTextBoxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.AllCells;
			}
			if (!string.IsNullOrEmpty(Format))
			{
				dataGridViewTextBoxColumn.DefaultCellStyle.Format = Format;
			}
			dataGridViewTextBoxColumn.DefaultCellStyle.WrapMode = DataGridViewTriState.True;
			dgv.Columns.Add(dataGridViewTextBoxColumn);
		}

		public static void AddColumns(DataGridView dgDataShow, List<Dictionary<string, string>> dicQBInfoTable)
		{
			foreach (Dictionary<string, string> strs in dicQBInfoTable)
			{
				// Each entry must supply the title, field, width and format keys. The width must
				// parse as an integer, so -1 and -2 select the auto-size modes.
				ComFunction.AddColumn(dgDataShow, strs[StringLookup.StringTable.GetString(30566)], strs[StringLookup.StringTable.GetString(30580)], int.Parse(strs[StringLookup.StringTable.GetString(30602)]), strs[StringLookup.StringTable.GetString(30616)]);
			}
		}

		/// <summary>
		/// Replaces each error-type code in the view with its text from errorCode. Codes without an
		/// entry, and tables without that column, are left unchanged.
		/// </summary>
		public static void ReplaceErrorTypeCode(DataView dv, Hashtable errorCode)
		{
			if (!dv.Table.Columns.Contains(StringLookup.StringTable.GetString(30632)))
			{
				return;
			}
			foreach (DataRowView dataRowView in dv)
			{
				string str = dataRowView[StringLookup.StringTable.GetString(30632)].ToString();
				if (!errorCode.Contains(str))
				{
					continue;
				}
				dataRowView[StringLookup.StringTable.GetString(30632)] = errorCode[str];
			}
		}

		/// <summary>
		/// 常量提示文字；Err1 的 {0} 为文件路径
		/// </summary>
		public static string GetConstValue(string key)
		{
			// Any key other than Err1 is returned unchanged, so callers get the key text instead
			// of null.
			switch (key)
			{
				case "Err1":
					return "文件“{0}”读取失败，请确认文件是否正确！";
				default:
					return key;
			}
		}
	}
}
