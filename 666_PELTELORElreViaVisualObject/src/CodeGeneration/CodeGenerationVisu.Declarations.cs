using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Text;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.VisualPaintCommands;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualElemRepository;
using PELTELOR.ElreVia.ObjectManagerUtilities;
using Messages = PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.VisualObject.CodeGeneration.StaticElements;
using PELTELOR.Utilities;

namespace PELTELOR.ElreVia.VisualObject.CodeGeneration
{
	/// <summary>
	/// Instantiate the VisuTools structures from VisualElement information.
	/// </summary>
	partial class CodeGenerationVisu
	{
		private void CollectNativeElements(NativeElementVisitor nativeElementVisitor)
		{
			// Keeps only the entries whose installed element type carries the "NativeElement"
			// attribute; a type that is not installed or lacks the interface is skipped.
			foreach (var e in _context.AllElementsFlat
				.Where(entry => 
					APEnvironment.VisualElementRepository.FindInstalledElement(entry.Element.TypeName) 
						is IVisualElementIdentification5 elemIdent
					&& elemIdent.HasAttribute("NativeElement"))
				.Select(nativeEntry => nativeEntry.Element))
			{
				var desc = _context.DescriptionTrees.GetTypeNodeTree(e.Identification);
				var f = _context.AllElementsFlat.FindElementEntry(e);
				// The visitor is reused for every native element, so it must be given the current
				// flat entry before it visits that element's type tree.
				nativeElementVisitor.CurrentFlatVisualElementEntry = f;
				desc.Accept(nativeElementVisitor);
			}
		}

		private void DeclareVisuClientObjectMgr(FunctionBlock visuFb)
		{
			// Both arrays are sized to the top-level element list; for 5 elements the bounds are
			// 0..4.
			visuFb.DeclareVariable(VarInfo.Create("_clientObjectArray", string.Format(
				"ARRAY[0..{0}] OF {1}", _context.VisualElemList.Count - 1,
				_context.Identifiers.VisuClientObjectIdentifiers.VisuClientObject)));

			visuFb.DeclareVariable(VarInfo.Create("_elemIndexOffsetArray", string.Format(
				"ARRAY[0..{0}] OF {1}", _context.VisualElemList.Count - 1, "DINT")));
			// The manager is created with the names of the two arrays declared above, so those
			// names must stay in step with the declarations.
			var vi = Utilities.CreateClientObjectMgr(
				"_visuClientObjectMgr", "IElemArray", _context.VisualElemList.Count,
				"_clientObjectArray", "_elemIndexOffsetArray", _context, LMBuilder);
			visuFb.DeclareVariable(vi);
		}

		private void DeclareHandleMouseDownInfos()
		{
			// One bitmap covers the top-level elements, then one more is declared for each group
			// that has nested elements, named after the group's instance name.
			DeclareSingleHandleMouseDownInfo("HandleMousedownInfoToplevel", _context.VisualElemList.Cast<IVisualElem>());

			foreach (var elemInfo in CollectAllGroups())
			{
				DeclareSingleHandleMouseDownInfo(
					VisuFbVariables.HandleMouseDownNestedVariable(elemInfo.Item1.InstanceName),
					elemInfo.Item1.NestedElements);
			}
		}

		private void DeclareSingleHandleMouseDownInfo(string variableName, IEnumerable<IVisualElem> elems)
		{
			Debug.Assert(variableName != null, "variableName != null");
			Debug.Assert(elems != null, "elems != null");
			// Item1 is the number of bytes and becomes the array bound; Item2 is the initialiser
			// list, and the variable is declared constant.
			var initInfo = GetHandleMouseDownDeclarationInfo(elems);

			var vi = VarInfo.Create(variableName, $"ARRAY[0..{initInfo.Item1 - 1}] OF BYTE");
			vi.InitValueExpr = initInfo.Item2;
			vi.vartype = Operator.Constant;
			_visuFb.DeclareVariable(vi);
		}

