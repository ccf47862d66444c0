using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Represents an IOnlineApplication instance. 
	/// </summary>
	[ReleasedInterface()]
	public interface IOnlineApplication
	{
		/// <summary>Login to application</summary>
		/// <param name="bTest">Should the application login as test application (e.g. code generation in simulation mode)?</param>
		bool Login(bool bTest);

		/// <summary>Gets a <see cref="IOnlineDevice"/> object as defined in Core.vmm</summary>		
		IOnlineDevice OnlineDevice{get;}
		
		/// <summary>
		/// Creates the application on the device if it does not exist. If it already exists
		/// it remains unchanged. Shows a progress dialog 
		/// </summary>
		/// <param name="stParentObjectName">Name of the parent object. Quite useless.</param>
		void CreateAppOnDevice(string stParentObjectName);

		/// <summary>Startcode Id</summary>
		Guid CodeId{get;}
		/// <summary>Startdata Id</summary>
		Guid DataId{get;}	
		/// <summary>SessionId</summary>
		int ApplicationSessionId{get;}

		/// <summary>Start asynchronous login to application</summary>
		/// <param name="callback">Callback function, which is called, when the asynchronous login operation completes</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>		
		/// <returns>Handle for the operation</returns>
		IAsyncResult BeginLogin(AsyncCallback callback, Object state);
		/// <summary>
		/// Waits for an asynchronous login operation to complete. This method may block if the asynchronous
		/// operation has not yet completed.
		/// </summary>
		/// <param name="asyncResult">The result of the asynchronous operation.</param>
		void EndLogin(IAsyncResult asyncResult);

		/// <summary>Logout from current application</summary>		
		void Logout();
		/// <summary>Start asynchronous logout to application</summary>
		/// <param name="callback">Callback function, which is called, when the asynchronous logout operation completes</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>		
		/// <returns>Handle for the operation</returns>
		IAsyncResult BeginLogout(AsyncCallback callback, Object state);
		/// <summary>
		/// Waits for an asynchronous logout operation to complete. This method may block if the asynchronous
		/// operation has not yet completed.
		/// </summary>
		/// <param name="asyncResult">The result of the asynchronous operation.</param>
		void EndLogout(IAsyncResult asyncResult);
		/// <summary>Stores the login state</summary>		
		bool IsLoggedIn { get;}
		
		/// <summary>Downloads application to next logged in device</summary>
		/// <param name="bOnlineChange">true for online change, false otherwise</param>
		void Download(bool bOnlineChange);
		/// <summary>Creates the download stream for the next login</summary>		
		void StreamDownloadCommand(System.IO.BinaryWriter writer);
		/// <summary>Start asynchronous download to application</summary>
		/// <param name="callback">Callback function, which is called, when the asynchronous download operation completes</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		/// <param name="bOnlineChange">true for online change, false otherwise</param>
		/// <returns>Handle for the operation</returns>		
		IAsyncResult BeginDownload(AsyncCallback callback, Object state, bool bOnlineChange);
		/// <summary>
		/// Waits for an asynchronous download operation to complete. This method may block if the asynchronous
		/// operation has not yet completed.
		/// </summary>
		/// <param name="asyncResult">The result of the asynchronous operation.</param>
		void EndDownload(IAsyncResult asyncResult);

		/// <summary>
		/// Gets all variables currently in the write queue.
		/// </summary>
		IOnlineVarRef[] PreparedVarRefs { get; }

		/// <summary>Writes variables to the current online application</summary>
		void WriteVariables(IOnlineVarRef[] variables);
		/// <summary>Forces variables on the current online application</summary>
		void ForceVariables(IOnlineVarRef[] variables);
		/// <summary>Release forced variables on the current online application</summary>
		bool ReleaseForceValues();

		/// <summary>Starts the current online application</summary>		
		void Start();
		/// <summary>Stops the current online application</summary>
		void Stop();
		/// <summary>Execute a single cycle of the online application</summary>
		void SingleCycle();
		/// <summary>Resets the application</summary>
		/// <param name="option">The reset option</param>
		void Reset(ResetOption option);
		
		/// <summary>Set permanent breakpoint within the application.</summary>
		void SetPermanentBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks, HitCountCondition hitCountCondition, int nHitCount);
		/// <summary>Clear permanent breakpoint within the application.</summary>
		void ClearPermanentBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint);
		/// <summary>Set temporary breakpoint within the application. Valid until the application is reset.</summary>
		void SetTemporaryBreakpoint(ICompiledPOU compiledPOU, IBreakpoint breakpoint, string stInstancePath, string[] tasks);
		/// <summary>Set next statement type breakpoint within the application. Valid until the application is reset.</summary>
		void SetNextStatement(IBreakpoint breakpoint, ICompiledPOU compiledPOU);
		
		/// <summary>This propertiy applies to the application state (PRG/BOOT/STOP/...).</summary>
		ApplicationState ApplicationState{get;}
		/// <summary>Current operating state of the online application (RUNNING/BREAKPOINT/POSTLOGIN/...).</summary>
		OperatingState OperatingState{get;}
		/// <summary>Current position within the read/write memory such as in source, POU byte codes. Location is modified after entering and leaving APIs.</summary>
		IDataLocation CurrentPosition{get;}
		/// <summary>The number of hits of the current <see cref="IDataLocation">code position</see>.</summary> 
		int CurrentHitCount{get;}
		/// <summary>Returns the call stack if supported by the target/device. The minimum element in the array is 1. 
		/// <see cref="ICallStackEntry"/> describes contents of an entry within the call stack.</summary>
		ICallStackEntry[] CallStack{get;}
		/// <summary>Current instance path of an instance path of the current POU.</summary>
		string CurrentInstancePath{get;}
		/// <summary>Variable reference of the instance of the currently active POU.</summary>
		IVarRef CurrentInstanceVarRef{get;}
		
		/// <summary>Object Guid of the controller application this online application represents</summary>
		Guid ApplicationGuid{get;}
		
		/// <summary>
		/// Add an <see cref="IMonitoringExpression">IMonitoringExpression</see> to the housekeeping of the application.
		/// Each expression or variable monitored will be added automatically and there shouldn't be any need to call this method.
		/// Added for PLC.NET.
		/// </summary>
		void AddMonitoringExpression(IMonitoringExpression monexp);

		/// <summary>
		/// Remove a <see cref="IMonitoringExpression">IMonitoringExpression</see> from the housekeeping of the application
		/// Each expression or variable monitored will be removed automatically and there shouldn't be any need to call this method.
		/// </summary>
		void RemoveMonitoringExpression(IMonitoringExpression monexp);
		
		/// <summary>An event that signals the state of the application has changed.</summary>
		event ApplicationStateChangedEventHandler ApplicationStateChanged;
		/// <summary>An event that signals the operating state of the current application has changed.</summary>
		event OperatingStateChangedEventHandler OperatingStateChanged;
		/// <summary>An event that signals the current position of the current application has changed.</summary>
		event CurrentPositionChangedEventHandler CurrentPositionChanged;
		
		/// <summary>Called before application login starts.</summary>
		event BeforeApplicationLoginEventHandler BeforeApplicationLogin;
		/// <summary>Called if application login ends successfully.</summary>
		event AfterApplicationLoginEventHandler AfterApplicationLogin;
		/// <summary>Called before the application logout starts.</summary>
		event BeforeApplicationLogoutEventHandler BeforeApplicationLogout;
		/// <summary>Called if the application logout ends.</summary>
		event AfterApplicationLogoutEventHandler AfterApplicationLogout;
	}
}
