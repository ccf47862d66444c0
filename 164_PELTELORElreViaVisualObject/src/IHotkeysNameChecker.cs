/*
 * Validates a canonical key name, with a flag that controls whether an exception is thrown.
 */
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject
{
	[ReleasedInterface("VisualObject", null, null)]
	public interface IHotkeysNameChecker
	{
		bool Check(string stCanonicalName, bool bThrowException);
	}
}
