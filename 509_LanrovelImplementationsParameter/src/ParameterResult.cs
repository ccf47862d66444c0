/*
 * Carries the outcome of reading or writing one parameter: the parameter, its value, where the
 * value came from, and any error. Read and write results from the communication layer are adapted
 * by copying their error and error flag and tagging the source as DeviceProject. The error-only
 * constructor and FromError always set HasError and leave the value null. Properties are set only
 * in the constructors.
 */
using System.Globalization;
using System.Linq;
using System.Text;
using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;

namespace Lanrovel.Implementations.Parameter
{
    internal class ParameterResult : IParameterResult
    {
        /// <summary>
        /// For a value already at hand: no error, and the caller's value and source are kept.
        /// </summary>
        public ParameterResult(IParameter parameter, IParameterValue parameterValue, ParameterValueDataSource dataSource)
        {
            this.Parameter = parameter;

            this.Error = null;
            this.HasError = false;

            this.ParameterValue = parameterValue;
            this.DataSource = dataSource;
        }
		public ParameterResult(IParameter parameter, IResult<IItemDefinition, object> readResult)
        {
			this.Parameter = parameter;

            this.Error = readResult.ErrorObject;
			this.HasError = readResult.HasError;

            // The raw ResultObject is wrapped in a new ParameterValue even when HasError is true.
            this.ParameterValue = new ParameterValue(parameter, null, readResult.ResultObject);
            this.DataSource = ParameterValueDataSource.DeviceProject;
        }

        public ParameterResult(IParameter parameter, IResult<IItem, object> readResult)
        {
            this.Parameter = parameter;

            this.Error = readResult.ErrorObject;
            this.HasError = readResult.HasError;

            this.ParameterValue = new ParameterValue(parameter, null, readResult.ResultObject);
            this.DataSource = ParameterValueDataSource.DeviceProject;
        }

        /// <summary>
        /// A write result only carries a bool, so the value that was written is passed in
        /// separately and kept as this result's value.
        /// </summary>
        public ParameterResult(IParameter parameter, IResult<IItemDefinition, bool> writeResult, IParameterValue parameterValue)
        {
            this.Parameter = parameter;

            this.Error = writeResult.ErrorObject;
            this.HasError = writeResult.HasError;

            this.ParameterValue = parameterValue;
            this.DataSource = ParameterValueDataSource.DeviceProject;
        }

        public ParameterResult(IParameter parameter, object errorObject, ParameterValueDataSource dataSource)
        {
            this.Parameter = parameter;

            this.Error = errorObject;
            this.HasError = true;

            this.ParameterValue = null;
            this.DataSource = dataSource;
        }

        /// <summary>
        /// Same as the error constructor; HasError is true even when errorObject is null.
        /// </summary>
        public static ParameterResult FromError(IParameter parameter, object errorObject, ParameterValueDataSource dataSource)
        {
            return new ParameterResult(parameter, errorObject, dataSource);
        }

        public IParameter Parameter { get; private set; }

        public IParameterValue ParameterValue { get; private set; }

        public ParameterValueDataSource DataSource { get; private set; }

        public object Error { get; private set; }

        public bool HasError { get; private set; }

        /// <summary>
        /// Produces text such as "Par P, Val V, Err null, Source DeviceProject". With no parameter
        /// the text starts at ", Val". Invariant culture keeps the formatting independent of the
        /// user's locale.
        /// </summary>
        public override string ToString()
        {
            var sb = new StringBuilder();

            if (this.Parameter != null)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, "Par {0}", this.Parameter);
            }

            if (this.ParameterValue != null)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, ", Val {0}", this.ParameterValue);
            }
            else
            {
                sb.Append(", Val null");
            }

            if (this.Error != null)
            {
                sb.AppendFormat(CultureInfo.InvariantCulture, ", Err {0}", this.Error);
            }
            else
            {
                sb.Append(", Err null");
            }

            sb.AppendFormat(CultureInfo.InvariantCulture, ", Source {0}", this.DataSource);

            return sb.ToString();
        }
    }
}
