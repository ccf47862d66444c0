#region Using directives

using System;

using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core;

using PELTELOR.ElreVia.VisualElem;

#endregion

namespace PELTELOR.ElreVia.VisualElem.XYChart.Packet
{
	[TypeGuid("{869FE614-ACDF-4F4F-BEDC-3916E8354640}")]
	[StorageVersion("3.5.12.0")]
	
	public sealed class XYChartPropertiesLevelLine : GenericObject2, IXYChartPropertiesLevelLine
	{

		
		#region Fields


			[DefaultDuplication(DuplicationMethod.DeepCopy), DefaultSerialization("UseLineValue"), StorageVersion("3.5.12.0")]
			private Boolean _useLineValue = false;
 


			[DefaultDuplication(DuplicationMethod.DeepCopy), DefaultSerialization("LineValue"), StorageVersion("3.5.12.0")]
			private Double _lineValue = 0;
 


			[DefaultDuplication(DuplicationMethod.DeepCopy), DefaultSerialization("LineStyle"), StorageVersion("3.5.12.0")]
			private EPenStyle _lineStyle = 0;
 


			[DefaultDuplication(DuplicationMethod.DeepCopy), DefaultSerialization("LineWidth"), StorageVersion("3.5.12.0")]
			private Byte _lineWidth = 0;
 


			[DefaultDuplication(DuplicationMethod.DeepCopy), DefaultSerialization("UseLineColor"), StorageVersion("3.5.12.0")]
			private Boolean _useLineColor = false;
 


			[DefaultDuplication(DuplicationMethod.ReferencedLevel), DefaultSerialization("StyleColor"), StorageVersion("3.5.12.0"),
 StorageDefaultValue ( null )]
			private INamedStyleColor _styleColor = null;
 


			[DefaultDuplication(DuplicationMethod.ReferencedLevel), DefaultSerialization("LabelID"), StorageVersion("3.5.12.0")]
			private String _labelID = string.Empty;
 


			[DefaultDuplication(DuplicationMethod.DeepCopy), DefaultSerialization("LabelRotation"), StorageVersion("3.5.12.0")]
			private Int32 _labelRotation = 0;
 


			[DefaultDuplication(DuplicationMethod.ReferencedLevel), DefaultSerialization("LabelFont"), StorageVersion("3.5.12.0"),
 StorageDefaultValue ( null )]
			private IXYNamedFontDescription _labelFont = null;
 


			[DefaultDuplication(DuplicationMethod.DeepCopy), DefaultSerialization("LabelPosition"), StorageVersion("3.5.12.0")]
			private EXYLvLLabelPosition _labelPosition = 0;
 



		#endregion


		#region Properties


        /// <summary>
        /// If true a separate line will be defined at a fixed value.
        /// </summary>
 		public Boolean LineUseValue
		{       
			get { return _useLineValue; }
			set { _useLineValue = value; }
		}


        /// <summary>
        /// Specifies the value at which line is to drawn (with 'UseLineValue' = true).
        /// </summary>
		public Double LineValue
		{       
			// The value is used only when LineUseValue is true. It is stored as given, with no
			// range check.
			get { return _lineValue; }
			set { _lineValue = value; }
		}


        /// <summary>
        /// The style of the line pen.
        /// </summary>
		public EPenStyle LineStyle
		{       
			get { return _lineStyle; }
			set { _lineStyle = value; }
		}


        /// <summary>
        /// The width of the line pen.
        /// </summary>
		public Byte LineWidth
		{       
			// A Byte keeps the width within 0 to 255. The default is 0.
			get { return _lineWidth; }
			set { _lineWidth = value; }
		}


        /// <summary>
        /// If true use 'StyleColor' to draw line pen.
        /// </summary>
 		public Boolean LineUseColor
		{       
			get { return _useLineColor; }
			set { _useLineColor = value; }
		}


        /// <summary>
        /// The color of the line pen (refer to 'UseLineColor').
        /// </summary>
		public INamedStyleColor StyleColor
		{       
			get { return _styleColor; }
			set { _styleColor = value; }
		}


        /// <summary>
        /// Set 'LabelID' to draw a label on axis intersection with line.
        /// </summary>
		public String LabelID
		{       
			get { return _labelID; }
			set { _labelID = value; }
		}


        /// <summary>
        /// Rotation of label forming with 'LabelFont'.
        /// </summary>
		public Int32 LabelRotation
		{       
			// The rotation is stored as given, with no range or normalisation.
			get { return _labelRotation; }
			set { _labelRotation = value; }
		}