		private IEnumerable<Tuple<IVisualElem5, int>> CollectAllGroups()
		{
			foreach (var entry in _context.AllElementsFlat)
			{
				var group = entry.Element as IVisualElem5;
				// Only elements with at least one nested element count as groups; the yielded
				// index is the element's index in the flat list.
				if (group != null && group.NestedElements != null && group.NestedElements.Length >= 1)
				{
					yield return new Tuple<IVisualElem5, int>(group, entry.ElementIndexOrID._iElemIndex);
				}
			}
		}

		/// <summary>
		/// Returns an expression that encodes whether mouse down is enabled for <paramref name="elems"/>
		/// </summary>
		private Tuple<int, IExpression> GetHandleMouseDownDeclarationInfo(IEnumerable<IVisualElem> elems)
		{
			Debug.Assert(elems != null, "elems != null");
			
			// Packs one bit per element, eight elements to a byte, with the first element in bit
			// 0. For three elements where the first and third are tap elements, bits 0 and 2 are
			// set, giving one byte of value 5.
			var numsToInit = new List<IExpression>();
			byte num = 0;
			var bitCount = 0;
			foreach (var elem in elems)
			{
				if (_inputsGeneration.IsTapElement(elem))
				{
					num |= (byte)(1 << (bitCount % 8));
				}

				// Each time a byte is full it is stored and cleared for the next eight elements.
				if ((++bitCount) % 8 == 0)
				{
					numsToInit.Add(LMBuilder.CreateLiteralExpression(null, num));
					num = 0;
				}
			}

			// Stores the last byte even when it holds fewer than eight elements.
			if (bitCount != 0)
			{
				numsToInit.Add(LMBuilder.CreateLiteralExpression(null, num));
			}

			return Tuple.Create(
				numsToInit.Count,
				(IExpression)LMBuilder.CreateArrayInitialisation(null, numsToInit));
		}

		private void AddStaticVariable(string stVariableName, string stType, string stInitialization)
		{
			// Every variable added here is a constant of the function block.
			var vi = VarInfo.Create(stVariableName, stType, stInitialization);
			vi.vartype = Operator.Constant;
			_visuFb.DeclareVariable(vi);
		}

