using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.PropertyView;

namespace PELTELOR.ElreVia.VisualElem
{
	#region misc
	/// <summary>
	/// Holds one input variable of an action: name and required type are fixed at construction,
	/// while the online reference, online expression and tag are set later by other components.
	/// </summary>
	sealed class InputVariable : VisuGenerated.IInputVariable2, VisuGenerated.IInputVariable
	{
		string _stName;
		VisuGenerated.IInputVariableType _type; // type of variable
		Core.Online.IOnlineVarRef _onlVarRef; // for online services
		OnlineExpressionInterpreter.IOnlineExpression _onlExpression; // for online services
		object _tag; // for generating connection between input variable and corresponding editor control 
		VisuGenerated.InputVariableFlags _flags;

		internal InputVariable(string stName, VisuGenerated.IInputVariableType type, VisuGenerated.IVariablePreprocessor variablePreprocessor)
		{
			// With no preprocessor the name is stored exactly as given; otherwise only the
			// preprocessed expression is kept, so Name never returns the raw input.
			if(variablePreprocessor != null)
				stName = variablePreprocessor.PreprocessVariableExpression(stName);

			_stName = stName;
			_type = type;
		}

		/// <summary>
		/// Use this overload when an editor control must be linked to the variable; the shorter
		/// constructor leaves Tag null and Flags at the enum default.
		/// </summary>
		internal InputVariable(string stName, VisuGenerated.IInputVariableType type, VisuGenerated.IVariablePreprocessor variablePreprocessor, 
			object tag, VisuGenerated.InputVariableFlags flags = VisuGenerated.InputVariableFlags.None) : this(stName, type, variablePreprocessor)
		{
			_tag = tag;
			_flags = flags;
		}

		/// <summary>
		/// Name of the variable
		/// </summary>
		public string Name { get { return _stName; } }
		/// <summary>
		/// Variable type
		/// </summary>
		public VisuGenerated.IInputVariableType RequiredType { get { return _type; } }
		/// <summary>
		/// OnlineVarRef
		/// </summary>
		public Core.Online.IOnlineVarRef OnlineVarRef
		{
			get { return _onlVarRef; }
			set { _onlVarRef = value; }
		}
		/// <summary>
		/// Online expression
		/// </summary>
		public OnlineExpressionInterpreter.IOnlineExpression OnlineExpression
		{
			get { return _onlExpression; }
			set { _onlExpression = value; }
		}
		/// <summary>
		/// Used for exchanging data between Editor Control and ActComponent, initial connection between control and InputVariable object.
		/// </summary>
		public object Tag
		{
			get { return _tag; }
			set { _tag = value; }
		}
		/// <summary>
		/// Additional flags for input variable handling.
		/// </summary>
		public VisuGenerated.InputVariableFlags Flags
		{
			get { return _flags; }
		}
	}
	#endregion
	public static class TraceDefaultValues
	{
		public static readonly INamedStyleColor FillColor = new NamedStyleColor(Color.Black, Color.Black.Name);
	}

	/// <summary>
	/// GenericInputActionEditorFactory
	/// </summary>
	public class GenericInputActionEditorFactory : IPropertyViewEditorFactory
	{
		#region IPropertyViewEditorFactory Members
        public GenericInputActionEditorFactory()
        { }
		/// <summary>
		/// Returns the generic input action editor.
		/// </summary>
		/// <param name="guid"></param>
		/// <returns></returns>
		public IPropertyViewEditor CreatePropertyViewEditor(Guid guid)
		{
			// Always the shared singleton, whatever the guid, so every property-grid cell of an
			// input action uses the same editor and the same factory map.
			return GenericInputActionTreeTableViewEditor.GenericEditor;
		}
		#endregion
	}

