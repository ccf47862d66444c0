/*
 * Contract for a controller state result: the state and any error object.
 */
namespace Lanrovel.Model.Device
{
    public interface IControllerStateResult
    {
        ControllerState Result { get; }

        bool HasError { get; }

        object ErrorInstance { get; }
    }
}
