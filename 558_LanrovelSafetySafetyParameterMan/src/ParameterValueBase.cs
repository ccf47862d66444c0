using System;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.SafetyParameterManager
{
    /// <summary>
    /// A base-class that represents a value of a parameter stored on the safety controller.
    /// </summary>
    internal abstract class ParameterValueBase : IParameterValue
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterValueBase" /> class.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="parameter"/> is <see langword="null"/>
        /// </exception>
        protected ParameterValueBase(ISafetyParameter parameter)
        {
            // Both derived classes depend on Parameter being set before their own checks run.
            if(parameter == null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }
            this.Parameter = parameter;
        }

        /// <summary>
        /// Gets the value of the parameter.
        /// </summary>
        public abstract object Value { get; }

        /// <summary>
        /// Gets the parameter of this value.
        /// </summary>
        /// <Value>
        /// The parameter.
        /// </Value>
        public ISafetyParameter Parameter
        {
            get;
            // The setter is private, so the parameter is fixed once the value is built.
            private set;
        }

        /// <summary>
        /// Gets the length of the value depending on the <see cref="Parameter.DataType"/>.
        /// </summary>
        public uint ValueDataLength
        {
            get
            {
                // Lengths come from the parameter's data type, not from the stored value, so an
                // encrypted value reports the plain data size, for example 4 for Unsigned32,
                // whatever its byte array length.
                switch (this.Parameter.DataType)
                {
                    // Boolean takes one byte, the same as Unsigned8.
                    case ParameterDataType.Boolean:
                    case ParameterDataType.Unsigned8:
                        return 1;
                    case ParameterDataType.Integer16:
                    case ParameterDataType.Unsigned16:
                        return 2;
                    case ParameterDataType.Integer32:
                    case ParameterDataType.Unsigned32:
                        return 4;
                    case ParameterDataType.Integer64:
                    case ParameterDataType.Unsigned64:
                        return 8;
                    default:
                        // Any data type missing from this switch throws on every read of the
                        // length.
                        throw new NotImplementedException("Data type not implemented.");
                }
            }
        }
    }
}
