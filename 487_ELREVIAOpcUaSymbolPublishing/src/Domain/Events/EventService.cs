/*
 * Turns mapped function block search results into PublishedEvent objects and drops any whose
 * identifying key already appears in the repository. CreatePublishedEvents first builds the full
 * list, taking an id and an internal id from the repository for each input.
 * FilterAlreadyExistingEvents then compares keys made from POU name, library id and namespace. The
 * single instance is reached through the static Instance property.
 */
using ELREVIA.OpcUaSymbolPublishing.Domain.SymbolMapping;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core;
using ELREVIA.OpcUaSymbolPublishing.Domain.IecLanguageModel;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.Events
{
    internal class EventService
    {
        #region Constructor
        private EventService() { }

        #endregion Constructor

        #region internal methods
        ///<summary>
        ///Converts a sequence of MappedFunctionBlockSearchResult into a sequency of PublishedEvents in a way that no 2 PublishedEvents have the same
        ///IecPrecompileSignatureId.
        ///</summary>
        internal IEnumerable<PublishedEvent> CreatePublishedEvents(IEnumerable<MappedFunctionBlockSearchResult> mappedFunctionBlocks, PublishedEventRepository repo)
        {
            List<PublishedEvent> listOfEvents = new List<PublishedEvent>();
            foreach (MappedFunctionBlockSearchResult mappedFunctionBlock in mappedFunctionBlocks)
            {
                // The event name is the POU name with "ID_" in front, so POU "Pump" gives
                // "ID_Pump".
                listOfEvents.Add
                    (
                        new PublishedEvent
                                (
                                    repo.NextId(),
                                    mappedFunctionBlock.IecPrecompileSignatureId.POUName,
                                    mappedFunctionBlock.IecPrecompileSignatureId.LibraryId,
                                    mappedFunctionBlock.Namespace,
                                    mappedFunctionBlock.OpcUaNodeId,
                                    "ID_" + mappedFunctionBlock.IecPrecompileSignatureId.POUName,
                                    repo.NextInternalId()
                                )
                    );
            }

            // The returned sequence is lazy: repo.All() is only read when the caller starts
            // enumerating. By that time, ids have already been taken for every input, including
            // those that get filtered out.
            return this.FilterAlreadyExistingEvents(repo, listOfEvents);
        }
        #endregion internal methods

        #region private methods

        private IEnumerable<PublishedEvent> FilterAlreadyExistingEvents(PublishedEventRepository repo, IEnumerable<PublishedEvent> newEvents)
        {
            Dictionary<string, PublishedEvent> htAlreadyExistingEvents = new Dictionary<string, PublishedEvent>();
            foreach (PublishedEvent eventAlreadyExisting in repo.All())
            {
                // Assigning through the indexer instead of calling Add means stored events with
                // the same key overwrite each other rather than throwing.
                htAlreadyExistingEvents[this.GetIdentifyingKey(eventAlreadyExisting)] = eventAlreadyExisting;
            }
            foreach (PublishedEvent someEvent in newEvents)
            {
                string searchKey = this.GetIdentifyingKey(someEvent);
                if (!htAlreadyExistingEvents.ContainsKey(searchKey))
                {
                    // Events that pass keep their input order.
                    yield return someEvent;
                }
            }
        }

        private string GetIdentifyingKey(PublishedEvent publishedEvent)
        {
            LStringBuilder key = new LStringBuilder();
            // Each field is followed by a tab, so POU "A", library "B" and namespace "C" give
            // "A\tB\tC\t". Two events match only when all three fields are equal.
            key.Append(publishedEvent.POUName).Append("\t");
            key.Append(publishedEvent.LibraryId).Append("\t");
            key.Append(publishedEvent.Namespace).Append("\t");
            return key.ToString();  // \t = tab = delimiter
        }
        #endregion private methods

        #region Properties
        internal static EventService Instance { get; } = new EventService();
        #endregion Properties
    }
}
