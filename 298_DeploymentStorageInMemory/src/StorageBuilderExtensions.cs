/*
 * Registers the in-memory backend under the name "InMemory", building each InMemoryStorage from
 * its configuration and ignoring the other factory arguments.
 */
using System.IO.Abstractions;
using Microsoft.Extensions.Logging;

namespace Deployment.Storage.InMemory;

public static class StorageBuilderExtensions
{
	public static StorageBuilder UseInMemory(this StorageBuilder storageBuilder) =>
		storageBuilder.Use<InMemoryStorageConfiguration>("InMemory", (config, _, _) => new InMemoryStorage(config));
}
