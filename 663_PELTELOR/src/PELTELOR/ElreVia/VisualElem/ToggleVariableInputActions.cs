namespace PELTELOR.ElreVia.VisualElem
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Xml;

	using PELTELOR.ElreVia.Core;
	using PELTELOR.ElreVia.Core.Components;
	using PELTELOR.ElreVia.Controls;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.Core.Objects;
	using PELTELOR.ElreVia.Core.Online;
	using PELTELOR.ElreVia.DeviceObject;
	using PELTELOR.ElreVia.IECTextEditor;
	using PELTELOR.ElreVia.LanguageModelUtilities;
	using PELTELOR.ElreVia.LibManObject;
	using PELTELOR.ElreVia.Online;
	using PELTELOR.ElreVia.ProjectCompare;
	using PELTELOR.ElreVia.Refactoring;
	using PELTELOR.ElreVia.VisualElemRepository;
	using PELTELOR.ElreVia.VisualElemRepository.Profiles;
	using PELTELOR.ElreVia.VisualObject;
	using PELTELOR.ElreVia.VisuGenerated;
	using PELTELOR.ElreVia.Utilities;
	using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

	/// <summary>
	/// Control belonging to <see cref="ToggleVarInputAction"/>
	/// </summary>
	public class ToggleVarInputActionControl : System.Windows.Forms.UserControl, IInputActionControl
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox _tbVar;
		private PELTELOR.ElreVia.IECTextEditor.ISingleLineIECTextEditor _iecTextEd = null;
		private System.Guid _gdObject = Guid.Empty;
		private System.Windows.Forms.Button _btnInputAssistant;

		/// <summary>
		/// Constructor
		/// </summary>
		public ToggleVarInputActionControl()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ToggleVarInputActionControl));
			this.label1 = new System.Windows.Forms.Label();
			this._tbVar = new System.Windows.Forms.TextBox();
			this._btnInputAssistant = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _tbVar
			// 
			resources.ApplyResources(this._tbVar, "_tbVar");
			this._tbVar.Name = "_tbVar";
			// 
			// _btnInputAssistant
			// 
			resources.ApplyResources(this._btnInputAssistant, "_btnInputAssistant");
			this._btnInputAssistant.Name = "_btnInputAssistant";
			// 
			// ToggleVarInputActionControl
			// 
			this.Controls.Add(this._btnInputAssistant);
			this.Controls.Add(this._tbVar);
			this.Controls.Add(this.label1);
			this.Name = "ToggleVarInputActionControl";
			resources.ApplyResources(this, "$this");
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private int _nProjectHandle;
		#region IInputActionControl Members

		/// <summary>
		/// Initializes the intellisense in the control.
		/// </summary>
		/// <param name="nProjectHandle">Handle indicating the used project.</param>
		/// <param name="gdObject">Guid of object that is associated with this control.</param>
		/// <remarks>Must be called once before the control is first used. Call it only once (see also remarks of <see cref="IInputActionControl2"/>).</remarks>
		public void InitializeIntellisense(int nProjectHandle, System.Guid gdObject)
		{
			// Guards against building the editor twice; a second call with another project or
			// object is ignored and the first handle and guid stay in use.
			if (_iecTextEd == null)
			{
				// The plain text box and button are swapped for an IEC editor here, so from now on
				// the text lives in _iecTextEd and every accessor below checks it first.
				_iecTextEd = InputAssistantUtilities.ReplaceControlsWithSingleLineIecTextEditorOfNonAppObject(
					_tbVar, _btnInputAssistant, CommonInputAssistantCategories.Singleton.GetExpressionCategoriesWithContext(nProjectHandle, gdObject),
					EditorIntelliSenseItemsCallback, nProjectHandle, gdObject);
				// Stored for the intellisense callback, which runs later and needs the same
				// project and object the editor was built with.
				_nProjectHandle = nProjectHandle;
				_gdObject = gdObject;
			}
		}

		/// <summary>
		/// Gets or sets the variable whose value should be toggled when clicking on the toggle variable input action.
		/// </summary>
		public string ToggleVariable
		{
			get
			{
				if (_iecTextEd != null)
				{
					return _iecTextEd.Text;
				}
				else
				{
					return _tbVar.Text;
				}
			}
			set
			{
				// A null variable is shown as an empty box, so reading ToggleVariable back after a
				// null load yields an empty string, not null.
				string stValue = (value != null ? value : string.Empty);

				if (_iecTextEd != null)
				{
					_iecTextEd.Text = stValue;
				}
				else
				{
					_tbVar.Text = stValue;
				}
			}
		}
		#endregion

		#region IInputActionControl Members
		/// <summary>
		/// Initializes the bounds of the sub-controls of this control.
		/// </summary>
		/// <param name="nodeBounds">Bounds of node to which this input action belongs.</param>
		/// <param name="viewBounds">Bounds of view in which this input action belongs.</param>
		public void InitializeBounds(Rectangle nodeBounds, Rectangle viewBounds)
		{
			// The label is removed when the control is placed inline in a node, leaving room only
			// for the text box and the assistant button.
			Controls.Remove(label1);
			this.Bounds = nodeBounds;
			// The button keeps a fixed width of 24 and the text box takes the rest; for a node 200
			// wide the box gets 176 and the button starts at x = 176.
			_btnInputAssistant.Size = new Size(24, nodeBounds.Height);
			_btnInputAssistant.Location = new Point(nodeBounds.Width - _btnInputAssistant.Size.Width, 0);
			_tbVar.Bounds = new Rectangle(0, 0, nodeBounds.Width - _btnInputAssistant.Bounds.Width, nodeBounds.Height);
		}

		/// <summary>
		/// Sets the position offset to display by this input action.<br/>
		/// Ensure in your implementation that the given value will be set regardless of whether the associated input
		/// action is displayed as part of an expanded or collapsed node.
		/// </summary>
		/// <param name="lPositionOffset">Position offset to set.</param>
		/// <param name="control">Control to set the position offset. Might be ignored.</param>
		public void SetPositionOffset(long lPositionOffset, Control control)
		{
			int nPositionOffset;
			int nLength;

			// The long packs a start and a length; both are split out and used as a selection
			// range.
			ControlPositionHelper.SplitPosition(lPositionOffset, out nPositionOffset, out nLength);

			this.Focus();

			if (_iecTextEd != null)
			{
				_iecTextEd.Select(nPositionOffset, nLength);
			}
			else
			{
				_tbVar.Focus();
				_tbVar.Select(nPositionOffset, nLength);
			}
		}

		/// <summary>
		/// Gets the position offset of the control represented in the information provided by the given control.
		/// Scaling is not applied.
		/// </summary>
		/// <param name="control">Control to query.</param>
		/// <returns>Position and length encoded as long.</returns>
		public long GetPositionOffset(Control control)
		{
			// Read from the plain text box first and overwritten when the IEC editor exists, so
			// the result always comes from whichever control is live.
			int nSelectionStart = _tbVar.SelectionStart;
			int nSelectionLength = _tbVar.SelectionLength;

			if (_iecTextEd != null)
			{
				nSelectionStart = _iecTextEd.SelectionStart;
				nSelectionLength = _iecTextEd.SelectionLength;
			}

			return ControlPositionHelper.CombinePosition(nSelectionStart, nSelectionLength);
		}
		#endregion

		private void EditorIntelliSenseItemsCallback(string stAccessPath, out Icon[] icons, out string[] texts, out string[] descriptions, out bool bIncludeKeywordsIfAppropriate)
		{
			InputAssistantUtilities.GeneralIntellisenseCallbackHelper(stAccessPath, out icons, out texts, out descriptions, out bIncludeKeywordsIfAppropriate, _nProjectHandle, _gdObject, false, null);
		}
	}

	/// <summary>
	/// Factory belonging to <see cref="ToggleVarInputAction"/>
	/// </summary>
	[TypeGuid("{FE580EE8-3FC9-4610-A8C3-5866318034E1}")]
	public class ToggleVarInputActionFactory : IInputActionFactory2, IInputActionFactoryProvidingDiffGeneric
	{
		#region IInputActionFactory Members

		/// <summary>
		/// Gets the name of the input action.
		/// </summary>
		public string Name
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToggleVarInput_Name");
			}
		}

		/// <summary>
		/// Gets the description of the input action.
		/// </summary>
		public string Description
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ToggleVarInput_Description");
			}
		}

		/// <summary>
		/// Gets the category of the input action.
		/// </summary>
		public string Category
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets the small icon of the input action.
		/// </summary>
		public Icon SmallIcon
		{
			get
			{
				return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.VisualElem.Resources.VarInputSmall.ico");
			}
		}

		/// <summary>
		/// Gets the large icon of the input action.
		/// </summary>
		public Icon LargeIcon
		{
			get
			{
				return SmallIcon;
			}
		}

		/// <summary>
		/// Returns whether the input action is available for an element and an event.
		/// </summary>
		/// <param name="elem">Element.</param>
		/// <param name="stEvent">Event name.</param>
		/// <returns>True when it is available, false otherwise.</returns>
		public bool IsAvailable(IVisualElem elem, string stEvent)
		{
			return true;
		}

		/// <summary>
		/// Creates the <see cref="System.Windows.Forms.Control"/> that will do interaction on the create action.
		/// </summary>
		/// <returns>The create <see cref="System.Windows.Forms.Control"/>.</returns>
		public Control CreateControl()
		{
			return new ToggleVarInputActionControl();
		}

		/// <summary>
		/// Creates the action.
		/// </summary>
		public IInputAction CreateInputAction()
		{
			return new ToggleVarInputAction();
		}
		#endregion

		#region IInputActionFactory2 Members
		/// <summary>
		/// Returns whether the input action is available for an element and an event and a condition.
		/// </summary>
		/// <param name="elem">Element.</param>
		/// <param name="condition">Input action condition.</param>
		/// <param name="stEvent">Event name.</param>
		/// <returns>True when it is available, false otherwise.</returns>
		public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
		{
			return true;
		}

		/// <summary>
		/// Gets Type of action instances generated by this factory.
		/// </summary>
		/// <returns>Type of generated action object</returns>
		public Type GetActionType()
		{
			return typeof(ToggleVarInputAction);
		}
		#endregion

		#region IInputActionFactoryProvidingDiffGeneric Members

		/// <summary>
		/// Provides the diff nodes for the given <paramref name="action"/> with the given <paramref name="provider"/> and the given <paramref name="ctx"/>.
		/// </summary>
		public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
		{
			if (provider == null) throw new ArgumentNullException("provider");
			InputActionsDiffSnippetProviderBase aib = provider as InputActionsDiffSnippetProviderBase;
			if (aib == null) throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
			if (action == null) throw new ArgumentNullException("action");
			ToggleVarInputAction typedAction = action as ToggleVarInputAction;
			if (typedAction == null) throw new InvalidOperationException("Instance of ToggleVarInputAction expected");

			// The only diff node is the variable text; the delegate writes a changed value back
			// through the internal setter.
			yield return new InputActionSimpleValueAssignmentNode(aib, ctx, typedAction.ToggleVariable,
				delegate(IInputAction actToModify, object value)
				{
					((ToggleVarInputAction)actToModify).ToggleVariable = (string)value;
				});
		}
		#endregion
	}


	/// <summary>
	/// Input action to toggle the value of a variable.
	/// </summary>
	[TypeGuid("{9DCC475D-E53E-4DD3-ABD9-995BF52D466F}")]
	[StorageVersion("3.3.0.0")]
	public class ToggleVarInputAction : GenericObject2, IValidatableInputAction, IIntegratedVisuInputAction, IInputAction2, IInputAction3, IInputAction4, IInputActionSupportsRefactoring, IInputActionSupportsGenericRefactoring, IInputActionHasDeclaration2, IInputActionHasDeclaration3, IInputActionHasDeclaration4, IInputActionSupportsGetContentString
	{
		[DefaultSerialization("ToggleVariable")]
		[StorageVersion("3.3.0.0"),
		DefaultDuplication(DuplicationMethod.ByReference)]
		private string _stVariableToToggle = null;

		[DefaultSerializationAttribute("Error")]
		[StorageVersionAttribute("3.3.0.0"),
		DefaultDuplicationAttribute(DuplicationMethod.ByReference)]
		private string _stError = null;
		private Guid _gdOwningObject;

		/// <summary>
		/// Name of the variable to toggle 
		/// </summary>
		public override string ToString()
		{
			return _stVariableToToggle;
		}

		/// <summary>
		/// Gets or sets name of variable that should be toggled.
		/// </summary>
		public string ToggleVariable
		{
			get
			{
				return _stVariableToToggle;
			}
			internal set
			{
				_stVariableToToggle = value;
			}
		}

		#region IInputAction2 Members

		/// <summary>
		/// Generates the IEC Code.
		/// </summary>
		/// <param name="data">Code generation data of the visual element including this input action.</param>
		/// <returns>String with generated code.</returns>
		public string GenerateSTCode(IInputCodeGenerationData data)
		{
			// An empty or blank variable produces a compile warning instead of code, so the
			// element still builds but flags the missing input.
			if ((_stVariableToToggle == null) || (_stVariableToToggle.Trim().Length == 0))
			{
				string stMessage = String.Format(Strings.NoInputVariableConfigured, Strings.ToggleVarInput_Name);
				return String.Format("{{warning '{0}' show_compile}}", stMessage);
			}

			string stPositionOfThis = String.Format("{{p {0}}}", data.BasePosition);
			string stPositionAndLinefeed;

			// An error found on Save is embedded as a compile error next to the generated code
			// rather than failing generation here.
			if (_stError != null)
			{
				stPositionAndLinefeed = String.Format("{{error '{0}' show_compile}}", _stError);
			}
			else
			{
				stPositionAndLinefeed = "";
			}
			// Newer runtimes toggle through a declared helper instance; older ones get an inline
			// NOT assignment on the variable itself.
			if (CompilerVersions.GE_V35_9 && data is IInputCodeGenerationData7 &&
				((IInputCodeGenerationData7)data).VisuElemsVersion >= new System.Version(3, 5, 9, 0))
			{
				LStringBuilder sb = new LStringBuilder();
				// The declared variables follow the order set in GetVariablesToDeclare: index 0 is
				// the toggle helper and, on newer profiles, 1 the INT offset and 2 the BOOL type.
				IVariableToDeclare[] vars = ((IInputCodeGenerationData2)((IInputCodeGenerationData6)data)).DeclaredVariables;
				IVariableToDeclare[] fbVars = ((IInputCodeGenerationData6)data).DeclaredFbVariables;
				// Relies on at least one declared variable with a name; GetVariablesToDeclare
				// always adds the helper first on this path.
				string stVarName = vars[0].VariableNames[0];
				sb.Append("{implicit on}\r\n");
				sb.Append(InputVariableAssignment(vars, fbVars, stPositionOfThis));
				sb.AppendFormat("{0}._pClientData := pClientData;\r\n", stVarName);
				sb.AppendFormat("{0}.protToggle();\r\n{1}\r\n", stVarName, stPositionAndLinefeed);
				sb.Append("{implicit off}\r\n");
				return sb.ToString();
			}
			else
			{
				// Old path: the position marker is placed before each use of the variable so
				// compile messages map back to this action; for variable xFlag the line reads "{p
				// n}xFlag := NOT {p n}xFlag;".
				return String.Format("{{implicit on}}\r\n{0}{1} := NOT {0}{1};\r\n{2}\r\n{{implicit off}}\r\n",
					stPositionOfThis, ToggleVariable, stPositionAndLinefeed);
			}
		}

		private string InputVariableAssignment(IVariableToDeclare[] vars, IVariableToDeclare[] fbVars, string stPosition)
		{
			LStringBuilder sb = new LStringBuilder();
			string stElem = vars[0].VariableNames[0];
			// Newer profiles also compute a bit offset so a single bit of a larger variable can be
			// addressed; this needs the two extra variables at indices 1 and 2.
			if (VisualizationProfileVersions.GE_V35_11)
			{
				string stOffsetVar = vars[1].VariableNames[0];
				string stTypeVar = vars[2].VariableNames[0];
				if (PropertySupportActive())
				{
					sb.AppendFormat("__PROPERTYINFO({2}{0}, {1});\r\n", ToggleVariable, fbVars[0].VariableNames[0], stPosition);
					sb.AppendFormat("IF {0}.pVarAdr <> VisuElems.VisuElemBase.NULL THEN\r\n", fbVars[0].VariableNames[0]);
					sb.AppendFormat("{0} := __BITOFFSET({1}, {2}, {3}.diBitOffset);\r\n", stTypeVar, ToggleVariable, stOffsetVar, stElem);
					sb.AppendFormat("{0}.pVarAdr := {0}.pVarAdr + INT_TO_UINT({1});\r\n", fbVars[0].VariableNames[0], stOffsetVar);
					sb.Append("END_IF\r\n");
					sb.AppendFormat("{0}.pVariable := ADR({1});\r\n", stElem, fbVars[0].VariableNames[0]);
				}
				else
				{
					sb.AppendFormat("{0} := __BITOFFSET({1}, {2}, {3}.diBitOffset);\r\n", stTypeVar, ToggleVariable, stOffsetVar, stElem);
					sb.AppendFormat("{0}.pVariable := ADR({2}{1}) + INT_TO_UINT({3});\r\n", stElem, ToggleVariable, stPosition, stOffsetVar);
				}
			}
			else
			{
				if (PropertySupportActive())
				{
					sb.AppendFormat("__PROPERTYINFO({2}{0}, {1});\r\n", ToggleVariable, fbVars[0].VariableNames[0], stPosition);
					sb.AppendFormat("{0}.pVariable := ADR({1});\r\n", stElem, fbVars[0].VariableNames[0]);
				}
				else
				{
					sb.AppendFormat("{0}.pVariable := ADR({2}{1});\r\n", stElem, ToggleVariable, stPosition);
				}
			}
			return sb.ToString();
		}

		private static bool PropertySupportActive()
		{
			IVisualizationProfile3 profile3 = APEnvironment.VisualProfileMgr.ActiveProfile as IVisualizationProfile3;
			// All three must hold: a profile exposing version info, language model 2.0 or later,
			// and the general option enabled.
			return profile3 != null && profile3.ProfileInfo2.LanguageModelVersionInfo.GE(2, 0) && OptionHelper.GeneralPropertySupport;
		}

		#endregion

		#region IInputAction Members

		/// <summary>
		/// Validates the data.
		/// </summary>
		/// <param name="control"><see cref="System.Windows.Forms.Control"/> of the property dialog created with <see cref="IInputActionFactory.CreateControl"/>.</param>
		/// <param name="stMessage">Class of origin should add message that describes if and why an error occurred.</param>
		/// <param name="failedControl">If validation failed initially control that failed or <c>null</c>.</param>
		/// <returns>True if validation succeeds, false if errors occured.</returns>
		public bool Validate(System.Windows.Forms.Control control, ref string stMessage, ref System.Windows.Forms.Control failedControl)
		{
			return true;
		}

		/// <summary>
		/// Saves the <see cref="System.Windows.Forms.Control"/> with information of the input action.
		/// </summary>
		/// <param name="control">Control to fill with the underlying settings.</param>
		public void Save(System.Windows.Forms.Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (!(control is ToggleVarInputActionControl))
			{
				throw new ArgumentException("control");
			}
			ToggleVarInputActionControl toggleControl = (ToggleVarInputActionControl)control;

			_stVariableToToggle = toggleControl.ToggleVariable;

			// The error text is recomputed on every save against the owning object's input
			// variables and later emitted by GenerateSTCode.
			_stError = InputUtilities.GetOptionalInputVariableErrorMsg(_stVariableToToggle, GetInputInterfaceVars());
		}

		/// <summary>
		/// Loads the <see cref="System.Windows.Forms.Control"/> with the underlying settings.
		/// </summary>
		/// <param name="control">Control to get the underlying settings.</param>
		/// <param name="elem">Element to which the action is assigned to.</param>
		public void Load(System.Windows.Forms.Control control, IVisualElem elem)
		{
			if (elem == null)
			{
				throw new ArgumentNullException("Argument must not be null for a call to Load(Control, IVisualElem)", "elem");
			}
			Load(control, APEnvironment.Engine.Projects.PrimaryProject.Handle, elem.OwningObjectGuid, elem);
		}

		/// <summary>
		/// Gets the searchable text blocks.
		/// </summary>
		/// <returns>Array of searchable text blocks</returns>
		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			SearchableTextBlock[] sbBlocks = new SearchableTextBlock[1];

			sbBlocks[0].Text = _stVariableToToggle;

			// A single block covering the whole variable; Replace and GetContentString use only
			// the offset part of positions built from it.
			sbBlocks[0].PositionIds = new long[] { -1L, 0L };
			sbBlocks[0].PositionOffsets = new int[2] { 0, 0 };
			return sbBlocks;
		}

		/// <summary>
		/// Replaces plain text.
		/// </summary>
		/// <param name="nPosition">Position of text to replace.</param>
		/// <param name="nLength">Length of text to replace.</param>
		/// <param name="stReplacement">Replacement text.</param>
		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long nId;
			short nOffset;

			PositionHelper.SplitPosition(nPosition, out nId, out nOffset);

			string stReplaced = _stVariableToToggle;

			// The offset comes from a short, so only the first 32767 characters are reachable; an
			// offset or length beyond the text throws.
			stReplaced = stReplaced.Remove(nOffset, nLength);
			stReplaced = stReplaced.Insert(nOffset, stReplacement);

			_stVariableToToggle = stReplaced;
		}
		#endregion

		#region Utilities
		private IVisualInterfaceVariable[] GetInputInterfaceVars()
		{
			// Any failure to read the owning object is logged and treated as having no input
			// variables, so Save never fails on it.
			try
			{
				// _gdOwningObject is only set by Load, so a Save before Load looks up the object
				// by an empty guid.
				IVisualObject obj = APEnvironment.ObjectMgr.GetObjectToRead(
					APEnvironment.Engine.Projects.PrimaryProject.Handle, _gdOwningObject).Object as IVisualObject;
				if (obj == null)
				{
					return new IVisualInterfaceVariable[0];
				}

				IVisualInterfaceService2 service2 = APEnvironment.CreateVisualInterfaceService();
				service2.Initialize(obj);
				return service2.GetVariables(GetVariablesRequest.OnlyVarInputs);
			}
			catch (Exception e)
			{
				System.Diagnostics.Debug.WriteLine(e.ToString());
				return new IVisualInterfaceVariable[0];
			}
		}
		#endregion

		#region IIntegratedVisuInputAction Members

		/// <summary>
		/// Initializes the action.
		/// </summary>
		/// <param name="visualElem">Element that uses the event.</param>
		/// <param name="variablePreprocessor">Variable preprocessor of visualization.</param>
		/// <param name="guidApplication">Owning application of visualization that uses the event.</param>
		public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
		}

		/// <summary>
		/// Gets whether the event is available. If not available then <seealso cref="Message"/> gets a useful message.
		/// </summary>
		public IIntegratedVisuInputActionAvailability Available
		{
			get
			{
				return IIntegratedVisuInputActionAvailability.Available;
			}
		}

		/// <summary>
		/// Gets a message if event is not available.
		/// </summary>
		public string Message
		{
			get
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// Gets variables that are used by the event.
		/// </summary>
		/// <param name="visualElem">Visual element that uses the event.</param>
		/// <param name="variablePreprocessor">Variable preprocessor.</param>
		/// <param name="guidApplication">Application that should be used.</param>
		/// <returns>Variables that are used by the event.</returns>
		public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
			// The variable is declared as a writable BOOL; Execute depends on that type when it
			// casts the read value.
			return new IInputVariable[] { new InputVariable(_stVariableToToggle, InputVariableType.BoolType, variablePreprocessor, null, InputVariableFlags.LeftValue) };
		}

		/// <summary>
		/// Check at runtime, once before first visualization-context based execution of <see cref="Execute"/> (not only once per visu element execution!), if variables are valid.
		/// </summary>
		/// <param name="variables">Variables whose <see cref="IInputVariable.OnlineVarRef"/> shall be checked for errors to display in the visualization context </param>
		/// <param name="variablePreprocessor">Variable preprocessor of visualization.</param>
		/// <returns>True if there is an error for one of the variables, false otherwise.</returns>
		public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
		{
			// toggling variables should always be allowed
			return false;
		}

		/// <summary>
		/// Executes the input action.
		/// </summary>
		/// <param name="arguments">Arguments used for execution.</param>
		/// <param name="variables">Variables used for event.</param>
		/// <param name="variablePreprocessor">Variable preprocessor of visualization.</param>
		/// <param name="onlineManager">Online manager instance for executing the event.</param>
		public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
		{
			IOnlineVarRef varRef = variables[0].OnlineVarRef;
			// Reads the current value and writes its negation; there is no lock, so another write
			// in between would be overwritten.
			varRef.PreparedValue = !(bool)varRef.Value;
			onlineManager.WriteVariable(varRef);
		}
		#endregion

		#region IInputAction2 Members

		/// <summary>
		/// Load the action into the control
		/// </summary>
		/// <param name="control">Control to load action into</param>
		/// <param name="nProjectHandle">Project handle</param>
		/// <param name="gdOwningObject">Object guid</param>
		/// <param name="elem">Element associated with action</param>
		public void Load(System.Windows.Forms.Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (!(control is ToggleVarInputActionControl))
			{
				throw new ArgumentException("control");
			}
			// Stored so a later Save can look up the owning object's input variables.
			_gdOwningObject = gdOwningObject;
			ToggleVarInputActionControl toggleControl = (ToggleVarInputActionControl)control;

			// optional: make controls intellisense-aware, the name in _gdOwningObject guid might be unknown here

			toggleControl.InitializeIntellisense(nProjectHandle, _gdOwningObject);

			toggleControl.ToggleVariable = _stVariableToToggle;
		}
		#endregion

		#region IInputAction3 Members

		/// <summary>
		/// Indicates if the operation requires an element instance.<br/>
		/// Indirectly implies element instance compatible property grid.
		/// </summary>
		public bool RequiresElementInstance
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the localized name of an action
		/// </summary>
		public string LocalizedName
		{
			get
			{
				return Strings.ToggleVarInput_Name;
			}
		}
		#endregion

		#region IInputAction4 Members

		/// <summary>
		/// Appends the xml code needed for this input element during visual generation.
		/// </summary>
		/// <param name="visualElem">Visual element.</param>
		/// <param name="xmlGenerator"><see cref="IWebVisualizationXmlGenerator"/> object that wants to generate a configuration file from loaded <see cref="IVisualElem"/> objects.</param>
		/// <param name="xmlwriter"><see cref="XmlTextWriter"/> object used to generate the xml code.</param>
		/// <returns>Collection of variables that were generated to be adapted with instance paths.</returns>
		public System.Collections.Generic.ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
		{
			string stVariable = _stVariableToToggle;

			IWebVisualizationXmlGenerator2 webXmlGen2 = xmlGenerator as IWebVisualizationXmlGenerator2;
			if (webXmlGen2 != null)
			{
				stVariable = webXmlGen2.AddNormalizedComplexVariable(stVariable);
			}
			xmlwriter.WriteElementString("Variable", stVariable);
			return new string[] { stVariable };
		}
		#endregion

		#region IInputAction2 Members

		/// <summary>
		/// Gets all ST snippets that are associated with the input action.
		/// </summary>
		/// <remarks>Never <c>null</c>, but possibly empty.</remarks>
		public System.Collections.Generic.IEnumerable<IInputCodeSnippet> STSnippets
		{
			get
			{
				if (!String.IsNullOrEmpty(_stVariableToToggle))
				{
					return new IInputCodeSnippet[] {new InputCodeSnippet(_stVariableToToggle, 0, false)};
				}
				else
				{
					return new IInputCodeSnippet[0];
				}
			}
		}

		/// <summary>
		/// Sets a new value for an existing snippet of syntactically correct ST code.
		/// </summary>
		/// <param name="stSnippet">New snippet value.</param>
		/// <param name="btTag">Tag of snippet from <see cref="IInputCodeSnippet.Tag"/>.</param>
		/// <returns>True when operation succeeded, otherwise false.</returns>
		public bool SetSnippetValue(string stSnippet, byte btTag)
		{
			if (stSnippet == null)
			{
				throw new ArgumentNullException("stSnippet");
			}

			// Only tag 0 exists, matching the single snippet produced by STSnippets.
			if (btTag == 0)
			{
				_stVariableToToggle = stSnippet;
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

		#region IInputActionSupportsRefactoring Members

		/// <summary>
		/// Renames a key.
		/// </summary>
		/// <param name="renameOperation">Rename operation.</param>
		/// <param name="node">Node of key.</param>
		/// <returns>True if action should be saved after the call, false otherwise.</returns>
		public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
		{
			bool bRenamed;

			_stVariableToToggle = Utilities.Replace(_stVariableToToggle, renameOperation, node, out bRenamed);
			return bRenamed;
		}

		/// <summary>
		/// Refactors the input action / removes non existant references
		/// </summary>
		/// <param name="refactoringHelper3">Refactoring helper.</param>
		/// <param name="refactoringEvent">Refactoring event.</param>
		/// <param name="crossReferences">Crossreferences.</param>
		/// <param name="objectGuid">Object guid.</param>
		/// <param name="node">Cross reference.</param>
		/// <returns>True if successful, false otherwise.</returns>
		public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
		{
			// Only a remove-variable operation clears the field; every other refactoring leaves it
			// and reports no change.
			if (crossReferences[node] is IRefactoringRemoveVariableOperation)
			{
				_stVariableToToggle = String.Empty;
				return true;
			}
			return false;
		}
		#endregion

		#region IInputActionHasDeclaration2 Members
		/// <summary>
		/// Gets an array of all variables that need to be declared in the code for input actions of elements that require <see cref="IVisualElemComplexInput"/>s.
		/// </summary>
		/// <param name="elem">Element the input action is used in. Might be a dummy element. Is <c>null</c> in some cases (!).</param>
		/// <returns>Variable declarations, of type <see cref="IVariableToDeclare"/>. Inline arrays are declared via <see cref="IVariableToDeclare.ArrayDeclaration"/>.</returns>
		public IVariableToDeclare[] GetVariablesToDeclare(IVisualElem elem)
		{
			return GetVariablesToDeclare(-1, Guid.Empty, elem);
		}
		#endregion

		#region IInputActionHasDeclaration3 Members
		/// <summary>
		/// Gets an array of all variables that need to be declared in the code for input actions of elements that require <see cref="IVisualElemComplexInput"/>s.
		/// </summary>
		/// <param name="nProjectHandle">Handle indicating the used project.</param>
		/// <param name="gdOwningObject">Guid of owning object. Usually the guid of the visu containing the sourrounding element.</param>
		/// <param name="optionalElem">Element the input action is used in. Might be a dummy element. Is <c>null</c> in some cases. Since the element is available for the input action it might be possible to improve performance by considering the complex input instance in addition to the counts and types of the declared variables.</param>
		/// <returns>Variable declarations, of type <see cref="IVariableToDeclare"/>. Inline arrays are declared via <see cref="IVariableToDeclare.ArrayDeclaration"/>.</returns>
		public IVariableToDeclare[] GetVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
			if (CompilerVersions.GE_V35_9)
			{
				List<IVariableToDeclare> declList = new List<IVariableToDeclare>();
				// The order of this list fixes the indices GenerateSTCode and
				// InputVariableAssignment use for vars.
				declList.Add(new InputVariableToDeclare("VisuElems.Visu_ToggleInput"));
				if (VisualizationProfileVersions.GE_V35_11)
				{
					declList.Add(new VariableToDeclare("INT"));
					declList.Add(new VariableToDeclare("BOOL"));
				}
				return declList.ToArray();
			}
			else
			{
				// Null means nothing to declare; callers on older compilers take the inline NOT
				// path instead.
				return null;
			}
		}
		#endregion

		#region IInputActionHasDeclaration4 Members

		/// <summary>
		/// Gets an array of all variables that need to be declared in the code for input actions of elements that require <see cref="IVisualElemComplexInput"/>s.<br/>
		/// </summary>
		/// <param name="nProjectHandle">Handle indicating the used project.</param>
		/// <param name="gdOwningObject">Guid of owning object. Usually the guid of the visu containing the sourrounding element.</param>
		/// <param name="optionalElem">Element the input action is used in. Might be a dummy element. Is <c>null</c> in some cases. Since the element is available for the input action it might be possible to improve performance by considering the complex input instance in addition to the counts and types of the declared variables.</param>
		/// <returns>Variable declarations, of type <see cref="IVariableToDeclare"/>. Inline arrays are declared via <see cref="IVariableToDeclare.ArrayDeclaration"/>.</returns>
		public IVariableToDeclare[] GetFbVariablesToDeclare(int nProjectHandle, Guid gdOwningObject, IVisualElem optionalElem)
		{
			if (CompilerVersions.GE_V35_9)
			{
				List<IVariableToDeclare> declList = new List<IVariableToDeclare>();
				if (PropertySupportActive())
				{
					// Only present with property support; InputVariableAssignment reads fbVars[0]
					// only in that case.
					declList.Add(new InputVariableToDeclare("__LAZY"));
				}
				return declList.ToArray();
			}
			else
			{
				return null;
			}
		}
		#endregion

		#region IInputActionSupportsGetContentString Members
		/// <summary>
		/// Gets the searched content part from an element of further properties with complex type.
		/// </summary>
		/// <param name="nPosition">Content position. Modified may be the value caused by additional data in the prior text that need to be considered.</param>
		/// <param name="nLength">Content length. Modified may be the value caused by additional data in the prior text that need to be considered.</param>
		/// <param name="bWord">Determines if considered element is a word.</param>
		/// <returns>Plain text of searched content</returns>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long nId;
			short nOffset;

			PositionHelper.SplitPosition(nPosition, out nId, out nOffset);

			string stContent = _stVariableToToggle;

			// A length of zero returns the whole variable instead of an empty substring.
			if (nLength != 0)
			{
				stContent = stContent.Substring(nOffset, nLength);
			}

			return stContent;
		}
		#endregion
		#region private classes

		private class VariableToDeclare : IVariableToDeclare
		{
			public VariableToDeclare(string type)
			{
				Type = type;
				Count = 1;
			}

			public int Count { get; set; }

			public string Type { get; set; }

			public IArrayDeclaration ArrayDeclaration { get; set; }

			public bool Implicit { get; set; }

			public string[] InitialValues
			{
				get { return null; }
			}

			public string[] VariableNames { get; set; }
		}
		#endregion
	}
}
