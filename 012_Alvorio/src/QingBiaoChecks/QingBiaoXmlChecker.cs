/*
 * Checks bill-of-quantities XML files before import, converts them to PDF and validates them
 * against XSD schemas, all through the shared context object. QDImportCheck streams the file's
 * elements to collect an error marker, an authorization code attribute and a flag element. When
 * the flag is present, it decodes that code through the native StringSet call and looks for any
 * code listed for the project's area in an embedded XML resource. ConvertXML2PDF and CheckQDXML
 * build the same schema path from the startup folder, context areas, project type and section
 * type, then pass it to the proxy. Both methods log and throw when the proxy's result reports an
 * error.
 */
namespace QingBiaoChecks {
[Alvorio.ZTB.QingBiao.Common.AreaIdent("173", "", "", "1", "", "")]
internal class QingBiaoXmlChecker :
QingBiaoCore.ImportCheckBase {
/// <summary>
/// Returns a pointer to an ANSI string, which the import check reads with PtrToStringAnsi.
/// </summary>
[System.Runtime.InteropServices.DllImport("StringCal.Dll", EntryPoint="StringSet")]
public static extern nint StringSet(string p0);

public override string QDImportCheck(string o,string s="")
{
// When the software info matches this table entry, the import passes with no file checks at all.
if (Alvorio.ZTB.QingBiao.AlvoRioQD.context.SoftDQInfo.Equals(StringLookup.StringTable.k9XH1AqvL6(17178)))
{
return "";
}
string errorMessage="";
string authCode="";
bool hasAuthNode=false;
// The reader opens the path returned here, not the path the caller passed in.
o=Alvorio.ZTB.QingBiao.Common.ComFunction.GetEconTBFile((Alvorio.ZTB.QingBiao.Common.TBContext.EconType)System.Convert.ToInt32(context.QDType),o,
Alvorio.ZTB.QingBiao.Common.TBContext.Econ.TB);
System.Xml.XmlReader reader;
try
{
reader=System.Xml.XmlReader.Create(o);
// Every element is visited in document order, so a later matching element overwrites an earlier
// error message or authorization code.
while (reader.Read())
{
if(reader.NodeType == System.Xml.XmlNodeType.Element)
{
string nodeName=reader.Name;
if (nodeName==StringLookup.StringTable.k9XH1AqvL6(6736))
{
errorMessage=StringLookup.StringTable.k9XH1AqvL6(6774);
}
else if (nodeName==StringLookup.StringTable.k9XH1AqvL6(16228))
{
// If the attribute is absent, authCode keeps its earlier value, which is empty by default.
if (reader[StringLookup.StringTable.k9XH1AqvL6(6810)]!=null)
{
authCode=reader[StringLookup.StringTable.k9XH1AqvL6(6810)].ToString();
}
}
else if (nodeName==StringLookup.StringTable.k9XH1AqvL6(16244))
{
hasAuthNode=true;
}
}
}
reader.Close();
// An error element takes precedence, so the authorization check is skipped.
if (!string.IsNullOrEmpty(errorMessage))
{
return errorMessage;
}
if (hasAuthNode)
{
string decoded=System.Runtime.InteropServices.Marshal.PtrToStringAnsi(StringSet(authCode));
bool authorized=false;
System.Xml.XmlDocument doc=new System.Xml.XmlDocument();
doc.LoadXml(Alvorio.ZTB.QingBiao.Properties.Resources.开放接口授权码);
// The XPath is built around the project's area name; if it matches nothing, areaNode is null and
// the loop throws into the catch below.
System.Xml.XmlNode areaNode=doc.SelectSingleNode(StringLookup.StringTable.k9XH1AqvL6(13764)+Alvorio.ZTB.QingBiao.AlvoRioQD.GetProjectInfor().AreaName +
StringLookup.StringTable.k9XH1AqvL6(13826));
string codes="";
// Each child adds its attribute value plus a separator, giving for example "A,B,". The trailing
// commas are then trimmed so that the split yields "A" and "B".
foreach(System.Xml.XmlNode child in areaNode.ChildNodes){
codes=codes+child.Attributes[StringLookup.StringTable.k9XH1AqvL6(13940)].Value+StringLookup.StringTable.k9XH1AqvL6(6354);
}
if (codes.EndsWith(StringLookup.StringTable.k9XH1AqvL6(6354)))
{
codes=codes.TrimEnd(new char[] {','});
}
foreach(string code in codes.Split(new char[]{','})){
// This is a substring test, so a code counts if it appears anywhere in the decoded text.
if(decoded.Contains(code)){
authorized=true; 
}
}
if(!authorized){
errorMessage=StringLookup.StringTable.k9XH1AqvL6(7102); 
Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(StringLookup.StringTable.k9XH1AqvL6(7160));
}
}
}
catch 
{
return StringLookup.StringTable.k9XH1AqvL6(6162);
}
return errorMessage;
}

public override void ConvertXML2PDF(object obj,System.Type type,string TBInfoXml,string QDDataXml,string QDStandard,string QDKey,string ExpandNode,string FieldStep,string QDMethod,string[] DZQDXmlFild=null)
{
// Only these three method values go through the proxy; any other value falls through to the base
// call.
if (QDMethod==StringLookup.StringTable.k9XH1AqvL6(11538)|| 
QDMethod==StringLookup.StringTable.k9XH1AqvL6(11558) || 
QDMethod==StringLookup.StringTable.k9XH1AqvL6(11574) )
{
Alvorio.ZTB.QingBiao.Common.QingBiaoInfo result=new Alvorio.ZTB.QingBiao.Common.ZtbQingBiaoProxy().ConvertQDPDF(System.Windows.Forms.Application.StartupPath+
StringLookup.StringTable.k9XH1AqvL6(6312)+context.Area+StringLookup.StringTable.k9XH1AqvL6(11604)+context.XSDCheckArea+
StringLookup.StringTable.k9XH1AqvL6(11638)+Alvorio.ZTB.QingBiao.AlvoRioQD.infor.XMType+
StringLookup.StringTable.k9XH1AqvL6(11638)+Alvorio.ZTB.QingBiao.AlvoRioQD.infor.BiaoDuanType,
TBInfoXml,QDDataXml,QDStandard,QDKey,ExpandNode,FieldStep,context.XSDCheckArea,StringLookup.StringTable.k9XH1AqvL6(8156),
"","",12000);

if(!string.IsNullOrEmpty(result.ErrorInfo)){
Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(result.ErrorInfo);
throw  new System.Exception(result.ErrorInfo);
}
return ;
}
// The base call always receives the first method value and a null field list, whatever the caller
// passed.
base.ConvertXML2PDF(obj,type,TBInfoXml,QDDataXml,QDStandard,QDKey,ExpandNode,FieldStep,StringLookup.StringTable.k9XH1AqvL6(11538),null);
}

public override string CheckQDXML(string vSelectQD,string strQDFile,string strTBFileName,string strHavaVersion,string BiaoDuanType,string version)
{
// A configured hand-area schema path overrides all other checks and is used as the schema.
if(!string.IsNullOrEmpty(context.QDHandAreaPath)){
// The node name is stored on the shared context; when it is empty, a default node name from the
// table is used.
context.CustomNode=GetNodeByQDHashTable(StringLookup.StringTable.k9XH1AqvL6(6250));
Alvorio.ZTB.QingBiao.Common.ZtbQingBiaoProxy handProxy=new Alvorio.ZTB.QingBiao.Common.ZtbQingBiaoProxy();
Alvorio.ZTB.QingBiao.Common.QingBiaoInfo handResult;
if(string.IsNullOrEmpty(context.CustomNode)){
handResult=handProxy.CheckQDXSD(context.QDHandAreaPath,strQDFile,StringLookup.StringTable.k9XH1AqvL6(6292));
}else{
handResult=handProxy.CheckQDXSD(context.QDHandAreaPath,strQDFile,context.CustomNode);
}
if(!string.IsNullOrEmpty(handResult.ErrorInfo)){
Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(handResult.ErrorInfo);
throw  new System.Exception(handResult.ErrorInfo);
}
return handResult.Message;
}
if (vSelectQD==StringLookup.StringTable.k9XH1AqvL6(11538))
{
string xsdPath=System.Windows.Forms.Application.StartupPath+
StringLookup.StringTable.k9XH1AqvL6(6312)+context.Area+StringLookup.StringTable.k9XH1AqvL6(11604)+
context.XSDCheckArea+
StringLookup.StringTable.k9XH1AqvL6(11638)+Alvorio.ZTB.QingBiao.AlvoRioQD.infor.XMType+
StringLookup.StringTable.k9XH1AqvL6(11638)+Alvorio.ZTB.QingBiao.AlvoRioQD.infor.BiaoDuanType;
context.CustomNode=GetNodeByQDHashTable(StringLookup.StringTable.k9XH1AqvL6(6250));
Alvorio.ZTB.QingBiao.Common.ZtbQingBiaoProxy proxy=new Alvorio.ZTB.QingBiao.Common.ZtbQingBiaoProxy();
Alvorio.ZTB.QingBiao.Common.QingBiaoInfo result;
if(string.IsNullOrEmpty(context.CustomNode)){
result=proxy.CheckQDXSD(xsdPath,strQDFile,StringLookup.StringTable.k9XH1AqvL6(6292));
}else{
result=proxy.CheckQDXSD(xsdPath,strQDFile,context.CustomNode);
}
if(!string.IsNullOrEmpty(result.ErrorInfo)){
Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(result.ErrorInfo);
throw  new System.Exception(result.ErrorInfo);
}
return result.Message;
}
string header;
// The checker fills header through the out parameter.
System.Collections.Generic.List<string> errors=new AlvorioXSDCheck.FileXSDCheck().CheckXSDFile(strQDFile,strTBFileName,strHavaVersion,BiaoDuanType,StringLookup.StringTable.k9XH1AqvL6(11644),version,"",
"","",out header);
// The translator may be null; when it is found, it is invoked as a static method with two
// arguments to rewrite each error line.
System.Reflection.MethodInfo translator=FindQDMethod(vSelectQD);
string message="";
foreach(string error in errors){
string line=error;
if(translator!=null){
line=translator.Invoke(null,new object[]{StringLookup.StringTable.k9XH1AqvL6(8156),line}).ToString();
}
message = message+line + StringLookup.StringTable.k9XH1AqvL6(11652);
}
// The header is prepended only when there is at least one error, so an empty list returns an empty
// string.
if(message!=""){
message =header+ StringLookup.StringTable.k9XH1AqvL6(11660)+message;
}
return message;
}
}
}