		private void AddStaticShapeVariables(bool bDialog)
		{
			var visualObject = _context.VisualObject;
			// Stays true unless a background makes the whole drawing static; only then are the
			// static element shapes collected further down.
			bool bReprepareOnUpdate = true;
			var background = (visualObject.VisualElemList as IVisualElemList3)?.Background;
			var bBackgroundCol = background?.UseBackgroundColor ?? false;
			var bBackgroundImage = background?.UseBackgroundBitmap ?? false;
			var shapeList = new List<IShape>();

			Size size = Size.Empty;
			Size backgroundSize = Size.Empty;
			// The visualization size is read only when a background or dialog needs it, and it is
			// also recorded on the context.
			if (bBackgroundImage || bBackgroundCol || bDialog)
			{
				size = visualObject.Size;
				backgroundSize = visualObject.CalculateBackgroundImageSize();
				_context.VisuSize = size;
			}

			Size sizeReal = Size.Empty;
			if (bBackgroundImage)
			{
				// Example: a size of 800x600 with a 1024x768 image lies inside the image, so the
				// background rectangle is 800x600 and no static shapes are added. With a 640x480
				// image the rectangle is 640x480 and the static shapes are still collected.
				if (size.Width <= backgroundSize.Width && size.Height <= backgroundSize.Height)
				{
					// -> always clip -> background can be static
					sizeReal = size;
					bReprepareOnUpdate = false;
				}
				else
				{
					// => visualsize partly exceeds background
					// => clip -> total background drawing can be static
					sizeReal = backgroundSize;
				}
			}

			// A background colour or a dialog overrides the image case and always uses the full
			// visualization size.
			if (bBackgroundCol || bDialog)
			{
				// => clip -> total background drawing can be static
				sizeReal = size;
				bReprepareOnUpdate = false;
			}

			// No background rectangle is added when none of the three background cases applies.
			if (Size.Empty != sizeReal)
			{
				//add background
				var rectangular = APEnvironment.CreateRectangularShape();
				rectangular.Rectangle = new Rectangle(new Point(), sizeReal);

				var shape = rectangular as IShape;
				if (shape != null)
				{
					shape.Initialize(0);
					shapeList.Add(shape);
				}
			}

			if (bReprepareOnUpdate)
			{
				//add all static shapes
				var targetSettings = visualObject.MetaObject;
				var device = Utilities.GetParentDeviceIdentificationIncludingSimulation(
					targetSettings.ProjectHandle, targetSettings.ObjectGuid);
				// Falls back to little-endian when no parent device can be found.
				ByteOrder byteOrder = ByteOrder.LittleEndian;
				if (device != null)
				{
					var visuTargetSettings = new VisualizationTargetsettings(device);
					byteOrder = visuTargetSettings.ByteOrderDevice;
				}

				var app = APEnvironment.ObjectManagerUtilities.FindOwningObject(
					targetSettings.ProjectHandle, targetSettings.ObjectGuid, typeof(IApplicationObject));

				var staticElementOptimizer = new StaticElementOptimizer();
				// Builds the paint commands of the static elements, reads them back as online
				// commands, and turns them into shape declarations.
				var buffer = staticElementOptimizer.GetStaticElementBuffer(
					visualObject.VisualElemList, targetSettings.ProjectHandle, targetSettings.ObjectGuid,
					app?.ObjectGuid ?? Guid.Empty, byteOrder);
				if (buffer != null && 0 < buffer.CommandCount)
				{
					var staticCommands = new StaticElementsCommandBuffer(buffer, byteOrder);
					var commandReaderUtility = APEnvironment.CommandReaderUtility;
					commandReaderUtility.Initialize(staticCommands);
					var collector = new StaticElementsShapeCollector(commandReaderUtility.ReadOnlineCommands());
					shapeList.AddRange(collector.GetVariableDeclarations());
				}
				//end add static shapes
			}
			// A shape may add an optional helper variable and its own variable, both declared as
			// constants.
			foreach (var shape in shapeList)
			{
				var helperVar = shape.OptionalHelperVariable;
				if (helperVar != null)
				{
					AddStaticVariable(helperVar.VariableName, helperVar.Type, helperVar.Initialization);
				}

				helperVar = shape.Variable;
				if (helperVar != null)
				{
					AddStaticVariable(helperVar.VariableName, helperVar.Type, helperVar.Initialization);
				}
			}

			//add array of shapes
			if (0 < shapeList.Count)
			{
				// The initialiser lists each shape variable in order, for example "[s1,s2,s3]" for
				// three shapes; the flag only keeps a comma from being written before the first
				// entry.
				var type = string.Format("ARRAY [0..{0}] OF VisuElems.IShape", shapeList.Count - 1);
				var init = new StringBuilder();
				init.Append("[");
				bool bFirst = false;
				foreach (var shape in shapeList)
				{
					if (bFirst)
						init.Append(",");
					init.Append(shape.Variable.VariableName);
					bFirst = true;
				}
				init.Append("]");
				AddStaticVariable("s_aStaticShapes", type, init.ToString());

				// Records the array name and its element count so that later generated code can
				// refer to them.
				_variables.ShapeArrayVar = "s_aStaticShapes";
				_variables.ShapeArrayVarSize = shapeList.Count.ToString();
			}
		}

