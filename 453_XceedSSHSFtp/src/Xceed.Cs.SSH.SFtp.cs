/*
 * Implements an SFtp client on top of an SSH packet I/O manager. Connect registers the SFtp
 * payload types and exchanges INIT and VERSION packets, which fixes the protocol version. When the
 * caller asks for the default version, Connect may also switch to version 6 through the server's
 * "versions" extension. Each later operation fills a request payload with an ID from the shared
 * generator, sends it, and blocks in ReceiveRequestPayload until MatchRequestID finds a reply
 * carrying that ID. Replies are either the expected payload or a status, and most non-OK statuses
 * become SFtpStatusResponseException. Connect must run first, because every other call uses the
 * manager, trace writer and generator it stores.
 */
using System;
using System.Collections.Generic;

namespace Xceed.SSH.SFtp
{



	public class SFtp
	{


		#region protected data members

		/// <summary>
		/// Stays null until Connect has finished the whole version exchange, so Connected is true
		/// only after a successful handshake; Disconnect sets it back to null.
		/// </summary>
		protected Core.SSHPacketIOManager PacketIOManagerInternal = null;
		protected Core.ISSHTraceWriter TraceWriterInternal = null;
		/// <summary>
		/// The INIT payload sent to the server; its Version is raised to 6 if re-negotiation
		/// succeeds.
		/// </summary>
		protected InitPayload ClientVersionInternal = null;
		/// <summary>
		/// Holds the same object as the VERSION reply, so a Version change made during
		/// re-negotiation is visible through it.
		/// </summary>
		protected VersionPayload ServerVersionInternal = null;
		/// <summary>
		/// -1 means not yet cached; EffectiveServerVersion fills it from ServerVersionInternal on
		/// first read.
		/// </summary>
		protected int EffectiveServerVersionInternal = -1;

		/// <summary>
		/// Taken from the utility manager at Connect and returned by read calls that meet end of
		/// file.
		/// </summary>
		protected byte[] EmptyBufferInternal = null;

		/// <summary>
		/// Supplies the RequestID for every request; replies are matched back to requests by this
		/// value.
		/// </summary>
		protected Core.ISSHSequenceNumberGenerator RequestIDGeneratorInternal = null;
		#endregion

		#region ctors

		public SFtp()
		{
		}
		#endregion

		public bool Connected
		{
			get
			{
				return PacketIOManagerInternal != null;
			}
		}

		public Core.SSHPacketIOManager PacketIOManager
		{
			get
			{
				return PacketIOManagerInternal;
			}
		}

		public
		InitPayload
		ClientVersion
		{
			get { return ClientVersionInternal; }
		}

		public
		VersionPayload
		ServerVersion
		{
			get { return ServerVersionInternal; }
		}

		/// <summary>
		/// The SFtp version in effect. On first access after connecting, it is taken
		/// from the server's version, which reflects a successful version negotiation.
		/// </summary>
		public
		int
		EffectiveServerVersion
		{
			get
			{
				// Caches lazily and only when a server version exists, so a read made before
				// Connect returns -1 and tries again next time. Neither Connect nor Disconnect
				// resets a value already cached.
				if( EffectiveServerVersionInternal < 0 )
					if( ServerVersionInternal != null )
						EffectiveServerVersionInternal = ServerVersionInternal.Version;
				return EffectiveServerVersionInternal;
			}
		}

