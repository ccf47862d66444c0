/*
 * Base class for XY chart controllers. The constructor loads the visualization's diagram colors,
 * fonts and system style. It provides input assistant and IntelliSense support: building variable
 * categories, filtering which variables may be picked, and turning builder items into parallel
 * arrays for the editor. It also checks user-entered variable expressions, image pool IDs, text
 * IDs and text list names, reporting problems through an out error string that stays empty when
 * the input passes. Static type-class tables limit which data types each kind of input accepts,
 * and UpdateData and ValidateData are empty virtual hooks for subclasses.
 */
#region Using directives
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Collections.Generic;
using PELTELOR.ElreVia.VisualElem.XYChart;
using PELTELOR.ElreVia.VisualElem;
using PELTELOR.ElreVia.VisualStyles;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.InputAssistant;
using PELTELOR.ElreVia.ImagePool;
using PELTELOR.ElreVia.TextList;
using PELTELOR.ElreVia.Utilities;
#endregion

namespace PELTELOR.ElreVia.VisualElem.XYChart {
	/// <summary>
	/// AbstractXYController
	/// </summary>
	abstract class AbstractXYController{
		//general
		protected const int MAX_STRING_LENGTH = 80;

		/// <summary>
		/// Project handle passed to style lookups, IntelliSense and input assistant calls, the
		/// image pool searcher and text list queries.
		/// </summary>
		protected int						_projectHandle;
		/// <summary>
		/// Application GUID used for the precompile context, IntelliSense items, the input
		/// assistant and constant lookup.
		/// </summary>
		protected Guid						_gdApplication;
		/// <summary>
		/// Visualization GUID that scopes identifier and expression lookups, style lookups and
		/// image pool searches.
		/// </summary>
		protected Guid						_gdVisualization;
		/// <summary>
		/// Read by OnInputAssistantVariable and changed only through the AllowPointers setter; it
		/// starts false, so pointer variables are rejected until a subclass sets it.
		/// </summary>
		private bool						_bAllowPointers;
		
		protected ICollection<IVisualizationStyleEntry> _styleColors;	// -> diagram specific colors
		protected ICollection<IVisualizationStyleEntry>	_styleFonts;	// -> diagram specific fonts
		protected IVisualizationStyle					_visualizationStyle;	// -> system fonts and colors

		#region Constructor
		/// <summary>
		/// Each style lookup runs in its own try block, so one failing call leaves the other
		/// lookups unaffected.
		/// </summary>
		internal AbstractXYController(int projectHandle, Guid gdApplication, Guid gdVisualization){
			_projectHandle = projectHandle;
			_gdApplication = gdApplication;
			_gdVisualization = gdVisualization;
			string stErrorMessage = null;
			//get style information
			try{
				// A failed lookup leaves the field null, so any code reading these style fields
				// must handle null; GetNamedColors returns null in that case.
				_styleColors = Trace.Common.Utils.GetStyleColors(_projectHandle, _gdVisualization, out stErrorMessage);
			}catch{
				_styleColors = null;
			}

			try{
				_styleFonts = Trace.Common.Utils.GetStyleFonts(_projectHandle, _gdVisualization, out stErrorMessage);
			}catch{
				_styleFonts = null;
			}

			try{
				_visualizationStyle = Trace.Common.Utils.GetVisualizationStyle(_projectHandle, _gdVisualization, out stErrorMessage);
			}catch{
				_visualizationStyle = null;
			}
		}
		#endregion
		#region variableInputAssistant

		internal virtual void UpdateData(){
		}

		internal virtual void ValidateData(){
		}

