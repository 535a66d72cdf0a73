// Plain stand-in for the BSE.Windows.Forms library (collapsible captioned panels), which no registry here serves.
// Only the type the suite names: a panel whose Text is its caption.
namespace BSE.Windows.Forms
{
    public class Panel : System.Windows.Forms.Panel
    {
    }
}
