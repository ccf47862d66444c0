/*
 * Released contract that turns a string key into a library display name.
 */
namespace PELTELOR.ElreVia.RepositoryElementsResolver
{
	[PELTELOR.ElreVia.Core.Components.ReleasedInterface]
    public interface ILibraryResolver
    {
        string GetLibraryDisplayName(string stKey);
    }
}
