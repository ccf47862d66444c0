/*
 * Pairs a style content control with its model, both created from the component manager, behind
 * the editor's control-and-model interface. Instances are built only through LoadFromFile or
 * CreateNew, which prepare the model before handing it to the control. Commands go to the control.
 * Saving, validation and state queries go to the model. The model's ModifiedChanged event is
 * raised again with this wrapper as the sender.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.VisualToolsUtilities;

namespace PELTELOR.VisualStylesEditor
{
    class StyleControlAndModel
        : IControlAndModel
    {
        public static StyleControlAndModel LoadFromFile(
            string path, bool openReadonly, bool focusGeneral)
        {
            var controlAndModel = new StyleControlAndModel(path);
            // Initialize is called only for read-only opening, and it is called before Load.
            if (openReadonly)
            {
                controlAndModel._model.Initialize(openReadonly);
            }
            controlAndModel._model.Load(path);
            var control2 = controlAndModel._control as IStyleContentControl2;
            if (focusGeneral && control2 != null)
            {
                control2.SetInitiallyFocusedPage(StyleContentPageFocus.General);
            }
            // The model is attached last, so the control receives a model that is already loaded
            // and a focus page that is already set.
            controlAndModel._control.SetModel(controlAndModel._model);
            return controlAndModel;
        }

        public static StyleControlAndModel CreateNew(string path, string optVisuProfile, string optBaseStyle)
        {
            var controlAndModel = new StyleControlAndModel(path);
            var model2 = controlAndModel._model as IStyleContentModel2;
            // A base style can be applied only if the model implements the second interface;
            // otherwise the base style is ignored and only the profile is used.
            if (optBaseStyle != null && model2 != null)
            {
                model2.CreateNew(path, optVisuProfile, optBaseStyle);
            }
            else
            {
                controlAndModel._model.CreateNew(path, optVisuProfile);
            }
            controlAndModel._control.SetModel(controlAndModel._model);
            return controlAndModel;
        }

        #region -   CTOR   -

        private StyleControlAndModel(string path)
        {
            if (path == null)
                throw new ArgumentNullException(path);
            if (path == string.Empty)
                throw new ArgumentException("Filepath must not be empty", "stPath");

            // The constructor subscribes to the model's event, so modification changes are
            // forwarded from creation onward.
            _control = ComponentManager.Singleton.CreateInstance<IStyleContentControl>(Guids.StyleContentControl);
            _model = ComponentManager.Singleton.CreateInstance<IStyleContentModel>(Guids.StyleContentModel);
            _model.ModifiedChanged += OnModifiedChanged;
            _path = path;
        }
        #endregion

        #region -   IControlAndModel   -

        public string Path
        {
            get { return _path; }
        }

        public Control Control
        {
            get { return _control.Control; }
        }

        public bool CanExecuteStandardCommand(Guid gdCommand)
        {
            return _control.CanExecuteStandardCommand(gdCommand);
        }

        public void ExecuteStandardCommand(Guid gdCommand)
        {
            _control.ExecuteStandardCommand(gdCommand);
        }

        public bool Save()
        {
            // Saves to the path the instance currently holds.
            return SaveAs(_path);
        }

        public bool SaveAs(string stPath)
        {
            if (stPath == null)
                throw new ArgumentNullException(stPath);
            if (stPath == string.Empty)
                throw new ArgumentException("Filepath must not be empty", "stPath");

            bool isSaved = _model.Save(stPath);
            // The held path becomes the new one whatever Save returns, so later calls to Save and
            // the caption use it.
            _path = stPath;
            return isSaved;
        }

        public void Close()
        {
            // Detaching the model is the only cleanup done here; the model subscription stays in
            // place.
            _control.SetModel(null);
        }

        public string Validate()
        {
            return _model.Validate();
        }

        public bool Modified
        {
            get { return _model.Modified; }
        }

        public bool Readonly
        {
            get { return _model.ReadOnly; }
        }

        public event EventHandler ModifiedChanged;

        /// <summary>
        /// Raises the event again with this wrapper as the sender; the null check means nothing is
        /// raised when there are no subscribers.
        /// </summary>
        private void OnModifiedChanged(object sender, EventArgs e)
        {
            if (ModifiedChanged != null)
            {
                ModifiedChanged(this, e);
            }
        }
        #endregion

        private IStyleContentControl _control;
        private IStyleContentModel _model;
        private string _path;
    }
}