	/// <summary>
	/// GenericInputActionRendererFactory
	/// </summary>
	public class GenericInputActionRendererFactory : IPropertyViewRendererFactory
	{
		#region IPropertyViewRendererFactory Members
        public GenericInputActionRendererFactory()
        {}
		/// <summary>
		/// Returns the generic input action renderer.
		/// </summary>
		/// <param name="guid"></param>
		/// <returns></returns>
		public IPropertyViewRenderer CreatePropertyViewRenderer(Guid guid)
		{
			// Always the shared renderer, whatever the guid.
			return GenericInputActionTreeTableViewRenderer.GenericRenderer;
		}
		#endregion
	}

	/// <summary>
	/// PropertyViewEditor for every class which implements IInputAction.
	/// </summary>
	[TypeGuid("{7AB66CFE-0737-4d79-AFA8-C8104C7391B5}")]
	public class GenericInputActionTreeTableViewEditor : IPropertyViewEditor3
	{
		#region Fields

		/// <summary>
		/// Built once, together with s_inputEditor, by AssureSingletonCreated; every static helper
		/// and BeginEdit read it through that method or after it.
		/// </summary>
		static ControlByAction _actionControlMap = null;
		static IPropertyViewEditor s_inputEditor = null;
		static string UNDEFINEDACTION = "UndefinedAction";

		#endregion
		/// <summary>
		/// Gets a generic editor for every IInputAction.
		/// </summary>
		public static IPropertyViewEditor GenericEditor
		{
			get
			{
				AssureSingletonCreated();
				return s_inputEditor;
			}
		}

		/// <summary>
		/// Gets the <see cref="System.Guid"/> of this editor.
		/// </summary>
		public static System.Guid Guid
		{
			// Reads the guid from this class's own TypeGuid attribute, so the attribute must stay
			// on the class or indexing [0] throws.
			get { return ((TypeGuidAttribute)(typeof(GenericInputActionTreeTableViewEditor).GetCustomAttributes(typeof(TypeGuidAttribute), false))[0]).Guid; }
		}

		#region private Class

		/// <summary>
		/// Maps the concrete runtime type of an action to the factory that made it, so one factory
		/// serves every action of that type.
		/// </summary>
		class ControlByAction
		{
			System.Collections.Hashtable _htContent = new System.Collections.Hashtable();

			public void AddFactory(IInputActionFactory factory)
			{
				if(factory == null)
					throw new ArgumentNullException("factory");

				// A throwaway action is created only to learn its runtime type; a factory that
				// returns null is silently left out of the map. If two factories produce the same
				// type, the last one added wins.
				IInputAction action = factory.CreateInputAction();
				if(action != null)
					_htContent[action.GetType()] = factory;
			}

			public IInputActionFactory GetFactory(IInputAction action)
			{
				if(action == null)
					return null;

				// Lookup is by exact runtime type, so a subclass of a registered action type gets
				// no factory and ends up as "UndefinedAction" or a null control.
				return (IInputActionFactory)_htContent[action.GetType()];
			}

			public Control GetControl(IInputAction action)
			{
				if(action == null)
					return null;

				IInputActionFactory factory = GetFactory(action);
				if(factory == null)
					return null;

				// A new control is created on each call; nothing here reuses or disposes it.
				return factory.CreateControl();
			}
		}
		#endregion

		#region private Methods

		/// <summary>
		/// Not thread-safe: s_inputEditor is assigned before the map is filled, so a second thread
		/// can see the editor while _actionControlMap is still null or incomplete. This is meant
		/// for single-threaded UI use.
		/// </summary>
		private static void AssureSingletonCreated()
		{
			if(s_inputEditor == null)
			{
				s_inputEditor = new GenericInputActionTreeTableViewEditor();
                _actionControlMap = new ControlByAction();
                foreach (IInputActionFactory inputActionfactory in APEnvironment.CreateInputActionFactories())
                {
                    _actionControlMap.AddFactory(inputActionfactory);
                }
			}
		}
		#endregion

