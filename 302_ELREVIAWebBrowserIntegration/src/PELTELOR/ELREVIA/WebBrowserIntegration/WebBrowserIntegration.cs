/*
 * Registers, under a fixed type GUID, an implementation of the engine's web browser integration
 * interface whose only method throws NotImplementedException for every call, whatever the
 * arguments.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ELREVIA.WebBrowserIntegration
{
    [PELTELOR.ElreVia.Core.Components.TypeGuidAttribute("{D2AF7249-BFB7-4A65-BCCD-BD4D79BD80B2}")]
    public class WebBrowserIntegration : PELTELOR.ElreVia.Core.IWebBrowserIntegration
    {
        public object LaunchBrowserForWindowsForms(string stAddress, object context, object requestHandler)
        {
            throw new System.NotImplementedException("This functionality based on the Chromium Embedded Framework (=Google Chrome Browser) is no longer supported. Please migrate to the interface WebView2Wrapper with its implementation based on WebView2 (=Microsoft Edge Browser).");
        }
    }
}
