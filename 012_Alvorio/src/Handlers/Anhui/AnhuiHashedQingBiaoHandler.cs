/*
 * Verifies that an imported XML file has not been altered, and routes PDF conversion and XSD
 * checks by type. QDImportCheck reads a salt, a tenderer name and a stored hash from element val
 * attributes. It rehashes the name and salt, then returns an empty string on a match or a message
 * otherwise. ConvertXML2PDF and CheckQDXML branch on the same three PPMQD type strings, build a
 * schema folder from the context and AlvoRioQD.infor, and log and throw any error the proxy
 * reports.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Alvorio.ZTB.QingBiao.Common;
using System.Xml;
using System.Windows.Forms;
using Alvorio.ZTB.QingBiao;
using AlvorioXSDCheck;
using System.Web.Security;
using System.IO;
using System.Reflection;

namespace Handlers.Anhui
{
	[AreaIdent("0", "DQAnHui", "", "2", "", "")]
	class AnhuiHashedQingBiaoHandler : QingBiaoCore.ImportCheckBase
	{

		#region 清标单表函数重载



		/// <summary>
		/// 判断是否是合法的清单文件
		/// </summary>
		public override string QDImportCheck(string path, string type = "")
		{
			path = ComFunction.GetEconTBFile((TBContext.EconType)(Convert.ToInt32(context.QDType)), path, TBContext.Econ.TB);

			string result = "";//返回信息
			string strSalt = "";//盐字段
			string strUserName = "";//用户名字段
			string strPassword = "";//密码字段
			try
			{
				XmlReader reader = XmlReader.Create(path);
				// Element names are lowercased, so matching ignores case. A later element of the
				// same name overwrites an earlier one, and a missing one leaves its field empty.
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.Element)
					{
						switch (reader.Name.ToLower())
						{
							case "salt":
								if (reader["val"] != null)
								{
									strSalt = reader["val"].ToString();
								}
								break;
							case "tenderername":
								if (reader["val"] != null)
								{
									strUserName = reader["val"].ToString();
								}
								break;
							case "originalpassword":
								if (reader["val"] != null)
								{
									strPassword = reader["val"].ToString();
								}
								break;
							default:
								break;
						}
					}
				}
				reader.Close();
				//拼接对比数据
				string strconpare = FormsAuthentication.HashPasswordForStoringInConfigFile(ToBigEndianHex(strUserName) + ":" + strSalt, "MD5");
				// The expected value is the uppercase MD5 hex of the name's hex form, a colon and
				// the salt, and Equals is case-sensitive. Example: name "A" with salt "s" hashes
				// the text "0041:s".
				if (!strPassword.Equals(strconpare))
				{
					result = "您导出的压缩包有误，请勿修改压缩包！";
				}

			}
			catch
			{
				// A missing file or malformed XML returns the Err1 text filled with the path
				// instead of throwing.
				result = string.Format(ComFunction.GetConstValue("Err1"), path);
				return result;
			}



			return result;
		}
		/// <summary>
		/// Writes each UTF-16 code unit as four uppercase hex digits, high byte first, since
		/// Encoding.Unicode is little-endian. Example: "A" gives bytes 41 00 and becomes "0041";
		/// empty text gives an empty string.
		/// </summary>
		private string ToBigEndianHex(string text)
		{
			byte[] b = System.Text.Encoding.Unicode.GetBytes(text);
			StringBuilder tmpstr = new StringBuilder();
			for (int i = 0; i < b.Length; i += 2)
			{
				tmpstr.AppendFormat(@"{0}{1}", b[i + 1].ToString("X").PadLeft(2, '0'), b[i].ToString("X").PadLeft(2, '0'));
			}

			return tmpstr.ToString();
		}
		#endregion

		#region 清标错误信息(转清标pdf)函数重载
		public override void ConvertXML2PDF(object oResource, Type typeResource, string FilePath, string BidderIdent, string AreaIdent, string TenderIdent, string BiaoDuanIdent, string ppmpath, string ReckonType, string[] position = null)
		{
			// Calls the nine-string overload with a null first argument and an empty last one; if
			// that overload is absent, nothing is converted.
			if (ReckonType == "PPMSplitSingle")
			{
				System.Reflection.MethodInfo mi = typeResource.GetMethod("ConvertXML2PDF", new Type[] { typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string) });
				if (mi != null)
				{
					mi.Invoke(oResource, new object[] { null, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, ReckonType, "" });
				}
			}
			else if (ReckonType == "PPMQDSplitSingle" || ReckonType == "PPMQDSplit" || ReckonType == "PPMQDSplitExport")
			{
				QingBiaoInfo qb = new ZtbQingBiaoProxy().ConvertQDPDF(@Application.StartupPath + "\\" + context.Area + "\\" + context.XSDCheckArea + "\\" + AlvoRioQD.infor.XMType + "\\" + AlvoRioQD.infor.BiaoDuanType, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, context.XSDCheckArea, null, "", "", 12000);
				if (!String.IsNullOrEmpty(qb.ErrorInfo))
				{
					Golobal.Log.Error(qb.ErrorInfo);
					throw new Exception(qb.ErrorInfo);
				}
				return;
			}
			base.ConvertXML2PDF(oResource, typeResource, FilePath, BidderIdent, AreaIdent, TenderIdent, BiaoDuanIdent, ppmpath, ReckonType, null);

		}
		#endregion
		public override string CheckQDXML(string XsdType, string FilePath, string XMTypeIdent, string BiaoDuanIdent, string Version, string strArea)
		{
			if (!String.IsNullOrEmpty(context.QDHandAreaPath))
			{
				// The DNSOriginalName entry picks the node for CheckQDXSD, and "seal" is used when
				// it is empty. A hand-set folder in the context takes precedence over the
				// startup-path folder.
				context.CustomNode = GetNodeByQDHashTable("DNSOriginalName");

				ZtbQingBiaoProxy tbqdProxyObj = new ZtbQingBiaoProxy();
				QingBiaoInfo qdinfo;
				if (String.IsNullOrEmpty(context.CustomNode))
				{
					qdinfo = tbqdProxyObj.CheckQDXSD(context.QDHandAreaPath, FilePath, "seal");
				}
				else
				{
					qdinfo = tbqdProxyObj.CheckQDXSD(context.QDHandAreaPath, FilePath, context.CustomNode);
				}


				if (!String.IsNullOrEmpty(qdinfo.ErrorInfo))
				{
					Golobal.Log.Error(qdinfo.ErrorInfo);
					throw new Exception(qdinfo.ErrorInfo);
				}
				return qdinfo.Message;
			}
			else//默认文件路径
			{
				if (XsdType == "PPMQDSplitSingle" || XsdType == "PPMQDSplit" || XsdType == "PPMQDSplitExport")
				{
					string Path = Application.StartupPath + "\\" + context.Area + "\\" + context.XSDCheckArea + "\\" + AlvoRioQD.infor.XMType + "\\" + AlvoRioQD.infor.BiaoDuanType;

				
					context.CustomNode = GetNodeByQDHashTable("DNSOriginalName");

					ZtbQingBiaoProxy tbqdProxyObj = new ZtbQingBiaoProxy();
					QingBiaoInfo qdinfo;
					if (String.IsNullOrEmpty(context.CustomNode))
					{
						qdinfo = tbqdProxyObj.CheckQDXSD(Path, FilePath, "seal");
					}
					else
					{
						qdinfo = tbqdProxyObj.CheckQDXSD(Path, FilePath, context.CustomNode);
					}

					if (!String.IsNullOrEmpty(qdinfo.ErrorInfo))
					{
						Golobal.Log.Error(qdinfo.ErrorInfo);
						throw new Exception(qdinfo.ErrorInfo);
					}
					return qdinfo.Message;
				}
				else
				{
					// BiaoDuanTypeReset holds "version:area". For example, "V1:XX" with Version
					// "V1" checks against area "XX".
					if (!String.IsNullOrEmpty(context.BiaoDuanTypeReset))
					{
						string[] a = context.BiaoDuanTypeReset.Split(':');
						if (a[0] == Version)
						{
							strArea = a[1];
						}
					}
					List<string> lsterrrs = new FileXSDCheck().CheckXSDFile(FilePath, XMTypeIdent, Version, strArea, "", BiaoDuanIdent, "", "", "", out string ErrorMsg);
					System.Reflection.MethodInfo mi;
					String templ = "";
					#region 血条指令
					// FindQDMethod may supply a static method that rewrites each message; without
					// it, messages are kept as they are.
					mi = FindQDMethod(XsdType);
					foreach (var item in lsterrrs)
					{
						string info = item;
						if (mi != null)
						{
							info = mi.Invoke(null, new object[] { null, info }).ToString();
						}

						// Errors "e1" and "e2" give "e1;e2;", which is then prefixed by ErrorMsg
						// and a fixed label. No errors return an empty string.
						templ += info + ";";
					}

					if (templ != "")
					{
						templ = ErrorMsg + ",其中清单中的格式错误有：" + templ;
					}
					#endregion

					return templ;
				}
			}


		}
	}
}
