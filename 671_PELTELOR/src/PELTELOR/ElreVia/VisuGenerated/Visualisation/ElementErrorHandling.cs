using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.VisuGenerated.Visualisation
{
	/// <summary>
	/// Stellt Routinen zum Registrieren und lesen von Fehlermeldungen im Error-Store
	/// bereit.
	/// </summary>
	public class ElementErrorHandling : IElementErrorHandling
	{
		/// <summary>
		/// Built lazily on first use and never changed afterwards.
		/// </summary>
		private Dictionary<ushort, string> _onlineErrorMappings;
		private ErrorMessagesMapping _errorMsgsMappging = new ErrorMessagesMapping();

		private Dictionary<ushort, string> OnlineErrorMappings
		{
			get
			{
				if (_onlineErrorMappings == null)
				{
					_onlineErrorMappings = new Dictionary<ushort, string>();
					// Maps numeric online states to text; code 0 maps to an empty string, meaning
					// no error text.
					_onlineErrorMappings.Add(5, StringsVisuGenerated.OnlineVarRef_StateBad);
					_onlineErrorMappings.Add(11, StringsVisuGenerated.OnlineVarRef_BufferSizeExceeded);
					_onlineErrorMappings.Add(10, StringsVisuGenerated.OnlineVarRef_ConsistencyError);
					_onlineErrorMappings.Add(8, StringsVisuGenerated.OnlineVarRef_StateTooComplex);
					_onlineErrorMappings.Add(0, string.Empty);
					_onlineErrorMappings.Add(12, StringsVisuGenerated.OnlineVarRef_StateInvalidIndex);
					_onlineErrorMappings.Add(7, StringsVisuGenerated.OnlineVarRef_StateInvalidPointer);
					_onlineErrorMappings.Add(2, StringsVisuGenerated.OnlineVarRef_InvalidVarRef);
					_onlineErrorMappings.Add(1, StringsVisuGenerated.OnlineVarRef_StateMonitoringSuspended);
					_onlineErrorMappings.Add(6, StringsVisuGenerated.OnlineVarRef_StateNoBP);
					_onlineErrorMappings.Add(4, StringsVisuGenerated.OnlineVarRef_StateNotLoggedIn);
					_onlineErrorMappings.Add(3, StringsVisuGenerated.OnlineVarRef_StateNotMonitoredYet);
					_onlineErrorMappings.Add(13, StringsVisuGenerated.OnlineVarRef_StateUnsupportedOperator);
					_onlineErrorMappings.Add(9, StringsVisuGenerated.OnlineVarRef_StateVoid);
					_onlineErrorMappings.Add(21, StringsVisuGenerated.OnlineVarRef_StateDivisionByZero);
					_onlineErrorMappings.Add(26, StringsVisuGenerated.OnlineVarRef_StateArithmeticError);
				}
				// The check and fill are not locked, so two threads using the map for the first
				// time may both build it.
				return _onlineErrorMappings;
			}
		}

		#region IElementErrorHandling Members

		/// <summary>
		/// Registriert einen Fehlerstring und gibt die zugeordnete Fehlernummer zurück.
		/// </summary>
		/// <param name="stMsg">Der zu mappende Fehlerstring.</param>
		/// <returns>Der ErrorCode im Store, welcher die Fehlermeldung referenziert.</returns>
		public uint RegisterErrorMessage(string stMsg)
		{
			if (stMsg == null)
				throw new ArgumentNullException("stMsg");
			// The same text always gets the same index until the cache is cleared; the index is
			// then packed into the error code by ElementErrorCodes.
			return ElementErrorCodes.GetErrorMsgErrorCode(this._errorMsgsMappging.RegisterMessage(stMsg));
		}

		/// <summary>
		/// Registriert eine Exception und gibt die zugeordnete Fehlernummer zurück.
		/// </summary>
		/// <param name="ex">Die zu mappende Exception.</param>
		/// <returns>Der ErrorCode im Store, welcher die Fehlermeldung referenziert.</returns>
		public uint RegisterException(System.Exception ex)
		{
			if(ex == null)
				throw new ArgumentNullException("ex");
			// Only the exception message is kept, so different exceptions with the same message
			// share a code.
			return RegisterErrorMessage(ex.Message);
		}
    
        public string GetErrorMessage(long dwErrorCode)
        {
            ushort usErrorMsgError;
            // Both calls write to the same out variable, so the value seen below is the one from
            // IsErrorMsgError, even when the online check is the one that matched.
            bool bOnlineError = ElementErrorCodes.IsOnlineError(dwErrorCode, out usErrorMsgError);
            bool bErrorMsgError = ElementErrorCodes.IsErrorMsgError(dwErrorCode, out usErrorMsgError);

            // Online errors are checked first; if a code matches both kinds, the online text is
            // returned.
            if (bOnlineError == true)
				return this.MapOnlineError(usErrorMsgError);

			if (bErrorMsgError == true)
				return this._errorMsgsMappging.GetExceptionText(usErrorMsgError);

			// This single code is checked after both kinds of error; any other code falls through
			// to the generic unknown text.
			if (0x40000000L == dwErrorCode)
				return StringsVisuGenerated.AcivatingExpressionsFailed_ErrorMessage;

			return StringsVisuGenerated.Unknown_ErrorMessage;
        }

		private string MapOnlineError(ushort usError)
		{
			string value = StringsVisuGenerated.OnlineVarRef_StateUnknown;
			Dictionary<ushort, string> mappings = this.OnlineErrorMappings;
			// Codes not in the table give the generic "Unknown reason" text instead of throwing.
			if (mappings.ContainsKey(usError))
				value = mappings[usError];
			return value;
		}

		#endregion

		private class ErrorMessagesMapping
		{
			/// <summary>
			/// Fügt eine ErrorMsg hinzu und liefert die Tabellenindex zurück
			/// </summary>
			/// <param name="stMsg">ErrorMsg</param>
			/// <returns>Tabellenindex in ErtorMsg/Id-Mapping</returns>
			public ushort RegisterMessage(string stMsg)
			{
				if(stMsg == null)
					throw new ArgumentNullException("stMsg");

				ushort usErrorMsgError = 0;

				// A message already in the table keeps its index, so registering the same text
				// again does not use a new index.
				if (this._dictErrorMsg2Error.ContainsKey(stMsg) == true)
				{
					usErrorMsgError = this._dictErrorMsg2Error[stMsg];
					return usErrorMsgError;
				}
				// Cache is not allowed to grow bigger
				if (this._dictErrorMsg2Error.Count > MaxEntriesCount)
				{
					this._dictErrorMsg2Error.Clear();
					this._dictError2ErrorMsg.Clear();
				}

				// Indexes keep rising after a clear and start at 1; after 65535 the ushort wraps
				// to 0, and an index still in use makes Add throw ArgumentException.
				usErrorMsgError = ++this._usNextIndex;
				this._dictError2ErrorMsg.Add(usErrorMsgError, stMsg);
				this._dictErrorMsg2Error.Add(stMsg, usErrorMsgError);

				return usErrorMsgError;
			}

			/// <summary>
			/// Liefert die ErrorMsg zu einem ErrorMsg/Id-Tabellenindex
			/// </summary>
			/// <param name="usErrorId">Tabellenindex in ErrorMsg/Id-Mapping</param>
			/// <returns>ErrorMsg</returns>
			public string GetExceptionText(ushort usErrorId)
			{
				string value;
				if (this._dictError2ErrorMsg.TryGetValue(usErrorId, out value))
					return value;

				// Returned for an index that was never given out or was lost when the tables were
				// cleared.
				return StringsVisuGenerated.UnknownException_ErrorMessage;
			}

			private ushort _usNextIndex = 0;
			private const int MaxEntriesCount = 1000;

			/// <summary>
			/// ErrorMsg-Mapping-Tabelle: Index => ErrorMsg
			/// </summary>
			private Dictionary<ushort, string> _dictError2ErrorMsg = new Dictionary<ushort, string>();

			/// <summary>
			/// ErrorMsg-Mapping-Tabelle: ErrorMsg => Index
			/// </summary>
			private Dictionary<string, ushort> _dictErrorMsg2Error = new Dictionary<string, ushort>();
		}
	}
}
