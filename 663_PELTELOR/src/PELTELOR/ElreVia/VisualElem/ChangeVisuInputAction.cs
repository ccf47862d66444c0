/*
 * Defines an input action that changes the main visualization: to a fixed visualization name
 * (Assignment), to the name produced by an expression (AssignExpression), or to the next or
 * previous one. A factory collects the type, name and expression through setters and builds the
 * action. The editor control is filled by Load and read back by Save. GenerateSTCode emits ST text
 * that calls the visu manager, while Execute performs the same change for the integrated
 * visualization using the variables returned by GetVariables. Throughout, _type decides whether
 * _stAssign, _stAssignExpr or neither is the active text for search, refactoring, XML export and
 * diff.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using System.Drawing;
using System.Diagnostics;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DataSourcesObject;
using PELTELOR.ElreVia.ConvertedIECCode;
using PELTELOR.ElreVia.ProjectCompare;
using PELTELOR.ElreVia.Refactoring;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated;
using PELTELOR.ElreVia.LanguageModelUtilities;
using CompilerVersions = PELTELOR.ElreVia.VisualObject.CodeGeneration.CompilerVersions;

namespace PELTELOR.ElreVia.VisualElem
{
	#pragma warning disable 612,618
	/// <summary>
	/// Holds one visualization-change action. Only the string that matches _type is generated,
	/// searched or refactored; the other string is still serialized and duplicated.
	/// </summary>
	[TypeGuid("{B4C3A27B-74E5-4A67-BFA9-12F8C8CDA31F}")]
	[StorageVersion("3.3.0.0")]
	public class ChangeVisuInputAction : GenericObject2, IInputAction, IInputActionReferencesVisualizations, IFindReplace, IIntegratedVisuInputAction, IInputAction2, IInputAction3, IInputAction4, IInputActionSupportsRefactoring, IInputActionUsesCodeLiteral, IInputActionSupportsGenericRefactoring, IInputActionSupportsGetContentString
	{

		#region private fields

		/// <summary>
		/// Target visualization name used in Assignment mode. It is stored under the key
		/// "Assign33", separately from the older "Assign" key held in _stAssignOld.
		/// </summary>
		[DefaultSerialization("Assign33")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stAssign;

		/// <summary>
		/// Selects the behaviour of every member below: Assignment, AssignExpression, Next or
		/// Previous.
		/// </summary>
		[DefaultSerialization("Type")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private ChangeVisuType _type;

		/// <summary>
		/// ST expression whose string value names the target visualization in AssignExpression
		/// mode.
		/// </summary>
		[DefaultSerialization("AssignExpr")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stAssignExpr = String.Empty;

		/// <summary>
		/// Name as stored under the older "Assign" key, which may be dotted. Save sets it to null,
		/// which makes CompilerVersionDependentAssign fall back to _stAssign.
		/// </summary>
		[DefaultSerialization("Assign")]
		[StorageVersion("3.3.0.0")]
		[DefaultDuplication(DuplicationMethod.Deep)]
		private string _stAssignOld = String.Empty;

		#endregion

		#region serialization overrides

		public ChangeVisuInputAction()
		{
		}


		/// <summary>
		/// The cast from ChangeType keeps the underlying numeric value, so enum members correspond
		/// by value, not by name.
		/// </summary>
		public ChangeVisuInputAction(ChangeType type, string stAssign, string stAssignExpression)
		{
			_stAssignExpr = String.Empty;
			_stAssignOld = String.Empty;
			_stAssign = stAssign;
			_stAssignExpr = stAssignExpression;
			_type = (ChangeVisuType)type;
		}

		//Do all your calculation for your specific Serialization() code
		public override void AfterDeserialize()
		{
			base.AfterDeserialize();
			// Runs only when the new key was absent but the old one was loaded, and fills
			// _stAssign from it. For example, "A.B.Main" has three parts and becomes "Main", while
			// "App.Main" has two parts and is kept whole.
			if ((_stAssign == null) && (_stAssignOld != null))
			{
				string[] ststmp = _stAssignOld.Split('.');
				if (ststmp.Length == 3)
				{
					_stAssign = ststmp[2];
				}
				else
				{
					_stAssign = _stAssignOld;
				}
			}
		}

		///<summary>
		///Returns a string that represents the current object.
		///</summary>
		///<returns>
		///A string that represents the current object.
		///</returns>
		public override string ToString()
		{
			// Shows the active string for the two assignment modes and the enum name for Next or
			// Previous.
			if (_type == ChangeVisuType.AssignExpression)
			{
				return _stAssignExpr;
			}
			if (_type == ChangeVisuType.Assignment)
			{
				return _stAssign;
			}
			return _type.ToString();
		}

		internal ChangeVisuType Type
		{
			get { return _type; }
			set { _type = value; }
		}
		internal string AssignExpr
		{
			get { return _stAssignExpr; }
			set
			{
				// Null is rejected here, but an empty string is accepted and stored.
				if (value == null)
				{
					throw new ArgumentNullException("AssignExpr");
				}

				_stAssignExpr = value;
			}
		}
		internal string Assign
		{
			get { return _stAssign; }
			set
			{
				if (value == null)
				{
					throw new ArgumentNullException("Assign");
				}
				_stAssign = value;
			}
		}
		#endregion

		#region IInputAction member

		public void Load(Control control, IVisualElem elem)
		{
			if (elem == null)
			{
				throw new ArgumentNullException("Argument must not be null for a call to Load(Control, IVisualElem)", "elem");
			}

			// Uses the primary project handle and the element's owning object, so elem must be
			// non-null, while control is checked by the overload.
			Load(
				control,
				APEnvironment.Engine.Projects.PrimaryProject.Handle,
				elem.OwningObjectGuid,
				elem);
		}

		public void Save(Control control)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			// Only the control created by ChangeVisuInputActionControl can be read, which is the
			// type CreateControl in the factory returns.
			if (!(control is ChangeVisuInputActionControl))
			{
				throw new ArgumentException("control");
			}
			ChangeVisuInputActionControl ctrl = (ChangeVisuInputActionControl)control;
			_stAssign = ctrl.AssignValue;
			// Clearing the old value makes all later name lookups use _stAssign on every compiler
			// version.
			_stAssignOld = null;
			_stAssignExpr = ctrl.AssignExpressionValue;
			_type = ctrl.TypeOf;
		}

		public string GenerateSTCode(IInputCodeGenerationData data)
		{
			// Default name of the client data variable, replaced when the generation data supplies
			// its special variables.
			string stClientData = "pClientData";
			if (data is IInputCodeGenerationData2)
			{
				stClientData = ((IInputCodeGenerationData2)data).SpecialVariables.ClientDataVariable;
			}

			ILibraryIdentifiers lid = LibraryIdentifiersFactory.CreateLibraryIdentifiers();
			System.Diagnostics.Debug.Assert(lid != null);

			System.Text.StringBuilder sb = new System.Text.StringBuilder(200);
			sb.Append("{implicit on}\r\n");

			switch (_type)
			{
				case ChangeVisuType.AssignExpression:
					{
						string posAsString = String.Format("{{p {0}}}", data.BasePosition);
						sb.AppendFormat("{0}.SetMainVisu({1}, {2}{3});\r\n", lid.VisuManagerItf, stClientData, posAsString, _stAssignExpr);
						break;
					}
				case ChangeVisuType.Assignment:
					{
						// The emitted code first checks at compile time whether the visualization
						// exists. With compiler 3.4 or later, an ELSIF branch also warns when the
						// instance variable is missing on the PLC. With 3.5.17 or later, a name
						// that has a "__loginvis" POU raises a compile error.
						string status = CompilerVersionDependentAssign;
						string sVisuStErrorMsg = string.Format(Strings.VisuNotExistingPattern, status);
						string isInstantiatedOnPlc = String.Empty;

						if (CompilerVersions.GE_34)
						{
							isInstantiatedOnPlc = String.Format("\r\n{{ELSIF NOT defined (variable:{0})}}\r\n{{warning '{1}' show_compile}}\r\n",
								VisuInstanceNameBuilder.BuildInstanceName(data, status), string.Format(Strings.VisuNotInstantiatedOnPlcPattern, status));

						}

						// For example, status "Main" emits a warning unless pou "Main" plus
						// VISU_FB_EXTENSION is defined. On compilers older than 3.3, a dotted name
						// is first shortened by GetNameWithoutAppSpec.
						sb.AppendFormat("{{IF NOT defined(pou:{0})}}\r\n{{warning '{1}' show_compile}}{2}\r\n{{END_IF}}\r\n",
							GetNameWithoutAppSpec(status) + Constants.VISU_FB_EXTENSION, sVisuStErrorMsg, isInstantiatedOnPlc);
						if (CompilerVersions.GE_V35_17)
						{
							string loginError = String.Format(Strings.VisuIsLogin, _stAssign);
							sb.AppendFormat("{{IF defined(pou:{0})}}\r\n{{p {1}}}{{error '{2}' show_compile}}\r\n{{END_IF}}\r\n", _stAssign + "__loginvis", data.BasePosition, loginError);
						}
						sb.AppendFormat("{0}.SetMainVisu({1}, '{2}');\r\n", lid.VisuManagerItf, stClientData, _stAssign);
						break;
					}
				case ChangeVisuType.Next:
					{
						sb.AppendFormat("{0}.NextMainVisu({1});\r\n", lid.VisuManagerItf, stClientData);
						break;
					}
				case ChangeVisuType.Previous:
					{
						// Previous maps to LastMainVisu, both here and in Execute.
						sb.AppendFormat("{0}.LastMainVisu({1});\r\n", lid.VisuManagerItf, stClientData);
						break;
					}
			}
			sb.Append("{implicit off}\r\n");
			return sb.ToString();
		}
		#endregion

		#region IFindReplace member

		public SearchableTextBlock[] GetSearchableTextBlocks()
		{
			// Returns one block holding the active string, with position ids {-1, 0} and offsets
			// {0, 0}. Next and Previous return an empty array.
			SearchableTextBlock[] tmp = new SearchableTextBlock[1];
			if (_type == ChangeVisuType.AssignExpression)
			{
				tmp[0] = new SearchableTextBlock();
				tmp[0].Text = _stAssignExpr;
				tmp[0].PositionIds = new long[] { -1L, 0L };
				tmp[0].PositionOffsets = new Int32[] { 0, 0 };
			}
			else if (_type == ChangeVisuType.Assignment)
			{
				tmp[0] = new SearchableTextBlock();
				tmp[0].Text = _stAssign;
				tmp[0].PositionIds = new long[] { -1L, 0L };
				tmp[0].PositionOffsets = new Int32[] { 0, 0 };
			}
			else
			{
				tmp = new SearchableTextBlock[0];
			}
			return tmp;
		}

		public void Replace(long nPosition, int nLength, string stReplacement)
		{
			long lId;										// Object section (identifier)
			short nOffset; 								// Object offset

			// Only the offset part of the position is used. It indexes into whichever string is
			// active for the current type.
			PositionHelper.SplitPosition(nPosition, out lId, out nOffset);

			if (_type == ChangeVisuType.AssignExpression)
			{
				// For example, text "a.b" with offset 2, length 1 and replacement "cd" becomes
				// "a.cd". An offset or length outside the text makes StringBuilder throw.
				System.Text.StringBuilder sb = new System.Text.StringBuilder(_stAssignExpr);
				sb.Remove(nOffset, nLength);
				sb.Insert(nOffset, stReplacement);
				_stAssignExpr = sb.ToString();
			}
			else if (_type == ChangeVisuType.Assignment)
			{
				System.Text.StringBuilder sb = new System.Text.StringBuilder(_stAssign);
				sb.Remove(nOffset, nLength);
				sb.Insert(nOffset, stReplacement);
				_stAssign = sb.ToString();
			}
		}
		#endregion

		#region IInputActionReferencesVisualizations Member

		///<summary>
		/// Contains the referenced visualization names
		///</summary>
		public string[] ReferencedVisuNames
		{
			get
			{
				// Lists at most one name, using the same version-dependent choice as code
				// generation. It is empty when there is no name or the name is empty.
				string vis = CompilerVersionDependentAssign;
				if (vis != null && vis.Length > 0)
				{
					return new string[] { vis };
				}
				return new string[] { };
			}
		}

		#endregion

		#region private helper methods
		/// <summary>
		/// On compilers 3.3 or later, the name is returned unchanged. On older ones, a two-part
		/// name is kept and any other name is cut to its last segment, so "A.B.C" becomes "C" and
		/// "Main" stays "Main".
		/// </summary>
		private string GetNameWithoutAppSpec(string st)
		{
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)3, (ushort)0, (ushort)0))
			{
				return st;
			}
			string[] stsplit = st.Split('.');
			if (stsplit.Length == 0)
			{
				return string.Empty;
			}
			if (stsplit.Length == 2)
			{
				return st;
			}
			return stsplit[stsplit.Length - 1];
		}
		private string CompilerVersionDependentAssign
		{
			get
			{
				// On compilers 3.3 or later, or once _stAssignOld has been cleared by Save, the
				// new field wins. Otherwise the old dotted form is used.
				if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq((ushort)3, (ushort)3, (ushort)0, (ushort)0) || _stAssignOld == null)
				{
					return _stAssign;
				}
				return _stAssignOld;
			}
		}

		#endregion
		#region IIntegratedVisuInputAction Member
		public void Initialize(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
		}

		public IIntegratedVisuInputActionAvailability Available
		{
			get { return IIntegratedVisuInputActionAvailability.Available; }
		}

		public string Message
		{
			get
			{
				return string.Empty;
			}
		}

		public IInputVariable[] GetVariables(IVisualElem visualElem, IVariablePreprocessor variablePreprocessor, Guid guidApplication)
		{
			// Assignment produces a quoted literal such as "'Main'", while AssignExpression
			// produces the raw expression. The result is null for Next, for Previous, or when the
			// text is empty.
			IInputVariable[] vars = null;
			string stVarText = null;
			switch (_type)
			{
				case ChangeVisuType.Assignment:
					stVarText = String.Format("'{0}'", _stAssign);
					break;
				case ChangeVisuType.AssignExpression:
					stVarText = _stAssignExpr;
					break;
			}
			if (!String.IsNullOrEmpty(stVarText))
			{
				vars = new IInputVariable[] { new InputVariable(stVarText, InputVariableType.StdLengthStringType, variablePreprocessor) };
			}
			return vars;
		}

		public bool FinalCheckHasErrors(IInputVariable[] variables, IVariablePreprocessor variablePreprocessor)
		{
			return false;
		}
		public void Execute(IIntegratedVisuInputActionExecuteArguments arguments, IInputVariable[] variables, IVariablePreprocessor variablePreprocessor, IIntegratedVisuOnlineManager onlineManager)
		{
			// variables[0] relies on GetVariables having returned one variable for the two
			// assignment modes. Next and Previous do not read the variables.
			IVisuManagerBase vi = arguments.GeneratedVisualizationInstance.VisuManager;
			IGlobalContext gi = arguments.GeneratedVisualizationInstance.GlobalContext;
			switch (_type)
			{
				case ChangeVisuType.Assignment:
					vi.SetMainVisu(arguments.ClientData, variables[0].OnlineVarRef.Value.ToString(), gi);
					break;
				case ChangeVisuType.AssignExpression:
					vi.SetMainVisu(arguments.ClientData, variables[0].OnlineVarRef.Value.ToString(), gi);
					break;
				case ChangeVisuType.Next:
					vi.NextMainVisu(arguments.ClientData, gi);
					break;
				case ChangeVisuType.Previous:
					vi.LastMainVisu(arguments.ClientData, gi);
					break;
			}
		}


		#endregion

		#region IInputAction2 Member

		public void Load(Control control, int nProjectHandle, Guid gdOwningObject, IVisualElem elem)
		{
			if (control == null)
			{
				throw new ArgumentNullException("control");
			}
			if (!(control is ChangeVisuInputActionControl))
			{
				throw new ArgumentException("control");
			}
			ChangeVisuInputActionControl ctrl = (ChangeVisuInputActionControl)control;

			// The owning object must be set before the values are written, so intellisense
			// resolves names in that object's scope.
			ctrl.ObjectGuid = gdOwningObject;

			ctrl.InitializeIntellisense(APEnvironment.Engine.Projects.PrimaryProject.Handle, gdOwningObject);

			ctrl.TypeOf = _type;
			ctrl.AssignExpressionValue = _stAssignExpr;
			ctrl.AssignValue = _stAssign;
		}
		#endregion

		#region IInputAction4 Members

		/// <exclude/>
		public string LocalizedName
		{
			get { return Strings.ChangeVisu_Name; }
		}

		/// <exclude/>
		public bool RequiresElementInstance
		{
			get { return false; }
		}

		/// <exclude/>
		public ICollection<string> AppendConfigurationXmlSnippet(IVisualElem visualElem, IWebVisualizationXmlGenerator xmlGenerator, XmlTextWriter xmlwriter)
		{
			// Writes an Assign element with the RPN snippets of the argument, but only when that
			// argument is non-empty. The Type element is always written, and the method always
			// returns null.
			string rightArgumentString = null;
			switch (_type)
			{
				case ChangeVisuType.Assignment:
					rightArgumentString = String.Format("'{0}'", _stAssign);
					break;
				case ChangeVisuType.AssignExpression:
					rightArgumentString = _stAssignExpr;
					// An expression is normalized through the extended generator when one is
					// available. Otherwise the raw text goes to GetRPN.
					IWebVisualizationXmlGenerator2 xmlGenerator2 = xmlGenerator as IWebVisualizationXmlGenerator2;
					if (xmlGenerator2 != null)
					{
						rightArgumentString = xmlGenerator2.AddNormalizedComplexVariable(rightArgumentString);
					}
					break;
			}
			if (!String.IsNullOrEmpty(rightArgumentString))
			{
				xmlwriter.WriteStartElement("Assign");
				foreach (IXmlSnippet snippet in xmlGenerator.GetRPN(rightArgumentString))
				{
					snippet.AppendXmlSnippet(xmlwriter);
				}
				xmlwriter.WriteEndElement();
			}

			xmlwriter.WriteElementString("Type", _type.ToString());

			return null;
		}

		/// <exclude/>
		public IEnumerable<IInputCodeSnippet> STSnippets
		{
			get
			{
				// Exposes the expression with tag 0 only in AssignExpression mode. SetSnippetValue
				// accepts a value back only under that same tag and mode.
				if (_type == ChangeVisuType.AssignExpression)
				{
					return new IInputCodeSnippet[] { new InputCodeSnippet(_stAssignExpr, 0, false) };
				}
				return new IInputCodeSnippet[] { };
			}
		}

		/// <exclude/>
		public bool SetSnippetValue(string stSnippet, byte btTag)
		{
			if (stSnippet == null)
			{
				throw new ArgumentNullException("stSnippet");
			}
			if (btTag.Equals(0) && _type == ChangeVisuType.AssignExpression)
			{
				_stAssignExpr = stSnippet;
				return true;
			}
			return false;
		}

		#endregion

		#region IInputActionSupportsRefactoring Member

		/// <exclude/>
		public bool Rename(IRefactoringRenameOperation renameOperation, ICrossReferenceNode node)
		{
			bool bChanged = false;

			// An expression is rewritten as ST text, while a fixed name is renamed as a
			// visualization reference. Next and Previous leave bChanged false.
			if (ChangeVisuType.AssignExpression == this._type)
			{
				this._stAssignExpr = Utilities.Replace(_stAssignExpr, renameOperation, node, out bChanged);
			}
			else if (ChangeVisuType.Assignment == this._type)
			{
				this._stAssign = Utilities.RenameReferencedVisualization(_stAssign, renameOperation, node, out bChanged);
			}

			return bChanged;

		}
		#endregion

		#region IInputActionSupportsGenericRefactoring Members

		/// <exclude/>
		public bool Refactor(IRefactoringHelper3 refactoringHelper3, RefactoringExecutionPerformerEventArgs refactoringEvent, ICrossRefCollection crossReferences, Guid objectGuid, ICrossReferenceNode node)
		{
			if (refactoringHelper3 == null)
				throw new System.ArgumentNullException("refactoringHelper3");
			if (refactoringEvent == null)
				throw new System.ArgumentNullException("refactoringEvent");
			if (crossReferences == null)
				throw new System.ArgumentNullException("crossReferences");
			if (node == null)
				throw new System.ArgumentNullException("node");

			bool bChanged = false;
			if (ChangeVisuType.AssignExpression == this._type)
			{
				// The helper updates the field directly through ref, and returns whether it
				// changed the field.
				bChanged = refactoringHelper3.PerformStandardOperationForTextSnippet(refactoringEvent, crossReferences, objectGuid, node.Position, ref _stAssignExpr);
			}
			return bChanged;
		}

		#endregion

		#region IInputActionUsesCodeLiteral Members

		/// <exclude/>
		public IEnumerable<IInputCodeSnippet> STCodeObjects
		{
			get
			{
				// Refers to the generated code object for the visualization. For example, "Main"
				// yields "Main__vis". Other types return nothing.
				if (_type == ChangeVisuType.Assignment)
				{
					var cvis = CompilerVersionDependentAssign + "__vis";
					return new IInputCodeSnippet[] { new InputCodeSnippet(cvis, 0, false) };
				}
				return new IInputCodeSnippet[] { };
			}
		}

		#endregion

		#region IInputActionSupportsGetContentString Members

		/// <exclude/>
		public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
		{
			long lId;										// Object section (identifier)
			short nOffset; 								// Object offset
			// A length of 0 returns the whole expression, and any other length returns the
			// substring at the decoded offset. Types other than AssignExpression return null.
			PositionHelper.SplitPosition(nPosition, out lId, out nOffset);

			if (_type == ChangeVisuType.AssignExpression)
			{
				if (nLength == 0)
				{
					return _stAssignExpr;
				}
				return _stAssignExpr.Substring(nOffset, nLength);
			}
			return null;
		}

		#endregion
	}

	/// <summary>
	/// Stores the values set through IChangeVisuInputActionCreator and turns them into an action in
	/// CreateInputAction.
	/// </summary>
	[TypeGuid("{63A2CC67-9085-41BD-BF46-97F0908EFD56}")]
	public class ChangeVisuInputActionFactory : IInputActionFactory2, IChangeVisuInputActionCreator, IInputActionFactoryProvidingDiffGeneric
	{

		private ChangeType _type;
		private string _stAssign;
		private string _stAssignExpression;


		#region IInputActionFactory Member

		/// <include file='../doc/Visu.Doc.xml' path='/Elrevia/Document/DocumentTemplate[@Name="DocTemplate.Available"]/*'/>
		public bool IsAvailable(IVisualElem elem, string stEvent)
		{
			return true;
		}

		/// <exclude/>
		public System.Drawing.Icon LargeIcon
		{
			get { return this.SmallIcon; }
		}

		/// <include file='../doc/Visu.Doc.xml' path='/Elrevia/Document/DocumentTemplate[@Name="DocTemplate.Description"]/*'/>
		public string Description
		{
			get { return Strings.ChangeVisu_Description; }
		}

		/// <include file='../doc/Visu.Doc.xml' path='/Elrevia/Document/DocumentTemplate[@Name="DocTemplate.Name"]/*'/>
		public string Name { get { return Strings.ChangeVisu_Name; } }

		/// <include file='../doc/Visu.Doc.xml' path='/Elrevia/Document/DocumentTemplate[@Name="DocTemplate.CreateControl"]/*'/>
		public Control CreateControl()
		{
			return new ChangeVisuInputActionControl();
		}

		/// <include file='../doc/Visu.Doc.xml' path='/Elrevia/Document/DocumentTemplate[@Name="DocTemplate.Create"]/*'/>
		public IInputAction CreateInputAction()
		{
			// An empty factory yields a default action whose type is the enum default. For
			// example, Next with no strings still uses the full constructor, and a set name with
			// any type does too.
			if (!String.IsNullOrEmpty(_stAssignExpression) || !String.IsNullOrEmpty(_stAssign) || _type == ChangeType.Previous || _type == ChangeType.Next)
			{
				return new ChangeVisuInputAction(_type, _stAssign, _stAssignExpression);
			}
			return new ChangeVisuInputAction();
		}

		/// <exclude/>
		public System.Drawing.Icon SmallIcon
		{
			get
			{
				// The same icon is returned for LargeIcon.
				return (APEnvironment.Engine.ResourceManager.GetIcon(this.GetType(),
					"PELTELOR.ElreVia.VisualElem.Resources.ExecuteSmall.ico"));
			}
		}

		/// <exclude/>
		public string Category
		{
			get { return string.Empty; }
		}

		#region IInputActionSupportsDisplayPalette Member

		public bool IsAvailable(IVisualElem elem, InputActionCondition condition, string stEvent)
		{
			return true;
		}

		#endregion

		/// <exclude/>
		public Type GetActionType()
		{
			return typeof(ChangeVisuInputAction);
		}

		#endregion


		#region ChangeVisuInputActionCreator

		public ChangeType Type
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				_type = value;
			}
		}
		public string Assign
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				_stAssign = value;
			}
		}
		public string AssignExpression
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				_stAssignExpression = value;
			}
		}

		#endregion

		#region IInputActionFactoryProvidingDiffGeneric Member

		/// <summary>
		/// Because this is an iterator, the argument checks run only when enumeration starts, not
		/// at the call. Three category nodes are yielded: Type, Assign and AssignExpr, each with a
		/// delegate that writes the chosen value into the action being modified.
		/// </summary>
		public IEnumerable<IDiffGenericNode> ProvideDiffNodes(IDiffGenericContentProviderBase provider, IDiffGenericSnippetContext ctx, IInputAction action)
		{
			if (provider == null)
			{
				throw new ArgumentNullException("provider");
			}

			InputActionsDiffSnippetProviderBase localProvider = provider as InputActionsDiffSnippetProviderBase;
			if (localProvider == null)
			{
				throw new InvalidOperationException("Instance of InputActionsDiffSnippetProviderBase necessary");
			}

			if (action == null)
			{
				throw new ArgumentNullException("action");
			}
			ChangeVisuInputAction cvia = action as ChangeVisuInputAction;
			if (cvia == null)
			{
				throw new InvalidOperationException("Instance of ChangeVisuInputAction expected");
			}

			#region Type
			InputActionCategoryNode nodeType = new InputActionCategoryNode(localProvider, Strings.Type);
			// The type is shown as localized text, and LocalizedText2Type maps it back when the
			// value is applied.
			nodeType.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx,
				Type2LocalizedText(cvia.Type), delegate(IInputAction actToModify, object value) { ((ChangeVisuInputAction)actToModify).Type = LocalizedText2Type((string)value); }));
			yield return nodeType;
			#endregion


			#region Assign
			InputActionCategoryNode nodeStatic = new InputActionCategoryNode(localProvider, Strings.ChangeVisuAssign);
			nodeStatic.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, cvia.Assign,
				delegate(IInputAction actToModify, object value) { ((ChangeVisuInputAction)actToModify).Assign = (string)value; }));
			yield return nodeStatic;
			#endregion

			#region AssignExpr
			nodeStatic = new InputActionCategoryNode(localProvider, Strings.ChangeVisuAssignExpr);
			nodeStatic.AddChild(new InputActionSimpleValueAssignmentNode(localProvider, ctx, cvia.AssignExpr,
				delegate(IInputAction actToModify, object value) { ((ChangeVisuInputAction)actToModify).AssignExpr = (string)value; }));
			yield return nodeStatic;
			#endregion
		}
		/// <summary>
		/// Types without a localized label fall back to the enum name, which LocalizedText2Type can
		/// parse back.
		/// </summary>
		private static string Type2LocalizedText(ChangeVisuType type)
		{
			switch (type)
			{
				case ChangeVisuType.AssignExpression: return Strings.ChangeVisuAssignExpr;
				case ChangeVisuType.Assignment: return Strings.ChangeVisuAssign;
				case ChangeVisuType.Next: return Strings.ChangeVisuNext;
				case ChangeVisuType.Previous: return Strings.ChangeVisuPrevious;
				default:
					return type.ToString();
			}
		}

		/// <summary>
		/// Inverts Type2LocalizedText. Unknown text goes to Enum.Parse, which throws
		/// ArgumentException when no enum name matches.
		/// </summary>
		private static ChangeVisuType LocalizedText2Type(string localizedText)
		{
			if (localizedText == Strings.ChangeVisuAssignExpr)
			{
				return ChangeVisuType.AssignExpression;
			}
			if (localizedText == Strings.ChangeVisuAssign)
			{
				return ChangeVisuType.Assignment;
			}
			if (localizedText == Strings.ChangeVisuNext)
			{
				return ChangeVisuType.Next;
			}
			if (localizedText == Strings.ChangeVisuPrevious)
			{
				return ChangeVisuType.Previous;
			}
			return (ChangeVisuType)Enum.Parse(typeof(ChangeVisuType), localizedText);
		}
		#endregion
	}


	#pragma warning restore 612,618
}
