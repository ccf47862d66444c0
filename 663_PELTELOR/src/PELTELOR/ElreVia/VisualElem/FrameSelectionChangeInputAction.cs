// Written from its callers (the input action creator factory, 184's script driver and the frame selection
// control FrameSelectionGloballyControl), in the form of the element model's other input actions.
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>
    /// Input action that changes the visualization a frame shows: locally, the frame element's
    /// selected index; globally, the visualization of the client's global frame.
    /// </summary>
    [StorageVersion("3.3.0.0")]
    public class FrameSelectionChangeInputAction : GenericObject2, IInputAction
    {
        [DefaultSerialization("Type")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private FrameSelectionType _type;

        [DefaultSerialization("FrameElement")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private Guid _frameElement;

        [DefaultSerialization("SelectedIndex")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private int _nSelectedIndex;

        [DefaultSerialization("GlobalAssignType")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private GlobalAssignType _globalAssignType;

        [DefaultSerialization("AssignDirectly")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stAssignDirectly = string.Empty;

        [DefaultSerialization("AssignExpression")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stAssignExpression = string.Empty;

        [DefaultSerialization("IndexExpression")]
        [StorageVersion("3.3.0.0")]
        [DefaultDuplication(DuplicationMethod.Deep)]
        private string _stIndexExpression = string.Empty;

        public FrameSelectionChangeInputAction()
        {
        }

        /// <summary>
        /// Builds a local change: only the type, frame element and index are taken, and the global
        /// strings keep their empty-string defaults.
        /// </summary>
        internal FrameSelectionChangeInputAction(ILocalFrameSelectionChange local)
        {
            _type = FrameSelectionType.Local;
            _frameElement = local.FrameElement;
            _nSelectedIndex = local.SelectedIndex;
        }

        /// <summary>
        /// The null-coalescing keeps all three strings non-null, so ToString and GenerateSTCode can
        /// concatenate and compare them without null checks.
        /// </summary>
        internal FrameSelectionChangeInputAction(IGlobalFrameSelectionChange global)
        {
            _type = FrameSelectionType.Global;
            _globalAssignType = global.Type;
            _stAssignDirectly = global.AssignDirectly ?? string.Empty;
            _stAssignExpression = global.AssignExpression ?? string.Empty;
            _stIndexExpression = global.IndexExpression ?? string.Empty;
        }

        public FrameSelectionType Type { get { return _type; } }

        /// <summary>The identification of the frame element a local change switches.</summary>
        public Guid FrameElement { get { return _frameElement; } }

        /// <summary>The index of the visualization a local change shows in the frame.</summary>
        public int SelectedIndex { get { return _nSelectedIndex; } }

        public GlobalAssignType GlobalAssignType { get { return _globalAssignType; } }

        public string AssignDirectly { get { return _stAssignDirectly; } }

        public string AssignExpression { get { return _stAssignExpression; } }

        public string IndexExpression { get { return _stIndexExpression; } }

        /// <summary>
        /// A local action shows as the frame element's guid with the index in brackets, for example
        /// "{guid}[2]". A global action shows the visualization name when assigned directly, and
        /// otherwise the expression text.
        /// </summary>
        public override string ToString()
        {
            if (_type == FrameSelectionType.Local)
                return string.Format("{0}[{1}]", _frameElement, _nSelectedIndex);
            return _globalAssignType == GlobalAssignType.Directly ? _stAssignDirectly : _stAssignExpression;
        }

        #region IInputAction members

        /// <summary>
        /// Globally, the visualization (by name, or the expression's string) and the index are
        /// passed to the frame manager; locally, the frame element's selected index is set.
        /// </summary>
        public string GenerateSTCode(IInputCodeGenerationData data)
        {
            ILibraryIdentifiers libIds = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
            StringBuilder sb = new StringBuilder(200);
            if (_type == FrameSelectionType.Local)
            {
                // An empty guid means no frame element was chosen, and a negative index cannot
                // name a visualization; both cases produce the warning instead of a
                // SetSelectedFrame call.
                if (_frameElement == Guid.Empty)
                    return string.Format("{{warning '{0}' show_compile}}", Strings.InvalidFrameSelectionConfig_Warning);
                if (_nSelectedIndex < 0)
                    return string.Format("{{warning '{0}' show_compile}}", Strings.InvalidFrameSelectionIndex_Warning);
                sb.AppendLine(string.Format("{0}.SetSelectedFrame('{1}', {2});", libIds.IFrameManager, _frameElement, _nSelectedIndex));
                return sb.ToString();
            }
            // A direct name is emitted as a quoted string literal, and an expression is emitted as
            // written. For example, Directly with "Main" gives 'Main'. An empty direct name
            // becomes '', which IsNullOrEmpty alone would not catch, hence the extra comparison.
            string stVisu = _globalAssignType == GlobalAssignType.Directly ? "'" + _stAssignDirectly + "'" : _stAssignExpression;
            if (string.IsNullOrEmpty(stVisu) || stVisu == "''")
                return string.Format("{{warning '{0}' show_compile}}", Strings.InvalidFrameSelectionConfig_Warning);
            // A missing index expression defaults to index 0, so Directly "Main" with no index
            // emits SetGlobalFrame('Main', 0); through the frame manager identifier.
            string stIndex = string.IsNullOrEmpty(_stIndexExpression) ? "0" : _stIndexExpression;
            sb.AppendLine(string.Format("{0}.SetGlobalFrame({1}, {2});", libIds.IFrameManager, stVisu, stIndex));
            return sb.ToString();
        }

        /// <summary>
        /// Load and Save accept only the frame selection control (the global change's settings);
        /// they throw for null or any other control.
        /// </summary>
        public void Load(Control control, IVisualElem elem)
        {
            // Any GlobalAssignType other than Directly is shown as Expression in the control. Both
            // strings are loaded regardless, so switching the choice in the control keeps the
            // other value.
            FrameSelectionGloballyControl ctrl = CheckControl(control);
            ctrl.AssignType = _globalAssignType == GlobalAssignType.Directly ? AssignType.Directly : AssignType.Expression;
            ctrl.AssignDirectlyValue = _stAssignDirectly;
            ctrl.AssignExpressionValue = _stAssignExpression;
            ctrl.AssignIndexValue = _stIndexExpression;
        }

        public void Save(Control control)
        {
            FrameSelectionGloballyControl ctrl = CheckControl(control);
            // Saving always makes the action global, because the control only edits global
            // settings. The local frame element and index stay stored, but GenerateSTCode and
            // ToString no longer read them.
            _type = FrameSelectionType.Global;
            _globalAssignType = ctrl.AssignType == AssignType.Directly ? GlobalAssignType.Directly : GlobalAssignType.Expression;
            _stAssignDirectly = ctrl.AssignDirectlyValue;
            _stAssignExpression = ctrl.AssignExpressionValue;
            _stIndexExpression = ctrl.AssignIndexValue;
        }

        /// <summary>
        /// A null control throws ArgumentNullException, and a control of any other type throws
        /// ArgumentException. Load and Save therefore never touch a control they cannot read.
        /// </summary>
        private static FrameSelectionGloballyControl CheckControl(Control control)
        {
            if (control == null)
                throw new ArgumentNullException("control");
            FrameSelectionGloballyControl ctrl = control as FrameSelectionGloballyControl;
            if (ctrl == null)
                throw new ArgumentException("control");
            return ctrl;
        }

        #endregion
    }

    /// <summary>
    /// Factory and creator of the frame selection change input action.
    /// </summary>
    public class FrameSelectionChangeInputActionFactory : IInputActionFactory2, IFrameSelectionChangeInputActionCreator
    {
        /// <summary>
        /// The creator's state is set through the Type, LocalConfiguration and GlobalConfiguration
        /// properties before CreateInputAction is called; it is not cleared afterwards.
        /// </summary>
        private FrameSelectionType _type;
        private ILocalFrameSelectionChange _localConfiguration;
        private IGlobalFrameSelectionChange _globalConfiguration;

        public string Name { get { return Strings.FrameSelectionInput_Name; } }

        public string Description { get { return Strings.FrameSelectionInput_Description; } }

        public string Category { get { return string.Empty; } }

        public Icon SmallIcon
        {
            // The icon is looked up by its embedded resource name relative to this type, and
            // LargeIcon reuses the same icon.
            get { return APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(), "PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico"); }
        }

        public Icon LargeIcon { get { return this.SmallIcon; } }

        /// <summary>
        /// The action is offered for every element, event and condition; no filtering happens here.
        /// </summary>
        public bool IsAvailable(IVisualElem elem, string stEvent)
        {
            return true;
        }

        public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
        {
            return true;
        }

        public Control CreateControl()
        {
            return new FrameSelectionGloballyControl();
        }

        /// <summary>
        /// The action of the configuration the creator was given for its type; a factory given
        /// none creates an empty action.
        /// </summary>
        public IInputAction CreateInputAction()
        {
            // Only the configuration that matches Type is used. For example, Type Local with only
            // GlobalConfiguration set falls through to the parameterless action, whose fields hold
            // their defaults.
            if (_type == FrameSelectionType.Local && _localConfiguration != null)
                return new FrameSelectionChangeInputAction(_localConfiguration);
            if (_type == FrameSelectionType.Global && _globalConfiguration != null)
                return new FrameSelectionChangeInputAction(_globalConfiguration);
            return new FrameSelectionChangeInputAction();
        }

        public Type GetActionType()
        {
            return typeof(FrameSelectionChangeInputAction);
        }

        #region IFrameSelectionChangeInputActionCreator

        /// <summary>
        /// Changing Type alone does not discard the stored configuration of the other kind, so
        /// setting Type back restores the earlier choice for the next CreateInputAction.
        /// </summary>
        public FrameSelectionType Type
        {
            get { return _type; }
            set { _type = value; }
        }

        public ILocalFrameSelectionChange LocalConfiguration
        {
            get { return _localConfiguration; }
            set { _localConfiguration = value; }
        }

        public IGlobalFrameSelectionChange GlobalConfiguration
        {
            get { return _globalConfiguration; }
            set { _globalConfiguration = value; }
        }

        #endregion
    }
}
