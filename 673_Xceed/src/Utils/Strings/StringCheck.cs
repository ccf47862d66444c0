/*
 * Turns a null string into the empty string; others pass unchanged.
 */
namespace Xceed.Utils.Strings
{
	internal class StringCheck
	{
		public static string ReplaceNull( string value )
		{
			if( value == null )
				return string.Empty;
			else
				return value;
    }
	}
}
