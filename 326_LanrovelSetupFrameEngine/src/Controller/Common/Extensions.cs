using System;
using System.Linq;

using Lanrovel.Setup.Frame.Contracts;

namespace Lanrovel.Setup.Frame.Engine.Controller.Common {
	/// <summary>
	/// Extensions
	/// </summary>
	public static class Extensions {
		/// <summary>
		/// Determines whether the specified package is main package.
		/// </summary>
		/// <param name="pack">The pack.</param>
		/// <returns>
		///   <c>true</c> if the specified pack is main package; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsMainPackage( this IPackage pack ) {
			// The null-conditional chain yields null for a null package or settings, and comparing
			// with true turns that into false instead of throwing.
			return pack?.Settings?.Mode.HasFlag(PackageModeFlags.MainPackage)==true;
		}
		/// <summary>
		/// Determines whether the specified enum is one of these values.
		/// </summary>
		/// <param name="enum">The enum.</param>
		/// <param name="values">The values.</param>
		/// <returns>
		///   <c>true</c> if the specified enum is one of these values; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsOneOf( this Enum @enum, params Enum[] values ) {
			// Enum.Equals also compares the boxed type, so a value of another enum type with the
			// same number never matches; an empty list returns false.
			return values.Any( a => a.Equals( @enum ) );
		}
	}
}
