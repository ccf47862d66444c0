/*
 * Represents one variable, array element or structure member as a row in an init-value tree table,
 * and builds the initial-value text for it. Each node keeps its own parsed init value and a
 * default, which is either supplied or worked out from the type. Children for arrays and
 * structured types are created only on first access, from the model's sub-elements, and each
 * child's starting value is taken from this node's current value. GetInitValue walks the tree
 * recursively and joins the children's text into array or structure syntax. Every edit is parsed
 * and then reported through the model's change event and its controller.
 */
namespace PELTELOR.ElreVia.AutoDeclare
{
	#region Using Directives

	using System;
	using System.Collections.Generic;

	using System.Diagnostics;
	using System.Linq;
	using System.Text;
	using PELTELOR.ElreVia.Controls.Controls;
	using PELTELOR.ElreVia.Core.LanguageModel;
	using PELTELOR.ElreVia.LanguageModelUtilities;

	#endregion Using Directives

	[System.Diagnostics.DebuggerDisplay("{_createParameters.Expression}: {_createParameters.Type} := {_initValue.ToString()}")]
	public class InitValueNode : ITreeTableNode, IAdditionalFBInitParameter
	{
		private readonly InitValueModel _model;
		private readonly InitValueNode _parentNode;
		/// <summary>
		/// Stays null until FillChildNodes runs, and stays null for good for enumerations or when
		/// child nodes are not allowed; ChildCount then reports 0.
		/// </summary>
		private List<ITreeTableNode> _childNodes;
		/// <summary>
		/// The current parsed value; null after the value is cleared or after a failed parse.
		/// </summary>
		private IExpression _initValue;
		/// <summary>
		/// Null when CalculateDefault produces no literal, for example for a dynamic array whose
		/// children are not allowed.
		/// </summary>
		private readonly IExpression _defaultInitValue;
		private readonly InitValueNodeCreateParameters _createParameters;
		#region Constants
		// column indexes
		private const int COLIDX_EXPRESSION = 0;
		/// <summary>
		/// Column order that GetValue, SetValue and IsEditable rely on; only the init-value column
		/// can be written.
		/// </summary>
		internal const int COLIDX_INITVALUE = 1;
		internal const int COLIDX_DATATYPE = 2;
		internal const int COLIDX_COMMENT = 3;

		#endregion Constants
		internal InitValueNode(InitValueModel model, InitValueNodeCreateParameters createParameters)
			: this(model, null, createParameters)
		{
		}
		/// <summary>
		/// Stays -1 until FillChildNodes reads the containing signature of the first sub-element.
		/// GetPrecompileScope uses it, and IsRecursiveType checks it on this node and on every
		/// ancestor.
		/// </summary>
		private int TypePrecompileSignatureId = -1;
		/// <summary>
		/// An explicit default always wins over a computed one. When no init value is given, the
		/// default is parsed back in through SetValue, so the model's change events already fire
		/// while the node is being constructed.
		/// </summary>
		internal InitValueNode(InitValueModel model, InitValueNode parentNode,
			InitValueNodeCreateParameters createParameters)
		{
			if (model == null)
				throw new ArgumentNullException("model");

			if (createParameters.Expression == null)
				throw new ArgumentNullException("stExpression");

			if (createParameters.Type == null)
				throw new ArgumentNullException("type");

			_model = model;
			_parentNode = parentNode;

			_initValue = createParameters.InitValue;

			_defaultInitValue = createParameters.DefaultInitValue;
			_createParameters = createParameters;

			// CalculateDefault reads _createParameters and _model, so both have to be assigned
			// before this point.
			if (_defaultInitValue == null)
				_defaultInitValue = this.CalculateDefault();

			// ResetToDefault goes through SetValue, so _initValue ends up as a fresh parse of the
			// default's text, or as null when there is no default.
			if (_initValue == null) ResetToDefault();
		}

		public IExpression DefaultInitValue
		{
			get
			{
				return _defaultInitValue;
			}
		}

		#region ITreeTableNode Members

		/// <summary>
		/// Reading this property triggers the lazy child build.
		/// </summary>
		public int ChildCount
		{
			get
			{
				FillChildNodes();
				return _childNodes == null ? 0 : _childNodes.Count;
			}
		}

		/// <summary>
		/// Builds the children first; the index counts the trailing marker node, if there is one.
		/// </summary>
		public ITreeTableNode GetChild(int nIndex)
		{
			FillChildNodes();
			return _childNodes[nIndex];
		}

