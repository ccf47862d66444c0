/*
 * Tree table view editor for the library manager that refuses every edit. It opens no edit
 * control, accepts no value and never edits on one click, so cells cannot be edited in place.
 */
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.LibManCtrl
{
    /// <summary>
    /// Prevents editing in-place in the library manger's tree table view.
    /// </summary>
    class LibraryNameTreeTableViewEditor : ITreeTableViewEditor
    {
        #region Membervariables

        /// <summary>
        /// The editor holds no state, so one shared instance can serve every view, and the private
        /// constructor keeps it the only instance.
        /// </summary>
        public static readonly LibraryNameTreeTableViewEditor Singleton = new LibraryNameTreeTableViewEditor();

        #endregion Membervariables
        #region Constructors

        private LibraryNameTreeTableViewEditor()
        {}

        #endregion Constructors

        #region ITreeTableViewEditor Members

        public object AcceptEdit(TreeTableViewNode node, Control control)
        {
            return null;
        }

        /// <summary>
        /// Returning null means no edit control is shown for any column or typed character.
        /// </summary>
        public Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            return null;
        }

        public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
        {
            return false;
        }

        #endregion
    }
}
