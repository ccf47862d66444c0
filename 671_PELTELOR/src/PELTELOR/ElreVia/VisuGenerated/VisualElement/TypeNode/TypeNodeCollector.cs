using System;
using System.Diagnostics;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisuGenerated.Assignments;
using PELTELOR.ElreVia.VisuGenerated.ComplexElementCall;
using PELTELOR.ElreVia.VisuGenerated.Online;
using static PELTELOR.ElreVia.VisuGenerated.Utilities;
using PELTELOR.ElreVia.VisuGenerated.Visualisation;

namespace PELTELOR.ElreVia.VisuGenerated.VisualElement.TypeNode
{
	[TypeGuid("{A7420CE9-92D6-4820-9FFB-7546130B34A7}")]
	public class TypeNodeCollectorComplete : TypeNodeCollector, ITypeNodeCollector6, ITypeNodeCollector5, ITypeNodeCollector4, ITypeNodeCollector3, ITypeNodeCollector2, ITypeNodeCollector, IComplexInputsProvider
	{
		#region Fields
		private VisualisationIec _visualisationIec;
		private IVisualObjectSearchAlgorithms2 _visualObjectSearchAlgorithms2;
		private IComplexElementCallInitialized _complexElementCallInitialized;
		private object[] _dynamicArray;

		private IVisualizationNodeProcessorDelegate _visualizationNodeProcessorDelegate;
		private IComplexElementCallProcessorDelegate _complexElementCallProcessorDelegate;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="TypeNodeCollectorComplete"/> class.
		/// </summary>
		public TypeNodeCollectorComplete()
		{
		}
		#endregion

		#region ITypeNodeCollector Members
		/// <summary>
		/// Initializes the engine
		/// </summary>
		/// <param name="createArguments">Create Arguments for VisualisationFactory.Create</param>
		/// <param name="visualObjectSearchAlgorithms2">service</param>
		/// <param name="visualisationIec">The visualisation iec.</param>
		/// <param name="dynamicArrayProcessorDelegate"></param>
		/// <param name="visualizationNodeProcessorDelegate"></param>
		/// <param name="complexElementCallProcessorDelegate"></param>
		public void Initialize(IVisualisationFactoryCreateArguments createArguments, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, IVisualisationIEC visualisationIec, IDynamicArrayProcessorDelegate dynamicArrayProcessorDelegate, IVisualizationNodeProcessorDelegate visualizationNodeProcessorDelegate, IComplexElementCallProcessorDelegate complexElementCallProcessorDelegate)
		{
			if (visualizationNodeProcessorDelegate == null)
				throw new ArgumentNullException("visualizationNodeProcessorDelegate");
			// The base initialization must run before the fields are set; this overload always
			// evaluates statically.
			Initialize(createArguments, dynamicArrayProcessorDelegate, EvaluationType.STATIC);
			_visualObjectSearchAlgorithms2 = visualObjectSearchAlgorithms2;
			// The cast requires the concrete VisualisationIec and throws InvalidCastException for
			// any other implementation.
			_visualisationIec = (VisualisationIec)visualisationIec;
			_visualizationNodeProcessorDelegate = visualizationNodeProcessorDelegate;
			_complexElementCallProcessorDelegate = complexElementCallProcessorDelegate;
		}

		/// <summary>
		/// Initializes the engine.
		/// </summary>
		/// <param name="createArguments">Create Arguments for VisualisationFactory.Create.</param>
		/// <param name="visualObjectSearchAlgorithms2">The visual object search algorithms2.</param>
		/// <param name="visualisationIec">The visualisation iec.</param>
		/// <param name="dynamicArrayProcessorDelegate">The dynamic array processor delegate.</param>
		/// <param name="visualizationNodeProcessorDelegate">The visualization node processor delegate.</param>
		/// <param name="complexElementCallProcessorDelegate">The complex element call processor delegate.</param>
		/// <param name="evaluationType">The evaluation type.</param>
		/// <exception cref="System.ArgumentNullException">visualizationNodeProcessorDelegate</exception>
		public void Initialize(IVisualisationFactoryCreateArguments createArguments, IVisualObjectSearchAlgorithms2 visualObjectSearchAlgorithms2, IVisualisationIEC visualisationIec, IDynamicArrayProcessorDelegate dynamicArrayProcessorDelegate, IVisualizationNodeProcessorDelegate visualizationNodeProcessorDelegate, IComplexElementCallProcessorDelegate complexElementCallProcessorDelegate, EvaluationType evaluationType) {
			if (visualizationNodeProcessorDelegate == null)
				throw new ArgumentNullException("visualizationNodeProcessorDelegate");
			Initialize(createArguments, dynamicArrayProcessorDelegate, evaluationType);
			_visualObjectSearchAlgorithms2 = visualObjectSearchAlgorithms2;
			_visualisationIec = (VisualisationIec)visualisationIec;
			_visualizationNodeProcessorDelegate = visualizationNodeProcessorDelegate;
			_complexElementCallProcessorDelegate = complexElementCallProcessorDelegate;
		}
		#endregion

