/*
 * Holds one network setting for a network variable list: an IP address and a port kept as strings,
 * a flag for default values, and an optional associated list identifier pair. The same four fields
 * back two views, an editable one and a read-only one for the safety checker, so a change made
 * through the setters is what the checker later reads. The attributes give each field a storage
 * key and deep duplication, so persisted and duplicated items carry all four values.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.SafetyChecker;

namespace PELTELOR.ElreVia.Safety.NetVar
{
    [StorageVersion("3.5.5.0")]
    [TypeGuid("{1948F8DA-2FE2-46E0-8EA2-CEFC2667752E}")]
    public class NetVarNetworkConfigItem : GenericObject2, INetVarNetworkConfigItem, INetVarNetworkConfigItemCheckerInformation
    {
        /// <summary>
        /// The field initializer runs before either constructor body, so this empty value is
        /// replaced at once.
        /// </summary>
        [DefaultSerialization(
        "NetVarNetworkConfigItemIP")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _ipAddress = string.Empty;

        [DefaultSerialization(
        "NetVarNetworkConfigItemPort")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _port = string.Empty;

        /// <summary>
        /// Stored under a broadcast-named key but exposed as UseDefaultValues; it starts true, and
        /// neither constructor changes it.
        /// </summary>
        [DefaultSerialization(
        "NetVarNetworkConfigItemBroadcast")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private bool _useDefaults = true;

        /// <summary>
        /// Null until set, and returned as is by both ident getters, so callers must handle null.
        /// </summary>
        [DefaultSerialization(
        "NetVarNetworkConfigItemListIdents")]
        [StorageVersion("3.5.5.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private NetVarListIdentifierPair _associatedListIdent = null;

        /// <summary>
        /// Initializes a new instance with the default broadcast address and port
        /// </summary>
        public NetVarNetworkConfigItem()
        {
            this._ipAddress = NVLConstants.NVLPropertyDefaultBroadCastAddr;
            this._port = NVLConstants.NVLPropertyDefaultPort;
        }

        /// <summary>
        /// Initializes a new instance with given string values
        /// </summary>
        public NetVarNetworkConfigItem(string ipAdress, string port)
        {
            // Values are stored without checks; null or malformed address or port text is kept as
            // given.
            this._ipAddress = ipAdress;
            this._port = port;
        }

        #region INetVarNetworkConfigItem Member

        /// <summary>
        /// The ip address
        /// </summary>
        public string IPAddress
        {
            get
            {
                return this._ipAddress;
            }
            set
            {
                this._ipAddress = value;
            }
        }

        /// <summary>
        /// The Port to listen and send
        /// </summary>
        public string Port
        {
            get
            {
                return this._port;
            }
            set
            {
                this._port = value;
            }
        }

        /// <summary>
        /// Indicates if the default values are used
        /// </summary>
        public bool UseDefaultValues
        {
            get
            {
                return this._useDefaults;
            }
            set
            {
                this._useDefaults = value;
            }
        }

        /// <summary>
        /// Set and get the associated NetVarListIdentifierPair. If no associated NetVarListPAir is set, it returns null;
        /// </summary>
        public INetVarListIdentifierPair AssociatedListIdent
        {
            get
            {

                return this._associatedListIdent;
            }
            set
            {
                // The cast to the concrete pair type makes any other implementation of the
                // interface throw an InvalidCastException; null passes the cast and clears the
                // association.
                this._associatedListIdent = (NetVarListIdentifierPair)value;
            }
        }

        #endregion

        #region INetVarNetworkConfigItemCheckerInformation Member

        /// <summary>
        /// The checker properties read the same fields as the editable ones and have no setters.
        /// </summary>
        public string CIIPAddress
        {
            get { return this._ipAddress; }
        }

        public string CIPort
        {
            get { return this._port; }
        }

        public INetVarListIdentPairCheckerInformation CIAssociatedListIdent
        {
            get
            {

                return this._associatedListIdent;
            }
        }

        #endregion
    }
}
