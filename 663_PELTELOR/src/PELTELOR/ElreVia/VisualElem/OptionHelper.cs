using System;
using System.Diagnostics;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Options;

namespace PELTELOR.ElreVia.VisualElem
{
	/// <summary>
	/// Helper class for option push and pull
	/// </summary>
	internal abstract class OptionHelper
	{
		/// <summary>
		/// Name of the sup key in option or project options
		/// </summary>
		private const string SUB_KEY = "{246001F4-279D-43AC-B241-948EB31120E1}";
		/// <summary>
		/// Custom colour entries live under this separate sub key, one further sub key per
		/// persistence guid, not under SUB_KEY.
		/// </summary>
		private const string SUB_KEY_PROPERTYVIEW = "{4FE70FD1-0489-4716-BF82-20C55BE3DC64}";

		/// <summary>
		/// Key name for debug mode
		/// </summary>
		private const string DEBUG_MODE = "DebugMode";

		/// <summary>
		/// Key name for standard shape data file
		/// </summary>
		public const string STANDARD_TEXT_FILE = "StandardTextFile";

		/// <summary>
		/// Key name of grid visible
		/// </summary>
		private const string GRID_VISIBLE = "GridVisible";

		/// <summary>
		/// Key name of grid active
		/// </summary>
		private const string GRID_ACTIVE = "GridActive";

		/// <summary>
		/// Key name of grid size
		/// </summary>
		private const string GRID_SIZE = "GridSize";

		/// <summary>
		/// Key name of GeneralPropertySup
		/// </summary>
		private const string GENERAL_PROPERTY_SUPPORT = "GeneralPropertySupport";

		/// <summary>
		/// Key name of UseToggleTapVariable
		/// </summary>
		private const string USE_TOOGLE_TAP_VARIABLE = "UseToogleTapVariable";

		/// <summary>
		/// Key name of CustomColors in ColorEditor
		/// </summary>
		private const string CUSTOM_COLORS = "CustomColors";

		/// <summary>
		/// Key name of generell overlay states in libraries
		/// </summary>
		private const string GENERAL_OVERLAY_PROPERTIES_IN_LIBS = "ShowOverlayPropertiesInLibs";

		/// <summary>
		/// Creates an array of the custom colors in the ColorEditor from the options, null if there isn't any
		/// </summary>
		public static int[] GetColorEditorCustomColors(Guid persistenceGuid)
		{
			// Each persistence guid gets its own sub key, so two colour editors with different
			// guids keep separate custom colour lists.
			IOptionKey key = GetColorEditorCustomColorsEntriesKey(persistenceGuid);
			Debug.Assert(key != null, "key != null");

			// A stored value of any type other than int[] is treated as absent and yields null
			// rather than a cast failure.
			if (key.HasValue(CUSTOM_COLORS, typeof(int[])))
				return (int[])key[CUSTOM_COLORS];
			return null;
		}

		/// <summary>
		/// Serializes the array of the custom colors to the options
		/// </summary>
		public static void SetColorEditorCustomColors(Guid persistenceGuid, int[] customColors)
		{
			// Null is rejected rather than stored, so the getter's null result only ever means
			// "nothing stored yet".
			if (customColors == null)
				throw new ArgumentNullException("customColors");

			IOptionKey key = GetColorEditorCustomColorsEntriesKey(persistenceGuid);
			Debug.Assert(key != null, "key != null");

			key[CUSTOM_COLORS] = customColors;
		}

		/// <summary>
		/// returns the sub key for the custom color entries
		/// </summary>
		private static IOptionKey GetColorEditorCustomColorsEntriesKey(Guid persistenceGuid)
		{
			// Format "B" gives the braced form, so the sub key name looks like the SUB_KEY
			// constants.
			IOptionKey key = OptionKeyPropertyView.CreateSubKey(persistenceGuid.ToString("B")); 
			return key;
		}
		/// <summary>
		/// Gets if the toggle button should create a proposal or should do simple inline edit
		/// Default: true
		/// </summary>		
		internal static bool UseToggleTapVariable
		{
			get
			{
				bool isValue = true;
				// Missing or non-bool entries fall back to true.
				if (OptionKey .HasValue(USE_TOOGLE_TAP_VARIABLE, typeof(bool)))
					isValue = (bool)OptionKey[USE_TOOGLE_TAP_VARIABLE];
				return isValue;
			}
		}

