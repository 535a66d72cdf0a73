/*
 * Declares an abstract base that subclasses fill in with overloads taking file paths, database
 * handles and WinForms controls, while the base supplies only shared state. Every instance reads
 * one TBContext through AlvoRioQD.context rather than holding its own. Two static delegate fields
 * act as progress callbacks shared across all subclasses. They stay null until some code assigns
 * them, so any caller invoking them must check for null first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using Alvorio.Data;
using Alvorio.ZTB.QingBiao;
using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Windows.Forms;

namespace Alvorio.ZTB.QingBiao.Common
{
	public abstract class QDBase
	{
		/// <summary>
		/// Progress signature carrying a step name, an integer percent and a stepUserTime string.
		/// </summary>
		public delegate void ProcessHandle(string stepName, int percent, string stepUserTime);

		/// <summary>
		/// Progress signature carrying StepName, DWName and DWGCName strings plus an integer
		/// process value.
		/// </summary>
		public delegate void QBProcessHandle(string StepName, string DWName, string DWGCName, int process);

		/// <summary>
		/// Static, so one handler serves every QDBase subclass and instance, and assigning it
		/// replaces the previous handler.
		/// </summary>
		public static ProcessHandle importProcess;

		/// <summary>
		/// Shared in the same way as importProcess, but it uses the QBProcessHandle signature.
		/// </summary>
		public static QBProcessHandle qbProcess;

		/// <summary>
		/// Returns AlvoRioQD.context on every read, so all instances see the same TBContext rather
		/// than a per-object copy.
		/// </summary>
		public TBContext context
		{
			get
			{
				return AlvoRioQD.context;
			}
		}

		/// <summary>
		/// Protected, so only derived classes can construct it, and the base holds no instance
		/// state to set up.
		/// </summary>
		protected QDBase()
		{
		}

		public abstract string CheckQDXML(string AreaName, string XmlFilePath, string clsDiQu, string clsProjectType, string clsBiaoDuanType, string strUseZBTempCode);

		public abstract string CheckQDXML(string AreaName, string XmlFilePath);

		/// <summary>
		/// ExtFile is optional, and implementations receive null when callers omit it.
		/// </summary>
		public abstract void ConvertXML2PDF(object obj, Type tp, string XMLPath, string SMPDFFile, string CoverPDFFile, string OutPDF, string XMType, string BiaoDuanType, string AreaName, string[] ExtFile = null);

		public abstract void ConvertXML2PDF(object obj, Type tp, string XMLPath, string SMPDFFile, string CoverPDFFile, string OutPDF, string[] ExtFile = null);

		public abstract void CallQDCheck(string PDFWriterDllPath, string QBDllPath, DbConnection conn, Database db, string ZBQDXML, string TBQDXML, string BDQDXML, string DQInfo);

		public abstract void CallQDCheck(string PDFWriterDllPath, string QBDllPath, DbConnection conn, Database db, string ZBQDXML, string TBQDXML, string BDQDXML, string DQInfo, bool EnableQBPersonalization);

		public abstract void DoQingBiaoExt();

		public abstract string GenDQTable(string dllPath, string qdPath, string XMType = "");

		public abstract Dictionary<string, string[]> GetQDHashTable(string XMType, string BiaoDuanType, string ZBQDPath = "");

		public abstract Dictionary<string, string[]> GetQDHashTable(string ZBQDPath = "");

		/// <summary>
		/// Returns a string and hands back a second path through FinalQDPath, with econ defaulting
		/// to TBContext.Econ.ZB.
		/// </summary>
		public abstract string GetQDVersion(string QDPath, out string FinalQDPath, TBContext.Econ econ = TBContext.Econ.ZB);

		public abstract string QDImportCheck(string XMLPath, string ZBQDPath = "");

		public abstract bool QDExtCheck(string XMLPath, string ZBQDPath = "");

		public abstract string GetEconTBFileFilter(string EconTBFileFilter, string XMType, string ZBQDPath = "");

		public abstract string GetEconTBFileFilter(string EconTBFileFilter, string ZBQDPath = "");

		public abstract string GetEconZBFileFilter(string EconZBFileFilter, string XMType, string ZBQDPath = "");

		public abstract string GetEconKZJFileFilter(string EconKZJFileFilter, string ZBQDPath = "");

		public abstract string GetOrgEconTBFile(string econPath);

		public abstract string GetOrgEconXml(string econPath);

		public abstract string GetOrgEconXml(string econPath, TBContext.Econ econ);

		public abstract string GetQDTips();

		public abstract string GetNodeByQDHashTable(string nodeName);

		public abstract string GetFBNodeByQDHashTable();

		/// <summary>
		/// As an out parameter, map must be assigned by each implementation on every return path,
		/// alongside the bool result.
		/// </summary>
		public abstract bool GetInfoList(string filePath, out Dictionary<string, string> map);

		public abstract string GetEconZBFile(string orgPath);

		public abstract void GetQDItems(string filePath, out Dictionary<string, string> map);

		public abstract void LoadTreeQB(TreeView tv);

		/// <summary>
		/// Each implementation must assign both outTable and outDicTxt before returning, even when
		/// it shows nothing in dgDataShow.
		/// </summary>
		public abstract void ShowTableQB(DataGridView dgDataShow, string title, out DataTable outTable, string TableName, int tp, DB db, List<string> lstTxt, out Dictionary<string, string> outDicTxt, string cbxDWGC, Hashtable errorCode);

		public abstract Dictionary<string, string> GetSpecialKeyValue(string filePath);
	}
}
