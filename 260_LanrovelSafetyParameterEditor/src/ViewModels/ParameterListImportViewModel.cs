/*
 * Feeds an import dialog. It lists parameters that were missing from an imported parameter set
 * with their default values as text, shows the loaded and current safety option versions, and
 * chooses titles by WindowType. Every property is computed on each read from ParametersetDump,
 * MissedParameters and the description manager, so the caller sets these before the view binds.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using Lanrovel.Safety.Model;
using Lanrovel.Safety.Services;
using Resources = Lanrovel.SafetyParameterEditor.Properties.Resources;

namespace Lanrovel.SafetyParameterEditor.ViewModels
{
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ParameterListImportViewModel : Observable<EditorViewModel>
    {
        private readonly IDescriptionManager descriptionManager;

        #region Constructor
        public ParameterListImportViewModel(IDescriptionManager descriptionManager)
        {
            this.descriptionManager = descriptionManager;
        }
        #endregion Constructor

        #region Public Properties
        public IParametersetDump ParametersetDump { get; set; }
        public IEnumerable<ISafetyParameter> MissedParameters { get; set; }
        /// <summary>
        /// Builds a new list on each read. It is empty when no dump is set; otherwise there is one
        /// entry per missed parameter, in the same order.
        /// </summary>
        public IEnumerable<ImportParameter> Parameters
        {
            get
            {
                var result = new List<ImportParameter>();
                if (ParametersetDump != null)
                {
                    foreach (ISafetyParameter missedParameter in MissedParameters)
                    {
                        // The description manager's select text for the default value is
                        // preferred, e.g. a named option. When it returns null, the raw default
                        // value's ToString is used.
                        string value = descriptionManager.GetSelectText(missedParameter, missedParameter.DefaultValue);
                        if (value == null)
                        {
                            value = missedParameter.DefaultValue.ToString();
                        }
                        result.Add(new ImportParameter(missedParameter.DisplayName,value));
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Empty when there is no dump or the dump has no version, so the view never gets null.
        /// </summary>
        public string LoadedVersion
        {
            get
            {
                if (ParametersetDump != null && ParametersetDump.SafetyOptionVersion != null)
                {
                    return ParametersetDump.SafetyOptionVersion.ToString();
                }
                else
                {
                    return string.Empty;
                }
                
            }
        }

        /// <summary>
        /// Uses the description manager's current safety option description; it is empty when
        /// either the description or its version is missing.
        /// </summary>
        public string CurrentVersion
        {
            get
            {
                if (descriptionManager.SafetyOptionDescription != null && descriptionManager.SafetyOptionDescription.Version != null)
                {
                    return descriptionManager.SafetyOptionDescription.Version.ToString();
                }
                else
                {
                    return string.Empty;
                }
            }
        }

        public ImportWindowType WindowType { get; set; }
        /// <summary>
        /// Only Device and File have titles; any other WindowType gives an empty string, and the
        /// missed-list title below follows the same rule.
        /// </summary>
        public string WindowTitle
        {
            get
            {
                if (WindowType == ImportWindowType.Device)
                {
                    return Resources.ImportWindowDeviceTypeTitle;
                }
                if (WindowType == ImportWindowType.File)
                {
                    return Resources.ImportWindowFileTypeTitle;
                }
                return string.Empty;
            }
        }
        public string MissedParameterListTitle
        {
            get
            {
                if (WindowType == ImportWindowType.Device)
                {
                    return Resources.MissedParametersFromDevice;
                }
                if (WindowType == ImportWindowType.File)
                {
                    return Resources.MissedParametersFromFile;
                }
                return string.Empty;
            }
        }
        #endregion Public Properties
    }
    /// <summary>
    /// An immutable display row pairing a parameter's display name with its default value already
    /// turned into text.
    /// </summary>
    public class ImportParameter
    {
        public ImportParameter(string displayName, string defaultValue)
        {
            DisplayName = displayName;
            DefaultValue = defaultValue;
        }

        public string DisplayName { get; private set; }
        public string DefaultValue { get; private set; }
    }
}
