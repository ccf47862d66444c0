/*
 * Holds a logged variable's name, data type, source address, device and unit data, and converts
 * values linearly between the data type's internal range and a user-chosen range. The constructor
 * reads the internal limits from the data type and sets the user limits equal to them. Both
 * transforms therefore return values unchanged until SetUserMinMaxValues changes the user range,
 * which also raises VariableUserLimitsChanged. TransformUserInIntern and TransformInternInUser use
 * the same span rule, so for the same limits each reverses the other.
 */
using System;
using System.Globalization;
using Lanrovel.Datalogger.Implementations.Adapters.HelperClasses;
using Lanrovel.Datalogger.Implementations.Adapters.Properties;
using Lanrovel.Engineering.DataLogger.Contracts.Model;
using Lanrovel.Engineering.DataLogger.Contracts.Model.DomainModel;
using Lanrovel.Engineering.DataLogger.Contracts.Session;


namespace Lanrovel.Datalogger.Implementations.Adapters.DomainModel
{
    public abstract class Variable : IVariable
    {


        #region Attributes

        private string variableName;

        private DataType variableDataType;

        private ISourceAddressType sourceType;

        private double dataTypeMaxValue;

        private double dataTypeMinValue;

        private string userUnit = string.Empty;

        private string internalUnit = string.Empty;

        private Type systemMappedDataType;

        private double userMaxValue;

        private double userMinValue;


        private bool isBitMeaning;

        private int bitNumber;

        /// <summary>
        /// Starts true; only subclasses can change it, through the IsCodeVariable setter.
        /// </summary>
        private bool isCodeVariable = true;

        private string deviceName = string.Empty;

        private string deviceSystemName = string.Empty;

        private string displayCode = string.Empty;

        private int defaultAfterComma;


        private IDeviceIdentity deviceReferenceId;

        #endregion


        #region Constructors

        /// <summary>
        /// Chains to the device-name constructor first, then fills in the rest. UserMaxValue and
        /// UserMinValue start equal to the data-type limits, so a new variable maps values one to
        /// one.
        /// </summary>
        protected Variable(ISourceAddressType sourceAddressType, string variableName, DataType variableDataType, string deviceName)
            :this(deviceName)
        {
            sourceType = sourceAddressType;
            Name = variableName;
            this.variableDataType = variableDataType;          
            // get min max values 
            var internLimits = Utility.GetInternLimits(DataType);
            dataTypeMaxValue = internLimits.UpperLimit;
            dataTypeMinValue = internLimits.LowerLimit;
            UserMaxValue = dataTypeMaxValue;
            UserMinValue = dataTypeMinValue;
            // get corresponding system datatype 
            systemMappedDataType = DataTypeConverter.GetSystemMappedDataType(Utility.GetDataTypeAsString(DataType));
        }

        protected Variable(string deviceName)
        {
            this.deviceName= deviceName;
        }

        /// <summary>
        /// Name stays null here, so Equals throws a NullReferenceException until a subclass sets
        /// Name through the protected setter.
        /// </summary>
        protected Variable()
        {

            
        }

        #endregion


        #region Properties

        public event EventHandler VariableUserLimitsChanged;

        public string Name
        {
            get { return variableName; }
            protected set { variableName = value; }
        }

        public DataType DataType
        {
            get { return variableDataType; }
            protected set { variableDataType = value; }

        }

        public ISourceAddressType VariableAddress
        {
            get { return sourceType; }
            protected set { sourceType = value; }
        }

        public Type SystemMappedDataType
        {
            get { return systemMappedDataType; }
            set { systemMappedDataType = value; }
        }

        public double UserMaxValue
        {
            get { return userMaxValue; }
            protected set { userMaxValue = value; }
        }

        public double UserMinValue
        {
            get { return userMinValue; }
            protected set { userMinValue = value; }
        }

        public string InternalUnit
        {
            get { return internalUnit; }
            protected set { internalUnit = value; }
        }

