/*
 * Detects cyclic library references in the library tree. It walks from a node up through its
 * parents and compares item names without regard to case.
 */
using System;

using PELTELOR.ElreVia.LibManObject;


namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    abstract class LibraryComparer
    {
        /// <summary>
        /// Checks whether this library occurs among its own direct or indirect parents.
        /// </summary>
        /// <param name="ltn">The node to check.</param>
        public static bool IsLibOwnAncestor(LibraryTreeNode ltn)
        {
            LibraryTreeNode parentNode = ltn.Parent as LibraryTreeNode;
            string nameOfItem = GetLibManItemName(ltn.Item as ILibManItem5);
            while (parentNode != null)
            {
                if (String.Equals(GetLibManItemName(parentNode.Item as ILibManItem5), nameOfItem, StringComparison.OrdinalIgnoreCase))
                {
                    return true;
                }
                parentNode = parentNode.Parent as LibraryTreeNode;
            }
            return false;
        }

        /// <summary>
        /// A placeholder is named by its effective resolution's display name when it has one, so
        /// two placeholders resolving to the same library count as equal. Other items use their
        /// Name.
        /// </summary>
        private static string GetLibManItemName(ILibManItem5 li1)
        {
            if (li1 is IPlaceholderLibManItem plm && plm.EffectiveResolution != null)
                return plm.EffectiveResolution.DisplayName;
            return li1.Name;
        }
    }
}
