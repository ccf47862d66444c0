/*
 * Checks one variable declaration of a code object against the rules for scope, name, uniqueness,
 * global/external matching, type reference and initialization. Errors and warnings go to a
 * Reporter, and the resolved references are stored on the declaration's attributes.
 * CheckAndAttributeThis is the entry point. It sets the position fields that every later report
 * uses and counts the declaration. It then runs the scope, name and local-conflict checks, and
 * depending on scope either resolves a sub-declaration's aggregate or walks earlier objects for
 * the global rules. Last it checks the declared type. Rules holds the static scope predicates
 * these checks share.
 */
using System;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Diagnosis;

using _3S.ElreVia.SafetyChecker.SK1.SCCInternal.VarAndTypeRestrictions;

namespace _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Declarations
{
	[ConditionalActivateMessagesAttribute("AP.Safety")]
	internal class DeclCorrectnessChecker
	{
		const char CH_DOT = '.';
		/// <summary>
		/// String form of the dot, used to reject sub-declarations whose element reference is
		/// itself a dotted path.
		/// </summary>
		const string ST_DOT = ".";
		/// <summary>
		/// At the implicit level the visible name has this infix replaced by the substitute below
		/// before the object-name check, so the identifier check sees "X_CONFIG_Y" for
		/// "X:CONFIG:Y".
		/// </summary>
		const string CONFIGBYTE_INFIX = ":CONFIG:";
		const string CONFIGBYTE_INFIX_SUBST_FOR_CHECK = "_CONFIG_";
		
		Reporter _rep;
		IAppContextProvider _appcontext;
		/// <summary>
		/// Position for every report; it is reassigned from the declaration cursor at the start of
		/// each CheckAndAttributeThis call, so the private checks must only run after that
		/// assignment.
		/// </summary>
		IPositionProvider _pp;
		/// <summary>
		/// Visible variable name of the current declaration, passed as the subject of type and
		/// initialization messages.
		/// </summary>
		string _stDeclPos;
		string _stObjPos;
		
		
		
