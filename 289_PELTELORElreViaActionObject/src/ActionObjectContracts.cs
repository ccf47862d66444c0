// The action object's own contracts that its files and its callers (370) use and no part declares.
// IActionObject itself stays in the host stand-in (ObjectKindInterfaces.cs), where the navigator control already finds it.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;

namespace PELTELOR.ElreVia.ActionObject
{
	[ReleasedInterface]
	public interface IActionObject2 : IActionObject
	{
		IImplementationObject Implementation { get; set; }

		IImplementationObject SetImplementation(IImplementationObject impl);
	}

	/// <summary>The meta object property that tells whether an action is duplicated with its POU.</summary>
	[ReleasedInterface]
	public interface IActionObjectDuplicationModeProperty : IObjectProperty
	{
		bool Deep { get; set; }
	}
}
