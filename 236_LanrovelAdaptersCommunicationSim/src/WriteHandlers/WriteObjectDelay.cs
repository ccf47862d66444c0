using System;
using System.Globalization;
using System.Threading;
using System.Xml;

using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.WriteHandlers
{
	/// <summary>
	/// The class WriteObjectDelay is a write handler, which inserts a delay in the simulation.
	/// </summary>
	class WriteObjectDelay : WriteHandler
	{
		IndexId minIndexId;
		IndexId maxIndexId;
		int delayInMilliSeconds;

		/// <summary>
		/// Read the configuration section of the simulation xml file.
		/// </summary>
		/// <param name="xmlElement">Configuration section of simulation xml file</param>
		public override void Initialize(XmlElement xmlElement)
		{
			if (xmlElement.HasAttribute("Index") && xmlElement.HasAttribute("SubIndex"))
			{
				minIndexId = new IndexId(Int32.Parse(xmlElement.GetAttribute("Index"), System.Globalization.NumberStyles.HexNumber), Int32.Parse(xmlElement.GetAttribute("SubIndex")));
				maxIndexId = minIndexId;
			}
			else if (xmlElement.HasAttribute("Index"))
			{
				minIndexId = new IndexId(Int32.Parse(xmlElement.GetAttribute("Index"), System.Globalization.NumberStyles.HexNumber), 0);
				maxIndexId = new IndexId(Int32.Parse(xmlElement.GetAttribute("Index"), System.Globalization.NumberStyles.HexNumber), 0xFF);
			}
			else if (xmlElement.HasAttribute("MinIndex") && xmlElement.HasAttribute("MaxIndex"))
			{
				minIndexId = new IndexId(Int32.Parse(xmlElement.GetAttribute("MinIndex"), System.Globalization.NumberStyles.HexNumber), 0);
				maxIndexId = new IndexId(Int32.Parse(xmlElement.GetAttribute("MaxIndex"), System.Globalization.NumberStyles.HexNumber), 0xFF);
			}

			delayInMilliSeconds = Int32.Parse(xmlElement.GetAttribute("Delay"));
		}

		/// <summary>
		/// Handle the write for the simulated devices. In this case it fakes a delay in communication.
		/// </summary>
		/// <param name="device">Simulated device</param>
		/// <param name="parameterId">Parameter to write</param>
		/// <param name="newValue">Value to write</param>
		/// <returns>The value that should be the feedback value for the write</returns>
		public override object HandleWrite(SimulatedDevice device, ParameterId parameterId, object newValue)
		{
			IndexId idxId = parameterId as IndexId;
			if (null == idxId) { return newValue; }

			if (idxId > maxIndexId) { return newValue; }
			if (idxId < minIndexId) { return newValue; }

			// Wait
			Thread.Sleep(delayInMilliSeconds);

			return newValue;
		}
	}
}