		/// <summary>
		/// packetIOManager is dereferenced at once, so it must not be null. If the server's version
		/// is neither the requested one nor 3 or 6, UnsupportedSFtpVersionException is thrown and
		/// the object stays disconnected.
		/// </summary>
		public void Connect( int sftpVersion, Core.SSHPacketIOManager packetIOManager, Core.ISSHSequenceNumberGenerator sequenceNumberGenerator )
		{
			RequestIDGeneratorInternal = sequenceNumberGenerator;
			TraceWriterInternal = packetIOManager.ConnectionManager.TraceWriter;
			EmptyBufferInternal = packetIOManager.ConnectionManager.UtilityManager.EmptyBuffer;

			// Add SFtp packet types to the container
			packetIOManager.AddPacketPayloadType<InitPayload>( (byte)SFtpConstants.PayloadType.SSH_FXP_INIT );
			// Registering these types lets the manager build the right payload class for each
			// incoming SFtp type byte, which the typed ReceivePayload calls below depend on.
			packetIOManager.AddPacketPayloadType<VersionPayload>( (byte)SFtpConstants.PayloadType.SSH_FXP_VERSION );
			packetIOManager.AddPacketPayloadType<StatusResponsePayload>( (byte)SFtpConstants.PayloadType.SSH_FXP_STATUS );
			packetIOManager.AddPacketPayloadType<HandleResponsePayload>( (byte)SFtpConstants.PayloadType.SSH_FXP_HANDLE );
			packetIOManager.AddPacketPayloadType<DataResponsePayload>( (byte)SFtpConstants.PayloadType.SSH_FXP_DATA );
			packetIOManager.AddPacketPayloadType<NameResponsePayload>( (byte)SFtpConstants.PayloadType.SSH_FXP_NAME );
			packetIOManager.AddPacketPayloadType<AttrsResponsePayload>( (byte)SFtpConstants.PayloadType.SSH_FXP_ATTRS );

			// Exchange version
			ClientVersionInternal = new InitPayload();
			// Any non-zero sftpVersion is sent as given, and no re-negotiation is tried.
			ClientVersionInternal.Version = sftpVersion;
			// 0=use default. Request version 3, then try to re-negotiate to version 6
			bool versionRenegotiate;
			// The assignment inside the condition records whether the default was asked for. For
			// example, sftpVersion 0 sends version 3 and sets versionRenegotiate, while
			// sftpVersion 6 sends 6 and skips the re-negotiation block.
			if( versionRenegotiate = sftpVersion == 0 )
				ClientVersionInternal.Version = 3;
			TraceWriterInternal.WriteLine( "SFtp.Connect(): Client requests version '{0}' of SFtp {1}",
				ClientVersionInternal.Version, versionRenegotiate ? "with an aim to re-negotiate, if possible" : "" );

			packetIOManager.SendPayload( ClientVersionInternal );
			// Blocks until a VERSION payload arrives, with no request-ID matching, because the
			// VERSION reply to INIT carries no request ID.
			VersionPayload versionPayload = packetIOManager.ReceivePayload<VersionPayload>();
			bool selectSucceeded;
			ServerVersionInternal = versionPayload;
			TraceWriterInternal.Write( "SFtp.Connect(): Client requested version '{1}'. SFtp server specified version '{0}' of the SFtp protocol.",
				versionPayload.Version, ClientVersionInternal.Version );
			// Extension names are only traced here; the re-negotiation block below looks them up
			// again.
			int numReceivedExtensions = versionPayload.Extensions.Count;
			if( numReceivedExtensions > 0 )
			{
				TraceWriterInternal.WriteLine( " Server extensions:" );
				for( int i = 0; i < numReceivedExtensions; i++ )
				{
					TraceWriterInternal.WriteLine( "  - {0}", versionPayload.Extensions[ i ] );
				}
			}
			else
				TraceWriterInternal.WriteLine( " No server extensions received." );

			if( versionRenegotiate )
			{
				const string Versions = "versions";
				// Searches the extension names for "versions", ignoring case. The index found is
				// then used on ExtensionData, so the names and their data must stay at matching
				// positions.
				int iVersions = versionPayload.Extensions.FindIndex( item => string.Compare( item, Versions, StringComparison.OrdinalIgnoreCase ) == 0 );
				selectSucceeded = iVersions >= 0;
				if( selectSucceeded )
				{
					VersionSelectPayload versionSelect = new VersionSelectPayload();
					byte[] versionsData = versionPayload.ExtensionData[ iVersions ];
					TraceWriterInternal.WriteLine( "SFtp.Connect(): 'versions' extension found. {0} bytes", versionsData.Length );
					string[] props;
					// The extension data is read as ASCII and split on commas; for example,
					// "3,4,5,6" gives the list "3", "4", "5", "6".
					string strVersions = System.Text.Encoding.ASCII.GetString( versionsData );
					TraceWriterInternal.WriteLine( "SFtp.Connect(): server supports versions {0}", strVersions );
					props = strVersions.Split( ',' );
					// The predicate reads versionSelect.VersionFromList when Array.Find runs, not
					// when the lambda is created.
					Predicate<string> matchVersion6 = item => string.Compare( item, versionSelect.VersionFromList, StringComparison.OrdinalIgnoreCase ) == 0;
					// This "6" must be set before Array.Find, because it is the value the
					// predicate compares against. Find then stores back the matching list entry,
					// or null if the server lists no "6".
					versionSelect.VersionFromList = "6";
					versionSelect.VersionFromList = Array.Find( props, matchVersion6 );
					if( versionSelect.VersionFromList != null )
					{
						TraceWriterInternal.WriteLine( "SFtp.Connect(): re-negotiating to version {0}", versionSelect.VersionFromList );
						packetIOManager.SendPayload( versionSelect );
						// Re-negotiation is one request and one status reply. A non-OK or null
						// status leaves both version objects as they were, and the check below
						// then runs on the original numbers.
						StatusResponsePayload status = packetIOManager.ReceivePayload<StatusResponsePayload>();
						if( status != null && status.Code == SFtpConstants.StatusResponse.SSH_FX_OK )
						{
							TraceWriterInternal.WriteLine( "SFtp.Connect(): re-negotiation successful. Version {0} is now in effect", versionSelect.VersionFromList );
							// Both sides are set to 6 so the agreement check below sees equal
							// versions. Because ServerVersionInternal is the same object as
							// versionPayload, serverVersionNumber also reads 6.
							ClientVersionInternal.Version = 6;
							ServerVersionInternal.Version = 6;
						}
					}
					else
					{
						TraceWriterInternal.WriteLine( "SFtp.Connect(): can't re-negotiate" );
					}
				}
				else
				{
					TraceWriterInternal.WriteLine( "SFtp.Connect(): server doesn't support version re-negotiation." );
				}
			}
			int serverVersionNumber = versionPayload.Version;
			// Equal versions are accepted, and any server version of 3 or 6 is accepted too. For
			// example, a request for 3 answered with 6 passes, but a reply of 4 to a request for 3
			// throws.
			if( serverVersionNumber == ClientVersionInternal.Version )
				TraceWriterInternal.WriteLine( "SFtp.Connect(): Client and server agree on using version '{0}' of the SFtp protocol.", serverVersionNumber );
			else
				if( serverVersionNumber == 3 ||
					serverVersionNumber == 6 )
					TraceWriterInternal.WriteLine( "SFtp.Connect(): Client agrees to use version '{0}' of the SFtp protocol.", serverVersionNumber );
				else
					throw new UnsupportedSFtpVersionException( this.ClientVersionInternal.Version, serverVersionNumber );

			// Stored last, so an exception anywhere above leaves Connected false.
			PacketIOManagerInternal = packetIOManager;
		}

		public void Disconnect()
		{
			// Only drops the reference and sends nothing. Payload types registered on the manager
			// stay registered, and later operations will dereference the null field.
			PacketIOManagerInternal = null;
		}

		/// <summary>
		/// Returns the raw reply, which is either a NameResponsePayload or a StatusResponsePayload
		/// because only those two types are passed to ReceiveRequestPayload. The overloads below
		/// interpret it.
		/// </summary>
		public Core.SSHPacketPayload GetRealPath( string path, SFtpConstants.RealPathControl? realPathControl, params string[] composePath )
		{
			RealPathPayload realPath = new RealPathPayload();

			realPath.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			realPath.OriginalPath = path;
			realPath.ControlByte = realPathControl;
			// ComposePaths receives every extra path given through params; an empty params array
			// adds nothing.
			realPath.ComposePaths.AddRange( composePath );

			TraceWriterInternal.WriteLine( "SFtp.GetRealPath() '{0}', ControlByte: '{1}' ComposePaths: '{2}'",
				realPath.OriginalPath, realPath.ControlByte, Core.SSHNameList.ToString( realPath.ComposePaths ) );

			PacketIOManagerInternal.SendPayload( realPath );

			Core.SSHPacketPayload response = ReceiveRequestPayload( realPath.RequestID, typeof( NameResponsePayload ), typeof( StatusResponsePayload ) );
			return response;
		}

