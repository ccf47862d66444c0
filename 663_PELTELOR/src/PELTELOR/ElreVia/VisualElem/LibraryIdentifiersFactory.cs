/*
 * Chooses which set of visualization library identifiers the current compiler version needs, and
 * notifies listeners when that choice changes between calls. CreateLibraryIdentifiers builds a new
 * object on every call and compares it by value with the result of the previous call, which is
 * kept in a static field. It raises LibraryIdentifersChanged through a weak multicast delegate
 * only when the two differ. The first call only records its result, so no event fires until a
 * later call produces a different choice.
 */
using System;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Factory for creating library identifiers of visu element's library (VisuElems.Visu_* )
    /// </summary>
    public static class LibraryIdentifiersFactory
    {
        private static ILibraryIdentifiers s_lastIdentifiers;
        private static WeakMulticastDelegate _ehLibraryIdentifiersChanged = null;

        /// <summary>
        /// Creates the library identifiers.
        /// </summary>
        /// <returns> </returns>
        public static ILibraryIdentifiers CreateLibraryIdentifiers()
        {
            ILibraryIdentifiers cur;
            // Compilers below this version get the unprefixed names; newer ones get names prefixed
            // with "VisuElems.".
            if (!APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 2, 1, 20))
                cur = new PublishSymbolsLibraryIdentifiers();
            else { 
                cur = new NamespacePrefixedLibraryIdentifiers("VisuElems.");
            }
            
            // The comparison uses the identifier classes' own Equals, so a new object of the same
            // kind and prefix counts as unchanged.
            if (s_lastIdentifiers != null && !cur.Equals(s_lastIdentifiers))
            {
                // The new value is stored before raising, so a handler that calls back into this
                // method sees it as unchanged and does not raise the event again.
                s_lastIdentifiers = cur;
                RaiseLibraryIdentifersChanged();
            }
            s_lastIdentifiers = cur;
            return cur;
        }

        /// <summary>
        /// Occures when <see cref="LibraryIdentifiersFactory"/> is used and <see cref="ILibraryIdentifiers"/> for current environment changes.
        /// </summary>
        public static event EventHandler LibraryIdentifersChanged
        {
            add
            {
                _ehLibraryIdentifiersChanged = WeakMulticastDelegate.CombineUnique(_ehLibraryIdentifiersChanged, value);
            }
            remove
            {
                _ehLibraryIdentifiersChanged = WeakMulticastDelegate.Remove(_ehLibraryIdentifiersChanged, value);
            }
        }
        private static void RaiseLibraryIdentifersChanged()
        {
            if (_ehLibraryIdentifiersChanged != null)
            {
                _ehLibraryIdentifiersChanged.Invoke(new object[] { null, EventArgs.Empty });
            }
        }
    }
}
