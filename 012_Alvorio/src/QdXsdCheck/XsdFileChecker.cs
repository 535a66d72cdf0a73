/*
 * Checks an XML file against a schema by one of two routes, chosen by whether
 * context.QDHandAreaPath is set. With a path, it asks ZtbQingBiaoProxy to check the file and
 * throws when the proxy reports an error. Without one, FileXSDCheck returns a list of errors. A
 * method that FindQDMethod locates from xsdpath may rewrite each error before the errors are
 * joined.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using AlvorioXSDCheck;


namespace QdXsdCheck
{

	[AreaIdent("238", "DQanshan", "", "4", "", "")]
	class XsdFileChecker : QingBiaoCore.ImportCheckBase
	{
	    public override string CheckQDXML(string xsdpath, string xmlfilepath, string xsdcheckinfo, string qdno, string versiondic, string isdouble)
		{
            if (!string.IsNullOrEmpty(context.QDHandAreaPath))
            {
                // context.CustomNode is overwritten on every call in this branch, so later readers
                // of the context see this lookup's result, even an empty one.
                context.CustomNode = GetNodeByQDHashTable(StringLookup.StringTable.k9XH1AqvL6(6250));
                Alvorio.ZTB.QingBiao.Common.ZtbQingBiaoProxy cl = new Alvorio.ZTB.QingBiao.Common.ZtbQingBiaoProxy();
                Alvorio.ZTB.QingBiao.Common.QingBiaoInfo qingbaioinfo;
                if (string.IsNullOrEmpty(context.CustomNode))
                {
                    qingbaioinfo = cl.CheckQDXSD(context.QDHandAreaPath, xmlfilepath, StringLookup.StringTable.k9XH1AqvL6(6292));
                }
                else
                {
                    qingbaioinfo = cl.CheckQDXSD(context.QDHandAreaPath, xmlfilepath, context.CustomNode);
                }
                if (!string.IsNullOrEmpty(qingbaioinfo.ErrorInfo))
                {
                    Alvorio.ZTB.QingBiao.Common.Golobal.Log.Error(qingbaioinfo.ErrorInfo);
                    // The error is logged and then thrown, so the caller gets an exception instead
                    // of a message string.
                    throw new Exception(qingbaioinfo.ErrorInfo);
                }
                return qingbaioinfo.Message;
            }
            else
            {
                String checkpath;
                FileXSDCheck fileCheck = new FileXSDCheck();
                List<string> errList = fileCheck.CheckXSDFile(xmlfilepath, xsdcheckinfo, StringLookup.StringTable.k9XH1AqvL6(8122), versiondic, StringLookup.StringTable.k9XH1AqvL6(11644), isdouble, "", "", "", out checkpath);
                MethodInfo mf = FindQDMethod(xsdpath);  //调用方法
                string result = "";
                foreach (string err in errList)
                {
                    string msg = err;
                    if (mf != null)
                    {
                        // Invoke with a null target means the found method must be static; it gets
                        // a fixed first argument and the current message, and its result replaces
                        // the message.
                        msg = mf.Invoke(null, new Object[] { StringLookup.StringTable.k9XH1AqvL6(8156), msg }).ToString();     //处理代码
                    }
                    result += msg + StringLookup.StringTable.k9XH1AqvL6(11652);
                }
                // With no errors the result stays empty; otherwise the path that CheckXSDFile
                // reported is put in front.
                if (result != "")
                {
                    result = checkpath + StringLookup.StringTable.k9XH1AqvL6(11660) + result;
                }
                return result;
            }
		}
	}
}
