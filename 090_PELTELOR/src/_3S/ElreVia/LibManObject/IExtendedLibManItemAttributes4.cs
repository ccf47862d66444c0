namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Interface for an custom attribute of an <see cref="ILibManItem"/> node.
	/// </summary>
	[ReleasedInterface]
	public interface IExtendedLibManItemAttributes4 : IExtendedLibManItemAttributes3
	{
		/// <summary>
		/// Indicating whether the library contains only symbols with the prop-attribute 'qualified-only'.
		/// This attribute is relevant for the link containers section in the resolution data.
		/// </summary>
		Boolean QualifiedOnly { get; set; }
	}
}
