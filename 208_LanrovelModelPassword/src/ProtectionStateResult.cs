using System;


namespace Lanrovel.Model.Password
{
	#region  ProtectionStateResult

	/// <summary>
	/// Implementation of <see cref="IProtectionStateResult"/>
	/// </summary>
	public class ProtectionStateResult : IProtectionStateResult
	{
		#region Constructors

		/// <summary>
		/// Constructor of <see cref="ProtectionStateResult"/>
		/// </summary>
		public ProtectionStateResult(ProtectionState result, Object errorInstance)
		{
			// Values are set once here and never change, since the setters are private.
			Result = result;
			// HasError is derived only from whether an error instance was passed, so a null error
			// means success regardless of the state; pass Unknown with a non-null error to report
			// a failure.
			HasError = (errorInstance != null);
			ErrorInstance = errorInstance;
		}

		#endregion

		#region Properties

		/// <summary>
		/// The result.
		/// </summary>
		public ProtectionState Result { get; private set; }

		/// <summary>
		/// The flag indicating a error has occured. If True an error has occurred.
		/// </summary>
		public Boolean HasError { get; private set; }

		/// <summary>
		/// The <see cref="Object"/> holding information why an error has occurred.
		/// Only valid, if <see cref="HasError"/> is set to true.
		/// </summary>
		public Object ErrorInstance { get; private set; }

		#endregion


	}
	#endregion
}
