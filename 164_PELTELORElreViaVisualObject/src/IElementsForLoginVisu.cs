namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Provide the supported element list of login visualization control
	/// </summary>
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface()]
	public interface IElementsForLoginVisu
	{
		/// <summary>
		/// determine whether a element type is supported by login visualization control
		/// </summary>
		bool IsSupportedElementByTypeName(string typeName);
	}
}