		/// <summary>
		/// Only InitValueNode instances are searched; any other node type gives -1.
		/// </summary>
		public int GetIndex(ITreeTableNode node)
		{
			InitValueNode myNode = node as InitValueNode;
			if (myNode != null)
			{
				FillChildNodes();
				return _childNodes.IndexOf(myNode);
			}
			return -1;
		}

		public object GetValue(int nColumnIndex)
		{
			switch (nColumnIndex)
			{
				case COLIDX_EXPRESSION:
					// Only the last dotted segment is shown, so "fb.arr[2]" is displayed as
					// "arr[2]" and "x" stays "x".
					int iIndex = _createParameters.Expression.LastIndexOf('.');
					return iIndex >= 0
						? _createParameters.Expression.Substring(iIndex + 1)
						: _createParameters.Expression;
				case COLIDX_INITVALUE:
					// Compound nodes show an empty init value, because their value comes from
					// their children.
					string stInitValue = (_initValue != null && !HasChildren)
						? _initValue.ToString()
						: string.Empty;
					string stDefaultValue = (_defaultInitValue != null && !HasChildren)
						? _defaultInitValue.ToString()
						: string.Empty;
					// The comparison ignores surrounding blanks, so " 0" counts as equal to the
					// default "0".
					bool bIsDefault = stInitValue.Trim() == stDefaultValue.Trim();

					// Enumerations offer every member name as a choice in the combo box, along
					// with the current text.
					if (IsEnumeration())
					{
						List<string> itemList = new List<string>();
						for (int i = 0; i < _createParameters.EnumIdentifierInfos.Length; ++i)
						{
							string stName = GetQualifiedEnumMemberName(i);
							itemList.Add(stName);
						}

						return new EditableComboBoxValue(itemList, stInitValue, bIsDefault);
					}
					return new EditableComboBoxValue(stInitValue, bIsDefault);
				case COLIDX_DATATYPE:
					return GetValueDataType();

				case COLIDX_COMMENT:
					return _createParameters.Comment != null
						? _createParameters.Comment
						: string.Empty;

				default:
					throw new ArgumentOutOfRangeException("nColumnIndex");
			}
		}

		public bool HasChildren
		{
			get
			{
				FillChildNodes();
				return _childNodes != null && _childNodes.Count > 0;
			}
		}

		/// <summary>
		/// Only leaf nodes can be edited, and only in the init-value column.
		/// </summary>
		public bool IsEditable(int nColumnIndex)
		{
			return nColumnIndex == COLIDX_INITVALUE && !HasChildren;
		}

		private bool IsEnumeration()
		{
			return _createParameters.EnumIdentifierInfos != null;
		}

		public ITreeTableNode Parent
		{
			get
			{
				return _parentNode;
			}
		}

		/// <summary>
		/// Table edits always report parse errors, because reportError is true.
		/// </summary>
		public void SetValue(int nColumnIndex, object value)
		{
			if (nColumnIndex == COLIDX_INITVALUE)
				SetValue(value.ToString(), true);
			else
				throw new InvalidOperationException("This cell is read-only.");
		}

		public void SwapChildren(int nIndex1, int nIndex2)
		{
		}

		#endregion ITreeTableNode

		/// <summary>
		/// The switch has only a default branch, so the full text is always returned, even when the
		/// value equals the default.
		/// </summary>
		internal string GetInitValue()
		{
			switch (_model.DeclType)
			{
				default:
					bool retVal;
					return GetInitValue(EInitValueFlags.ReturnStringEvenIfDefaultValue, out retVal);
			}
		}
		
