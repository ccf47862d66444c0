namespace Lanrovel.Communication.Ld2.Service.Contracts;

/// <summary>
/// Address of one device as a driver parses it; ConnectionString is its text form.
/// </summary>
public interface IConnectionAddress
{
    string ConnectionString { get; }
}