		public string GetRealPath( string path, SFtpConstants.RealPathControl? realPathControl, out Attrs attributes, params string[] composePath )
		{
			Core.SSHPacketPayload reply;
			SFtpStatusResponseException ignoreException;
			// throwException is true here, so a status reply throws and ignoreException is never
			// read.
			return GetRealPath( path, realPathControl, true, true, out reply, out attributes, out ignoreException, composePath );
		}

		public string GetRealPath( string path, SFtpConstants.RealPathControl? realPathControl, out Attrs attributes, out SFtpStatusResponseException exception, params string[] composePath )
		{
			Core.SSHPacketPayload reply;
			// throwException is false here, so a status reply comes back through exception and the
			// method returns null.
			return GetRealPath( path, realPathControl, false, true, out reply, out attributes, out exception, composePath );
		}

		/// <param name="path"></param>
		/// <param name="realPathControl"></param>
		/// <param name="getAttributes"><b>true</b> to trigger a call to GetItemAttributes() on servers older than version 6, <b>false</b> to return the attributes of the reply</param>
		/// <param name="attributes"></param>
		/// <param name="exception"></param>
		/// <param name="composePath"></param>
		/// <returns></returns>
		/// <exception cref="SFtpException">
		///   Thrown when the NameResponsePayload received from the server contains no filename.
		/// </exception>
		public string GetRealPath(
			string path,
			SFtpConstants.RealPathControl? realPathControl,
			bool throwException,
			// True triggers a call to GetItemAttributes()
			bool getAttributes,
			out Core.SSHPacketPayload reply,
			out Attrs attributes,
			out SFtpStatusResponseException exception,
			params string[] composePath )
		{
			// Wraps the raw-reply overload; reply is handed back to the caller whatever its type.
			reply = GetRealPath( path, realPathControl, composePath );

			NameResponsePayload nameResponse = reply as NameResponsePayload;
			if( nameResponse != null )
			{
				exception = null;
				string item = string.Empty;
				// A name reply may list several entries; only the first is used. An empty list
				// throws SFtpException even when throwException is false.
				int r = nameResponse.FilenameAttributesPairs.Length;
				if( r > 0 )
				{
					item = nameResponse.FilenameAttributesPairs[ 0 ].Filename;

					attributes = nameResponse.FilenameAttributesPairs[ 0 ].Attributes;

					// More than 1 filename may be found. This will return just the first.
					string longname = nameResponse.FilenameAttributesPairs[ 0 ].Longname;
					// Uses the field, not the property. If the property has not been read since
					// connecting, the field is still -1 and counts as below 6, so a separate
					// attribute request is made.
					if( getAttributes && EffectiveServerVersionInternal < 6 )
					{
						attributes = this.GetItemAttributes( item, SFtpConstants.ValidAttributeFlags.None );
					}
				}
				else
				{
					throw new SFtpException( "GetRealPath()'s reply did not contain any filenames." );
				}
				return item;
			}
			else
			{
				// The cast is safe because the reply can only be a name or a status payload.
				StatusResponsePayload statusResponse = (StatusResponsePayload)reply;
				exception = new SFtpStatusResponseException( statusResponse,
					"SFtp.GetRealPath( {0} ) got a status: {1}: {2}.", path, statusResponse.Code, statusResponse.Message );
				if( throwException )
					throw exception;
				// Reached only when throwException is false; exception has already been set for
				// the caller.
				attributes = null;
				return null;
			}
		}

		/// <summary>
		/// Returns null when the server reports no such file or path, and throws for every other
		/// non-OK status. Callers can therefore treat null as "does not exist".
		/// </summary>
		public Attrs GetItemAttributes( string path, SFtpConstants.ValidAttributeFlags desiredAttributes )
		{
			GetFileAttributesPayload getFileAttributesPayload = new GetFileAttributesPayload();

			getFileAttributesPayload.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			getFileAttributesPayload.Path = path;
			getFileAttributesPayload.Flags = desiredAttributes;

			TraceWriterInternal.WriteLine( "SFtp.GetItemAttributes() '{0}', Desired: '{1}'", getFileAttributesPayload.Path, getFileAttributesPayload.Flags );

			PacketIOManagerInternal.SendPayload( getFileAttributesPayload );

			Core.SSHPacketPayload reply = ReceiveRequestPayload( getFileAttributesPayload.RequestID, typeof( AttrsResponsePayload ), typeof( StatusResponsePayload ) );

			AttrsResponsePayload response = reply as AttrsResponsePayload;
			if( response != null )
			{
				Attrs attributes = response.Attributes;
				TraceWriterInternal.WriteLine( "SFtp.GetItemAttributes() received AttrsResponse. {0}", attributes.ToString() );
				return attributes;
			}
			else
			{
				StatusResponsePayload statusResponse = ( StatusResponsePayload )reply;

				TraceWriterInternal.WriteLine( "SFtp.GetItemAttributes() received status code '{0}'", statusResponse.Code );

				if( ( statusResponse.Code == SFtpConstants.StatusResponse.SSH_FX_NO_SUCH_FILE ) ||
					( statusResponse.Code == SFtpConstants.StatusResponse.SSH_FX_NO_SUCH_PATH ) )
				{
					return null;
				}
				else
				{
					throw new SFtpStatusResponseException( statusResponse, "SFtp.GetItemAttributes( \"{0}\" ) got a status: {1}: {2}.", path, statusResponse.Code, statusResponse.Message );
				}
			}
		}

