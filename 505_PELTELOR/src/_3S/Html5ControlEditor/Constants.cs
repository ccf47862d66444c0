namespace _3S.Html5ControlEditor
{
	/// <summary>Contains a few global constants.</summary>
	internal static class Constants
	{
		/// <summary>
		/// The file name suffix that identifies a control definition; other code may match files by
		/// this exact text.
		/// </summary>
		internal const string Html5ControlExtension = "html5control.xml";
		internal const string ElemenWrapperFileName = "ElementWrapper.js";
		internal const string Html5TestpageFileName = "TestControl.html";
		/// <summary>Regex to filter in names</summary>
		internal const string NameFilterRegex = "[^a-zA-Z0-9_]+";
	}
}
