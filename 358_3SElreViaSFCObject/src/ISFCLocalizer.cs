using PELTELOR.ElreVia.Core.Components;

namespace _3S.ElreVia.SFCObject
{
	/// <summary>
	/// Provide localization of SFC categories and attributes. All characters between ^ and # are replaced with the content for
	/// that bookmark
	/// </summary>
	[ReleasedInterface()]
	public interface ISFCLocalizer
	{
		/// <summary>
		/// Returns the string for the given id. If no resource for the given id is available null or an
		/// empty string is returned.
		/// </summary>
		/// <remarks>Only required for strings that are enclosed in ^# characters.</remarks>
		/// <param name="id">The resource id. It's enclosed in ^# characters (surrounding the characters).</param>
		string GetLocalizedString(string id);
	}
}