		#region TypeNodeCollector Members

		/// <summary>
		/// Befores the collection.
		/// </summary>
		protected override void BeforeCollection()
		{
			// Reset per collection run so a provider or array from an earlier run is never
			// preprocessed again.
			_complexElementCallInitialized = null;
			_dynamicArray = null;
		}

		/// <summary>
		/// Afters the collection.
		/// </summary>
		protected override void AfterCollection()
		{
			// The dynamic array is handed to the complex element only after the whole tree is
			// collected, so the provider sees the final array. If either was not found during this
			// run, nothing happens.
			if (_complexElementCallInitialized != null && _dynamicArray != null)
			{
				_complexElementCallInitialized.PreprocessDynamicArray(ref _dynamicArray);
			}
		}

		/// <summary>
		/// Called when an IDynamicArrayNode has been handled and an object for the dynamic has been created.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="array">The array.</param>
		protected override void DynamicArrayNodeHandled(PELTELOR.ElreVia.VisualElem.IDynamicArrayNode node, object array) {
			// Only object arrays are remembered; arrays of any other kind are ignored for
			// preprocessing, and a later array replaces an earlier one.
			if (array is object[])
			{
				_dynamicArray = (object[])array;
			}
		}

		/// <summary>
		/// Called in order to get the destination object for the content of a dynamic array
		/// </summary>
		/// <param name="tnNodeParent">parent</param>
		/// <param name="bPreventAssignment">set to true if no assignment should be made</param>
		/// <returns>object for the dynamic array ( for example object [] )</returns>
		protected override object GetVisualizationNodeInDynamicArrayAssignments(PELTELOR.ElreVia.VisualElem.ITypeNode tnNodeParent, out bool bPreventAssignment) {
			// One frame slot per child. Every slot is filled, either with the resolved
			// visualization or a DummyVisualization, so indices stay aligned with the children
			// even when a reference is missing.
			int iChilds = tnNodeParent.ChildCount;
			object dynamicArray = _visualizationNodeProcessorDelegate.CreateArray(iChilds);
			bPreventAssignment = false;
			if (PrereleaseChecks.IsPrerelease)
			{
				PrereleaseChecks.Assert(CreateArguments.VisualizationInstance != null, "Visualizationinstance necessary for collecting frames");
				PrereleaseChecks.Assert(CreateArguments.VisualizationInstance.VisualizationData is VisualizationData, "VisualizationData necessary for collecting frames");
			}
			for (int i = 0; i < iChilds; i++)
			{
				IVisualizationNode currentVisNode = (IVisualizationNode)tnNodeParent.GetChild(i);

				var searchScope = _createArguments.VisuSearchApplication;

				FrameParametersCollector assignmentCollector = new FrameParametersCollector(DetermineSourcePosition(currentVisNode), CreateArguments.VisuMessageManager, (VisualizationData)CreateArguments.VisualizationInstance.VisualizationData, searchScope, _evaluationType);
				assignmentCollector.VisualisationFactoryCreateArguments = _createArguments;

				int iProjectHandle = 0;
				Guid gdObject = Guid.Empty;
				// Search happens in the application search scope relative to the project that
				// contains this visualization.
				if (_visualObjectSearchAlgorithms2.FindVisualization(currentVisNode.ReferencedVisualization, _createArguments.VisuContainingProjectHandle, searchScope, out iProjectHandle, out gdObject))
				{
					GenerateFrameReference(tnNodeParent, dynamicArray, i, currentVisNode, assignmentCollector, iProjectHandle, gdObject);
				}
				else
				{
					string stErrorMessage = string.Format(StringsVisuGenerated.ReferencedVisuNotFound_Error, currentVisNode.ReferencedVisualization);
					long lErrorPosition = DetermineSourcePosition(tnNodeParent);
					CreateArguments.VisuMessageManager.AddError(stErrorMessage, lErrorPosition);

					// A placeholder keeps the array complete after the error is reported, so later
					// code can rely on an element at every index.
					_visualizationNodeProcessorDelegate.StoreArrayElement(dynamicArray, i, new DummyVisualization(CreateArguments));
				}
			}
			return dynamicArray;
		}

