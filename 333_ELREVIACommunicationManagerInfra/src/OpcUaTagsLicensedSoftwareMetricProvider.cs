/*
 * Tracks OPC UA tag counts per application below one device for license metering. Initialize
 * records each application under the device and then attaches every relevant tag provider object
 * to the application it lies under. ObjectAdded and ObjectRemoved keep that two-level map current
 * as the project changes. Sizes are not cached: each OpcUaTagsLicensedSoftwareMetric reads its
 * object's TagCount on demand, and the application and provider totals sum those reads. Initialize
 * must run first, because it sets the project handle that later lookups use.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.CommunicationManager.Infrastructure.LicensedSoftwareMetrics
{
    /// <summary>
    /// Leaf metric for one tag provider object. It stores only the project handle and guid, and
    /// resolves the object every time Size is read.
    /// </summary>
    internal class OpcUaTagsLicensedSoftwareMetric : ILicensedSoftwareMetric
    {
        private readonly int _iProjectHandle;
        private Guid _gdObject;

        internal OpcUaTagsLicensedSoftwareMetric(int iProjectHandle, Guid gdObject, string name, Icon icon)
        {
            _iProjectHandle = iProjectHandle;
            _gdObject = gdObject;
            Description = name;
            Icon = icon;
        }

        public string Description { get; set; }

        public Icon Icon { get; }

        public ulong? Size
        {
            get
            {
                try
                {
                    // A deleted object yields null instead of an exception, and the summing totals
                    // treat null as contributing nothing.
                    if (!APEnvironment.ObjectMgr.ExistsObject(_iProjectHandle, ObjectGuid))
                        return null;
                    var provider = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, ObjectGuid).Object as IOpcUaTagLicensedSoftwareMetricsProvider;
                    // The result is null when the object is not a tag provider.
                    return provider?.TagCount;
                }
                catch (Exception ex)
                {
                    // Any failure while reading is written to the trace and reported as null, so
                    // it does not propagate out of the Size getter.
                    Trace.WriteLine($"Failed to retrieve the tag count: {ex}");
                    return null;
                }
            }
        }

        public string Unit => "";

        public Guid ObjectGuid => _gdObject;

        public IEnumerable<ILicensedSoftwareMetric> SubMetrics => Array.Empty<ILicensedSoftwareMetric>();
    }

    [TypeGuid("{88888888-9037-4f9d-94d7-d0adc0a85ec6}")]
    public class OpcUaTagsLicensedSoftwareMetricProvider : ILicensedSoftwareMetricProvider2
    {
        private int _iProjectHandle;
        /// <summary>
        /// Keyed by application object guid. Each value holds the tag metrics for provider objects
        /// under that application.
        /// </summary>
        private readonly Dictionary<Guid, ApplicationOpcUaTagsLicensedSoftwareMetric> _htApplicationMetricProviders =
            new Dictionary<Guid, ApplicationOpcUaTagsLicensedSoftwareMetric>();

        private void ConsiderOpcUaTagMetricsProvider(PELTELOR.ElreVia.Core.Objects.IMetaObject m, IOpcUaTagLicensedSoftwareMetricsProvider metricProvider)
        {
            // A provider that lies below no recorded application is dropped. For this reason
            // applications must be recorded before providers are considered, as Initialize does.
            var alsm = FindApplicationOpcUaTagsLicensedSoftwareMetric(m.ObjectGuid);
            string stObjectName = GetObjectName(m);
            if (alsm == null)
                return;
            alsm.ConsiderOpcUaTagMetricsProvider(m, new OpcUaTagsLicensedSoftwareMetric(m.ProjectHandle, m.ObjectGuid, stObjectName, metricProvider.Icon));
        }

        private bool ConsiderApplication(IMetaObject mo)
        {
            var mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(mo.ProjectHandle, mo.ObjectGuid);
            return ConsiderApplication(mosApp);
        }

        /// <summary>
        /// Records only application objects, once per guid, and returns true only for a newly added
        /// application. The icon is null when no frame is available.
        /// </summary>
        private bool ConsiderApplication(IMetaObjectStub appMos)
        {
            if (!typeof(IApplicationObject).IsAssignableFrom(appMos.ObjectType))
                return false;
            if (!_htApplicationMetricProviders.ContainsKey(appMos.ObjectGuid))
            {
                Icon icon = APEnvironment.Engine.Frame?.GetIconForObject(appMos, false);
                _htApplicationMetricProviders[appMos.ObjectGuid] = new ApplicationOpcUaTagsLicensedSoftwareMetric(appMos.Name, icon, appMos.ObjectGuid);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Linear scan that returns the first recorded application that HasParent reports as above
        /// the object, or null. It uses _iProjectHandle, so Initialize must have run.
        /// </summary>
        private ApplicationOpcUaTagsLicensedSoftwareMetric FindApplicationOpcUaTagsLicensedSoftwareMetric(Guid gdObject)
        {
            var mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, gdObject);
            foreach (KeyValuePair<Guid, ApplicationOpcUaTagsLicensedSoftwareMetric> appOpcUaTagsLsmPair in _htApplicationMetricProviders)
            {
                var mosApp = APEnvironment.ObjectMgr.GetMetaObjectStub(mosObject.ProjectHandle, appOpcUaTagsLsmPair.Key);
                if (APEnvironment.ObjectMgrUtilities.HasParent(mosObject, mosApp))
                    return appOpcUaTagsLsmPair.Value;
            }
            return null;
        }

        /// <summary>
        /// Prefers the localized display name when the object offers one, otherwise uses the
        /// object's plain name.
        /// </summary>
        private string GetObjectName(IMetaObject mo)
        {
            if (mo.Object is IHasLocalizedDisplayName ldn)
            {
                return ldn.LocalizedDisplayName;
            }
            else
            {
                return mo.Name;
            }
        }

        public string Description => Strings.OpcUaTagsLicensedSoftwareMetricProvider_Description;

        public ILicensedSoftwareMetricsCategory Category => APEnvironment.CommuncationLicensedSoftwareMetricsCategory as ILicensedSoftwareMetricsCategory;

        public Icon Icon => Icons.Cloud;

        /// <summary>
        /// True as soon as one application is recorded, even if that application has no tag
        /// providers.
        /// </summary>
        public bool Available => _htApplicationMetricProviders.Any();

        public ulong Size
        {
            get
            {
                // Uses the same null-skipping sum as the application level. For example,
                // applications totalling 8 and 0 tags give 8.
                ulong size = 0;
                foreach (var appOpcUaTagsLsm in _htApplicationMetricProviders.Values)
                {
                    var value = appOpcUaTagsLsm.Size;
                    if (value != null)
                        size += (ulong)value;
                }

                return size;
            }
        }

        public IEnumerable<ILicensedSoftwareMetric> Metrics => _htApplicationMetricProviders.Values;

        public string Unit => "";

        public int SortOrder => 0;

        /// <summary>
        /// Both types are listed because both applications and tag providers change the map.
        /// </summary>
        public IEnumerable<Type> RelevantObjectTypes => new[] { typeof(IOpcUaTagLicensedSoftwareMetricsProvider), typeof(IApplicationObject) };

        /// <summary>
        /// Applications always count as relevant. Provider objects count only when they report
        /// IsRelevantObject, which requires reading the object.
        /// </summary>
        public bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice)
        {
            var mosObject = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
            if (typeof(IApplicationObject).IsAssignableFrom(mosObject.ObjectType))
                return true;
            if (!typeof(IOpcUaTagLicensedSoftwareMetricsProvider).IsAssignableFrom(mosObject.ObjectType))
                return false;
            var p = APEnvironment.ObjectMgr.GetObjectToRead(mosObject.ProjectHandle, mosObject.ObjectGuid).Object as IOpcUaTagLicensedSoftwareMetricsProvider;
            return p != null && p.IsRelevantObject;
        }

        public ILicensedSoftwareMetricProvider Duplicate()
        {
            // Returns a fresh instance with an empty map and no project handle. Nothing is copied,
            // so Initialize must be called on the result.
            return new OpcUaTagsLicensedSoftwareMetricProvider();
        }

        public void Initialize(int iProjectHandle, Guid gdDevice)
        {
            // Stored first because FindApplicationOpcUaTagsLicensedSoftwareMetric and the change
            // handlers rely on it.
            _iProjectHandle = iProjectHandle;
            var mosDevice = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdDevice);
            // Applications are recorded before providers are scanned, because providers attach
            // only to applications that are already recorded.
            foreach (var mosApp in APEnvironment.ObjectMgrUtilities
                .GetAllMetaObjectStubs(iProjectHandle, typeof(IApplicationObject))
                .Where(mos => APEnvironment.ObjectMgrUtilities.HasParent(mos, mosDevice)))
                ConsiderApplication(mosApp);

            // Walks every object in the project, not only those under the device. Providers
            // outside the recorded applications are dropped inside
            // ConsiderOpcUaTagMetricsProvider.
            foreach (IMetaObjectStub mosOpa in APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle).Select(gd => APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gd)).Where(mos => typeof(IOpcUaTagLicensedSoftwareMetricsProvider).IsAssignableFrom(mos.ObjectType)))
            {
                var mo = APEnvironment.ObjectMgr.GetObjectToRead(mosOpa.ProjectHandle, mosOpa.ObjectGuid);
                if (!(mo.Object is IOpcUaTagLicensedSoftwareMetricsProvider provider) || !provider.IsRelevantObject)
                    continue;
                ConsiderOpcUaTagMetricsProvider(mo, provider);
            }
        }

        public bool ObjectAdded(Guid gdObject, Guid gdParentObject)
        {
            // Providers are tested before applications. A provider returns true even when no
            // recorded application owns it, and IsRelevantObject is not consulted on this path.
            if (APEnvironment.ObjectMgr.ExistsObject(_iProjectHandle, gdObject))
            {
                var mo = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, gdObject);
                if (mo.Object is IOpcUaTagLicensedSoftwareMetricsProvider provider)
                {
                    ConsiderOpcUaTagMetricsProvider(mo, provider);
                    return true;
                }

                if (ConsiderApplication(mo))
                    return true;
            }

            return false;
        }

        public bool ObjectRemoved(Guid gdObject)
        {
            // Provider entries are tried first, and the first application that held the guid ends
            // the search. Otherwise the guid is tried as an application, and removing it drops its
            // whole group of tag metrics.
            foreach (ApplicationOpcUaTagsLicensedSoftwareMetric appOpcUaTagsLsm in _htApplicationMetricProviders.Values)
            {
                if (appOpcUaTagsLsm.RemoveMetricProvider(gdObject))
                    return true;
            }

            if (_htApplicationMetricProviders.ContainsKey(gdObject))
            {
                _htApplicationMetricProviders.Remove(gdObject);
                return true;
            }
            return false;
        }

        public bool ObjectRenamed(Guid gdObject)
        {
            // Returns true when the renamed object lies under a recorded application. Names stored
            // in the metrics are not updated here.
            ApplicationOpcUaTagsLicensedSoftwareMetric appOpcUaTagsLsm = FindApplicationOpcUaTagsLicensedSoftwareMetric(gdObject);
            if (appOpcUaTagsLsm == null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Nothing is done here, because sizes are read live from the objects.
        /// </summary>
        public void CodeChanged(Guid gdApplication, bool bClean)
        {
        }

        /// <summary>
        /// Uses the same product code constant as the download-time provider.
        /// </summary>
        public uint ProductCode => (uint) OpcUaTagsLicensedSoftwareMetricCheckableDuringDownloadProvider.c_WibuProductCode;

        public string UnitLicenseLimit => string.Empty;

        public double ConversionFactor => 1.0;

        public bool SupportsObjectModified => true;

        /// <summary>
        /// Reports whether the modified object is a tag provider that opts into modification
        /// handling. The map itself is left unchanged.
        /// </summary>
        public bool ObjectModified(Guid gdObject)
        {
            var p = APEnvironment.ObjectMgr.GetObjectToRead(_iProjectHandle, gdObject).Object as IOpcUaTagLicensedSoftwareMetricsProvider;
            return p != null && p.SupportsObjectModified;
        }

        /// <summary>
        /// No tooltip text is supplied for either root or child nodes.
        /// </summary>
        public string GetMetricSizeToolTipText(bool bChildNode)
        {
            return string.Empty;
        }
    }
}
