/*
 * Prompts for upload and login on a connection, each answering with a bool, plus an abort flag.
 */
using Lanrovel.Engineering.Communication.Contracts.Model;

namespace Lanrovel.Model.Device.Identification
{
    public interface IIdentificationProcessHandler
    {
        bool IsAborted { get; }

        bool AskUserForUpload(IConnection connection);

        bool Login(IConnection connection);
    }
}
