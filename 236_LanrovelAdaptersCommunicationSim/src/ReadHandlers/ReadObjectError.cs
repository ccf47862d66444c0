/*
 * Read handler that makes reads of index-addressed parameters inside a configured range fail.
 * Code-addressed ids and ids outside the range simply receive their stored value.
 */
using System;
using System.Globalization;
using System.Xml;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.ReadHandlers
{
	class ReadObjectError : ReadHandler
	{
		private IndexId minIndexId;
		private IndexId maxIndexId;

		public override void Initialize(XmlElement xmlElement)
		{
			// The range forms match the delay handler: exact Index/SubIndex, a whole Index with
			// sub-indexes 0 to 255, or MinIndex.0 to MaxIndex.255, with indexes in hexadecimal. No
			// Delay attribute is read.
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
		}

		public override object HandleRead(SimulatedDevice device, ParameterId parameterId, object storedValue)
		{
			var indexParameterId = parameterId as IndexId;

			// ReferenceEquals tests for a non-index id without invoking any overloaded equality
			// operator on IndexId.
			if (object.ReferenceEquals(indexParameterId, null))
			{
				return storedValue;
			}

			if (indexParameterId > this.maxIndexId)
			{
				return storedValue;
			}

			if (indexParameterId < this.minIndexId)
			{
				return storedValue;
			}

			// Reached only for ids within the inclusive range. The exception goes to whatever
			// invoked the handler.
			throw new InvalidOperationException("Simulated read error");
		}
	}
}
