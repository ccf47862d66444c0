using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Interface specifies if an input action has default type.
	/// Determines if only one input action of this type is defined is allowed.
	/// This is true by default but may changed by implementing the method
	/// <see cref="ActionTypeIsDefault"/>.
	/// </summary>
	[ReleasedInterface]
    public interface IInputActionTypeDefault
    {
        /// <summary>
        /// Returns the information about whether an action is the default action.
        /// </summary>       
        /// <value>
        ///   <c>True</c> if action type is default, otherwise <c>false</c>.
        /// </value>
        /// <remarks>
        /// If this method is implemented by the input action and the value 
        /// false is returned, there may be more than one input 
        /// actions of this type.
        /// </remarks>
        bool ActionTypeIsDefault { get; }
    }
}
