using System.Collections.Generic;
using System.Data;
using Alvorio.ZTB.QingBiao;
using Alvorio.ZTB.QingBiao.Common;
using StringLookup;

namespace TorveRex.Bizlogic.global
{
    /// <summary>
    /// The bill of quantities of the open project through 012's AlvoRioQD: QDInit picks the bill tool for the project
    /// (its area, types, template and the tender's bill), the rest forwards to it.
    /// </summary>
    public class QDContext
    {
        private readonly TBContext context;

        public QDContext(TBContext context)
        {
            this.context = context;
        }

        /// <summary>The bill tool chosen by QDInit.</summary>
        public QDBase qdBase { get { return AlvoRioQD.qdBase; } }

        /// <summary>What the bill tool knows of the project's bill (ZBQDVersion ...).</summary>
        public Alvorio.ZTB.QingBiao.Common.TBContext CurrentQDInfo { get { return AlvoRioQD.context; } }

        /// <summary>The tender's bill of the latest round (FileType 911, else 99); "" when the tender has none.</summary>
        public string ZBQDPath
        {
            get
            {
                string name;
                foreach (string fileType in new[] { "911", "99" })
                {
                    int times = context.ProjectFileInfo.ExecuteToInt("select max(ZBDYTimes) from TBFiles where FileType=@p0", fileType);
                    string path = context.ProjectFileInfo.GetFilePathByFileType(fileType, out name, times);
                    if (!string.IsNullOrEmpty(path))
                        return path;
                }
                return "";
            }
        }

        /// <summary>Chooses the bill tool for the project (ext: further settings of the tool).</summary>
        public int QDInit(Entities.ProjectInfor project, Dictionary<string, string> ext)
        {
            Dictionary<string, string> map = new Dictionary<string, string>();
            map[StringTable.k9XH1AqvL6(0)] = context.Area;
            map[StringTable.k9XH1AqvL6(12)] = context.DQInfo;
            map[StringTable.k9XH1AqvL6(36)] = project.AreaName;
            map[StringTable.k9XH1AqvL6(56)] = project.XMType;
            map[StringTable.k9XH1AqvL6(82)] = project.BiaoDuanType;
            map[StringTable.k9XH1AqvL6(110)] = project.UseZBTempCode;
            map[StringTable.k9XH1AqvL6(140)] = context.BasicDB.XSDCheckArea;
            map[StringTable.k9XH1AqvL6(168)] = context.TemplatePath;
            map[StringTable.k9XH1AqvL6(196)] = ZBQDPath;
            map[StringTable.k9XH1AqvL6(236)] = context.BasicDB.EconTBFileFilter;
            map[StringTable.k9XH1AqvL6(284)] = context.BasicDB.EconZBFileFilter;
            map[StringTable.k9XH1AqvL6(312)] = project.UseZBFileGuid;
            if (ext != null)
                foreach (KeyValuePair<string, string> item in ext)
                    map[item.Key] = item.Value;
            int result = AlvoRioQD.Init(map);
            // The bill's kind: a zlib-packed tender bill or a plain XML one.
            AlvoRioQD.context.QDType = ((int)(ComFunction.IsZlibFile(map[StringTable.k9XH1AqvL6(196)])
                ? Alvorio.ZTB.QingBiao.Common.TBContext.EconType.DotZLib_Only : Alvorio.ZTB.QingBiao.Common.TBContext.EconType.Xml)).ToString();
            return result;
        }

        internal void Init()
        {
            if (AlvoRioQD.qdBase == null && context.ProjectFileInfo.CurrentProject != null)
                QDInit(context.ProjectFileInfo.CurrentProject, null);
        }

        /// <summary>The version of the tender's bill.</summary>
        public string GetQDVersion()
        {
            Init();
            string finalPath;
            return ZBQDPath == "" ? "" : AlvoRioQD.GetQDVersion(ZBQDPath, out finalPath);
        }

        public string GetQDTips()
        {
            Init();
            return qdBase.GetQDTips();
        }

        /// <summary>Where each item of the opening list stands in the bill.</summary>
        public Dictionary<string, string[]> GetQDHashTable(string zbqdPath)
        {
            Init();
            return AlvoRioQD.GetQDHashTable(string.IsNullOrEmpty(zbqdPath) ? ZBQDPath : zbqdPath);
        }

        public string GetEconTBFileFilter(string econTBFileFilter, string zbqdPath)
        {
            Init();
            return AlvoRioQD.GetEconTBFileFilter(econTBFileFilter, string.IsNullOrEmpty(zbqdPath) ? ZBQDPath : zbqdPath);
        }

        /// <summary>Checks a bid bill against the tender's; "" when it may be imported.</summary>
        public string QDImportCheck(string xmlPath)
        {
            Init();
            return AlvoRioQD.QDImportCheck(xmlPath, ZBQDPath);
        }

        public string GetOrgEconTBFile(string econPath)
        {
            Init();
            return AlvoRioQD.GetOrgEconTBFile(econPath);
        }

        public string GetOrgEconXml(string econPath)
        {
            Init();
            return AlvoRioQD.GetOrgEconXml(econPath);
        }
    }

    /// <summary>The project's conditions (the tender's extra settings) read when it opens.</summary>
    public class CondtionContext
    {
        public DataView GetPerConditions()
        {
            return TBContext.Instance.ProjectFileInfo.GetProjectInforEx();
        }
    }
}