		protected IVariablesInputAssistantCategory CreateVarInputCategory(string stCategoryName,
			TypeClass[] allowedTypeClasses, AcceptVariableEventHandler eventHandler, out bool bAllowPointers) {
			// True only when Pointer is among the allowed classes; for example,
			// s_NumericTypeClasses yields false. The value is returned through the out parameter
			// and is not stored in _bAllowPointers.
			bAllowPointers = Fun.FindFirstEqIdx(TypeClass.Pointer, allowedTypeClasses) != -1;

			IVariablesInputAssistantCategory categoryVariables = APEnvironment.CreateVariablesInputAssistantCategory();
			// Local visualization variables are added as a provider only when the created category
			// supports that interface.
			if (categoryVariables is IRegisterAdditionalInputAssistantItemsProvider) {
				((IRegisterAdditionalInputAssistantItemsProvider)categoryVariables).SetProvider(
					new LocalVisualizationVariablesProvider(_projectHandle, _gdVisualization));
			}

			categoryVariables.Name = stCategoryName;
			categoryVariables.CallbackVariable = eventHandler;
			categoryVariables.typeClasses = allowedTypeClasses;
			categoryVariables.SetFlag(CategoryFlags.NO_ITEM_FOR_IMPLICIT_OBJECT, false);
			return categoryVariables;
		}

		protected bool AllowPointers{
			set{ _bAllowPointers = value; }
		}

		/// <summary>
		/// Callback used when offering a variable: returning false rejects it. The hidden-variable
		/// check runs first, then the pointer check.
		/// </summary>
		protected bool OnInputAssistantVariable(IPreCompileContext pcc, ISignature signature, IVariable variable,
			                                    ISignature signTopLevel, ISignature signCurrent) {
			ISignature signVariable = Utilities.GetSignatureForVariable(signature, variable);
			if (APEnvironment.LanguageModelMgr.IsHiddenVariable((ISignature6)signVariable, variable,
					GUIHidingFlags.INTELLISENSE_HIDE)) {
				return false;
			}
			
			//Intellisens forbids selection, if no pointers are allowed
			if (!_bAllowPointers && variable.Type is IPointerType) return false;

			return true;
		}

		#endregion
		
		#region VariableIntellisense

		/// <summary>
		/// Fills three arrays sharing one index per selectable item; keywords are never requested.
		/// </summary>
		protected void IntelliSenseItemsCallback(
			IInputAssistantCategory[] intellisenseCategories,
			string stAccessPath,
			out System.Drawing.Icon[] icons,
			out string[] texts,
			out string[] descriptions,
			out bool bIncludeKeywordsIfAppropriate) {
			bIncludeKeywordsIfAppropriate = false;

			IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
			builder.Categories = intellisenseCategories;

			IInputAssistantItem[] arrayItems= builder.GetItems(stAccessPath, _projectHandle, _gdApplication);
			// Items that are neither selectable nor have children are dropped before the arrays
			// are sized.
			IList<IInputAssistantItem> selectables = GetSelectable(arrayItems);
			int numItems = selectables.Count;

			icons = new System.Drawing.Icon[numItems];
			texts = new String[numItems];
			descriptions = new String[numItems];

			// Each selectable item is read as IInputAssistantItem2 for its icon, name and comment.
			for (int i=0; i!=numItems; i++) {
				IInputAssistantItem2 item = selectables[i] as IInputAssistantItem2;
				icons[i] = item.Icon;
				texts[i] = item.Name;
				// A null comment becomes an empty string, so the descriptions array never holds
				// null.
				if (item.Comment==null) descriptions[i] = String.Empty;
				else descriptions[i] = item.Comment;
			}

		}

		/// <summary>
		/// Opens the input assistant for the given categories and returns its result string.
		/// </summary>
		protected string LauchInputAssistant(IWin32Window owner, IInputAssistantCategory[] inputAssistantCategories) {
			return APEnvironment.CreateInputAssistantService().Invoke(
				inputAssistantCategories, null, null, null, null, null,
				_projectHandle, _gdApplication, owner);
		}

		/// <summary>
		/// An item is kept when it is selectable or has child items, so containers stay reachable
		/// for navigation.
		/// </summary>
		private static IList<IInputAssistantItem> GetSelectable(IEnumerable<IInputAssistantItem> items) {
			List<IInputAssistantItem> selectableItems = new List<IInputAssistantItem>();
			foreach(IInputAssistantItem item in items) {
				if (item.Selectable || item.GetItems().Length != 0) {
					selectableItems.Add(item);
				}
			}
			return selectableItems;
		}
		#endregion
		
