/*
 * Adds a switch for allowing implicit changes to the HMI controller contract.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHMIController2 : IHMIController
	{
		void AllowImplicitChanges(bool bAllow);
	}
}
