/*
 * Turns a motor description and uploaded device parameter values into i500 parameter values of
 * four kinds: common motor data copied from the description, controller settings and
 * motor-parameter estimates computed by a native calculation library, and monitoring limits. Each
 * kind has a GetInput… method that resolves the offset indices it reads; controller settings and
 * estimation also have a GetOutput… method for the indices they write. Controller steps run in a
 * fixed order, fill one CalculationStructureI500 and record their output indices so later steps
 * need not find those as inputs. One native call then completes the structure, and the selected
 * outputs are read back from it.
 */
using Lanrovel.Engineering.Device.Contracts.Services;
using DorsaVo;
using Lanrovel.Engineering.Motor.Contracts.Model;
using Lanrovel.Engineering.Motor.Contracts.Services;
using Lanrovel.Engineering.Motor.Contracts.Strategies;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Microsoft.Practices.Unity;
using Lanrovel.Model.Device;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.IO;
using System.Reflection;


namespace Lanrovel.Engineering.DeviceStrategies.Strategies.Motor
{
    /// <summary>
    /// Strategy object for the i500 commissioning wizard. Its only instance state is the parameter
    /// manager; the index lists are static, and most calculation helpers are static methods that
    /// receive the managers they need as arguments. Public methods report failure through the error
    /// text of the returned IResult and return an empty or partial dictionary with it. The
    /// exception is the offset range check in GetCommonMotorParameterization, which throws.
    /// </summary>
    public class MotorCommissioningi500 : MotorCommissioning, IMotorCommissioning
    {
        private const double Div3 = 0.3333333333333333;
        /// <summary>
        /// Square root of three to eleven decimals. GetCommonMotorParameterization passes it as the
        /// factor for the magnetizing current when the connection type is anything other than
        /// STERN. In that case resistances and inductances get 1/3 instead.
        /// </summary>
        private const double Wurzel3 = 1.73205080757;

        /// <summary>
        /// Backing field for ParameterManager. It stays null until Unity property injection or the
        /// lazy fallback in the getter sets it.
        /// </summary>
        private IIndexParameterManager parameterManager;
        /// <summary>
        /// The Unity DependencyAttribute marks this property for setter injection when the object
        /// is resolved through the container. The getter also covers instances built outside the
        /// container: it asks SystemManager.InjectServices to fill this object and then returns
        /// whatever the field holds, which can still be null if that injection did not set it.
        /// </summary>
        [Dependency]
        public IIndexParameterManager ParameterManager
        {
            get
            {
                if (parameterManager == null)
                {
                    // Injection is attempted on every read while the field is null, not only on
                    // the first read.
                    SystemManager.InjectServices(this);
                }

                return parameterManager;
            }
            set
            {
                parameterManager = value;
            }
        }


        
        #region Wizard

        // Indices of parameters which are involved in setting of common motor parameters but may have an offset
        private static readonly List<IndexId> InputIndexIdListCommonMotorParameterization = new List<IndexId>();

        // Indices of parameters determining current controller, motor inductivity and resistance
        // which are input values for current, field and Imax controller
        private static readonly List<IndexId> InputIndexIdListCurrentController = new List<IndexId>()
        {
            // current controller
            new IndexId(11265, 3),
            new IndexId(11266,2),
            new IndexId(11265,2),
            new IndexId(11264,0),
        };

        // Indices of current controller parameters, which are determined by strategy
        private static readonly List<IndexId> OutputIndexIdListCurrentControllerInitial = new List<IndexId>()
        {
            // current controller
            new IndexId(10562, 1),
            new IndexId(10562, 2)
        };

        // Input values of field controller
        private static readonly List<IndexId> InputIndexIdListFieldController = new List<IndexId>()
        {
            new IndexId(11266, 2),
            new IndexId(11265, 3),
            new IndexId(11266, 1),
            new IndexId(10562, 1),
            new IndexId(10562, 2),
            new IndexId(11265, 2)
        };

        // Indices of field controller parameters, which are determined by strategy
        private static readonly List<IndexId> OutputIndexIdListFieldController = new List<IndexId>()
        {
            new IndexId(10688, 1),
            new IndexId(10688, 2)
        };

        // Input values of field weakening controller
        private static readonly List<IndexId> InputIndexIdListFieldWeakController = new List<IndexId>()
        {
            new IndexId(11266, 2),
            new IndexId(11265, 3),
            new IndexId(11266, 1),
            new IndexId(11265, 5)
        };

        // Indices of field weakening controller parameters, which are determined by strategy
        private static readonly List<IndexId> OutputIndexIdListFieldWeakController = new List<IndexId>()
        {
            new IndexId(10720, 1),
            new IndexId(10720, 2)
        };

        // Input values of Imax controller
        private static readonly List<IndexId> InputIndexIdListImaxController = new List<IndexId>()
        {
            new IndexId(11265, 5),
            new IndexId(11265, 4),
            new IndexId(24693, 0),
            new IndexId(11265, 3),
            new IndexId(11265, 2),
            new IndexId(11265, 8)
        };

        // Indices of Imax controller parameters, which are determined by strategy
        private static readonly List<IndexId> OutputIndexIdListImaxController = new List<IndexId>()
        {
            new IndexId(11016, 1),
            new IndexId(11016, 2),
            new IndexId(11020, 0)
        };

        // Input values of flying restart controller
        private static readonly List<IndexId> InputIndexIdListFlyRestartController = new List<IndexId>()
        {
            new IndexId(11265, 3),
            new IndexId(11266, 2),
            new IndexId(11265, 2),
            new IndexId(11265, 5)
        };

        // Indices of flying restart parameters, which are determined by strategy
        private static readonly List<IndexId> OutputIndexIdListFlyRestartController = new List<IndexId>()
        {
            new IndexId(11169, 3)
        };

        // Input values of speed controller
        private static readonly List<IndexId> InputIndexIdListSpeedController = new List<IndexId>()
        {
            new IndexId(10562, 1),
            new IndexId(10562, 2),
            new IndexId(11265, 2),
            new IndexId(10500, 0),
            new IndexId(10512, 1),
            new IndexId(10512, 2),
            new IndexId(10512, 3)
        };

        // Indices of speed controller parameters, which are determined by strategy
        private static readonly List<IndexId> OutputIndexIdListSpeedController = new List<IndexId>()
        {
            new IndexId(10496, 1),
            new IndexId(10496, 2)
        };

        // Input values of VFC settings
        private static readonly List<IndexId> InputIndexIdListVfcSettings = new List<IndexId>()
        {
            new IndexId(11265, 7),
            new IndexId(11265, 5)
        };

        // Indices of VFC settings, which are determined by strategy
        private static readonly List<IndexId> OutputIndexIdListVfcSettings = new List<IndexId>()
        {
            new IndexId(11009, 1),
            new IndexId(11009, 2)
        };

        // Input values of protection settings
        private static readonly List<IndexId> InputIndexIdListProtectionSettings = new List<IndexId>()
        {
            new IndexId(11265, 4)
        };

        // Indices of protection settings, which are determined by strategy
        private static readonly List<IndexId> OutputIndexIdListProtectionSettings = new List<IndexId>()
        {
            new IndexId(24704, 0),
            new IndexId(24691, 0)
        };

        // Input values of SLVC controller
        private static readonly List<IndexId> InputIndexIdListSlvcController = new List<IndexId>()
        {
            new IndexId(11265, 2),
            new IndexId(11265, 3),
            new IndexId(11265, 5),
            new IndexId(11265, 7),
            new IndexId(11265, 4)
        };

        // Indices of SLVC controller parameters, which are determined by strategy
        private static readonly List<IndexId> OutputIndexIdListSlvcController = new List<IndexId>()
        {
            new IndexId(11072, 1),
            new IndexId(11072, 2)
        };

        // Input values of fix boost calculation
        private static readonly List<IndexId> InputIndexIdListFixBoost = new List<IndexId>()
        {
            new IndexId(11265, 2),
            new IndexId(24693, 0),
            new IndexId(11009, 1)
        };

        // Indices of fix boost parameters, which are determined by strategy
        private static readonly List<IndexId> OutputIndexIdListFixBoost = new List<IndexId>()
        {
            new IndexId(11026, 1)
        };

        // Input values of motor parameter estimation
        private static readonly List<IndexId> InputIndexIdListMotorParameterEstimation = new List<IndexId>()
        {
            new IndexId(11265, 4),
            new IndexId(11265, 6),
            new IndexId(11265, 7),
            new IndexId(11265, 5),
            new IndexId(24693, 0),
            new IndexId(11265, 8),
            new IndexId(11264, 0)
        };

        // Indices of motor parameters, which are determined by estimation
        private static readonly List<IndexId> OutputIndexIdListMotorParameterEstimation = new List<IndexId>()
        {
            new IndexId(24694, 0),
            new IndexId(11009, 1),
            new IndexId(11009, 2),
            new IndexId(11265, 2),
            new IndexId(11265, 3),
            new IndexId(11266, 1),
            new IndexId(11266, 2),
            new IndexId(11266, 3),
            new IndexId(11267, 1)
        };

        // Input values of monitoring settings
        private static readonly List<IndexId> InputIndexIdListMonitoringSettings = new List<IndexId>()
        {
            new IndexId(11272, 0),
            new IndexId(11265, 4),
            new IndexId(24691, 0),
            new IndexId(24693, 0)
        };

        // Indices of current controller parameters, which are determined by strategy
        private static List<IndexId> OutputIndexIdListCurrentController(IDevice device)
        {
            // Returns the shared static list itself, not a copy, so callers must treat it as
            // read-only. Every caller passes it through GetIndexIdListWithOffset before use. The
            // same two current-controller indices, 10562 subindices 1 and 2, come back whether or
            // not a description manager is available.
            List<IndexId> outputIdList = OutputIndexIdListCurrentControllerInitial;
            IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
            if (descriptionManager == null)
            {
                return outputIdList;
            }
            descriptionManager.GetDescription(device);

            return outputIdList;
        }


        /// <summary>
        /// Checks whether the control mode derived from the motor description is one of the allowed
        /// values of the device's control-mode parameter. An error from GetDesignatedControlMode is
        /// passed through together with false. A missing parameter, or one without an allowed-value
        /// list, gives false with no error.
        /// </summary>
        public IResult<bool> DeviceSupportsDesignatedControlMode(
                IDevice device,
                IMotorDescription motorDescription)
        {
            IResult<int> mode = GetDesignatedControlMode(device, motorDescription);
            if (mode.HasError)
            {
                return new Result<bool>(false, mode.ErrorObject);
            }

            // Index 11264 subindex 0 is read without parameterOffset, so this check always targets
            // the base control-mode parameter, whatever offset other calls use.
            IIndexParameter controlModeParam = ParameterManager.GetIndexParameter(device, 11264, 0);
            // Each allowed-value key is compared by converting its DeviceValue to int. Unlike the
            // scan in GetDesignatedControlMode, which skips keys that fail to convert, a
            // conversion failure here ends the search at once and returns false with an error
            // message.
            if (controlModeParam?.Option is IAllowedValueList controlModeOption)
            {
                foreach (var item in controlModeOption.AllowedValues)
                {
                    try
                    {
                        if (Convert.ToInt32(item.Key.DeviceValue).Equals(mode.ResultObject))
                        {
                            return new Result<bool>(true, null);
                        }
                    }
                    catch
                    {
                        return new Result<bool>(false, "Error while checking designated control mode.");
                    }
                }
            }

            // Reached when no allowed value equals the derived mode, and also when the parameter
            // or its allowed-value list is absent. Both cases give false with no error text.
            return new Result<bool>(false, null);
        }


        // Precondition is: device is initialized

        private static IResult<Dictionary<IndexId, IParameterValue>>
        SetInputValuesCommonMotorParameterization(IEnumerable<IParameterValue> inputParameterValueList, int parameterOffset)
        {
            var inputValues = new Dictionary<IndexId, IParameterValue>();
            
            return new Result<Dictionary<IndexId, IParameterValue>>(inputValues, null);
        }



        // Get input parameters for common motor parameterization
        public IResult<IDictionary<ParameterId, IParameter>> GetInputParametersCommonMotorParameterization(
            IDevice device,
            int parameterOffset)
        {
            var inputParameterList = new Dictionary<ParameterId, IParameter>();

            var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListCommonMotorParameterization, parameterOffset);

            // Resolves the offset input indices into device parameters.
            // GetParameterFromIndexIdList fills the dictionary and returns a failure count. A
            // non-zero count still returns the parameters that were found, with the count as the
            // error text, e.g. "2 errors".
            int errors = GetParameterFromIndexIdList(
                device,
                ParameterManager,
                inputIndexIdList,
                inputParameterList);

            if (errors != 0)
            {
                return new Result<IDictionary<ParameterId, IParameter>>(
                    inputParameterList,
                    errors.ToString(CultureInfo.InvariantCulture) + " errors");
            }
            else
            {
                return new Result<IDictionary<ParameterId, IParameter>>(inputParameterList, null);
            }

        }



        /// <summary>
        /// Calculates common motor parameterization and returns a list of new parameter values.
        /// Parameters contained in input list whose indices are moved by parameterOffset are
        /// copied to result list.
        ///
        /// </summary>
        /// <param name="device">Reference to device (Some device strategies may not need this)</param>
        /// <param name="parameterOffset">Offset of parameter indices</param>
        /// <param name="motorDescription">Motor description</param>
        /// <param name="inputParameterValueList">List of input parameters, usually obtained from uploading all device parameters</param>
        /// <returns>List of new parameter values, empty in case of any error</returns>
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> 
            GetCommonMotorParameterization(
                IDevice device,
                int parameterOffset,
                IMotorDescription motorDescription,
                IList<IParameterValue> inputParameterValueList)
        {
            // Only an offset above 0xFFFF (65535) throws. Every later precondition failure returns
            // an error result carrying the empty dictionary, so callers must check HasError rather
            // than catch exceptions.
            if (parameterOffset > 0xFFFF)
            {
                throw new ArgumentOutOfRangeException("parameterOffset");
            }

            var outputParameterValueList = new Dictionary<ParameterId, IResult<object, IParameterValue>>();
            if (device == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Device not specified.");
            }
            // MotorIdentity and MotorDataSet are both required, although only the data set is read
            // below. A null description or a null LxdMotor falls through the null-conditional
            // chain into the same message.
            if (motorDescription?.LxdMotor?.MotorIdentity == null ||
                motorDescription.LxdMotor.MotorDataSet == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Incomplete or invalid motor description data.");
            }
            if (inputParameterValueList == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Input parameter value list is not specified");
            }

            // Prepare common motor parameterization input structure
            var inputValuesCommonMotorParameterization = SetInputValuesCommonMotorParameterization(inputParameterValueList, parameterOffset);
            if (inputValuesCommonMotorParameterization.HasError)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(
                    outputParameterValueList, inputValuesCommonMotorParameterization.ErrorObject);
            }


            // Determine common motor parameters

