using Lanrovel.Engineering;
using Lanrovel.Engineering.Communication.Contracts.Model;
using Lanrovel.Engineering.Parameter.Contracts.Model;
using Lanrovel.Implementations.Parameter.Components;
using System;
using System.Collections.Generic;
using Lanrovel.Model.Device;

namespace Lanrovel.Implementations.Parameter {
    /// <summary>
    /// Represents a subscription for parameter changed events.
    /// </summary>
    internal class ParameterSubscription {
        private readonly IParameterSubscriber subscriber;

        /// <summary>
        /// Maps each subscribed parameter to its last known item; a null item means the parameter
        /// is subscribed but currently has no connected value. The dictionary itself is the lock
        /// object for every access.
        /// </summary>
        private readonly Dictionary<IParameter, IItem> itemRepository
            = new Dictionary<IParameter, IItem>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterSubscription"/> class.
        /// </summary>
        /// <param name="subscriber">The subscriber.</param>
        public ParameterSubscription(IParameterSubscriber subscriber) {
            this.subscriber = subscriber;
        }

        /// <summary>
        /// Gets the subscriber.
        /// </summary>
        public IParameterSubscriber Subscriber => subscriber;

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        public ReadOnlyCollection<IParameter> Parameters {
            get {
                // Returns a snapshot copy taken under the lock, so callers can enumerate it while
                // other threads add or remove parameters.
                lock (itemRepository) { return new ReadOnlyCollection<IParameter>(itemRepository.Keys); }
            }
        }

        /// <summary>
        /// Gets the not connected parameters.
        /// </summary>
        /// <param name="device">The device.</param>
        public ReadOnlyCollection<IParameter> GetNotConnectedParameters(IDevice device) {
            var parameters = new List<IParameter>();
            lock (itemRepository) {
                foreach (var keyValuePair in itemRepository)
                {
                    var parameterBase = keyValuePair.Key as ParameterBase;
                    // Only null items count as not connected; parameters that are not
                    // ParameterBase are skipped rather than failing the cast.
                    if (parameterBase != null && parameterBase.Device == device && keyValuePair.Value == null)
                        parameters.Add(keyValuePair.Key);
                }
            }

            return new ReadOnlyCollection<IParameter>(parameters);
        }

        /// <summary>
        /// Gets all parameters for the specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        public ReadOnlyCollection<IParameter> GetParameters(IDevice device) {
            var parameters = new List<IParameter>();
            // Iterates the snapshot, not the dictionary, so no lock is needed here; the foreach
            // cast throws if a subscribed parameter is not a ParameterBase.
            foreach (ParameterBase parameter in Parameters)
            {
                if (parameter.Device == device)
                {
                    parameters.Add(parameter);
                }
            }
            return new ReadOnlyCollection<IParameter>(parameters);
        }

        /// <summary>
        /// Gets the items of this subscription.
        /// </summary>
        public ReadOnlyCollection<IItem> GetItems() {
            return GetItems(Parameters);
        }

        /// <summary>
        /// Gets the items of specified parameters.
        /// </summary>
        /// <param name="parameters">The parameters for which to return the items.</param>
        public ReadOnlyCollection<IItem> GetItems(IEnumerable<IParameter> parameters) {
            var itemList = new List<IItem>();
            lock (itemRepository) {
                foreach (var parameter in parameters) {
                    // Parameters that are not subscribed, or whose item is null, are left out, so
                    // the result can be shorter than the input.
                    var item = itemRepository.TryGetValue(parameter, out var itemValue) ? itemValue : null;
                    if (item != null) {
                        itemList.Add(item);
                    }
                }
            }
            return new ReadOnlyCollection<IItem>(itemList);
        }

        /// <summary>
        /// Gets all items for specified device.
        /// </summary>
        /// <param name="device">The device.</param>
        public ReadOnlyCollection<IItem> GetItems(IDevice device) {
            // The snapshot is taken before entering the lock; a parameter removed in between
            // simply yields no item.
            var parameters = Parameters;
            var itemList = new List<IItem>();
            lock (itemRepository) {
                foreach (ParameterBase parameter in parameters) {
                    if (parameter.Device == device) {
                        var item = itemRepository.TryGetValue(parameter, out var itemValue) ? itemValue : null;
                        if (item != null) {
                            itemList.Add(item);
                        }
                    }
                }
            }
            return new ReadOnlyCollection<IItem>(itemList);
        }