		/// <summary>
		/// Builds the text recursively. ReturnStringEvenIfDefaultValue makes a leaf emit its text
		/// even when it equals the default. ParameterList makes an unchanged structure emit "()".
		/// ArrayInit marks a node that is an array element. Only the ArrayOfArray bit is taken from
		/// the caller and passed on to the children. isDefaultInitValue is true when nothing
		/// differs from the defaults.
		/// </summary>
		private string GetInitValue(EInitValueFlags eFlags, out bool isDefaultInitValue)
		{
			bool bForceAggregate = (eFlags & EInitValueFlags.ReturnStringEvenIfDefaultValue) != 0;
			bool bCreateEmptyParamList = (eFlags & EInitValueFlags.ParameterList) != 0;
			EInitValueFlags eEmbeddedToplevelCompoundFlags = EInitValueFlags.ArrayOfArray & eFlags;

			StringBuilder initValue = new StringBuilder();
			if (this.HasChildren)
			{
				switch (_createParameters.Type.Class)
				{
					case TypeClass.Array:
						IArrayType arrayType = _createParameters.Type as IArrayType;
						// For an array whose base type is also an array, ArrayOfArray is passed
						// down to its elements.
						if (arrayType != null && TypeClass.Array == arrayType.Base.Class)
						{
							eEmbeddedToplevelCompoundFlags = EInitValueFlags.ArrayOfArray;
						}

						// When this array is itself an element of an enclosing array, the
						// elements' default state is ignored, so the inner brackets are always
						// written.
						bool bSuppressArrayRepetitionSyntax = (eFlags & EInitValueFlags.ArrayInit) != 0;

						List<string> componentInitValues = new List<string>();
						isDefaultInitValue = true;
						foreach (ITreeTableNode childNode in _childNodes)
						{
							InitValueNode child = childNode as InitValueNode;
							if (child != null)
							{
								bool bIsDefaultValue;
								// Every element is asked for its text even when it is a default,
								// so each position keeps its place in the list.
								componentInitValues.Add(child.GetInitValue(
									EInitValueFlags.ReturnStringEvenIfDefaultValue |
									EInitValueFlags.ArrayInit | eEmbeddedToplevelCompoundFlags, out bIsDefaultValue));

								if (bSuppressArrayRepetitionSyntax)
								{
									bIsDefaultValue = false;
								}
								isDefaultInitValue &= bIsDefaultValue;
							}
						}
						// When every element is a default, the result stays empty and the caller
						// can leave it out.
						if (isDefaultInitValue)
						{
							break;
						}

						// shorten same repeated values
						int n = 0;
						int j;
						for (int i = 0; i < componentInitValues.Count; i = j)
						{
							for (j = i; j < componentInitValues.Count &&
								componentInitValues[i] == componentInitValues[j];
								++j)
								;
							int iSameInitValueRepetition = j - i;
							if (iSameInitValueRepetition > 1)
							{
								componentInitValues[n] =
									string.Format("{0}({1})",
									iSameInitValueRepetition,
									componentInitValues[i]);
							}
							else
							{
								componentInitValues[n] = componentInitValues[i];
							}
							++n;
						}
						componentInitValues.RemoveRange(n, componentInitValues.Count - n);

						// Continuing the example, the output is "[3(0), 5]".
						initValue.Append("[");
						for (int i = 0; i < componentInitValues.Count; ++i)
						{
							if (i > 0)
							{
								initValue.Append(", ");
							}
							initValue.Append(componentInitValues[i]);
						}
						initValue.Append("]");
						break;
					case TypeClass.UserDefined:
						List<string> structNonDefaultInitValues = new List<string>();
						isDefaultInitValue = true;
						foreach (ITreeTableNode childNode in _childNodes)
						{
							InitValueNode child = childNode as InitValueNode;
							if (child != null)
							{
								bool structIsDefaultValue;
								// Members are asked without forcing, so an unchanged leaf returns
								// empty text. The IsStructMember prefix below turns a changed
								// member into "name := value".
								string structInitValue = child.GetInitValue(
									EInitValueFlags.None |
									eEmbeddedToplevelCompoundFlags, out structIsDefaultValue);

								if (!structIsDefaultValue)
								{
									structNonDefaultInitValues.Add(structInitValue);
								}
								isDefaultInitValue &= structIsDefaultValue;
							}
						}

						// With no changed member the result stays empty unless the caller asked
						// for a parameter list or an array element, in which case "()" is produced.
						if (structNonDefaultInitValues.Count == 0)
						{
							if (bCreateEmptyParamList || (eFlags & EInitValueFlags.ArrayInit) != 0) initValue.Append("()");
							break;
						}

						// Example: only members a and b changed gives "(a := 1, b := 2)".
						initValue.Append("(");
						initValue.Append(string.Join(", ", structNonDefaultInitValues.ToArray()));
						initValue.Append(")");
						break;
					default:
						// Other type classes that have children add no text of their own and count
						// as default.
						isDefaultInitValue = true;
						break;
				}
			}
			else
			{
				string stValue = _initValue != null ? _initValue.ToString() : string.Empty;
				string stDefault = _defaultInitValue != null ? _defaultInitValue.ToString() : string.Empty;

				// A leaf counts as default when its trimmed text matches the default's trimmed
				// text.
				isDefaultInitValue = stValue.Trim() == stDefault.Trim();
				// A leaf equal to its default yields empty text unless the caller forces output.
				if (!isDefaultInitValue || bForceAggregate)
				{
					initValue.Append(stValue);
				}
			}

			// Only non-empty results get a prefix, so members left out stay out. Example:
			// Expression "fb.x" with value "5" gives "x := 5".
			if (initValue.Length > 0 && _createParameters.IsStructMember)
			{
				int iIndex = _createParameters.Expression.LastIndexOf('.');
				if (iIndex >= 0)
					initValue.Insert(0, string.Format("{0} := ", _createParameters.Expression.Substring(iIndex + 1)));
				else
					initValue.Insert(0, string.Format("{0} := ", _createParameters.Expression));
			}

			return initValue.ToString();
		}

