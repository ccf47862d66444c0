/*
 * Keeps the cache's item bookkeeping: each item links one client to one definition, and
 * definitions are shared per connection and address. GetOrAddDefinition must create a definition
 * before AddItem can attach items to it by handle. Clients, definitions and items are indexed here
 * and also inside the nodes. Handles come from the handle factory and are released when an item or
 * definition leaves its index. Definitions report closing through OnDefinitionNodeClose, which
 * drops them and their items and raises ItemsRemoved; client nodes are built with
 * OnClientNodeClose for the same role.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Lanrovel.Common.Tools.Contracts.Performance;
using Lanrovel.Communication.Ld2.Service.Contracts.Cache;
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemStorage;

public class ItemRepository {
    private readonly ConcurrentDictionary<ClientHandle, ClientNode> _clients;
    private readonly ConcurrentDictionary<ItemDefinitionHandle, DefinitionNode> _definitions;
    /// <summary>
    /// Maps connection to address to definition, so one address on one connection resolves to a
    /// single definition node shared by all its clients.
    /// </summary>
    private readonly ConcurrentDictionary<ConnectionHandle, ConcurrentDictionary<ItemAddress, DefinitionNode>> _definitionsByAddress;
    private readonly IHandleFactory _handleFactory;
    private readonly ConcurrentDictionary<ItemHandle, ItemNode> _items;
    private readonly IMetrics _metrics;

    public ItemRepository(IHandleFactory handleFactory, IMetrics metrics) {
        this._handleFactory = handleFactory;
        this._metrics = metrics;
        this._definitions = new ConcurrentDictionary<ItemDefinitionHandle, DefinitionNode>();
        this._items = new ConcurrentDictionary<ItemHandle, ItemNode>();
        this._clients = new ConcurrentDictionary<ClientHandle, ClientNode>();
        this._definitionsByAddress = new ConcurrentDictionary<ConnectionHandle, ConcurrentDictionary<ItemAddress, DefinitionNode>>();
    }

    public bool IsAnyClientPresent => this._clients.Count > 0;

    public event EventHandler<ItemsRemovedEventArgs> ItemsRemoved;

    /// <summary>
    /// An unknown client is created on the fly, but the definition must already exist; otherwise
    /// this throws.
    /// </summary>
    public ItemNode AddItem(ClientHandle c, ItemDefinitionHandle d) {
        var client = this._clients.GetOrAdd(c, c1 => new ClientNode(c1, this.OnClientNodeClose));
        if (!this._definitions.TryGetValue(d, out var definitionNode)) throw new InvalidOperationException(string.Format(TextData.ErrorMissingItemDefinition, d));

        return this.AddItem(client, definitionNode);
    }

    /// <summary>
    /// Returns the definition's live item collection, or an empty sequence for an unknown handle.
    /// </summary>
    public IEnumerable<ItemNode> GetItemsOfDefinition(ItemDefinitionHandle h) => this._definitions.TryGetValue(h, out var def) ? def.Items : [];

    public ClientNode GetOrAddClient(ClientHandle c) => this._clients.GetOrAdd(c, c1 => new ClientNode(c1, this.OnClientNodeClose));

    public DefinitionNode GetOrAddDefinition(ClientHandle c, ConnectionHandle connection, ItemAddress address, Func<ItemDefinitionHandle, IItemCacheDefinitionEntry> entryFactory) {
        var client = this._clients.GetOrAdd(c, c1 => new ClientNode(c1, this.OnClientNodeClose));

        var def = this.GetDefinitionNode(connection, address, entryFactory);

        client.AddDefinition(def);
        def.AddClient(client);

        return def;
    }

    public void RemoveByClient(ClientHandle handle) {
        if (!this._clients.TryGetValue(handle, out var client)) return;

        client.Close();
    }

    /// <summary>
    /// RemoveClient may close a definition, and its close callback then deletes that definition
    /// from this same inner map.
    /// </summary>
    public void RemoveByConnection(ClientHandle handle, ConnectionHandle con) {
        if (!this._clients.TryGetValue(handle, out var client)) return;
        if (!this._definitionsByAddress.TryGetValue(con, out var defs)) return;

        defs.Values.ToList().ForEach(n => n.RemoveClient(client));
    }

    public void RemoveDefinitions(ClientHandle handle, IEnumerable<ItemDefinitionHandle> defList) {
        if (!this._clients.TryGetValue(handle, out var client)) return;

        foreach (var h in defList)
            if (!this._definitions.TryGetValue(h, out var def))
                continue;
            else
                def.RemoveClient(client);
    }

    /// <summary>
    /// Returns false and raises no event if the handle is unknown or already removed. The event is
    /// raised before the client and definition drop the item.
    /// </summary>
    public bool RemoveItem(ItemHandle handle) {
        if (!this.RemoveItemInner(handle, out var node)) return false;

        this.FireRemovedItemsEvent([handle]);
        node.Client.RemoveItem(node);
        node.Definition.RemoveItem(handle);
        return true;
    }

    /// <summary>
    /// Deferred: items are removed only while the result is enumerated, and each enumeration
    /// attempts the removal again.
    /// </summary>
    public IEnumerable<ItemHandle> RemoveItems(IEnumerable<ItemHandle> defList) => defList.Where(this.RemoveItem);

    public bool TryGetDefinition(ItemDefinitionHandle h, out DefinitionNode def) => this._definitions.TryGetValue(h, out def);

    public bool TryGetItem(ItemHandle h, out ItemNode item) => this._items.TryGetValue(h, out item);

    private ItemNode AddItem(ClientNode client, DefinitionNode definitionNode) {
        var node = new ItemNode(new ItemHandle(this._handleFactory.GetNext()), client, definitionNode);
        // The count metric is refreshed only when the new handle was actually added.
        if (this._items.TryAdd(node.Handle, node)) this._metrics.SimpleCounter(TextData.KpiCacheTotalItemCount).Set(this._items.Count);

        // Links are made in both directions so either side can reach the other when closing.
        client.AddItem(node);
        client.AddDefinition(definitionNode);

        definitionNode.AddItem(node);

        definitionNode.AddClient(client);
        return node;
    }

    private void FireRemovedItemsEvent(ItemHandle[] handles) {
        // An empty array raises no event.
        if (!handles.Any()) return;

        this.ItemsRemoved?.Invoke(this, new ItemsRemovedEventArgs(handles));
    }

    private DefinitionNode GetDefinitionNode(ConnectionHandle connection, ItemAddress address,
                                             Func<ItemDefinitionHandle, IItemCacheDefinitionEntry> entryFactory) {
        var isExisting = true;
        var newDefinition = this._definitionsByAddress.GetOrAdd(connection, c => new ConcurrentDictionary<ItemAddress, DefinitionNode>())
            .GetOrAdd(address,
                addr => {
                    // Runs only when the address had no node, so isExisting marks a newly built
                    // definition and its handle.
                    isExisting = false;

                    var handle = new ItemDefinitionHandle(this._handleFactory.GetNext());
                    var entry = entryFactory(handle);
                    return new DefinitionNode(
                        handle,
                        connection,
                        address,
                        this.OnDefinitionNodeClose,
                        entry);
                }
            );


        // For an existing definition, a fresh entry is built with the same handle and replaces the
        // old one only if it is not Equal.
        if (isExisting) {
            var entry = entryFactory(newDefinition.Handle);
            if (!newDefinition.Entry.Equals(entry)) newDefinition.Entry = entry;
        }

        // If the handle is already indexed, GetOrAdd returns the registered node instead.
        return this._definitions.GetOrAdd(newDefinition.Handle, newDefinition);
    }

    private void OnClientNodeClose(ClientHandle closedClient, ItemHandle[] removedItems) {
        this._clients.TryRemove(closedClient, out _);

        var invalidHandle = new ItemHandle();
        // Items already removed elsewhere map to a default handle and are filtered out, so only
        // handles removed here are reported. For example, removed items 5 and 7 with 7 already
        // gone give an event with 5 only.
        var remainingRemovedItemsOfClient = removedItems.Select(i => this.RemoveItemInner(i, out _) ? i : invalidHandle)
            .Where(h => !h.IsEmpty())
            .ToArray();
        this.FireRemovedItemsEvent(remainingRemovedItemsOfClient);
    }

    private void OnDefinitionNodeClose(ItemDefinitionHandle h, ItemHandle[] removedItems) {
        // A second close of the same handle returns here and does nothing.
        if (!this._definitions.TryRemove(h, out var d)) return;

        // Dropping the address entry means a later GetOrAddDefinition for that address builds a
        // new node with a new handle.
        if (this._definitionsByAddress.TryGetValue(d.Connection, out var d1)) d1.TryRemove(key: d.Address, out _);

        this._handleFactory.Release(h.Value);

        var invalidHandle = new ItemHandle();
        var remainingRemovedItemsOfDef = removedItems
            .Select(i => this.RemoveItemInner(i, out _) ? i : invalidHandle)
            .Where(x => !x.IsEmpty())
            .ToArray();
        this.FireRemovedItemsEvent(remainingRemovedItemsOfDef);
    }

    /// <summary>
    /// This is the one place items leave the index; TryRemove ensures the metric update and handle
    /// release happen once per handle.
    /// </summary>
    private bool RemoveItemInner(ItemHandle handle, out ItemNode node) {
        if (!this._items.TryRemove(handle, out node)) return false;

        this._metrics.SimpleCounter(TextData.KpiCacheTotalItemCount).Set(this._items.Count);
        this._handleFactory.Release(handle.Value);
        return true;
    }
}
