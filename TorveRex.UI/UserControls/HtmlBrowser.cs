using System;
using System.Windows.Forms;

namespace TorveRex.UI.UserControls
{
    /// <summary>
    /// The browser of the form screens. Where WebBrowser has no engine (Mono here: it neither loads nor reports a URL),
    /// a requested page counts as loaded with no document, so code that waits for ReadyState Complete goes on and
    /// finds Document null instead of waiting for ever.
    /// </summary>
    public class HtmlBrowser : WebBrowser
    {
        private Uri requested;

        public new Uri Url
        {
            get { return base.Url ?? requested; }
            set { requested = value; base.Url = value; }
        }

        public new WebBrowserReadyState ReadyState
        {
            get
            {
                WebBrowserReadyState state = base.ReadyState;
                return state == WebBrowserReadyState.Uninitialized && requested != null && base.Url == null ? WebBrowserReadyState.Complete : state;
            }
        }
    }
}
