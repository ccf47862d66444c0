/*
 * Turns item definitions or items into SOLTANO service Parameters and maps the service's read or
 * write results back onto them. Each data object is filled first; its ServiceParameters or
 * ServiceParameterValues give the request, and StoreServiceResults takes the service's result and
 * pairs each returned Parameter with the definition or item whose IsMatching accepts it.
 * SegmentableReadParametersResult merges several read segments into one ReadParametersResult, and
 * WriteRequest bundles a value with its definition and, when available, its item.
 */
namespace Lanrovel.Adapters.Communication.SOLTANO {
    using System.Collections.Generic;

    using Engineering;
    using Engineering.Communication.Contracts.Model;

    using ServiceReference;

    /// <summary>
    /// Collects item definitions for one read, in insertion order and duplicates included, together
    /// with the results built from the service's answer.
    /// </summary>
    internal class ReadItemDefinitionsData {
        private readonly List<ItemDefinitionSoltano> itemDefinitions = new List<ItemDefinitionSoltano>();
        private readonly List<IResult<IItemDefinition, object>> results = new List<IResult<IItemDefinition, object>>();

        public ReadItemDefinitionsData() {
        }

        public ReadItemDefinitionsData(IEnumerable<IItemDefinition> itemDefinitions) {
            this.AddItems(itemDefinitions);
        }

        public IEnumerable<IResult<IItemDefinition, object>> Results => this.results;

        public void AddItems(IEnumerable<IItemDefinition> newItemDefinitions) {
            // Throws InvalidCastException for any definition that is not an ItemDefinitionSoltano.
            foreach (ItemDefinitionSoltano itemDefinition in newItemDefinitions) {
                this.itemDefinitions.Add(itemDefinition);
            }
        }

        /// <summary>
        /// Built anew on each access, in the order definitions were added; each Parameter reads the
        /// connection's current Handle, and matching compares that handle, so results pair up only
        /// while the connection keeps the same Handle.
        /// </summary>
        public Parameter[] ServiceParameters {
            get {
                var serviceParameters = new Parameter[this.itemDefinitions.Count];
                for (var i = 0; i < this.itemDefinitions.Count; i++) {
                    // ServiceParameter uses Convert.ToUInt16 and Convert.ToByte, which throw
                    // OverflowException for an index outside 0–65535 or a sub index outside 0–255.
                    serviceParameters[i] = this.itemDefinitions[i].ServiceParameter;
                }
                return serviceParameters;
            }
        }

        /// <summary>
        /// On a call-level error every definition gets a null value with that error and
        /// per-parameter results are not looked at; results are appended, so a second call adds a
        /// second set.
        /// </summary>
        public void StoreServiceResults(ReadParametersResult serviceResult) {
            if (CommunicationAdapterSoltano.HasError(serviceResult)) {
                foreach (var itemDefinition in this.itemDefinitions) {
                    this.results.Add(new Result<IItemDefinition, object>(itemDefinition, null, CommunicationAdapterSoltano.GetErrorObject(serviceResult)));
                }

                return;
            }

            // Results follow the service's order, not the definitions'; a returned Parameter
            // matching no definition is skipped, and a definition with no returned Parameter gets
            // no entry at all.
            foreach (var serviceItemResult in serviceResult.ReadResults) {
                var itemDefinition = this.GetItemDefinition(serviceItemResult.Parameter);
                if (itemDefinition == null) {
                    continue;
                }

                if (CommunicationAdapterSoltano.HasError(serviceItemResult)) {
                    this.results.Add(new Result<IItemDefinition, object>(itemDefinition, null, CommunicationAdapterSoltano.GetErrorObject(serviceItemResult)));
                } else {
                    // Successful values go through ConvertDataType with the definition's variant
                    // data type mapped back to its item data type.
                    var itemResult = new Result<IItemDefinition, object>(itemDefinition, itemDefinition.ConvertDataType(serviceItemResult.Value), null);
                    this.results.Add(itemResult);
                }
            }
        }

