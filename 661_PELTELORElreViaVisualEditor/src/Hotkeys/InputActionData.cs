using System;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;

namespace PELTELOR.ElreVia.VisualEditor.Hotkeys
{
    #region InputActionWrapper

    /// <summary>
    /// Summary: Abstract base class for wrappers for <see cref="IHotkeyAction"/>s.
    /// </summary>
    /// <remarks>
    /// <para>This is used to create other UI dialogs than the default ones for the different kinds of action input elements e.g. keyboard,
    /// mouse, etc..</para>
    /// </remarks>
    public abstract class InputActionWrapper
    {
        /// <summary>
        /// May be null at construction; once set to non-null it can no longer be cleared through
        /// Action.
        /// </summary>
        private IHotkeyAction _action;

        protected InputActionWrapper(IHotkeyAction action)
        {
            _action = action;
        }

        /// <summary>
        /// Summary: Returns the enclosed <see cref="IHotkeyAction"/>.
        /// </summary>
        public virtual IHotkeyAction Action
        {
            get { return _action; }
            // Null is rejected only once an action exists, so a wrapper created without an action
            // may still take null. The check runs before the subclass type check in
            // BeforeAssignAction.
            set
            {
                if (_action != null && value == null)
                    throw new ArgumentNullException("Action");
                BeforeAssignAction(value);
                _action = value;
            }
        }

        /// <summary>
        /// Replaces the held action with its clone, so edits made through the wrapper stop
        /// affecting the original. The action must implement ICloneable or the cast throws.
        /// </summary>
        public void CloneAction()
        {
            if (_action != null)
                _action = (IHotkeyAction)((ICloneable)_action).Clone();
        }

        #region Virtual Methods

        /// <summary>
        /// Summary: Invoked before <see cref="Action"/> is assigned a new value; provides the opportunity to check for correctness.
        /// </summary>
        /// <param name="action">The action being assigned.</param>
        protected virtual void BeforeAssignAction(IHotkeyAction action)
        {
        }

        /// <summary>
        /// Summary: Saves the current state into the control.
        /// </summary>
        public virtual void Save(System.Windows.Forms.Control control)
        {
        }

        /// <summary>
        /// Summary: Loads a state, consistent with <see cref="Save"/>.
        /// </summary>
        /// <param name="nProjectHandle">The handle of the project, essential for multi project environments.</param>
        /// <param name="gdOwningObject">The object that contains current visual element.</param>
        /// <param name="elem">The element.</param>
        public virtual void Load(System.Windows.Forms.Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
        {
        }

        #endregion
    }

    #endregion

    #region StandardInputActionWrapper

    /// <summary>
    /// Summary: Wraps a <see cref="IExecuteStandardAction"/>.
    /// </summary>
    /// <remarks>
    /// <para>Rather than passing a <see cref="IExecuteStandardAction"/>, you should use the explicit methods for saving and loading.</para>
    /// </remarks>
    public class StandardInputActionWrapper : InputActionWrapper
    {
        /// <summary>
        /// Summary: Constructs a new <see cref="StandardInputActionWrapper"/> object.
        /// </summary>
        /// <param name="action">The action to manage.</param>
        public StandardInputActionWrapper(IExecuteStandardAction action)
            : base(action)
        {
        }

        /// <summary>
        /// Only standard actions, or null, may be assigned.
        /// </summary>
        protected override void BeforeAssignAction(IHotkeyAction action)
        {
            base.BeforeAssignAction(action);
            if (action != null && !(action is IExecuteStandardAction))
                throw new ArgumentException("Wrong type of IHotkeyAction");
        }

        public override string ToString()
        {
            // Empty text when there is no action or no input action yet.
            if (CastedAction == null || CastedAction.InputAction == null)
                return String.Empty;
            return CastedAction.InputAction.ToString();
        }

        #region Public Saving and Loading Methods

        /// <summary>
        /// Summary: Saves the current state.
        /// </summary>
        /// <param name="control">The control to save into.</param>
        public override void Save(System.Windows.Forms.Control control)
        {
            // Saving needs an input action to save from.
            if (CastedAction == null || CastedAction.InputAction == null)
                throw new InvalidOperationException("No input action created yet");
            CastedAction.InputAction.Save(control);
        }

        /// <summary>
        /// Summary: Loads a state, consistent with <see cref="Save"/>.
        /// </summary>
        /// <param name="nProjectHandle">The handle of the project.</param>
        /// <param name="gdOwningObject">The object that contains this action.</param>
        /// <param name="elem">The element.</param>
        public override void Load(System.Windows.Forms.Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
        {
            // Loading also requires the input action to implement IInputAction2, because only that
            // interface has Load.
            if (CastedAction == null || CastedAction.InputAction == null || !(CastedAction.InputAction is IInputAction2))
                throw new InvalidOperationException("No input action created yet");
            ((IInputAction2)CastedAction.InputAction).Load(control, nProjectHandle, gdOwningObject, elem);
        }

        #endregion

        private IExecuteStandardAction CastedAction
        {
            // Safe cast only because the constructor and BeforeAssignAction admit nothing but
            // IExecuteStandardAction.
            get { return (IExecuteStandardAction)Action; }
        }
    }

