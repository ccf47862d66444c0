using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
    [TypeGuid("{7DF88604-7AC5-4E36-91C4-55E4FDAD3E68}")]
    [StorageVersion("3.3.0.0")]
    public class CaseInsensitiveHashtable : System.Collections.Hashtable
    {
        /// <summary>
        /// Keys are compared ordinally and ignoring case, so "Abc" and "ABC" refer to the same
        /// entry.
        /// </summary>
        public CaseInsensitiveHashtable() : base(System.StringComparer.OrdinalIgnoreCase)
        {

        }

        /// <summary>A copy of the entries of the given table, with keys compared as above (663's type node attributes).</summary>
        public CaseInsensitiveHashtable(System.Collections.IDictionary d) : base(d, System.StringComparer.OrdinalIgnoreCase)
        {
        }
    }
}
