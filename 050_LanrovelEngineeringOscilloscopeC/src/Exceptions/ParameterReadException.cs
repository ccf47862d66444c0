/*
 * Reports a parameter that failed to read, keeping its IAddress for handlers through
 * ParameterAddress; the address never changes after construction.
 */
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions
{
	public class ParameterReadException : Exception
	{
		readonly IAddress _parameterAddress;

		// ReSharper disable once ConvertToAutoProperty
		public IAddress ParameterAddress
		{
			get { return this._parameterAddress; }
		}

		/// <summary>
		/// The inner exception comes before the address, so callers wrapping a lower-level failure
		/// pass message, cause, then address.
		/// </summary>
		public ParameterReadException( string message, Exception innerException, IAddress parameterAddress )
			: base( message, innerException )
		{
			this._parameterAddress = parameterAddress;
		}

		public ParameterReadException( string message, IAddress parameterAddress )
			: base( message )
		{
			this._parameterAddress = parameterAddress;
		}
	}
}
