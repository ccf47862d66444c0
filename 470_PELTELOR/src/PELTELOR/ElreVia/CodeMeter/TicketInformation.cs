/*
 * Turns a licence gateway reply into a ticket object, with one constructor for each of two reply
 * forms. Each constructor maps the JSON result into private data classes that implement the
 * ticket, licence, licensing system, activation scheme and activation interfaces, replacing absent
 * arrays with empty ones. Both end by building CmActIdToFirmCodes through CollectFirmCodes, which
 * maps activation IDs to the firm codes they go with. The public properties are set only during
 * construction, and those a reply form does not carry keep their default values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.CodeMeter.Communication554;
using WibuLcGatewayApi;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>
    /// A ticket as the licence gateway describes it, read from either reply form: the ticket
    /// information of the gateway (JsonGetTicketInformation) or that of the 5.54 gateway
    /// (JsonTicketInformation, whose licences name container types instead of licensing systems).
    /// </summary>
    internal class TicketInformation : ITicketInformation
    {
        /// <summary>
        /// Copies the result's fields one to one and rebuilds the nested licences, systems, schemes
        /// and activations as the private classes below.
        /// </summary>
        internal TicketInformation(JsonGetTicketInformation json)
        {
            var result = json.Result;
            TicketIdentification = result.ticketIdentification;
            CustomerIdentification = result.customerIdentification;
            ClientIdentification = result.clientIdentification;
            CreationDate = result.creationDate;
            TempBlocked = result.tempBlocked;
            OrderIdentification = result.orderIdentification;
            OrderId = result.orderId;
            TicketLicenseCount = result.ticketLicenseCount;
            // Every nested array the reply leaves out, down to the operating systems of a scheme,
            // becomes an empty list or array instead of null. Consumers can therefore iterate
            // these collections without null checks.
            TicketLicenses = (result.ticketLicense ?? new JsonGetTicketInformation.JsonGetTicketInformationResult.JsonTicketLicense[0])
                .Select(l => (ITicketLicense)new TicketLicense
                {
                    TicketLicenseId = l.ticketLicenseId,
                    TicketLicenseId2 = (uint)l.ticketLicenseId,
                    TicketIdentificationExt = l.ticketIdentificationExt,
                    Url = l.url,
                    Name = l.name,
                    ItemIdentification = l.itemIdentification,
                    ReturnAllowed = l.returnAllowed,
                    ReturnType = l.returnType,
                    SplitAllowed = l.splitAllowed,
                    ActivationType = l.activationType,
                    ActivationCountCurrent = l.activationCountCurrent,
                    NextActivation = l.nextActivation,
                    SplitLicenseQuantity = l.splitLicenseQuantity,
                    LicensingSystemSwitchAllowed = l.licensingSystemSwitchAllowed,
                    CanBeActivated = l.canBeActivated,
                    LicensingSystems = (l.licensingSystem ?? new JsonGetTicketInformation.JsonGetTicketInformationResult.JsonTicketLicense.JsonLicensingSystem[0])
                        .Select(s => (ILicensingSystem)new LicensingSystem
                        {
                            Id = s.id,
                            Name = s.name,
                            FirmCode = s.firmCode,
                            ActivationCountMax = s.activationCountMax,
                            TelephoneId = s.telephoneId,
                            ActivationCountCurrent = s.activationCountCurrent,
                            CanBeActivated = s.canBeActivated,
                            ActivationSchemes = (s.activationScheme ?? new JsonGetTicketInformation.JsonGetTicketInformationResult.JsonTicketLicense.JsonLicensingSystem.JsonActivationScheme[0])
                                .Select(a => (ILicenseActivationSceme)new LicenseActivationSceme
                                {
                                    Name = a.name,
                                    CmActId = a.cmActId,
                                    ActivationMethod = a.activationMethod,
                                    OperatingSystem = a.operatingSystem ?? new string[0]
                                }).ToList()
                        }).ToList(),
                    Activations = (l.activation ?? new JsonGetTicketInformation.JsonGetTicketInformationResult.JsonTicketLicense.JsonActivation[0])
                        .Select(a => (ILicenseActivation)new LicenseActivation
                        {
                            ActivationId = a.activationId,
                            ActivationStatus = a.activationStatus,
                            CmBoxSerial = a.cmBoxSerial,
                            Comment = a.comment,
                            FirmCode = a.firmCode,
                            ActivationDate = a.activationDate,
                            Kind = a.kind
                        }).ToList()
                }).ToList();
            // Maps each scheme's CmActId to the firm codes of the licensing systems offering it,
            // across all licences. For example, schemes with CmActId X under systems with firm
            // codes 10, 20 and again 10 give X mapped to 10 and 20.
            CmActIdToFirmCodes = CollectFirmCodes(TicketLicenses.SelectMany(l => l.LicensingSystems)
                .SelectMany(s => s.ActivationSchemes.Select(a => new KeyValuePair<string, uint>(a.CmActId, s.FirmCode))));
        }

        /// <summary>
        /// The 5.54 gateway lists one ticket; each licence names the container types it can be
        /// activated on (as licensing systems) and the container it is activated on, if any.
        /// </summary>
        internal TicketInformation(JsonTicketInformation info)
        {
            var result = info.result;
            // Only the first ticket is read. With no tickets array or an empty one, ticket is null
            // and the object has a null identification, is not blocked and has no licences.
            JsonTicket ticket = result.tickets != null ? result.tickets.FirstOrDefault() : null;
            JsonCmContainerType[] containerTypes = result.cmcontainertypes ?? new JsonCmContainerType[0];
            TicketIdentification = ticket != null ? ticket.Id : null;
            TempBlocked = ticket != null && ticket.TempBlocked;
            TicketLicenses = (ticket != null && ticket.Licenses != null ? ticket.Licenses : new JsonLicense[0])
                .Select(l => (ITicketLicense)new TicketLicense
                {
                    TicketLicenseId = (int)l.Id,
                    TicketLicenseId2 = l.Id,
                    TicketIdentificationExt = ticket.Id,
                    Name = l.Name,
                    ItemIdentification = l.ItemId,
                    ReturnAllowed = l.ActionDeactivate,
                    SplitAllowed = l.ActionSplitLicenses,
                    CanBeActivated = l.ActionActivate,
                    ActivationCountCurrent = l.CmContainer != null ? 1 : 0,
                    LicensingSystems = containerTypes.Where(t => l.CmContainerTypeIds != null && l.CmContainerTypeIds.Contains(t.Id))
                        .Select(t => (ILicensingSystem)new LicensingSystem
                        {
                            Id = (int)t.Id,
                            Name = t.Name,
                            FirmCode = t.FirmCode,
                            CanBeActivated = l.ActionActivate.ToString(),
                            ActivationSchemes = new List<ILicenseActivationSceme> { new LicenseActivationSceme { Name = t.Name, CmActId = t.CmActId, OperatingSystem = new string[0] } }
                        }).ToList(),
                    Activations = l.CmContainer == null ? new List<ILicenseActivation>() : new List<ILicenseActivation>
                    {
                        new LicenseActivation
                        {
                            CmBoxSerial = l.CmContainer,
                            Comment = l.ItemComment,
                            FirmCode = (result.cmcontainers ?? new JsonCmContainer[0]).Where(c => c.CmSerial == l.CmContainer).Select(c => (long)c.FirmCode).FirstOrDefault(),
                            ActivationDate = l.ActivationDate.HasValue ? l.ActivationDate.Value.ToString() : null
                        }
                    }
                }).ToList();
            // Counted from the licences read, since this reply form gives no count of its own.
            TicketLicenseCount = TicketLicenses.Count;
            // Here the map is built from all container types in the reply, not only those that
            // some licence lists.
            CmActIdToFirmCodes = CollectFirmCodes(containerTypes.Select(t => new KeyValuePair<string, uint>(t.CmActId, t.FirmCode)));
        }

        /// <summary>
        /// Drops pairs whose key is null or empty, groups the rest by key, and lists each key's
        /// firm codes with duplicates removed. Empty input gives an empty dictionary.
        /// </summary>
        private static IDictionary<string, IEnumerable<uint>> CollectFirmCodes(IEnumerable<KeyValuePair<string, uint>> pairs)
        {
            return pairs.Where(p => !string.IsNullOrEmpty(p.Key)).GroupBy(p => p.Key)
                .ToDictionary(g => g.Key, g => (IEnumerable<uint>)g.Select(p => p.Value).Distinct().ToList());
        }

        public string TicketIdentification { get; private set; }
        public string CustomerIdentification { get; private set; }
        public string ClientIdentification { get; private set; }
        public string CreationDate { get; private set; }
        public bool TempBlocked { get; private set; }
        public string OrderIdentification { get; private set; }
        public long OrderId { get; private set; }
        public IList<ITicketLicense> TicketLicenses { get; private set; }
        public int TicketLicenseCount { get; private set; }
        public IDictionary<string, IEnumerable<uint>> CmActIdToFirmCodes { get; private set; }

        /// <summary>
        /// The constructors fill these plain data classes through object initializers. Members that
        /// a reply form does not supply stay null, 0 or false.
        /// </summary>
        private class TicketLicense : ITicketLicense
        {
            public int TicketLicenseId { get; set; }
            public uint TicketLicenseId2 { get; set; }
            public string Name { get; set; }
            public string ItemIdentification { get; set; }
            public bool ReturnAllowed { get; set; }
            public string ReturnType { get; set; }
            public bool SplitAllowed { get; set; }
            public string ActivationType { get; set; }
            public int ActivationCountCurrent { get; set; }
            public string NextActivation { get; set; }
            public IList<ILicensingSystem> LicensingSystems { get; set; }
            public IList<ILicenseActivation> Activations { get; set; }
            public int SplitLicenseQuantity { get; set; }
            public bool LicensingSystemSwitchAllowed { get; set; }
            public bool CanBeActivated { get; set; }
            public string TicketIdentificationExt { get; set; }
            public string Url { get; set; }
        }

        /// <summary>
        /// The second reply form sets only Id, Name, FirmCode, CanBeActivated and ActivationSchemes
        /// here, so the counts stay 0 and TelephoneId stays null.
        /// </summary>
        private class LicensingSystem : ILicensingSystem
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public uint FirmCode { get; set; }
            public int ActivationCountMax { get; set; }
            public string TelephoneId { get; set; }
            public int ActivationCountCurrent { get; set; }
            public IList<ILicenseActivationSceme> ActivationSchemes { get; set; }
            public string CanBeActivated { get; set; }
        }

        /// <summary>
        /// In the second reply form ActivationId is 0, and ActivationStatus and Kind are null.
        /// </summary>
        private class LicenseActivation : ILicenseActivation
        {
            public int ActivationId { get; set; }
            public string ActivationStatus { get; set; }
            public string CmBoxSerial { get; set; }
            public string Comment { get; set; }
            public long FirmCode { get; set; }
            public string ActivationDate { get; set; }
            public string Kind { get; set; }
        }

        /// <summary>
        /// OperatingSystem is never null when built in this class: both constructors put an empty
        /// array in place of a missing list.
        /// </summary>
        private class LicenseActivationSceme : ILicenseActivationSceme
        {
            public string Name { get; set; }
            public string CmActId { get; set; }
            public string ActivationMethod { get; set; }
            public IList<string> OperatingSystem { get; set; }
        }
    }
}
