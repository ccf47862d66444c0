/*
 * Base for write hooks on a simulated device: optional XML setup, then HandleWrite for each
 * parameter write.
 */
using System.Xml;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Adapters.Communication.Simulation
{
	public abstract class WriteHandler
	{
		public virtual void Initialize(XmlElement xmlElement)
		{
		}
		public abstract object HandleWrite(SimulatedDevice device, ParameterId parameterId, object newValue);
	}
}
