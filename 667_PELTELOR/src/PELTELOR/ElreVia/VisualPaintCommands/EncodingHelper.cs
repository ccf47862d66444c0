using System.Text;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.VisualEditor;

namespace PELTELOR.ElreVia.VisualPaintCommands
{
	internal static class EncodingHelper
	{
       /// <summary>
       /// Chooses the encoding from the project setting, not from the renderer state.
       /// </summary>
       internal static Encoding GetEncodingCheckUTF8()
       {
           if (IsUTF8Encoding() == false)
           {
               // Encoding.Default is the system ANSI code page, so results depend on the machine.
               return Encoding.Default;
           }
           return Encoding.UTF8;
       }

	   /// <summary>
	   /// Checks the state data of the renderer if UTF-8 encoding flag was set
	   /// </summary>
	   /// <param name="rend">Visual editor renderer</param>
	   /// <returns>TRUE if UTF-8 flag is set, FALSE if it is turned off</returns>
       internal static bool IsUTF8Encoding2( IVisualEditorRenderer rend )
       {
           // Renderers without IVisuStateData3 data count as not using UTF-8.
           IVisuStateData3 visuState = rend.Data as IVisuStateData3;
           return visuState != null && visuState.Utf8Encoding;
       }

	   /// <summary>
	   /// Checks if UTF-8 coding should be used
	   /// </summary>
	   /// <returns>TRUE if UTF-8 flag is set, FALSE if it is turned off</returns>
       internal static bool IsUTF8Encoding()
       {
           return APEnvironment.CreateVisualProjectSettings().UseUtf8Encoding;
       }

       /// <summary>
       /// Wide strings are UTF-16 in the stream's byte order; narrow ones are UTF-8 or the ANSI
       /// code page.
       /// </summary>
       internal static Encoding GetEncoding(bool bWstring, bool bIntelByteOrder, bool bUTF8Encoding )
       {
           if (bWstring)
           {
               if (bIntelByteOrder == false)
                   return Encoding.BigEndianUnicode;
               else
                   return Encoding.Unicode;
           }             
           else
           {
               if (bUTF8Encoding == false)
                   return Encoding.Default;
               else
                   return Encoding.UTF8;
           }
       }
	}

	/// <summary>
	/// Holds raw text bytes until convertByteToString decodes them; String is null until then or
	/// until it is set.
	/// </summary>
	public class RawStringHelper
	{
		private readonly byte[] _byteText;
		private string _stText;
		private readonly bool _bWString;
		private readonly bool _bIntelByteOrder;

		internal RawStringHelper( byte[] byteText, bool intelByteOrder, bool wString )
		{
			_byteText = byteText;
			_bIntelByteOrder = intelByteOrder;
			_bWString = wString;
		}

		internal void convertByteToString(IVisualEditorRenderer rend)
		{
            bool bUTF8Encoding = EncodingHelper.IsUTF8Encoding2(rend);
            Encoding enc = EncodingHelper.GetEncoding(_bWString, _bIntelByteOrder, bUTF8Encoding);
			_stText = enc.GetString( _byteText, 0 , _byteText.Length );
		}

		internal string String
		{
			get
			{
				System.Diagnostics.Debug.Assert( _stText != null , "String value is null" );
				return _stText;
			}
			set
			{
				System.Diagnostics.Debug.Assert( value != null , "String input value is null" );
				_stText = value;
			}
		}
	}
}
