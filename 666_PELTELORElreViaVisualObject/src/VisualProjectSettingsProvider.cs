/*
 * Maps visualization project options onto the shared VisualOptionsWatcher singleton. Each setter
 * acts only when the value changes. It stores the value and then queues
 * UpdateLanguageModelInAllVisus on the primary thread; the Unicode, property and overlay setters
 * first set a compiler define. UseOverlay also invalidates all cached description trees before
 * queuing the rebuild, and clears the constraint checker cache afterwards. UseUtf8Encoding is
 * read-only and reads the compile options through reflection.
 */
using System;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.VisualObject
{
    #region IVisualProjectSettingsProvider3
    /// <summary>
    /// Defines a provider to visualize project settings. Items are inserted in dialog "Project options" in node "Visualization".
    /// </summary>
    [TypeGuid("{FAFA8341-1F60-44D5-9BF2-33EEDBC59D42}")]
    [StorageVersion("3.5.16.0")]
    public class VisualProjectSettingsProvider : IVisualProjectSettingsProvider3, IVisualProjectSettingsProvider2, IVisualProjectSettingsProvider
    {
        #region IVisualProjectSettingsProvider Members

        public bool UseUnicode
        {
            set
            {
                // Assigning the current value again does nothing, so no define is set and no
                // rebuild is queued.
                if (VisualOptionsWatcher.Singleton.UseUnicodeStrings != value)
                {
                    VisualOptionsWatcher.Singleton.UseUnicodeStrings = value;

                    Utilities.SetCompilerDefine(Utilities.VISU_USEWSTRING);

                    APEnvironment.Engine.InvokeInPrimaryThread(new UpdateLmDelegate(UpdateLanguageModelInAllVisus), new object[0], true);
                }
            }
            get { return VisualOptionsWatcher.Singleton.UseUnicodeStrings; }
        }

        public bool UsePropertyHandling
        {
            set
            {
                if (VisualOptionsWatcher.Singleton.GeneralPropertySupport != value)
                {
                    VisualOptionsWatcher.Singleton.GeneralPropertySupport = value;

                    Utilities.SetCompilerDefine(Utilities.VISU_USEPROPERTYINFO);

                    APEnvironment.Engine.InvokeInPrimaryThread(new UpdateLmDelegate(UpdateLanguageModelInAllVisus), new object[0], true);
                }
            }
            get { return VisualOptionsWatcher.Singleton.GeneralPropertySupport; }
        }

        public bool UseOverlay
        {
            set
            {
                if (VisualOptionsWatcher.Singleton.UseOverlay != value)
                {
                    VisualOptionsWatcher.Singleton.UseOverlay = value;

                    Utilities.SetCompilerDefine(Utilities.GENERATE_OVERLAY_VISU);

                    // The invalidation comes before the rebuild is queued, and the constraint
                    // cache is cleared only after it.
                    Utilities.InvalidateCachedDescriptionTreesOfAllVisus();

                    APEnvironment.Engine.InvokeInPrimaryThread(new UpdateLmDelegate(UpdateLanguageModelInAllVisus), new object[0], true);

                    VisualObjectEventWatcher.ClearVisualConstraintCheckerCache();
                }
            }
            get { return VisualOptionsWatcher.Singleton.UseOverlay; }
        }
        #endregion

        #region IVisualProjectSettingsProvider2 Members
        public bool ImplicitChecksForVisualizationPOUs
        {
            set
            {
                if (VisualOptionsWatcher.Singleton.ImplicitChecksForVisualizationPOUs != value)
                {
                    VisualOptionsWatcher.Singleton.ImplicitChecksForVisualizationPOUs = value;

                    // This option sets no compiler define; it only stores the value and rebuilds.
                    APEnvironment.Engine.InvokeInPrimaryThread(new UpdateLmDelegate(UpdateLanguageModelInAllVisus), new object[0], true);
                }
            }
            get { return VisualOptionsWatcher.Singleton.ImplicitChecksForVisualizationPOUs; }
        }
        #endregion

        #region IVisualProjectSettingsProvider3 Members

        public bool UseUtf8Encoding
        {
            get
            {
                ILMCompileOptions compileOptions = (ILMCompileOptions)APEnvironment.LMServiceProvider.ConfigurationService.CompileOptions;
                // The property is looked up by name with a bool return type. If the compile
                // options type has no such property, info is null and the result is false.
                PropertyInfo info = compileOptions.GetType().GetProperty("UTF8Encoding", typeof(bool));
                return info != null && Convert.ToBoolean(info.GetValue(compileOptions));
            }
        }

        #endregion

        /// <summary>
        /// update lm in all visus
        /// </summary>
        private delegate void UpdateLmDelegate();
        /// <summary>
        /// Runs on the primary thread through UpdateLmDelegate, which takes no arguments, matching
        /// the empty argument array passed above.
        /// </summary>
        private void UpdateLanguageModelInAllVisus()
        {
            Utilities.PutLanguageModelForAllVisualizations();
        }
    }
    #endregion

}
