/*
 * Answers one configured parameter with a fixed-width identification text built from the simulated
 * device's software identity, and returns null for every other parameter.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.ReadHandlers
{
	public class Ekz : ReadHandler
	{
		public Ekz()
		{
		}

		public Ekz(ParameterId parameterId)
		{
			this.ParameterId = parameterId;
		}

		public ParameterId ParameterId { get; private set; }

		public override void Initialize(XmlElement xmlElement)
		{
			// Code and SubCode are both required here. A missing attribute reads as an empty
			// string, so int.Parse throws.
			this.ParameterId = new CodeId(
				int.Parse(xmlElement.GetAttribute("Code"), CultureInfo.InvariantCulture),
				int.Parse(xmlElement.GetAttribute("SubCode"), CultureInfo.InvariantCulture));
		}

		public override object HandleRead(SimulatedDevice device, ParameterId parameterId, object storedValue)
		{
			if (parameterId != this.ParameterId)
			{
				return null;
			}

			var lsi = device.LxdDevice.Identity.LanrovelSoftwareIdentification;
			var sb = new StringBuilder(20);
			sb.Append("33S");
			sb.Append(lsi.EncodedType);
			while (sb.Length < 9)
			{
				sb.Append('_');
			}
			sb.Append(lsi.TypedVersion.Major);
			sb.Append(lsi.TypedVersion.Minor);
			sb.Append("000");
			// Example: EncodedType "AB" becomes "33SAB____" after padding to nine characters, and
			// major 1, minor 2 then add "12000", giving exactly 14. The padding keeps the text at
			// 14 or more characters, so the cut never fails. Longer type codes or multi-digit
			// versions lose their tail.
			return sb.ToString(0, 14);
		}
	}
}
