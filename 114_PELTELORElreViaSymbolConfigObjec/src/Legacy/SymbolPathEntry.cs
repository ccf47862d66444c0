namespace PELTELOR.ElreVia.SymbolConfigObject.Legacy
{
    using System;
    using System.Collections.Generic;

    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Utilities;

    /// <summary>
    /// One node of the namespace tree the legacy generator builds (compilers before 3.5.6.0): a
    /// branch for a signature (program, GVL, or the type of a static property) or a leaf for one
    /// variable. The tree is written as IecVarAccess branch and leaf nodes of the __Symbols GVL.
    /// </summary>
    internal abstract class SymbolPathEntry
    {
        protected SymbolPathEntry(Version libVersion, bool bSupportOPCUA)
        {
            LibVersion = libVersion;
            SupportOPCUA = bSupportOPCUA;
        }

        internal Version LibVersion { get; }

        internal bool SupportOPCUA { get; }

        /// <summary>The name the runtime shows (the name as declared).</summary>
        internal string Name { get; set; }

        /// <summary>A signature entry holds its children (an <see cref="LDictionary{TKey, TValue}"/> of
        /// name to entry), a variable entry the compiled <see cref="IVariable"/>.</summary>
        internal object Content { get; set; }

        /// <summary>The IEC path of the instance that holds the entry (e.g. "GVL" or "PLC_PRG"); the
        /// variable is addressed as this path, a dot and its name.</summary>
        internal string ModifiedNamespace { get; set; }

        /// <summary>The effective access rights of the entry.</summary>
        internal SymbolAccess Access { get; set; }

        /// <summary>The branch the entry hangs below; null below the root.</summary>
        internal SymbolPathEntry Father { get; set; }

        internal abstract bool IsBranch { get; }
    }

    /// <summary>
    /// A branch: a signature whose variables are exported.
    /// </summary>
    internal sealed class SignaturePathEntry : SymbolPathEntry
    {
        internal SignaturePathEntry(Version libVersion, bool bSupportOPCUA)
            : base(libVersion, bSupportOPCUA)
        {
        }

        internal override bool IsBranch => true;

        internal LDictionary<string, SymbolPathEntry> Children
        {
            get { return (LDictionary<string, SymbolPathEntry>)Content; }
        }

        /// <summary>The children in the order the runtime searches them (see
        /// <see cref="SymbolPathEntryComparer"/>).</summary>
        internal List<SymbolPathEntry> SortedChildren
        {
            get
            {
                var list = new List<SymbolPathEntry>(Children.Values);
                list.Sort(SymbolPathEntryComparer.Instance);
                return list;
            }
        }
    }

    /// <summary>
    /// A leaf: one exported variable.
    /// </summary>
    internal sealed class VariablePathEntry : SymbolPathEntry
    {
        internal VariablePathEntry(Version libVersion, bool bSupportOPCUA)
            : base(libVersion, bSupportOPCUA)
        {
        }

        internal override bool IsBranch => false;

        internal IVariable Variable
        {
            get { return Content as IVariable; }
        }

        /// <summary>The IEC expression of the variable, e.g. "GVL.iCounter".</summary>
        internal string QualifiedName
        {
            get
            {
                string stNamespace = ModifiedNamespace;
                if (string.IsNullOrEmpty(stNamespace) && Father != null)
                    stNamespace = Father.ModifiedNamespace ?? Father.Name;
                return string.IsNullOrEmpty(stNamespace) ? Name : stNamespace + "." + Name;
            }
        }
    }

    /// <summary>
    /// The order of the children of a sorted branch node before compiler 3.5.7.0: by name as
    /// declared, compared ordinally (case counts, upper case before lower case). The runtime's
    /// sorted branch nodes search their children in this order.
    /// </summary>
    internal sealed class SymbolPathEntryComparer : IComparer<SymbolPathEntry>
    {
        internal static readonly SymbolPathEntryComparer Instance = new SymbolPathEntryComparer();

        internal static int CompareNames(string x, string y)
        {
            return string.CompareOrdinal(x, y);
        }

        public int Compare(SymbolPathEntry x, SymbolPathEntry y)
        {
            if (ReferenceEquals(x, y))
                return 0;
            if (x == null)
                return -1;
            if (y == null)
                return 1;
            return CompareNames(x.Name, y.Name);
        }
    }
}
