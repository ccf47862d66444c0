namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Text;

    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Utilities;
    using PELTELOR.ElreVia.VisualEditor;
    using PELTELOR.ElreVia.VisualElemRepository.Localization;
    using PELTELOR.ElreVia.VisualObject;
    using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;
    using PELTELOR.ElreVia.VisualToolsUtilities.Localization;

    /// <summary>
    /// A Html5 specific implementation of <see cref="IHtml5ControlDataModel"/>. Also serves as an internal data model for the editor.
    /// </summary>
    [TypeGuid("{2ED05651-14D1-4792-84C8-44C659936F41}")]
    public class Html5ControlDataModel : IHtml5ControlDataModel2, IHierarchicalPropertiesProvider, ILocalizationDataModel, IHostContentModel
    {
        private const string CONTROL_TEXTS_LIBRARY = "ControlTexts";

        private IHierarchicalProperties _hierarchicalProperties;
        private LocalizationTable _localization;

        private bool _readOnly;
        private bool _modified;
        private readonly bool _baseResolutionError;

        /// <summary>
        /// Initializes a new instance of the <see cref="Html5ControlDataModel"/> class.
        /// </summary>
        public Html5ControlDataModel()
        {
            Name = string.Empty;
            DisplayName = string.Empty;
            Company = string.Empty;
            Description = string.Empty;
            VersionString = string.Empty;
            Image = string.Empty;
            Category = new ToolboxCategoryItems();
            GenericInput = false;
            AdditionalFiles = new List<string>();
            ControlTextlist = CONTROL_TEXTS_LIBRARY;

            // Both constructors need a table holding at least "en".
            InitializeLocalization();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Html5ControlDataModel"/> class.
        /// </summary>
        public Html5ControlDataModel(IHtml5ControlGeneralInformation ident)
            : this(
                new Html5ControlUniqueIdentifier(ident.Name, ident.Company, ident.VersionString),
                ident.Description,
                ident.Image,
                ident.ControlText,
                ident.AdditionalFiles,
                ident.Category)
        {
            // DisplayName is only available through the second interface; otherwise it stays null.
            if (ident is IHtml5ControlGeneralInformation2 identb)
            {
                DisplayName = identb.DisplayName;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Html5ControlDataModel"/> class.
        /// </summary>
        public Html5ControlDataModel(
            Html5ControlUniqueIdentifier uniqueIdentifier,
            string description,
            string image,
            string controlText,
            IEnumerable<string> additionalFiles,
            IToolboxCategoryItems category)
        {
            Name = uniqueIdentifier.Name;
            Company = uniqueIdentifier.Company;
            // A null description becomes empty; a null or empty controlText falls back to
            // "ControlTexts".
            description = description ?? string.Empty;
            Description = description;
            VersionString = uniqueIdentifier.VersionString;
            Category = category;
            controlText = string.IsNullOrEmpty(controlText) ? CONTROL_TEXTS_LIBRARY : controlText;
            ControlTextlist = controlText;
            Image = image;
            AdditionalFiles = additionalFiles;

            InitializeLocalization();
        }

        private void InitializeLocalization()
        {
            _localization = new LocalizationTable(new LocalizationLanguages());

            LocalizationLanguage enConfig =
                Fun.Find(langInList => langInList.Language == "en", _localization.GetAllLanguages());

            // The "en" language is added only when the fresh table does not already contain it.
            if (enConfig == null)
            {
                _localization.AddLanguage("en");
            }
        }

        /// <summary>
        /// Gets or sets the encoding of this Information XML.
        /// </summary>
        public Encoding Encoding { get; set; }

        /// <summary>
        /// Gets or sets the filename of an optional Html5 image in the targetted library.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// Gets or sets the category of Information XML.
        /// </summary>
        public IToolboxCategoryItems Category { get; set; }

        /// <summary>
        /// Gets or sets an optional paths to additional files that need to be installed with the control.
        /// </summary>
        public IEnumerable<string> AdditionalFiles { get; set; }

        /// <summary>
        /// Gets or sets the unique name of a Html5 control.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the company of a Html5 control.
        /// </summary>
        public string Company { get; set; }

        /// <summary>
        /// Gets or sets the optional description of a Html5 control.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets a version string of a Html5 control.
        /// </summary>
        public string VersionString { get; set; }

        /// <summary>
        /// Gets or sets the name of the language-specific textlist of a Html5 control.
        /// </summary>
        public string ControlTextlist { get; set; }

        /// <summary>
        /// Gets the file name of the language-specific textlist of a Html5 control.
        /// </summary>
        public string ControlTextlistFile => Path.ChangeExtension(ControlTextlist, ".csv");

        /// <summary>
        /// Gets or sets a value indicating whether a Html5 control object supports generic input.
        /// </summary>
        public bool GenericInput { get; set; }

        /// <summary>
        /// Precedence: a non-blank description ID on the first description node wins, then a
        /// non-blank string default value, and otherwise the general tab page.
        /// </summary>
        internal DescriptionLocalizationOrigin DescriptionTextOrigin
        {
            get
            {
                var descNode = HierarchicalProperties?.Entries.OfType<IHierarchicalDescriptionNode>().FirstOrDefault();
                if (!string.IsNullOrWhiteSpace(descNode?.DataEntry.DescriptionId))
                {
                    return DescriptionLocalizationOrigin.DescNodeDescriptionId;
                }

                if (!string.IsNullOrWhiteSpace(descNode?.DataEntry.GenericValue.Value as string))
                {
                    return DescriptionLocalizationOrigin.DescNodeDefaultValue;
                }

                return DescriptionLocalizationOrigin.GeneralTabPage;
            }
        }

        /// <summary>
        /// Rename or removes a textID entry for all languages from the localization entries of an UI Model if there is
        /// an operation for it.
        /// </summary>
        /// <param name="stOldKey">The current old key from the localization entries of UI-Model.</param>
        /// <param name="stNewKey">The  key for the UI-Model</param>
        public void UpdateLocalizationTableKey(string stOldKey, string stNewKey)
        {
            foreach (LocalizationLanguage language in _localization.GetAllLanguages())
            {
                LocalizationTextEntry oldEntry = language.GetTextEntry(stOldKey);
                LocalizationTextEntry newEntry = language.GetTextEntry(stNewKey);

                // With both keys set: when neither entry exists, an empty new one is added; when
                // only the old one exists, it is renamed; when both exist, the old one is dropped.
                // With one key empty, the old key is only removed, or the new key is only added.
                if (!string.IsNullOrEmpty(stOldKey) && !string.IsNullOrEmpty(stNewKey))
                {
                    if (oldEntry == null && newEntry == null)
                    {
                        language.AddText(stNewKey, string.Empty);
                    }
                    else if (newEntry == null)
                    {
                        // Arguments are passed as (new, old); keep this order in line with
                        // RenameKey's parameters.
                        language.RenameKey(stNewKey, stOldKey);
                    }
                    else if (oldEntry != null)
                    {
                        language.RemoveByKey(stOldKey);
                    }
                }
                else if (!string.IsNullOrEmpty(stOldKey) && oldEntry != null)
                {
                    language.RemoveByKey(stOldKey);
                }
                else if (!string.IsNullOrEmpty(stNewKey) && newEntry == null)
                {
                    language.AddText(stNewKey, string.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets the hierarchical properties of a Html5 control.
        /// </summary>
        public IHierarchicalProperties HierarchicalProperties
        {
            get
            {
                return _hierarchicalProperties;
            }

            set
            {
                _hierarchicalProperties = value;
                // GenericInput is derived from the properties, so setting them overwrites any
                // value set directly.
                GenericInput = HasGenericInput(_hierarchicalProperties);
            }
        }

        /// <summary>
        /// Gets the hierarchical properties.
        /// </summary>
        /// <param name="bToModify">if set to <c>true</c> a modifiable object is retrieved; if set to <c>false</c> a read-only object is retrieved.</param>
        /// <returns>The hierarchical properties that are represented as entries.</returns>
        public object GetHierarchicalProperties(bool bToModify)
        {
            if (HierarchicalProperties == null)
            {
                // Created lazily; bToModify is not used, so the same object is returned either
                // way.
                HierarchicalProperties = APEnvironment.CreateHierarchicalPropertiesObject();
            }

            return HierarchicalProperties;
        }

        #region IHtml5ControlDataModel implementation

        /// <inheritdoc cref="IHtml5ControlDataModel.LocalizationDataModel"/>
        public ILocalizationDataModel LocalizationDataModel => this;

        /// <inheritdoc cref="IHtml5ControlDataModel.OptionalFilePath"/>
        public string OptionalFilePath { get; }

        /// <inheritdoc cref="IHtml5ControlDataModel.Localization"/>
        public LocalizationTable Localization => _localization;

        internal event EventHandler Saved;

        /// <inheritdoc cref="IHostContentModel.ModifiedChanged"/>
        public event EventHandler ModifiedChanged;

        #endregion

        #region IHostContentModel

        /// <inheritdoc cref="IHostContentModel.SetModified"/>
        public void SetModified(bool bNewModifiedValue)
        {
            bool changed = _modified != bNewModifiedValue;
            _modified = bNewModifiedValue;

            if (changed)
            {
                RaiseModifiedChanged();
            }
        }

        /// <inheritdoc cref="IHostContentModel.Initialize"/>
        public void Initialize(bool bReadOnly)
        {
            _readOnly = bReadOnly;
            ObjectHelper.CreateProjectIfNecessary();

            try
            {
                // If any installed element does not implement IVisualElementIdentification9, the
                // cast throws during enumeration, and the category items and category localization
                // are left as they are.
                Category.InitializeItems(
                    APEnvironment.VisualElementRepository.AllInstalledElements.Cast<IVisualElementIdentification9>());
                UpdateToolboxCategoryLocalization(this);
            }
            catch (InvalidCastException)
            {
            }
        }

        /// <summary>
        /// Loads the information XML at the specified path.
        /// </summary>
        /// <param name="stPath">The path to the file to load.</param>
        public void Load(string stPath)
        {
            Html5ControlDataModel dataModel = Html5ControlParser.ParseFileToDataModel(stPath);
            SetOtherDataModel(dataModel);
        }

        private void UpdateToolboxCategoryLocalization(Html5ControlDataModel dataModel)
        {
            if (!string.IsNullOrWhiteSpace(dataModel.Category.SelectedItem)
                && dataModel.Category.IsCustomItem)
            {
                // A custom category gets an empty text entry under its name in every language so
                // it can be translated.
                UpdateLocalizationTableKey(string.Empty, Category.SelectedItem);
            }
        }

        internal void SetOtherDataModel(Html5ControlDataModel otherDataModel)
        {
            Name = otherDataModel.Name;
            DisplayName = otherDataModel.DisplayName;
            Company = otherDataModel.Company;
            Description = otherDataModel.Description;
            VersionString = otherDataModel.VersionString;
            ControlTextlist = otherDataModel.ControlTextlist;
            HierarchicalProperties = otherDataModel.HierarchicalProperties;
            // The localization table is shared with the other model, not copied; AdditionalFiles,
            // however, gets a new list.
            _localization = otherDataModel.Localization;
            AdditionalFiles = new List<string>(otherDataModel.AdditionalFiles);
            Image = otherDataModel.Image;
            // Only the selected category is taken over; this model keeps its own list of category
            // items.
            Category.SelectedItem = otherDataModel.Category.SelectedItem;

            UpdateToolboxCategoryLocalization(this);
        }

        private bool HasGenericInput(IHierarchicalProperties hierarchicalProperties)
        {
            if (hierarchicalProperties != null)
            {
                return hierarchicalProperties.StandardEntries.OfType<IHierarchicalStandardPropertyNode>().Any(
                    n => n.DataEntry.Name == "m_pInputHandler");
            }

            return false;
        }

        /// <summary>
        /// Saves the Description XML to the specified path.
        /// </summary>
        /// <param name="stPath">The file path to save to.</param>
        /// <returns>True if the saving was successful; otherwise false.</returns>
        public bool Save(string stPath)
        {
            if (stPath == null)
            {
                throw new ArgumentNullException(nameof(stPath));
            }

            return DoSave(stPath);
        }

        /// <summary>
        /// A new control is made by the editor's new command, which starts from an initialized, empty model; the model
        /// keeps no path or profile of its own.
        /// </summary>
        void IHostContentModel.CreateNew(string destPath, string optBaseVisuProfile)
        {
            Initialize(false);
        }

        /// <inheritdoc cref="IHostContentModel.BaseResolutionError"/>
        public bool BaseResolutionError => _baseResolutionError;

        /// <inheritdoc cref="IHostContentModel.Modified"/>
        public bool Modified => _modified;

        /// <inheritdoc cref="IHostContentModel.ReadOnly"/>
        public bool ReadOnly => _readOnly;

        #endregion

        /// <summary>
        /// Gets or sets the display name of the control.
        /// </summary>
        public string DisplayName { get; set; }

        private bool DoSave(string path)
        {
            Debug.Assert(path != null, "path != null");

            // Validation errors stop the save before any file is written, and Modified stays set.
            string stError = Validate();
            if (stError != null)
            {
                APEnvironment.MessageService.Error(stError, "Html5ControlEditor_SaveValidation_Error");
                return false;
            }

            Html5ControlSerializer serializer = new Html5ControlSerializer(this, System.Text.Encoding.UTF8);
            serializer.Save(path);

            // The modified flag is cleared before Saved is raised, so handlers see an unmodified
            // model.
            SetModified(false);

            RaiseSaved();

            return true;
        }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <returns>The validation error message, or <c>null</c> if the instance is valid.</returns>
        public string Validate()
        {
            IHtml5ControlDataModelChecker checker = new Html5ControlDataModelChecker();

            try
            {
                checker.Validate(this);
            }
            catch (Html5ControlDataModelCheckerException ex)
            {
                return ex.Message;
            }

            return null;
        }

        private void RaiseModifiedChanged()
        {
            if (ModifiedChanged != null)
            {
                ModifiedChanged(this, EventArgs.Empty);
            }
        }

        private void RaiseSaved()
        {
            if (Saved != null)
            {
                Saved(this, EventArgs.Empty);
            }
        }
    }
}
