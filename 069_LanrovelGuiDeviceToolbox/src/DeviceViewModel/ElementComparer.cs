/*
 * Orders tree elements: folders come before all others, then by text, compared case-insensitively
 * in the current culture.
 */
namespace Lanrovel.Gui.DeviceToolbox.DeviceViewModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;

    /// <summary>
    /// Orders tree nodes: folders before devices, then by their text.
    /// </summary>
    public class ElementComparer : IComparer, IComparer<Element>
    {
        public int Compare(object x, object y) => this.Compare(x as Element, y as Element);

        public int Compare(Element x, Element y)
        {
            if (x == null || y == null)
            {
                // A null element sorts before any element, and two nulls are equal.
                return x == null ? (y == null ? 0 : -1) : 1;
            }

            // The operands are swapped because false sorts before true: x a folder and y not gives
            // false.CompareTo(true), which is -1, so the folder leads.
            var folderOrder = (y is Folder).CompareTo(x is Folder);
            return folderOrder != 0 ? folderOrder : string.Compare(x.Text, y.Text, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
