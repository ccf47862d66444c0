/*
 * Helper gives browser commands access to the primary project's active application and checks
 * whether the editor's current selection is a typified expression that is not on the stack,
 * optionally also a function block instance or a pointer. It also turns an absolute address into a
 * data area and offset, and an area and offset into a variable and its instance path, by walking
 * signatures, user-defined types and arrays. It can then open an editor at a found variable.
 * RightMostDeclaringSignatureFinder is a shared visitor that keeps per-call state in fields. It
 * walks an expression and returns the text left of the right-most component access whose right
 * side brings in a real variable, with a special case for global variable lists.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.Utilities;
using System;
using System.Linq;
using System.Text;

namespace PELTELOR.ElreVia.BrowserCommands
{
	static partial class Helper
	{
		/// <summary>
		/// Gives Guid.Empty when no primary project is open, so callers always get a value rather
		/// than a null project.
		/// </summary>
		internal static Guid ActiveApplication
		{
			get
			{
				if (APEnvironment.Engine.Projects.PrimaryProject != null)
					return APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;
				
				return Guid.Empty;
			}
		}

		internal static IProject PrimaryProject
		{
			get { return APEnvironment.Engine.Projects.PrimaryProject; }
		}
		
		internal static bool ApplicationIsOnline()
		{
			// An application that has no online object counts as offline, the same as one that is
			// not logged in.
			IOnlineApplication application = APEnvironment.OnlineMgr.GetApplication(ActiveApplication);
			if (application == null)
				return false;

			return application.IsLoggedIn;
		}

		internal static void GetSelection(out IExpression6 ExpFound, out string stExpression, out Guid ObjectGuid, out IPreCompileContext pcc)
		{
			// Looks for operands, symbols and enum cases at the cursor; the returned expression
			// carries no type yet, which is why TypifySelection exists.
			APEnvironment.BrowserCommandHelper.GetCurrentSelection(WhatToFind.OperandSymbolEnumCase, out ExpFound, out stExpression, out ObjectGuid, out pcc);
		}

		/// <summary>
		/// The selection comes from the editor's precompile context without types; it is typified in
		/// the compile context of the application, in the scope of the signature that holds it.
		/// </summary>
		internal static IExpression6 TypifySelection(ICompileContext comcon, ISignature sign, IExpression6 exp)
		{
			// Returns the expression unchanged when any input is missing or it already has a type,
			// so an already typified selection is not processed again.
			if (exp == null || comcon == null || sign == null || exp.Type != null)
				return exp;
			// If the created typifier does not implement IExpressionTypifier2, the expression
			// stays untyped, and CurrentSelectionIsValid then rejects it.
			IExpressionTypifier2 typifier = APEnvironment.LanguageModelMgr.CreateTypifier(ActiveApplication, sign.Id) as IExpressionTypifier2;
			typifier?.TypifyExpression(exp);
			return exp;
		}

		private static bool SelectionIsCompiledLib(ISignature7 SignatureOfSelection)
		{
			// Looks the signature up again by object guid in its own precompile context and reads
			// the compiled-library flag from that copy.
			ICompileContextCommon precon = APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(SignatureOfSelection);
			return (precon.GetSignature(SignatureOfSelection.ObjectGuid) as ISignature7).IsCompiledLibraryObject;
		}

		internal static bool SelectionIsOnStack(ISignature SignPou, IExpression6 Exp)
		{
			// A relative data location is taken to mean a stack variable; an expression that
			// resolves to no variable, or to one with no data location, is not on the stack.
			IScope5 scpPou = APEnvironment.LanguageModelMgr.CreateScope(SignPou, Helper.ActiveApplication) as IScope5;
			IVariable xvariable = Exp.GetVariable(scpPou);
			if (xvariable == null)
				return false;

			if (xvariable.DataLocation == null)
				return false;

			return xvariable.DataLocation.IsRelativ;
		}

		/// <summary>
		/// Validation order: read the selection, find its signature in the reference context,
		/// typify, then reject untyped or stack-based expressions. ExpFound may already be set when
		/// false is returned.
		/// </summary>
		internal static bool CurrentSelectionIsValid(out IExpression6 ExpFound)
		{
			// evaluate and common checks
			String strExpression;
			Guid ObjectGuid;
			IPreCompileContext oPcc;
			GetSelection(out ExpFound, out strExpression, out ObjectGuid, out oPcc);

			// The reference context may be unavailable; then no signature is found and the
			// selection is invalid.
			ICompileContext comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ActiveApplication);
			ISignature SignOfSelection = comcon != null ? comcon.GetSignature(ObjectGuid) : null;
			if (SignOfSelection == null)
				return false;

			ExpFound = TypifySelection(comcon, SignOfSelection, ExpFound);
			if (ExpFound?.Type == null)
				return false;

			if (SelectionIsOnStack(SignOfSelection, ExpFound))
				return false;

			return true;
		}

		internal static bool CurrentSelectionIsValidFunctionBlockInstance()
		{
			IExpression6 Exp;
			if(CurrentSelectionIsValid(out Exp))
			{
				// Only user-defined types can be function blocks, so anything else stops here.
				if (!(Exp.Type is IUserdefType2))
					return false;

				// evaluate now the type of the FB - project must be referenced and not a compiled lib

				ICompileContext comcon = APEnvironment.LanguageModelMgr.GetReferenceContextIfAvailable(ActiveApplication);
				// This signature id names the type of the selection, which differs from the
				// signature that contains the selection.
				int nSignId = ((IUserdefType)Exp.Type as IUserdefType2).SignatureId;
				ISignature7 SignatureOfSelection = comcon.GetSignatureById(nSignId) as ISignature7;
				if (SignatureOfSelection == null)
					return false;

				if (SelectionIsCompiledLib(SignatureOfSelection))
					return false;

				return SelectionIsFunctionBlockInstance(SignatureOfSelection, Exp);
			}
			return false;			
		}

		internal static bool CurrentSelectionIsValidPointerType()
		{
			IExpression6 Exp;
			if(CurrentSelectionIsValid(out Exp))
			{
				// A selection is accepted as a pointer only when its typified class is T_POINTER.
				return (Exp != null && Exp.Type != null && Exp.Type.Class == TypeClass.T_POINTER);
			}
			return false;			
		}

		/// <summary>
		/// Needs both a user-defined type class and a signature whose POU type is POUCLASS, so a
		/// user-defined type of any other POU type fails.
		/// </summary>
		internal static bool SelectionIsFunctionBlockInstance(ISignature SignatureOfSelection, IExpression6 Exp)
		{
			// evaluate now the type of the FB
			if (Exp.Type.Class != TypeClass.T_USERDEF)
				return false;

			// check if the type is an FB
			return (SignatureOfSelection.POUType == Operator.POUCLASS);
		}

		/// <summary>
		/// Only editors that support online mode supply an instance path; every other view yields
		/// null.
		/// </summary>
		internal static string GetCurrentEditorViewInstancePath()
		{
			IEditorView editor = APEnvironment.Engine.Frame.ActiveView as IEditorView;
			if (editor == null)
				return null;

			if (editor is IHasOnlineMode)
				return ((IHasOnlineMode)editor).OnlineState.InstancePath;

			return null;
		}

		internal static bool GetAreaOffset(out uint uiArea, out uint uiOffset, Guid guidApplication, ulong ulAddress)
		{
			// Both outputs stay uint.MaxValue when no data area contains the address.
			uiArea = uint.MaxValue;
			uiOffset = uint.MaxValue;
			Tuple<IArea, ulong>[] addressList = Helper.ReadAllDataAreaAddresses(guidApplication);
			return Helper.GetAreaOffsetForAbsoluteAddess(ulAddress, out uiArea, out uiOffset, addressList);
		}

		internal static bool GetAreaOffsetForAbsoluteAddess(ulong ulAddress, out uint uiArea, out uint uiOffset, Tuple<IArea, ulong>[] areaList)
		{
			uiArea = uint.MaxValue;
			uiOffset = uint.MaxValue;
			foreach (Tuple<IArea, ulong> areaAddress in areaList)
			{
				// An area covers the range from its start up to start plus Size, end excluded;
				// with start 0x1000 and Size 0x200, address 0x10FF gives offset 0xFF, while 0x1200
				// matches nothing.
				if (ulAddress >= areaAddress.Item2 && ulAddress < (ulong)((long)areaAddress.Item2 + areaAddress.Item1.Size))
				{
					uiArea = (uint)areaAddress.Item1.Index;
					uiOffset = (uint)(ulAddress - areaAddress.Item2);
					return true;
				}
			}
			return false;
		}

		internal static Tuple<IArea, ulong>[] ReadAllDataAreaAddresses(Guid guidApplication)
		{
			// The empty array is returned when there is no compile context or no online
			// application.
			Tuple<IArea, ulong>[] addressesArray = new Tuple<IArea, ulong>[0];
			LList<Tuple<IArea, ulong>> addressesList = new LList<Tuple<IArea, ulong>>();
			ICompileContext12 compContext = APEnvironment.LanguageModelMgr.GetCompileContext(guidApplication) as ICompileContext12;
			if (compContext == null)
			{
				return addressesArray;
			}
			foreach (IArea area in compContext.GetDataManager().Areas)
			{
				{
					// Only areas flagged IEC_VAR and smaller than int.MaxValue are collected.
					if (((AreaFlags)area.Flags & AreaFlags.IEC_VAR) != 0 && area.Size < int.MaxValue)
					{
						IOnlineApplication22 onlineApplication = APEnvironment.OnlineMgr.GetApplication(guidApplication) as IOnlineApplication22;
						// Returning here gives the empty array and drops any areas already added
						// to the list.
						if (onlineApplication == null)
							return addressesArray;
						// The runtime start address of each area is requested with the compile
						// context's pointer size.
						ulong ulAddress = onlineApplication.GetAreaStartAddress(compContext.PointerSize, area.Index);
						addressesList.Add(new Tuple<IArea, ulong>(area, ulAddress));
					}
				}
			}
			return addressesList.ToArray();
		}

		internal static bool SelectionIsLocatedInSourceLibrary(ISignature7 SignatureOfSelection)
		{
			return SignatureOfSelection.LibraryPath != String.Empty;
		}

		internal static void OpenSourceLibrary(ISignature7 SignatureOfSelection, IVariable varSelected, IExpression expInstancePath)
		{
			// The library path is matched case-insensitively against the Id of each open project;
			// without a match no editor is opened.
			IProject proj = GetProjectByLibraryId(SignatureOfSelection.LibraryPath);
			if (proj == null)
				return;

			OpenEditor(proj.Handle, SignatureOfSelection, varSelected, expInstancePath);
		}

		internal static IProject GetProjectByLibraryId(string stLibraryId)
		{
			foreach (IProject proj in APEnvironment.Engine.Projects.Projects)
			{
				if (String.Compare(proj.Id, stLibraryId, StringComparison.OrdinalIgnoreCase) == 0)
					return proj;
			}
			return null;
		}

		internal static void OpenEditor(Int32 ProjectHandle, ISignature7 SignatureOfSelection, IVariable varSelected, IExpression expInstancePath)
		{
			IMetaObjectStub AssParent = APEnvironment.ObjectMgr.GetMetaObjectStub(ProjectHandle, SignatureOfSelection.ObjectGuid);
			// Opens the editor of the object that owns the signature; when a variable is given,
			// its name is selected at its source position and a focused watch list, if any,
			// expands the instance path.
			IEditorView View = APEnvironment.Engine.Frame.OpenEditorView(AssParent, Guid.Empty, null);
			if (varSelected != null)
			{
				View.Select(varSelected.SourcePosition.PositionCombination, varSelected.OrgName.Length);
				WatchList.IWatchListView9 wlView = UIHelper.GetFirstFocusedUiElement<WatchList.IWatchListView9>();
				if (wlView != null)
					wlView.SelectRecursiveInstancePath(expInstancePath);
			}
		}

		/// <summary>
		/// Scans every signature for the first variable with an absolute location in the given area
		/// whose range holds the offset; a variable at offset 16 with size 8 matches offset 20, and
		/// local offset 4 is passed on to build the path.
		/// </summary>
		internal static bool FindVariableAtLocation(uint uiArea, uint uiOffset, int uiSize, Guid guidApplication, out IVariable varSelected, out ISignature7 signSelected, out string stInstancePath, out bool bMisaligned)
		{
			StringBuilder sblInstancePath = new StringBuilder();
			var lm = APEnvironment.LanguageModelMgr;
			var comcon = lm.GetReferenceContextIfAvailable(guidApplication);
			varSelected = null;
			signSelected = null;
			stInstancePath = null;
			bMisaligned = false;

			if (comcon == null)
				return false;
			foreach (var s in comcon.AllSignatures)
			{
				var scope = comcon.CreateIScope(s.Id);
				foreach (var var in s.All)
				{
					// Relative locations are skipped because their offsets are not positions
					// within the area.
					if (var.DataLocation != null && !var.DataLocation.IsRelativ && var.DataLocation.Area == uiArea)
					{
						var loc = var.DataLocation;
						if (loc != null && var.CompiledType != null)
						{
							if (loc.Area == (uint)uiArea && loc.Offset <= (long)(ulong)uiOffset && loc.Offset + var.CompiledType.Size(scope) > (long)(ulong)uiOffset)
							{
								// yes, this is the variable at this address...
								varSelected = var;
								signSelected = s as ISignature7;
								// This break leaves only the variable loop; the check below then
								// builds the path and also leaves the signature loop.
								break;
							}
						}
					}
				}
				if (signSelected != null)
				{
					// The local offset is the address offset minus the variable's start, so the
					// descent works inside the variable.
					GetInstancePathAtLocalOffset(sblInstancePath, comcon, scope, signSelected, varSelected, (uint)((long)(ulong)uiOffset - varSelected.DataLocation.Offset), out bMisaligned);
					stInstancePath = sblInstancePath.ToString();
					break;
				}
			}
			return signSelected != null;
		}

		/// <summary>
		/// Appends the variable name, then descends while the offset is nonzero: into members of a
		/// user-defined type, or into an array element. For a nonzero offset into any other kind of
		/// type, bMisaligned is set.
		/// </summary>
		private static void GetInstancePathAtLocalOffset(StringBuilder strInstancePath, ICompileContext comcon, IScope scope, ISignature7 sign, IVariable var, uint uiOffset, out bool bMisaligned)
		{
			strInstancePath.Append(var.OrgName);
			bMisaligned = false;

			if (uiOffset == 0)
				return;

			if (var.Type is IUserdefType)
			{
				IUserdefType utype = var.Type as IUserdefType;
				ISignature usingsign;
				if ((usingsign = scope[utype.SignatureId]) != null)
				{
					strInstancePath.Append(".");
					GetInstancePathAtLocalOffsetUserdefType(strInstancePath, comcon, scope, usingsign, uiOffset, out bMisaligned);
					return;
				}
			}
			else if (var.Type is IArrayType)
			{
				IArrayType atype = var.Type as IArrayType;
				int nElementSize = (atype.Base as ICompiledType).Size(scope);
				// The index counts from the first element; with element size 4 and offset 10 this
				// appends "[2]" and leaves 2 for the descent into the element.
				uint uiIndex = uiOffset / (uint)nElementSize;
				uiOffset -= uiIndex * (uint)nElementSize;
				strInstancePath.Append(String.Format("[{0}]", uiIndex));
				if (atype.Base is IUserdefType)
				{
					IUserdefType utype = atype.Base as IUserdefType;
					ISignature signtype;
					if ((signtype = scope[utype.SignatureId]) != null)
					{
						strInstancePath.Append(".");
						GetInstancePathAtLocalOffsetUserdefType(strInstancePath, comcon, scope, signtype, uiOffset, out bMisaligned);
						return;
					}
				}
			}
			else
			{
				// if we get here there is something odd, maybe the type isn't declared correctly...
				bMisaligned = true;
			}
		}

		/// <summary>
		/// Searches the members flagged OMEMBER of the type, then of each base signature in turn,
		/// until scope lookup of BaseSignatureId gives null. The first member whose range holds the
		/// offset recurses with the offset relative to that member.
		/// </summary>
		private static void GetInstancePathAtLocalOffsetUserdefType(StringBuilder strInstancePath, ICompileContext comcon, IScope scope, ISignature signUserdefType, uint uiOffset, out bool bMisaligned)
		{
			bMisaligned = false;
			while (signUserdefType != null)
			{
				foreach (var var in signUserdefType.All)
				{
					// The member's owning type scope is passed on to the nested descent, while the
					// size check here uses the outer scope.
					var scope2 = comcon.CreateIScope(signUserdefType.Id);
					// only interested in variables in this type, not their children (in the hierarchy)
					if (var.GetFlag(VarFlag.OMEMBER))
					{
						var loc = var.DataLocation;
						if (loc.Offset <= (long)(ulong)uiOffset && loc.Offset + var.CompiledType.Size(scope) > (long)(ulong)uiOffset)
						{
							// yes, this is the variable at this address...
							GetInstancePathAtLocalOffset(strInstancePath, comcon, scope2, signUserdefType as ISignature7, var, (uint)((long)(ulong)uiOffset - loc.Offset), out bMisaligned);
							return;
						}
					}
				}
				// Moves to the base type, so members inherited from a base function block are
				// searched after the type's own.
				signUserdefType = scope[signUserdefType.BaseSignatureId];
			}
			return;
		}
		public static WatchList.IWatchListView4 GetFocusedWatchListView4()
		{
			return UIHelper.GetFirstFocusedUiElement<WatchList.IWatchListView4>();
		}
		public static IEditorView GetActiveEditorView()
		{
			// When the active view is a property view attached to an editor, its parent editor is
			// returned instead.
			IView view = APEnvironment.Engine.Frame?.ActiveView;
			PropertyView.IPropertyViewEx4 propertyView = view as PropertyView.IPropertyViewEx4;
			if (propertyView != null && propertyView.ParentEditor != null)
			{
				view = propertyView.ParentEditor;
			}
			return view as IEditorView;
		}
		/// <summary>
		/// Only objects of the primary project that exist are resolved. The walk begins at the
		/// parent, so the object itself is never returned, and it stops at the first ancestor that
		/// is an application object; otherwise the result is Guid.Empty.
		/// </summary>
		public static Guid FindApplicationForObject(Int32 nProjectHandle, Guid objectGuid)
		{
			Guid appGuid = Guid.Empty;
			if (APEnvironment.Engine.Projects.PrimaryProject != null && APEnvironment.Engine.Projects.PrimaryProject.Handle == nProjectHandle && APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, objectGuid))
			{
				IMetaObjectStub obj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
				while (obj.ParentObjectGuid != Guid.Empty)
				{
					obj = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, obj.ParentObjectGuid);
					if (typeof(ApplicationObject.IApplicationObject).IsAssignableFrom(obj.ObjectType))
					{
						appGuid = obj.ObjectGuid;
						break;
					}
				}
			}
			return appGuid;
		}
	}

	/// <summary>
	/// Visitor that finds the instance path of the signature declaring the right-most real variable
	/// of an expression.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Major Code Smell", "S1200:Classes should not be coupled to too many other classes (Single Responsibility Principle)", Justification = "A class implementing the visitor pattern normally violates the class coupling metric")]
	sealed class RightMostDeclaringSignatureFinder : IExprVisitor
	{
		/// <summary>
		/// Created lazily on first access and shared by all callers, so every call works on the
		/// same fields, which each call resets first.
		/// </summary>
		private static RightMostDeclaringSignatureFinder s_Instance;

		internal static RightMostDeclaringSignatureFinder Instance
		{
			get
			{
				if (s_Instance == null)
				{
					s_Instance = new RightMostDeclaringSignatureFinder();
				}
				return s_Instance;
			}

			
		}
		internal string GetRightMostDeclaringSignatureInstancePath(IExpression expr, ISignature declaringSign, ICompileContext comcon)
		{
			// Without method handling, ordinary variables count as real variables.
			bool noMethods = false;
			return GetRightMostDeclaringSignatureInstancePath(expr, declaringSign, comcon, noMethods);
		}
		internal string GetRightMostDeclaringSignatureInstancePath(IExpression expr, ISignature declaringSign, ICompileContext comcon, bool bConsiderMethods)
		{
			this._componentAccessCounter = 0;
			this._realVariableCounter = 0;
			this._comcon = comcon;
			this._result = null;
			this._bConsiderMethods = bConsiderMethods;

			// The traversal leaves _result set to the left part of the right-most qualifying
			// component access, or null.
			expr.AcceptVisitor(this);

			// special case finding the name of a GVL
			// - global variables are accessible unqualified  inside the XPOU
			// - if code or variable is located inside the same XPOU, just return the plain name of the GVL
			if (GvlAccessibleUnqualified(declaringSign))
			{
				// Global variable lists that may be used unqualified get their name appended or
				// confirmed instead of the plain result.
				return QualifyGvlAccess(declaringSign);
			}

			// When no component access qualified, the whole expression text is returned.
			return _result?.ToString() ?? expr.ToString();
		}

		private string QualifyGvlAccess(ISignature declaringSign)
		{
			// if we didn't calculate any _result so far, it means that:
			// - the expression only consisted of the GVL name
			// - or the declaringSign name is not a part of the expression at all (maybe a inner variable of the FB was only encountered)
			//   -> append the declaringSign name to the expression
			if (_result == null)
			{
				// No result means the expression held no qualifying access, so the list's own
				// declared name is the whole path.
				return declaringSign.OrgName;
			}

			IExpression checkExpr = _result;

			// A plain variable result is compared as a whole; for a component access only its
			// right part is compared.
			if (_result is IVariableExpression variableExpr)
			{
				checkExpr = variableExpr;
			}
			else if (_result is ICompoAccessExpression compoAccess)
			{
				checkExpr = compoAccess.Right;
			}

			// if the right-most part of the expression is already the GVL name equals the name of the declaring sign
			if (checkExpr.ToString().Equals(declaringSign.Name, StringComparison.InvariantCultureIgnoreCase))
			{
				return _result.ToString();
			}

			// else return left part of expression with current right part (should be the instanceName)
			return _result?.ToString() + "." + declaringSign.OrgName;
		}

		private static bool GvlAccessibleUnqualified(ISignature declaringSign)
		{
			// True for a global variable list that lacks the qualified-only attribute.
			return declaringSign != null
					   && declaringSign.POUType == Operator.T_VAR_GLOBAL
					   && !declaringSign.HasAttribute(CompileAttributes.ATTRIBUTE_QUALIFIED_ONLY);
		}

		/// <summary>
		/// Statements and these expression kinds neither count nor change the result, and the walk
		/// does not descend into them.
		/// </summary>
		public void visit(IWhileStatement whilst) { }
		public void visit(IRepeatStatement repeat) { }
		public void visit(IForStatement forloop) { }
		public void visit(IExitStatement exit) { }
		public void visit(IContinueStatement cont) { }
		public void visit(ISequenceStatement seq) { }
		public void visit(IIfStatement ifst) { }
		public void visit(IReturnStatement returnst) { }
		public void visit(IJumpStatement gotost) { }
		public void visit(ILabelStatement label) { }
		public void visit(ICommentStatement comment) { }
		public void visit(IPragmaStatement pragma) { }
		public void visit(IExpressionStatement expstat) { }
		public void visit(IEmptyStatement empty) { }
		public void visit(ICaseLabelStatement caselabel) { }
		public void visit(ICaseStatement casest) { }
		public void visit(IBreakPointStatement bpstate) { }
		public void visit(IPragmaIfStatement pifst) { }
		public void visit(IDefineStatement defstate) { }
		public void visit(ILiteralExpression literal) { }
		public void visit(IAddressExpression address) { }
		public void visit(ICaseRangeExpression caserange) { }
		public void visit(IDefineReference defref) { }
		public void visit(IVariableReference varref) { }
		public void visit(ITypeReference typeref) { }
		public void visit(IPouReference pouref) { }
		public void visit(IDefinedExpression defexp) { }
		public void visit(IPragmaOperatorExpression popexp) { }
		public void visit(IHasTypeExpression hastype) { }
		public void visit(IHasAttributeExpression hasattribute) { }
		public void visit(IHasValueExpression hasvalue) { }
		public void visit(IPragmaAssertion assertion) { }
		public void visit(IThisExpression thisexp) { }
		public void visit(IBaseExpression baseexp) { }
		public void visit(IAssignmentExpression assign) { }
		public void visit(IOperatorExpression op) { }
		public void visit(IConversionExpression conv) { }
		public void visit(ICallExpression call) { }
		/// <summary>
		/// Dereference, index access and global scope only pass through to their base, so "a^.x",
		/// "a[i].x" and a global-scope prefix are walked like plain variables.
		/// </summary>
		public void visit(IDeRefAccessExpression deref)
		{
			deref.Base.AcceptVisitor(this);
		}
		public void visit(IIndexAccessExpression indexaccess)
		{
			indexaccess.Var.AcceptVisitor(this);
		}
		public void visit(IVariableExpression variable)
		{
			// Without methods, each expression that has both a signature id and a variable id
			// counts; with methods, only a signature reference without a variable id counts, and
			// only if its POU type is POUMETHODINST.
			if (-1 != variable.SignatureId && -1 != variable.VariableId)
			{
				if (!_bConsiderMethods)
				{
					_realVariableCounter++;
				}
			}
			else if (-1 != variable.SignatureId && -1 == variable.VariableId && _bConsiderMethods)
			{
				ISignature variableSign = _comcon.GetSignatureById(variable.SignatureId);
				if (Operator.POUMETHODINST == variableSign.POUType)
				{
					_realVariableCounter++;
				}
			}
		}

		private bool _bConsiderMethods;
		private int _componentAccessCounter;
		private int _realVariableCounter;
		private IExpression _result;
		private ICompileContext _comcon;
		public void visit(ICompoAccessExpression compo)
		{
			// Left is visited first, so for "a.b.c" read as "(a.b).c", the inner access sets the
			// result to "a" and the outer one later overwrites it with "a.b".
			compo.Left.AcceptVisitor(this);

			this._componentAccessCounter++;
			Int32 componentAccessCounter = this._componentAccessCounter;
			Int32 realVariableCounter = this._realVariableCounter;
			compo.Right.AcceptVisitor(this);
			// Left becomes the result only when the right side added a real variable but held no
			// further component access, which makes the last such access the right-most one.
			if (componentAccessCounter == this._componentAccessCounter && realVariableCounter != this._realVariableCounter)
			{
				this._result = compo.Left;
			}
		}
		public void visit(IGlobalScopeExpression globexp)
		{
			globexp.Base.AcceptVisitor(this);
		}
	}
}
