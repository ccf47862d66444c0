/*
 * Adapts an ISafetyEditorController for WPF binding: it turns the controller's drive mode into two
 * booleans, passes the parameter set version through, and exposes the controller's current editor
 * control. The view model keeps no state of its own; every getter reads the controller, and the
 * controller's SafetyEditorControlChanged event is relayed as a change of SafetyEditorControl.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Controls;
using Lanrovel.Engineering.SafetyEditor.Contracts.Model;

namespace Lanrovel.PlcDesigner.SafetyParameterList.Plugin.Editor.ViewModel
{
    internal class SafetyParameterListViewModel : INotifyPropertyChanged
    {
        #region Fields
        private readonly ISafetyEditorController safetyEditorController;
        #endregion

        #region Constructor
        public SafetyParameterListViewModel(ISafetyEditorController safetyEditorController)
        {
            this.safetyEditorController = safetyEditorController;
            // Without this relay the view would keep showing the old control after the controller
            // swaps it, since SafetyEditorControl is a pass-through with no notification of its
            // own.
            this.safetyEditorController.SafetyEditorControlChanged += (object sender, EventArgs args) =>
            {
                this.OnPropertyChanged(nameof(this.SafetyEditorControl));
            };
        }
        #endregion

        #region Public Properties
        public bool StoreAtDevice
        {
            get
            {
                return this.safetyEditorController.DriveMode == DriveMode.StoreAtDevice;
            }

            // Only true changes the mode; false is ignored, so unchecking one option never clears
            // the drive mode, and a new mode comes only from checking the other option.
            set
            {
                if (value)
                {
                    this.safetyEditorController.DriveMode = DriveMode.StoreAtDevice;
                }

                this.OnPropertyChanged(nameof(this.StoreAtDevice));
            }
        }

        public bool StoreAtController
        {
            get
            {
                return this.safetyEditorController.DriveMode == DriveMode.StoreAtController;
            }

            set
            {
                if (value)
                {
                    this.safetyEditorController.DriveMode = DriveMode.StoreAtController;
                }

                this.OnPropertyChanged(nameof(this.StoreAtController));
            }
        }

        public Control SafetyEditorControl => this.safetyEditorController.SafetyEditorControl;

        /// <summary>
        /// No notification is raised for this or ParametersetVersions, so bindings do not learn of
        /// later changes in the controller.
        /// </summary>
        public bool CanSelectDriveMode => this.safetyEditorController.IsDriveModeSelectable;

        public IEnumerable<Version> ParametersetVersions => this.safetyEditorController.AvaiblableParametersetVersions;

        /// <summary>
        /// The getter reads back from the controller, so after the setter's notification bindings
        /// show whatever version the controller holds.
        /// </summary>
        public Version CurrentParametersetVersion
        {
            get => this.safetyEditorController.ParametersetVersion;

            set
            {
                this.safetyEditorController.ParametersetVersion = value;
                this.OnPropertyChanged(nameof(this.CurrentParametersetVersion));
            }
        }
        #endregion

        #region PropertyChanged
        /// <summary>
        /// Propagates notification to bound entities that a change happended in the bindable object.
        /// Handled by the WPF data binding in the view.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Calls the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the modified property.</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
