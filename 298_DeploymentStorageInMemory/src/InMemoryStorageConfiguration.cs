/*
 * Empty settings type for the in-memory backend; it has no options.
 */
namespace Deployment.Storage.InMemory;

public class InMemoryStorageConfiguration
{
}
