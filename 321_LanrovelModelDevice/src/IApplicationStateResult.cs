/*
 * Contract for an application state result: the state and any error object.
 */
namespace Lanrovel.Model.Device
{
    public interface IApplicationStateResult
    {
        ApplicationState Result { get; }

        bool HasError { get; }

        object ErrorInstance { get; }
    }
}
