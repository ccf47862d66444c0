// The project's own dependency contract, which no part holds: the device-description tables
// (Dep8400*, Depi5xx) take it, and PostChangeFunctionDependency (509) implements it.
namespace Lanrovel.Contracts.Dependencies
{
    /// <summary>
    /// What a dependency method of a device-description table sees of the parameter that was set,
    /// and how it reads and schedules the values of other parameters, by code and subcode.
    /// </summary>
    public interface IDependencyFacade
    {
        object NewValue { get; }

        int Code { get; }

        int SubCode { get; }

        object GetValue(int code, int subCode);

        void SetValue(int code, int subCode, object value);

        bool IsVerified(int code, int subCode);
    }
}
