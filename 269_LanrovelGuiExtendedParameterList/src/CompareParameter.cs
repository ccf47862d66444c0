/*
 * Compares a parameter's current value either with the same parameter on the offline device linked
 * to its online device, or with the parameter's default value. Each comparison yields a result
 * holding a difference flag, the value compared against and a settings flag. Service dependencies
 * are exposed as properties whose getters fill empty backing fields on first read, through
 * SystemManager injection or lookup. The offline path runs from parameter to online device, then
 * an open connection, a device link, the offline device, the same-Id parameter and a verified
 * read. It stops with an unchanged result at the first missing piece.
 */
using Lanrovel.Engineering;
using Lanrovel.Engineering.ApplicationLogic.Contracts.Services;
using Lanrovel.Engineering.ConnectionManager.Contracts.Model;
using Lanrovel.Engineering.ConnectionManager.Contracts.Services;
using Lanrovel.Engineering.Navigator.Contracts.Services;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Services;
using Lanrovel.Model.Device;
using Microsoft.Practices.Unity;

namespace Lanrovel.Gui.ExtendedParameterList
{
    [Component]
    public class CompareParameter : ICompareParameter
    {
        private IParameterManager parameterManager;
        private static IDeviceLinks deviceLinks;
        private IConnectionManager connectionManager;
        private INavigator navigator;

        /// <summary>
        /// Builds a new object on every read, with every field at its "no difference" value, so
        /// each comparison starts clean and can be changed freely by its caller.
        /// </summary>
        protected CompareParameterResult CompareResultInstance
        {
            get
            {
                return new CompareParameterResult
                    {
                        IsDifferent = false, ComparedParameterValue = null, IsSettingsParameter = false
                    };
            }
        }

