/*
 * Common base for the browsing wrappers. Dispose(bool) runs the subclass's DoDispose at most once,
 * whether it is reached through Dispose or through the finalizer. Checked turns a native error
 * code into an exception unless the code is MESSAGENOOPERATION.
 */
using System;

using IECVarAccess = PELTELOR.ElreVia.IECVarAccessCommon.PInvoke;
using PELTELOR.ElreVia.IECVarAccessCommon;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.DataSourcesProviderSymbolic.IecVarAccessBrowse {
	internal abstract class IecVarAccessWrappingBase : IDisposable {
		~IecVarAccessWrappingBase() {
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		// for IecVarAccess PInvoke call which returns an error code
		protected void Checked(ErrorCodes errorCode, string operation) {
			// LOGINFAILED and USERACCESSDENIED both become IecVarAccessBrowsingLoginException,
			// which reports LOGINFAILED. Every other code except MESSAGENOOPERATION becomes the
			// general browsing exception.
			switch (errorCode) {
			case ErrorCodes.MESSAGENOOPERATION:
				return;
			case ErrorCodes.LOGINFAILED: 
			case ErrorCodes.USERACCESSDENIED:
				throw new IecVarAccessBrowsingLoginException(operation);
			default:
				throw new IecVarAccessBrowsingException(errorCode, operation);
			}
		}
		/// <summary>
		/// The disposing flag is not consulted, so a call from the finalizer releases the resource
		/// the same way as an explicit Dispose.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (!_disposed) {
				DoDispose();
				_disposed = true;
			}
		}
		protected abstract void DoDispose();

		private bool _disposed;
	}
}
