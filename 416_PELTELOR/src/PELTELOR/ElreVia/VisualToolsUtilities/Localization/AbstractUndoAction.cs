namespace PELTELOR.ElreVia.VisualToolsUtilities.Localization
{
    using System;
    using System.Diagnostics;
    using PELTELOR.ElreVia.VisualToolsUtilities.Interfaces;

    /// <summary>Abstract undo action for control.</summary>
    public abstract class AbstractUndoAction : IUndoableActionGAC
    {
        /// <summary>Control to undo.</summary>
        private IHostModelDisplayControl _control;

        /// <summary>Initializes a new instance of the <see cref="AbstractUndoAction"/> class.</summary>
        /// <param name="control">Control to use for undo.</param>
        public AbstractUndoAction(IHostModelDisplayControl control)
        {
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }

            this._control = control;
        }

        /// <summary>Gets action's description. Implements the <see cref="IUndoableActionGAC"/> interface.</summary>
        public virtual string Description
        {
            get { return "NoDescription"; }
        }

        /// <summary>Implements the <see cref="IUndoableActionGAC"/> interface.</summary>
        /// <returns> New state of control. </returns>
        public virtual object Undo()
        {
            // The page switch follows the change so the user sees the affected page after undo or
            // redo.
            this.DoUndo();
            this._control.ParentControl.SelectedPageType = this.AffectedPage;
            return null;
        }

        /// <summary>Implements the <see cref="IUndoableActionGAC"/> interface.</summary>
        /// <returns> New state of control. </returns>
        public virtual object Redo()
        {
            this.DoRedo();
            this._control.ParentControl.SelectedPageType = this.AffectedPage;
            return null;
        }

        /// <summary>Implements the interface <see cref="IUndoableActionGAC"/>.</summary>
        /// <param name="action">Another undo action.</param>
        /// <returns>True or false.</returns>
        public virtual bool Merge(IUndoableActionGAC action)
        {
            // Actions never merge by default; each edit is its own undo step.
            return false;
        }

        /// <summary>Actually do the undo.</summary>
        protected abstract void DoUndo();

        /// <summary>Actually do the redo.</summary>
        protected abstract void DoRedo();

        /// <summary>Gets page affected by action.</summary>
        protected abstract ControlPageType AffectedPage { get; }

        /// <summary>Gets data model of control.</summary>
        protected ILocalizationDataModel DataModel
        {
            get
            {
                // this only possible in host
                IHostLocalizationControl hostLocalizationControl = this._control.ParentControl as IHostLocalizationControl;
                Debug.Assert(hostLocalizationControl != null, "hostLocalizationControl != null");

                return hostLocalizationControl.LocalizationDataModel;
            }
        }

        /// <summary>Gets display control.</summary>
        protected IHostModelDisplayControl DisplayControl
        {
            get
            {
                return this._control;
            }
        }

        /// <summary>Gets localization control.</summary>
        protected LocalizationControl LocalizationControl
        {
            get
            {
                return this.GetControl<LocalizationControl>();
            }
        }

        /// <summary>Get a control by its type.</summary>
        /// <typeparam name="T">Expected type.</typeparam>
        /// <returns>Control of type T.</returns>
        private T GetControl<T>() where T : class
        {
            T control = this._control as T;
            Debug.Assert(control != null, "control != null");
            // Also throws in release builds, where the assert above is dropped.
            if (control == null)
            {
                throw new InvalidOperationException("GetControl<T> must only be called with a correct control");
            }

            return control;
        }
    }
}
