/*
 * Declares how a project is checked for types the current installation lacks. The check can start
 * from a profile, a project stream or a project handle, and the third version can also take extra
 * required type GUIDs. The profile overload is marked obsolete in favour of the stream and handle
 * overloads. IRequiredTypeGuidProvider lets other components report the type GUIDs that a project
 * handle or an object depends on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ELREVIA.InstallerIntegration.Data;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace ELREVIA.InstallerIntegration
{
	[ReleasedInterface]
	public interface IProjectInspectionService
	{
		[Obsolete("This only works well for projects targeting V3.5.17.0 and newer. Use the other overloads.")]
		bool Inspect(Profile profile, string profileName, string projectFilename = null, params string[] commandLineArguments);
		bool Inspect(Stream projectStream, string projectFilename = null, params string[] commandLineArguments);
		bool IsPriorSP17(Profile profile);
	}

	[ReleasedInterface]
	public interface IProjectInspectionService2 : IProjectInspectionService
	{
		bool Inspect(int projectHandle, string projectFilename = null, params string[] commandLineArguments);
	}

	[ReleasedInterface]
	public interface IProjectInspectionService3 : IProjectInspectionService2, IProjectInspectionService
	{
		bool Inspect(Stream projectStream, string projectFilename = null, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments);
		bool Inspect(int projectHandle, string projectFilename = null, IEnumerable<Guid> additionalRequiredTypes = null, params string[] commandLineArguments);
	}

	[ReleasedInterface]
	public interface IRequiredTypeGuidProvider
	{
		IEnumerable<Guid> GetRequiredTypeGuids(int projectHandle);
	}

	[ReleasedInterface]
	public interface IRequiredTypeGuidProvider2 : IRequiredTypeGuidProvider
	{
		IEnumerable<Guid> GetRequiredTypeGuids(IObject obj);
	}
}
