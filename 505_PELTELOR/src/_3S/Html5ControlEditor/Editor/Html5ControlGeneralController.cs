/*
 * Connects the general-properties view of the HTML5 control editor to its data model, and routes
 * every edit through the undo manager. Each view event handler compares the incoming value with
 * the model and, if it differs, builds an Assign action that holds the new value, the old value
 * and the caret positions. PerformUndoAction applies that action at once by calling Redo,
 * registers it with the undo manager and copies the manager's dirty state onto the model. The
 * actions call back into Update, which writes the model value to the view, asks the checker for an
 * error text and sets the enabled state from ReadOnly. SetModel has to supply the model before
 * edits arrive; until then, Update returns without doing anything.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElemRepository.Html5Controls;
using _3S.Html5ControlEditor.Editor;

namespace _3S.Html5ControlEditor.Editor
{
    public class Html5ControlGeneralController
    {
        private readonly IHtml5ControlGeneralView _view;
        private readonly IUndoManager _undoManager;
        private readonly IHtml5ControlDataModelChecker2 _controlDataModelChecker;

        /// <summary>
        /// Subscribes to all twelve view events once, here. When no view is passed in, the editor's
        /// default general view is created.
        /// </summary>
        public Html5ControlGeneralController(IUndoManager undoManager, IHtml5ControlDataModelChecker2 controlDataModelChecker, IHtml5ControlGeneralView view = null)
        {
            _undoManager = undoManager;
            _controlDataModelChecker = controlDataModelChecker;
            if (view == null)
            {
                view = new global::PELTELOR.Html5ControlEditor.Editor.Html5ControlEditorGeneral();
            }
            _view = view;
            _view.NameChanged += OnNameChanged;
            _view.DisplayNameChanged += OnDisplayNameChanged;
            _view.CompanyChanged += OnCompanyChanged;
            _view.DescriptionChanged += OnDescriptionChanged;
            _view.VersionChanged += OnVersionChanged;
            _view.SelectionChanged += OnSelectionChanged;
            _view.ImageChanged += OnImageChanged;
            _view.CategoryChanged += OnCategoryChanged;
            _view.AdditionalFileAdded += OnAdditionalFileAdded;
            _view.AdditionalFileRemoved += OnAdditionalFileRemoved;
            _view.AdditionalFilesOrderChanged += OnAdditionalFilesOrderChanged;
            _view.AdditionalFilesSelectionChanged += OnAdditionalFilesSelectionChanged;
        }

        /// <summary>
        /// Matches by bare file name and ignores case, and removes every match. Example: with the
        /// model ["a.js","B.js"], removing "C:\x\b.JS" gives the name "b.JS", which matches "B.js",
        /// so the list becomes ["a.js"].
        /// </summary>
        private void OnAdditionalFileRemoved(object sender, EditorGeneralAdditionalFileEventArgs e)
        {
            var stFileName = Path.GetFileName(e.FileName);
            if (DataModel.AdditionalFiles.Contains(stFileName, StringComparer.OrdinalIgnoreCase))
            {
                // Works on a copy so the model list stays unchanged until the action's Redo
                // assigns the new list. A second copy of the model list becomes the undo snapshot.
                var additionalFiles = new List<string>(DataModel.AdditionalFiles);
                additionalFiles.RemoveAll(n => n.Equals(stFileName, StringComparison.OrdinalIgnoreCase));
                PerformUndoAction(new AssignAdditionalFilesAction(this, additionalFiles, new List<string>(DataModel.AdditionalFiles),0,0)); // keep wrong selection on removing! (because of errors!)
            }

        }
        /// <summary>
        /// Only the file name is stored, and it is appended at the end. A name that is already
        /// present in any letter case is ignored and creates no undo entry.
        /// </summary>
        private void OnAdditionalFileAdded(object sender, EditorGeneralAdditionalFileEventArgs e)
        {
            var fileName = Path.GetFileName(e.FileName);
            if (!DataModel.AdditionalFiles.Contains(fileName, StringComparer.OrdinalIgnoreCase))
            {
                var additionalFiles = new List<string>(DataModel.AdditionalFiles)
                {
                    fileName
                };
                PerformUndoAction(new AssignAdditionalFilesAction(this, additionalFiles, new List<string>(DataModel.AdditionalFiles),0,0)); // keep wrong selection on adding! (because of errors!)
            }
        }
        /// <summary>
        /// Swaps the selected file with its neighbour. Example: for [a,b,c] with SelectedIndex 1
        /// and MoveUp, the target is 0; RemoveAt gives [a,c] and Insert gives [b,a,c]. The action
        /// stores 0 as the new selection and 1 as the old one. OnAdditionalFilesSelectionChanged
        /// disables the move button at each end of the list, which keeps the target index inside
        /// the list.
        /// </summary>
        private void OnAdditionalFilesOrderChanged(object sender, EditorGeneralAdditionalFilesOrderChangedEventArgs e)
        {
            var iSelectedIndex = e.SelectedIndex;
            var iSelectedIndexNew = iSelectedIndex;
            if (e.MoveUp)
                iSelectedIndexNew--;
            else
                iSelectedIndexNew++;

            var additionalFiles = new List<string>(DataModel.AdditionalFiles);

            var moveImage = additionalFiles[iSelectedIndex];
            additionalFiles.RemoveAt(iSelectedIndex);
            additionalFiles.Insert(iSelectedIndexNew, moveImage);

            PerformUndoAction(new AssignAdditionalFilesAction(this, additionalFiles, new List<string>(DataModel.AdditionalFiles), iSelectedIndexNew, iSelectedIndex));
        }

        /// <summary>
        /// Enables the move buttons to suit the selection. With one file, both are disabled.
        /// Otherwise both are enabled first, and then the first index disables Up and focuses Down,
        /// -1 (no selection) disables both, and the last index disables Down and focuses Up.
        /// Example: with 3 files, index 2 leaves only Up enabled. The index-0 test comes first, and
        /// a single file is handled earlier, so an index cannot be both first and last here.
        /// </summary>
        private void OnAdditionalFilesSelectionChanged(object sender, EditorGeneralAdditionalFilesSelectionChangedEventArgs e)
        {
            if (DataModel == null)
                return;

            if (DataModel.AdditionalFiles.Count() == 1)
            {
                _view.SetEnabled(GeneralEditorPosition.MoveFileUp, false);
                _view.SetEnabled(GeneralEditorPosition.MoveFileDown, false);
            }
            else
            {
                _view.SetEnabled(GeneralEditorPosition.MoveFileUp, true);
                _view.SetEnabled(GeneralEditorPosition.MoveFileDown, true);

                if (e.SelectedIndex == 0)
                {
                    _view.SetEnabled(GeneralEditorPosition.MoveFileUp, false);
                    _view.SetFocus(GeneralEditorPosition.MoveFileDown);
                }
                else if (e.SelectedIndex == -1)
                {
                    _view.SetEnabled(GeneralEditorPosition.MoveFileUp, false);
                    _view.SetEnabled(GeneralEditorPosition.MoveFileDown, false);
                }
                else if (e.SelectedIndex == DataModel.AdditionalFiles.Count() - 1)
                {
                    _view.SetEnabled(GeneralEditorPosition.MoveFileDown, false);
                    _view.SetFocus(GeneralEditorPosition.MoveFileUp);
                }
            }

        }

        /// <summary>
        /// Keeps the last two caret positions. The Assign actions receive SelectionStart as the new
        /// caret and SelectionStartOld as the caret to restore on undo.
        /// </summary>
        private void OnSelectionChanged(object sender, EditorGeneralSelectionEventArgs e)
        {
            SelectionStartOld = SelectionStart;
            SelectionStart = e.SelectionStart;
        }

        public int SelectionStart { get; set; }

        public int SelectionStartOld { get; set; }

        /// <summary>
        /// The model stores only the image file name, without its folder. A path whose name equals
        /// the current image therefore creates no action.
        /// </summary>
        private void OnImageChanged(object sender, EditorGeneralEventArgs e)
        {
            var imageFileName = Path.GetFileName(e.Text);
            if (imageFileName != DataModel.Image)
            {
                PerformUndoAction(new AssignImageAction(this, imageFileName, DataModel.Image, SelectionStart, SelectionStartOld));
            }
        }

        /// <summary>
        /// Compares against the category's selected item, and ignores the event while no model is
        /// set.
        /// </summary>
        private void OnCategoryChanged(object sender, EditorGeneralEventArgs e)
        {
            var categoryName = e.Text;    
            if (DataModel != null)
            {
                if (categoryName != DataModel.Category.SelectedItem)
                {
                    PerformUndoAction(new AssignCategoryAction(this, categoryName, DataModel.Category.SelectedItem, SelectionStart, SelectionStartOld));
                }
            }
        }

        private void OnVersionChanged(object sender, EditorGeneralEventArgs e)
        {
            if (e.Text != DataModel.VersionString)
            {
                PerformUndoAction(new AssignVersionAction(this, e.Text, DataModel.VersionString, SelectionStart, SelectionStartOld));
            }
        }

        private void OnDescriptionChanged(object sender, EditorGeneralEventArgs e)
        {
            if (e.Text != DataModel.Description)
            {
                PerformUndoAction(new AssignDescriptionAction(this, e.Text, DataModel.Description, SelectionStart, SelectionStartOld));
            }
        }

        private void OnCompanyChanged(object sender, EditorGeneralEventArgs e)
        {
            if (e.Text != DataModel.Company)
            {
                PerformUndoAction(new AssignCompanyAction(this, e.Text, DataModel.Company, SelectionStart, SelectionStartOld));
            }
        }

        private void OnDisplayNameChanged(object sender, EditorGeneralEventArgs e)
        {
            if (e.Text != DataModel.DisplayName)
            {
                PerformUndoAction(new AssignDisplayNameAction(this, e.Text, DataModel.DisplayName, SelectionStart, SelectionStartOld));
            }
        }

        private void OnNameChanged(object sender, EditorGeneralEventArgs e)
        {
            if (e.Text != DataModel.Name)
            {
                PerformUndoAction(new AssignNameAction(this, e.Text, DataModel.Name, SelectionStart, SelectionStartOld));
            }
        }
        /// <summary>
        /// Returns null when the view is not a UserControl.
        /// </summary>
        public UserControl Control
        {
            get
            {
                return _view as UserControl;
            }
        }




        /// <summary>
        /// The order matters. Redo applies the change, the undo manager then records it, and
        /// CheckModified runs last so that it reads the manager's Dirty state after registration.
        /// </summary>
        internal object PerformUndoAction(IUndoableAction action)
        {
            Debug.Assert(action != null, "action != null");
            var result = action.Redo();
            _undoManager.AddAction(action);
            CheckModified();
            return result;
        }

        private void CheckModified()
        {
            DataModel.SetModified(_undoManager.Dirty);
        }

        public IHtml5ControlDataModel2 DataModel { get; private set; }

        /// <summary>
        /// The explicit cast throws if the model does not implement IHtml5ControlDataModel2.
        /// Refreshing all eight fields writes every value and error marker to the view.
        /// </summary>
        public void SetModel(IHtml5ControlDataModel model)
        {
            DataModel = (IHtml5ControlDataModel2)model;

            //refresh gui/error 
            Update(GeneralEditorPosition.Name);
            Update(GeneralEditorPosition.DisplayName);
            Update(GeneralEditorPosition.Company);
            Update(GeneralEditorPosition.Description);
            Update(GeneralEditorPosition.Version);
            Update(GeneralEditorPosition.Image);
            Update(GeneralEditorPosition.Category);
            Update(GeneralEditorPosition.AdditionalFiles);
        }

        private void SetVersion(string modelVersionString)
        {
            _view.SetValue(GeneralEditorPosition.Version, modelVersionString);
        }

        private void SetDescription(string modelDescription)
        {
            _view.SetValue(GeneralEditorPosition.Description, modelDescription);
        }

        private void SetCompany(string modelCompany)
        {
            _view.SetValue(GeneralEditorPosition.Company, modelCompany);
        }

        private void SetDisplayName(string modelName)
        {
            _view.SetValue(GeneralEditorPosition.DisplayName, modelName);
        }

        /// <summary>
        /// Every field is re-enabled or disabled according to ReadOnly. Description has no checker
        /// call, so its error text stays null and any shown error is cleared. An unknown position
        /// asserts in debug builds but still gets the enabled state and a null error.
        /// </summary>
        public void Update(GeneralEditorPosition editorPosition)
        {
            if (DataModel == null)
            {
                return;
            }
            var stErrorText = (string)null;
            switch (editorPosition)
            {
                case GeneralEditorPosition.Company:
                    SetCompany(DataModel.Company);
                    stErrorText = _controlDataModelChecker.CompanyError(DataModel);
                    break;
                case GeneralEditorPosition.Name:
                    SetName(DataModel.Name);
                    stErrorText = _controlDataModelChecker.NameError(DataModel);
                    break;
                case GeneralEditorPosition.DisplayName:
                    SetDisplayName(DataModel.DisplayName);
                    stErrorText = _controlDataModelChecker.DisplayNameError(DataModel);
                    break;
                case GeneralEditorPosition.Description:
                    SetDescription(DataModel.Description);
                    break;
                case GeneralEditorPosition.Version:
                    SetVersion(this.DataModel.VersionString);
                    stErrorText = _controlDataModelChecker.VersionError(DataModel);
                    break;
                case GeneralEditorPosition.Image:
                    SetImage(DataModel.Image);
                    stErrorText = _controlDataModelChecker.ImageError(DataModel);
                    break;
                case GeneralEditorPosition.Category:
                    SetCategory(DataModel.Category);
                    stErrorText = _controlDataModelChecker.CategoryError(DataModel);
                    break;
                case GeneralEditorPosition.AdditionalFiles:
                    SetAdditionalFiles(DataModel.AdditionalFiles);
                    stErrorText = _controlDataModelChecker.AdditionalFilesError(DataModel);
                    break;

                default:
                    Debug.Assert(false);
                    break;
            }
            _view.SetEnabled(editorPosition, !DataModel.ReadOnly);
            _view.SetError(editorPosition, stErrorText);
        }

        private void SetName(string name)
        {
            _view.SetValue(GeneralEditorPosition.Name, name);
        }
        private void SetAdditionalFiles(IEnumerable<string> dataModelAdditonalFiles)
        {
            _view.SetValue(GeneralEditorPosition.AdditionalFiles, dataModelAdditonalFiles);
        }

        private void SetImage(string dataModelImage)
        {
            _view.SetValue(GeneralEditorPosition.Image, dataModelImage);
        }

        private void SetCategory(IToolboxCategoryItems dataModelCategory)
        {
            _view.SetValue(GeneralEditorPosition.Category, dataModelCategory);
        }

        public void SetSelectionStart(GeneralEditorPosition editorPositon, int iSelectionStart)
        {
             _view.SetSelectionStart(editorPositon, iSelectionStart);
        }
    }

    public class EditorGeneralEventArgs : EventArgs
    {
        public EditorGeneralEventArgs(string stText)
        {
            Text = stText;
        }
        public string Text { get; }
    }
    public class EditorGeneralSelectionEventArgs : EventArgs
    {
        public EditorGeneralSelectionEventArgs(int iSelectionStart)
        {
            SelectionStart = iSelectionStart;
        }
        public int SelectionStart { get; }
    }
    public class EditorGeneralAdditionalFileEventArgs : EventArgs
    {
        public EditorGeneralAdditionalFileEventArgs(string stFileName)
        {
            FileName = stFileName;
        }
        public string FileName { get; }
    }
    public class EditorGeneralAdditionalFilesSelectionChangedEventArgs : EventArgs
    {
        public EditorGeneralAdditionalFilesSelectionChangedEventArgs(int iSelectedIndex)
        {
            SelectedIndex = iSelectedIndex;
        }
        public int SelectedIndex { get; }
    }
    /// <summary>
    /// Adds the direction of the move to the index of the selected entry.
    /// </summary>
    public class EditorGeneralAdditionalFilesOrderChangedEventArgs : EditorGeneralAdditionalFilesSelectionChangedEventArgs
    {
        public EditorGeneralAdditionalFilesOrderChangedEventArgs(int iSelectedIndex, bool bMoveUp) : base(iSelectedIndex)
        {
            MoveUp = bMoveUp;
        }
        public bool MoveUp { get; }
    }
}
