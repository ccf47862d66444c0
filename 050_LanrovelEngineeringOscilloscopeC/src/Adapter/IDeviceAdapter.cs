using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using System.Xml;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// Delegate ParameterValueChanged
	/// </summary>
	public delegate void ParameterValueChanged( IAddress parameterAddress, INumber value );

	/// <summary>
	///     Interface of a device adapter.
	///     Defines the protocol-specific communication between
	///     device and scope.
	/// </summary>
	public interface IDeviceAdapter
	{
		/// <summary>
		/// Cleanups this instance.
		/// </summary>
		void Cleanup();

		/// <summary>
		/// Gets the device's firmware version.
		/// </summary>
		/// <returns></returns>
		Version FirmwareVersion();

		/// <summary>
		/// Gets the state of the connection.
		/// </summary>
		/// <value> The connection state. </value>
		ConnectionState ConnectionState
		{
			// This reflects the last state. Changes are announced through ConnectionStateChanged.
			get;
		}

		/// <summary>
		/// Occurs when the connection state changed.
		/// </summary>
		event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;

		/// <summary>
		/// When this is true, callers should not expect the write methods to succeed.
		/// </summary>
		bool IsReadOnly
		{
			get;
		}

		/// <summary>
		/// While this is true, writes may be collected until CommitWritingParameterValues is
		/// called.
		/// </summary>
		bool IsParameterBlockWritingActive
		{
			get; set;
		}

		// <summary>
		// Commit the writing of parameter values including the TCP flush.
		// This method has no data returning on a multi - value writing to increase speed by timing.
		// Hence the returning value should be not relevant.
		// </summary>
		void CommitWritingParameterValues();

		/// <summary>
		/// Writes the parameter value.
		/// </summary>
		/// <param name="parameterAddress">The parameter address.</param>
		/// <param name="value">The value.</param>
		void WriteParameterValue( IAddress parameterAddress, INumber value );

		/// <summary>
		/// Writes the raw parameter value (protocol specific, i.e. network byte order, etc.).
		/// </summary>
		/// <param name="parameterAddress">The parameter address.</param>
		/// <param name="rawValue">The raw value.</param>
		void WriteParameterRawValue( IAddress parameterAddress, INumber rawValue );

		// <summary>
		// Reads the parameter value representation.
		//
		// Value representation means for example "a PWM frequency value", whereby
		// raw representation means "a byte representation following the net layer order".
		// </summary>
		/// <summary>
		/// Reads the parameter value.
		/// </summary>
		/// <param name="parameterAddress">The parameter address.</param>
		/// <returns></returns>
		INumber ReadParameterValue( IAddress parameterAddress );

		/// <summary>
		/// Reads the parameter raw value (protocol specific, i.e. network byte order, etc.).
		/// </summary>
		/// <param name="parameterAddress">The parameter address.</param>
		/// <returns></returns>
		INumber ReadParameterRawValue( IAddress parameterAddress );

		/// <summary>
		/// Reads the parameter value text.
		/// </summary>
		/// <param name="parameterAddress">The parameter address.</param>
		/// <returns></returns>
		string ReadParameterValueText( IAddress parameterAddress );

		/// <summary>
		/// Gets the parameter display name as text.
		/// </summary>
		/// <param name="parameterAddress">The parameter address.</param>
		/// <param name="returnNameTextAfterFirstSemicolon">if set to <c>true</c> [return name text after first semicolon].</param>
		/// <returns>The parameter display name as text.</returns>
		string GetParameterDisplayName( IAddress parameterAddress, bool returnNameTextAfterFirstSemicolon = false );

		/// <summary>
		/// Gets the parameter value from an parameter result - object.
		/// </summary>
		/// <param name="parameterResult">The parameter result.</param>
		/// <returns>The parameter value from in given parameter result.</returns>
		INumber GetParameterValueFromParameterResult( object parameterResult );

		/// <summary>
		/// True if the device implementation has such a parameter.
		/// </summary>
		/// <param name="parameterAddress">The parameter address.</param>
		/// <returns></returns>
		bool HasParameter( IAddress parameterAddress );

		/// <summary>
		/// Gets the signal source collection.
		/// </summary>
		/// <param name="name">The name.</param>
		/// <returns>Thesignal source collection</returns>
		ISignalSourceCollection GetSignalSourceCollection( string name );

		/// <summary>
		/// Gets the value of the description property.
		/// </summary>
		/// <param name="propertyName">The property name.</param>
		/// <returns>The value of the description property</returns>
		INumber GetDescriptionPropertyValue( string propertyName );

		/// <summary>
		/// Determines whether the specified file exist at the device.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <returns></returns>
		bool FileExists( string fileName );

		/// <summary>
		/// Gets the size of the file.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <returns></returns>
		uint GetFileSize( string fileName );

		/// <summary>
		/// Uploads the file from the device.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <returns></returns>
		byte[] UploadFile( string fileName );

		/// <summary>
		/// Loads the symbol file from the device.
		/// </summary>
		/// <param name="fileName">The file name.</param>
		/// <returns></returns>
		byte[] LoadSymbolFile(string fileName);

		/// <summary>
		/// Loads the XML description file from the device.
		/// </summary>
		/// <param name="fileNamePattern">The file name pattern.</param>
		/// <returns></returns>
		XmlDocument LoadDescriptionFile(string fileNamePattern);

		/// <summary>
		/// Gets a device's identification data container instance.
		/// </summary>
		/// <value>The device identification data.</value>
		IDeviceIdentificationData DeviceIdentificationData
		{
			// This describes the connected device and is separate from the firmware version.
			get;
		}

		/// <summary>
		/// Gets the encoded device type.
		/// </summary>
		/// <returns></returns>
		string GetEncodedType();
	}
}
