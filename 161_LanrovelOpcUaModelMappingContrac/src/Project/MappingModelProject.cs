/*
 * Keeps an editable list of mapping items, a configuration name and a HidePLCOpen flag, either
 * started empty or loaded from a serialized MappingModel, and hands them back as a new
 * MappingModel on each read. Every add or delete replaces the list with a filtered copy keyed by
 * UaNodeId, or by UaNodeId and EventTypeNodeId together for event type members. Type compatibility
 * questions go to a TypeCompatibilitySetting created in each constructor.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using OpcUaMappingEditor.Persistence.Contracts.SerializationModel;

namespace Lanrovel.OpcUaModel.Mapping.Contracts.Project
{
    public class MappingModelProject : ICompatibleTypeInfoProvider
    {
        private readonly TypeCompatibilitySetting _typeCompatibilitySetting;

        public MappingModelProject()
        {
            MappingItems = new List<MappingItem>();
            _typeCompatibilitySetting = new TypeCompatibilitySetting();
        }

        public MappingModelProject(MappingModel mappingModel)
        {
            if (mappingModel == null)
            {
                throw new ArgumentNullException(nameof(mappingModel));
            }

            // A model without an item list yields an empty list so later LINQ calls have a source;
            // an existing list is taken by reference.
            MappingItems = mappingModel.MappingItems ?? new List<MappingItem>();
            ConfigurationName = mappingModel.ConfigurationName;
            HidePLCOpen = mappingModel.HidePLCopen;
            _typeCompatibilitySetting = new TypeCompatibilitySetting();
        }

        public string ConfigurationName { get; set; }
        public bool HidePLCOpen { get; set; }
        public List<MappingItem> MappingItems { get; private set; }
        /// <summary>
        /// The snapshot shares the current list, but edits assign a new list, so a snapshot read
        /// before an edit keeps the old items.
        /// </summary>
        public MappingModel MappingModel
        {
            get { return new MappingModel
                {
                    MappingItems = MappingItems,
                    ConfigurationName = ConfigurationName,
                    HidePLCopen = HidePLCOpen
                };
            }
        }

        /// <summary>
        /// Returns the first match or null; event type members can share a node id, so only one of
        /// them is found.
        /// </summary>
        public MappingItem FindItem(string uaNodeId)
        {
            return MappingItems?.FirstOrDefault(q => q.UaNodeId == uaNodeId);
        }

        public void AddItem(MappingItem mappingItem)
        {
            if (mappingItem == null)
            {
                return;
            }

            if (!MappingItems.Any())
            {
                MappingItems = new List<MappingItem>();
            }

            // Event type members are keyed by node id and event type: with (n1,e1) and (n1,e2)
            // stored, adding (n1,e1) drops only the first and appends the new item, leaving
            // (n1,e2),(n1,e1).
            if (mappingItem.MappingType == MappingType.EventTypeMember)
            {
                MappingItems =
                    MappingItems.Where(
                            q => q.UaNodeId != mappingItem.UaNodeId ||
                                 (q.UaNodeId == mappingItem.UaNodeId &&
                                  q.EventTypeNodeId != mappingItem.EventTypeNodeId))
                        .Concat(new[] { mappingItem })
                        .ToList();
            }

            else
            {
                // Any other item replaces every entry with the same node id, event type members
                // included, and the new item goes to the end.
                MappingItems = MappingItems
                .Where(q => q.UaNodeId != mappingItem.UaNodeId).Concat(new[] { mappingItem }).ToList();

            }

        }

        public void DeleteItem(string uaNodeId)
        {
            MappingItems = MappingItems
                .Where(q => q.UaNodeId != uaNodeId).ToList();
                
        }

        /// <summary>
        /// Removes only the item whose node id and event type both match.
        /// </summary>
        public void DeleteNotifierMappingItem(string uaNodeId, string uaNodeIdNotifier)
        {
            MappingItems = MappingItems
                .Where(q => q.UaNodeId != uaNodeId || (q.UaNodeId == uaNodeId && q.EventTypeNodeId != uaNodeIdNotifier)).ToList();

        }


        /// <summary>
        /// Passes the IEC type first and the UA type second to CheckCompatibility.
        /// </summary>
        public bool IsTypeCompatible(string iecDataType, string uaDataType)
        {
            return _typeCompatibilitySetting.CheckCompatibility(iecDataType, uaDataType);
        }

        public string GetCompatibleUaDataType(string iecName)
        {
            return _typeCompatibilitySetting.GetCompatibleUaTypes(iecName);
        }

        public void DeleteItems(IEnumerable<string> nodeIds)
        {
            MappingItems = MappingItems.Where(q => !nodeIds.Contains(q.UaNodeId)).ToList();
        }
    }
}
