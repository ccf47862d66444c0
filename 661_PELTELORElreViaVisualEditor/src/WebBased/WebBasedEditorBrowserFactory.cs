/*
 * Hosts the web-based visual editor. A WebView2 control replaces the editor's child controls, and
 * the page, script and icon are extracted from embedded resources to the editor folder. That
 * folder is served under a virtual host name, and four handler objects are exposed to the page
 * script. CreateBrowserOverlay drives these steps in order, and once navigation completes the
 * WebBasedEditor fills the page. Mouse, keyboard and context-menu calls from the script are
 * forwarded to the VisualEditor, while the DataProvider answers data queries.
 */
using System;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ObjectManager;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualStyles;
using System.IO;
using PELTELOR.ElreVia.Utilities;
using System.Reflection;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
    public class WebBasedEditorBrowserFactory
    {
        private readonly LogHandler _logHandler = new LogHandler();
        private readonly WebBasedEditor _webBasedEditor;
        private readonly VisualEditor _parent;
        /// <summary>
        /// Null until CreateBrowserOverlay runs; the DataProvider property returns this field as
        /// is.
        /// </summary>
        private DataProvider _dataProvider;

        internal WebBasedEditorBrowserFactory(VisualEditor parent, WebBasedEditor webBasedEditor)
        {
            Guard.NotNull(parent, nameof(parent));
            Guard.NotNull(webBasedEditor, nameof(webBasedEditor));
            _parent = parent;
            _webBasedEditor = webBasedEditor;
        }

        internal DataProvider DataProvider => _dataProvider;
        internal VisualEditor VisualEditor => _parent;

        /// <summary>
        /// Returns only after the CoreWebView2 is initialized, since CoreWebView2 is null before
        /// that and both the settings below and the host objects added later need it.
        /// </summary>
        private WebView2 CreateBrowserInThis()
        {
            CoreWebView2CreationProperties webView2Props = new CoreWebView2CreationProperties();
            webView2Props.BrowserExecutableFolder = null;
            webView2Props.Language = null;
            // CreationProperties are read when the core is created, so they are assigned before
            // EnsureCoreWebView2Async is called.
            webView2Props.UserDataFolder = @"C:\Temp\CoreWebView2\UserData1";

            // Any existing child controls of the editor are removed, so the browser is its only
            // child.
            VisualEditor.Controls.Clear();

            var browser = new WebView2();

            VisualEditor.Controls.Add(browser);
            browser.Dock = DockStyle.Fill;

            browser.CreationProperties = webView2Props;
            //executed until complete WebView2 initialization.
            //Block until completed.
            DispatcherFrame Frame = new DispatcherFrame();

            // PushFrame runs a nested message loop that keeps dispatching messages. It returns
            // once this continuation sets Continue to false, which happens whether initialization
            // succeeded or failed.
            browser.EnsureCoreWebView2Async(null).ContinueWith((dummy) => { return Frame.Continue = false; });
            Frame.Continue = true;
            Dispatcher.PushFrame(Frame);

            browser.CoreWebView2.Settings.IsScriptEnabled = true;
            browser.CoreWebView2.Settings.AreDefaultContextMenusEnabled = true;
            browser.CoreWebView2.Settings.AreDevToolsEnabled = true;
            browser.CoreWebView2.Settings.IsStatusBarEnabled = true;
            browser.CoreWebView2.Settings.IsZoomControlEnabled = true;
            browser.Anchor = (AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right);
            browser.DefaultBackgroundColor = System.Drawing.Color.White;
            browser.Name = "browser";
            browser.TabIndex = 1;
            browser.ZoomFactor = 1d;
            browser.Size = VisualEditor.Size;

            return browser;
        }

        /// <summary>
        /// Set once per process, so the resource files are written at most once even across several
        /// editors; because it is set before copying, a failed copy is not retried.
        /// </summary>
        private static bool s_bExtracted = false;
        private static void ExtractWebBasedEditorContent()
        {
            // Creating a folder that already exists does nothing, so repeated calls only ensure
            // the folder is there.
            Directory.CreateDirectory(CommonFileConstants.WEBVIEW_EDITOR_PATH);

            if(!s_bExtracted)
            {
                s_bExtracted = true;
                var additionalFiles = new[] { "webbaseded.html", "WebBasedEditor.js", "ArrowsOut.ico" };
                foreach(var item in additionalFiles)
                {
                    // Each resource name is the fixed namespace prefix followed by the file name,
                    // for example the prefix plus WebBasedEditor.js.
                    using(var readStream = Assembly.GetCallingAssembly().GetManifestResourceStream("PELTELOR.ElreVia.VisualEditor.Resources.WebBasedEditor." + item))
                    {
                        using(var writeStream = AuthFile.Create(Path.Combine(CommonFileConstants.WEBVIEW_EDITOR_PATH, item)))
                        {
                            readStream.CopyTo(writeStream);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The order matters: the browser must be initialized before the virtual host is mapped and
        /// the host objects are added, the files must exist before navigation, and the DataProvider
        /// is created before it is handed to the script.
        /// </summary>
        internal void CreateBrowserOverlay()
        {
            var browser = CreateBrowserInThis();

            ExtractWebBasedEditorContent();

            _dataProvider = new DataProvider(_webBasedEditor);
            // Maps the virtual host name to the extracted folder, so the page, its script and its
            // icon load as https URLs from disk.
            browser.CoreWebView2.SetVirtualHostNameToFolderMapping("visued.elrevia.test", CommonFileConstants.WEBVIEW_EDITOR_PATH, CoreWebView2HostResourceAccessKind.Allow);
            // The names given here are the ones under which the page script reaches these objects
            // through WebView2's host object bridge.
            browser.CoreWebView2.AddHostObjectToScript("mouseHandler", new MouseEventHandler(_webBasedEditor.VisualEditor, browser));
            browser.CoreWebView2.AddHostObjectToScript("keyboardHandler", new KeyboardEventHandler(_webBasedEditor.VisualEditor, browser));
            browser.CoreWebView2.AddHostObjectToScript("dataProvider", _dataProvider);
            browser.CoreWebView2.AddHostObjectToScript("commonHandler", new CommonEventHandler(_webBasedEditor.VisualEditor));

            browser.Source = new Uri("https://visued.elrevia.test/webbaseded.html");

            // FillBrowserOverlay runs after every completed navigation, including reloads of the
            // page.
            browser.NavigationCompleted += async (s, e) => await _webBasedEditor.FillBrowserOverlay();
            _logHandler.Attach(browser);
        }

        /// <summary>
        /// Holds the VisualEditor to which all script-facing handlers forward.
        /// </summary>
        public abstract class EventHandlerBase
        {
            protected readonly VisualEditor _ed;
            protected EventHandlerBase(VisualEditor ed)
            {
                Guard.NotNull(ed, nameof(ed));
                _ed = ed;
            }
        }

        [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
        public class CommonEventHandler : EventHandlerBase
        {
            public CommonEventHandler(VisualEditor ed) : base(ed) { }

            /// <summary>
            /// Focuses the browser control first, then opens the editor's context menu at the mouse
            /// cursor, converted from screen to editor client coordinates.
            /// </summary>
            public void onContextMenu()
            {
                _ed.WebBasedEditorIf.GetBrowserAsControl().Focus();
                APEnvironment.Engine.Frame.DisplayContextMenu(Guid.Empty, null, null, _ed, _ed.PointToClient(Cursor.Position));
            }
        }

        [ComVisible(true), ClassInterface(ClassInterfaceType.AutoDual)]
        public class MouseEventHandler : EventHandlerBase
        {
            /// <summary>
            /// The browser is only null-checked, not kept.
            /// </summary>
            public MouseEventHandler(VisualEditor ed, WebView2 browser) : base(ed)
            {
                Guard.NotNull(browser, nameof(browser));

            }

            // the Editor is sometimes hanging when it is opened again after having
            // opened a context menu before.
            // The problem here is:
            // the context menu is close while processing the WM_MOUSEDOWN
            // Posting the WM_MOUSEDOWN afterwards does not open the context
            // menu again.
            // Idea: open the context menu somewhere and let it
            // get closed again automatically.
            // So here is a hack that posts some other window's message
            // so that the context menu will be closed automatically.
            private void UglyHackToClosePotentialContextMenu()
            {
                // An Action stored under the VisualEditor/ContextMenuCloseWorkaround customization
                // replaces the default; a stored value that is not an Action leaves handler null,
                // so the default message is used.
                Action handler = null;
                if(APEnvironment.Engine.OEMCustomization.HasValue("VisualEditor",
                                                                  "ContextMenuCloseWorkaround"))
                {
                    handler = APEnvironment.Engine.OEMCustomization.GetValue(
                        "VisualEditor",
                        "ContextMenuCloseWorkaround") as Action;
                }
                if(handler == null)
                {
                    // Window-less message
                    Message msg = new Message();
                    msg.Msg = (int)PInvoke.Windows.MessageType.WM_LBUTTONDOWN;
                    // The message carries no window handle and is only passed through the
                    // application's registered message filters, not dispatched to a window.
                    Application.FilterMessage(ref msg);
                }
                else
                {
                    handler();
                }
            }

            /// <summary>
            /// mousedown and mouseup report the left button, while mousemove and other types report
            /// no button; the arguments always carry one click and zero wheel delta. The work is
            /// posted to SynchronizationContext.Current, so the editor handles it after this script
            /// call returns, and Current must be set on the calling thread.
            /// </summary>
            public void onMouseEvent(string type, int x, int y)
            {
                MouseButtons button = MouseButtons.None;
                if(type == "mousedown" || type == "mouseup")
                {
                    button = MouseButtons.Left;
                }

                MouseEventArgs args = new MouseEventArgs(button, 1, x, y, 0);
                SynchronizationContext.Current.Post((_) =>
                {
                    switch(type)
                    {
                        case "mousedown":
                            // A possible open context menu is closed before the mouse down is
                            // posted to the editor.
                            UglyHackToClosePotentialContextMenu();
                            _ed.PostMouse(MessageType.MouseDown, args);
                            break;
                        case "mousemove":
                            _ed.PostMouse(MessageType.MouseMove, args);
                            break;
                        case "mouseup":
                            _ed.PostMouse(MessageType.MouseUp, args);
                            break;
                        // Other event types are dropped.
                        default:
                            break;
                    }
                }, null);
            }
        }

        public class KeyboardEventHandler : EventHandlerBase
        {

            public KeyboardEventHandler(VisualEditor ed, WebView2 browser) : base(ed)
            {
                Guard.NotNull(browser, nameof(browser));
            }
            /// <summary>
            /// keyvalue is cast to Keys unchanged, so the script must send Keys values; type is
            /// passed through to PostKey as is.
            /// </summary>
            public void onKeyboardEvent(string type, int keyvalue)
            {
                // see webbasededitor.js for key mapping
                KeyEventArgs args = new KeyEventArgs((Keys)keyvalue);
                _ed.PostKey(type, args);
            }

        }
    }
}
