namespace PELTELOR.ElreVia.VisualStyles.Editor
{
    using PELTELOR.ElreVia.VisualToolsUtilities.Localization;
    using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Can decorate a <see cref="PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ILocalizationTableGAC"/> of another tool (e.g. Chart) by additionally supplying client texts (not visualisation texts) and a user localization.
    /// </summary>
    /// <remarks>
    /// The class is a wrapper for <see cref="PELTELOR.ElreVia.VisualToolsUtilities.Interfaces.ILocalizationTableGAC"/> to a <see cref="PELTELOR.ElreVia.VisualStyles.ILocalizationTable"/>.
    /// It is required to support different users localization tables i.e. live and static user texts instead of only the standard localization texts implemented in visualstyles.dll.
    /// Localizable entries (withing localization table or not) are stored in the localization table at runtime.
    /// The storage into the localization table looses the assocoiation for a "user" and "standard" vizualisation text.
    /// To make it possible to visualize the Localization control for selecting a visualisation text it has to become associated with a user_ID via this wrapper.
    /// </remarks>
    internal class LocalizationTableWrapper : ILocalizationTable, ILocalizationTableMergeable, ILocalizationTableGAC
    {
        /// <summary>
        /// Every member forwards to this table; it is never replaced after construction.
        /// </summary>
        private readonly ILocalizationTableGAC _localizationTableGAC;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalizationTableWrapper"/> class.
        /// </summary>
        /// <param name="localizationTableGAC">Container of the Localization table that needs to be wrapped.</param>
        public LocalizationTableWrapper(ILocalizationTableGAC localizationTableGAC)
        {
            // Rejecting null here means the forwarding members can use the field without checking
            // it.
            if (localizationTableGAC == null)
            {
                throw new ArgumentNullException("localizationTableGAC");
            }

            this._localizationTableGAC = localizationTableGAC;
        }

        #region ILocalizationTableGAC implementation

        /// <summary>
        /// Gets an enumeration of all localization texts identifiers.
        /// </summary>
        public IEnumerable<String> TextKeys
        {
            // Cast with "as": a wrapped table that does not also implement
            // ILocalizationTableMergeable makes this throw a NullReferenceException.
            get { return (this._localizationTableGAC as ILocalizationTableMergeable).TextKeys; }
        }

        /// <summary>
        /// Retrieves the text corresponding to mnemonic of the locale that the application is currently running under.
        /// </summary>
        /// <param name="stKey">ONLY VALID System level text key defined by tools and has a Mnemonics for each localization language.
        /// CLIENT texts are not valid - Keys of not systemlevel texts might change for different clients (texts), users or application lifetimes.
        /// Storage into the localization table would need to store not only the table but also the client - Keys in  a "LocalizationData" object.
        /// So for CLIENT texts a Localization text table storage at runtime does not make sense.
        /// </param>
        /// <param name="bLocalized">true: The localized text to return for stKey (at index -1) is contained in the table</param>
        /// <returns>The text corresponding to mnemonic of the locale (at index -1 - de-DE or for neutral languages de).
        /// Translated text, if present or if translation is not present a handled error string is returned localized to the locale.</returns>
        public String GetLocalizedText(String stKey, out Boolean bLocalized)
        {
            return this._localizationTableGAC.GetLocalizedText(stKey, out bLocalized);
        }

        /// <summary>
        /// Retrieves the text corresponding to mnemonic of the locale that the application is currently running under.
        /// </summary>
        /// <param name="stKey">ONLY VALID System level text key defined by tools and has a Mnemonics for each localization language.
        /// CLIENT texts are not valid - Keys of not systemlevel texts might change for different clients (texts), users or application lifetimes.
        /// Storage into the localization table would need to store not only the table but also the client - Keys in  a "LocalizationData" object.
        /// So for CLIENT texts a Localization text table storage at runtime does not make sense.
        /// </param>
        /// <returns>The text corresponding to mnemonic of the locale (at index -1 - de-DE or for neutral languages de).
        /// Translated text, if present or if translation is not present a handled error string is returned localized to the locale.</returns>
        public String GetLocalizedText(String stKey)
        {
            return this._localizationTableGAC.GetLocalizedText(stKey);
        }

        /// <summary>
        /// Merges the localization table data and optional extension texts together to form a new localization table and returns that new 
        /// table as a clone of this table.
        /// </summary>
        /// <param name="optExtensionTexts">Optional extension texts. Any texts specicified will override the default ones.</param>
        /// <returns>The merged localization table.</returns>
        public ILocalizationTableMergeable MergedClone(ILocalizationTableMergeable optExtensionTexts)
        {
            // The same cast requirement as for TextKeys applies; a non-mergeable table fails on
            // the call below.
            ILocalizationTableMergeable merger = _localizationTableGAC as ILocalizationTableMergeable;

            return merger.MergedClone(optExtensionTexts);
        }

        #endregion
    }
}
