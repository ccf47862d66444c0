using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	/// <summary>
	/// Provides functionality to select the versions of the compiler, device descriptions and library versions used in a project
	/// </summary>
	[ReleasedInterface]
	public interface IVersionCompatibilityManager
	{
		/// <summary>
		/// Selects the mode which is used for version selection from now on until the next call of this function.
		/// </summary>
		/// <param name="mode">Defines the behavior in the interaction with the user</param>
		void SetVersionSelectionMode(VersionSelectionMode mode);
	}


	/// <summary>
	/// The flags apply to the next import only, while the mode set through SetVersionSelectionMode
	/// stays until it is set again.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionCompatibilityManager2 : IVersionCompatibilityManager
	{
		/// <summary>
		/// Selects the optimizations and behaviors to use during version selection during the next import.
		/// </summary>
		void SetVersionUpdateFlags(VersionUpdateFlags flags);
	}


	/// <summary>
	/// Takes a project handle rather than a project object, so it can run on a project that is
	/// already open.
	/// </summary>
	[ReleasedInterface]
	public interface IVersionCompatibilityManager3 : IVersionCompatibilityManager2
	{
		/// <summary>
		/// Functions which repairs broken links which were introduced by the previous major version in specific
		/// project configurations.
		/// </summary>
		void CheckVersioning(Int32 nProjectHandle);
	}


	[ReleasedInterface]
	public interface IVersionCompatibilityManager4 : IVersionCompatibilityManager3
	{
		/// <summary>
		/// Raised before a stage is updated; the event arguments carry the stage and the update
		/// flags in effect.
		/// </summary>
		event EventHandler<UpdateEnvironmentEventArgs> BeginUpdateEnvironmentStage;

		/// <summary>
		/// Raised after a stage is updated, with the same kind of arguments as
		/// BeginUpdateEnvironmentStage.
		/// </summary>
		event EventHandler<UpdateEnvironmentEventArgs> EndUpdateEnvironmentStage;
	}
}
