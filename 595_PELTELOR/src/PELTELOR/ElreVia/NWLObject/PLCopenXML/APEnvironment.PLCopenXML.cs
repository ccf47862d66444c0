// The PLCopenXML members of APEnvironment and its DependencyBag (moved here unchanged from APEnvironment.cs and
// DependencyBag.cs): only the PLCopenXML body export and import use them, and they name 370's contracts.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.ComponentModel;

namespace PELTELOR.ElreVia.NWLObject
{
    internal static partial class APEnvironment
    {
        /// <summary>
        /// Each read goes through s_bag.Value to the injected provider and returns that provider's
        /// Value, so nothing is cached in this class.
        /// </summary>
        public static IEnumerable<IPLCopenXMLAddDataProviderNWL> AddDataProviders
        {
            get { return s_bag.Value.AddDataProvidersProvider.Value; }
        }

        public static IEnumerable<IPLCopenXMLAddDataReaderNWL> AddDataReaders
        {
            get { return s_bag.Value.AddDataReadersProvider.Value; }
        }
        
        /// <summary>
        /// Typed as object, so callers must cast the importer themselves; the property passes the
        /// provider's Value through unchanged.
        /// </summary>
        public static object PlcOpenXmlBodyImporterLadder2OrNull
        {
            get { return s_bag.Value.PlcOpenXmlBodyImporterLadder2Provider.Value; }
        }
    }

    internal partial class DependencyBag
    {
        /// <summary>
        /// Shared and Optional are set on all three injection attributes in this part; the setters
        /// are private, so no outside code assigns these providers.
        /// </summary>
        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLAddDataProviderNWL> AddDataProvidersProvider
        {
            get;
            private set;
        }

        [InjectMultipleInstances(Shared = true, Optional = true)]
        public ISharedMultipleInstancesProvider<IPLCopenXMLAddDataReaderNWL> AddDataReadersProvider
        {
            get;
            private set;
        }

        /// <summary>
        /// Unlike the two multiple-instance providers above, this one takes a single instance,
        /// picked by the guid in its attribute and handed out as a plain object.
        /// </summary>
        [InjectSpecificInstance("{073E57DA-C372-415F-8AE5-15CCF131EA0D}", Shared = true, Optional = true)]
        public ISharedSingleInstanceProvider<object> PlcOpenXmlBodyImporterLadder2Provider
        {
            get;
            private set;
        }
    }
}
