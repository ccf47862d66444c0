using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Contract for input action factories.
	/// </summary>
	/// <remarks>
	/// Each input action plugin must publish its declared input action
	/// as an extension via the extension point mechanism of the system.
	/// During its initialization process
	/// the visualization element considers all available input actions
	/// and represents them in GUI accordingly.
	/// </remarks>
	[ReleasedInterface]
	public interface IInputActionFactory
	{
		/// <summary>
		/// Gets the name of the input action.
		/// </summary>
		/// <value>The name of the input action.</value>
		string Name{ get; }

		/// <summary>
		/// Gets the description of the input action.
		/// </summary>
		/// <value>The input action's description.</value>
        string Description{ get; }

        /// <summary>
        /// Gets the category of the input action.
        /// </summary>
        /// <value>The input action's description.</value>
        string Category{ get; }

		/// <summary>
		/// Gets the small icon of the input action.
		/// </summary>
		/// <value>The small icon.</value>
		Icon SmallIcon{ get; }
		
		/// <summary>
		/// Gets the large icon of the input action.
		/// </summary>
		/// <value>The large icon.</value>
		Icon LargeIcon{ get; }

		/// <summary>
		/// Creates the configuration control of the input action.
		/// </summary>
		/// <returns>The configuration control.</returns>
		Control CreateControl();

		/// <summary>
		/// Determines whether the input action is available for the given visual element 
		/// and the given event identified by its name.
		/// </summary>
		/// <param name="elem">An visual element</param>
		/// <param name="stEvent">The name of an event.</param>
		/// <returns><c>true</c>, if available, otherwise <c>false</c></returns>
		bool IsAvailable( IVisualElem elem, string stEvent );

		/// <summary>
		/// Creates the input action.
		/// </summary>
		/// <returns>The input action.</returns>
		IInputAction CreateInputAction();
	}

    /// <summary>
    /// Contract for input action factories.
    /// </summary>
    /// <remarks>
    /// Each input action plugin must publish its declared input action
    /// as an extension via the extension point mechanism of the system.
    /// During its initialization process
    /// the visualization element considers all available input actions
    /// and represents them in GUI accordingly.
    /// </remarks>
    [ReleasedInterface]
    public interface IInputActionFactory2 : IInputActionFactory
    {
        /// <summary>
        /// Determines whether the input action is available for the given visual element 
        /// and the given event identified by its name.
        /// </summary>
        /// <param name="elem">An visual element</param>
        /// <param name="condition">Event condition, must match action to show in the action list.</param>
        /// <param name="stEvent">The name of an event.</param>
        /// <returns><c>true</c>, if available, otherwise <c>false</c></returns>
        bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent);

        /// <summary>
        /// Gets the type of the added action.
        /// </summary>
        /// <returns>Action type.</returns>
        Type GetActionType();
    }

    /// <summary>
    /// Contract for input action factories.
    /// </summary>
    /// <remarks>
    /// Each input action plugin must publish its declared input action
    /// as an extension via the extension point mechanism of the system.
    /// During its initialization process
    /// the visualization element considers all available input actions
    /// and represents them in GUI accordingly.
    /// </remarks>
    [ReleasedInterface]
    public interface IInputActionFactory3 : IInputActionFactory2
    {
        /// <summary>
        /// Determines whether this input action is compatible with the other input actions of the same event. 
        /// </summary>
        /// <param name="inputActions">Input actions of the same event</param>
        /// <returns>
        ///   <c>true</c>, if ths input actions is compatible with the fiven input actions, otherwise <c>false</c>
        /// </returns>
        bool IsCompatibleWith(System.Collections.Generic.IEnumerable<IInputAction> inputActions);
    }
}
