/*
 * Wraps a standard online device so that a safety controller can be used through the common
 * online-device interfaces. Many interface members forward to the wrapped device that Initialize
 * stores, and some throw because they are not supported. The safety-specific operations each build
 * a DeviceService request, run it synchronously with SyncExecute and parse the reply. A shared
 * state object, filled by RefreshState, decides whether the boot-application meta files are
 * uploaded at all. Delete and restart of the boot application follow one sequence: prompt the
 * user, obtain authentication if none is held, stop the safety application, refresh the state,
 * send the service and then show feedback.
 */
using System;
using System.IO;
using System.Diagnostics;
using CDO = PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.SafetyOnline;
using PELTELOR.ElreVia.SafetyOnline.SK1;
using PELTELOR.ElreVia.SafetyEditor;
using PELTELOR.ElreVia.Core.Messages;
using APColl = PELTELOR.ElreVia.Core.Application.Collections;
using PELTELOR.ElreVia.SafetyOnline.OnlineApplication;
using Microsoft.Win32;

namespace PELTELOR.ElreVia.SafetyOnline.OnlineDevice
{
	/// <summary>
	/// Online device for a safety controller: it keeps the device state and two transaction
	/// counters next to the wrapped standard device held in SafetyOnlineDeviceInterface. Initialize
	/// must run before any member that forwards to the wrapped device.
	/// </summary>
	[TypeGuid("{01D904A4-7ED9-4e24-9FAA-63CB6578F0C8}")]
	public class SafetyOnlineDevice : AbstractSessionInterface, IOnlineDeviceWrapper, IOnlineDevice11, PELTELOR.ElreVia.Safety.ISafetyOnlineDevice, 
		SK1.ISafetyOnlineDeviceSK1
	{


		#region ToolsAndSettings SafetySP
		/// <summary>
		/// Last device state read from the device. Initialize creates it and each RefreshState
		/// overwrites it in place, so State and every boot-app check see the most recent refresh.
		/// It is null until Initialize runs.
		/// </summary>
		SafetyOnlineInformationDeviceState		_onldevstate;
		#endregion ToolsAndSettings SafetySP

		/// <summary>
		/// Device-side file names: SetAdminPassword writes the first, SetTeleAccess writes the
		/// second and DisableTeleAccess deletes the second.
		/// </summary>
		private const string FILENAME_ADMINPASS		= "UM";
		private const string FILENAME_TELEACCESS	= "UM_TA";

		#region ..:: LifeCycle ::..
		/// <summary>
		/// Initializes a new instance of SafetyOnlineDevice.
		/// </summary>
		public SafetyOnlineDevice( )
		: base( )
		{
		}

		#region ..:: internal initialization ::..
		/// <summary>
		/// Counter for user-triggered requests. It is seeded from Random.Next, which never returns
		/// a negative value, so the cast to uint keeps the seed unchanged.
		/// </summary>
		private uint _uiUserTAN		= (uint)(new Random( ).Next( ));
		internal uint UserTAN	{
			get		{ return _uiUserTAN; }
			set      { _uiUserTAN = value; }
		}

		/// <summary>
		/// Separate counter for timer-triggered requests, so timer traffic and user actions advance
		/// independent sequences.
		/// </summary>
		private uint _uiTimerTAN	= (uint)(new Random( ).Next( ));
		internal uint TimerTAN	{
			get		{ return _uiTimerTAN; }
			set      { _uiTimerTAN = value; }
		}
		/// <summary>
		/// Returns the current value of the chosen counter and then increments it. With _uiTimerTAN
		/// at 7, a timer call returns 7 and leaves 8, and the user counter is untouched. In C#'s
		/// default unchecked context, incrementing uint.MaxValue wraps to 0.
		/// </summary>
		internal uint GetNextTransactionNumber( bool bIsTimerTriggered )
		{
			return bIsTimerTriggered ? _uiTimerTAN++ : _uiUserTAN++;
		}
		#endregion ..:: internal initialization ::..


		/// <summary>
		/// Initializes the online safety object - do not call before ServiceProvider is set.
		/// </summary>
		/// <see cref="AbstractSessionInterface.Initialize"/>
		public override void Initialize( Guid guidDeviceObject, IOnlineDevice onlineDeviceToWrap )
		{
			// Rejects a null device, because every forwarding member below dereferences the
			// wrapped object.
			if( onlineDeviceToWrap == null )
				throw new ArgumentNullException( "standard OnlineDevice-object to wrap in SafetyOnlineDevice11-object" );

			Debug.WriteLine( "SafetyOnlineDevice: Initialize" );

			// The base initialization runs first. The cast below then keeps the wrapped device as
			// IOnlineDevice11, and the result is null if the wrapped object does not implement
			// that interface.
			base.Initialize( guidDeviceObject, onlineDeviceToWrap );

			SafetyOnlineDeviceInterface			= onlineDeviceToWrap as IOnlineDevice11;

			#region ToolsAndSettings SafetySP
			// A fresh state object for each initialization. It stays empty until RefreshState
			// parses a device reply into it.
			_onldevstate						= new SafetyOnlineInformationDeviceState( );			
			#endregion ToolsAndSettings SafetySP

			// Copies the OEM product name into the static SosHelper.ProductName, which every user
			// of that helper shares.
			SosHelper.ProductName				= APEnvironment.Engine.OEMCustomization.ProductName;
		}

		#endregion ..:: LifeCycle ::..



		#region ..:: public properties and events ::..

		#region ToolsAndSettings SafetySP
		/// <summary>
		/// Returns the cached state without querying the device; call RefreshState to get current
		/// values.
		/// </summary>
		internal SafetyOnlineInformationDeviceState		State	
		{
			get { return _onldevstate; }
		}
		#endregion ToolsAndSettings SafetySP

		#endregion ..:: public properties and events ::..


		#region ..:: public methods ::..
		
		/// <summary>
		/// Convenience overload that discards the raw boot-application bytes and keeps only the
		/// parsed result.
		/// </summary>
		internal IAppInfo GetBAInfo( )
		{			
			byte[] abyBaInfo;
			return GetBAInfo( out abyBaInfo );
		}

		/// <summary>
		/// Collects the informations for the TAB "Boot app info": availability, loaded and rejected boot applications, and pin application.
		/// </summary>
		/// <returns>State of content on device. This does not consider wether content is consistent or if this 
		/// boot application can be activated (i.e. expired). Info about this is given in "Firmware".</returns>
		public virtual IAppInfo GetBAInfo( out byte[] abyBaInfo )
		{            
			// Set only when this call opens the connection itself. The finally block then
			// disconnects only a connection this call opened and leaves an existing one alone.
			Object owner		= null;
                
			try
            {
                if( ! IsConnected )
                {
                    owner		= new Object( );
                    SharedConnect( owner );
                }

                // Yields an empty array when the cached state shows no boot application, and null
                // when BAMeta1 is missing on the device. Null is turned into an empty array before
                // parsing.
                GetBootAppInfo( out abyBaInfo );
                if( abyBaInfo == null )
                    abyBaInfo	= new byte[0];
				// When a test data manipulation manager is registered, the bytes pass through it
				// under the key BA_INFO before they are parsed.
				if( SrtsTestHelper.DataManipulationManager != null )
				{
					abyBaInfo	= SrtsTestHelper.DataManipulationManager.ManipulateIncomingData( abyBaInfo, "BA_INFO" );
				}

                IAppInfo appInfo;
				// Parses the raw bytes into the application and pin texts that the method returns.
				SosHelper.PinUtil.GetAppInfoTexts(abyBaInfo, out appInfo);

                return appInfo;
            }
			catch( Exception uex )
			{
				// Any failure is logged and turned into a null result with null bytes instead of
				// an exception, so callers must check for null.
				CommHelper.WriteOnlineDebugInfo("Unknown unhandled exception of type '"+uex.GetType().ToString()+"': "+uex.Message);
				CommHelper.WriteOnlineDebugText(uex.StackTrace);
				abyBaInfo		= null;
				return null;
			}
			finally
			{
				// Disconnects only when the connection is still open and this call created owner
				// above.
				if( IsConnected && owner != null )
				{
					SharedDisconnect( owner );
				}
			}
		}
		/// <summary>
		/// Discards the raw reply. Returns the same shared state instance that the other overload
		/// fills.
		/// </summary>
		internal SafetyOnlineInformationDeviceState RefreshState( )
		{
			SosSrtsReply srReply		= null;
			return RefreshState( out srReply );
		}
		public virtual SafetyOnlineInformationDeviceState RefreshState( out SosSrtsReply srReply )
		{
			SrtsFrameError ecError		= SrtsFrameError.NO_ERROR;
			DeviceService devService	= new DeviceService( this );

			// Requests the device state, naming both meta files, executes the request
			// synchronously and parses the reply into _onldevstate. The returned object is the
			// same instance as State, so earlier references to it also see the update.
			devService.GetDeviceStateRequest( "BAMeta0", "BAMeta1" );
			devService.SyncExecute( out srReply, out ecError );
			devService.ParseGetDeviceState( _onldevstate, srReply );

			return _onldevstate;
		}


		/// <summary>
		/// Logs out the safety application if one is found and logged in, then sends the
		/// exit-application service. When offline it throws DeviceNotConnectedException instead of
		/// connecting.
		/// </summary>
		public void ApplicationExitAndLogout
		(
		)
		{
			if( ! IsConnected )
				throw new DeviceNotConnectedException( ResourcesSK1.FeedbackErrConnection );

			try
			{
				IOnlineApplication11 safetyApp	= null;
				// The safety application is found through the wrapped device's guid. An empty guid
				// means no application is associated, and the logout step is skipped.
				Guid guidSafetyApp					= CommHelper.GetSafetyAppGuidByDeviceGuid( SafetyOnlineDeviceInterfaceGuid );
				if( guidSafetyApp != Guid.Empty )
				{
					safetyApp					= CommHelper.GetSafetyOnlineApp( guidSafetyApp );
				}

				if( safetyApp != null && safetyApp.IsLoggedIn )
				{
					// to logout is done only if it's logged in
					(safetyApp as SafetyOnlineApplication).Logout( true, false );
				}
				
				// Runs without user feedback, so only a communication error comes out of this
				// step, through CommunicationExceptionHandling.
				EnsureExitedApplication( false );
			}
			catch( Exception ex )
			{
				// Connection, cancellation and online-manager errors are rethrown unchanged, and
				// protocol errors are wrapped. Exception types that are not listed end here
				// without being rethrown.
				CommunicationExceptionHandling( ex );
			}
		}


		/// <summary>
		/// Deletes the BootApp and the corresponding files from the target.
		/// </summary>
		public void DeleteBootApp( bool bForCreateNewBootApp )
		{
			#region ..:: local vars ::..

			string stDeviceName			= null;
			// Starts as true and is cleared only after the delete reply parses without an
			// exception, so any earlier exit is reported as a failure.
			bool bError					= true;

			// Set when the user declines the prompt or the password dialog. A cancellation
			// suppresses the result feedback.
			bool bCancelledByUser		= false;
			// Records whether this call showed the confirmation prompt, so stored dialog
			// confirmations are cleared only in that case.
			bool bUserConfirmationDone	= false;

			#endregion ..:: local vars ::..

			
			try
			{
				stDeviceName			= GetNodeName( false );

				#region ..:: user prompt and confirmation ::..
				// When the call is part of creating a new boot application, the prompt, the
				// feedback dialog and the application stop sequence are all skipped.
				if( ! bForCreateNewBootApp )
				{
					bCancelledByUser	= ! SosDialogs.PromptDeleteBootApplication( DeviceObjectGuid, stDeviceName );
					if( bCancelledByUser )
						throw new CancelledByUserException( );

					bUserConfirmationDone	= true;
				}
				#endregion ..:: user prompt and confirmation ::..

				#region ..:: valid authentication? ::..
				// With no stored authentication the user is asked for it. A cancelled dialog is
				// remembered so the finally block shows no feedback, and the exception is rethrown
				// in every case.
				if( GetAuthentication( ) == null )
				{
					try
					{
						GetUserAuthentication( );
					}
					catch( Exception ex )
					{
						bCancelledByUser = ex is CancelledByUserException;
						throw ex;
					}
				}
				#endregion ..:: valid authentication? ::..

				#region ..:: start safetyapp stop-sequence ::..
				if( ! bForCreateNewBootApp )
				{
					// The safety application is stopped and the cached state refreshed before
					// deletion.
					ApplicationExitAndLogout( );

					RefreshState( );
				}
				#endregion ..:: start safetyapp stop-sequence ::..

				#region ..:: service ::..
				SosSrtsReply srReply	= null;
				SrtsFrameError srErrCode= SrtsFrameError.PROTOCOL_ID_INVALID;

				DeviceService devService = new DeviceService( this );
				// Authentication is read again here because the step above may have just set it;
				// the user name is sent along with it.
				devService.DeleteBootAppRequest( GetAuthentication( ), Helper.GetElreviaUserName( ) );
				devService.SyncExecute( out srReply, out srErrCode );
				devService.ParseOKNoData( srReply, srErrCode );

				#endregion ..:: service ::..
				bError	= false;
			}
			catch( Exception ex )
			{
				// The finally block runs whether or not this handler rethrows.
				CommunicationExceptionHandling( ex );
			}
			finally
			{				
				// Feedback is shown only for a direct user request that was not cancelled. bError
				// true reports that the delete did not complete.
				if( ! bCancelledByUser && ! bForCreateNewBootApp )
				{
					SosDialogs.FeedbackOnlineOperation
					(
						DeviceObjectGuid,
						stDeviceName,
						0x4201,
						bError
					);
				}

				// Clears stored confirmations only if this call asked for one.
				if( bUserConfirmationDone )
				{
					SosOnlineController.ClearDialogConfirmations( DeviceObjectGuid );	
				}
			}
		}

		/// <summary>
		/// Downloads a stream to a device file using the stored authentication, polls progress
		/// while pumping the UI message loop until the transfer completes, and returns the CRC.
		/// uiOffsetBytesSent lets several files share one absolute progress bar: a file started
		/// after 1000 bytes reports 1000 plus its own bytes.
		/// </summary>
		internal uint DownloadSrtsFile( System.IO.Stream streamFile, string stDevFileName, ref IProgressCallback2 cb2, uint uiOffsetBytesSent )
		{
			uint uiFileCRC = Helper.CalcCrcFromStream( 0, streamFile );

			uint ulSizeToTransmit		= 0;
			// A registered test manipulation manager may replace the stream. The value it returns
			// through ulSizeToTransmit then becomes the returned CRC.
			if( SrtsTestHelper.DataManipulationManager != null )
			{
				streamFile	= SrtsTestHelper.DataManipulationManager.ManipulateSrtsFileDownload( uiFileCRC, streamFile, stDevFileName, out ulSizeToTransmit );
				uiFileCRC	= ulSizeToTransmit;
			}

            byte[] abyAuthentication			= GetAuthentication( );
            string stUsername					= Helper.GetElreviaUserName( );
			IFileDownload2 fileDownload		    = new FileDownload( streamFile, stDevFileName, this, abyAuthentication, stUsername );
			IAsyncResult uploadAsyncResult		= null;

			DownloadProgress eDownloadState     = DownloadProgress.Initializing;

			try
			{
				// Starts the transfer with no callback and with the download state as the async
				// state object.
				uploadAsyncResult			= (fileDownload as IFileDownload).BeginDownload
															(
																true,
																null,
																eDownloadState
															);

				// Polls on the caller's thread. DoEvents lets user input reach the progress
				// callback while the transfer runs.
				while( ! uploadAsyncResult.IsCompleted )
				{
					long									ulBytesDone = 0;
					long									ulTotalBytes = 0;
					fileDownload.GetProgress( uploadAsyncResult, out eDownloadState, out ulBytesDone, out ulTotalBytes );

					switch( eDownloadState )
					{
						case DownloadProgress.Initializing :
						{
							break;
						}
						case DownloadProgress.Loading :
						{
							// Progress is absolute across files: the offset plus the bytes done
							// for this file.
							cb2.TaskProgressAbsolute( "Load " + stDevFileName, (int)( uiOffsetBytesSent + ulBytesDone ) );
							break;
						}
						case DownloadProgress.Finishing :
						{
							// While finishing, the full size of this file is reported, so the bar
							// reaches the end of this file's share.
							cb2.TaskProgressAbsolute( "Finish " + stDevFileName, (int)(uiOffsetBytesSent + ulTotalBytes ));
							break;
						}
					}

					// An abort request cancels the transfer, and the loop keeps polling until the
					// async result reports completion.
					if( cb2.Aborting )
					{
						if( uploadAsyncResult != null )
						{
							( fileDownload as IFileDownload ).CancelDownload( uploadAsyncResult );
						}
					}
					System.Windows.Forms.Application.DoEvents( );
				}
			}
			catch( Exception ex )
			{
				System.Diagnostics.Debug.WriteLine( ex.Message + " " + ex.StackTrace );
				// For these three types an error message is shown and the exception is not
				// rethrown, so the method still returns the CRC. Any other exception propagates.
				if( ex is ArgumentException ||
					ex is SrtsCommunicationException ||
					ex is SrtsServiceFailedException )
				{
					SosMessageService.ShowMessage
					(	GetNodeName( true ),
						ResourcesSK1.FeedbackErrOnlineOperationAborted,
						"SafetyOnlineException_FileDownloadFailed",
						Severity.Error,
						PromptChoice.OK,
						true
						);
				}
				else
					throw ex;
			}
			finally
			{
				// EndDownload is called for every started transfer, including failed and cancelled
				// ones.
				if( uploadAsyncResult != null )
				{
					( fileDownload as IFileDownload ).EndDownload( uploadAsyncResult );
				}
				uploadAsyncResult			= null;
            }

            uint uiCrcFeedback = uiFileCRC;
            return uiCrcFeedback;
        }

        /// <summary>
        /// Sends the activate request for the given boot-app index. Argument errors and
        /// SrtsOnlineException leave bError true and return; any other exception is rethrown.
        /// </summary>
        internal void ActivateBootApp( SosBootApplicationHandler sosBAHandler, Guid guidApplication, string stProjectId, string stNodeName, byte[] abyBootAppIndex, out bool bError )
		{
            SosSrtsReply srReply		= null;
			bError						= true;
			try
			{
				SrtsFrameError srErrCode	= SrtsFrameError.NO_ERROR;

				DeviceService devService	= new DeviceService( this );
                devService.ActivateBootAppRequest( GetAuthentication( ), Helper.GetElreviaUserName( ), abyBootAppIndex );
				devService.SyncExecute( out srReply , out srErrCode );

				// A missing reply or a nonzero frame error becomes a communication exception, and
				// a nonzero reply code becomes a service-failed exception. The catch below decides
				// by type whether either of them propagates.
				if( srReply == null ||
					(uint)srErrCode != 0 )
					throw new SrtsCommunicationException( string.Empty );

				if( srReply.ReplyCode != 0 )
					throw new SrtsServiceFailedException( srReply.ReplyCode );

                SosBootApplicationInfo bootApp = null;
                sosBAHandler.ParseActivateBootApplication( srReply, DeviceObjectGuid, guidApplication, stProjectId, stNodeName, out bootApp );				
                // bError is true when parsing yields no info object; otherwise it is the negation
                // of the result of storing the info through SafetyOptionHelper.
                bError                  = bootApp == null ? true : ! SafetyOptionHelper.SetBootApplicationInfo( DeviceObjectGuid, guidApplication, bootApp );
			}
			catch( Exception ex )
			{
				System.Diagnostics.Debug.WriteLine( ex.Message + " " + ex.StackTrace );
				if( ex is ArgumentException ||
					ex is SrtsOnlineException )
				{
					return;
				}
				else
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Sends the exit-application service. When offline it throws InvalidOperationException
		/// instead of connecting.
		/// </summary>
		internal void EnsureExitedApplication
		(
			bool	bUserFeedback
		)
		{
			if( ! IsConnected )
				throw new InvalidOperationException( ResourcesSK1.FeedbackErrOnlineOperationAborted );
			

			bool bCommFailed				= false;
			SosSrtsReply srReply				= null;

			SrtsFrameError srErrCode			= SrtsFrameError.PROTOCOL_ID_INVALID;

			DeviceService devService			= new DeviceService( this );
			try
			{
				devService.ExitApplicationRequest( GetAuthentication( ), Helper.GetElreviaUserName( ) );
				devService.SyncExecute( out srReply , out srErrCode );
				devService.ParseOKNoData( srReply, srErrCode );
			}
			catch( Exception ex )
			{				
				// A communication failure suppresses the feedback. CommunicationExceptionHandling
				// may rethrow, and the finally block still runs.
				bCommFailed					= true;
				CommunicationExceptionHandling( ex );
			}
			finally
			{
				// When feedback is requested, a nonzero frame error code is reported as a failure.
				if( bUserFeedback && ! bCommFailed )
				{
					SosDialogs.FeedbackOnlineOperation
					(
						DeviceObjectGuid,
						GetNodeName( true ),
						0x1001,
						(uint)srErrCode != 0
					);
				}
			}
		}
		/// <summary>
		/// Returns the BAMeta0 bytes, or an empty array when the cached state shows no boot
		/// application, plus the BAMeta1 info from GetBootAppInfo. A prior RefreshState sets the
		/// flag this check depends on. A missing BAMeta0 is not caught here and propagates as
		/// FileNotFoundException.
		/// </summary>
		internal void GetAppListAndInfo( out byte[] abyAppOnDevSourceList, out byte[] abyBaAndPinInfo )
		{
			if( ! IsConnected )
				throw new InvalidOperationException( ResourcesSK1.FeedbackErrOnlineOperationAborted );


			#region ..:: genuine constant application ::..
			abyAppOnDevSourceList		= new byte[0];
			#endregion ..:: genuine constant application ::..

			#region ..:: boot application? ::..
			if( _onldevstate.HasBootAppOnDevice )
			{
				#region ..:: upload meta0 ::..
				Stream streamMeta0;
                this.FileUpload( "BAMeta0", out streamMeta0 );
                // Rewinds the stream so the read starts at the beginning. The stream is a
                // MemoryStream, so a single Read fills the whole array.
                streamMeta0.Position            = 0;
                abyAppOnDevSourceList			= new byte[streamMeta0.Length];
				streamMeta0.Read( abyAppOnDevSourceList, 0, (int)streamMeta0.Length );
				#endregion ..:: upload meta0 ::..
			}
			#endregion ..:: boot application? ::..
			
			#region ..:: upload meta1 ::..
			GetBootAppInfo( out abyBaAndPinInfo );
			#endregion ..:: upload meta1 ::..
		}

		/// <summary>
		/// Upload a specific file from the PLC
		/// </summary>
		/// <param name="stDevFileName"> Filename to upload.</param>
		/// <param name="sUploadFile"> returns Stream of uploaded file</param>

		private void FileUpload
		(
			string	stDevFileName,
			out Stream sUploadFile
		)
		{
			// Uploads into a new MemoryStream without authentication; the caller receives the
			// stream.
			sUploadFile							= new MemoryStream( );
            IFileUpload2 fileUpload				= CreateUnauthenticatedFileUpload( sUploadFile, stDevFileName ) as IFileUpload2;
            IAsyncResult uploadAsyncResult		= null;

			// Progress goes to an abortable lengthy-operation callback, which the finally block
			// closes on every path.
			IProgressCallback2 pcb2				= new ProgressCallback2Proxy( APEnvironment.Engine.StartLengthyOperation( ) );
			Debug.Assert( pcb2 != null );
			pcb2.Abortable						= true;

			try
			{				
                UploadProgress eUploadState     = UploadProgress.Initializing;
                long ulBytesDone					= 0; // needs to be init to 0 in case still in initialization
                // -1 marks an unknown total until the device reports one.
                long ulTotalBytes					= -1;
                // Makes sure the task is restarted with the real total only once.
                bool bTaskTotalCorrected			= false;

                uploadAsyncResult					= (fileUpload as IFileUpload).BeginUpload
                                                            (
                                                                true,
                                                                null,
                                                                sUploadFile
                                                            );

				// If the handler already holds an exception right after BeginUpload, that is
				// reported as FileNotFoundException. GetBootAppInfo catches exactly that type to
				// treat a missing BAMeta1 as absent info.
				if( uploadAsyncResult is SafetyOnline.OnlineDevice.FileUpload.UploadAsyncHandler
					&& (uploadAsyncResult as SafetyOnline.OnlineDevice.FileUpload.UploadAsyncHandler).Exception != null )
				{
					throw new FileNotFoundException( ResourcesSK1.FeedbackErrOnlineOperationAborted );
				}

				// at next progress the new task will be initialized with the correct total
				pcb2.NextTask( stDevFileName, (int)ulTotalBytes, " " + ResourcesSK1.ProgressItemBytes );

				// Same polling pattern as DownloadSrtsFile: query progress, update the callback,
				// cancel on abort and pump messages until completion.
				while( ! uploadAsyncResult.IsCompleted )
				{
					fileUpload.GetProgress( uploadAsyncResult, out eUploadState, out ulBytesDone, out ulTotalBytes );

					switch( eUploadState )
					{
						case UploadProgress.Initializing :
						{
							pcb2.TaskProgress( Strings.Initializing, 0 );
							break;
						}
						case UploadProgress.Loading :
						{
							// When the device first reports a total while loading, for example
							// 2048 bytes, the task is restarted with 2048, so absolute byte counts
							// fit the bar.
							if( ! bTaskTotalCorrected && ulTotalBytes != -1 )
							{
								// if file is initialized too late, the new task is initialized with the correct total
								pcb2.NextTask( stDevFileName, (int)ulTotalBytes, " " + ResourcesSK1.ProgressItemBytes );
								bTaskTotalCorrected		= true;
							}
							pcb2.TaskProgressAbsolute( Strings.Uploading, (int)ulBytesDone );
							break;
						}
						case UploadProgress.Finishing :
						{
							pcb2.TaskProgress( Strings.Finishing, (int)ulTotalBytes );
							break;
						}
					}

					//	start abortable PCM
					if( pcb2.Aborting )
					{
						if( uploadAsyncResult != null )
							( fileUpload as IFileUpload ).CancelUpload( uploadAsyncResult );
					}
					System.Windows.Forms.Application.DoEvents( );
				}
			}
			catch( Exception ex )
			{
				System.Diagnostics.Debug.WriteLine( ex.Message + " " + ex.StackTrace );
				// Argument and protocol failures also show an error message. Every exception is
				// rethrown, including the FileNotFoundException raised above.
				if( ex is ArgumentException ||
					ex is SrtsOnlineException )
				{
					SosMessageService.ShowMessage
						(	GetNodeName( true ),
						ResourcesSK1.FeedbackErrOnlineOperationAborted,
						"SafetyOnlineException_FileUploadFailed",
						Severity.Error,
						PromptChoice.OK,
						true
						);
				}

				throw ex;
			}
			finally
			{
				// The callback always receives an empty task and Finish, which closes the progress
				// display even on failure.
				if( pcb2 != null )
				{
					pcb2.NextTask( string.Empty, 0, string.Empty );
					pcb2.Finish( );
				}
				try
				{
					// EndUpload is called only for the handler type that FileUpload produces. An
					// exception from it propagates out of the finally block.
					if( uploadAsyncResult != null && 
						uploadAsyncResult is SafetyOnline.OnlineDevice.FileUpload.UploadAsyncHandler 
						)
                    {
						( fileUpload as IFileUpload ).EndUpload( uploadAsyncResult );
					}
                }
                catch( Exception ex )
                {
					throw ex;
                }
			}
		}

		/// <summary>
		/// Upload boot application info files (meta1)
		/// </summary>
		/// <param name="abyBootAppInfo"> returns byte array of meta1</param>
		private void GetBootAppInfo( out byte[] abyBootAppInfo )
		{
			// When offline it throws instead of connecting; GetBAInfo connects before calling this
			// method.
			if( ! IsConnected )
				throw new InvalidOperationException( ResourcesSK1.FeedbackErrOnlineOperationAborted );

			#region ..:: genuine constant application ::..
			// An empty array means the cached state shows no boot application, so the state must
			// be refreshed before this call.
			abyBootAppInfo		= new byte[0];
			#endregion ..:: genuine constant application ::..

			#region ..:: boot application info? ::..
			if( _onldevstate.HasBootAppOnDevice )
			{
				#region ..:: upload meta1 ::..
				try
				{
					Stream streamMeta1;
                    this.FileUpload( "BAMeta1", out streamMeta1 );
                    streamMeta1.Position			= 0;
					abyBootAppInfo					= new byte[streamMeta1.Length];
					streamMeta1.Read( abyBootAppInfo, 0, (int)streamMeta1.Length );
				}
				catch( FileNotFoundException )
				{
					// A missing BAMeta1 yields null, which is kept apart from the empty array that
					// means no boot application.
					abyBootAppInfo				= null;
				}
				#endregion ..:: upload meta1 ::..
			}
			#endregion ..:: boot application info? ::..
		}

		/// <summary>
		/// Returns without doing anything when offline or when the cached state shows no boot
		/// application. Otherwise it prompts unless the caller already confirmed, authenticates,
		/// stops the safety application, sends the restart and polls the state until the boot
		/// application runs or the device is idle.
		/// </summary>
		public void RestartBootApp( bool bUserConfirmationDone )
		{
			#region ..:: no online or target without boot app? ::..
			if( ! IsConnected || ! _onldevstate.HasBootAppOnDevice )
				return;
			#endregion ..:: no online or targe without boot app? ::..

			//	user feedback pending
			bool bCancelledByUser			= false;
			// Passed as the error flag of the feedback dialog. It stays true unless polling ends
			// in OPERATION_BA, so any earlier failure is reported as an error.
			bool bUserFeedback				= true;

			//	device name current online 
			string stCurrentDeviceName		= GetNodeName( false );

			try
			{
				#region ..:: user prompt and confirmation ::..
				if( ! bUserConfirmationDone )
				{
					bCancelledByUser				= ! SosDialogs.PromptRestartBootApplication( DeviceObjectGuid, stCurrentDeviceName );
					if( bCancelledByUser )
						throw new CancelledByUserException( );
				}
				#endregion ..:: user prompt and confirmation ::..

				#region ..:: valid authentication? ::..
				if( GetAuthentication( ) == null )
				{
					try
					{
						GetUserAuthentication( );
					}
					catch( Exception ex )
					{
						bCancelledByUser = ex is CancelledByUserException;
						throw ex;
					}
				}
				#endregion ..:: valid authentication? ::..


				#region ..:: start safetyapp stop-sequence ::..
				ApplicationExitAndLogout( );

				RefreshState( );
				#endregion ..:: start safetyapp stop-sequence ::..


				#region ..:: service ::..
				SosSrtsReply srReply		= null;
				SrtsFrameError srErrCode	= SrtsFrameError.NO_ERROR;

				DeviceService devService	= new DeviceService( this );
				devService.RestartBootApp( GetAuthentication( ), Helper.GetElreviaUserName( ) );
				devService.SyncExecute( out srReply , out srErrCode );
				devService.ParseOKNoData( srReply, srErrCode );
				#endregion ..:: service ::..


				#region ..:: wait ::..
				// Progress units are seconds on a bar of 120 units, and nETATimeSecs tracks how
				// far the bar has been advanced.
				int nETATimeSecs			= 0;
				int nETATimeSecsPrevious	= 0;
				IProgressCallback pcm		= APEnvironment.Engine.StartLengthyOperation( );
				DateTime dt					= DateTime.Now;
				pcm.NextTask
					(
						Strings.RestartingBootApp, 
						120, 
						"sec"
					);

				pcm.Abortable				= false;
				long loadGuardTicks			= dt.Ticks;
				// DateTime ticks are 100 ns, so dividing by 10,000,000 gives whole seconds; this
				// value starts at 0.
				nETATimeSecs				= (int)( ( DateTime.Now.Ticks - dt.Ticks ) / 10000000L );
				// The default state-query interval is 5,000,000 ticks, that is 0.5 s.
				long lastqueryInterval		= 5000000L;
				if( APEnvironment.Engine.OEMCustomization.HasValue( CSTCATEGORY_SAFETYONLINE, "RestartBootAppRefreshStateInterval" ) )
				{
					int cfgqueryinterval	= APEnvironment.Engine.OEMCustomization.GetIntValue( CSTCATEGORY_SAFETYONLINE, "RestartBootAppRefreshStateInterval" );
					// The configured value is in milliseconds, clamped to 0–5000 and converted to
					// ticks. 300 gives 3,000,000 ticks (0.3 s), 9000 is clamped to 5 s, and a
					// negative value becomes 0, which queries on every pass.
					lastqueryInterval		= Math.Max( 0, Math.Min( cfgqueryinterval, 5000 ) ) * 10000L;
				}
				long lastqueryTicks			= loadGuardTicks;

				try
				{
					//	poll until the device runs the boot application or is idle,
					//	at most 120 s after the last time it was seen loading
					while(	DateTime.Now.Ticks - loadGuardTicks < 1200000000L )
					{
						// Queries the state at most once per interval, while the loop keeps
						// spinning to update progress and pump messages.
						if( DateTime.Now.Ticks - lastqueryTicks > lastqueryInterval )
						{
							lastqueryTicks				= DateTime.Now.Ticks;
							RefreshState( );

							#region ..:: check for break condition ::..
							// Running the boot application or being idle ends the wait; success is
							// judged afterwards from the last state read.
							if(		_onldevstate.SrtsDeviceState == SrtsOnlineDeviceState.OPERATION_BA
								||	_onldevstate.SrtsDeviceState == SrtsOnlineDeviceState.IDLE )
								break;

							// Each LOADING reply restarts the 120-second guard, so the wait
							// continues for as long as the device reports LOADING. Other states
							// let the guard run out.
							if(		_onldevstate.SrtsDeviceState == SrtsOnlineDeviceState.LOADING )
								loadGuardTicks			= DateTime.Now.Ticks;
							#endregion ..:: check for break condition ::..
						}

						nETATimeSecsPrevious		= nETATimeSecs;

						int nElapsedSecs			= (int)( ( DateTime.Now.Ticks - dt.Ticks ) / 10000000L );
						// The bar advances at full speed for the first 60 s, at half speed up to
						// 120 s, and more slowly after that. At 90 s elapsed it shows 90 − 15 =
						// 75; at 150 s it shows 150 − 45 − 10 = 95.
						nETATimeSecs				= (int)(
														nElapsedSecs
															-	Math.Max( 0, nElapsedSecs - 60 ) / 2.0
															-	Math.Max( 0, nElapsedSecs - 120 ) / 3.0
														);

						// Only the increase since the previous pass is passed on. For example, a
						// move from 74 to 75 adds a step of 1.
						if( nETATimeSecs > nETATimeSecsPrevious )
						{
							//	STEP by STEP => NO FLY BY
							pcm.TaskProgress( Strings.Loading, nETATimeSecs - nETATimeSecsPrevious );
						}
						System.Windows.Forms.Application.DoEvents( );
						if( pcm.Aborting )
							break;
					}
				}
				catch
				{
					// On any exception, the remaining seconds up to 120 are added and the display
					// is closed before rethrowing.
					pcm.TaskProgress( Strings.BootAppLoaded, Math.Max( 0, 120 - nETATimeSecs ) );
					pcm.Finish( );
					pcm					= null;
					throw;
				}

				if( pcm != null )
				{
					// A normal exit fills the rest of the bar: after 75 units, 45 more are added,
					// and nothing is added once the bar is past 120.
					pcm.TaskProgress( Strings.BootAppLoaded, Math.Max( 0, 120 - nETATimeSecs ) );
					pcm.Finish( );
					pcm					= null;
				}

				#region ..:: check state in operation mode ::..
				// The feedback reports an error unless the last state read is OPERATION_BA, so
				// ending in IDLE or by timeout counts as a failure.
				bUserFeedback	= _onldevstate.SrtsDeviceState != SrtsOnlineDeviceState.OPERATION_BA;
				#endregion ..:: check state in operation mode ::..
				#endregion ..:: wait ::..
			}
			catch( Exception ex )
			{
				CommunicationExceptionHandling( ex );
			}
			finally
			{			
				#region ..:: feedback if not user cancelled ::..
				// Feedback is shown for every outcome except a cancelled prompt or a cancelled
				// authentication dialog.
				if( ! bCancelledByUser )
				{
					SosDialogs.FeedbackOnlineOperation
					(
						DeviceObjectGuid,
						stCurrentDeviceName,
						0x4101,
						bUserFeedback
					);
				}
				#endregion ..:: feedback if not user cancelled ::..

				// Confirmations are cleared on every path, including cancellation.
				SosOnlineController.ClearDialogConfirmations( DeviceObjectGuid );	
			}
		}

		/// <summary>
		/// Same guid lookup as in ApplicationExitAndLogout; returns null when the device has no
		/// associated safety application.
		/// </summary>
		private IOnlineApplication11 GetSafetyOnlineApp( Guid guidDevObj )
		{
			Guid guidSafetyApp					= CommHelper.GetSafetyAppGuidByDeviceGuid( guidDevObj );
			if( guidSafetyApp != Guid.Empty )
			{
				return CommHelper.GetSafetyOnlineApp( guidSafetyApp );
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Classifies a caught exception. The method returns normally for types not listed here, so
		/// the caller continues after its catch block.
		/// </summary>
		private void CommunicationExceptionHandling( Exception ex )
		{            
			Debug.WriteLine( ex.Message + " " + ex.StackTrace );

			// Cancellation, connection and online-manager errors pass through unchanged.
			if( ex is CancelledByUserException
				|| ex is DeviceNotConnectedException
				|| ex is DeviceConnectFailedException
				|| ex is OnlineManagerException )
			{
				throw ex;
			}

			// Clears the stored authentication, shows the no-write-access message and throws
			// AuthenticationFailedException. Later operations that check for missing
			// authentication then ask the user again.
			if( ex is SrtsAuthenticationFailedException )
			{
				ResetAuthentication( );

				SosMessageService.ShowMessage
				(
					GetNodeName( true ),
					ResourcesSK1.FeedbackErrNoWriteAccess,
					"OnlineCommands_MissingAuthWhileSettingPwd",
					Severity.Error,
					PromptChoice.OK,
					true
				);

				throw new AuthenticationFailedException( ex.Message );
			}

            // Argument and protocol errors become OnlineManagerException with the same message.
            if(   ex is ArgumentException ||
                ex is SrtsOnlineException )
            {
                throw new OnlineManagerException( ex.Message );
            }
		}
		/// <summary>
		/// Writes the new admin password to the file UM, authorized by the current password, and
		/// checks that the device echoes the same length and CRC. It then activates the password
		/// and stores the new one as the session authentication. It throws SrtsOnlineException when
		/// the password does not fit one telegram or the echo differs.
		/// </summary>
		public void SetAdminPassword( byte[] abyCurrAdminPwd, byte[] abyNewAdminPwd )
		{
			DeviceService devService	= new DeviceService( this );

			// encapsulate binary opassword in Command for file transfer
			uint uiSpecificCRC			= SosHelper.CrcCalculator.CalculateEther32Crc( 0, abyNewAdminPwd );
			uint uiSpecficLength		= (uint)abyNewAdminPwd.Length;
			string stUsername			= Helper.GetElreviaUserName( );

			SafetyServiceWriter sswTransfer;
            SosActiveService sosActSvcWriter        = devService.CreateFileService( abyCurrAdminPwd, stUsername, DeviceFileCommands.WRITE_CREATE, FILENAME_ADMINPASS, out sswTransfer );

            // Payload space is the telegram data size minus the file service already written and
            // the download header. With a data size of 256, a 40-byte service and a 12-byte
            // header, 204 bytes remain.
            uint uiMaxAdminDataLength               = sosActSvcWriter.MaxTelegramDataSize - sswTransfer.Length - devService.FileDownloadHeaderSize;            

			if( abyNewAdminPwd.Length > uiMaxAdminDataLength )
			{
				throw new SrtsOnlineException( "Invalid FileLength of Admin-Password" );
			}

			SosSrtsReply srReply = null;
			SrtsFrameError srErrCode	= SrtsFrameError.NO_ERROR;
			devService.CloseFileDownloadService( sosActSvcWriter, sswTransfer, abyNewAdminPwd, uiSpecficLength, uiSpecificCRC );
			
            devService.SyncExecute( out srReply , out srErrCode );

			// Reset before parsing, so the comparison uses only what the device reports.
			uiSpecficLength				= 0;
			uiSpecificCRC				= 0;
			devService.ParseFileSrvDownload( srReply, out uiSpecficLength, out uiSpecificCRC );
			// Both the echoed length and the echoed CRC must match; the CRC is recomputed the same
			// way as before sending.
			if( uiSpecficLength != abyNewAdminPwd.Length ||
				uiSpecificCRC != SosHelper.CrcCalculator.CalculateEther32Crc( 0, abyNewAdminPwd ) )
			{
				throw new SrtsOnlineException( Strings.ErrorSetAdminPWFileDownloadFailed );
			}


			DeviceService devServicePWDMgmt		= new DeviceService( this );
			// Activation is requested with the current password.
			devServicePWDMgmt.ActivatePassword( abyCurrAdminPwd, stUsername );
			devServicePWDMgmt.SyncExecute( out srReply , out srErrCode );
			devServicePWDMgmt.ParseOKNoData( srReply, srErrCode );

			// From here on, the new password is the stored authentication.
			SetAuthentication( abyNewAdminPwd );        	
		}
        
		/// <summary>
		/// Same write, verify and activate sequence as SetAdminPassword, but for the file UM_TA.
		/// Afterwards the current admin password is the stored authentication.
		/// </summary>
		public void SetTeleAccess( byte[] abyCurrAdminPwd, byte[] abyNewTeleAccPwd )
		{
			DeviceService devService	= new DeviceService( this );
                
            #region set teleaccess password service
            // encapsulate binary opassword in Command for file transfer
			uint uiSpecificCRC			= SosHelper.CrcCalculator.CalculateEther32Crc( 0, abyNewTeleAccPwd );
			uint uiSpecficLength		= (uint)abyNewTeleAccPwd.Length;
			string stUsername			= Helper.GetElreviaUserName( );

			SafetyServiceWriter sswTransfer;
            SosActiveService sosActSvcWriter        = devService.CreateFileService( abyCurrAdminPwd, stUsername, DeviceFileCommands.WRITE_CREATE, FILENAME_TELEACCESS, out sswTransfer );

            // Same payload limit as for the admin password, computed from this service's writer.
            uint uiMaxAdminDataLength               = sosActSvcWriter.MaxTelegramDataSize - sswTransfer.Length - devService.FileDownloadHeaderSize;            

			if( abyNewTeleAccPwd.Length > uiMaxAdminDataLength )
			{
				throw new SrtsOnlineException( "Invalid FileLength of TeleAccess-Password" );
			}

			SosSrtsReply srReply		= null;
			SrtsFrameError srErrCode	= SrtsFrameError.NO_ERROR;

			devService.CloseFileDownloadService( sosActSvcWriter, sswTransfer, abyNewTeleAccPwd, uiSpecficLength, uiSpecificCRC );
			devService.SyncExecute( out srReply , out srErrCode );

			uiSpecficLength			= 0;
			uiSpecificCRC			= 0;
			devService.ParseFileSrvDownload( srReply, out uiSpecficLength, out uiSpecificCRC );
			if( uiSpecficLength != abyNewTeleAccPwd.Length ||
				uiSpecificCRC != SosHelper.CrcCalculator.CalculateEther32Crc( 0, abyNewTeleAccPwd ) )
			{
				throw new SrtsOnlineException( Strings.ErrorTeleAccessFileDownloadFailed );
			}
		
			#endregion set teleaccess password service


			//	activate new password
			DeviceService devServicePWDMgmt			= new DeviceService( this );
			devServicePWDMgmt.ActivatePassword( abyCurrAdminPwd, stUsername );
			devServicePWDMgmt.SyncExecute( out srReply , out srErrCode );
			devServicePWDMgmt.ParseOKNoData( srReply, srErrCode );

			// Stores the admin password, not the new tele-access password.
			SetAuthentication( abyCurrAdminPwd );
		}

		/// <summary>
		/// Deletes UM_TA with the current admin password, then activates that password and stores
		/// it.
		/// </summary>
		public void DisableTeleAccess( byte[] abyCurrAdminPwd )
		{
			DeviceService devService = new DeviceService( this );
			string stUsername = Helper.GetElreviaUserName( );
			// This CreateFileService overload has no writer output, and no payload is added before
			// the request is executed.
			SosActiveService sosActSvc = devService.CreateFileService( 
				abyCurrAdminPwd,
				stUsername,
				SafetyOnline.SK1.DeviceFileCommands.DELETE,
				FILENAME_TELEACCESS
				);

			SosSrtsReply srReply = null;
			SrtsFrameError srErrCode = SrtsFrameError.NO_ERROR;
			devService.SyncExecute( out srReply , out srErrCode );
			devService.ParseFileDeleteOKWithData( srReply, srErrCode );

			DeviceService devServicePWDMgmt = new DeviceService( this );
			devServicePWDMgmt.ActivatePassword( abyCurrAdminPwd, stUsername );
			devServicePWDMgmt.SyncExecute( out srReply, out srErrCode );
			devServicePWDMgmt.ParseOKNoData( srReply, srErrCode );

			SetAuthentication( abyCurrAdminPwd );
		}

		/// <summary>
		/// Does nothing when offline. Reads the boot-app info for the pin CRC, revision and name,
		/// then sends the clear-to-firmware request with the current user name.
		/// </summary>
		public void ClearToFirmware( )
		{
			if ( !IsConnected ) return;
			IAppInfo appInfo = GetBAInfo( );
			uint uiCrc = 0;
			bool CheckCrc = false;
			uint uiPinversion = 0;
			bool CheckVersion = false;
			string PinName = string.Empty;
			// Without info, the pin check flag is false and zero values plus an empty name are
			// sent.
			if ( appInfo != null ) 
			{
				// Removes the 16# prefix and the underscores, then parses the rest as hex:
				// 16#1234_ABCD gives 0x1234ABCD. A failed parse leaves uiCrc at 0.
				CheckCrc = uint.TryParse(appInfo.ValuePinCrc.Replace("16#", "").Replace("_", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out uiCrc);
				// Removes every # and parses the rest as hex; a failed parse leaves 0. The pin
				// check is requested only if both parses succeed.
				CheckVersion = uint.TryParse(appInfo.ValuePinRevision.Replace("#", ""), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out uiPinversion);
				PinName = appInfo.ValuePinName;
			}
			SosSrtsReply srReply = null;
			SrtsFrameError srErrCode = SrtsFrameError.PROTOCOL_ID_INVALID;
			DeviceService devService = new DeviceService( this );
			devService.ClearToFirmwareRequest
				( 
					Helper.GetElreviaUserName( ),
					CheckCrc && CheckVersion,
					uiCrc,
					uiPinversion,
					PinName
				);
			devService.SyncExecute( out srReply , out srErrCode );
			devService.ParseOKNoData( srReply, srErrCode );
		}
		#endregion ..:: public methods ::..

		#region ..:: IOnlineDevice, IOnlineDeviceWrapper ::..

        /// <summary>
        /// Deleting an application by name is not offered for this device; the method always throws
        /// SrtsOnlineException.
        /// </summary>
        public void DeleteApplication( string stSelectedApplication )
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            throw new SrtsOnlineException( "SafetySP does not support DeleteApplication(string stSelectedApplication)" );
        }

        /// <summary>
        /// Returns a string-array (empty for SafetyDevice)
        /// </summary>
        /// <returns>string[]</returns>
        public string [] ReadApplicationList( )
        {
            // Always returns an empty list, because no application list is read for this device.
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            string [] arrstrList        = new String[0];			
            return arrstrList;
        }

        /// <summary>
        /// Returns a string-array (empty for SafetyDevice)
        /// </summary>
        /// <param name="nStartIndex">Index to begin reading the application list</param>
        /// <param name="nMaxCount">Maximal number to read (100)</param>
        /// <returns>string[]</returns>
        public string [] ReadApplicationList( int nStartIndex, int nMaxCount )
        {
            // The arguments are ignored and the result is always empty.
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            string [] arrstrList        = new String[0];			
            return arrstrList;
        }

		/// <summary>
		/// Uses the wrapped device's logger only when the target settings of the device object ask
		/// for the standard logger. Any failure while reading the object falls back to the safety
		/// logger.
		/// </summary>
		public ILoggerServiceHandler CreateLoggerServiceHandler( )
		{
			bool bUseStdLogger			= false;

			try
			{
				// Reads the device object from the primary project by the wrapped device's guid.
				CDO.IDeviceObject devObj= APEnvironment.ObjectMgr.GetObjectToRead
															(
																CommHelper.GetPrimaryProjectHandle( ),
																SafetyOnlineDeviceInterfaceGuid
															).Object as CDO.IDeviceObject;

				bUseStdLogger			= SafetyOnlineTargetSettings.ResolveUseStandardLogger( devObj );
			}
			catch
			{
			}

			// The standard path requires the wrapped device to implement IOnlineDevice3.
			if( bUseStdLogger )
			{
				return ( SafetyOnlineDeviceInterface as IOnlineDevice3 ).CreateLoggerServiceHandler( );
			}
			else
			{
				return new SafetyLoggerServiceHandler( this );
			}
		}


        /// <summary>
        /// Forwarded to the wrapped device, which must implement IOnlineDevice2; the same
        /// forwarding pattern is used by the members below.
        /// </summary>
        public IOnlineVarRef [] PreparedVarRefs
        {
            get 
            {
                Debug.Assert( SafetyOnlineDeviceInterface != null );
                return (SafetyOnlineDeviceInterface as IOnlineDevice2).PreparedVarRefs;
            }
        }

        public void WriteVariables(IOnlineVarRef[] variables)
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            (SafetyOnlineDeviceInterface as IOnlineDevice2).WriteVariables(variables);
        }

        /// <summary>
        /// Service status is not offered; the method always throws.
        /// </summary>
        public void GetServiceStatus(System.IAsyncResult asyncres, out int nStatus, out byte byScalingFactor, out int nItemsComplete, out int nTotalItems)
        {
            throw new SrtsOnlineException("SafetySP does not support the ServiceStatus online service");
        }

        /// <summary>
        /// Only synchronous connecting is offered. The matching End methods below do nothing.
        /// </summary>
        public System.IAsyncResult BeginConnect(System.AsyncCallback callback, object state)
        {
            throw new System.NotImplementedException("Safety: asynchronous DeviceLogin not implemented");
        }

        public System.IAsyncResult BeginDisconnect(System.AsyncCallback callback, object state)
        {
            throw new System.NotImplementedException("Safety: asynchronous DeviceLogout not implemented");
        }

        /// <summary>
        /// No-op, because BeginConnect never returns a result that could be ended.
        /// </summary>
        public void EndConnect(System.IAsyncResult asyncResult)
        {
        }

        public void EndDisconnect(System.IAsyncResult asyncResult)
        {
        }

        #region also from OnlineDevice 1.4

        public System.IAsyncResult BeginSharedConnect(object owner, System.AsyncCallback callback, object state)
        {
            throw new System.NotImplementedException("Safety: asynchronous DeviceLogin2 not implemented");
        }

        public System.IAsyncResult BeginSharedDisconnect(object owner, System.AsyncCallback callback, object state)
        {
            throw new System.NotImplementedException("Safety: asynchronous DeviceLogout2 not implemented");
        }

        public void EndSharedConnect(System.IAsyncResult asyncResult)
        {
        }

        public void EndSharedDisconnect(System.IAsyncResult asyncResult)
        {
        }

        public void SetDeviceIdentification(PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId)
        {
            throw new System.NotImplementedException("SafetySP does not support setting the device identification");
        }

        public IDirectoryFunctionService CreateDirFunctionService()
        {
            throw new System.NotImplementedException("SafetySP does not support online CreateDirFunctionService");
        }

        /// <summary>
        /// Unlike DownloadSrtsFile, this download is created without authentication or a user name.
        /// </summary>
        public IFileDownload CreateFileDownload(System.IO.Stream file, string stTargetFileName)
        {
            FileDownload _fileDownload  = new FileDownload(file, stTargetFileName, this);
            return _fileDownload;
        }

        /// <summary>
        /// Uses GetAuthentication2 and the current user name.
        /// </summary>
        public IFileUpload CreateFileUpload(System.IO.Stream file, string stRuntimeFileName)
        {
            byte[] abyAuthentication		= GetAuthentication2();
            string stUsername				= Helper.GetElreviaUserName();

            FileUpload fileUpload			= new FileUpload( file, stRuntimeFileName, this, abyAuthentication, stUsername );
            return fileUpload;
        }

        /// <summary>
        /// Uses empty authentication and an empty user name; FileUpload relies on this for the
        /// boot-app meta files.
        /// </summary>
        private IFileUpload CreateUnauthenticatedFileUpload(System.IO.Stream file, string stRuntimeFileName)
        {
            FileUpload fileUpload = new FileUpload( file, stRuntimeFileName, this, new byte[ 0 ], string.Empty );
            return fileUpload;
        }

        /// <summary>
        /// Standard services go directly to the wrapped device.
        /// </summary>
        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand, int nProtocolId)
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            ITaggedServiceWriter taggedServiceWriter = SafetyOnlineDeviceInterface.CreateService(lCommandGroup, nCommand, nProtocolId);
            return taggedServiceWriter;
        }

        public ITaggedServiceWriter CreateService(long lCommandGroup, int nCommand)
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            ITaggedServiceWriter taggedServiceWriter = SafetyOnlineDeviceInterface.CreateService(lCommandGroup, nCommand);
            return taggedServiceWriter;
        }

        public ICustomServiceWriter CreateCustomService(long lCommandGroup, int nCommand, int nProtocolId)
        {
            // Only protocol id 23284 and the command groups 170, 160 and 10 are accepted; anything
            // else throws. The non-short-circuit & still gives the AND of the three tests.
            if( nProtocolId != 23284 )
                throw new SrtsOnlineException("SafetySP does not support unknown CustomServices, Error ProtocolId");

            if( lCommandGroup != 170
                & lCommandGroup != 160
                & lCommandGroup != 10 )
                throw new SrtsOnlineException("SafetySP does not support unknown CustomServcices, Error Destination address");
            

            Debug.Assert( SafetyOnlineDeviceInterface != null );

            // Sets bit 0x80 in the command, so command 5 becomes 133. The group is narrowed to a
            // byte, and all three accepted values fit.
            ushort usCommValue          = ( ushort ) ( nCommand | 128 );
			ICustomServiceWriter serviceWriter    = new SafetyCustomServiceWriter( (byte)lCommandGroup, usCommValue, MaxTelegramSize); 

            return ( ICustomServiceWriter ) serviceWriter;
        }

        /// <summary>
        /// Executes only writers created by CreateCustomService; they run synchronously through
        /// DeviceService, which also reads back the reply.
        /// </summary>
        public IServiceReader ExecuteService(IServiceWriter service)
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            IServiceReader serviceReader;

            // Any other writer type is refused before anything is sent.
            if( ! ( service is SafetyCustomServiceWriter ) )
            {
                throw new SrtsOnlineException( "SafetySP does not support the last standard service" );
            }		

            serviceReader               = null;
            try
            {
                SosSrtsReply sosReceivedFrame           = null;
                SrtsFrameError srErrCode		        = SrtsFrameError.NO_ERROR;

                DeviceService devService		        = new DeviceService( this );
                devService.InitCustomService( service as SafetyCustomServiceWriter );
                devService.SyncExecute( out sosReceivedFrame, out srErrCode );
                serviceReader				            = devService.CustomServiceGetReply( sosReceivedFrame, devService );
            }            
            catch( Exception ex )
            {
				System.Diagnostics.Debug.WriteLine( ex.Message + " " + ex.StackTrace );
				// After a failed connection, the wrapped device is disconnected if it is still
				// connected, and the error is rethrown with the standard connection message. Other
				// errors are rethrown.
				if( ex is DeviceConnectFailedException )
				{
					if( (this.SafetyOnlineDeviceInterface as IOnlineDevice).IsConnected )
					{
						(this.SafetyOnlineDeviceInterface as IOnlineDevice).Disconnect();
					}
					throw new DeviceConnectFailedException(ResourcesSK1.FeedbackErrConnection);
				}
				else
				{
					throw ex;
				}
            }

            return serviceReader;
        }