		/// <summary>
		/// Both collaborators are required; a null argument throws ArgumentNullException before any
		/// field is set.
		/// </summary>
		internal DeclCorrectnessChecker(Reporter rep,IAppContextProvider appcontext)
		{
			
			if (rep==null) throw new ArgumentNullException("rep");
			if (appcontext==null) throw new ArgumentNullException("appcontext");

			_rep = rep;
			_appcontext = appcontext;
		}
		/// <summary>
		/// Both counters are passed by ref so the caller can total them over many declarations. An
		/// outcommented declaration raises only the outcommented count, and only when it is not a
		/// sub-declaration. An active one raises the effective count unless its scope is one of the
		/// four combinations excluded below.
		/// </summary>
		internal void CheckAndAttributeThis (ObjectCursor ocurDeclcontext, DeclarationCursor dcur, ref int refnEffectiveUserDeclarations, ref int refnOutcommentedDeclarations)
		{
			

			
			
			if (ocurDeclcontext==null) throw new ArgumentNullException("ocurDeclcontext");
			if (dcur==null) throw new ArgumentNullException("dcur");

			// Set before any check, because every report below uses _pp as its position.
			_pp = dcur;
			_stObjPos = ocurDeclcontext.PObject.ObjectMetaInfo.ObjectName;


			DeclarationAttributes attDecl = dcur.PAttribs;
			// The attributes must be initialized from the cursor before VarIdent and the scope
			// data are read from them.
			attDecl.InitializeFromDeclaration(dcur);
			
			string stDeclVarname = attDecl.VarIdent.VisibleName;
			DeclarationEntry entry = dcur.PEntry;
			FullScope scope = entry.Scope;

			
			string stDeclTypename;
			TypeClass tcDeclTypeclass;
			int nDeclInitValID;
			dcur.PEntryTypeAndValue( out stDeclTypename, out tcDeclTypeclass, out nDeclInitValID);

			_stDeclPos = stDeclVarname;
			


			
			// Outcommented declarations are only counted; none of the checks run for them.
			if (entry.OutCommented)
			{
				if (scope.BaseScope!=ScopeBase.VAR_SUB)
				{
					
					refnOutcommentedDeclarations++;
				}
			}
			else
			{	
				
				
				// Excluded: global IOAPI, every sub-declaration, global SYSONLY and external
				// SYSONLY. For example, a VAR_EXTERNAL with modifier NORMAL does count as
				// effective.
				if ( (scope.BaseScope==ScopeBase.VAR_GLOBAL && scope.Modifier==ScopeModifier.IOAPI) ||
					(scope.BaseScope==ScopeBase.VAR_SUB) ||
					(scope.BaseScope==ScopeBase.VAR_GLOBAL && scope.Modifier==ScopeModifier.SYSONLY) ||
					(scope.BaseScope==ScopeBase.VAR_EXTERNAL && scope.Modifier==ScopeModifier.SYSONLY)
					) {

				} else {
					refnEffectiveUserDeclarations++;
				}
			 

				
				
				
				ICodeObject objContext = ocurDeclcontext.PObject;
				IObjectMetaInfo objinfoContext = objContext.ObjectMetaInfo;
				bool bContextIsLibraryElement = dcur.ContextIsLibraryElement;

				// The scope result is only passed on to the global check. The name and conflict
				// checks run even when the scope was rejected.
				bool bScopeOk = MyCheckScopeRules (scope, objinfoContext.Type, objinfoContext.Level);

				MyCheckNameValidForScopeInLevel (dcur,attDecl,objinfoContext.Level);

				bool bA38IsLatest, bA39IsLatest;
				// The two flags record which headline message (already defined, or not
				// significant) was reported last, so the global check can append details to it or
				// start a new one.
				MyCheckLocalNameConflict (dcur, attDecl, objinfoContext.Level, bContextIsLibraryElement, out bA38IsLatest,out bA39IsLatest);
				

				if (scope.BaseScope == ScopeBase.VAR_SUB)
				{
					
					string stAggInst = dcur.PCompoAggregateRef;
					string stAggElem = dcur.PCompoElementRef;
					
					// Searches this object's earlier declarations for the aggregate instance; a
					// null result when it is missing is passed on unchanged.
					DeclarationAttributes attAggByRef = MyFindAggregateForSub (stDeclVarname, stAggInst, stAggElem, dcur.GetLookback());
					
					attDecl.SetResolvedRefOfAggregate (attAggByRef,stAggElem);
				}
				else
				{
					
					DeclarationAttributes attGlob 
						= MyCheckGlobalNameRules (dcur,attDecl,objinfoContext,bContextIsLibraryElement,ocurDeclcontext.GetLookback(),bA38IsLatest,bA39IsLatest,bScopeOk);
					// Null when no global check was needed or no exported global matched an
					// external.
					if (attGlob!=null)
					{
						
						
						attDecl.SetResolvedRefOfGlobal (attGlob);
					}
				}

				// A sub-declaration whose type is still an unresolved reference gets no type check
				// here.
				if (scope.BaseScope==ScopeBase.VAR_SUB && tcDeclTypeclass==TypeClass.UnresolvedVarRef)
				{
					
				}
				else if (tcDeclTypeclass!=TypeClass.UserdefType)
				{
					// The declaration attributes serve as both the scope provider and the type
					// provider.
					this.MyCheckPredeftypeRefAndInit (objinfoContext.Level,attDecl,attDecl,entry.HasValueRef,nDeclInitValID,objContext.ValueTable);
				}
				else 
				{
					ObjectAttributes attObjContext=ocurDeclcontext.PAttribs;
					
					// Null when the type identifier is invalid or the type is not defined in an
					// earlier object.
					AbstractObjectProvider obpTypedef = MyCheckUserdeftypeRef (ocurDeclcontext,attObjContext,objinfoContext,scope,stDeclTypename);
					
					attDecl.SetUserDefinitionOfInsttype (obpTypedef);

					
					// An initial value on an instance of a user-defined type is treated as an
					// internal error, not as a user error.
					if (entry.HasValueRef)
					{
						throw new InternalLogicErrorException();
					}
				}
			}
		}
		
		/// <summary>
		/// The base scope is tested first and the method returns on the first failure, so a
		/// forbidden base scope never also produces a modifier message. A false result with a null
		/// error key means the restriction table encodes the case as internal, and that throws
		/// ObjectEncodingException.
		/// </summary>
		bool MyCheckScopeRules(
			FullScope scope,
			SafetyObjectType otypeDeclcontext,
			SafetyCodeLevel levelDeclcontext)
		{
			string errBaseScopeForbidden;
			Encode enc;
			
	
			ScopeBase sb = scope.BaseScope;
			if (!RestrictScopes.IsBaseScopeAllowed(sb,otypeDeclcontext,levelDeclcontext,out errBaseScopeForbidden,out enc)) 
			{
				if (errBaseScopeForbidden!=null) 
				{
					_rep.UserError (_pp,errBaseScopeForbidden, new Object[]{sb});
				}
				else
				{
					throw new ObjectEncodingException (_pp,enc,(UInt32) sb);
				}

				return false;
			}

			
			
			string errModifierOfScopeForbidden;
			if (!RestrictModifiers.IsScopeModifierAllowed(scope.BaseScope,scope.Modifier,levelDeclcontext, out errModifierOfScopeForbidden,out enc)) 
			{
				if (errModifierOfScopeForbidden!=null) 
				{
					_rep.UserError (_pp,errModifierOfScopeForbidden, new Object[]{scope.Modifier,scope.BaseScope});
				}
				else
				{
					throw new ObjectEncodingException (_pp,enc,scope);
				}

				return false;
			}
			return true;
		}	
		
