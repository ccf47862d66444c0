/*
 * Per-client instantiation setting read and written by GetBehaviourForClient and
 * SetBehaviourForClient; zero, the default, is UseDefault.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[TypeGuid("{2ABB5429-AE01-4f1e-B2EF-8C7B0DE49C60}")]
	public enum VisualizationClientInstantiationBehaviour
	{
		[ReleasedEnumMember]
		UseDefault = 0,
		[ReleasedEnumMember]
		Activated = 1,
		[ReleasedEnumMember]
		Deactivated = 2
	}
}
