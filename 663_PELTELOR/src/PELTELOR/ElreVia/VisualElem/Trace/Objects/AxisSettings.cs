/*
 * Holds the scaling and styling of one trace axis: scale mode, minimum, maximum and range, and the
 * description text. It also holds the axis and grid colors, both as raw ARGB values and as named
 * style colors, the fonts, fixed tick-mark spacing, and the names of variables for the minimum and
 * maximum. MinVal and MaxVal reset Range to their difference whenever either is set, but Range
 * also has its own setter that accepts any value. Colors are stored as ARGB integers and rebuilt
 * on every read. CreateDefault fills every setting, and some of its values depend on whether the
 * axis is the time axis.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.PropertyView;
using PELTELOR.ElreVia.Utilities;
using System.ComponentModel;

namespace PELTELOR.ElreVia.VisualElem.Trace.Objects
{
	[TypeGuid("{D04B0416-BB4A-4B04-BA29-A3EB4D359FF9}"), StorageVersion("3.5.1.0")]
	public sealed class AxisSettings : GenericObject2, IAxisSettings5
	{
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization( "Mode"), StorageVersion("3.5.1.0")]
		private int _mode;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("Min"), StorageVersion("3.5.1.0")]
		private double _dMin;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("Max"), StorageVersion("3.5.1.0")]
		private double _dMax;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("Range"), StorageVersion("3.5.1.0")]
		private double _dRange;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("DrawDesc"), StorageVersion("3.5.1.0")]
		private bool _bDrawDesc;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("Desc"), StorageVersion("3.5.1.0")]
		private string _stDesc;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("Col"), StorageVersion("3.5.1.0")]
		private int _iCol;
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("StyleAxisColor"), StorageVersion("3.5.15.0"),StorageDefaultValue(null)]
		private INamedStyleColor _styleAxisColor;
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("Font"), StorageVersion("3.5.1.0")]
		private IFontDesc _fnt;
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("StyleFont"), StorageVersion("3.5.3.0"),StorageDefaultValue(null)]
		private INamedFontDescription _styleFont;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("Grid"), StorageVersion("3.5.1.0")]
		private bool _bGrid;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("GridCol"), StorageVersion("3.5.1.0")]
		private int _iColGrid;
		[DefaultDuplication(DuplicationMethod.CreateClone), DefaultSerialization("StyleGridColor"), StorageVersion("3.5.3.0"), StorageDefaultValue(null)]
		private INamedStyleColor _styleGridColor;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("TickMarkFixedSpacing"), StorageVersion("3.5.2.0"), StorageDefaultValue(false)]
		private bool m_bTickMarkFixedSpacing;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("MinimumVariable"), StorageVersion("4.0.0.0"), StorageDefaultValue(null)]
		string _stMinimumVariable;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("MaximumVariable"), StorageVersion("4.0.0.0"), StorageDefaultValue(null)]
		string _stMaximumVariable;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("TickMarkFixedDistance"), StorageVersion("3.5.2.0"), StorageDefaultValue(1.0)]
		private double m_dTickMarkFixedDistance = 1;
		[DefaultDuplication(DuplicationMethod.CloneReference), DefaultSerialization("TickMarkFixedSubdivisions"), StorageVersion("3.5.2.0"), StorageDefaultValue(1)]
		private int m_iTickMarkFixedSubdivisions = 1;

		public AxisSettings()
		{
		}

		#region IAxisSettings Member

		public EAxisScaleMode Mode
		{
			set { this._mode = (int)value; }
			get { return (EAxisScaleMode)this._mode; }
		}

		public double MinVal
		{
			set 
			{
				this._dMin = value;
				// Range is computed from the new minimum and the current maximum, so the
				// intermediate value depends on the order of the calls. Starting from Min 0 and
				// Max 0, setting MinVal to -12 gives Range 12, and then setting MaxVal to 12 gives
				// Range 24.
				this._dRange = this._dMax - this._dMin;
			}
			get { return this._dMin; }
		}

		public double MaxVal
		{
			set
			{
				this._dMax = value;
				this._dRange = this._dMax - this._dMin;
			}
			get { return this._dMax; }
		}

		public double Range
		{
			set { this._dRange = value; }
			get { return this._dRange; }
		}

		public bool DrawDescription
		{
			set { this._bDrawDesc = value; }
			get { return this._bDrawDesc; }
		}

		public string Description
		{
			set { this._stDesc = value; }
			get { return this._stDesc; }
		}

		public System.Drawing.Color Color
		{
			// Only the ARGB value is kept. The getter returns Color.FromArgb of it, which has the
			// same ARGB as a named color such as Black but is not that named color. It therefore
			// does not compare equal to Color.Black with ==, and its Name is a hex string.
			set { this._iCol = value.ToArgb(); }
			get { return System.Drawing.Color.FromArgb(this._iCol); }
		}

		public IFontDesc Font
		{
			set { this._fnt = value; }
			get { return this._fnt; }
		}

		public bool DrawGrid
		{
			set { this._bGrid = value; }
			get { return this._bGrid; }
		}

		public System.Drawing.Color GridColor
		{
			set { this._iColGrid = value.ToArgb(); }
			get { return System.Drawing.Color.FromArgb(this._iColGrid); }
		}

		public bool TickMarkFixedSpacing
		{
			set { this.m_bTickMarkFixedSpacing = value; }
			get { return this.m_bTickMarkFixedSpacing; }
		}

		public double TickMarkFixedDistance
		{
			set 
			{ 
				// Zero and negative distances are rejected with ArgumentException, and the
				// previous value stays in place.
				if (value <= 0)
					throw new ArgumentException("TickMarkFixedDistance");
				this.m_dTickMarkFixedDistance = value; 
			}
			get { return this.m_dTickMarkFixedDistance; }
		}

		public int TickMarkFixedSubdivisions
		{
			set 
			{
				// The same rule applies to subdivisions: the value must be at least 1, otherwise
				// ArgumentException is thrown and nothing changes.
				if (value <= 0)
					throw new ArgumentException("TickMarkFixedSubdivisions");
				this.m_iTickMarkFixedSubdivisions = value;
			}
			get { return this.m_iTickMarkFixedSubdivisions; }
		}
		#endregion

		#region IAxisSettings2 Member
		public INamedStyleColor GridStyleColor
		{
			set { this._styleGridColor = value; }
			get { return this._styleGridColor; }
		}
		public INamedFontDescription StyleFont
		{
			set { this._styleFont = value; }
			get { return this._styleFont; }
		}


		#endregion

        #region IAxisSettings3 Member

        public INamedStyleColor AxisStyleColor
        {
            set { this._styleAxisColor = value; }
            get { return this._styleAxisColor; }
        }
        #endregion

        #region IAxisSettings3 Member

        /// <summary>
        /// This class only stores these variable names, which are null by default; it neither
        /// checks nor resolves them.
        /// </summary>
        public string MinimumVariable
        {
            set { this._stMinimumVariable = value; }
            get { return this._stMinimumVariable; }
        }

        public string MaximumVariable
        {
            set { this._stMaximumVariable = value; }
            get { return this._stMaximumVariable; }
        }

        #endregion

        #region static-functions
        internal static AxisSettings CreateDefault(EAxis eForWhichAxis)
        {
			AxisSettings a = new AxisSettings();
			// Automatic mode is set for every kind of axis.
			a.Mode = EAxisScaleMode.Automatic;
			// Every axis other than the time axis gets the symmetric range -12 to 12, while the
			// time axis gets 0 to 10000.
			if (eForWhichAxis != EAxis.TimeAxis)
			{
				a.MinVal = -12;
				a.MaxVal = 12;
			}
			else
			{
				a.MinVal = 0;
				a.MaxVal = 10000;
			}
            
			// Range is assigned again from the final bounds: 24 for a Y axis and 10000 for the
			// time axis. The MaxVal setter has already produced these same values.
			a.Range = a.MaxVal - a.MinVal;

			a.DrawGrid = true;

			// The plain font and the named style font both describe Arial 12, so the two ways of
			// reading the font agree by default.
			a.Font = new FontDesc("Arial", 12);
			a.StyleFont = new NamedStyleFont("Font-Standard", "Arial", 12, System.Drawing.FontStyle.Regular, System.Drawing.Color.Black);
            
            System.Drawing.Color blackColor = System.Drawing.Color.Black;
            System.Drawing.Color grayColor = System.Drawing.Color.Gray;

			a.Color =  blackColor;
            // Black and Gray are known colors, so their Name gives "Black" and "Gray" as the style
            // names.
            a.AxisStyleColor = new NamedStyleColor(blackColor, blackColor.Name);

			a.GridColor =  grayColor;
            a.GridStyleColor = new NamedStyleColor(grayColor, grayColor.Name);
            
			a.DrawDescription = false;
			a.Description = string.Empty;

			a.TickMarkFixedSpacing = false;
			// The fixed distance starts at 1 and is raised to 1000 for the time axis, which would
			// split its 0 to 10000 range into ten intervals. Fixed spacing itself stays switched
			// off.
			a.TickMarkFixedDistance = 1;

			if (eForWhichAxis == EAxis.TimeAxis)
				a.TickMarkFixedDistance = 1000;

			a.TickMarkFixedSubdivisions = 1;

			return a;
		}

		#endregion
	}
}
