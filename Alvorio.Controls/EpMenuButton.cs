using System.Windows.Forms;

namespace Alvorio.Controls
{
    /// <summary>
    /// A menu button: its Text holds the caption, optionally followed by a space and a description
    /// (ResourceCulture keeps only the caption part).
    /// </summary>
    public class EpMenuButton : Button
    {
    }
}
