/*
 * Reads optional per-element entries from the style assigned to a project object and uses them to
 * turn state values into display text or default values. AdditionalTypeInfosExist must be called
 * first: it loads the fallback, mapping and palette strings into instance fields.
 * GetAdditionalLocalizedEnumValue and GetDefaultInitValue then rely on those fields.
 * ElementColorExistsInStyle loads the palette itself if it has not been read yet. Once the palette
 * is found it is never re-read by this instance.
 */
using System;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Components;


namespace PELTELOR.ElreVia.VisualStyles
{
	/// <summary>
	/// Utilities to get additional infos.
	/// </summary>
	/// <example>
	/// <code>
	/// strStatic value = (string)_VisuUtils.StyleElementImageUtilities.GetAdditionalLocalizedEnumValue(
	///		(string)m_Image.StaticImages[m_Image.SelectedImageIndex], VisuGuid_);
	///	_VisuUtils.StyleElementImageUtilities.GetDefaultInitValue(
	///		"Default-" + strStatic, VisuGuid_));
	/// </code>
	/// </example>
	[TypeGuid("{0B15AAB9-6B65-4269-8359-34B861D0DE48}")]
	public class StyleElementImageUtilities : IStyleElementImageUtilities, IStyleElementImageUtilities2
	{
		#region Members

		/// <summary>
		/// The two flags and two strings below hold the results of the last
		/// AdditionalTypeInfosExist call. Each flag is true only when its string entry was found
		/// and non-empty.
		/// </summary>
		private bool _bFallbackExist;
		private bool _bMappingExist;
		private string _stFallbackValue;
		private string _stMappingValue;
		/// <summary>
		/// Set once the palette string has been read and is non-empty; it is never reset
		/// afterwards.
		/// </summary>
		private bool _bColorsChecked;
		private string _stElemStyleColors;

		#endregion
		#region IStyleElementImageUtilities2 Members

		public bool AdditionalTypeInfosExist(string stStyleTypesPath, int nProjectHandle, Guid VisuGuid)
		{
			bool Exists = false;
			// Only the fallback and mapping flags are reset; the palette state survives from
			// earlier calls.
			_bFallbackExist = _bMappingExist = false;

			string stTypePathmarker = stStyleTypesPath;

			try
			{
				//derive types-pathmarker
				//-Types?
				if (stStyleTypesPath.EndsWith("-Types"))
				{
					stTypePathmarker = stTypePathmarker.Remove(stTypePathmarker.Length - ("-Types").Length, ("-Types").Length);
				}
				else // Default-Off|-Image? -> remove Default-Off|-Image from elemstyle
				{
					int nIndex = stTypePathmarker.LastIndexOf('-');
					if (nIndex != -1)
						stTypePathmarker = stTypePathmarker.Remove(nIndex);
				}


				//derive entries of infotypes
				string stTypePathmarker_FallBack = stTypePathmarker.Insert(stTypePathmarker.Length, "-Type-Fallback");
				string stTypePathmarker_Mapping = stTypePathmarker.Insert(stTypePathmarker.Length, "-Type-Mapping");

				//derive style from visu-mgr
				StyleUtilities styleUtils = new StyleUtilities();
				string stNonFound;
				// The style is derived with a fresh StyleUtilities on every call, so no cache is
				// used.
				IVisualizationStyle tempIvsStyle = styleUtils.DeriveStyle(nProjectHandle, VisuGuid, out stNonFound);

				//check Fallback, Mapping and Palette
				if (tempIvsStyle != null)
				{
					IVisualizationStyleEntry ivsEntry;
					//check Fallback
					tempIvsStyle.TryGetEntry(stTypePathmarker_FallBack, out ivsEntry);
					if (ivsEntry != null)
					{
						// Only entries of string type count; other entry types are ignored.
						if (VisualizationStyleEntryType.String == ivsEntry.Type)
						{
							_stFallbackValue = (string)ivsEntry.Value;
							if (!String.IsNullOrEmpty(_stFallbackValue))
							{
								_bFallbackExist = true;
								Exists = true;
							}
						}
					}
					//check Mapping
					tempIvsStyle.TryGetEntry(stTypePathmarker_Mapping, out ivsEntry);
					if (ivsEntry != null)
					{
						if (VisualizationStyleEntryType.String == ivsEntry.Type)
						{
							_stMappingValue = (string)ivsEntry.Value;
							if (!String.IsNullOrEmpty(_stMappingValue))
							{
								_bMappingExist = true;
								Exists = true;
							}
						}
					}
					//check Palette, test
					if (!_bColorsChecked)
					{
						string stTypePathmarker_Colors = stTypePathmarker.Insert(stTypePathmarker.Length, "-Types");
						tempIvsStyle.TryGetEntry(stTypePathmarker_Colors, out ivsEntry);
						if (ivsEntry != null)
						{
							if (VisualizationStyleEntryType.String == ivsEntry.Type)
							{
								_stElemStyleColors = (string)ivsEntry.Value;
								if (!String.IsNullOrEmpty(_stElemStyleColors))
								{
									_bColorsChecked = true;
									Exists = true;
								}
							}
						}
					}
				}
			}
			catch
			{
			}
			return Exists;
		}

