/*
 * Defines how the safety parts talk to a device. They read and write parameters by address and
 * subaddress, move and delete files through binary readers and writers, and ask for or watch the
 * connection state. Each device call takes the host's untyped device object, and most return a
 * CommunicationResult whose Data holds what was read. The adapter is disposable, so whoever holds
 * it must dispose it.
 */
using System;
using System.IO;

namespace Lanrovel.Safety.Integration.Adapters
{
    public interface ICommunicationAdapter : ISafetyAdapter, IDisposable
    {
        CommunicationResult ReadParameter(object engineeringDevice, int parameterAddress, int parameterSubaddress);

        CommunicationResult WriteParameter(object engineeringDevice, int parameterAddress, int parameterSubaddress, object value, Type type);

        CommunicationResult DownloadFile(object engineeringDevice, string filePath, BinaryReader reader, int length);

        CommunicationResult UploadFile(object engineeringDevice, string filePath, BinaryWriter writer);

        CommunicationResult DeleteFile(object engineeringDevice, string filePath);

        ConnectionState GetConnectionState(object engineeringDevice);

        CommunicationResult ActivateOpticalTracking(object engineeringDevice);

        CommunicationResult DeactivateOpticalTracking(object engineeringDevice);

        CommunicationResult StopBackgroundCommunication(object engineeringDevice, object client);

        CommunicationResult RestartBackgroundCommunication(object engineeringDevice, object client);

        event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;
    }
}
