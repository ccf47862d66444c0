/*
 * Holds the saved display and recording settings for one variable shown in a trace. These cover
 * its name, its graph and warning colors, its named style colors, its line and curve-fill
 * appearance, and a per-variable record condition. Each field's attributes give it a serialization
 * name, the storage version it first appears in, and how the framework duplicates it.
 * GetSerializableValue changes the graph type written to archives older than 3.5.13.0. Duplicate
 * builds a copy field by field: it gives the three named style colors new instances and shares the
 * other reference-typed values.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messaging;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
	/// <summary>
	///  Persistent settings of a traced variable.
	/// </summary>
	[TypeGuidAttribute("{0EB41098-5220-4127-8787-FE04D49C366B}")]
	[StorageVersion("3.5.1.0")]
	public sealed class TraceMgrVariable : GenericObject2, ITraceMgrVariable8
	{
		/// <summary>
		/// Sets nothing itself, so a new variable takes the field initializers: blue graph, red
		/// maximum, black minimum, EGraphType.Value, line width 1, solid line, full fill alpha and
		/// empty strings, except AttachedYAxis, which stays null.
		/// </summary>
		public TraceMgrVariable()
		{
		}

		#region Serialization customization
		/// <summary>
		/// Runs once for each named value being written; only "GraphType" is intercepted, and only
		/// for older archive versions, while every other name goes straight to the base
		/// implementation.
		/// </summary>
		public override object GetSerializableValue(string stValueName, IArchiveVersionInfo info, IArchiveReporter reporter)
		{
			if (stValueName == "GraphType" && Utilities.CheckObjectVersionLessThan(info, this, new Version(3, 5, 13, 0)))
			{
				// Compares the enum's numeric value, so a graph type of 12 or higher is written as
				// EGraphType.Value, while 11 or lower passes through unchanged; the field itself
				// is not modified, so the in-memory variable keeps its real type.
				if ((int)_eGraphType > 11)
				{
					// graph types unknown to older versions are stored as EGraphType.Value
					return EGraphType.Value;
				}
			}

			// Also reached when an older archive holds a graph type of 11 or lower, which is then
			// written unchanged.
			return base.GetSerializableValue(stValueName, info, reporter);
		}
		#endregion

		#region ITraceMgrVariable Members

        /// <summary>
        /// Default is empty rather than null, so readers can use the name without a null check
        /// until a caller assigns null.
        /// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("VariableName")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        private string _stVariableName = string.Empty;
		/// <summary>
		/// The name of the variable.
		/// </summary>
		public string VariableName
		{
			get
			{
				return this._stVariableName;
			}
			set
			{
				this._stVariableName = value;
			}
		}

        /// <summary>
        /// Stored as a packed ARGB integer from Color.ToArgb, so Color.FromArgb recovers the color;
        /// CopyReference is enough because the value is an int.
        /// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("GraphColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private int _nGraphColor = Color.Blue.ToArgb();
		/// <summary>
		/// The color of the graph.
		/// </summary>
		public int GraphColor
		{
			get
			{
				return this._nGraphColor;
			}

			set
			{
				this._nGraphColor = value;
			}
		}

        /// <summary>
        /// This raw value is what GetSerializableValue may replace with EGraphType.Value when
        /// writing for archives older than 3.5.13.0.
        /// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("GraphType")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private EGraphType _eGraphType = EGraphType.Value;
		/// <summary>
		/// The type of the graph.
		/// </summary>
		public EGraphType GraphType
		{
			get
			{
				return this._eGraphType;
			}

			set
			{
				this._eGraphType = value;
			}
		}

        /// <summary>
        /// Defaults to 0; it works together with ActivateMaxWarning and MaxColor, and the setter
        /// accepts any float without range checks.
        /// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("MaxWarningArea")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private float _fMaxWarningArea;
		/// <summary>
		/// The maximum area to be checked fpr exceeding of a boundary.
		/// </summary>
		public float MaxWarningArea
		{
			get
			{
				return this._fMaxWarningArea;
			}

			set
			{
				this._fMaxWarningArea = value;
			}
		}

        /// <summary>
        /// Off by default, so a maximum warning area is configured but inactive until enabled.
        /// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("ActivateMaxWarning")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private bool _bActivateMaxWarning = false;
		/// <summary>
		/// Specifies whether the maximum warning is active or not.
		/// </summary>
		public bool ActivateMaxWarning
		{
			get
			{
				return this._bActivateMaxWarning;
			}

			set
			{
				this._bActivateMaxWarning = value;
			}
		}

        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("MaxColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private int _nMaxColor = Color.Red.ToArgb();
		/// <summary>
		/// The color of the maximum warning area to be marked.
		/// </summary>
		public int MaxColor
		{
			get
			{
				return this._nMaxColor;
			}

			set
			{
				this._nMaxColor = value;
			}
		}

        /// <summary>
        /// The lower-bound counterpart of MaxWarningArea, default 0, used together with
        /// ActivateMinWarning and MinColor.
        /// </summary>
        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("MinWarningArea")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private float _fMinWarningArea;
		/// <summary>
		/// The minimum area to be checked for exceeding of a boundary.
		/// </summary>
		public float MinWarningArea
		{
			get
			{
				return this._fMinWarningArea;
			}

			set
			{
				this._fMinWarningArea = value;
			}
		}

        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("ActivateMinWarning")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private bool _bActivateMinWarning = false;
		/// <summary>
		/// Specifies whether the minimum warning is active or not.
		/// </summary>
		public bool ActivateMinWarning
		{
			get
			{
				return this._bActivateMinWarning;
			}

			set
			{
				this._bActivateMinWarning = value;
			}
		}

        [StorageVersionAttribute("3.5.1.0")]
        [DefaultSerializationAttribute("MinColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        private int _nMinColor = Color.Black.ToArgb();
		/// <summary>
		/// The color of the minimum warning area to be marked.
		/// </summary>
		public int MinColor
		{
			get
			{
				return this._nMinColor;
			}

			set
			{
				this._nMinColor = value;
			}
		}

        /// <summary>
        /// Null by default, with null declared as its storage default; Duplicate gives each copy a
        /// new instance rebuilt from the original color and canonical name.
        /// </summary>
        [DefaultSerializationAttribute("GraphStyleColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.3.0")]
        private INamedStyleColor _graphStyleColor = null;
        public INamedStyleColor GraphStyleColor
        {
            get { return this._graphStyleColor; }
            set { this._graphStyleColor = value; }
        }

        /// <summary>
        /// Same handling as GraphStyleColor, for the maximum warning color.
        /// </summary>
        [DefaultSerializationAttribute("MaxStyleColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.3.0")]
        private INamedStyleColor _maxStyleColor = null;
        public INamedStyleColor MaxStyleColor
        {
            get { return this._maxStyleColor; }
            set { this._maxStyleColor = value; }
        }

        /// <summary>
        /// Same handling as GraphStyleColor, for the minimum warning color.
        /// </summary>
        [DefaultSerializationAttribute("MinStyleColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.3.0")]
        private INamedStyleColor _minStyleColor = null;
        public INamedStyleColor MinStyleColor
        {
            get { return this._minStyleColor; }
            set { this._minStyleColor = value; }
        }

        [DefaultSerializationAttribute("VisibilityVariableName")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue("")]
        [StorageVersion("3.5.6.0")]
        private string _stVisibilityVariableName = string.Empty;
        public string VisibilityVariableName
        {
            get { return _stVisibilityVariableName; }
            set { _stVisibilityVariableName = value; }
        }

        /// <summary>
        /// True both as initializer and as storage default, so a new object and an archive without
        /// this value agree.
        /// </summary>
        [DefaultSerializationAttribute("DisplayVariableName")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [StorageDefaultValue(true)]
        [StorageVersion("3.5.7.0")]
        private bool _bDisplayVariableName = true;
        public bool DisplayVariableName
        {
            get { return _bDisplayVariableName; }
            set { _bDisplayVariableName = value; }
        }

        [DefaultSerializationAttribute("DescriptionTextID")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue("")]
        [StorageVersion("3.5.7.0")]
        private string _stDescriptionTextID = string.Empty;
        public string DescriptionTextID
        {
            get { return _stDescriptionTextID; }
            set { _stDescriptionTextID = value; }
        }

        /// <summary>
        /// Unlike the other strings, it has no initializer, so it starts null; that matches its
        /// null storage default, and Duplicate copies null unchanged.
        /// </summary>
        [DefaultSerializationAttribute("AttachedYAxis")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.7.0")]
        private string _stAttachedYAxis;
        public string AttachedYAxis
        {
            get { return _stAttachedYAxis; }
            set { _stAttachedYAxis = value; }
        }

        /// <summary>
        /// A byte, so widths are limited to 0 through 255; marked StorageIgnorable like LineStyle.
        /// </summary>
        [StorageVersionAttribute("3.5.8.0")]
        [DefaultSerializationAttribute("LineWidth")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]            
        [StorageIgnorable]
        private byte _byLineWidth = 1;
        public byte LineWidth
        {
            get { return this._byLineWidth; }

            set { this._byLineWidth = value; }
        }

        /// <summary>
        /// Solid by default; copied by reference like the other enum and value-type fields.
        /// </summary>
        [StorageVersionAttribute("3.5.8.0")]
        [DefaultSerializationAttribute("LineStyle")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [StorageIgnorable]
        private EPenStyle _eLineStyle = EPenStyle.Solid;
        public EPenStyle LineStyle
        {
            get { return this._eLineStyle; }
            set { this._eLineStyle = value; }
        }

        [DefaultSerializationAttribute("DescriptionText")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue("")]
        [StorageVersion("3.5.13.0")]
        [StorageIgnorable]  // DescriptionTextID is handled in V3.5.7.0.
        private string _stDescriptionText = string.Empty;
        /// <summary>
        /// English Description Text 
        /// </summary>
        public string DescriptionText
        {
            get
            {
                return this._stDescriptionText; 
            }
            set
            {
                this._stDescriptionText = value;
            }
        }

        [DefaultSerializationAttribute("CurveType")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [StorageDefaultValue(ECurveType.Standard)]
        [StorageVersion("3.5.13.0")]
        private ECurveType _curveType = ECurveType.Standard;
        public ECurveType CurveType
        {
            get { return _curveType; }
            set { _curveType = value; }
        }

        [DefaultSerializationAttribute("CurveAreaFillingType")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [StorageDefaultValue(EFillingType.Standard)]
        [StorageVersion("3.5.13.0")]
        private EFillingType _curveAreaFillingType = EFillingType.Standard;
        public EFillingType CurveAreaFillingType
        {
            get { return _curveAreaFillingType; }
            set { _curveAreaFillingType = value; }
        }

        [DefaultSerializationAttribute("CurveAreaFillStyleColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.13.0")]
        private INamedStyleColor _curveAreaFillStyleColor = null;
        public INamedStyleColor CurveAreaFillStyleColor
        {
            get { return this._curveAreaFillStyleColor; }
            set { this._curveAreaFillStyleColor = value; }
        }

        /// <summary>
        /// Defaults to 255; the setter does not clamp, so values outside 0 to 255 are stored as
        /// given.
        /// </summary>
        [DefaultSerializationAttribute("CurveAreaFillAlphaColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [StorageDefaultValue(255)]
        [StorageVersion("3.5.13.0")]
        private int _curveAreaFillAlphaColor = 255;
        public int CurveAreaFillAlphaColor
        {
            get { return _curveAreaFillAlphaColor; }
            set { _curveAreaFillAlphaColor = value; }
        }

        /// <summary>
        /// False by default; it holds alongside the fill style color and the gradient rather than
        /// replacing them.
        /// </summary>
        [DefaultSerializationAttribute("CurveAreaUseFillColor")]
        [DefaultDuplicationAttribute(DuplicationMethod.CopyReference)]
        [StorageDefaultValue(false)]
        [StorageVersion("3.5.13.0")]
        private bool _curveAreaUseFillColor = false;
        public bool CurveAreaUseFillColor
        {
            get { return _curveAreaUseFillColor; }
            set { _curveAreaUseFillColor = value; }
        }

        /// <summary>
        /// Null by default; although marked Duplicate for the framework, the Duplicate method below
        /// copies only the reference.
        /// </summary>
        [DefaultSerializationAttribute("CurveAreaFillGradient")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue(null)]
        [StorageVersion("3.5.13.0")]
        private IXYGradientViewEx _curveAreaFillGradient = null;
        public IXYGradientViewEx CurveAreaFillGradient
        {
            get { return _curveAreaFillGradient; }
            set { _curveAreaFillGradient = value; }
        }

        [DefaultSerializationAttribute("RecordCondition")]
        [DefaultDuplicationAttribute(DuplicationMethod.Duplicate)]
        [StorageDefaultValue("")]
        [StorageVersion("4.0.0.0")]
        private string _stRecordCondition = string.Empty;
        public string RecordCondition
        {
            get { return _stRecordCondition; }
            set { _stRecordCondition = value; }
        }

		#endregion

		/// <summary>
		/// Builds a copy by writing each backing field directly, not through properties; state held
		/// in the base class is not copied here.
		/// </summary>
		internal TraceMgrVariable Duplicate()
		{
			// Starts from a default instance, so any field not assigned below keeps its
			// initializer value.
			TraceMgrVariable newVariable = new TraceMgrVariable();

			newVariable._stVariableName = _stVariableName;
			newVariable._stVisibilityVariableName = _stVisibilityVariableName;
            newVariable._stRecordCondition = _stRecordCondition;
			newVariable._nGraphColor = _nGraphColor;
			newVariable._eGraphType = _eGraphType;
			newVariable._fMaxWarningArea = _fMaxWarningArea;
			newVariable._bActivateMaxWarning = _bActivateMaxWarning;
			newVariable._nMaxColor = _nMaxColor;
			newVariable._fMinWarningArea = _fMinWarningArea;
			newVariable._bActivateMinWarning = _bActivateMinWarning;
			newVariable._nMinColor = _nMinColor;
			newVariable._bDisplayVariableName = _bDisplayVariableName;
			newVariable._stDescriptionTextID = _stDescriptionTextID;
			newVariable._stDescriptionText = _stDescriptionText;
		    newVariable._stAttachedYAxis = _stAttachedYAxis;
            newVariable._byLineWidth = _byLineWidth;
            newVariable._eLineStyle = _eLineStyle;
            newVariable._curveType = _curveType;

            // Plain assignments: CurveAreaFillStyleColor and CurveAreaFillGradient end up as the
            // same instances in both objects, so changing them through one changes the other.
            newVariable._curveAreaFillingType = _curveAreaFillingType;
            newVariable._curveAreaFillStyleColor = _curveAreaFillStyleColor;
            newVariable._curveAreaFillAlphaColor = _curveAreaFillAlphaColor;
            newVariable._curveAreaUseFillColor = _curveAreaUseFillColor;
            newVariable._curveAreaFillGradient = _curveAreaFillGradient;

            // Each style color is rebuilt from OriginalColor and CanonicalName only when present;
            // when the source is null, the copy keeps the null from its initializer.
            if (_graphStyleColor != null)
            {
                newVariable._graphStyleColor = new NamedStyleColor(_graphStyleColor.OriginalColor, _graphStyleColor.CanonicalName);
            }
            if (_maxStyleColor != null)
            {
                newVariable._maxStyleColor = new NamedStyleColor(_maxStyleColor.OriginalColor, _maxStyleColor.CanonicalName);
            }
            if (_minStyleColor != null)
            {
                newVariable._minStyleColor = new NamedStyleColor(_minStyleColor.OriginalColor, _minStyleColor.CanonicalName);
            }

			// The caller receives a new object.
			return newVariable;
		}
	}	
}
