using System;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.DeviceObject
{
	/// <summary>
	/// Exception Class for DeviceObjects
	/// </summary>
	[ReleasedClass]
	public class DeviceObjectException : Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DeviceObjectException"/> class.
		/// </summary>
		/// <param name="reason">The reason.</param>
		/// <param name="stReason">The reason as string.</param>
		public DeviceObjectException(DeviceObjectExeptionReason reason, string stReason)
			: base(stReason)
		{
			// Keeps the typed reason next to the message, so callers can branch on a value of
			// DeviceObjectExeptionReason instead of parsing the message text.
			Reason = reason;
		}


		/// <summary>
		/// The reason for the Exception
		/// </summary>
		protected DeviceObjectExeptionReason Reason;

		/// <summary>
		/// Gets the exception reason.
		/// </summary>
		/// <value>The exception reason.</value>
		public DeviceObjectExeptionReason ExceptionReason
		{
			get
			{
				// The getter only exposes the protected field; subclasses may overwrite Reason
				// after construction.
				return Reason;
			}
		}
	}
}