		/// <summary>
		/// Gets the name of the given action.
		/// </summary>
		/// <param name="action">The action which name is needed.</param>
		/// <returns>The name of the action.</returns>
		public static string GetActionName(IInputAction action)
		{
			AssureSingletonCreated();

			// A null action or an unregistered type falls through to the "UndefinedAction" text,
			// for the name here and for the description below.
			IInputActionFactory factory = _actionControlMap.GetFactory(action);
			if(factory != null)
				return factory.Name;
			else
				return UNDEFINEDACTION;
		}

		/// <summary>
		/// Returns the description of the given action.
		/// </summary>
		/// <param name="action">The action which description is needed.</param>
		/// <returns>The description of the action.</returns>
		public static string GetActionDescription(IInputAction action)
		{
			AssureSingletonCreated();

			IInputActionFactory factory = _actionControlMap.GetFactory(action);
			if(factory != null)
				return factory.Description;
			else
				return UNDEFINEDACTION;
		}

		/// <summary>
		/// Gets the small icon of the action.
		/// </summary>
		/// <param name="action">The action which icon is needed.</param>
		/// <returns>The small icon of the factory.</returns>
		public static Icon GetActionSmallIcon(IInputAction action)
		{
			AssureSingletonCreated();

			IInputActionFactory factory = _actionControlMap.GetFactory(action);
			if(factory == null)
				return null;
			else
				return factory.SmallIcon;
		}

		/// <summary>
		/// Gets the large icon of the action.
		/// </summary>
		/// <param name="action">The action which icon is needed.</param>
		/// <returns>The large icon of the factory.</returns>
		public static Icon GetActionLargeIcon(IInputAction action)
		{
			AssureSingletonCreated();

			IInputActionFactory factory = _actionControlMap.GetFactory(action);
			if(factory == null)
				return null;
			else
				return factory.LargeIcon;
		}


		#region IPropertyViewEditor Members

		/// <summary>
		/// Since Editor and Renderer are combined the editor is only created to get an editing control.
		/// Creates an editing control for the speciefied node description.
		/// </summary>
		/// <param name="nodeDescription">Node description, specifies editor property.</param>
		/// <param name="nColumnIndex"></param>
		/// <param name="cImmediate"></param>
		/// <param name="bEditComplete"></param>
		/// <returns>The designed editor if the nodeDescription contains <see cref="IInputAction"/>;
		/// otherwise <i>null</i> will be returned.</returns>
		public Control BeginEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex, char cImmediate, ref bool bEditComplete)
		{
			// BeginEdit does not call AssureSingletonCreated; it relies on the editor having been
			// obtained through GenericEditor, which builds the map.
			if(nodeDescription == null)
				throw new System.ArgumentNullException("nodeDescription");

			// The direct cast requires the node value to be an InputActionData; any other value
			// throws InvalidCastException.
			InputActionData inputAction = (InputActionData)nodeDescription.Value;
			Control control = _actionControlMap.GetControl(inputAction.InputAction);
			if(control == null)
				return null;

			// DPI adaptation comes before colours, font and bounds are applied, so the bounds set
			// below are not scaled a second time.
			APEnvironment.DpiAdapter.AdaptControl(control);
		
			if(control is IInputActionControl)
			{
				if(nodeDescription is IPropertyViewNodeDescription2)
				{
					control.BackColor = SystemColors.Control;
					control.ForeColor = nodeDescription.ForeColor;
					control.Font = nodeDescription.Font;
					// The Tag is what AcceptEdit and ConvertToString later read back. It is set
					// only for IInputActionControl on an IPropertyViewNodeDescription2 node, so
					// any other control makes those methods return null or an empty string.
					control.Tag = inputAction;
					((IInputActionControl)control).InitializeBounds(nodeDescription.Bounds,
						((IPropertyViewNodeDescription2)nodeDescription).ViewBounds);
				}
			}

			// The IInputAction2 overload additionally receives the project handle and owning
			// object guid; older actions get only the control and the element.
			IInputAction2 inputAction2 = inputAction.InputAction as IInputAction2;
			if (inputAction2 != null)
			{
				inputAction2.Load(control, inputAction.OwningProjectHandle, inputAction.VisualElem.OwningObjectGuid, inputAction.VisualElem);
			}
			else
			{
				inputAction.InputAction.Load(control, inputAction.VisualElem);
			}

			return control;
		}

