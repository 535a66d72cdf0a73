/*
 * Reads the QBdocInfo and QBproject entries from a bill XML file and returns them decoded. For
 * each of those keys in ComFunction.GetQDHashTable, the first string of the value names an element
 * and the second names an attribute. The attribute of the first matching element is Base64-decoded
 * as UTF-8 text and stored under that key. Any failure logs the error, shows a message box and
 * returns false with a null list.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Alvorio.ZTB.QingBiao.Common;
using QingBiaoCore;

namespace BinzhouInfoReading
{
    [Alvorio.ZTB.QingBiao.Common.AreaIdent("497", "", "DQBinZhouNew", "1", "", "")]
    class BinzhouInfoReader : ImportCheckBase
    {
        public override bool GetInfoList(string xmlPath, out Dictionary<string, string> infoList)
        {
            
            Dictionary<string, string[]> qDHashTable = ComFunction.GetQDHashTable();
            Dictionary<string, string> dictionary = new Dictionary<string, string>();
            foreach (KeyValuePair<string, string[]> item in qDHashTable)
            {
                
                if ((item.Key == "QBdocInfo") || (item.Key == "QBproject"))
                {
                    string text = item.Value[0];
                    if (text.Contains("/"))
                    {
                        // Keeps only the last '/'-separated segment, so "a/b/c" becomes "c"; a
                        // value without '/' is used unchanged.
                        text = text.Split('/')[text.Split('/').Length - 1];
                    }
                    XmlReader xmlReader = XmlReader.Create(xmlPath);
                    try
                    {
                        // Each key reopens the file and scans from the start; if no element
                        // matches, no entry is added for that key and the method still returns
                        // true.
                        while (xmlReader.Read())
                        {
                            if (xmlReader.NodeType == XmlNodeType.Element && xmlReader.Name == text)
                            {
                                dictionary.Add(item.Key, Encoding.UTF8.GetString(Convert.FromBase64String(xmlReader[item.Value[1]])));
                                break;
                            }
                        }
                        continue;
                    }
                    catch (Exception ex)
                    {
                        // A missing attribute or text that is not Base64 lands here; the finally
                        // block below still closes the reader before false is returned.
                        Golobal.Log.Info(ex.Message + Environment.NewLine + ex.StackTrace);
                        MessageBox.Show("清单解密错误，请确保是否是该地区清单");
                        infoList = null;
                        return false;
                    }
                    finally
                    {
                        xmlReader.Close();
                    }
                }
            }
            infoList = dictionary;
            return true;

        }
    }
}
