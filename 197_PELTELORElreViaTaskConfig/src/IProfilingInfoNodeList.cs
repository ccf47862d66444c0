/*
 * Declares the list type returned by IProfilingInfoNode.Children: an untyped IList with typed add,
 * insert, remove and indexer members.
 */
using System.Collections;

using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TaskConfig
{
    [ReleasedInterface]
    public interface IProfilingInfoNodeList : IList
    {
        int Add(IProfilingInfoNode node);
        void Insert(int nIndex, IProfilingInfoNode node);
        void Remove(IProfilingInfoNode node);
        IProfilingInfoNode this[int nIndex] {get;set;}
    }
}
