using System;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Event arguments containing a parameter object.
    /// </summary>
    public class ParameterEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parameter">The parameter which is topic of the event</param>
        public ParameterEventArgs(IParameter parameter)
        {
            // A null parameter is accepted and passed through unchanged; no check is made here.
            this.parameter = parameter;
        }

        /// <summary>
        /// The parameter which is topic of the event.
        /// </summary>
        public IParameter Parameter
        {
            get { return this.parameter; }
        }

        private readonly IParameter parameter;
    }
}
