namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	using System;
	using System.Text;

	internal class Validator
	{
		// IpAddressControl makes sure that all of the four bytes are in a valid IP range
		public static bool CheckIp(byte[] ipBytes, out string message)
		{
			// Only the length is checked here, since the control already limits each byte to a
			// valid range. A null array or any length other than 4 is rejected.
			bool bResult = (ipBytes != null && ipBytes.Length == 4);
			message = (bResult ? string.Empty : Res.ErrorInvalidIP);
			return bResult;
		}

		public static bool CheckASCII(string text, out string message)
		{
			Encoding asciiEncoding = Encoding.ASCII;
			Encoding unicodeEncoding = Encoding.Unicode;

			// A null text counts as valid and yields an empty message.
			if (text != null)
			{
				// check if the used characters can be represented in ASCII
				byte[] array = unicodeEncoding.GetBytes(text);
				// Characters that ASCII cannot represent become '?', so the round trip differs
				// from the input. A literal '?' in the input survives and still passes.
				byte[] encodedBytes = Encoding.Convert(unicodeEncoding, asciiEncoding, array);
				char[] encodedChars = new char[asciiEncoding.GetCharCount(encodedBytes, 0, encodedBytes.Length)];
				asciiEncoding.GetChars(encodedBytes, 0, encodedBytes.Length, encodedChars, 0);
				// Comparing the decoded ASCII text with the original is what detects a character
				// that was replaced.
				if ((new string(encodedChars)) != text)
				{
					message = Res.ErrorInvalidCharacter;
					return false;
				}
			}

			message = string.Empty;
			return true;
		}
		
		/// <summary>
		/// Empty or null text counts as valid here, so a required field must be checked for
		/// emptiness separately.
		/// </summary>
		public static bool CheckNumber<T>(string txt, out string message) where T : IConvertible
		{
			if (txt != null && txt.Length > 0)
			{
				// check if the text contains a valid number
				T numericValue;
				bool bOverflow;
				if (TryParseNumeric<T>(txt, out numericValue, out bOverflow))
				{
					message = string.Empty;
					return true;
				}

				// check if an error occurred
				if (bOverflow)
				{
					message = Res.ErrorValueOutOfRange;
					return false;
				}

				// no error occurred but the text contains no valid  number
				message = Res.ErrorInvalidValue;
				return false;
			}

			// Textbox is empty	
			message = string.Empty;
			return true;
		}

		/// <summary>
		/// Both bounds are inclusive; for example, with min 1 and max 255, "255" passes and "256"
		/// fails with the range message.
		/// </summary>
		public static bool CheckNumber<T>(string txt, out string message, T min, T max)
			where T : IConvertible, IComparable<T>
		{
			if (txt != null && txt.Length > 0)
			{
				// check if the text contains a valid number
				T numericValue;
				bool bOverflow;
				if (TryParseNumeric<T>(txt, out numericValue, out bOverflow))
				{
					// check if value is in range
					if (numericValue.CompareTo(min) >= 0 && numericValue.CompareTo(max) <= 0)
					{
						message = string.Empty;
						return true;
					}

					// value is out of range
					message = string.Format(Res.ErrorValueNotInRange, min, max);
					return false;
				}

				// check if an error occurred
				if (bOverflow)
				{
					message = Res.ErrorValueOutOfRange;
					return false;
				}

				// no error occurred but the text contains no valid  number
				message = Res.ErrorInvalidValue;
				return false;
			}

			// Textbox is empty	
			message = string.Empty;
			return true;
		}

		// parse a string with a number and check if it fits into a given datatype
		public static bool TryParseNumeric<T>(string txt, out T numericValue, out bool overflow) where T : IConvertible
		{
			try
			{
				// string is converted to an Int64 which is the max datatype supported
				IConvertible numericResult = Convert.ToInt64(txt);

				// now the string is converted to the desired type
				try
				{
					// ToType throws OverflowException when the value does not fit T, for example
					// -1 converted to uint.
					numericValue = (T)numericResult.ToType(typeof(T), null);
					overflow = false;
					return true;
				}
				catch (OverflowException)
				{
					numericValue = default(T);
					overflow = true;
					return false;
				}
			}
			catch
			{
				// string can not be converted
				numericValue = default(T);
				overflow = false;
				return false;
			}
		}
	}
}
