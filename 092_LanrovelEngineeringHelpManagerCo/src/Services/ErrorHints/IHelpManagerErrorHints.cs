/*
 * Contract for per-device error hints, each pairing an error number with cause, remedies and
 * response text, with a load step and a lookup by device and number.
 */
using Lanrovel.Model.Device;

namespace Lanrovel.Engineering.HelpManager.Contracts.Services.ErrorHints
{
    public interface IErrorHint
    {
        int ErrorNumber { get; set; }
        string Cause { get; set; }
        string Remedies { get; set; }
        string Response { get; set; }
    }

    [Service]
    public interface IHelpManagerErrorHints
    {
        void LoadErrorHints(IDevice device);

        IErrorHint GetErrorHintData(IDevice device, int errorNumber);
    }
}
