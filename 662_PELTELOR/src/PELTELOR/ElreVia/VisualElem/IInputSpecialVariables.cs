using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Names of the special variables the visu framework provides for all input actions.
	/// </summary>
	[ReleasedInterface]
	public interface IInputSpecialVariables
	{
        /// <summary>
        /// Gets the name of the variable containing the element number for which the event
        /// is called.
        /// </summary>
		String ElementNumberVariable
		{
			// Each of these returns the name of a variable for use in generated ST code, not its
			// value.
			get;
		}

        /// <summary>
        /// Gets the name of the variable containing a pointer to the object owning the given visualization element.
        /// </summary>
        string OwningElementVariable
        {
            // That variable is a pointer to the object owning the element.
            get;
        }

        /// <summary>
        /// Gets the name of the variable containing a pointer to the visualization handler of the visu the element belongs to.
        /// </summary>
		string ParentVisuVariable
		{
			// That variable is a pointer to the visualization handler of the visualization holding
			// the element.
			get;
		}

		/// <summary>
		/// Gets the name of the client data variable hosting custom client data.
		/// </summary>
		string ClientDataVariable
		{
			// Holds custom client data and is used by actions that depend on the client.
			get;
		}

        /// <summary>
        /// Gets the name of the variable to store the mouse position.
        /// </summary>
		string MousePositionVariable
		{
			// Actions that react to the pointer position read the mouse position from this
			// variable.
			get;
		}
	}
}
