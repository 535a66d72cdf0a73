/*
 * Converts XML to PDF by calling a method on s through reflection against o. It prefers an
 * eight-string overload that appends a fixed looked-up last argument, and otherwise falls back to
 * a lookup by name alone with five arguments.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace JiaShanPdfExport
{
    [AreaIdent("208", "", "DQJiaShan", "2", "", "")]
    internal class JiaShanPdfConverter : QingBiaoCore.ImportCheckBase
    {
        public override void ConvertXML2PDF(object o, Type s, string ag, string ah, string ai, string aj, string ak, string al, string am, string[] an = null)
        {
            MethodInfo method = s.GetMethod(StringLookup.StringTable.GetString(8128), new Type[]
			{
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string),
				typeof(string)
			});
            if (method != null)
            {
                method.Invoke(o, new object[]
				{
					StringLookup.StringTable.GetString(8156),
					ag,
					ah,
					ai,
					aj,
					ak,
					al,
					StringLookup.StringTable.GetString(9578)
				});
                return;
            }
            // The name-only lookup throws AmbiguousMatchException when s has several overloads of
            // that name, and returns null when it has none.
            method = s.GetMethod(StringLookup.StringTable.GetString(8128));
            method.Invoke(o, new object[]
			{
				StringLookup.StringTable.GetString(8156),
				ag,
				ah,
				ai,
				aj
			});
        }
    }
}
