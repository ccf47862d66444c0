/*
 * Pairs one library manager item and its managed library with the parameter-list signatures it
 * contains, plus a flag that tells whether it comes from the pool LibMan. The controller puts it
 * under the pool root or the application root based on that flag. Nodes read the item and library
 * for documentation and verification lookups.
 */
namespace PELTELOR.ElreVia.LibManEditor.LibraryParameters
{
    using System.Collections.Generic;
    using System.Diagnostics;

    using PELTELOR.ElreVia.LibManObject;
    using PELTELOR.ElreVia.Core.LanguageModel;

    [DebuggerDisplay("({DisplayName}: {_lstParameterLists.Count} parameter lists")]
    internal class LibraryWithParameterList
    {
        private readonly List<ISignature> _lstParameterLists;

        internal LibraryWithParameterList(ILibManItem lmi, IManagedLibrary4 managedLibrary, bool bIsFromPoolLibMan)
        {
            _lstParameterLists = new List<ISignature>();
            LibManItem = lmi;
            ManagedLibrary = managedLibrary;
            IsFromPoolLibMan = bIsFromPoolLibMan;
        }

        internal bool IsFromPoolLibMan { get; }

        /// <summary>
        /// Settable after construction, separate from the signature list.
        /// </summary>
        internal IEnumerable<EditedParameterList> EditedParameterLists { get; set; }

        internal string DisplayName => ManagedLibrary.DisplayName;

        internal ILibManItem LibManItem { get; }

        internal IManagedLibrary4 ManagedLibrary { get; }

        internal IEnumerable<ISignature> ParameterLists => _lstParameterLists;

        /// <summary>
        /// Appends in the given order and does not remove duplicates.
        /// </summary>
        internal void AddParameterLists(IEnumerable<ISignature> signParamLists)
        {
            foreach (Core.LanguageModel.ISignature sign in signParamLists)
                _lstParameterLists.Add(sign);
        }
    }
}
