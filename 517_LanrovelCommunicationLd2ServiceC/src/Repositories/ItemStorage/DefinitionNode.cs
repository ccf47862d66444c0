/*
 * Tracks which clients use one item definition and which items were made from it, and closes the
 * definition once no client remains. Closing tells each remaining client which item handles went
 * away, empties the item set, and passes the definition handle and those item handles to the
 * callback given at construction.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemStorage;

public class DefinitionNode {
    /// <summary>
    /// Invoked by each Close with this definition's handle and the item handles it held. It may be
    /// null.
    /// </summary>
    private readonly Action<ItemDefinitionHandle, ItemHandle[]> _closedCallback;
    private readonly ConcurrentDictionary<ClientHandle, ClientNode> _localClients;
    private readonly ConcurrentDictionary<ItemHandle, ItemNode> _localItems;

    public DefinitionNode(ItemDefinitionHandle handle, ConnectionHandle connection, ItemAddress address,
                          Action<ItemDefinitionHandle, ItemHandle[]> closedCallback, IItemCacheDefinitionEntry entry) {
        this.Handle = handle;
        this.Connection = connection;
        this.Address = address;
        this._closedCallback = closedCallback;
        this.Entry = entry;
        this._localClients = new ConcurrentDictionary<ClientHandle, ClientNode>();
        this._localItems = new ConcurrentDictionary<ItemHandle, ItemNode>();
    }

    public ItemAddress Address { get; }

    public ConnectionHandle Connection { get; }

    public IItemCacheDefinitionEntry Entry { get; set; }

    public ItemDefinitionHandle Handle { get; }

    public bool HasItems => this._localItems.Any();

    public bool HasOwner => this._localClients.Any();

    public IEnumerable<ItemNode> Items => this._localItems.Values;

    /// <summary>
    /// Entries are keyed by handle, so adding the same client or item twice keeps the first node
    /// and ignores the later one.
    /// </summary>
    public void AddClient(ClientNode node) {
        this._localClients.TryAdd(node.Handle, node);
    }

    public void AddItem(ItemNode node) {
        this._localItems.TryAdd(node.Handle, node);
    }

    public void RemoveClient(ClientNode node) {
        // If this client is the only one left, Close runs before the client is removed, so that
        // client also gets RemoveDefinition. Removing a client when none is registered also closes
        // the node.
        if (this._localClients.Count == 1 && this._localClients.ContainsKey(node.Handle)) {
            this.Close();
            return;
        }

        this._localClients.TryRemove(key: node.Handle, out _);
        if (!this.HasOwner) this.Close();
    }

    public void RemoveItem(ItemHandle h) {
        this._localItems.TryRemove(h, out _);
    }

    private void Close() {
        // The keys are copied first, so every client and the callback receive the same item list.
        var removedItems = this._localItems.Keys.ToArray();
        var clientHandles = this._localClients.Keys.ToArray();
        foreach (var h in clientHandles) if (this._localClients.TryRemove(h, out var client)) client.RemoveDefinition(this, removedItems);

        this._localItems.Clear();
        this._closedCallback?.Invoke(this.Handle, removedItems);
    }
}