		private void GenerateFrameReference(ITypeNode tnNodeParent, object array, int i, IVisualizationNode visualizationNode, FrameParametersCollector frameParametersCollector, int iProjectHandle, Guid gdObject) {
			var visu = _visualizationNodeProcessorDelegate.CreateArrayElement(array, i, iProjectHandle, gdObject, visualizationNode.ReferencedVisualization);
			IVisualisationIEC frameVisuIEC = visu as IVisualisationIEC;
			VisualisationParameters visuParameters = frameParametersCollector.CollectAssignments(visualizationNode, iProjectHandle, gdObject, frameVisuIEC, _visualElem);
			VisualisationIec frameVisuIEC2 = frameVisuIEC as VisualisationIec;
			if (frameVisuIEC2 != null)
			{
				// The frame visualization is told the caller's namespace before the parameters are
				// processed.
				frameVisuIEC2.CallerNamesapce = this.EffectiveNamespace;
			}
			visuParameters.SetReferencedVisualization(visualizationNode.ReferencedVisualization, EffectiveNamespace, (VisualisationParameters)_visualisationIec.VisualisationParameters);
			visuParameters.SourcePosition = DetermineSourcePosition(tnNodeParent);
			// Dialogs and flyouts used as frame content only warn when parameters are actually
			// assigned to them.
			if (this.IsDialogVisualization(iProjectHandle, gdObject) && visuParameters.HasAssignments)
			{
				string stWarningMessage = string.Format(StringsVisuGenerated.DialogReferencedAsVisualization, visualizationNode.ReferencedVisualization);
				CreateArguments.VisuMessageManager.AddWarning(stWarningMessage, DetermineSourcePosition(tnNodeParent));
			}
			// The extended delegate also receives the referenced visualization name; older
			// delegates get only the parameters.
			if (_visualizationNodeProcessorDelegate is IVisualizationNodeProcessorDelegate2)
			{
				((IVisualizationNodeProcessorDelegate2)_visualizationNodeProcessorDelegate).ProcessVisualizationParameters(_visualisationIec, visu, visualizationNode.ReferencedVisualization, visuParameters);
			}
			else
				_visualizationNodeProcessorDelegate.ProcessVisualizationParameters(_visualisationIec, visu, visuParameters);
		}

		private bool IsDialogVisualization(int projectHandle, Guid objectGuid)
		{
			var metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objectGuid);
			IVisualProperty prop = metaObject.GetProperty(new Guid("{477D844B-9B2A-407E-90A4-D36FD6DDE2FC}")) as IVisualProperty;
			// A missing usage property counts as not a dialog.
			return prop != null && (prop.UsageType == VisualUsageType.DIALOG || prop.UsageType == VisualUsageType.FLYOUT);
		}

