using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.VisualElemRepository.Html5Controls
{
    #region Interface IHtml5ControlDataModel
    // Provides access to the data model of an HTML5 control.
    [ReleasedInterface]
    public interface IHtml5ControlDataModel
    {
        // Name of the control.
        string Name { get; set; }

        // Company.
        string Company { get; set; }

        // Description of the control.
        string Description { get; set; }

        // Version of the control.
        string VersionString { get; set; }

        // Image of the control.
        string Image { get; set; }

        // Category in which the control sorted into
        IToolboxCategoryItems Category { get; set; }

        // Textlist containing category localizations of the control.
        string ControlTextlist { get; set; }

        // This is the path to the textlist file deposited in the control.
        // If the control is loaded, the textlist file holds the localization statements found by scanning the
        // html, css and image files.
        // If the control is imported from a file, the textlist file is offered as an AdditionalFile, but is treated
        // specially.
        string ControlTextlistFile { get; }

        // The list of additional files that are deposited in the control.
        // If an additional file has the X3SControlTextList.txl textlist file name, this file is copied to the control
        // and scanned for localization statements.
        IEnumerable<string> AdditionalFiles { get; set; }

        // If this is true the control is considered a generic input method. Normally this is false.
        bool GenericInput { get; set; }

        // Initializes all members to default values.
        // Removes all data from the model, makes it empty.
        void Initialize(bool bReadOnly);

        // Loads the control's data from the given archive into this data model.
        // Does not check whether the control is readonly.
        void Load(string stPath);

        // Stores data from this data model to the archive at the given path.
        // Does not check whether the control is readonly.
        // Returns true if the update was successful.
        bool Save(string stPath);

        // Returns whether the data model loaded its data from a read-only control.
        bool ReadOnly { get; }

        // True if the control data was modified. False if the control was just loaded or all changes were saved.
        bool Modified { get; }

        // Set wether this data model contains unsaved changes. Setting it to false will reset it to an unmodified state.
        void SetModified(bool bNewModifiedValue);

        // Called when a project rename action was executed.
        // Allows keeping the localization table up to date.
        void UpdateLocalizationTableKey(string stOldKey, string stNewKey);

        // Raised then the Modified state of the control changes to true
        event EventHandler ModifiedChanged;
    }
    #endregion
}
