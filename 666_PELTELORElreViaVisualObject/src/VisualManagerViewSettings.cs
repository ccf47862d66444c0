/*
 * Holds the visual manager's stored view settings and answers questions about the manager's
 * device. Each stored field carries its serialization name, the storage version that introduced
 * it, its default and its duplication method, and a plain property reads and writes it. The
 * device-related members and the dialog-function guids all go through _parentVisualManagerObject
 * and its MetaObject. When either is missing, they fall back to false, little endian, Guid.Empty
 * or no action. RemoveObsoleteLanguageModel uses the same name-based guid getters as the generated
 * functions, so it removes the language model stored under exactly those guids.
 */
using System;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject.CodeGeneration;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// The view settings the visual manager stores (IVisualManagerViewSettings 1-18): the start visualization, the buffer
	/// sizes, the clients' dialogs and behaviour, the device's back image; with what the manager's device tells about them
	/// (byte order, support of the settings by the target) and the guids of the user management's dialog functions it generates.
	/// </summary>
	[TypeGuid("{5C2E7D41-8B3A-4F0E-9A61-2D7C4B9E1F36}")]
	[StorageVersion("3.3.0.0")]
	public class VisualManagerViewSettings : GenericObject2, IVisualManagerViewSettings18
	{
		[DefaultSerialization("StartVisu")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stStartVisu = "";

		/// <summary>
		/// The initializer matches the StorageDefaultValue of 400000, so a newly constructed object
		/// and the stored default agree; the same pairing holds for the other fields that have
		/// both.
		/// </summary>
		[DefaultSerialization("MemoryBufferSize")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(400000)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _iMemoryBufferSize = 400000;

		/// <summary>
		/// Defaults to 50000, an eighth of the memory buffer's default of 400000.
		/// </summary>
		[DefaultSerialization("PaintBufferSize")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(50000)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _iPaintBufferSize = 50000;

		[DefaultSerialization("InternalVisualization")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bInternalVisualization;

		[DefaultSerialization("UseCurrentVisuGlobally")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bUseCurrentVisuGlobally;

		[DefaultSerialization("TransferFilesToPlc")]
		[StorageVersion("3.3.2.0")]
		[StorageDefaultValue(true)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bTransferFilesToPlc = true;

		/// <summary>
		/// Has no StorageDefaultValue and no initializer, so a new object holds null here rather
		/// than an empty string; readers of VisualizationStyle must allow null.
		/// </summary>
		[DefaultSerialization("VisualizationStyle")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stVisualizationStyle;

		/// <summary>
		/// Defaults to 100 clients.
		/// </summary>
		[DefaultSerialization("MaxNumOfClients")]
		[StorageVersion("3.3.0.0")]
		[StorageDefaultValue(100)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _iMaxNumOfClients = 100;

		[DefaultSerialization("Language")]
		[StorageVersion("3.3.0.1")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stLanguage = "";

		/// <summary>
		/// The numpad, keypad and input-with-limits dialog names all default to an empty string.
		/// </summary>
		[DefaultSerialization("NumpadDialog")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stNumpadDialog = "";

		[DefaultSerialization("KeypadDialog")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stKeypadDialog = "";

		[DefaultSerialization("InputWithLimitsDialog")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stInputWithLimitsDialog = "";

		[DefaultSerialization("UseInputWithLimits")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bUseInputWithLimits;

		[DefaultSerialization("TouchHandlingActive")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bTouchHandlingActive;

		[DefaultSerialization("SemiTransparentDrawingActive")]
		[StorageVersion("3.5.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bSemiTransparentDrawingActive;

		[DefaultSerialization("UpdateColorvariablesAfterActivationDone")]
		[StorageVersion("3.5.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bUpdateColorvariablesAfterActivationDone;

		[DefaultSerialization("TransferSvgAndConvertedImages")]
		[StorageVersion("3.5.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bTransferSvgAndConvertedImages;

		[DefaultSerialization("LoginDialog")]
		[StorageVersion("3.5.1.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stLoginDialog = "";

		/// <summary>
		/// If this value is the name handed to CreateShowChangePasswordDialogFunction, the empty
		/// default makes that method fall back to VisuUserManagement.VUM_ChangePassword.
		/// </summary>
		[DefaultSerialization("ChangePasswordDialog")]
		[StorageVersion("3.5.1.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stChangePasswordDialog = "";

		/// <summary>
		/// If this value is the name handed to CreateShowChangeConfigDialogFunction, an empty value
		/// makes it fall back to VisuUserManagement.VUM_UserManagementWide.
		/// </summary>
		[DefaultSerialization("ChangeConfigDialog")]
		[StorageVersion("3.5.1.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stChangeConfigDialog = "";

		[DefaultSerialization("UseStandardKeyboardHandling")]
		[StorageVersion("3.5.2.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bUseStandardKeyboardHandling;

		[DefaultSerialization("PaintDeactiveElementsGrayedOut")]
		[StorageVersion("3.5.3.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bPaintDeactiveElementsGrayedOut;

		/// <summary>
		/// The position is stored as text, not as a number, with an empty string as its default;
		/// the same holds for PositionY.
		/// </summary>
		[DefaultSerialization("PositionX")]
		[StorageVersion("3.5.3.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stPositionX = "";

		[DefaultSerialization("PositionY")]
		[StorageVersion("3.5.3.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stPositionY = "";

		[DefaultSerialization("UseBackgroundForModalDialog")]
		[StorageVersion("3.5.4.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bUseBackgroundForModalDialog;

		/// <summary>
		/// Defaults to 0.
		/// </summary>
		[DefaultSerialization("AnimationDuration")]
		[StorageVersion("3.5.4.0")]
		[StorageDefaultValue(0)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _iAnimationDuration;

		[DefaultSerialization("TouchScrollbarsActive")]
		[StorageVersion("3.5.5.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bTouchScrollbarsActive;

		[DefaultSerialization("BackImage")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValue("")]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stBackImage = "";

		[DefaultSerialization("BackImageTop")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValue(0)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _iBackImageTop;

		[DefaultSerialization("BackImageLeft")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValue(0)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _iBackImageLeft;

		[DefaultSerialization("BackImageBot")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValue(0)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _iBackImageBot;

		[DefaultSerialization("BackImageRight")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValue(0)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _iBackImageRight;

		[DefaultSerialization("BackImageWarning")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bBackImageWarning;

		[DefaultSerialization("BackImageLimit")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bBackImageLimit;

		[DefaultSerialization("ResponsiveVisualizationSize")]
		[StorageVersion("3.5.7.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bResponsiveVisualizationSize;

		/// <summary>
		/// Carries none of the serialization or duplication attributes of the stored fields; it is
		/// assigned through ParentVisualManagerObject, and every device query and guid below
		/// depends on it.
		/// </summary>
		VisualManagerObject _parentVisualManagerObject;

		/// <summary>
		/// Leaves the parent unset, so until ParentVisualManagerObject is assigned, the support
		/// checks return false, ByteOrderDevice returns little endian and the name-based guids are
		/// Guid.Empty.
		/// </summary>
		public VisualManagerViewSettings()
		{
		}

		/// <summary>The manager that holds these settings (set again after it was cloned or duplicated).</summary>
		internal VisualManagerObject ParentVisualManagerObject
		{
			get { return _parentVisualManagerObject; }
			set { _parentVisualManagerObject = value; }
		}

		public string StartVisu
		{
			get { return _stStartVisu; }
			set { _stStartVisu = value; }
		}

		public int MemoryBufferSize
		{
			get { return _iMemoryBufferSize; }
			set { _iMemoryBufferSize = value; }
		}

		public int PaintBufferSize
		{
			get { return _iPaintBufferSize; }
			set { _iPaintBufferSize = value; }
		}

		public bool InternalVisualization
		{
			get { return _bInternalVisualization; }
			set { _bInternalVisualization = value; }
		}

		public bool UseCurrentVisuGlobally
		{
			get { return _bUseCurrentVisuGlobally; }
			set { _bUseCurrentVisuGlobally = value; }
		}

		public bool TransferFilesToPlc
		{
			get { return _bTransferFilesToPlc; }
			set { _bTransferFilesToPlc = value; }
		}

		public string VisualizationStyle
		{
			get { return _stVisualizationStyle; }
			set { _stVisualizationStyle = value; }
		}

		public int MaxNumOfClients
		{
			get { return _iMaxNumOfClients; }
			set { _iMaxNumOfClients = value; }
		}

		public string Language
		{
			get { return _stLanguage; }
			set { _stLanguage = value; }
		}

		public string NumpadDialog
		{
			get { return _stNumpadDialog; }
			set { _stNumpadDialog = value; }
		}

		public string KeypadDialog
		{
			get { return _stKeypadDialog; }
			set { _stKeypadDialog = value; }
		}

		public string InputWithLimitsDialog
		{
			get { return _stInputWithLimitsDialog; }
			set { _stInputWithLimitsDialog = value; }
		}

		public bool UseInputWithLimits
		{
			get { return _bUseInputWithLimits; }
			set { _bUseInputWithLimits = value; }
		}

		public bool TouchHandlingActive
		{
			get { return _bTouchHandlingActive; }
			set { _bTouchHandlingActive = value; }
		}

		public bool SemiTransparentDrawingActive
		{
			get { return _bSemiTransparentDrawingActive; }
			set { _bSemiTransparentDrawingActive = value; }
		}

		public bool UpdateColorvariablesAfterActivationDone
		{
			get { return _bUpdateColorvariablesAfterActivationDone; }
			set { _bUpdateColorvariablesAfterActivationDone = value; }
		}

		public bool TransferSvgAndConvertedImages
		{
			get { return _bTransferSvgAndConvertedImages; }
			set { _bTransferSvgAndConvertedImages = value; }
		}

		public string LoginDialog
		{
			get { return _stLoginDialog; }
			set { _stLoginDialog = value; }
		}

		public string ChangePasswordDialog
		{
			get { return _stChangePasswordDialog; }
			set { _stChangePasswordDialog = value; }
		}

		public string ChangeConfigDialog
		{
			get { return _stChangeConfigDialog; }
			set { _stChangeConfigDialog = value; }
		}

		public bool UseStandardKeyboardHandling
		{
			get { return _bUseStandardKeyboardHandling; }
			set { _bUseStandardKeyboardHandling = value; }
		}

		public bool PaintDeactiveElementsGrayedOut
		{
			get { return _bPaintDeactiveElementsGrayedOut; }
		}

		public string PositionX
		{
			get { return _stPositionX; }
			set { _stPositionX = value; }
		}

		public string PositionY
		{
			get { return _stPositionY; }
			set { _stPositionY = value; }
		}

		public bool UseBackgroundForModalDialog
		{
			get { return _bUseBackgroundForModalDialog; }
			set { _bUseBackgroundForModalDialog = value; }
		}

		public int AnimationDuration
		{
			get { return _iAnimationDuration; }
			set { _iAnimationDuration = value; }
		}

		public bool TouchScrollbarsActive
		{
			get { return _bTouchScrollbarsActive; }
			set { _bTouchScrollbarsActive = value; }
		}

		public string BackImage
		{
			get { return _stBackImage; }
			set { _stBackImage = value; }
		}

		public int BackImageTop
		{
			get { return _iBackImageTop; }
			set { _iBackImageTop = value; }
		}

		public int BackImageLeft
		{
			get { return _iBackImageLeft; }
			set { _iBackImageLeft = value; }
		}

		public int BackImageBot
		{
			get { return _iBackImageBot; }
			set { _iBackImageBot = value; }
		}

		public int BackImageRight
		{
			get { return _iBackImageRight; }
			set { _iBackImageRight = value; }
		}

		public bool BackImageWarning
		{
			get { return _bBackImageWarning; }
			set { _bBackImageWarning = value; }
		}

		public bool BackImageLimit
		{
			get { return _bBackImageLimit; }
			set { _bBackImageLimit = value; }
		}

		public bool ResponsiveVisualizationSize
		{
			get { return _bResponsiveVisualizationSize; }
			set { _bResponsiveVisualizationSize = value; }
		}

		public bool SupportsVisualizationInPlc
		{
			// The && short-circuits, so without a parent WebVisualizationCommon is never called
			// and the result is false.
			get { return _parentVisualManagerObject != null && WebVisualizationCommon.SupportsVisualizationInPlc(_parentVisualManagerObject); }
		}

		public bool SupportsTargetvisualization
		{
			// Same short-circuit: without a parent the answer is false and TargetClientCommon is
			// not consulted.
			get { return _parentVisualManagerObject != null && TargetClientCommon.SupportsTargetVisu(_parentVisualManagerObject); }
		}

		/// <summary>Whether the manager's device lets the user choose to transfer the visualization files (else they are transferred).</summary>
		internal bool SupportsLocalVisualizationFilesTargetSetting
		{
			// Each read of TargetSettings builds a new VisualizationTargetsettings, so this line
			// constructs it twice when the first check passes.
			get { return TargetSettings != null && TargetSettings.SupportsLocalVisualizationFiles; }
		}

		/// <summary>The byte order of the manager's device (little endian without a device).</summary>
		internal ByteOrder ByteOrderDevice
		{
			// For example, a settings object with no parent, or whose parent has no MetaObject,
			// reports ByteOrder.LittleEndian.
			get { return TargetSettings != null ? TargetSettings.ByteOrderDevice : ByteOrder.LittleEndian; }
		}

		VisualizationTargetsettings TargetSettings
		{
			get
			{
				// Both null checks are needed because MetaObject is dereferenced; either missing
				// gives null, which the callers above treat as "no device".
				if (_parentVisualManagerObject == null || _parentVisualManagerObject.MetaObject == null)
					return null;
				// Nothing is cached, so each access reflects the parent's current meta object.
				return new VisualizationTargetsettings(_parentVisualManagerObject.MetaObject);
			}
		}

		/// <summary>The language model guid of the generated function that shows the change password dialog (derived from the manager's object guid and its name).</summary>
		internal Guid GuidShowChangePasswordDialogFunctionNameBased
		{
			// The guid is stable for a given manager: the same object guid and the name
			// "ShowChangePasswordDialog" always give the same value, so later generation and
			// removal find the same language model.
			get { return GetNameBasedGuid("ShowChangePasswordDialog"); }
		}

		/// <summary>The language model guid of the generated function that shows the change configuration dialog.</summary>
		internal Guid GuidShowChangeConfigDialogFunctionNameBased
		{
			// Uses a different name than the change password guid, so the two functions of one
			// manager get distinct guids.
			get { return GetNameBasedGuid("ShowChangeConfigDialog"); }
		}

		/// <summary>
		/// If this returns Guid.Empty and that value reaches CreateShowDialogFunction as
		/// guidFunction, the method returns without writing a function.
		/// </summary>
		Guid GetNameBasedGuid(string stName)
		{
			if (_parentVisualManagerObject == null || _parentVisualManagerObject.MetaObject == null)
				return Guid.Empty;
			// A version 5 (name-based, hashed) guid depends only on the plugin guid, the manager's
			// object guid and the name. Two managers therefore get different guids for the same
			// function, while one manager keeps its guids across runs.
			return GuidHelper.CreateNameBasedGuid(Guids.PluginGuid, _parentVisualManagerObject.MetaObject.ObjectGuid, stName, GuidHelper.UUIDVersion.Version5);
		}

		/// <summary>
		/// Removes the language model of the user management's dialog functions, before they are generated again.
		/// </summary>
		internal void RemoveObsoleteLanguageModel()
		{
			// Without a meta object there is no project handle and no guid to remove, so the
			// method does nothing.
			if (_parentVisualManagerObject == null || _parentVisualManagerObject.MetaObject == null)
				return;
			// The same project handle is used for both removals.
			int nProjectHandle = _parentVisualManagerObject.MetaObject.ProjectHandle;
			// Removal relies on the same getters that derive the generation guids; if either name
			// string changed, the language model stored under the old guid would no longer be
			// found here.
			LanguageModelUtils.RemoveLanguageModelOfObject(nProjectHandle, GuidShowChangePasswordDialogFunctionNameBased);
			LanguageModelUtils.RemoveLanguageModelOfObject(nProjectHandle, GuidShowChangeConfigDialogFunctionNameBased);
		}
	}
}
