/*
 * Describes one configurable setting of a gateway interface: its display name, config string,
 * documentation, default values, editor kind and flags for custom values, advanced and global use.
 * The constructor fixes these descriptive fields. IsGlobalSetting, the explicit bounds and
 * default, and Value are filled in through setters afterwards. How DefaultValues is read depends
 * on the editor in ConfigNodeEditor: one entry as a checkbox default, two as a numeric minimum and
 * maximum, three as minimum, start and maximum, and any number as combo box choices.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Online;
using System.Net.Sockets;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor.GatewayConfig
{
	public class GatewayDefaultConfigSetting
	{
		GatewayConfigInterfaceType _associatedInterface = GatewayConfigInterfaceType.UDP;
		string _stHumanReadableName = string.Empty;
		string _stConfigString = string.Empty;
		string _stValue = string.Empty;
		string _stDocumentation = string.Empty;
		/// <summary>
		/// Stored as passed, without copying, and may be null; the checkbox and numeric editors
		/// check for null before reading it.
		/// </summary>
		List<string> _defaultValues;
		GatewayConfigNodeEditorType _editor = GatewayConfigNodeEditorType.EditorPlainText;
		
		bool _bAllowCustomUserValues;
		bool _bIsAdvancedSetting;
		bool _bIsGlobalSetting;
		/// <summary>
		/// Both bounds stay 0 unless set, and ConfigNodeEditor uses them only when the maximum
		/// exceeds the minimum, so the zero pair means no explicit range.
		/// </summary>
		int _nExplicitMinimum;
		int _nExplicitMaximum;
		int _nExplicitDefault = -1;
		
		public GatewayDefaultConfigSetting(GatewayConfigInterfaceType interfaceType, GatewayConfigNodeEditorType editor, string stHumanReadableName, string stConfigString, string  stDocumentation, List<string> defaultValues, bool bAllowCustomUserValues, bool bIsAdvancedSetting)
		{
			_associatedInterface = interfaceType;
			_editor = editor;
			_stHumanReadableName = stHumanReadableName;
			_stConfigString = stConfigString;
			_stDocumentation = stDocumentation;
			_defaultValues = defaultValues;
			_bAllowCustomUserValues = bAllowCustomUserValues;
			_bIsAdvancedSetting = bIsAdvancedSetting;
		}

		public GatewayConfigInterfaceType AssociatedInterface { get { return _associatedInterface; } }
		public bool AllowCustomUserValues { get { return _bAllowCustomUserValues; } }
		public bool IsAdvancedSetting { get { return _bIsAdvancedSetting; } }
		public bool IsGlobalSetting { get { return _bIsGlobalSetting; } set { _bIsGlobalSetting = value; } }
		public int ExplicitMinimum { get { return _nExplicitMinimum; } set { _nExplicitMinimum = value; } }
		public int ExplicitMaximum { get { return _nExplicitMaximum; } set { _nExplicitMaximum = value; } }
		public int ExplicitDefault { get { return _nExplicitDefault; } set { _nExplicitDefault = value; } }
		public string HumanReadableName { get { return _stHumanReadableName; } }
		public string ConfigString { get { return _stConfigString; } }	
		public string Documentation { get { return _stDocumentation; } }
		public List<string> DefaultValues { get { return _defaultValues; } }
		public string Value { get { return _stValue; } set { _stValue = value; } }
		public GatewayConfigNodeEditorType ConfigNodeEditor { get { return _editor; } }
	}
}
