/*
 * Declares an untyped IList of POU objects with typed add, insert, remove and indexer members.
 */
using System.Collections;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfig
{
    [ReleasedInterface]
    public interface IPouObjectList : IList
    {
        int Add(IPouObject pou);
        void Insert(int nIndex, IPouObject pou);
        void Remove(IPouObject pou);
        IPouObject this[int nIndex] {get;set;}
    }
}
