/*
 * Writes the chosen, non-node rows of the project manager list to an XML file in the temp folder
 * and adds its path to lst, but only for the two template codes checked below; any other template
 * adds nothing.
 */
using TorveRex.Bizlogic.global;
using System.Collections;
using System.Data;
using System.IO;

namespace TorveRex.Bizlogic.新疆
{
    public class BiaoShuManage : TorveRex.Bizlogic.global.BiaoShuManage
    {
        public BiaoShuManage(TBContext TBContext) : base(TBContext)
        {

        }

        protected override void GenExternFile(string TempPath, ArrayList lst)
        {
            if ("HTFJSZSG".Equals(TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode) || "HMFJSZSG".Equals(TBContext.ProjectFileInfo.CurrentProject.UseZBTempCode))
            {
                string TempFilePath = TempPath + "\\QyPmInfo.xml";
                if (File.Exists(TempFilePath))
                {
                    // Clears a copy left by an earlier run before the new export is written.
                    File.Delete(TempFilePath);
                }

                DataTable dt = TBContext.ProjectFileInfo.ExecuteDataView("select Guid,Name,ZhiWu,ZhiChen,ZhengShuMingCheng, JiBie,ZhengHao,ZhuangYe from QyXMManageList where IsNode=0 and IsChoose=True order by ID").ToTable();
                dt.TableName = "QyPmInfo";
                // WriteSchema embeds the column definitions, so the file can be read back into a
                // DataTable with matching columns.
                dt.WriteXml(TempFilePath, XmlWriteMode.WriteSchema);
                lst.Add(TempFilePath);
            }
        }
    }
}
