/*
 * Wraps a WebBrowser that fills the control, under a tool strip docked on top whose two buttons
 * call GoBack and GoForward. Each button starts disabled and follows the browser's CanGoBack or
 * CanGoForward value whenever the matching change event fires. Navigate passes the address
 * straight to the browser.
 */
using System.Windows.Forms;

namespace PELTELOR.ElreVia.PackageManagementUI
{
    /// <summary>
    /// A web browser with Back and Forward buttons, for the release notes, licence and teaser pages of
    /// the installation wizard.
    /// </summary>
    internal class WebBrowserWithNavigationControl : UserControl
    {
        private readonly WebBrowser _webBrowser = new WebBrowser { Dock = DockStyle.Fill };

        public WebBrowserWithNavigationControl()
        {
            ToolStrip navigation = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
            ToolStripButton back = new ToolStripButton("<", null, (s, e) => _webBrowser.GoBack()) { Enabled = false };
            ToolStripButton forward = new ToolStripButton(">", null, (s, e) => _webBrowser.GoForward()) { Enabled = false };
            navigation.Items.AddRange(new ToolStripItem[] { back, forward });
            _webBrowser.CanGoBackChanged += (s, e) => back.Enabled = _webBrowser.CanGoBack;
            _webBrowser.CanGoForwardChanged += (s, e) => forward.Enabled = _webBrowser.CanGoForward;
            this.Controls.Add(_webBrowser);
            // The Fill browser is added before the Top strip, so the strip claims its row first:
            // docking lays out the controls added last first.
            this.Controls.Add(navigation);
        }

        public void Navigate(string stUrl)
        {
            _webBrowser.Navigate(stUrl);
        }
    }
}