		private void AddCodegenInternalVariables(bool isDialog)
		{
			// Internal names are taken from UniqueSignatureVariables, built from the identifier
			// generator and the visual object's name, so every name below must come from
			// GetUniqueVarname.
			var uniqueVariables = new UniqueSignatureVariables(_context.IdentifierGenerator, _context.VisualObject.MetaObject.Name);
			//initialization variable
			_variables.InitializationVar = uniqueVariables.GetUniqueVarname("_bToInitialize");
			// Starts as TRUE.
			_visuFb.DeclareVariable(VarInfo.Create(_variables.InitializationVar, "BOOL", "TRUE"));

			//generated input (for binding actual values)
			_visuFb.DeclareVariable(VarInfo.Create("GenInp", Common.GetVisuInputFbName(_context.VisualObject.MetaObject.Name)));
			
			//flag that show the status of the namespace
			_variables.NamespaceVar = uniqueVariables.GetUniqueVarname("_stNamespace");
			
			// Carries the "init_namespace" attribute and is constant from compiler version 3.5.16
			// on.
			var namespaceVariable = VarInfo.Create(_variables.NamespaceVar, "STRING");
			namespaceVariable.AddAttribute("init_namespace");
			if (CompilerVersions.GE_V35_16)
			{
				namespaceVariable.vartype = Operator.Constant;
			}
			_visuFb.DeclareVariable(namespaceVariable);

			//Needed for implicit visualization updates
			_variables.FramesCountArrayVar = uniqueVariables.GetUniqueVarname("_maxFrameChildren");
			_variables.VisuFlagsInternal = uniqueVariables.GetUniqueVarname("_uiVisuFlagsInternal");

			// needed for ElreVia internal visualization of frames
			_visuFb.DeclareVariable(VarInfo.Create(_variables.VisuFlagsInternal, "UDINT"));
			if (CompilerVersions.GE_V35_3)
			{
				_variables.FrameVisuIndex = uniqueVariables.GetUniqueVarname("_iFrameVisuIndex");
				if (Utilities.GetCurrentVisuElemBaseVersion() >= new Version(3, 5, 14, 0))
				{
					_variables.FrameVisuStartIndex = uniqueVariables.GetUniqueVarname("_iFrameVisuStartIndex");
					_variables.FrameVisuEndIndex = uniqueVariables.GetUniqueVarname("_iFrameVisuEndIndex");

					if (CompilerVersions.GE_V35_16)
					{
						_visuFb.GetMethod("Update").DeclareVariable(VarInfo.Create(_variables.FrameVisuStartIndex, "INT"));
						_visuFb.GetMethod("Update").DeclareVariable(VarInfo.Create(_variables.FrameVisuEndIndex, "INT"));
					}
					else
					{
						_visuFb.DeclareVariable(VarInfo.Create(_variables.FrameVisuStartIndex, "INT"));
						_visuFb.DeclareVariable(VarInfo.Create(_variables.FrameVisuEndIndex, "INT"));
					}
				}
				if (CompilerVersions.GE_V35_16)
				{
					_visuFb.GetMethod("Update").DeclareVariable(VarInfo.Create(_variables.FrameVisuIndex, "INT"));
				}
				else
				{
					_visuFb.DeclareVariable(VarInfo.Create(_variables.FrameVisuIndex, "INT"));
				}
			}

			if (CompilerVersions.GE_V35_6_52)
			{
				// The declared name includes the visual object version as an unsigned number, so a
				// different version yields a different constant name.
				var dummyName = string.Format("s_dummyVar_{0}", (uint)_context.VisualObjectVersion);
				var dummyVar = VarInfo.Create(uniqueVariables.GetUniqueVarname(dummyName), "BOOL");
				dummyVar.vartype = Operator.Constant;
				_visuFb.DeclareVariable(dummyVar);
			}

			// Static shapes are declared only when both the compiler and the visualization profile
			// are at least 3.5.8.
			if (CompilerVersions.GE_V35_8 && VisualizationProfileVersions.GE_V35_8)
			{
				AddStaticShapeVariables(isDialog);
			}

			_variables.UpdateCalledVar = uniqueVariables.GetUniqueVarname("_xUpdateCalled");
			_visuFb.DeclareVariable(VarInfo.Create(_variables.UpdateCalledVar, "BOOL"));

			// The missing-init flags are declared last, after all other internal variables.
			DeclareMissingInitVariables();
		}

