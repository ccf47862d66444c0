using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Contracts;
using Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci.Resources;

namespace Lanrovel.Communication.Ld2.Service.Driver.Protocol.Gci
{
    /// <summary>
    ///     A GCI service information object.
    /// </summary>
    public partial class ServicesProvider
    {
        private readonly GciServiceId[] basicServices;

        private static readonly Entry[] Services;

        static ServicesProvider()
        {
            // Collects every static field of the service id type that carries a support attribute
            // with a nonzero mask; fields without the attribute or with a zero mask are dropped.
            Services = typeof(GciServiceId).GetFields()
                .Where(i => i.IsStatic)
                .Select(i => new Entry((GciServiceId) i.GetRawConstantValue(), i.GetCustomAttribute<GciSupportAttribute>()))
                .Where(e => e.IsValid)
                .ToArray();
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="ServicesProvider" /> class.
        /// </summary>
        /// <param name="grantedServices">The service ids need no support from the device, as the protocol is grating them for free</param>
        public ServicesProvider(params GciServiceId[] grantedServices)
        {
            // Held by reference, not copied, and always reported as supported even when the device
            // lists nothing.
            basicServices = grantedServices;
        }

        /// <summary>
        ///     Gets the number of service identifiers known by the protocol
        /// </summary>
        public int KnownServiceCount => Services.Length + basicServices.Length;

        /// <summary>
        ///     Gets all supported service id's for this instance.
        /// </summary>
        /// <param name="info">The device info containing the supported service id's</param>
        /// <returns><see cref="SupportedServicesResult" />Supported services result</returns>
        public SupportedServicesResult GetSupportedServices(SupportedServicesData info)
        {
            var cache = new List<GciServiceId>(basicServices);
            // A device that reports no slots still gets the granted services, returned in the
            // order they were passed and without removing duplicates.
            if (info.SuppSvc == null || info.SuppSvc.Length == 0)
            {
                return new SupportedServicesResult(cache.ToArray());
            }

            for (var i = 0; i < info.SuppSvc.Length; i++)
            {
                // Each slot is a bit field; for example, slot 1 with value 0x5 matches entries of
                // slot 1 whose mask shares bit 0 or bit 2.
                cache.AddRange(Services.Where(e => e.SlotIndex == i && (info.SuppSvc[i] & e.Mask) != 0).Select(e => e.Id));
            }

            // Granted ids may also come from the device bits, so duplicates are removed and the
            // result is sorted by id value.
            var result = cache.Distinct().OrderBy(a => a).ToArray();
            return new SupportedServicesResult(result);
        }

        #region Nested type: Entry

        private partial class Entry
        {
            public Entry(GciServiceId id, GciSupportAttribute support)
            {
                Id = id;
                // Fields without the attribute get a zero mask and are dropped as invalid.
                Mask = support?.Mask ?? 0;
                SlotIndex = (int) (support?.Slot ?? GciParameterSlot.P1);
            }

            public GciServiceId Id { get; }

            public bool IsValid => Mask != 0;

            public uint Mask { get; }

            public int SlotIndex { get; }
        }

        #endregion
    }
}
