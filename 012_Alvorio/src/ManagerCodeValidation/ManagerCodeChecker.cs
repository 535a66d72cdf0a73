/*
 * Validates an imported file in three steps. It reads attribute values from the file, hands one of
 * them to the native StringSet export, and inspects the string returned. ReadBidInfo collects the
 * values, and QDImportCheck accumulates messages in a StringBuilder, where an empty string means
 * success. The Kind message and the messages about the native result are appended independently,
 * so both can appear in one return value.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using log4net;
using ManagerCodeValidation;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Common = Alvorio.ZTB.QingBiao.Common;
using QingBiaoPlugin;
using Newtonsoft.Json;

namespace ManagerCodeValidation
{
    [AreaIdent("560", "", "", "", "", "")]
    class ManagerCodeChecker : QingBiaoQDHandler
    {
        /// <summary>
        /// At least one entry must occur as a substring of the native result, here "14070100".
        /// </summary>
        static readonly string[] AreaCodes = { "14070100" };

        [DllImport("StringCal.Dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr StringSet(string v1);

        public override string QDImportCheck(string filename, string GetInputInfoJson = "")
        {
            ManagerCodeInfo info = ReadBidInfo(filename);
            // A null pointer becomes a null string, and the IsNullOrEmpty tests below count that
            // as a failure.
            string result = Marshal.PtrToStringAnsi(StringSet(info.Code));

            StringBuilder sb = new StringBuilder();
            // A null Kind, from a missing element or attribute, also takes this branch.
            if (info.Kind != AlvoRioQD.encrypttag("N1NYVh+6ZVhTEnsfeS99GA=="))
            {
                string pstrPath = AlvoRioQD.encrypttag("hirWzFh98y4z4tvsvUxVXg==");
                if (info.Kind == AlvoRioQD.encrypttag("rwwkUm/uPPERVLea+swo6g=="))
                {
                    pstrPath = AlvoRioQD.encrypttag("YFWlLj4ssm1Hq8W8wOp2Ng==");
                }
                sb.Append(AlvoRioQD.encrypttag("8lrEagAdnj8ZUViFDdzSdw==") + pstrPath + AlvoRioQD.encrypttag("U6xrNbmc5CggkLOyM163gg=="));
            }
            // The branches are ordered, and only the first test that fails contributes a message.
            if (string.IsNullOrEmpty(result) || !AreaCodes.Any(result.Contains))
            {
                Common.Golobal.Log.Error(AlvoRioQD.encrypttag("7vSG5YscLZli8Ka8pmFkFw==") + result);
                sb.Append(AlvoRioQD.encrypttag("LR8GpV1mORoZIdrmRy1vGuXuBgI9J4n0"));
            }
            else if (string.IsNullOrEmpty(result) || !result.Contains(AlvoRioQD.encrypttag("8MzuQXPoo+KB5aItZF3+mQ==")))
            {
                Common.Golobal.Log.Error(AlvoRioQD.encrypttag("DYZoFmTb1CgByhXUsxS5ettADbPGhBE0") + result);
                sb.Append("不是完整的清单文件！错误码：9999");
            }
            else if (string.IsNullOrEmpty(result) || info.Title == null || info.Name == null || !result.Contains(info.Title) || !result.Contains(info.Name))
            {
                // Reached when Title or Name is null or is not found inside the native result.
                Common.Golobal.Log.Error(AlvoRioQD.encrypttag("tNyUFEKKcrEx7PesLaVXAg==") + result);
                sb.Append("不是完整的清单文件！错误码：9999");
            }

            return sb.ToString();
            
        }
        /// <summary>
        /// Reads elements in document order until Code and Kind are both non-null. A missing
        /// attribute gives null, so the scan continues, and a later element of the same name
        /// replaces Code, Name and Title at once. Any exception raised during reading is swallowed,
        /// and the partly filled object is returned.
        /// </summary>
        ManagerCodeInfo ReadBidInfo(string filename)
            {
                ManagerCodeInfo d = new ManagerCodeInfo();
                using (XmlReader reader = XmlReader.Create(filename))
                {
                    try
                    {
                        while (reader.Read() && (d.Code == null || d.Kind == null))
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                string prop = reader.Name;

                                if (prop == AlvoRioQD.encrypttag("xrG2QYE5uO0b0VZTEfJVGA=="))
                                {
                                    d.Code = reader.GetAttribute(AlvoRioQD.encrypttag("4AdOgmZ7XqlQspVrouTkPw=="));
                                    d.Name = reader.GetAttribute(AlvoRioQD.encrypttag("1hhML2ku2zW0ISqH+yHfRg=="));
                                    d.Title = reader.GetAttribute(AlvoRioQD.encrypttag("affDTCOFanYUNvPDEq/EiQ=="));
                                }
                                else if (prop == AlvoRioQD.encrypttag("BKGwWqF/mN7cFstQuJbGsA=="))
                                {
                                    d.Kind = reader.GetAttribute(AlvoRioQD.encrypttag("ddE9JE0TBOiVjYuEQpIwyQ=="));
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                return d;
            }

        private class ManagerCodeInfo
        {
            public string Code;
            public string Kind;
            public string Name;
            public string Title;
        }
    }
}
