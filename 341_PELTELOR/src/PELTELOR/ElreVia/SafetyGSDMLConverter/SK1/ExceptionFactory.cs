using System;

namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
	/// <summary>
	/// The exceptions of the converter: a wrong argument, or a failure with its error ID.
	/// </summary>
	[ConditionalActivateMessages("AP.Safety")]
	internal static class ExceptionFactory
	{
		internal static GSDMLConverterArgException CreateArgEx()
		{
			return new GSDMLConverterArgException();
		}

		internal static GSDMLConverterAppException CreateAppEx(ErrorID errorID)
		{
			return new GSDMLConverterAppException(errorID);
		}

		/// <summary>
		/// A condition the converter's own code must keep; when it is false, an internal error is thrown.
		/// </summary>
		internal static void Assert(bool bCondition)
		{
			if (!bCondition)
			{
				throw new GSDMLConverterInternalErrorException();
			}
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	public class GSDMLConverterArgException : ArgumentException
	{
		internal GSDMLConverterArgException()
			: base(ErrorID.InvalidParameter.ToString())
		{
		}
	}

	[ConditionalActivateMessages("AP.Safety")]
	public class GSDMLConverterAppException : ApplicationException
	{
		internal GSDMLConverterAppException(ErrorID errorID)
			: base(errorID.ToString())
		{
			ErrorID = errorID;
		}

		public ErrorID ErrorID { get; private set; }
	}

	[ConditionalActivateMessages("AP.Safety")]
	public class GSDMLConverterInternalErrorException : GSDMLConverterAppException
	{
		internal GSDMLConverterInternalErrorException()
			: base(ErrorID.InternalError)
		{
		}
	}
}