		#region IGetInitValue Members
		internal bool IsEditable()
		{
			return IsEditable(COLIDX_INITVALUE);
		}
		#endregion IGetInitValue Members

		#region ISetInitValue Members

		/// <summary>
		/// Null or empty input clears the value and returns true. Otherwise the text is parsed as
		/// an operand, and any exception counts as a failure. A failure leaves _initValue null, not
		/// the previous value, raises no change event, and returns false.
		/// </summary>
		public bool SetValue(string stValue, bool reportError)
		{
			if (string.IsNullOrEmpty(stValue))
			{
				_initValue = null;

				// The event carries the parent, this node's index within it, and the node itself.
				_model.RaiseChanged(new TreeTableModelEventArgs(
					 _parentNode, _createParameters.Index, this));

				_model.Controller.InitValueChanged(_model.ForWhichTable, this);
				return true;
			}

			try
			{
				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stValue, false, false, false, false);
				IParser parser = APEnvironment.LanguageModelMgr.CreateParser(scanner);
				_initValue = parser.ParseOperand();
			}
			catch
			{
				_initValue = null;
			}

			if (_initValue == null)
			{
				if (reportError)
					_model.Controller.ReportError(_model.ForWhichTable,
						string.Format(Strings.InvalidExpression, stValue),
						"InvalidExpression");

				return false;
			}

			// fire change events

			_model.RaiseChanged(new TreeTableModelEventArgs(_parentNode, _createParameters.Index, this));

			_model.Controller.InitValueChanged(_model.ForWhichTable, this);

			return true;
		}

		internal string GetValue()
		{
			return this.GetValue(COLIDX_INITVALUE).ToString();
		}

		#endregion ISetInitValue Members

		/// <summary>
		/// Without a dynamic dimension count, the type's own text is returned. With one, a pointer
		/// type is shown as an open array of its base type: a count of 2 over INT gives "ARRAY[*,*]
		/// OF INT". Anything else gives empty text.
		/// </summary>
		private string GetValueDataType()
		{
			if (_createParameters.Type == null)
				return string.Empty;

			if (!_createParameters.DynamicArrayDimensionCount.HasValue)
				return _createParameters.Type.ToString();

			if (_createParameters.Type is IPointerType)
			{
				StringBuilder dimensions = new StringBuilder();
				for (int i = 0; i < _createParameters.DynamicArrayDimensionCount.Value; ++i)
				{
					if (0 < i)
						dimensions.Append(",");
					dimensions.Append("*");
				}

				IPointerType pointer = _createParameters.Type as IPointerType;

				return "ARRAY[" + dimensions.ToString() + "] OF " + pointer.Base.ToString();
			}

			return string.Empty;
		}

		#region Default init value calculation

		/// <summary>
		/// Resolves alias types to the underlying base type.
		/// </summary>
		/// <param name="scope">Current prepCompile scope.</param>
		/// <param name="aliasSign">Signature of possible alias type.</param>
		/// <returns>DEtected real base type.</returns>
		private IType ResolveAliasToBaseType(IPrecompileScope2 scope, ISignature aliasSign)
		{
			// Follows a chain of alias signatures, each holding exactly one variable whose type is
			// the next link. Example: A aliases B and B aliases INT. A's variable has the user
			// type B, B is looked up, and B's variable type INT is not user-defined, so INT is
			// returned. The result is null if the first signature does not hold exactly one
			// variable.
			IType currentType = null;
			while (aliasSign != null && aliasSign.GetFlag(SignatureFlag.TypeAlias))
			{
				IVariable[] vars = aliasSign.All;
				if (vars.Length != 1)  //alias type has only one variable
					break;

				currentType = vars[0].Type;
				if (!(currentType is IUserdefType2))
					break;

				IUserdefType2 currentUType = currentType as IUserdefType2;
				if (currentUType == null)
					return null;

				// When the lookup finds no signature, the loop ends and the user-defined type
				// reached so far is returned.
				aliasSign = scope.FindSignatureGlobal(currentUType.NameExpression);
			}
			return currentType;
		}

		private string GetQualifiedEnumMemberName(int iWhichMember)
		{
			string name = string.Empty;
			// An index past the end gives empty text rather than an exception.
			if (_createParameters.EnumIdentifierInfos.Length != 0
				&& iWhichMember < _createParameters.EnumIdentifierInfos.Length)
			{
				name = _createParameters.EnumIdentifierInfos[iWhichMember];
			}
			return name;
		}

