namespace PELTELOR.ElreVia.LibManObject
{
	#region Using Directives
	using PELTELOR.ElreVia.Core.Components;
	#endregion

	/// <summary>
	/// Basic interface for projects that are nonconfiguratively signed together with an amlprofile,
	/// to maybe gain some information in compiler for checking whether this applicationinformation is
	/// trustable.
	/// </summary>
	[ReleasedInterface]
	public interface IProjectWithLibrarySignatureInformation
	{
		/// <summary>
		/// The library-verification state done by the compiler.
		/// </summary>
		/// <value></value>
		ICompiledLibraryVerificationState VerificationState { get; }
	}
}
