/*
 * Read handler that, for the one parameter it is configured with, returns the encoded type from
 * the simulated device's software identification; any other id gets null.
 */
using System.Globalization;
using System.Xml;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.ReadHandlers
{
	public class EncodedType : ReadHandler
	{
		private const string Code = nameof(Code);
		private const string SubCode = nameof(SubCode);
		private const string Index = nameof(Index);
		private const string SubIndex = nameof(SubIndex);

		public EncodedType()
		{
		}

		public EncodedType(ParameterId parameterId)
		{
			this.ParameterId = parameterId;
		}

		public ParameterId ParameterId { get; private set; }

		public override void Initialize(XmlElement xmlElement)
		{
			// Code/SubCode takes precedence when both forms are present. Index is read as
			// hexadecimal and SubIndex as decimal, so Index="1A00" SubIndex="2" gives
			// IndexId(6656, 2). Without either pair, the handler matches IndexId(0, 0).
			if (xmlElement.HasAttribute(Code) && xmlElement.HasAttribute(SubCode))
			{
				this.ParameterId = new CodeId(int.Parse(xmlElement.GetAttribute(Code), CultureInfo.InvariantCulture), int.Parse(xmlElement.GetAttribute(SubCode), CultureInfo.InvariantCulture));
			}
			else if (xmlElement.HasAttribute(Index) && xmlElement.HasAttribute(SubIndex))
			{
				this.ParameterId = new IndexId(int.Parse(xmlElement.GetAttribute(Index), NumberStyles.HexNumber, CultureInfo.InvariantCulture), int.Parse(xmlElement.GetAttribute(SubIndex), CultureInfo.InvariantCulture));
			}
			else
			{
				this.ParameterId = new IndexId(0, 0);
			}
		}

		public override object HandleRead(SimulatedDevice device, ParameterId parameterId, object storedValue)
		{
			// Any id other than the configured one yields null, not the stored value.
			if (parameterId != this.ParameterId)
			{
				return null;
			}

			return device.LxdDevice.Identity.LanrovelSoftwareIdentification.EncodedType;
		}
	}
}
