/*
 * Runs the shared XSD file check and joins its messages with line breaks. When a method is found
 * for xsdName, each message is first rewritten by that method. The check's error log is placed
 * before the messages only when there are any, so an empty string means no messages.
 */
using AlvorioXSDCheck;
using Alvorio.ZTB.QingBiao.Common;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace XsdValidation
{
	[AreaIdent("397", "", "DQDF", "", "", "")]
	internal class XsdCheckHandler : QingBiaoCore.ImportCheckBase
	{
		public override string CheckQDXML(string xsdName, string filePath, string xmlPath, string biaoDuanCode, string biaoDuanType, string qdFile)
		{
			if (!string.IsNullOrEmpty(context.BiaoDuanTypeReset))
			{
				// BiaoDuanTypeReset holds code:type. For example, A1:2 with biaoDuanCode A1 sets
				// the type to 2, while any other code keeps the type that was passed in.
				string[] array = context.BiaoDuanTypeReset.Split(':');
				if (array[0] == biaoDuanCode)
				{
					biaoDuanType = array[1];
				}
			}
			List<string> list = new FileXSDCheck().CheckXSDFile(filePath, xmlPath, biaoDuanCode, biaoDuanType, "2.15.0_common", qdFile, "", "", "", out string errorLog);
			MethodInfo methodInfo = FindQDMethod(xsdName);
			string text = "";
			foreach (string item in list)
			{
				string value = item;
				if (methodInfo != null)
				{
					// The found method is called as a static method with the prefix TB01- and the
					// message, and its result replaces that message.
					value = methodInfo.Invoke(null, new object[2]
					{
						"TB01-",
						value
					}).ToString();
				}
				text = text + value + "\r\n";
			}
			if (text != "")
			{
				text = errorLog + "\r\n" + text;
			}
			return text;
		}
	}
}