		#region checkVariableOK (use only PreCompilerContext)
		/// <summary>
		/// Checks a variable expression and reports the result through three outs: the resolved
		/// type, an error text that stays empty on success, and attribute flags. An empty name
		/// gives VarNotPresent, a literal such as 5 gives VarUnknown, and x + y gives
		/// VarNoOperands.
		/// </summary>
		protected void IsVariableOk(string variableName, out IType type, out string errorMsg, out EXYVariableAttrib myType) {
			type = null;
			errorMsg = String.Empty;
			myType = EXYVariableAttrib.Unknown;
			if (variableName.Length != 0) {
                IPreCompileContext pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(_gdApplication);
                if (pcc != null) {
                    IExpressionInfo ei = pcc.GetExpressionInfo(_gdVisualization, variableName);
                    if (ei == null) {
                        errorMsg = Resources.VarUnknown;
                        return;
                    }
                    // A missing or literal expression is treated as an unknown variable.
                    if (ei.Expression == null || ei.Expression.IsLiteral) {
                        errorMsg = Resources.VarUnknown;
                        return;
                    }
                    IOperatorExpression ex = ei.Expression as IOperatorExpression;
                    if (ex != null) {
                        IExpression[] op = ex.Operands;
                        // Only operators with more than one operand are rejected; a one-operand
                        // expression passes this check.
                        if (op != null && op.Length > 1) {
                            errorMsg = Resources.VarNoOperands;
                        }
                    }
                    if (errorMsg.Length == 0) {
                        if (ei.Type != null) {
                            type = ei.Type;
                            // Resolves the expression to the identifier behind it to read the
                            // variable's flags.
                            IIdentifierInfo ii = ProcessLValueExp(pcc, ei.Expression);
                            if (ii != null && ii.Variable != null) {
								// Flags are combined with |=, so a variable can carry IsCAN
								// together with IsDynamic or IsStruct.
								if (ii.Variable.GetFlag(VarFlag.CANONICAL_DATA_NAME)) myType |= EXYVariableAttrib.IsCAN;

								// Looks up the variable's type by its printed name to reach the
								// type's signature. A function block type sets IsDynamic and
								// returns before the struct test.
								IIdentifierInfo[] iis = pcc.GetIdentifierInfo(_gdVisualization, ei.Type.ToString());
                                if (iis != null && iis.Length != 0 && iis[0].Signature != null) {
                                    if (iis[0].Signature.GetFlag(SignatureFlag.FUNBLOCK)) {
										myType |= EXYVariableAttrib.IsDynamic;
                                        return;
                                    }
                                    if (iis[0].Signature.GetFlag(SignatureFlag.STRUCT)) {
                                        //"STRUCT"
										myType |= EXYVariableAttrib.IsStruct;
                                        return;
                                    }
                                }
                            }
                        }
                        else {
                            errorMsg = Resources.VarUnknown;
                        }
                    }
                }
                else {
                    // No precompile context exists for the application.
                    errorMsg = Resources.UnknownError;
                }
			}
			else {
				errorMsg = Resources.VarNotPresent;
			}
		}

		/// <summary>
		/// Resolves an lvalue to one identifier. Component and plain variable accesses are looked
		/// up by their text and need exactly one match, otherwise null. An index access such as
		/// arr[3] recurses on its base, arr. Any other expression gives null.
		/// </summary>
		private IIdentifierInfo ProcessLValueExp(IPreCompileContext pcc, IExpression exp) {
			ICompoAccessExpression ce = exp as ICompoAccessExpression;
			IIndexAccessExpression ie = exp as IIndexAccessExpression;
			IVariableExpression ve = exp as IVariableExpression;
			
			if (ce != null || ve != null) {
				IIdentifierInfo[] infos = pcc.GetIdentifierInfo(_gdVisualization, exp.ToString());
				if (infos == null || infos.Length != 1) return null;
				return infos[0];
			}
			else if (ie != null) {
				return ProcessLValueExp(pcc, ie.Var);
			}
			return null;
		}

		#endregion

