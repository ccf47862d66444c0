namespace PELTELOR.ElreVia.LibManObject
{
	using System;
	using PELTELOR.ElreVia.Core.Components;

	/// <summary>
	/// Interface Version 2 defining the default ILibManItem Attributes for the LibraryManagement
	/// </summary>
	[ReleasedInterface]
	public interface IExtendedLibManItemAttributes2 : IExtendedLibManItemAttributes
	{
		/// <summary>
		/// Indicating Whether the Library is a Systemlibrary
		/// Systemlibraries are not evaluated again if its source code is available
		/// </summary>
		Boolean SystemLibrary { get; set; }
	}
}
