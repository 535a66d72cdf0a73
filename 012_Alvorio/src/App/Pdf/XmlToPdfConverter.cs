/*
 * Overrides the base XML-to-PDF conversion in three steps: it replaces the template path with a
 * table string, defers to the base method when jjcolorConfig is null, and otherwise calls a
 * converter method by reflection, trying a ten-string overload first and then a five-argument
 * call.
 */
using System;
using System.Reflection;
using System.Text;
using Alvorio.ZTB.QingBiao.Common;

namespace App.Pdf
{
[AreaIdent("145", "", "DQSHENFU","1","","")]
internal class XmlToPdfConverter : QingBiaoCore.ImportCheckBase
{
    public override void ConvertXML2PDF(object converter ,System.Type converterType ,string sourcePath ,string outputPath ,string title ,string header ,string footer ,string extra ,string templatePath , string[] jjcolorConfig = null )
    {

        // The caller's templatePath is discarded, so every path below uses this value.
        templatePath = StringLookup.StringTable.GetString(16124);

        if (jjcolorConfig == null)
        {
            base.ConvertXML2PDF(converter ,converterType ,sourcePath , outputPath ,title, header , footer, extra, templatePath, null);
            return;
        }
        // GetMethod returns null when no overload takes exactly these ten strings.
        MethodInfo convertMethod = converterType.GetMethod(StringLookup.StringTable.GetString(8128), new Type[] { typeof(System.String), typeof(System.String)
                                                                                                              , typeof(System.String), typeof(System.String)
                                                                                                              , typeof(System.String), typeof(System.String)

                                                                                                              , typeof(System.String), typeof(System.String)
                                                                                                              , typeof(System.String), typeof(System.String) });

        if (convertMethod != null)
        {
            // Only jjcolorConfig[0] is passed, so an empty array throws here.
            convertMethod.Invoke(converter, new object[] {  StringLookup.StringTable.GetString(8156), sourcePath, outputPath, title, header, footer, extra, templatePath,jjcolorConfig[0],"" });
        }
        else
        {
            // This name-only lookup throws if several overloads share the name.
            convertMethod = converterType.GetMethod(StringLookup.StringTable.GetString(8128));
            // Invoke throws unless the method found takes exactly five parameters.
            convertMethod.Invoke(converter, new object[] {  StringLookup.StringTable.GetString(8156), sourcePath, outputPath, title, header });

        }
    }
}
}