		/// <summary>
		/// Integer and real types of every width.
		/// </summary>
		protected static readonly TypeClass[] s_NumericTypeClasses = {
			TypeClass.SInt, TypeClass.Int, TypeClass.DInt, TypeClass.LInt,
			TypeClass.USInt, TypeClass.UInt, TypeClass.UDInt, TypeClass.ULInt,
			TypeClass.Real, TypeClass.LReal
		};

		/// <summary>
		/// The numeric types plus bit-string, enum, time and date types.
		/// </summary>
		protected static readonly TypeClass[] s_AxisMinMaxDataAllowed = {
			TypeClass.SInt, TypeClass.Int, TypeClass.DInt, TypeClass.LInt,
			TypeClass.USInt, TypeClass.UInt, TypeClass.UDInt, TypeClass.ULInt,
			TypeClass.Real, TypeClass.LReal,
			TypeClass.Byte, TypeClass.Word, TypeClass.DWord, TypeClass.LWord,
			TypeClass.Enum,
			TypeClass.Time, TypeClass.LTime, TypeClass.TimeOfDay, TypeClass.Date, TypeClass.DateAndTime,
			TypeClass.LTimeOfDay, TypeClass.LDate, TypeClass.LDateAndTime
		};

		/// <summary>
		/// Signed and unsigned integers up to 32 bits, without 64-bit or real types.
		/// </summary>
		protected static readonly TypeClass[] s_NumericReducedTypeClasses = {
			TypeClass.SInt, TypeClass.Int, TypeClass.DInt,
			TypeClass.USInt, TypeClass.UInt, TypeClass.UDInt
		};

		protected static readonly TypeClass[] s_UserDefTypeClasses = {
			TypeClass.Userdef
		};

		protected static readonly TypeClass[] s_RealTypeClasses = {
			TypeClass.Real
		};

		protected static readonly TypeClass[] s_BoolTypeClasses = new TypeClass[1] {
			TypeClass.Bool
		};

		#region common helpers
		/// <summary>
		/// Builds the rows used by a color combobox, one row per style entry: [Color, key,
		/// localized key]. Returns null for a null or empty collection. Each entry's Value is cast
		/// to Color.
		/// </summary>
		protected object[][] GetNamedColors(ICollection<IVisualizationStyleEntry> styleColors) {
			object[][] namedColors = null;

			if (styleColors!=null && 0 < styleColors.Count) {
				int i=0;
				namedColors = new object[styleColors.Count][];			
				foreach (IVisualizationStyleEntry styleEntry in styleColors){
					Color cc = (Color)styleEntry.Value;
					namedColors[i] = new object[3];
					//copy style color into array expected by color combobox
					namedColors[i][0] = cc;		//value
					namedColors[i][1] = styleEntry.Key;		//short name
					namedColors[i][2] = styleEntry.LocalizedKey;
					i++;
				}
			}

			return namedColors;

		}	//function GetNamedColors

		/// <summary>
		/// look up style name in system styles passed; fallback: take system color itself
		/// </summary>
		protected int GetColorFromStyle(INamedStyleColor styleColor) {
			//take user defined color from current system styles from this project
			Color color = Common.GetColorFromStyle(_visualizationStyle, styleColor.CanonicalName);
			// Color.Empty means the canonical name was not found in the project style, so the
			// color stored on the style entry is used instead; both results are returned as ARGB
			// integers.
			if (color != Color.Empty) {
				return color.ToArgb();
			}
			return styleColor.OriginalColor.ToArgb();
		}

		/// <summary>
		/// Resolves a constant variable's value using both GUIDs.
		/// </summary>
		protected bool GetConstValue(string variableName, out Int32 value) {
			return Common.GetConstValue(variableName, _gdApplication, _gdVisualization, out value);
		}
		#endregion

