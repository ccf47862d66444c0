/*
 * Builds a flat list of a visualization's elements filtered by EVisualElemType flags. Each
 * top-level element is added when Normal is set, then its descendants follow depth-first. At every
 * level, nested elements from IVisualElem5 come before sub-elements from IVisualElem8, each only
 * when its flag is set.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualObject
{
    internal sealed class VisualElemEnumerable : List<PELTELOR.ElreVia.VisualElem.IVisualElem>
    {
        internal VisualElemEnumerable(VisualObject vo, EVisualElemType whichElems)
        {
            foreach (IVisualElem elem in vo.VisualElemList)
            {
                if (0 != (EVisualElemType.Normal & whichElems))
                {
                    this.Add(elem);
                }
                // Nested elements are collected even when Normal is not set, so the list can hold
                // children without their parents.
                Fill(elem, whichElems);
            }
        }

        /// <summary>
        /// Every added member is recursed with the same flags, so deeper levels are reached, and
        /// with both flags set the sub-elements of nested elements are included. With only
        /// NestedElements set, a group G whose nested child C has nested D yields [C, D].
        /// </summary>
        private void Fill(PELTELOR.ElreVia.VisualElem.IVisualElem elem, EVisualElemType whichElems)
        {
            if (0 != (EVisualElemType.NestedElements & whichElems))
            {
                IVisualElem5 visuElem = elem as IVisualElem5;
                if (visuElem != null)
                {
                    IVisualElem[] list = visuElem.NestedElements;
                    if (list != null)
                    {
                        foreach (IVisualElem member in list)
                        {
                            this.Add(member);
                            Fill(member, whichElems);
                        }
                    }
                }
            }
            if (0 != (EVisualElemType.SubElements & whichElems))
            {
                IVisualElem8 visuElem = elem as IVisualElem8;
                if (visuElem != null)
                {
                    IVisualElemList list = visuElem.GetSubElements();
                    if (list != null)
                    {
                        foreach (IVisualElem member in list)
                        {
                            this.Add(member);
                            Fill(member, whichElems);
                        }
                    }
                }
            }
        }
    }
}
