/*
 * Declares an Exception subclass whose constructors only pass an optional message and inner
 * exception to Exception.
 */
using System;

namespace Lanrovel.Engineering.Customization.Contracts.Services
{
	public class CustomizationException : Exception
	{
		public CustomizationException()
		{
		}

		public CustomizationException(string message)
			: base(message)
		{
		}

		/// <summary>
		/// Wraps a lower-level failure so it remains reachable as InnerException.
		/// </summary>
		public CustomizationException(string message, Exception innerException)
			: base(message, innerException)
		{
		}
	}
}
