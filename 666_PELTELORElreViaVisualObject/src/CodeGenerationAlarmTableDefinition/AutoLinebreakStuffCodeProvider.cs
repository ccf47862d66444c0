/*
 * Supplies names, declarations, initialization and ADR parameters for row span and font data in
 * generated code. A local INT constant holds the configured maximum number of visible rows and
 * sizes the USINT row span array. Font names, heights and flags come from constants named after
 * the data source and application. A generated loop fills the font name pointer array with the
 * addresses of the font name constants. All arrays are passed on by address.
 */
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject.CodeGenerationAlarmTableDefinition
{
	internal sealed class AutoLinebreakStuffCodeProvider
	{
		private ILibraryIdentifiers _identifiers;
		private int _iMaximumNumberOfVisibleRows;
		private string _stDataSource;
		private string _stApplication;

		internal AutoLinebreakStuffCodeProvider(ILibraryIdentifiers identifiers, int iMaximumNumberOfVisibleRows, 
			string stDataSource, string stApplication)
		{
			_identifiers = identifiers;
			_iMaximumNumberOfVisibleRows = iMaximumNumberOfVisibleRows;
			_stDataSource = stDataSource;
			_stApplication = stApplication;
		}

		internal string CountMaxVisibleRowsConstant
		{
			get
			{
				return "m_iCountMaxVisibleRows";
			}
		}

		internal string CountFontsConstant
		{
			get
			{
				return string.Format("{0}Constants.{1}__AlarmConfiguration__CountFonts", 
					_stDataSource, _stApplication);
			}
		}

		internal string CountFontsConstant_Plus_1
		{
			get
			{
				// The sum is textual; for example "DSConstants.App__AlarmConfiguration__CountFonts
				// + 1" is left for the IEC side to evaluate.
				return CountFontsConstant + " + 1";
			}
		}

		internal string RowSpanArrayVariable
		{
			get
			{
				return "m_ausiRowSpans";
			}
		}

		internal string FontNamesArrayConstant
		{
			get
			{
				return string.Format("{0}Constants.{1}__AlarmConfiguration__FontNames", 
					_stDataSource, _stApplication
					);
			}
		}

		private string FontHeightsArrayConstant
		{
			get
			{
				return string.Format("{0}Constants.{1}__AlarmConfiguration__FontHeights", 
					_stDataSource, _stApplication
					);
			}
		}

		private string FontFlagsArrayConstant
		{
			get
			{
				return string.Format("{0}Constants.{1}__AlarmConfiguration__FontFlags", 
					_stDataSource, _stApplication
					);
			}
		}

		internal string FontNamesPointerArrayVariable
		{
			get
			{
				return "m_apsFontName";
			}
		}


		internal string FontsArrayVariable
		{
			get
			{
				return "m_aFonts";
			}
		}

		internal string CountMaxVisisbleRowsConstantDeclaration
		{
			get
			{
				// For example, a maximum of 10 rows gives "m_iCountMaxVisibleRows : INT := 10;".
				return string.Format("{0} : INT := {1};", CountMaxVisibleRowsConstant, _iMaximumNumberOfVisibleRows);
			}
		}

		internal string RowSpanArrayDeclaration
		{
			get
			{
				return string.Format(
					"{0} : ARRAY [0..{1}-1] OF USINT;\r\n" +
					"            ", RowSpanArrayVariable, CountMaxVisibleRowsConstant);
			}
		}

		internal string FontNamesPointerArrayDeclaration
		{
			get
			{
				return string.Format(
					"{0} : ARRAY [0..{1}-1] OF POINTER TO STRING;\r\n" +
					"            ", FontNamesPointerArrayVariable, CountFontsConstant);
			}
		}

		internal string FontsArrayDeclaration
		{
			get
			{
				// Unlike the other arrays, the upper bound is the count itself rather than count
				// minus one, so m_aFonts has one entry more than there are fonts. For example, 4
				// fonts give entries 0 to 4.
				return string.Format(
					"{0} : ARRAY [0..{1}] OF {2};\r\n" +
					"            ", FontsArrayVariable, CountFontsConstant, _identifiers.VisuStructFont);
			}
		}
	
		internal string FontNamesPointerArrayInitialization
		{
			get
			{
				// Each i from 0 to the font count minus one points m_apsFontName[i] at
				// FontNames[i]. The pointer array and the font name constant therefore need at
				// least that many entries.
				return string.Format(
					"\r\n" +
					"\t\t\t\t\tFOR i := 0 TO {0} - 1 DO\r\n" +
					"\t\t\t\t\t\t{1}[i] := ADR({2}[i]);\r\n" +
					"\t\t\t\t\tEND_FOR\r\n\r\n" +
					"                ", 
					CountFontsConstant, FontNamesPointerArrayVariable, FontNamesArrayConstant);
			}
		}

		internal string RowSpanArrayParameter
		{
			get 
			{
				return string.Format("ADR({0})", RowSpanArrayVariable);
			}
		}

		internal string FontsArrayParameter
		{
			get 
			{
				return string.Format("ADR({0})", FontsArrayVariable);
			}
		}

		internal string FontNamesPointerArrayParameter
		{
			get 
			{
				return string.Format("ADR({0})", FontNamesPointerArrayVariable);
			}
		}

		internal string FontHeightsArrayParameter
		{
			get 
			{
				// Heights and flags are passed straight from the constants, without a local copy.
				return string.Format("ADR({0})", FontHeightsArrayConstant);
			}
		}

		internal string FontFlagsArrayParameter
		{
			get 
			{
				return string.Format("ADR({0})", FontFlagsArrayConstant);
			}
		}
	}
}
