using TorveRex.Bizlogic;

namespace LorroLin.ExpFile
{
    /// <summary>解开答疑文件: as ZBFileExp, for a clarification file.</summary>
    [TBUI("M_ExpDYFile", false)]
    public class DYFileExp : ZBFileExp
    {
        public override void RunModule(params object[] parameters)
        {
            ExpZBORDYFile("DY");
        }
    }
}
