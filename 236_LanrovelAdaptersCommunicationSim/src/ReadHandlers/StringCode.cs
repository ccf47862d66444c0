/*
 * Read handler that answers reads of a single parameter with a fixed string. It is set up either
 * through the constructor or from an XML element: the Code and SubCode attributes, parsed as
 * invariant-culture integers, form a CodeId, and the Value attribute supplies the string.
 * HandleRead returns that string only when the requested id equals the configured one and returns
 * null otherwise. It ignores the device and the stored value.
 */
using System.Globalization;
using System.Xml;

using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation.ReadHandlers
{
    public class StringCode : ReadHandler
    {
        public StringCode()
        {
        }

        public StringCode(ParameterId parameterId, string value)
        {
            ParameterId = parameterId;
            Value = value;
        }

        public ParameterId ParameterId { get; private set; }

        public string Value { get; private set; }

        public override void Initialize(XmlElement xmlElement)
        {
            ParameterId = new CodeId(
                int.Parse(xmlElement.GetAttribute("Code"), CultureInfo.InvariantCulture),
                int.Parse(xmlElement.GetAttribute("SubCode"), CultureInfo.InvariantCulture));
            Value = xmlElement.GetAttribute("Value");
        }

        public override object HandleRead(SimulatedDevice device, ParameterId parameterId, object storedValue)
        {
            if (parameterId == null)
            {
                return null;
            }

            if (parameterId != this.ParameterId)
            {
                return null;
            }

            return Value;
        }
    }
}
