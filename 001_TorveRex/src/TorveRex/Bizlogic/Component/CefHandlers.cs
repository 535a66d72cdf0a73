using CefSharp;

namespace TorveRex.Bizlogic.Component
{
    /// <summary>Download handling of the browser viewer (FileShowCtl sets it on the browser).</summary>
    public class MyDownLoadFile : IDownloadHandler
    {
    }

    /// <summary>Popup handling of the browser viewer (FileShowCtl sets it on the browser).</summary>
    public class CefLifeSpanHandler : ILifeSpanHandler
    {
    }
}
