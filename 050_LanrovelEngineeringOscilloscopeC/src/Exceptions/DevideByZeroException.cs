/*
 * Keeps the message, an optional inner exception and the IAddress of the parameter it concerns,
 * and exposes the address through the read-only ParameterAddress.
 */
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions
{
	/// <summary>
	/// Derives straight from Exception and is separate from CustomDivideByZeroException, so a catch
	/// for one does not catch the other.
	/// </summary>
	public class DevideByZeroException : Exception
	{
		readonly IAddress _parameterAddress;

		// ReSharper disable once ConvertToAutoProperty
		public IAddress ParameterAddress
		{
			get { return this._parameterAddress; }
		}

		public DevideByZeroException( string message, Exception innerException, IAddress parameterAddress )
			: base( message, innerException )
		{
			this._parameterAddress = parameterAddress;
		}

		public DevideByZeroException( string message, IAddress parameterAddress )
			: base( message )
		{
			this._parameterAddress = parameterAddress;
		}
	}
}
