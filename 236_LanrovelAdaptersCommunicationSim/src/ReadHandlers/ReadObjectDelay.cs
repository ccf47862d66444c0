/*
 * Read handler that stalls reads of index-addressed parameters inside a configured range by a
 * fixed number of milliseconds. It then hands back the stored value unchanged. Code-addressed ids
 * and ids outside the range pass straight through without delay.
 */
using System;
using System.Globalization;
using System.Xml;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.ReadHandlers
{
	class ReadObjectDelay : ReadHandler
	{
		private IndexId minIndexId;
		private IndexId maxIndexId;
		private Int32 delayInMilliSeconds;

		public override void Initialize(XmlElement xmlElement)
		{
			// There are three range forms. Index plus SubIndex matches one entry, Index alone
			// spans sub-indexes 0 to 255, and MinIndex/MaxIndex spans MinIndex.0 to MaxIndex.255.
			// Indexes are hexadecimal, so Index="2000" covers 8192.0 through 8192.255.
			if (xmlElement.HasAttribute("Index") && xmlElement.HasAttribute("SubIndex"))
			{
				this.minIndexId = new IndexId(int.Parse(xmlElement.GetAttribute("Index"), NumberStyles.HexNumber), int.Parse(xmlElement.GetAttribute("SubIndex")));
				this.maxIndexId = this.minIndexId;
			}
			else if (xmlElement.HasAttribute("Index"))
			{
				this.minIndexId = new IndexId(int.Parse(xmlElement.GetAttribute("Index"), NumberStyles.HexNumber), 0);
				this.maxIndexId = new IndexId(int.Parse(xmlElement.GetAttribute("Index"), NumberStyles.HexNumber), 255);
			}
			else if (xmlElement.HasAttribute("MinIndex") && xmlElement.HasAttribute("MaxIndex"))
			{
				this.minIndexId = new IndexId(int.Parse(xmlElement.GetAttribute("MinIndex"), NumberStyles.HexNumber), 0);
				this.maxIndexId = new IndexId(int.Parse(xmlElement.GetAttribute("MaxIndex"), NumberStyles.HexNumber), 255);
			}
			// Delay is mandatory and parsed as a decimal with the current culture; a missing
			// attribute throws.
			this.delayInMilliSeconds = int.Parse(xmlElement.GetAttribute("Delay"));
		}

		public override object HandleRead(SimulatedDevice device, ParameterId parameterId, object storedValue)
		{
			var indexParameterId = parameterId as IndexId;
			if (null == indexParameterId)
			{
				return storedValue;
			}

			// The range is inclusive. Only ids strictly above the maximum or below the minimum
			// skip the delay, using IndexId's own ordering operators.
			if (indexParameterId > this.maxIndexId)
			{
				return storedValue;
			}

			if (indexParameterId < this.minIndexId)
			{
				return storedValue;
			}

			// Execute delay only for requested parameter
			System.Threading.Thread.Sleep(this.delayInMilliSeconds);

			// The stored value comes back whether or not the read was delayed, so this handler
			// never changes what is read. The sleep blocks the thread doing the read.
			return storedValue;
		}
	}
}
