using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Adapter
{
	/// <summary>
	/// The event data either reports a plain state with ErrorNumber 0, or reports Error with a
	/// caller-supplied number.
	/// </summary>
	public class ConnectionStateEventArgs : EventArgs
	{
		/// <summary>
		///     Gets the connection state.
		/// </summary>
		/// <value> The connection state. </value>
		public ConnectionState ConnectionState
		{
			get; private set;
		}

		/// <summary>
		///     Gets the error number.
		/// </summary>
		/// <value> The error number. </value>
		public int ErrorNumber
		{
			// A value of 0 here means "no error number". The state-only constructor always leaves
			// it at 0.
			get { return _errorNumber; }
			private set { _errorNumber = value; }
		}

		/// <summary>
		/// This initializer is repeated by the state-only constructor, so both paths agree on 0.
		/// </summary>
		private int _errorNumber = 0;

		/// <summary> Initializes a new instance of the <see cref="T:Lanrovel.Engineering.Oscilloscope.Contracts.Adapter.ConnectionStateEventArgs"></see> class. </summary>
		/// <param name="connectionState">State of the connection.</param>
		public ConnectionStateEventArgs( ConnectionState connectionState )
		{
			this.ConnectionState = connectionState;

			// This sets 0 even when connectionState is Error, so an Error state from this
			// constructor carries no error number.
			ErrorNumber = 0;
		}

		/// <summary> Initializes a new instance of the <see cref="T:Lanrovel.Engineering.Oscilloscope.Contracts.Adapter.ConnectionStateEventArgs"></see> class. </summary>
		/// <param name="errorNumber">The error number.</param>
		public ConnectionStateEventArgs( int errorNumber )
		{
			// Passing an error number always forces the Error state, whatever the number,
			// including 0.
			this.ConnectionState = ConnectionState.Error;

			ErrorNumber = errorNumber;
		}
	}
}
