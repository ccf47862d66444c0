using System;


namespace Lanrovel.Model.Password
{
	#region IProtectionStateResult
	/// <summary>
	/// Interface to hold the result of a protection state operation.
	/// </summary>
	public interface IProtectionStateResult
	{
		#region Properties

		/// <summary>
		/// The result.
		/// </summary>
		ProtectionState Result { get; }

		/// <summary>
		/// The flag indicating a error has occured. If True an error has occurred.
		/// </summary>
		Boolean HasError { get; }

		/// <summary>
		/// The <see cref="Object"/> holding information why an error has occurred.
		/// Only valid, if <see cref="HasError"/> is set to true.
		/// </summary>
		Object ErrorInstance { get; }

		#endregion

	}
	#endregion
}
