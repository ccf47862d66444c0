using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.VisualObject
{
	/// <summary>
	/// View settings of the target visualization.
	/// </summary>
	[TypeGuid("{CB5403EC-4E3B-4965-9BE8-913E6068F7CB}")]
	[StorageVersion("3.3.0.0")]
	public class TargetVisualizationViewSettings : GenericObject2, ITargetVisualizationViewSettings5
	{
		#region private fields
		/// <summary>
		/// Starts empty, which means no start visualization is set and nothing is searchable.
		/// </summary>
		[DefaultSerialization("StartVisu"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private string _stStartVisu = string.Empty;

		/// <summary>
		/// Update rate in milliseconds; a new object starts at 200.
		/// </summary>
		[DefaultSerialization("UpdateRate"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private int _nUpdateRate = 200;

		[DefaultSerialization("CommBufferSize"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private int _nCommBufferSize = 50000;

		[DefaultSerialization("HtmFileName"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private string _stHtmFileName;

		[DefaultSerialization("BestFit"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private bool _bBestFit;

		[DefaultSerialization("ClientSizeMode"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private VisualClientSizeMode _dwClientSizeMode;

		[DefaultSerialization("ClientSizeX"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private int _iClientSizeX = 2000;

		[DefaultSerialization("ClientSizeY"), StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private int _iClientSizeY = 2000;

		/// <summary>
		/// Not serialized, so this value starts at -1 again after every load.
		/// </summary>
		private int _iVisuTaskCycleTime = -1;

		/// <summary>
		/// Not serialized, so this value starts at -1 again after every load.
		/// </summary>
		private int _iVisuTaskPriority = -1;

		/// <summary>
		/// Older storage without this field loads as Secure.
		/// </summary>
		[DefaultSerialization("ClientOperationType"), StorageVersion("3.5.4.0"), StorageDefaultValue(eDefaultInputSetting.Undefined)]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private eDefaultInputSetting _ClientOperationType = eDefaultInputSetting.Undefined;

		/// <summary>
		/// Storage default values apply when data from older storage versions lacks these fields.
		/// </summary>
		[DefaultSerialization("Antialiasing"), StorageVersion("3.4.1.0"), StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private bool _bAntialiasing = false;

		[DefaultSerialization("ScaleTypeIsotropic"), StorageVersion("3.5.6.0"), StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private bool _bScaleTypeIsotropic = false;

		[DefaultSerialization("UseScalingOptionsForDialogs"), StorageVersion("3.5.11.0"), StorageDefaultValue(false)]
		[DefaultDuplication(DuplicationMethod.Assign)]
		private bool _bUseScalingOptionsForDialogs = false;

        [DefaultSerialization("FillBackground"), StorageVersion("4.2.0.0"), StorageDefaultValue(false)]
        [DefaultDuplication(DuplicationMethod.Assign)]
        private bool _bFillBackground = false;
		#endregion // private fields
		#region ITargetVisualizationViewSettings
		/// <summary>
		/// Gets the type guid of the visual property
		/// </summary>
		public static Guid Guid
		{
			// Returns the TypeGuid of VisualProperty, not of this settings class.
			get { return ((TypeGuidAttribute)typeof(VisualProperty).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
		}

		#region ITargetVisualizationViewSettings Members

		/// <summary>
		/// visu task start up application
		/// </summary>
		public string StartVisu
		{
			get { return _stStartVisu; }
			set { _stStartVisu = value; }
		}

		/// <summary>
		/// Update rate of target visu in ms
		/// </summary>
		public int UpdateRate
		{
			get { return _nUpdateRate; }
			set { _nUpdateRate = value; }
		}

		/// <summary>
		/// Communications buffer size
		/// </summary>
		public int CommBufferSize
		{
			get { return _nCommBufferSize; }
			set { _nCommBufferSize = value; }
		}

		/// <summary>
		/// Get/Set the visualization htm file name
		/// </summary>
		public string HtmFileName
		{
			get { return _stHtmFileName; }
			set { _stHtmFileName = value; }
		}

		/// <summary>
		/// Get/Set the "best fit to window size" flag
		/// </summary>
		public bool BestFit
		{
			get { return _bBestFit; }
			set { _bBestFit = value; }
		}

		/// <summary>
		/// Get/Set the client area scalation depend on client area size
		/// </summary>
		public VisualClientSizeMode ClientSizeMode
		{
			get { return _dwClientSizeMode; }
			set { _dwClientSizeMode = value; }
		}

		/// <summary>
		/// Get/Set the client area size in pixels
		/// </summary>
		public System.Drawing.Size ClientSize
		{
			// Width and height are stored as two separate ints so each is serialized on its own; a
			// new object gives 2000 x 2000.
			get { return new System.Drawing.Size(_iClientSizeX, _iClientSizeY); }
			set
			{
				System.Drawing.Size size = (System.Drawing.Size)value;

				_iClientSizeX = size.Width;
				_iClientSizeY = size.Height;
			}
		}
		#endregion // ITargetVisualizationViewSettings Members

		#region ITargetVisualizationViewSettings2

		public int VisuTaskCycleTime
		{
			get { return _iVisuTaskCycleTime; }
			set { _iVisuTaskCycleTime = value; }
		}

		public int VisuTaskPriority
		{
			get { return _iVisuTaskPriority; }
			set { _iVisuTaskPriority = value; }
		}

		#endregion // ITargetVisualizationViewSettings2

		#region ITargetVisualizationViewSettings3

		/// <summary>
		/// Default operation type for inputs
		/// </summary>
		public eDefaultInputSetting ClientOperationType
		{
			get { return _ClientOperationType; }
			set { _ClientOperationType = value; }
		}

		#endregion // ITargetVisualizationViewSettings3


		#region ITargetVisualizationViewSettings4

		/// <summary>
		/// Indicates whether antialiasing should be used
		/// </summary>
		public bool AntiAliasing
		{
			get { return _bAntialiasing; }
			set { _bAntialiasing = value; }
		}
		#endregion // ITargetVisualizationViewSettings4

		#region ITargetVisualizationViewSettings5

		/// <summary>
		/// Scaling of visu using old (isotropic) scaling
		/// </summary>
		public bool ScaleTypeIsotropic
		{
			get { return _bScaleTypeIsotropic; }
			set { _bScaleTypeIsotropic = value; }
		}
		#region CR5490
        /// <summary>
        /// Background will be always filled with current backgorund palette for scaled visu.
        /// </summary>
        public bool FillBackground
        {
            get { return _bFillBackground; }
            set { _bFillBackground = value; }
        }
		/// <summary>
		/// Indicates whether scaling options should be used for dialogs.
		/// </summary>
		public bool UseScalingOptionsForDialogs
		{
			get { return _bUseScalingOptionsForDialogs; }
			set { _bUseScalingOptionsForDialogs = value; }
		}
		#endregion // CR5490

		#endregion // ITargetVisualizationViewSettings5

		#endregion // ITargetVisualizationViewSettings
	}	// class TargetVisualizationViewSettings
}
