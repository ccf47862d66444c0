/*
 * Extension that lazily yields the direct children of a tree table node that are of type T, in
 * index order, skipping every other child.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.LibManEditor
{
    public static class TreeTableNodeEx
    {
        public static IEnumerable<T> GetChildrenOfType<T>(this ITreeTableNode node)
        {
            // ChildCount is read once, when enumeration starts, not when the method is called.
            int nCount = node.ChildCount;
            for (int i = 0; i < nCount; ++i)
            {
                ITreeTableNode child = node.GetChild(i);
                if (child is T value)
                {
                    yield return value;
                }
            }
        }
    }
}
