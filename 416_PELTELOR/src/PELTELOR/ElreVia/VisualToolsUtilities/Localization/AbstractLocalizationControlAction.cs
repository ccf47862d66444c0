namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    using System.Diagnostics;

    using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

    /// <summary>Abstract action for control.</summary>
    public abstract class AbstractLocalizationControlAction : AbstractUndoAction
    {
        /// <summary>Initializes a new instance of the <see cref="AbstractLocalizationControlAction"/> class.</summary>
        /// <param name="control">Control to act on.</param>
        public AbstractLocalizationControlAction(LocalizationControl control) : base(control)
        {
        }

        /// <summary>Gets page affected by action.</summary>
        protected override ControlPageType AffectedPage
        {
            get
            {
                return ControlPageType.Strings;
            }
        }

        /// <summary>Gets localization table.</summary>
        protected LocalizationTable Localization
        {
            get 
            {
                return this.DataModel.Localization;
            }
        }

        /// <summary>Gets Localization model.</summary>
        protected LocalizationControlModel LocalizationModel
        {
            get
            {
                return this.LocalizationControl.LocalizationModel;
            }
        }

        /// <summary>Check if any language contains a text for this key.</summary>
        /// <param name="key">Key to search for.</param>
        /// <returns>True iff any text exists for key.</returns>
        protected bool DoesAnyLanguageContainText(string key)
        {
            Debug.Assert(key != null, "key != null");

            // look in languages
            foreach (var language in this.Localization.GetAllLanguages())
            {
                // Any entry counts, even one with empty text, since only null means absent.
                if (language.GetTextEntry(key) != null)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>Check if any current node contains a key.</summary>
        /// <param name="key">Key to check.</param>
        /// <returns>True iff node exists for key.</returns>
        protected bool DoesViewModelContainText(string key)
        {
            for (int i = 0; i < this.LocalizationModel.Sentinel.ChildCount; i++)
            {
                var node = this.LocalizationModel.Sentinel.GetChild(i) as LocalizationControlNode;
                // Also matches the empty-key input row when key is empty.
                if (node != null && node.Key == key)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
