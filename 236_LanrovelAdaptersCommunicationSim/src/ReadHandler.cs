/*
 * Extension point that computes the value a simulated device returns when a parameter is read,
 * from its stored value.
 */
using System.Xml;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation
{
	public abstract class ReadHandler
	{
		public abstract object HandleRead(SimulatedDevice device, ParameterId parameterId, object storedValue);

		public virtual void Initialize(XmlElement xmlElement)
		{
		}
	}
}
