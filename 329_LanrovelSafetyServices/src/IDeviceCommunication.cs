/*
 * Low-level device communication: reading and writing parameters by address and subaddress, file
 * download, upload and delete, pausing and restarting background communication for a client, and
 * connection state. Parameter access and connection state each come in two forms, one for the
 * current device and one taking an engineering device object, and WriteParameter receives the
 * value together with its Type. Because it extends IAdapterService, every implementer also carries
 * an adapter controller.
 */
using System;
using System.IO;
using Lanrovel.Safety.Integration;
using Lanrovel.Safety.Integration.Adapters;

namespace Lanrovel.Safety.Services;

public interface IDeviceCommunication
	: IAdapterService
{
	CommunicationResult ReadParameter( int parameterAddress, int parameterSubaddress );
	CommunicationResult WriteParameter( int parameterAddress, int parameterSubaddress, object value, Type type );

	CommunicationResult ReadParameter( object engineeringDevice, int parameterAddress, int parameterSubaddress );
	CommunicationResult WriteParameter( object engineeringDevice, int parameterAddress, int parameterSubaddress, object value, Type type );

	CommunicationResult DownloadFile( string filePath, BinaryReader reader, int length );
	CommunicationResult UploadFile( string filePath, BinaryWriter writer );
	CommunicationResult DeleteFile( string filePath );

	CommunicationResult StopBackgroundCommunication( object client );
	CommunicationResult RestartBackgroundCommunication( object client );

	ConnectionState ConnectionState { get; }
	ConnectionState GetConnectionState( object engineeringDevice );
}