		private void DeclareMissingInitVariables()
		{
			var interfaceProperties = _context.VisualObject.FrameInterfaceConfiguration;
			if (interfaceProperties == null)
			{
				// Nothing is declared for a visualization without a frame interface configuration.
				return;
			}

			var hierarchialNodeHelper = new HierarchialNodeHelper(interfaceProperties);
			var missingProperties = hierarchialNodeHelper.FindIncompleteNodes();
			// Each incomplete interface node gets a constant flag "__<variable>_missingInit" set
			// to 1.
			foreach (var missingProperty in missingProperties)
			{
				var vi = VarInfo.Create(
					"__" + missingProperty.DataEntry.Variable + "_missingInit", "Bool", "1");
				vi.constant = true;
				_visuFb.DeclareVariable(vi);
			}
		}

		/// <summary>
		/// Iterate all dynamic instances and gather info about them into <paramref name="dynamicInstances"/>.
		/// </summary>
		/// <param name="dynamicInstances">Visitor.</param>
		private bool CollectDynamicInstancesAndGroupedElements(
			FindDynamicInstancesVisitor dynamicInstances, List<Guid> ElemsWithRealCoordinatePainting, out List<FlatVisualElementEntry> ListNativeElems)
		{
			// Native elements are only collected into the out list; all other elements are visited
			// by the shared visitor, and the return value tells whether any native element was
			// found.
			Debug.Assert(dynamicInstances != null, "dynamicInstances != null");

			bool bNativeElemFound = false;
			ListNativeElems = new List<FlatVisualElementEntry>();

			foreach (var entry in _context.AllElementsFlat)
			{
				if (Utilities.IsNativeElement(entry.Element))
				{
					bNativeElemFound = true;
					ListNativeElems.Add(entry);
				}
				else
				{
					// The visitor is reused across elements, so its current element and
					// real-coordinate flag are reset before each visit.
					dynamicInstances.CurrentElement = entry.Element;
					dynamicInstances.ElementUsesRealCoordinatesPaintCommands = false;
					var elemDesc = _context.DescriptionTrees.GetTypeNodeTree(entry.Element.Identification);
					Debug.Assert(elemDesc != null, "elemDesc != null");
					IInputConfiguration inputConfiguration = null;
					// An input configuration is passed only for elements that implement
					// IVisualElem4; other elements get null.
					var config = entry.Element as IVisualElem4;
					if (config != null)
					{
						inputConfiguration = config.GetInputConfiguration(elemDesc);
					}
					dynamicInstances.SetTypeNodeTree(elemDesc, inputConfiguration);
					elemDesc.Accept(dynamicInstances);

					// For a nested element, the nested elements are registered and the collected
					// info is assigned right after the visit of its own tree.
					if (Utilities.IsNestedElement(entry.Element, out var nestedElem, out var elems))
					{
						dynamicInstances.UsedDynamicInstances.AddNestedElement(nestedElem, elems);
						dynamicInstances.AssignNestedElementInfo();
					}

					if (dynamicInstances.ElementUsesRealCoordinatesPaintCommands)
					{
						// The flag is set by the visit above, so it must be checked after Accept.
						ElemsWithRealCoordinatePainting.Add(entry.Element.Identification);
					}
				}
			}

			return bNativeElemFound;
		}

		private void DeclareElemInstanceArrays()
		{
			_instanceNameHelp.AddDeclarations(_visuFb);
		}

		private string DialogStructType()
		{
			return _context.VisualObject.MetaObject.Name + Common.DIALOG_DUT_EXTENSION;
		}