		/// <summary>
		/// Same request and reply rules as the path overload, but it asks about an already open
		/// handle, such as one returned by OpenFile or OpenDirectory.
		/// </summary>
		public Attrs GetItemAttributes( byte[] handle, SFtpConstants.ValidAttributeFlags desiredAttributes )
		{
			GetOpenFileAttributesPayload getFileAttributesPayload = new GetOpenFileAttributesPayload();

			getFileAttributesPayload.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			getFileAttributesPayload.Handle = handle;
			getFileAttributesPayload.Flags = desiredAttributes;

			TraceWriterInternal.WriteLine( "SFtp.GetItemAttributes() <{0}>, Desired: '{1}'", getFileAttributesPayload.Handle, getFileAttributesPayload.Flags );

			PacketIOManagerInternal.SendPayload( getFileAttributesPayload );

			Core.SSHPacketPayload reply = ReceiveRequestPayload( getFileAttributesPayload.RequestID, typeof( AttrsResponsePayload ), typeof( StatusResponsePayload ) );

			AttrsResponsePayload response = reply as AttrsResponsePayload;
			if( response != null )
			{
				Attrs attributes = response.Attributes;
				TraceWriterInternal.WriteLine( "SFtp.GetItemAttributes() received AttrsResponse. {0}", attributes.ToString() );
				return attributes;
			}
			else
			{
				StatusResponsePayload statusResponse = ( StatusResponsePayload )reply;

				TraceWriterInternal.WriteLine( "SFtp.GetItemAttributes() received status code '{0}'", statusResponse.Code );

				if( ( statusResponse.Code == SFtpConstants.StatusResponse.SSH_FX_NO_SUCH_FILE ) ||
					( statusResponse.Code == SFtpConstants.StatusResponse.SSH_FX_NO_SUCH_PATH ) )
				{
					return null;
				}
				else
				{
					throw new SFtpStatusResponseException( statusResponse, "SFtp.GetItemAttributes( <{0}> ) got a status: {1}: {2}.", handle, statusResponse.Code, statusResponse.Message );
				}
			}
		}

		/// <summary>
		/// Sends a set-attributes request and expects only a status reply. Any code other than
		/// SSH_FX_OK is traced and then thrown as SFtpStatusResponseException.
		/// </summary>
		public void SetItemAttributes( string path, Attrs attributes )
		{
			SetFileAttributesPayload setFileAttributesPayload = new SetFileAttributesPayload( attributes );

			setFileAttributesPayload.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			setFileAttributesPayload.Path = path;

			TraceWriterInternal.WriteLine( "SFtp.SetItemAttributes() '{0}', Attrs: '{1}'", setFileAttributesPayload.Path, setFileAttributesPayload.Attributes );
			setFileAttributesPayload.Attributes.Validate( TraceWriterInternal );

			PacketIOManagerInternal.SendPayload( setFileAttributesPayload );

			StatusResponsePayload response = ReceiveRequestPayload<StatusResponsePayload>( setFileAttributesPayload.RequestID );

			if( response.Code != SFtpConstants.StatusResponse.SSH_FX_OK )
			{
				StatusResponsePayload statusResponse = response;

				TraceWriterInternal.WriteLine( "SFtp.SetItemAttributes() received status code '{0}'", statusResponse.Code );

				throw new SFtpStatusResponseException( statusResponse, "SFtp.SetItemAttributes( {0} ) got a status: {1}: {2}.", path, statusResponse.Code, statusResponse.Message );
			}
		}

		/// <summary>
		/// On versions below 6, existence means GetItemAttributes returned non-null. Any status
		/// exception it throws counts as false, and desiredType is not compared. On version 6 and
		/// above, one REALPATH with STAT_IF is sent, and the item exists only if it resolves and
		/// its type equals desiredType.
		/// </summary>
		public bool ItemExists( string path, SFtpConstants.ItemType desiredType, out Attrs attributes )
		{
			bool result;
			int effectiveVersion = this.EffectiveServerVersion;
			if( effectiveVersion < 6)
			{
				attributes = null;
				try
				{
					// Here attributes may end up null: when the item is missing, or when a status
					// exception left the earlier null in place.
					attributes = GetItemAttributes( path, SFtpConstants.ValidAttributeFlags.None );
					result = attributes != null;
				}
				catch( SFtpStatusResponseException )
				{
					result = false;
				}
			}
			else
			{
				SFtpStatusResponseException ignoreException;
				// The non-throwing overload is used, so a status reply ends up in ignoreException
				// instead of escaping. Because the version is at least 6, no extra attribute
				// request is made.
				GetRealPath( path, SFtpConstants.RealPathControl.SSH_FXP_REALPATH_STAT_IF, out attributes, out ignoreException );
				if( ignoreException == null )
				{
					result = attributes.Type == desiredType;
				}
				else
				{
					result = false;
				}
			}
			return result;
		}

		/// <summary>
		/// Sends a rename request; any reply code other than SSH_FX_OK throws, with both paths in
		/// the message.
		/// </summary>
		public void RenameItem( string oldPath, string newPath, SFtpConstants.RenameFlags flags )
		{
			RenameFilePayload rename = new RenameFilePayload();

			rename.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			rename.OldPath = oldPath;
			rename.NewPath = newPath;
			rename.Flags = flags;

			PacketIOManagerInternal.SendPayload( rename );

			StatusResponsePayload response = ReceiveRequestPayload<StatusResponsePayload>( rename.RequestID );

			if( response.Code != SFtpConstants.StatusResponse.SSH_FX_OK )
			{
				StatusResponsePayload statusResponse = response;

				throw new SFtpStatusResponseException( statusResponse, "SFtp.RenameItem( \"{0}\", \"{1}\" ) got a status: {2}: {3}.", oldPath, newPath, statusResponse.Code, statusResponse.Message );
			}
		}

