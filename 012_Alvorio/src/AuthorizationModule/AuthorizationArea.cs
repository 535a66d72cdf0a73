/*
 * Checks an imported package before bid evaluation and renders reports to PDF through reflection.
 * QDImportCheck first gets an XML file. For most areas it checks the zip header, unpacks into the
 * template temp folder and takes an XML file from there; for the 湛江 area it loads the given file
 * directly. It then applies an area rule. 湛江 needs a card number in the XML that matches the list
 * in an embedded resource. 珠海 needs the project code in the decrypted file at
 * context.ZBDecryptQDPath to equal the package's. ConvertXML2PDF picks a reflective overload when
 * parameters are given and otherwise defers to the base class.
 */
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using Alvorio.ZTB.QingBiao.Properties;
using Microsoft.Practices.EnterpriseLibrary.Data;
using Newtonsoft.Json.Linq;
using QingBiaoCore;
using System;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Web;
using System.Xml;

namespace AuthorizationModule
{
	[AreaIdent("122", "", "", "1", "", "")]
	internal class AuthorizationArea : ImportCheckBase
	{
		/// <summary>
		/// Zip helper built in the constructor and used only to unpack the package.
		/// </summary>
		private ZipFile zipUtil;
		/// <summary>
		/// The result is read back with Marshal.PtrToStringAnsi, so it must point to a
		/// null-terminated ANSI string.
		/// </summary>
		[DllImport("StringCal.Dll", EntryPoint = "StringSet")]
		public static extern IntPtr StringSet(string p0);

