/*
 * Overrides the base XML-to-PDF conversion: it replaces am with a string from the lookup table,
 * defers to the base method when an is null, and otherwise finds a method on type s by reflection
 * and invokes it on o.
 */
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Reflection;

namespace PdfExport
{
	[AreaIdent("243", "采购单位招标申请书页面", "DQSHENFU", "1", "", "")]
	internal class XmlPdfConverter : QingBiaoCore.ImportCheckBase
	{
		public XmlPdfConverter()
		{
			BaseInit.StubHelper.Initialize();
		}

		public override void ConvertXML2PDF(object o, Type s, string ag, string ah, string ai, string aj, string ak, string al, string am, string[] an = null)
		{
			// Whatever am the caller passes is discarded, so every path below receives the table
			// value instead.
			am = StringLookup.StringTable.GetString(16124);
			if (an == null)
			{
				base.ConvertXML2PDF(o, s, ag, ah, ai, aj, ak, al, am);
				return;
			}
			// Only an[0] is forwarded, so a non-null an must hold at least one element.
			MethodInfo method = s.GetMethod(StringLookup.StringTable.GetString(8128), new Type[10]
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
			if (method != null)
			{
				method.Invoke(o, new object[10]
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
			}
			else
			{
				// When no ten-string overload exists, the method is looked up by name alone and
				// called with five arguments.
				method = s.GetMethod(StringLookup.StringTable.GetString(8128));
				method.Invoke(o, new object[5]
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
}