		/// <summary>
		/// At the implicit level, object-like scopes are checked as object names using the visible
		/// name with the infix substituted. At other levels they are checked as plain variable
		/// identifiers using the unexpanded name. Parameter scopes are always checked as variable
		/// identifiers.
		/// </summary>
		void MyCheckNameValidForScopeInLevel (AbstractDeclarationProvider dpro,DeclarationAttributes declattr,SafetyCodeLevel contextlevel)
		{
			string stDeclVarname = declattr.VarIdent.Unexpanded;
			switch (declattr.PDecl.BaseScope)
			{
				case ScopeBase.VAR_STATIC:
				case ScopeBase.VAR_EXTERNAL:
				case ScopeBase.VAR:
				case ScopeBase.VAR_GLOBAL:
				case ScopeBase.VAR_GLOBAL_OUTSIGN:
					if (contextlevel==SafetyCodeLevel.Implicit)
					{
						string st = declattr.VarIdent.VisibleName;
						st = st.Replace (CONFIGBYTE_INFIX,CONFIGBYTE_INFIX_SUBST_FOR_CHECK);
						
						PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Checker.CheckObjnameIdentifier (contextlevel,st,_rep,_pp,Encode.InputFilterObjectNameL01bc);
					}
					else
					{
						PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Checker.CheckVarOrLabelIdentifier (stDeclVarname, _rep, _pp, "L01aef_I35_I41_LMMIdentifierExpectedX");
					}
					break;
				case ScopeBase.VAR_INPUT:
				case ScopeBase.VAR_OUTPUT:
				case ScopeBase.VAR_IN_OUT:
					PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Checker.CheckVarOrLabelIdentifier (stDeclVarname, _rep, _pp, "L01aef_I35_I41_LMMIdentifierExpectedX");
					break;
				case ScopeBase.VAR_SUB:
				{
					// A sub-declaration must name a component access path; if it does not, that is
					// an internal encoding error.
					if (!dpro.PIsCompoAccess)
					{
						throw new ObjectEncodingException (_pp,Encode.ImplicitDeclSubvarNameMustBePath,(Object)stDeclVarname);
					}
					// An element reference that itself contains a dot is nesting, and it throws.
					if (dpro.PCompoElementRef.Contains(ST_DOT))
					{
						throw new ObjectEncodingException (_pp,Encode.ImplicitDeclSubvarNotNestedL55,(Object)stDeclVarname);
					}
				}
					break;
				default:
					// Any base scope not listed is an internal logic error.
					throw new InternalLogicErrorException (CodesClass.Scopes);
			}
		}
		
		/// <summary>
		/// Only the first of a group of same-named declarations reports. When the lookback already
		/// finds an earlier potential match, nothing is reported, because the earlier declaration
		/// already listed this one as a detail.
		/// </summary>
		void MyCheckLocalNameConflict (DeclarationCursor dcur,DeclarationAttributes declattr,SafetyCodeLevel contextlevel,bool bContextIsLibraryElement,out bool bA38IsLatest,out bool bA39IsLatest)
		{
			
			
			XIdentifier ident = declattr.VarIdent;
			bA38IsLatest = bA39IsLatest = false;
			
			if (!dcur.GetLookback().MoveToFirstMatchingIec (Same.Potentially,ident,false))
			{
				
				
				DeclarationCursor dcurAnother  = dcur.GetLookaheadForAnotherSignificant (ident);
				
				if (dcurAnother==null)
				{
					
				}
				else
				{
					// Every later declaration that matches within the significant characters is
					// visited. Only exact potential matches become details of the single headline
					// error.
					while (dcurAnother.MoveToNextSignificant(ident))
					{
						
						
						if (dcurAnother.PIdentifier.IsMatchingIec(Same.Potentially,ident))
						{
							// The headline is issued once; further matches add only detail lines
							// under it.
							if (!bA38IsLatest) 
							{
								_rep.UserError (_pp,"A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined", new Object[]{ident.VisibleName});
							}
							_rep.AddDetails (dcurAnother,"_seeVariableExactlySameName");				
							bA38IsLatest = true;
							bA39IsLatest = false;
						}
					}
				}
			}
			else
			{
				
				
			}


			// A second pass warns about names that differ but are equal within the significant
			// characters. It runs only when object limits are warned for this level and library
			// setting, and only for declarations that are not internal.
			if (_3S.ElreVia.SafetyChecker.SK1.SCCInternal.Global.Rules.WarnObjectLimits(contextlevel,bContextIsLibraryElement) && !Rules.Is3SInternalDeclaration (declattr.PDecl))
			{
				if (!dcur.GetLookback().MoveToNextSignificant(ident))
				{
					DeclarationCursor dcurAnother  = dcur.GetLookaheadForAnotherSignificant (ident);
					if (dcurAnother==null)
					{
						
					}
					else
					{
						while (dcurAnother.MoveToNextSignificant(ident))
						{
							// Internal declarations on the other side are not counted as clashes.
							if (!Rules.Is3SInternalDeclaration(dcurAnother.PDecl)) 
							{
								if (!bA39IsLatest) 
								{
									_rep.UserWarning (Warn.UserLimit,_pp,"A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant", new Object[]{ident.VisibleName});
								}
								_rep.AddDetails (dcurAnother,"_seeVariableXSameWithinY", new Object[]{dcurAnother.PVarname,dcurAnother.SignificantCharacters});
								// The last headline kind wins, so the caller knows which message
								// later details belong to.
								bA38IsLatest = false;
								bA39IsLatest = true;
							}
						}
					}
				}
				else
				{
					
					
				}
			}
			else
			{
				
			}
		}
		
