using System;

namespace PELTELOR.ElreVia.AlarmConfigurationEditors.Common
{
    /// <summary>
    /// Command guids for the editors; the values identify commands and must stay as they are.
    /// </summary>
    static class Guids
    {
        #region Edit
        /// <summary>
		/// Edit -> Undo
		/// </summary>
		internal static readonly Guid EDIT_UNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");

		/// <summary>
		/// Edit -> Redo
		/// </summary>
		internal static readonly Guid EDIT_REDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");

		/// <summary>
		/// Edit -> Delete
		/// </summary>
		internal static readonly Guid EDIT_DELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");

		/// <summary>
		/// Edit -> Copy
		/// </summary>
		internal static readonly Guid EDIT_COPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");

		/// <summary>
		/// Edit -> Cut
		/// </summary>
		internal static readonly Guid EDIT_CUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");

		/// <summary>
		/// Edit -> Paste
		/// </summary>
		internal static readonly Guid EDIT_PASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");

		/// <summary>
		/// Edit -> Select all
		/// </summary>
		internal static readonly Guid EDIT_SELECT_ALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");
        #endregion

        #region Structure Components
        /// <summary>
        /// Structure components: Component assignment
        /// </summary>
        internal static readonly Guid STRUCTURE_COMPONENT_ASSIGNMENT = new Guid("{38C7A059-8D24-4913-ADDD-2907D6EFBE6F}");

        #endregion
        #region Project Tree

        /// <summary>
        /// Edit an GST
        /// </summary>
        internal static readonly System.Guid EDITOBJECT = new Guid("{42F6ACB9-BD6E-42e7-94BB-6E2A03973B83}");

        /// <summary>
        /// Edit an AlarmGroupTemplate
        /// </summary>
        internal static readonly System.Guid EDITALARMINSTANCE = new Guid("{B813B823-6E69-481E-9E8E-D3B78E91119C}");
        #endregion
    }
}
