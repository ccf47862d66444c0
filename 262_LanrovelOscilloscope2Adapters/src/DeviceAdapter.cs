/*
 * Adapts one engineering-tool device, passed in as the context object, to the oscilloscope's
 * ILinkableOfflineDeviceAdapter contract by sending each request to platform services found
 * through SystemManager. Parameter reads and writes turn an index or code address into a device
 * parameter and go through the parameter manager. Writes are either sent at once or, while block
 * writing is on, queued until CommitWritingParameterValues sends them together.
 * GetSignalSourceCollection turns recordable parameters into scalable or bit-field signal sources
 * and attaches a menu tree that ConvertMenu prunes down to those sources. Device files travel over
 * the GCI manager, description files through a temporary export folder, and symbol data comes from
 * .lda archives, including one saved from a linked offline device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using ElviLia;
using ElviLia.Model;
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Device.Contracts;
using Lanrovel.Engineering.Device.Contracts.FunctionStrategies;
using Lanrovel.Engineering.Device.Contracts.Services;
using Lanrovel.Engineering.DeviceApplication.Contracts.Model;
using Lanrovel.Engineering.DeviceApplication.Contracts.Services;
using Lanrovel.Engineering.GciManager.Contracts.Model;
using Lanrovel.Engineering.GciManager.Contracts.Services;
using Lanrovel.Engineering.Oscilloscope.Contracts;
using Lanrovel.Engineering.Oscilloscope.Contracts.Adapter;
using Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Data;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Device;
using Lanrovel.Engineering.Oscilloscope.Contracts.Model.Oscillogram;
using Lanrovel.Engineering.Oscilloscope.Contracts.View;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Engineering.ParameterMenu.Contracts.Model;
using Lanrovel.Engineering.ParameterMenu.Contracts.Services;
using Lanrovel.Gui.FunctionExtensions;
using Lanrovel.Model.Device;
using Lanrovel.Model.Device.Identification;
using Lanrovel.Model.ProjectManager;
using Math = System.Math;
using CommunicationException = Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions.CommunicationException;
using FileInformation = Lanrovel.Engineering.GciManager.Contracts.Model.IGetFileSizeResult;
using ParameterCommunicationException = Lanrovel.Engineering.Oscilloscope.Contracts.Exceptions.ParameterReadException;

namespace Lanrovel.Oscilloscope2.Adapters
{
    /// <summary>
    /// The class treats ContextObject as its device. Most services are looked up through
    /// SystemManager at the point of use. Only the connection manager, the parameter menu, and the
    /// GCI and description managers are kept in fields. The constructor subscribes to connection
    /// changes, so Cleanup must run to detach that handler and release the device reference.
    /// </summary>
    internal sealed class DeviceAdapter : ILinkableOfflineDeviceAdapter
    {
        // Description manager, valid is it either created by this instance or
        // by user of this instance:
        static IDescriptionManager descriptionManager;

        /// <summary>
        /// Supplies number creation, number sets, the model factory for addresses and signal
        /// sources, the oscilloscope control and frame services. Cleanup sets it to null, so
        /// members that use it cannot work after Cleanup.
        /// </summary>
        IToolBase _toolBase;
        /// <summary>
        /// Kept so that Cleanup can remove the same handler the constructor attached.
        /// ConnectionState also asks it for the live state of the device.
        /// </summary>
        IConnectionManager _connectionManager;
        
        /// <summary>
        /// Backing field for the GciManager property. It stays null until the first file operation
        /// needs the service.
        /// </summary>
        IGciManager _myGciManager;

        /// <summary>
        /// Lazily filled cache in a static field, shared by every DeviceAdapter instance. The first
        /// access fetches the service and later instances reuse that reference. GetVersion reads
        /// through this property, whereas GetType, GetEncodedType and GetSignalSourceCollection
        /// fetch the service afresh on each call.
        /// </summary>
        public IDescriptionManager DescriptionManager
        {
            get
            {
                return descriptionManager ??
                       (descriptionManager = SystemManager.GetService<IDescriptionManager>());
            }
        }       


        /// <summary>
        /// Queue for block writing. WriteParameterValue and WriteParameterRawValue append here
        /// while IsParameterBlockWritingActive is true. CommitWritingParameterValues sends the
        /// whole list in one Write call and empties it only afterwards.
        /// </summary>
        readonly List<IParameterValue> _parameterValues = new List<IParameterValue>();
        /// <summary>
        /// Fetched once when the instance is created. GetSignalSourceCollection and ConvertMenu use
        /// it to get the device's menu tree and the parameters listed under each menu node.
        /// </summary>
        readonly IParameterMenu parameterMenu = SystemManager.GetService<IParameterMenu>();

        /// <summary>
        /// The device object is stored without a type check; the private Device property casts it
        /// to IDevice later. After the subscription below, the connection manager holds a reference
        /// to this instance until Cleanup removes the handler.
        /// </summary>
        public DeviceAdapter(IToolBase toolBase, object deviceObject)
        {
            _toolBase = toolBase;
            // Block writing starts switched off, so parameter writes go straight to the device
            // until a caller turns it on.
            IsParameterBlockWritingActive = false;

            ContextObject = deviceObject;

            _connectionManager = SystemManager.GetService<IConnectionManager>();
            _connectionManager.ConnectionStateChanged += ConnectionManagerOnConnectionStateChanged;
        }

        public object ContextObject { get; private set; }

        /// <summary>
        /// Removes the handler before dropping the connection manager reference, because the
        /// removal needs that reference. Values still queued for block writing are discarded
        /// without being written. Afterwards Device is null, so ConnectionState reports Offline
        /// without touching the released connection manager.
        /// </summary>
        public void Cleanup()
        {
            _connectionManager.ConnectionStateChanged -= ConnectionManagerOnConnectionStateChanged;
            _parameterValues.Clear();
            _toolBase = null;
            _connectionManager = null;
            ContextObject = null;
        }

        public Version FirmwareVersion()
        {
            return GetVersion(Device);
        }

        /// <summary>
        /// Maps the connection manager's state onto the adapter's own enumeration. A missing device
        /// counts as Offline without asking the connection manager at all.
        /// </summary>
        public ConnectionState ConnectionState
        {
            get
            {
                if (Device == null)
                {
                    return ConnectionState.Offline;
                }

                // Connected maps to Connected and Disconnected maps to Offline. Unknown, and any
                // value outside the listed cases, falls to the default branch.
                switch (_connectionManager.GetConnectionState(Device))
                {
                    case Engineering.ConnectionManager.Contracts.Model.ConnectionState.Connected:
                        {
                            return ConnectionState.Connected;
                        }
                    case Engineering.ConnectionManager.Contracts.Model.ConnectionState.Disconnected:
                        {
                            return ConnectionState.Offline;
                        }
                    // ReSharper disable once RedundantCaseLabel - "to show documentation intention better"
                    case Engineering.ConnectionManager.Contracts.Model.ConnectionState.Unknown:
                    // ReSharper disable once RedundantCaseLabel
                    default:
                        {
                            // just return "ConnectionState.Disconnecting" to prevent endless connection probing:
                            return ConnectionState.Disconnecting;
                        }
                }
            }
        }

        /// <summary>
        /// Raised only from ConnectionManagerOnConnectionStateChanged, only for events about this
        /// adapter's own device, and with a state recomputed through ConnectionState.
        /// </summary>
        public event EventHandler<ConnectionStateEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Chooses between immediate and queued writes. CommitWritingParameterValues does not
        /// change this flag, so writes keep being queued after a commit until the flag is set back
        /// to false.
        /// </summary>
        public bool IsParameterBlockWritingActive { get; set; }

        /// <summary>
        /// Sends all queued values in a single parameter-manager Write call. With an empty queue it
        /// returns before looking up the service. The queue is cleared only after Write returns, so
        /// if the service is missing or Write throws, the values stay queued and the exception
        /// reaches the caller. The per-value results of the batch write are not inspected here.
        /// </summary>
        public void CommitWritingParameterValues()
        {
            if (_parameterValues.Count == 0) return;

            try
            {
                IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();

                if (parameterManager == null)
                {
                    throw new CommunicationException("Parameter manager is not available.");
                }

                parameterManager.Write(_parameterValues);

                _parameterValues.Clear();
            }
            catch (Exception)
            {
                throw;
            }
        }


        /// <summary>
        /// Writes a value in engineering units: the number is passed as the value argument of
        /// CreateParameterValue, and the device value is left null. A null address or value is
        /// ignored silently. An unknown address type, an unknown parameter, a value that cannot be
        /// converted, or an error on an immediate write each raise an exception that names the
        /// address.
        /// </summary>
        public void WriteParameterValue(IAddress parameterAddress, INumber value)
        {
            if (parameterAddress == null) return;
            if (value == null) return;

            // The service is fetched before the address is checked, so a missing parameter manager
            // is reported even for an address that would be rejected.
            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
            
            if (parameterManager == null)
            {
                throw new CommunicationException("Parameter manager is not available.");
            }

            // GetParameterId accepts index and code addresses only; any other address type gives
            // null here.
            ParameterId parameterId = GetParameterId(parameterAddress);
            if (parameterId == null)
            {
                throw new ParameterCommunicationException("Unknown parameter address type.", parameterAddress);
            }

            IParameter parameter = parameterManager.GetParameter(Device, parameterId);
            if (parameter == null)
            {
                throw new ParameterCommunicationException("Device parameter " + parameterAddress.AsText() + " unknown.", parameterAddress);
            }

            // A null result means the parameter manager could not build a value of the parameter's
            // type from this number. The message names the number set of the input to help trace
            // the mismatch.
            IParameterValue parameterValue = parameterManager.CreateParameterValue(parameter, value.Value, null);
            if (parameterValue == null)
            {
                throw new ParameterCommunicationException("Parameter " + parameterAddress.AsText() + " value can not be created with given number value of type " + value.NumberSet + ".", parameterAddress);
            }

            // In block mode the value is only queued and no write result is checked here. Errors
            // for queued values surface later, from CommitWritingParameterValues.
            if (IsParameterBlockWritingActive)
            {
                _parameterValues.Add(parameterValue);
            }
            else
            {
                // Immediate mode writes this one value and turns a reported error into an
                // exception that carries the address and the error text.
                IParameterResult writeResult = parameterManager.Write(parameterValue);
                if (writeResult.HasError)
                {
                    throw new ParameterCommunicationException("Parameter " + parameterAddress.AsText() + " write error: " + writeResult.Error, parameterAddress);
                }
            }
        }

        /// <summary>
        /// Counterpart of WriteParameterValue for device values. The number goes into the third
        /// argument of CreateParameterValue and the engineering value is left null, so this adapter
        /// does no unit conversion itself. Null arguments, queuing and error handling work exactly
        /// as in WriteParameterValue.
        /// </summary>
        public void WriteParameterRawValue(IAddress parameterAddress, INumber rawValue)
        {
            if (parameterAddress == null) return;
            if (rawValue == null) return;

            IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
            
            if (parameterManager == null)
            {
                throw new CommunicationException("Parameter manager is not available.");
            }

            ParameterId parameterId = GetParameterId(parameterAddress);
            if (parameterId == null)
            {
                throw new ParameterCommunicationException("Unknown parameter address type.", parameterAddress);
            }

            IParameter parameter = parameterManager.GetParameter(Device, parameterId);
            if (parameter == null)
            {
                throw new ParameterCommunicationException("Device parameter " + parameterAddress.AsText() + " unknown.", parameterAddress);
            }

            IParameterValue parameterValue = parameterManager.CreateParameterValue(parameter, null, rawValue.Value);
            if (parameterValue == null)
            {
                throw new ParameterCommunicationException("Parameter " + parameterAddress.AsText() + " raw value can not be created with given number value of type " + rawValue.NumberSet + ".", parameterAddress);
            }

            // Raw and engineering values share one queue, so a single commit can send a mix of
            // both, in the order they were written.
            if (IsParameterBlockWritingActive)
            {
                _parameterValues.Add(parameterValue);
            }
            else
            {
                IParameterResult writeResult = parameterManager.Write(parameterValue);
                if (writeResult.HasError)
                {
                    throw new ParameterCommunicationException("Parameter " + parameterAddress.AsText() + " write error: " + writeResult.Error, parameterAddress);
                }
            }
        }
        
        /// <summary>
        /// Turns a parameter result obtained elsewhere into a toolbase number, using its
        /// engineering Value rather than DeviceValue. The argument is converted with as, so it is
        /// expected to be an IParameterResult.
        /// </summary>
        public INumber GetParameterValueFromParameterResult(object parameterResult)
        {
            IParameterResult result = parameterResult as IParameterResult;            
            return _toolBase.CreateNumber(result.ParameterValue.Value);
        }

        /// <summary>
        /// Reads the parameter from the device and returns its engineering value as a toolbase
        /// number. The address is resolved by type: a code address goes through the code parameter
        /// manager, an index address through the index parameter manager, and any other type ends
        /// in an exception. ReadParameterRawValue and ReadParameterValueText follow the same steps
        /// and differ only in which part of the result they return.
        /// </summary>
        public INumber ReadParameterValue(IAddress parameterAddress)
        {
            // This check sits outside the try block, so the ArgumentNullException reaches the
            // caller unwrapped.
            if (parameterAddress == null)
            {
                throw new ArgumentNullException("parameterAddress", "Parameter address is not defined.");
            }

            try
            {
                if (Device == null)
                {
                    throw new CommunicationException("Device is not defined.");
                }

                IParameter parameter = null;                

                // Code addresses are tried before index addresses, which is the reverse of the
                // order in GetParameterId.
                ICodeAddress codeAddress = parameterAddress as ICodeAddress;
                if (codeAddress != null)
                {
                    ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    parameter = codeParameterManager.GetCodeParameter(Device, codeAddress.Code, codeAddress.SubCode);
                }
                else
                {
                    IIndexAddress indexAddress = parameterAddress as IIndexAddress;
                    if (indexAddress != null)
                    {
                        IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                        // ReSharper disable once SuspiciousTypeConversion.Global
                        parameter = indexParameterManager.GetIndexParameter(Device, indexAddress.Index, indexAddress.SubIndex);
                    }
                }

                // Covers both an address of neither type and a lookup that found no parameter for
                // the given code or index.
                if (parameter == null)
                {
                    throw new ParameterCommunicationException("Address type is not supported.", parameterAddress);
                }

                IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
                IParameterResult result = parameterManager.Read(parameter);

                // A null result and a result carrying an error get the same exception; the message
                // does not tell them apart.
                if (result == null || result.Error != null)
                {
                    throw new ParameterCommunicationException("Parameter access or communication error.", parameterAddress);
                }

                // Device-side data is converted through the parameter's engineering Value;
                // ReadParameterRawValue returns DeviceValue instead.
                return _toolBase.CreateNumber(result.ParameterValue.Value);
            }
            catch (Exception ex)
            {
                // Exceptions that are already CommunicationException, or derived from it, pass
                // through unchanged. Anything else, such as a null service reference, is wrapped
                // with the original exception as the inner one.
                if (!(ex is CommunicationException))
                {
                    throw new CommunicationException("Reading parameter failed", ex);
                }
                throw;
            }
        }
        
        /// <summary>
        /// Answers whether valueToFind is one of the parameter's allowed values. Only a parameter
        /// whose Option is an allowed-value list can answer true. Any other parameter, a null
        /// argument, a missing device or an empty list returns false. Unlike the read methods, a
        /// missing code or index parameter manager gives a null parameter here and so the
        /// unsupported-address exception.
        /// </summary>
        public bool IsValueSupported(IAddress parameterAddress, INumber valueToFind)
        {
            // These early returns come before the try block, so none of these cases raises an
            // exception.
            if (parameterAddress == null || Device == null || valueToFind == null) return false;

            try
            {
                IParameter parameter = null;

                ICodeAddress codeAddress = parameterAddress as ICodeAddress;
                if (codeAddress != null)
                {
                    ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    parameter = codeParameterManager?.GetCodeParameter(Device, codeAddress.Code, codeAddress.SubCode);
                }
                else
                {
                    IIndexAddress indexAddress = parameterAddress as IIndexAddress;
                    if (indexAddress != null)
                    {
                        IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                        // ReSharper disable once SuspiciousTypeConversion.Global
                        parameter = indexParameterManager?.GetIndexParameter(Device, indexAddress.Index, indexAddress.SubIndex);
                    }
                }

                if (parameter == null)
                {
                    throw new ParameterCommunicationException("Address type is not supported.", parameterAddress);
                }

                IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
                                
                // Parameters with a linear range or any other option are not searched and end in
                // the final return false.
                if (parameter.Option is IAllowedValueList)
                {
                    // The filtered list from the parameter manager decides the answer. Only the
                    // dictionary keys are used; the display strings are ignored.
                    IDictionary<IParameterValue, string> allowedValues = parameterManager.GetFilteredAllowedValues(parameter);

                    // iterate:
                    if (allowedValues == null || allowedValues.Count == 0) return false;

                    foreach (KeyValuePair<IParameterValue, string> kvp in allowedValues)
                    {
                        IParameterValue paramValue = kvp.Key;
                        // Each entry is compared by its engineering Value, falling back to
                        // DeviceValue only when Value is null. Example: allowed values 0, 1 and 2
                        // with valueToFind 2 return true at the third entry, while valueToFind 5
                        // runs through all three and returns false.
                        object valObject = paramValue?.Value ?? paramValue?.DeviceValue;
                        if (valObject != null)
                        {
                            INumber paramNum = _toolBase.CreateNumber(valObject);
                            if (paramNum != null && paramNum.IsEqualTo(valueToFind)) return true;
                        }
                    }
                }

                return false;
            }
            catch (Exception ex)
            {
                if (!(ex is CommunicationException))
                {
                    throw new CommunicationException("Reading parameter failed", ex);
                }
                throw;
            }
        }

        /// <summary>
        /// Uses the same lookup and error handling as ReadParameterValue, but returns the
        /// device-side DeviceValue rather than the engineering Value.
        /// </summary>
        public INumber ReadParameterRawValue(IAddress parameterAddress)
        {
            if (parameterAddress == null)
            {
                throw new ArgumentNullException("parameterAddress", "Parameter address is not defined.");
            }

            try
            {
                if (Device == null)
                {
                    throw new CommunicationException("Device is not defined.");
                }

                IParameter parameter = null;

                ICodeAddress codeAddress = parameterAddress as ICodeAddress;
                if (codeAddress != null)
                {
                    ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    parameter = codeParameterManager.GetCodeParameter(Device, codeAddress.Code, codeAddress.SubCode);
                }
                else
                {
                    IIndexAddress indexAddress = parameterAddress as IIndexAddress;
                    if (indexAddress != null)
                    {
                        IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                        // ReSharper disable once SuspiciousTypeConversion.Global
                        parameter = indexParameterManager.GetIndexParameter(Device, indexAddress.Index, indexAddress.SubIndex);
                    }
                }

                if (parameter == null)
                {
                    throw new ParameterCommunicationException("Address type is not supported.", parameterAddress);
                }

                IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
                
                IParameterResult result = parameterManager.Read(parameter);

                if (result == null || result.Error != null)
                {
                    throw new ParameterCommunicationException("Parameter access or communication error.", parameterAddress);
                }

                // DeviceValue is converted to a toolbase number just as Value is in
                // ReadParameterValue, so the caller gets the same number type with different
                // content.
                return _toolBase.CreateNumber(result.ParameterValue.DeviceValue);
            }
            catch (Exception ex)
            {
                if (!(ex is CommunicationException))
                {
                    throw new CommunicationException("Reading parameter failed", ex);
                }
                throw;
            }
        }

        /// <summary>
        /// Returns the result's ValueText as given by the parameter manager, so no toolbase number
        /// conversion takes place.
        /// </summary>
        public string ReadParameterValueText(IAddress parameterAddress)
        {
            if (parameterAddress == null)
            {
                throw new ArgumentNullException("parameterAddress", "Parameter address is not defined.");
            }

            try
            {
                if (Device == null)
                {
                    throw new CommunicationException("Device is not defined.");
                }

                IParameter parameter = null;

                ICodeAddress codeAddress = parameterAddress as ICodeAddress;
                if (codeAddress != null)
                {
                    ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    parameter = codeParameterManager.GetCodeParameter(Device, codeAddress.Code, codeAddress.SubCode);
                }
                else
                {
                    IIndexAddress indexAddress = parameterAddress as IIndexAddress;
                    if (indexAddress != null)
                    {
                        IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                        // ReSharper disable once SuspiciousTypeConversion.Global
                        parameter = indexParameterManager.GetIndexParameter(Device, indexAddress.Index, indexAddress.SubIndex);
                    }
                }

                if (parameter == null)
                {
                    throw new ParameterCommunicationException("Address type is not supported.", parameterAddress);
                }

                IParameterManager parameterManager = SystemManager.GetService<IParameterManager>();
                IParameterResult result = parameterManager.Read(parameter);

                if (result == null || result.Error != null)
                {
                    throw new ParameterCommunicationException("Parameter access or communication error.", parameterAddress);
                }

                // The text comes straight from the read result; no formatting is applied by this
                // adapter.
                return result.ParameterValue.ValueText;
            }
            catch (Exception ex)
            {
                if (!(ex is CommunicationException))
                {
                    throw new CommunicationException("Reading parameter failed", ex);
                }
                throw;
            }
        }        

        /// <summary>
        /// Never throws. A missing address, a missing device, an unknown parameter or any exception
        /// all return the name reached so far, which starts as three question marks.
        /// </summary>
        public string GetParameterDisplayName(IAddress parameterAddress, bool returnNameTextAfterFirstSemicolon = false)
        {
            string name = "???";

            if (parameterAddress == null)
            {
                return name;
            }

            try
            {
                // Checked inside the try but answered with the fallback name, unlike the read
                // methods, which raise an exception here.
                if (Device == null)
                {
                    return name;
                }

                IParameter parameter = null;

                ICodeAddress codeAddress = parameterAddress as ICodeAddress;
                if (codeAddress != null)
                {
                    ICodeParameterManager codeParameterManager = SystemManager.GetService<ICodeParameterManager>();
                    // ReSharper disable once SuspiciousTypeConversion.Global
                    parameter = codeParameterManager.GetCodeParameter(Device, codeAddress.Code, codeAddress.SubCode);
                }
                else
                {
                    IIndexAddress indexAddress = parameterAddress as IIndexAddress;
                    if (indexAddress != null)
                    {
                        IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                        // ReSharper disable once SuspiciousTypeConversion.Global
                        parameter = indexParameterManager.GetIndexParameter(Device, indexAddress.Index, indexAddress.SubIndex);
                    }
                }

                if (parameter == null)
                {
                    return name;
                }

                // With the flag off, the parameter's DisplayName is returned exactly as the
                // parameter manager supplies it.
                name = parameter.DisplayName;

                // With the flag set, the text is cut at the first colon and the rest is trimmed.
                // Example: Speed: actual value becomes actual value. A name with no colon, or with
                // a colon only at position 0, stays whole because pos must be greater than zero.
                if (returnNameTextAfterFirstSemicolon)
                {
                    int pos = name.IndexOf(':');
                    if (pos > 0)
                    {
                        name = name.Substring(pos + 1).Trim();
                    }
                }
            }
            catch
            {
                // ignored
            }

            return name;
        }
        
        /// <summary>
        /// Tests existence by doing a full device read through ReadParameterValue. It therefore
        /// costs a communication round trip and reports false for any failure, including a
        /// communication error on a parameter that does exist.
        /// </summary>
        public bool HasParameter(IAddress parameterAddress)
        {
            try
            {
                INumber number = ReadParameterValue(parameterAddress);
                if (number == null) return false;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Serves three fixed property names and returns null for any other name or for any
        /// exception. For the first two names it also returns null when the parameter's option is
        /// not a linear value. Both MaximumOfRecordingValuesCount names read the same index
        /// parameter and return the upper limit of its linear range. DefaultOfBufferMaxPosition
        /// returns the parameter's default value, or 12800 when the parameter or its default is
        /// missing.
        /// </summary>
        public INumber GetDescriptionPropertyValue(string propertyName)
        {
            try
            {
                if (propertyName == "i950.MaximumOfRecordingValuesCount")
                {                    
                    IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                    // The direct cast throws if the manager returns a parameter that is not an
                    // index parameter, and the catch below turns that into a null result. A null
                    // parameter passes the cast and is handled by the null-conditional access.
                    IIndexParameter parameter = (IIndexParameter)indexParameterManager.GetIndexParameter(Device, 0x2606, 00);  // MaximumOfRecordingValuesCount

                    ILinearValue value = parameter?.Option as ILinearValue;
                    if (value != null)
                    {
                        return _toolBase.CreateNumber(value.HighLimit.Value);
                    }
                }
                else if (propertyName == "i750.MaximumOfRecordingValuesCount")
                {
                    IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                    IIndexParameter parameter = (IIndexParameter)indexParameterManager.GetIndexParameter(Device, 0x2606, 00);  // MaximumOfRecordingValuesCount

                    ILinearValue value = parameter?.Option as ILinearValue;
                    if (value != null)
                    {
                        return _toolBase.CreateNumber(value.HighLimit.Value);
                    }
                }
                else if (propertyName == "i550.DefaultOfBufferMaxPosition")
                {
                    IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                    IIndexParameter parameter = indexParameterManager.GetIndexParameter(Device, 0x2618, 29); // BufferMaxPosition

                    // The fallback applies both when the parameter is missing and when its
                    // DefaultValue or the contained value is null, because each null-conditional
                    // step yields null.
                    return _toolBase.CreateNumber(parameter?.DefaultValue?.Value ?? 12800);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }


        /// <summary>
        /// Builds the recordable signal sources for one of two names. DeviceParameters uses the
        /// parameters listed in the description group Oscilloscope.RecordableObjects.
        /// AllDeviceParameters uses every parameter the index parameter manager returns. Any other
        /// name, or an exception before the loops start, gives an empty list. In every case the
        /// list is wrapped in a collection with a menu tree from ConvertMenu.
        /// </summary>
        public ISignalSourceCollection GetSignalSourceCollection(string name)
        {
            List<ISignalSource> signalSourceCollection = new List<ISignalSource>();

            try
            {
                if (name == "DeviceParameters")                                                  
                {
                    // This local shadows the static description manager cache and fetches the
                    // service again for this call.
                    IDescriptionManager descriptionManager = SystemManager.GetService<IDescriptionManager>();
                    IParameterDescriptionMediator parameterDescriptionMediator = SystemManager.GetService<IParameterDescriptionMediator>();
                    IDeviceDescription deviceDescription = descriptionManager.GetDescription(Device);

                    // Only index ids become signal sources; code ids from the group are skipped by
                    // the continue below.
                    IEnumerable<ParameterId> allowedParameterIds = parameterDescriptionMediator.GetParameterGroupMemberIds(deviceDescription, "Oscilloscope.RecordableObjects");

                    foreach (ParameterId allowedParameterId in allowedParameterIds)
                    {
                        IndexId parameterId = allowedParameterId as IndexId;
                        if (parameterId == null) continue;

                        // The try around each parameter means one faulty parameter is skipped
                        // while the rest are still collected.
                        try
                        {
                            IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();
                            IIndexParameter parameter = (IIndexParameter)indexParameterManager.GetIndexParameter(Device, parameterId.Index, parameterId.SubIndex);

                            #region PARAMNAME ...
                            // The full name becomes the signal name, and bit members build their
                            // names from it.
                            string parameterName = parameter.FullName;
                            #endregion PARAMNAME

                            string signalUnit = parameter.Unit;

                            // Parameters whose item data type has no number set are left out
                            // entirely.
                            INumberSet signalNumberSet = GetParameterNumberSet(parameter.ItemDataType);
                            if (signalNumberSet == null)
                            {
                                continue;
                            }

                            double minVal;
                            double maxVal;

                            ILinearValue linearValue = parameter.Option as ILinearValue;
                            // Scaling is applied only when numerator and denominator differ.
                            // Example: a number-set range of -32768 to 32767 with numerator 1,
                            // denominator 10 and one decimal digit gives -3276.8 to 3276.7. With
                            // equal numerator and denominator the range of the number set is used
                            // as it is.
                            if (linearValue != null && linearValue.Numerator != linearValue.Denominator)
                            {
                                minVal = CalculateScaledValue(signalNumberSet.MinValue.ToDouble(), linearValue);
                                maxVal = CalculateScaledValue(signalNumberSet.MaxValue.ToDouble(), linearValue);

                            }
                            else
                            {
                                minVal = signalNumberSet.MinValue.ToDouble();
                                maxVal = signalNumberSet.MaxValue.ToDouble();
                            }

                            // This address names the whole parameter. For a bit field it belongs
                            // to the parent source and is then replaced for each bit below.
                            IIndexAddress signalAddress = _toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]   // Address class instances are unique so do not share them
                                                                                                                              {
                                                                                                                                  parameterId.Index,
                                                                                                                                  parameterId.SubIndex
                                                                                                                              });

                            IBitField bitFieldOption = parameter.Option as IBitField;

                            // A bit-field option produces per-bit sources only when the toolbase
                            // has bit-field parameters switched on. Otherwise the parameter
                            // becomes one scalable source.
                            if (_toolBase.IsBitFieldParameterActive && bitFieldOption != null)
                            {
                                IBitFieldSignalSource bitFieldSignalSource = _toolBase.ModelFactory
                                                                                      .CreateSignalSource<IBitFieldSignalSource>(
                                                                                                                                 new object[]
                                                                                                                                 {
                                                                                                                                     parameterName,
                                                                                                                                     signalNumberSet,
                                                                                                                                     signalAddress,
                                                                                                                                     _toolBase.CreateNumber(minVal), 
                                                                                                                                     _toolBase.CreateNumber(maxVal), 
                                                                                                                                     signalUnit
                                                                                                                                 });

                                // The parent is added before its members, so the flat list holds
                                // the parent followed by one entry for each bit.
                                signalSourceCollection.Add(bitFieldSignalSource);

                                // Add bit field members:
                                for (int bitNumber = 0; bitNumber < bitFieldOption.BitCount; bitNumber++)
                                {
                                    string bitText = bitFieldOption.GetBitText(bitNumber);

                                    // Each bit gets its own index-bit address, with the bit number
                                    // as its third component. The member also gets a BOOL number
                                    // set in place of the parameter's own type.
                                    signalAddress = _toolBase.ModelFactory.CreateAddress<IIndexBitAddress>(new object[]  // Address class instances are unique so do not share them
                                                                               {
                                                                                   parameterId.Index,
                                                                                   parameterId.SubIndex,
                                                                                   bitNumber
                                                                               });
                                    signalNumberSet = GetParameterNumberSet(ItemDataType.BOOL);

                                    // If no BOOL number set exists, that bit is skipped, and the
                                    // parent ends up with fewer members than BitCount.
                                    if (signalNumberSet != null)
                                    {
                                        if (string.IsNullOrEmpty(bitText))
                                        {
                                            // An empty bit text gets a two-digit default; for
                                            // example, bit 3 becomes Bit 03.
                                            bitText = string.Format("Bit {0:D2}", bitNumber);
                                        }

                                        // The member name joins the parameter name, the two-digit
                                        // bit number and the bit text. For a parameter named
                                        // Status and bit 3 with the default text, this gives
                                        // Status.03: Bit 03. Each member is attached to the
                                        // parent's BitFieldMembers and also added to the flat
                                        // list.
                                        IBitFieldMemberSignalSource bitFieldMemberSignalSource = _toolBase.ModelFactory
                                                                                                           .CreateSignalSource<IBitFieldMemberSignalSource>(
                                                                                                                                                            new object[]
                                                                                                                                                            {
                                                                                                                                                                string.Format("{0}.{1:D2}: {2}", parameterName, bitNumber, bitText),
                                                                                                                                                                signalNumberSet,
                                                                                                                                                                signalAddress,
                                                                                                                                                                bitText
                                                                                                                                                            });

                                        bitFieldSignalSource.BitFieldMembers.Add(bitFieldMemberSignalSource);
                                        signalSourceCollection.Add(bitFieldMemberSignalSource);
                                    }
                                }
                            }
                            else
                            {
                                // Parameters without a bit-field option, and bit fields while the
                                // toolbase switch is off, become one scalable source with the
                                // computed minimum, maximum and unit.
                                signalSourceCollection.Add(_toolBase.ModelFactory
                                                                    .CreateSignalSource<IScalableSignalSource>(
                                                                                                               new object[]
                                                                                                               {
                                                                                                                   parameterName,
                                                                                                                   signalNumberSet,
                                                                                                                   signalAddress,
                                                                                                                   _toolBase.CreateNumber(minVal), 
                                                                                                                   _toolBase.CreateNumber(maxVal), 
                                                                                                                   signalUnit
                                                                                                               })
                                          );
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                else if (name == "AllDeviceParameters")                                                    
                {
                    // This branch has no try around each parameter. An exception on one parameter
                    // ends the loop through the outer catch, and only the sources gathered before
                    // it are kept.
                    IIndexParameterManager indexParameterManager = SystemManager.GetService<IIndexParameterManager>();

                    foreach (IParameter parameter in indexParameterManager.GetParameters(Device))
                    {
                        #region PARAMNAME ...
                        string parameterName = parameter.FullName;
                        #endregion PARAMNAME

                        string signalUnit = parameter.Unit;

                        // Parameters whose id is not an index id are skipped, as in the other
                        // branch.
                        IndexId parameterId = parameter.Id as IndexId;
                        if (parameterId == null) continue;

                        // Parameters without a matching number set produce no source at all.
                        INumberSet signalNumberSet = GetParameterNumberSet(parameter.ItemDataType);
                        if (signalNumberSet != null)
                        {
                            double minVal;
                            double maxVal;

                            ILinearValue linearValue = parameter.Option as ILinearValue;
                            if (linearValue != null && linearValue.Numerator != linearValue.Denominator)
                            {
                                minVal = CalculateScaledValue(signalNumberSet.MinValue.ToDouble(), linearValue);
                                maxVal = CalculateScaledValue(signalNumberSet.MaxValue.ToDouble(), linearValue);

                            }
                            else
                            {
                                minVal = signalNumberSet.MinValue.ToDouble();
                                maxVal = signalNumberSet.MaxValue.ToDouble();
                            }

                            IIndexAddress signalAddress = _toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[]   // Address class instances are unique so do not share them
                                                                                                                              {
                                                                                                                                  parameterId.Index,
                                                                                                                                  parameterId.SubIndex
                                                                                                                              });

                            IBitField bitFieldOption = parameter.Option as IBitField;

                            // The same bit-field rule and naming as in the DeviceParameters branch
                            // apply here.
                            if (_toolBase.IsBitFieldParameterActive && bitFieldOption != null)
                            {
                                IBitFieldSignalSource bitFieldSignalSource = _toolBase.ModelFactory
                                                                                      .CreateSignalSource<IBitFieldSignalSource>(
                                                                                                                                 new object[]
                                                                                                                                 {
                                                                                                                                     parameterName,
                                                                                                                                     signalNumberSet,
                                                                                                                                     signalAddress,
                                                                                                                                     _toolBase.CreateNumber(minVal), 
                                                                                                                                     _toolBase.CreateNumber(maxVal), 
                                                                                                                                     signalUnit
                                                                                                                                 });
                                signalSourceCollection.Add(bitFieldSignalSource);

                                // Add bit field members:
                                for (int bitNumber = 0; bitNumber < bitFieldOption.BitCount; bitNumber++)
                                {
                                    string bitText = bitFieldOption.GetBitText(bitNumber);

                                    signalAddress = _toolBase.ModelFactory.CreateAddress<IIndexBitAddress>(new object[]  // Address class instances are unique so do not share them
                                                                               {
                                                                                   parameterId.Index,
                                                                                   parameterId.SubIndex,
                                                                                   bitNumber
                                                                               });
                                    // Each member again uses a BOOL number set and an index-bit
                                    // address that carries the bit number.
                                    signalNumberSet = GetParameterNumberSet(ItemDataType.BOOL);
                                    
                                    if (string.IsNullOrEmpty(bitText))
                                    {
                                        bitText = string.Format("Bit {0:D2}", bitNumber);
                                    }

                                    IBitFieldMemberSignalSource bitFieldMemberSignalSource = _toolBase.ModelFactory
                                                                                                       .CreateSignalSource<IBitFieldMemberSignalSource>(
                                                                                                                                                        new object[]
                                                                                                                                                        {
                                                                                                                                                                string.Format("{0}.{1:D2}: {2}", parameterName, bitNumber, bitText),
                                                                                                                                                                signalNumberSet,
                                                                                                                                                                signalAddress,
                                                                                                                                                                bitText
                                                                                                                                                            });

                                    bitFieldSignalSource.BitFieldMembers.Add(bitFieldMemberSignalSource);
                                    signalSourceCollection.Add(bitFieldMemberSignalSource);

                                }
                            }
                            else
                            {
                                signalSourceCollection.Add(_toolBase.ModelFactory
                                                                    .CreateSignalSource<IScalableSignalSource>(
                                                                                                               new object[]
                                                                                                               {
                                                                                                                   parameterName,
                                                                                                                   signalNumberSet,
                                                                                                                   signalAddress,
                                                                                                                   _toolBase.CreateNumber(minVal), 
                                                                                                                   _toolBase.CreateNumber(maxVal), 
                                                                                                                   signalUnit
                                                                                                               })
                                          );
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // The collection is built even when the list is empty or was cut short by an
            // exception. Exceptions are swallowed only up to this point, so a failure while
            // creating the collection or its menu reaches the caller.
            ISignalSourceCollection signalSources = _toolBase.ModelFactory.CreateSignalSourceCollection<ISignalSourceCollection>(
                                                                                                                                   new object[]
                                                                                                                                   {
                                                                                                                                      name,
                                                                                                                                      signalSourceCollection
                                                                                                                                   });

            // Create parameter menu tree and add it to the collection:
            signalSources.Menu = ConvertMenu(parameterMenu?.GetParameterMenu(Device), signalSources);
            
            return signalSources;
        }

        /// <summary>
        /// Returns null for a missing menu or for a node with no recordable parameters in it or its
        /// submenus, so callers must accept a null menu.
        /// </summary>
        private ISignalSourceMenu ConvertMenu(IMenuDescription menu, ISignalSourceCollection signalSources)
        {
            // A null menu, including a device without a parameter menu, ends the recursion at
            // once.
            if (menu == null)
            {
                return null;
            }

            // The node takes the menu text and is kept only if it ends up with addresses or
            // non-empty submenus.
            SignalSourceMenu result = new SignalSourceMenu(menu.Text);

            // For each parameter listed under this menu node, an address of the matching kind,
            // index or code, is rebuilt from the parameter.
            ReadOnlyCollection<IParameter> parameters = parameterMenu.GetParameters(Device, menu);
            if (parameters != null)
            {
                foreach (IParameter parameter in parameters)
                {
                    IAddress address = null;

                    IIndexParameter indexParameter = parameter as IIndexParameter;
                    if (indexParameter != null)
                    {
                        address = _toolBase.ModelFactory.CreateAddress<IIndexAddress>(new object[] { indexParameter.Index, indexParameter.SubIndex });
                    }
                    else
                    {
                        ICodeParameter codeParameter = parameter as ICodeParameter;
                        if (codeParameter != null)
                        {
                            address = _toolBase.ModelFactory.CreateAddress<ICodeAddress>(new object[] { codeParameter.Code, codeParameter.SubCode });
                        }
                    }

                    // The collection's indexer decides membership, so only addresses for which it
                    // returns a source are listed. Parameters that are neither index nor code
                    // parameters get no address and are dropped.
                    if (address != null && signalSources[address] != null)
                    {
                        result.SignalSourceAddresses.Add(address);
                    }
                }
            }

            // Children are converted depth-first before the emptiness check, so a node with no
            // addresses of its own survives when any descendant holds a signal. Example: menu A
            // without recordable parameters but with a submenu B holding one gives A with the
            // single submenu B. If B is empty as well, both return null.
            foreach (IMenuDescription subMenu in menu.SubMenus)
            {
                ISignalSourceMenu subSigSrcMenu = this.ConvertMenu(subMenu, signalSources);
                if (subSigSrcMenu != null)
                {
                    result.SubMenus.Add(subSigSrcMenu);
                }
            }

            // A menu node without any recordable address of its own and without any submenu
            // holding signals returns null.
            if (result.SignalSourceAddresses.Count == 0 && result.SubMenus.Count == 0) return null;

            return result;
        }

        /// <summary>
        /// Mutable menu node handed to the oscilloscope view. It starts collapsed and unselected,
        /// with empty address and submenu lists that ConvertMenu fills.
        /// </summary>
        private class SignalSourceMenu : ISignalSourceMenu
        {
            internal SignalSourceMenu(string text)
            {
                this.Text = text;

                this.SignalSourceAddresses = new List<IAddress>();
                this.SubMenus = new List<ISignalSourceMenu>();

                this.IsExpanded = false;
                this.IsSelected = false;
            }

            public string Text { get; }
            public ICollection<IAddress> SignalSourceAddresses { get; }
            public ICollection<ISignalSourceMenu> SubMenus { get; }
            public bool IsExpanded { get; set; }
            public bool IsSelected { get; set; }
        }


        /// <summary>
        /// Extracts the data files that match filenamePattern from the description package related
        /// to the device into a new temporary directory. It then parses the first match as XML and
        /// deletes the directory again. Returns null when no file matches or when export or parsing
        /// throws.
        /// </summary>
        public XmlDocument LoadDescriptionFile(string filenamePattern)
        {
            // A new GUID-named subfolder for each call keeps separate calls from seeing each
            // other's exported files.
            string tempPath = Path.Combine(_toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().TemporaryDirectoryPath, Guid.NewGuid().ToString());

            if (!Directory.Exists(tempPath))
            {
                Directory.CreateDirectory(tempPath);
            }

            try       
            {
                ILxdDescriptionManager lxdDescriptionManager = SystemManager.GetService<ILxdDescriptionManager>();

                // The wildcard pattern becomes a regular expression for the export: each asterisk
                // turns into the case-insensitive inline option, and a dollar sign anchors the
                // end. For *.xml the filter is (?i).xml$, which matches names ending in xml in any
                // letter case, with the dot matching any character.
                string filterRegexPattern = filenamePattern.Replace("*", "(?i)") + "$";

                lxdDescriptionManager.ExportDataFilesFromRelatedLDP(Device, filterRegexPattern, tempPath);
                
                // The folder is then searched with the original wildcard pattern. If several files
                // match, only the first entry of the returned array is loaded.
                string[] fileNames = Directory.GetFiles(tempPath, filenamePattern);
                if (fileNames.Length < 1) return null;
                
                XmlDocument result = new XmlDocument();
                result.Load(fileNames[0]);
                return result;
            }
            catch (Exception)
            {
                return null;
            }
            finally
            {
                // Runs on every exit, including the null returns, and removes the folder together
                // with everything exported into it.
                Directory.Delete(tempPath, true);
            }
        }

        /// <summary>
        /// Asks the device over a GCI connection for the file's size. A zero size, an exception or
        /// an unreachable device all give false, so an existing empty file counts as absent.
        /// </summary>
        public bool FileExists(string fileName)
        {
            try
            {
                IGciConnection gciConnection = GciManager.GetGciConnection(Device);
                FileInformation fileInfos = GciManager.GetFileSize(gciConnection, fileName);
                return fileInfos.FileSize != 0;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Returns 0 both for an empty file and for any failure, so the result alone cannot tell
        /// the two apart.
        /// </summary>
        public uint GetFileSize(string fileName)
        {
            try
            {
                IGciConnection gciConnection = GciManager.GetGciConnection(Device);
                FileInformation fileInfos = GciManager.GetFileSize(gciConnection, fileName);
                return fileInfos.FileSize;
            }
            catch (Exception)
            {
                return 0;
            }
        }

        /// <summary>
        /// Reads a whole device file over GCI into memory while the oscilloscope control shows a
        /// busy cursor. Returns the bytes when ReadFile reports success and an empty array when it
        /// reports failure. Any exception, including one from setting the cursor, is wrapped in
        /// FileTransferException together with the file name.
        /// </summary>
        public byte[] UploadFile(string fileName)
        {
            try
            {
                // Display busy cursor uring file upload procedure:
                _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Busy;
                try
                {
                    IGciConnection gciConnection = GciManager.GetGciConnection(Device);

                    // Create new data stream to hold downloaded data later:
                    MemoryStream memStream = new MemoryStream();
                    BinaryWriter binStream = new BinaryWriter(memStream);
                    try
                    {
                        // The copy is taken inside the try, before the finally block closes the
                        // writer and the stream.
                        if (GciManager.ReadFile(gciConnection, fileName, binStream))
                        {
                            // Return binary data copy:
                            return memStream.ToArray();
                        }
                    }
                    finally
                    {
                        // ReSharper disable once PossibleNullReferenceException
                        binStream.Close();
                        // The inner finally closes the writer and then the stream; the outer
                        // finally restores the default cursor after both are closed, whether the
                        // read succeeded or not.
                        memStream.Close();                        
                    }
                }
                finally
                {
                    // Restore old default cursor:
                    _toolBase.OscilloscopeControl.MouseCursorShape = MouseCursorShape.Default;
                }
            }
            catch (Exception ex)
            {
                throw new FileTransferException("Uploading file failed.", fileName, ex);
            }

            return new byte[0];
        }
        
        /// <summary>
        /// Builds the identification text for the device by filling the product type, version text,
        /// display address path and name in that order. An exception leaves the later fields empty,
        /// and the partial data is still returned. Only a failure before any type was obtained
        /// returns null.
        /// </summary>
        public IDeviceIdentificationData DeviceIdentificationData
        {
            get
            {
                string name = string.Empty;
                string type = string.Empty;
                string version = string.Empty;
                string addressPath = string.Empty;

                try
                {
                    type = GetType(Device);

                    Version v = GetVersion(Device);
                    version = (v != null) ? v.ToString() : "?";

                    addressPath = GetAddressPath(Device);

                    // Get device name:
                    name = GetDeviceName(Device);
                }
                catch
                {
                    if (string.IsNullOrEmpty(type)) return null;    // None of our supported devices... - abort
                }

                return new DeviceIdentificationDataImpl(name, type, version, addressPath);
            }
        }

        /// <summary>
        /// Immutable holder for the four identification strings; the setters are private and only
        /// the constructor assigns them.
        /// </summary>
        private class DeviceIdentificationDataImpl : IDeviceIdentificationData
        {
            public DeviceIdentificationDataImpl(string name, string type, string version, string addressPath)
            {
                Name = name;
                Type = type;
                Version = version;
                AddressPath = addressPath;
            }

            public string Type { get; private set; }
            public string Version { get; private set; }
            public string Name { get; private set; }
            public string AddressPath { get; private set; }
        }
        
        /// <summary>
        /// Reads the encoded type from the device description. A context object that is not an
        /// IDevice, a missing service, description or identity, or an empty value all give an empty
        /// string. It uses as rather than the Device property's cast, so a context of another type
        /// does not throw here.
        /// </summary>
        public string GetEncodedType()
        {
            IDevice connectedDevice = ContextObject as IDevice;
            if (connectedDevice == null)
            {
                return string.Empty;
            }

            IDescriptionManager descMgr = SystemManager.GetService<IDescriptionManager>();
            string encodedType = descMgr?.GetDescription(connectedDevice)?.Identity?.EncodedType;
            if (!string.IsNullOrEmpty(encodedType))
            {
                return encodedType;
            }

            return string.Empty;
        }

        /// <summary>
        /// Opens the given .lda archive and returns the bytes of the APPINFO.ZIP entry in its
        /// application area. Returns null when the file does not exist, the archive cannot be
        /// opened or the entry is missing.
        /// </summary>
        public byte[] LoadSymbolFile(string fileName)
        {
            FileInfo fileInfo = new FileInfo(fileName);
            if (!fileInfo.Exists)
            {
                return null;
            }

            // The result object is cast to LDAPreview to reach OpenFile; the cast throws if the
            // open result is of another type.
            LDAResult<LDA> ldaResult = LDA.Open(fileInfo);
            if (!ldaResult.Success)
            {
                return null;
            }

            // Load symbol file from *.lda file:
            Stream stream = ((LDAPreview)ldaResult.ResultObject).OpenFile("APPINFO.ZIP", FileArea.Application); 
            
            if (stream == null)
            {
                return null;
            }

            // The entry is copied completely into memory and returned as a new array.
            MemoryStream memStream = new MemoryStream();
            // ReSharper disable once AssignNullToNotNullAttribute - stream != null
            stream.CopyTo(memStream);

            return memStream.ToArray();
        }

        /// <summary>
        /// Always false, so this adapter reports itself as writable.
        /// </summary>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>
        /// Starts from the device's display name and prefers the device manager's name when that is
        /// not blank. It then strips NUL characters and spaces from both ends; for example, Axis 1
        /// followed by NUL bytes becomes Axis 1. Errors are shown quietly and the name reached so
        /// far is returned.
        /// </summary>
        private string GetDeviceName(IDevice device)
        {
            string name = device.DisplayName;

            try
            {
                IDeviceManager deviceManager = SystemManager.GetService<IDeviceManager>();

                name = deviceManager.GetDeviceName(device) ?? name;
                if (string.IsNullOrWhiteSpace(name))
                {
                    name = device.DisplayName;
                }

                // Avoid / filter non-printable ASCII...
                name = name.Trim((char)0, ' ');
            }
            catch (Exception ex)
            {
                _toolBase.FrameAdapterFactory.CreateFrameEnvironmentAdapter().ShowQuietError("Error", ex);
            }

            return name;
        }

        /// <summary>
        /// Product name from the device description, or a question mark when the device has no
        /// description.
        /// </summary>
        private static string GetType(IDevice device)
        {
            return SystemManager.GetService<IDescriptionManager>().GetDescription(device)?.ProductName ?? "?";
        }

        /// <summary>
        /// Gets the version of the firmware of the given device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <returns>Firmware version.</returns>
        private Version GetVersion(IDevice device)
        {
            var defaultVersion = new Version(0, 0, 0, 0);
            var version = defaultVersion;

            try
            {
                var deviceDescription = DescriptionManager.GetDescription(device);
                if (deviceDescription != null)
                {
                    version = deviceDescription.Identity.Version;
                }

                var connectionManager = SystemManager.GetService<IConnectionManager>();
                var identificationResult = connectionManager.GetIdentificationResult(device);
                if (identificationResult?.OnlineSoftwareVersion != null)
                {
                    version = identificationResult.OnlineSoftwareVersion;
                }
                else
                {
                    var versionFunctionStrategy = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IIdentificationObjectsFunctionExtension>(device);
                    var firmwareVersionResult = versionFunctionStrategy?.ReadFirmwareVersion(ParameterValueDataSource.Read);
                    if (firmwareVersionResult != null && !firmwareVersionResult.HasError)
                    {
                        // A null version from the description is replaced by any firmware version
                        // that was read without error.
                        if ((version == null) || (firmwareVersionResult.ResultObject > version))
                        {
                            version = firmwareVersionResult.ResultObject;
                        }
                    }
                }

                var finalVersion = version;

                try
                {
                    // When the device has an info-panel extension and an encoded type is known,
                    // the extension rewrites the version through a string result. That string must
                    // parse as a Version; otherwise the inner catch shows the error quietly and
                    // the earlier version is kept.
                    var iGetVersionForInfoPanelExtension = SystemManager.FunctionStrategyManager.GetFunctionStrategy<IGetVersionForInfoPanelExtension>(device);
                    if (null != version)
                    {
                        if ((null != iGetVersionForInfoPanelExtension) && (null != deviceDescription))
                        {
                            if (deviceDescription.Identity?.EncodedType != null)
                                finalVersion = new Version(iGetVersionForInfoPanelExtension.GetVersionForInfoPanel(deviceDescription.Identity.EncodedType, version));
                        }
                    }
                    version = finalVersion;
                }
                catch (Exception ex)
                {
                	_toolBase?.FrameAdapterFactory?.CreateFrameEnvironmentAdapter()?.ShowQuietError("Error during GetVersion() call.", ex);
                }
            }
            catch (Exception ex)
            {
                // Outer failures, such as a missing description or connection manager, keep
                // whatever version had been set before the exception.
                _toolBase?.FrameAdapterFactory?.CreateFrameEnvironmentAdapter()?.ShowQuietError("Error during GetVersion() call.", ex);
            }

            return version;
        }

        /// <summary>
        /// Returns the display address path of the device's current connection, as formatted by the
        /// connection manager.
        /// </summary>
        private static string GetAddressPath(IDevice device)
        {
            IConnectionManager connectionManager = SystemManager.GetService<IConnectionManager>();
            IConnection connection = connectionManager.GetConnection(device);

            return (connectionManager.GetDisplayAddressPath(connection));
        }

        /// <summary>
        /// Direct cast of ContextObject: null stays null, but a context object that is not a device
        /// throws InvalidCastException on every access.
        /// </summary>
        private IDevice Device
        {
            get { return (IDevice)ContextObject; }
        }

        /// <summary>
        /// Forwards connection changes only for this adapter's device, compared by reference, and
        /// only when someone has subscribed. The state is read again through ConnectionState rather
        /// than taken from the event arguments.
        /// </summary>
        private void ConnectionManagerOnConnectionStateChanged(object sender, DeviceEventArgs deviceEventArgs)
        {
            if (Device == null) return;
            if (sender == null) return;
            if (ConnectionStateChanged == null) return;

            if (Device != deviceEventArgs.Device)
            {
                return;
            }

            ConnectionStateChanged(this, new ConnectionStateEventArgs(ConnectionState));
        }

        /// <summary>
        /// Fetched on first use and then cached. If the service lookup returns null, it is tried
        /// again on the next access.
        /// </summary>
        private IGciManager GciManager
        {
            get { return _myGciManager ?? (_myGciManager = SystemManager.GetService<IGciManager>()); }
        }

        /// <summary>
        /// Applies the linear factor and rounds to the configured number of decimals; for example,
        /// raw 1000 with numerator 3, denominator 2 and one decimal gives 1500.0. Math.Round
        /// accepts only 0 to 15 digits and throws for other values, which the callers' catch blocks
        /// absorb.
        /// </summary>
        private static double CalculateScaledValue(double rawValue, ILinearValue linearValue)
        {
            return Math.Round((rawValue * linearValue.Numerator) / linearValue.Denominator, linearValue.AfterCommaDigits);
        }

        /// <summary>
        /// Translates the parameter's item data type into the toolbase's named number set. Types
        /// not listed return null, which makes the signal-source builders skip that parameter.
        /// </summary>
        private INumberSet GetParameterNumberSet(ItemDataType type)
        {
            if (type == ItemDataType.BOOL) return _toolBase.GetNumberSet("BOOL");
            if (type == ItemDataType.INT8) return _toolBase.GetNumberSet("USINT");
            if (type == ItemDataType.INT9) return _toolBase.GetNumberSet("SINT");
            if (type == ItemDataType.INT32) return _toolBase.GetNumberSet("DINT");
            if (type == ItemDataType.INT33) return _toolBase.GetNumberSet("UDINT");
            if (type == ItemDataType.INT16) return _toolBase.GetNumberSet("INT");
            if (type == ItemDataType.INT17) return _toolBase.GetNumberSet("UINT");
            if (type == ItemDataType.INT64) return _toolBase.GetNumberSet("LINT");
            if (type == ItemDataType.INT65) return _toolBase.GetNumberSet("ULINT");
            if (type == ItemDataType.REAL) return _toolBase.GetNumberSet("FLOAT");
            if (type == ItemDataType.LREAL) return _toolBase.GetNumberSet("DOUBLE");

            return null;
        }
        
        /// <summary>
        /// Gets the parameter id by converting IAddress to a parameter id.
        /// </summary>
        /// <param name="parameterAdress">Parameter address.</param>
        /// <returns>Parameter id.</returns>
        private static ParameterId GetParameterId(IAddress parameterAdress)
        {
            // Index addresses are tried first, then code addresses. Anything else yields null,
            // which the write methods report as an unknown address type.
            IIndexAddress indexAddress = parameterAdress as IIndexAddress;
            if (indexAddress != null)
            {
                return new IndexId(indexAddress.Index, indexAddress.SubIndex);
            }

            ICodeAddress codeAdress = parameterAdress as ICodeAddress;
            return codeAdress == null ? null : new CodeId(codeAdress.Code, codeAdress.SubCode);
        }


        /// <summary>
        /// True only when the online device has a linked device and the application logic declares
        /// the two compatible; any error counts as false.
        /// </summary>
        public bool HasLinkedOfflineDevice
        {
            get
            {
                IDevice onlineDevice = Device;
                return HasValidDeviceLink(onlineDevice);
            }
        }

        /// <summary>
        /// Gets the application of the linked device, saves it to a temporary .lda file and
        /// extracts its symbol data through LoadSymbolFile. Returns an empty array when there is no
        /// link, no application or no file, and passes through a null from LoadSymbolFile. Unlike
        /// HasLinkedOfflineDevice, this method does not check compatibility.
        /// </summary>
        public byte[] GetApplicationFileFromLinkedOfflineDevice()
        {
            IDevice onlineDevice = Device;

            IDevice linkedDevice = SystemManager.GetService<IDeviceLinks>().GetLinkedDevice(onlineDevice);
            if (linkedDevice == null)
            {
                return new byte[0];
            }
            
            string ldaPath = GetApplicationDataFileNameFromDevice(linkedDevice);
            if (ldaPath == null)
            {
                return new byte[0];
            }

            if (!File.Exists(ldaPath))
            {
                return new byte[0];
            }

            return LoadSymbolFile(ldaPath);
        }


        /// <summary>
        /// Tests whether a device can be downloaded to the other online device.
        /// Returns "false" on error.
        /// </summary>
        /// <param name="device1">Device to be downloaded to.</param>
        /// <param name="device2">Downloaded from.</param>
        /// <returns>True, if both devices are compatible.</returns>
        private static bool IsDownloadCompatible(IDevice device1, IDevice device2)
        {
            if ((device1 == null) || (device2 == null)) return false;

            bool result;
            // Any exception from the application logic counts as incompatible.
            try
            {
                result = SystemManager
                    .GetService<IApplicationLogic>()
                    .AreDevicesCompatible(device1, device2);
            }
            catch (Exception)
            {
                return false;
            }
            
            return result;
        }
        
        /// <summary>
        /// Check if there is a linked device in offline mode and if that compatible.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <returns>True - if a valid link available.</returns>
        private bool HasValidDeviceLink(IDevice device)
        {
            if (device == null)
            {
                return false;
            }

            IDeviceLinks deviceLinks = SystemManager.GetService<IDeviceLinks>();

            // A missing device-links service or a missing link gives a null linked device, which
            // IsDownloadCompatible turns into false.
            IDevice linkedDevice = deviceLinks?.GetLinkedDevice(device);
            return IsDownloadCompatible(device, linkedDevice);
        }

        /// <summary>
        /// Saves the device's application into a uniquely named .lda file in the system temporary
        /// directory and returns that path, or null when the device has no application. The save is
        /// tagged with a modification-tool description and an empty Version of 0.0.
        /// </summary>
        private string GetApplicationDataFileNameFromDevice(IDevice device)
        {
            Lanrovel.Engineering.DeviceApplication.Contracts.Model.IDeviceApplication deviceApplication =
                SystemManager.GetService<Lanrovel.Engineering.DeviceApplication.Contracts.Services.IDeviceApplicationManager>().GetDeviceApplication(device);

            if (deviceApplication == null)
            {
                return null;
            }

            FileInfo tempFile = new FileInfo(Path.Combine(SystemManager.TemporaryDirectory.FullName, Guid.NewGuid() + ".lda"));
            SystemManager.GetService<IDeviceApplicationBuilder>().Save(deviceApplication, tempFile, new ModificationToolData("Oscilloscope application data access", new Version()));
            
            return tempFile.FullName;
        }
    }
}
