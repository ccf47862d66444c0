using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Web.WebView2.WinForms;

namespace PELTELOR.ElreVia.VisualEditor.BrowserOnlineMode
{
    /// <summary>The enclosing editor hosting the browser.</summary>
    internal interface IBrowserOnlineContextWebView2
    {
        /// <summary>The guid of the application. Each workspace uses a unique guid in order to
        /// allow visualizations and environments coming from different workspaces running in parallel.</summary>
        Guid ApplicationGuid { get; }

        /// <summary>Has the editor been closed and the browser shut down?</summary>
        bool Closed { get; }

        /// <summary>The WebView2 control.</summary>
        WebView2 Browser { get; }

        /// <summary>The hosting visual editor to query some editor properties.</summary>
        CompoundVisualEditor HostEd { get; }

        /// <summary>The handling of keyboard events not handled by the browser.</summary>
        IKeyboardHandling KeyboardHandling { get; }
    }

    /// <summary>Common interface for both the IE and WebView2 implementsation.</summary>
    internal interface IBrowserOnlineMode: IDisposable
    {
        /// <summary>Called when the visibility of the enclosing visual editor has changed.</summary>
        void OnVisibilityChanged(bool bVisible);

        /// <summary>The main control (base). It may contain additional controls.</summary>
        Control Control { get; }
        /// <summary>The current ZoomFactor pf the browser.</summary>
        float ZoomFactor { get; set; }

        /// <summary>Is the given control or one of its descendants part of the browser control?</summary>
        /// <returns>False, if the control does not belong to the browser controls.</returns>
        bool IsBrowserControl(Control control);
    }

    /// <summary>Handles a key event that the browser did not handle.</summary>
    internal interface IKeyboardHandling
    {
        /// <summary>
        /// Returns true when the key was consumed, so the editor does not process it a second time.
        /// Down is true for a key press and false for a release.
        /// </summary>
        bool HandleKey(bool down, int keyCode, int keyFlags);
    }
}
