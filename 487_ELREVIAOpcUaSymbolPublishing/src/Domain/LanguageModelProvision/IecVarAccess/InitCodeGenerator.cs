/*
 * Generates IEC Structured Text initialization code and global variable declarations that describe
 * a tree of branch and variable nodes and their type descriptions, acting as a visitor that a tree
 * walker drives. Each Visit method declares one or more variables in the shared LmGvl and appends
 * assignment statements through ST to the statement creator. The statements link nodes by address
 * or reference to other GVL variables, written as the GVL name plus an implicit variable name.
 * Branch children and user-defined members are sorted by lower-case name with ordinal comparison
 * before they are written to their sorted arrays. An optional AdditionalInitCodeProvider lets
 * callers add statements for branches, variables, structs, POUs, enums, methods and struct
 * members.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;
using ELREVIA.OpcUaDataModel.Domain.IecTypeMapping;
using ELREVIA.OpcUaInformationModelRepository.Domain.NodeModel;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.Nodes;
using ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess.TypeDescription;

namespace ELREVIA.OpcUaSymbolPublishing.Domain.LanguageModelProvision.IecVarAccess
{
	/// <summary>
	/// Keeps no per-visit state beyond the injected GVL, statement sink, encoding helper and
	/// optional provider, so the generated text depends on the order in which the walker calls the
	/// Visit methods.
	/// </summary>
	internal class InitCodeGenerator : INodeAndTypeTreeVisitor
	{
		/// <summary>
		/// Optional hook; when null, the visit methods emit only their own statements. Most callers
		/// of it run it as their last step. For struct members it runs before the component pointer
		/// entry is written.
		/// </summary>
		public IIecVarAccessInitCodeProvider AdditionalInitCodeProvider { get; set; }

		public InitCodeGenerator(IInitCodeStatementCreator initCodeStatement, LmGvl lmGvl)
		{
			this._lmGvl = lmGvl;
			this._initCodeStatement = initCodeStatement;
			// The helper is taken from APEnvironment once and reused for encoding display names
			// and member names of leaves and struct components.
			this._stringEncodingHelper = APEnvironment.CreateStringEncodingHelper();
		}

		public void Visit(IBranchTreeNode branch)
		{
			// Variables and sub-branches are merged into one list and sorted by lower-case name,
			// so the child index does not depend on the node kind. For example, children named
			// "b", "A" and "c" end up at indices 0, 1 and 2 as "A", "b" and "c".
			IIecVarAccessNode[] children = this.AlphabeticallySortedList(branch.VariableNodes.Cast<IIecVarAccessNode>().Concat(branch.Branches)).ToArray<IIecVarAccessNode>();
			// Declarations go to the GVL and statements go to the statement creator. Both use the
			// same sorted array, so the declared array bound always matches the child count and
			// indices that CodeForBranch writes.
			this.DeclareVariables(branch, children);
			this.CodeForBranch(branch, children);
			IIecVarAccessInitCodeProvider additionalInitCodeProvider = this.AdditionalInitCodeProvider;
			if (additionalInitCodeProvider == null)
			{
				return;
			}
			additionalInitCodeProvider.ForBranch(branch);
		}

		public void Visit(IVariableNode variable)
		{
			// The leaf's _Father points at the parent branch's GVL variable. That variable is
			// declared when the branch itself is visited.
			string nameOfParentLmNode = ((IIecVarAccessNode)variable.Father).ImplicitLmVariableName;
			this._lmGvl.AddVariable(variable.ImplicitLmVariableName, "SymbolicVarsBase.LeafTreeNodeOpcUA");
			string variableIdentifierAccess = this._lmGvl.Name + "." + variable.ImplicitLmVariableName;
			// The display name is encoded to a single-byte UTF-8 string before it is placed inside
			// the quoted ST string literal.
			this.ST(variableIdentifierAccess + "._pstName := ADR('" + this._stringEncodingHelper.EncodeToSingleByteUTF8String(variable.DisplayName) + "');");
			this.ST(string.Concat(new string[]
			{
				variableIdentifierAccess,
				"._Father := ADR(",
				this._lmGvl.Name,
				".",
				nameOfParentLmNode,
				");"
			}));
			// REF= binds the leaf to its type description's GVL variable, so that description must
			// also be declared in this GVL by one of the type visits.
			this.ST(string.Concat(new string[]
			{
				variableIdentifierAccess,
				"._ITypeDesc REF= ",
				this._lmGvl.Name,
				".",
				variable.TypeDesc.ImplicitVariableName,
				";"
			}));
			// The effective access is converted to its numeric IEC code and wrapped in TO_BYTE to
			// fit the byte-sized field.
			this.ST(variableIdentifierAccess + "._accessRights := TO_BYTE(" + variable.EffectiveAccess.ToIecVarAccessCode() + ");");
			this.ST(variableIdentifierAccess + "._eNamespaceNodeFlags := IecVarAccess_Interfaces.NamespaceNodeFlags.SigTypeProgram OR IecVarAccess_Interfaces.NamespaceNodeFlags.ExportedVariable;");
			// VariablePath is inserted unchanged inside ADR, so it must be a valid variable
			// expression in the compiled application.
			this.ST(variableIdentifierAccess + "._pAddress := ADR(" + variable.VariablePath + ");");
			IIecVarAccessInitCodeProvider additionalInitCodeProvider = this.AdditionalInitCodeProvider;
			if (additionalInitCodeProvider == null)
			{
				return;
			}
			additionalInitCodeProvider.ForVariable(variable, variableIdentifierAccess);
		}

		/// <summary>
		/// Writes the address of each description into _typeList in enumeration order, then
		/// declares the list with the counted length. For example, three descriptions produce
		/// indices 0, 1 and 2 and then AddTypeList(3).
		/// </summary>
		public void Visit(IEnumerable<IIecVarAccessTypeDesc> typeDescriptions)
		{
			int length = 0;
			foreach (IIecVarAccessTypeDesc typeDesc in typeDescriptions)
			{
				this.ST(string.Format("{0}.{1}[{2}] := ADR({3}.{4});", new object[]
				{
					this._lmGvl.Name,
					"_typeList",
					length++,
					this._lmGvl.Name,
					typeDesc.ImplicitVariableName
				}));
			}
			this._lmGvl.AddTypeList(length);
		}

		/// <summary>
		/// Describes a fixed-size array: it links the element type, writes native and client sizes
		/// and the dimension count, then writes one range per dimension.
		/// </summary>
		public void Visit(ITypeDescArray typeDesc)
		{
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_Array");
			this.ST(string.Concat(new string[]
			{
				this._lmGvl.Name,
				".",
				typeDesc.ImplicitVariableName,
				"._IBaseTypeDesc REF= ",
				this._lmGvl.Name,
				".",
				typeDesc.BaseTypeDesc.ImplicitVariableName,
				";"
			}));
			this.ST(string.Format("{0}.{1}._dwNativeSize := {2};", this._lmGvl.Name, typeDesc.ImplicitVariableName, typeDesc.NativeTypeSize));
			this.ST(string.Format("{0}.{1}._dwSize := {2};", this._lmGvl.Name, typeDesc.ImplicitVariableName, typeDesc.ClientTypeSize));
			this.ST(string.Format("{0}.{1}._iDimensions := {2};", this._lmGvl.Name, typeDesc.ImplicitVariableName, typeDesc.DimensionCount));
			// Each dimension is written as the zero-based range 0..dim-1, indexed by its position
			// in Dimensions. For example, a dimension of 5 gives MinRange 0 and MaxRange 4.
			int index = 0;
            foreach(var dim in typeDesc.Dimensions)
            {
				this.ST(string.Format("{0}.{1}._Dimension[{2}].MinRange := {3};", new object[]
				{
					this._lmGvl.Name,
					typeDesc.ImplicitVariableName,
					index,
					0
				}));
				this.ST(string.Format("{0}.{1}._Dimension[{2}].MaxRange := {3};", new object[]
				{
					this._lmGvl.Name,
					typeDesc.ImplicitVariableName,
					index,
					dim - 1
				}));
				index++;
            }
		}

		/// <summary>
		/// Variable-length arrays get no per-dimension ranges. Instead they reference a separate
		/// dimension-info type description and record that info's stack offset.
		/// </summary>
		public void Visit(ITypeDescVarLenArray typeDesc)
		{
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName, "IecVarAccessLibrary.SymbolicVarsBase.TypeDesc_VarLenArray");
			this.ST(string.Concat(new string[]
			{
				this._lmGvl.Name,
				".",
				typeDesc.ImplicitVariableName,
				"._IBaseTypeDesc REF= ",
				this._lmGvl.Name,
				".",
				typeDesc.BaseTypeDesc.ImplicitVariableName,
				";"
			}));
			this.ST(string.Concat(new string[]
			{
				this._lmGvl.Name,
				".",
				typeDesc.ImplicitVariableName,
				"._IDimInfoTypeDesc REF= ",
				this._lmGvl.Name,
				".",
				typeDesc.DimensionInfoTypeDesc.ImplicitVariableName,
				";"
			}));
			this.ST(string.Format("{0}.{1}._iDimensions := {2};", this._lmGvl.Name, typeDesc.ImplicitVariableName, typeDesc.DimensionCount));
			this.ST(string.Format("{0}.{1}._dimInfoOffset := {2};", this._lmGvl.Name, typeDesc.ImplicitVariableName, typeDesc.DimensionInfoVarStackOffset));
		}

		public void Visit(ITypeDescSimple typeDesc)
		{
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName, "SymbolicVarsBase.TypeDesc_Simple");
			// The TypeClass enum value is written as its integer, not as a symbolic name.
			this.ST(string.Format("{0}.{1}._typeClass := {2};", this._lmGvl.Name, typeDesc.ImplicitVariableName, (int)typeDesc.TypeClass));
			this.ST(string.Format("{0}.{1}._dwSize := {2};", this._lmGvl.Name, typeDesc.ImplicitVariableName, typeDesc.ClientTypeSize));
		}

		public void Visit(ITypeDescOpcUaBuiltIn typeDesc)
		{
			// typeDesc.Name is appended to the OpcUaType_ prefix, so it must match a member suffix
			// of OpcUa_BuiltInType in the target library.
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName, "SymbolicVarsBase.TypeDesc_OpcUaBuiltInType");
			this.ST(string.Concat(new string[]
			{
				this._lmGvl.Name,
				".",
				typeDesc.ImplicitVariableName,
				"._builtInType := OpcUa_BuiltInType.OpcUaType_",
				typeDesc.Name,
				";"
			}));
		}

		/// <summary>
		/// Links the base type, records the value's offset within the DUT, and builds component
		/// arrays the same way user-defined types do. This visit does not call the additional
		/// provider.
		/// </summary>
		public void Visit(ITypeDescUAProperties typeDesc)
		{
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName, "SymbolicVarsBase.TypeDesc_UAProperties");
			this.ST(string.Concat(new string[]
			{
				this._lmGvl.Name,
				".",
				typeDesc.ImplicitVariableName,
				".baseTypeDesc REF= ",
				this._lmGvl.Name,
				".",
				typeDesc.BaseTypeDesc.ImplicitVariableName,
				";"
			}));
			this.ST(string.Format("{0}.{1}.offset := {2};", this._lmGvl.Name, typeDesc.ImplicitVariableName, typeDesc.ValueMemoryOffsetInDUT));
			this.GenerateUserDefComponents(typeDesc);
		}

		public void Visit(ITypeDescString typeDesc)
		{
			// A string description is handled exactly like a simple one and gets only its type
			// class and client size.
			this.Visit((ITypeDescSimple)typeDesc);
		}

		public void Visit(ITypeDescStruct typeDesc)
		{
			// The base statements and component arrays are written first, and then the description
			// variable itself is declared in the GVL.
			this.GenerateBaseUserDefTypeDesc(typeDesc);
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName, "SymbolicVarsBase.TypeDesc_Struct2");
			IIecVarAccessInitCodeProvider additionalInitCodeProvider = this.AdditionalInitCodeProvider;
			if (additionalInitCodeProvider == null)
			{
				return;
			}
			additionalInitCodeProvider.ForUserDefTypeDescription(typeDesc);
		}

		public void Visit(ITypeDescPou typeDesc)
		{
			// POUs get the same treatment and declared type as structs.
			this.GenerateBaseUserDefTypeDesc(typeDesc);
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName, "SymbolicVarsBase.TypeDesc_Struct2");
			IIecVarAccessInitCodeProvider additionalInitCodeProvider = this.AdditionalInitCodeProvider;
			if (additionalInitCodeProvider == null)
			{
				return;
			}
			additionalInitCodeProvider.ForUserDefTypeDescription(typeDesc);
		}

		public void Visit(ITypeDescEnum typeDesc)
		{
			string implicitVariableNameAccess = this._lmGvl.Name + "." + typeDesc.ImplicitVariableName;
			int numberOfMembers = Enumerable.Count<ITypeDescMember>(typeDesc.Members);
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName, "SymbolicVarsBase.TypeDesc_Enum");
			// The member array is sized from the member count; VisitEnum fills its entries. For
			// example, 3 members give ARRAY[0..2].
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName + "_EnumMembers", string.Format("ARRAY[0..{0}] OF IecVarAccessLibrary.SymbolicVarsBase.IecVarAccess_Interfaces.EnumValues", numberOfMembers - 1));
			this.ST(implicitVariableNameAccess + "._pszName := ADR('" + typeDesc.Name + "');");
			// The compiled signature is looked up for the GVL's application. If no compiled
			// application set exists, the null-conditional leaves signature null and the base-type
			// check is skipped.
			ISignature signature = APEnvironment.LMServiceProvider.CompileService.GetCompiledApplicationSet(this._lmGvl.ApplicationGuid)?.GetSignatureById(typeDesc.CompiledSignatureId);
			if (signature != null && signature.All.Length != 0)
			{
				IEnumType2 type = signature.All[0].CompiledType as IEnumType2;
				if (type != null && TypeClass.DInt != type.BaseType.Class)
				{
					this.ST(string.Format("{{messageguid '{0}'}}", signature.ObjectGuid));
					string message = string.Format(Strings.UnsupportedEnumBaseType_Warning, signature.OrgName, type.BaseType.Class.ToString().ToUpperInvariant());
					this.ST("{warning '" + message + "' show_compile}");
					this.ST(string.Format("{{messageguid '{0}'}}", Guid.Empty));
				}
			}
			// Type class and sizes are taken from the first member's type description, and the
			// same client size is used for _dwSwapSize. If there are no members, these three
			// fields are not assigned.
			ITypeDescMember firstMember = Enumerable.FirstOrDefault<ITypeDescMember>(typeDesc.Members);
			if (firstMember != null)
			{
				this.ST(string.Format("{0}._typeClass := {1};", implicitVariableNameAccess, (int)firstMember.TypeDesc.TypeClass));
				this.ST(string.Format("{0}._dwSize := {1};", implicitVariableNameAccess, firstMember.TypeDesc.ClientTypeSize));
				this.ST(string.Format("{0}._dwSwapSize := {1};", implicitVariableNameAccess, firstMember.TypeDesc.ClientTypeSize));
			}
			this.ST(string.Format("{0}._numOfEnumValues := {1};", implicitVariableNameAccess, numberOfMembers));
			// _enumValues points at the member array declared above.
			this.ST(implicitVariableNameAccess + "._enumValues := ADR(" + implicitVariableNameAccess + "_EnumMembers);");
			IIecVarAccessInitCodeProvider additionalInitCodeProvider = this.AdditionalInitCodeProvider;
			if (additionalInitCodeProvider == null)
			{
				return;
			}
			additionalInitCodeProvider.ForUserDefTypeDescription(typeDesc);
		}

		/// <summary>
		/// A method is described like a user-defined type, plus the method's address and a
		/// reference to the description of its defining signature.
		/// </summary>
		public void Visit(ITypeDescMethod typeDesc)
		{
			this.GenerateBaseUserDefTypeDesc(typeDesc);
			string implicitVariableNameAccess = this._lmGvl.Name + "." + typeDesc.ImplicitVariableName;
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName, "SymbolicVarsBase.TypeDesc_Executable2");
			this.ST(implicitVariableNameAccess + "._methodAdr := ADR(" + typeDesc.QualifiedMethodName + ");");
			this.ST(implicitVariableNameAccess + "._setInstancePointer := TRUE;");
			this.ST(string.Concat(new string[]
			{
				implicitVariableNameAccess,
				"._definingSignature REF= ",
				this._lmGvl.Name,
				".",
				typeDesc.DefiningSignature.ImplicitVariableName,
				";"
			}));
			IIecVarAccessInitCodeProvider additionalInitCodeProvider = this.AdditionalInitCodeProvider;
			if (additionalInitCodeProvider == null)
			{
				return;
			}
			additionalInitCodeProvider.ForMethodTypeDescription(typeDesc);
		}

		/// <summary>
		/// Fills slot DeclarationIndex of the parent's _Components array, so slots follow
		/// declaration order. GenerateSortedComponents later lists the same slots in name order
		/// through _SortedComponentsPtr.
		/// </summary>
		public void VisitUserDef(ITypeDescMember typeDescMember)
		{
			string variableAccess = this._lmGvl.Name + "." + typeDescMember.ParentImplicitVarName;
			int componentsIndex = typeDescMember.DeclarationIndex;
			this.ST(string.Format("{0}_Components[{1}]._pstName := ADR('{2}');", variableAccess, componentsIndex, this._stringEncodingHelper.EncodeToSingleByteUTF8String(typeDescMember.Name)));
			this.ST(string.Format("{0}_Components[{1}]._ITypeDesc REF= {2}.{3};", new object[]
			{
				variableAccess,
				componentsIndex,
				this._lmGvl.Name,
				typeDescMember.TypeDesc.ImplicitVariableName
			}));
			this.ST(string.Format("{0}_Components[{1}]._dwFlags := {2};", variableAccess, componentsIndex, typeDescMember.NodeFlag));
			this.ST(string.Format("{0}_Components[{1}]._pAddress := {2};", variableAccess, componentsIndex, typeDescMember.IecMemoryOffset));
			this.ST(string.Format("{0}_Components[{1}]._clientOffset := {2};", variableAccess, componentsIndex, typeDescMember.ClientOffset));
			// Access rights use the same numeric code and TO_BYTE wrapping as leaf variables.
			this.ST(string.Format("{0}_Components[{1}]._accessRights := TO_BYTE({2});", variableAccess, componentsIndex, typeDescMember.EffectiveAccess.ToIecVarAccessCode()));
			IIecVarAccessInitCodeProvider additionalInitCodeProvider = this.AdditionalInitCodeProvider;
			if (additionalInitCodeProvider != null)
			{
				additionalInitCodeProvider.ForStructMemberTypeDescription(typeDescMember, variableAccess, componentsIndex);
			}
			// The pointer array entry at the same index is what the type's _Components field
			// actually addresses.
			this.ST(string.Format("{0}_ComponentsPtr[{1}] := ADR({2}_Components[{3}]);", new object[]
			{
				variableAccess,
				componentsIndex,
				variableAccess,
				componentsIndex
			}));
		}

		public void VisitEnum(ITypeDescMember typeDescMember)
		{
			string variableAccess = this._lmGvl.Name + "." + typeDescMember.ParentImplicitVarName;
			int componentsIndex = typeDescMember.DeclarationIndex;
			// The member's Initial value is inserted unchanged and converted with TO_LWORD, and
			// its name is quoted without encoding.
			this.ST(string.Format("{0}_EnumMembers[{1}].value := TO_LWORD({2});", variableAccess, componentsIndex, typeDescMember.Initial));
			this.ST(string.Format("{0}_EnumMembers[{1}].pValueName := ADR('{2}');", variableAccess, componentsIndex, typeDescMember.Name));
		}

		public void GenerateBaseUserDefTypeDesc(ITypeDescUserDef typeDesc)
		{
			string implicitVariableNameAccess = this._lmGvl.Name + "." + typeDesc.ImplicitVariableName;
			this.ST(implicitVariableNameAccess + "._pszName := ADR('" + typeDesc.Name + "');");
			this.ST(string.Format("{0}._dwSize := {1};", implicitVariableNameAccess, typeDesc.ClientTypeSize));
			this.ST(string.Format("{0}._dwNativeSize := {1};", implicitVariableNameAccess, typeDesc.NativeTypeSize));
			// The type class is a bitwise OR of TYPE_USERDEF and the POU type class member named
			// by POUTypeClass.
			this.ST(implicitVariableNameAccess + "._typeClass := IecVarAccessLibrary.IBaseLibrary.TypeClass.TYPE_USERDEF OR SymbolicVarsBase.POUTypeClass." + typeDesc.POUTypeClass + ";");
			this.GenerateUserDefComponents(typeDesc);
		}

		/// <summary>
		/// Declares three arrays sized by the member count: the component nodes, pointers in
		/// declaration order, and pointers in name order. For example, 4 members give ARRAY[0..3]
		/// for each.
		/// </summary>
		public void GenerateUserDefComponents(ITypeDescUserDef typeDesc)
		{
			string variableAccess = this._lmGvl.Name + "." + typeDesc.ImplicitVariableName;
			int numComponents = Enumerable.Count<ITypeDescMember>(typeDesc.Members);
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName + "_Components", string.Format("ARRAY[0..{0}] OF SymbolicVarsBase.LeafTreeNodeTypeMemberOpcUa", numComponents - 1));
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName + "_ComponentsPtr", string.Format("ARRAY[0..{0}] OF POINTER TO SymbolicVarsBase.LeafTreeNode", numComponents - 1));
			this._lmGvl.AddVariable(typeDesc.ImplicitVariableName + "_SortedComponentsPtr", string.Format("ARRAY[0..{0}] OF POINTER TO SymbolicVarsBase.LeafTreeNode", numComponents - 1));
			this.ST(string.Format("{0}._iComponents := {1};", variableAccess, numComponents));
			// _Components receives the address of the pointer array, not of the node array itself.
			this.ST(variableAccess + "._Components := ADR(" + variableAccess + "_ComponentsPtr);");
			this.ST(variableAccess + "._SortedComponents := ADR(" + variableAccess + "_SortedComponentsPtr);");
			this.GenerateSortedComponents(typeDesc);
		}

		private void DeclareVariables(IBranchTreeNode branch, IIecVarAccessNode[] children)
		{
			this._lmGvl.AddVariable(branch.ImplicitLmVariableName, "BranchTreeNodeOpcUA");
			// The upper bound is the child count minus one; for example, 3 children give
			// ARRAY[0..2].
			this._lmGvl.AddVariable(branch.ChildrenVarName, string.Format("ARRAY[0..{0}] OF POINTER TO SymbolsBaseNode", children.Length - 1));
		}

		private void CodeForBranch(IBranchTreeNode branch, IIecVarAccessNode[] children)
		{
			IBranchTreeNode father = branch.Father;
			string branchName = this._lmGvl.Name + "." + branch.ImplicitLmVariableName;
			// A branch without a father is the root, and its _Father is written as address 0.
			string fatherName = (father != null) ? ("ADR(" + this._lmGvl.Name + "." + ((IIecVarAccessNode)father).ImplicitLmVariableName + ")") : "0";
			this.ST(branchName + "._Father := " + fatherName + ";");
			this.ST(branchName + "._type := IecVarAccessLibrary.SymbolicVarsBase.InstancePathBuildingNodeType.StructuredNode;");
			// The node flags are written as an unsigned decimal number through a cast chain via
			// long.
			this.ST(string.Format("{0}._eNamespaceNodeFlags := {1};", branchName, (ulong)((long)branch.NodeFlags)));
			// The branch display name is inserted into the literal as given, without the encoding
			// helper.
			this.ST(branchName + "._pstName := ADR('" + ((IIecVarAccessNode)branch).DisplayName + "');");
			this.ST(string.Format("{0}._iChildCount := {1};", branchName, children.Length));
			this.ST(branchName + "._pChildren := ADR(" + this._lmGvl.Name + "." + branch.ChildrenVarName + ");");
			int idx = 0;
            foreach(var child in children)
            {
				this.ST(string.Format("{0}.{1}[{2}] := ADR({3}.{4});", new object[]
				{
					this._lmGvl.Name,
					branch.ChildrenVarName,
					idx++,
					this._lmGvl.Name,
					child.ImplicitLmVariableName
				}));
			}
		}

		/// <summary>
		/// Entry idx of _SortedComponentsPtr points at the component slot given by the member's
		/// DeclarationIndex. For example, with members "b" at 0 and "a" at 1, sorted entry 0 points
		/// at slot 1.
		/// </summary>
		private void GenerateSortedComponents(ITypeDescUserDef typeDesc)
		{
			IList<ITypeDescMember> alphabeticallySortedList = this.AlphabeticallySortedList(typeDesc.Members);
			int idx = 0;
			foreach (ITypeDescMember member in alphabeticallySortedList)
			{
				this.ST(string.Format("{0}.{1}_SortedComponentsPtr[{2}] := ADR({3}.{4}_Components[{5}]);", new object[]
				{
					this._lmGvl.Name,
					typeDesc.ImplicitVariableName,
					idx++,
					this._lmGvl.Name,
					typeDesc.ImplicitVariableName,
					member.DeclarationIndex
				}));
			}
		}

		/// <summary>
		/// Copies the input into a new list and sorts it, leaving the source untouched. An empty
		/// input returns a shared empty array. List.Sort is not stable, so names that compare equal
		/// may appear in either order.
		/// </summary>
		private IList<T> AlphabeticallySortedList<T>(IEnumerable<T> members) where T : IAlphabeticallySortableNode
		{
			int count = Enumerable.Count<T>(members);
			if (count == 0)
			{
				return Array.Empty<T>();
			}
			List<T> childrenList = new List<T>(count);
			childrenList.AddRange(members);
			// Comparing the pre-lowered names ordinally gives a culture-independent order.
			childrenList.Sort((T x, T y) => StringComparer.Ordinal.Compare(x.LowerCaseName, y.LowerCaseName));
			return childrenList;
		}

		/// <summary>
		/// Every statement passes through here in call order, so the generated init code keeps the
		/// order of the visits.
		/// </summary>
		private void ST(string stSnippet)
		{
			this._initCodeStatement.AddInitCodeStatement(stSnippet);
		}

		private readonly IStringEncodingHelper _stringEncodingHelper;

		private readonly LmGvl _lmGvl;

		private readonly IInitCodeStatementCreator _initCodeStatement;

		private const string c_NodeFlagSigTypeProgram = "IecVarAccess_Interfaces.NamespaceNodeFlags.SigTypeProgram";

		private const string c_NodeFlagExportedVariable = "IecVarAccess_Interfaces.NamespaceNodeFlags.ExportedVariable";
	}
}
