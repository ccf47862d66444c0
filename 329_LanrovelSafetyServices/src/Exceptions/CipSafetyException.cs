/*
 * An Exception subclass whose three constructors pass an optional message and inner exception
 * straight to the base Exception.
 */
using System;

namespace Lanrovel.Safety.Services.Exceptions;

public class CipSafetyException
	: Exception
{
	public CipSafetyException()
	{
	}

	public CipSafetyException( string message )
		: base( message )
	{
	}

	public CipSafetyException( string message, Exception innerException )
		: base( message, innerException )
	{
	}
}
