namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    using System;
    using System.Diagnostics;
    using PELTELOR.ElreVia.VisualToolsUtilities.Properties;

    /// <summary>Undo for key change.</summary>
    internal class AssignLocalizationKeyAction : AbstractLocalizationControlAction
    {
        /// <summary>New key.</summary>
        private string _newValue;

        /// <summary>Old key.</summary>
        private string _oldValue;

        /// <summary>Initializes a new instance of the <see cref="AssignLocalizationKeyAction"/> class.</summary>
        /// <param name="control">Control to work on.</param>
        /// <param name="newValue">New key.</param>
        /// <param name="oldValue">Old key.</param>
        internal AssignLocalizationKeyAction(LocalizationControl control, string newValue, string oldValue) : base(control)
        {
            Debug.Assert(newValue != null, "newValue != null");
            Debug.Assert(oldValue != null, "oldValue != null");
            this._newValue = newValue;
            this._oldValue = oldValue;
        }

        /// <summary>Redo. Implements the interface <see cref="AbstractUndoAction"/>.</summary>
        protected override void DoRedo()
        {
            // The data model is renamed first; it throws on a duplicate before the node is
            // touched.
            this.RenameInDataModel(this._newValue, this._oldValue);
            this.RenameNode(this._newValue, this._oldValue);
        }

        /// <summary>Undo. Implements the interface <see cref="AbstractUndoAction"/>.</summary>
        protected override void DoUndo()
        {
            this.RenameInDataModel(this._oldValue, this._newValue);
            this.RenameNode(this._oldValue, this._newValue);
        }

        /// <summary>Rename a node.</summary>
        /// <param name="newValue">New key.</param>
        /// <param name="oldValue">Old key.</param>
        private void RenameNode(string newValue, string oldValue)
        {
            Debug.Assert(newValue != null, "newValue != null");
            Debug.Assert(oldValue != null, "oldValue != null");

            // rename node
            var node = this.LocalizationModel.FindNodeByKey(oldValue);
            Debug.Assert(node != null, "node != null");
            node.Key = newValue;
            this.LocalizationControl.RefreshNodeByKeyAndFocus(newValue, 0);
            // Resorting follows the refresh so the renamed row moves to its sorted place.
            this.LocalizationControl.TriggerResortModel();
        }

        /// <summary>Rename a localization key in data model.</summary>
        /// <param name="newValue">New key.</param>
        /// <param name="oldValue">Old key.</param>
        private void RenameInDataModel(string newValue, string oldValue)
        {
            Debug.Assert(newValue != null, "newValue != null");
            Debug.Assert(oldValue != null, "oldValue != null");

            // prevent duplicate texts
            if (this.DoesAnyLanguageContainText(newValue))
            {
                throw new InvalidOperationException(string.Format(Resources.DuplicateTexts, newValue));
            }

            // rename key
            foreach (var language in this.Localization.GetAllLanguages())
            {
                // Arguments run new then old, the same order this method takes them.
                language.RenameKey(newValue, oldValue);
            }
        }
    }
}
