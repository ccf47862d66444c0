using System.Collections.Generic;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.Utilities;


namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    internal class LibraryInfoTable
    {
        // general information
        public void Clear()
        {
            _libraryInfos.Clear();
        }

        // library information table
        private readonly LDictionary<string, LibraryInfo> _libraryInfos = new LDictionary<string, LibraryInfo>();
        private IDictionary<string, LibraryInfo> LibraryInfos { get { return _libraryInfos; } }

        /// <summary>
        /// Gets the recursive library informations of all libraries in this library table. This means each library is only returned once even if its library
        /// informations contain multiple depdency information for the same library (e.g. C contains A1.0 and A1.1 as dependency).
        /// </summary>
        public IEnumerable<LibraryInfo> AllLibraryInfos => _libraryInfos.Values;

        public LibraryInfo GetLibraryInfoOfItem(ILibManItem lim)
        {
            string id = GetLibId(lim);
            LibraryInfos.TryGetValue(id, out var li);
            return li;
        }

        /// <summary>
        /// Returns the ID for the given library manager item.
        /// </summary>
        /// <param name="li">The library manager item.</param>
        private static string GetLibId(ILibManItem li)
        {
            // Placeholders are keyed as "name#resolution", so each resolution has its own entry.
            // For example, placeholder P resolved to "A 1.0" gets the key "P#A 1.0". An unresolved
            // placeholder uses its name alone.
            if (li is IPlaceholderLibManItem plm && plm.EffectiveResolution?.DisplayName != null)
            {
                return li.Name + "#" + plm.EffectiveResolution.DisplayName;
            }
            return li.Name;
        }

        // managing the cache
        internal bool ContainsInfoOfItem(ILibManItem lmi)
        {
            return LibraryInfos.ContainsKey(GetLibId(lmi));
        }

        internal void AddInfoOfItem(ILibManItem lmi, LibraryInfo info)
        {
            // Overwrites any existing info stored under the same key.
            LibraryInfos[GetLibId(lmi)] = info;
        }
    }
}
