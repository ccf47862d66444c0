namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    using Engineering.Parameter.Contracts.Model;
    using global::System.Collections.Generic;

    /// <summary>
    /// Holds one ParamSet block, mapping CodeId or IndexId to the raw value text.
    /// </summary>
    internal class ParameterSetGdc
    {
        public ParameterSetGdc(int number)
        {
            this.Number = number;
        }

        /// <summary>
        /// Gets the number of the parameter set.
        /// </summary>
        public int Number { get; private set; }

        /// <summary>
        /// Keys are unique, so a later entry with the same id replaces the earlier one.
        /// </summary>
        public Dictionary<ParameterId, object> Values = new Dictionary<ParameterId, object>();

        /// <summary>
        /// Gets the parameter value count of this parameter set.
        /// </summary>
        public int ParameterValueCount
        {
            get { return this.Values.Count; }
        }
    }
}