		public void CreateFile( string path, Attrs attributes )
		{
			// SSH_FXF_CREATE_NEW asks the server to create the file, and any failure status from
			// OpenFile throws. On success the handle is closed at once, so the result is a new
			// file left on the server and no open handle.
			byte[] handle = OpenFile( path, attributes, SFtpConstants.AccessFlags.ACE4_WRITE_DATA | SFtpConstants.AccessFlags.ACE4_WRITE_ATTRIBUTES, SFtpConstants.OpenFileFlags.SSH_FXF_CREATE_NEW );

			CloseHandle( handle );
		}

		/// <summary>
		/// Sends a make-directory request with the given attributes; any reply code other than
		/// SSH_FX_OK throws.
		/// </summary>
		public void CreateDirectory( string path, Attrs attributes )
		{
			CreateDirectoryPayload createDirectory = new CreateDirectoryPayload();

			createDirectory.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			createDirectory.Path = path;
			createDirectory.Attributes = attributes;

			PacketIOManagerInternal.SendPayload( createDirectory );

			StatusResponsePayload response = ReceiveRequestPayload<StatusResponsePayload>( createDirectory.RequestID );

			if( response.Code != SFtpConstants.StatusResponse.SSH_FX_OK )
			{
				StatusResponsePayload statusResponse = response;

				throw new SFtpStatusResponseException( statusResponse, "SFtp.CreateDirectory( \"{0}\" ) got a status: {1}: {2}.", path, statusResponse.Code, statusResponse.Message );
			}
		}

		/// <summary>
		/// RemoveFile and RemoveDirectory send different request payloads but apply the same rule:
		/// any reply code other than SSH_FX_OK throws.
		/// </summary>
		public void RemoveFile( string path )
		{
			RemoveFilePayload removeFile = new RemoveFilePayload();

			removeFile.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			removeFile.Filename = path;

			PacketIOManagerInternal.SendPayload( removeFile );

			StatusResponsePayload response = ReceiveRequestPayload<StatusResponsePayload>( removeFile.RequestID );

			if( response.Code != SFtpConstants.StatusResponse.SSH_FX_OK )
			{
				StatusResponsePayload statusResponse = response;

				throw new SFtpStatusResponseException( statusResponse, "SFtp.RemoveFile( \"{0}\" ) got a status: {1}: {2}.", path, statusResponse.Code, statusResponse.Message );
			}
		}

		public void RemoveDirectory( string path )
		{
			RemoveDirectoryPayload removeDirectory = new RemoveDirectoryPayload();

			removeDirectory.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			removeDirectory.Path = path;

			PacketIOManagerInternal.SendPayload( removeDirectory );

			StatusResponsePayload response = ReceiveRequestPayload<StatusResponsePayload>( removeDirectory.RequestID );

			if( response.Code != SFtpConstants.StatusResponse.SSH_FX_OK )
			{
				StatusResponsePayload statusResponse = response;

				throw new SFtpStatusResponseException( statusResponse, "SFtp.RemoveDirectory( \"{0}\" ) got a status: {1}: {2}.", path, statusResponse.Code, statusResponse.Message );
			}
		}

		/// <summary>
		/// Returns the opaque handle from a HANDLE reply, which the caller must later pass to
		/// CloseHandle; a status reply always throws.
		/// </summary>
		public byte[] OpenDirectory( string path )
		{
			OpenDirectoryPayload openDirectory = new OpenDirectoryPayload();

			openDirectory.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			openDirectory.Path = path;

			PacketIOManagerInternal.SendPayload( openDirectory );

			Core.SSHPacketPayload reply = ReceiveRequestPayload( openDirectory.RequestID, typeof( HandleResponsePayload ), typeof( StatusResponsePayload ) );

			byte[] handle;
			HandleResponsePayload response = reply as HandleResponsePayload;
			if( response != null )
			{
				handle = response.Handle;
			}
			else
			{
				StatusResponsePayload statusResponse = ( StatusResponsePayload )reply;
				throw new SFtpStatusResponseException( statusResponse, "SFtp.OpenDirectory( \"{0}\" ) got a status: {1}: {2}.", path, statusResponse.Code, statusResponse.Message );
			}

			return handle;
		}

		public byte[] OpenFile( string path, Attrs attributes, SFtpConstants.AccessFlags desiredAccess, SFtpConstants.OpenFileFlags flags )
		{
			OpenFilePayload openFile = new OpenFilePayload();

			openFile.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			openFile.Filename = path;
			openFile.DesiredAccess = desiredAccess;
			openFile.Flags = flags;
			openFile.Attributes = attributes;

			// Only the trace differs by version. Below 6 it also shows the flags converted by
			// ToOpenFileFlagsV3. Reading the property here caches the effective version if it is
			// not cached yet.
			if( this.EffectiveServerVersion >= 6 )
			{
				TraceWriterInternal.WriteLine( "SFtp.OpenFile() '{0}', Access: '{1}', Flags: '{2}'", openFile.Filename, openFile.DesiredAccess, openFile.Flags );
			}
			else
			{
				TraceWriterInternal.WriteLine( "SFtp.OpenFile() '{0}', Access: '{1}', Flags: '{2}', V3 Flags: '{3}'", openFile.Filename, openFile.DesiredAccess, openFile.Flags, OpenFilePayload.ToOpenFileFlagsV3( openFile.DesiredAccess, openFile.Flags ) );
			}

			PacketIOManagerInternal.SendPayload( openFile );

			Core.SSHPacketPayload reply = ReceiveRequestPayload( openFile.RequestID, typeof( HandleResponsePayload ), typeof( StatusResponsePayload ) );

			byte[] handle;
			HandleResponsePayload response = reply as HandleResponsePayload;
			if( response != null )
			{
				handle = response.Handle;
			}
			else
			{
				StatusResponsePayload statusResponse = ( StatusResponsePayload )reply;
				throw new SFtpStatusResponseException( statusResponse, "SFtp.OpenFile( \"{0}\" ) got a status: {1}: {2}.", path, statusResponse.Code, statusResponse.Message );
			}

			return handle;
		}

