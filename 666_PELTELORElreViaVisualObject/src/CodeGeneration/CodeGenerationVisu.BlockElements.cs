/*
 * Builds language-model statements and declarations for a generated visualization function block
 * held in _visuFb, reading shared state from _context and helpers such as _instanceNameHelp.
 * CreateDeclarations runs the declaration pass in a fixed order: dynamic instances are collected
 * and assigned nested-element info before native elements, tab-order arrays and antialiasing
 * arrays are declared. The Generate* methods each return one sequence or IF statement for
 * initialization code, and several read what the declaration pass stored. Compiler and profile
 * version flags choose between alternative outputs: implicit-mode markers, tab-order members,
 * dynamic instance declarations and mouse-down infos.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Text;

using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	partial class CodeGenerationVisu
	{
		#region Block elements

		/// <summary>
		/// For each entry, stores every child instance into the entry's interface array by
		/// position, then points the container's children structure at that array, the element-id
		/// array and the count. Tab-order members and the client object manager are added when
		/// their flags are set. With an empty input the returned sequence has no statements and no
		/// implicit markers.
		/// </summary>
		private IStatement GenerateNestedElementInitializations(IEnumerable<NestedElementChildInfo> nestedElementChildInfo)
		{
			Debug.Assert(nestedElementChildInfo != null, "nestedElementChildInfo != null");

			var sequence = LMHelp.CreateSequenceStatement();
			// True means implicit mode has not been opened yet. After the first entry it is false,
			// which tells the code after the loop that it must close implicit mode.
			bool bImplicitOn = true;
			foreach(NestedElementChildInfo currInfo in nestedElementChildInfo)
			{
				if(bImplicitOn)
				{
					if (CompilerVersions.GE_V35_12)
						_context.SetImplicitStatement(sequence, true);
					else
						sequence.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit on"));
					bImplicitOn = false;
				}
				
				// Slots follow the order of ChildInstanceNames, so three children fill
				// InterfaceArrayName[0], [1] and [2].
				int iIndex = 0;
				foreach(string child in currInfo.ChildInstanceNames)
				{
					var childInstance = _instanceNameHelp.GetArrayInstanceNameExpr(child);
					var elemAccess = LMHelp.CreateLiteralArrayAccess(currInfo.InterfaceArrayName, iIndex);
					sequence.AddStatement(LMBuilder.CreateAssignmentStatement(null, elemAccess, childInstance));
					iIndex++;
				}
				
				IExpression containerExpr = _instanceNameHelp.GetArrayInstanceNameExpr(currInfo.NestedElement.InstanceName);
				// nestedProperty is container.ChildrenStructureVarName and is the prefix of every
				// member assignment below; later uses take a DUP of it.
				IExpression nestedProperty = LMBuilder.CreateCompoAccessExpression(null, containerExpr, LMHelp.CreateVarExpr(currInfo.ChildrenStructureVarName));
				
				// - pReferences
				var childrenRefsMember = LMBuilder.CreateCompoAccessExpression(null, nestedProperty, LMHelp.CreateVarExpr("pReferences"));
				// pReferences receives the address of the interface array filled in the loop
				// above.
				sequence.AddStatement(LMHelp.CreateAddressAssignStatment(childrenRefsMember, LMHelp.CreateVarExpr(currInfo.InterfaceArrayName), false));
				
				// - pElemIds
				var childrenIdsMember = LMBuilder.CreateCompoAccessExpression(null, DUP(nestedProperty), LMHelp.CreateVarExpr("pElemIds"));
				sequence.AddStatement(LMHelp.CreateAddressAssignStatment(childrenIdsMember, LMHelp.CreateVarExpr(currInfo.ChildrenElemIdsVarName), false));
				
				// - iCount
				IExpression childrenCountMember = LMBuilder.CreateCompoAccessExpression(null, DUP(nestedProperty), LMHelp.CreateVarExpr("iCount"));
				// iCount is the number of child names, the same number of slots written above.
				sequence.AddStatement(LMBuilder.CreateAssignmentStatement(null, childrenCountMember, LMBuilder.CreateLiteralExpression(null, (long)currInfo.ChildInstanceNames.Count)));
				
				// - pTabOrderIdArray
				if (VisualizationProfileVersions.GE_V35_16)
				{
					var childrenTabOrderIdsMember = LMBuilder.CreateCompoAccessExpression(null, DUP(nestedProperty), LMHelp.CreateVarExpr("pTabOrderIdArray"));
					sequence.AddStatement(LMHelp.CreateAddressAssignStatment(childrenTabOrderIdsMember, LMHelp.CreateVarExpr(currInfo.ChildrenTabOrderIdsVarName), false));
					
					// - iTabOrderIdCount
					IExpression childrenTabOrderIdCountMember = LMBuilder.CreateCompoAccessExpression(null, DUP(nestedProperty), LMHelp.CreateVarExpr("iTabOrderIdCount"));
					sequence.AddStatement(LMBuilder.CreateAssignmentStatement(null, childrenTabOrderIdCountMember, LMBuilder.CreateLiteralExpression(null, (long)currInfo.TabOrderArraySize)));
				}
				
				// - _pVisuClientObjectMgr
				if (Utilities.GenerateOverlayVisu)
				{
					IExpression visuManager = LMBuilder.CreateCompoAccessExpression(null, DUP(containerExpr),
						LMHelp.CreateVarExpr("_pVisuClientObjectMgr"));
					sequence.AddStatement(LMHelp.CreateAddressAssignStatment(visuManager, LMHelp.CreateVarExpr(currInfo.ChildrenClientObjectMgrVarName), false));
				}
			}
			// Implicit mode is closed only when it was opened, that is, when at least one entry
			// was processed.
			if (!bImplicitOn)
			{
				if (CompilerVersions.GE_V35_12)
					_context.SetImplicitStatement(sequence, false);
				else
					sequence.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit off"));
			}

			return sequence;
		}
		#endregion

		/// <summary>
		/// Optionally emits GenInp.Initialize(THIS), then for each relevant interface variable that
		/// the interface info reports as redirected, adds an assignment built from GenInp's member
		/// and the same-named variable with Operator.Deref.
		/// </summary>
		private IStatement GenerateInputFbInitializationCode(bool bWithInitCall)
		{
			var sequence = LMHelp.CreateSequenceStatement();

			if(bWithInitCall)
			{
				// if an input(-value) is connected to the visu that is created on the basis of this visu, the pointers of the interface vars must be passed to the input(-fb)
				var genInpVarExpr = LMHelp.CreateVarExpr("GenInp");
				var callExpr = LMHelp.CreateMethodCallStatement(genInpVarExpr, "Initialize", LMBuilder.CreateThisExpression(null));
				sequence.AddStatement(callExpr);
			}

			// Without interface info, the result holds at most the Initialize call.
			if(_context.InterfaceInfo != null)
			{
				VarInfo[] interfaceVariables = GetRelevantInterfaceVariables();
				if(interfaceVariables.Length > 0)
				{
					foreach(VarInfo info in interfaceVariables)
					{
						if(_context.InterfaceInfo.IsRedirectedVariable(info))
						{
							sequence.AddStatement(LMHelp.CreateAssignStatementVar2Compo("GenInp", info.name, info.name, Operator.Deref));
						}
					}
				}
			}

			return sequence;
		}

		/// <summary>
		/// Emits one assignment for each combination of flat element, non-empty complex-init
		/// instance name and redirected VarInOut-as-pointer variable. For example, two instances
		/// and three redirected variables give six statements for one element.
		/// </summary>
		private IStatement GenerateComplexElementInitializationCode(DynamicInstancesList_Base dynamicInstances)
		{
			Debug.Assert(dynamicInstances != null, "dynamicInstances != null");
			var sequence = LMHelp.CreateSequenceStatement();


			// Without interface info or without that variable list, an empty sequence is returned.
			if(_context.InterfaceInfo != null && _context.InterfaceInfo.VariablesWithVarInOutAsPointer != null)
			{
				foreach(FlatVisualElementEntry entry in _context.AllElementsFlat)
				{
					string[] instances = dynamicInstances.GetComplexInitInstances(entry.Element);
					if(instances != null && instances.Length > 0)
					{
						foreach(string str in instances)
						{
							if(!string.IsNullOrEmpty(str))
							{
								foreach(VarInfo info in _context.InterfaceInfo.VariablesWithVarInOutAsPointer)
								{
									if(_context.InterfaceInfo.IsRedirectedVariable(info))
									{
										sequence.AddStatement(LMHelp.CreateAssignStatementVar2Compo(str, info.name, info.name, Operator.Deref));
									}
								}
							}
						}
					}
				}
			}

			return sequence;
		}

		/// <summary>
		/// Runs a visitor over the element's description tree with one or two generators and
		/// concatenates the strings it produces, with no separator, into one ST snippet that is
		/// then parsed. When nothing is produced, an empty statement is returned instead of parsing
		/// an empty string.
		/// </summary>
		private IStatement GenerateAdditionalInitCode(FindDynamicInstancesVisitor dynamicInstances, IVisualElem elem, string elemInstance, ITypeNodeTree descriptionTree)
		{
			Debug.Assert(dynamicInstances != null, "dynamicInstances != null");
			Debug.Assert(elem != null, "elem != null");
			Debug.Assert(elemInstance != null, "elemInstance != null");
			Debug.Assert(descriptionTree != null, "descriptionTree != null");

			// The capacity matches the most generators this method adds.
			var additionalGenerators = new List<IAdditionalGeneration>(2);
			
			additionalGenerators.Add(new InputTypeNodeInitialisationGenerator());

			// The complex-element generator is added only when the used dynamic instances include
			// complex-init instances.
			if (dynamicInstances.UsedDynamicInstances.HasComplexInitInstances())
				additionalGenerators.Add(new ComplexElementInitializationGenerator());

			var visitor = new AdditionalCodeGeneratorVisitor(_context, elem, elemInstance, additionalGenerators, dynamicInstances.UsedDynamicInstances);
			descriptionTree.Accept(visitor);

			var sb = new StringBuilder();
			foreach(string str in visitor.GeneratedExpressions)
			{
				sb.Append(str);
			}

			if(sb.Length > 0)
				return LMBuilder.ParseSTSnippet(sb.ToString(), true);

			return LMBuilder.CreateEmptyStatement(null);
		}

		/// <summary>
		/// Builds an IF on BackgroundClientIndexVar &lt;&gt; -1 whose body assigns
		/// RegisterClientData(1) to that variable, followed by a nested IF on the same test
		/// containing the conditional logging block.
		/// </summary>
		private IStatement GenerateAllocateClientDataCode()
		{
			Debug.Assert(VisuFbBaseClassMember.BackgroundClientIndexVar != null, "VisuFbBaseClassMember.BackgroundClientIndexVar != null");

			// Despite its name, this holds the warning text logged by both LogAdd variants and
			// includes the visual object's name.
			string castToUInt = string.Format("Visu <{0}> was not able to allocate data for the handling of the background", _context.VisualObject.MetaObject.Name);

			// Variant that passes LOG_WARNING directly as the log class argument.
			IStatement emptyLogAddStatement = LMHelp.CreateFunctionCallStatement("LogAdd",
				LMHelp.CreateVarExpr("LOG_STD_LOGGER"),
				LMBuilder.CreateLiteralExpression(null, ""),
				LMHelp.CreateVarExpr("LOG_WARNING"),
				LMHelp.Value_0_Literal, LMHelp.Value_0_Literal,
				LMBuilder.CreateLiteralExpression(null, castToUInt));

			// Variant that passes LogClass.LOG_WARNING converted from DINT to UDINT.
			IExpression logClassAccessExpr = LMBuilder.CreateConversionExpression(null,
				TypeClass.UDINT, // TypeClass type
				TypeClass.DINT, // TypeClass pOldType
				LMBuilder.CreateCompoAccessExpression(null,
					LMHelp.CreateVarExpr("LogClass"),
					LMHelp.CreateVarExpr("LOG_WARNING")));

			IStatement logAddStatement = LMHelp.CreateFunctionCallStatement("LogAdd",
				LMHelp.CreateVarExpr("LOG_STD_LOGGER"),
				LMBuilder.CreateLiteralExpression(null, ""),
				logClassAccessExpr,
				LMHelp.Value_0_Literal, LMHelp.Value_0_Literal,
				LMBuilder.CreateLiteralExpression(null, castToUInt));


			// cond2 tests that a plain LOG_WARNING is defined, and cond3 tests that
			// LogClass.LOG_WARNING is defined.
			IDefinedExpression cond2 = (IDefinedExpression)LMBuilder.CreateDefinedExpression(null,
				LMBuilder.CreateVariableReference(null, LMHelp.CreateVarExpr("LOG_WARNING")));
			IDefinedExpression cond3 = (IDefinedExpression)LMBuilder.CreateDefinedExpression(null,
				LMBuilder.CreateVariableReference(null, LMBuilder.CreateCompoAccessExpression(null,
					LMHelp.CreateVarExpr("LogClass"),
					LMHelp.CreateVarExpr("LOG_WARNING"))));

			IStatement logStmt3 = LMBuilder.CreatePragmaIfStatement(null, cond3,
				LMHelp.CreateSequenceStatement(logAddStatement), null);


			IStatement logBodyStmt = LMBuilder.CreatePragmaIfStatement(null, cond2,
				LMHelp.CreateSequenceStatement(emptyLogAddStatement), LMHelp.CreateSequenceStatement(logStmt3));

			IDefinedExpression cond = (IDefinedExpression)LMBuilder.CreateDefinedExpression(null,
				LMBuilder.CreatePouReference(null, LMHelp.CreateVarExpr("LogAdd")));

			// The whole logging block is further wrapped so it only applies when a POU named
			// LogAdd is defined.
			IStatement logStmt = LMBuilder.CreatePragmaIfStatement(null, cond, LMHelp.CreateSequenceStatement(logBodyStmt), null);


			IExpression expr = LMHelp.CreateMethodCallExpression(
				LMHelp.CreateObjectExpression(_context.Identifiers.AddtionalClientDataManagerInst),
				"RegisterClientData", LMHelp.Value_1_Literal);

			IStatement resultAssignment = LMBuilder.CreateAssignmentStatement(null, LMHelp.CreateVarExpr(VisuFbBaseClassMember.BackgroundClientIndexVar), expr);


			IExpression ifCond = LMBuilder.CreateOperatorExpression(null, Operator.NotEqual,
				LMHelp.CreateVarExpr(VisuFbBaseClassMember.BackgroundClientIndexVar),
				LMBuilder.CreateLiteralExpression(null, -1L));


			IStatement innerIfStmt = LMBuilder.CreateIfStatement(null, ifCond,
				LMHelp.CreateSequenceStatement(logStmt), null);

			// ifCond is already the condition of innerIfStmt, so the outer IF receives a DUP of
			// it.
			var ifCondDup = DUP(ifCond);

			return LMBuilder.CreateIfStatement(null, ifCondDup, LMHelp.CreateSequenceStatement(
				resultAssignment, innerIfStmt));
		}

		#region Check elements for errors

        /// <summary>
        /// Checks only elements named "InvisibleInput" and returns Strings.Warning_PointingArea
        /// when m_xPointArea is true and m_pInputHandler has configured input or standard input
        /// handling. It returns an empty string in every other case.
        /// </summary>
        private string CheckForElementErrors(IVisualElem elem, ITypeNodeTree nodeTree)
		{
			var result = string.Empty;
			if (string.Equals(elem.ElementName, "InvisibleInput"))
			{
				bool isPointingInside = false;
				bool hasInputConfiguration = false;
				foreach (var typeNode in nodeTree.TypeNodes)
				{
					var basicTypeNode = typeNode as IBasicTypeNode;
					if (basicTypeNode != null)
					{
						if (string.Equals(basicTypeNode.Name,"m_xPointArea"))
							isPointingInside = Convert.ToBoolean(basicTypeNode.Value);

						if (string.Equals(basicTypeNode.Name,"m_pInputHandler"))
						{
							// IVisualElem4 elements compute their input configuration from the
							// node tree; other elements use their stored InputConfiguration.
							var config = elem is IVisualElem4 visualElem4 ? visualElem4.GetInputConfiguration(nodeTree) : elem.InputConfiguration;
							if (LanguageModelUtils.HasConfiguredInputByInputConfiguration(config) || config.StandardInputhandling)
								hasInputConfiguration = true;
								
						}
					}
				}
				if (isPointingInside && hasInputConfiguration)
					result = Strings.Warning_PointingArea;
			}
			return result;
		}

		#endregion

		/// <summary>
		/// Adds visuattr_hasinterfacechecksum, then either the checksum attribute or
		/// visuattr_emptyinterface depending on interface info. A profile compatibility id below
		/// zero adds no compatibility attributes.
		/// </summary>
		private void AddFunctionblockAttributes()
		{
			_visuFb.AddAttribute("visuattr_hasinterfacechecksum");
			if(_context.InterfaceInfo != null)
			{
				_visuFb.AddAttribute(Attributes.GeneratedVisuAttributes.GetInterfaceChecksumAttribute(_context.InterfaceInfo.Checksum));
			}
			else
			{
				_visuFb.AddAttribute("visuattr_emptyinterface");
			}

			if (_context.VisualObject.ProfileCompatibilityId >= 0)
			{
				_visuFb.AddAttribute("visuattr_hasprofilecompatibility");
				_visuFb.AddAttribute(Attributes.GeneratedVisuAttributes.GetProfileCompatibilityAttribute(_context.VisualObject.ProfileCompatibilityId));
			}

			if (CompilerVersions.GE_V35_8)
			{
				_visuFb.AddAttribute(CompileAttributes.ATTRIBUTE_ALLOW_EXTERNAL_VAR_IN_OUT_ACCESS);
			}
		}

        #region UnderlaidElements

        /// <summary>
        /// An index at or beyond the element count returns false, so an empty element list reports
        /// antialiasing as active.
        /// </summary>
        private bool IsAntialiasingInactive(int iWhichVisuElement)
        {
            bool bInactive = false;
            if (iWhichVisuElement < _context.VisualElemList.Count) // can be the case that no elementes are available
            {
                IVisualElem ive = _context.VisualElemList[iWhichVisuElement];
                bInactive = IsAntialiasingInactive(ive);
            }
            return bInactive;
        }

        /// <summary>
        /// Inactive only when the "AntialiasedDrawing:" member exists, has a non-null value and
        /// converts to false; a missing member or null value counts as active.
        /// </summary>
        private bool IsAntialiasingInactive(IVisualElem ive)
        {
            bool bInactive = false;
            IVisualElemMember member = ive.GetVisualElemMember("AntialiasedDrawing:");
            if (member != null && member.Value != null && !Convert.ToBoolean(member.Value))
                bInactive = true;
            return bInactive;
        }

        /// <summary>
        /// Adds one flag per direct nested element: leaves are tested directly, and subgroups are
        /// searched recursively, with their own list discarded. Returns true if any flag is set;
        /// for example, a leaf with antialiasing on plus a subgroup holding one inactive leaf gives
        /// [false, true] and true.
        /// </summary>
        private bool CollectAntialiasingInfo(IVisualElem5 group, List<bool> lstAntialiasingInactive)
        {
            bool bAntialiasingInfoAvailable = false;
            foreach (IVisualElem5 ive in group.NestedElements)
            {
                bool bInactive = false;
                if (ive.NestedElements == null)
                    bInactive = IsAntialiasingInactive(ive);
                else
                {
                    List<bool> lstSubArray = new List<bool>();
                    bInactive = CollectAntialiasingInfo(ive, lstSubArray);
                }
                lstAntialiasingInactive.Add(bInactive);
                if (bInactive)
                    bAntialiasingInfoAvailable = true;
            }
            return bAntialiasingInfoAvailable;
        }
        #endregion

        /// <summary>
        /// Order matters: dynamic instances and grouped elements are collected, and
        /// AssignNestedElementInfo is called, before their NestedElements are read for tab-order
        /// declarations further down.
        /// </summary>
        private void CreateDeclarations(FindDynamicInstancesVisitor dynamicInstances, NativeElementVisitor nativeElements, List<Guid> ElemsWithRealCoordinatePainting, DynamicInstancesList_Base instancesInfo)
		{
			Debug.Assert(dynamicInstances != null, "dynamicInstances != null");

			AddDialogSpecialVariablesIfNecessary();

			DeclareElemInstanceArrays();

			List<FlatVisualElementEntry> visuElemsWithDynamicCode;
			var bExistsGroup = CollectDynamicInstancesAndGroupedElements(dynamicInstances, ElemsWithRealCoordinatePainting, out visuElemsWithDynamicCode);
			dynamicInstances.AssignNestedElementInfo();

			// collect information in the visitor nativeElements for all NativeElements of the visu --> pass information to next function in visitor nativeElements
			if (bExistsGroup)
			{
				// Native elements are visited only when a group exists; otherwise nativeElements
				// supplies only whatever GetDeclarations returns without these visits.
				foreach (FlatVisualElementEntry entry in visuElemsWithDynamicCode)
				{
					if (Utilities.IsNativeElement(entry.Element))
					{
						ITypeNodeTree nodeTree = _context.DescriptionTrees.GetTypeNodeTree(entry.Element.Identification);
						// The current entry is set before each Accept so the visitor can associate
						// what it collects with that element.
						nativeElements.CurrentFlatVisualElementEntry = entry;
						nodeTree.Accept(nativeElements);
					}
				}
			}

			// declare array for Visuelems -> pass an index to attribute visuattr instanceobject (VisuElems instances are needed before initialization in AddInstances)
			_visuFb.DeclareVariable(
				VarInfo.Create("IElemArray", string.Format("ARRAY[0..{0}] OF {1}", _context.VisualElemList.Count - 1, _context.Identifiers.Interfaces.IVisualElement))
			);
			// The IElemArray declared above has upper bound Count - 1, so five elements give
			// ARRAY[0..4].
			this.DeclareVariableForElementUserDefInstanceName();

            // A null result from GetDeclarations declares nothing.
            IList<VarInfo> vars = nativeElements.GetDeclarations(_context);
			if (vars != null)
			{
				_visuFb.DeclareVariables(vars);
			}
			if(Utilities.GenerateOverlayVisu)
				DeclareVisuClientObjectMgr(_visuFb);

			if (CompilerVersions.GE_V35_12)
			{
				// antialiasing explizit auf false
				bool bAntialiasingInactive = false;
				int i = 0;
				// Stops at the first element with inactive antialiasing; only whether one exists
				// matters, and a match declares a BOOL array sized to the element list and sets
				// InactiveAntialiasing.
				while (!bAntialiasingInactive && i < _context.VisualElemList.Count)
				{
					bAntialiasingInactive = IsAntialiasingInactive(i);
					if (!bAntialiasingInactive)
						i++;
				}
				if (bAntialiasingInactive)
				{
					_visuFb.DeclareStaticVariable(VarInfo.Create("_axGenAntialisingInactive", string.Format("ARRAY[0..{0}] OF BOOL", _context.VisualElemList.Count - 1)));
					_context.InactiveAntialiasing = true;
				}

				// antialiasing für gruppierte elemente (wenn es nested arrays davon gibt!)
				List<Tuple<IVisualElem5, int>> lstGroupsWithInactiveAntialiasing = new List<Tuple<IVisualElem5, int>>();
				// Each group whose subtree has an inactive element gets a static array named with
				// the group's number, such as _axGenAntialisingInactive_3, initialized from the
				// flag list; bool.ToString makes this text like "[False,True]".
				foreach (var tGroup in CollectAllGroups())
				{
					List<bool> lstAntialiasingInactive = new List<bool>();
					if (CollectAntialiasingInfo(tGroup.Item1, lstAntialiasingInactive))
					{
						lstGroupsWithInactiveAntialiasing.Add(tGroup);
						StringBuilder sb = new StringBuilder();
						sb.Append("[");
						// i is reused from the search above and is reset here for each group.
						for (i = 0; i < lstAntialiasingInactive.Count; i++)
						{
							if (0 < i)
								sb.Append(",");
							sb.Append(lstAntialiasingInactive[i]);
						}
						sb.Append("]");
						string sInitVals = sb.ToString();
						_visuFb.DeclareStaticVariable(VarInfo.Create(string.Format("{0}_{1}", "_axGenAntialisingInactive", tGroup.Item2), string.Format("ARRAY[0..{0}] OF BOOL", tGroup.Item1.NestedElements.Length - 1), sInitVals));
					}
				}
				// The list is stored even when empty, replacing any previous value.
				_context.GroupsWithInactiveAntialiasing = lstGroupsWithInactiveAntialiasing;
			}

            // Dynamic instances are declared here only when CompilerVersions.GE_V35_14 is not set.
            if (!CompilerVersions.GE_V35_14)
            {
                DeclareDynamicInstances(dynamicInstances.UsedDynamicInstances);
            }



			if (VisualizationProfileVersions.GE_V35_16)
			{
				

				foreach (NestedElementChildInfo item in dynamicInstances.UsedDynamicInstances.NestedElements)
				{
					VarInfo childrenTabOrderIdVar;
					// A size of zero still declares ARRAY[0..0] OF INT without initial values, so
					// every nested element has this variable.
					if (item.TabOrderArraySize > 0)
					{
						IArrayInitialization elementInitExpr = LMBuilder.CreateArrayInitialisation(null, item.TabOrderArrayInitVals);
						childrenTabOrderIdVar = VarInfo.Create(item.ChildrenTabOrderIdsVarName, string.Format("ARRAY[0..{0}] OF INT", (item.TabOrderArraySize - 1)));
						childrenTabOrderIdVar.InitValueExpr = elementInitExpr;
					}
					else
						childrenTabOrderIdVar = VarInfo.Create(item.ChildrenTabOrderIdsVarName, string.Format("ARRAY[0..{0}] OF INT", 0));
					_visuFb.DeclareStaticVariable(childrenTabOrderIdVar);
				}
			}

			// The internal variables depend on whether the usage is a dialog visualization.
			AddCodegenInternalVariables(Utilities.IsDialogVisualization(_usage));


			if (CompilerVersions.GE_V35_5)
				this.DeclareHandleMouseDownInfos();


			if(_context.InterfaceInfo != null)
			{
				// Each interface variable is declared and its name passed to InvalidateVarName on
				// the names helper.
				foreach(VarInfo interfaceVarInfo in _context.InterfaceInfo.VariablesForInterfaceDeclaration)
				{
					_visuFb.DeclareVariable(interfaceVarInfo);
					_varNamesHelper.InvalidateVarName(interfaceVarInfo.name);
				}

				// Message statements from the interface info are attached to the declaration.
				foreach(IStatement msgStmt in _context.InterfaceInfo.MessageStatements(_context.LMHelp))
				{
					_visuFb.AddDeclarationMessage(msgStmt);
				}
			}
		}
	}
}
