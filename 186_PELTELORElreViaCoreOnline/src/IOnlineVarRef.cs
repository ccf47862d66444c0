using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Provides access to an online variable.
	/// </summary>
	/// <remarks>
	/// This class defines an online variable that can be monitored, written and forced
	/// on live devices. It is able to immediately provide the value out of the process
	/// image as well as to provide updates when running new cycles. OnlineVarRef
	/// is a global object that can be shared among different GUI instances.
	/// It works like a substitute for a GlobalVarRef. If an OnlineVarRef for the same
	/// variable as a GlobalVarRef already exists, then the component will resolve
	/// of the GlobalVarRef will automatically give back the OnlineVarRef.
	///
	/// Lifetime and access to this VarRef has to be regulated explicitly through
	/// Retain() and Release(). In this it works similar to a COM Object.
	///
	/// If a raw value could not be assigned because a conversion to the byte-based rep
	/// is not implemented, then the objects have a property to discard the corresponding
	/// value.
	/// </remarks>
	[ReleasedInterface]
	public interface IOnlineVarRef
	{
		/// <summary>
		/// Return the expression that is used for the value determination.
		/// </summary>
		IExpression Expression
		{
			 // Expression used to determine the value.
			 get;
		}

		/// <summary>
		/// Timestamp of last update from device.
		/// </summary>
		System.DateTime Timestamp
		{
			 get;
		}

		/// <summary>
		/// Return the current state of this value (updated, invalid).
		/// </summary>
		VarRefState State
		{
			get;
		}

		/// <summary>
		/// Wether the last received value has been forced on the device.
		/// </summary>
		bool Forced
		{
			get;
		}

		/// <summary>
		/// Returns the value as object.
		/// </summary>
		object Value
		{
			 get;
		}

		/// <summary>
		/// Return the raw value in the deviceside representation (bytecode).
		/// </summary>
		byte[] RawValue
		{
			get;
		}

		/// <summary>
		/// Program value that will be written on next write or force operation.
		/// </summary>
		object PreparedValue
		{
			 get;
			 // Assigning a value here does not write it; it goes to the device only with the next
			 // write or force operation.
			 set;
		}

		/// <summary>
		/// Prepared value in the raw representation that will be written on next write or force operation.
		/// </summary>
		/// <remarks>
		/// For backward compatibility, this property begins to return @nil for unconvertable types. Previously, it would
		/// return the last valid byte array representation or @nil for the base type (OnlineVarRef) and @SDOnlineVarRef for
		/// forced variables (@SDOnlineVarRef).
		/// </remarks>
		byte[] PreparedRawValue
		{
			get;
		}

		/// <summary>
		///	Suspend variable monitoring.
		/// This method suspends variable monitoring. This means no new values onto this
		/// instance will be assigned any longer. Suspending the monitoring can be useful
		/// if the code has no information on what the exact value of this variable is.
		/// An example is, when an online write is performed in offline mode. Then the
		/// variable is temporarily disconnected and monitoring suspended.
		/// </summary>
		void SuspendMonitoring();

	    /// <summary>
		/// Resume variable monitoring.
		/// This method resumes variable monitoring, that has previously been suspended
		/// by calling SuspendMonitoring()
	    /// </summary>
		void ResumeMonitoring();

		/// <summary>
		/// Returns a detailed message about the current state of the onlive var ref
		/// </summary>
		string GetStateMessage();

		/// <summary>
		/// Releases an instance of @{IOnlineVarRef, IOnlineVarRef2, SDOnlineVarRef} or
		/// @{OnlineVarRef, OnlineVarRef2, SDOnlineVarRef}.
		///
		/// The result of calling this method is undefined after the Instance have been invalidated (zero reference count).
		///
		/// After that the instance is in invalidate state. This means that it must not be used anymore. Using a invalid
		/// instance could crash the system.
		///
		/// </summary>
		void Release();

		/// <summary>
		/// Event for changes of this online variable.
		/// </summary>
		event OnlineVarRefEventHandler Changed;
	}
}
