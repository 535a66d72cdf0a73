/*
 * Validates and reads an area's XML file in two separate steps. QDImportCheck streams the file to
 * the first element that carries a given attribute. It returns an error text when that attribute's
 * value differs from the expected one, or an empty string when it matches. GenDQTable hands the
 * file to a plugin when no economic configuration is set. Otherwise it treats the configuration as
 * an element name and two attribute names, builds a numbered three-column table and returns two
 * header strings and the table's JSON, joined by a separator.
 */
using System;
using System.Data;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;

using Microsoft.Win32;

using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.X509.Store;

using log4net;

using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;

using Newtonsoft.Json;

using DelSole.DotZLibCompressor;
using System.Xml;


namespace EllaRelQd
{
    [AreaIdent("159", "", "DQEllaRel", "4", "", "")]
    class EllaRelQdHandler : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Returns "" on success, and any non-empty result is the error text. Only the first
        /// matching element is inspected because the loop breaks on it. If no element matches, ah
        /// stays empty and that empty value is compared against the expected one.
        /// </summary>
        public override string QDImportCheck(string o, string s = "")
        {
            string ag = "";
            string ah = "";
            XmlReader ai = XmlReader.Create(o);
            while (ai.Read())
            {
                if ((ai.NodeType == XmlNodeType.Element) && (ai.Name == StringLookup.StringTable.k9XH1AqvL6(23352)) && (ai[StringLookup.StringTable.k9XH1AqvL6(11786)] != null))
                {
                    ah = ai[StringLookup.StringTable.k9XH1AqvL6(11786)].ToString();
                    break;
                }
            }
            ai.Close();
            if (ah != StringLookup.StringTable.k9XH1AqvL6(11156))
            {
                ag = StringLookup.StringTable.k9XH1AqvL6(23716);
            }
            return ag;
        }
        public override string GenDQTable(string dllPath, string qdPath, string XMType = "")
        {
            string o = ComFunction.GetEconGCInfo();
            if (string.IsNullOrEmpty(o))
            {
                return this.InvokeQDPlugin(dllPath, qdPath, XMType);
            }
            else
            {
                string s;
                string ag;
                DataTable ah = new DataTable(StringLookup.StringTable.k9XH1AqvL6(6180));
                ah.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6192)));
                ah.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6200)));
                ah.Columns.Add(new DataColumn(StringLookup.StringTable.k9XH1AqvL6(6208)));
                string[] ai = o.Split(new char[]
                {
                '|'
                });
                XmlReader aj = XmlReader.Create(qdPath);
                s = StringLookup.StringTable.k9XH1AqvL6(6220);
                ag = StringLookup.StringTable.k9XH1AqvL6(6232);
                int ak = 0;
                while (aj.Read())
                {
                    // The configuration "A|b|c" with two <A> elements gives rows ("1", b1, c1) and
                    // ("2", b2, c2). The name test is exact and case-sensitive, and the
                    // configuration needs at least three '|' parts.
                    if (aj.NodeType == XmlNodeType.Element && aj.Name == ai[0])
                    {
                        ak++;
                        DataRow al = ah.NewRow();
                        al[StringLookup.StringTable.k9XH1AqvL6(6192)] = ak.ToString();
                        al[StringLookup.StringTable.k9XH1AqvL6(6200)] = aj.GetAttribute(ai[1]);
                        al[StringLookup.StringTable.k9XH1AqvL6(6208)] = aj.GetAttribute(ai[2]);
                        ah.Rows.Add(al);
                    }
                }
                aj.Close();
                return s + StringLookup.StringTable.k9XH1AqvL6(6244) + ag + StringLookup.StringTable.k9XH1AqvL6(6244) + JSONHelper.JsonSerializer(ah);
            }
        }
    }
}
