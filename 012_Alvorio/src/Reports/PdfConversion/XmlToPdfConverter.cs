/*
 * Routes a conversion request for the area given in the attribute, always replacing the caller's
 * option with a fixed looked-up string. Without extra arguments it defers to the base handler;
 * otherwise it calls a method on the target by reflection.
 */
namespace Reports.PdfConversion
{
    using System;
    using System.Reflection;

    using QingBiaoPlugin;

    using Alvorio.ZTB.QingBiao.Common;

    using StringResources;

    using Core;
    [AreaIdent("145", "", "DQSHENFU", "1", "", "")]
    internal class XmlToPdfConverter : QingBiaoQDHandler
    {
        public override void ConvertXML2PDF(object target, Type targetType, string arg1, string arg2, string arg3, string arg4, string arg5, string arg6, string option, string[] extraArgs = null)
        {
            option = StringLookup.KN8oGWVaMC(16158);
            if (extraArgs == null)
            {
                base.ConvertXML2PDF(target, targetType, arg1, arg2, arg3, arg4, arg5, arg6, option, null);
                return;
            }
            // This tries an overload taking ten strings, which forwards only extraArgs[0], so
            // extraArgs needs at least one element.
            MethodInfo method = targetType.GetMethod(StringLookup.KN8oGWVaMC(8128), new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
            if (method != null)
            {
                method.Invoke(target, new object[] { StringLookup.KN8oGWVaMC(8156), arg1, arg2, arg3, arg4, arg5, arg6, option, extraArgs[0], "" });
            }
            else
            {
                // If no ten-string overload exists, the method is looked up by name alone and
                // called with five arguments, so option and extraArgs are not passed.
                method = targetType.GetMethod(StringLookup.KN8oGWVaMC(8128));
                method.Invoke(target, new object[] { StringLookup.KN8oGWVaMC(8156), arg1, arg2, arg3, arg4 });
            }
        }
        public XmlToPdfConverter()
        {
            Bootstrap.Initialize();
        }
    }
}
