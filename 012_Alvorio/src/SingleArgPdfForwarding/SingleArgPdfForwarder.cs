/*
 * Forwards XML-to-PDF conversion by reflection. It prefers a ten-string QingdanConvert overload
 * that receives the first extra parameter and an empty tenth argument, and otherwise calls the
 * method found by name with five values.
 */
using System;
using System.Windows.Forms;

using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.Properties;
using System.Web;
using System.Xml.Schema;
using System.Reflection;
namespace SingleArgPdfForwarding
{
    [AreaIdent("410", "", "", "", "", "")]
    class SingleArgPdfForwarder : QingBiaoCore.ImportCheckBase//新一标书
    {
        public override void ConvertXML2PDF(object o, Type myType, string filePath, string AreaCode, string Version, string XMType, string BiaoDuanType, string Remark, string projLevel, string[] param = null)
        {
            MethodInfo mi = myType.GetMethod("QingdanConvert", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
            if (mi != null)
            {
                // A null or empty param array gives an empty string, so callers need not supply
                // extra parameters.
                string firstParam = (param != null && param.Length > 0) ? param[0] : "";
                mi.Invoke(o, new object[] { Application.StartupPath + AlvoRioQD.PathText + "XSD/", filePath, AreaCode, Version, XMType, BiaoDuanType, Remark, projLevel, firstParam, "" });
                return;
            }
            else
            {
                mi = myType.GetMethod("QingdanConvert");
                mi.Invoke(o, new object[] { Application.StartupPath + AlvoRioQD.PathText + "XSD/", filePath, AreaCode, Version, XMType });
            }
        }

    }
}