            // part 9: Allgemeine Motordaten
            LXDMDSPartition partition_Allgemeine_Daten = motorDescription.LxdMotor.MotorDataSet.GetPartition("Allgemeine Daten");
            // Both partitions are mandatory. Allgemeine Daten supplies the nameplate items and the
            // connection type; Zusätzliche Motordaten supplies MN, KELL,20°C, TCBr and Motor Type.
            // If either partition is missing, the method stops before anything is written to the
            // result.
            if (partition_Allgemeine_Daten == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Missing partition \"Allgemeine Daten\" in motor description.");
            }

            // part 10: Motorparameter
            LXDMDSPartition partition_Zusätzliche_Motordaten = motorDescription.LxdMotor.MotorDataSet.GetPartition("Zusätzliche Motordaten");
            if (partition_Zusätzliche_Motordaten == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Missing partition \"Zusätzliche Motordaten\" in motor description.");
            }

            // motor name
            if (!string.IsNullOrEmpty(motorDescription.MotorName))
            {
                // The existence check adds parameterOffset itself, while
                // AddValueStringToResultList receives the base index and the offset as separate
                // arguments. When the device lacks index 11265 subindex 10 at the offset, the name
                // goes to index 25608 subindex 0 instead.
                var motorNameParameter = ParameterManager.GetIndexParameter(device, 11265 + parameterOffset, 10);
                if (motorNameParameter != null)
                {
                    AddValueStringToResultList(device, parameterOffset, ParameterManager, 11265, 10, motorDescription.MotorName, 1.0, outputParameterValueList);
                }
                else
                {
                    AddValueStringToResultList(device, parameterOffset, ParameterManager, 25608, 0, motorDescription.MotorName, 1.0, outputParameterValueList);
                }
            }


            // designated control mode
            var mode = GetDesignatedControlMode(device, motorDescription);
            // Only an error skips this write. A description whose additional-data partition has no
            // Motor Type item yields mode 0 without error, so "0" is then written to index 11264
            // subindex 0.
            if (!mode.HasError)
            {
                AddValueStringToResultList(
                    device,
                    parameterOffset,
                    ParameterManager,
                    11264,
                    0,
                    mode.ResultObject.ToString(CultureInfo.InvariantCulture),
                    1.0,
                    outputParameterValueList);
            }



            // Nennleistung
            LXDMotorDataItem item = partition_Allgemeine_Daten.GetItem("PN");
            if (item != null)
            {
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11265, 6, item.Value, 1.0, outputParameterValueList);
            }

            // Nenndrehzahl
            item = partition_Allgemeine_Daten.GetItem("nN");
            if (item != null)
            {
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11265, 4, item.Value, 1.0, outputParameterValueList);
                // Rated speed also goes to index 24704 subindex 0 with factor 1.5.
                // InitializeProtectionSettings produces the same pair from the device's uploaded
                // rated speed, so both paths agree for the same speed.
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 24704, 0, item.Value, 1.50, outputParameterValueList);
            }

            // Mainboard - Nennstrom
            item = partition_Allgemeine_Daten.GetItem("IN");
            if (item != null)
            {
                // The presence of IN also writes a fixed "150" to index 24691, which matches
                // InitializeProtectionSettings. Index 24691 is the Cw691 value that the monitoring
                // settings later read back from the device for their amax formula.
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 24691, 0, "150", 1.0, outputParameterValueList);
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 24693, 0, item.Value, 1.0, outputParameterValueList);
            }

            // Motornennfrequenz
            item = partition_Allgemeine_Daten.GetItem("fN");
            if (item != null)
            {
                // Rated frequency fans out to three targets: the motor data at index 11265
                // subindex 5, index 10518, and index 11009 subindex 2, which InitializeVfcSettings
                // also writes and the estimation output calls Bezugsfrequenz.
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11265, 5, item.Value, 1.0, outputParameterValueList);
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 10518, 0, item.Value, 1.0, outputParameterValueList);
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11009, 2, item.Value, 1.0, outputParameterValueList);
            }

            // Motornennspannung
            item = partition_Allgemeine_Daten.GetItem("UN");
            if (item != null)
            {
                // Rated voltage is likewise written twice. Index 11009 subindex 1 is also the
                // value that SetInputValuesFixBoost later reads into u16Bezugsspannung.
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11265, 7, item.Value, 1.0, outputParameterValueList);
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11009, 1, item.Value, 1.0, outputParameterValueList);
            }

            // Motornenn-Cosphi
            item = partition_Allgemeine_Daten.GetItem("cos phi");
            if (item != null)
            {
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11265, 8, item.Value, 1.0, outputParameterValueList);
            }

            // Maximalstrom
            item = partition_Allgemeine_Daten.GetItem("Imax");
            if (item != null)
            {
                // Imax is used twice in this method: here for index 11590 subindex 1, and further
                // down for index 11269 subindex 0.
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11590, 1, item.Value, 1.0, outputParameterValueList);
            }

            // Maximaldrehzahl
            item = partition_Allgemeine_Daten.GetItem("nmax");
            if (item != null)
            {
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11588, 1, item.Value, 1.0, outputParameterValueList);
            }

            item = partition_Allgemeine_Daten.GetItem("J");
            if (item != null)
            {
                // J goes to index 10512 subindex 1, which SetInputValuesSpeedController reads into
                // u32InertiaMotor.
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 10512, 1, item.Value, 1.0, outputParameterValueList);
            }

            // part 10: Motorparameter

            item = partition_Zusätzliche_Motordaten.GetItem("MN");
            if (item != null)
            {
                // MN and KELL,20°C target index 24694 and index 11267 subindex 1. These are the
                // same parameters the motor-parameter estimation writes as Motornennmoment and
                // EMK-Konstante, so whichever result the wizard applies last wins on the device.
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 24694, 0, item.Value, 1.0, outputParameterValueList);
            }

            // KELL,TWicklungstemperatur_20°C
            item = partition_Zusätzliche_Motordaten.GetItem("KELL,20°C");
            if (item != null)
            {
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11267, 1, item.Value, 1.0, outputParameterValueList);
            }

            item = partition_Zusätzliche_Motordaten.GetItem("TCBr");
            if (item != null)
            {
                // Rescaling needs both units present and matching exactly. A description value in
                // %/°C against a device parameter in %/1000°C passes factor 1000; for instance,
                // 0.4 %/°C expressed per 1000 °C is 400. Any other unit pair, or a missing unit,
                // passes factor 1.
                double factor = 1;
                var factorParameter = ParameterManager.GetIndexParameter(device, 11267, 3);
                if (factorParameter != null && !string.IsNullOrEmpty(factorParameter.Unit) &&
                    !string.IsNullOrEmpty(item.Unit) && factorParameter.Unit.Equals("%/1000°C") &&
                    item.Unit.Equals("%/°C"))
                {
                    factor = 1000;
                }
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11267, 3, item.Value, factor, outputParameterValueList);
            }


            // determine connection type 
            string connectionType = "STERN";
            item = partition_Allgemeine_Daten.GetItem("Schaltung");
            if (item != null)
            {
                connectionType = item.Value.ToUpperInvariant();
            }


            // Receives the result of adding the leakage inductance L1s. Its DeviceValue is the
            // fallback for both Ld and Lq below when the synchronous-motor data do not supply
            // them.
            IParameterValue ld_Absolute = null;

            // more parameters from part 16: Daten für einsträngiges Ersatzschaltbild
            LXDMDSPartition single_connection_model = motorDescription.LxdMotor.MotorDataSet.GetPartition("Einsträngiges Ersatzschaltbild");

            // Values in this partition are per phase. With STERN they pass with factor 1; with any
            // other connection the resistances and inductances pass factor 1/3 and the magnetizing
            // current passes Wurzel3. A missing partition writes none of these parameters.
            if (single_connection_model != null && !string.IsNullOrEmpty(connectionType))
            {
                // Stator resistance
                item = single_connection_model.GetItem("Rs (Strang)");
                if (item != null)
                {
                    if (connectionType.Equals("STERN"))
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11265, 2, item.Value, 1.0, outputParameterValueList);
                    }
                    else
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11265, 2, item.Value, 1.0 / 3.0, outputParameterValueList);
                    }
                }

                // rotor resistance
                item = single_connection_model.GetItem("R2' (Strang)");
                if (item != null)
                {
                    if (connectionType.Equals("STERN"))
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11266, 1, item.Value, 1.0, outputParameterValueList);
                    }
                    else
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11266, 1, item.Value, 1.0 / 3.0, outputParameterValueList);
                    }
                }

                // main inductivity
                item = single_connection_model.GetItem("Lh");
                if (item != null)
                {
                    if (connectionType.Equals("STERN"))
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11266, 2, item.Value, 1.0, outputParameterValueList);
                    }
                    else
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11266, 2, item.Value, 1.0 / 3.0, outputParameterValueList);
                    }
                }

                // leakage inductivity
                item = single_connection_model.GetItem("L1s");
                if (item != null)
                {
                    if (connectionType.Equals("STERN"))
                    {
                        // Only this item keeps its returned value, which the Ld/Lq fallback below
                        // needs. A description without L1s leaves ld_Absolute null, and the
                        // fallback then writes nothing.
                        ld_Absolute = AddValueStringToResultList(device, parameterOffset, ParameterManager, 11265, 3, item.Value, 1.0, outputParameterValueList);
                    }
                    else
                    {
                        ld_Absolute = AddValueStringToResultList(device, parameterOffset, ParameterManager, 11265, 3, item.Value, 1.0 / 3.0, outputParameterValueList);
                    }
                }

                // magnetization current
                item = single_connection_model.GetItem("IµN (Strang)");
                if (item != null)
                {
                    if (connectionType.Equals("STERN"))
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11266, 3, item.Value, 1.0, outputParameterValueList);
                    }
                    else
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11266, 3, item.Value, Wurzel3, outputParameterValueList);
                    }
                }
                // Ld and Lq from the single-phase model go to index 11267 subindices 5 and 6. The
                // synchronous-motor handling that follows addresses the same two subindices again,
                // so it runs after these writes.
                item = single_connection_model.GetItem("Ld (absolut)");
                if (item != null)
                {
                    if (connectionType.Equals("STERN"))
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11267, 5, item.Value, 1.0, outputParameterValueList);
                    }
                    else
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11267, 5, item.Value, 1.0 / 3.0, outputParameterValueList);
                    }
                }
                item = single_connection_model.GetItem("Lq (absolut)");
                if (item != null)
                {
                    if (connectionType.Equals("STERN"))
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11267, 6, item.Value, 1.0, outputParameterValueList);
                    }
                    else
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11267, 6, item.Value, 1.0 / 3.0, outputParameterValueList);
                    }
                }
            }



            // Datensatzteil 33 für Synchronmotoren
            LXDMDSPartition PartitionSynchronmotoren =
                motorDescription?.LxdMotor?.MotorDataSet.GetPartition("Zusätzliche Daten Synchronmotoren");
            // With the synchronous-motor partition present, Ld and Lq each come from it when the
            // value is non-null and not zero per ItemValueIsZero; otherwise they come from the L1s
            // device value. Without the partition, both take the L1s device value directly. With
            // no L1s either, nothing more is written here.
            if (PartitionSynchronmotoren != null)
            {
                // Ld (absolut)
                {
                    item = PartitionSynchronmotoren.GetItem("Ld (absolut)");
                    if ((item?.Value != null) && !ItemValueIsZero(item.Value))
                    {
                        // A value is present and is not zero
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11267, 5, item.Value, 1.0, outputParameterValueList);
                    }
                    else if (ld_Absolute?.DeviceValue != null)
                    {
                        // no value, use value determined previously
                        AddDeviceValueToResultList(device, parameterOffset, ParameterManager, 11267, 5, ld_Absolute.DeviceValue, outputParameterValueList);
                    }
                }

                // Lq (absolut)
                {
                    item = PartitionSynchronmotoren.GetItem("Lq (absolut)");
                    if ((item?.Value != null) && !ItemValueIsZero(item.Value))
                    {
                        // A value is present and is not zero
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11267, 6, item.Value, 1.0, outputParameterValueList);
                    }
                    else if (ld_Absolute?.DeviceValue != null)
                    {
                        // no value, use value determined previously
                        AddDeviceValueToResultList(device, parameterOffset, ParameterManager, 11267, 6, ld_Absolute.DeviceValue, outputParameterValueList);
                    }
                }
            }
            else if (ld_Absolute?.DeviceValue != null)
            {
                AddDeviceValueToResultList(device, parameterOffset, ParameterManager, 11267, 5, ld_Absolute.DeviceValue, outputParameterValueList);
                AddDeviceValueToResultList(device, parameterOffset, ParameterManager, 11267, 6, ld_Absolute.DeviceValue, outputParameterValueList);
            }



            // Strommessbereich
            item = partition_Allgemeine_Daten.GetItem("Imax");
            if (item != null)
            {
                AddValueStringToResultList(device, parameterOffset, ParameterManager, 11269, 0, item.Value, 1.0, outputParameterValueList);
            }


            // Lss-Sättigungskennlinie Q-Achse
            LXDMDSPartition PartitionLssSättigungskennlinieQA = motorDescription?.LxdMotor?.MotorDataSet.GetPartition("Lss-Sättigungskennlinie Q-Achse");
            // The saturation curve consists of nine points named L1/Ln, L3/Ln … L17/Ln. The first
            // point that is missing, empty or outside the allowed range ends the scan, and then
            // all nine subindices of index 11273 get "100" instead of a partial curve. For
            // example, L1/Ln=120 followed by L3/Ln=450 gives nine times "100". A missing partition
            // writes nothing to index 11273.
            if (PartitionLssSättigungskennlinieQA != null)
            {
                bool saturationCurveIsValid = true;
                // A SortedDictionary keeps the writes in ascending subindex order, and the odd
                // loop index is used directly as the subindex of index 11273.
                SortedDictionary<int, int> saturationItems = new SortedDictionary<int, int>();
                for (int index = 1; index <= 17; index++)
                {
                    if (index % 2 == 0)
                    {
                        // only odd indices are valid
                        continue;
                    }
                    string itemName = string.Format(CultureInfo.InvariantCulture, "L{0}/Ln", index);

                    item = PartitionLssSättigungskennlinieQA.GetItem(itemName);
                    if ((item == null) || string.IsNullOrEmpty(item.Value))
                    {
                        saturationCurveIsValid = false;
                    }
                    else
                    {
                        try
                        {
                            int sat;
                            // int.TryParse uses the current culture and the integer number style,
                            // so "100.0" or any fractional text fails and invalidates the whole
                            // curve.
                            if (!int.TryParse(item.Value, out sat) ||
                                0 > sat || 400 < sat)
                            {
                                // must be specified as whole number between 0 and 400
                                saturationCurveIsValid = false;
                            }
                            else
                            {
                                saturationItems.Add(index, sat);
                            }
                        }
                        catch
                        {
                            saturationCurveIsValid = false;
                        }
                    }
                    if (!saturationCurveIsValid)
                    {
                        break;
                    }
                }
                if (saturationCurveIsValid)
                {
                    foreach (int key in saturationItems.Keys)
                    {
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11273, key, saturationItems[key].ToString(CultureInfo.InvariantCulture), 1, outputParameterValueList);
                    }
                }
                else
                {
                    for (int index = 1; index <= 17; index++)
                    {
                        if (index % 2 == 0)
                        {
                            continue;
                        }
                        AddValueStringToResultList(device, parameterOffset, ParameterManager, 11273, index, "100", 1, outputParameterValueList);
                    }
                }
            }


            // motor model SLSM
            LXDMDSPartition PartitionShift =
                motorDescription?.LxdMotor?.MotorDataSet.GetPartition("Zusätzliche Parameter für sensorlose Regelung (SLSM)");
            // Each of SalShift I1/Imax to I9/Imax must parse as a double from -90 to 90 inclusive
            // with the LXD numeric format provider. Unlike the saturation scan, this loop does not
            // stop early, but a single bad entry still discards all nine. Index 11284 subindices 1
            // to 9 then get "0", which is also what a missing partition produces.
            bool shiftIsValid = true;
            SortedDictionary<int, string> shifts = new SortedDictionary<int, string>();
            if (PartitionShift != null)
            {
                for (int i = 1; i <= 9; i++)
                {
                    string itemName = string.Format(CultureInfo.InvariantCulture, "SalShift I{0}/Imax", i);

                    item = PartitionShift.GetItem(itemName);
                    double d;
                    if ((item?.Value != null)
                        && double.TryParse(item.Value, NumberStyles.Float, DorsaVo.LXD.NUMERICFORMATPROVIDER, out d)
                        && (d >= -90) && (d <= 90))
                    {
                        // The original text is stored and written, not the parsed double, so the
                        // description's formatting passes through unchanged.
                        shifts.Add(i, item.Value);
                    }
                    else
                    {
                        shiftIsValid = false;
                    }
                }
            }
            if ((PartitionShift != null) && shiftIsValid)
            {
                // use values of motor description file
                foreach (int key in shifts.Keys)
                {
                    AddValueStringToResultList(device, parameterOffset, ParameterManager, 11284, key, shifts[key], 1, outputParameterValueList);
                }
            }
            else
            {
                // use default values
                for (int i = 1; i <= 9; i++)
                {
                    AddValueStringToResultList(device, parameterOffset, ParameterManager, 11284, i, "0", 1, outputParameterValueList);
                }
            }



            // Motor type
            item = partition_Zusätzliche_Motordaten.GetItem("Motor Type");
            if (item != null)
            {
                // The match is exact and case-sensitive. Only Servo-SM and SM write "1" to index
                // 10561 subindex 0; other motor types leave that parameter out of the result
                // rather than writing 0.
                if (item.Value.Equals("Servo-SM") || item.Value.Equals("SM"))
                {
                    AddValueStringToResultList(device, parameterOffset, ParameterManager, 10561, 0, "1", 1, outputParameterValueList);
                }
            }
            // Success is reported even when optional items were absent; the dictionary then simply
            // lacks those parameters. The error text is null only on this path.
            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, null);
        }


        /// <summary>
        /// Determines the designated control mode (SLVC, SLSM, SPSM, ...) based on motor description
        /// </summary>
        /// <param name="motorDescription">A description of the motor</param>
        /// <returns>Designated control mode</returns>
        private IResult<int> GetDesignatedControlMode(
            IDevice device,
            IMotorDescription motorDescription)
        {
            // Returns 0 with an error for an incomplete description or a missing additional-data
            // partition. When the partition exists but has no Motor Type item, it returns 0
            // without an error.
            if (motorDescription == null || motorDescription.LxdMotor == null ||
                motorDescription.LxdMotor.MotorIdentity == null ||
                motorDescription.LxdMotor.MotorDataSet == null)
            {
                return new Result<int>(0, "Incomplete or invalid motor description data.");
            }
            // part 10: Motorparameter
            LXDMDSPartition partition_Zusätzliche_Motordaten = motorDescription.LxdMotor.MotorDataSet.GetPartition("Zusätzliche Motordaten");
            if (partition_Zusätzliche_Motordaten == null)
            {
                return new Result<int>(0, "Missing partition \"Zusätzliche Motordaten\" in motor description.");
            }

            int mode = 0;

            // Determine control mode by checking motor description
            LXDMotorDataItem item = partition_Zusätzliche_Motordaten.GetItem("Motor Type");
            if (null != item)
            {
                // Motor Type is matched exactly and case-sensitively. Servo-SM gives 3, or 8 if
                // the device's control-mode parameter lists 8 among its allowed values; Servo-ASM
                // gives 2; SM gives 6, or 8 if ParameterSupportsSelectionValue accepts 8; ASM and
                // any other text give 6.
                switch (item.Value)
                {
                    case "Servo-SM":
                        mode = 3;   // SPSM
                        {
                            IIndexParameter pControlMode = ParameterManager.GetIndexParameter(device, 11264, 0);

                            // Keys whose DeviceValue fails to convert to int are skipped. The
                            // first key equal to 8 sets the mode, and its break leaves only the
                            // foreach; the case still ends at the switch's own break afterwards.
                            if (pControlMode?.Option is IAllowedValueList controlModeOption)
                            {
                                foreach (var pair in controlModeOption.AllowedValues)
                                {
                                    try
                                    {
                                        if (Convert.ToInt32(pair.Key.DeviceValue).Equals(8))
                                        {
                                            mode = 8;
                                            break;
                                        }
                                    }
                                    catch
                                    {
                                        // try next value
                                    }
                                }
                            }
                        }
                        break;
                    case "Servo-ASM":
                        mode = 2;   // ASCL
                        break;
                    case "ASM":
                        mode = 6;   // SLVC (PTM)
                        break;
                    case "SM":
                        mode = 6;   // SLVC (PTM)
                        {
                            // ParameterManager is accessed null-conditionally here, so when no
                            // manager is available the mode stays at 6.
                            var pControlMode = this.ParameterManager?.GetIndexParameter(device, 11264, 0);
                            if (pControlMode != null && ParameterSupportsSelectionValue(pControlMode, 8))
                            {
                                mode = 8;
                            }
                        }
                        break;
                    default: // other types than those listed explicitly
                        mode = 6;   // SLVC (PTM)
                        break;
                }
            }

            return new Result<int>(mode, null);
        }

        #endregion


        #region CalculationStructures


        #region Calculation structures current, field, Imax controller

        // get factor for scaling of 6073 parameters
        private static double Get6073Factor(
                IDevice device, 
                int parameterOffset, 
                IIndexParameterManager parameterManager)
        {
            // Derives the divisor for Cw691 in the amax formula from the device's index 24691
            // parameter at the given offset. A linear option whose high limit lies strictly
            // between 3276 and 3277 gives 100. Anything else gives 1: no parameter, another option
            // type, no limit, or a limit that cannot be parsed. E.g. a high limit of 3276.7 gives
            // 100, and 32767 gives 1.
            double numeratorHundredPercent = 1;
            
            IIndexParameter parameter6073 = parameterManager.GetIndexParameter(device, 24691 + parameterOffset, 0);
            if (parameter6073?.Option is ILinearValue linearOption)
            {
                if (linearOption.HighLimit?.Value != null)
                {
                    double highLimit;
                    // The limit object is formatted to text and parsed back with the same LXD
                    // provider in both directions, so the decimal separator survives whatever
                    // numeric type the limit holds.
                    if (double.TryParse(string.Format(DorsaVo.LXD.NUMERICFORMATPROVIDER, "{0}", linearOption.HighLimit.Value),
                                        NumberStyles.Float, DorsaVo.LXD.NUMERICFORMATPROVIDER, out highLimit))
                    {
                        if ((highLimit > 3276) && (highLimit < 3277))
                        {
                            numeratorHundredPercent = 100;
                        }
                    }
                }
            }

            return numeratorHundredPercent;
        }


        // Precondition is: device is initialized and inputParameterValueList contains all unscaled input values
        // Returns error message in case of error or empty string
        private static string SetInputValuesCurrentController(
            IDevice device, 
            IEnumerable<IParameterValue> inputParameterValueList, 
            int parameterOffset,
            ref CalculationStructureI500 pParamStorage,
            IList<IndexId> outputIndexIdListOfPreviousSteps,
            InitializationFlags initializationFlags)
        {
            // When an input is present in the upload, it is copied into the structure. When it is
            // absent, it counts as missing only if outputIndexIdListOfPreviousSteps does not list
            // it, and the structure field then keeps its initial value. Conversion failures, such
            // as a negative or oversized DeviceValue for Convert.ToUInt32, end in the catch and
            // return that message.
            int nMissingInputValues = 0;
            try
            {
                IndexId id = new IndexId(11265 + parameterOffset, 3); // Cw065/3
                IParameterValue pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Streuinduktivitaet = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }
                // With CascadeControl set, index 11266 subindex 2 is neither read nor counted as
                // missing. GetCurrentControllerInputIndexIdListFilteredByInitializationFlags drops
                // the same index from the requested inputs, so both sides agree.
                if (0 == ((uint) initializationFlags & (uint) InitializationFlags.CascadeControl))
                {
                    id = new IndexId(11266 + parameterOffset, 2); // Cw066/2
                    pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                    if (pv != null)
                    {
                        pParamStorage.u32Hauptinduktivitaet = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                    }
                    else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                    {
                        ++nMissingInputValues;
                    }
                }
                id = new IndexId(11265 + parameterOffset, 2); // Cw065/2
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Staenderwiderstand = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11264 + parameterOffset, 0); // Cw064
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u8AuswahlRegelung = Convert.ToByte(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }


                // Ld and Lq are optional inputs. They are read at index 11267 without
                // parameterOffset, and only if the device defines the parameter. A device without
                // them neither fills u32_Ld or u32_Lq nor reports them missing, and a null manager
                // service is treated like an absent parameter.
                IIndexParameterManager pParameterManager = SystemManager.GetService<IIndexParameterManager>();

                id = new IndexId(11267, 5); // Cw067/5, may be 0
                IIndexParameter pParameter = pParameterManager?.GetIndexParameter(device, id.Index, id.SubIndex);
                if (pParameter != null)
                {
                    pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                    if (pv != null)
                    {
                        pParamStorage.u32_Ld = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                    }
                    else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                    {
                        ++nMissingInputValues;
                    }
                }


                id = new IndexId(11267, 6);  // Cw067/6, may be 0
                if (null != pParameterManager)
                {
                    pParameter = pParameterManager.GetIndexParameter(device, id.Index, id.SubIndex);
                }
                else
                {
                    pParameter = null;
                }

                if (null != pParameter)
                {
                    pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                    if (pv != null)
                    {
                        pParamStorage.u32_Lq = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                    }
                    else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                    {
                        ++nMissingInputValues;
                    }
                }
            }
            catch (Exception ex)
            {
                return "Error while setting input data for current controller calculation: " + ex.Message;
            }

            if (nMissingInputValues != 0)
            {
                return "Incomplete input data for current controller calculation";
            }

            // Null, not an empty string, signals success. GetDataStructureControllerSettingsExtern
            // moves on to the next step only while the message is null.
            return null;
        }


        // Get output parameter values
        // Precondition is: 
        // - device is initialized
        // - calculationFunctionPointer is valid, i.e. function is successfully loaded
        // - paramStorage contains valid result of calculation function
        private static void GetOutputParameterValuesCurrentController(
            IDevice device,
            int parameterOffset,
            IParameterManager parameterManager,
            ref CalculationStructureI500 paramStorage,
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // part 44: Parameterbalkenansicht Stromregler

            // proportional gain of current controller
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                10562,
                1,
                paramStorage.u32VpStromregler,
                result);

            // integral action time of current controller
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                10562,
                2,
                paramStorage.u32TnStromregler,
                result);


            // check whether Ld is used or not
            IndexId Cw067_5 = new IndexId(11267, 5); // Cw067/5
            // The base gains at index 10562 subindices 1 and 2 are always emitted. The d-axis pair
            // at subindices 4 and 5 needs the Ld parameter at index 11267 subindex 5. The lookup
            // uses the IParameterManager passed in, so when that manager is null only the base
            // gains are emitted.
            IParameter pParameterCw067_5 = parameterManager?.GetParameter(device, Cw067_5);
            if (null != pParameterCw067_5)
            {
                // Ld parameter is used
                // use additional parameters Cw010/4 and Cw010/5

                // proportional gain of d-axis current controller
                AddDeviceValueToResultList(
                    device,
                    parameterOffset,
                    parameterManager,
                    10562,
                    4,
                    paramStorage.u32VpStromreglerD,
                    result);

                // integral action time of d-axis current controller (Cw010/5)
                AddDeviceValueToResultList(
                    device,
                    parameterOffset,
                    parameterManager,
                    10562,
                    5,
                    paramStorage.u32TnStromreglerD,
                    result);
            }


            // check whether Lq is used or not
            IndexId Cw067_6 = new IndexId(11267, 6); // Cw067/6
            IParameter pParameterCw067_6 = parameterManager?.GetParameter(device, Cw067_6);
            // Lq alone is not enough: the q-axis pair at index 10562 subindices 6 and 7 also
            // requires the Ld parameter.
            if (null != pParameterCw067_5 && null != pParameterCw067_6)
            {
                // Ld and Lq parameters are used
                // use additional parameters Cw010/6 and Cw010/7

                // proportional gain of q-axis current controller
                AddDeviceValueToResultList(
                    device,
                    parameterOffset,
                    parameterManager,
                    10562,
                    6,
                    paramStorage.u32VpStromreglerQ,
                    result);

                // integral action time of q-axis current controller (Cw010/7)
                AddDeviceValueToResultList(
                    device,
                    parameterOffset,
                    parameterManager,
                    10562,
                    7,
                    paramStorage.u32TnStromreglerQ,
                    result);
            }

        }



        // ------------------
        // Precondition is: device is initialized and inputParameterValueList contains all unscaled input values
        // Returns error message in case of error or empty string
        private static string SetInputValuesFieldController(
        IEnumerable<IParameterValue> inputParameterValueList,
        int parameterOffset,
        ref CalculationStructureI500 pParamStorage,
        IList<IndexId> outputIndexIdListOfPreviousSteps)
        {
            // Reads six inputs, all at offset indices. Index 10562 subindices 1 and 2 are outputs
            // of the current-controller step, so when that step is selected they may be missing
            // from the upload without counting as missing, and the corresponding fields keep their
            // initial values.
            int nMissingInputValues = 0;
            try
            {
                IndexId id = new IndexId(11266 + parameterOffset, 2); // Cw066/2
                IParameterValue pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Hauptinduktivitaet = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 3); // Cw065/3
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Streuinduktivitaet = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11266 + parameterOffset, 1); // Cw066/1
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Rotorwiderstand = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(10562 + parameterOffset, 1); // Cw010/1
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32VpStromregler = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(10562 + parameterOffset, 2); // Cw010/2
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32TnStromregler = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 2); // Cw065/2
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Staenderwiderstand = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }
            }
            catch (Exception ex)
            {
                return "Error while setting input data for field controller calculation: " + ex.Message;
            }

            if (nMissingInputValues != 0)
            {
                return "Incomplete input data for field controller calculation";
            }

            return null;
        }


        /// <summary>
        /// Copies the field-controller gain and integral time from the calculated structure to
        /// index 10688 subindices 1 and 2. The integral time comes from the 16-bit field
        /// u16TNField.
        /// </summary>
        private static void GetOutputParameterValuesFieldController(
            IDevice device,
            int parameterOffset,
            IParameterManager parameterManager,
            ref CalculationStructureI500 paramStorage,
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // part 22: Parameterbalkenansicht Flussregler

            // proportional gain of field controller
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                10688,
                1,
                paramStorage.u32VPField,
                result);

            // integral action time of field controller
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                10688,
                2,
                paramStorage.u16TNField,
                result);
        }


        // ------------------
        // Precondition is: device is initialized and inputParameterValueList contains all unscaled input values
        // Returns error message in case of error or empty string
        private static string SetInputValuesFieldWeakController(
            IEnumerable<IParameterValue> inputParameterValueList,
            int parameterOffset,
            ref CalculationStructureI500 pParamStorage,
            IList<IndexId> outputIndexIdListOfPreviousSteps)
        {
            int nMissingInputValues = 0;
            try
            {
                // u16TF_MVmeasure is not read from the device. Every field-weakening calculation
                // sends a fixed 250, set before any input is read, so the value is in place even
                // if a later conversion throws.
                pParamStorage.u16TF_MVmeasure = 250;

                IndexId id = new IndexId(11266 + parameterOffset, 2); // Cw066/2
                IParameterValue pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Hauptinduktivitaet = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 3); // Cw065/3
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Streuinduktivitaet = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11266 + parameterOffset, 1); // Cw066/1
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Rotorwiderstand = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 5); // Cw065/5
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    // Convert.ToUInt16 throws OverflowException for a device value outside 0 to
                    // 65535. The catch then turns that into the field-weakening error message.
                    pParamStorage.u16Motornennfrequenz = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }
            }
            catch (Exception ex)
            {
                return "Error while setting input data for field weak controller calculation: " + ex.Message;
            }

            if (nMissingInputValues != 0)
            {
                return "Incomplete input data for field weak controller calculation";
            }

            return null;
        }


        // Get output parameter values
        // Precondition is: 
        // - device is initialized
        // - calculationFunctionPointer is valid, i.e. function is successfully loaded
        // - paramStorage contains valid result of calculation function
        private static void GetOutputParameterValuesFieldWeakController(
            IDevice device,
            int parameterOffset,
            IParameterManager parameterManager,
            ref CalculationStructureI500 paramStorage,
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // part 23: Parameterbalkenansicht Feldschwächung

            // proportional gain of field weak controller (Cw720/1)
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                10720,
                1,
                paramStorage.u32VPFieldweak,
                result);

            // integral action time of field weak controller (Cw720/2)
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                10720,
                2,
                paramStorage.u32TNFieldweak,
                result);
        }



        // ------------------
        // Precondition is: device is initialized and inputParameterValueList contains all unscaled input values
        // Returns error message in case of error or empty string
        private static string SetInputValuesImaxController(
            IEnumerable<IParameterValue> inputParameterValueList,
            int parameterOffset,
            ref CalculationStructureI500 pParamStorage,
            IList<IndexId> outputIndexIdListOfPreviousSteps)
        {
            // None of the Imax inputs, which include rated speed, the current at index 24693 and
            // cos phi, is an output of an earlier step in either chain. The previous-step
            // exemption therefore never applies here, and each input must be in the upload.
            int nMissingInputValues = 0;
            try
            {
                IndexId id = new IndexId(11265 + parameterOffset, 5); // Cw065/5
                IParameterValue pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u16Motornennfrequenz = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 4); // Cw065/4
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u16Motornenndrehzahl = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(24693 + parameterOffset, 0); // Cw693
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32InennMot = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }


                id = new IndexId(11265 + parameterOffset, 3); // Cw065/3
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Streuinduktivitaet = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 2); // Cw065/2
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Staenderwiderstand = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 8); // Cw065/8
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u16MotornennCosphi = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }
            }
            catch (Exception ex)
            {
                return "Error while setting input data for Imax controller calculation: " + ex.Message;
            }

            if (nMissingInputValues != 0)
            {
                return "Incomplete input data for Imax controller calculation";
            }

            return null;
        }


        /// <summary>
        /// Writes three results: the gain and integral time to index 11016 subindices 1 and 2, and
        /// the signed s16OverridePointFieldWeak to index 11020 subindex 0.
        /// </summary>
        private static void GetOutputParameterValuesImaxController(
            IDevice device,
            int parameterOffset,
            IParameterManager parameterManager,
            ref CalculationStructureI500 paramStorage,
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // part 28: Parameterbalkenansicht Imax-Regelung
            // üPr11016///u32ImaxCtrlVp /// A (Strommessbereich Umschaltschwellen)
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11016,
                1,
                paramStorage.u32ImaxCtrlVp,
                result);

            // üPr11016///u32ImaxCtrlTn /// A (Strommessbereich Umschaltschwellen)
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11016,
                2,
                paramStorage.u32ImaxCtrlTn,
                result);

            // üPr11020///s16OverridePointFieldWeak /// 0,1 % (Überschreibung der Feldschwächung)
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11020,
                0,
                paramStorage.s16OverridePointFieldWeak,
                result);
        }


        // ------------------
        // Precondition is: device is initialized and inputParameterValueList contains all unscaled input values
        // Returns error message in case of error or empty string
        private static string SetInputValuesFlyRestartController(
            IEnumerable<IParameterValue> inputParameterValueList,
            int parameterOffset,
            ref CalculationStructureI500 pParamStorage,
            IList<IndexId> outputIndexIdListOfPreviousSteps)
        {
            // Flying restart uses leakage inductance, main inductance, stator resistance and rated
            // frequency. Its only output is u16FlyingRestartTi at index 11169 subindex 3.
            int nMissingInputValues = 0;
            try
            {
                IndexId id = new IndexId(11265 + parameterOffset, 3); // Cw065/3
                IParameterValue pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Streuinduktivitaet = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11266 + parameterOffset, 2); // Cw066/2
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Hauptinduktivitaet = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 2); // Cw065/2
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Staenderwiderstand = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 5); // Cw065/5
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u16Motornennfrequenz = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }
            }
            catch (Exception ex)
            {
                return "Error while setting input data for flying restart controller calculation: " + ex.Message;
            }

            if (nMissingInputValues != 0)
            {
                return "Incomplete input data for flying restart controller calculation";
            }

            return null;
        }


        // Get output parameter values
        // Precondition is: 
        // - device is initialized
        // - calculationFunctionPointer is valid, i.e. function is successfully loaded
        // - paramStorage contains valid result of calculation function
        private static void GetOutputParameterValuesFlyRestartController(
            IDevice device,
            int parameterOffset,
            IParameterManager parameterManager,
            ref CalculationStructureI500 paramStorage,
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // part 31: Motordaten -> Flying restart

            // TF-MVmeasure
            // Filter-Zeitkonstante für die Messung der magnetisierenden Stromkomponente, sowie Rückführung von Lss
            // Default value remains

            // TI-MVmeasure
            // Integrationszeit zur Messung des magnetisierenden Stromanteil (Hauptkomponente, Lh)
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11169,
                3,
                paramStorage.u16FlyingRestartTi,
                result);
        }



        // ------------------
        // Precondition is: device is initialized and inputParameterValueList contains all unscaled input values
        // Returns error message in case of error or empty string
        private static string SetInputValuesSpeedController(
            IEnumerable<IParameterValue> inputParameterValueList,
            int parameterOffset,
            ref CalculationStructureI500 pParamStorage,
            IList<IndexId> outputIndexIdListOfPreviousSteps)
        {
            // Speed-controller inputs combine the current-controller gains, stator resistance,
            // index 10500 and three values of index 10512. The gains are again exempt when the
            // current step produced them. Subindex 3 becomes the byte u8Coupling, so a device
            // value above 255 throws and yields the speed-controller error message.
            int nMissingInputValues = 0;
            try
            {
                IndexId id = new IndexId(10562 + parameterOffset, 1); // Cw010/1
                IParameterValue pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32VpStromregler = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(10562 + parameterOffset, 2); // Cw010/2
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32TnStromregler = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 2); // Cw065/2
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Staenderwiderstand = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(10500 + parameterOffset, 0); // Cw500
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u16DrzFilterzeitkonst = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(10512 + parameterOffset, 1); // Cw512/1
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32InertiaMotor = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(10512 + parameterOffset, 2); // Cw512/2
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32InertiaLoad = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(10512 + parameterOffset, 3); // Cw512/3
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u8Coupling = Convert.ToByte(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }
            }
            catch (Exception ex)
            {
                return "Error while setting input data for speed controller calculation: " + ex.Message;
            }

            if (nMissingInputValues != 0)
            {
                return "Incomplete input data for speed controller calculation";
            }

            return null;
        }


        // Get output parameter values
        // Precondition is: 
        // - device is initialized
        // - calculationFunctionPointer is valid, i.e. function is successfully loaded
        // - paramStorage contains valid result of calculation function
        private static void GetOutputParameterValuesSpeedController(
            IDevice device,
            IParameterManager parameterManager,
            int parameterOffset,
            ref CalculationStructureI500 paramStorage,
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // part 55: Drehzahlregler
            // üPr10496///u32VpDrehzahlregler /// Vp des Drehzahlreglers
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                10496,
                1,
                paramStorage.u32VpDrehzahlregler,
                result);

            // üPr10496///u16TnDrehzahlregler /// Nachstellzeit des Drehzahlreglers
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                10496,
                2,
                paramStorage.u16TnDrehzahlregler,
                result);
        }
        #endregion

        #region Calculation structures VFC, sensorless closed loop and fixed boost

        /// <summary>
        /// Unlike the controller steps, the VFC and protection steps collect the raw
        /// IParameterValue objects into a dictionary keyed by offset IndexId and do not consult
        /// earlier outputs, so every listed input must be in the upload. On error, the partly
        /// filled dictionary comes back together with the message.
        /// </summary>
        private static IResult<Dictionary<IndexId, IParameterValue>> 
            SetInputValuesVfcSettings(
                        IEnumerable<IParameterValue> inputParameterValueList,
                        int parameterOffset)
        {
            int nMissingInputValues = 0;
            var inputValues = new Dictionary<IndexId, IParameterValue>();
            try
            {
                IndexId id = new IndexId(11265 + parameterOffset, 7); // Motornennspannung Cw065/7
                IParameterValue pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    inputValues.Add(id, pv);
                }
                else
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 5); // Motornennfrequenz Cw065/5
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    inputValues.Add(id, pv);
                }
                else
                {
                    ++nMissingInputValues;
                }
            }
            catch (Exception ex)
            {
                return new Result<Dictionary<IndexId, IParameterValue>>(inputValues,
                                "Error while getting input data for VFC settings initialization: " + ex.Message);
            }

            if (nMissingInputValues != 0)
            {
                return new Result<Dictionary<IndexId, IParameterValue>>(inputValues,
                                "Incomplete input data for VFC settings initialization");
            }

            return new Result<Dictionary<IndexId, IParameterValue>>(inputValues, null);
        }


        /// <summary>
        /// Looks up the same offset keys that SetInputValuesVfcSettings stored, so both must be
        /// called with the same parameterOffset. A key absent from the dictionary is simply not
        /// written. Rated voltage goes to index 11009 subindex 1 and rated frequency to subindex 2.
        /// </summary>
        private void InitializeVfcSettings(
            IDevice device,
            int parameterOffset,
            Dictionary<IndexId, IParameterValue> inputParameterValueList,
            IDictionary<ParameterId, IResult<object, IParameterValue>> outputParameterValueList)
        {
            IndexId id = new IndexId(11265 + parameterOffset, 7); // Motornennspannung Cw065/7
            if (inputParameterValueList.TryGetValue(id, out  IParameterValue nominalVoltageValue))
            {
                // part 36: Parameterbalkenansicht VFC Settings
                // Works only if scale factor is 1:1, so we use the double conversion to
                // avoid scaling.
                double valueMotornennSpannung = Convert.ToDouble(nominalVoltageValue.Value, CultureInfo.InvariantCulture);
                AddValueStringToResultList(
                    device,
                    parameterOffset,
                    ParameterManager,
                    11009,
                    1,
                    valueMotornennSpannung.ToString(CultureInfo.InvariantCulture),
                    1.0,
                    outputParameterValueList);
            }

            id = new IndexId(11265 + parameterOffset, 5); // Motornennfrequenz Cw065/5
            if (inputParameterValueList.TryGetValue(id, out IParameterValue nominalFrequencyValue))
            {
                // Works only if scale factor is 1:1, so we use the double conversion to
                // avoid scaling.
                double valueMotornennfrequenz =
                    Convert.ToDouble(nominalFrequencyValue.Value, CultureInfo.InvariantCulture);
                AddValueStringToResultList(
                    device,
                    parameterOffset,
                    ParameterManager,
                    11009,
                    2,
                    valueMotornennfrequenz.ToString(CultureInfo.InvariantCulture),
                    1.0,
                    outputParameterValueList);
            }
        }



        /// <summary>
        /// Protection settings need only the rated speed, at index 11265 subindex 4 plus the
        /// offset.
        /// </summary>
        private static IResult<Dictionary<IndexId, IParameterValue>>
            SetInputValuesProtectionSettings(
                        IEnumerable<IParameterValue> inputParameterValueList,
                        int parameterOffset)
        {
            int nMissingInputValues = 0;
            var inputValues = new Dictionary<IndexId, IParameterValue>();
            try
            {
                IndexId id = new IndexId(11265 + parameterOffset, 4); // Nenndrehzahl Cw065/4
                IParameterValue pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    inputValues.Add(id, pv);
                }
                else
                {
                    ++nMissingInputValues;
                }


            }
            catch (Exception ex)
            {
                return new Result<Dictionary<IndexId, IParameterValue>>(inputValues,
                                "Error while getting input data for protection settings initialization: " + ex.Message);
            }

            if (nMissingInputValues != 0)
            {
                return new Result<Dictionary<IndexId, IParameterValue>>(inputValues,
                        "Incomplete input data for protection settings initialization");
            }

            return new Result<Dictionary<IndexId, IParameterValue>>(inputValues, null);
        }


        /// <summary>
        /// Reads through the dictionary indexer, which throws KeyNotFoundException if rated speed
        /// is absent. InitializeControllerSettings calls this only after
        /// SetInputValuesProtectionSettings succeeded, and that success guarantees the key. Rated
        /// speed goes to index 24704 with factor 1.5, and index 24691 gets "150", the same pair
        /// GetCommonMotorParameterization derives from the description.
        /// </summary>
        private void InitializeProtectionSettings(
            IDevice device,
            int parameterOffset,
            Dictionary<IndexId, IParameterValue> inputParameterValueList,
            IDictionary<ParameterId, IResult<object, IParameterValue>> outputParameterValueList)
        {
            // part 24: Parameterbalkenansicht Schutzfunktionen

            IndexId id = new IndexId(11265 + parameterOffset, 4); // Nenndrehzahl Cw065/4

            double valueNenndrehzahl = Convert.ToDouble(inputParameterValueList[id].Value, CultureInfo.InvariantCulture);

            AddValueStringToResultList(device, parameterOffset, ParameterManager,
                24704, 0, valueNenndrehzahl.ToString(CultureInfo.InvariantCulture), 1.5, outputParameterValueList);
            AddValueStringToResultList(device, parameterOffset, ParameterManager,
                24691, 0, "150", 1d, outputParameterValueList);
        }



        // ------------------
        // Precondition is: device is initialized and inputParameterValueList contains all unscaled input values
        // Returns error message in case of error or empty string
        private static string SetInputValuesSlvcController(
            IEnumerable<IParameterValue> inputParameterValueList,
            int parameterOffset,
            ref CalculationStructureI500 pParamStorage,
            IList<IndexId> outputIndexIdListOfPreviousSteps)
        {
            // SLVC inputs are the five motor data values at index 11265 subindices 2, 3, 5, 7 and
            // 4. They are copied into the structure before the derived pole-pair number is
            // computed from two of them.
            int nMissingInputValues = 0;
            try
            {
                IndexId id = new IndexId(11265 + parameterOffset, 2); // Cw065/2
                IParameterValue pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Staenderwiderstand = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 3); // Cw065/3
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Streuinduktivitaet = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 5); // Cw065/5
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u16Motornennfrequenz = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 7); // Cw065/7
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u16Motornennspannung = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11265 + parameterOffset, 4); // Cw065/4
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u16Motornenndrehzahl = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                // next value is no input value, so it is not checked for completeness
                double fTemp = (double)(pParamStorage.u16Motornennfrequenz * 0.1) * 60.0 / pParamStorage.u16Motornenndrehzahl;
                // fTemp equals u16Motornennfrequenz × 0.1 × 60 ÷ u16Motornenndrehzahl. The
                // fraction is dropped unless it is at least 0.95, in which case the result rounds
                // up. E.g. frequency 500 and speed 1450 give about 2.07, kept at 2. Speed 1520
                // gives about 1.97, raised to 2. Speed 2900 gives about 1.03, kept at 1.
                double fMPZTemp = Math.Truncate(fTemp);
                if ((fTemp - fMPZTemp) >= 0.95)
                {
                    fMPZTemp++;
                }

                // Convert.ToByte range-checks the value. A rated speed of 0 makes fTemp infinite,
                // or NaN when the frequency is also 0, so the conversion throws OverflowException.
                // The catch then returns the SLVC error message before the missing-input check is
                // reached.
                pParamStorage.u8ZpMotor = Convert.ToByte(fMPZTemp);

            }
            catch (Exception ex)
            {
                return "Error while setting input data for SLVC controller calculation: " + ex.Message;
            }

            if (nMissingInputValues != 0)
            {
                return "Incomplete input data for SLVC controller calculation";
            }

            return null;
        }


        // Get output parameter values
        // Precondition is: 
        // - device is initialized
        // - calculationFunctionPointer is valid, i.e. function is successfully loaded
        // - paramStorage contains valid result of calculation function
        private static void GetOutputParameterValuesSlvcController(
            IDevice device,
            IParameterManager parameterManager,
            int parameterOffset,
            ref CalculationStructureI500 paramStorage,
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // part 54: Parameterbalkenansicht SLVC-Steuerung
            // Vp PTM
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11072,
                1,
                paramStorage.u32SlvcVp,
                result);
            // The second SLVC result, u32SlvcTn, goes to index 11072 subindex 2, next to u32SlvcVp
            // at subindex 1.
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11072,
                2,
                paramStorage.u32SlvcTn,
                result);

        }



        // ------------------
        // Precondition is: device is initialized and inputParameterValueList contains all unscaled input values
        // Returns error message in case of error or empty string
        private static string SetInputValuesFixBoost(
            IEnumerable<IParameterValue> inputParameterValueList,
            int parameterOffset,
            ref CalculationStructureI500 pParamStorage,
            IList<IndexId> outputIndexIdListOfPreviousSteps)
        {
            // Fix boost reads index 11009 subindex 1 into u16Bezugsspannung. That index is among
            // the VFC outputs that InitializeControllerSettings puts into
            // outputIndexIdListOfPreviousSteps when SLVCSettings is selected. In that case the
            // value may be missing from the upload, and the field keeps its initial value.
            int nMissingInputValues = 0;
            try
            {
                IndexId id = new IndexId(11265 + parameterOffset, 2); // Cw065/2
                IParameterValue pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32Staenderwiderstand = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(24693 + parameterOffset, 0); // Cw693
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u32InennMot = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }

                id = new IndexId(11009 + parameterOffset, 1); // Cw009/1
                pv = GetParameterValueWithIndexId(inputParameterValueList, id);
                if (pv != null)
                {
                    pParamStorage.u16Bezugsspannung = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                }
                else if (!ParameterIsOutputOfPreviousStep(outputIndexIdListOfPreviousSteps, id))
                {
                    ++nMissingInputValues;
                }
            }
            catch (Exception ex)
            {
                return "Error while setting input data for Fix Boost calculation: " + ex.Message;
            }

            if (nMissingInputValues != 0)
            {
                return "Incomplete input data for Fix Boost calculation";
            }

            return null;
        }


        // Get output parameter values
        // Precondition is: 
        // - device is initialized
        // - calculationFunctionPointer is valid, i.e. function is successfully loaded
        // - paramStorage contains valid result of calculation function
        private static void GetOutputParameterValuesFixBoost(
            IDevice device,
            IParameterManager parameterManager,
            int parameterOffset,
            ref CalculationStructureI500 paramStorage,
            IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // part 35: Parameterbalkenansicht Fix boost

            // Selbstparametrierung Cw026/1 Fix boost at standstill minimum voltage
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11026,
                1,
                paramStorage.u8minVoltageFixed,
                result);
        }

        #endregion

        /// <summary>
        /// Assembles a data structure which is used by the controller settings calcultation function.
        /// Data elements are initialized with values of input parameters.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="inputParameterValueList"></param>
        /// <param name="parameterOffset"></param>
        /// <param name="initializationFlags"></param>
        /// <param name="errorMessage">Error message</param>
        /// <param name="outputIndexIdListOfPreviousSteps">List of indices of previously calculated parameters</param>
        /// <returns>Data structure</returns>
        private static CalculationStructureI500 
            GetDataStructureControllerSettingsExtern(
                IDevice device,
                IEnumerable<IParameterValue> inputParameterValueList,
                int parameterOffset,
                InitializationFlags initializationFlags,
                out string errorMessage,
                List<IndexId> outputIndexIdListOfPreviousSteps)
        {
            // Steps run in a fixed order: current, field, field weakening, Imax, flying restart,
            // speed, SLVC, fix boost. Each runs only if its flag is set, and the chain stops at
            // the first step that returns a message. The partly filled structure is still returned
            // together with that message.
            errorMessage = null;

            CalculationStructureI500 paramStorage;
            // A fresh structure is built on every call. Fields that no selected step sets stay as
            // the constructor leaves them when the structure goes to the native function.
            paramStorage = new CalculationStructureI500();

            // message should only be set once as embed strategies fail if setting multipe messages
            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.CurrentController))
            {
                // current controller
                errorMessage = SetInputValuesCurrentController(device, inputParameterValueList,
                        parameterOffset, ref paramStorage, outputIndexIdListOfPreviousSteps, initializationFlags);
                // Appending changes the caller's list, which may already hold the protection and
                // VFC outputs, and happens even when the step just failed. E.g. with
                // CurrentController and FieldController set, index 10562 subindices 1 and 2 at the
                // offset are listed before the field step runs, so their absence from the upload
                // is not counted.
                outputIndexIdListOfPreviousSteps.AddRange(
                    GetIndexIdListWithOffset(OutputIndexIdListCurrentController(device), parameterOffset));
            }

            if ((errorMessage == null) && (0 != ((uint) initializationFlags & (uint) InitializationFlags.FieldController)))
            {
                // field controller
                errorMessage = SetInputValuesFieldController(inputParameterValueList,
                        parameterOffset, ref paramStorage, outputIndexIdListOfPreviousSteps);
                outputIndexIdListOfPreviousSteps.AddRange(
                    GetIndexIdListWithOffset(OutputIndexIdListFieldController, parameterOffset));
            }

            if ((errorMessage == null) && (0 != ((uint) initializationFlags & (uint) InitializationFlags.FieldWeakController)))
            {
                // field weakening controller
                errorMessage = SetInputValuesFieldWeakController(inputParameterValueList,
                        parameterOffset, ref paramStorage, outputIndexIdListOfPreviousSteps);
                outputIndexIdListOfPreviousSteps.AddRange(
                    GetIndexIdListWithOffset(OutputIndexIdListFieldWeakController, parameterOffset));
            }

            if ((errorMessage == null) && (0 != ((uint) initializationFlags & (uint) InitializationFlags.ImaxController)))
            {
                // Imax controller
                errorMessage = SetInputValuesImaxController(inputParameterValueList,
                        parameterOffset, ref paramStorage, outputIndexIdListOfPreviousSteps);
                outputIndexIdListOfPreviousSteps.AddRange(
                    GetIndexIdListWithOffset(OutputIndexIdListImaxController, parameterOffset));
            }

            if ((errorMessage == null) && (0 != ((uint) initializationFlags & (uint) InitializationFlags.FlyRestartController)))
            {
                // flying restart controller
                errorMessage = SetInputValuesFlyRestartController(inputParameterValueList,
                        parameterOffset, ref paramStorage, outputIndexIdListOfPreviousSteps);
                outputIndexIdListOfPreviousSteps.AddRange(
                    GetIndexIdListWithOffset(OutputIndexIdListFlyRestartController, parameterOffset));
            }


            if ((errorMessage == null) && (0 != ((uint) initializationFlags & (uint) InitializationFlags.SpeedController)))
            {
                // speed controller
                errorMessage = SetInputValuesSpeedController(inputParameterValueList,
                        parameterOffset, ref paramStorage, outputIndexIdListOfPreviousSteps);
                outputIndexIdListOfPreviousSteps.AddRange(
                        GetIndexIdListWithOffset(OutputIndexIdListSpeedController, parameterOffset));
            }

            if ((errorMessage == null) && (0 != ((uint) initializationFlags & (uint) InitializationFlags.SLVCController)))
            {
                // SLVC controller
                errorMessage = SetInputValuesSlvcController(inputParameterValueList,
                        parameterOffset, ref paramStorage, outputIndexIdListOfPreviousSteps);
                outputIndexIdListOfPreviousSteps.AddRange(
                        GetIndexIdListWithOffset(OutputIndexIdListSpeedController, parameterOffset));
            }

            if ((errorMessage == null) && (0 != ((uint) initializationFlags & (uint) InitializationFlags.FixBoostSettings)))
            {
                // fix boost
                errorMessage = SetInputValuesFixBoost(inputParameterValueList,
                        parameterOffset, ref paramStorage, outputIndexIdListOfPreviousSteps);
                outputIndexIdListOfPreviousSteps.AddRange(
                        GetIndexIdListWithOffset(OutputIndexIdListFixBoost, parameterOffset));
            }

            return paramStorage;
        }




        // Call calculation function and return its result
        private static byte InitializeControllerSettingsExtern(
            ref CalculationStructureI500 paramStorage,
            InitializationFlags initializationFlags,
            out string errorMessage)
        {
            // puckNumber starts at 1, and every early failure returns it unchanged. Only a
            // completed native call replaces it, and InitializeControllerSettings ignores it,
            // judging success by errorMessage alone.
            byte puckNumber = 1;
            errorMessage = null;

            // compose path to call Dll
            string currentExecutionDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            // The library is looked up next to the entry assembly, not next to this assembly or on
            // the system search path. A missing file is reported with its full path and without
            // any load attempt.
            if (currentExecutionDirectory == null)
            {
                errorMessage = "Error while determining directory for calculation Dll.";
                return puckNumber;
            }

            string dllPath = Path.Combine(currentExecutionDirectory, calculationsDllFileName);

            if (!File.Exists(dllPath))
            {
                errorMessage = string.Format(CultureSettings.Language, "Calculation DLL not found: {0}", dllPath);
                return puckNumber;
            }

            // load Dll
            IntPtr pDll;
            try
            {
                // The library is loaded on every call. A zero handle counts as a failure in the
                // same way as an exception, and each failure returns with a message naming the
                // stage that failed.
                pDll = NativeMethods.LoadLibrary(dllPath);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                        "{0}\n{1}\n\n{2}", "Error while loading calculation Dll:", ex.Message, dllPath);
                return puckNumber;
            }
            if (pDll.ToInt64().Equals(0))
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings, "{0}\n{1}", "pDll is 0.", dllPath);
                return puckNumber;
            }


            // get function pointer
            IntPtr pFunction;
            try
            {
                // The export is resolved by the exact name CalculateControllerValues; a zero
                // pointer means the library has no such export.
                pFunction = NativeMethods.GetProcAddress(pDll, "CalculateControllerValues");
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                    "{0}\n{1}\n\n{2}", "Error while getting function pointer in calculation Dll:", ex.Message, dllPath);
                return puckNumber;
            }
            if (pFunction.ToInt64().Equals(0))
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                    "{0}\n{1}", "pFunction is 0.", dllPath);
                return puckNumber;
            }

            // call function
            int controllerSelection = (int) initializationFlags;

            // The whole flag set reaches the native side as the int controllerSelection, including
            // bits handled only in C# here, such as ProtectionSettings and SLVCSettings, and the
            // CascadeControl bit.
            Delegate calculateControllerValuesDelegate;
            try
            {
                // Builds a Cdecl delegate from the declaration at the end of the class. Because
                // the structure is passed by ref, the native function reads the inputs and writes
                // its results into the caller's paramStorage.
                calculateControllerValuesDelegate = Marshal.GetDelegateForFunctionPointer(
                    pFunction, typeof(CalculateControllerValuesFunction));
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                    "{0}\n{1}\npDll={2}\npFunction={3}",
                    "Error while getting delegate for function pointer in calculation Dll.",
                    ex.Message, pDll, pFunction);
                return puckNumber;
            }

            CalculateControllerValuesFunction calculateControllerValuesFunction =
                calculateControllerValuesDelegate as CalculateControllerValuesFunction;

            if (calculateControllerValuesFunction == null)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                    "{0}\n{1}\npDll={2}\npFunction={3}",
                    "Error while casting delegate for function in calculation Dll.",
                    "Casting delegate function pointer failed.", pDll, pFunction);
                return puckNumber;
            }

            try
            {
                puckNumber = calculateControllerValuesFunction(
                    ref paramStorage, controllerSelection);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                "{0}\n{1}", "Error while calling function in calculation Dll.", ex.Message);
                return puckNumber;
            }

            // free library
            try
            {
                // A FreeLibrary failure is reported as an error even though the calculation
                // already ran. The caller checks only errorMessage, so it discards the computed
                // values.
                NativeMethods.FreeLibrary(pDll);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                    "{0}\n{1}", "Error while calling FreeLibrary for calculation Dll.", ex.Message);
                return puckNumber;
            }

            return puckNumber;
        }

        // Get output parameter values
        // Precondition is: 
        // - device is initialized
        // - calculationFunctionPointer is valid, i.e. function is successfully loaded
        // - paramStorage contains valid result of calculation function
        private static void EvaluateDataStructureControllerSettingsExtern(
            IDevice device,
            int parameterOffset,
            InitializationFlags initializationFlags,
            ref CalculationStructureI500 paramStorage,
            IDictionary<ParameterId, IResult<object, IParameterValue>> outputParameterValueList)
        {
            // Runs the output readers under the same flags and in the same order as the input
            // steps, reading results from the calculated structure. It uses the IParameterManager
            // service rather than the injected IIndexParameterManager. The speed, SLVC and
            // fix-boost readers take that manager before parameterOffset, unlike the others.
            IParameterManager pParameterManager = SystemManager.GetService<IParameterManager>();
            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.CurrentController))
            {
                // current controller
                GetOutputParameterValuesCurrentController(
                        device, parameterOffset, pParameterManager, ref paramStorage, outputParameterValueList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FieldController))
            {
                // field controller
                GetOutputParameterValuesFieldController(
                        device, parameterOffset, pParameterManager, ref paramStorage, outputParameterValueList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FieldWeakController))
            {
                // field weakening controller
                GetOutputParameterValuesFieldWeakController(
                        device, parameterOffset, pParameterManager, ref paramStorage, outputParameterValueList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.ImaxController))
            {
                // Imax controller
                GetOutputParameterValuesImaxController(
                        device, parameterOffset, pParameterManager, ref paramStorage, outputParameterValueList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FlyRestartController))
            {
                // Flying restart controller
                GetOutputParameterValuesFlyRestartController(
                        device, parameterOffset, pParameterManager, ref paramStorage, outputParameterValueList);
            }

            if (0 != ((uint)initializationFlags & (uint)InitializationFlags.SpeedController))
            {
                // speed controller
                GetOutputParameterValuesSpeedController(
                        device, pParameterManager, parameterOffset, ref paramStorage, outputParameterValueList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.SLVCController))
            {
                // Slvc controller
                GetOutputParameterValuesSlvcController(
                        device, pParameterManager, parameterOffset, ref paramStorage, outputParameterValueList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FixBoostSettings))
            {
                // Fix boost controller
                GetOutputParameterValuesFixBoost(
                        device, pParameterManager, parameterOffset, ref paramStorage, outputParameterValueList);
            }
        }




        /// <summary>
        /// Mirrors the step order of InitializeControllerSettings, with protection and VFC first,
        /// then the controller chain. Each step's list goes through
        /// ReduceIndexIdListByUsingOutputsOfPreviousSteps with the outputs of the earlier selected
        /// steps, so that inputs produced by an earlier step are not requested. Example: with
        /// CurrentController and FieldController set, the field list is reduced by index 10562
        /// subindices 1 and 2.
        /// </summary>
        public IResult<IDictionary<ParameterId, IParameter>> GetInputParametersControllerSettingsInitialization(
        IDevice device,
        int parameterOffset,
        InitializationFlags initializationFlags)
        {
            var inputParameterList = new Dictionary<ParameterId, IParameter>();

            List<IList<IndexId>> inputIndexIdListsStepwise = new List<IList<IndexId>>();
            List<IndexId> alreadyPresentIndexIdList = new List<IndexId>();


            // in case of Slvc the protection settings must be initialized before the SLVC settings
            if (0 != ((uint)initializationFlags & (uint)InitializationFlags.ProtectionSettings))
            {
                var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListProtectionSettings, parameterOffset);
                inputIndexIdList = ReduceIndexIdListByUsingOutputsOfPreviousSteps(inputIndexIdList, alreadyPresentIndexIdList);
                inputIndexIdListsStepwise.Add(inputIndexIdList);
                alreadyPresentIndexIdList.AddRange(GetIndexIdListWithOffset(OutputIndexIdListProtectionSettings, parameterOffset));
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.SLVCSettings))
            {
                var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListVfcSettings, parameterOffset);
                inputIndexIdList = ReduceIndexIdListByUsingOutputsOfPreviousSteps(inputIndexIdList, alreadyPresentIndexIdList);
                inputIndexIdListsStepwise.Add(inputIndexIdList);
                alreadyPresentIndexIdList.AddRange(GetIndexIdListWithOffset(OutputIndexIdListVfcSettings, parameterOffset));
            }



            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.CurrentController))
            {
                // current controller
                var inputIndexIdList = GetCurrentControllerInputIndexIdListFilteredByInitializationFlags(device, initializationFlags);
                // The current-controller list depends on the device, because Ld and Lq are added
                // when present and the main inductance is dropped under cascade control. It is
                // built from base indices, so the offset is applied here, before the reduction, as
                // for the other steps.
                inputIndexIdList = GetIndexIdListWithOffset(inputIndexIdList, parameterOffset);
                inputIndexIdList = ReduceIndexIdListByUsingOutputsOfPreviousSteps(inputIndexIdList, alreadyPresentIndexIdList);
                inputIndexIdListsStepwise.Add(inputIndexIdList);
                alreadyPresentIndexIdList.AddRange(GetIndexIdListWithOffset(OutputIndexIdListCurrentController(device), parameterOffset));
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FieldController))
            {
                // field controller
                var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListFieldController, parameterOffset);
                inputIndexIdList = ReduceIndexIdListByUsingOutputsOfPreviousSteps(inputIndexIdList, alreadyPresentIndexIdList);
                inputIndexIdListsStepwise.Add(inputIndexIdList);
                alreadyPresentIndexIdList.AddRange(GetIndexIdListWithOffset(OutputIndexIdListFieldController, parameterOffset));
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FieldWeakController))
            {
                // field weakening controller
                var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListFieldWeakController, parameterOffset);
                inputIndexIdList = ReduceIndexIdListByUsingOutputsOfPreviousSteps(inputIndexIdList, alreadyPresentIndexIdList);
                inputIndexIdListsStepwise.Add(inputIndexIdList);
                alreadyPresentIndexIdList.AddRange(GetIndexIdListWithOffset(OutputIndexIdListFieldWeakController, parameterOffset));
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.ImaxController))
            {
                // Imax controller
                var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListImaxController, parameterOffset);
                inputIndexIdList = ReduceIndexIdListByUsingOutputsOfPreviousSteps(inputIndexIdList, alreadyPresentIndexIdList);
                inputIndexIdListsStepwise.Add(inputIndexIdList);
                alreadyPresentIndexIdList.AddRange(GetIndexIdListWithOffset(OutputIndexIdListImaxController, parameterOffset));
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FlyRestartController))
            {
                // flying restart controller
                var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListFlyRestartController, parameterOffset);
                inputIndexIdList = ReduceIndexIdListByUsingOutputsOfPreviousSteps(inputIndexIdList, alreadyPresentIndexIdList);
                inputIndexIdListsStepwise.Add(inputIndexIdList);
                alreadyPresentIndexIdList.AddRange(GetIndexIdListWithOffset(OutputIndexIdListFlyRestartController, parameterOffset));
            }


            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.SpeedController))
            {
                // speed controller
                var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListSpeedController, parameterOffset);
                inputIndexIdList = ReduceIndexIdListByUsingOutputsOfPreviousSteps(inputIndexIdList, alreadyPresentIndexIdList);
                inputIndexIdListsStepwise.Add(inputIndexIdList);
                alreadyPresentIndexIdList.AddRange(GetIndexIdListWithOffset(OutputIndexIdListSpeedController, parameterOffset));
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.SLVCController))
            {
                // Slvc controller
                // Output parameters of speed controller are not restored but will be overwritten.
                var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListSlvcController, parameterOffset);
                inputIndexIdList = ReduceIndexIdListByUsingOutputsOfPreviousSteps(inputIndexIdList, alreadyPresentIndexIdList);
                inputIndexIdListsStepwise.Add(inputIndexIdList);
                alreadyPresentIndexIdList.AddRange(GetIndexIdListWithOffset(OutputIndexIdListSpeedController, parameterOffset));
            }


            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FixBoostSettings))
            {
                // Fix boost controller
                var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListFixBoost, parameterOffset);
                inputIndexIdList = ReduceIndexIdListByUsingOutputsOfPreviousSteps(inputIndexIdList, alreadyPresentIndexIdList);
                inputIndexIdListsStepwise.Add(inputIndexIdList);
                alreadyPresentIndexIdList.AddRange(GetIndexIdListWithOffset(OutputIndexIdListFixBoost, parameterOffset));
            }

            int errors = 0;
            // Every step writes into the single inputParameterList, and the failure counts of all
            // steps are summed into one "N errors" text.
            foreach (var indexIdList in inputIndexIdListsStepwise)
            {
                errors += GetParameterFromIndexIdList(
                    device,
                    ParameterManager,
                    indexIdList,
                    inputParameterList);
            }

            if (errors != 0)
            {
                return new Result<IDictionary<ParameterId, IParameter>>(
                    inputParameterList,
                    errors.ToString(CultureInfo.InvariantCulture) +
                    " errors");
            }
            else
            {
                return new Result<IDictionary<ParameterId, IParameter>>(inputParameterList, null);
            }
        }


        /// <summary>
        /// Starts from a copy, so the static current-controller list itself is never changed. Ld
        /// and Lq at index 11267 subindices 5 and 6 are appended as base indices when the device
        /// defines them. Example: under cascade control, a device with Ld but without Lq yields
        /// three of the four base entries plus Ld.
        /// </summary>
        private static IList<IndexId> GetCurrentControllerInputIndexIdListFilteredByInitializationFlags(
            IDevice device,
            InitializationFlags initializationFlags)
        {
            List<IndexId> inputIndexIdList = new List<IndexId>(InputIndexIdListCurrentController);
            
            IIndexParameterManager pParameterManager = SystemManager.GetService<IIndexParameterManager>();

            IndexId id = new IndexId(11267, 5);
            IIndexParameter pLd = pParameterManager?.GetIndexParameter(device, id.Index, id.SubIndex);
            if (null != pLd)
            {
                inputIndexIdList.Add(new IndexId(11267, 5));
            }

            id = new IndexId(11267, 6);
            IIndexParameter pLq;
            if (null != pParameterManager)
            {
                pLq = pParameterManager.GetIndexParameter(device, id.Index, id.SubIndex);
            }
            else
            {
                pLq = null;
            }
            if (null != pLq)
            {
                inputIndexIdList.Add(new IndexId(11267, 6));
            }

            List<IndexId> finalInputIndexIdList = new List<IndexId>();
            foreach (var indexId in inputIndexIdList)
            {
                // The comparison uses the unshifted index 11266. This holds only because the
                // caller applies parameterOffset after this method returns; any caller passing
                // already-offset lists would need the offset here too.
                if ((0 != ((uint) initializationFlags & (uint) InitializationFlags.CascadeControl)) &&
                    (11266 ==  indexId.Index && 2 == indexId.SubIndex))
                {
                    // Hauptinduktivität is not needed in cascade control
                    continue;
                }
                finalInputIndexIdList.Add(indexId);
            }

            return finalInputIndexIdList;
        }

        // Initializes controller settings
        // Selected controllers are selected via initializationFlags
        // outputParameterValueList is non-empty in case of no error
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> InitializeControllerSettings(
            IDevice device,
            int parameterOffset,
            InitializationFlags initializationFlags,
            IList<IParameterValue> inputParameterValueList,
            IMotorDescription motorDescription)
        {
            // Every error return carries this dictionary, which stays empty. Successful values
            // collect separately in resultParameterValueList, so a failure after protection or VFC
            // values were computed still yields an empty result.
            var outputParameterValueList = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            if (device == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Device not specified.");
            }

            if (inputParameterValueList == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Input parameter value list is not specified");
            }

            // in case of Slvc the protection settings must be initialized before the SLVC settings
            List<IndexId> outputIndexIdListOfPreviousSteps = new List<IndexId>();
            // Protection and VFC outputs go into outputIndexIdListOfPreviousSteps first, before
            // GetDataStructureControllerSettingsExtern adds its own. For example, fix boost may
            // then lack index 11009 subindex 1 in the upload when SLVCSettings is also selected.
            var resultParameterValueList = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.ProtectionSettings))
            {
                // Protection Settings
                var inputValueProtectionSettings = SetInputValuesProtectionSettings(inputParameterValueList, parameterOffset);
                if (inputValueProtectionSettings.HasError)
                {
                    return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(
                            outputParameterValueList, inputValueProtectionSettings.ErrorObject);
                }
                // Protection and VFC values are computed in C# and added straight to the result
                // dictionary. The native function sees their flags but is not asked for these
                // parameters.
                InitializeProtectionSettings(device, parameterOffset,
                        inputValueProtectionSettings.ResultObject,
                        resultParameterValueList);
                outputIndexIdListOfPreviousSteps.AddRange(
                        GetIndexIdListWithOffset(OutputIndexIdListProtectionSettings, parameterOffset));
            }



            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.SLVCSettings))
            {
                // VFC Settings
                var inputValueVfcSettings = SetInputValuesVfcSettings(inputParameterValueList, parameterOffset);
                if (inputValueVfcSettings.HasError)
                {
                    return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(
                            outputParameterValueList, inputValueVfcSettings.ErrorObject);
                }
                InitializeVfcSettings(device, parameterOffset,
                        inputValueVfcSettings.ResultObject,
                        resultParameterValueList);
                outputIndexIdListOfPreviousSteps.AddRange(
                        GetIndexIdListWithOffset(OutputIndexIdListVfcSettings, parameterOffset));
            }



            string errorMessage;
            CalculationStructureI500 paramStorage = 
                GetDataStructureControllerSettingsExtern(device,
                    inputParameterValueList, parameterOffset, initializationFlags, out errorMessage,
                    outputIndexIdListOfPreviousSteps);

            // IsNullOrEmpty treats an empty message as success, so only a non-empty text aborts
            // here, although the step chain itself continues only on null.
            if (!string.IsNullOrEmpty(errorMessage))
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, errorMessage);
            }

            // With debug tracing enabled, the structure is exported before and after the native
            // call to files in DebugOutputDirectory. The output file is written even when the call
            // reported an error, which makes it possible to inspect a failed calculation.
            var trace = SystemManager.GetTracing(typeof(MotorCommissioningi500));
            if (trace != null && trace.IsDebugEnabled)
            {
                Export(paramStorage, "InitializeControllerSettingsInput.xml");
            }

            // The returned byte is discarded, and errorMessage is reused for the native call's
            // message, so a failure is detected only by that text.
            InitializeControllerSettingsExtern(ref paramStorage, initializationFlags, out errorMessage);

            if (trace != null && trace.IsDebugEnabled)
            {
                Export(paramStorage, "InitializeControllerSettingsOutput.xml");
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, errorMessage);
            }

            // Controller outputs are added to the dictionary that already holds the protection and
            // VFC values. That dictionary is returned as the successful result.
            EvaluateDataStructureControllerSettingsExtern(device, parameterOffset, initializationFlags,
                    ref paramStorage, resultParameterValueList);

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(resultParameterValueList, null);
        }

        // Get output parameters 
        // Returns parameter list of all output parameters which can be set by InitializeControllerSettings 
        // called with the same parameters, independent of the actual contents of the device's local parameter buffer.
        // Returns empty list in case of error
        public IResult<IDictionary<ParameterId, IParameter>> GetOutputParametersControllerSettingsInitialization(
            IDevice device,
            int parameterOffset,
            InitializationFlags initializationFlags)
        {
            // Nothing is reduced here: each selected step contributes its whole output list,
            // shifted by parameterOffset, with protection and VFC outputs first. Only parameter
            // definitions are resolved, and no values are read.
            var outputParameterList = new Dictionary<ParameterId, IParameter>();

            List<IList<IndexId>> outputIndexIdListsStepwise = new List<IList<IndexId>>();

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.ProtectionSettings))
            {
                var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListProtectionSettings, parameterOffset);
                outputIndexIdListsStepwise.Add(outputIndexIdList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.SLVCSettings))
            {
                var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListVfcSettings, parameterOffset);
                outputIndexIdListsStepwise.Add(outputIndexIdList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.CurrentController))
            {
                // current controller
                var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListCurrentController(device), parameterOffset);
                outputIndexIdListsStepwise.Add(outputIndexIdList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FieldController))
            {
                // field controller
                var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListFieldController, parameterOffset);
                outputIndexIdListsStepwise.Add(outputIndexIdList);
            }

            if (0 != ((uint) initializationFlags & (uint)InitializationFlags.FieldWeakController))
            {
                // field weakening controller
                var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListFieldWeakController, parameterOffset);
                outputIndexIdListsStepwise.Add(outputIndexIdList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.ImaxController))
            {
                // Imax controller
                var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListImaxController, parameterOffset);
                outputIndexIdListsStepwise.Add(outputIndexIdList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FlyRestartController))
            {
                // Fly Restart controller
                var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListFlyRestartController, parameterOffset);
                outputIndexIdListsStepwise.Add(outputIndexIdList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.SpeedController))
            {
                // speed controller
                var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListSpeedController, parameterOffset);
                outputIndexIdListsStepwise.Add(outputIndexIdList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.SLVCController))
            {
                // Slvc controller
                var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListSlvcController, parameterOffset);
                outputIndexIdListsStepwise.Add(outputIndexIdList);
            }

            if (0 != ((uint) initializationFlags & (uint) InitializationFlags.FixBoostSettings))
            {
                // Fix boost controller
                var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListFixBoost, parameterOffset);
                outputIndexIdListsStepwise.Add(outputIndexIdList);
            }



            int errors = 0;
            foreach (var indexIdList in outputIndexIdListsStepwise)
            {
                errors += GetParameterFromIndexIdList(
                    device,
                    ParameterManager,
                    indexIdList,
                    outputParameterList);
            }

            // Parameters found by the successful lookups are returned even when the count is
            // non-zero, so callers receive a partial list along with the "N errors" text.
            if (errors != 0)
            {
                return new Result<IDictionary<ParameterId, IParameter>>(
                    outputParameterList,
                    errors.ToString(CultureInfo.InvariantCulture) +
                    " errors");
            }
            else
            {
                return new Result<IDictionary<ParameterId, IParameter>>(outputParameterList, null);
            }
        }
        #endregion Wizard

        #region Motor parameter estimation

        /// <summary>
        /// Assembles a data structure which is used by the estimation calcultation function.
        /// Data elements are initialized with values of input parameters.
        /// </summary>
        /// <param name="inputParameterValueList"></param>
        /// <param name="parameterOffset"></param>
        /// <param name="errorMessage">Error message</param>
        /// <returns>Data structure</returns>
        private static CalculationStructureI500 
            GetDataStructureMotorParameterEstimation(
                IEnumerable<IParameterValue> inputParameterValueList,
                int parameterOffset,
                out string errorMessage)
        {
            CalculationStructureI500 paramStorage;
            paramStorage = new CalculationStructureI500();

            // Fills only the estimation inputs into a fresh structure. The message is null on
            // success and is the caller's only signal of failure.
            errorMessage = SetInputValuesMotorParameterEstimation(inputParameterValueList, parameterOffset, ref paramStorage);

            return paramStorage;
        }



        // ------------------
        // Precondition is: device is initialized and inputParameterValueList contains all unscaled input values
        // Returns error message in case of error or empty string
        private static string 
            SetInputValuesMotorParameterEstimation(
                IEnumerable<IParameterValue> inputParameterValueList, 
                int parameterOffset,
                ref CalculationStructureI500 pParamStorage)
        {
            // Counts down from the size of InputIndexIdListMotorParameterEstimation, seven, by
            // scanning the whole upload instead of looking up each index. Each matching entry
            // decrements the counter once, so a repeated entry decrements it again and the final
            // check compares totals only.
            int nInputValues = InputIndexIdListMotorParameterEstimation.Count;

            try
            {
                foreach (IParameterValue pv in inputParameterValueList)
                {
                    // Entries without a Parameter, or whose Id is not an IndexId, are skipped
                    // without counting. Indices are compared against the base value plus
                    // parameterOffset, so the upload must use the caller's offset.
                    if (null != pv.Parameter)
                    {
                        IndexId id = pv.Parameter.Id as IndexId;
                        if (null != id)
                        {
                            if ((11265 + parameterOffset) == id.Index && 4 == id.SubIndex)  // Nenndrehzahl
                            {
                                pParamStorage.u16Motornenndrehzahl = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                                nInputValues--;
                            }
                            if ((11265 + parameterOffset) == id.Index && 6 == id.SubIndex)  // Nennleistung
                            {
                                pParamStorage.u16Motornennleistung = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                                nInputValues--;
                            }
                            if ((11265 + parameterOffset) == id.Index && 7 == id.SubIndex)  // Motornennspannung
                            {
                                pParamStorage.u16Motornennspannung = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                                nInputValues--;
                            }
                            if ((11265 + parameterOffset) == id.Index && 5 == id.SubIndex)  // Motornennfrequenz
                            {
                                pParamStorage.u16Motornennfrequenz = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                                nInputValues--;
                            }
                            if ((24693 + parameterOffset) == id.Index && 0 == id.SubIndex)  // Mainboard Nennstrom
                            {
                                pParamStorage.u32InennMot = Convert.ToUInt32(pv.DeviceValue, CultureInfo.InvariantCulture);
                                nInputValues--;
                            }
                            if ((11265 + parameterOffset) == id.Index && 8 == id.SubIndex)  // Cosinus phi
                            {
                                pParamStorage.u16MotornennCosphi = Convert.ToUInt16(pv.DeviceValue, CultureInfo.InvariantCulture);
                                nInputValues--;
                            }
                            // Control mode
                            if ((11264 + parameterOffset) == id.Index && 0 == id.SubIndex)
                            {
                                // The control mode is passed to the estimation as the byte
                                // u8AuswahlRegelung. A value above 255 throws, and the catch
                                // returns the estimation error message.
                                pParamStorage.u8AuswahlRegelung = Convert.ToByte(pv.DeviceValue, CultureInfo.InvariantCulture);
                                nInputValues--;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return "Error while setting input data for motor parameter estimation: " + ex.Message;
            }

            if (nInputValues != 0)
            {
                return "Incomplete input data for motor parameter estimation";
            }

            return null;
        }



        // Call estimation function and return its result
        private static byte 
            CallEstimation(
                 ref CalculationStructureI500 paramStorage, 
                 out string errorMessage)
        {
            // Follows the same load, lookup, call and free sequence as
            // InitializeControllerSettingsExtern, with the same library file. It binds the export
            // EstimateMotorParameters instead, whose delegate takes only the structure and no
            // selection flags.
            byte puckNumber = 1;
            errorMessage = null;

            // compose path to call Dll
            string currentExecutionDirectory = Path.GetDirectoryName(Assembly.GetEntryAssembly().Location);
            if (currentExecutionDirectory == null)
            {
                errorMessage = "Error while determining directory for calculation Dll.";
                return puckNumber;
            }

            string dllPath = Path.Combine(currentExecutionDirectory, calculationsDllFileName);

            if (!File.Exists(dllPath))
            {
                errorMessage = string.Format(CultureSettings.Language, "Calculation DLL not found: {0}", dllPath);
                return puckNumber;
            }

            // load Dll
            IntPtr pDll;
            try
            {
                pDll = NativeMethods.LoadLibrary(dllPath);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                        "{0}\n{1}\n\n{2}", "Error while loading calculation Dll:", ex.Message, dllPath);
                return puckNumber;
            }
            if (pDll.ToInt64().Equals(0))
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings, "{0}\n{1}", "pDll is 0.", dllPath);
                return puckNumber;
            }


            // get function pointer
            IntPtr pFunction;
            try
            {
                pFunction = NativeMethods.GetProcAddress(pDll, "EstimateMotorParameters");
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                    "{0}\n{1}\n\n{2}", "Error while getting function pointer in calculation Dll:", ex.Message, dllPath);
                return puckNumber;
            }
            if (pFunction.ToInt64().Equals(0))
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                    "{0}\n{1}", "pFunction is 0.", dllPath);
                return puckNumber;
            }


            // call function
            Delegate estimateMotorParametersDelegate;
            try
            {
                estimateMotorParametersDelegate = Marshal.GetDelegateForFunctionPointer(
                    pFunction, typeof(EstimateMotorParametersFunction));
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                    "{0}\n{1}\npDll={2}\npFunction={3}",
                    "Error while getting delegate for function pointer in calculation Dll.",
                    ex.Message, pDll, pFunction);
                return puckNumber;
            }

            EstimateMotorParametersFunction estimateMotorParametersFunction =
                estimateMotorParametersDelegate as EstimateMotorParametersFunction;

            if (estimateMotorParametersFunction == null)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                    "{0}\n{1}\npDll={2}\npFunction={3}",
                    "Error while casting delegate for function in calculation Dll.",
                    "Casting delegate function pointer failed.", pDll, pFunction);
                return puckNumber;
            }

            try
            {
                // The native function writes the estimation results into paramStorage in place.
                // Its return byte is handed back, and EstimateMotorParameters ignores it.
                puckNumber = estimateMotorParametersFunction(ref paramStorage);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                "{0}\n{1}", "Error while calling function in calculation Dll.", ex.Message);
                return puckNumber;
            }

            // free library
            try
            {
                NativeMethods.FreeLibrary(pDll);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(CultureSettings.RegionalSettings,
                    "{0}\n{1}", "Error while calling FreeLibrary for calculation Dll.", ex.Message);
                return puckNumber;
            }

            return puckNumber;
        }

        // Get output parameter values
        // Precondition is: 
        // - device is initialized
        // - calculationFunctionPointer is valid, i.e. function is successfully loaded
        // - paramStorage contains valid result of calculation function
        private static void GetOutputParameterEstimation(
                IDevice device,
                int parameterOffset,
                IParameterManager parameterManager,
                ref CalculationStructureI500 paramStorage,
                IDictionary<ParameterId, IResult<object, IParameterValue>> result)
        {
            // part 122: Parameterbalkenansicht Motorparameterberechnung

            // Motornennmoment
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                24694,
                0,
                paramStorage.u32MnennMot,
                result);

            // Bezugsspannung
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11009,
                1,
                paramStorage.u16Bezugsspannung,
                result);

            // Bezugsfrequenz
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11009,
                2,
                paramStorage.u16Bezugsfrequenz,
                result);

            // Staenderwiderstand
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11265,
                2,
                paramStorage.u32Staenderwiderstand,
                result);

            // Streuinduktivitaet
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11265,
                3,
                paramStorage.u32Streuinduktivitaet,
                result);

            // Rotorwiderstand
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11266,
                1,
                paramStorage.u32Rotorwiderstand,
                result);

            // Hauptinduktivitaet
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11266,
                2,
                paramStorage.u32Hauptinduktivitaet,
                result);

            // Magnetisierungsstrom
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11266,
                3,
                paramStorage.u16Magnetisierungsstrom,
                result);

            // EMK-Konstante
            AddDeviceValueToResultList(
                device,
                parameterOffset,
                parameterManager,
                11267,
                1,
                paramStorage.u32EmkKonstante,
                result);

        }

        /// <summary>
        /// Wraps GetOutputParameterEstimation with a new dictionary and the IParameterManager
        /// service. The nine entries written match OutputIndexIdListMotorParameterEstimation one
        /// for one; e.g. u32Staenderwiderstand goes to index 11265 subindex 2, and
        /// u16Bezugsspannung goes to index 11009 subindex 1.
        /// </summary>
        private static 
            Dictionary<ParameterId, IResult<object, IParameterValue>> 
            EvaluateDataStructureMotorParameterEstimation(
                IDevice device,
                int parameterOffset,
                ref CalculationStructureI500 paramStorage)
        {
            // part 11: Motorparameterschätzung
            IParameterManager pParameterManager = SystemManager.GetService<IParameterManager>();
            Dictionary<ParameterId, IResult<object, IParameterValue>> outputParameterValueList = 
                new Dictionary<ParameterId, IResult<object, IParameterValue>>();
            GetOutputParameterEstimation(device, parameterOffset, pParameterManager, ref paramStorage, outputParameterValueList);
            return outputParameterValueList;
        }

        // get input parameters for motor parameter estimation
        public IResult<IDictionary<ParameterId, IParameter>> GetInputParametersMotorParameterEstimation(
            IDevice device, 
            int parameterOffset)
        {
            var inputParameterList = new Dictionary<ParameterId, IParameter>();

            var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListMotorParameterEstimation, parameterOffset);

            // Requests the seven estimation inputs at the offset, including the control mode at
            // index 11264, which the estimation receives as u8AuswahlRegelung.
            int errors = GetParameterFromIndexIdList(
                device,
                ParameterManager,
                inputIndexIdList,
                inputParameterList);

            if (errors != 0)
            {
                return new Result<IDictionary<ParameterId, IParameter>>(
                    inputParameterList,
                    errors.ToString(CultureInfo.InvariantCulture) + " errors");
            }
            else
            {
                return new Result<IDictionary<ParameterId, IParameter>>(inputParameterList, null);
            }
        }

        // Estimates motor parameters
        // outputParameterValueList is set in case of no error
        // The function returns a list of output parameters and their values which have potentially changed
        // To determine which parameters to transmit to the device, the contents of the inputParameterValueList
        // must be compared to outputParameterValueList.
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>>
            EstimateMotorParameters(
                IDevice device,
                int parameterOffset,
                IList<IParameterValue> inputParameterValueList,
                IMotorDescription motorDescription)
        {
            var outputParameterValueList = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            if (device == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Device not specified.");
            }

            if (inputParameterValueList == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Input parameter value list is not specified");
            }

            string errorMessage;
            // The structure comes back even on error. The message decides whether the native call
            // happens, and on failure the empty dictionary is returned with the message.
            CalculationStructureI500 paramStorage = GetDataStructureMotorParameterEstimation(inputParameterValueList, parameterOffset, out errorMessage);

            if (!string.IsNullOrEmpty(errorMessage))
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, errorMessage);
            }

            var trace = SystemManager.GetTracing(typeof(MotorCommissioningi500));
            if (trace != null && trace.IsDebugEnabled)
            {
                Export(paramStorage, "EstimateMotorParametersInput.xml");
            }

            // As with the controller settings, only errorMessage decides success. The debug export
            // of the output structure happens before that check, so it also captures the state
            // after a failed call.
            CallEstimation(ref paramStorage, out errorMessage);

            if (trace != null && trace.IsDebugEnabled)
            {
                Export(paramStorage, "EstimateMotorParametersOutput.xml");
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, errorMessage);
            }


            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(
                    EvaluateDataStructureMotorParameterEstimation(device, parameterOffset, ref paramStorage), null);
        }


        // Returns parameter list of all output parameters after calling EstimateMotorParameters
        // Returns empty list in case of error
        public IResult<IDictionary<ParameterId, IParameter>> GetOutputParametersMotorParameterEstimation(
            IDevice device,
            int parameterOffset)
        {
            var outputParameterList = new Dictionary<ParameterId, IParameter>();

            var outputIndexIdList = GetIndexIdListWithOffset(OutputIndexIdListMotorParameterEstimation, parameterOffset);
            // Resolves the nine estimation output indices at the offset. Found parameters are
            // returned even when some lookups fail, together with an "N errors" text.
            int errors = GetParameterFromIndexIdList(device, ParameterManager, outputIndexIdList, outputParameterList);

            if (errors > 0)
            {
                return new Result<IDictionary<ParameterId, IParameter>>(
                    outputParameterList,
                    errors.ToString(CultureInfo.InvariantCulture) + " errors");
            }
            else
            {
                return new Result<IDictionary<ParameterId, IParameter>>(outputParameterList, null);
            }
        }
        #endregion

        #region Monitoring settings


        // Precondition is: device is initialized and inputParameterValueList contains all unscaled input values
        // Returns error message in case of error or empty string
        private static IResult<Dictionary<IndexId, IParameterValue>>
            SetInputValuesMonitoringSettings(
                        IEnumerable<IParameterValue> inputParameterValueList,
                        int parameterOffset)
        {
            // Collects four inputs by scanning the upload and stores them under base indices, with
            // the offset subtracted, so that InitializeMonitoringSettingsIntern can look them up
            // without knowing the offset. Dictionary.Add throws on a second entry for the same
            // index, and the catch turns that into an error result. Fewer than four matches give
            // the incomplete-data message.
            int nMissingInputValues = InputIndexIdListMonitoringSettings.Count;
            var inputValues = new Dictionary<IndexId, IParameterValue>();
            try
            {
                foreach (IParameterValue pv in inputParameterValueList)
                {
                    if (null != pv.Parameter)
                    {
                        IndexId id = pv.Parameter.Id as IndexId;
                        if (null != id)
                        {
                            if ((11272 + parameterOffset) == id.Index && 0 == id.SubIndex)  // Autoparameterization // Cw272
                            {
                                inputValues.Add(new IndexId(id.Index - parameterOffset, id.SubIndex), pv);
                                nMissingInputValues--;
                            }
                            if ((11265 + parameterOffset) == id.Index && 4 == id.SubIndex)  // Cw065/4
                            {
                                inputValues.Add(new IndexId(id.Index - parameterOffset, id.SubIndex), pv);
                                nMissingInputValues--;
                            }
                            if ((24691 + parameterOffset) == id.Index && 0 == id.SubIndex)  // Cw691
                            {
                                inputValues.Add(new IndexId(id.Index - parameterOffset, id.SubIndex), pv);
                                nMissingInputValues--;
                            }
                            if ((24693 + parameterOffset) == id.Index && 0 == id.SubIndex)  // Cw693
                            {
                                inputValues.Add(new IndexId(id.Index - parameterOffset, id.SubIndex), pv);
                                nMissingInputValues--;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return new Result<Dictionary<IndexId, IParameterValue>>(inputValues,
                                "Error while getting input data for strategy own calculation: " + ex.Message);
            }

            if (nMissingInputValues != 0)
            {
                return new Result<Dictionary<IndexId, IParameterValue>>(inputValues,
                                "Incomplete input data for strategy own calculation");
            }

            return new Result<Dictionary<IndexId, IParameterValue>>(inputValues, null);
        }


        /// <summary>
        /// Determines the monitoring settings.
        /// If autoparameterization is set, nmax and Imax are taken from the motor description.
        /// Otherwise:
        ///  nmax = Cw065/4 * 2, limited to 8000 rpm
        ///  amax = 4 * (Cw691 / 6073 factor) * Cw693
        /// The torque limits are set to fixed values.
        /// </summary>
        /// <param name="device"></param>
        /// <param name="parameterOffset"></param>
        /// <param name="parameterManager"></param>
        /// <param name="inputParameterValueList"></param>
        /// <param name="motorDescription"></param>
        /// <returns></returns>
        private static 
            IDictionary<ParameterId, 
            IResult<object, IParameterValue>> 
            InitializeMonitoringSettingsIntern(
                IDevice device,
                int parameterOffset,
                IIndexParameterManager parameterManager,
                Dictionary<IndexId, IParameterValue> inputParameterValueList,
                IMotorDescription motorDescription)
        {
            var result = new Dictionary<ParameterId, IResult<object, IParameterValue>>();
          
            // part 25: Parameterbalkenansicht Überwachung
            IndexId id = new IndexId(11272, 0); // Autoparameterization // Cw272
            // Everything except the torque limits depends on the Cw272 entry.
            // InitializeMonitoringSettings calls this only after all four inputs were found, so
            // from that caller the branch is always entered.
            if (inputParameterValueList.TryGetValue(id, out IParameterValue pv))
            {
                // nMaxSet and aMaxSet record whether the description supplied nmax and Imax. Each
                // limit falls back to its own calculation independently, so a description with
                // nmax but no Imax still gets a computed amax.
                bool nMaxSet = false;
                bool aMaxSet = false;
                // Autoparameterization was done, autoparametrization = 1, use new values from motor description file
                if (pv.GetFormattedDeviceValueText(NumberFormat.Decimal).Equals("1") &&
                    motorDescription != null &&
                    motorDescription.LxdMotor != null &&
                    motorDescription.LxdMotor.MotorIdentity != null &&
                    motorDescription.LxdMotor.MotorDataSet != null)
                {
                    // Part 9: Allgemeine Daten
                    LXDMDSPartition pPartitionAllgemeineDaten = motorDescription.LxdMotor.MotorDataSet.GetPartition("Allgemeine Daten");
                    // Reached only when the Cw272 value formats to exactly "1" in decimal and the
                    // description has an identity and a data set. Any other value, such as 0,
                    // leaves both flags false, and so does a missing Allgemeine Daten partition.
                    if (pPartitionAllgemeineDaten != null)
                    {
                        // Item nmax
                        LXDMotorDataItem pItem = pPartitionAllgemeineDaten.GetItem("nmax");
                        if (pItem != null)
                        {
                            AddValueStringToResultList(device, parameterOffset, parameterManager, 11588, 1, pItem.Value, 1.0, result);
                            nMaxSet = true;
                        }
                        // Item Imax
                        pItem = pPartitionAllgemeineDaten.GetItem("Imax");
                        if (pItem != null)
                        {
                            AddValueStringToResultList(device, parameterOffset, parameterManager, 11590, 1, pItem.Value, 1.0, result);
                            aMaxSet = true;
                        }
                    }
                }

                // ncnfigured nominal speed is valid, autoparameterization = 0 or value from motor description file not available
                if (!nMaxSet)
                {
                    // calculation of new nmax
                    // nmax = Cw065/4 * 2
                    // limited to 8000 rpm
                    id = new IndexId(11265, 4); // u16Motornenndrehzahl /// Motornenndrehzahl Cw065/4
                    // nmax is twice the rated speed, capped at 8000. For example, 1450 gives 2900,
                    // and 5000 gives 8000 instead of 10000. The result goes as invariant text to
                    // index 11588 subindex 1, the same target as the description's nmax.
                    if (inputParameterValueList.TryGetValue(id, out pv) && (null != pv))
                    {
                        double nominalSpeed = Convert.ToDouble(pv.Value, CultureInfo.InvariantCulture);
                        double nMax = Math.Min(2 * nominalSpeed, 8000);
                        AddValueStringToResultList(
                            device,
                            parameterOffset,
                            parameterManager,
                            11588,
                            1,
                            nMax.ToString(CultureInfo.InvariantCulture),
                            1.0,
                            result);
                    }
                }

                // ncnfigured nominal current is valid, autoparameterization = 0 or value from motor description file not available
                if (!aMaxSet)
                {
                    // calculation of new amax
                    // amax = 4 * (Cw691 / 6073 factor) * Cw693
                    // where Cw691 is the scale factor of Cw693
                    id = new IndexId(24691, 0); // Cw691
                    IndexId ratedCurrentId = new IndexId(24693, 0); // Cw693
                    // Both Cw691 and Cw693 must be present. amax = 4 × (Cw691 ÷ Get6073Factor) ×
                    // rated current, all taken from the Value property. E.g. Cw691 = 150 with
                    // factor 100 and rated current 10 gives 4 × 1.5 × 10 = 60, while factor 1
                    // turns the same inputs into 6000.
                    if (inputParameterValueList.ContainsKey(id) && inputParameterValueList.TryGetValue(ratedCurrentId, out pv))
                    {
                        double Cw691Value = Convert.ToDouble(inputParameterValueList[id].Value, CultureInfo.InvariantCulture);

                        double currentPercentNumerator = Get6073Factor(device, parameterOffset, parameterManager);
                        double nominalCurrent = Convert.ToDouble(pv.Value, CultureInfo.InvariantCulture);

                        const double value100Plus5Percent = 4;
                        double amax = value100Plus5Percent * (Cw691Value / currentPercentNumerator) * nominalCurrent;

                        AddValueStringToResultList(
                            device,
                            parameterOffset,
                            parameterManager,
                            11590,
                            1,
                            amax.ToString(CultureInfo.InvariantCulture),
                            1.0,
                            result);
                    }
                }
            }

            // Torque limit is constant 105 % of nominal torque, so there is no need to calculate it dependent on control type.
            AddValueStringToResultList(device, parameterOffset, parameterManager,
                11600, 1, "0" /* not set */, 1.0, result);
            // Both torque limits at index 11600 are written on every call, independent of Cw272
            // and the description: subindex 1 gets "0" and subindex 2 gets "105".
            AddValueStringToResultList(device, parameterOffset, parameterManager,
                11600, 2, "105", 1.0, result);
            return result;
        }

        // Get input parameters for monitoring settings initialization
        public IResult<IDictionary<ParameterId, IParameter>> GetInputParametersMonitoringSettingsInitialization(
            IDevice device,
            int parameterOffset)
        {
            var inputParameterList = new Dictionary<ParameterId, IParameter>();

            var inputIndexIdList = GetIndexIdListWithOffset(InputIndexIdListMonitoringSettings, parameterOffset);

            // Resolves the four monitoring inputs at the offset. These are the same indices that
            // SetInputValuesMonitoringSettings later expects to find in the upload.
            int errors = GetParameterFromIndexIdList(
                device,
                ParameterManager,
                inputIndexIdList,
                inputParameterList);

            if (errors != 0)
            {
                return new Result<IDictionary<ParameterId, IParameter>>(
                    inputParameterList,
                    errors.ToString(CultureInfo.InvariantCulture) + " errors");
            }
            else
            {
                return new Result<IDictionary<ParameterId, IParameter>>(inputParameterList, null);
            }
        }

        // Initializes monitoring settings
        // outputParameterValueList is set in case of no error
        // The function returns a list of output parameters and their values which have potentially changed
        // To determine which parameters to transmit to the device, the contents of the inputParameterValueList
        // must be compared to outputParameterValueList.
        public IResult<IDictionary<ParameterId, IResult<object, IParameterValue>>> InitializeMonitoringSettings(
                IDevice device,
                int parameterOffset,
                IList<IParameterValue> inputParameterValueList,
                IMotorDescription motorDescription,
                MonitoringUserInput monitoringUserInput)
        {
            var outputParameterValueList = new Dictionary<ParameterId, IResult<object, IParameterValue>>();

            if (device == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Device not specified.");
            }

            if (inputParameterValueList == null)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(outputParameterValueList, "Input parameter value list is not specified");
            }

            var inputValuesMonitoringSettings =
                SetInputValuesMonitoringSettings(inputParameterValueList, parameterOffset);
            // Only input collection can produce an error result here. Once the four inputs are
            // present, the calculation's dictionary is returned as a success.
            if (inputValuesMonitoringSettings.HasError)
            {
                return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(
                        outputParameterValueList, inputValuesMonitoringSettings.ErrorObject);
            }

            return new Result<IDictionary<ParameterId, IResult<object, IParameterValue>>>(
                InitializeMonitoringSettingsIntern(device, parameterOffset,
                    ParameterManager,
                    inputValuesMonitoringSettings.ResultObject,
                    motorDescription),
                null);
        }
        #endregion Monitoring settings


        #region Own calculations

        public IResult<IParameterValue> CalculateSpeedFilterTime(
            IDevice device,
            IParameterValue motorInertia,
            IParameterValue ratedSpeed,
            IParameterValue ratedTorque,
            IParameterValue controlMode)
        {
            return null;
        }



        #endregion Own calculations

        // for debugging purposes

        private static void Export(
            CalculationStructureI500 calculationStructureI500,
            string fileName)
        {
            // Reflects over the non-public instance fields of the structure and sorts them by
            // name, so the XML lists the fields in a stable order. Each field becomes one Item
            // element with Name, Type and Value attributes. Values use ToString with the current
            // culture, and Save overwrites an earlier file with the same name.
            XmlDocument doc = new XmlDocument();
            XmlElement parent = doc.CreateElement("CalculationStructureI500");
            doc.AppendChild(parent);
            // Internal and private fields both count as non-public for reflection, while a public
            // field of CalculationStructureI500 would be left out of the export.
            FieldInfo[] fields = calculationStructureI500.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
            SortedDictionary<string, FieldInfo> sortedFields = new SortedDictionary<string, FieldInfo>();
            foreach (var f in fields)
            {
                sortedFields.Add(f.Name, f);
            }
            foreach (var v in sortedFields.Values)
            {
                XmlElement item = doc.CreateElement("Item");
                parent.AppendChild(item);
                XmlAttribute name = doc.CreateAttribute("Name");
                name.Value = v.Name;
                item.Attributes.Append(name);
                XmlAttribute type = doc.CreateAttribute("Type");
                type.Value = v.FieldType.Name;
                item.Attributes.Append(type);
                XmlAttribute value = doc.CreateAttribute("Value");
                value.Value = v.GetValue(calculationStructureI500).ToString();
                item.Attributes.Append(value);
            }

            doc.Save(Path.Combine(DebugOutputDirectory, fileName));
        }

        // Returns directory for debug output
        private static string DebugOutputDirectory
        {
            get
            {
                // Resolves to a Lanrovel folder under the machine-wide common application data
                // directory. The folder is created when missing, so XmlDocument.Save does not fail
                // on a missing path.
                string directory = 
                    Path.Combine(
                        Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        "Lanrovel");
                if (!Directory.Exists(directory))
                {
                    Directory.CreateDirectory(directory);
                }

                return directory;
            }
        }

        // File name of the native calculation library
        private static string calculationsDllFileName
        {
            get
            {
                // This is a bare file name; both native call paths resolve it against the entry
                // assembly's directory.
                return "Device.i500.Calculations.dll";
            }
        }

        public string CalculationsDllFileName
        {
            get
            {
                return calculationsDllFileName;
            }
        }

        /// <summary>
        /// Both delegates use the Cdecl convention and pass CalculationStructureI500 by reference,
        /// so the managed layout must match the native one for the written-back results to land in
        /// the right fields. controllerSelection carries the InitializationFlags value as an int.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate byte CalculateControllerValuesFunction(ref CalculationStructureI500 paramStorage, int controllerSelection);

        /// <summary>
        /// The estimation export takes only the structure. GetOutputParameterEstimation then reads
        /// back which fields it filled.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        private delegate byte EstimateMotorParametersFunction(ref CalculationStructureI500 paramStorage);
    }
}
