/*
 * Provides the import check and table export for one area's XML file. The check reads forward to
 * the first element that has a given attribute and compares that attribute's value with an
 * expected value. A mismatch returns an error text, and a match returns an empty string. The
 * export uses the global economic configuration, and an empty configuration means the plugin at
 * dllPath does all the work. Otherwise the configuration's '|' parts name the element to collect
 * and its two attributes. The result is two fixed header texts and the JSON of the collected rows,
 * each separated by the same delimiter.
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
using System.Security.Cryptography;

namespace JisckoQd
{
    [AreaIdent("458", "", "DQJISCO", "1", "", "")]
    class JisckoQdHandler : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Callers treat an empty return as a pass. An element without the attribute is skipped
        /// rather than stopping the scan. A file with no qualifying element leaves ah empty, and
        /// that empty value is compared.
        /// </summary>
        public override string QDImportCheck(string o, string s = "")
        {
            string ag = "";
            string ah = "";
            XmlReader ai = XmlReader.Create(o);
            while (ai.Read())
            {
                if ((ai.NodeType == XmlNodeType.Element) && (ai.Name == StringLookup.StringTable.k9XH1AqvL6(23734)) && (ai[StringLookup.StringTable.k9XH1AqvL6(23754)] != null))
                {
                    ah = ai[StringLookup.StringTable.k9XH1AqvL6(23754)].ToString();
                    break;
                }
            }
            ai.Close();
            if (ah != StringLookup.StringTable.k9XH1AqvL6(23766))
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
                // Part 0 is the element name, and parts 1 and 2 are the attribute names that fill
                // the second and third columns.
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
                    if (aj.NodeType == XmlNodeType.Element && aj.Name == ai[0])
                    {
                        // ak numbers the rows from 1 in document order, restarting on each call,
                        // so the third matching element gets "3".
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