        public string UserUnit
        {
            get { return userUnit; }
            protected set { userUnit = value; }
        }

        public virtual string DisplayName
        {
            get { return variableName; }
        }

        public double DataTypeMinValue
        {
            get { return dataTypeMinValue; }
            protected set { dataTypeMinValue = value; }
        }

        public double DataTypeMaxValue
        {
            get { return dataTypeMaxValue; }
            protected set { dataTypeMaxValue = value; }
        }

        public bool IsBitMeaning
        {
            get { return isBitMeaning; }
            protected set { isBitMeaning = value; }
        }

        public bool IsCodeVariable
        {
            get { return isCodeVariable; }
            protected set { isCodeVariable = value; }
        }


        public int BitNumber
        {
            get { return bitNumber; }
            protected set { bitNumber = value; }
        }
        
        public virtual string DeviceName
        {
            get { return deviceName; }           
            set { deviceName = value; }
        }

        public string DeviceSystemName
        {
            get { return deviceSystemName; }
            protected set { deviceSystemName = value; }
        }

        public int DefaultAfterComma
        {
            get { return defaultAfterComma; }
            protected set { defaultAfterComma = value; }
        }

        public IDeviceIdentity DeviceReferenceId
        {
            get { return deviceReferenceId; }
            protected set { deviceReferenceId = value; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Equal only when obj is a Variable with the same Name (ordinal, case-sensitive) and the
        /// same DataType; null or any other IDomainObject gives false.
        /// </summary>
        public virtual bool Equals(IDomainObject obj)
        {

            Variable variable = obj as Variable;

            if (variable != null)
            {

                if (Name.Equals(variable.Name))
                {
                    return DataType.Equals(variable.DataType);
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Acts only when the max, min or unit differs. The unit test ignores case, so a change in
        /// letter case alone neither updates the unit nor raises the event. A null unit keeps the
        /// current unit but still lets the limits change, while a blank or whitespace unit becomes
        /// Strings.DefaultUnit.
        /// </summary>
        public void SetUserMinMaxValues(double userMaxValue, double userMinValue, string unit)
        {
            if ((this.userMaxValue != userMaxValue) || (this.userMinValue != userMinValue) || (string.Compare(userUnit, unit, StringComparison.OrdinalIgnoreCase) != 0))
            {
                this.userMaxValue = userMaxValue;
                this.userMinValue = userMinValue;            
                if (unit != null)
                {
                    if (string.IsNullOrEmpty(unit.Trim()))
                    {
                        userUnit = Strings.DefaultUnit;
                    }
                    else
                    {
                        userUnit = unit;
                    }
                    
                }
                
                // Raised with null event arguments, after the fields are updated, so handlers read
                // the new limits.
                if(VariableUserLimitsChanged!=null)
                {
                    VariableUserLimitsChanged(this, null);
                }
            }
        }

     
        /// <summary>
        /// Maps a user value onto the data-type range: DataTypeMinValue + (value - UserMinValue) *
        /// internalSpan / userSpan. With checkLimits set, a value outside
        /// UserMinValue..UserMaxValue throws DataloggerAdapterException; without it, the value is
        /// extrapolated along the same line.
        /// </summary>
        public double TransformUserInIntern(double horizontalCoordinateValue, bool checkLimits)

        {
            var variableMaxValue = 0d;
            var valueDelta = 0d;
            if (checkLimits)
            {
                if (horizontalCoordinateValue > userMaxValue || horizontalCoordinateValue < userMinValue)
                {
                    string temp = string.Format(CultureInfo.InvariantCulture, Strings.InvalidUserLimits, userMinValue.ToString(CultureInfo.InvariantCulture), userMaxValue.ToString(CultureInfo.InvariantCulture));
                    throw new DataloggerAdapterException(temp);
                }
            }

            // For a signed range shaped like two's complement (|max| == |min|, or |min| one more
            // than |max|, with min negative), the span is 2*|min| instead of max - min. For
            // -32768..32767 that gives 65536, not 65535; for -10..10 both give 20.
            if ((Math.Abs(DataTypeMaxValue) == Math.Abs(DataTypeMinValue)) || (Math.Abs(DataTypeMaxValue) + 1 == Math.Abs(DataTypeMinValue)))
            {

                if (DataTypeMinValue < 0)
                {
                    variableMaxValue = Math.Abs(DataTypeMinValue) * 2;
                }
                else
                {
                    variableMaxValue = DataTypeMaxValue - DataTypeMinValue;
                }
            }
            else
            {
                variableMaxValue = DataTypeMaxValue - DataTypeMinValue;
            }

            // Same span rule for the user range. Equal user limits of 0 or above give a span of 0,
            // and the division below then yields Infinity or NaN rather than throwing.
            if ((Math.Abs(userMaxValue) == Math.Abs(userMinValue)) || (Math.Abs(userMaxValue) + 1 == Math.Abs(userMinValue)))
            {

                if (userMinValue < 0)
                {
                    valueDelta = Math.Abs(UserMinValue) * 2;
                }
                else
                {
                    valueDelta = userMaxValue - userMinValue;
                }
            }
            else

            {
                valueDelta = userMaxValue - userMinValue;
            }

            // Example: a data-type range of -32768..32767 (span 65536) and a user range of 0..100
            // (span 100) give a factor of 655.36, and an input of 50 yields 50 * 655.36 - 32768 =
            // 0.
            var factor = Math.Abs(variableMaxValue) / valueDelta;

            var offset = Convert.ToDouble(horizontalCoordinateValue - userMinValue);
            double variableMinValue = Convert.ToDouble(DataTypeMinValue);
            return Convert.ToDouble((Convert.ToDouble(factor) * offset) + variableMinValue);

        }

        /// <summary>
        /// Reverses TransformUserInIntern: UserMinValue + (value - DataTypeMinValue) * userSpan /
        /// internalSpan. It has no limit check, so internal values out of range are extrapolated.
        /// </summary>
        public double TransformInternInUser(double valueIntern)
        {
            double returnValue = 0;
            var valueDeltaIntern = 0d;
            var valueDeltaUser = 0d;
            double minIntern;
            double maxIntern;
            double minUser;
            double maxUser;

            minIntern = DataTypeMinValue;
            maxIntern = DataTypeMaxValue;

            minUser = UserMinValue;
            maxUser = UserMaxValue;

            // Shortcut for when the user limits still equal the data-type limits, as the
            // constructor leaves them.
            if (maxIntern == maxUser && minIntern == minUser)
            {
                returnValue = valueIntern;
                return returnValue;
            }
            if ((Math.Abs(maxIntern) == Math.Abs(minIntern)) || (Math.Abs(maxIntern) + 1 == Math.Abs(minIntern)))
            {

                if (minIntern < 0)
                {
                    valueDeltaIntern = Math.Abs(minIntern) * 2;
                }
                else
                {
                    valueDeltaIntern = maxIntern - minIntern;
                }
            }
            else
            {
                valueDeltaIntern = maxIntern - minIntern;
            }

            if ((Math.Abs(maxUser) == Math.Abs(minUser)) || (Math.Abs(maxUser) + 1 == Math.Abs(minUser)))
            {

                if (minUser < 0)
                {
                    valueDeltaUser = Math.Abs(minUser) * 2;
                }
                else
                {
                    valueDeltaUser = maxUser - minUser;
                }
            }
            else
            {
                valueDeltaUser = maxUser - minUser;
            }

            // With the limits above, internal 0 gives (100 / 65536) * 32768 + 0 = 50, which
            // reverses the forward example. Math.Abs keeps the ratio positive even if a span is
            // negative.
            returnValue = (Math.Abs(valueDeltaUser / valueDeltaIntern) * (valueIntern - (minIntern))) + minUser;
            return returnValue;
        }

        #endregion


        public virtual string DisplayCode
        {
            get { return displayCode; }
            set { displayCode = value; }
        }
    }

}
