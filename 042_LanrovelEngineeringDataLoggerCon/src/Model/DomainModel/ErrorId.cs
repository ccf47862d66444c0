/*
 * NoError is 0 and the rest count up from 10, so SpecificationLoadError is 10, ValidationFailed 11
 * and FatalReadError 18.
 */
namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    public enum ErrorId
    {
        NoError = 0,
        SpecificationLoadError = 10,
        ValidationFailed,
        InvalidParameter,
        NoResponseToCommand,
        ErrorInReading,
        ModuleMismatched,
        InvalidTriggerConfiguration,
        InvalidProductType,
        FatalReadError
    }
}
