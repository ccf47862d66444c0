/*
 * Parses the TPF document version, accepting an optional leading v in either case, and wraps any
 * parse failure in a TCIException.
 */
using System;
using Lanrovel.Engineering.TCI.Contracts.Model.TPF;

namespace Lanrovel.Implementations.TCI.TPF.Elements
{

    internal class TpfDocumentInfo : ITpfDocumentInfo
    {
        public TpfDocumentInfo(string versionValue)
        {
            if (versionValue.StartsWith("v", StringComparison.OrdinalIgnoreCase))
            {
                versionValue = versionValue.Substring(1);
            }
            try
            {
                this.Version = new Version(versionValue);
            }
            catch (Exception innerException)
            {
                throw new TCIException("Invalid version at tpf document info", innerException);
            }
        }

        public Version Version { get; private set; }

        public bool IsVersion1Dot1
        {
            get
            {
                // System.Version equality counts unset parts, so "1.1" or "v1.1" matches here but
                // "1.1.0" does not.
                return this.Version == new Version(1, 1);
            }
        }
    }

}
