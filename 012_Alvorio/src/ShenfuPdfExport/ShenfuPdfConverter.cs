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
        /// Ignores the caller's QDMethod and replaces it with a fixed looked-up value before either
        /// path runs, so the base conversion and the reflected call both get that value.
        /// </summary>
        public override void ConvertXML2PDF(object obj, Type type, string TBInfoXml, string QDDataXml, string QDStandard, string QDKey, string ExpandNode, string FieldStep, string QDMethod, string[] DZQDXmlFild = null)
        {
            QDMethod = StringLookup.StringTable.GetString(16124);
            // With no DZQDXmlFild array the base conversion handles everything; DZQDXmlFild[0] is
            // read further down only when DZQDXmlFild is present.
            if (DZQDXmlFild == null)
            {
                base.ConvertXML2PDF(obj, type, TBInfoXml, QDDataXml, QDStandard, QDKey, ExpandNode, FieldStep, QDMethod, null);
                return;
            }
            MethodInfo method = type.GetMethod(StringLookup.StringTable.GetString(8128), new Type[]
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
            // Tries the ten-string overload first, which also passes QDMethod and DZQDXmlFild[0]. If
            // it is not found, the code falls back to the name-only lookup with five arguments.
            if (method != null)
            {
                method.Invoke(obj, new object[]
                {
                    StringLookup.StringTable.GetString(8156),
                    TBInfoXml,
                    QDDataXml,
                    QDStandard,
                    QDKey,
                    ExpandNode,
                    FieldStep,
                    QDMethod,
                    DZQDXmlFild[0],
                    ""
                });
                return;
            }
            // The name-only lookup throws AmbiguousMatchException if type has several overloads of
            // that name. It returns null if there are none, and Invoke then throws
            // NullReferenceException.
            method = type.GetMethod(StringLookup.StringTable.GetString(8128));
            method.Invoke(obj, new object[]
            {
                StringLookup.StringTable.GetString(8156),
                TBInfoXml,
                QDDataXml,
                QDStandard,
                QDKey
            });
        }
    }
}
