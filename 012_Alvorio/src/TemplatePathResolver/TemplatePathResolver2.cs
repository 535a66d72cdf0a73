/*
 * GetOrgEconTBFile passes o and the template temp path, by ref, to Zip.YznkDecode and returns
 * whatever str holds afterwards. GetOrgEconXml returns its input unchanged.
 */
using Alvorio.ZTB.QingBiao;
using QingBiaoCore;

namespace TemplatePathResolver
{
	[global::Alvorio.ZTB.QingBiao.Common.AreaIdent("297", "", "", "", "", "")]
	internal class TemplatePathResolver2 : ImportCheckBase
	{
		public override string GetOrgEconTBFile(string o)
		{
			string str = AlvoRioQD.context.TemplateTmpPath;
			global::Alvorio.ZTB.QingBiao.Common.Zip.YznkDecode(o, ref str);
			return str;
		}

		public override string GetOrgEconXml(string o)
		{
			return o;
		}
	}
}
