using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Interface for an event used for actions which 
	/// will be started by input events.
	/// Implementations of this interface are used as data binding
	/// for the corresponding visualization element.
	/// </summary>
	[ReleasedInterface]
	public interface IInputEvent
	{
        /// <summary>
        /// Gets the collection of the input actions assigned 
        /// to the current input event.
        /// </summary>
        /// <value>Input actions.</value>
        IInputAction[] Actions { get; }

        /// <summary>
        /// Gets the name of the method serving the event.
        /// </summary>
        /// <value>Name of the method serving the event.</value>
		string MethodName
		{
			// MethodName names the method that serves the event in generated code.
			get;
		}

		/// <summary>
		/// Gets the name of this input event.
		/// Normally same as MethodName, but not required to.
		/// </summary>
		/// <value>The name of this event.</value>
		string EventName
		{
			// Usually equal to MethodName but not required to be, so the two must not be used in
			// place of each other.
			get;
		}
	}
}
