using System.Collections.Generic;

using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.OnlineManager
{
    /// <summary>
    /// An item with general properties used for the login info dialog, for example:
    /// Runtime security
    /// Minimum password length
    /// Session timeout
    /// </summary>
    public class SecurityItemBase : ISecurityItem
    {
        /// <summary>
        /// Some options are only available for specific right combinations
        /// </summary>
        public uint Flags { get; set; }

        /// <summary>
        /// Setting name in UI
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Setting description
        /// </summary>
        public string Description { get; set; }
    }

    /// <summary>
    /// Extends <see cref="SecurityItemBase"/> with the possibility for direct editing
    /// </summary>
    public class SecurityItemEditable : SecurityItemBase, ISecurityItemEditable
    {
        /// <summary>
        /// True if values are integers, otherwise false. This is relevant after login, when policy values are received from the IEC system.
        /// </summary>
        public bool IsIntegerValue { get; set; }

        /// <summary>
        /// Usable if policy is editable and delivered as an integer
        /// </summary>
        public int IntegerValue { get; set; }

        /// <summary>
        /// The default value in int must be delivered only once
        /// </summary>
        public int DefaultIntegerValue { get; set; }

        /// <summary>
        /// A potentially editable value
        /// </summary> 
        public string Value { get; set; }

        /// <summary>
        /// The default value must be delivered only once
        /// </summary>
        public string DefaultValue { get; set; }
    }

    /// <summary>
    /// Extends <seealso cref="SecurityItemBase"/> with the possibility for an option list (<seealso cref="ISecuritySetting.SelectableItems"/>).
    /// </summary>
    public class SecuritySetting : SecurityItemBase, ISecuritySetting
    {
        /// <summary>
        /// Usable when the string from PlcLogic does not match with the keys of the main window selection combo box, 
        /// in this case, the full string is useable
        /// </summary>
        public string Component { get; set; }

        /// <summary>
        /// Key to cache main window security settings that are changed in the user interface temporarily from the last login.
        /// They are then querried by FillLoginInfo() e.g. to show it in the login dialog.
        /// </summary>
        public string Key { get; set; }

        /// <summary>
        /// Possible values of the combo box
        /// If that collection isn't filled, use <see cref="EditableItem"/>
        /// </summary>
        public IList<ISecurityItem> SelectableItems
        {
            // Only the live list is exposed; items are added through AddSelectableItem so the list
            // instance itself never changes.
            get { return this._selectableSettings; }
        }

        /// <summary>
        /// The value stored at this policy or key.
        ///
        /// This information can be used to determine which policy is the default and if any or
        /// no SelectableItems values are available in a selection list. Use <see cref="SelectableItems"/> then.
        /// 
        /// Empty if no list is available.
        /// </summary>
        public string SelectableItemValue { get; set; }

        /// <summary>
        /// Is editable when <see cref="SelectableItems"/> is empty
        /// </summary>
        public ISecurityItemEditable EditableItem { get; set; }
        
        /// <summary>
        /// For MainWindow Security tab items
        /// </summary>
        /// <value>True if changed, otherwise false</value>
        public bool IsChangedInIDE { get; set; }

        #region Methods

        /// <summary>
        /// No duplicate check is made; adding the same item twice shows it twice in the selection
        /// list.
        /// </summary>
        internal void AddSelectableItem(ISecurityItem setting)
        {
            this._selectableSettings.Add(setting);
        }

        #endregion

        /// <summary>
        /// Created once per instance, so SelectableItems is never null and is simply empty when the
        /// setting has no option list.
        /// </summary>
        private readonly IList<ISecurityItem> _selectableSettings = new LList<ISecurityItem>();
    }
}
