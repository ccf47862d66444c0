/*
 * Holds trace error flags set from outside and turns them into localized messages that callers
 * walk with a first/next cursor. GetErrorCount2 rebuilds the message array from the current flags
 * on every call. It must run before iterating, because GetNextError bounds the cursor by the count
 * it stored. Messages always appear in a fixed order: too many variables, irrelevant packet, load
 * failure, empty filename, invalid filename.
 */
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.VisuInterfaceExtensions.Trace;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisuElementImplementationExtensions.Trace
{
	internal sealed class ErrorContainer : IErrorContainer2
	{
		#region Error state

		internal void SetLoadTraceFailed(
			bool bLoadTraceFailed)
		{
			_bLoadTraceFailed = bLoadTraceFailed;
		}

		internal void SetEmptyFilenameLoad(
			bool bEmptyFilenameLoad)
		{
			_bEmptyFilenameLoad = bEmptyFilenameLoad;
		}

		internal void SetInvalidFilenameLoad(string stInvalidFilenameLoad)
		{
			_stInvalidFilenameLoad = stInvalidFilenameLoad;
		}

		internal void SetMoreVariablesInTraceThanConfigured(
			bool bMoreVariablesInTraceThanConfigured)
		{
			_bMoreVariablesInTraceThanConfigured = bMoreVariablesInTraceThanConfigured;
		}

		internal void SetPacketToRestore(
			string sPacketToRestore)
		{
			_sPacketToRestore = sPacketToRestore;
		}

		#endregion

		#region Implementation of IErrorContainer

		/// <summary>
		/// Delegates to GetErrorCount2 with no error checker.
		/// </summary>
		public short GetErrorCount(
			IGlobalContext globalContext)
		{
			return GetErrorCount2(null, globalContext);
		}

		public string GetFirstError(
			IGlobalContext globalContext)
		{
			// Restarts the cursor so that a fresh walk always begins at the first message.
			_sCount = 0;
			return GetNextError(globalContext);
		}

		public string GetNextError(
			IGlobalContext globalContext)
		{
			string rReturn = string.Empty;

			// Once the cursor reaches the count, an empty string signals the end.
			if (_sCount < _sErrorCount)
				rReturn = _stErrors[_sCount++];

			return rReturn;
		}

		#endregion

		#region Implementation of IErrorContainer2

		public short GetErrorCount2(
			IErrorChecker itfErrorChecker,
			IGlobalContext globalContext)
		{
			// Counting restarts at zero each call, and each flag that is set appends one message.
			// Two set flags give a count of 2 and fill slots 0 and 1.
			_sErrorCount = 0;

			if (_bMoreVariablesInTraceThanConfigured)
			{
				_stErrors[_sErrorCount] = StringsVisuElementImplementationExtensions.TraceTooManyVariables_Error;
				++_sErrorCount;
			}

			if (!string.IsNullOrEmpty(_sPacketToRestore))
			{
				// Only non-empty packet names and filenames count as errors, and the name is
				// inserted into the formatted message.
				_stErrors[_sErrorCount] = string.Format(StringsVisuElementImplementationExtensions.TraceIrrelevantPacket_Error, _sPacketToRestore);
				++_sErrorCount;
			}

			if (_bLoadTraceFailed)
			{
				_stErrors[_sErrorCount] = StringsVisuElementImplementationExtensions.TraceLoadFailed_Error;
				++_sErrorCount;
			}

			if (_bEmptyFilenameLoad)
			{
				_stErrors[_sErrorCount] = StringsVisuElementImplementationExtensions.TraceEmptyFilenameLoad_Error;
				++_sErrorCount;
			}

			if (!string.IsNullOrEmpty(_stInvalidFilenameLoad))
			{
				_stErrors[_sErrorCount] = string.Format(StringsVisuElementImplementationExtensions.TraceInvalidFilenameLoad_Error, _stInvalidFilenameLoad);
				++_sErrorCount;
			}

			return _sErrorCount;
		}

		#endregion

		private bool _bMoreVariablesInTraceThanConfigured;
		private string _sPacketToRestore;

		private bool _bEmptyFilenameLoad;
		private string _stInvalidFilenameLoad;
		private bool _bLoadTraceFailed;

		/// <summary>
		/// Five slots match the five conditions checked in GetErrorCount2, so all of them can be
		/// set at once without overflow.
		/// </summary>
		private string[] _stErrors = new string[COUNT_MANAGED_ERRORS];
		private const int COUNT_MANAGED_ERRORS = 5;
		private short _sErrorCount;
		private short _sCount;
	}
}
