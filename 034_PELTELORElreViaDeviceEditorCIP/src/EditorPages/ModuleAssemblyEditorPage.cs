/*
 * Edits the consuming and producing assemblies of a local module. The designer binds two combo
 * boxes to the model's assembly lists and to its selected ConsumingAssembly and ProducingAssembly.
 * Register attaches an UpdateHandler, makes the model the binding source and subscribes to model
 * and control events. Changing a selection reloads the matching AssemblyControl, and a layout
 * change in either control marks the model so that Save writes through the handler. Standard
 * commands, select-all and delete go to whichever assembly control holds the focus, and Dispose in
 * the designer part calls Unregister.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.DeviceEditorCIP.EditorPages
{
    using LocalAdapter;
    using DeviceEditor;

    [AssociatedOnlineHelpTopicAttribute(@"core_EthernetIP_Configuration_Editor.chm::/_enic_edt_module_assemblies.htm")]
    public partial class ModuleAssemblyEditorPage : EditorPageBase, IEditorPageAppearance3
    {
        private LocalModuleModel _configModel;
        private Parameters.UpdateHandler _updateHandler;
        private bool _bIsOnline;
        /// <summary>
        /// Starts as true; the IsHidden setter compares against it so that it acts only on a real
        /// change.
        /// </summary>
        private bool _isHidden = true;

        /// <summary>
        /// Initializes a new instance of the <see cref="ModuleAssemblyEditorPage"/> class.
        /// </summary>
        public ModuleAssemblyEditorPage()
        {
            InitializeComponent();
        }
        /// <summary>
        /// This method registers the model. It advises necessary events.
        /// </summary>
        /// <param name="editor"></param>
        /// <param name="model"></param>
        public void Register(IConnectorEditor editor, LocalModuleModel model)
        {
            // An exception during set-up is caught with no further handling. EndInit still runs in
            // the finally, so the binding source leaves initialization either way.
            try
            {
                this._configModel = model;
                ((System.ComponentModel.ISupportInitialize)this._bindingSource).BeginInit();

                //instantiate the component responsible for updating both the model and 
                //the parameter sets (therefore the passing of editor as a parameter)
                this._updateHandler = new ElreVia.DeviceEditorCIP.Parameters.UpdateHandler(editor, this._configModel);

                //set the model to be the data source of connectionsBindingSource
                this._bindingSource.DataSource = this._configModel;

                // The subscriptions come before Reload, so any property changes raised while
                // reloading already reach the assembly controls.
                this._configModel.PropertyChanged += ConfigModel_PropertyChanged;
                _consumingAssemblyControl.AssemblyLayoutChanged += OnAssemblyLayoutChanged;
                _producingAssemblyControl.AssemblyLayoutChanged += OnAssemblyLayoutChanged;

                this.Reload();
            }
            catch
            {
            }
            finally
            {
                ((System.ComponentModel.ISupportInitialize)this._bindingSource).EndInit();
            }
        }

        private void OnAssemblyLayoutChanged(object sender, EventArgs e)
        {
            // Calls GetConnector(true) on the handler if one exists, then sets
            // AssemblyLayoutChanged, which is the flag Save checks before writing anything.
            _updateHandler?.GetConnector(true);
            _configModel.AssemblyLayoutChanged = true;
        }

        private void ConfigModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only the two selection properties are handled. Reload gets false for the consuming
            // side and true for the producing side, and the null-conditional chain passes null
            // when the model or the selected assembly is missing.
            if (e.PropertyName == nameof(LocalModuleModel.ConsumingAssembly))
            {
                _consumingAssemblyControl.Reload(_configModel?.ConsumingAssembly?.ProxyAssembly, false, _configModel?.EdsFile);
            }
            else if (e.PropertyName == nameof(LocalModuleModel.ProducingAssembly))
            {
                _producingAssemblyControl.Reload(_configModel?.ProducingAssembly?.ProxyAssembly, true, _configModel?.EdsFile);
            }
        }

        public void Unregister()
        {
            if (this._configModel != null)
                this._configModel.PropertyChanged -= ConfigModel_PropertyChanged;
            // Disposes the handler if one exists, after removing the model subscription.
            _updateHandler?.Dispose();
        }
        public void Reload()
        {
            if (_updateHandler != null) this._updateHandler.Reload();
        }

        #region IEditorPage properties & methods
        //Basic implementations of members of the IEditorPage interface. 

        /// <summary>
        /// This property returns the current edited control. It identifies whether the first or second tree table panel is active and supplies proper parameters for appropriate command.
        /// </summary>
        /// <param name="commandGuid"></param>
        /// <returns></returns>
        public override bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // The consuming control is checked first. When neither control holds the focus, the
            // command is reported as not executable.
            if (_consumingAssemblyControl.ContainsFocus)
            {
                return _consumingAssemblyControl.CanExecuteStandardCommand(commandGuid);
            }
            else if (_producingAssemblyControl.ContainsFocus)
            {
                return _producingAssemblyControl.CanExecuteStandardCommand(commandGuid);
            }

            return false;        
        }
        /// <summary>
        /// This method identifies the current edited control. It identifies whether the first or second tree table panel is active and supplies proper parameters for executed command.
        /// </summary>
        /// <param name="commandGuid"></param>
        public override void ExecuteStandardCommand(Guid commandGuid)
        {
            if (_consumingAssemblyControl.ContainsFocus)
            {
                _consumingAssemblyControl.ExecuteStandardCommand(commandGuid);
            }
            else if (_producingAssemblyControl.ContainsFocus)
            {
                _producingAssemblyControl.ExecuteStandardCommand(commandGuid);
            }
        }
        public void Save(bool bCommit)
        {
            // Writes only after OnAssemblyLayoutChanged has set AssemblyLayoutChanged. bCommit is
            // passed through, with true as the second argument.
            if (_configModel.AssemblyLayoutChanged)
            {
                _updateHandler?.Save(bCommit, true);
            }
        }
        public override string PageName
        {
            get { return Strings.AssemblyPageName; }
        }
        public string PageIdentifier
        {
            get { return @"AssemblyEditorPage"; }
        }

        public bool CanDelete
        {
            get 
            {
                // && binds tighter than ||, so deletion is allowed when a focused control has at
                // least one selected item. For example, two items selected in the producing
                // control while it holds the focus gives true.
                return _consumingAssemblyControl.SelectedItemCount > 0 && _consumingAssemblyControl.ContainsFocus ||
                    _producingAssemblyControl.SelectedItemCount > 0 && _producingAssemblyControl.ContainsFocus;
            }
        }
        public bool CanSelectAll
        {
            get
            {
                return _consumingAssemblyControl.ContainsFocus || _producingAssemblyControl.ContainsFocus;
            }
        }
        public void SelectAll()
        {
            if (_consumingAssemblyControl.ContainsFocus)
            {
                _consumingAssemblyControl.SelectAll();
            }
            else if (_producingAssemblyControl.ContainsFocus)
            {
                _producingAssemblyControl.SelectAll();
            }
        }
        public void DeleteSelectedItems()
        {
            if (_consumingAssemblyControl.ContainsFocus)
            {
                _consumingAssemblyControl.RemoveSelectedItems();
            }
            else if (_producingAssemblyControl.ContainsFocus)
            {
                _producingAssemblyControl.RemoveSelectedItems();
            }
        }

        #endregion

        #region IVisibleEditor Members

        public bool IsHidden
        {
            get
            {
                return _isHidden;
            }
            set
            {
                if (_isHidden != value)
                {
                    // When the page becomes visible and the model reports NeedsReload, Reload runs
                    // before _isHidden is updated.
                    if (!value && _configModel.NeedsReload)
                    {
                        Reload();
                    }
                    _isHidden = value;
                }
            }
        }

        #endregion

        #region IEditorPage Members

        public bool HasOnlineMode 
        {
            get
            {
                return false;
            }
        }

        public bool IsOnline 
        {
            get
            {
                return _bIsOnline;
            }
            set
            {
                _bIsOnline = value;

                // Online mode makes both assembly controls read-only, even though HasOnlineMode
                // returns false.
                _consumingAssemblyControl.SetReadonly(value);
                _producingAssemblyControl.SetReadonly(value);
            }
        }

        public IList<Control> OnlineModeExcludeList 
        {
            get
            {
                // A new, empty list is returned on each call, so no control is excluded from
                // online mode.
                return new List<Control>();
            }
        }

        #endregion
    }
}
