/*
 * Holds a fixed user data folder path and an editor web app folder under the system temp path.
 */
using System.IO;

namespace PELTELOR.ElreVia.VisualEditor.WebBased
{
	static class CommonFileConstants
	{
		public const string UserDataFolder = @"C:\Temp\CoreWebView2\UserData1";

		public static readonly string WEBVIEW_EDITOR_PATH = Path.Combine(Path.GetTempPath(), "VisuEditorWebApp");
	}
}
