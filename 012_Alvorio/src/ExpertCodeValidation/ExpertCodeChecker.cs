/*
 * Checks an imported file by reading attribute values from it, passing one of them through the
 * native StringSet export, and testing the text that comes back. ReadBidInfo gathers the values,
 * and QDImportCheck builds messages in a StringBuilder, where an empty string means the file
 * passed. The Kind check and the chain of checks on the native result are independent, so up to
 * two messages can be returned together.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Runtime.InteropServices;
using log4net;
using ExpertCodeValidation;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Common = Alvorio.ZTB.QingBiao.Common;
using QingBiaoPlugin;
using Newtonsoft.Json;

namespace ExpertCodeValidation
{
    [AreaIdent("561", "", "", "", "", "")]
    class ExpertCodeChecker : QingBiaoQDHandler
    {
        /// <summary>
        /// The native result must contain at least one entry as a substring, here "15010204".
        /// </summary>
        static readonly string[] AreaCodes = { "15010204" };

        [DllImport("StringCal.Dll", CallingConvention = CallingConvention.StdCall)]
        public static extern IntPtr StringSet(string v1);

        public override string QDImportCheck(string filename, string GetInputInfoJson = "")
        {
            ExpertCodeInfo info = ReadBidInfo(filename);
            // Marshal.PtrToStringAnsi yields null for a null pointer, and the IsNullOrEmpty tests
            // below treat that as a failure.
            string result = Marshal.PtrToStringAnsi(StringSet(info.Code));

            StringBuilder sb = new StringBuilder();
            // This is also true when Kind is null, so a file lacking that element or attribute
            // gets this message.
            if (info.Kind != AlvoRioQD.encrypttag("N1NYVh+6ZVhTEnsfeS99GA=="))
            {
                string pstrPath = AlvoRioQD.encrypttag("hirWzFh98y4z4tvsvUxVXg==");
                if (info.Kind == AlvoRioQD.encrypttag("rwwkUm/uPPERVLea+swo6g=="))
                {
                    pstrPath = AlvoRioQD.encrypttag("YFWlLj4ssm1Hq8W8wOp2Ng==");
                }
                sb.Append(AlvoRioQD.encrypttag("8lrEagAdnj8ZUViFDdzSdw==") + pstrPath + AlvoRioQD.encrypttag("U6xrNbmc5CggkLOyM163gg=="));
            }
            // Only the first failing branch appends a message, and each later test runs only once
            // the earlier ones pass.
            if (string.IsNullOrEmpty(result) || !AreaCodes.Any(result.Contains))
            {
                Common.Golobal.Log.Error(AlvoRioQD.encrypttag("7vSG5YscLZli8Ka8pmFkFw==") + result);
                sb.Append(AlvoRioQD.encrypttag("LR8GpV1mORoZIdrmRy1vGuXuBgI9J4n0"));
            }
            else if (string.IsNullOrEmpty(result) || !result.Contains(AlvoRioQD.encrypttag("fZCjm0THLbZTuIoVX2DIzg==")))
            {
                Common.Golobal.Log.Error(AlvoRioQD.encrypttag("DYZoFmTb1CgByhXUsxS5ettADbPGhBE0") + result);
                sb.Append("不是完整的清单文件！错误码：9999");
            }
            else if (string.IsNullOrEmpty(result) || info.Title == null || info.Name == null || !result.Contains(info.Title) || !result.Contains(info.Name))
            {
                // Title and Name must both be present, and each must occur inside the native
                // result.
                Common.Golobal.Log.Error(AlvoRioQD.encrypttag("tNyUFEKKcrEx7PesLaVXAg==") + result);
                sb.Append("不是完整的清单文件！错误码：9999");
            }

            return sb.ToString();
            
        }
        /// <summary>
        /// Stops as soon as Code and Kind are both non-null. An element without the attribute
        /// leaves the field null and scanning goes on, and a later matching element overwrites
        /// Code, Name and Title together. Exceptions raised while reading are swallowed and the
        /// values found so far are returned.
        /// </summary>
        ExpertCodeInfo ReadBidInfo(string filename)
            {
                ExpertCodeInfo d = new ExpertCodeInfo();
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

        private class ExpertCodeInfo
        {
            public string Code;
            public string Kind;
            public string Name;
            public string Title;
        }
    }
}