		public string GetAdditionalLocalizedEnumValue(string stCurrentValue)
		{
			string stDisplayValue = String.Empty;
			// Uses the text after the last '-' as the state value, so "Lamp-17" gives "17". A
			// string without '-' is used whole.
			int nIndex = stCurrentValue.LastIndexOf('-');
			string stValue = stCurrentValue.Substring(nIndex + 1);

			//test mapping
			if (_bMappingExist)
			{
				stDisplayValue = ValueAccordingMapping(stValue, true);
			}
			//test fallback
			if (stDisplayValue == String.Empty)
			{
				if (_bFallbackExist)
				{
					stDisplayValue = ValueAccordingFallback(stValue);
				}
			}
			return stDisplayValue;
		}

		/// <summary>
		/// Swaps the part after the last '-' for a mapped or fallback value. With mapping
		/// "17-&gt;On", "Default-17" becomes "Default-On". With only fallback "good" it becomes
		/// "Default-good". With neither, the input is returned unchanged.
		/// </summary>
		public string GetDefaultInitValue(string stStandardDefaultValue)
		{
			string retVal = stStandardDefaultValue;
			string stNewStateValue = String.Empty;
			int nIndex = stStandardDefaultValue.LastIndexOf('-');
			string stValue = stStandardDefaultValue.Substring(nIndex + 1);

			//test mapping
			if (_bMappingExist)
			{
				stNewStateValue = ValueAccordingMapping(stValue, false);
			}
			//test fallback
			if (stNewStateValue == String.Empty)
			{
				if (_bFallbackExist)
				{
					stNewStateValue = _stFallbackValue;
				}
			}
			//set new state value
			if (stNewStateValue != String.Empty)
			{
				retVal = stStandardDefaultValue.Remove(nIndex + 1);
				retVal = retVal.Insert(nIndex + 1, stNewStateValue);
			}
			return retVal;
		}

		/// <summary>
		/// reads mapping-values and calculates a new value<br/>
		/// e.g. config-file-str: "17->On|18->Off"<br/>
		/// </summary>
		/// <param name="stValue"></param>
		/// <param name="bDisplayValue"></param>
		/// <returns></returns>
		private string ValueAccordingMapping(string stValue, bool bDisplayValue)
		{
			string stRetVal = String.Empty;
			//e.g. "17->On|18->Off"
			if (!String.IsNullOrEmpty(_stMappingValue))
			{
				string[] stTwoValues = _stMappingValue.Split('|');
				for (int i = 0; i < stTwoValues.Length; i++)
				{
					//e.g. only search for "17->On"
					if (stTwoValues[i].StartsWith(stValue))
					{
						int iFoundSize = stValue.Length;
						if (stTwoValues[i][iFoundSize].Equals('-'))
						{
							if (stTwoValues[i][iFoundSize + 1].Equals('>'))
							{
								// Display mode returns the whole pair ("17->On"); otherwise only
								// the target ("On"). If several pairs match, the last one wins.
								if (bDisplayValue)
								{
									stRetVal = stTwoValues[i];
								}
								else
								{
									stRetVal = stTwoValues[i].Substring(iFoundSize + 2);
								}
							}
						}
					}
				}
			}
			return stRetVal;
		}