		/// <summary>
		/// Adds an assignment to the assignment list.
		/// </summary>
		/// <param name="typeNode">The type node for which an assignment should be created.</param>
		/// <param name="lId">The id of the property.</param>
		/// <param name="stCompletePath">The complete path of the property in the visualization.</param>
		/// <param name="value">The value to assign.</param>
		/// <param name="lSourcePosition">The source position in the visualization.</param>
		protected override void AddUpdateAssignmentIfNecessaryUnchecked(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
		{
			bool expression = IsExpressionAllowed(typeNode);
			UpdateAssignment updateAssignment = new UpdateAssignment();
			var varRefCreateArgs = new OnlineVarRefCreateArguments(value.ToString(), _createArguments.OnlineApplication, null);
			// The variable reference is built from the string form of the value, so a null value
			// throws here.
			VisualizationData visuData = (VisualizationData) _visualisationIec.CreateArguments.VisualizationInstance.VisualizationData;
			updateAssignment.Initialize(lId, varRefCreateArgs, stCompletePath, visuData, expression, lSourcePosition, typeNode.Type.Name);
			_updateAssignments.Add(updateAssignment);
		}

		/// <summary>
		/// Adds an assignment to the assignment list.
		/// </summary>
		/// <param name="typeNode">The type node for which an assignment should be created.</param>
		/// <param name="lId">The id of the property.</param>
		/// <param name="stCompletePath">The complete path of the property in the visualization.</param>
		/// <param name="value">The value to assign.</param>
		/// <param name="lSourcePosition">The source position in the visualization.</param>
		protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
		{
			AddUpdateAssignmentIfNecessary(typeNode, lId, stCompletePath, value, lSourcePosition, null, null);
		}

		private bool GetSpecialTextVarName(IHierarchicalPropertiesNodeBase node, string stPath, IVisualElem ve, out string stVarName)
		{
			stVarName = string.Empty;
			if (node.DataEntry.GenericValue.EditorType == EditorType.Variable)
			{
				IVisualElemMember vem = null;
				string stVarOnly = node.DataEntry.Variable;
				if (VisuUtilities.TextParameterStructure.IsStaticTextOrId(stPath))
				{
					vem = ve.GetVisualElemMember(VisuUtilities.TextParameterStructure.TEXT_MEMBER);
				}
				else if (VisuUtilities.TextParameterStructure.IsStaticTooltipOrId(stPath))
				{
					vem = ve.GetVisualElemMember(VisuUtilities.TextParameterStructure.TOOLTIP_MEMBER);
				}
				// The member value must equal the bound variable exactly; only then is the path
				// mapped to a field of the text-and-id structure.
				if (vem != null && vem.Value.Equals(stVarOnly))
				{
					// The two id paths map to the id field; every other static text or tooltip
					// path maps to the text field.
					if (stPath.Equals(VisuUtilities.TextParameterStructure.TEXT_ID_MEMBER) || stPath.Equals(VisuUtilities.TextParameterStructure.TOOLTIP_ID_MEMBER))
					{
						stVarName = stVarOnly + VisuUtilities.TextParameterStructure.VISUSTRUCTTEXTANDID_TEXT_ID;
					}
					else
					{
						stVarName = stVarOnly + VisuUtilities.TextParameterStructure.VISUSTRUCTTEXTANDID_TEXT;
					}
					return true;
				}
			}
			return false;
		}

		private bool IsSpecialTextHandling(IBasicTypeNode btn, IVisualElem ve, IVisualObject vo, out string stVarName, out bool bSkip)
		{
			stVarName = string.Empty;
			bSkip = false;
			if (btn == null)
				return false;
			
			string completePath = btn.CompletePath;
			bool specialStaticTexOrId = VisuUtilities.TextParameterStructure.IsStaticTextOrId(completePath);
			bool specialStaticTooltipOrId = VisuUtilities.TextParameterStructure.IsStaticTooltipOrId(completePath);
			if (specialStaticTexOrId || specialStaticTooltipOrId)
			{
				IVisualObject9 vo9 = vo as IVisualObject9;
				if (vo9 != null)
				{
					IHierarchicalProperties hpIC = vo9.FrameInterfaceConfiguration;
					if (hpIC != null)
					{
						foreach (var node in hpIC.EntriesFlat)
						{
							if (GetSpecialTextVarName(node, completePath, ve, out stVarName))
								return true;
						}
					}
					// Reached only when the element has an IVisualObject9 and no entry matched,
					// including when the configuration is null. Without IVisualObject9 the path is
					// assigned normally.
					bSkip = true;
				}
			}
			return false;
		}

		/// <summary>
		/// Adds an assignment to the assignment list.
		/// </summary>
		/// <param name="typeNode">The type node for which an assignment should be created.</param>
		/// <param name="lId">The id of the property.</param>
		/// <param name="stCompletePath">The complete path of the property in the visualization.</param>
		/// <param name="value">The value to assign.</param>
		/// <param name="lSourcePosition">The source position in the visualization.</param>
		/// <param name="arrayElement">The array element.</param>
		/// <param name="stKey">The st key.</param>
		protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition, object arrayElement, string stKey)
		{
			bool expression = IsExpressionAllowed(typeNode);
			// Only string values are wrapped; this runs before the special text and constant
			// handling, so those see the wrapped form.
			if (typeNode.Attributes.HasAttribute("StringAllowAnyType") && (value is string))
			{
				// wrap IEC expression with standard wrap-up
				value = string.Format("ANY_TO_STRING({0})", value);
			}

			UpdateAssignment updateAssignment = new UpdateAssignment();
			// Array elements use the array variant so the key is kept; all three branches below
			// initialize whichever instance is chosen here.
			if (arrayElement != null)
			{
				updateAssignment = new ArrayUpdateAssignment(arrayElement, stKey);
			}

			string stVarName; bool bSkip;
			// Static text and tooltip paths are redirected to the text or text-id field of the
			// variable bound in the frame interface configuration. When such a path has a frame
			// interface configuration but no matching variable, bSkip is set and nothing is
			// assigned.
			if (IsSpecialTextHandling(typeNode as IBasicTypeNode, _visualElem, _visualisationIec.GetVisualObject(), out stVarName, out bSkip))
			{
				value = stVarName;
			}
			// The skip check comes after the value replacement, so a matched special text is still
			// assigned while an unmatched one is dropped.
			if (bSkip)
				return;
			
			// centralized constants handling
			object constant = null;
			// Constants are detected on the string form of the value after all replacements above,
			// so a special text variable name is checked here as well. A null value throws at this
			// call.
			bool isConstant = ConstantChecker.IsConstant(value.ToString(), out constant);
			
			if (isConstant)
			{
				updateAssignment.Initialize(lId, value, stCompletePath,
											CreateArguments.VisualizationInstance.VisualizationData, expression,
											lSourcePosition, typeNode.Type.Name);
			}
				// handling combo box string table index expressions (output value via an IEC array)
			else if (value is IVariableWithConversion)
			{
				VariableWithConversionUpdateAssignment assignment = new VariableWithConversionUpdateAssignment();
				assignment.Initialize(CreateArguments.OnlineApplication, lId, value,
									  stCompletePath, _visualisationIec, CreateArguments.VisuMessageManager,
									  CreateArguments.VisualizationInstance.VisualizationData, lSourcePosition,
									  typeNode.Type.Class, _bIgnoreOnlineExpressionErrors,
									  expression, typeNode.Type.Name);

				assignment.ExactType = GetExactType(typeNode);

				updateAssignment = assignment;
			}
			else
			{
				string valueStr = value as string;

				IBasicTypeNode btn = typeNode as IBasicTypeNode;

				// Check if the value is manually set by the user and there is no variable specified for an input
				// Example: Set Input property "Edit" manually to TRUE without defining a variable for the Input property
				if(!string.IsNullOrEmpty(valueStr) && btn != null)
				{
					// Only non-empty string values are looked up; the searcher calls back into
					// this class through IComplexInputsProvider.DetermineComplexInputs.
					string refVar = Utilities.ComplexInputsVariableSearcher.DetermineReferencedVariable(btn, this, 0u);
					if (refVar != null)
					{
						value = refVar;
						// test for manually set value. The condition will return, if a value is manually defined.
						// It is not possible to set a variable and a manual value for the same input.
						if (string.Empty == refVar)
							return;
					}
				}

				// Unwrapping the constant to its expression forces the assignment to be treated as
				// an expression, whatever IsExpressionAllowed returned for the node.
				IConstantWithOptionalExpression cd = value as IConstantWithOptionalExpression;
				if (cd != null)
				{
					value = cd.Expression;
					expression = true;
				}

				IFontSizeObject fso = value as IFontSizeObject;
				if (fso != null)
				{
					// An empty font size expression produces no assignment at all, so the runtime
					// keeps whatever size it already has.
					if (String.IsNullOrEmpty(fso.Expression))
						return;
					if (fso.Unit == "px")
						value = fso.Expression; // no need to convert from px
					else
						value = string.Format("(({0})*4.0/3)", fso.Expression);
				}

				updateAssignment.Initialize(CreateArguments.OnlineApplication, lId, value, stCompletePath,
											_visualisationIec, CreateArguments.VisuMessageManager,
											CreateArguments.VisualizationInstance.VisualizationData, lSourcePosition,
											typeNode.Type.Class, _bIgnoreOnlineExpressionErrors,
											expression, typeNode.Type.Name);

				updateAssignment.ExactType = GetExactType(typeNode);
			}
			_updateAssignments.Add(updateAssignment);
		}