		/// <summary>
		/// Membership test of a type's class against a type-class table; an empty table always
		/// gives false.
		/// </summary>
		protected bool IsTypeOk(IType t, TypeClass[] typeClass) {
			return IsTypeOk(t.Class, typeClass);
		}
		protected bool IsTypeOk(TypeClass t, TypeClass[] typeClass) {
			foreach (TypeClass tc in typeClass) {
				if (tc == t) {
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// loading a list of all available text lists
		/// </summary>
		protected IEnumerable<IMetaObjectStub> GetAllTextlists() {
			// Shared by both text list checks, which iterate over every list returned here.
			return	APEnvironment.CreateTextList().GetAllTextLists(_projectHandle, _gdApplication);
		}

		#region image and textlist logic
		/// <summary>
		/// An ID needs at least one dot, e.g. Pool.Img: the whole ID selects the image pool and the
		/// last segment names the item in it. An empty ID reports no error.
		/// </summary>
		protected void IsImageIdOk(string imagePoolID, out String errorMsg) {
			errorMsg = String.Empty;
			if (imagePoolID.Length != 0) {
				// Without a dot, split has one element and the ID is reported as malformed.
				String[] split = imagePoolID.Split(new Char[1] { '.' });
				if (split.Length > 1) {
					IImagePoolSearcher2 imageSearcher = APEnvironment.CreateImagePoolSearcher();
					imageSearcher.Initialize(_projectHandle, _gdVisualization, false);	//if we search for global variables, this may be processed faster if we set it false
					imageSearcher.LookInGlobalImagePool = true;
					imageSearcher.LookInLibraries = true;

					IImagePoolObject imagePoolObject = imageSearcher.SearchForImagePool(imagePoolID);
					if (imagePoolObject != null) {
						//then check last element: ID of element in imagepool
						if (imagePoolObject.GetImagePoolItemFromID(split[split.Length - 1]) == null) {
							errorMsg = Resources.ImageNotPresent;
						}
					}
					else {
						errorMsg = Resources.ImgPoolNotPresent;
					}
				}
				else {
					errorMsg = Resources.ImageIDNotCorrect;
				}
			}
		}	//function IsImageIdOk

		/// <summary>
		/// Expects ListName.TextID: the second-to-last segment is compared with each text list's
		/// name and the last segment is the text ID, so A.B.C looks for list B and text C.
		/// </summary>
		protected void IsTextListIdOk(string textLisID, out string errorMsg) {
			errorMsg = String.Empty;
			if (textLisID.Length != 0) {
				string[] split = textLisID.Split(new Char[1] { '.' });

				if (split.Length > 1) {
					//search for TextLists in Lib + in current project
					IEnumerable<IMetaObjectStub> textlists = GetAllTextlists();
					foreach (IMetaObjectStub moTL in textlists) {
						IMetaObject textList = APEnvironment.ObjectMgr.GetObjectToRead(moTL.ProjectHandle, moTL.ObjectGuid);
						// Objects that are not text lists are skipped.
						ITextListObject tlo = textList.Object as ITextListObject;
						if (tlo != null) {
							if (textList.Name == split[split.Length - 2]) {//class
								// String.Empty is passed as the default, so a missing ID and an
								// empty text both report TextNotPresent.
								if (String.IsNullOrEmpty(tlo.GetTextFromID(split[split.Length - 1], String.Empty))) {
									errorMsg = Resources.TextNotPresent;
								}
								// The search stops at the first list whose name matches.
								break;
							}
						}
					}
				}
				else {
					errorMsg = Resources.TextIDNotCorrect;
				}
			}
		}	//function IsTextListIdOk

		/// <summary>
		/// The error is set first and cleared when any text list's name equals the given name. The
		/// loop does not stop early, so every list object is read. An empty name reports no error.
		/// </summary>
		protected void IsTextListOk(string textList, out string errorMsg) {
			errorMsg = String.Empty;
			if (textList.Length != 0) {
				errorMsg = Resources.TextListNotPresent;
				IEnumerable<IMetaObjectStub> textlists = GetAllTextlists();
				foreach (IMetaObjectStub moTL in textlists) {
					IMetaObject textListObject = APEnvironment.ObjectMgr.GetObjectToRead(moTL.ProjectHandle, moTL.ObjectGuid);
					ITextListObject tlo = textListObject.Object as ITextListObject;
					if (tlo != null) {
						if (textListObject.Name == textList) {//class
							errorMsg = String.Empty;
						}
					}
				}
			}
		}	//function IsTextListOk
		#endregion
	}   //class AbstractXYController
}
