/*
 * Groups the OPC UA tag metrics found under one application object. Entries are added and removed
 * by the guid of the tag provider object, and the application's Size is the sum of their sizes.
 * OpcUaTagsLicensedSoftwareMetricProvider creates one instance per application and routes added
 * and removed objects to it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.CommunicationManager.Infrastructure.LicensedSoftwareMetrics
{
    [DebuggerDisplay("{Description}")]
    class ApplicationOpcUaTagsLicensedSoftwareMetric : ILicensedSoftwareMetric
    {
        private readonly Dictionary<Guid, OpcUaTagsLicensedSoftwareMetric> _htMetricProviders =
            new Dictionary<Guid, OpcUaTagsLicensedSoftwareMetric>();

        internal ApplicationOpcUaTagsLicensedSoftwareMetric(string stName, Icon icon, Guid gdObject)
        {
            Description = stName;
            Icon = icon;
            ObjectGuid = gdObject;
        }

        /// <summary>
        /// Keeps the first metric registered for an object guid. A later call with the same guid is
        /// ignored and does not replace it.
        /// </summary>
        internal void ConsiderOpcUaTagMetricsProvider(PELTELOR.ElreVia.Core.Objects.IMetaObject m, OpcUaTagsLicensedSoftwareMetric lsm)
        {
            Guid gd = m.ObjectGuid;
            if (!_htMetricProviders.ContainsKey(gd))
            {
                _htMetricProviders[gd] = lsm;
            }
        }

        /// <summary>
        /// Returns true only when the guid was present, so the caller can stop searching the other
        /// applications.
        /// </summary>
        internal bool RemoveMetricProvider(Guid gdObject)
        {
            if (_htMetricProviders.ContainsKey(gdObject))
            {
                _htMetricProviders.Remove(gdObject);
                return true;
            }

            return false;
        }

        public string Description { get; set; }

        public Icon Icon { get; private set; }

        public ulong? Size
        {
            get
            {
                // Entries whose Size is null are skipped. For example, sizes 5, null and 3 give 8.
                // With no entries the result is 0, never null.
                ulong size = 0;

                foreach (OpcUaTagsLicensedSoftwareMetric lsm in _htMetricProviders.Values)
                {
                    ulong? value = lsm.Size;
                    if (value != null)
                        size += (ulong)value;
                }

                return size;
            }
        }

        public string Unit => "";

        public Guid ObjectGuid { get; private set; }

        /// <summary>
        /// Child entries are listed ordered by description, not in insertion order.
        /// </summary>
        public IEnumerable<ILicensedSoftwareMetric> SubMetrics => 
            _htMetricProviders.Values.OrderBy(lsm => lsm.Description);
    }
}
