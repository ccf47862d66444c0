using System.Collections.ObjectModel;

namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// This is an immutable result holder that records which set option and axis filter produced
    /// the list, so a consumer can tell how it was filtered.
    /// </summary>
    public class RawParameterData
    {
        public RawParameterData(ReadOnlyCollection<IParameterValue> parameterList, ParameterSet parameterSetOptions, ParameterAxis axisFilter)
        {
            // The collection is stored as given. It is read-only through this reference but is not
            // copied.
            ParameterList = parameterList;
            ParameterSetOptions = parameterSetOptions;
            AxisFilter = axisFilter;
        }

        /// <summary>
        /// Gets the options that were used to get the parameters.
        /// </summary>
        public ParameterSet ParameterSetOptions { get; private set; }

        /// <summary>
        /// Gets the axis filter that was used to get the parameters.
        /// </summary>
        public ParameterAxis AxisFilter { get; private set; }

        /// <summary>
        /// Gets the parameter data.
        /// </summary>
        public ReadOnlyCollection<IParameterValue> ParameterList { get; private set; }
    }
}
