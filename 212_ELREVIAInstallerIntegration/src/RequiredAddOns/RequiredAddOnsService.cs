/*
 * Exposes the add-ons the current work requires. Version two lets callers queue external type
 * GUIDs per project handle under an identifier and later remove them, and version three adds a
 * HasWork flag.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using InstallerIntegration = ELREVIA.InstallerIntegration;

namespace ELREVIA.InstallerIntegration.RequiredAddOns
{
	[ReleasedInterface]
	public interface IRequiredAddOnsService
	{
		InstallerIntegration.IAddOnInformation[] RequiredAddOns { get; }
	}

	[ReleasedInterface]
	public interface IRequiredAddOnsService2 : IRequiredAddOnsService
	{
		void EnqueueExternalTypes(IEnumerable<Guid> typeGuids, int projectHandle, Guid identifier);
		void DequeueExternalTypes(int projectHandle, Guid identifier);
	}

	[ReleasedInterface]
	public interface IRequiredAddOnsService3 : IRequiredAddOnsService2, IRequiredAddOnsService
	{
		bool HasWork { get; }
	}
}
