/*
 * Shows and parses 32-bit integer parameter values as the raw bit pattern of a single-precision
 * float. For display, the integer's bytes are reinterpreted as a float and formatted with the
 * regional culture. Parsing runs the other way: the text is parsed as a float, its bytes are read
 * back as an integer, and the result is wrapped in a ParseResult. Both directions use BitConverter
 * with the same machine byte order, so a value round-trips.
 */
using System;
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.HandleInt32AsFloat
{
	public class GetValueTextFunctions
	{
		public static string GetFloatValueTextOfInt(Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue parameterValue)
		{
			try
			{
				// If DeviceValue cannot be converted to an int, the catch falls back to the
				// value's own formatted text with a default NumberFormat.
				return GetFloatValueTextOfInt(System.Convert.ToInt32(parameterValue.DeviceValue));
			}
			catch
			{
				return parameterValue.GetFormattedValueText(default(Lanrovel.Engineering.Parameter.Contracts.Model.NumberFormat));
			}
		}
		public static string GetFloatValueTextOfInt(int intValue)
		{
			try
			{
				// Reinterprets the bits without numeric conversion. For example, 1065353216
				// (0x3F800000) becomes 1.0f and displays as "1".
				return GetFloatValueText(System.BitConverter.ToSingle(System.BitConverter.GetBytes(intValue), 0));
			}
			catch
			{
				return intValue.ToString(Lanrovel.Engineering.CultureSettings.RegionalSettings);
			}
		}
		public static string GetFloatValueText(float floatValue)
		{
			return floatValue.ToString("G", Lanrovel.Engineering.CultureSettings.RegionalSettings);
		}
	}
	public class ParseFunctions
	{
		public static Lanrovel.Gui.Deviceixxx.ParameterDialogs.HandleInt32AsFloat.ParseResult ParseFloatToInt(Lanrovel.Engineering.Parameter.Contracts.Services.IParameterManager parameterManager, Lanrovel.Engineering.Parameter.Contracts.Model.IParameter parameter, string text, System.IFormatProvider formatProvider)
		{
			if (parameterManager == null)
			{
				// A missing manager yields null, not a ParseResult.
				return null;
			}
			ParseResult result = new ParseResult();
			string message;
			System.Nullable<int> intValue = null;
			try
			{
				// An exception here, such as ArgumentNullException for null text, becomes the
				// result's message.
				intValue = ParseFloatToInt(text, formatProvider, out message);
			}
			catch (System.Exception ex)
			{
				message = ex.Message;
			}
			if (!intValue.HasValue)
			{
				result.Message = message;
			}
			else
			{
				// On this path the message is still null, because a successful parse never sets
				// it.
				result.Value = parameterManager.CreateParameterValue(parameter, intValue.Value, message);
			}
			return result;
		}
		public static System.Nullable<int> ParseFloatToInt(string valueString, System.IFormatProvider formatProvider, out string message)
		{
			message = null;
			if (valueString == null)
			{
				throw new System.ArgumentNullException("valueString");
			}
			if (formatProvider == null)
			{
				formatProvider = Lanrovel.Engineering.CultureSettings.RegionalSettings;
			}
			System.Nullable<int> result;
			try
			{
				// NumberStyles.Float accepts a sign, a decimal point, an exponent and surrounding
				// whitespace, but no thousands separators.
				result = InterpretFloatAsInt(float.Parse(valueString, System.Globalization.NumberStyles.Float, formatProvider));
			}
			catch
			{
				result = null;
				message = "Invalid input";
			}
			return result;
		}
		public static System.Nullable<int> InterpretFloatAsInt(float floatValue)
		{
			System.Nullable<int> result;
			try
			{
				byte[] bytes = System.BitConverter.GetBytes(floatValue);
				// This is the inverse of the display path: the text "1" parses to 1.0f, which
				// yields 1065353216.
				result = System.BitConverter.ToInt32(bytes, 0);
			}
			catch
			{
				result = null;
			}
			return result;
		}
	}
	public class ParseResult : Lanrovel.Engineering.Parameter.Contracts.Model.IParseResult
	{
		public bool Successful
		{
			get
			{
				// Success depends only on Value being set; a failed parse fills Message instead.
				return Value != null;
			}
		}
		public string Message { get; internal set; }
		public Lanrovel.Engineering.Parameter.Contracts.Model.IParameterValue Value { get; internal set; }
	}
}
namespace Lanrovel.Gui.Deviceixxx.ParameterDialogs.FunctionAndIo
{
	public struct BinaryOuputParam
	{
		public Lanrovel.Engineering.Parameter.Contracts.Model.IndexId source;
		public Lanrovel.Engineering.Parameter.Contracts.Model.IndexId inverion;
		public Lanrovel.Engineering.Parameter.Contracts.Model.IndexId Led;
		/// <summary>
		/// Arguments map by position: v1 to source, v2 to inverion, v3 to Led.
		/// </summary>
		public BinaryOuputParam(Lanrovel.Engineering.Parameter.Contracts.Model.IndexId v1, Lanrovel.Engineering.Parameter.Contracts.Model.IndexId v2, Lanrovel.Engineering.Parameter.Contracts.Model.IndexId v3)
		{
			source = v1;
			inverion = v2;
			Led = v3;
		}
	}
}
