/*
 * Optional base folder for the web files and the WebView2 loader DLL.
 */
namespace Lanrovel.OpcUaMappingEditor.WebUI.UIBackEnd
{
    public static class WebUiBackendConfiguration
    {
        public static string BasePath { get; set; }
    }
}
