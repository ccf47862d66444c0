/*
 * Names the placeholder a failure concerns; the name is stored as given, may be null, and cannot
 * change later.
 */
using System;

namespace Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions
{
	public class PlaceholderResolutionException : Exception
	{
		readonly string _placeholderName;

		// ReSharper disable once ConvertToAutoProperty
		public string PlaceholderName
		{
			get { return this._placeholderName; }
		}

		/// <summary>
		/// The inner exception precedes the placeholder name in this overload.
		/// </summary>
		public PlaceholderResolutionException( string message, Exception innerException, string placeholderName )
			: base( message, innerException )
		{
			this._placeholderName = placeholderName;
		}

		public PlaceholderResolutionException( string message, string placeholderName )
			: base( message )
		{
			this._placeholderName = placeholderName;
		}
	}
}