        /// <summary>
        /// Determines whether the specified parameter is member of this subscription.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public bool Contains(IParameter parameter) {
            lock (itemRepository) { return itemRepository.ContainsKey(parameter); }
        }

        /// <summary>
        /// Gets a value indicating whether this subscription is empty.
        /// </summary>
        public bool IsEmpty {
            get {
                lock (itemRepository) { return itemRepository.Count == 0; }
            }
        }

        /// <summary>
        /// Adds the specified collection of parameters to the subscription.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public void Add(IEnumerable<IParameter> parameters) {
            foreach (IParameter parameter in parameters) {
                Add(parameter);
            }
        }

        /// <summary>
        /// Adds the specified parameter to the subscription.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void Add(IParameter parameter) {
            Add(parameter, null);
        }

        public void Add(Dictionary<IParameter, IItem> items) {
            foreach (var item in items) {
                Add(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Adds the specified parameter with the specified item to the subscription.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="item">The current value of the subscription.</param>
        public void Add(IParameter parameter, IItem item) {
            lock (itemRepository) {
                // Dictionary.Add throws on a duplicate parameter, so adding an already subscribed
                // parameter fails instead of replacing its item.
                itemRepository.Add(parameter, item);
            }
        }

        /// <summary>
        /// Updates items of the subscribed parameters.
        /// </summary>
        /// <param name="results"></param>
        public void UpdateItems(List<IResult<IParameter, IItem>> results) {
            foreach (var value in results) {
                // Failed results are skipped, leaving the previous item in place.
                if (!value.HasError) {
                    UpdateItem(value.ContextObject, value.ResultObject);
                }
            }
        }

        /// <summary>
        /// Updates the item of the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <param name="item">The item.</param>
        public void UpdateItem(IParameter parameter, IItem item) {
            lock (itemRepository) {
                // The indexer adds the parameter if it is missing, so an update can subscribe a
                // parameter implicitly.
                itemRepository[parameter] = item;
            }
        }

        /// <summary>
        /// Removes items of the specified collection of parameters and notifies them with disconnect values.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public void RemoveItems(IEnumerable<IParameter> parameters) {
            var results = new List<IParameterResult>();
            lock (itemRepository) {
                foreach (var parameter in parameters) {
                    // Keeps the parameter subscribed but marks it not connected; use Remove to
                    // drop it entirely.
                    itemRepository[parameter] = null;
                    results.Add(new ParameterResult(parameter, ((ParameterBase)parameter).OfflineValue, ParameterValueDataSource.LastValueOffline));
                }
            }
            // Notification happens outside the lock so subscriber callbacks cannot block or
            // re-enter while the repository is locked.
            ParameterManager.ThreadSafeNotify(Subscriber, results);
        }

        /// <summary>
        /// Removes the specified collection of parameters from the subscription.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public void Remove(IEnumerable<IParameter> parameters) {
            lock (itemRepository) {
                foreach (var parameter in parameters) {
                    itemRepository.Remove(parameter);
                }
            }
        }

        /// <summary>
        /// Notifies the subscriber about the specified parameter result.
        /// </summary>
        /// <param name="parameterResult">The parameter result.</param>
        public void Notify(IParameterResult parameterResult) {
            Notify(new List<IParameterResult>(1) { parameterResult });
        }

        /// <summary>
        /// Notifies the subscriber about the specified list of parameter results.
        /// </summary>
        /// <param name="parameterResults">The parameter results.</param>
        public void Notify(IEnumerable<IParameterResult> parameterResults) {
            var parameters = new List<IParameterResult>();
            lock (itemRepository) {
                foreach (var parameterResult in parameterResults) {
                    // Results for parameters this subscriber does not follow are filtered out; the
                    // filtered list may be empty and is still passed on.
                    if (itemRepository.ContainsKey(parameterResult.Parameter)) {
                        parameters.Add(parameterResult);
                    }
                }
            }
            ParameterManager.ThreadSafeNotify(Subscriber, parameters);
        }

        public void NotifyConnectionError(IDevice device) {
            var parameters = Parameters;
            var results = new List<IParameterResult>(parameters.Count);
            foreach (ParameterBase parameter in parameters)
            {
                if (parameter.Device == device)
                {
                    // Every parameter of the device gets the localized "not connected" text
                    // instead of a value, marked as an offline last value.
                    results.Add(new ParameterResult(parameter, Resources.NoConnection, ParameterValueDataSource.LastValueOffline));
                }
            }
            Notify(results);
        }
    }
}