		/// <summary>
		///  检验清标包格式
		/// </summary>
		/// <param name="decDir">备用</param>
		public override string QDImportCheck(string zbFilePath, string decDir = "")
		{
			string strFilePath = AlvoRioQD.context.TemplatePath + @"\temp\";
			// The caller's decDir is always replaced; only the 珠海 branch uses it, as the file
			// holding the reference project code.
			decDir = context.ZBDecryptQDPath;
			DirectoryOpi.TruncateDirPath(strFilePath, false);
			//先解压文件
			if (AlvoRioQD.GetProjectInfor().AreaName != "湛江")
			{
				// Only the first two bytes are read, and the stream is closed before the zip
				// helper opens the same file.
				FileStream fs = File.OpenRead(zbFilePath);
				byte[] head = new byte[2];
				fs.Read(head, 0, 2);
				fs.Close();
				// Zip files begin with 'P' (80) and 'K' (75); anything else is rejected before
				// unpacking.
				if (head[0] != 80 || head[1] != 75)//标头不是zip格式
				{
					return "清标包格式错误！不是清标系统的合法格式！";
				}


				zipUtil.UnZipFile(zbFilePath, strFilePath, "");
				DirectoryInfo dir = new DirectoryInfo(strFilePath);
				// With several XML files the last one enumerated wins; with none, zbFilePath keeps
				// the zip path.
				foreach (FileInfo file in dir.GetFiles("*.xml"))
				{
					zbFilePath = file.FullName;
				}

			}
			XmlDocument xml = new XmlDocument();
			// A null resolver stops Load from fetching external DTDs or entities named in the
			// file.
			xml.XmlResolver = null;
			xml.Load(zbFilePath);
			var zbrAuthCode = "";
			try
			{
				//一控登录授权卡验证
				if (AlvoRioQD.GetProjectInfor().AreaName == "湛江")
				{
					// If the node or attribute is missing this throws, and the outer catch reports
					// it as a read failure.
					zbrAuthCode = xml.SelectSingleNode("//QXFile/使用到的组件的序列号/项目信息").Attributes["一控登录授权卡号"].Value;
					if (!string.IsNullOrEmpty(zbrAuthCode))
					{
						// The comparison below uses the string returned by the native call, not
						// the raw attribute value.
						string cardID = Marshal.PtrToStringAnsi(StringSet(zbrAuthCode));
						bool flag = false;
						//读取开放接口授权码
						XmlDocument yKActCardDoc = new XmlDocument();
						// The resource holds an element named after the area, with one child per
						// allowed card carrying its number in a value attribute.
						yKActCardDoc.LoadXml(Resources.开放接口授权码);
						XmlNode yKActNode = yKActCardDoc.SelectSingleNode("//" + AlvoRioQD.GetProjectInfor().AreaName);
						string YKActCards = "";
						foreach (XmlNode yKActXmlNode in yKActNode.ChildNodes)
						{
							// Values A and B build "A,B,", which is trimmed to "A,B" and split
							// into two entries.
							YKActCards = YKActCards + yKActXmlNode.Attributes["value"].Value + ",";
						}
						if (YKActCards.EndsWith(","))
						{
							YKActCards = YKActCards.TrimEnd(',');
						}
						string[] userCards = YKActCards.Split(',');
						foreach (string card in userCards)
						{
							// This is a substring test, so a cardID of "X123Y" passes for a listed
							// "123"; one match is enough.
							if (cardID.Contains(card))
							{
								flag = true;
							}
						}
						if (!flag)
						{
							Golobal.Log.Error("该流程没有使用一控登录系统，不允许开评标，使用的授权卡号" + cardID);
							return "该流程没有使用一控登录系统，不允许开评标。";
						}
					}
					else
					{
						Golobal.Log.Error("清标报告未设置一控登录授权卡号，不允许开评标");
						return "该流程没有使用一控登录系统，不允许开评标。";
					}
				}
				//检查XML与项目编号是否对应的上
				else if (AlvoRioQD.GetProjectInfor().AreaName == "珠海")
				{
					var projectCode = "";
					var qbProjectCode = "";
					var qbFileType = "";
					XmlDocument indent = new XmlDocument();
					indent.XmlResolver = null;
					indent.Load(decDir);
					XmlNode envelope = indent.SelectSingleNode("//GovDataRootElement//EA001_BasicInformation//Indent");
                    // For "EPR" the first element named Indent anywhere in the document is
                    // streamed instead of using the XPath.
                    if (AlvoRioQD.GetProjectInfor().GCBH == "EPR")
                    {
                        XmlReader qdReader = XmlReader.Create(decDir);
                        try
                        {
                            while (qdReader.Read())
                            {
                                if (qdReader.NodeType == XmlNodeType.Element && qdReader.Name == "Indent")//xml序列化后文档节点名称
                                {
                                    projectCode = qdReader.GetAttribute("ProjectCode");
                                    qbFileType = qdReader.GetAttribute("IndentType");
                                    break;
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            Golobal.Log.Error("获取清报文件EA001_BasicInformation节点失败！", ex);
                            return "获取清报文件EA001_BasicInformation节点失败！";
                        }
                        finally
                        {
                            qdReader.Close();
                        }
                    }
                    else
                    {
						// Only the type is taken here; the project code is read from the same node
						// further down.
						qbFileType = envelope.Attributes["IndentType"].Value;
					}
					// Only the types 清标报告 and 清标查询依据 are compared; any other type skips the code
					// check and passes.
					if ((envelope != null || !string.IsNullOrEmpty(projectCode)) && (qbFileType == "清标报告" || qbFileType == "清标查询依据"))
					{
						// A code found by streaming takes priority over the XPath node.
						projectCode = !string.IsNullOrEmpty(projectCode) ? projectCode : envelope.Attributes["ProjectCode"].Value;
                        if (AlvoRioQD.GetProjectInfor().GCBH == "EPR")
                        {
                            var reader = XmlReader.Create(zbFilePath);
                            try
                            {
                                while (reader.Read())
                                {
                                    if (reader.NodeType == XmlNodeType.Element && reader.Name == "Indent")//xml序列化后文档节点名称
                                    {
                                        qbProjectCode = reader.GetAttribute("ProjectCode");
                                        break;
                                    }
                                }

                            }
                            catch (Exception ex)
                            {
                                Golobal.Log.Error("获取清报文件EA001_BasicInformation节点失败！", ex);
                                return "获取清报文件EA001_BasicInformation节点失败！";
                            }
                            finally
                            {
                                reader.Close();
                            }
                        }
                        else
                        {
                            // Reloading replaces the document's contents. If no Indent node is
                            // found, qbProjectCode stays empty and any non-empty projectCode
                            // fails.
                            xml.Load(zbFilePath);
							XmlNode envelopeQb = xml.SelectSingleNode("//GovDataRootElement//EA001_BasicInformation//Indent");
							if (envelopeQb!=null)
							{
								qbProjectCode = envelopeQb.Attributes["ProjectCode"].Value;
							}
                        }
                        // Plain string inequality is ordinal and case-sensitive, so "P01" and
                        // "p01" count as different.
                        if (projectCode != qbProjectCode)
						{
							Golobal.Log.Info("XML文件的项目编号：" + projectCode + "与项目编号：" + qbProjectCode + "不一致");
							return "该清标文件与关联的项目编号不一致,不允许开评标！";
						}
					}
				}
			}
			catch (Exception ex)
			{
				// Any exception raised by the area checks becomes this one message.
				Golobal.Log.Error("读取XML文件失败！", ex);
				return "读取XML文件失败";
			}
			// An empty string signals that every check passed.
			return "";
		}
		public override void ConvertXML2PDF(object obj, Type t, string xslFile, string xmlFile, string sname, string tfilename, string charset, string rtftempfilename, string jgSign, string[] parameters = null)
		{
			if (parameters != null)
			{
				// Looks for a ten-string overload. The method name goes in as the first argument,
				// parameters[0] as the ninth and "" as the tenth, so parameters needs at least one
				// element.
				MethodInfo mif = t.GetMethod("HGCHECKXML2PDF", new Type[] {
				typeof(string), typeof(string), typeof(string), typeof(string), typeof(string), typeof(string),
				typeof(string), typeof(string), typeof(string), typeof(string) });
				if (mif != null)
				{
					mif.Invoke(obj, new object[] { "HGCHECKXML2PDF", xslFile, xmlFile, sname, tfilename, charset, rtftempfilename,
					jgSign, parameters[0],""});
				}
				else
				{
					mif = t.GetMethod("HGCHECKXML2PDF");
					// The fallback passes only the method name and the first four file and name
					// values.
					mif.Invoke(obj, new object[] { "HGCHECKXML2PDF", xslFile, xmlFile, sname, tfilename });
				}
			}
			else
			{
				base.ConvertXML2PDF(obj, t, xslFile, xmlFile, sname, tfilename, charset, rtftempfilename, jgSign, null);
			}
		}
		public AuthorizationArea()
		{
			zipUtil = new ZipFile();
		}
	}
}
