using _3S.ElreVia.Core.Objects;
using _3S.ElreVia.ImplementationObject;
using _3S.ElreVia.Utilities;

namespace _3S.ElreVia.VisualElemRepository
{
    /// <summary>
    /// An item that can delete itself from the repository.
    /// </summary>
    internal interface IRepositoryItem
    {
        void Delete();
    }
}
