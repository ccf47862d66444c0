/*
 * Defines the persisted settings objects for drawing a trace plot: per-axis scale and style,
 * diagram background colours, a font description, and an appearance object that groups two axes
 * with one diagram. AppearanceSettings.CreateDefault builds a time axis and a common y axis
 * through AxisSettings.CreateDefault, which in turn creates a FontDesc, and builds a diagram
 * through DiagramSettings.CreateDefault. Colours are kept as ARGB integers and converted to and
 * from Color on every property access. Each stored field carries a storage name, a duplication
 * method and the storage version it first appeared in.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.TraceObject
{	
	#region [AxisSettings]

    /// <summary>
    /// Holds one axis's scale limits, labelling, colours, grid and tick-mark options; apart from
    /// the two tick-mark setters, every property writes its field without checking the value.
    /// </summary>
    [TypeGuid("{6ACE1446-1A6B-4117-97C0-65C2081A8054}")]
    [StorageVersion("3.4.3.0")]	
	public class AxisSettings : GenericObject2, IAxisSettings2
	{
		/// <summary>
		/// Kept as an int and cast to EAxisScaleMode on read, so an integer with no matching enum
		/// member still reads back as that raw enum value.
		/// </summary>
		[DefaultSerializationAttribute("Mode")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]	
		private int m_mode;
		
		[DefaultSerializationAttribute("Min")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private double m_dMin;

		[DefaultSerializationAttribute("Max")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private double m_dMax;

		/// <summary>
		/// Not tied to Min and Max: setting MinVal or MaxVal leaves it unchanged, and only
		/// CreateDefault computes it as Max minus Min.
		/// </summary>
		[DefaultSerializationAttribute("Range")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private double	m_dRange;

		[DefaultSerializationAttribute("DrawDesc")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private	bool	m_bDrawDesc;

		[DefaultSerializationAttribute("Desc")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private	string	m_stDesc;

		/// <summary>
		/// ARGB value; the default 0 reads back through Color.FromArgb as fully transparent black.
		/// </summary>
		[DefaultSerializationAttribute("Col")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private int	m_iCol;

		/// <summary>
		/// A reference field marked Clone, while the value fields beside it are marked Direct.
		/// </summary>
		[DefaultSerializationAttribute("Font")]
		[DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.4.3.0")]
		private IFontDesc m_fnt;

		[DefaultSerializationAttribute("Grid")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private bool	m_bGrid;

		[DefaultSerializationAttribute("GridCol")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private	int	m_iColGrid;

        /// <summary>
        /// The tick-mark fields carry a later storage version than the rest; the stated storage
        /// default here matches the field's initial value of false.
        /// </summary>
        [DefaultSerializationAttribute("TickMarkFixedSpacing")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.5.2.0"), StorageDefaultValue(false)]
        private bool m_bTickMarkFixedSpacing;

        /// <summary>
        /// The initializer 1.0 bypasses the setter but still starts with a value the setter's
        /// positive-only rule would accept.
        /// </summary>
        [DefaultSerializationAttribute("TickMarkFixedDistance")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.5.2.0"), StorageIgnorable]
        private double m_dTickMarkFixedDistance = 1.0;

        /// <summary>
        /// StorageDefaultValue(1) matches the initializer, and 1 also satisfies the setter's rule
        /// that subdivisions be above zero.
        /// </summary>
        [DefaultSerializationAttribute("TickMarkFixedSubdivisions")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.5.2.0"), StorageDefaultValue(1)]
        private int m_iTickMarkFixedSubdivisions = 1;

        #region Konstruktoren

        /// <summary>
        /// Leaves Mode at 0, all limits at 0.0, Font null and both colours transparent;
        /// CreateDefault is the path that fills in populated values.
        /// </summary>
        public AxisSettings()
		{
		}

		#endregion
        #region IAxisSettings Members

        public EAxisScaleMode Mode 
        {	
			get 
            { 
                return (EAxisScaleMode)m_mode;
            }
        	set 
            { 
                m_mode = (int)value;
            }
		}
		
        public double MinVal 
        {	
			get 
            { 
                return m_dMin; 
            }
        	set 
            { 
                m_dMin = value; 
            }
		}
		
        public double MaxVal 
        {	
			get 
            { 
                return m_dMax; 
            }
        	set 
            { 
                m_dMax = value; 
            }
		}
		
        public double Range 
        {	
			get 
            { 
                return m_dRange; 
            }
        	set 
            { 
                m_dRange = value; 
            }
		}
		
        public bool DrawDescription 
        {	
			get 
            { 
                return m_bDrawDesc; 
            }
        	set 
            { 
                m_bDrawDesc = value; 
            }
		}
		
        public String Description 
        {	
			get 
            { 
                return m_stDesc;
            }
        	set 
            { 
                m_stDesc = value; 
            }
		}
		
        public Color Color 
        {	
			get 
            { 
                // Color.FromArgb rebuilds an unnamed colour, so a stored Color.Black reads back
                // with the same ARGB value but is not equal to Color.Black under Color's equality,
                // which also compares the name.
                return Color.FromArgb(m_iCol);  
            }
        	set 
            { 
                m_iCol = value.ToArgb();
            }
		}
		
        public IFontDesc Font 
        {	
			get 
            { 
                return m_fnt; 
            }
        	set 
            { 
                m_fnt = value; 
            }
		}
		
        public bool DrawGrid 
        { 
			get 
            { 
                return m_bGrid; 
            }
        	set 
            { 
                m_bGrid = value; 
            }
		}
		
        public Color GridColor 
        {	
			get 
            {
                return Color.FromArgb(m_iColGrid);  
            }
        	set 
            { 
                m_iColGrid = value.ToArgb();
            }
		}
		
        /// <summary>
        /// Builds a manual-scale axis: for a time axis 0 to 10000 with tick distance 1000,
        /// otherwise -12 to 12 with tick distance 1; grid on, black Arial 8 text, gray grid, no
        /// description.
        /// </summary>
        public static AxisSettings CreateDefault(bool bTimeAxis)
        {
            AxisSettings axis = new AxisSettings();
            axis.Mode = EAxisScaleMode.Manual;
            if(bTimeAxis)
            {
                axis.MinVal = 0.0;
                axis.MaxVal = 10000;
            }
            else
            {
                axis.MinVal = -12.0;
                axis.MaxVal = 12.0;
            }
            // Must follow both bounds: a time axis gives 10000 - 0 = 10000, a value axis 12 -
            // (-12) = 24.
            axis.Range = axis.MaxVal - axis.MinVal;
            axis.DrawGrid = true;
            axis.Font = new FontDesc("Arial", 8.0F);	
            axis.Color = Color.Black;
            axis.GridColor = Color.Gray;
            axis.DrawDescription = false;
            axis.Description = "";
            axis.TickMarkFixedSpacing      = false;
            // Both choices are positive, so the validating setter does not throw here.
            axis.TickMarkFixedDistance     = bTimeAxis ? 1000 : 1;
            axis.TickMarkFixedSubdivisions = 1;

            return axis;
        }

        public bool TickMarkFixedSpacing
        {
            get { return m_bTickMarkFixedSpacing; }
            set { m_bTickMarkFixedSpacing = value; }
        }

        public double TickMarkFixedDistance
        {
            get { return m_dTickMarkFixedDistance; }
            set
            {
                // Zero or negative distances throw an ArgumentException whose message is only the
                // property name, and the stored value stays unchanged.
                if (value <= 0)
                    throw new ArgumentException("TickMarkFixedDistance");
                m_dTickMarkFixedDistance = value;
            }
        }

        public int TickMarkFixedSubdivisions
        {
            get { return m_iTickMarkFixedSubdivisions; }
            set
            {
                // Same rule for subdivisions: 0 or less throws and the previous count is kept.
                if (value <= 0)
                    throw new ArgumentException("TickMarkFixedSubdivisions");
                m_iTickMarkFixedSubdivisions = value;
            }
        }
        #endregion
	
	
	}// class AxisSettings

    #endregion
    #region [DiagramSettings]

    /// <summary>
    /// Holds two background colours, BgColor and BgColorSel, as ARGB integers.
    /// </summary>
    [TypeGuid("{61889F9A-966B-4cce-8523-BDFA9A5AB097}")]
    [StorageVersion("3.4.3.0")]	
	public class DiagramSettings : GenericObject2, IDiagramSettings
	{
		[DefaultSerializationAttribute("Col")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private int m_iCol;

        [DefaultSerializationAttribute("ColSel")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private int m_iColSel;

		/// <summary>
		/// Leaves both colours at 0, which reads back as transparent black.
		/// </summary>
		public DiagramSettings()
		{}

		/// <summary>
		/// Converts each Color to ARGB at once, so only the colour value is kept, not its name.
		/// </summary>
		public DiagramSettings(Color col, Color colSel)
		{
			m_iCol    = col.ToArgb();
			m_iColSel = colSel.ToArgb();
		}
		
		#region IDiagramSettings Members

		public Color BgColor 
        {	
			get 
            { 
                return Color.FromArgb(m_iCol); 
            }
        	set 
            { 
                m_iCol = value.ToArgb(); 
            }
		}
		
        public Color BgColorSel 
        {	
			get 
            { 
                return Color.FromArgb(m_iColSel); 
            }
        	set 
            { 
                m_iColSel = value.ToArgb(); 
            }
		}
		
        public static DiagramSettings CreateDefault()
        {
            // White for BgColor and beige for BgColorSel.
            return new DiagramSettings(Color.White, Color.Beige);
        }

        #endregion
	
	}// class DiagramSettings

    #endregion
    #region [FontDesc2]

    /// <summary>
    /// Describes a font by name, size and a flags word, without creating any System.Drawing.Font;
    /// none of the setters validate their input.
    /// </summary>
    [TypeGuid("{3371A5FA-E13C-4960-9E27-0A2C6BA51CD5}")]
    [StorageVersion("3.4.3.0")]
	public class FontDesc : GenericObject2, IFontDesc2
	{
		[DefaultSerializationAttribute("Name")]
		[DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.4.3.0")]
		private	string m_stName;

		[DefaultSerializationAttribute("Size")]
		[DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.4.3.0")]
		private		float m_fSize;

        /// <summary>
        /// A later addition marked StorageIgnorable; no constructor sets it, so it stays 0 unless
        /// assigned through Flags.
        /// </summary>
        [DefaultSerializationAttribute("Flags")]
        [DefaultDuplicationAttribute(DuplicationMethod.Direct)]
        [StorageVersion("3.5.5.0"), StorageIgnorable]
        private uint m_uiFlags;

        #region Konstruktoren

        public FontDesc()
		{
		}
		
		/// <summary>
		/// Sets name and size only; Flags remain 0.
		/// </summary>
		public FontDesc(string stName, float fSize)
		{
			m_stName = stName;
			m_fSize  = fSize;
		}

		#endregion
        #region IFontDesc Members

        public string Name 
        {	
			get 
            { 
                return m_stName; 
            }
        	
			set 
            { 
                m_stName = value; 
            }
		}
		
		public float Size 
        {	
			get 
            { 
                return m_fSize; 
            }
        	
			set 
            { 
                m_fSize = value; 
            }
		}

        public uint Flags
        {
            get { return m_uiFlags;  }
            set { m_uiFlags = value; }
        }

        #endregion
    
	
	}// class FontDesc

    #endregion
	#region [AppearanceSettings]

    /// <summary>
    /// Groups a time axis, a common y axis and the diagram settings; all three references are
    /// marked Clone for duplication.
    /// </summary>
    [TypeGuid("{99DFF181-10AD-4b60-AF8A-66AB1D5EEBE9}")]
    [StorageVersion("3.4.3.0")]	
	public class AppearanceSettings : GenericObject2, IAppearanceSettings
	{
		[DefaultSerializationAttribute("tAxis")]
		[DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.4.3.0")]
		private IAxisSettings m_tAxis = null;
		
		[DefaultSerializationAttribute("yAxisCommon")]
		[DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.4.3.0")]
		private IAxisSettings m_yAxisCommon	= null;
		
		[DefaultSerializationAttribute("diagSettings")]
		[DefaultDuplicationAttribute(DuplicationMethod.Clone)]
        [StorageVersion("3.4.3.0")]
		private IDiagramSettings m_diagSettings	= null;

		/// <summary>
		/// Leaves all three references null, so the properties return null until they are assigned.
		/// </summary>
		public AppearanceSettings()
		{
		}
        public AppearanceSettings(IAxisSettings tAxis, IAxisSettings yAxisCommon, IDiagramSettings diagSettings)
        {
            // Any single null argument throws, and the exception's parameter name is the class
            // name rather than the argument's; the property setters below do not repeat this check
            // and accept null.
            if (tAxis == null || yAxisCommon == null || diagSettings == null)
                throw new ArgumentNullException("AppearanceSettings");

            m_tAxis = tAxis;
            m_yAxisCommon = yAxisCommon;
            m_diagSettings = diagSettings;
        }
        #region Properties	
		public IAxisSettings TimeAxis
		{
			get
			{
				return m_tAxis;
			}
			set
			{
				m_tAxis = value;
			}
		}
		public IAxisSettings YAxisCommon
		{
			get
			{
				return m_yAxisCommon;
			}
			set
			{
				m_yAxisCommon = value;
			}
		}
		public IDiagramSettings Diagram
		{
			get
			{
				return m_diagSettings;
			}
			set
			{
				m_diagSettings = value;
			}
		}

        #endregion
        /// <summary>
        /// Creates fresh axis and diagram objects on each call, so two defaults never share inner
        /// objects; the first axis gets the time-axis defaults, the second the -12 to 12 defaults.
        /// </summary>
        public static IAppearanceSettings CreateDefault()
        {
           return new AppearanceSettings(AxisSettings.CreateDefault(true), AxisSettings.CreateDefault(false), DiagramSettings.CreateDefault());
        }
		
	}// class AppearanceSettings

	#endregion
}// namespace TraceObject
