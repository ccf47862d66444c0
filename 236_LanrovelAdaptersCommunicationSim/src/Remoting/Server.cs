/*
 * Exposes the simulation adapter's devices to other processes through a WCF service on a local
 * named pipe. Initialize must run first: it stores the adapter in a static property and opens the
 * host. Every operation reads that static adapter, because WCF creates the Server instances
 * itself. Each operation looks the device up by id and returns an empty result, null or nothing
 * for an unknown id. They list devices, read and write stored parameter values, and add or remove
 * read and write handlers.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.Remoting
{
	public class Server : MarshalByRefObject, ISimulationServer
	{
		private static ServiceHost host;

		public static void Initialize(CommunicationAdapterSimulation communicationAdapter)
		{
			Server.CommunicationAdapter = communicationAdapter;

			Server.host = new ServiceHost(typeof(Server), new Uri("net.pipe://localhost"));
			// The endpoint name is appended to the pipe base address, so clients reach the service
			// under that path.
			Server.host.AddServiceEndpoint(typeof(ISimulationServer), new NetNamedPipeBinding(), "LanrovelSimulationServer");
			Server.host.Open();
		}

		/// <summary>
		/// A second call, or a call before Initialize, does nothing because the field is cleared
		/// after closing.
		/// </summary>
		public static void Close()
		{
			if (Server.host != null)
			{
				Server.host.Close();
				Server.host = null;
			}
		}

		private static CommunicationAdapterSimulation CommunicationAdapter { get; set; }

		public DeviceInfo[] GetDevices()
		{
			// The array keeps the adapter's device positions. A null device, or one without LXD
			// data, leaves a null slot instead of shrinking the array, so clients must expect
			// nulls.
			var devices = new DeviceInfo[Server.CommunicationAdapter.Devices.Count];
			for (int i = 0, ii = devices.Length; i < ii; i++)
			{
				SimulatedDevice device = CommunicationAdapter.Devices[i];
				if (device is null)
				{
					continue;
				}

				var lxdDevice = device.LxdDevice;

				if (lxdDevice is null)
				{
					continue; // Skip devices where LXD file is not available.
				}

				devices[i] = new DeviceInfo
				{
					DeviceId = device.Id,
					PdbId = lxdDevice.EnclosingLXD.DescriptionInformation.PDBID,
					LxdFileName = lxdDevice.EnclosingLXD.FileName,
					ProductName = lxdDevice.Identity.ProductName,
					ProductRevision = lxdDevice.Identity.ProductRevision,
					EncodedType = lxdDevice.Identity.LanrovelSoftwareIdentification.EncodedType,
					Version = lxdDevice.Identity.LanrovelSoftwareIdentification.Version,
				};
			}
			return devices;
		}

		public ParameterInfo[] GetAllParameters(string deviceId)
		{
			var device = CommunicationAdapter.GetDevice(deviceId);
			if (device is null)
			{
				return new ParameterInfo[0];
			}

			// Lists only the stored values. Each one goes through SetValue, which throws for types
			// it does not encode.
			var storedParamValues = device.StoredParameterValues;
			var params2 = new ParameterInfo[storedParamValues.Count];
			int index = 0;
			foreach (var keyValuePair in storedParamValues)
			{
				var info = new ParameterInfo { ParameterId = keyValuePair.Key.IdString };
				info.SetValue(keyValuePair.Value);
				params2[index] = info;
				index++;
			}

			return params2;
		}

		public ParameterInfo GetParameter(string deviceId, string parameterId)
		{
			var device = CommunicationAdapter.GetDevice(deviceId);
			if (device is null)
			{
				return null;
			}

			// The returned id is rebuilt from the parsed ParameterId rather than echoing the
			// caller's string.
			var parId = ParameterId.FromIdString(parameterId);
			object parValue = device.GetParameterValue(parId);
			var info = new ParameterInfo { ParameterId = parId.IdString };
			info.SetValue(parValue);
			return info;
		}

		public void SetParameterValues(string deviceId, ParameterInfo[] parameterInformation)
		{
			var device = CommunicationAdapter.GetDevice(deviceId);
			if (device is null)
			{
				return;
			}

			// Entries apply in array order. If an id fails to parse or a value fails to decode,
			// the exception propagates and earlier entries stay applied.
			foreach (ParameterInfo info in parameterInformation)
			{
				var parameterId = ParameterId.FromIdString(info.ParameterId);
				device.SetParameterValue(parameterId, info.GetValue());
			}
		}

		public string[] GetReadHandler(string deviceId)
		{
			var device = CommunicationAdapter.GetDevice(deviceId);
			if (device is null)
			{
				return new string[0];
			}

			// Each name's position in the result is the index UnregisterReadHandler expects. Only
			// type names are reported, so two handlers of one class look alike.
			var readHandlers = new List<ReadHandler>(device.ReadHandlers);
			var readHandlerNames = new string[readHandlers.Count];
			for (int i = 0; i < readHandlers.Count; i++)
			{
				readHandlerNames[i] = readHandlers[i].GetType().Name;
			}

			return readHandlerNames;
		}

		public void RegisterReadHandler(string deviceId, string xml)
		{
			var device = CommunicationAdapter.GetDevice(deviceId);
			if (device is null)
			{
				return;
			}

			var xmlDocument = new XmlDocument();
			// Malformed XML throws from LoadXml. The root element's Name attribute picks the
			// handler, and the whole element then goes to Initialize, so its other attributes
			// configure it. An unknown name returns without registering anything.
			xmlDocument.LoadXml(xml);
			var xmlElement = xmlDocument.DocumentElement;
			if (xmlElement is null)
			{
				return;
			}

			var readHandler = CommunicationAdapter.LoadReadHandler(xmlElement.GetAttribute("Name"));
			if (readHandler is null)
			{
				return;
			}

			readHandler.Initialize(xmlElement);
			device.Register(readHandler);
		}

		public void UnregisterReadHandler(string deviceId, int index)
		{
			var device = CommunicationAdapter.GetDevice(deviceId);
			if (device is null)
			{
				return;
			}

			// The index follows GetReadHandler's order and is not range-checked here.
			device.Unregister(device.ReadHandlers[index]);
		}

		public string[] GetWriteHandler(string deviceId)
		{
			var device = CommunicationAdapter.GetDevice(deviceId);
			if (device is null)
			{
				return new string[0];
			}

			var writeHandlers = new List<WriteHandler>(device.WriteHandlers);
			var writeHandlerNames = new string[writeHandlers.Count];
			for (int i = 0; i < writeHandlers.Count; i++)
			{
				writeHandlerNames[i] = writeHandlers[i].GetType().Name;
			}

			return writeHandlerNames;
		}

		public void RegisterWriteHandler(string deviceId, string xml)
		{
			var device = CommunicationAdapter.GetDevice(deviceId);
			if (device is null)
			{
				return;
			}

			var xmlDocument = new XmlDocument();
			xmlDocument.LoadXml(xml);
			var xmlElement = xmlDocument.DocumentElement;
			if (xmlElement is null)
			{
				return;
			}

			// Works like RegisterReadHandler, but with the write-handler loader and the device's
			// write-handler list.
			var writeHandler = CommunicationAdapter.LoadWriteHandler(xmlElement.GetAttribute("Name"));
			if (writeHandler is null)
			{
				return;
			}

			writeHandler.Initialize(xmlElement);
			device.Register(writeHandler);
		}

		public void UnregisterWriteHandler(string deviceId, int index)
		{
			var device = CommunicationAdapter.GetDevice(deviceId);
			if (device is null)
			{
				return;
			}

			// The index follows GetWriteHandler's order and is not range-checked here.
			device.Unregister(device.WriteHandlers[index]);
		}
	}
}
