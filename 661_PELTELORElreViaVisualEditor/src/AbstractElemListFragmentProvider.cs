/*
 * Base for UI Automation nodes whose children are a sequence of visual elements. Each child is
 * wrapped on demand in a new VisualElemUIAProvider. Index gives an element's position, which the
 * children use for sibling navigation and runtime ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Automation.Provider;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.VisualEditor
{
    /// <summary>
    /// IRawElementProviderFragment-Provider for an IEnumerable of IVisualElem.
    /// </summary>
    [ComVisible(true)]
    internal abstract class AbstractElemListFragmentProvider : AbstractFragmentProvider
    {
        internal readonly IEnumerable<IVisualElem> _elems;

        protected AbstractElemListFragmentProvider(IEnumerable<IVisualElem> elems, IRawElementProviderFragment fragment) : 
            base(fragment, fragment.FragmentRoot)
        {
            _elems = elems;
        }

        /// <summary>
        /// Position of elem in _elems, found by reference comparison from the start; throws
        /// ArgumentException when elem is not in the sequence.
        /// </summary>
        internal int Index(IVisualElem elem)
        {
            int idx = 0;
            foreach (IVisualElem i in _elems)
            {
                if (i == elem)
                {
                    return idx;
                }
                idx++;
            }
            throw new ArgumentException("Unexpected element", "elem");
        }
        
        /// <summary>
        /// Returns null for an empty sequence, so the node has no children.
        /// </summary>
        protected override IRawElementProviderFragment GetFirstChild()
        {
            if (_elems.Any())
            {
                return new VisualElemUIAProvider(_elems.First(), this);
            }
            return null;
        }

        protected override IRawElementProviderFragment GetLastChild()
        {
            if (_elems.Any())
            {
                return new VisualElemUIAProvider(_elems.Last(), this);
            }
            return null;
        }
    }
}