    #endregion

    #region MouseInputActionWrapper

    /// <summary>
    /// Summary: Contains a <see cref="IExecuteMouseAction"/>.
    /// </summary>
    public class MouseInputActionWrapper : InputActionWrapper
    {
        /// <summary>
        /// Summary: Initializes a new instance of the <see cref="MouseInputActionWrapper"/> class. 
        /// </summary>
        /// <param name="action">The action to manage.</param>
        public MouseInputActionWrapper(IExecuteMouseAction action)
            : base(action)
        {
        }

        /// <summary>
        /// Mouse actions have no text form here.
        /// </summary>
        public override string ToString()
        {
            return String.Empty;
        }

        /// <summary>
        /// Only mouse actions, or null, may be assigned.
        /// </summary>
        protected override void BeforeAssignAction(IHotkeyAction action)
        {
            base.BeforeAssignAction(action);
            if (action != null && !(action is IExecuteMouseAction))
                throw new ArgumentException("Wrong type of IHotkeyAction");
        }
    }

    #endregion

    #region InputActionData

    /// <summary>
    /// Summary: Contains all data for one <see cref="InputActionWrapper"/>.
    /// </summary>
    /// <remarks>
    /// <para>This class is needed to communicate with owner class in an abstract manner.
    /// So type specific data is stored by this class.</para>
    /// </remarks>
    public class InputActionData
    {
        private InputActionWrapper _actionWrapper;
        private readonly InputActionFactoryInfo _factoryInfo;
        private readonly int _nProjectHandle;
        private readonly Guid _gdOwningObject;
        private readonly IVisualElementForHotkeysProvider _optElemsProvider;
        private readonly IObjectProvider _objectProvider;
        /// <summary>
        /// -1 is the default element id when no element is set.
        /// </summary>
        private int _iElementId = -1;

        /// <summary>
        /// Summary: Constructs a new <see cref="InputActionData"/> object.
        /// </summary>
        /// <param name="nProjectHandle">Optional project handle for scripts.</param>
        /// <param name="gdOwningObject">Optional Object Guid of owning object of the hotkeys for scripts.</param>
        /// <param name="action">The action to create.</param>
        /// <param name="factoryInfo">The factory to execute.</param>
        /// <param name="iElemId">Optional element id.</param>
        /// <param name="optElemProvider">Optional element provider.</param>
        /// <param name="objectProvider">The parent <see cref="IObjectProvider"/>.</param>
        /// <exception cref="ArgumentNullException">If member <paramref name="factoryInfo"/> is <see langword="null"/>.</exception>
        public InputActionData(int nProjectHandle, Guid gdOwningObject, IHotkeyAction action, InputActionFactoryInfo factoryInfo, int iElemId, IVisualElementForHotkeysProvider optElemProvider, IObjectProvider objectProvider)
        {
            if (factoryInfo == null)
                throw new ArgumentNullException("factoryInfo");
            _nProjectHandle = nProjectHandle;
            _gdOwningObject = gdOwningObject;
            _factoryInfo = factoryInfo;
            _iElementId = iElemId;
            _optElemsProvider = optElemProvider;
            _objectProvider = objectProvider;

            // The concrete wrapper type is chosen by the factory, so action must suit that
            // factory.
            _actionWrapper = _factoryInfo.FactoryWrapper.CreateActionWrapper(action);
        }

        /// <summary>
        /// Summary: Returns the associated <see cref="InputActionFactoryInfo"/>.
        /// </summary>
        public InputActionFactoryInfo FactoryInfo
        {
            get { return _factoryInfo; }
        }

        /// <summary>
        /// Summary: Returns managed <see cref="InputActionWrapper"/>.
        /// </summary>
        public InputActionWrapper ActionWrapper
        {
            get { return _actionWrapper; }
            set
            {
                // Unlike InputActionWrapper.Action, null is never accepted here.
                if (value == null)
                    throw new ArgumentNullException("ActionWrapper");
                _actionWrapper = value;
            }
        }

        /// <summary>
        /// Summary: Returns the text representation of the action.
        /// </summary>
        public override string ToString()
        {
            // Guards against a factory that returned no wrapper.
            if (_actionWrapper == null)
                return String.Empty;
            return _actionWrapper.ToString();
        }

        /// <summary>
        /// Summary: Returns the element id.
        /// </summary>
        public int ElementId
        {
            get { return _iElementId; }
            set { _iElementId = value; }
        }

        /// <summary>
        /// Summary: Returns the project handle.
        /// </summary>
        public int ProjectHandle
        {
            get { return _nProjectHandle; }
        }

        /// <summary>
        /// Summary: Returns the id of the owning object.
        /// </summary>
        public Guid OwningObject
        {
            get { return _gdOwningObject; }
        }

        /// <summary>
        /// Summary: Returns the <see cref="IObjectProvider"/> in which context this action is operating.
        /// </summary>
        public IObjectProvider ObjectProvider
        {
            get { return _objectProvider; }
        }

        /// <summary>
        /// Summary: Returns the optional element provider.
        /// </summary>
        public IVisualElementForHotkeysProvider OptionalElementsProvider
        {
            get { return _optElemsProvider; }
        }
    }

    #endregion
}