        /// <summary>
        /// Linear scan returning the first definition whose connection handle, index, sub index and
        /// variant data type all equal the parameter's; with 100 definitions and 100 results
        /// StoreServiceResults makes up to 10,000 IsMatching calls.
        /// </summary>
        private ItemDefinitionSoltano GetItemDefinition(Parameter parameter) {
            foreach (ItemDefinitionSoltano itemDefinition in this.itemDefinitions) {
                if (itemDefinition.IsMatching(parameter)) {
                    return itemDefinition;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Same read flow as ReadItemDefinitionsData but for monitored items; matching and type
    /// conversion go through each item's ItemDefinitionSoltano.
    /// </summary>
    internal class ReadItemsData {
        private readonly List<ItemSoltano> items = new List<ItemSoltano>();
        private readonly List<IResult<IItem, object>> results = new List<IResult<IItem, object>>();

        public ReadItemsData() {
        }

        public ReadItemsData(IEnumerable<IItem> items) {
            this.AddItems(items);
        }

        public IEnumerable<IResult<IItem, object>> Results => this.results;

        public void AddItems(IEnumerable<IItem> newItems) {
            // Throws InvalidCastException for any item that is not an ItemSoltano.
            foreach (ItemSoltano item in newItems) {
                this.items.Add(item);
            }
        }

        public Parameter[] ServiceParameters {
            get {
                var serviceParameters = new Parameter[this.items.Count];
                for (var i = 0; i < this.items.Count; i++) {
                    serviceParameters[i] = this.items[i].ItemDefinitionSoltano.ServiceParameter;
                }
                return serviceParameters;
            }
        }

        /// <summary>
        /// A call-level error gives every item a null value with that error; otherwise each
        /// returned Parameter is matched to an item and unmatched ones are dropped.
        /// </summary>
        public void StoreServiceResults(ReadParametersResult serviceResult) {
            if (CommunicationAdapterSoltano.HasError(serviceResult)) {
                foreach (var item in this.items) {
                    this.results.Add(new Result<IItem, object>(item, null, CommunicationAdapterSoltano.GetErrorObject(serviceResult)));
                }

                return;
            }

            foreach (var serviceItemResult in serviceResult.ReadResults) {
                var item = this.GetItem(serviceItemResult.Parameter);
                if (item == null) {
                    continue;
                }

                if (CommunicationAdapterSoltano.HasError(serviceItemResult)) {
                    this.results.Add(new Result<IItem, object>(item, null, CommunicationAdapterSoltano.GetErrorObject(serviceItemResult)));
                } else {
                    var itemResult = new Result<IItem, object>(item, item.ItemDefinitionSoltano.ConvertDataType(serviceItemResult.Value), null);
                    this.results.Add(itemResult);
                }
            }
        }

        /// <summary>
        /// Returns the first item whose definition matches, so two items sharing one definition
        /// always resolve to the one added first.
        /// </summary>
        private ItemSoltano GetItem(Parameter parameter) {
            foreach (ItemSoltano item in this.items) {
                if (item.ItemDefinitionSoltano.IsMatching(parameter)) {
                    return item;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Accumulates the ReadResults of several segment reads; the first non-null segment fixes Error
    /// and Success, and GetReadParametersResult has to run after the last append to publish the
    /// merged list as ReadResults.
    /// </summary>
    internal class SegmentableReadParametersResult : ReadParametersResult {
        /// <summary>
        /// Working list of all segment results in append order; ReadResults is only filled from it
        /// by GetReadParametersResult.
        /// </summary>
        public List<ReadParameterResult> SegmentableReadResults;

        /// <summary>
        /// False until the first non-null segment has been appended.
        /// </summary>
        private bool hasSegment;

        public SegmentableReadParametersResult() {
            this.SegmentableReadResults = new List<ReadParameterResult>();
        }

        public SegmentableReadParametersResult AppendSegmentResult(ReadParametersResult segmentResult) {
            if (segmentResult == null) {
                return this;
            }

            // The first segment's Error and Success are taken as they are, so a failing first
            // segment leaves a failed result that later segments do not change.
            if (!this.hasSegment) {
                this.hasSegment = true;
                this.Error = segmentResult.Error;
                this.Success = segmentResult.Success;
            } else if (this.Success && (segmentResult.Success == false)) {
                this.Error.ErrorCode = 0xDDE0000E;
                this.Error.ErrorClass = 0x00001000;
            }

            // Results of every non-null segment are kept whether or not it succeeded; e.g.
            // segments of 3 and 2 results give 5 entries.
            this.SegmentableReadResults.AddRange(segmentResult.ReadResults);

            return this;
        }

        /// <summary>
        /// Copies the accumulated list into a new ReadResults array of the same length, keeping
        /// order; it returns nothing, so the merged result is read from this object, and a repeated
        /// call rebuilds the array from the full list.
        /// </summary>
        public void GetReadParametersResult() {
            var tempCnt = 0;
            this.ReadResults = new ReadParameterResult[this.SegmentableReadResults.Count];
            foreach (var readParameterResult in this.SegmentableReadResults) {
                this.ReadResults[tempCnt] = readParameterResult;
                tempCnt++;
            }
        }
    }

    /// <summary>
    /// Holds the values to write per item definition and the per-definition outcomes taken from the
    /// service's write result.
    /// </summary>
    internal class WriteItemDefinitionsData {
        private readonly Dictionary<ItemDefinitionSoltano, object> values = new Dictionary<ItemDefinitionSoltano, object>();
        private readonly List<IResult<IItemDefinition, bool>> results = new List<IResult<IItemDefinition, bool>>();

        public WriteItemDefinitionsData() {
        }

        public WriteItemDefinitionsData(IDictionary<IItemDefinition, object> itemValues) {
            this.AddItemValues(itemValues);
        }

        public IEnumerable<IResult<IItemDefinition, bool>> Results => this.results;

        public void AddItemValues(IDictionary<IItemDefinition, object> itemValues) {
            foreach (var itemValue in itemValues) {
                var itemDefinition = (ItemDefinitionSoltano)itemValue.Key;
                // Indexer assignment, so a definition given twice keeps only its last value
                // instead of throwing; the cast throws InvalidCastException for other
                // IItemDefinition types.
                this.values[itemDefinition] = itemValue.Value;
            }
        }

        /// <summary>
        /// Rebuilt on each access; definitions whose Parameters compare equal collapse into one
        /// entry holding the value enumerated last.
        /// </summary>
        public Dictionary<Parameter, object> ServiceParameterValues {
            get {
                var serviceParameterValues = new Dictionary<Parameter, object>();
                foreach (var value in this.values) {
                    serviceParameterValues[value.Key.ServiceParameter] = value.Value;
                }

                return serviceParameterValues;
            }
        }

        /// <summary>
        /// A call-level error marks every definition false with that error; otherwise each returned
        /// Parameter is matched and unmatched ones are skipped.
        /// </summary>
        public void StoreServiceResults(WriteParametersResult serviceResult) {
            if (CommunicationAdapterSoltano.HasError(serviceResult)) {
                foreach (var itemDefinition in this.values.Keys) {
                    this.results.Add(new Result<IItemDefinition, bool>(itemDefinition, false, CommunicationAdapterSoltano.GetErrorObject(serviceResult)));
                }

                return;
            }

            foreach (var serviceItemResult in serviceResult.WriteResults) {
                var itemDefinition = this.GetItemDefinition(serviceItemResult.Parameter);
                if (itemDefinition == null) {
                    continue;
                }

                // The outcome is true exactly when the item result has no error, and the error
                // argument comes from GetErrorObject whether or not the write succeeded.
                this.results.Add(new Result<IItemDefinition, bool>(itemDefinition, !CommunicationAdapterSoltano.HasError(serviceItemResult), CommunicationAdapterSoltano.GetErrorObject(serviceItemResult)));
            }
        }

        /// <summary>
        /// Linear scan over the keys; the first definition whose IsMatching accepts the parameter
        /// wins.
        /// </summary>
        private ItemDefinitionSoltano GetItemDefinition(Parameter parameter) {
            foreach (var itemDefinition in this.values.Keys) {
                if (((ItemDefinitionSoltano)itemDefinition).IsMatching(parameter)) {
                    return (ItemDefinitionSoltano)itemDefinition;
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Item-based counterpart of WriteItemDefinitionsData; values are keyed by ItemSoltano and
    /// Parameters come from each item's definition.
    /// </summary>
    internal class WriteItemsData {
        private readonly Dictionary<ItemSoltano, object> values = new Dictionary<ItemSoltano, object>();
        private readonly List<IResult<IItem, bool>> results = new List<IResult<IItem, bool>>();

        public WriteItemsData() {
        }

        public WriteItemsData(IDictionary<IItem, object> itemValues) {
            this.AddItemValues(itemValues);
        }

        public IEnumerable<IResult<IItem, bool>> Results => this.results;

        public void AddItemValues(IDictionary<IItem, object> itemValues) {
            foreach (var itemValue in itemValues) {
                var item = (ItemSoltano)itemValue.Key;
                // A repeated item keeps only its last value.
                this.values[item] = itemValue.Value;
            }
        }

        public Dictionary<Parameter, object> ServiceParameterValues {
            get {
                var serviceParameterValues = new Dictionary<Parameter, object>();
                foreach (var value in this.values) {
                    serviceParameterValues[value.Key.ItemDefinitionSoltano.ServiceParameter] = value.Value;
                }

                return serviceParameterValues;
            }
        }

        /// <summary>
        /// Same outcome rules as the definition-based StoreServiceResults, with each result
        /// attached to the matching item.
        /// </summary>
        public void StoreServiceResults(WriteParametersResult serviceResult) {
            if (CommunicationAdapterSoltano.HasError(serviceResult)) {
                foreach (var item in this.values.Keys) {
                    this.results.Add(new Result<IItem, bool>(item, false, CommunicationAdapterSoltano.GetErrorObject(serviceResult)));
                }

                return;
            }

            foreach (var serviceItemResult in serviceResult.WriteResults) {
                var item = this.GetItem(serviceItemResult.Parameter);
                if (item == null) {
                    continue;
                }

                this.results.Add(new Result<IItem, bool>(item, !CommunicationAdapterSoltano.HasError(serviceItemResult), CommunicationAdapterSoltano.GetErrorObject(serviceItemResult)));
            }
        }

        /// <summary>
        /// Returns the first item whose definition matches the parameter.
        /// </summary>
        private ItemSoltano GetItem(Parameter parameter) {
            foreach (var itemDefinition in this.values.Keys) {
                if ((itemDefinition).ItemDefinitionSoltano.IsMatching(parameter)) {
                    return (itemDefinition);
                }
            }

            return null;
        }
    }

    /// <summary>
    /// Holds the value and the definition; ItemSoltano is null when the request was built from a
    /// definition alone.
    /// </summary>
    internal class WriteRequest {
        public WriteRequest(ItemDefinitionSoltano itemDefinitionSoltano, object value) {
            this.ItemSoltano = null;
            this.ItemDefinitionSoltano = itemDefinitionSoltano;
            this.Value = value;
        }

        /// <summary>
        /// The definition is read from the item, so itemSoltano must not be null and both
        /// properties refer to the same definition.
        /// </summary>
        public WriteRequest(ItemSoltano itemSoltano, object value) {
            this.ItemSoltano = itemSoltano;
            this.ItemDefinitionSoltano = itemSoltano.ItemDefinitionSoltano;
            this.Value = value;
        }

        public ItemSoltano ItemSoltano {
            get;
            private set;
        }

        public ItemDefinitionSoltano ItemDefinitionSoltano {
            get;
            private set;
        }

        public object Value {
            get;
            private set;
        }

        /// <summary>
        /// Computed on each access, so it carries the connection Handle current at that moment
        /// rather than the one when the request was built.
        /// </summary>
        public Parameter Parameter => this.ItemDefinitionSoltano.ServiceParameter;
    }
}