		/// <summary>
		/// Picks a literal text for the default, then parses it. Enumerations use their first
		/// member. Other types use their type class, with an alias resolved to its underlying class
		/// first. Arrays and structures get "0" only when child nodes are allowed. Empty text
		/// produces a null default.
		/// </summary>
		private IExpression CalculateDefault()
		{
			string stDefault;
			if (IsEnumeration())
			{
				stDefault = GetQualifiedEnumMemberName(0);
			}
			else
			{
				var curType = _createParameters.Type.Class;
				if (curType == TypeClass.UserDefined)
				{
					IUserdefType2 uType = _createParameters.Type as IUserdefType2;
					// Alias resolution only happens when the model's scope is an
					// IPrecompileScope2; otherwise the class stays UserDefined.
					IPrecompileScope2 scope = _model.Scope as IPrecompileScope2;
					if (scope != null)
					{
						ISignature typeSign = scope.FindSignatureGlobal(uType.NameExpression);
						if (typeSign != null && typeSign.GetFlag(SignatureFlag.TypeAlias))
						{
							IType underlyingType = ResolveAliasToBaseType(scope, typeSign);
							if (underlyingType != null)
							{
								curType = underlyingType.Class;
							}
						}
					}
				}

				switch (curType)
				{
					case TypeClass.Bool:
						stDefault = "FALSE";
						break;
					case TypeClass.Real:
					case TypeClass.Lreal:
						stDefault = "0.0";
						break;
					case TypeClass.String:
						stDefault = "''";
						break;
					case TypeClass.WString:
						stDefault = "\"\"";
						break;
					case TypeClass.Time:
						stDefault = "TIME#0ms";
						break;
					case TypeClass.LTime:
						stDefault = "LTIME#0ms";
						break;
					case TypeClass.Date:
						stDefault = "DATE#1970-01-01";
						break;
					case TypeClass.DT:
						stDefault = "DT#1970-01-01-00:00";
						break;
					case TypeClass.TOD:
						stDefault = "TOD#00:00";
						break;
					case TypeClass.Array:
					case TypeClass.UserDefined:
						stDefault = _createParameters.AreChildNodesAllowed
							? "0"
							: string.Empty;
						break;
					case TypeClass.Char:
					case TypeClass.Dint:
					case TypeClass.Dword:
					case TypeClass.Int:
					case TypeClass.Sint:
					case TypeClass.STransition:
					case TypeClass.TransConnector:
					case TypeClass.Uint:
					case TypeClass.UnsupportedType:
					case TypeClass.Usint:
					case TypeClass.Void:
					case TypeClass.Word:
					case TypeClass.Lint:
					case TypeClass.Ulint:
					case TypeClass.Ltod:
					case TypeClass.Ldt:
					case TypeClass.Lword:
					default:
						stDefault = "0";
						break;
				}
			}

			if (!_createParameters.AreChildNodesAllowed)
			{
				// no childs means array dimensions were specified for the variable name AND are not allowed anyway
				if (_createParameters.DynamicArrayDimensionCount.HasValue)
					stDefault = string.Empty;
			}

			if (stDefault.Length == 0)
				return null;
			// The literal is parsed the same way that user edits are parsed in SetValue.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stDefault, false, false, false, false);
			return APEnvironment.LanguageModelMgr.CreateParser(scanner).ParseOperand();
		}

		internal void ResetToDefault()
		{
			// The default's text is parsed again without reporting errors, so change events fire
			// just as they do for a user edit.
			if (_defaultInitValue != null)
			{
				SetValue(_defaultInitValue.ToString(), false);
			}
			else
			{
				SetValue(string.Empty, false);
			}
		}

		#endregion Default init value calculation

		#region Child creation

