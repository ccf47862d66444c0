/*
 * Presents one licence entry from a CodeMeter container as an ILicenseInfo3. Firm and product
 * codes come from the box entry, while name, counters, feature map, times and quantity are looked
 * up by kind in the entry data array. A missing entry yields 0, null or DateTime.MinValue instead
 * of an error. The container name decides the network flags, and the issued flag together with the
 * expiration time decides State. The class changes nothing after construction.
 */
using CodeMeter;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>
    /// A licence found in a container: the box entry and the entry data the runtime reported for it.
    /// </summary>
    public class CodeMeterLicenseInfo : ILicenseInfo3
    {
        /// <summary>
        /// boxEntry is required. A null entryData is replaced by an empty array, so every lookup
        /// then simply finds nothing.
        /// </summary>
        public CodeMeterLicenseInfo(CmBoxEntry2 boxEntry, CmEntryData[] entryData, bool bIssued, string stContainer)
        {
            if (boxEntry == null)
                throw new ArgumentNullException("boxEntry");
            _boxEntry = boxEntry;
            _entryData = entryData ?? new CmEntryData[0];
            _bIssued = bIssued;
            Container = stContainer;
        }

        /// <summary>"mask-serial" of the container on a server, or null for a local dongle.</summary>
        public string Container { get; private set; }

        public uint FirmCode { get { return _boxEntry.FirmCode; } }
        public uint ProductCode { get { return _boxEntry.ProductCode; } }
        /// <summary>
        /// Name is the text of the first entry of kind Text, or null when there is none.
        /// </summary>
        public string Name { get { CmEntryData d = Find(CmEntryData.Kind.Text); return d != null ? d.Text : null; } }
        /// <summary>
        /// Description, Company and the activation contacts are not read from the entry data and
        /// are null for every instance.
        /// </summary>
        public string Description { get { return null; } }
        public string Company { get { return null; } }
        public string ActivationUrl { get { return null; } }
        public string ActivationMail { get { return null; } }
        public uint UnitCounter { get { return Value(CmEntryData.Kind.UnitCounter); } }
        public uint UsagePeriod { get { return Value(CmEntryData.Kind.UsagePeriod); } }
        public uint FeatureMap { get { return Value(CmEntryData.Kind.FeatureMap); } }
        public DateTime ActivationTime { get { return Time(CmEntryData.Kind.ActivationTime); } }
        public DateTime ExpirationTime { get { return Time(CmEntryData.Kind.ExpirationTime); } }
        public DateTime MaintenanceStart { get { return Time(CmEntryData.Kind.MaintenancePeriodStart); } }
        public DateTime MaintenanceEnd { get { return Time(CmEntryData.Kind.MaintenancePeriodEnd); } }
        /// <summary>
        /// Network use and AP status both follow only from whether a container name was given.
        /// </summary>
        public bool AllowNetwork { get { return Container != null; } }
        /// <summary>
        /// A found licence reports just its own firm code, and each get builds a new list.
        /// </summary>
        public List<uint> FirmCodes { get { return new List<uint> { FirmCode }; } }
        /// <summary>An AP licence is one served by a licence server.</summary>
        public bool IsAPLicense { get { return Container != null; } }

        /// <summary>Active when the access was granted at once; Inactive when it needed force or expired.</summary>
        public LicenseState State
        {
            get
            {
                // MinValue means no expiration entry was found, so such a licence is never
                // inactive for being expired. For example, an issued licence that expired
                // yesterday gives Inactive, while an issued one with no expiration entry gives
                // Active.
                DateTime expiration = ExpirationTime;
                if (expiration != DateTime.MinValue && expiration < DateTime.Now)
                    return LicenseState.Inactive;
                return _bIssued ? LicenseState.Active : LicenseState.Inactive;
            }
        }

        /// <summary>
        /// Returns true only when a LicenseQuantity entry exists. Its Value becomes the quantity
        /// and its Text the addition; otherwise the outputs are 0 and null.
        /// </summary>
        public bool GetQuantity(out uint nQuantity, out string stAddition)
        {
            CmEntryData d = Find(CmEntryData.Kind.LicenseQuantity);
            nQuantity = d != null ? d.Value : 0u;
            stAddition = d != null ? d.Text : null;
            return d != null;
        }

        private CmEntryData Find(CmEntryData.Kind kind)
        {
            // Takes the first non-null entry whose Ctrl matches, so later entries of the same kind
            // are ignored.
            return Array.Find(_entryData, d => d != null && d.Ctrl == kind);
        }

        private uint Value(CmEntryData.Kind kind)
        {
            CmEntryData d = Find(kind);
            return d != null ? d.Value : 0u;
        }

        private DateTime Time(CmEntryData.Kind kind)
        {
            CmEntryData d = Find(kind);
            return d != null ? d.Time : DateTime.MinValue;
        }

        private readonly CmBoxEntry2 _boxEntry;
        private readonly CmEntryData[] _entryData;
        private readonly bool _bIssued;
    }
}