        /// <summary>
        /// Asynchronous execution goes to the wrapped device instead of the synchronous safety path
        /// above.
        /// </summary>
        public IAsyncResult BeginExecuteService(IServiceWriter service, AsyncCallback callback, object state)
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            IAsyncResult asyncResult = SafetyOnlineDeviceInterface.BeginExecuteService( service, callback, state );
            return asyncResult;
        }

        public IServiceReader EndExecuteService(IAsyncResult asyncResult)
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            IServiceReader serviceReader = SafetyOnlineDeviceInterface.EndExecuteService( asyncResult );
            return serviceReader;
        }
        #endregion

        #region from OnlineDevice 1.7
        /// <summary>
        /// Address and gateway come from the wrapped device, which must implement IOnlineDevice4.
        /// </summary>
        public IDeviceAddress GetDeviceAddressInUse()
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            IDeviceAddress deviceAddress = (SafetyOnlineDeviceInterface as IOnlineDevice4).GetDeviceAddressInUse( );
            return deviceAddress;
        }

        public Guid GetGatewayInUse()
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            Guid guidGatewayInUse		= (SafetyOnlineDeviceInterface as IOnlineDevice4).GetGatewayInUse();
            return guidGatewayInUse;
        }
        #endregion

        #region from OnlineDevice 1.9
        /// <summary>
        /// Adds a Monitoring expression to the task manager
        /// </summary>
        /// <param name="monexp">Monitoring expression to add</param>
        public void AddMonitoringExpression(IMonitoringExpression monexp)
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            ( SafetyOnlineDeviceInterface as IOnlineDevice5 ).AddMonitoringExpression( monexp );
        }

        /// <summary>
        /// Creates the rights management for the current online-device <br/>
        /// This will not work for SafetyController
        /// </summary>
        /// <returns>IDeviceRightsManagement</returns>
        public IDeviceRightsManagement CreateRightsManagement()
        {
            // Always returns null: this device provides no rights management.
            IDeviceRightsManagement rightsManagement        = null;
            return rightsManagement;
        }

        /// <summary>
        /// Creates the user management for the current server object <br/>
        /// This will not work for SafetyController
        /// </summary>
        /// <returns>IDeviceUserManagement</returns>
        public IDeviceUserManagement CreateUserManagement()
        {
            // Always returns null: this device provides no user management.
            IDeviceUserManagement deviceUserManagement      = null;
            return deviceUserManagement;
        }

        /// <summary>
        /// Asks the device whether the device object supports the selected properties
        /// </summary>
        /// <param name="tarp">Properties to query</param>
        /// <returns>true if all properties are supported</returns>
        public bool HasProperty(TargetProperties tarp)
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            bool hasProperty             = ( SafetyOnlineDeviceInterface as IOnlineDevice5 ).HasProperty( tarp );
            return hasProperty;
        }

        /// <summary>
        /// Removes a Monitoring expression from the task manager
        /// </summary>
        /// <param name="monexp">Monitoring expression to remove</param>
        public void RemoveMonitoringExpression(IMonitoringExpression monexp)
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            ( SafetyOnlineDeviceInterface as IOnlineDevice5 ).RemoveMonitoringExpression( monexp );
        }

        /// <summary>
        /// ..username the connection was logged on to the device
        /// </summary>
        public string LoggedOnUsername
        {
            get 
            {
                // Taken from the wrapped device, which must implement IOnlineDevice6.
                return (SafetyOnlineDeviceInterface as IOnlineDevice6).LoggedOnUsername;
            }
        }

        /// <summary>
        /// ..password the connection was logged on to the device
        /// </summary>
        public string LoggedOnPassword
        {
            get
            {
                return ( SafetyOnlineDeviceInterface as IOnlineDevice6 ).LoggedOnPassword;
            }
        }

        /// <summary>
        /// Read list of applications from device together with their states
        /// </summary>
        /// <param name="names"> Output: names of device applications </param>
        /// <param name="states"> Output: states of device applications </param>
        public void ReadApplicationList(out string[] names, out ApplicationState[] states)
        {
            // Reading the list together with states is not offered; the method always throws.
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region from OnlineDevice 1.10

        /// <summary>
        /// Creates the trace manager for the current online-device
        /// </summary>
        /// <param name="factory">Tracemanager-factory - needed to create tracemanager-objects</param>
        /// <returns>The trace manager of the wrapped online device</returns>
        public IDeviceTraceManager CreateTraceManager(ITraceObjectFactory factory)
        {
            // The trace manager comes entirely from the wrapped device.
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            IDeviceTraceManager deviceTraceManager = ( SafetyOnlineDeviceInterface as IOnlineDevice6 ).CreateTraceManager( factory );
            return deviceTraceManager;
        }

        /// <summary>
        /// Loading and registering a boot application by name are not offered; both methods throw.
        /// </summary>
        public void LoadBootApplication(string stAppName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void RegisterBootApplication(string stAppName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IOnlineDevice 1.7
        public void ResetOrigin()
        {
            Debug.Assert( SafetyOnlineDeviceInterface != null );
            ( SafetyOnlineDeviceInterface as IOnlineDevice7 ).ResetOrigin( );
        }
        #endregion

        #region IOnlineDevice 1.11
        /// <summary>
        /// Both extended list reads throw.
        /// </summary>
        public void ReadApplicationList2(int nStartIndex, int nMaxCount, out string [] appNames, out IOnlineApplicationInfo [] appInfos )
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void ReadApplicationList2(out string [] appNames, out IOnlineApplicationInfo [] appInfos)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Causes the online device to create a plc shell service handler.
        /// </summary>
        /// <returns>the reference to the created plc shell service handler.</returns>
        public IPLCShellServiceHandler CreatePLCShellServiceHandler()
        {
            throw new Exception( "The method or operation is not implemented." );
        }

        /// <summary>
        /// Supplies the CommunicationBufferSize of the actual used given communication device
        /// </summary>
        public int CommunicationBufferSize
        {
            get {
                throw new Exception( "The method or operation is not implemented." );
            }
        }
        #endregion IOnlineDevice 1.11

        #region IOnlineDevice 1.10
        /// <summary>
        /// Taken from the wrapped device, which must implement IOnlineDevice10. This class uses it
        /// as the key for dialogs, confirmations and stored boot-app info.
        /// </summary>
        public Guid DeviceObjectGuid
        {
            get 
            {
                return ( SafetyOnlineDeviceInterface as PELTELOR.ElreVia.Core.Online.IOnlineDevice10 ).DeviceObjectGuid;
            }
        }
        #endregion

        #region IOnlineDevice extension Logout after close project
        /// <summary>
        /// Forced disconnect device, service is not used in session.
        /// </summary>
        public void ForceDisconnect()
        {
            // Ends the session through the base class without any safety service.
            this.DisconnectSession();
        }
        #endregion ..:: for fullsupport ::..

        /// <summary>
        /// Forwarded unchanged to the wrapped device.
        /// </summary>
        public IDeviceIdentification GetTargetIdent(out string stDeviceName, out string stVendorName, out string stNodeName)
        {
            IDeviceIdentification tId			= SafetyOnlineDeviceInterface.GetTargetIdent( out stDeviceName, out stVendorName, out stNodeName );
            return tId;
        }
        #endregion ..:: IOnlineDevice, IOnlineDeviceWrapper ::..
		
		#region ..:: ISafetyOnlineDevice ::..

		#region ToolsAndSettings SafetySP
		/// <summary>
		/// Connects for owner, refreshes the state and, when a boot application or pin exists,
		/// reads the boot-app info. Returns true only when all of this succeeded and no message was
		/// set.
		/// </summary>
		public bool GetOnlineInformation( object owner, 
											out SafetyOnlineInformationDeviceState	soidsOut, 
											out SosSrtsReply						ssrOut, 
											out byte[]								abyBaInfoOut,
											out string								stMessages,
											out bool								bShowMessagesInDialog )
		{
			bool		bSuccess				= false;
			soidsOut							= null;
			ssrOut								= null;
			abyBaInfoOut						= new byte[ 0 ];
			stMessages							= string.Empty;
			bShowMessagesInDialog				= false;

			//	DoHandshakeWithDevice
			try
			{
				// SharedConnect may leave the device disconnected without throwing; that case is
				// reported with the no-info message.
				SharedConnect( owner );

				if( IsConnected )
				{
					#region ..:: use latest information ::..
					soidsOut					= RefreshState( out ssrOut );
					// A pin on its own is also enough to read the boot-app info.
					if( soidsOut.HasBootAppOnDevice
						|| soidsOut.HasBootAppPin )
					{
						// GetBAInfo finds the connection already open, so it neither opens nor
						// closes one.
						GetBAInfo( out abyBaInfoOut );
					}
					bSuccess					= true;
					#endregion ..:: use latest information ::..
				}
				else
				{
					stMessages					= Strings.ErrorNoInfoAvailable;
				}
			}
			catch( OnlineManagerException oexep )
			{
				// Connection and configuration errors give the plain no-info message; other
				// online-manager errors get an extra marker.
				if(   oexep is DeviceConnectFailedException
					||	oexep is DeviceNotConnectedException
					||	oexep is InvalidOnlineConfigException
					||	oexep is TargetMismatchException
					)
					stMessages				= Strings.ErrorNoInfoAvailable;
				else
					stMessages				= Strings.ErrorNoInfoAvailable + " (unexp.)";
			}
			catch( Exception )
			{
				// Any other failure gives the corrupt-info message and asks for it to be shown in
				// a dialog.
				stMessages					= Strings.FeedbackCorruptBootAppInfo;
				bShowMessagesInDialog		= true;
			}
			finally
			{
				// Releases this owner's share whenever the device is connected, even if an error
				// occurred.
				if( IsConnected )
				{
					SharedDisconnect( owner );
				}
			}

			// When the test manipulation manager returns the marker string for the given key, the
			// private _stFirmware field of the state is overwritten by reflection.
			if( SrtsTestHelper.DataManipulationManager != null )
			{
				if( soidsOut != null
					&&	"§S1.2-GFA6.1f".Equals( SrtsTestHelper.DataManipulationManager.ManipulateIncomingObject( soidsOut, "S1.2-GFA6.1f") ) )
				{
					System.Type tyDiags			= soidsOut.GetType( );
					System.Reflection.FieldInfo
					fiField						= tyDiags.GetField( "_stFirmware", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance );
					fiField.SetValue( soidsOut, "Manipulated Firmware" );
				}
			}

			// Any message makes the result false, even when bSuccess was set.
			return bSuccess && string.IsNullOrEmpty( stMessages );

		}
		#endregion ToolsAndSettings SafetySP

        #endregion ..:: ISafetyOnlineDevice ::..

	}

}
