/*
 * Describes one CodeMeter server by address and an optional runtime version. Only the exact string
 * "localhost" counts as not remote.
 */
using System;

namespace LicenseManager
{
    public class CmServer
    {
        private Version _version;

        public CmServer(string ipAddress)
            :this(ipAddress, null)
        {
            
        }

        public CmServer(string ipAddress, Version version)
        {
            IpAddress = ipAddress;
            _version = version;

            if (ipAddress == "localhost")
            {
                this.IsRemote = false;
            }
            else
            {
                this.IsRemote = true;
            }
        }

        public string IpAddress { get; }

        public Version Version
        {
            get { return _version; }
        }

        public bool IsRemote { get; }

        /// <summary>
        /// False when no version was read. Otherwise all four parts are compared: 6.10.2000.201 is
        /// too old, while 6.10.2001.0 and 7.0 pass.
        /// </summary>
        public bool HasRequiredVersion
        {
            get
            {
                if (_version == null)
                {
                    return false;
                }

                Version requiredVersion = new Version("6.10.2000.202");

                if (_version.CompareTo(requiredVersion) < 0)
                {
                    return false;
                }

                return true;
            }
        }
    }
}
