using Engineering.Model.IoLink;
using Iodd;
using Iodd.Abstractions;
using Iodd.ApplicationConfiguration;
using Iodd.Repository;
using Lanrovel.Engineering;
using Lanrovel.Model.Device;
using System.Collections.Generic;
using System.IO;
using Event = Iodd.Abstractions.Event;

namespace Engineering.Services.IoLink
{
	/// <summary>
	/// Service for finding, assigning and releasing IODD files per device port.
	/// </summary>
	[Service]
	public interface IIoLinkDeviceDescriptionManager
	{
        /// <summary>
        /// Returns signal name for specified IO-Link description, process-data-Id and bit-offset.
        /// </summary>
        /// <param name="ioLinkDeviceDescription"></param>
        /// <param name="processDataId"></param>
        /// <param name="direction"></param>
        /// <param name="bitOffset"></param>
        /// <returns></returns>
		string GetSignalName(IoLinkDeviceDescription ioLinkDeviceDescription, string processDataId, Iodd.Abstractions.PdiDescription.Direction direction, int bitOffset);
        /// <summary>
        /// Resolves the description assigned to the port, then looks up the input signal name at
        /// the bit offset.
        /// </summary>
        string GetInputSignalName(IDevice device, int portNumber, string processDataId, int bitOffset);
        /// <summary>
        /// Output counterpart of GetInputSignalName.
        /// </summary>
        string GetOutputSignalName(IDevice device, int portNumber, string processDataId, int bitOffset);

        /// <summary>
        /// Loads a description directly from a file, without going through a device.
        /// </summary>
        IoLinkDeviceDescription ReadIodd(FileInfo fileInfo);

        /// <summary>
        /// Descriptions stored inside the device itself rather than in the repository.
        /// </summary>
        IList<IoLinkDeviceDescription> GetEmbeddedIodd(IDevice device);

        /// <summary>
        /// Binds a description to one port; ReleaseIodd undoes the binding.
        /// </summary>
        void AssignIodd(IDevice device, int portNumber, IoLinkDeviceDescription ioLinkDeviceDescription);

        /// <summary>
        /// Release binding to IODD storage repository.
        /// </summary>
        /// <param name="device"></param>
        void ReleaseIodd(IDevice device, int portNumber);

        /// <summary>
        /// Returns the assigned IODD definition file for the specified IO-Link master or null, if no IODD is available.
        /// </summary>
        /// <param name="device"></param>
        /// <returns></returns>
        IoLinkDeviceDescription GetAssignedIodd(IDevice device, int portNumber);

        /// <summary>
        /// Gives the application configuration for a description identified as embedded.
        /// </summary>
        ApplicationConfiguration GetConfigurationForEmbeddedIodd(IDevice device, IoddIdentifier ioddIdentifier);
		/// <summary>
		/// The out flag reports whether the match was an embedded description rather than a
		/// repository one.
		/// </summary>
		IoLinkDeviceDescription SearchIodd(Lanrovel.Model.Device.IDevice device, uint vendorId, uint deviceId, Iodd.Abstractions.IoddIdentifier.ProfileRevision revision, out bool embeddedDescription);
		/// <summary>
		/// Same search as the overload above, but against a device description instead of a device
		/// instance.
		/// </summary>
		IoLinkDeviceDescription SearchIodd(Lanrovel.Model.Device.IDeviceDescription deviceDescription, uint vendorId, uint deviceId, Iodd.Abstractions.IoddIdentifier.ProfileRevision revision, out bool embeddedDescription);


		/// <summary>
		/// Returns the standards and standard unit repository.
		/// </summary>
		Iodd.Abstractions.IoddStandards Standards { get; }
		/// <summary>
		/// Standard units come from the same repository as Standards.
		/// </summary>
		Iodd.Abstractions.IoddStandardUnits StandardUnits { get; }

		/// <summary>
		/// The code is the 16-bit event code looked up for the terminal's device.
		/// </summary>
		Event GetEvent(IDevice device, int terminalNumber, ushort code);

        /// <summary>
        /// Both the parameter that selects the process data and the map from each of its values to
        /// a condition come back through out parameters.
        /// </summary>
        string GetProcessDataConditions(Iodd.Abstractions.IoLinkDeviceDescription ioLinkDeviceDescription, out IoLinkParameter conditionParameter, out Dictionary<IoLinkParameterValue, string> processDataConditions);

	    /// <summary>
	    /// Reads back the id stored by SaveIdOfActiveProcessData for the terminal.
	    /// </summary>
	    string GetSavedIdOfActiveProcessData(IDevice device, int terminalNumber);
		void SaveIdOfActiveProcessData(IDevice device, int terminalNumber, string id);
        
	    /// <summary>
	    /// Needs only the description, so it works without a device.
	    /// </summary>
	    string GetIdOfDefaultProcessData(IoLinkDeviceDescription ioLinkDeviceDescription);

        /// <summary>
        /// Leaflets available in the IODD repository.
        /// </summary>
        IList<IoddLeaflet> RepositoryLeaflets { get; }


	}
}