		/// <summary>
		/// Runs once, because a list that has been created is never rebuilt. The namespace for
		/// child lookup comes from the type text: a qualified "Lib.T" gives "Lib". A plain
		/// identifier, or no result at all, falls back to the inherited namespace from the create
		/// parameters.
		/// </summary>
		internal void FillChildNodes()
		{
			if (_childNodes != null || IsEnumeration() || !_createParameters.AreChildNodesAllowed)
			{
				return;
			}

			string stInheritedNamespace = null;
			if (_createParameters.Type is IUserdefType)
			{
				IScanner scanner = APEnvironment.LMServiceProvider.CreatorService.CreateScanner(
					_createParameters.Type.ToString(), false, false, false, false);
				IParser2 parser = APEnvironment.LMServiceProvider.CreatorService.CreateParser(scanner) as IParser2;
				IExpression expression = parser.ParseExpression();
				if (expression is IVariableExpression)
				{
					stInheritedNamespace = string.Empty;
				}
				else
				{
					ICompoAccessExpression compoExpression = expression as ICompoAccessExpression;
					if (compoExpression != null)
					{
						stInheritedNamespace = compoExpression.Left.ToString();
					}
				}
			}
			if (string.IsNullOrEmpty(stInheritedNamespace))
				stInheritedNamespace = _createParameters.InheritedNamespace;

			// The list is created before the lookup, so a type without sub-elements leaves an
			// empty list and is not queried again.
			_childNodes = new List<ITreeTableNode>();
			IIdentifierInfo[] iiis = _model.GetSubElements(_createParameters.Type, stInheritedNamespace);
			if (iiis == null || iiis.Length == 0)
			{
				return;
			}

			IIdentifierInfo2 iii = iiis[0] as IIdentifierInfo2;
			if (iii != null)
			{
				ISignature6 sig = iii.ContainingSignature as ISignature6;
				if (sig != null)
				{
					// This has to be set before GetPrecompileScope is called below, because that
					// method reads it.
					this.TypePrecompileSignatureId = sig.PrecompileId;
				}
			}

			IToolTipService2 toolTipService = APEnvironment.CreateToolTipService();
			IPrecompileScope2 myScope = this.GetPrecompileScope();
			int realNumDisplayValues = iiis.Length;
			// Example: 1000 elements with a limit of 100 give 100 child nodes plus one marker node
			// standing for the other 900. Children skipped as recursive are not counted in this
			// number.
			int numDisplayValues = Math.Min(realNumDisplayValues, _model.MaxDisplayValues);
			for (int i = 0; i < numDisplayValues; ++i)
			{
				InitValueNode childNode = this.TryCreateChildNode(iiis, toolTipService, myScope, i, stInheritedNamespace);
				if (childNode != null)
				{
					_childNodes.Add(childNode);
				}
			}

			this.AddTooManyValuesMarkerNode(realNumDisplayValues, numDisplayValues);
		}

		private IPrecompileScope2 GetPrecompileScope()
		{
			// Uses the scope of the object that owns the recorded signature when it can be found,
			// and otherwise the model's scope.
			ISignature6 parentSig = APEnvironment.LanguageModelMgr.GetSignatureForPrecompileID(TypePrecompileSignatureId) as ISignature6;
			IPreCompileContext2 defEntryContext = parentSig != null
				? APEnvironment.LanguageModelMgr.GetPrecompileContextOfSignature(parentSig) as IPreCompileContext2
				: null;
			return defEntryContext != null
				? defEntryContext.CreatePrecompileScope(parentSig.ObjectGuid) as IPrecompileScope2
				: _model.Scope as IPrecompileScope2;
		}

		private InitValueNode TryCreateChildNode(IIdentifierInfo[] iiis, IToolTipService2 toolTipService, IPrecompileScope2 myScope, int i, string stInheritedNamespace)
		{
			IUserdefType uType = iiis[i].Type as IUserdefType;
			// A member whose user type has a signature id already recorded on this node or an
			// ancestor is left out, which stops the tree from growing without end.
			if (uType != null && this.IsRecursiveType(uType.SignatureId))
			{
				return null;
			}

			string stChildExpression;
			bool bStructMember;
			this.GenerateChildExpression(iiis[i], out stChildExpression, out bStructMember);

			// The child's starting value is cut out of this node's current value. When it is null,
			// the child's constructor falls back to the child's default.
			IExpression childInitExpression = this.GenerateChildInitExpression(iiis, i);
			string stNamespace = GetNamespace(iiis[i]);
			IExpression defaultChildInitValue = this.GetDefaultChildInitValue(iiis[i], stNamespace);

			string stComment = iiis[i].Comment;
			if (!string.IsNullOrEmpty(stComment))
			{
				stComment = toolTipService.ConvertReStructuredTextDocuCommentToPlainText(stComment);
			}
	
			string[] enumIdentifierInfos = null;
			IEnumerable<string> items;
			// When the member type has enumeration items, the child becomes an enumeration node:
			// it gets no children and offers a combo list.
			if (APEnvironment.LanguageModelUtilities.PreCompileUtils.TryGetEnumerationItems(
				_model.CompileContext, myScope, iiis[i].Type, out items))
			{
				enumIdentifierInfos = items.ToArray();
			}

			InitValueNodeCreateParameters childNodeParam = new InitValueNodeCreateParameters(
				i, stChildExpression, childInitExpression, defaultChildInitValue, iiis[i].Type, bStructMember,
				enumIdentifierInfos, stComment, stNamespace, stInheritedNamespace);

			return new InitValueNode(_model, this, childNodeParam);
		}