		/// <summary>
		/// A non-OK status is only traced and never thrown, so closing cannot raise a status
		/// exception.
		/// </summary>
		public void CloseHandle( byte[] handle )
		{
			CloseHandlePayload closeHandle = new CloseHandlePayload();

			closeHandle.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			closeHandle.Handle = handle;

			PacketIOManagerInternal.SendPayload( closeHandle );

			StatusResponsePayload response = ReceiveRequestPayload<StatusResponsePayload>( closeHandle.RequestID );
			if( response.Code != SFtpConstants.StatusResponse.SSH_FX_OK )
			{
				StatusResponsePayload statusResponse = response;
				TraceWriterInternal.WriteLine( "SFtp.CloseHandle() for req#{2} got an unexpected status: {0}: {1}. Ignored", statusResponse.Code, statusResponse.Message, statusResponse.RequestID );
			}
		}

		public NameResponsePayload[] ReadDirectory( string path )
		{
			// Open, read and close run in that order on the same handle; the handle is closed only
			// after ReadDirectory(handle) returns.
			byte[] handle = OpenDirectory( path );
			NameResponsePayload[] items = ReadDirectory( handle );
			CloseHandle( handle );
			return items;
		}

		/// <summary>
		/// Each pass reuses one request payload but gives it a new RequestID, so every reply is
		/// matched to its own request. The loop ends on a status reply or on a name chunk flagged
		/// EndOfList. For example, two name chunks followed by an EOF status give an array of two.
		/// </summary>
		public NameResponsePayload[] ReadDirectory( byte[] handle )
		{
			List<NameResponsePayload> items = new List<NameResponsePayload>();

			ReadDirectoryPayload read = new ReadDirectoryPayload();
			Core.SSHPacketPayload result;
			NameResponsePayload resultChunk;
			do
			{
				read.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
				read.Handle = handle;

				PacketIOManagerInternal.SendPayload( read );

				result = ReceiveRequestPayload( read.RequestID, typeof( NameResponsePayload ), typeof( StatusResponsePayload ) );

				resultChunk = result as NameResponsePayload;
				if( resultChunk != null )
				{
					items.Add( resultChunk );
				}
			} while( ( resultChunk != null ) && ( resultChunk.EndOfList == false ) );

			if( resultChunk == null )
			{
				// SSH_FX_EOF is the normal end of a listing and returns the chunks gathered so
				// far; any other status throws and those chunks are dropped.
				StatusResponsePayload statusResponse = ( StatusResponsePayload )result;
				if( statusResponse.Code != SFtpConstants.StatusResponse.SSH_FX_EOF )
					throw new SFtpStatusResponseException( statusResponse, "SFtp.ReadDirectory( <handle>) got a status: {0}: {1}.", statusResponse.Code, statusResponse.Message );
			}

			return items.ToArray();
		}

		/// <summary>
		/// Sends only. The returned payload keeps the RequestID, and the reply is collected later
		/// through ReceiveWriteFileResponse or the Begin/End pair. buffer is referenced, not
		/// copied, in the code shown.
		/// </summary>
		public WriteFilePayload SendWriteFileRequest( byte[] handle, Int64 offset, byte[] buffer, Int32 bufferOffset, Int32 count )
		{
			if( handle == null )
			{
				throw new ArgumentNullException( "handle" );
			}
			if( ( buffer == null ) || ( count == 0 ) )
			{
				throw new ArgumentException( "buffer is null or count is zero" );
			}

			WriteFilePayload write = new WriteFilePayload();

			write.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			write.Handle = handle;
			write.Offset = offset;
			write.Data = buffer;
			write.DataOffset = bufferOffset;
			write.DataCount = count;

			PacketIOManagerInternal.SendPayload( write );

			return write;
		}

		public StatusResponsePayload ReceiveWriteFileResponse( WriteFilePayload writeFileRequest )
		{
			return ReceiveWriteFileResponse( writeFileRequest, true, true );
		}

		public StatusResponsePayload ReceiveWriteFileResponse( WriteFilePayload writeFileRequest, bool wait )
		{
			return ReceiveWriteFileResponse( writeFileRequest, wait, true );
		}

		/// <summary>
		/// When wait is false, ReceiveRequestPayload only checks for an already-arrived reply. When
		/// throwExceptions is false, a non-OK status is returned to the caller instead of thrown.
		/// </summary>
		public StatusResponsePayload ReceiveWriteFileResponse( WriteFilePayload writeFileRequest, bool wait, bool throwExceptions )
		{
			if( writeFileRequest == null )
			{
				throw new ArgumentNullException( "writeFileRequest" );
			}

			StatusResponsePayload statusResponse = ReceiveRequestPayload<StatusResponsePayload>( writeFileRequest.RequestID, wait );

			if( throwExceptions )
			{
				return ReceiveWriteFileResponse( statusResponse );
			}
			else
			{
				return statusResponse;
			}
		}

		protected StatusResponsePayload ReceiveWriteFileResponse( StatusResponsePayload writeFileResponse )
		{
			// A null response passes through unchanged; only a present, non-OK status is traced
			// and thrown.
			if( ( writeFileResponse != null ) && ( writeFileResponse.Code != SFtpConstants.StatusResponse.SSH_FX_OK ) )
			{
				TraceWriterInternal.WriteLine( "SFtp.ReceiveWriteFileResponse() for req#{2} got a status: {0}: {1}.", writeFileResponse.Code, writeFileResponse.Message, writeFileResponse.RequestID );
				throw new SFtpStatusResponseException( writeFileResponse, "SFtp.ReceiveWriteFileResponse() got a status: {0}: {1}.", writeFileResponse.Code, writeFileResponse.Message );
			}

			return writeFileResponse;
		}

		/// <summary>
		/// Synchronous write: one request, then a blocking wait for its status, which throws unless
		/// the status is OK.
		/// </summary>
		public void WriteFile( byte[] handle, Int64 offset, byte[] buffer, Int32 bufferOffset, Int32 count )
		{
			WriteFilePayload writeFileRequest = SendWriteFileRequest( handle, offset, buffer, bufferOffset, count );

			ReceiveWriteFileResponse( writeFileRequest );
		}

