/*
 * Element and attribute names for the HTML5 control XML. Html5ControlSerializer writes the same
 * literal strings itself, so changing a value here does not change its output.
 */
namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
	internal static class XmlNames
	{
		public const string RootElem = "Html5Control";

		public const string General = "General";

		public const string ControlProperties = "ControlProperties";

		public const string Language = "Language";

		public const string Name = "Name";

		public const string DisplayName = "DisplayName";

		public const string Company = "Company";

		public const string Description = "Description";

		public const string Version = "Version";

		public const string Image = "Image";

		public const string ControlText = "ControlText";

		/// <summary>
		/// The C# name differs from the element name: the list element is Files and each entry is
		/// File.
		/// </summary>
		public const string AdditionalFiles = "Files";

		public const string AdditionalFile = "File";

		public const string Category = "Category";

		public const string AttrLang = "lang";

		public const string AttrIdent = "identifier";

		public const string AttrName = "name";

		public const string AttrImageType = "format";

		public const string AttrType = "type";

		public const string AttrAttributes = "attributes";
	}
}