		/// <summary>
		/// Walks every earlier object from the back cursor. For each one it checks the variable
		/// against the object's name, then each significant same-named variable there for clashes
		/// and external/global matches. It returns the attributes of the matched exported global
		/// for an external declaration, and otherwise null.
		/// </summary>
		DeclarationAttributes MyCheckGlobalNameRules (AbstractDeclarationProvider dpro,DeclarationAttributes declattr,IObjectMetaInfo contextinfo,bool bContextIsLibraryElement,ObjectCursor ocurBack,bool bA38IsLatest,bool bA39IsLatest,bool bScopeOk)
		{
			FullScope declscope = declattr.PDecl;
			XIdentifier declident = declattr.VarIdent;
			string stDeclTypename = declattr.PTypename;
			DeclarationAttributes attGlobExact = null;

			bool bDeclIsImporting = Rules.IecIsImportingExternal (declscope);
			
			bool bContextIsLatest,bContextPossiblyLatest;
			bContextIsLatest = _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Global.Rules.WarnObjectLimits (contextinfo.Level,bContextIsLibraryElement);
			bool bDeclIsConflicting = Rules.IsConflictingWithGlobal(declscope.BaseScope);

			bool bExternalWithoutGlobal = Rules.IecIsExportedGlobal (declscope);
			bool bDeclConflictingWithObject = Rules.IsConflictingWithObject (declscope,declident, contextinfo,bContextIsLibraryElement);
			bool bDeclIsConflictingOrExported = bDeclIsConflicting | bExternalWithoutGlobal;
			
			// Example: a VAR_STATIC declaration is neither conflicting nor exported, is internal
			// so it cannot conflict with an object, and is not importing, so the method returns
			// null without walking.
			bool bNoCheckingGlobalNeeded = !bDeclIsConflictingOrExported && !bDeclConflictingWithObject && !bDeclIsImporting;
			if (bNoCheckingGlobalNeeded) 
			{
				return null;
			}
			
			
			// Advances once before Valid is tested; the body advances again at its end.
			ocurBack.MoveNext(false);
			while (ocurBack.Valid)
			{
				ICodeObject objanother = ocurBack.PObject;
				ObjectAttributes attObjOther = ocurBack.PAttribs;
				
				// Recomputed per object: significant-character clashes are considered if either
				// this context or the other object warrants limit warnings.
				bContextPossiblyLatest = bContextIsLatest | _3S.ElreVia.SafetyChecker.SK1.SCCInternal.Global.Rules.WarnObjectLimits (objanother.ObjectMetaInfo.Level,ocurBack.PIsLibraryElement);
				
				
				if (!bDeclConflictingWithObject || PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Global.Checker.CheckVarToObjectConflict (dpro,declattr,contextinfo,bContextIsLibraryElement,attObjOther.ObjectIdent,ocurBack,_rep)) 
				{
					
				}
				else
				{
					
					
					// When the object-conflict check returns false, both flags are cleared, so the
					// next variable match starts a fresh headline message.
					bA38IsLatest = bA39IsLatest = false;
				}
				
				
				
				


				DeclarationCursor dcurOtherVar = DeclarationCursor.GetFirstSignificant (ocurBack,declident);
				if (dcurOtherVar==null)
				{
					
					
				}
				else
				{
					do
					{
						DeclarationAttributes attOtherDecl 		= dcurOtherVar.PAttribs;
						FullScope 			 	otherdeclscope	= attOtherDecl.PDecl;
						XIdentifier				otherdeclident	= attOtherDecl.VarIdent;
						bool 					bNameIsSame 	= otherdeclident.IsMatchingIec (Same.Potentially,declident);
						bool 					otherexported	= Rules.IecIsExportedGlobal (otherdeclscope);
						bool 					otherconflicting= Rules.IsConflictingWithGlobal (otherdeclscope.BaseScope);
						
						// No clash is possible if this declaration is neither conflicting nor
						// exported, or if the names differ while no limit warning applies.
						if (!bDeclIsConflictingOrExported || (!bNameIsSame && !bContextPossiblyLatest))
						{
							
							
						}
						else if (bDeclIsConflicting && otherexported || bExternalWithoutGlobal && otherconflicting)
						{
							
							
							
							
							
							if (bNameIsSame)
							{
								if (!bA38IsLatest) 
								{
									_rep.UserError (_pp,"A38x_V32a_V33a_V34_I31c_I32a_SymbolXAlreadyDefined", new Object[]{declident.VisibleName});
								}
								_rep.AddDetails (dcurOtherVar,"_seeVariableExactlySameName");				
								bA38IsLatest = true;
								bA39IsLatest = false;
							}
							else
							{
								if (!bA39IsLatest) 
								{
									_rep.UserWarning (Warn.UserLimit,_pp,"A39wL_V32b_V33b_V34_I31d_I32b_SymbolXNotSignificant", new Object[]{declident.VisibleName});
								}
								_rep.AddDetails (dcurOtherVar,"_seeVariableXSameWithinY", new Object[]{otherdeclident.VisibleName,dcurOtherVar.SignificantCharacters});

								bA38IsLatest = false;
								bA39IsLatest = true;
							}
						}
						
						// An external is matched to an exported global by resolution. Each match
						// overwrites the result, so the match in the last object walked is
						// returned, and every match increments that object's reference count.
						if (bDeclIsImporting && otherexported && otherdeclident.IsMatchingIec (Same.Resolution, declident))
						{
							
							
							
							
							
							
							attGlobExact = attOtherDecl;
							attObjOther.Referenced++;
							
							string errkeyScopeXVarY, errkeyTypeXVarY;
							// The modifier is checked first; a type mismatch is reported only when
							// the modifiers agree.
							if (!Rules.IecImportMatchesModifier (contextinfo.Level,declscope.Modifier,otherdeclscope.Modifier,out errkeyScopeXVarY))
							{
								_rep.UserError (_pp,errkeyScopeXVarY, new Object[]{declscope,declident.VisibleName});
								_rep.AddDetails (dcurOtherVar,"_seeReferredScopeXVarY", new Object[]{otherdeclscope,otherdeclident.VisibleName});
								bA38IsLatest = bA39IsLatest = false;
							}
							else if (!Rules.IecImportMatchesType (stDeclTypename,dcurOtherVar.PEntryTypename, out errkeyTypeXVarY))
							{
								_rep.UserError (_pp,errkeyTypeXVarY, new Object[]{stDeclTypename,declident.VisibleName});
								_rep.AddDetails (dcurOtherVar,"_seeReferredGlobalXTypeY", new Object[]{otherdeclident.VisibleName,dcurOtherVar.PEntryTypename});
								bA38IsLatest = bA39IsLatest = false;
							}
						}
					} while (dcurOtherVar.MoveToNextSignificant(declident));
				}
				
				
				ocurBack.MoveNext(false);
			}

			

			
			// An external left with no matching exported global is reported as missing its
			// variable.
			if (bDeclIsImporting && attGlobExact==null)
			{
				Helper.ErrorNoVarForExternal (_appcontext,_rep,_pp,declident);
			}


			return attGlobExact;
		}

