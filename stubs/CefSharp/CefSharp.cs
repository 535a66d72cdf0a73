// Plain stand-in for CefSharp / CefSharp.WinForms (the embedded Chromium renderer, which is not rebuilt here).
// ChromiumWebBrowser is a panel that shows the address it was given; it never finishes initialising, so no
// script runs and no page is rendered. Only the members the suite calls are present.
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace CefSharp
{
    public enum KeyType { RawKeyDown, KeyDown, KeyUp, Char }

    [Flags]
    public enum CefEventFlags { None = 0, ShiftDown = 2, ControlDown = 4, AltDown = 8 }

    public interface IWebBrowser { }

    public interface IDownloadHandler { }

    public interface ILifeSpanHandler { }

    public interface IKeyboardHandler
    {
        bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey);
        bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode, CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut);
    }

    public class JavascriptResponse
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public object Result { get; set; }
    }

    public interface IFrame
    {
        Task<JavascriptResponse> EvaluateScriptAsync(string script);
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }
        void ShowDevTools();
        void Reload(bool ignoreCache);
    }

    public class CefSettings { }

    public static class Cef
    {
        public static bool IsInitialized { get; private set; }
        /// <summary>
        /// Here Initialize only sets IsInitialized and returns true, and starts no Chromium process
        /// as the library does.
        /// </summary>
        public static bool Initialize(CefSettings settings) { IsInitialized = true; return true; }
    }
}

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        public ChromiumWebBrowser(string address)
        {
            Address = address;
            Controls.Add(new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter, Text = "Chromium stand-in: " + address });
        }

        public string Address { get; private set; }
        /// <summary>
        /// Always false in this stub, whereas the library's control reports true once its browser
        /// has been created.
        /// </summary>
        public bool IsBrowserInitialized { get { return false; } }
        public IDownloadHandler DownloadHandler { get; set; }
        public ILifeSpanHandler LifeSpanHandler { get; set; }
        public IKeyboardHandler KeyboardHandler { get; set; }

        /// <summary>
        /// This stub binds nothing, whereas the library exposes the object to the page's script
        /// under the given name.
        /// </summary>
        public void RegisterJsObject(string name, object objectToBind, object options) { }

        public IBrowser GetBrowser() { throw new InvalidOperationException("The browser stand-in has no renderer."); }
    }
}
