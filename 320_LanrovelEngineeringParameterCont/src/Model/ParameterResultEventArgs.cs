using System;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Event arguments for parameter result events of the <see cref="IParameterManager"/>.
    /// </summary>
    public class ParameterResultEventArgs : EventArgs
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="parameterResult">The parameter result which is topic of the event.</param>
        public ParameterResultEventArgs(IParameterResult parameterResult)
        {
            // The result is stored as given; a null value is not rejected.
            this.parameterResult = parameterResult;
        }

        /// <summary>
        /// The parameter result which is topic of the event.
        /// </summary>
        public IParameterResult ParameterResult
        {
            get { return this.parameterResult; }
        }

        private readonly IParameterResult parameterResult;
    }
}
