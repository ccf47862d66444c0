/*
 * An exception tied to one parameter, whose IAddress is read back through ParameterAddress; both
 * constructors set the message and store the address, and one also keeps an inner exception.
 */
using System;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions
{
	public class CustomDivideByZeroException : Exception
	{
		/// <summary>
		/// Set only in the constructors; it is null if the caller passes null.
		/// </summary>
		readonly IAddress _parameterAddress;

		// ReSharper disable once ConvertToAutoProperty
		public IAddress ParameterAddress
		{
			get { return this._parameterAddress; }
		}

		public CustomDivideByZeroException( string message, Exception innerException, IAddress parameterAddress )
			: base( message, innerException )
		{
			this._parameterAddress = parameterAddress;
		}

		public CustomDivideByZeroException( string message, IAddress parameterAddress )
			: base( message )
		{
			this._parameterAddress = parameterAddress;
		}
	}
}
