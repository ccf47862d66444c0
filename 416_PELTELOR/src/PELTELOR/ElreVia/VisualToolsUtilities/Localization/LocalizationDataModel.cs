namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    using System;

    using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

    /// <summary>Data model of localization control.</summary>
    public class LocalizationDataModel : ILocalizationDataModel
    {
        /// <summary>Localization table.</summary>
        private LocalizationTable _localization;

        /// <summary>Base language resolution erro?</summary>
        private bool _baseResolutionError;

        /// <summary>Initializes a new instance of the <see cref="LocalizationDataModel"/> class.</summary>
        /// <param name="localization">Localization table value.</param>
        internal LocalizationDataModel(LocalizationTable localization)
        {
            // A null table fails here rather than at the first property access.
            if (localization == null)
            {
                throw new ArgumentNullException("localization");
            }

            this._localization = localization;
        }

        /// <summary>Gets Localization table value.</summary>
        public LocalizationTable Localization
        {
            get
            {
                return this._localization;
            }
        }

        /// <summary>Gets a value indicating whether baseResolutionError.</summary>
        public bool BaseResolutionError
        {
            get 
            {
                // No code shown ever sets this, so it keeps its default of false.
                return this._baseResolutionError;
            }
        }
    }
}
