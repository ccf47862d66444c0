/*
 * Declares a service that derives IO-Link parameter objects from a device description. It covers
 * parameters over the whole variable collection and parameters from process data in and out for a
 * given active process-data id. It also looks up single parameters by address, or by variable id
 * with an optional subindex, collects all parameters that share one index, and releases by IODD
 * identifier.
 */
using System.Collections.Generic;
using Engineering.Model.IoLink;
using Engineering.Services;
using Iodd;
using Iodd.Abstractions;
using Iodd.Repository;

using Lanrovel.Engineering;
using Lanrovel.Model.Device;

using Event = Iodd.Abstractions.Event;

namespace Engineering.Services.IoLink
{
	[Service]
	public interface IIoLinkParameterManager
	{
		/// <summary>
		/// Gets the parameters that address the complete Variable Collection, before any PDIn or PDOut data is added.
		/// </summary>
		/// <returns></returns>
		IEnumerable<IoLinkParameter> GetParametersDerivedFromVariableCollection(IoLinkDeviceDescription ioLinkDeviceDescription);
		/// <summary>
		/// The in and out results are keyed by byte and depend on the process-data id passed in.
		/// </summary>
		IDictionary<byte, IoLinkParameter> GetParametersDerivedFromProcessDataIn(IoLinkDeviceDescription ioLinkDeviceDescription, string idOfActiveProcessData);
		IDictionary<byte, IoLinkParameter> GetParametersDerivedFromProcessDataOut(IoLinkDeviceDescription ioLinkDeviceDescription, string idOfActiveProcessData);

		IoLinkParameter GetParameterDerivedFromVariableCollection(IoLinkDeviceDescription ioLinkDeviceDescription, IoLinkParameterAddress ioLinkParameterAddress);
		IoLinkParameter GetParameterDerivedFromVariableCollection(IoLinkDeviceDescription ioLinkDeviceDescription, string variableId, byte? subIndex = null);

		void Release(IoddIdentifier identifier);


		/// <summary>
		/// Parameters sharing the given ushort index come back ordered by their byte key.
		/// </summary>
		SortedDictionary<byte, IoLinkParameter> GetAllParametersWithSameIndex(IoLinkDeviceDescription ioLinkDeviceDescription, ushort index);


	}
}
