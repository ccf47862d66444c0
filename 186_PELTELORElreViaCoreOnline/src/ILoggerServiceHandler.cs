using System;
using System.Collections;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// This interface defines the logger functions
	/// </summary>
	[ReleasedInterface()]
	public interface ILoggerServiceHandler
	{
		/// <summary>
		/// Start asynchronous logger entry fetch of a controller
		/// </summary>
		/// <param name="callback">Callback function, which is called, when the asynchronous logger entry fetch ends</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		/// <param name="unHandle">Current logger entry handle. If a new handle is recieved, old handles will be deleted.</param>
		/// <param name="timeStamp">Requested entries will have a greater timestamp.</param>
		/// <param name="loggerName">Name of the logger</param>
		[Obsolete("Use BeginGetLoggerEntries of ILoggerServiceHandler2!", false)]
		IAsyncResult BeginGetLoggerEntries(AsyncCallback callback, object state, uint unHandle, DateTime timeStamp, string loggerName);

		/// <summary>
		/// Cancels an asynchronous logger entry fetch.
		/// </summary>
		/// <param name="result">Result of the <see cref="BeginGetLoggerEntries"/>.</param>
		void CancelGetLoggerEntries(IAsyncResult result);
		
		/// <summary>
		/// Waits for an asynchronous logger entry operation to complete. This method may block if the asynchronous
		/// operation has not yet completed.
		/// </summary>
		/// <param name="result">The result of the asynchronous operation.</param>
		/// <returns>An array containing the log entries. The returned array will not keep track of future logger entries.</returns>
		ILoggerEntries[] EndGetLoggerEntries(IAsyncResult result);
		
		/// <summary>
		/// Start an asynchronous logger name query.
		/// </summary>
		/// <param name="callback">Callback function, which is called, when an asynchronous logger entry fetch ends</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		IAsyncResult BeginGetLoggerNames(AsyncCallback callback, object state);	
			
		/// <summary>
		/// Waits for an asynchronous logger name operation to complete. This method may block if the asynchronous
		/// operation has not yet completed.
		/// </summary>
		/// <param name="result">The result of the asynchronous operation.</param>
		/// <returns>An array containing the logger names</returns>
		string[] EndGetLoggerNames(IAsyncResult result);
			
		/// <summary>
		/// Resolve component identifiers
		/// </summary>
		/// <param name="callback">Callback function, which is called, when an asynchronous call ends</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		/// <param name="nCmpIDs">Array of component ids</param>
		IAsyncResult BeginGetComponentName(AsyncCallback callback, object state, uint[] nCmpIDs);	
			
		/// <summary>
		/// Waits for an asynchronous call to complete. This method may block if the asynchronous
		/// operation has not yet completed.
		/// </summary>
		/// <param name="result">The result of the asynchronous operation.</param>
		/// <returns>Hashtable with resolved component names. It's keys are the component ids.</returns>
		Hashtable EndGetComponentName(IAsyncResult result);
	}
}