        /// <summary>
        /// Font managed by a 'NamedFontProperties' object.
        /// </summary>
		public IXYNamedFontDescription LabelFont
		{       
			get { return _labelFont; }
			set { _labelFont = value; }
		}


        /// <summary>
        /// Specifies how the 'LabelID' is justified on Line.
        /// </summary>
		public EXYLvLLabelPosition LabelPosition
		{       
			get { return _labelPosition; }
			set { _labelPosition = value; }
		}


		#endregion


		#region Methods

        /// <summary>
        /// If true one or more properties have erorr.
        /// </summary>
	    public Boolean IsErrorPresent()
        {
            // Returns true as soon as any tracked field is flagged. With no flags set, all entries
            // are checked and the method returns false.
            for (int i = 0; i < s_error.Length; i++)
            {
                if (s_error[i].isPresent)
                   return true;
            }

            return false;
        }

	    public IXYChartPropertiesLevelLine CloneInterface()
	    {
	        // Clone returns object, so the result is cast back to the interface. This instance's
	        // Clone always creates an XYChartPropertiesLevelLine, so the cast yields a value.
	        return this.Clone() as IXYChartPropertiesLevelLine;
	    }

	    internal void SetErrorPosition(EAxControlPosition controlPosition, bool isPresent)
	    {
            for (int i = 0; i < s_error.Length; i++)
            {
                if (s_error[i].ctrlPosition == controlPosition)
                {
                    // S_ERROR is a struct, so the flag must be written through the array element.
                    // Changing a local copy of the element would leave the stored flag untouched.
                    s_error[i].isPresent = isPresent;
                    // Each control position appears once in s_error, so the loop stops at the
                    // first match.
                    return;
                }
            }
        }
	    
        /// <summary>
        /// If true a specific control has error
        /// </summary>
        public Boolean IsSpecificErrorPresent(EAxControlPosition edPosition)
        {
            for (int i = 0; i < s_error.Length; i++)
            {
                // The flag of the first entry for this position decides the result.
                if (s_error[i].ctrlPosition == edPosition)
                    return s_error[i].isPresent;
            }

            // Reached only for positions with no entry in the table.
            return false;
        } 
		#region Standard methods

		/// <summary>
        ///     Deep clone this instance.
        /// </summary>
        public override object Clone()
        {
            IXYChartPropertiesLevelLine target = new XYChartPropertiesLevelLine();

            // CopyTo copies only the properties, so a clone starts with all error flags cleared
            // even if the source has errors.
            CopyTo(this, target);
			
            return target;
        }

		/// <summary>
        ///     Copy all properties of source to destination.
        /// </summary>
        internal static void CopyTo(IXYChartPropertiesLevelLine source, IXYChartPropertiesLevelLine dest)
        {
            // If either side is null, nothing is copied and no exception is raised.
            if ((source != null) && (dest != null))
            {
                dest.LineUseValue = source.LineUseValue;
                dest.LineValue = source.LineValue;
                dest.LineStyle = source.LineStyle;
                dest.LineWidth = source.LineWidth;
                dest.LineUseColor = source.LineUseColor;
                // Only the reference is copied here, so source and destination share one named
                // colour object.
                dest.StyleColor = source.StyleColor;
                dest.LabelID = source.LabelID;
                dest.LabelRotation = source.LabelRotation;
                // Unlike StyleColor, the font is cloned, so the copy gets its own font object and
                // later font edits on one instance do not reach the other. A null font stays null.
                dest.LabelFont = (source.LabelFont != null) ? source.LabelFont.CloneInterface() as IXYNamedFontDescription : null;
                dest.LabelPosition = source.LabelPosition;
            }
        }
		#endregion

		
		#endregion

        struct S_ERROR
        {
            public EAxControlPosition ctrlPosition;
            public bool isPresent;
        }

        /// <summary>
        /// Each instance has its own table, and every flag starts false. Only the label ID and line
        /// value editors are tracked. Positions not listed here are ignored by SetErrorPosition and
        /// always report false.
        /// </summary>
        S_ERROR[] s_error =
        {
            new S_ERROR() { ctrlPosition = EAxControlPosition.LvLLabelID, isPresent = false},
            new S_ERROR() { ctrlPosition = EAxControlPosition.LvLLineValue, isPresent = false},
        };
	}
}