		/// <summary>
		/// Looks up the aggregate instance by resolution among earlier declarations and returns
		/// null without reporting when it is absent. A found aggregate whose type is not
		/// user-defined is reported, but its attributes are still returned.
		/// </summary>
		DeclarationAttributes MyFindAggregateForSub(string stDeclName,string stAggInst,string stAggElem,DeclarationCursor dcurAgg)
		{
			if (!dcurAgg.MoveToFirstResolution(stAggInst))
			{
				
				return null;
			}
			string stAggTypename;
			TypeClass tcAggClass;
			int nAggInitValID;
			dcurAgg.PEntryTypeAndValue (out stAggTypename,out tcAggClass,out nAggInitValID);
			
			if (tcAggClass!=TypeClass.UserdefType)
			{
				_rep.UserError (_pp,"L53_LMMCompoAccessXNoStructY",new Object[]{stDeclName,stAggInst});
				
			}
			return dcurAgg.PAttribs;
		}
		
		/// <summary>
		/// Looks for the type among earlier objects, then reports at most one problem through the
		/// else-if chain: instantiation scope, reserved name, basic-level restriction, object type
		/// nesting, or usage. Only an invalid identifier returns early, before any reference is
		/// recorded.
		/// </summary>
		AbstractObjectProvider MyCheckUserdeftypeRef(ObjectCursor ocurDeclcontext,ObjectAttributes contextattr,IObjectMetaInfo contextinfo,FullScope declscope,string stThisFbtype)
		{
			string errModifier;

			ObjectCursor ocurTypedef = ocurDeclcontext.GetLookback();
			if (!ocurTypedef.MoveToNextMatchingIec(Same.Resolution,stThisFbtype,false))
			{
				// A null cursor selects the forward-reference branch below.
				ocurTypedef = null;
			}

			
			if (!PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Checker.CheckFbrefIdentifier (contextinfo.Level, stThisFbtype, _rep, _pp, "L01d_LMMTypeExpectedX"))
			{
				return null;
			}

			
			bool bDeclIsVar,bDeclIsVarInOut;
			
			if (!RestrictFbinst.MayInstantiateAs (declscope, out errModifier, out bDeclIsVar, out bDeclIsVarInOut))
			{
				_rep.UserError (_pp,errModifier, new Object[]{declscope,_stDeclPos,stThisFbtype});
			}
			

			
			
			else if (!Plcopen.FbtyperefAllowed (true,stThisFbtype))
			{
				_rep.UserError (_pp,"L03ac_L04_L10_L12_ReservedXUsedAsIdentifier", new Object[]{stThisFbtype});
			}
			else if (contextinfo.Level==SafetyCodeLevel.Basic && !Plcopen.FbtyperefAllowed (false,stThisFbtype))
			{
				_rep.UserError (_pp,"L20_bas_FbXOnlyInExtended", new Object[]{stThisFbtype});
			}
			else if (ocurTypedef!=null)
			{
				
				
				
				string errObjtypeForbidden,errObjidentType;
				Encode enc;
				if (!RestrictFbinst.MayInstantiateObjectInObject (contextinfo.Type, ocurTypedef.PObject.ObjectMetaInfo.Type,out errObjtypeForbidden,out errObjidentType))
				{
					_rep.UserError (_pp,errObjtypeForbidden, new Object[]{ocurTypedef.PObject.ObjectMetaInfo.ObjectName,errObjidentType});
					_rep.AddDetails (ocurTypedef.PPosONameOTypeOUseage,"_seeReferredObject");				
				}
				
				
				else if (!RestrictFbinst.UsageAllowsFbinstInAndAs (contextinfo.Useage,bDeclIsVar,bDeclIsVarInOut,declscope.Modifier,ocurTypedef.PObject.ObjectMetaInfo.Useage,out errModifier,out enc))
				{
					if (errModifier!=null)
					{
						_rep.UserError (_pp,errModifier, new Object[]{stThisFbtype});
						_rep.AddDetails (ocurTypedef.PPosONameOTypeOUseage,"_seeReferredFbtype");	
					}
					else
					{
						throw new ObjectEncodingException (enc,(Object)ocurTypedef.PObject.ObjectMetaInfo.Useage);
					}
				}
			}


			
			
			if (ocurTypedef==null) 
			{
				// A type found only later is marked as forward referenced and recorded on this
				// object, but the method still returns null for it.
				AbstractObjectProvider obpTypedef = Helper.ErrorFBRefButNoFBTypeBackward (contextinfo.Type,stThisFbtype,_appcontext,_rep,_pp);
				if (obpTypedef!=null)
				{
					obpTypedef.PAttribs.Referenced++;
					obpTypedef.PAttribs.IsForwardReferenced = true;	
					contextattr.FbTyperefs.Add (obpTypedef.PAttribs);
					
				}
				
				
				return null;
			}
			else
			{
				ocurTypedef.PAttribs.Referenced++;
				
				contextattr.FbTyperefs.Add (ocurTypedef.PAttribs);
				
				string stRecursion;
				// Recursion is checked only when this object is itself forward referenced.
				// Example: A instantiates B before B exists, so B is marked and A records B. When
				// B instantiates A, A is found backward, the search from A reaches B, and the
				// message reads "B -> A -> B".
				if (contextattr.IsForwardReferenced && MyCheckDataRecursion(contextattr,ocurTypedef.PAttribs,out stRecursion)) 
				{
					_rep.UserError (_pp,"V41_LMMDataRecursionX", new Object[]{contextinfo.ObjectName+" -> "+stRecursion});
				}
				
				return ocurTypedef;
			}		
			
		}
		
