namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Interface for an custom attribute of an <see cref="ILibManItem"/> node.
	/// </summary>
	[ReleasedInterface]
	public interface IExtendedLibManItemAttributes5 : IExtendedLibManItemAttributes4
	{
		/// <summary>
		/// A further per-item flag in the attribute chain; each version of the interface only adds
		/// members, so earlier implementations stay valid.
		/// </summary>
		Boolean Optional { get; set; }
	}
}