		/// <summary>
		/// The request is sent right away. Only the wait for its status runs asynchronously, and
		/// EndWriteFile must be called to see any failure.
		/// </summary>
		public IAsyncResult BeginWriteFile( byte[] handle, Int64 offset, byte[] buffer, Int32 bufferOffset, Int32 count, AsyncCallback callback, object state )
		{
			WriteFilePayload writeFileRequest = SendWriteFileRequest( handle, offset, buffer, bufferOffset, count );

			IAsyncResult result = BeginReceiveRequestPayload<StatusResponsePayload>( callback, state, writeFileRequest.RequestID );

			return result;
		}

		public void EndWriteFile( IAsyncResult asyncResult )
		{
			// Applies the same non-OK rule as the synchronous path, so a failed write throws here.
			StatusResponsePayload response = EndReceiveRequestPayload<StatusResponsePayload>( asyncResult );

			ReceiveWriteFileResponse( response );
		}

		// count is declared an Int32, so its upper bound is 2^31-1
		public ReadFilePayload SendReadFileRequest( byte[] handle, Int64 offset, Int32 count )
		{
			if( handle == null )
			{
				throw new ArgumentNullException( "handle" );
			}
			if( count <= 0 )
			{
				throw new ArgumentException( "must be greater than zero", "count" );
			}

			ReadFilePayload read = new ReadFilePayload();

			read.RequestID = RequestIDGeneratorInternal.PacketSequenceNumber;
			read.Handle = handle;
			read.Offset = offset;
			read.ReadLength = count;

			PacketIOManagerInternal.SendPayload( read );

			return read;
		}

		public byte[] ReceiveReadFileResponse( ReadFilePayload readFileRequest )
		{
			return ReceiveReadFileResponse( readFileRequest, true );
		}

		public byte[] ReceiveReadFileResponse( ReadFilePayload readFileRequest, bool wait )
		{
			if( readFileRequest == null )
			{
				throw new ArgumentNullException( "readFileRequest" );
			}

			// Accepts a data reply or a status reply for this request ID; the protected overload
			// below turns either one into bytes or an exception.
			Core.SSHPacketPayload dataResponse = ReceiveRequestPayload( readFileRequest.RequestID, wait, typeof( DataResponsePayload ), typeof( StatusResponsePayload ) );

			return ReceiveReadFileResponse( dataResponse );
		}

		protected byte[] ReceiveReadFileResponse( Core.SSHPacketPayload readFileResponse )
		{
			DataResponsePayload dataResponse = readFileResponse as DataResponsePayload;
			if( dataResponse != null )
			{
				return dataResponse.Data;
			}

			StatusResponsePayload statusResponse = ( StatusResponsePayload )readFileResponse;
			// End of file is not an error: the shared empty buffer is returned, so ReadFile copies
			// and reports that buffer's length.
			if( statusResponse.Code == SFtpConstants.StatusResponse.SSH_FX_EOF )
			{
				return EmptyBufferInternal;
			}

			TraceWriterInternal.WriteLine( "SFtp.ReceiveReadFileResponse() for req#{2} got a status: {0}: {1}.", statusResponse.Code, statusResponse.Message, statusResponse.RequestID );
			throw new SFtpStatusResponseException( statusResponse, "SFtp.ReceiveReadFileResponse() for req#{2} got a status: {0}: {1}.", statusResponse.Code, statusResponse.Message, statusResponse.RequestID );
		}

		/// <summary>
		/// May be called to read all or part of an open file on the server. All parameters are required
		/// </summary>
		/// <param name="handle">The handle, which was returned from a previous OpenFile request</param>
		/// <param name="offset">The position within the file to read data from</param>
		/// <param name="buffer">Data will be copied into this buffer if read request succeeds</param>
		/// <param name="bufferOffset">The offset within the buffer to receive the data</param>
		/// <param name="count">The amount of data to read</param>
		/// <returns>The number of bytes that were actually read (equals count unless end of file or get cut)</returns>
		public int ReadFile( byte[] handle, long offset, byte[] buffer, int bufferOffset, int count )
		{
			ReadFilePayload readFileRequest = SendReadFileRequest( handle, offset, count );
			byte[] data = ReceiveReadFileResponse( readFileRequest );
			int bytesRead = (int)data.Length;
			// The server may return more than was asked for. Only the first count bytes are
			// copied, so the caller's buffer is never written past bufferOffset + count. For
			// example, count 4096 with 5000 bytes received copies 4096 and returns 4096.
			if( bytesRead > count )
			{
				TraceWriterInternal.WriteLine( "SFtp.ReadFile() **Protocol violation** Received {0} bytes > requested bytes of {1}. File offset {2}. Buffer offset {3}. Buffering remaining data",
					bytesRead, count, offset, bufferOffset );
				bytesRead = count;
			}
			Buffer.BlockCopy( data, 0, buffer, bufferOffset, bytesRead );

			return bytesRead;
		}

		/// <summary>
		/// Sends the read request at once and waits for its data or status reply asynchronously;
		/// EndReadFile turns the reply into bytes.
		/// </summary>
		public IAsyncResult BeginReadFile( byte[] handle, long offset, int count, AsyncCallback callback, object state )
		{
			ReadFilePayload readFileRequest = SendReadFileRequest( handle, offset, count );

			IAsyncResult result = BeginReceiveRequestPayload( callback, state, readFileRequest.RequestID, typeof( DataResponsePayload ), typeof( StatusResponsePayload ) );

			return result;
		}

		public byte[] EndReadFile( IAsyncResult asyncResult )
		{
			Core.SSHPacketPayload readFileResponse = EndReceiveRequestPayload( asyncResult );

			// Applies the same rules as the synchronous read: data is returned, EOF gives the
			// shared empty buffer, and any other status throws.
			return ReceiveReadFileResponse( readFileResponse );
		}