		/// <summary>
		/// Depth-first search from the head through FbTyperefs. On success it returns the path from
		/// head to root joined with " -&gt; ".
		/// </summary>
		bool MyCheckDataRecursion(ObjectAttributes attSearchRoot,ObjectAttributes attSearchHead,out string stHeadToRoot)
		{
			if (attSearchRoot==attSearchHead) 
			{
				stHeadToRoot = attSearchRoot.ObjectIdent.VisibleName;
				return true;
			}
			foreach (ObjectAttributes attNext in attSearchHead.FbTyperefs)
			{
				
				
				string stToRoot;
				if (MyCheckDataRecursion (attSearchRoot,attNext,out stToRoot)) 
				{
					stHeadToRoot = attSearchHead.ObjectIdent.VisibleName+" -> "+stToRoot;
					return true;
				}
			}
			stHeadToRoot = null;
			return false;
		}
		
		/// <summary>
		/// Checks that the predefined type is allowed for this scope and level, then whether an
		/// initial value is required or forbidden, then the value itself. A type failure is
		/// remembered and passed to the value check rather than stopping it.
		/// </summary>
		void MyCheckPredeftypeRefAndInit (
			SafetyCodeLevel contextlevel,
			IScopeProvider declscope,
			ITypeProvider btpEffectiveVarType,
			bool bHasInit,int nInitValID,IValueTable valtab)
		{
			bool bDeclTypeIsOk = true;
			
			string errForbiddenPredef;
			if (!Plcopen.PredeftypeAllowsVarUse (contextlevel,VarUse.Decl,declscope,btpEffectiveVarType.PTypeclass,out errForbiddenPredef)) 
			{
				_rep.UserError (_pp,errForbiddenPredef,new Object[]{_stDeclPos,btpEffectiveVarType.PTypeclass});
				bDeclTypeIsOk = false;
			}


			string errInitNeeded;
			// A missing required initial value is reported, and the other initialization checks
			// are skipped.
			if (!bHasInit && !RestrictInit.ScopeAllowsNoInit (declscope.PDecl,out errInitNeeded)) 
			{
				_rep.UserError (_pp,errInitNeeded,new Object[]{_stDeclPos});
			}
			else
			{
				string errScopeInitForbidden;
				Encode enc;
				// Uses both the declaration's base scope and its definition's base scope. A false
				// result with a null key is an internal encoding error.
				if (bHasInit && ! RestrictInit.ScopeAllowsInit (declscope.PDecl.BaseScope,declscope.PDefn.BaseScope,out errScopeInitForbidden,out enc)) 
				{
					if (errScopeInitForbidden==null)
					{
						throw new ObjectEncodingException (_pp,enc,(Object)_stDeclPos);
					}
					_rep.UserError (_pp,errScopeInitForbidden,new Object[]{_stDeclPos});
				}
				
				
				else
				{
					if (bHasInit)
					{
						PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Lexical.Checker.CheckValueLegalAndAllowed (true,bDeclTypeIsOk,contextlevel,nInitValID,valtab,_rep,_pp);
						
						// The initial value's type must be assignable to the declared type class;
						// a mismatch throws as an internal encoding error rather than a user
						// error.
						TypeClass tyclassInit = valtab.GetValueType (nInitValID);
						if (!PELTELOR.ElreVia.SafetyChecker.SK1.SCCInternal.Instructions.FlowRules.IsValueAssignableTo(tyclassInit,btpEffectiveVarType.PTypeclass))
						{
							throw new ObjectEncodingException (_pp,Encode.ImplicitCodeSubInitValTypeMismatch,(Object)btpEffectiveVarType.PTypeclass);
						}
					}
				}
			}

		}
	}
	
	
	[ConditionalActivateMessagesAttribute("AP.Safety")]
	internal static class Rules 
	{
		internal static bool IecIsExportedGlobal (FullScope scope)
		{
			return ScopeBase.VAR_GLOBAL==scope.BaseScope || ScopeBase.VAR_GLOBAL_OUTSIGN==scope.BaseScope;
		}
		internal static bool IecIsImportingExternal (FullScope scope)
		{
			return ScopeBase.VAR_EXTERNAL==scope.BaseScope;
		}
		/// <summary>
		/// Global CONSTANT or SYSONLY requires the same modifier on the external. A NORMAL global
		/// is refused at the Basic level; at other levels the external may be NORMAL or CONSTANT.
		/// IO globals require a NORMAL external. Any other modifier throws.
		/// </summary>
		internal static bool IecImportMatchesModifier (SafetyCodeLevel levelDeclcontext, ScopeModifier modExt,ScopeModifier modGlob,out string errkeyScopeXVarY)
		{
			
			switch (modGlob)
			{
				case ScopeModifier.CONSTANT:
				case ScopeModifier.SYSONLY:
					if (modExt!=modGlob) 
					{
						errkeyScopeXVarY = "V15a_WrongModifierInScopeXVarY";
						return false;
					}
					else
					{
						errkeyScopeXVarY = null;
						return true;
					}
				case ScopeModifier.NORMAL:
					if (levelDeclcontext==SafetyCodeLevel.Basic)
					{
						errkeyScopeXVarY = "V18_bas_RefToNormalGlobalNotAllowed";
						return false;
					}
					else
					{
						if (modExt!=modGlob && modExt!=ScopeModifier.CONSTANT) 
						{
							
							errkeyScopeXVarY = "V15a_WrongModifierInScopeXVarY";
							return false;
						}
						else
						{
							errkeyScopeXVarY = null;
							return true;
						}
					}
				case ScopeModifier.IOIN:
				case ScopeModifier.IOOUT:
				case ScopeModifier.IOAPI:
				{
					if (modExt!=ScopeModifier.NORMAL) 
					{
						errkeyScopeXVarY = "V15b_ExternalOfIoVarHaveNoModifier";
						return false;
					}
					else
					{
						errkeyScopeXVarY = null;
						return true;
					}
				}
				default:
					throw new InternalLogicErrorException (CodesClass.Scopes);
			}
		
		}
		/// <summary>
		/// Types are compared with XIdentifier.IsSameResolution, and the error key is set only on
		/// mismatch.
		/// </summary>
		internal static bool IecImportMatchesType (string stTypeOfExternal, string stTypeOfGlobal, out string errkeyTypeXVarY)
		{
			if (!XIdentifier.IsSameResolution (stTypeOfExternal,stTypeOfGlobal))
			{
				
				errkeyTypeXVarY = "V16_iec_LMMWrongTypeXForExternalY";
				return false;
			}
			else
			{
				errkeyTypeXVarY = null;
				return true;
			}
		}
		internal static bool Is3SInternalDeclaration (FullScope scope)
		{
			return scope.BaseScope==ScopeBase.VAR_STATIC || scope.BaseScope==ScopeBase.VAR_SUB || (scope.BaseScope==ScopeBase.VAR_GLOBAL && scope.Modifier==ScopeModifier.SYSONLY) || (scope.BaseScope==ScopeBase.VAR_EXTERNAL && scope.Modifier==ScopeModifier.SYSONLY);
		}
		/// <summary>
		/// Every scope except VAR_STATIC, VAR_EXTERNAL and VAR_SUB counts as conflicting; an
		/// unlisted scope throws.
		/// </summary>
		internal static bool IsConflictingWithGlobal (ScopeBase sb)
		{
			switch (sb)
			{
				case ScopeBase.VAR_GLOBAL:
				case ScopeBase.VAR_GLOBAL_OUTSIGN:
					return true;
				case ScopeBase.VAR:
				case ScopeBase.VAR_INPUT:
				case ScopeBase.VAR_OUTPUT:
				case ScopeBase.VAR_IN_OUT:
					return true;
				case ScopeBase.VAR_STATIC:
				case ScopeBase.VAR_EXTERNAL:
				case ScopeBase.VAR_SUB:
				return false;
				default:
					throw new InternalLogicErrorException (CodesClass.Scopes);
			}
		}
		/// <summary>
		/// The gates run in order. Internal declarations, non-conflicting scopes, and non-exported
		/// scopes where limits are not warned all give false. A name that potentially matches the
		/// containing object's own name also gives false. Example: a VAR_GLOBAL named differently
		/// from its object gives true.
		/// </summary>
		internal static bool IsConflictingWithObject (FullScope scope, XIdentifier ident, IObjectMetaInfo contextinfo, bool bInLibrary)
		{
			if (Is3SInternalDeclaration(scope))
			{
				return false;
			}
			if (!IsConflictingWithGlobal(scope.BaseScope))
			{
				return false;
			}
			if (!IecIsExportedGlobal(scope) && !_3S.ElreVia.SafetyChecker.SK1.SCCInternal.Global.Rules.WarnObjectLimits(contextinfo.Level,bInLibrary))
			{
				return false;
			}
			if (ident.IsMatchingIec (Same.Potentially,contextinfo.ObjectName))
			{
				return false;
			}
			return true;
		}
	}
}
