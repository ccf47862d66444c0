using System;
using System.Runtime.Serialization;
using Soltano.Driver.Contracts;

namespace Soltano.Service.Contracts
{
    /// <summary>
    /// Represents the result of writing a parameter.
    /// </summary>
    [System.Serializable]
    [DataContract]
    public class WriteParameterResult : ServerResult
    {
        /// <summary>
        /// Gets or sets the parameter.
        /// </summary>
        [DataMember]
        public Parameter Parameter { get; set; }

        /// <inheritdoc />
        public WriteParameterResult(Parameter parameter)
        {
            // Through the parameterless base constructor the result always starts as a success
            // with an empty error.
            Parameter = parameter;
        }

        /// <inheritdoc />
        public WriteParameterResult(Parameter parameter, Error error) : base(error)
        {
            Parameter = parameter;
        }

        /// <inheritdoc />
        public WriteParameterResult(Error err) : base(err)
        {
            // There is no parameter on this path; callers must handle a null Parameter.
            Parameter = null;
        }

        /// <inheritdoc />
        public WriteParameterResult(WriteParameterResult parameterResult) : base(parameterResult)
        {
            // This copies success, error and the Parameter reference; the Parameter object itself
            // is shared.
            Parameter = parameterResult.Parameter;
        }

        /// <inheritdoc />
        public WriteParameterResult()
        {
            // The default result is a success with no parameter.
            Parameter = null;
        }


        /// <summary>
        /// Creates a new instance of the <see cref="WriteParameterResult"/> class based on the result of a driver operation.
        /// </summary>
        /// <param name="parameter">The result of the parameter the driver operation refers to.</param>
        /// <param name="driverResult">The result of the driver operation.</param>
        /// <returns>A new instance of the <see cref="WriteParameterResult"/> class.</returns>
        public static WriteParameterResult FromDriverResult(Parameter parameter, DriverResult driverResult)
        {
            if (driverResult.Success)
            {
                return new WriteParameterResult(parameter);
            }

            // The parameter is kept on failure so the caller knows which write failed.
            return new WriteParameterResult(parameter, new Error(driverResult));
        }
    }
}