		/// <summary>
		/// Basics the type node special handling.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns></returns>
		protected override bool BasicTypeNodeSpecialHandling(IBasicTypeNode node) {

			Debug.Assert(node != null);
			// ComplexElementCall have an extra attribute "visucodeconversion_complexelement_initprovider" if they want to perform an additional nitialization that don't fit into the current assignment scheme
			if (node.Attributes.HasAttribute("visucodeconversion_complexelement_initprovider"))
			{
				string stGuid = node.Attributes.GetAttributeValue("visucodeconversion_complexelement_initprovider");
				object oCalleeClass = this.CreateObjectByGuid(stGuid);
				// IsValidInstance may replace the created object through the ref argument, so the
				// branches below test the returned instance.
				if (_complexElementCallProcessorDelegate.IsValidInstance(ref oCalleeClass))
				{
					//
					// We have to add the class as an assignment and as a visu element,
					// if it should be recognized by codeconversion and by callees on a higher level
					//
					AddAssignment(node, oCalleeClass);

					long lSourcePosition = DetermineSourcePosition(node);					
				
					ComplexElementCallInitializeParameters cecip = new ComplexElementCallInitializeParameters();
					cecip.Initialize(CreateArguments, null, this, CreateArguments.VisuOnlineManager, TopLevelPosition, lSourcePosition);
					// The extended initializer is tested first because it also receives the node
					// value; the result is kept for AfterCollection.
					if (oCalleeClass is IComplexElementCallInitialized2)
					{
						IComplexElementCallInitialized2 tmp = (IComplexElementCallInitialized2)oCalleeClass;
						tmp.Initialize(cecip, node.Value);
						_complexElementCallInitialized = tmp;
					}
					else if (oCalleeClass is IComplexElementCallInitialized)
					{
						IComplexElementCallInitialized tmp = (IComplexElementCallInitialized)oCalleeClass;
						tmp.Initialize(cecip);
						_complexElementCallInitialized = tmp;
					}
				}
				else if (oCalleeClass == null)
				{
					// attribute exist but could no be interpreted as guid
					string stErrorMessage = string.Format(StringsVisuGenerated.InvalidAttributeValue_Error, stGuid, "visucodeconversion_complexelement_initprovider");
					long lErrorPosition = DetermineSourcePosition(node);
					CreateArguments.VisuMessageManager.AddError(stErrorMessage, lErrorPosition);
				}
				else
				{
					// guid was recognized but points to a different type
					string stErrorMessage = string.Format(StringsVisuGenerated.NoIComplexElementCall_Message, stGuid);
					long lErrorPosition = DetermineSourcePosition(node);
					CreateArguments.VisuMessageManager.AddError(stErrorMessage, lErrorPosition);
				}
				// Ignore the input property value since we delivered not a value but a function block instance here.
				if (node.Attributes.HasAttribute("TableBaseElementDataArray") && node.Value is ITextListEnumerationInfo)
				{
					return false;
				}
				else // even for invalid instances we encountered a ComplexElementCallInitProvider
					return true;
			}
			else if (HandleApplication(node))
				return true;
			else if (HandleAttachedElementInstance(node))
				return true;
			else if (HandleNamedColorIf(node, true))
				return true;
			else if (node.Attributes.HasAttribute("EditorType") && CompilerVersions.GE_V35_8)
			{
				if (node.Attributes.GetAttributeValue("EditorType") == "Image" || 
					node.Attributes.GetAttributeValue("EditorType") == "ImageWithDefaultValue" ||
					node.Attributes.GetAttributeValue("EditorType") == "ImageConstantOrVariable")
				{
					BasicTypeNodeStaticImageIDCheck(node);
					return false;	// regular basic type node handling
				}
			}
			return false;
		}

