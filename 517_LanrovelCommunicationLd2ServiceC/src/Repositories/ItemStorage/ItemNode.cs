/*
 * Immutable link between one item handle, the client that owns it, and the definition the item was
 * created from.
 */
using Lanrovel.Communication.Ld2.Service.Contracts.Handles;

namespace Lanrovel.Communication.Ld2.Service.Core.Cache.Legacy.Repositories.ItemStorage;

public class ItemNode {
    public ItemNode(ItemHandle handle, ClientNode client, DefinitionNode definition) {
        Handle = handle;
        Client = client;
        Definition = definition;
    }

    public ClientNode Client { get; }

    public DefinitionNode Definition { get; }

    public ItemHandle Handle { get; }
}