		/// <summary>
		/// Finishes the editing of the node description.
		/// </summary>
		/// <param name="nodeDescription">The node description.</param>
		/// <param name="control">The control which was created with BeginEdit.</param>
		/// <returns>In case of InputActions the value of the IInputAction object, otherwise null.</returns>
		public object AcceptEdit(IPropertyViewNodeDescription nodeDescription, Control control)
		{
			if (control.Tag is InputActionData)
			{
				InputActionData inp = (InputActionData)control.Tag;
				// Saving writes the control state into the same InputActionData instance, which is
				// then returned as the new property value.
				inp.InputAction.Save(control);
				return inp;
			}

			return null;
		}

		/// <summary>
		/// Editor doesn't support OneClickEdit.
		/// </summary>
		/// <param name="nodeDescription"></param>
		/// <param name="nColumnIndex"></param>
		/// <returns></returns>
		public bool OneClickEdit(IPropertyViewNodeDescription nodeDescription, int nColumnIndex)
		{
			return false;
		}

		/// <summary>
		/// Sets the position of the control parent within the table.
		/// </summary>
		/// <param name="lPositionOffset">Offset, to be added in y-direction for reverse treeview rendering.</param>
		/// <param name="control">The control used in editing.</param>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			if(control is IInputActionControl)
			{
				((IInputActionControl)control).SetPositionOffset(lPositionOffset, control);
			}
		}

		/// <summary>
		/// Only IInputActionControls have a position offset.
		/// </summary>
		/// <param name="control">The control used in editing.</param>
		/// <returns>0 if not exists or offset.</returns>
		public long GetPositionOffset(Control control)
		{
			if (control is IInputActionControl)
			{
				return ((IInputActionControl)control).GetPositionOffset(control);
			}
			return 0L;
		}

		/// <summary>
		/// Return the control, function is called from geometry containing
		/// this property view editor.
		/// </summary>
		/// <param name="owner">An object that serves as the owner of the Button3ClickPressed event.</param>
		/// <param name="control">The control of this property view editor which invoked the action.</param>
		/// <returns>The specified control.</returns>
		public Control PerformButtonClick(IWin32Window owner, Control control)
		{
			return control;
		}

		/// <summary>
		/// IInputActions are always click editors, so they are not text editable.
		/// </summary>
		/// <param name="control">The control used in editing.</param>
		/// <returns><i>False</i> in all cases.</returns>
		public bool IsTextEditable(Control control)
		{
			return false;
		}

        /// <summary>
        /// Since conversion to text is performed only in TreeTable, the IInputAction objects are stored 
        /// via their tag in tree nodes and column table (TreeTableColumnTag.Value). So even superviosors or other components
        /// that need notification about changes in minutia, can address the according object. This way no IInputActions
        /// need to deal with conversion and parsing from/to text.
        /// </summary>
        /// <param name="control">Control that is used for editing</param>
        /// <returns>The text of the input action, or an empty string if the control holds none.</returns>
        public string ConvertToString(Control control)
        {
            // A null control or a Tag that is not InputActionData gives an empty string rather
            // than an exception.
            InputActionData actionData = (control != null) ? (control.Tag as InputActionData) : null;
            if (actionData == null)
            {
                return string.Empty;
            }
            return actionData.InputAction.ToString();
        }

        /// <summary>
        /// No conversion necessary in current treetable context.
        /// </summary>
        /// <param name="stText"></param>
        /// <param name="control"></param>
        public void ConvertFromString(string stText, Control control)
		{ }
		#endregion
	} // GenericInputActionTreeTableViewEditor

} // PELTELOR.ElreVia.VisualElem
