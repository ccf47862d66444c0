using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.Core.Online
{
	/// <summary>
	/// Enhances <see cref="ILoggerServiceHandler">ILoggerServiceHandler</see> by the function to set the current time of the
	/// device back
	/// </summary>
	[ReleasedInterface()]
	public interface ILoggerServiceHandler2 : ILoggerServiceHandler
	{
		/// <summary>
		/// Start asynchronous logger entry fetch of a controller
		/// </summary>
		/// <param name="callback">Callback function, which is called, when the asynchronous logger entry fetch ends</param>
		/// <param name="state">Application-defined object, which can be used by the callback function to keep track of different
		/// asynchronous calls.</param>
		/// <param name="uiHandle">Current logger entry handle. If a new handle is recieved, old handles will be deleted.</param>
		/// <param name="uiTimeStamp">Requested entries will have a greater timestamp.</param>
		/// <param name="loggerName">Name of the logger</param>
		IAsyncResult BeginGetLoggerEntries(AsyncCallback callback, object state, uint uiHandle, uint uiTimeStamp, string loggerName);
	}
}