		/// <summary>
		/// get combination of actual and fallback value<br/>
		/// e.g. (stValue = 4) e.g. fallback value = good<br/>
		/// modified-value: "4->good"
		/// </summary>
		/// <param name="stValue"></param>
		/// <returns></returns>
		private string ValueAccordingFallback(string stValue)
		{
			return String.Format("{0}->{1}", stValue, _stFallbackValue);
		}

		/// <summary>
		/// Checks whether the state after the last '-' is one of the '|'-separated palette names.
		/// For example "Lamp-Default-On" with palette "Default|On|Off" gives true. It returns false
		/// when there is no palette or no match, and true on any exception.
		/// </summary>
		public bool ElementColorExistsInStyle(string stStandardDefaultValue, int nProjectHandle, Guid VisuGuid)
		{
			bool Exists = false;
			try
			{
				if (!_bColorsChecked)
				{
					StyleUtilities styleUtils = new StyleUtilities();
					string stNonFound;
					IVisualizationStyle tempIvsStyle = styleUtils.DeriveStyle(nProjectHandle, VisuGuid, out stNonFound);

					//test Palette, build path
					string stTypePathmarker = stStandardDefaultValue;
					// The palette path is built the same way as in AdditionalTypeInfosExist,
					// always by cutting at the last '-'.
					int nIndex = stTypePathmarker.LastIndexOf('-');  // Default-Off|-Image? -> remove Default-Off|-Image from elemstyle
					if (nIndex != -1)
						stTypePathmarker = stTypePathmarker.Remove(nIndex);
					string stTypePathmarker_Colors = stTypePathmarker.Insert(stTypePathmarker.Length, "-Types");

					if (tempIvsStyle != null)
					{
						IVisualizationStyleEntry ivsEntry;
						//check Palette
						tempIvsStyle.TryGetEntry(stTypePathmarker_Colors, out ivsEntry);
						if (ivsEntry != null)
						{
							if (VisualizationStyleEntryType.String == ivsEntry.Type)
							{
								_stElemStyleColors = (string)ivsEntry.Value;
								if (!String.IsNullOrEmpty(_stElemStyleColors))
								{
									_bColorsChecked = true;
								}
							}
						}
					}
				}
			}
			catch
			{
				//if extended style not found or not defined 
				//or element is not part of vendor xml-file itself
				//or Types are defined by user
				return true;
			}
			// e.g. _bColorsChecked... On|Off  or _stElemStyleColors...Default|On|Off|Faulted|Unknown
			if (_bColorsChecked)
			{
				// Once loaded, the palette is reused for whatever path later calls pass in.
				string _stColor = stStandardDefaultValue;
				int _nIndex = _stColor.LastIndexOf('-');
				// When no '-' is present, Remove(0, 0) leaves the whole string for comparison.
				if (_nIndex != 0)
				{
					_stColor = _stColor.Remove(0, _nIndex + 1);
				}
				//search for color in _stElemStyleColors
				string[] elemColors = _stElemStyleColors.Split('|');
				if (elemColors.Length > 0)
				{
					foreach (string elemColor in elemColors)
					{
						// Matching is exact and case-sensitive against each palette name.
						if (elemColor.Equals(_stColor))
						{
							return true;
						}
					}
				}
			}

			return Exists;
		}

		#endregion
	}
}