		/// <summary>
		///   The ReceiveRequestPayload method receive incoming packets until one of type Payload with requestID
		///   is receive from server
		/// </summary>
		/// <param name="requestID">
		///   ID of request is awaited
		/// </param>
		/// <exception cref="System.Threading.ThreadAbortException">
		///   When waiting receive payload receive ThreadAbort 
		/// </exception>
		/// <returns>
		/// received payload
		/// </returns>
		public PayloadType ReceiveRequestPayload<PayloadType>( int requestID ) where PayloadType : Core.SSHPacketPayload
		{
			// Waits for a reply of the single type PayloadType and casts the result to it.
			return ( PayloadType )ReceiveRequestPayload( requestID, true, typeof( PayloadType ) );
		}

		/// <summary>
		///   The ReceiveRequestPayload method receive incoming packets until one of type Payload with requestID
		///   is receive from server
		/// </summary>
		/// <param name="requestID">
		///   ID of request is awaited
		/// </param>
		/// <exception cref="System.Threading.ThreadAbortException">
		///   When waiting receive payload receive ThreadAbort 
		/// </exception>
		/// <returns>
		/// received payload
		/// </returns>
		public PayloadType ReceiveRequestPayload<PayloadType>( int requestID, bool wait ) where PayloadType : Core.SSHPacketPayload
		{
			return ( PayloadType )ReceiveRequestPayload( requestID, wait, typeof( PayloadType ) );
		}

		/// <summary>
		///   The ReceiveRequestPayload method receive incoming packets until one of type Payload with requestID
		///   is receive from server
		/// </summary>
		/// <param name="requestID">
		///   ID of request is awaited
		/// </param>
		/// <exception cref="System.Threading.ThreadAbortException">
		///   When waiting receive payload receive ThreadAbort 
		/// </exception>
		/// <returns>			
		/// received packet
		/// </returns>
		public Core.SSHPacketPayload ReceiveRequestPayload( int requestID, params Type[] payloadTypes )
		{
			return ReceiveRequestPayload( requestID, true, payloadTypes );
		}

		/// <summary>
		///   The ReceiveRequestPayload method receive incoming packets until one of type Payload with requestID
		///   is receive from server
		/// </summary>
		/// <param name="requestID">
		///   ID of request is awaited
		/// </param>
		/// <param name="wait">
		///   True wait until packet return, if False raise an SSHTimeoutException if packet isn't returned immediatly.
		/// </param>
		/// <exception cref="System.Threading.ThreadAbortException">
		///   When waiting receive payload receive ThreadAbort
		/// </exception>
		/// <exception cref="Core.SSHTimeoutException">
		///   When waiting receive payload didn't receive any return immediatly and
		///   wait is False.
		/// </exception>
		/// <returns>			
		/// received packet
		/// </returns>
		public Core.SSHPacketPayload ReceiveRequestPayload( int requestID, bool wait, params Type[] payloadTypes )
		{
			string packetTypesStr = Core.SSHPacketIOManager.PayloadTypesToString( payloadTypes );
			TraceWriterInternal.WriteLine( "SFtp.ReceiveRequestPayload {2} for response to req#{1}. Packet(s) {0}",
				packetTypesStr,
				requestID,
				wait ? "waits" : "checks" );
			// The manager is given MatchRequestID as a filter, so only a payload of one of
			// payloadTypes carrying requestID is returned to this caller.
			Core.SSHPacketPayload result =
				PacketIOManagerInternal.ReceivePayload
					(
						_payload => MatchRequestID( requestID, _payload, "SFtp.ReceiveRequestPayload()" ),
						wait,
						false,
						payloadTypes
					);
			return result;
		}

		public IAsyncResult BeginReceiveRequestPayload<PayloadType>( AsyncCallback callback, object state, int requestID ) where PayloadType : Core.SSHPacketPayload
		{
			// A single-type form of the general Begin method below; the End call must use the
			// matching type in its cast.
			return BeginReceiveRequestPayload( callback, state, requestID, typeof( PayloadType ) );
		}

		public IAsyncResult BeginReceiveRequestPayload( AsyncCallback callback, object state, int requestID, params Type[] payloadTypes )
		{
			string packetTypesStr = Core.SSHPacketIOManager.PayloadTypesToString( payloadTypes );
			TraceWriterInternal.WriteLine( "SFtp.BeginReceiveRequestPayload looks for response to request #{1}. Packet(s) {0}",
				packetTypesStr,
				requestID );
			// Same filter as the synchronous receive, with a different caller tag so traces show
			// that the match came from the asynchronous path.
			IAsyncResult result =
				PacketIOManagerInternal.BeginReceivePayload
					(
						callback,
						state,
						_payload => MatchRequestID( requestID, _payload, "SFtp.BeginReceiveRequestPayload() ThreadPool" ),
						false,
						payloadTypes
					);
			return result;
		}

		public PayloadType EndReceiveRequestPayload<PayloadType>( IAsyncResult asyncResult ) where PayloadType : Core.SSHPacketPayload
		{
			Core.SSHPacketPayload result = PacketIOManagerInternal.EndReceivePayload( asyncResult );
			// An unchecked cast: the caller's PayloadType must match the type passed to the Begin
			// call.
			PayloadType response = ( PayloadType )result;

			return response;
		}

		public Core.SSHPacketPayload EndReceiveRequestPayload( IAsyncResult asyncResult )
		{
			Core.SSHPacketPayload result = PacketIOManagerInternal.EndReceivePayload( asyncResult );
			return result;
		}

		protected bool MatchRequestID( int requestID, Core.SSHPayload payload, String whoIs )
		{
			SFtpPayload sftpPayload = payload as SFtpPayload;
			// Packets that are not SFtp payloads, or that carry another request's ID, are refused.
			// Only accepted packets are traced.
			bool r = ( sftpPayload != null && sftpPayload.RequestID == requestID );
			if( r )
			{
				TraceWriterInternal.WriteLine( "...{0} takes packet {1}. Req#{2}.",
					whoIs,
					payload.GetType().Name,
					sftpPayload.RequestID );
			}
			return r;
		}

	}//class SFtp

}//namespace Xceed.SSH.SFtp
