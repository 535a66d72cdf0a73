/*
 * Reads three kinds of elements from a bill XML in one streaming pass and reports values from two
 * of them that are tied to the third. Elements of one name become ItemRecord, elements of another
 * name carrying a given attribute value become EntityRecord, and a third name becomes
 * ExemptionDeclaration. An ExemptionDeclaration or ItemRecord is kept when its WJGHSJ list shares
 * a value with some EntityRecord's, or failing that its QDGHSJ list does, as IsDataContains
 * decides over String2List results. The result maps three keys to de-duplicated, separator-joined
 * values.
 */
using QingBiaoCore;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.DQImplementation.Hardware;

namespace QingBiaoSpecialKeys
{
	[AreaIdent("448", "", "", "1", "", "")]
	class SpecialKeyValueProvider : ImportCheckBase
	{
		/// <summary>
		/// Always returns three entries, even when nothing matches; each unmatched entry then holds
		/// an empty string.
		/// </summary>
		public override Dictionary<string, string> GetSpecialKeyValue(string QDXMLFilePath)
		{
			List<EntityRecord> list = new List<EntityRecord>();
			List<ExemptionDeclaration> list2 = new List<ExemptionDeclaration>();
			List<ItemRecord> list3 = new List<ItemRecord>();
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			XmlReader xmlReader = XmlReader.Create(QDXMLFilePath);
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					// An attribute missing on the element comes back from GetAttribute as null and
					// is stored as null.
					if (xmlReader.Name == StringLookup.StringTable.k9XH1AqvL6(8784) && xmlReader.HasAttributes)
					{
						ItemRecord yJXX = new ItemRecord();
						yJXX.WJGHSJ = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8800));
						yJXX.QDGHSJ = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8816));
						yJXX.WKDZ = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8832));
						yJXX.CPUXLH = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8844));
						yJXX.YPXLH = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8860));
						list3.Add(yJXX);
					}
					// Only elements whose given attribute equals a fixed value become
					// EntityRecord; other elements of that name are ignored.
					if (xmlReader.Name == StringLookup.StringTable.k9XH1AqvL6(8874) && xmlReader.HasAttributes && xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8890)) == StringLookup.StringTable.k9XH1AqvL6(8902))
					{
						EntityRecord rJXX = new EntityRecord();
						rJXX.WJGHSJ = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8800));
						rJXX.QDGHSJ = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8816));
						list.Add(rJXX);
					}
					if (xmlReader.Name == StringLookup.StringTable.k9XH1AqvL6(8914) && xmlReader.HasAttributes)
					{
						ExemptionDeclaration jMSBXX = new ExemptionDeclaration();
						jMSBXX.WJGHSJ = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8800));
						jMSBXX.QDGHSJ = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8816));
						jMSBXX.JMSXLH = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8934));
						jMSBXX.JMSSYR = xmlReader.GetAttribute(StringLookup.StringTable.k9XH1AqvL6(8950));
						list2.Add(jMSBXX);
					}
				}
			}
			xmlReader.Close();
			List<string> list4 = new List<string>();
			List<string> list5 = new List<string>();
			// Every declaration is compared with every entity, so a declaration that matches two
			// entities is added twice; the Distinct calls below remove such repeats.
			foreach (ExemptionDeclaration current in list2)
			{
				foreach (EntityRecord current2 in list)
				{
					if (this.IsDataContains(this.String2List(current2.WJGHSJ), this.String2List(current.WJGHSJ)))
					{
						list4.Add(current.JMSXLH);
						list5.Add(current.JMSSYR);
					}
					else
					{
						if (this.IsDataContains(this.String2List(current2.QDGHSJ), this.String2List(current.QDGHSJ)))
						{
							list4.Add(current.JMSXLH);
							list5.Add(current.JMSSYR);
						}
					}
				}
			}
			list4 = list4.Distinct<string>().ToList<string>();
			string text = "";
			foreach (string current3 in list4)
			{
				// A null JMSXLH adds only the separator, since concatenating null adds nothing.
				// Trailing ';' characters are cut afterwards.
				text = text + current3 + StringLookup.StringTable.k9XH1AqvL6(5900);
			}
			dictionary.Add("", text.TrimEnd(new char[]
			{
				 ';'
			}));
			list5 = list5.Distinct<string>().ToList<string>();
			string text2 = "";
			foreach (string current4 in list5)
			{
				// Unlike the list above, empty or null JMSSYR values are skipped here.
				if (!string.IsNullOrEmpty(current4))
				{
					text2 = text2 + current4 + StringLookup.StringTable.k9XH1AqvL6(5900);
				}
			}
			dictionary.Add(StringLookup.StringTable.k9XH1AqvL6(8966), text2.TrimEnd(new char[]
			{
				 ';'
			}));
			List<string> list6 = new List<string>();
			foreach (ItemRecord current5 in list3)
			{
				foreach (EntityRecord current6 in list)
				{
					if (this.IsDataContains(this.String2List(current6.WJGHSJ), this.String2List(current5.WJGHSJ)))
					{
						// Each matched ItemRecord gives one entry joining WKDZ, CPUXLH and YPXLH
						// with the same looked-up text.
						list6.Add(current5.WKDZ + StringLookup.StringTable.k9XH1AqvL6(8986) + current5.CPUXLH + StringLookup.StringTable.k9XH1AqvL6(8986) + current5.YPXLH);
					}
					else
					{
						if (this.IsDataContains(this.String2List(current6.QDGHSJ), this.String2List(current5.QDGHSJ)))
						{
							list6.Add(current5.WKDZ + StringLookup.StringTable.k9XH1AqvL6(8986) + current5.CPUXLH + StringLookup.StringTable.k9XH1AqvL6(8986) + current5.YPXLH);
						}
					}
				}
			}
			list6 = list6.Distinct<string>().ToList<string>();
			string text3 = "";
			foreach (string current7 in list6)
			{
				text3 = text3 + current7 + StringLookup.StringTable.k9XH1AqvL6(5900);
			}
			dictionary.Add(StringLookup.StringTable.k9XH1AqvL6(8992), text3.TrimEnd(new char[]
			{
				 ';'
			}));
			return dictionary;
		}
		/// <summary>
		/// True when the two lists share at least one value, except that two lists each holding
		/// only an empty string never match. For example, "a,b" and "b" share b and match; two
		/// empty attributes give [""] and [""] and do not; "" against "x" shares nothing.
		/// </summary>
		private bool IsDataContains(List<string> L1, List<string> L2)
		{
			return (L1.Count != 1 || !string.IsNullOrEmpty(L1[0]) || L2.Count != 1 || !string.IsNullOrEmpty(L2[0])) && L1.Intersect(L2).ToList<string>().Count > 0;
		}
		/// <summary>
		/// Splits a comma list and drops empty parts, e.g. "a,,b" gives [a, b]; a value with no
		/// comma becomes a one-item list, even when empty. A null value is treated as empty.
		/// </summary>
		private List<string> String2List(string stringData)
		{
			List<string> list = new List<string>();
			stringData = stringData ?? "";
			// Parts are not trimmed, so "a, b" gives "a" and " b", and " b" does not match "b".
			if (stringData.Contains(','))
			{
				list = stringData.Split(new char[]
				{
					 ','
				}).Where(s => !string.IsNullOrEmpty(s)).ToList<string>();
			}
			else
			{
				list.Add(stringData);
			}
			return list;
		}
	}
}
