using System.Windows.Forms;
using TorveRex.Bizlogic.global;

namespace LorroLin.Inferface
{
    /// <summary>A menu module without a window of its own (the ExpFile exports): the home form hands it the context and runs it.</summary>
    public interface IModule
    {
        TBContext TBContext { get; set; }

        void RunModule(params object[] parameters);
    }

    /// <summary>A home form with tabs: Tab_Home holds the start page, or the project window once a project is open.</summary>
    public interface IFrmHome
    {
        string Text { get; set; }

        TabPage Tab_Home { get; }
    }
}
