/*
 * Variable reference for a device parameter, identified by the device guid and the parameter's
 * address info. It belongs to no application and has no constant value and no source position. Its
 * only flag query that returns true is the one for None. Equality on device and address info lets
 * Monitoring share one cached online variable between equal parameter watches.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <seealso cref="IVarRef" />
    internal class ParameterVarRef : IVarRef
    {
        private Guid _guidDevice;
        private readonly IParameterAddressInfo _addrInfo;
        private IExpression _expression;

        internal ParameterVarRef(Guid guidDevice, IParameterAddressInfo addrInfo)
        {
            _guidDevice = guidDevice;
            _addrInfo = addrInfo;
        }

        public override int GetHashCode()
        {
            // Combines the same two parts that Equals compares, so equal references hash alike.
            return _guidDevice.GetHashCode() ^ _addrInfo.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            // Only another ParameterVarRef can be equal; any other IVarRef compares unequal even
            // with the same address.
            var pvf = obj as ParameterVarRef;
            if (pvf == null)
                return (false);

            return pvf._guidDevice == _guidDevice
                && pvf._addrInfo.Equals(_addrInfo);
        }

        #region IVarRef Members

        public IExpression WatchExpression
        {
            get
            {
                // The constructor does not set this, so it is null until something assigns it.
                return _expression;
            }
            set
            {
                _expression = value;
            }
        }

        public Guid ApplicationGuid
        {
            get
            {
                // Always Guid.Empty, so per-application code such as ClearWatches matches these
                // references only when it is given Guid.Empty.
                return Guid.Empty;
            }
        }

        public bool GetFlag(VarRefFlag vrflag)
        {
            // Every real flag reads as unset, so property and no-address checks never apply to
            // parameters.
            return vrflag == VarRefFlag.None;
        }

        public object ConstantValue
        {
            get
            {
                return null;
            }
        }

        public ISourcePosition Position
        {
            get
            {
                return null;
            }
        }

        public IAddressInfo AddressInfo
        {
            get
            { 
                return _addrInfo; 
            }
        }

        #endregion

        #region VarRefExtension
        /// <summary>
        /// Read by GetPreparedOnlineVarRefsForDevice to select the parameters of one device.
        /// </summary>
        public Guid DeviceGuid
        {
            get { return _guidDevice; }
        }
        #endregion
    }
}
