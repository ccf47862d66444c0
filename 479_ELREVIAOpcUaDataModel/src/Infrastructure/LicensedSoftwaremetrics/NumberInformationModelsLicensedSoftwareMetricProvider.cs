/*
 * Tracks every OPC UA data model object in a project together with the application that owns it,
 * and reports the totals as a licensed software metric. Initialize scans all project objects and
 * builds the object-to-application map, and ObjectAdded and ObjectRemoved keep that map current
 * afterwards. Size counts all tracked objects, while Metrics groups them by application and yields
 * one entry per application with its count. ProductCode is the one the download-check provider
 * uses.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online.OnlineManager;
using PELTELOR.ElreVia.LicenseManagement;
using PELTELOR.ElreVia.ObjectManagerUtilities;

namespace ELREVIA.OpcUaDataModel.Infrastructure.LicensedSoftwaremetrics
{
    [TypeGuid("BB20D2DF-423F-44AA-83C8-18D6CE248AC3")]
    public class NumberInformationModelsLicensedSoftwareMetricProvider : ILicensedSoftwareMetricProvider2
    {
        /// <summary>
        /// Keys are data model object guids and values are owning application guids. The map is
        /// null until Initialize runs, so Available, Size, Metrics and the object callbacks need
        /// Initialize first.
        /// </summary>
        private Dictionary<Guid, Guid> _htMetricProviders; //DataModelObject->ApplicationObject
        /// <summary>
        /// Captured by Initialize and reused by CreateMetric and ObjectAdded, which receive no
        /// handle of their own.
        /// </summary>
        private int _iProjectHandle;

        /// <summary>
        /// Per-application entry. Its description is the application name and its size is the
        /// number of data model objects under it, with no unit and no sub-metrics.
        /// </summary>
        private sealed class NumberInformationModelsLicensedSoftwareMetric : ILicensedSoftwareMetric
        {
            internal NumberInformationModelsLicensedSoftwareMetric( string name, Icon icon, Guid objectGuid, ulong size )
            {
                Description = name;
                Icon = icon;
                ObjectGuid = objectGuid;
                Size = size;
            }

            public string Description { get; }
            public Icon Icon { get; }
            public ulong? Size { get; }
            public string Unit
            {
                get { return ""; }
            }

            public Guid ObjectGuid { get; }
            public IEnumerable<ILicensedSoftwareMetric> SubMetrics
            {
                get { return Array.Empty<ILicensedSoftwareMetric>(); }
            }
		}

        public string Description
        {
            get { return ELREVIA.OpcUaDataModel.Strings.NumberOfInformationModelInstancesLicensedSoftwareMetricProvider_Description; }
        }

        public ILicensedSoftwareMetricsCategory Category
        {
            get
			{
                return APEnvironment.CommuncationLicensedSoftwareMetricsCategory as ILicensedSoftwareMetricsCategory;
			}
        }

        public Icon Icon
        {
            get { return Icons.SymbolConfiguration; }
        }

		public bool Available
		{
			get { return _htMetricProviders.Count > 0; }
		}

		public ulong Size
		{
			// Total across all applications, e.g. two objects under application A and one under B
			// give 3.
			get { return (ulong)_htMetricProviders.Count; }
		}

        /// <summary>
        /// Looks up the application stub for its name and, when a frame exists, its icon. Without a
        /// frame the icon is null.
        /// </summary>
        private NumberInformationModelsLicensedSoftwareMetric CreateMetric(Guid appGuid, int value)
        {
            IMetaObjectStub mosApp =  APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, appGuid);
            string appName = APEnvironment.ObjectMgr.GetMetaObjectStub(_iProjectHandle, appGuid).Name;

            Icon icon = APEnvironment.Engine.Frame?.GetIconForObject(mosApp, false);
            return new NumberInformationModelsLicensedSoftwareMetric(appName, icon, appGuid, (ulong)value);
        }

        public IEnumerable<ILicensedSoftwareMetric> Metrics
        {
            get 
            {
                // Groups map entries by owning application, e.g. objects X and Y under A and Z
                // under B yield A with 2 and B with 1. The query is deferred, so each enumeration
                // reflects the map at that moment.
                return _htMetricProviders.GroupBy(kvp => kvp.Value,
                                                  kvp => kvp.Key)
                    .Select(g => CreateMetric(g.Key, g.Count())); 
            }
        }

        public string Unit
        {
            get { return ""; }
        }
        public int SortOrder
        {
            get { return 0; }
        }

        public IEnumerable<Type> RelevantObjectTypes => new[] { typeof(IOpcUaDataModelObject) };
        public bool IsRelevantObject(int nProjectHandle, Guid gdObject, Guid gdDevice)
        {
            // True exactly when the object's type implements IOpcUaDataModelObject. gdDevice is
            // not consulted.
            return GetRelevantMos(nProjectHandle, gdObject) != null;
        }


        /// <summary>
        /// Pairs a data model object's guid with its owning application's guid, or returns null for
        /// any other object type. The FindOwningObject result is used without a null check, so such
        /// an object needs an application above it.
        /// </summary>
        private KeyValuePair<Guid, Guid>? GetRelevantMos(int nProjectHandle, Guid gdObject)
        {
            var mos = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, gdObject);
            if (typeof(IOpcUaDataModelObject).IsAssignableFrom(mos.ObjectType))
            {
                var applicationGuid = APEnvironment.ObjectMgrUtilities.FindOwningObject(nProjectHandle, gdObject, typeof(IApplicationObject)).ObjectGuid;
                return new KeyValuePair<Guid, Guid>(mos.ObjectGuid, applicationGuid);
            }

            return null;
        }
           
        public ILicensedSoftwareMetricProvider Duplicate()
        {
            // The copy starts without a map or project handle and needs its own Initialize call.
            return new NumberInformationModelsLicensedSoftwareMetricProvider();
        }

        public void Initialize(int iProjectHandle, Guid gdDevice)
        {
            _iProjectHandle = iProjectHandle;
            var objectGuids = APEnvironment.ObjectMgr.GetAllObjects(iProjectHandle);

            // The anonymous pairs keep the nullable result, so non-relevant objects are filtered
            // out before Value unwraps it.
            var dataModelObjectGuids = objectGuids.Select(gd => new {gd, kvp = GetRelevantMos(iProjectHandle, gd)})
                                                  .Where(a => a.kvp != null)
                                                  .Select(a => a.kvp.Value);
            // Replaces any previous map entirely. ToDictionary throws ArgumentException if the
            // same object guid appears twice.
            _htMetricProviders = dataModelObjectGuids.ToDictionary(kvp => kvp.Key, kvp => kvp.Value);
        }

        public bool ObjectAdded(Guid gdObject, Guid gdParentObject)
        {
            var mosPair = GetRelevantMos(_iProjectHandle, gdObject);
            if (mosPair != null)
            {
                var kvp = (KeyValuePair<Guid, Guid>)mosPair;
                // Assigning through the indexer means re-adding a known object updates its
                // application instead of throwing.
                _htMetricProviders[kvp.Key] = kvp.Value;
                return true;
            }
            return false;
        }
         
        public bool ObjectRemoved(Guid gdObject)
        {
           // False for objects that were never tracked, such as anything that is not a data model
           // object.
           return _htMetricProviders.Remove(gdObject);
        }

        public bool ObjectRenamed(Guid gdObject)
        {
            // The map holds only guids and application names are read on demand in CreateMetric,
            // so a rename leaves the stored state unchanged.
            return false;
        }

        public void CodeChanged(Guid gdApplication, bool bClean)
        { }

        public uint ProductCode
        {
            get { return NumberInformationModelsLicensedSoftwareMetricCheckableDuringDownloadProvider.c_WibuProductCode; }
        }

        public string UnitLicenseLimit
        {
            get { return string.Empty; }
        }

        public double ConversionFactor
        {
            get { return 1; }
        }

        public bool SupportsObjectModified
        {
            get { return false; }
        }

        public bool ObjectModified(Guid gdObject)
        {
            return false;
        }

		public string GetMetricSizeToolTipText(bool bChildNode)
		{
			return string.Empty;
		}
	}
}
