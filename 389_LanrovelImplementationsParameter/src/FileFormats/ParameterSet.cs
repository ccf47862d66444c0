namespace Lanrovel.Implementations.ParameterFileManager.FileFormats
{
    using Engineering;
    using Engineering.Parameter.Contracts.Model;
    using Engineering.ParameterFileManager.Contracts.Model;
    using global::System.Collections.Generic;

    /// <summary>
    /// The values of one parameter set that a file format read and evaluated against a device,
    /// as GdcFormat and LdaFormat fill it; handed on through IParameterSetValues.
    /// </summary>
    internal class ParameterSet : IParameterSetValues
    {
        public ParameterSet(int number)
        {
            this.Number = number;
        }

        public int Number { get; private set; }

        public ReadOnlyCollection<IParameterValue> ParameterValues { get; set; }

        public ReadOnlyCollection<IParameterValue> ValidParameterValues { get; set; }

        public ReadOnlyCollection<IParameterValue> InvalidParameterValues { get; set; }

        public IDictionary<ParameterId, object> UnknownParameterValues { get; set; }

        public ReadOnlyCollection<object> AllImportedParameters { get; set; }
    }
}
