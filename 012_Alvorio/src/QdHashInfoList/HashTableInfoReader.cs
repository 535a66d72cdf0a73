/*
 * Reads two specific entries from a project XML file into a dictionary of decoded strings. Only
 * the two fixed keys of the table from ComFunction.GetQDHashTable are handled. For each one, the
 * first value names the element and the second names the attribute, whose Base64 text is decoded
 * as UTF-8 and stored under the key. The file is reopened and scanned from the start for each key.
 * Any failure logs the error, shows a message box, sets the output to null and returns false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;


namespace QdHashInfoList
{

    [AreaIdent("225", "", "DQBinZhouNew", "1", "", "")]
	class HashTableInfoReader : QingBiaoCore.ImportCheckBase
	{
        public override bool GetInfoList(string SourcePath, out Dictionary<string, string> GCInfoList)
		{
            Dictionary<string, string[]> HashTable = ComFunction.GetQDHashTable(); 
            Dictionary<string, string> temp = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string[]> kvp in HashTable)
            {
                if (kvp.Key == StringLookup.StringTable.k9XH1AqvL6(15226) || kvp.Key == StringLookup.StringTable.k9XH1AqvL6(15242))
                {
                    string NodeName = kvp.Value[0];  //节点名
                    if (NodeName.Contains(StringLookup.StringTable.k9XH1AqvL6(11820)))
                    {
                        // Keeps only the part after the last '/', so a path such as a/b/c becomes
                        // the bare element name c.
                        NodeName = NodeName.Split(new char[] { '/' })[NodeName.Split(new char[] { '/' }).Length - 1];  //节点名
                    }
                    XmlReader reader = XmlReader.Create(SourcePath);
                    try
                    {
                        while (reader.Read())
                        {
                            // Only the first element with that name is used; if none exists, the
                            // key is left out of the result.
                            if ((reader.NodeType == XmlNodeType.Element) && (reader.Name == NodeName))
                            {
                                // A missing attribute yields null, which Convert.FromBase64String
                                // rejects, so the call ends in the catch below.
                                temp.Add(kvp.Key, Encoding.UTF8.GetString(Convert.FromBase64String(reader[kvp.Value[1]])));
                                break;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Golobal.Log.Info(ex.Message + Environment.NewLine + ex.StackTrace);
                        MessageBox.Show(StringLookup.StringTable.k9XH1AqvL6(15266));
                        GCInfoList = null;
                        return false;
                    }
                    finally
                    {
                        reader.Close();
                    }
                }
            }
            GCInfoList = temp;
            return true;
		}
	}
}