		/// <summary>
		/// Members of a structure take their default from the matching part of this node's default
		/// first. Otherwise they use the variable's declared initial value, qualified with the
		/// namespace: "Lib" plus "eRed" is parsed as "Lib.eRed". If that parse gives nothing, the
		/// unqualified value is kept.
		/// </summary>
		private IExpression GetDefaultChildInitValue(IIdentifierInfo iii, string stNamespace)
		{
			IExpression defaultChildInitValue;

			if (_createParameters.Type.Class == TypeClass.UserDefined)
			{
				defaultChildInitValue = ExtractComponentInitValue(_defaultInitValue, iii.Name);
			}
			else
			{
				defaultChildInitValue = null;
			}

			if (iii.Variable != null && defaultChildInitValue == null)
			{
				// Take information from the IVariable.
				defaultChildInitValue = iii.Variable.Initial;
				if (!string.IsNullOrEmpty(stNamespace) && defaultChildInitValue != null)
				{
					var init = APEnvironment.LMServiceProvider.CreatorService.CreateParser(stNamespace + "." + defaultChildInitValue.ToString()) as IParser2;
					var res = init?.ParseExpression();
					if (res != null)
						defaultChildInitValue = res;
				}
			}

			return defaultChildInitValue;
		}

		/// <summary>
		/// Returns the local namespace of the library that declares the member's user type, but
		/// only for members of a structure; in every other case it returns null.
		/// </summary>
		private string GetNamespace(IIdentifierInfo iii)
		{
			string stNamespace = null;
			if (_createParameters.Type.Class == TypeClass.UserDefined)
			{
				IUserdefType uType = iii.Type as IUserdefType;
				IPreCompileUtilities10 util10 = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities10;
				if (util10 != null && uType != null)
				{
					IPreCompileContext12 precomContext12 = _model.CompileContext as IPreCompileContext12;
					ILibraryTable4 libTable4 = precomContext12.LibraryTable as ILibraryTable4;
					ISignature sig = APEnvironment.LMServiceProvider.PreCompileService.GetSignatureForPrecompileID(uType.SignatureId);
					if (sig != null)
					{
						stNamespace = libTable4.GetLocalLibraryNamespaceRecursive(precomContext12, sig.LibraryPath);
					}
				}
			}
			return stNamespace;
		}

		private IExpression GenerateChildInitExpression(IIdentifierInfo[] iiis, int i)
		{
			IExpression childInitExpression = null;
			if (_createParameters.Type != null)
			{
				if (_createParameters.Type.Class == TypeClass.Array)
				{
					// Array elements are found by their flat position, as worked through in
					// ExtractElementInitValue.
					childInitExpression = ExtractElementInitValue(_initValue, i, _model.Scope);
				}
				else if (_createParameters.Type.Class == TypeClass.UserDefined)
				{
					childInitExpression = ExtractComponentInitValue(_initValue, iiis[i].Name);
				}
			}

			return childInitExpression;
		}

		/// <summary>
		/// Sub-element names that start with "[" are index suffixes, so "arr" plus "[0]" becomes
		/// "arr[0]". Other names become dotted structure members such as "s.x".
		/// </summary>
		private void GenerateChildExpression(IIdentifierInfo iii, out string stChildExpression, out bool bStructMember)
		{
			stChildExpression = _createParameters.Expression;
			if (iii.Name.StartsWith("["))
			{
				stChildExpression += iii.Name;
				bStructMember = false;
			}
			else
			{
				stChildExpression += "." + iii.Name;
				bStructMember = true;
			}
		}

		private void AddTooManyValuesMarkerNode(int realNumDisplayValues, int numDisplayValues)
		{
			// The marker node records how many elements are hidden, plus the type and default
			// shared by the shown children, each given as empty text when the children do not
			// agree.
			if (numDisplayValues != realNumDisplayValues)
			{
				// there are more elements than we were asked to display, so add the "marker" node
				IType childType = this.GetSharedType();
				string stChildDefaultInitValue = this.GetSharedDefaultValue();
				string stChildTypeString = childType != null ? childType.ToString() : "";
				string stDefaultInitValue = stChildDefaultInitValue != null ? stChildDefaultInitValue.ToString() : "";

				_childNodes.Add(new TooManyValuesMarkerNode(this,
					realNumDisplayValues - numDisplayValues, stChildTypeString, stDefaultInitValue));
			}
		}

