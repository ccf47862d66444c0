namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Interface for an custom attribute of an <see cref="ILibManItem"/> node.
	/// </summary>
	[ReleasedInterface]
	public interface IExtendedLibManItemAttributes3 : IExtendedLibManItemAttributes2
	{
		/// <summary>
		/// Indicating whether to only publish the symbols and the symbol information of included libraries or all the content.
		/// This attribute is relevant for the link containers section in the resolution data.
		/// </summary>
		Boolean LinkAllContent { get; set; }
	}
}
