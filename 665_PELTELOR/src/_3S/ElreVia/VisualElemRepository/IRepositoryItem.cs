/*
 * Declares a single Delete method with no parameters and no result.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElemRepository
{
    internal interface IRepositoryItem
    {
        void Delete();
    }
}