		/// <summary>
		/// Returns null when any shown child has children of its own, when the children's defaults
		/// differ as text, or when there are no InitValueNode children at all.
		/// </summary>
		private string GetSharedDefaultValue()
		{
			string sharedDefaultValue = null;
			foreach (var child in _childNodes.OfType<InitValueNode>())
			{
				if (sharedDefaultValue == null)
				{
					sharedDefaultValue = child._defaultInitValue.ToString();
				}
				if (child.HasChildren ||  sharedDefaultValue.ToString() != child._defaultInitValue.ToString())
				{
					return null;
				}
			}
			return sharedDefaultValue;
		}

		private IType GetSharedType()
		{
			IType sharedType = null;
			foreach (var child in _childNodes.OfType<InitValueNode>())
			{
				if (sharedType == null)
				{
					sharedType = child._createParameters.Type;
				}
				// Types are compared by reference.
				if (sharedType != child._createParameters.Type)
				{
					return null;
				}
			}
			return sharedType;
		}

		/// <remarks>
		/// Necessary to avoid infinite recursion when a pointer whose basetype directly or indirectly
		/// references the pointer back is declared.
		/// </remarks>
		private bool IsRecursiveType(int precomId)
		{
			bool isRecurive = false;
			InitValueNode node = this;
			while (node != null)
			{
				if (node.TypePrecompileSignatureId != -1 && node.TypePrecompileSignatureId == precomId)
				{
					isRecurive = true;
					break;
				}

				node = node._parentNode;
			}

			return isRecurive;
		}

		/// <summary>
		/// The member name is matched case-insensitively and the first match wins: in "(A := 1)",
		/// member "a" yields 1. The result is null when the value is not a structure initialization
		/// or the member is not listed.
		/// </summary>
		private static IExpression ExtractComponentInitValue(IExpression initValue, string stComponent)
		{
			IStructureInitialization structInit = initValue as IStructureInitialization;
			if (structInit == null || structInit.CompoInits == null)
				return null;
			foreach (IAssignmentExpression childValueExpression in structInit.CompoInits)
			{
				if (childValueExpression.LValue != null
					&& string.Equals(
						childValueExpression.LValue.ToString(), stComponent,
						StringComparison.OrdinalIgnoreCase))
				{
					return childValueExpression.RValue;
				}
			}

			return null;
		}

		/// <summary>
		/// Maps a flat element index onto a list that may contain repetitions. For "[2(7), 3]",
		/// indices 0 and 1 give 7, index 2 gives 3, and index 3 gives null. If a repetition count
		/// cannot be evaluated, the result is null.
		/// </summary>
		private static IExpression ExtractElementInitValue(IExpression initValue, int nFlatIndex, IPrecompileScope scope)
		{
			IArrayInitialization arrayInit = initValue as IArrayInitialization;
			if (arrayInit == null || arrayInit.InitValues == null)
				return null;
			int nCount = 0;
			foreach (IExpression childInitValue in arrayInit.InitValues)
			{
				if (childInitValue is IMultipleIndexInitialization)
				{
					bool bGood;
					int cnt = ((IMultipleIndexInitialization)childInitValue).NumberInt(out bGood, scope);
					if (!bGood)
						return null;
					if (nCount <= nFlatIndex && nFlatIndex < nCount + cnt)
						return ((IMultipleIndexInitialization)childInitValue).Value;
					nCount += cnt;
				}
				else
				{
					if (nCount == nFlatIndex)
						return childInitValue;
					++nCount;
				}
			}

			return null;
		}

		#endregion Child creation


		#region IAdditionalFBInitParameter Members

		/// <summary>
		/// Debug.Assert is compiled only into debug builds, so release builds skip this check.
		/// </summary>
		private void AssertCorrectCallerContext()
		{
			// IAdditionalFBInitParameter should be used only in the context of the list-based initialization view,
			// whose nodes include the additional FB init parameters. Therefore the node implementing the interface
			// has to have its child nodes disabled via _createParameters.AreChildNodesAllowed = false.
			Debug.Assert(!_createParameters.AreChildNodesAllowed, 
				"Name property can be only used for the table with the additional FB_InitParameters");
		}

		/// <summary>
		/// Returns the full expression path, not just its last segment as the table column does.
		/// </summary>
		public string Name
		{
			get
			{
				AssertCorrectCallerContext();
				return _createParameters.Expression;
			}
		}

		public string Initial
		{
			get
			{
				AssertCorrectCallerContext();
				// Always the full text, including a value equal to the default.
				return GetInitValue();
			}
		}

		#endregion
	}
}
