using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Reflection;
using System.Windows.Forms;

namespace ShenfuPdfExport
{
    [AreaIdent("210", "", "DQSHENFU", "3", "", "")]
    internal class ShenfuPdfConverter : QingBiaoCore.ImportCheckBase
    {
        /// <summary>
        /// Ignores the caller's am and replaces it with a fixed looked-up value before either path
        /// runs, so the base conversion and the reflected call both get that value.
        /// </summary>
        public override void ConvertXML2PDF(object o, Type s, string ag, string ah, string ai, string aj, string ak, string al, string am, string[] an = null)
        {
            am = StringLookup.StringTable.GetString(16124);
            // With no an array the base conversion handles everything; an[0] is read further down
            // only when an is present.
            if (an == null)
            {
                base.ConvertXML2PDF(o, s, ag, ah, ai, aj, ak, al, am, null);
                return;
            }
            MethodInfo method = s.GetMethod(StringLookup.StringTable.GetString(8128), new Type[]
            {
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string),
                typeof(string)
            });
            // Tries the ten-string overload first, which also passes am and an[0]. If it is not
            // found, the code falls back to the name-only lookup with five arguments.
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
                    am,
                    an[0],
                    ""
                });
                return;
            }
            // The name-only lookup throws AmbiguousMatchException if s has several overloads of
            // that name. It returns null if there are none, and Invoke then throws
            // NullReferenceException.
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