		private void AddDialogSpecialVariablesIfNecessary()
		{
			if (Utilities.IsDialogVisualization(_usage))
			{
				// The interface pointer is declared only when interface info exists and has at
				// least one variable; the result variable is declared for every dialog.
				if (_context.InterfaceInfo != null && GetNumOfVarsFromInterface() > 0)
				{
					_visuFb.DeclareVariable(
						VarInfo.Create("_pInterface", "POINTER TO " + DialogStructType()));
				}

				_visuFb.DeclareVariable(VarInfo.Create("_result", _context.Identifiers.Visu_DialogResult));
			}
		}

		private void GenerateErrorCode(GlobalErrorChecks globalErrorChecks)
		{
			Debug.Assert(globalErrorChecks != null, "globalErrorChecks != null");
			var initializeMethod = _visuFb.GetMethod("Initialize");
			// Makes sure Initialize has an implementation before it is cast to a sequence; the
			// error statements are appended at its end.
			initializeMethod.AssureImplementation(LMBuilder);
			((ISequenceStatement)initializeMethod.Implementation).AddStatement(globalErrorChecks.ErrorStatements(LMHelp));
		}

		private void GenerateComplexElementsCode()
		{
			_complexElemInit.PutCode(_context);
		}

		/// <summary>
		/// Gives each user group name a local number on first request, counting from 1, while
		/// "None" in any letter case is always 0 and uses no number. Example: GetId("Admin") gives
		/// 1, GetId("none") gives 0, GetId("Ops") gives 2, and GetId("Admin") again gives 1.
		/// </summary>
		private class UserGroupLocalIds
		{
			private readonly Dictionary<string, int> _ids = new Dictionary<string, int>();
			private int _currentMaxId = 1;

			internal UserGroupLocalIds()
			{
			}

			internal static bool IsUserGroupNone(string stUserGroupName)
			{
				return stUserGroupName.Equals("None", StringComparison.OrdinalIgnoreCase);
			}

			private int AddUserGroup(string stUserGroupName)
			{
				int ret = 0;
				if (IsUserGroupNone(stUserGroupName))
				{
					_ids.Add(stUserGroupName, 0);
				}
				else
				{
					ret = _currentMaxId;
					_ids.Add(stUserGroupName, _currentMaxId);
					_currentMaxId++;
				}

				return ret;
			}

			internal int GetId(string stUserGroupName)
			{
				int ret;
				// Dictionary lookups use the default case-sensitive comparer, so "None" and "NONE"
				// are two separate keys that both map to 0.
				if (!_ids.TryGetValue(stUserGroupName, out ret))
				{
					ret = AddUserGroup(stUserGroupName);
				}

				return ret;
			}
		}

		private LanguageModelHelper LMHelp
		{
			get { return _context.LMHelp; }
		}

		private ILanguageModelBuilder3 LMBuilder
		{
			get { return _context.LMHelp.Builder; }
		}

		/// <summary>
		/// For native elements, we only need to store the reference to the element
		/// </summary>
		public class ElementInstanceUserName
		{
			public ElementInstanceUserName(VarInfo vi, IVisualElem ive)
			{
				VariableInfo = vi;
				Element = ive;
			}

			public VarInfo VariableInfo { get; set; }
			public IVisualElem Element { get; set; }
		}

		public class UserGroupandElement
		{
			public int GroupId;
			public int ElementNo;

			public UserGroupandElement(int iGroup, int iElement)
			{
				GroupId = iGroup;
				ElementNo = iElement;
			}
		}

		/// <summary>
		/// Orders entries by group id only; the element number plays no part in the comparison.
		/// </summary>
		private class GroupComparer : IComparer<UserGroupandElement>
		{
			public int Compare(UserGroupandElement x, UserGroupandElement y)
			{
				return x.GroupId.CompareTo(y.GroupId);
			}
		}

		public class GroupIdAndName
		{
			public int GroupId;
			public string GroupName;

			public GroupIdAndName(int iGroup, string stGroupName)
			{
				GroupId = iGroup;
				GroupName = stGroupName;
			}
		}

		public class GroupIdAndOffset
		{
			public int _iGroupId;
			public int _iOffset;

