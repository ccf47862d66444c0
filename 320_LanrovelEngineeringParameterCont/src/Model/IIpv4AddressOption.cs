namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    /// <summary>
    /// Describes an IP v4 address option; the value is the address as an unsigned integer.
    /// </summary>
    /// <remarks>This interface extends <see cref="IParameterOption"/>.</remarks>
    public interface IIpv4AddressOption : IParameterOption
    {
    }
}
