using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.VisualElem;
using IStmt = PELTELOR.ElreVia.Core.LanguageModel.IStatement;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{

	
	/// <summary>
	/// Class for the automatical code generation from visu elements to the visu FB _CPVISU
	/// </summary>
	/// 
	internal partial class CodeGenerationVisu
	{
		#region Warning Generators

		/// <summary>
		/// Warns about content swiping on a non-scrollable frame or tab control when multitouch handling is not active
		/// </summary>
		/// <param name="elem"></param>
		/// <param name="code">container statements for generated code</param>
		private void CheckSwipePreviewWithoutMultitouchHandling(IVisualElem elem, ISequenceStatement2 code)
		{
			if (elem.IsFrame || elem.ElementName == "TabControl")
			{
				IVisualElemMember? isotropicMember = elem.GetVisualElemMember("m_nIsotropicType");
				// Scrollable frames and tab controls are excluded from this warning and return
				// without emitting anything. A missing member does not count as scrollable.
				if (isotropicMember != null && (string)isotropicMember.Value == "SCROLLABLE")
					return;

				IVisualElemMember? contentSwipingMember = elem.GetVisualElemMember("m_nContentSwipingType");
				// A missing swiping member produces no warning. Any value other than NO_SWIPE
				// does.
				if (contentSwipingMember != null && (string)contentSwipingMember.Value != "NO_SWIPE")
				{
					var visualSourcePos = APEnvironment.CreateVisualSourcePosition();
					System.Diagnostics.Debug.Assert(visualSourcePos != null, "pos != null");
					// The element number is set only when the element exposes an Id. Otherwise the
					// message keeps the position's default.
					if (elem is IVisualElem6 idElem)
						visualSourcePos.SetElementNumber((short)idElem.Id);

					IExpression exprIsMultitouchActive = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, LMHelp.CreateVarExpr("__VISU_MULTITOUCH_ACTIVE")));
					IExpression exprNotMultitouchActive = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, exprIsMultitouchActive, null);

					IStatement warning = LMHelp.CreateMessageStatement(Strings.Warning_SwipePreviewWithoutMultitouch, Severity.Warning, visualSourcePos.Position, true);
					IStatement pragIf = LMBuilder.CreatePragmaIfStatement(null, exprNotMultitouchActive, LMHelp.CreateSequenceStatement(warning), null);
					code.AddStatement(pragIf);
				}
			}
		}


		/// <summary>
		/// Warns about content swiping on a non-scrollable frame or tab control when the target visu is active
		/// </summary>
		/// <param name="elem"></param>
		/// <param name="code">container statements for generated code</param>
		private void CheckSwipePreviewForTargetVisu(IVisualElem elem, ISequenceStatement2 code)
		{
			if (elem.IsFrame || elem.ElementName == "TabControl")
			{
				IVisualElemMember? isotropicMember = elem.GetVisualElemMember("m_nIsotropicType");
				if (isotropicMember != null && (string)isotropicMember.Value == "SCROLLABLE")
					return;

				IVisualElemMember? contentSwipingMember = elem.GetVisualElemMember("m_nContentSwipingType");
				if (contentSwipingMember != null && (string)contentSwipingMember.Value != "NO_SWIPE")
				{
					var visualSourcePos = APEnvironment.CreateVisualSourcePosition();
					System.Diagnostics.Debug.Assert(visualSourcePos != null, "pos != null");
					if (elem is IVisualElem6 idElem)
						visualSourcePos.SetElementNumber((short)idElem.Id);

					IExpression exprNoWarning = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, LMHelp.CreateCompilerDefineDefined("VISU_NO_SWIPING_TV_WARNING"), null);
					IExpression exprIsTargetVisu = LMBuilder.CreateDefinedExpression(null, LMBuilder.CreateVariableReference(null, LMHelp.CreateVarExpr("__VISU_TARGETVISU_ACTIVE")));
					// The warning fires only when the target visu is active and
					// VISU_NO_SWIPING_TV_WARNING is not defined, so defining that symbol
					// suppresses it.
					IExpression exprCondition = LMBuilder.CreatePragmaOperatorExpression(null, Operator.and, exprNoWarning, exprIsTargetVisu);

					IStatement warning = LMHelp.CreateMessageStatement(Strings.Warning_SwipePreviewWithTargetVisu, Severity.Warning, visualSourcePos.Position, true);
					IStatement pragIf = LMBuilder.CreatePragmaIfStatement(null, exprCondition, LMHelp.CreateSequenceStatement(warning), null);
					code.AddStatement(pragIf);
				}
			}
		}

		/// <summary>
		/// Check element for a unsupportet blinking
		/// </summary>
		/// <param name="elem"></param>
		/// <param name="code">container statements for generated code</param>
		private void CheckBlinkingUsable(IVisualElem elem, ISequenceStatement2 code)
		{
			
			if(	elem.ElementName == "Rectangle"	||	elem.ElementName == "Polygon"		||
			elem.ElementName == "Line"			||	elem.ElementName == "Pie"			||
			elem.ElementName == "Button"					||	elem.ElementName == "ImageSwitcher"||
			elem.ElementName == "Textfield")
			{
				var prop = elem.GetVisualElemMember("m_Blinking.Interval..IntValue");
				// An empty interval means blinking is not configured, so no warning is emitted.
				if(prop != null && (string)prop.Value != string.Empty)
				{

					var visualSourcePos = APEnvironment.CreateVisualSourcePosition();
					System.Diagnostics.Debug.Assert(visualSourcePos != null, "pos != null");
					if (elem is IVisualElem6 idElem)
						visualSourcePos.SetElementNumber((short)idElem.Id);


					IExpression exprWarningNotActive = LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, LMHelp.CreateCompilerDefineDefined("VISU_NO_UNSUPPORTED_BLINK_WARNING"), null);


					IExpression exprVar = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("Visu_Superglobal_Constants"), LMHelp.CreateVarExpr("__VISU_WEBVISU_ACTIVE"));
					IVariableReference varRef1 = LMBuilder.CreateVariableReference(null, exprVar);
					IExpression exprWebVisu = LMBuilder.CreateDefinedExpression(null, varRef1);

					IExpression exprGenerateOverlay = LMHelp.CreateCompilerDefineDefined( Utilities.GENERATE_OVERLAY_VISU );

					exprVar = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("Visu_Superglobal_Constants"), LMHelp.CreateVarExpr("__VISU_TARGETVISU_ACTIVE"));

					IVariableReference varRef2 = LMBuilder.CreateVariableReference(null, exprVar);
					IExpression exprTargetVisu = LMBuilder.CreateDefinedExpression(null, varRef2);
					exprVar = LMBuilder.CreateCompoAccessExpression(null, LMHelp.CreateVarExpr("Visu_Superglobal_Constants"), LMHelp.CreateVarExpr("__VISU_REMOTE_ACTIVE"));

					IVariableReference varRef3 = LMBuilder.CreateVariableReference(null, exprVar);
					IExpression exprRemote = LMBuilder.CreateDefinedExpression(null, varRef3);
					IExpression exprIsTargetVisu = LMBuilder.CreatePragmaOperatorExpression(null, Operator.or, exprTargetVisu, exprRemote);

					IStatement warning = LMHelp.CreateMessageStatement(Strings.BlinkInterval_Warning, Severity.Warning, visualSourcePos.Position, true);


					IExpression exprCondition = LMBuilder.CreatePragmaOperatorExpression(null, Operator.and, exprGenerateOverlay, exprIsTargetVisu);

					exprCondition = LMBuilder.CreatePragmaOperatorExpression(null, Operator.and, exprWebVisu, exprCondition);
					exprCondition = LMBuilder.CreatePragmaOperatorExpression(null, Operator.and, exprWarningNotActive, exprCondition);


					IStatement pragIf = LMBuilder.CreatePragmaIfStatement(null, exprCondition, LMHelp.CreateSequenceStatement(warning), null);
					code.AddStatement(pragIf);
					
				}
			}
		}


		/// <summary>
		/// generate Warning Visu Frame Rotation, if angle % 360 != 0 (no overlay visu generated)
		/// </summary>
		/// <param name="elem"></param>
		/// <param name="code">container statements for generated code</param>
		private void CheckFrameRotationLegacy(IVisualElem elem, ISequenceStatement2 code)
		{
			// Runs only when no overlay visu is generated. Rotation is checked as angle % 360, so
			// 360 or 720 counts as unrotated, while 90 triggers the warning.
			if (!Utilities.GenerateOverlayVisu && elem.IsFrame)
			{
				var frameElem = elem as IVisualElem26;
				if (frameElem != null && frameElem.GetAngle() % 360 != 0)
				{
					IVisualSourcePosition2 pos = APEnvironment.CreateVisualSourcePosition();
					System.Diagnostics.Debug.Assert(pos != null, "pos != null");
					pos.SetElementNumber((short)frameElem.Id);
					IStatement warning = LMHelp.CreateMessageStatement(string.Format(Strings.Warning_FrameRotationNotSupported, frameElem.ElementName), Severity.Warning, pos.Position, true);
					code.AddStatement(warning);
				}
			}
		}


		#endregion


		#region Code Generation
		private IStmt GenerateElementInitializationCode(Method initMethod, FindDynamicInstancesVisitor dynamicInstances,
			NativeElementVisitor nativeElements, List<string> usedVariables, FramesMaximalElementCounterHelp framesCounter, VisuBlobInitInitialization blobinit, ClientAnimationBuilder? optClientAnimations = null)
		{
			ISequenceStatement2 result = LMHelp.CreateSequenceStatement();
			if (CompilerVersions.GE_V35_9)
			{
				if (CompilerVersions.GE_V35_12)
				{
					_context.SetImplicitStatement(result, true);
				}
				else
				{
					result.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit on"));
				}
			}
			// Starts at -1 because the counter is incremented at the top of each pass, which makes
			// the first element number 0 and keeps the numbering aligned with AllElementsFlat.
			blobinit.CurrentElementNumber = -1;

			var initMethodCallerLoc = new CallerLocation(_visuFb, initMethod, _varNamesHelper);
			foreach (var flatVisualElem in _context.AllElementsFlat)
			{
				// Points the animation builder at the current element before any code for that
				// element is generated.
				if (optClientAnimations != null)
					optClientAnimations.CurrentFlatVisualElementEntry = flatVisualElem;
				blobinit.CurrentElementNumber++;
				if (Utilities.IsNativeElement(flatVisualElem.Element))
				{
					foreach (var builder in nativeElements.GetBlobInitBuilder(flatVisualElem.Element, _context))
					{
						blobinit.AddBlobInitForCurrentElement(builder);
					}
					// Must be set before GetCurrentNativeElementInstance is called, because that
					// call reads the current entry.
					nativeElements.CurrentFlatVisualElementEntry = flatVisualElem;
					var rootNode = _context.DescriptionTrees.GetTypeNodeTree(flatVisualElem.Element.Identification);
					result.AddStatement(GenerateAdditionalInitCode(dynamicInstances, flatVisualElem.Element, nativeElements.GetCurrentNativeElementInstance(_context), rootNode));
				}
				else
				{
					// Default case: ordinary visu element - generate assignment code

					IExpression inst = _instanceNameHelp.GetArrayInstanceNameExpr(flatVisualElem.Element.InstanceName);
					var rootNode = _context.DescriptionTrees.GetTypeNodeTree(flatVisualElem.Element.Identification);
					var compPos = VisualSourcePosition.GetCompilePositionForElement(flatVisualElem.ElementIndexOrID);
					compPos.AnyGeneratedMethod = true;

					var generateVisitor = new VarAssignGeneratorVisitor(inst, dynamicInstances.UsedDynamicInstances,
						true, initMethodCallerLoc, Utilities.NeedsCenter(rootNode), blobinit, _context, compPos, rootNode, _variables, _instanceNameHelp, flatVisualElem.Element, addInstanceToName: false, optClientAnimations: optClientAnimations);
					rootNode.Accept(generateVisitor);
					var errorMessage = CheckForElementErrors(flatVisualElem.Element, rootNode);
					if (!string.IsNullOrEmpty(errorMessage))
					{
						result.AddStatement(LMHelp.CreateMessageStatement(errorMessage, Severity.Warning, true));
					}
					usedVariables.AddRange(generateVisitor.AssignmentValuesInit);
					// A single element using instance lazies is enough to mark the whole init
					// method.
					if (generateVisitor.UsingInstanceLazies)
					{
						initMethod.AddAttribute(CompileAttributes.ATTRIBUTE_USESINSTANCELAZIES);
					}
					result.AddStatement(generateVisitor.GetAssignments());
					result.AddStatement(GenerateAdditionalInitCode(dynamicInstances, flatVisualElem.Element, _instanceNameHelp.GetArrayInstanceName(flatVisualElem.Element.InstanceName), rootNode));
					
					// Only ordinary elements are counted here. Native elements are handled by
					// their own builders.
					framesCounter.AddElement(flatVisualElem.Element);
				}
			}
			// Mirrors the opening step, so implicit mode is always switched off again at the end
			// of the sequence.
			if (CompilerVersions.GE_V35_9)
			{
				if (CompilerVersions.GE_V35_12)
				{
					_context.SetImplicitStatement(result, false);
				}
				else
				{
					result.AddStatement(LMBuilder.CreatePragmaStatement2(null, "implicit off"));
				}
			}
			return result;
		}


		private IStmt GenerateBlobInitAssignments(Method initMethod, VisuBlobInitInitialization blobinit, VisuBlobElemIdInitialization blobinitElemIds,
			IEnumerable<NestedElementChildInfo> nestedElemInfo, ref IStatement? optCodeForLoop)
		{
			System.Diagnostics.Debug.Assert(initMethod != null, "initMethod != null");
			System.Diagnostics.Debug.Assert(blobinit != null, "blobinit != null");
			System.Diagnostics.Debug.Assert(blobinitElemIds != null, "blobinitElemIds != null");
			System.Diagnostics.Debug.Assert(nestedElemInfo != null, "nestedElemInfo != null");

			// Declarations happen even when blobinit is empty, so the variables exist whether or
			// not any assignment code follows.
			DeclareBlobInitVariables(blobinit, blobinitElemIds, nestedElemInfo);

			var blobinitAssignments = LMHelp.CreateSequenceStatement();
			if (!blobinit.Empty)
			{
				initMethod.DeclareVariable(VarInfo.Create("_visu_elementinfo_locvar", _context.Identifiers.Visu_StructElementInfo));

				// Without nested elements there is no recursion. The whole assignment goes into
				// optCodeForLoop, and only its invariant part stays in this sequence.
				if (Fun.IsEmpty(nestedElemInfo))
				{
					IStatement invariantStmt;
					optCodeForLoop = blobinit.GenerateAssignment(LMHelp.CreateVarExpr("IElemArray"),
						LMHelp.CreateVarExpr(LOOP_VAR),
						LMHelp.CreateVarExpr("_visu_elementinfo_locvar"), 0,
						out invariantStmt);
					blobinitAssignments.AddStatement(invariantStmt);
				}
				else
				{
					// Dictionary.Add throws on a duplicate, so each nested element identification
					// may occur only once in nestedElemInfo.
					var dictNestedElems = new Dictionary<Guid, NestedElementChildInfo>();
					foreach (var elem in nestedElemInfo)
					{
						dictNestedElems.Add(elem.NestedElement.Identification, elem);
					}

					var topLevelChildren = Utilities.VisualElemList2Array(_context.VisualElemList);
					IStatement itfArrayInvariantStmt;
					int numInitialized;
					blobinitAssignments.AddStatement(GenerateBlobInitCodeRecursive(0, topLevelChildren,
						LMHelp.CreateVarExpr("IElemArray"),
						blobinit, dictNestedElems, true, out numInitialized, out itfArrayInvariantStmt));
					System.Diagnostics.Debug.Assert(itfArrayInvariantStmt != null, "invariantStmt != null");
					// The invariant statement must come before the generated loops, so it is
					// inserted at the front rather than appended.
					blobinitAssignments.InsertStatement(0, itfArrayInvariantStmt);
				}
			}
			return blobinitAssignments;
		}
		private void DeclareBlobInitVariables(VisuBlobInitInitialization blobinit,
			VisuBlobElemIdInitialization blobinitElemIds, IEnumerable<NestedElementChildInfo> nestedElemInfo)
		{
			_visuFb.DeclareVariables(blobinit.GetVariableDeclaration());
			_visuFb.DeclareVariable(blobinitElemIds.GetVariableDeclaration());

			foreach (NestedElementChildInfo nestedElemChild in nestedElemInfo)
			{
				if (nestedElemChild.BlobInitElemIds != null)
					_visuFb.DeclareVariable(((VisuBlobElemIdInitialization)nestedElemChild.BlobInitElemIds).GetVariableDeclaration());
			}
		}

		/// <summary>
		/// Generates the FOR loops for lazy initialization into the BlobInit FB, recursively by nesting level
		/// ("Phase 3", to put it into the sequence of events that happen during initialization).
		/// 
		/// Any elements that are not directly below this nesting level are not included in the range loops generated here,
		/// as they are included when going deeper one level in the recursion.
		/// </summary>
		/// <param name="loopStartIndex">absolute start index for the range loop</param>
		/// <param name="elements">Elements of the level to iterate (i.e., the children)</param>
		/// <param name="itfArray">Expression for the array of interfaces </param>
		/// <param name="blobinit"></param>
		/// <param name="dictNestedElems"></param>
		/// <param name="topLevel">flag indicating whether we are currently looking at the top level to be initialized</param>
		/// <returns>generated lazy init code incl. FOR loops</returns>
		private IStmt GenerateBlobInitCodeRecursive(int loopStartIndex, IVisualElem[] elements,
			IExpression itfArray, VisuBlobInitInitialization blobinit, Dictionary<Guid, NestedElementChildInfo> dictNestedElems, bool topLevel, out int numInitialized, out IStatement invariantStmt)
		{
			System.Diagnostics.Debug.Assert(elements != null, "elements != null");
			System.Diagnostics.Debug.Assert(blobinit != null, "blobinit != null");
			System.Diagnostics.Debug.Assert(dictNestedElems != null, "dictNestedElems != null");
			int consecutiveIndex = loopStartIndex;
			IVisualElem5? currentNestedElem;
			IVisualElem[]? currentNestedChildren;
			int numHandled = 0;
			bool nestedElemDone = false;
			numInitialized = 0;
			int relativeArrayIndex = 0;
			invariantStmt = LMBuilder.CreateEmptyStatement();
			var localLoopVarRef = LMHelp.CreateVarExpr(LOOP_VAR);
			var localElemInfoVarRef = LMHelp.CreateVarExpr("_visu_elementinfo_locvar");
			// Each pass of this loop emits one range loop for a run of contiguous plain elements,
			// then recurses into the nested element that ended the run, if there is one.
			// consecutiveIndex is the absolute element index and advances past both.
			var resultStmt = LMHelp.CreateSequenceStatement();
			while (numHandled < elements.Length)
			{
				// generate link from array access over the index into the loop variable
				int currArrayAccessIndex = topLevel
					? relativeArrayIndex

					// In nested levels, we're directly going over the VISUID array for this element, so
					// we have to add the offset from the loop start index
					: loopStartIndex + relativeArrayIndex;
				IStatement tmpLoopInvariantStmt;
				IStatement stmt = blobinit.GenerateAssignment(this.DUP(itfArray), this.DUP(localLoopVarRef), this.DUP(localElemInfoVarRef), currArrayAccessIndex, out tmpLoopInvariantStmt);
				// Only the invariant statement from the last pass survives. The caller inserts it
				// at the front of the generated sequence.
				invariantStmt = tmpLoopInvariantStmt;

				currentNestedElem = null;
				currentNestedChildren = null;
				// we might have more than one element which is contiguous and can use the same loop body,
				// so we proceed to the next element until the nested elements start
				int numToThis = 0;
				// Stops at the first nested element unless nestedElemDone is set. In that case the
				// nested element that stopped the previous pass is counted here as the first plain
				// element of the next run, so the loop never stalls on it.
				for (; numHandled < elements.Length; numHandled++)
				{
					if (Utilities.IsNestedElement(elements[numHandled],
						out currentNestedElem, out currentNestedChildren)
						&& !nestedElemDone)
						break;

					// plain old element
					++numToThis;

					if (nestedElemDone)
						// if we just handled a nested element structure and deal with the following plain element(s),
						// the nested element's children aren't to be included in the range for the "following" loop
						currentNestedChildren = null;

					nestedElemDone = false;
				}
				numInitialized += numToThis;

				// The range is inclusive. For example, with consecutiveIndex 4 and three plain
				// elements, the loop covers indices 4 to 6 and consecutiveIndex becomes 7.
				if (numToThis > 0)
				{
					var loopCode = CreateRangeElementLoop(stmt, consecutiveIndex, consecutiveIndex + numToThis - 1);
					resultStmt.AddStatement(loopCode);
					consecutiveIndex += numToThis;
				}

				// Only a run that stopped on a nested element reaches this point with children
				// set. A run that reached the end of the array, or that cleared the children after
				// a nested element, skips the recursion.
				if (currentNestedChildren != null)
				{
					System.Diagnostics.Debug.Assert(currentNestedElem != null, "nestedElem != null");
					// recursion: go into the nested element, generate assignments with range loops that set
					// the proper interface variable, but iterate over the correct array
					NestedElementChildInfo childrenInfo = dictNestedElems[currentNestedElem.Identification];
					System.Diagnostics.Debug.Assert(childrenInfo != null, "childrenInfo != null");
					IStmt code = GenerateBlobInitCodeRecursive(// Absolute start index for the loop in which this element is referenced ("outer" loop in a nesting level)
						consecutiveIndex, currentNestedChildren,
						LMHelp.CreateVarExpr(childrenInfo.InterfaceArrayName),
						blobinit, dictNestedElems, false, out int additionalInitialized, out tmpLoopInvariantStmt);

					// Shifts the array index for the next run past the children initialized in the
					// recursion. For example, with 2 plain elements followed by a nested element
					// with 5 children, the next run's access index moves up by 5.
					relativeArrayIndex += additionalInitialized;

					numInitialized = numInitialized + additionalInitialized;
					// we've handled these in the nested loop as well
					consecutiveIndex += additionalInitialized;
					resultStmt.AddStatement(code);
					nestedElemDone = true;
				}

			}

			return resultStmt;
		}

		/// <summary>
		/// Generates code that assigns the element numbers to the visu elements
		/// </summary>
		private IStmt GenerateAssignElementNumbersCode()
		{
			var stmt = LMBuilder.CreateOperatorExpression(null, Operator.AddressOf,
				LMHelp.CreateVarExpr("IElemArray"));


			// The element count comes from VisualElemList and the source offset is 0, so numbering
			// covers the whole IElemArray starting at its first entry.
			var arraySize = LMBuilder.CreateLiteralExpression(null, _context.VisualElemList.Count);
			var sourceOffsetVal = LMBuilder.CreateLiteralExpression(null, 0);
			var call = LMHelp.CreateFunctionCallStatement(_context.Identifiers.Visu_FctAssignElemNumbers, new IExpression[] { stmt, arraySize, sourceOffsetVal });

			return call;
		}
		#endregion
	}
}