			public GroupIdAndOffset(int iGroupID, int iOffset)
			{
				_iGroupId = iGroupID;
				_iOffset = iOffset;
			}
		}

		/// <summary>
		/// Inserts statements one after another, starting at a fixed position in a sequence.
		/// </summary>
		private class SequenceStatementInsertHelper
		{
			private ISequenceStatement _sequenceStatement;
			private int _position;

			public SequenceStatementInsertHelper(ISequenceStatement sequenceStatement, int position)
			{
				_sequenceStatement = sequenceStatement;
				_position = position;
			}

			public void Insert(IStatement statement)
			{
				// The position moves forward after each insert, so the statements keep their
				// order: starting at 3, A goes to 3 and B goes to 4.
				_sequenceStatement.InsertStatement(_position++, statement);
			}

			public void Insert(ISequenceStatement sequenceStatement)
			{
				// Inserts the statements of the given sequence one at a time rather than as one
				// nested sequence.
				foreach (var statement in sequenceStatement.Statements)
				{
					Insert(statement);
				}
			}
		}

		private partial class ErrorHelper
		{
			private CodeGenerationVisu _codeGen;
			private List<IStatement> _errors = new List<IStatement>();

			/// <summary>
			/// The checks run in the constructor, so the code generator's context and complex
			/// element initialisation must already be set up before an ErrorHelper is created.
			/// </summary>
			internal ErrorHelper(CodeGenerationVisu codegen)
			{
				Debug.Assert(codegen != null, "codegen != null");
				_codeGen = codegen;

				CheckStatelessErrors();
			}

			private void CheckStatelessErrors()
			{
				AddUnicodeErrorCheck();
				AddUseOverlayErrorCheck();
				CheckVisuManagerIfNecessary();
				CheckInterfaceErrorsIfNeeded();
				CheckComplexElemInitializationsErrors();
				CheckRequiredVisuProfileForLibCompile();
			}

			private void CheckRequiredVisuProfileForLibCompile()
			{
				if (CompilerVersions.GE_V35_7)
				{
					var whenBindingNecessary = CompilerVersionVisuProfileBinding.GetCompilerVersionBinding(
						_codeGen._context.Identifiers, _codeGen.LMHelp,
						_codeGen._context.VisualObject.MetaObject.ObjectGuid);
					var expression = _codeGen.LMHelp.CreateCheckAllPoolObjectsDefined();
					_errors.Add(_codeGen.LMBuilder.CreatePragmaIfStatement(
						null, expression, whenBindingNecessary, null));
				}
			}

			private void CheckComplexElemInitializationsErrors()
			{
				if (_codeGen._complexElemInit.HasErrors)
				{
					_errors.Add(_codeGen._complexElemInit.ErrorStatements(_codeGen.LMHelp));
				}
			}

