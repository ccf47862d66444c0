using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VersionCompatibilityManager
{
	/// <summary>
	/// Identifies which stage of the environment is about to be updated
	/// </summary>
	public enum UpdateEnvironmentStage
	{
		/// <summary>
		/// Saving is the first member, so a default-initialized stage value reads as Saving rather
		/// than Unknown.
		/// </summary>
		[ReleasedEnumMember]
		Saving,
		[ReleasedEnumMember]
		Unknown,
		[ReleasedEnumMember]
		Compiler,
		[ReleasedEnumMember]
		Devices,
		[ReleasedEnumMember]
		Libraries,
		/// <summary>The environment is only being described (read by the library manager, 574).</summary>
		[ReleasedEnumMember]
		EnvironmentInformation
	}
	
	/// <summary>
	/// Provides the event arguments of the BeginUpdateEnvironment and EndUpdateEnvironment events
	/// </summary>
	[ReleasedClass]
	public class UpdateEnvironmentEventArgs : EventArgs
	{
		/// <summary>
		/// Both fields are set only in the constructor and exposed read-only, so a handler cannot
		/// change what later handlers of the same event see.
		/// </summary>
		private UpdateEnvironmentStage _nStage;
		private VersionUpdateFlags _flags;

		/// <summary>
		/// UpdateEnvironmentEventArgs constructor
		/// </summary>
		public UpdateEnvironmentEventArgs(
			UpdateEnvironmentStage Stage,
			VersionUpdateFlags flags)
		{
			_nStage = Stage;
			_flags = flags;
		}

		/// <summary>
		/// Reads the stage of which the environment is about to be updated
		/// </summary>
		public UpdateEnvironmentStage Stage
		{
			get
			{
				return _nStage;
			}
		}

		/// <summary>
		/// Reads the update flags of the version being opened
		/// </summary>
		public VersionUpdateFlags Flags
		{
			get
			{
				return _flags;
			}
		}
	}	
}
