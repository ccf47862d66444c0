/*
 * Callback that StartRead and StartWrite take to receive a finished parameter result.
 */
namespace Lanrovel.Engineering.Parameter.Contracts.Model
{
    public interface IParameterResultNotification
    {
        void NotifyFinished(IParameterResult result);
    }
}
