using Lanrovel.Engineering.Parameter.Contracts.Model;
using System;

namespace Lanrovel.Gui.ParameterList
{
    /// <summary>
    ///     event args for changing a parameter value
    /// </summary>
    public class ParameterValueChangingEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the ParameterValueChangingEventArgs class. 
        /// </summary>
        /// <param name="parameterValue">The new parameter value.</param>
        public ParameterValueChangingEventArgs(IParameterValue parameterValue)
        {
            // The value is fixed at construction; handlers receive the proposed new value but
            // cannot replace it.
            ParameterValue = parameterValue;
        }
        
        /// <summary>
        /// gets the new parameter value
        /// </summary>
        public IParameterValue ParameterValue { get; }
    }
}
