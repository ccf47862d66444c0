/*
 * Holds an add-on's Guid, version and installation date. All three are set once in the constructor
 * and, having private setters, are not changed afterwards by any member shown.
 */
using System;
using Microsoft.Win32;
using Lanrovel.Engineering.OEMManagement;

namespace Lanrovel.Engineering.AddOns
{
    // ****************************************************************************************************************

    internal class AddOnInfo
    {
        internal AddOnInfo(Guid id, Version version, DateTime installationDate)
        {
            this.Id = id;
            this.Version = version;
            this.InstallationDate = installationDate;
        }

        public Guid Id { get; private set; }

        public Version Version { get; private set; }

        public DateTime InstallationDate { get; private set; }
    }
}
