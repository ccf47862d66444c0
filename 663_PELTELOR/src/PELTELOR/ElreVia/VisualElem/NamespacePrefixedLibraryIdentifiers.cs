/*
 * Wraps the unprefixed identifier set from PublishSymbolsLibraryIdentifiers and prepends a
 * namespace prefix to every name it hands out. The constructor normalizes the prefix once. After
 * that, the top-level properties and two nested wrappers each read the matching name from the base
 * set and add the prefix on every access, so nothing is cached. Equality and hashing depend only
 * on the normalized prefix, compared without regard to case. LibraryIdentifiersFactory relies on
 * this to detect whether the identifier choice changed.
 */
using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Library element names are prefixed with Namespace.
    /// </summary>
    internal class NamespacePrefixedLibraryIdentifiers : ILibraryIdentifiers
    {
        #region InputTagIdentifiersImpl
        /// <summary>
        /// Applies the same prefix to the base input tag names; with prefix "VisuElems.", Print
        /// becomes "VisuElems.VISU_ITC_TAG_PRINTCOMMAND".
        /// </summary>
        private class InputTagIdentifiersImpl : ILibraryInputTagIdentifiers
        {
            private string _stPrefix;
            private ILibraryInputTagIdentifiers _base;
            public InputTagIdentifiersImpl(string stPrefix, ILibraryInputTagIdentifiers baseImpl)
            {
                // These asserts only check in debug builds; the outer constructor passes its
                // normalized, non-null prefix and the base set's wrapper.
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }
            public string ExecuteApplicationOnClient => _stPrefix + _base.ExecuteApplicationOnClient;

            public string ExecuteApplicationOnPlc => _stPrefix + _base.ExecuteApplicationOnPlc;

            public string SelectRecipeDefinition => _stPrefix + _base.SelectRecipeDefinition;
            public string SelectRecipe => _stPrefix + _base.SelectRecipe;
            public string ReadRecipe => _stPrefix + _base.ReadRecipe;
            public string WriteRecipe => _stPrefix + _base.WriteRecipe;
            public string LoadRecipe => _stPrefix + _base.LoadRecipe;
            public string SaveRecipe => _stPrefix + _base.SaveRecipe;
            public string CreateRecipe => _stPrefix + _base.CreateRecipe;
            public string DeleteRecipe => _stPrefix + _base.DeleteRecipe;
            public string SaveRecipeAs => _stPrefix + _base.SaveRecipeAs;
            public string LoadRecipeFrom => _stPrefix + _base.LoadRecipeFrom;

            public string Print => _stPrefix + _base.Print;
            public string NavigateURL => _stPrefix + _base.NavigateURL;
        }
        #endregion
        #region VersionIdentifiersImpl
        /// <summary>
        /// Prefixes the version variable names; with "VisuElems.", VisuElemBase_3_5_8_0 yields
        /// "VisuElems._VISUELEMBASE_VERSION_LARGEROREQUAL_3_5_8_0_".
        /// </summary>
        private class VersionIdentifiersImpl : ILibraryVersionVariables
        {
            private string _stPrefix;
            private ILibraryVersionVariables _base;
            public VersionIdentifiersImpl(string stPrefix, ILibraryVersionVariables baseImpl)
            {
                Debug.Assert(stPrefix != null);
                Debug.Assert(baseImpl != null);
                _stPrefix = stPrefix;
                _base = baseImpl;
            }
            public string VisuElemBase_3_1_2_0 => _stPrefix + _base.VisuElemBase_3_1_2_0;
            public string VisuElemBase_3_1_3_0 => _stPrefix + _base.VisuElemBase_3_1_3_0;
            public string VisuElemBase_3_2_0_0 => _stPrefix + _base.VisuElemBase_3_2_0_0;
            public string VisuElemFct_3_0_2_1 => _stPrefix + _base.VisuElemFct_3_0_2_1;
            public string VisuElemBase_3_3_0_20 => _stPrefix + _base.VisuElemBase_3_3_0_20;
            public string VisuElemBase_3_5_4_0 => _stPrefix + _base.VisuElemBase_3_5_4_0;
            public string VisuElemBase_3_5_6_0 => _stPrefix + _base.VisuElemBase_3_5_6_0;
            public string VisuElemBase_3_5_8_0 => _stPrefix + _base.VisuElemBase_3_5_8_0;
        }
        #endregion

        #region Construction
        public NamespacePrefixedLibraryIdentifiers(string stPrefix)
        {
            // A null prefix is rejected, but an empty or whitespace-only one is accepted and
            // leaves every name identical to the base set's.
            if (stPrefix == null)
                throw new ArgumentNullException(nameof(stPrefix));
            stPrefix = stPrefix.Trim();
            // The dot is appended only when it is missing, so " VisuElems " and "VisuElems." both
            // normalize to "VisuElems." and the two instances compare equal.
            if (stPrefix.Length > 0 && !stPrefix.EndsWith(".", StringComparison.Ordinal))
                stPrefix = stPrefix + ".";
            _stPrefix = stPrefix;
            // Holds the namespace without the trailing dot: "VisuElems." gives "VisuElems", and an
            // empty prefix gives an empty namespace.
            _stNamespace = stPrefix.Length > 0 ? stPrefix.Substring(0, stPrefix.Length - 1) : string.Empty;

            // _base is set by a field initializer, which runs before this constructor body, so it
            // is already available here. The wrappers receive the normalized prefix, not the raw
            // argument.
            _inputTagIdents = new InputTagIdentifiersImpl(stPrefix, _base.InputTagIdentifiers);
            _versionIdents = new VersionIdentifiersImpl(stPrefix, _base.VersionIdentifiers);
        }
        #endregion

        #region Property Access
        /// <summary>
        /// Each property below builds a new string on every read, from the prefix and the base
        /// set's name.
        /// </summary>
        public string VisuStructClientData => _stPrefix + _base.VisuStructClientData;

        public ILibraryInputTagIdentifiers InputTagIdentifiers => _inputTagIdents;

        public ILibraryVersionVariables VersionIdentifiers => _versionIdents;


        public string IVisualisationDialog => _stPrefix + _base.IVisualisationDialog;

        public string IDialogManager => _stPrefix + _base.IDialogManager;

        public string IDialogManagerSupportsCallingElement => _stPrefix + _base.IDialogManagerSupportsCallingElement;

        public string IFrameManager => _stPrefix + _base.IFrameManager;

        public string Visu_InternCommandParameters => _stPrefix + _base.Visu_InternCommandParameters;

        public string Visu_FctInvalidateAll => _stPrefix + _base.Visu_FctInvalidateAll;

        public string Visu_FctSetByteFlag => _stPrefix + _base.Visu_FctSetByteFlag;

        public string Visu_InputFlags => _stPrefix + _base.Visu_InputFlags;

        public string InternCommandManagerInst => _stPrefix + _base.InternCommandManagerInst;

        public string VisuManagerItf => _stPrefix + _base.VisuManagerItf;

        public string Visu_StateFlags => _stPrefix + _base.Visu_StateFlags;

        public string Visu_DialogResult => _stPrefix + _base.Visu_DialogResult;

        public string EditBoxSuccess => _stPrefix + _base.EditBoxSuccess;

        public string Visu_FctSetLrealEditBoxInputMax => _stPrefix + _base.Visu_FctSetLrealEditBoxInputMax;

        public string Visu_FctSetLrealEditBoxInputMin => _stPrefix + _base.Visu_FctSetLrealEditBoxInputMin;

        public string Visu_FctLogoutUser => _stPrefix + _base.Visu_FctLogoutUser;

        public string VisuStructSimpleRectangle => _stPrefix + _base.VisuStructSimpleRectangle;

        public string VisuHandleInputEditboxOrDialog1 => _stPrefix + _base.VisuHandleInputEditboxOrDialog1;

        public string VisuHandleInputEditboxOrDialog2 => _stPrefix + _base.VisuHandleInputEditboxOrDialog2;

        public string VisuHandleInputEditboxOrDialog4 => _stPrefix + _base.VisuHandleInputEditboxOrDialog4;

        public string VisuHandleInputEditboxOrDialog5 => _stPrefix + _base.VisuHandleInputEditboxOrDialog5;

        public string VisuFctChangeLanguage => _stPrefix + _base.VisuFctChangeLanguage;

        #endregion

        public override bool Equals(object obj)
        {
            // Compares the normalized prefixes ordinally and ignoring case, so "VisuElems." equals
            // "visuelems.". An object of any other type, including
            // PublishSymbolsLibraryIdentifiers, is never equal.
            if (obj is NamespacePrefixedLibraryIdentifiers id && string.Compare(_stPrefix, id._stPrefix, StringComparison.OrdinalIgnoreCase) == 0)
                return true;
            return false;
        }

        public override int GetHashCode()
        {
            // Upper-casing before hashing keeps the hash consistent with the case-insensitive
            // Equals, so prefixes that differ only in case hash alike.
            return _stPrefix.ToUpperInvariant().GetHashCode();
        }

        #region Data Members
        private ILibraryInputTagIdentifiers _inputTagIdents;
        private ILibraryVersionVariables _versionIdents;
        private string _stPrefix;
        private string _stNamespace;
        /// <summary>
        /// Supplies every unprefixed name. It is created per instance, and the two nested wrappers
        /// hold its input tag and version sets.
        /// </summary>
        private ILibraryIdentifiers _base = new PublishSymbolsLibraryIdentifiers();
        #endregion
    }
}
