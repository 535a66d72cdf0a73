/*
 * Examines an imported file by reading attribute values, sending one through the native StringSet
 * export and testing the string it returns. ReadBidInfo supplies the values, and QDImportCheck
 * collects messages in a StringBuilder, returning an empty string when every test passes. The Kind
 * message is appended regardless of the result checks, so the output can hold two messages.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using log4net;
using ProjectCodeValidation;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Common = Alvorio.ZTB.QingBiao.Common;
using QingBiaoPlugin;
using Newtonsoft.Json;

namespace ProjectCodeValidation
{
    [AreaIdent("565", "", "", "", "", "")]
    class ProjectCodeChecker : QingBiaoQDHandler
    {
        /// <summary>
        /// The native result passes the first test only if it contains one of these entries, here
        /// "37050102".
        /// </summary>
        static readonly string[] AreaCodes = { "37050102" };

        [DllImport("StringCal.Dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr StringSet(string v1);

        public override string QDImportCheck(string filename, string GetInputInfoJson = "")
        {
            ProjectCodeInfo info = ReadBidInfo(filename);
            // A null pointer from the native call gives a null string, and the IsNullOrEmpty tests
            // below reject it.
            string result = Marshal.PtrToStringAnsi(StringSet(info.Code));

            StringBuilder sb = new StringBuilder();
            // Kind being null, because its element or attribute is absent, also leads here.
            if (info.Kind != AlvoRioQD.encrypttag("N1NYVh+6ZVhTEnsfeS99GA=="))
            {
                string pstrPath = AlvoRioQD.encrypttag("hirWzFh98y4z4tvsvUxVXg==");
                if (info.Kind == AlvoRioQD.encrypttag("rwwkUm/uPPERVLea+swo6g=="))
                {
                    pstrPath = AlvoRioQD.encrypttag("YFWlLj4ssm1Hq8W8wOp2Ng==");
                }
                sb.Append(AlvoRioQD.encrypttag("8lrEagAdnj8ZUViFDdzSdw==") + pstrPath + AlvoRioQD.encrypttag("U6xrNbmc5CggkLOyM163gg=="));
            }
            // The checks are ordered, and only the first one that fails appends its message.
            if (string.IsNullOrEmpty(result) || !AreaCodes.Any(result.Contains))
            {
                Common.Golobal.Log.Error(AlvoRioQD.encrypttag("7vSG5YscLZli8Ka8pmFkFw==") + result);
                sb.Append(AlvoRioQD.encrypttag("LR8GpV1mORoZIdrmRy1vGuXuBgI9J4n0"));
            }
            else if (string.IsNullOrEmpty(result) || !result.Contains(AlvoRioQD.encrypttag("KTzCr81uoIXvnk8HSPvXKg==")))
            {
                Common.Golobal.Log.Error(AlvoRioQD.encrypttag("DYZoFmTb1CgByhXUsxS5ettADbPGhBE0") + result);
                sb.Append("不是完整的清单文件！错误码：9999");
            }
            else if (string.IsNullOrEmpty(result) || info.Title == null || info.Name == null || !result.Contains(info.Title) || !result.Contains(info.Name))
            {
                // Title or Name is missing from the file or does not occur within the native
                // result.
                Common.Golobal.Log.Error(AlvoRioQD.encrypttag("tNyUFEKKcrEx7PesLaVXAg==") + result);
                sb.Append("不是完整的清单文件！错误码：9999");
            }

            return sb.ToString();
            
        }
        /// <summary>
        /// Reads until Code and Kind are both non-null or the document ends. An absent attribute
        /// yields null and keeps the loop going, and a later element with the same name overwrites
        /// Code, Name and Title together. Exceptions during reading are caught and discarded, so
        /// whatever was read so far is returned.
        /// </summary>
        ProjectCodeInfo ReadBidInfo(string filename)
            {
                ProjectCodeInfo d = new ProjectCodeInfo();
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

        private class ProjectCodeInfo
        {
            public string Code;
            public string Kind;
            public string Name;
            public string Title;
        }
    }
}
