namespace Lanrovel.SmartMotor.Model
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.IO;

    /// <summary>
    /// Class that represents the parameter set of a SmartMotor.
    /// </summary>
    public class ParameterSet
    {
        /// <summary>
        /// The parameters.
        /// </summary>
        private readonly Dictionary<ParameterId, Parameter> parameters = new Dictionary<ParameterId, Parameter>();

        /// <summary>
        /// Flag if parameter set was saved since last modification.
        /// </summary>
        private bool isSaved = false;

        /// <summary>
        /// Initializes a new instance of the ParameterSet class.
        /// </summary>
        /// <param name="smartMotorType">The SmartMotor type.</param>
        public ParameterSet(SmartMotorType smartMotorType)
        {
            // The type is only stored here; parameter creation below does not depend on it, and
            // the DataSet constructor sets it to Unknown instead.
            SmartMotorType = smartMotorType;
            // Goes through the property, so StateChanged is raised for every new set, even before
            // its parameters exist.
            IsSaved = false;
            // A set created in the application starts as format 3, the layout that
            // SaveParameterSet writes.
            Format = 3;

            // The factory receives this half-built set, so it must not read any parameter of it;
            // the dictionary is still empty at this point.
            IEnumerable<Parameter> parameterList = ParameterFactory.CreateSmartMotorParameters(this);
            foreach (Parameter parameter in parameterList)
            {
                // AddParameter uses Dictionary.Add, so a factory that yields two parameters with
                // the same Id throws here and the set is never created.
                AddParameter(parameter);
            }
        }

        /// <summary>
        /// Initializes a new instance of the ParameterSet class from given data set.
        /// </summary>
        /// <param name="dataSet">The data set to get the parameter set from.</param>
        public ParameterSet(DataSet dataSet)
        {
            // The type is not taken from the data set; callers that need it must set it after
            // construction.
            SmartMotorType = SmartMotorType.Unknown;
            IsSaved = false;
            // Format comes from the data set, unlike the other constructor, so the set keeps the
            // layout it was decoded from.
            Format = dataSet.Format;

            IEnumerable<Parameter> parameterList = ParameterFactory.CreateSmartMotorParameters(this);
            foreach (Parameter parameter in parameterList)
            {
                AddParameter(parameter);
            }

            // Defaults are applied before decoding so that every parameter the data set does not
            // contain still ends up with a defined value.
            ParameterFactory.SetDefaultValues(this);
            
            // Decoding runs last and overwrites the defaults; IsSaved stays false, so a set built
            // from a data set counts as unsaved.
            dataSet.DecodeTo(this);
        }

        /// <summary>
        /// Event raised when a the state changes.
        /// </summary>
        public static event EventHandler<EventArgs> StateChanged;

        /// <summary>
        /// Gets or sets the file of the parameter set used to save or store it.
        /// Can be <c>null</c>.
        /// </summary>
        public FileInfo File { get; set; }

        /// <summary>
        /// Gets or sets the format of the data set defining the layout.
        /// </summary>
        public uint Format { get; set; }

        /// <summary>
        /// Gets or sets the SmartMotor type.
        /// </summary>
        public SmartMotorType SmartMotorType { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether parameter set was saved since last modification.
        /// </summary>
        public bool IsSaved
        {
            get
            {
                return isSaved;
            }

            set
            {
                isSaved = value;
                // StateChanged is static, so every subscriber hears about every set; the sender
                // tells which one changed.
                if (StateChanged != null)
                {
                    StateChanged.Invoke(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether the SmartMotor has a PIN.
        /// </summary>
        public bool HasPinProtection
        {
            get
            {
                // IMPLEMENTATION NOTE:For revision B, NewPin is used because it can be queried even when the device
                // is locked, whereas the Pin will be never set in that case
                if (!NewPin.HasValue)
                {
                    // A NewPin without a value counts as no protection, not as unknown.
                    return false;
                }

                // Only the low 16 bits are compared, so a value whose lower 16 bits are zero, such
                // as 0x10000, also counts as no PIN.
                return (ushort)NewPin.Value != 0;
            }
        }

        /// <summary>
        /// Gets a list of all parameters.
        /// </summary>
        public ICollection<Parameter> Parameters
        {
            get
            {
                // This is a live view of the dictionary, and its order follows the dictionary and
                // is not defined; use SortedParameters when order matters.
                return parameters.Values;
            }
        }

        /// <summary>
        /// Gets a list of all parameters ordered by the sort index (as defined by device specification).
        /// </summary>
        public ICollection<Parameter> SortedParameters
        {
            get
            {
                // SortedList.Add throws ArgumentException if two parameters share a SortIndex, so
                // sort indexes must be unique across the set.
                SortedList<int, Parameter> sorted = new SortedList<int, Parameter>();
                foreach (Parameter parameter in Parameters)
                {
                    // The list is rebuilt on every access, which costs O(n log n) each time; cache
                    // the result in loops.
                    sorted.Add(parameter.SortIndex, parameter);
                }

                return sorted.Values;
            }
        }

        /// <summary>
        /// Adds a parameter to this set.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        private void AddParameter(Parameter parameter)
        {
            // Throws on a duplicate Id, so each ParameterId exists at most once in a set.
            parameters.Add(parameter.Id, parameter);
        }

        /// <summary>
        /// Gets the parameter with the specified ID.
        /// </summary>
        /// <param name="id">The ID.</param>
        /// <returns>The parameter.</returns>
        /// <exception cref="System.Exception">If <paramref name="id"/> is invalid.</exception>
        public Parameter GetParameter(ParameterId id)
        {
            // The dictionary indexer throws KeyNotFoundException for an Id that is not in the set;
            // it never returns null.
            return parameters[id];
        }

        /// <summary>
        /// Gets the parameter with the specified ID.
        /// </summary>
        /// <param name="numericId">The ID.</param>
        /// <returns>The parameter.</returns>
        /// <exception cref="System.Exception">If <paramref name="numericId"/> is invalid.</exception>
        public Parameter GetParameter(uint numericId)
        {
            // The number is cast straight to the enum without a range check; an unknown number
            // only fails at the dictionary lookup, with KeyNotFoundException.
            return parameters[(ParameterId)numericId];
        }

        /// <summary>
        /// Gets all parameters of the specified category.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <returns>The collection of parameters within specified category.</returns>
        public Collection<Parameter> GetParametersInCategory(ParameterCategory category)
        {
            // The result is a new collection in the dictionary's order; changing it does not
            // change the set.
            Collection<Parameter> categoryParameter = new Collection<Parameter>();
            foreach (Parameter parameter in parameters.Values)
            {
                if (parameter.Category == category)
                {
                    categoryParameter.Add(parameter);
                }
            }

            return categoryParameter;
        }

        /// <summary>
        /// Gets the parameter ParameterSetName.
        /// </summary>
        public Parameter ParameterSetName
        {
            get
            {
                // Like all named accessors below, this throws KeyNotFoundException if the factory
                // did not create the parameter.
                return parameters[ParameterId.ParameterSetName];
            }
        }

        /// <summary>
        /// Gets the parameter Speed1.
        /// </summary>
        public Parameter Speed1
        {
            get
            {
                return parameters[ParameterId.Speed1];
            }
        }

        /// <summary>
        /// Gets the parameter Speed2.
        /// </summary>
        public Parameter Speed2
        {
            get
            {
                return parameters[ParameterId.Speed2];
            }
        }

        /// <summary>
        /// Gets the parameter Speed3.
        /// </summary>
        public Parameter Speed3
        {
            get
            {
                return parameters[ParameterId.Speed3];
            }
        }

        /// <summary>
        /// Gets the parameter Speed4.
        /// </summary>
        public Parameter Speed4
        {
            get
            {
                return parameters[ParameterId.Speed4];
            }
        }

        /// <summary>
        /// Gets the parameter Speed5.
        /// </summary>
        public Parameter Speed5
        {
            get
            {
                return parameters[ParameterId.Speed5];
            }
        }

        /// <summary>
        /// Gets the parameter AccelerationTime.
        /// </summary>
        public Parameter AccelerationTime
        {
            get
            {
                return parameters[ParameterId.AccelerationTime];
            }
        }

        /// <summary>
        /// Gets the parameter DecelerationTime.
        /// </summary>
        public Parameter DecelerationTime
        {
            get
            {
                return parameters[ParameterId.DecelerationTime];
            }
        }

        /// <summary>
        /// Gets the parameter MotorControlEco.
        /// </summary>
        public Parameter MotorControlEco
        {
            get
            {
                return parameters[ParameterId.MotorControlEco];
            }
        }

        /// <summary>
        /// Gets the parameter VminBoost.
        /// </summary>
        public Parameter VminBoost
        {
            get
            {
                return parameters[ParameterId.VminBoost];
            }
        }

        /// <summary>
        /// Gets the parameter SwitchingFrequency.
        /// </summary>
        public Parameter SwitchingFrequency
        {
            get
            {
                return parameters[ParameterId.SwitchingFrequency];
            }
        }

        /// <summary>
        /// Gets the parameter ImaxInMotorMode.
        /// </summary>
        public Parameter ImaxInMotorMode
        {
            get
            {
                return parameters[ParameterId.ImaxInMotorMode];
            }
        }

        /// <summary>
        /// Gets the parameter SettingOfMotorOverload.
        /// </summary>
        public Parameter SettingOfMotorOverload
        {
            get
            {
                return parameters[ParameterId.SettingOfMotorOverload];
            }
        }

        /// <summary>
        /// Gets the parameter InitialValueMotorOverload.
        /// </summary>
        public Parameter InitialValueMotorOverload
        {
            get
            {
                return parameters[ParameterId.InitialValueMotorOverload];
            }
        }

        /// <summary>
        /// Gets the parameter ThresholdMotorBrake.
        /// </summary>
        public Parameter ThresholdMotorBrake
        {
            get
            {
                return parameters[ParameterId.ThresholdMotorBrake];
            }
        }

        /// <summary>
        /// Gets the parameter ValueBrakeResistor.
        /// </summary>
        public Parameter ValueBrakeResistor
        {
            get
            {
                return parameters[ParameterId.ValueBrakeResistor];
            }
        }

        /// <summary>
        /// Gets the parameter RatedPowerBrakeResistor.
        /// </summary>
        public Parameter RatedPowerBrakeResistor
        {
            get
            {
                return parameters[ParameterId.RatedPowerBrakeResistor];
            }
        }

        /// <summary>
        /// Gets the parameter HeatCapacityBrakeResistor.
        /// </summary>
        public Parameter HeatCapacityBrakeResistor
        {
            get
            {
                return parameters[ParameterId.HeatCapacityBrakeResistor];
            }
        }

        /// <summary>
        /// Gets the parameter ReductionBrakeChopperThreshold.
        /// </summary>
        public Parameter ReductionBrakeChopperThreshold
        {
            get
            {
                return parameters[ParameterId.ReductionBrakeChopperThreshold];
            }
        }

        /// <summary>
        /// Gets the parameter OscillationDampingInfluence.
        /// </summary>
        public Parameter OscillationDampingInfluence
        {
            get
            {
                return parameters[ParameterId.OscillationDampingInfluence];
            }
        }

        /// <summary>
        /// Gets the parameter FilterTimeOscillationDamping.
        /// </summary>
        public Parameter FilterTimeOscillationDamping
        {
            get
            {
                return parameters[ParameterId.FilterTimeOscillationDamping];
            }
        }

        /// <summary>
        /// Gets the parameter DevicesMechanicallyCoupled.
        /// </summary>
        public Parameter DevicesMechanicallyCoupled
        {
            get
            {
                return parameters[ParameterId.DevicesMechanicallyCoupled];
            }
        }

        /// <summary>
        /// Gets the parameter Pin.
        /// </summary>
        public Parameter Pin
        {
            get
            {
                return parameters[ParameterId.Pin];
            }
        }

        /// <summary>
        /// Gets the parameter NewPin.
        /// </summary>
        public Parameter NewPin
        {
            get
            {
                return parameters[ParameterId.NewPin];
            }
        }

        /// <summary>
        /// Gets the parameter Error1.
        /// </summary>
        public Parameter Error1
        {
            get
            {
                return parameters[ParameterId.Error1];
            }
        }

        /// <summary>
        /// Gets the parameter Error2.
        /// </summary>
        public Parameter Error2
        {
            get
            {
                return parameters[ParameterId.Error2];
            }
        }

        /// <summary>
        /// Gets the parameter Error3.
        /// </summary>
        public Parameter Error3
        {
            get
            {
                return parameters[ParameterId.Error3];
            }
        }

        /// <summary>
        /// Gets the parameter Error4.
        /// </summary>
        public Parameter Error4
        {
            get
            {
                return parameters[ParameterId.Error4];
            }
        }
        
        /// <summary>
        /// Gets the parameter ElapsedHourMeter.
        /// </summary>
        public Parameter ElapsedHourMeter
        {
            get
            {
                return parameters[ParameterId.ElapsedHourMeter];
            }
        }

        /// <summary>
        /// Gets the parameter PowerOnTimeMeter.
        /// </summary>
        public Parameter PowerOnTimeMeter
        {
            get
            {
                return parameters[ParameterId.PowerOnTimeMeter];
            }
        }

        /// <summary>
        /// Gets the parameter MaximumDeviceUtilisation.
        /// </summary>
        public Parameter MaximumDeviceUtilisation
        {
            get
            {
                return parameters[ParameterId.MaximumDeviceUtilisation];
            }
        }

        /// <summary>
        /// Gets the parameter MaximumBrUtilisation.
        /// </summary>
        public Parameter MaximumBrUtilisation
        {
            get
            {
                return parameters[ParameterId.MaximumBrUtilisation];
            }
        }

        /// <summary>
        /// Gets the parameter MaterialNumber.
        /// </summary>
        public Parameter MaterialNumber
        {
            get
            {
                return parameters[ParameterId.MaterialNumber];
            }
        }

        /// <summary>
        /// Gets the parameter DeviceType.
        /// </summary>
        public Parameter DeviceType
        {
            get
            {
                return parameters[ParameterId.DeviceType];
            }
        }

        /// <summary>
        /// Gets the parameter FirmwareVersion.
        /// </summary>
        public Parameter FirmwareVersion
        {
            get
            {
                return parameters[ParameterId.FirmwareVersion];
            }
        }

        /// <summary>
        /// Gets the parameter HardwareVersion.
        /// </summary>
        public Parameter HardwareVersion
        {
            get
            {
                return parameters[ParameterId.HardwareVersion];
            }
        }

        /// <summary>
        /// Gets the parameter Motor.
        /// </summary>
        public Parameter Motor
        {
            get
            {
                return parameters[ParameterId.Motor];
            }
        }

        /// <summary>
        /// Gets the parameter Gearbox.
        /// </summary>
        public Parameter Gearbox
        {
            get
            {
                return parameters[ParameterId.Gearbox];
            }
        }

        /// <summary>
        /// Gets the parameter GearRatio.
        /// </summary>
        public Parameter GearRatio
        {
            get
            {
                return parameters[ParameterId.GearRatio];
            }
        }

        /// <summary>
        /// Gets the parameter Brake.
        /// </summary>
        public Parameter Brake
        {
            get
            {
                return parameters[ParameterId.Brake];
            }
        }

        /// <summary>
        /// Gets the parameter SerialNumber.
        /// </summary>
        public Parameter SerialNumber
        {
            get
            {
                return parameters[ParameterId.SerialNumber];
            }
        }

        /// <summary>
        /// Gets the parameter MaxForImaxInMotorMode.
        /// </summary>
        public Parameter MaxForImaxInMotorMode
        {
            get
            {
                return parameters[ParameterId.MaxForImaxInMotorMode];
            }
        }

        /// <summary>
        /// Gets the parameter Rotation.
        /// </summary>
        public Parameter Rotation
        {
            get
            {
                return parameters[ParameterId.Rotation];
            }
        }

        /// <summary>
        /// Gets the parameter BrResistor.
        /// </summary>
        public Parameter BrResistor
        {
            get
            {
                return parameters[ParameterId.BrResistor];
            }
        }
    }
}