		/// <summary>
		/// Gets if the properties should be supported by all elements. This might look sligtly weird
		///  because of the missing verification for hasValue. The reason is, that the reference project
		///  configuration file also uses the OEM value for this option, since we want to choose project/option
		///  in the projects configuration file. So we would never have a default option set, and the user
		///  couldnt change the option in the relating OEM customization file.
		/// </summary>
		public static bool GeneralPropertySupport
		{
			get
			{
				//The default for this is false!
				bool isValue = false;

				// Lookup order is application root, then machine root, then the OEM
				// "Visualization" setting, then false; the first source holding a bool wins.
				if (ProjectOptionKey.HasValue(GENERAL_PROPERTY_SUPPORT, typeof(bool)))
					isValue = (bool)ProjectOptionKey[GENERAL_PROPERTY_SUPPORT];
				else if (OptionKey.HasValue(GENERAL_PROPERTY_SUPPORT, typeof(bool)))
					isValue = (bool)OptionKey[GENERAL_PROPERTY_SUPPORT];
				else //Get setting from OEM
				{
					IOEMCustomization oem = APEnvironment.Engine.OEMCustomization;
					if (oem.HasValue("Visualization", GENERAL_PROPERTY_SUPPORT))
						isValue = oem.GetBoolValue("Visualization", GENERAL_PROPERTY_SUPPORT);
				}
				return isValue;
			}
		}

		public static bool ShowOverlayPropertiesInLibs
		{
			get 
			{ 
				// Unlike the other flags here, this one defaults to true when nothing is stored.
				if (OptionKey.HasValue(GENERAL_OVERLAY_PROPERTIES_IN_LIBS, typeof(bool)))
					return (bool)OptionKey[GENERAL_OVERLAY_PROPERTIES_IN_LIBS];
				return true;

			}
		}
		/// <summary>
		/// Gets or sets a boolean value that indicates if the debug mode is on or off
		/// </summary>
		public static bool DebugMode
		{
			get
			{
				if (OptionKey.HasValue(DEBUG_MODE, typeof(bool)))
					return (bool)OptionKey[DEBUG_MODE];
				return false;
			}
			set
			{
				OptionKey[DEBUG_MODE] = value;
			}
		}

		/// <summary>
		/// Gets or sets a boolean value that indicates if a grid will show or not
		/// </summary>
		public static bool GridVisible
		{
			get
			{
				if (OptionKey.HasValue(GRID_VISIBLE, typeof(bool)))
					return (bool)OptionKey[GRID_VISIBLE];
				return false;
			}
			set 
			{
				OptionKey[GRID_VISIBLE] = value;
			}
		}

		/// <summary>
		/// Gets or sets a boolean value that indicates if the grid is active or not
		/// </summary>
		public static bool GridActive
		{
			get
			{
				if (OptionKey.HasValue(GRID_ACTIVE, typeof(bool)))
					return (bool)OptionKey[GRID_ACTIVE];
				return false;
			}
			set 
			{
				OptionKey[GRID_ACTIVE] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value of type int which is the size of the grid
		/// </summary>
		public static int GridSize
		{
			get
			{
				if (OptionKey.HasValue(GRID_SIZE, typeof(int)))
					return (int)OptionKey[GRID_SIZE];
				// With no stored int the grid size is 10.
				return 10;
			}
			set 
			{
				OptionKey[GRID_SIZE] = value;
			}
		}

		/// <summary>
		/// Gets or sets a value of string that contains the Name of a XML definition file that contains standard shapes
		/// </summary>
		public static string StandardTextFile
		{
			get
			{
				if (OptionKey.HasValue(STANDARD_TEXT_FILE, typeof(string)))
					return (string)OptionKey[STANDARD_TEXT_FILE];
				// An absent or non-string entry reads as an empty string, never null.
				return String.Empty;
			}
			set 
			{
				OptionKey[STANDARD_TEXT_FILE] = value;
			}
		}

		/// <summary>
		/// Gets the sub-key from the options application root
		/// </summary>
		private static IOptionKey ProjectOptionKey
		{
			// Every access creates or opens the sub key afresh; nothing is cached between calls.
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Application).CreateSubKey(SUB_KEY); }
		}
		/// <summary>
		/// Gets the sub-key from the options machine root
		/// </summary>
		private static IOptionKey OptionKey
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(SUB_KEY); }
		}
		
		/// <summary>
		/// Gets the sub-key from the options machine root
		/// </summary>
		private static IOptionKey OptionKeyPropertyView
		{
			get { return APEnvironment.OptionStorage.GetRootKey(OptionRoot.Machine).CreateSubKey(SUB_KEY_PROPERTYVIEW); }
		}

	}
}
