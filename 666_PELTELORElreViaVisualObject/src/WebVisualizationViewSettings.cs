using System;
using System.Diagnostics;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// Implementation <see cref="IObject"/> for web visualization.
	/// </summary>
	[TypeGuid("{00207769-37AA-45a4-AE43-8435C5F1880B}")]
	[StorageVersion(MetaObjectVersions.v3_3_0_0)]
	public class WebVisualizationViewSettings : GenericObject2, IWebVisualizationViewSettings8, ICommonVisualizationClientViewSettings5
	{
		[DefaultSerialization("MainStartHtm")]
		[StorageVersion(ViewSettingVersions.v3_5_11_0)]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bMainStartHtm;

		/// <summary>
		/// Kept only so that older projects still deserialize under the key "ClientSizeMode". The
		/// value in use is _dwClientSizeMode, stored under "ClientSizeModeNew".
		/// </summary>
		[DefaultSerialization("ClientSizeMode")]
		[StorageVersion(VisualMngrVersions.v3_3)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		[Obsolete("No longer used because for compatibility with existing projects. See member dwClientSizeMode.")]
		VisualClientSizeMode _dwClientSizeModeObsolete;

		[DefaultSerialization("ForceWebVisuClient")]
		[StorageVersion("3.4.0.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bForceWebvisuClient;

		[DefaultSerialization("ScaleTypeIsotropic")]
		[StorageVersion("3.5.6.0")]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bScaleTypeIsotropic;

		/// <summary>
		/// The storage default is false, so existing projects keep unscaled dialogs. Only objects
		/// made by the factory's Create() start with true.
		/// </summary>
		[DefaultSerialization("UseScalingOptionsForDialogs")]
		[StorageVersion(ViewSettingVersions.v3_5_11_0)]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bUseScalingOptionsForDialogs;

		/// <summary>
		/// Gets the GUID of this object.
		/// </summary>
		/// <value>
		/// The <see cref="Guid"/> value.
		/// </value>
		public static Guid Guid
		{
			// Reads the TypeGuid attribute of this class, so the result is this class's own
			// TypeGuid.
			get { return ((TypeGuidAttribute)typeof(WebVisualizationViewSettings).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}
		#region IWebVisualizationViewSettings Mitglieder
		/// <summary>
		/// Name of the startup visualization
		/// </summary>
		/// <value>
		/// The string value.
		/// </value>
		public string StartVisu
		{
			get { return _stStartVisu; }
			set { _stStartVisu = value; }
		}
		/// <summary>
		/// HTML/HTM Filename of the main html file used by web visualization
		/// </summary>
		/// <value>
		/// The string value.
		/// </value>
		public string HtmFileName
		{
			get { return _stHtmFileName; }
			set { _stHtmFileName = value; }
		}
		/// <summary>
		/// Update rate in ms.
		/// </summary>
		/// <value>
		/// The <see cref="int"/> value.
		/// </value>
		public int UpdateRate
		{
			get { return _nUpdateRate; }
			set { _nUpdateRate = value; }
		}
		/// <summary>
		/// Communication buffer size in Bytes for Websupport.
		/// </summary>
		/// <value>
		/// The <see cref="int"/> value.
		/// </value>
		public int CommBufferSize
		{
			get { return _nCommBufferSize; }
			set { _nCommBufferSize = value; }
		}
		/// <summary>
		/// Scale client view to best fit client window flag.
		/// </summary>
		/// <value>
		/// The <see cref="bool"/> value.
		/// </value>
		public bool BestFit
		{
			get { return _bBestFit; }
			set { _bBestFit = value; }
		}

        /// <summary>
        /// This property has been introduced because for compatibility with existing projects.
        /// Likely due to a wrong storage definition, the value _dwClientSizeModeObsolete was not saved to disk previously.
        /// Use the property <see cref="ClientSizeMode"/> instead which has a new member _dwClientSizeMode which
        /// has the fixed storage definition.
        /// </summary>
        /// <value>
        /// The <see cref="VisualClientSizeMode"/> value.
        /// </value>
        [Obsolete("No longer used because for compatibility with existing projects. See member dwClientSizeMode.")]
        public VisualClientSizeMode ClientSizeModeObsolete
        {
            get { return _dwClientSizeModeObsolete; }
            set { _dwClientSizeModeObsolete = value; }
        }

        /// <summary>
        /// Client size mode.
        /// </summary>
        /// <value>
        /// The <see cref="VisualClientSizeMode"/> value.
        /// </value>
        public VisualClientSizeMode ClientSizeMode
        {
            // This is the property to use. ClientSizeModeObsolete exists only for reading older
            // storage.
            get { return _dwClientSizeMode; }
            set { _dwClientSizeMode = value; }
        }
        /// <summary>
        /// Initial size of client window.
        /// </summary>
        /// <value>
        /// The <see cref="Size"/> value.
        /// </value>
        public Size ClientSize
		{
			// The Size is built from the two separately serialized fields ClientSizeX and
			// ClientSizeY. With the defaults the result is 1280 x 1024.
			get { return new Size(_iClientSizeX, _iClientSizeY); }
			// Width and height are copied into the two stored fields, and no range check is made.
			// Zero or negative sizes are stored as given.
			set { Size s = value; _iClientSizeX = s.Width; _iClientSizeY = s.Height; }
		}
		/// <summary>
		/// Flag indicating that any mechanism that checks for valid browser will be bypassed.
		/// </summary>
		/// <value>
		/// The <see cref="bool"/> value.
		/// </value>
		public bool ForceWebVisuClient
		{
			get { return _bForceWebvisuClient; }
			set { _bForceWebvisuClient = value; }
		}
		/// <summary>
		/// Default server input settings.
		/// </summary>
		/// <value>
		/// The <see cref="eDefaultInputSetting"/> value.
		/// </value>
		public eDefaultInputSetting ClientOperationType
		{
			get { return _ClientOperationType; }
			set { _ClientOperationType = value; }
		}
		/// <summary>
		/// Process graphics in anti aliasing mode.
		/// </summary>
		/// <value>
		/// The <see cref="bool"/> value.
		/// </value>
		public bool AntiAliasing
		{
			get { return _bAntialiasing; }
			set { _bAntialiasing = value; }
		}
		/// <summary>
		/// Scale the client view isotropically.
		/// </summary>
		/// <value>
		/// The <see cref="bool"/> value.
		/// </value>
		public bool ScaleTypeIsotropic
		{
			get { return _bScaleTypeIsotropic; }
			set { _bScaleTypeIsotropic = value; }
		}
		/// <summary>
		/// Main start htm setting.
		/// </summary>
		/// <value>
		/// The <see cref="bool"/> value.
		/// </value>
		public bool MainStartHtm
		{
			get { return _bMainStartHtm; }
			set { _bMainStartHtm = value; }
		}
		/// <summary>
		/// Uses scaling options for dialogs.
		/// </summary>
		/// <value>
		/// The <see cref="bool"/> value.
		/// </value>
		public bool UseScalingOptionsForDialogs
		{
			get { return _bUseScalingOptionsForDialogs; }
			set { _bUseScalingOptionsForDialogs = value; }
		}
		/// <summary>
		/// Interpret touch events as mouse events.
		/// </summary>
		/// <value>
		/// The <see cref="bool"/> value.
		/// </value>
		public bool HandleTouchEvents
		{
			get { return _bHandleTouchEvents; }
			set { _bHandleTouchEvents = value; }
		}
		/// <summary>
		/// Name of the login visualization.
		/// </summary>
		/// <value>
		/// The string value.
		/// </value>
		public string LoginVisu
		{
			get { return _stLoginVisu; }
			set { _stLoginVisu = value; }
		}
		/// <summary>
		/// Clears the unused area of the client window with the background color of the start visualization.
		/// </summary>
		public bool FillBackground
		{
			get { return _bFillBackground; }
			set { _bFillBackground = value; }
		}

        /// <summary>
        /// Automatically detect the user's browser language.
        /// </summary>
        /// <value>
        /// The <see cref="bool"/> value.
        /// </value>
        public bool UseBrowserLanguage
        {
            get { return _bUseBrowserLanguage; }
            set { _bUseBrowserLanguage = value; }
        }
        // ------------- member variables --------------
        [DefaultSerialization("StartVisu")]
		[StorageVersion(VisualMngrVersions.v3_3)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stStartVisu = String.Empty;

		[DefaultSerialization("HtmFileName")]
		[StorageVersion(VisualMngrVersions.v3_3)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		string _stHtmFileName = "webvisu";

		/// <summary>
		/// The update rate is in milliseconds. This default of 200 ms applies until ObjectCreated
		/// overwrites it with the device's WebvisuUpdaterateByDefault.
		/// </summary>
		[DefaultSerialization("UpdateRate")]
		[StorageVersion(VisualMngrVersions.v3_3)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _nUpdateRate = 200;

		/// <summary>
		/// The buffer size is in bytes, so the default is 50000 bytes.
		/// </summary>
		[DefaultSerialization("CommBufferSize")]
		[StorageVersion(VisualMngrVersions.v3_3)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _nCommBufferSize = 50000;

		[DefaultSerialization("BestFit")]
		[StorageVersion(VisualMngrVersions.v3_3)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bBestFit = true;

		[DefaultSerialization("ClientSizeX")]
		[StorageVersion(VisualMngrVersions.v3_3)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _iClientSizeX = 1280;

		[DefaultSerialization("ClientSizeY")]
		[StorageVersion(VisualMngrVersions.v3_3)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		int _iClientSizeY = 1024;

		[DefaultSerialization("Antialiasing")]
		[StorageVersion(VisualMngrVersions.v3_4_1)]
		[StorageDefaultValue(true)]
        [DefaultDuplication(DuplicationMethod.CreateObject)]
        bool _bAntialiasing = true;

		/// <summary>
		/// The attribute and the initializer should stay equal, so that new objects and older
		/// loaded projects agree on eLocal.
		/// </summary>
		[DefaultSerialization("ClientOperationType")]
		[StorageVersion(VisualMngrVersions.v3_5_4)]
		[StorageDefaultValue(eDefaultInputSetting.Undefined)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		eDefaultInputSetting _ClientOperationType = eDefaultInputSetting.Undefined;

		[DefaultSerialization("HandleTouchEvents")]
		[StorageVersion(VisualMngrVersions.v4_0)]
		[StorageDefaultValue(true)]
        [DefaultDuplication(DuplicationMethod.CreateObject)]
        bool _bHandleTouchEvents = true;

		[DefaultSerialization("LoginVisu")]
		[StorageVersion(VisualMngrVersions.v4_2)]
		[StorageDefaultValue("")]
        [DefaultDuplication(DuplicationMethod.CreateObject)]
        string _stLoginVisu = String.Empty;

        /// <summary>
        /// This member has been introduced because previously _dwClientSizeModeObsolete was not saved to disk.
        /// It uses a new storage definition.
		/// </summary>
        [DefaultSerialization("ClientSizeModeNew")]
        [StorageVersion(VisualMngrVersions.v4_7)]
        [StorageDefaultValue(VisualClientSizeMode.AutoDetect)]
        [DefaultDuplication(DuplicationMethod.CreateObject)]
        VisualClientSizeMode _dwClientSizeMode = VisualClientSizeMode.AutoDetect;

        /// <summary>
        /// The field default is false, but ObjectCreated sets it to true. So only newly created
        /// objects fill the background.
        /// </summary>
        [DefaultSerialization("FillBackground")]
		[StorageVersion(ViewSettingVersions.v4_2)]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bFillBackground = false;

		/// <summary>
		/// This is false for loaded older projects. ObjectCreated sets it to true for new objects.
		/// </summary>
		[DefaultSerialization("UseBrowserLanguage")]
		[StorageVersion(ViewSettingVersions.v4_7)]
		[StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.CreateObject)]
		bool _bUseBrowserLanguage = false;
		#endregion
	}
}