			private void CheckInterfaceErrorsIfNeeded()
			{
				// Checks each interface variable with a ParameterStringOf attribute. It must be an
				// input, its type must start with STRING after trimming and upper-casing (so
				// "STRING(80)" passes), and it must name a source.
				if (_codeGen._context.InterfaceInfo != null && _codeGen._context.InterfaceInfo.Variables != null)
				{
					var varInfos = _codeGen._context.InterfaceInfo.Variables;
					foreach (var varInfo in varInfos)
					{
						if (varInfo.GetAttributeValue("ParameterStringOf") != null)
						{
							var errors = new List<string>();
							if (varInfo.vartype != Operator.Input)
							{
								errors.Add(string.Format(Strings.ParameterStringOfOnlyOnInputs_Error_Pattern, "ParameterStringOf"));
							}

							if (!varInfo.type.Trim().ToUpperInvariant().StartsWith("STRING"))
							{
								errors.Add(string.Format(Strings.ParameterStringOfOnlyOnStrings_Error_Pattern, "ParameterStringOf"));
							}

							var stParameterVariable = varInfo.GetAttributeValue("ParameterStringOf");
							if (string.IsNullOrEmpty(stParameterVariable))
							{
								errors.Add(string.Format(Strings.ParameterStringOfMissingSource_Error_Pattern, "ParameterStringOf"));
							}
							
							// The source lookup runs only when the basic checks passed; it matches
							// case-insensitively and ignores the variable itself, so an attribute
							// that points to its own variable is reported as a missing source.
							if (errors.Count == 0)
							{
								Debug.Assert(!string.IsNullOrEmpty(stParameterVariable));

								bool bFound = false;
								for (int j = 0; j < varInfos.Length; j++)
								{
									var varInLoop = varInfos[j];
									if (string.Compare(varInLoop.name, varInfo.name, StringComparison.OrdinalIgnoreCase) != 0 
										&& string.Compare(varInLoop.name, stParameterVariable, StringComparison.OrdinalIgnoreCase) == 0)
									{
										bFound = true;
										break;
									}
								}

								if (!bFound)
								{
									errors.Add(string.Format(Strings.ParameterStringOfMissingSourceVar_Error_Pattern,
										stParameterVariable, "ParameterStringOf"));
								}
							}

							if (errors.Count > 0)
							{
								foreach (var errorText in errors)
								{
									// Each error becomes its own message statement placed at the
									// interface variable's source position.
									_errors.Add(_codeGen._context.LMHelp.CreateMessageStatement(
										errorText, Messages.Severity.Error,
										varInfo.sourceposition, true));
								}
							}
						}
					}
				}
			}

			private void CheckVisuManagerIfNecessary()
			{
				if (_codeGen._context.VisualObject.MetaObject.ParentObjectGuid != Guid.Empty)
				{
					var errorStatementVisuManagerMissing = _codeGen.LMHelp.CreateMessageStatement(
						Strings.VisualManagerMissing, Messages.Severity.Error, true);

					var visuMngInitVarUsed =
						_codeGen.LMBuilder.CreateDefinedExpression(null, _codeGen.LMBuilder.CreateVariableReference(null, _codeGen.LMHelp.CreateVarExpr("g_LinMemManInit")));

					var pragmaVisuMngInitVarUsed =
						_codeGen.LMBuilder.CreatePragmaOperatorExpression(
							null, Operator.Not, visuMngInitVarUsed);

					var elementsMetaOrStaticCode = _codeGen.LMBuilder.CreatePragmaIfStatement(
						null, pragmaVisuMngInitVarUsed,
						_codeGen.LMHelp.CreateSequenceStatement(errorStatementVisuManagerMissing));

					_errors.Add(elementsMetaOrStaticCode);
				}
			}

			private void AddUnicodeErrorCheck()
			{
				// The message text depends on whether the compiler is at least 3.5.14.
				var unicodeErrorText = CompilerVersions.GE_V35_14 ? Strings.InconsistentUnicodeSettings : Strings.InconsistentUnicodeSettings_BeforeSP14;

				var unicodeErrorStatement = _codeGen.LMHelp.CreateMessageStatement(unicodeErrorText, Messages.Severity.Error, true);
				var useUnicodeExpression = _codeGen.LMHelp.CreateCompilerDefineDefined(Utilities.VISU_USEWSTRING);

				// With Unicode strings switched on in the options, the error fires when the
				// wide-string define is missing; with them off, it fires when that define is
				// present.
				if (VisualOptionsWatcher.Singleton.UseUnicodeStrings)
				{
					useUnicodeExpression = _codeGen.LMBuilder.CreatePragmaOperatorExpression(null, Operator.Not, useUnicodeExpression);
				}
				var usedUnicodeErrorStatements = _codeGen.LMBuilder.CreatePragmaIfStatement(
					null, useUnicodeExpression, _codeGen.LMHelp.CreateSequenceStatement(unicodeErrorStatement));

				_errors.Add(usedUnicodeErrorStatements);
			}
		}
	}
}
