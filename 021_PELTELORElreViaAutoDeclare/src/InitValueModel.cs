/*
 * Builds an editable tree-table of initial values for a declaration editor, backed by a precompile
 * context and scope taken from the application and signature GUIDs. The public constructor
 * compiles one type with its init expression into a single root node whose children are filled at
 * once. The internal constructor compiles a block of FB_Init parameters into one root node each,
 * restoring values the user entered before. Either constructor returns early when a lookup or
 * parse fails, leaving no columns or rows. GetSubElements resolves a type's members through the
 * context and caches them by type name; GetSignature reads only that cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.LanguageModelUtilities;

namespace PELTELOR.ElreVia.AutoDeclare
{
	public class InitValueModel : AbstractTreeTableModel
	{
		#region constructors

		/// <summary>
		/// Both other constructors chain here first, so Controller and ForWhichTable are set even
		/// when they later return early.
		/// </summary>
		InitValueModel(IInitValueViewListener initValueViewListener, 
					EEditorPosition eForWhichTable)
		{
			Controller = initValueViewListener;
			ForWhichTable = eForWhichTable;
		}


		public InitValueModel(IInitValueViewListener initValueViewListener, 
					EEditorPosition eForWhichTable,
					string stVariable/*Complete variable declaration line without semicolon and comment, e.g.: myLocal : INT*/,
					string stType,
					string stInitValue,
					Guid gdApplication,
					Guid gdSignature)
				:this(initValueViewListener, eForWhichTable)
		{
			// Null is rejected, but an empty init value is allowed and yields a declaration
			// without a ":=" part.
			if(stInitValue == null)
			{
				throw new ArgumentNullException("stInitValue");
			}
			_signatureGuid = gdSignature;
			// Trimming first means a whitespace-only init value is treated as empty by the format
			// below.
			stInitValue = stInitValue.Trim();

			// From here on, every early return leaves a model without columns or root nodes, and
			// GetInitValue then returns an empty string.
			_pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApplication);
			if(_pcc == null)
				return;
			
			_scope = _pcc.CreatePrecompileScope(_signatureGuid);
			if(_scope == null)
				return;

			
			//Compile and check the inserted type:
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
			IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
			if(parser == null)
				return;
			
			// The type text is parsed on its own first, so an invalid type stops construction
			// before it is embedded in the declaration below.
			ICompiledType type = parser.ParseTypeDeclaration();
			if(type == null)
				return;
			
			// Example: stType "INT" and stInitValue "5" give "VAR hugo: INT := 5; END_VAR"; an
			// empty init value gives "VAR hugo: INT ; END_VAR". The row label comes from
			// stVariable, not from this name.
			string stVarDeclList = string.Format("VAR hugo: {0} {1}; END_VAR",
			                                     stType, (string.IsNullOrEmpty(stInitValue)
			                                              ? string.Empty : ":= " + stInitValue));
			scanner = APEnvironment.LanguageModelMgr.CreateScanner(stVarDeclList, false, false, false, false);
			parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
			if(parser == null)
				return;
			
			ISequenceStatement seqStm = parser.ParseVariableDeclarationList() as ISequenceStatement;
			// Only the first statement and its first declaration are used; that declaration's
			// initialization expression becomes the root's value.
			IVariableDeclarationListStatement varList = (seqStm == null || seqStm.Statements.Length == 0)
															? null
															: seqStm.Statements[0] as IVariableDeclarationListStatement;
			IVariableDeclarationStatement a2Compile = (varList == null || varList.Declarations.Length == 0)
															? null
															: varList.Declarations[0];
			if(a2Compile == null)
				return;
			
			this.AddColumns(Strings.Expression);

			IType varType = type;
			
			IPrecompileScope2 scope2localTypes = _pcc.CreatePrecompileScope(this.SignatureGuid)
												as IPrecompileScope2;
			// Stays null unless the type has enumeration items, in which case they are handed to
			// the root node.
			string[] arXBoundTypes = null;
			{
				IEnumerable<string> enuXBoundTypes;
				if(((IPreCompileUtilities14)APEnvironment.LanguageModelUtilities.PreCompileUtils).TryGetEnumerationItems((ILMPreCompileSet)_pcc, scope2localTypes, varType, out enuXBoundTypes))
					arXBoundTypes = enuXBoundTypes.ToArray();
			}

			var createParams = new InitValueNodeCreateParameters(0, stVariable, a2Compile.InitializationExpression,
			                                                     null, varType, false, arXBoundTypes, string.Empty,
			                                                     string.Empty, null);
			InitValueNode root = new InitValueNode(this, createParams);
			this.UnderlyingModel.AddRootNode(root);
			
			// Children are created eagerly here, unlike GetFirstChildNode, which fills them on
			// demand.
			root.FillChildNodes();
		}

		internal InitValueModel(IInitValueViewListener initValueViewListener, EEditorPosition eForWhichTable,
		                        			string stType,
		                        			IEnumerable<IVariable> additionFBInitParameters,
		                        			IEnumerable<IAdditionalFBInitParameter> alreadyExistingAdditionalFBInitParameters,
		                        			Guid gdApplication, Guid gdSignature)
				:this(initValueViewListener, eForWhichTable)
		{
			_signatureGuid = gdSignature;

			_pcc = APEnvironment.LanguageModelMgr.GetPrecompileContext(gdApplication);
			if(_pcc == null)
				return;
			
			_scope = _pcc.CreatePrecompileScope(_signatureGuid);
			if(_scope == null)
				return;

			
			//Compile and check the inserted type:
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner(stType, false, false, false, false);
			IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
			if(parser == null)
				return;
			// Only the success of the parse matters here; the parsed type itself is discarded.
			if(parser.ParseTypeDeclaration() == null)
				return;
			
			//Now compile all variable names of the block:
			const string stStart = "VAR", stEnd = "END_VAR";
			StringBuilder sb = new StringBuilder();
			sb.AppendLine(stStart);
			// Each parameter becomes one line "OrgName : Type;", for example "x : INT;", so the
			// block parses as one declaration list.
			foreach(IVariable addInitParam in additionFBInitParameters)
			{
				sb.AppendLine(addInitParam.OrgName + " : " + addInitParam.Type +
				              ";");
			}
			sb.AppendLine(stEnd);
			string stAdditionalInitParams = sb.ToString();
			
			// AllowMultipleUnderlines is set so that names with repeated underscores, such as
			// those ending in "__Array__Info", can be scanned.
			scanner = APEnvironment.LanguageModelMgr.CreateScanner(stAdditionalInitParams, true, false, false, false);
			scanner.AllowMultipleUnderlines = true;
			parser = APEnvironment.LanguageModelMgr.CreateParser(scanner) as IParser3;
			if(parser == null)
				return;
			ISequenceStatement seqStm = parser.ParseVariableDeclarationList() as ISequenceStatement;
			IVariableDeclarationListStatement varList = (seqStm == null || seqStm.Statements.Length == 0)
															? null
															: seqStm.Statements[0] as IVariableDeclarationListStatement;
			if(varList == null)
				return;
			
			//for each: one root node needs to be created
			this.AddColumns(Strings.Parameter);
			//the user's initial values should not be overwritten 
			//when he wants to insert a function block another time:
			Dictionary<string, string> oldInitNames4Init = new Dictionary<string, string>();
			if(alreadyExistingAdditionalFBInitParameters != null)
			{
				// The indexer is used, so a later entry with the same Name overwrites an earlier
				// one instead of throwing.
				foreach(IAdditionalFBInitParameter inPara4Init in alreadyExistingAdditionalFBInitParameters)
				{
					oldInitNames4Init[inPara4Init.Name] = inPara4Init.Initial;
				}
			}
			IVariable[] additionalParams = additionFBInitParameters.ToArray();
			// Declarations and parameters are paired by position; if the parser returned fewer
			// declarations, the remaining parameters get no row.
			int iMinIndex = Math.Min(varList.Declarations.Length, additionalParams.Length);
			IPrecompileScope2 scope2localTypes = CompileContext.CreatePrecompileScope(this.SignatureGuid)
												as IPrecompileScope2;
			for(int i = 0; i < iMinIndex; i++)
			{
				string stComment = additionalParams[i].Comment;
				stComment = string.IsNullOrEmpty(stComment) ? string.Empty : stComment;
				
				IVariableDeclarationStatement a2Compile = varList.Declarations[i];
				// Non-null only when a companion "<name>__Array__Info" parameter exists among the
				// same parameters.
				int? iDynArrayCount = DetermineDynamicArrayDimensionCount(additionalParams[i], additionalParams);
			    string[] arXBoundTypes = null;
				{
				    IEnumerable<string> enuXBoundTypes;
				    if(((IPreCompileUtilities14)APEnvironment.LanguageModelUtilities.PreCompileUtils).TryGetEnumerationItems(
				        (ILMPreCompileSet)CompileContext, scope2localTypes,
				        additionalParams[i].Type, out enuXBoundTypes))
				    {
				        arXBoundTypes = enuXBoundTypes.ToArray();
				    }
				}

				// The row's expression is the first declared name, which also serves as the key
				// into the earlier values below.
				var createParams = new InitValueNodeCreateParameters(0, a2Compile.VariableNames[0].ToString(), a2Compile.DeclaredType,
				                                                     false, arXBoundTypes, stComment, string.Empty, iDynArrayCount);
				InitValueNode root = new InitValueNode(this, createParams);
				{
					string oldInit;
					if(oldInitNames4Init.TryGetValue(createParams.Expression, out oldInit))
					{
						// Column 1 is the init value column added second by AddColumns.
						root.SetValue(1, oldInit);
					}
				}
				
				// Companion info parameters still get a node built, but it is not added to the
				// tree.
				if(!createParams.Expression.EndsWith("__Array__Info", StringComparison.OrdinalIgnoreCase))
				{
					//the user does not need to change this initial value
					//(it is done automatically, depending on the connected variables)
					this.UnderlyingModel.AddRootNode(root);
				}
			}
		}

		/// <summary>
		/// Returns the element count of the companion's first dimension: bounds 0..2 give 1 + 2 - 0
		/// = 3. It returns null when there is no companion, its type is not an array, or the
		/// dimension is not an IArrayDimension2.
		/// </summary>
		int? DetermineDynamicArrayDimensionCount(IVariable currVar, IEnumerable<IVariable> additionFBInitParameters)
		{
			IVariable additionVar = additionFBInitParameters.FirstOrDefault(
							delegate(IVariable var)
							{ return var.Name.Equals(currVar.Name + "__Array__Info",
							                         StringComparison.OrdinalIgnoreCase); }
										);
			if(additionVar != null)
			{
				IArrayType additionIArrType = additionVar.Type as IArrayType;
				if(additionIArrType != null)
				{
					IArrayDimension2 additionalDim = additionIArrType.Dimensions[0] as IArrayDimension2;
					if(additionalDim != null)
					{
						bool bUpperIsConst, bLowerIsConst;
						int ar2UpperInt = additionalDim.UpperBorderInt(out bUpperIsConst, this._scope);
						int ar2LowerInt = additionalDim.LowerBorderInt(out bLowerIsConst, this._scope);
						return (1 + ar2UpperInt - ar2LowerInt);
					}
				}
			}

			return null;
		}
		
		/// <summary>
		/// Adds four columns in fixed order (expression or parameter, init value, datatype,
		/// comment); only the init value column passes true as the last argument.
		/// </summary>
		void AddColumns(string stTitleOf1stColumn)
		{
			//The type glues the initial value into the brackets, that's why HorizontalAlignment is left 
			this.UnderlyingModel.AddColumn(stTitleOf1stColumn, HorizontalAlignment.Left, new ExpressionRenderer(),
			               				   TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.InitValue, HorizontalAlignment.Left, new EditableComboBoxTreeTableViewRenderer(),
			                               new EditableComboBoxTreeTableViewEditor(), true);
			this.UnderlyingModel.AddColumn(Strings.Datatype, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
			this.UnderlyingModel.AddColumn(Strings.Comment, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
		}
		#endregion

		#region members&properties

		internal IInitValueViewListener Controller { get; private set; }
		internal EEditorPosition ForWhichTable { get; private set; }

		/// <summary>The kind of declaration the model gives init values to: its table (initial values or FB_Init parameters).</summary>
		internal EEditorPosition DeclType => ForWhichTable;

		private readonly IPreCompileContext _pcc;
		private readonly IPrecompileScope _scope;
		private Guid _signatureGuid;

		/// <summary>
		/// Filled by GetSubElements and keyed by the type name under which the lookup succeeded,
		/// which may carry a qualifier or namespace prefix.
		/// </summary>
		private Dictionary<string, IIdentifierInfo[]> _typeInfos = new Dictionary<string, IIdentifierInfo[]>();
		#endregion
		
		#region methods

		/// <summary>
		/// Only finds types that GetSubElements has already cached; otherwise, or when no info is
		/// an IIdentifierInfo2, it returns null.
		/// </summary>
		internal ISignature GetSignature(string stUserDefType)
		{
			IIdentifierInfo[] infos;
			if(this._typeInfos.TryGetValue(stUserDefType, out infos))
			{
				if(infos != null && infos.Length != 0)
				{
					IIdentifierInfo2 info2 = infos[0] as IIdentifierInfo2;
					if(info2 != null)
						return info2.ContainingSignature;
				}
			}
			return null;
		}
		
		public InitValueNode GetFirstChildNode()
		{
			//Force creation of subelements:
			InitValueNode initValueNode = this.Sentinel.GetChild(0) as InitValueNode;
			initValueNode.FillChildNodes();
			return initValueNode;
		}
		internal int MaxDisplayValues
		{
			get {return 100;}
		}
		public string GetInitValue()
		{
			// Only the first root counts, which for the public constructor is the single root it
			// created.
			if(this.Sentinel.ChildCount > 0)
				return ((InitValueNode)Sentinel.GetChild(0)).GetInitValue();
			return string.Empty;
		}
		#endregion
		
		internal IPreCompileContext CompileContext { get { return _pcc; } }
		internal IPrecompileScope Scope { get { return _scope; } }
		internal Guid SignatureGuid { get { return _signatureGuid; } }

		internal IIdentifierInfo[] GetSubElements(IType type, string stInheritedNamespace)
		{
			string stTypeName = type.ToString();
			
			// For this type class, the name is prefixed with the qualifier when the utility
			// reports the type as qualified-only, so the lookup uses the full name.
			if(type.Class == (TypeClass)28)
			{
				IPreCompileUtilities10 util = APEnvironment.LanguageModelUtilities.PreCompileUtils as IPreCompileUtilities10;
				IUserdefType2 userDefType = type as IUserdefType2;
				string qualifier;
				if(util.IsQualifiedOnly(userDefType, _pcc as IPreCompileContext12, out qualifier))
				{
					stTypeName = qualifier + "." + stTypeName;
				}
			}
			IIdentifierInfo[] result;
			// A cache hit skips the query to the compile context.
			if(_typeInfos.TryGetValue(stTypeName, out result))
			{
				return result;
			}
			
			FindSubelementsFlags flags = (FindSubelementsFlags)1095;
			bool bTypeNotFound;
			result = this.CompileContext.FindSubelements(this.SignatureGuid, stTypeName, flags, out bTypeNotFound);
			// An empty (not null) result for this type class is retried once with the inherited
			// namespace prepended.
			if(
				(TypeClass)28 == type.Class && result != null && result.Length == 0 && !string.IsNullOrEmpty(stInheritedNamespace))
			{//Object Oriented PLCOpen structuring
				stTypeName = stInheritedNamespace + "." + stTypeName;
				result = this.CompileContext.FindSubelements(this.SignatureGuid, stTypeName, flags, out bTypeNotFound);
			}
			// Not-found results are not cached, so the same type is queried again on the next
			// call.
			if(bTypeNotFound)
			{
				return Array.Empty<IIdentifierInfo>(); 
			}
			else
			{
				if(!_typeInfos.ContainsKey(stTypeName))
					_typeInfos.Add(stTypeName, result);
				
				return result;
			}

		}
	
		/// <summary>
		/// Enumeration is lazy: the child count is read when iteration starts, and children that
		/// are not InitValueNode are skipped.
		/// </summary>
		internal IEnumerable<InitValueNode> GetRootNodes()
		{
			for(int iChildCount = this.Sentinel.ChildCount, i = 0; i < iChildCount; i++)
			{
				var child = Sentinel.GetChild(i) as InitValueNode;
				if(child == null)
					continue;
				yield return child;
			}
		}
	}
}
