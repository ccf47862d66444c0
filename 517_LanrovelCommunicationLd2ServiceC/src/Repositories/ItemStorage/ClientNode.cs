using System;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemStorage
{
    /// <summary>
    /// Client data object holds client properties.
    /// </summary>
    public class ClientNode
    {
        private readonly Action<ClientHandle, ItemHandle[]> closedCallback;
        /// <summary>
        /// Per-client view of the definitions and items it uses. Concurrent dictionaries because
        /// clients are added to and removed from nodes from several threads.
        /// </summary>
        private readonly ConcurrentDictionary<ItemDefinitionHandle, DefinitionNode> localDefinitions;
        private readonly ConcurrentDictionary<ItemHandle, ItemNode> localItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClientNode" /> class.
        /// </summary>
        /// <param name="handle">The client <paramref name="handle" />.</param>
        /// <param name="closedCallback">The <paramref name="closedCallback" />.</param>
        public ClientNode(ClientHandle handle, Action<ClientHandle, ItemHandle[]> closedCallback)
        {
            Handle = handle;
            this.closedCallback = closedCallback;

            this.localDefinitions = new ConcurrentDictionary<ItemDefinitionHandle, DefinitionNode>();
            this.localItems = new ConcurrentDictionary<ItemHandle, ItemNode>();
        }

        /// <summary>
        /// Gets the associated definitions.
        /// </summary>
        /// <value>The definitions.</value>
        public IEnumerable<DefinitionNode> Definitions => localDefinitions.Values;

        /// <summary>
        /// Gets the client <see cref="ClientHandle" />.
        /// </summary>
        /// <value>The handle.</value>
        public ClientHandle Handle { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public bool IsEmpty => !this.localDefinitions.Any() && !this.localItems.Any();

        /// <summary>
        /// Gets the associated items.
        /// </summary>
        /// <value>The items.</value>
        public IEnumerable<ItemNode> Items => localItems.Values;

        /// <summary>
        /// Adds <paramref name="node" /> to the definitions.
        /// </summary>
        /// <param name="node">The definition <paramref name="node" />.</param>
        public void AddDefinition(DefinitionNode node)
        {
            // TryAdd makes adding an already known definition or item a no-op instead of an error.
            localDefinitions.TryAdd(node.Handle, node);
        }

        /// <summary>
        /// Adds <paramref name="item" /> to the items.
        /// </summary>
        /// <param name="item">The item <paramref name="item" />.</param>
        public void AddItem(ItemNode item)
        {
            localItems.TryAdd(item.Handle, item);
        }

        /// <summary>
        /// Closes all.
        /// </summary>
        public void Close()
        {
            // Works on a snapshot of keys, and only the thread whose TryRemove succeeds detaches
            // this client from that node, so concurrent closes do not detach it twice.
            foreach (var handle in this.localDefinitions.Keys.ToArray())
            {
                if (this.localDefinitions.TryRemove(handle, out var node))
                {
                    node.RemoveClient(this);
                }
            }

            // Handles are copied before clearing so the callback still receives every item this
            // client owned.
            var items = this.localItems.Keys.ToArray();
            this.localItems.Clear();

            // The callback is optional; it receives the item handles that were dropped.
            this.closedCallback?.Invoke(Handle, items);
        }

        /// <summary>
        /// Removes <paramref name="node" /> and <paramref name="itemHandles" />.
        /// </summary>
        /// <param name="node">The definition <paramref name="node" />.</param>
        /// <param name="itemHandles">The item <paramref name="itemHandles" />.</param>
        public void RemoveDefinition(DefinitionNode node, ItemHandle[] itemHandles)
        {
            this.localDefinitions.TryRemove(node.Handle, out _);

            foreach (var handle in itemHandles)
            {
                this.localItems.TryRemove(handle, out _);
            }

            // A client left with no definitions and no items closes itself, which also fires the
            // closed callback.
            if (IsEmpty)
            {
                Close();
            }
        }

        /// <summary>
        /// Removes the item.
        /// </summary>
        /// <param name="item">The item.</param>
        public void RemoveItem(ItemNode item)
        {
            // Removing an item never closes the client, even when it empties it; only
            // RemoveDefinition does that.
            this.localItems.TryRemove(item.Handle, out _);
        }
    }
}
