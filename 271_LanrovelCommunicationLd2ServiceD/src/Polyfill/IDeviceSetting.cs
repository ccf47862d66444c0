using Lanrovel.Communication.Ld2.Service.Driver.Contracts;

namespace Lanrovel.Communication.Ld2.Service.Driver.Polyfill.Contracts
{
    /// <summary>
    /// One configured device type: the parameters to read and the expressions that decide the match
    /// and the block sizes.
    /// </summary>
    public interface IDeviceSetting
    {
        object[] AdvancedSettingsObjects { get; }

        string BooleanExpression { get; }

        string DeviceType { get; }

        int MaxReadBlockSize { get; }

        string MaxReadBlockSizeExpression { get; }

        int MaxWriteBlockSize { get; }

        string MaxWriteBlockSizeExpression { get; }

        IEnumerable<IParameterSetting> Parameters { get; }
    }

    public interface IParameterSetting
    {
        string BooleanExpression { get; }

        int ByteLength { get; }

        SoltanoDataType DataType { get; }

        ushort Index { get; }

        int OrderNumber { get; }

        ParameterResultBehaviour ResultBehaviour { get; }

        byte SubIndex { get; }

        string ValueExpression { get; }

        string VariableName { get; }
    }

    /// <summary>
    /// What a parameter that cannot be read means: Required fails the match, Optional leaves the
    /// variable at its default.
    /// </summary>
    public enum ParameterResultBehaviour
    {
        Required,
        Optional
    }

    /// <summary>
    /// Checks the signature of a signed configuration file; throws when it is invalid.
    /// </summary>
    public interface IConfigValidator
    {
        void CheckSignature(string file);
    }
}
