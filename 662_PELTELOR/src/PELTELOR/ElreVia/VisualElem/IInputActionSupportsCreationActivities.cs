using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Interface to provide creation activities for input actions.
	/// </summary>
	/// <remarks>
	/// Creation activities are done after generation of the input action itself.
	/// </remarks>	
	[ReleasedInterface]
    public interface IInputActionSupportsCreationActivities
    {
		/// <summary>
		/// Executes creation activities for the input action.
		/// </summary>
        void StartNewAction();
    }
}