		/// <summary>
		/// Structureds the type node special handling.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns></returns>
		protected override bool StructuredTypeNodeSpecialHandling(PELTELOR.ElreVia.VisualElem.IStructuredTypeNode node)
		{
			if (HandleFontDescriptionIf(node, true))
				return true;
			if (HandleNamedColorForGradient(node, true))
				return true;
			return false;
		}

		/// <summary>
		/// Determines whether [is collecting init assignments only].
		/// </summary>
		/// <returns>
		/// 	<c>true</c> if [is collecting init assignments only]; otherwise, <c>false</c>.
		/// </returns>
		protected override bool IsCollectingInitAssignmentsOnly()
		{
			return false;
		}

		/// <summary>
		/// Adds a warning if the static image id of the node cannot be resolved.
		/// </summary>
		/// <param name="node">The node.</param>
		private void BasicTypeNodeStaticImageIDCheck(IBasicTypeNode node)
		{
			// A null image value is not checked and gives no warning.
			if (node.Value == null)
				return;
			if (VisuUtilities.StaticImageCheckUtils.ShouldAddWarning(CreateArguments.VisuContainingProjectHandle, _visualElem.OwningObjectGuid, node, APEnvironment.CreateImagePoolSearcher()))
			{
				long lWarningPosition = DetermineSourcePosition(node);
				CreateArguments.VisuMessageManager.AddWarning(StringsVisuGenerated.Warning_UnresolvedStaticImageId, lWarningPosition);
			}
		}

