/*
 * Common base for parameter values. It holds the parameter, which must not be null, and derives
 * the value's size in bytes from the parameter's data type.
 */
using System;
using Lanrovel.Safety.Model;

namespace Lanrovel.Safety.SafetyParameterManager
{
    internal abstract partial class ParameterValueBase : IParameterValue
    {
        protected ParameterValueBase(ISafetyParameter parameter)
        {
            if (parameter is null)
            {
                throw new ArgumentNullException(nameof(parameter));
            }

            this.Parameter = parameter;
        }

        /// <summary>
        /// The width is fixed by data type, with Bool counted as one byte. For example, Unsigned32
        /// and Integer32 both give 4. Any other data type throws.
        /// </summary>
        public uint ValueDataLength
        {
            get
            {
                switch (this.Parameter.DataType)
                {
                    case ParameterDataType.Bool:
                    case ParameterDataType.Byte:
                        return 1u;

                    case ParameterDataType.Integer16:
                    case ParameterDataType.Unsigned16:
                        return 2u;

                    case ParameterDataType.Integer32:
                    case ParameterDataType.Unsigned32:
                        return 4u;

                    case ParameterDataType.Integer64:
                    case ParameterDataType.Unsigned64:
                        return 8u;

                    default:
                        throw new NotImplementedException("Data type not implemented.");
                }
            }
        }
    }
}
