using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration.Obsolete
{
	// inside the namespace: PELTELOR.ElreVia.LanguageModel would hide an alias declared outside it
	using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

	#region VarAssignGeneratorVisitor_Textual
	/// <summary>
	/// Implements ITypeNodeVisitor. A node's Accept calls the matching visit overload, and
	/// container overloads call Accept on their children. Statements, recorded values and flags
	/// therefore accumulate across every Accept call made on one instance.
	/// </summary>
	internal class VarAssignGeneratorVisitor_Textual : ITypeNodeVisitor
	{
		#region Helper classes
		/// <summary>
		/// Collects VarInfo entries in insertion order. DeclaredVariables returns a new array on
		/// each call, so changing that array does not change the list.
		/// </summary>
		private class VariableList
		{
			private System.Collections.ArrayList _alVariables = new System.Collections.ArrayList();
			public void AddVariable(VarInfo vi)
			{
				_alVariables.Add(vi);
			}
			/// <summary>
			/// Builds a VarInfo marked as a local variable, with the given name and type text, and
			/// appends it to the list.
			/// </summary>
			public void AddLocalVariable(string stName, string stType)
			{
				VarInfo vi = VarInfo.Create();

				vi.vartype = Operator.VarLocal;
				vi.name = stName;
				vi.type = stType;
				AddVariable(vi);
			}
			public VarInfo[] DeclaredVariables
			{
				get 
				{
					VarInfo[] vi = new VarInfo[_alVariables.Count];
					_alVariables.CopyTo(vi);
					return vi;
				}
			}

		}
		/// <summary>
		/// Holds the generated statements in order, plus a map from statement text to the id of the
		/// type node that produced it. Statements added without an id get no map entry, and NodeId
		/// reports them as invalid. The map is keyed by text, so identical statements share one
		/// entry and the id from the later call wins.
		/// </summary>
		private class StatementCollection
		{
			private System.Collections.ArrayList _alStatments = new System.Collections.ArrayList();
			private Hashtable _htSourcePositions = new CaseInsensitiveHashtable();
			public StatementCollection() 
			{
			}
			public void AddStatement(string stStmt, short sNodeid) 
			{
				_alStatments.Add(stStmt);
				_htSourcePositions[stStmt] = sNodeid;
			}
			public void AddStatement(string stmt)
			{
				_alStatments.Add(stmt);
			}
			/// <summary>
			/// Puts the statement ahead of every existing one. It is used for pointer setup that
			/// must precede later statements which may overwrite the same target.
			/// </summary>
			public void InsertAtBeginning(string stStmt, short sNodeid) 
			{
				_alStatments.Insert(0, stStmt);
				_htSourcePositions[stStmt] = sNodeid;
			}
			public void InsertAtBeginning(string stStmt)
			{
				_alStatments.Insert(0, stStmt);
			}
			public string[] Statements 
			{
				get 
				{
					string[] sa = new string[_alStatments.Count];
					_alStatments.CopyTo(sa);
					return sa;
				}
			}
			/// <summary>
			/// Returns the id recorded for this exact statement text and sets bValid to true.
			/// Otherwise it sets bValid to false and returns 0, which callers must not treat as a
			/// real node id.
			/// </summary>
			public short NodeId(string stStatment, out bool bValid) 
			{
				if (_htSourcePositions.Contains(stStatment)) 
				{
					bValid = true;
					return (short)_htSourcePositions[stStatment];
				}
				bValid = false;
				return 0;
			}

		}
		/// <summary>
		/// Decides whether the current position in the tree may emit value assignments. bInit fixes
		/// the kind of method being generated, and the stack records nesting inside animation
		/// pointers or animation function blocks. Init holds only at top level of an init method;
		/// Update holds only inside at least one nested region of an update method. For example, an
		/// init method after one PushUpdate gives Init false and Update false, so plain values in
		/// that subtree are not assigned.
		/// </summary>
		private class AssignFunctionHelper
		{
			public AssignFunctionHelper(bool bInit)
			{
				_bInit = bInit;
			}
			public void PushUpdate()
			{
				_LocationStack.Push(AssignLocation.UPDATE);
			}
			/// <summary>
			/// Must be paired with an earlier PushUpdate from the same visit method; the assert
			/// checks that the top entry is UPDATE before popping it.
			/// </summary>
			public void PopUpdate()
			{
				System.Diagnostics.Debug.Assert(_LocationStack.Count > 0
					&& (AssignLocation) _LocationStack.Peek() == AssignLocation.UPDATE,
					"Invalid call to this method, check the caller");
				_LocationStack.Pop();
			}
			public bool Init{ get {return _LocationStack.Count == 0 && _bInit;}}
			public bool Update
			{
				get 
				{
					return ! _bInit 
						&& _LocationStack.Count > 0
						&& (AssignLocation) _LocationStack.Peek() == AssignLocation.UPDATE;
				}
			}
			/// <summary>
			/// InitMethod and UpdateMethod report only the constructor flag and ignore nesting.
			/// They are used for work that belongs to the whole method wherever the node sits, such
			/// as instance address assignments.
			/// </summary>
			public bool InitMethod { get {return _bInit;} }
			public bool UpdateMethod { get {return !_bInit;} }
			enum AssignLocation { UPDATE};
			private bool _bInit;
			private System.Collections.Stack _LocationStack = new System.Collections.Stack();
		}
		#endregion

		/// <summary>
		/// Main output buffer of the visitor. Most statements reach it through AddStatement, which
		/// attaches the node id; the pointer handlers write to it directly without an id.
		/// </summary>
		private StatementCollection _Statements = new VarAssignGeneratorVisitor_Textual.StatementCollection();

		/// <summary>
		/// Stack of access prefixes. The top entry is the prefix for the current node's children
		/// and ends in ".", "^" or an index, so appending a child's name gives its full path. Every
		/// visit that pushes must pop after its children, or sibling paths become wrong.
		/// </summary>
		private Stack m_VarAccess = new Stack();

		private ValidFlagHelper_Textual m_ValidFlagHelper = new ValidFlagHelper_Textual();
		private VariableList _additionalVars = new VariableList();

		/// <summary>
		/// _alAssignmentValues records the value text of each plain assignment emitted by
		/// visit(IBasicTypeNode), in emit order. _lstAssignmentValuesInit records subvisualization
		/// interface values in the order they are met.
		/// </summary>
		private ArrayList _alAssignmentValues = new ArrayList();
		private List<string> _lstAssignmentValuesInit = new List<string>();

		private AssignFunctionHelper _AssignLocation;

		private DynamicInstancesList_Textual m_UsedDynInstances;

		private LanguageModel.IConverterToIEC m_Converter;

		private FbHelper _fbGen;
		/// <summary>
		/// Set when AddInstanceVariable declares a __LAZY variable and exposed through
		/// UsingInstanceLazies; it is never reset.
		/// </summary>
		private bool _bMarkMethodAsUsingInstanceLazies;

		private bool _bNeedsCenter;

		/// <summary>
		/// _blobInitBuilder is non-null while visiting inside a structured node that opened
		/// blob-init mode. In that mode basic nodes append values to the builder instead of
		/// emitting statements, and the pointer, array, dynamic-array and visualization visits
		/// assert that it is null.
		/// </summary>
		private VisuBlobInitInitialization_Textual _blobInit;
		private VisuBlobInitCodeBuilder_Textual _blobInitBuilder;

		private VisualizationInterfaceInfo _itfInfo;

		private PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition.StatementQueue m_StatementQueue;
		private PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition.PositionProvider m_PositionProvider;
		/// <summary>
		/// Starts at -1. It is incremented for each selectable struct whose column node is
		/// selected. Once it is 0 or more, later selectable structs are addressed by an index
		/// appended to the prefix instead of by name, and it also numbers the column_var_
		/// variables.
		/// </summary>
		private int m_ColIndex = -1;

		private PELTELOR.ElreVia.VisualElem.IComplexInputsProvider m_ComplexInputsProvider;

		private readonly CodeGenContext _cgContext;

		private PELTELOR.ElreVia.VisualElem.ITypeNodeTree _tnt;

		/// <summary>
		/// usedDynInstances must be null or a textual instance list, as asserted. The stack is
		/// seeded with stInstance plus ".", so for an instance named inst a child named x gets the
		/// path inst.x. One converter is created here and reused for every literal this instance
		/// generates.
		/// </summary>
		internal VarAssignGeneratorVisitor_Textual(string stInstance, DynamicInstancesList_Base usedDynInstances, bool bInit, FbHelper fb, 
			bool bNeedsCenter, VisuBlobInitInitialization_Textual blobInit,
			VisualizationInterfaceInfo itfInfo, CodeGenContext cgContext, PELTELOR.ElreVia.VisualElem.ITypeNodeTree tnt
			)
		{
			System.Diagnostics.Debug.Assert(cgContext != null);
			System.Diagnostics.Debug.Assert(usedDynInstances == null || usedDynInstances is DynamicInstancesList_Textual, "usedDynInstances == null || usedDynInstances is DynamicInstancesList_Textual");
			m_UsedDynInstances = (DynamicInstancesList_Textual) usedDynInstances;
			m_VarAccess.Push ( stInstance + "." );
			_AssignLocation = new AssignFunctionHelper(bInit);
			m_Converter = APEnvironment.LanguageModelMgr.GetConverterToIEC(true, false, LanguageModel.DisplayMode.LETTERCASE);
			_fbGen = fb;
			_bNeedsCenter = bNeedsCenter;
			_blobInit = blobInit;
			m_ColIndex = -1;
			_itfInfo = itfInfo;
			_cgContext = cgContext;
			_tnt = tnt;
		}
		/// <summary>
		/// Convenience constructor. It passes null for dynamic instances, function block helper,
		/// blob init, interface info and type node tree, and true for bNeedsCenter.
		/// </summary>
		public VarAssignGeneratorVisitor_Textual(string stInstance, bool bInit, CodeGenContext cgContext) : this(stInstance, null, bInit, null, true, null, null, cgContext, null) 
		{
		}

		internal void SetStatementQueue(PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition.StatementQueue aStatementQueue)
		{
			m_StatementQueue = aStatementQueue;
		}
		internal void SetPositionProvider(PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition.PositionProvider aPositionProvider)
		{
			m_PositionProvider = aPositionProvider;
		}
		internal void SetComplexInputsProvider(PELTELOR.ElreVia.VisualElem.IComplexInputsProvider aComplexInputsProvider)
		{
			m_ComplexInputsProvider = aComplexInputsProvider;
		}


		public string[] GetAssignments()
		{
			return _Statements.Statements;
		}
		/// <summary>
		/// Clones basePos and sets TypeNodeId to the id recorded for this exact statement text;
		/// basePos itself is left unchanged. Returns null for text that was added without a node or
		/// was not produced here.
		/// </summary>
		public VisualSourcePosition GetSourcePosition(string stStatement, VisualSourcePosition basePos)
		{
			bool bValid;
			short sNodeid = _Statements.NodeId(stStatement, out bValid);
			if (!bValid)
			{
				return null;
			}
			VisualSourcePosition vspos = (VisualSourcePosition) basePos.Clone();
			vspos.TypeNodeId = sNodeid;
			return vspos;
		}

		internal VarInfo[] AdditionalVariables
		{
			get {return _additionalVars.DeclaredVariables;}
		}

		internal string[] AssignmentValuesInit
		{ 
			get{ return _lstAssignmentValuesInit.ToArray();}
		}

		internal string[] AssignmentValues
		{
			get 
			{
				string[] sa = new string[_alAssignmentValues.Count];
				_alAssignmentValues.CopyTo(sa);
				return sa;
			}
		}

		internal bool UsingInstanceLazies
		{
			get{return _bMarkMethodAsUsingInstanceLazies;}
		}

		/// <summary>
		/// Becomes true once any unit-conversion assignment is generated and stays true for the
		/// rest of the instance's life.
		/// </summary>
		internal bool UsingVarsWithUnitConversion{get; private set;}
		#region ITypeNodeVisitor Members

		public void visit(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node)
		{
			// Nodes marked OmitAssign produce nothing at all: no valid flag, no type or size
			// assignment, and no blob-init entry.
			if (Utilities.NodeHasOldAttribute(node, PELTELOR.ElreVia.VisualElem.CommonAttributes.OmitAssign, "OmitAssign"))
			{
				// no assignment for this type node necessary
				return;
			}
			// From V35, a string default value on a ComplexElementInitProvider node only names
			// where complex initial values live, so it is not assigned.
			if (Utilities.NodeHasOldAttribute(node, PELTELOR.ElreVia.VisualElem.CommonAttributes.ComplexElementInitProvider, "ComplexElementInitProvider")
				&& CompilerVersions.GE_V35
				&& node.Value != null && node.Value is string)
			{
				// no assignment for this type node necessary: Default value for complex element provider attribute 
				// which is to mark the variable containing the initial value for complex attributes defined in XML
				return;
			}

			// find selected parent
			bool bHasSelectedParent = false;
			// Walks every ancestor. If any structured ancestor is selectable but its column node
			// is not selected, the whole subtree below it is skipped.
			PELTELOR.ElreVia.VisualElem.ITypeNode np = node.Parent;
			while (np != null && ! bHasSelectedParent)
			{
				if (np is PELTELOR.ElreVia.VisualElem.IStructuredTypeNode
					&& IsNodeSelectable((PELTELOR.ElreVia.VisualElem.IStructuredTypeNode) np)
					&& !PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition.TypeNodeTreeUtilities.IsColumnNodeSelected((PELTELOR.ElreVia.VisualElem.IStructuredTypeNode) np)
					)
				{
					bHasSelectedParent = true;
				}
				else
				{
					np = np.Parent;
				}
			}
			if (bHasSelectedParent)
			{
				// ignore subtree of not selected node
				return;
			}

			// Full access path of the node: the stack top plus the node name. For example,
			// "inst.m_Frame." plus "iX" gives "inst.m_Frame.iX"; with an empty stack the path is
			// just the name.
			string stCurAccess = string.Empty;
			if (m_VarAccess.Count > 0)
				stCurAccess = (string) m_VarAccess.Peek();

			stCurAccess += node.Name;

			// Named style objects and unit-conversion variables emit their own statements and end
			// the visit. They bypass the default-value checks, the ANY_NUM cast and blob-init
			// mode.
			if (HandleNamedObjectAssignment(node, stCurAccess))
			{
				return;
			}

			if (HandleVariableWithConversionAssignment(node, stCurAccess))
			{
				return;
			}

			// str_value comes from the original node value, or from a text list enum
			// that will be overwritten by the correspondent enum for this type (if any)
			// another possibility would be the variable AssignedValue, if using XML
			string stValue;
			// From V35_7 the value may be replaced by a variable found through the complex inputs
			// provider. From V35_17, if none is found, a text list enumeration supplies its name
			// instead and rewrites the sibling that carries TextListEnumName. The replacement is
			// passed as overrideValue.
			if (CompilerVersions.GE_V35_7)
			{
				// use ComplexInputs role to assign complex values
				string variableToAssign = null;
				if (m_ComplexInputsProvider != null)
				{
					variableToAssign = Utilities.ComplexInputsVariableSearcher.DetermineReferencedVariable(
						node, m_ComplexInputsProvider, _cgContext.LanguageModelVersionCombined);
				}

				if (string.IsNullOrEmpty(variableToAssign) && CompilerVersions.GE_V35_17)
				{
					HandleTextListEnumeration(node, ref variableToAssign);
				}

				stValue = GenerateBasicNodeAssignmentValue(m_Converter, node, variableToAssign, _cgContext.OptionalTypesMap);
			}
			else
			{
				stValue = GenerateBasicNodeAssignmentValue(m_Converter, node, _cgContext.OptionalTypesMap);
			}

			if (!string.IsNullOrEmpty(stValue))
			{
				if (m_StatementQueue != null)
				{
					stValue = m_StatementQueue.GetPositionPragma(node) + stValue;
				}
				else if (m_PositionProvider != null)
				{
					stValue = m_PositionProvider.GetPositionPragma(node) + stValue;
				}
			}

			if (_blobInitBuilder == null)
			{
				#region Handle Valid Flags

				// In update methods the valid flag is computed and its assignment emitted before
				// the value assignment. AddStatement ignores null, so a node without a flag adds
				// nothing.
				if (_AssignLocation.UpdateMethod)
				{
					m_ValidFlagHelper.OptionalCalculateFlagValue(node, null);

					string flagAssign = m_ValidFlagHelper.OptionalGenerateFlagAssignment(node, stCurAccess);
					AddStatement(flagAssign, node);
				}

				#endregion
				// Type and size assignments write into the Value of a destination node found after
				// this node in the tree. They must run here, before the traversal reaches that
				// destination, so the destination is visited with the new value.
				HandleTypeAssignment(node, stValue);
				if (CompilerVersions.GE_V34_3)
				{
					HandleSizeAssignment(node, stValue);
				}

				// Both handlers end the visit when they apply. HandleBitOffsetAssignment returns
				// true for any node with a bit offset variable, even when it emits nothing.
				if (HandleTextStringAssignment(node, stCurAccess))
					return;

				if (HandleBitOffsetAssignment(node, stCurAccess))
					return;

				if (stValue != null)
				{
					// A value equal to the type-class default is skipped unless the node has
					// UseInitValue. For example, "FALSE" on a BOOL node or "0" on an INT node
					// emits nothing.
					if (stValue == GetDefaultInitialisation(node.Type.Class)
						&& !node.Attributes.HasAttribute("UseInitValue"))
						// type default initialisation is assumed
						return;

					// parent was not selected, check default initialisation
					if (IsDefaultInitialisation(node, stValue, _bNeedsCenter))
					{
						return;
					}

					// In an init method only top-level nodes pass this test; in an update method
					// only nodes inside an animation region pass it.
					if (_AssignLocation.Init || _AssignLocation.Update)
					{
						// generate <node>:=<value>;
						string stAssign;
						// AddressAssign nodes get an ADR-based statement. All other nodes get
						// "path := value;", where an expression on a numeric node may be wrapped,
						// for example x+1 on a REAL node becomes ANY_NUM_TO_REAL(x+1).
						if (Utilities.NodeHasOldAttribute(node, CommonAttributes.AddressAssign, "AddressAssign"))
						{
							bool bOnlyVarAccess = node.Attributes.HasAttribute("OnlyVarAccess");
							string stForcedType = node.Attributes.HasAttribute("ExactType") ? node.Attributes.GetAttributeValue("ExactType") : null;
							stAssign = GenerateAssignAddress(stCurAccess, stValue, bOnlyVarAccess, stForcedType, node);
						}
						else
						{
							#region Handle ANY_NUM_TO_... and ANY_STRING_TO_... casts
							string assignVal;
							if (UseAnyNumCast(node))
							{
								assignVal = String.Format("ANY_NUM_TO_{0}({1})", node.Type.Name, stValue);
							}
							else if (Utilities.UseAnyStringCast(node))
							{
								assignVal = Utilities.DoAnyStringCast(stValue);
							}
							else
							{
								assignVal = stValue;
							}
							#endregion

							stAssign = string.Format("{0} := {1};", stCurAccess, assignVal);
						}

						_alAssignmentValues.Add(stValue);
						AddStatement(stAssign, node);
						return;

					}
				}
			}
			else
			{
				// stValue defined, initial value of node not default
				if (stValue != null && stValue != GetDefaultInitialisation(node.Type.Class))
					_blobInitBuilder.AppendAssignment(node.Name, stValue);
			}

		}

		/// <summary>
		/// All four conditions must hold: the node accepts expressions, is numeric, has no
		/// ExactType attribute and is visible.
		/// </summary>
		private bool UseAnyNumCast(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node)
		{
			if (!node.AcceptsExpression)
				return false;

			if (!TypeInformationUtil.IsNumericNodeType(node))
				return false;

			if (Utilities.NodeHasOldAttribute(node, PELTELOR.ElreVia.VisualElem.CommonAttributes.ExactType, "ExactType"))
				return false;

			if (!Utilities.NodeIsVisible(node))
				return false;

			return true;
		}

		public void visit(PELTELOR.ElreVia.VisualElem.IPointerTypeNode node)
		{
			Debug.Assert(_blobInitBuilder == null);
			string structAttributeReferenceType = null;
			// PreventBlobInitRec puts a type on the ignore list while this pointer's subtree is
			// visited and takes it off at the end. Structs of that type inside the subtree
			// therefore do not open blob-init mode.
			if (_blobInit != null && node.Attributes.HasAttribute("PreventBlobInitRec"))
			{
				structAttributeReferenceType = node.Attributes.GetAttributeValue("PreventBlobInitRec");
				if (!string.IsNullOrEmpty(structAttributeReferenceType))
				{
					_blobInit.AddIgnoreType(structAttributeReferenceType);
				}
			}

			string stCurAccess = string.Empty;
			if (m_VarAccess.Count > 0)
				stCurAccess = (string) m_VarAccess.Peek();

			if (node.Name != null && node.Name.Length > 0) 
				stCurAccess += node.Name;

			// Pointers to a shared instance get its address assigned. Unless the pointer also
			// points to an animation, their children are not visited.
			if (Utilities.NodeHasOldAttribute(node, PELTELOR.ElreVia.VisualElem.CommonAttributes.MultipleUsage, "MultipleUsage"))
			{
				HandleMultipleInstancePointer(node, stCurAccess);
				if (!node.IsPointerToAnimation)
					return;
			}

			// The ADR assignment of the animation instance is emitted before descending, so it
			// comes ahead of the child assignments made through "^" (from V34_3 it is appended;
			// earlier versions insert it first).
			HandleAnimationPointers(node, stCurAccess);

			// Pushing UPDATE means an init method skips plain values inside the animation, while
			// an update method assigns them.
			if (node.IsPointerToAnimation)
			{
				_AssignLocation.PushUpdate();
			}

			// add pointer sign
			stCurAccess += "^";

			// prepare the access to the sub elements of the pointer node
			m_VarAccess.Push(stCurAccess);

			foreach (object o in node)
			{
				((PELTELOR.ElreVia.VisualElem.ITypeNode) o).Accept(this);
			}

			m_VarAccess.Pop();

			if (node.IsPointerToAnimation)
			{
				_AssignLocation.PopUpdate();
			}

			if (_blobInit != null && structAttributeReferenceType != null)
			{
				_blobInit.RemoveIgnoreType(structAttributeReferenceType);
			}
		}
		public void visit(PELTELOR.ElreVia.VisualElem.IArrayTypeNode node)
		{
			Debug.Assert(_blobInitBuilder == null);
			string stCurAccess = string.Empty;

			if (m_VarAccess.Count > 0)
				stCurAccess = (string) m_VarAccess.Peek();

			if (node.Name != null && node.Name.Length > 0) 
				stCurAccess += node.Name;

			// neat index based loop
			IEnumerator en = node.GetEnumerator();
			// Pairs each index from LowerBound to UpperBound with the next child from the
			// enumerator, so the child count must match the bounds. For example, bounds 1..3 on
			// inst.arr push inst.arr[1], inst.arr[2] and inst.arr[3] in turn.
			for (int iIndex = node.LowerBound; iIndex <= node.UpperBound; iIndex++) 
			{
				string stArrayAccess = string.Format("{0}[{1}]", stCurAccess, iIndex);
				// prepare the access to the sub elements of the array node
				m_VarAccess.Push(stArrayAccess);
				en.MoveNext();
				((PELTELOR.ElreVia.VisualElem.ITypeNode) en.Current).Accept(this);
				m_VarAccess.Pop();
			}
		}

		public void visit(PELTELOR.ElreVia.VisualElem.IStructuredTypeNode node)
		{
			string structAttributeReferenceType = null;
			if (_blobInit != null)
			{
				// From V32, a struct marked VisuBlobInit whose type is not on the ignore list
				// opens blob-init mode. It and its whole subtree then feed the builder instead of
				// emitting statements.
				if (CompilerVersions.GE_V32 
					&& Utilities.NodeHasOldAttribute(node, PELTELOR.ElreVia.VisualElem.CommonAttributes.VisuBlobInit, "VisuBlobInit")
					&& !_blobInit.IsToIgnore(node.Type.Name))
					_blobInitBuilder = new VisuBlobInitCodeBuilder_Textual(node, _cgContext.OptionalTypesMap);

				if (node.Attributes.HasAttribute("PreventBlobInitRec"))
				{
					structAttributeReferenceType = node.Attributes.GetAttributeValue("PreventBlobInitRec");
					if (!string.IsNullOrEmpty(structAttributeReferenceType))
					{
						_blobInit.AddIgnoreType(structAttributeReferenceType);
					}
				}
			}
			if (_blobInitBuilder == null)
			{
				string stCurAccess = string.Empty;

				if (m_VarAccess.Count > 0)
					stCurAccess = (string) m_VarAccess.Peek();

				if (node.Name != null && node.Name.Length > 0) 
				{
					// A selectable struct with a selected column node advances m_ColIndex. While
					// m_ColIndex is 0 or more, selectable structs append [index] to the current
					// prefix in place of their name.
					if (IsNodeSelectable(node)
						)
					{
						if (PELTELOR.ElreVia.VisualObject.CodeGenerationTableDefinition.TypeNodeTreeUtilities.IsColumnNodeSelected(node))
						{
							m_ColIndex++;
						}
						if (m_ColIndex >= 0)
						{
							System.Text.StringBuilder sb = new System.Text.StringBuilder();
							sb.Append(stCurAccess).Append("[").Append(m_ColIndex).Append("]");
							stCurAccess = sb.ToString();
						}
						else
						{
							// use the whole name
							stCurAccess += node.Name;
						}
					}
					else
					{
						// use the whole name
						stCurAccess += node.Name;
					}
				}

				// Font descriptions are assigned as one block, and the visit returns before
				// pushing a prefix, so the children are not visited.
				if (HandleFontDescriptionIf(node, stCurAccess))
				{
					// all assignments produced and stored in HandleFontDescriptionIf
					return;
				}

				// Animation function blocks push UPDATE, the same way pointers to animations do,
				// and pop it after their children.
				if (node.IsAnimationFb)
				{
					_AssignLocation.PushUpdate();
				}

				stCurAccess += ".";

				// prepare the access to the sub elements of the structured node
				m_VarAccess.Push(stCurAccess);

				// create enumerator for children of structured node
				foreach (object o in node)
				{
					((PELTELOR.ElreVia.VisualElem.ITypeNode) o).Accept(this);
				}

				m_VarAccess.Pop();
				if (node.IsAnimationFb)
				{
					_AssignLocation.PopUpdate();
				}
			}
			else
			{
				// In blob-init mode the struct opens a nested scope in the builder. When the
				// struct that created the builder closes, the finished builder is handed to
				// _blobInit and cleared, so following siblings return to statement mode.
				_blobInitBuilder.OpenStruct(node.Name);
				foreach (PELTELOR.ElreVia.VisualElem.ITypeNode childNode in node)
				{
					childNode.Accept(this);
				}

				_blobInitBuilder.CloseStruct();
				if (_blobInitBuilder.Node == node)
				{
					_blobInit.AddBlobInitForCurrentElement(_blobInitBuilder);
					_blobInitBuilder = null;
				}
			}
			// Takes off the ignore list the type this struct put on it, once the subtree is done.
			if (_blobInit != null && structAttributeReferenceType != null)
			{
				_blobInit.RemoveIgnoreType(structAttributeReferenceType);
			}
		}

		/// <summary>
		/// Check wether the node is a font description and generate the
		/// assignments for font. This method generates some statements and stores them in current 
		/// statement list of the visitor.
		/// </summary>
		/// <param name="stn">Node to check</param>
		/// <param name="stCurAccess">Current symbolic path for node</param>
		/// <returns></returns>
		private bool HandleFontDescriptionIf(PELTELOR.ElreVia.VisualElem.IStructuredTypeNode stn, string stCurAccess)
		{
			string fontDescriptionAssigns = TextualLanguageModelUtils.GenerateFontDescriptionInitializationIf(stn, _cgContext, stCurAccess);

			if (fontDescriptionAssigns != null)
			{
				AddStatement(fontDescriptionAssigns, stn);
				return true;
			}
			else
			{
				return false;
			}
		}

		public void visit(PELTELOR.ElreVia.VisualElem.IDynamicArrayNode node)
		{
			Debug.Assert(_blobInitBuilder == null);
			string stCurAccess = string.Empty;

			if (m_VarAccess.Count > 0)
				stCurAccess = (string) m_VarAccess.Peek();

			if (node.Name != null && node.Name.Length > 0) 
				stCurAccess += node.Name;

			// The ADR assignment of the dynamic array's instance is made before its elements are
			// visited through "^".
			HandleDynamicArrayPointers(node, stCurAccess);

			// add pointer sign
			stCurAccess += "^";
			m_VarAccess.Push(stCurAccess);

			foreach (object o in node)
			{
				((PELTELOR.ElreVia.VisualElem.ITypeNode) o).Accept(this);
			}

			m_VarAccess.Pop();
		}

		public void visit(PELTELOR.ElreVia.VisualElem.IVisualizationNode node)
		{
			Debug.Assert(_blobInitBuilder == null);
			string stCurAccess = string.Empty;

			if (m_VarAccess.Count > 0)
				stCurAccess = (string) m_VarAccess.Peek();

			if (node.Name != null && node.Name.Length > 0) 
				stCurAccess += node.Name;

			// Visualization nodes are not traversed through the visitor; HandleVisualizationNodes
			// walks their children directly.
			HandleVisualizationNodes(node, stCurAccess);
		}
		#endregion

		#region utility methods
		/// <summary>
		/// The overloads chain down with defaults: a freshly created converter, no override value
		/// and no local context. Without a context, the unit-conversion special case never applies.
		/// </summary>
		public static string GenerateBasicNodeAssignmentValue(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, ILocalCodegenTypesMap optTypesMap)
		{
			return GenerateBasicNodeAssignmentValue(APEnvironment.LanguageModelMgr.GetConverterToIEC(true, false, LanguageModel.DisplayMode.LETTERCASE), node, optTypesMap);
		}
		public static string GenerateBasicNodeAssignmentValue(LanguageModel.IConverterToIEC conv, PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, ILocalCodegenTypesMap optTypesMap)
		{
			return GenerateBasicNodeAssignmentValue(conv, node, null, optTypesMap);
		}
		public static string GenerateBasicNodeAssignmentValue(LanguageModel.IConverterToIEC conv, PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, object overrideValue, ILocalCodegenTypesMap optTypesMap)
		{
			return GenerateBasicNodeAssignmentValue(conv, node, overrideValue, optTypesMap, null);
		}
		public static string GenerateBasicNodeAssignmentValue(
			LanguageModel.IConverterToIEC conv, PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, object overrideValue, ILocalCodegenTypesMap optTypesMap,
			CodeGenContext localCodeGenContext
			)
		{
			if (node == null)
				throw new ArgumentNullException("node");

			// overrideValue replaces node.Value for both the emptiness check and the output. A
			// null or empty value returns null, which callers read as "no assignment".
			object v = (overrideValue != null) ? overrideValue : node.Value;
			if (v == null || (v.GetType() == typeof(string) && ((string) v).Length == 0))
				return null;

			string stValue;
			// Checked in order: unit-conversion variables re-rendered through the parser, then
			// expression nodes returned as raw text, then literals produced by the converter.
			if (GenerateBasicNodeAssignmentValue_HandleSpecialCase(node, localCodeGenContext, out stValue))
			{
				return stValue;
			}
			else if (node.AcceptsExpression)
			{
				return v.ToString();
			}
			else
			{
				return GenerateBasicNodeAssignmentValue_LiteralCase(node, conv, v, optTypesMap);

			}
		}


		private static bool GenerateBasicNodeAssignmentValue_HandleSpecialCase(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, CodeGenContext localCodeGenContext, out string stValue)
		{
			stValue = string.Empty;
			var varWithConv = node.Value as PELTELOR.ElreVia.VisualElem.IVariableWithConversion;
			if (varWithConv != null && localCodeGenContext != null && node.AcceptsExpression)
			{
				LanguageModel.IExpression exp;
				string err;
				// The variable text is parsed with the context's builder, and the expression's
				// string form is returned; the error text from parsing is not read.
				exp = localCodeGenContext.LMHelp.Builder6.ParseExpression(null, varWithConv.Variable.ToString(), true, true, out err);
				stValue = exp.ToString();
				return true;
			}
			return false;
		}

		
		
		private static string GenerateBasicNodeAssignmentValue_LiteralCase(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, LanguageModel.IConverterToIEC conv, object val, ILocalCodegenTypesMap optTypesMap)
		{
			string stValue = string.Empty;

			try
			{
				// The type class becomes Enum when the node carries enum info (IBasicTypeNode3) or
				// has non-empty EnumValues.
				LanguageModel.TypeClass tc = node.Type.Class;
	
				{
					PELTELOR.ElreVia.VisualElem.IBasicTypeNode3 nd3 = node as PELTELOR.ElreVia.VisualElem.IBasicTypeNode3;
					if (nd3 != null)
					{
						if (nd3.EnumInfo != null)
						{
							tc = LanguageModel.TypeClass.Enum;
						}
					}
					else
					{
						System.Diagnostics.Debug.Assert(node.EnumValues != null);

						if (node.EnumValues.Length != 0)
						{
							tc = LanguageModel.TypeClass.Enum;
						}
					}
				}

				stValue = conv.GetLiteralText(val,  tc);
				// Enum literals not already starting with the type name (compared
				// case-insensitively) get the type, with an optional namespace prefix, put in
				// front. For example, type Color with literal RED gives Color.RED. Any exception
				// is swallowed, and the text held so far is returned, which is empty if the
				// conversion itself failed.
				if (tc == LanguageModel.TypeClass.Enum
					&& !stValue.ToUpperInvariant().StartsWith(node.Type.Name.ToUpperInvariant()))
				{
					stValue = string.Format("{0}.{1}", Utilities.GetTypeWithOptionalNamespacePrefix(node, optTypesMap), stValue);
				}
			}
			catch 
			{
				// ignore
			}

			return stValue;
		}
		#endregion
		private bool IsNodeSelectable(PELTELOR.ElreVia.VisualElem.IStructuredTypeNode node)
		{
			// Both attributes are required, and their values are upper-cased before comparison, so
			// "Bool" and "true" also qualify.
			return node.Attributes.HasAttribute("ConfigurationType")
				&& "BOOL".Equals(node.Attributes.GetAttributeValue("ConfigurationType").ToUpperInvariant())
				&& node.Attributes.HasAttribute("ConfigurationDefault")
				&& "TRUE".Equals(node.Attributes.GetAttributeValue("ConfigurationDefault").ToUpperInvariant())
				;
		}
		/// <summary>
		/// Matches a fixed list of element defaults by the node's CompletePath, not by its access
		/// path, together with the exact value text; the rectangle type matches at any path. From
		/// V32_2_10 the namespaced enum forms are also accepted. The center coordinates count as
		/// default only when the caller says the center is not needed.
		/// </summary>
		private static bool IsDefaultInitialisation(PELTELOR.ElreVia.VisualElem.ITypeNode node, string stValue, bool bNeedsCenter)
		{
			bool bDefaultsByVisuSetFunctions = CompilerVersions.GE_V32_2_10;

			string stFullName = node.CompletePath;
			if (stValue == "VisuEnumSimpleType.VISU_ST_RECTANGLE")
			{
				return true;
			}
			if (stFullName == "m_StaticColors.NormalColors.dwFillColor" && stValue == "4294967295")
			{
				return true;
			}
			if (stFullName == "m_StaticColors.NormalColors.dwFrameColor" && stValue == "4278190080")
			{
				return true;
			}
			if (stFullName == "m_StaticColors.AlarmColors.dwFillColor" && stValue == "4294967295")
			{
				return true;
			}
			if (stFullName == "m_StaticColors.AlarmColors.dwFrameColor" && stValue == "4278190080")
			{
				return true;
			}
			if (stFullName == "m_StaticElementLook.iLineWidth" && stValue == "1")
			{
				return true;
			}
			if (stFullName == "m_StaticElementLook.dwFillFlags" && stValue == "VisuEnumBrushStyle.BS_SOLID")
			{
				return true;
			}
			if (stFullName == "m_StaticElementLook.dwFrameFlags" && stValue == "VisuEnumPenStyle.PS_SOLID")
			{
				return true;
			}
			if (bDefaultsByVisuSetFunctions)
			{
				if (stValue == "VisuElems.VisuEnumSimpleType.VISU_ST_RECTANGLE")
				{
					return true;
				}
				if (stFullName == "m_StaticElementLook.dwFillFlags" && stValue == "VisuElems.VisuEnumBrushStyle.BS_SOLID")
				{
					return true;
				}
				if (stFullName == "m_StaticElementLook.dwFrameFlags" && stValue == "VisuElems.VisuEnumPenStyle.PS_SOLID")
				{
					return true;
				}
			}
			if (stFullName == "m_StaticCenter.iX" || stFullName == "m_StaticCenter.iY")
			{
				if (! bNeedsCenter)
					return true;
			}
			return false;
		}
		/// <summary>
		/// Gives the literal text each type class starts with. The comparison in visit is exact
		/// string equality, so it only works when the converter produces the same text. An unlisted
		/// class asserts in debug builds and returns "0".
		/// </summary>
		private static string GetDefaultInitialisation(LanguageModel.TypeClass tc)
		{
			switch (tc)
			{
				case LanguageModel.TypeClass.Bool:
					return "FALSE";
				
				case LanguageModel.TypeClass.Bit:
				case LanguageModel.TypeClass.Byte:
				case LanguageModel.TypeClass.Word:
				case LanguageModel.TypeClass.DWord:
				case LanguageModel.TypeClass.LWord:
				case LanguageModel.TypeClass.SInt:
				case LanguageModel.TypeClass.Int:
				case LanguageModel.TypeClass.DInt:
				case LanguageModel.TypeClass.LInt:
				case LanguageModel.TypeClass.USInt:
				case LanguageModel.TypeClass.UInt:
				case LanguageModel.TypeClass.UDInt:
				case LanguageModel.TypeClass.ULInt:
				case LanguageModel.TypeClass.Pointer:

				case LanguageModel.TypeClass.Enum:					
					return "0";

				case LanguageModel.TypeClass.LReal:
				case LanguageModel.TypeClass.Real:
					return "0.0";

				case LanguageModel.TypeClass.String:
					return "''";

				case LanguageModel.TypeClass.WString:
					return "\"\"";

				case LanguageModel.TypeClass.UserDefined:
					return string.Empty;

				case LanguageModel.TypeClass.Time:
					return "TIME#0ms";

				case LanguageModel.TypeClass.Date:
					return "DATE#1970-01-01";

				case LanguageModel.TypeClass.DateTime:
					return "DT#1970-01-01-00:00";

				case LanguageModel.TypeClass.TimeOfDay:
					return "TOD#00:00";

				case LanguageModel.TypeClass.LTime:
					return "LTIME#0ms";

				case LanguageModel.TypeClass.LDate:
					return "LDATE#1970-01-01";

				case LanguageModel.TypeClass.LDateTime:
					return "LDT#1970-01-01-00:00";

				case LanguageModel.TypeClass.LTimeOfDay:
					return "LTOD#00:00";

			}
			System.Diagnostics.Debug.Assert(false);
			return "0";
		}
		private void HandleAnimationPointers(PELTELOR.ElreVia.VisualElem.IPointerTypeNode node, string stCurAccess)
		{
			// Runs only at top level of an init method, with dynamic instances present, and when
			// the pointer's single child is a struct. It emits "path := ADR(instance);". These
			// statements bypass AddStatement, so they carry no node id and GetSourcePosition
			// returns null for them.
			if (node.IsPointerToAnimation 
				&& _AssignLocation.Init 
				&& m_UsedDynInstances != null 
				&& GetPointerChildNode(node) is PELTELOR.ElreVia.VisualElem.IStructuredTypeNode
				)
			{
				string stInstance = m_UsedDynInstances.GetInstance(node);

				// do have an instance?
				if (stInstance != null)
				{
					string stAssign = string.Format("{0} := ADR({1});", stCurAccess, stInstance);
					if (LanguageModelUtils.MustOmitColumnVarAssign(node))
						// omit assignment
						return;

					if (CompilerVersions.GE_V34_3)
						// at the end, allow to be overwritten by a type node
						_Statements.AddStatement(stAssign);
					else
						// at the beginning to allow overwriting
						_Statements.InsertAtBeginning(stAssign);
				}
			}
		}
		private void HandleDynamicArrayPointers(PELTELOR.ElreVia.VisualElem.IDynamicArrayNode node, string stCurAccess)
		{
			// Uses InitMethod rather than Init, so the address is assigned even inside animation
			// regions of an init method.
			if (_AssignLocation.InitMethod && m_UsedDynInstances != null)
			{
				string stInstance = m_UsedDynInstances.GetInstance(node);

				// do have an instance?
				if (stInstance != null)
				{
					string stAssign = string.Format("{0} := ADR({1});", stCurAccess, stInstance);
					if (LanguageModelUtils.MustOmitColumnVarAssign(node))
						// omit assignment
						return;

					if (CompilerVersions.GE_V34_3)
						// at the end, allow to be overwritten by a type node
						_Statements.AddStatement(stAssign);
					else
						// at the beginning to allow overwriting
						_Statements.InsertAtBeginning(stAssign);
				}
			}
		}
		/// <summary>
		/// A new calculator is created on each call, so no checksum state is shared between nodes.
		/// </summary>
		private long CalculateVisualizationNodeChecksum(PELTELOR.ElreVia.VisualElem.IVisualizationNode node)
		{
			VisualizationInterfaceChecksumCalculator calc = new VisualizationInterfaceChecksumCalculator();
			return calc.CalculateVisualizationNodeChecksum(node);
		}

		
		private void HandleVisualizationNodes(PELTELOR.ElreVia.VisualElem.IVisualizationNode node, string stCurAccess)
		{
			if (m_UsedDynInstances != null)
			{
				if (_AssignLocation.InitMethod)
				{
					string stInstance = m_UsedDynInstances.GetInstance(node);

					// do have an instance?
					if (stInstance != null)
					{
						string stAssign = string.Format("{0} := {1};", stCurAccess, stInstance);
						this.AddStatement(stAssign, node);
						string vi = node.ReferencedVisualization;
						// Before V33 only the part after the last dot of the referenced
						// visualization name is used.
						if (CompilerVersions.LT_V33)
						{
							Debug.Assert(vi != null);
							int iLastDotIndex = vi.LastIndexOf('.');
							if (iLastDotIndex >= 0)
							{
								vi = vi.Substring(iLastDotIndex + 1);
							}
						}

						string viTypename = Common.GetVisuTypename(vi);
						string profileErrString = TextualLanguageModelUtils.GetProfileCompatibilityError(viTypename, _cgContext.VisualObject.ProfileCompatibilityId);

						if (!string.IsNullOrEmpty(profileErrString))
						{
							AddStatement(profileErrString, node);
						}

						// Emits, for a type T, "{IF NOT hasattribute(pou:T,
						// 'visuattr_hasinterfacechecksum')}" followed by the warning and
						// "{END_IF}".
						stAssign = string.Format("{{IF NOT hasattribute(pou:{0}, '{1}')}}", 
							viTypename, "visuattr_hasinterfacechecksum");
						AddStatement(stAssign, node);
						AddCompilerMessagePrecomp("OldProjectNoInterfaceChecksum", false, node, false, node.ReferencedVisualization);
						AddStatement("{END_IF}", node);

						string refChecksumStr = Attributes.GeneratedVisuAttributes.GetInterfaceChecksumAttribute(
									CalculateVisualizationNodeChecksum(node));

						// The second guard also admits POUs without a checksum, so projects
						// without a checksum still get their parameters assigned; only a present,
						// mismatching checksum reaches the ELSE branch.
						stAssign = string.Format("{{IF NOT hasattribute(pou:{0}, '{1}') OR defined(VISU_ITFCHECKS_IGNORE) OR ( hasattribute(pou:{0}, '{2}') OR hasattribute(pou:{0}, '{3}') ) }}", 
							viTypename, "visuattr_hasinterfacechecksum", refChecksumStr, "visuattr_emptyinterface");
						this.AddStatement(stAssign, node);

						foreach (PELTELOR.ElreVia.VisualElem.ITypeNode o in node)
						{
							PELTELOR.ElreVia.VisualElem.IBasicTypeNode btn = o as PELTELOR.ElreVia.VisualElem.IBasicTypeNode;
							if (btn != null)
							{
								if (btn.Value != null && btn.Value.ToString().Length > 0)
								{
									bool bVarInOut = false;
									if (btn is PELTELOR.ElreVia.VisualElem.IBasicTypeNode2)
									{
										if (((PELTELOR.ElreVia.VisualElem.IBasicTypeNode2) btn).HasFlag(PELTELOR.ElreVia.VisualElem.BasicTypeNodeFlags.InterfaceVarInout))
											bVarInOut = true;
									}
									if (bVarInOut && btn.Value.Equals("0"))
									{
										if (CompilerVersions.GE_V34_3)
										{
											AddCompilerMessagePrecomp("VarInOutInterfaceParameterAssignedWith0", true, btn, false, btn.Name);
										}
									}

									// In-out parameters are bound by reference, for example
									// "sub.pX REF= gVar;"; all other parameters use ":=".
									string assignOperator = (bVarInOut) ? ("REF=") : (":=");
									stAssign = string.Format("{0}.{1} {2} {3};", stInstance, btn.Name, assignOperator, btn.Value);

									// Before V32_1_1 only in-out values are recorded, from V32_2
									// only values of scalar-typed parameters are recorded, and in
									// between nothing is recorded. The order of the list matters
									// to its readers.
									if (CompilerVersions.LT_V32_1_1)
									{
										if (bVarInOut)
										{
											// Value of this node is the 'id' of a node of type VisuPointerType
											// and can be used to set the visu pointer data of the subvisu instance.
											_lstAssignmentValuesInit.Add(btn.Value.ToString());
										}
									}
									else if (CompilerVersions.GE_V32_2
										&& btn.Type != null 
										&& TypeInformationUtil.IsScalarDataType(btn.Type.Name))
									{
										// remember the Value of scalar data types or of nodes of type VisuPointerType
										// can be used to set the visu pointer data of the subvisu instance.
										// a list is used because the order of the index var assignments is important.
										_lstAssignmentValuesInit.Add(btn.Value.ToString());
									}
									AddStatement(stAssign, btn);
								}
								else if (btn.Attributes.HasAttribute("ParameterStringOf") && CompilerVersions.GE_V32_1_1)
								{
									this.HandleVisuInterfaceParameterStringOfAssignment(stInstance, btn, node);
								}
								else
								{
									if (btn is PELTELOR.ElreVia.VisualElem.IBasicTypeNode2
										&& ((PELTELOR.ElreVia.VisualElem.IBasicTypeNode2) btn).HasFlag(PELTELOR.ElreVia.VisualElem.BasicTypeNodeFlags.InterfaceVarInout))
									{
										AddCompilerMessagePrecomp("InterfaceParameterNotAssigned", true, btn, false, btn.Name);
									}
								}
							}
							else
							{
								// Non-basic parameters are flattened. Each descendant basic node
								// with a value gets "expression := value;", where the expression
								// generator builds the path from the instance prefix up to the
								// visualization's type name. Alarm parameters are skipped.
								PELTELOR.ElreVia.VisualElem.ITypeNodeExpressionGenerator tneg = APEnvironment.CreateExpressionGenerator();
								tneg.Prefix = stInstance;
								tneg.GenerateUpToTypeName = node.Type.Name;
								foreach (var subnode in FindUsedChildBasicTypenodes(o))
								{
									if ((!(subnode is PELTELOR.ElreVia.VisualElem.IBasicTypeNode2))
										|| !((PELTELOR.ElreVia.VisualElem.IBasicTypeNode2) subnode).HasFlag(PELTELOR.ElreVia.VisualElem.BasicTypeNodeFlags.AlarmParameter))
									{
										tneg.Node = subnode;
										stAssign = string.Format("{0} := {1};", tneg.Expression, subnode.Value);
										AddStatement(stAssign, subnode);
									}
								}
							}

						} // alle kinder des visu node iterieren
						this.AddStatement("{ELSE}", node);
						AddCompilerMessagePrecomp("InterfaceChecksum_Mismatch", true, node, false, node.ReferencedVisualization);
						this.AddStatement("{END_IF}", node);
					}
				}
				else if (_AssignLocation.UpdateMethod)
				{
					// assign the update values
					string stInstance = m_UsedDynInstances.GetInstance(node);

					// do have an instance?
					if (stInstance != null)
					{
						// iterate over the children of the visualization
						foreach (PELTELOR.ElreVia.VisualElem.ITypeNode nodeChild in node)
						{
							PELTELOR.ElreVia.VisualElem.IBasicTypeNode btn = nodeChild as PELTELOR.ElreVia.VisualElem.IBasicTypeNode;
							if (btn != null
								&& btn.Value != null && btn.Value.ToString().Length > 0)
							{
								bool bVarInOut = false;
								if (btn is PELTELOR.ElreVia.VisualElem.IBasicTypeNode2)
								{
									if (((PELTELOR.ElreVia.VisualElem.IBasicTypeNode2) btn).HasFlag(PELTELOR.ElreVia.VisualElem.BasicTypeNodeFlags.InterfaceVarInout))
										bVarInOut = true;
								}

								if (!bVarInOut)
								{
									// Generate the assignment for the value of this type node to the VisuInstanceInfo
									string stAssign = string.Format("{0}.{1} := {2};", stInstance, btn.Name, btn.Value);

									AddStatement(stAssign, btn);
								}
							}
						}
					}


				}
			}
		}

		private void HandleVisuInterfaceParameterStringOfAssignment(string stInstInfo, PELTELOR.ElreVia.VisualElem.IBasicTypeNode btn, PELTELOR.ElreVia.VisualElem.IVisualizationNode nodeParent)
		{
			Debug.Assert(stInstInfo != null);
			Debug.Assert(nodeParent != null);
			Debug.Assert(btn != null);
			System.Diagnostics.Debug.Assert(btn.Attributes.HasAttribute("ParameterStringOf"));

			bool bError = false;
			if (btn is PELTELOR.ElreVia.VisualElem.IBasicTypeNode2
				&& ((PELTELOR.ElreVia.VisualElem.IBasicTypeNode2) btn).HasFlag(PELTELOR.ElreVia.VisualElem.BasicTypeNodeFlags.InterfaceVarInout))
			{
				bError = true;
				AddCompilerMessagePrecomp("ParameterStringOfOnlyOnInputs_Error_Pattern", true, btn, false, "ParameterStringOf");
			}

			string stValueNameAttr = btn.Attributes.GetAttributeValue("ParameterStringOf");
			if (string.IsNullOrEmpty(stValueNameAttr))
			{
				bError = true;
				AddCompilerMessagePrecomp("ParameterStringOfMissingSource_Error_Pattern", true, btn, false, "ParameterStringOf");
			}

			if (! bError)
			{
				PELTELOR.ElreVia.VisualElem.IBasicTypeNode srcNode = null;
				System.Diagnostics.Debug.Assert(! string.IsNullOrEmpty(stValueNameAttr));
				// Looks only at IBasicTypeNode2 siblings other than btn itself, matching names
				// case-insensitively; the first match wins.
				for (int iNode = 0; iNode < nodeParent.ChildCount; iNode++)
				{
					PELTELOR.ElreVia.VisualElem.IBasicTypeNode2 nd = nodeParent.GetChild(iNode) as PELTELOR.ElreVia.VisualElem.IBasicTypeNode2;
					if (nd != btn
						&& nd != null
						&& string.Compare(nd.Name, stValueNameAttr, StringComparison.OrdinalIgnoreCase) == 0)
					{
						srcNode = nd;
						break;
					}
				}

				if (srcNode == null)
				{
					bError = true;
					AddCompilerMessagePrecomp("ParameterStringOfMissingSourceVar_Error_Pattern", true, btn, false, stValueNameAttr, "ParameterStringOf");
				}

				if (! bError)
				{
					Debug.Assert(srcNode != null);
					string stValueSrc = srcNode.Value != null ? srcNode.Value.ToString() : string.Empty;

					// A source with an empty value produces nothing. Otherwise the value is quoted
					// (through QuotingHelper from V34, plain single quotes before), unless a
					// nested interface mapping supplies a concatenation instead. The statement is
					// registered to the source node.
					if (stValueSrc.Length > 0)
					{
						string concatVal;
						if (CompilerVersions.GE_V34)
						{
							QuotingHelper qh = new QuotingHelper(false);
							concatVal = qh.QuoteLiteral(stValueSrc);

						}
						else
						{
							concatVal = string.Format("'{0}'", stValueSrc);
						}
						string adjustedValue = GenerateNestedVisuInterfaceValue(_itfInfo, stValueSrc);
						if (adjustedValue != null)
						{
							concatVal = adjustedValue;
						}

						AddStatement(string.Format("{0}.{1} := {2};", stInstInfo, btn.Name, concatVal), srcNode);
					}
				}
			}

		}

		/// <summary>
		/// Takes the first identifier token of the value. That token must equal the name of a
		/// variable in the enclosing interface, and some other input variable must have
		/// ParameterStringOf equal to the token. The result concatenates that input with the rest
		/// of the value: a value of token T plus text R, with input sName, gives CONCAT(sName,
		/// 'R'). From V33_1_20 the concat function name comes from the context.
		/// </summary>
		private string GenerateNestedVisuInterfaceValue(VisualizationInterfaceInfo itfInfo, string stValue)
		{
			if (itfInfo == null)
			{
				return null;
			}

			// stValue is the ParameterStringOf's prefix.
			// Try splitting off the prefix.
			// E.g. the 'ParameterStringOf's prefix is 'VISU'.
			// E.g. the value is 'VISU32_DisplayButtonName'
			// 'VISU32_DisplayButtonName' -> 'VISU32', '_DisplayButtonName'

			Debug.Assert(! string.IsNullOrEmpty(stValue)); // attribute value shouldn't be empty!
			var scanner = APEnvironment.LanguageModelMgr.CreateScanner(stValue, false, false, false, false);

			LanguageModel.IToken token;
			if (scanner.GetNext(out token) != LanguageModel.TokenType.Identifier)
			{
				return null;
			}
			string tokenText = scanner.GetTokenText(token);

			// have prefix part of attribute value
			Dictionary<string, VarInfo> dictParamMap = new Dictionary<string, VarInfo>(StringComparer.OrdinalIgnoreCase);
			VarInfo[] itfvars = itfInfo.Variables;

			bool bFoundPrefixIdent = false;
			// A variable whose name matches the token is not added to the map even if it is an
			// input. Duplicate ParameterStringOf values keep the last input; keys match
			// case-insensitively.
			foreach (VarInfo itfvar in  itfvars)
			{
				// try finding prefix part of attribute value among variables of nested visualization
				if (string.Compare(itfvar.name.Trim(), tokenText.Trim(), StringComparison.OrdinalIgnoreCase) == 0)
				{
					// find match!
					bFoundPrefixIdent = true;
				}
				else if (itfvar.vartype == Operator.VarInput)
				{
					string stpos = itfvar.GetAttributeValue("ParameterStringOf");
					if (stpos != null)
					{
						dictParamMap[stpos] = itfvar; // override if duplicate
					}
				}
			}
			VarInfo vi;
			if (bFoundPrefixIdent
				&& dictParamMap.TryGetValue(tokenText, out vi))
			{
				// Removes the token at its scanned offset and length, leaving the suffix text used
				// in the concatenation.
				string valueSuffix = stValue.Remove(token.SourceOffset, token.Length);

				if (CompilerVersions.GE_V33_1_20)
				{
					return string.Format("{2}({0}, '{1}')", vi.name, valueSuffix, _cgContext.Identifiers.StandardConcat);
				}
				else
				{
					return string.Format("CONCAT({0}, '{1}')", vi.name, valueSuffix);
				}
			}
			else
			{
				return null;
			}
		}

		private void HandleMultipleInstancePointer(PELTELOR.ElreVia.VisualElem.IPointerTypeNode pnode, string stCurAccess)
		{
			if (_AssignLocation.InitMethod && m_UsedDynInstances != null)
			{
				PELTELOR.ElreVia.VisualElem.ITypeNode nodeChild = GetPointerChildNode(pnode);

				// The multiple-usage list decides whether the pointer's child needs an address
				// assignment. The statement is registered under the child's node id, not the
				// pointer's.
				if (m_UsedDynInstances.MultipleUsages.IsToAssign(nodeChild))
				{
					string stAssign = string.Format("{0} := ADR({1});", stCurAccess, m_UsedDynInstances.MultipleUsages.GetInstance(nodeChild));
					AddStatement(stAssign, nodeChild);
				}
			}
		}


		private bool HandleNamedObjectAssignment(PELTELOR.ElreVia.VisualElem.IBasicTypeNode btn, string stCurAccess)
		{
			if (btn.Value is PELTELOR.ElreVia.VisualElem.INamedStyleObject)
			{
				PELTELOR.ElreVia.VisualElem.INamedStyleObject so = (PELTELOR.ElreVia.VisualElem.INamedStyleObject) btn.Value;
				string variableName = StylesNamedObjectsHelper.GetNamedObjectIdentifier(so.CanonicalName, true);
				// The fallback value is rendered with the same literal rules as ordinary nodes,
				// through the override parameter.
				string fallbackName = GenerateBasicNodeAssignmentValue(m_Converter, btn, so.FallbackValue, _cgContext.OptionalTypesMap);

				string warning = string.Format(Strings.StyleValueNotDefined_Warning, so.CanonicalName);

				string statement = string.Format(
			"\r\n{{implicit on}}\r\n{{IF defined(variable:{0})}}\r\n\t{1} := {0};\r\n{{ELSE}}\r\n\t{{warning '{2}' show_compile}}\r\n\t{1} := {3};\r\n{{END_IF}}\r\n{{implicit off}}", variableName, stCurAccess, warning, fallbackName);
				AddStatement(statement, btn);

				return true;
			}
			return false;
		}

		private bool HandleVariableWithConversionAssignment(PELTELOR.ElreVia.VisualElem.IBasicTypeNode btn, string stCurAccess)
		{
			PELTELOR.ElreVia.VisualElem.IVariableWithConversion varWithConversion = btn.Value as PELTELOR.ElreVia.VisualElem.IVariableWithConversion;
			if (varWithConversion != null
				&& btn.Attributes.HasAttribute("UnitConversionReadOnly"))
			{
				// Without the language-model helper, false is returned and the node falls through
				// to ordinary value handling.
				if (_cgContext.LMHelp == null)
				{
					return false;
				}

				// The bit-offset flag stays set until a later HandleBitOffsetAssignment that
				// resolves a value consumes it. visit returns before calling that method for this
				// node.
				_bGenerateBitOffsetForVarWithConversion = true;
				this.UsingVarsWithUnitConversion = true;

				// The result is an element of a column array variable, for example column_var_2[i]
				// when m_ColIndex is 2.
				string instvarReal = GetInstanceVariableForColumnName("REAL");

				LanguageModel.IExpression instvarExpr = _cgContext.LMHelp.CreateVarExpr(instvarReal);
				LanguageModel.IExpression stCurAccessExpr = _cgContext.LMHelp.CreateVarExpr(stCurAccess);

				string unitConvPosPragmaPart = string.Empty;
				string variablePosPragmaPart = string.Empty;
				string stStmt = string.Empty;

				if (m_StatementQueue != null)
				{
					variablePosPragmaPart = m_StatementQueue.GetPositionPragma(btn);
					unitConvPosPragmaPart = m_StatementQueue.GetPositionPragmaForUnitConversion(btn);
				}
				else if (m_PositionProvider != null)
				{
					variablePosPragmaPart = m_PositionProvider.GetPositionPragma(btn);
					unitConvPosPragmaPart = m_PositionProvider.GetPositionPragmaForUnitConversion(btn);
				}

				// [instvar]=[conversion].Convert([variable])
				string st = string.Format("{0}{1}.Convert(ANY_TO_REAL({2}{3}))", unitConvPosPragmaPart, varWithConversion.Conversion,
					variablePosPragmaPart, varWithConversion.Variable);

				LanguageModel.IExpression expCall = _cgContext.LMHelp.Builder.ParseExpression(st);
				stStmt = DeleteTrailingNewLine(_cgContext.LMHelp.Builder.CreateAssignmentStatement(null, _cgContext.LMHelp.Duplicate(instvarExpr), expCall).ToString());

				// [btn name] = [instvar]
				stStmt += DeleteTrailingNewLine(_cgContext.LMHelp.CreateAddressAssignStatment(stCurAccessExpr, instvarExpr, false).ToString());
				AddStatement(stStmt, btn);
				// The type assignment describes the REAL instance variable, not the original
				// variable. The valid flag is computed here, but no flag assignment is emitted.
				HandleTypeAssignment(btn, instvarReal);

				if (_blobInitBuilder == null)
				{
					if (_AssignLocation.UpdateMethod)
					{
						m_ValidFlagHelper.OptionalCalculateFlagValue(btn, null);
					}
				}

				return true;
			}
			else
			{
				return false;
			}
		}


		/// <summary>
		/// Set by the unit-conversion handler and cleared when the bit-offset handler uses its
		/// conversion form.
		/// </summary>
		private bool _bGenerateBitOffsetForVarWithConversion;

		/// <summary>
		/// Handle AllocateText attribute
		/// </summary>
		/// <param name="btn"></param>
		/// <param name="stCurAccess"></param>
		/// <returns></returns>
		private bool HandleTextStringAssignment(PELTELOR.ElreVia.VisualElem.IBasicTypeNode btn, string stCurAccess)
		{
			// Applies only in init methods to AllocateText nodes. If the text instance list has no
			// string instance, it returns false and ordinary assignment handling continues.
			if (btn != null && _AssignLocation.InitMethod && Utilities.NodeHasOldAttribute(btn, CommonAttributes.AllocateText, "AllocateText"))
			{
				string stInstance = m_UsedDynInstances.GetStringInstance(btn);

				if (stInstance != null)
				{
					string stAssign = string.Format("{0} := ADR({1});", stCurAccess, stInstance);

					AddStatement(stAssign, btn);
					return true;
				}
			} 
			return false;
		}

		/// <summary>
		/// Handle BitOffset attribute
		/// </summary>
		/// <param name="node"></param>
		/// <param name="stCurAccess"></param>
		/// <returns></returns>
		private bool HandleBitOffsetAssignment(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, string stCurAccess)
		{
			string stValue = null;
			string stBitOffsetVar;
			// Returns true for every node with a bit offset variable, which suppresses ordinary
			// assignment. Statements are generated only when the active profile reports language
			// model version 1.0 or higher (from V341).
			if (Utilities.NodeGetBitOffset(node, _cgContext.LanguageModelVersionCombined, out stBitOffsetVar))
			{
				if (CompilerVersions.GE_V341
					&& APEnvironment.VisualizationProfileMgr.ActiveProfile != null
					&& APEnvironment.VisualizationProfileMgr.ActiveProfile is VisualElemRepository.Profiles.IVisualizationProfile3
					&& ((VisualElemRepository.Profiles.IVisualizationProfile3)APEnvironment.VisualizationProfileMgr.ActiveProfile).ProfileInfo2.LanguageModelVersionInfo.GE(1, 0))
				{
					PELTELOR.ElreVia.VisualElem.ITypeNode nodeParent = node.Parent;
					if (nodeParent != null && _AssignLocation.UpdateMethod)
					{
						// In update methods the value comes from the parent's child whose name
						// matches the bit offset variable case-insensitively. A text list enum
						// value is rendered from its name. The loop does not stop, so the last
						// match wins.
						foreach (PELTELOR.ElreVia.VisualElem.ITypeNode nd in nodeParent)
						{
							if (nd.Name.ToLowerInvariant().Equals(stBitOffsetVar.ToLowerInvariant())
								&& nd is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
							{
								var twText = ((PELTELOR.ElreVia.VisualElem.IBasicTypeNode) nd).Value as PELTELOR.ElreVia.TextList.ITextListEnumerationInfo;
								if (twText != null)
								{
									// variable is of textlist enum
									stValue = GenerateBasicNodeAssignmentValue(m_Converter, (PELTELOR.ElreVia.VisualElem.IBasicTypeNode) nd,
										twText.Name, _cgContext.OptionalTypesMap);
								}
								else
								{
									stValue = GenerateBasicNodeAssignmentValue(
										m_Converter, (PELTELOR.ElreVia.VisualElem.IBasicTypeNode) nd, null, _cgContext.OptionalTypesMap, _cgContext);
								}
							}
						}
					}
					else if (_tnt != null)
					{
						// Otherwise the value comes from the top-level nodes of the type node
						// tree, again with the last matching name winning.
						foreach (PELTELOR.ElreVia.VisualElem.ITypeNode nd in _tnt.TypeNodes)
						{
							if (nd.Name.ToLowerInvariant().Equals(stBitOffsetVar.ToLowerInvariant())
								&& nd is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
							{
								stValue = GenerateBasicNodeAssignmentValue(
									m_Converter, (PELTELOR.ElreVia.VisualElem.IBasicTypeNode) nd, _cgContext.OptionalTypesMap);
							}
						}
					}

					if (stValue != null)
					{
						// The unit-conversion form emits two statements. First a temporary gets
						// BitOffsetAndMask applied to the value, a pointer-offset temporary and
						// the path. Then the prefixed bit offset variable is set to RExp of itself
						// and the pointer offset converted from UINT to INT.
						if (_bGenerateBitOffsetForVarWithConversion)
						{
							_bGenerateBitOffsetForVarWithConversion = false;

							// [varInstance]=__bitoffset_and_mask([outvar], [bitoffsetvar], [mask])
							// [btn name] = [varInstance] >> INT#(__bitoffset)
							LanguageModel.IExpression outVarExpr = _cgContext.LMHelp.CreateVarExpr(stCurAccess);
							LanguageModel.IExpression bitOffsetVarExpr = _cgContext.LMHelp.Builder.ParseExpression(stValue);

							LanguageModel.IExpression dummyExpr = _cgContext.LMHelp.CreateVarExpr("_visu_temporary_booldummy");
							LanguageModel.IExpression pointerOffsetExpr = _cgContext.LMHelp.CreateVarExpr("_visu_temporary_pointeroffset");

							AddStatement(DeleteTrailingNewLine(
								_cgContext.LMHelp.Builder.CreateAssignmentStatement(null, dummyExpr,
									_cgContext.LMHelp.CreateOperatorExpression(null, LanguageModel.Operator.BitOffsetAndMask, bitOffsetVarExpr, pointerOffsetExpr, outVarExpr)).ToString()), node);

							string varName = string.Empty;
							if (m_VarAccess.Count > 0)
								varName = (string) m_VarAccess.Peek();

							varName += stBitOffsetVar;

							LanguageModel.IExpression btnNameExpr = _cgContext.LMHelp.CreateVarExpr(varName);
							LanguageModel.IExpression intbitoffsetExpr =
								_cgContext.LMHelp.Builder.CreateOperatorExpression(null,
									LanguageModel.Operator.RExp, _cgContext.LMHelp.Duplicate(btnNameExpr),
									_cgContext.LMHelp.Builder.CreateConversionExpression(null, LanguageModel.TypeClass.Int,
										LanguageModel.TypeClass.UInt, pointerOffsetExpr));
							AddStatement(DeleteTrailingNewLine(
								_cgContext.LMHelp.Builder.CreateAssignmentStatement
								(null, btnNameExpr,
									intbitoffsetExpr).ToString()), node);
						}
						else
						{
							// For example, path inst.x with value v gives "inst.x :=
							// __bitoffset(v);".
							string st = string.Format("{0} := __bitoffset({1});", stCurAccess, stValue);
							AddStatement(st, node);
						}
					}
				}
				return true;
			}
			return false;
		}

		private string DeleteTrailingNewLine(string stCodeLine)
		{
			// Removes one trailing CRLF only; a lone LF or several line breaks are left as they
			// are.
			if ((stCodeLine != null) && (stCodeLine != String.Empty) && (stCodeLine.EndsWith("\r\n")))
			{
				stCodeLine = stCodeLine.Remove(stCodeLine.Length - 2, 2);
			}
			return stCodeLine;
		}

		private void AddStatement(string st, PELTELOR.ElreVia.VisualElem.ITypeNode node)
		{
			if (st != null)
			{
				// Handle special case for columns when separate var assignment is active
				if (LanguageModelUtils.MustOmitColumnVarAssign(node))
				{
					if (m_StatementQueue != null)
					{
						m_StatementQueue.Enqueue(m_StatementQueue.GetPositionPragma(node) + st);
					}

					return;
				}

				if (node != null)
				{
					_Statements.AddStatement(st, node.IdNumber);
				}
				else
				{
					_Statements.AddStatement(st);
				}
			}
		}

		/// <summary>
		/// A pointer node is expected to have exactly one child; this is asserted in debug builds,
		/// and the first child is returned.
		/// </summary>
		private PELTELOR.ElreVia.VisualElem.ITypeNode GetPointerChildNode(PELTELOR.ElreVia.VisualElem.IPointerTypeNode pnode)
		{
			IEnumerator enumChildren = pnode.GetEnumerator();
			bool bHasChild = enumChildren.MoveNext();
			Debug.Assert(bHasChild);
			PELTELOR.ElreVia.VisualElem.ITypeNode node = (PELTELOR.ElreVia.VisualElem.ITypeNode) enumChildren.Current;
			Debug.Assert(! enumChildren.MoveNext());
			return node;
		}
		/// <summary>
		/// Depth-first and in tree order, collects the basic nodes whose value text is not empty. A
		/// basic node passed in directly yields itself or nothing.
		/// </summary>
		private PELTELOR.ElreVia.VisualElem.IBasicTypeNode[] FindUsedChildBasicTypenodes(PELTELOR.ElreVia.VisualElem.ITypeNode tnParent)
		{
			Debug.Assert(tnParent != null);
			if (tnParent is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
			{
				PELTELOR.ElreVia.VisualElem.IBasicTypeNode btn = (PELTELOR.ElreVia.VisualElem.IBasicTypeNode) tnParent;

				if (btn.Value != null && btn.Value.ToString().Length > 0)
				{
					return new PELTELOR.ElreVia.VisualElem.IBasicTypeNode[] { tnParent as PELTELOR.ElreVia.VisualElem.IBasicTypeNode };
				}
				else
				{
					return new PELTELOR.ElreVia.VisualElem.IBasicTypeNode[0];
				}
			}
			else
			{
				ArrayList al = new ArrayList();
				foreach (PELTELOR.ElreVia.VisualElem.ITypeNode node in tnParent)
				{
					al.AddRange(FindUsedChildBasicTypenodes(node));
				}
				PELTELOR.ElreVia.VisualElem.IBasicTypeNode[] btn = new PELTELOR.ElreVia.VisualElem.IBasicTypeNode[al.Count];
				al.CopyTo(btn);
				return btn;
			}
		}

		/// <summary>
		/// Create a new instance variable of given type. This instance will be added to the
		/// default declaration of fb parameter which has been given in the constructor of the visitor.
		/// The name is numbered that the different instances with the same type may exist together and get
		/// a unique name. There will be a distinct instance count for each type.
		/// </summary>
		/// <param name="stType">Data Type of Instance</param>
		/// <returns>Name of the created instance</returns>
		private string AddInstanceVariable(string stType, PELTELOR.ElreVia.VisualElem.IBasicTypeNode node)
		{
			// Mark the method as using instance lazies if the type is lazy
			if (stType == "__LAZY")
				_bMarkMethodAsUsingInstanceLazies = true;

			Debug.Assert(_fbGen != null);
			// The name comes from the declaration's unique-name generator with base "instvar". For
			// columns whose variable assignment is done separately the name is returned without
			// being declared.
			string stUniqueVarname = _fbGen.Declaration.GetUniqueVarName("instvar");
			if (!LanguageModelUtils.MustOmitColumnVarAssign(node))
			{
				_fbGen.Declaration.AddVariable(Operator.VarLocal, stType, stUniqueVarname);
			}
			return stUniqueVarname;
		}
		private string GetInstanceVariableForColumnName(string stType)
		{
			Debug.Assert(_fbGen != null);
			// Declares column_var_N as a local on each call and returns the element expression
			// indexed by i.
			string instVarName = string.Format("column_var_{0}", m_ColIndex);
			_fbGen.Declaration.AddVariable(Operator.VarLocal, stType, instVarName);
			instVarName = string.Format("{0}[i]", instVarName);
			return instVarName;
		}

		/// <summary>
		/// Parses the text as a standalone expression. Throws NotSupportedException when the
		/// created parser lacks IParser2.
		/// </summary>
		private LanguageModel.IExpression GetExpression(string stExpr)
		{
			Debug.Assert(stExpr != null);

			LanguageModel.IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stExpr, false, false, false, false);
			LanguageModel.IParser2 p = APEnvironment.LanguageModelMgr.CreateParser(scanner) as LanguageModel.IParser2;
			if (p == null)
				throw new NotSupportedException("IParser2");
			LanguageModel.IExpression exp = p.ParseExpression();
			return exp;
		}

		private void GenerateAssignment(string stCurAccess, string stValue, string stForcedType, bool xIsLiteralString, PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, ref string stAssign)
		{
			string stTypeCheckAssert = string.Empty;
			if (stForcedType != null)
			{
				string errorText = string.Format(APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "WrongExpressionType_Error"), stValue, stForcedType);
				if (CompilerVersions.LT_V32) // Use old check because the used var could be defined on AS/SL/IEC
				{
					stTypeCheckAssert = string.Format("{{assert(hastype(variable:{0}, {1}), '{2}')}}", stValue, stForcedType, errorText);
				}
				else if (CompilerVersions.LT_V34_2 || ! stForcedType.ToLowerInvariant().Equals("bool")) 
				{
					stTypeCheckAssert = string.Format("{{assert(hastype(variable:{0}, {1}) OR hastype(variable:{0}, REFERENCE TO {1}), '{2}')}}", stValue, stForcedType, errorText);
				}
				else
				{
					// allow BIT to be used for BOOL
					stTypeCheckAssert = string.Format("{{assert(hastype(variable:{0}, {1}) OR hastype(variable:{0}, REFERENCE TO {1}) OR hastype(variable:{0}, BIT) OR hastype(variable:{0}, REFERENCE TO BIT), '{2}')}}", stValue, stForcedType, errorText);
				}
			}

			// The lazy property form is used only when all of these hold: V34_4, a profile
			// reporting language model version 2.0 or higher, general property support, the
			// OptionalPropertyAssign attribute, and a value that is not a literal string.
			if (CompilerVersions.GE_V34_4
				&& APEnvironment.VisualizationProfileMgr.ActiveProfile != null
				&& APEnvironment.VisualizationProfileMgr.ActiveProfile is VisualElemRepository.Profiles.IVisualizationProfile3
				&& ((VisualElemRepository.Profiles.IVisualizationProfile3)APEnvironment.VisualizationProfileMgr.ActiveProfile).ProfileInfo2.LanguageModelVersionInfo.GE(2, 0)
				&& VisualOptionsWatcher.Singleton.GeneralPropertySupport
				&& node.Attributes.HasAttribute("OptionalPropertyAssign") 
				&& !xIsLiteralString
				)
			{
				string stRef = AddInstanceVariable("__LAZY", node);

				// stCurAccess := ADR(stRef);
				stAssign = string.Format("__PROPERTYINFO({0}, {1});\n{2}{3}{4} := ADR({1});", stValue, stRef, stTypeCheckAssert, Environment.NewLine, stCurAccess);
			}
			else
			{
				// Without a forced type the assert text is empty, so the statement starts with a
				// line break followed by "path := ADR(value);".
				stAssign = string.Format("{0}{1}{2} := ADR({3});", stTypeCheckAssert, Environment.NewLine, stCurAccess, stValue);
			}
		}
		private void GenerateAssignmentNumericLiteral(string stCurAccess, string stValue, bool bOnlyVarAccess, PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, ref string stAssign)
		{
			// Unless only variable access is allowed, the literal is stored in a new __LAZY
			// variable and its address assigned. For example, value 5 with instvar3 gives
			// "instvar3 := 5;" and then "path := ADR(instvar3);". From V35, "1" and "0" become
			// INT#1 and INT#0, lazy type inference is switched off around the ADR, and the type
			// assignment targets the variable.
			if (!bOnlyVarAccess)
			{
				// Replace literal by var access to var having the literal as init value

				// iTest := 0;
				// stCurAccess := ADR(iTest);
				string stRef = AddInstanceVariable("__LAZY", node);
				if (CompilerVersions.GE_V35)
				{
					if (stValue == "1" || stValue == "0")
					{
						// add type prefix for "1", "0", depending on profile
						stValue = "INT#" + stValue;
					}
					stAssign =
						string.Format("{0} := {1};\r\n{{lazytypeinference off}}\r\n{2} := ADR({0});\r\n{{lazytypeinference on}}",
							stRef, stValue, stCurAccess);
					this.HandleTypeAssignment(node, stRef);

				}
				else
				{
					stAssign =
						string.Format("{0} := {1};\n{2} := ADR({0});", stRef, stValue, stCurAccess);
				}
			}
			else
			{
				stAssign = GetCompilerMessage("OnlyVariableAllowed_Error", true, new object[0]);
			}
		}

		private string GenerateAssignAddress(string stCurAccess, string stValue, bool bOnlyVarAccess, string stForcedType, PELTELOR.ElreVia.VisualElem.IBasicTypeNode node)
		{
			Debug.Assert(stValue != null);
			string stAssign = null;
			LanguageModel.IExpression exptemp = GetExpression(stValue);

			LanguageModel.ILiteralExpression litexp = exptemp as LanguageModel.ILiteralExpression;
			bool bIsLiteralString = false;
			if (litexp != null)
			{
				// A literal counts as a string when reading StringValue does not throw.
				try
				{
					string dummy = litexp.StringValue;
					bIsLiteralString = true;
				}
				catch
				{
				}
			}

			// Variable, component, index, global-scope and dereference expressions take their
			// address directly. Since && binds tighter than ||, the TextListEnumName case requires
			// a literal string. Everything else, such as numeric literals or calls, goes through a
			// temporary variable.
			if (exptemp is LanguageModel.IVariableExpression
				|| exptemp is LanguageModel.ICompoAccessExpression
				|| exptemp is LanguageModel.IIndexAccessExpression
				|| exptemp is LanguageModel.IGlobalScopeExpression
				|| exptemp is LanguageModel.IDeRefAccessExpression
				|| node.Attributes != null && node.Attributes.HasAttribute("TextListEnumName")
				&& bIsLiteralString
				)
			{
				GenerateAssignment(stCurAccess, stValue, stForcedType, bIsLiteralString, node, ref stAssign);
			}
			else
			{
				GenerateAssignmentNumericLiteral(stCurAccess, stValue, bOnlyVarAccess, node, ref stAssign);
			}
      
			return stAssign;
		}

		private void HandleTypeAssignment(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, string stValue)
		{
			if (stValue == null || stValue.Length == 0)
				//stop if no value is given
				return;

			if (!Utilities.NodeHasOldAttribute(node, CommonAttributes.TypeAssignSource, "TypeAssignSource"))
				// nothing to do
				return;

			string stTypeAssignSourceAttrValue = node.Attributes.GetAttributeValue("TypeAssignSource");
			if (stTypeAssignSourceAttrValue.Length == 0)
			{
				AddCompilerMessage("TypeAssignmentAttributeNoValue_Warning", false, node, node.Name);
				return;
			}

			PELTELOR.ElreVia.VisualElem.IBasicTypeNode destNode = this.FindBasicTypeNodeByAssignDest(node, stTypeAssignSourceAttrValue, "TypeAssignDest");

			if (destNode == null)
			{
				AddCompilerMessage("TypeAssignmentDestinationNotFound_Warning", false, node, stTypeAssignSourceAttrValue, node.Name);
				return;
			}

			if (destNode.Attributes.HasAttribute("TypeAssignUseSystemTypeClass"))
			{
				destNode.Value = string.Format("__TYPEOF({0})", stValue);
			}
			else if (CompilerVersions.GE_V35_2)
			{
				destNode.Value = string.Format("INT_TO_DWORD({1}(__TYPEOF({0})))", stValue, _cgContext.Identifiers.Visu_FctGetVisuType);
			}
			else
			{
				destNode.Value = string.Format("{1}(__TYPEOF({0}))", stValue, _cgContext.Identifiers.Visu_FctGetVisuType);
			}

			
			return;
		}

		/// <summary>
		/// Works the same way as the type assignment, but writes SIZEOF(value) into the node marked
		/// SizeAssignDest.
		/// </summary>
		private void HandleSizeAssignment(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, string stValue)
		{
			if (stValue == null || stValue.Length == 0)
				//stop if no value is given
				return;

			if (!Utilities.NodeHasOldAttribute(node, CommonAttributes.SizeAssignSource, "SizeAssignSource"))
				// nothing to do
				return;

			string stSizeAssignSourceAttrValue = node.Attributes.GetAttributeValue("SizeAssignSource");
			if (stSizeAssignSourceAttrValue.Length == 0)
			{
				AddCompilerMessage("SizeAssignmentAttributeNoValue_Warning", false, node, node.Name);
				return;
			}

			PELTELOR.ElreVia.VisualElem.IBasicTypeNode destNode = this.FindBasicTypeNodeByAssignDest(node, stSizeAssignSourceAttrValue, "SizeAssignDest");

			if (destNode == null)
			{
				AddCompilerMessage("SizeAssignmentDestinationNotFound_Warning", false, node, stSizeAssignSourceAttrValue, node.Name);
				return;
			}
			destNode.Value = string.Format("SIZEOF({0})", stValue);
		}

		/// <summary>
		/// Sets stValue to the enumeration's name and writes the quoted enumeration type into the
		/// first sibling carrying TextListEnumName. With no such sibling only stValue changes.
		/// </summary>
		private void HandleTextListEnumeration(PELTELOR.ElreVia.VisualElem.IBasicTypeNode node, ref string stValue)
		{
			if (node != null)
			{
				PELTELOR.ElreVia.TextList.ITextListEnumerationInfo twText = node.Value as PELTELOR.ElreVia.TextList.ITextListEnumerationInfo;
				if (twText != null)
				{
					// variable is of textlist enum)
					stValue = twText.Name;

					// get expression var which stores the associated text constant
					for (int iNode = 0; iNode < node.Parent.ChildCount; iNode++)
					{
						PELTELOR.ElreVia.VisualElem.ITypeNode nd = node.Parent.GetChild(iNode);
						if (nd.Attributes != null 
							&& nd.Attributes.HasAttribute("TextListEnumName") 
							&& nd is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
						{

							// we are done
							((PELTELOR.ElreVia.VisualElem.IBasicTypeNode) nd).Value = string.Format("'{0}'", twText.Type);
							return;
						}
					}
				}
			}
		}

		/// <summary>
		/// Finds the node which matches the given nodeSource parent node sibling relationship with TypeAssignDest attribute
		/// or SizeAssignDest depending on the given nodeSource Attribute
		/// </summary>
		/// <param name="nodeSource"></param>
		/// <param name="stTypeAssignDest"></param>
		/// <param name="stAttribute"></param>
		/// <returns></returns>
		private PELTELOR.ElreVia.VisualElem.IBasicTypeNode FindBasicTypeNodeByAssignDest(PELTELOR.ElreVia.VisualElem.ITypeNode nodeSource, string stTypeAssignDest, string stAttribute)
		{
			// Searches only siblings after nodeSource: basic nodes directly, other subtrees
			// depth-first. It then repeats from the parent, whose later siblings come next, up to
			// the root. Attribute values are compared with string.Compare's default options, so
			// case matters.
			PELTELOR.ElreVia.VisualElem.ITypeNode nodeParent = nodeSource.Parent;
			if (nodeParent == null)
				// root node: no match found
				return null;

			// lookup any node with TypeAssignDest attribute which sits right after nodeSource
			bool bNodeSourceFound = false;
			foreach (PELTELOR.ElreVia.VisualElem.ITypeNode node in nodeParent)
			{
				if (!bNodeSourceFound)
				{
					if (object.ReferenceEquals(nodeSource, node))
						// mark, such that next node is checked if it is a basic type node
						bNodeSourceFound = true;

					continue;
				}

				if (node is PELTELOR.ElreVia.VisualElem.IBasicTypeNode)
				{
					if (IsBasicTypeNodeWithAssignDest(node, stTypeAssignDest, stAttribute))
						return (PELTELOR.ElreVia.VisualElem.IBasicTypeNode) node;
				}
				else
				{
					// search for a basic type node with TypeAssignDest in the subtree
					PELTELOR.ElreVia.VisualElem.IBasicTypeNode result = FindBasicTypeNodeByAssignDestInSubtree(node, stTypeAssignDest, stAttribute);
					if (result != null)
						return result;
				}
			}

			// recurse upwards
			return FindBasicTypeNodeByAssignDest(nodeParent, stTypeAssignDest, stAttribute);
		}

		private PELTELOR.ElreVia.VisualElem.IBasicTypeNode FindBasicTypeNodeByAssignDestInSubtree(PELTELOR.ElreVia.VisualElem.ITypeNode tnSubtree, string stAssignDest, string stAttribute)
		{
			// Pre-order, depth-first search; the first match found is returned.
			foreach (PELTELOR.ElreVia.VisualElem.ITypeNode node in tnSubtree)
			{
				if (IsBasicTypeNodeWithAssignDest(node, stAssignDest, stAttribute))
					return (PELTELOR.ElreVia.VisualElem.IBasicTypeNode) node;

				// search for a basic type node with TypeAssignDest in the subtree
				PELTELOR.ElreVia.VisualElem.IBasicTypeNode result = FindBasicTypeNodeByAssignDestInSubtree(node, stAssignDest, stAttribute);
				if (result != null)
					return result;
			}
			return null;
		}

		/// <summary>
		/// True if it's an basic typenode and has TypeAssignDest with given value.
		/// </summary>
		/// <param name="tn"></param>
		/// <param name="stAssignDest"></param>
		/// <param name="stAttribute"></param>
		/// <returns></returns>
		private bool IsBasicTypeNodeWithAssignDest(PELTELOR.ElreVia.VisualElem.ITypeNode tn, string stAssignDest, string stAttribute)
		{
			// Only the two attribute names TypeAssignDest and SizeAssignDest are recognized; any
			// other name returns false.
			if (! (tn is PELTELOR.ElreVia.VisualElem.IBasicTypeNode))
				return false;
			if (stAttribute == "TypeAssignDest")
			{
				if (!Utilities.NodeHasOldAttribute(tn, CommonAttributes.TypeAssignDest, "TypeAssignDest"))
					return false;
				return 0 == string.Compare(tn.Attributes.GetAttributeValue("TypeAssignDest"), stAssignDest);
			}
			else if (stAttribute == "SizeAssignDest")
			{
				if (!Utilities.NodeHasOldAttribute(tn, CommonAttributes.SizeAssignDest, "SizeAssignDest"))
					return false;
				return 0 == string.Compare(tn.Attributes.GetAttributeValue("SizeAssignDest"), stAssignDest);
			}
			else
				return false;
		}

		private void AddCompilerMessage(string stResource, bool bError, PELTELOR.ElreVia.VisualElem.ITypeNode node, params object[] data)
		{
			// Passes bShowPrecompile as true, so these messages carry no show_compile suffix.
			AddStatement(GetCompilerMessage(stResource, bError, data), node);
		}

		private void AddCompilerMessagePrecomp(string stResource, bool bError, PELTELOR.ElreVia.VisualElem.ITypeNode node, bool bShowPrecompile, params object[] data)
		{
			AddStatement(GetCompilerMessagePrecomp(stResource, bError, bShowPrecompile, data), node);
		}


		private string GetCompilerMessage(string stResource, bool bError, params object[] data)
		{
			return GetCompilerMessagePrecomp(stResource, bError, true, data);
		}
		private string GetCompilerMessagePrecomp(string stResource, bool bError, bool bShowPrecompile, params object[] data)
		{
			string stVal = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), stResource);
			Debug.Assert(stVal != null);
			string stPragmaMsgStart = bError ? "error" : "warning";
			string stMessage = string.Format(stVal, data);

			// For example, an error with message X and bShowPrecompile false gives "{error 'X'
			// show_compile}"; with true it gives "{error 'X' }". The resource text is formatted
			// with data first, so its placeholders must match the arguments given.
			return string.Format("{{{0} '{1}' {2}}}", stPragmaMsgStart, stMessage, bShowPrecompile ? "" : "show_compile");
		}
	}
	#endregion
}