		private object CreateObjectByGuid(string stGuid)
		{
			try
			{
				// An unparsable GUID or a failed creation both yield null, which the caller
				// reports as an invalid attribute value.
				return APEnvironment.Create(new Guid(stGuid));
			}
			catch
			{
				return null;
			}
		}

		// IComplexInputsProvider Members
		/// <summary>
		/// Determines the complex inputs of a basic type node.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <returns></returns>
		public IComplexInput[] DetermineComplexInputs(IBasicTypeNode node) {
			IComplexInput[] icis = null;
			IVisualElem19 ve19 = _visualElem as IVisualElem19;
			// Elements without IVisualElem19 always use their own input configuration. Otherwise
			// the configuration comes from the element that owns the node, which matters for
			// nested elements.
			if (ve19 == null) {	
				icis = _visualElem.InputConfiguration.ComplexInputs;
			}
			else {
				icis = ve19.GetOwningElement(node).InputConfiguration.ComplexInputs;
			}
			return icis;
		}
		#endregion
	}

	/// <summary>
	/// Collects only initial values: every update assignment override is empty and dynamic array
	/// assignments are suppressed.
	/// </summary>
	class TypeNodeCollectorInitOnly : TypeNodeCollector
	{
		internal TypeNodeCollectorInitOnly(IVisualisationFactoryCreateArguments createArguments)
		{
			Initialize(createArguments, DynamicArrayProcessor.CreateInstance(createArguments), EvaluationType.STATIC);
		}

		#region TypeNodeCollector Members
		/// <summary>
		/// Called in order to get the node that should be used for making the array assignment in dynamic arrays
		/// </summary>
		/// <param name="tnNodeParent">parent</param>
		/// <param name="bPreventAssignment">set to true if no assignment should be made</param>
		/// <returns>node for array assignment</returns>
		protected override object GetVisualizationNodeInDynamicArrayAssignments(ITypeNode tnNodeParent, out bool bPreventAssignment)
		{
			bPreventAssignment = true;
			return null;
		}

		/// <summary>
		/// Adds an assignment to the assignment list.
		/// </summary>
		/// <param name="typeNode">The type node for which an assignment should be created.</param>
		/// <param name="lId">The id of the property.</param>
		/// <param name="stCompletePath">The complete path of the property in the visualization.</param>
		/// <param name="value">The value to assign.</param>
		/// <param name="lSourcePosition">The source position in the visualization.</param>
		protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
		{
			// no assignments are collected
		}

		/// <summary>
		/// Adds an assignment to the assignment list.
		/// </summary>
		/// <param name="typeNode">The type node for which an assignment should be created.</param>
		/// <param name="lId">The id of the property.</param>
		/// <param name="stCompletePath">The complete path of the property in the visualization.</param>
		/// <param name="value">The value to assign.</param>
		/// <param name="lSourcePosition">The source position in the visualization.</param>
		/// <param name="arrayElement">The array element.</param>
		/// <param name="stKey">The st key.</param>
		protected override void AddUpdateAssignmentIfNecessary(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition, object arrayElement, string stKey)
		{
			// no assignments are collected
		}

		/// <summary>
		/// Adds an assignment to the assignment list.
		/// </summary>
		/// <param name="typeNode">The type node for which an assignment should be created.</param>
		/// <param name="lId">The id of the property.</param>
		/// <param name="stCompletePath">The complete path of the property in the visualization.</param>
		/// <param name="lSourcePosition">The source position in the visualization.</param>
		/// <param name="value">The value to assign.</param>
		protected override void AddUpdateAssignmentIfNecessaryUnchecked(ITypeNode typeNode, long lId, string stCompletePath, object value, long lSourcePosition)
		{
			// no assignments are collected
		}

		protected override bool BasicTypeNodeSpecialHandling(IBasicTypeNode node)
		{
			bool dummy;
			var tnAttributes = node.Attributes as ITypeNodeAttributes3;
			if (tnAttributes != null)
			{
				// Nodes marked for localized or forced serialization are skipped, except the one
				// node with this CRC id, which still gets regular handling.
				if (tnAttributes.HasAttribute(CommonAttributes.SerializeLocalized, 0, out dummy) || tnAttributes.HasAttribute(CommonAttributes.ForceSerialization, 0, out dummy))
				{
					if (node.CRCIdNumber == 823443203L)
					{
						return false;
					}

					return true;
				}
			}
			// Only for direct visualization variables we want to collect the properties; all other special properties are to ignore.
			if (node.Parent != null && node.Parent.Attributes.HasAttribute("FrameReferences"))
				return true;

			if (node.Attributes.HasAttribute("visucodeconversion_complexelement_initprovider"))
			{
				// Only these two packet container value types get their provider created here.
				// Creation failures are swallowed, and the node returns true either way.
				if (node.Value is ITraceMgrPacketContainer)
				{
					string stGuid = node.Attributes.GetAttributeValue("visucodeconversion_complexelement_initprovider");
					object oCalleeClass = null;
					try
					{
						oCalleeClass = APEnvironment.Create(new Guid(stGuid));
					}
					catch
					{
					}
					if (oCalleeClass is IComplexElementCallInitialized)
					{
						AddAssignment(node, oCalleeClass);

						IComplexElementCallInitialized tmp = (IComplexElementCallInitialized)oCalleeClass;
						long lSourcePosition = DetermineSourcePosition(node);
						ComplexElementCallInitializeParameters cecip = new ComplexElementCallInitializeParameters();
						cecip.Initialize(CreateArguments, null, this, CreateArguments.VisuOnlineManager, TopLevelPosition, lSourcePosition);
						tmp.Initialize(cecip);
					}
				}
				if (node.Value is IXYChartPropertiesPacketContainer)
				{
					string stGuid = node.Attributes.GetAttributeValue("visucodeconversion_complexelement_initprovider");
					object oCalleeClass = null;
					try
					{
						oCalleeClass = APEnvironment.Create(new Guid(stGuid));
					}
					catch
					{
					}
					if (oCalleeClass is IComplexElementCallInitialized)
					{
						AddAssignment(node, oCalleeClass);

						IComplexElementCallInitialized tmp = (IComplexElementCallInitialized)oCalleeClass;
						long lSourcePosition = DetermineSourcePosition(node);
						ComplexElementCallInitializeParameters cecip = new ComplexElementCallInitializeParameters();
						cecip.Initialize(CreateArguments, null, this, CreateArguments.VisuOnlineManager, TopLevelPosition, lSourcePosition);
						tmp.Initialize(cecip);
					}
				}
				return true;
			}
			else if (HandleApplication(node))
				return true;
			// ignore direct visu references (e.g. visu test settings or dynamic arrays)
			else
			if (node.Parent == null && node.Name.Equals("dataarray", StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
			else if (HandleNamedColorIf(node, false))
				return true;
			return false;
		}

		protected override bool IsCollectingInitAssignmentsOnly()
		{
			return true;
		}
		protected override bool StructuredTypeNodeSpecialHandling(IStructuredTypeNode node)
		{
			if (HandleFontDescriptionIf(node, false))
				return true;
			if (HandleNamedColorForGradient(node, false))
				return true;
			return false;
		}
		#endregion
	}

	/// <summary>
	/// Immutable pair of a path and the value found at that path.
	/// </summary>
	class TypeNodePathComponent : ITypeNodePathComponent
	{
		internal TypeNodePathComponent(string stPath, object value)
		{
			_stPath = stPath;
			_value = value;
		}

		public string Path
		{
			get { return _stPath; }
		}

		public object Value
		{
			get { return _value; }
		}

		private string _stPath;
		private object _value;
	}
}
