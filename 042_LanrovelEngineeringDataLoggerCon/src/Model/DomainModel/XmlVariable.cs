namespace Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using Lanrovel.Engineering.DataLogger.Contracts.Adapters;

    /// <summary>
    /// Variable object.
    /// </summary>
    public class XmlVariable
    {
        /// <summary>
        /// Name of the variable.
        /// </summary>
        private string variableName;

        /// <summary>
        /// Code number.
        /// </summary>
        private int code;

        /// <summary>
        /// Subcode number.
        /// </summary>
        private uint subCode;

        /// <summary>
        /// Address format.
        /// </summary>
        private int addressFormat;

        /// <summary>
        /// Data Type Max Value.
        /// </summary>
        private double dataTypeMaxValue;

        /// <summary>
        /// Data Type Min Value.
        /// </summary>
        private double dataTypeMinValue;

        /// <summary>
        /// SystemMappedDataType.
        /// </summary>
        private Type systemMappedDataType;

        /// <summary>
        /// Maximum user value.
        /// </summary>
        private double userMaxValue;

        /// <summary>
        /// MinUserValu.
        /// </summary>
        private double userMinValue;

        /// <summary>
        /// Is bit meaning.
        /// </summary>
        private bool isBitMeaning;

        /// <summary>
        /// Bit number of the variable.
        /// </summary>
        private int bitNumber;

        /// <summary>
        /// Default number after comma.
        /// </summary>
        private int defaultAfterComma = default(System.Int32);

        /// <summary>
        /// The actual unit after scalefactor.
        /// </summary>
        private string userUnit = string.Empty;

        /// <summary>
        /// Collection of curve vertical values.
        /// </summary>
        private List<byte> curveYValues;
        
        /// <summary>
        /// Collection of curve horizontal values.
        /// </summary>
        private List<byte> curveXValues;

        /// <summary>
        /// collection of curve quality values.
        /// </summary>
        private List<byte> curveQualityValues;

        /// <summary>
        /// device name.
        /// </summary>
        private string deviceName = string.Empty;

        /// <summary>
        /// Is scale type time.
        /// </summary>
        private bool isScaleTypeTime;

        /// <summary>
        /// Variable device identity object.
        /// </summary>
        private IDeviceIdentity deviceIdentity;

        /// <summary>
        /// Curve Color.
        /// </summary>
        private System.Drawing.Color curveColor;

        /// <summary>
        /// Is Discarded.
        /// </summary>
        private bool isDiscardedChannel;

        /// <summary>
        /// Is curve inverse.
        /// </summary>
        private bool curveInverse;

        /// <summary>
        /// y axis position.
        /// </summary>
        private double yPosition;

        /// <summary>
        /// channel number.
        /// </summary>
        private short channelNumber;

        /// <summary>
        /// Is Visible.
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// divYIntervalValue.
        /// </summary>
        private double divYInternValue = 1;

        /// <summary>
        /// OffsetYInternValue.
        /// </summary>
        private double offsetYInternValue;

        /// <summary>
        /// Collection of curvePoints.
        /// </summary>
        private CurvePoints curvePointCollection;

        /// <summary>
        /// Initializes a new instance of the XmlVariable class.
        /// </summary>
        public XmlVariable()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether scale type is time.
        /// </summary>
        private bool IsScaleTypeTime
        {
            get
            {
                return this.isScaleTypeTime;
            }
            
            set
            {
                this.isScaleTypeTime = value;
            }
        }

        /// <summary>
        /// Gets or sets name of the variable.
        /// </summary>
        public string Name
        {
            get
            {
                return this.variableName;
            }
            
            set
            {
                this.variableName = value;
            }
        }

        /// <summary>
        /// Gets CurveYValues.
        /// </summary>
        public ReadOnlyCollection<byte> CurveYValues
        {
            get
            {
                if (this.curveYValues != null)
                {
                    // The returned read-only view wraps the live list. A later Update call
                    // replaces the list, and any views already handed out then keep showing the
                    // old data.
                    return this.curveYValues.AsReadOnly();
                }

                // Null, rather than an empty collection, means that no values have been set yet.
                // Callers must check for null before enumerating.
                return null;
            }
        }
        
        /// <summary>
        /// Updates CurveYValues.
        /// </summary>
        /// <param name="curveVerticalValues">collection of curve values.</param>
        public void UpdateCurveYValues(IEnumerable<byte> curveVerticalValues)
        {
            // The input is copied into a new list, so changes to the caller's sequence made
            // afterwards are not seen here. A null argument throws ArgumentNullException.
            this.curveYValues = new List<byte>(curveVerticalValues);
        }

        /// <summary>
        /// Gets CurveXValues.
        /// </summary>
        public ReadOnlyCollection<byte> CurveXValues
        {
            get
            {
                if (this.curveXValues != null)
                {
                    return this.curveXValues.AsReadOnly();
                }

                return null;
            }

        }

        /// <summary>
        /// Gets CurveQuality Values.
        /// </summary>
        public ReadOnlyCollection<byte> CurveQualityValues
        {
            get
            {
                if (this.curveQualityValues != null)
                {
                    return this.curveQualityValues.AsReadOnly();
                }

                return null;
            }

        }
        
        /// <summary>
        /// Updates CurveXValues.
        /// </summary>
        /// <param name="curveHorizontalValues">collection of curve values.</param>
        public void UpdateCurveXValues(IEnumerable<byte> curveHorizontalValues)
        {
            // This copies the input in the same way as UpdateCurveYValues and likewise throws on
            // null. No check makes the X, Y and quality lists the same length.
            this.curveXValues = new List<byte>(curveHorizontalValues);
        }

        /// <summary>
        /// Upadtes Curve Quality values.
        /// </summary>
        /// <param name="curveQuality"> CurveQuality Values.</param>
        public void UpdateCurveQualityValues(byte[] curveQuality)
        {
            // The array is copied into a list. A null array throws ArgumentNullException.
            this.curveQualityValues = new List<byte>(curveQuality);
        }

        /// <summary>
        /// Gets or sets Code.
        /// </summary>
        public int Code
        {
            get
            {
                return this.code;
            }
            
            set
            {
                this.code = value;
            }
        }

        /// <summary>
        /// Gets or sets SubCode.
        /// </summary>
        public uint SubCode
        {
            get
            {
                return this.subCode;
            }

            set
            {
                this.subCode = value;
            }
        }

        /// <summary>
        /// Gets or sets AddressFormat.
        /// </summary>
        public int AddressFormat
        {
            get
            {
                return this.addressFormat;
            }
            
            set
            {
                this.addressFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets SystemMappedDataType.
        /// </summary>
        public Type SystemMappedDataType
        {
            get
            {
                return this.systemMappedDataType;
            }
            
            set
            {
                this.systemMappedDataType = value;
            }
        }

        /// <summary>
        /// Gets or sets UserMaxValue.
        /// </summary>
        public double UserMaxValue
        {
            get
            {
                return this.userMaxValue;
            }
            
            set
            {
                this.userMaxValue = value;
            }
        }

        /// <summary>
        /// Gets or sets UserMinValue.
        /// </summary>
        public double UserMinValue
        {
            get
            {
                return this.userMinValue;
            }

            set
            {
                this.userMinValue = value;
            }
        }

        /// <summary>
        /// Gets or sets DataTypeMaxValue.
        /// </summary>
        public double DataTypeMaxValue
        {
            get
            {
                return this.dataTypeMaxValue;
            }
            
            set
            {
                this.dataTypeMaxValue = value;
            }
        }

        /// <summary>
        /// Gets or sets DataTypeMinValue.
        /// </summary>
        public double DataTypeMinValue
        {
            get
            {
                return this.dataTypeMinValue;
            }
            
            set
            {
                this.dataTypeMinValue = value;
            }
        }

        /// <summary>
        /// Gets or sets UserUnit.
        /// </summary>
        public string UserUnit
        {
            get
            {
                return this.userUnit;
            }
            
            set
            {
                this.userUnit = value;
            }
        }

        /// <summary>
        /// Gets or sets DisplayName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                // DisplayName and Name share the same field, so setting one also changes the
                // other.
                return this.variableName;
            }
            
            set
            {
                this.variableName = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether is the it is bit meaning.
        /// </summary>
        public bool IsBitMeaning
        {
            get
            {
                return this.isBitMeaning;
            }
            
            set
            {
                this.isBitMeaning = value;
            }
        }

        /// <summary>
        /// Gets or sets BitNumber.
        /// </summary>
        public int BitNumber
        {
            get
            {
                return this.bitNumber;
            }
            
            set
            {
                this.bitNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets device name.
        /// </summary>
        public string DeviceName
        {
            get
            {
                return this.deviceName;
            }
            
            set
            {
                this.deviceName = value;
            }
        }

        /// <summary>
        /// Gets or sets DefaultAfterComma.
        /// </summary>
        public int DefaultAfterComma
        {
            get
            {
                return this.defaultAfterComma;
            }
            
            set
            {
                this.defaultAfterComma = value;
            }
        }

        /// <summary>
        /// Gets or sets channelNumber.
        /// </summary>
        public short ChannelNumber
        {
            get
            {
                return this.channelNumber;
            }
            
            set
            {
                this.channelNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is DiscardedChannel.
        /// </summary>
        public bool IsDiscardedChannel
        {
            get
            {
                return this.isDiscardedChannel;
            }
            
            set
            {
                this.isDiscardedChannel = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether it is Isvisible.
        /// </summary>
        public bool Visible
        {
            get
            {
                // The field starts as true, so a new variable is visible unless Visible is set to
                // false.
                return this.isVisible;
            }
            
            set
            {
                this.isVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets CurvePointCollection.
        /// </summary>
        public CurvePoints CurvePointCollection
        {
            get
            {
                return this.curvePointCollection;
            }
            
            set
            {
                this.curvePointCollection = value;
            }
        }

        /// <summary>
        /// Gets or sets CurveColor.
        /// </summary>
        public System.Drawing.Color CurveColor
        {
            get
            {
                return this.curveColor;
            }
            
            set
            {
                this.curveColor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether curve has to inverse.
        /// </summary>
        public bool CurveInverse
        {
            get
            {
                return this.curveInverse;
            }
            
            set
            {
                this.curveInverse = value;
            }
        }

        /// <summary>
        /// Gets or sets divInternValue.
        /// </summary>
        public double DivYInternValue
        {
            get
            {
                // The field starts at 1 and not 0, so a variable that never had DivYInternValue
                // set has a nonzero divisor by default.
                return this.divYInternValue;
            }
            
            set
            {
                this.divYInternValue = value;
            }
        }

        /// <summary>
        /// Gets or sets YScalePosition.
        /// </summary>
        public double YScalePosition
        {
            get
            {
                return this.yPosition;
            }
            
            set
            {
                this.yPosition = value;
            }
        }

        /// <summary>
        /// Gets or sets OffsetYInternValue.
        /// </summary>
        public double OffsetYInternValue
        {
            get
            {
                return this.offsetYInternValue;
            }
            
            set
            {
                this.offsetYInternValue = value;
            }
        }

        /// <summary>
        /// Gets or sets IsCodeVariable.
        /// </summary>
        public bool IsCodeVariable { get; set; }

        /// <summary>
        /// Gets or sets device identity.
        /// </summary>
        public IDeviceIdentity DeviceIdentity
        {
            get
            {
                return this.deviceIdentity;
            }
            
            set
            {
                this.deviceIdentity = value;
            }
        }

        /// <summary>
        /// Gets or sets actualRangeMin.
        /// </summary>
        public double? ActualRangeMin { get; set; }

        /// <summary>
        /// Gets or sets actualRangeMax.
        /// </summary>
        public double? ActualRangeMax { get; set; }
    }
}