        [Dependency]
        public IConnectionManager ConnectionManager
        {
            get
            {
                // InjectServices fills the [Dependency] properties of this object; the field is
                // returned afterwards even if injection left it null.
                if (connectionManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return connectionManager;
            }
            set { connectionManager = value; }
        }

        /// <summary>
        /// Looked up once through GetService and cached in the field; a null result is looked up
        /// again on the next read.
        /// </summary>
        [Dependency]
        private INavigator Navigator => this.navigator ?? (this.navigator = SystemManager.GetService<INavigator>());

        [Dependency]
        public IParameterManager ParameterManager
        {
            get
            {
                if (parameterManager == null)
                {
                    SystemManager.InjectServices(this);
                }

                return parameterManager;
            }
            set { parameterManager = value; }
        }

        /// <summary>
        /// Static cache, so a resolved link service is shared by every instance of this class.
        /// </summary>
        [Dependency]
        protected static IDeviceLinks DeviceLinks => deviceLinks ?? (deviceLinks = SystemManager.GetService<IDeviceLinks>());

        /// <summary>
        /// Returns null at the first failing step: no link service, no device for the parameter, a
        /// closed connection, or no link for that device.
        /// </summary>
        private IDevice GetLinkedOfflineDevice(IParameter parameter)
        {
            if (DeviceLinks == null)
            {
                return null;
            }

            var onlineDevice = ParameterManager.GetDevice(parameter);

            if (onlineDevice == null)
            {
                return null;
            }

            if (ConnectionManager.GetConnectionState(onlineDevice) ==
                ConnectionState.Closed)
            {
                return null;
            }

            if (!DeviceLinks.HasLink(onlineDevice))
            {
                return null;
            }

            return DeviceLinks.GetLinkedDevice(onlineDevice);
        }

        public bool IsSelectedOfflineDevice()
        {
            // A null Navigator or null collection makes the lifted comparison false, so this
            // returns false rather than throwing.
            if (Navigator?.SelectedOfflineDevices?.Count > 0)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only the first selected online device is returned when several are selected.
        /// </summary>
        public IDevice GetSelectedOnlineDevice()
        {
            if (Navigator?.SelectedOnlineDevices?.Count > 0)
            {
                return Navigator?.SelectedOnlineDevices[0];
            }

            return null;
        }

        /// <summary>
        /// Unlike GetLinkedOfflineDevice, this checks the navigator's selected online device, not a
        /// parameter's device, and ignores connection state.
        /// </summary>
        public bool HasLinkedDevice()
        {
            if (DeviceLinks == null)
            {
                return false;
            }

            var onlineDevice = this.GetSelectedOnlineDevice();

            if (onlineDevice == null)
            {
                return false;
            }

            return DeviceLinks.HasLink(onlineDevice);
        }

        private IParameterResult GetParameterFromLinkedOfflineDevice(IDevice linkedOfflineDevice, IParameter parameter)
        {
            if (linkedOfflineDevice == null || parameter == null)
            {
                return null;
            }

            // The offline twin is matched by parameter Id alone.
            var linkedParameter = ParameterManager.GetParameter(linkedOfflineDevice, parameter.Id);
            if (linkedParameter == null)
            {
                return null;
            }

            var parameterResult = ParameterManager.Read(linkedParameter);
            // Only a verified read is returned; an unverified value yields null, as if no
            // parameter existed.
            if (parameterResult.ParameterValue.IsVerified)
            {
                return parameterResult;
            }

            return null;
        }

        public ICompareParameterResult CompareOffineParameter(IParameterValue parameterValue)
        {
            CompareParameterResult parameterResult = this.CompareResultInstance;

            if ((parameterValue == null) || (parameterValue.Parameter == null))
            {
                return parameterResult;
            }

            var parameter = parameterValue.Parameter;
            // Only writable, downloadable parameters count as settings; any other parameter
            // returns the default result with IsSettingsParameter false.
            if (parameter.Attributes.HasWriteAccess() && parameter.Attributes.IsDownloadable())
            {
                parameterResult.IsSettingsParameter = true;
                var linkedOfflineDevice = this.GetLinkedOfflineDevice(parameterValue.Parameter);

                if (linkedOfflineDevice != null)
                {
                    var linkedParameterResult = this.GetParameterFromLinkedOfflineDevice(linkedOfflineDevice, parameter);
                    if (linkedParameterResult?.ParameterValue != null &&
                        linkedParameterResult.ParameterValue.IsVerified)
                    {
                        parameterResult.ComparedParameterValue = linkedParameterResult.ParameterValue;
                        // Differs if data type, unit or value differs. For example, with equal
                        // type and unit and Compare returning 0 this is false. A unit mismatch
                        // makes it true even when Compare returns 0.
                        parameterResult.IsDifferent =
                            (parameterValue.Parameter.ValueDataType !=
                             linkedParameterResult.ParameterValue.Parameter.ValueDataType) ||
                            (parameterValue.Parameter.Unit !=
                             linkedParameterResult.ParameterValue.Parameter.Unit) ||
                            ((parameterValue.Compare(linkedParameterResult.ParameterValue) != 0));

                        return parameterResult;
                    }
                }
            }

            // Reached when no linked device or no verified value is found. A settings parameter
            // then reports IsSettingsParameter true with a null ComparedParameterValue and
            // IsDifferent false.
            return parameterResult;
        }

        public ICompareParameterResult CompareFactoryParameter(IParameterValue parameterValue)
        {
            CompareParameterResult parameterResult = this.CompareResultInstance;
            var parameter = parameterValue?.Parameter;

            if (parameter == null || parameterValue == null)
            {
                return parameterResult;
            }

            var defaultValue = parameter.DefaultValue;
            if (parameter == null || defaultValue == null)
            {
                return parameterResult;
            }

            // Set before the write-access check, so a read-only parameter still reports its
            // default value while IsDifferent stays false.
            parameterResult.ComparedParameterValue = defaultValue;
            if (parameter.Attributes.HasWriteAccess() && parameter.DefaultValue.IsVerified)
            {
                // Evaluated only for writable parameters with a verified default; otherwise the
                // flag keeps its false initial value.
                parameterResult.IsDifferent =
                    parameterValue.Compare(defaultValue) != 0;
            }

            return parameterResult;
        }
    }
}
