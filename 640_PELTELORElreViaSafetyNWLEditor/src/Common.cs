/*
 * Static helpers shared by the safety network editor and its views, all reaching the project, the
 * language model and the editor frame through APEnvironment; the class keeps no mutable state of
 * its own, only read-only identifiers and constants. One group tests compiler and version ranges
 * and finds the editor or implementation object in front. A second group resolves box names to
 * language-model signatures, retrying with a type-prefix substitution and then with forced library
 * loading (ForceLoad, then one more lookup). A third group works on box trees: element positions,
 * pin groups, operand type lists, dataflow-based connection indices and the merging of
 * single-destination branches. The rest covers drawing, clipboard checks and formatting monitored
 * values.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Safety;
using PELTELOR.ElreVia.Safety.NWLObject;
using PELTELOR.ElreVia.ToolBox;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.Controls;
using System.Globalization;
using System.Reflection;

namespace PELTELOR.ElreVia.SafetyNWLEditor
{
	/// <summary>
	/// Helpers used also by views.
	/// </summary>
	static class Common
	{
		/// <summary>
		/// Returns true if a version is in one of the versions with an older types system
		/// </summary>
		public static bool InVersionsRangeA( System.Version version )
		{
			return version < V3_4_5_0 || ( version >= V3_5_0_0 && version < V3_5_2_0 );
		}

		/// <summary>
		/// Returns true if the compiler version is >= V3.4.5.0 && < V3.5.0.0 || >= V3.5.2.0
		/// </summary>
		public static bool CompilerVersionInVersionsRangeB()
		{
			return (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3,4,5,0 ) && !APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3,5,0,0 ) ) || APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq( 3,5,2,0 );
		}

		/// <summary>
		/// Returns true if the compiler version is >= V3.4.5.0 && < V3.5.0.0 || >= V3.5.2.0 otherwise false.
		/// </summary>
		/// <remarks>The compiler version 3.4.x.y implements a new semantics for the operators "SEL" and "MIN/MAX"
		/// which have been optimized in shared codecomponents due some memory consumption Problems with device spezific modules for safety devices.
		/// As new operators have been introduced in V3.5 codecomponents, which have to be compatible
		/// with safety devices as well, starting from the compiler version V3.5.0 the mentioned new
		/// semantics for the operators "SEL" and "MIN/MAX" will be removed again.
		/// So the versions 3.4.5.0 and 3.5.2.0 respectively are using the new semantic, other versions don't! </remarks>
		public static bool NewSemantics
		{
			get
			{
				// The compiler version is queried on every read and nothing is cached, so the
				// result follows any change of the compiler version in the project.
				return CompilerVersionInVersionsRangeB();
			}
		}


		public static NWLEditor FocusedNWLEditor
		{
			get
			{
				// The lookup is left entirely to UIHelper; NWLEditorInFront instead scans the
				// panes of the front editor view, so the two can name different editors.
				NWLEditor ret = UIHelper.GetFirstFocusedUiElement<NWLEditor>();
				return ret;
			}
		}

		public static NWLEditor NWLEditorInFront
		{
			get
			{
				NWLEditor ret = null;
				// A missing frame, no front view, no panes or no NWLEditor among the panes all
				// give null; when several panes are NWLEditors, the first in pane order is
				// returned.
				if( APEnvironment.Engine.Frame != null )
				{
					IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;

					if( view != null && view.Panes != null )
					{
						foreach( Control ctrl in view.Panes )
						{
							if( ctrl is NWLEditor )
							{
								ret = ctrl as NWLEditor;
								break;
							}
						}
					}
				}
				return ret;
			}
		}

		public static INWLImplementationObject EditedNWLObject
		{
			get
			{
				INWLImplementationObject implObj = null;
				// The full object behind the front view is read, not just its stub. Only the first
				// embedded object implementing INWLImplementationObject is returned; no front view
				// or no such embedded object gives null.
				IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
				if( view != null )
				{
					IMetaObject mo = APEnvironment.ObjectMgr.GetObjectToRead( view.Editor.ProjectHandle, view.Editor.ObjectGuid );
					System.Diagnostics.Debug.Assert( mo != null );

					IEmbeddedObject[] embeddedObjs = mo.Object.EmbeddedObjects;
					if( embeddedObjs != null )
					{
						foreach( IEmbeddedObject e in embeddedObjs )
						{
							if( e is INWLImplementationObject )
							{
								implObj = (INWLImplementationObject)e;
								break;
							}
						}
					}
				}

				return implObj;
			}
		}

		public static bool IsEditingNWLObject
		{
			get
			{
				bool bRet = false;
				IEditorView view = APEnvironment.Engine.Frame.EditorViewInFront;
				if( view != null )
				{
					// Only the stub's declared embedded types are inspected, so no full object has
					// to be read, unlike EditedNWLObject. A type counts when
					// Ad.ImplementationObjectType is assignable from it, so derived types match as
					// well.
					IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub( view.Editor.ProjectHandle, view.Editor.ObjectGuid );
					System.Diagnostics.Debug.Assert( mo != null );

					Type[] embeddedObjTypes = mo.EmbeddedObjectTypes;
					if( embeddedObjTypes != null )
					{
						foreach( Type eotype in embeddedObjTypes )
						{
							if( Ad.ImplementationObjectType.IsAssignableFrom( eotype ) )
							{
								bRet = true;
								break;
							}
						}
					}
				}

				return bRet;
			}
		}

		public static string GetVariableToDeclare( Guid guidObject, string stDeclarationText, out IType type )
		{
			type = null;
			// Surrounding blanks and one trailing semicolon are removed first, e.g. " x : INT; "
			// becomes "x : INT".
			string stName = stDeclarationText.Trim();

			if( stName.EndsWith( ";" ) )
				stName = stName.Remove( stName.Length - 1 );

			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner( stName, false, false, false, false );
			IToken nextIdentToken;
			// The first token decides the path; its text is read before the identifier check, and
			// a first token that is not an identifier ends the method with an empty name and a
			// null type.
			TokenType tt = scanner.GetNext( out nextIdentToken );

			type = null;
			string stVarName = scanner.GetTokenText( nextIdentToken );

			if( tt != TokenType.Identifier )
				return string.Empty;

			// A second token means the text is a full declaration, not a bare name. For "x : INT"
			// the scanner finds ":" after "x", so the text is parsed below.
			if( scanner.GetNext( out nextIdentToken ) != TokenType.Noop )
			{
				// The semicolon is restored and the text is parsed as a declaration list. Only one
				// statement with exactly one name is accepted: "x : INT;" returns "x", while "a, b
				// : INT;" returns empty. The type is stored before the name count is checked, so a
				// non-null type can come back with an empty name.
				scanner = APEnvironment.LanguageModelMgr.CreateScanner( stName + ";", false, false, false, false );
				IParser3 parser = APEnvironment.LanguageModelMgr.CreateParser( scanner ) as IParser3;

				if( parser != null )
				{
					ISequenceStatement vdll = parser.ParseVariableDeclarationList() as ISequenceStatement;
					if( vdll != null && vdll.Statements.Length == 1 )
					{
						IVariableDeclarationStatement variableDecl = vdll.Statements[0] as IVariableDeclarationStatement;
						if( variableDecl != null )
						{
							type = variableDecl.DeclaredType;
							if( variableDecl.VariableNames != null && variableDecl.VariableNames.Length == 1 )
							{
								IVariableExpression varExpr = variableDecl.VariableNames[ 0 ] as IVariableExpression;
								if( varExpr != null )
								{
									return varExpr.Name;
								}
							}
						}
					}
				}
			}
			else
			{
				// A bare identifier is looked up as an existing declaration in the object's scope,
				// which needs a real object guid.
				if( guidObject == Guid.Empty )
					return string.Empty;

				IPreCompileContext12[] ipc = APEnvironment.LanguageModelMgr.AllPreCompileContexts( true, false ) as IPreCompileContext12[];
				// Only the first precompile context that holds a signature for the object is
				// searched; the loop breaks there even when FindDeclaration fails, so later
				// contexts are never tried. On success the variable's OrgName and type are
				// returned.
				foreach( IPreCompileContext12 ipc12 in ipc )
				{
					if( ipc12.GetSignature( guidObject ) != null )
					{
						IVariable var;
						ISignature sign;
						IPrecompileScope precomScope;
						if( ipc12.CreatePrecompileScope( guidObject ).FindDeclaration( stVarName, out var, out sign, out precomScope ) )
						{
							if( var != null )
							{
								type = var.Type;
								return var.OrgName;
							}
						}
						break;
					}
				}
			}

			return string.Empty;
		}

		public static ISignature2 FindSignatureByBoxName
		(
			  int			iProjectHandle
			, Guid			guObjectGuid
			, string		stType
			, out Operator	opCallType
			, out Operator	opCallTypePOU
			, out Instance	instance
			, bool			bForceLoadLibraries
			, bool			bUseAppGuid
		)
		{
			ISignature sign = null;
			// The out values are set before any early return, so an empty object guid or no
			// signature found gives null together with NoOp, NoOp and NotRequired.
			opCallType = Operator.NoOp;
			opCallTypePOU = Operator.NoOp;
			instance = Instance.NotRequired;

			if( guObjectGuid == Guid.Empty )
				return null;

			// The box name is upper-cased with the invariant culture before the lookup, and the
			// later prefix tests use this upper-cased form.
			string stBoxName = stType.ToUpperInvariant();
			ISignature[] signatures = FindSignaturesByName( iProjectHandle, guObjectGuid, stBoxName, bForceLoadLibraries, bUseAppGuid );

			Debug.Assert( signatures != null );

			if( signatures.Length > 0 )
			{
				// Only the first signature returned for the name is considered; its POU type
				// selects the call kind and whether an instance is needed.
				ISignature signFound = signatures[0];
				sign = signFound;

				switch( signFound.POUType )
				{
					case Operator.ActionCall:
					{
						IPreCompileContext ipc;
						// For an action the returned signature is replaced by the signature of the
						// action's parent, so the caller gets the owning POU rather than the
						// action itself.
						sign = FindSignature( signFound.ParentObjectGuid, out ipc, false );
						System.Diagnostics.Debug.Assert( sign != null );

						// An action of the calling object itself is a plain action call needing no
						// instance, whatever kind of POU the calling object is.
						if( sign.ObjectGuid == guObjectGuid )
						{
							opCallType = Operator.ActionCall;
							instance = Instance.NotRequired;
						}
						else
						{
							// An action of another POU takes its requirements from that POU:
							// actions of function blocks need an instance, actions of safe FB
							// calls or plain programs or functions need none, and other parent
							// kinds give NoOp.
							switch( sign.POUType )
							{
								case Operator.FBCall:
								{
									opCallType = Operator.ActionCall;
									opCallTypePOU = Operator.FBCall;
									instance = Instance.Required;
									break;
								}
								case Operator.FBMSafeCall:
								{
									opCallType = Operator.ActionCall;
									opCallTypePOU = Operator.FBMSafeCall;
									instance = Instance.NotRequired;
									break;
								}
								case Operator.Call:
								{
									opCallType = Operator.ActionCall;
									opCallTypePOU = Operator.NoOp;
									instance = Instance.NotRequired;
									break;
								}
								default:
								{
									opCallType = Operator.NoOp;
									opCallTypePOU = Operator.NoOp;
									instance = Instance.NotRequired;
									break;
								}
							}
						}
						break;
					}
					case Operator.Call:
					{
						opCallType = Operator.Call;
						instance = Instance.NotRequired;
						break;
					}
					case Operator.FBCall:
					{
						opCallType = Operator.FBCall;
						instance = Instance.Required;
						break;
					}
					case Operator.NWLMethodCall:
					{
						opCallType = Operator.NWLMethodCall;

						bool bIsInstance = false;
						bool bParentOfSignatureIsMine = false;
						bool bIsMethodOfThisFb = false;
						ISignature psSameInterface = null;
						ISignature pSignThis = null;

						IPreCompileContext pc;
						//get signature of my parent -> it's my FB type
						pSignThis = FindSignature( signFound.ParentObjectGuid, out pc, false );
						System.Diagnostics.Debug.Assert( pSignThis != null );

						//get signature of the box
						ISignature sigBox = FindSignature( guObjectGuid, out pc, false );

						if( sigBox.POUType == Operator.FBCall )
						{
							// Example: inside function block FB1 the name "FB1.M" is reduced to
							// "M"; if "M" resolves to the same method object, the call is marked
							// as instance based.
							if( stBoxName.Contains( sigBox.Name + "." ) )
							{
								string stReducuedBoxName = stBoxName.Replace( sigBox.Name + ".", "" );
								ISignature[] signaturesRed = FindSignaturesByName( iProjectHandle,
									guObjectGuid, stReducuedBoxName, bForceLoadLibraries, bUseAppGuid );

								Debug.Assert( signaturesRed != null );
								if( signaturesRed.Length > 0 && signaturesRed[0].ObjectGuid == signFound.ObjectGuid )
								{
									bIsInstance = true;
								}
							}

							// does the FB or one of its base FBs declares or inherits an interface
							ISignature2 baseFbOrInterface = APEnvironment.LanguageModelMgr.GetBaseSignature( sigBox as ISignature2 );
							if( baseFbOrInterface != null )
							{
								// if there are signatures for "GetBaseSignaturesByName", there is an interface
								ISignature[] pBaseSignatures = FindSignaturesByName( iProjectHandle, baseFbOrInterface.ObjectGuid, stBoxName, bForceLoadLibraries, bUseAppGuid );
								if( pBaseSignatures != null && pBaseSignatures.Length > 0 )
								{
									// The original signature list, not pBaseSignatures, is scanned
									// for a method whose parent is the base FB or interface; that
									// signature is kept in psSameInterface for the case where only
									// the inheritance relation holds.
									foreach( ISignature pSignatureTmp in signatures )
									{
										// signature from parent is an interface
										if( pSignatureTmp.ParentObjectGuid == baseFbOrInterface.ObjectGuid )
										{
											bParentOfSignatureIsMine = true;
											psSameInterface = pSignatureTmp;
											break;
										}
									}
								}

								// The same prefix reduction is repeated with the base name, e.g.
								// "BASEFB.M" becomes "M"; any reduced match with the found
								// method's object guid marks the call as instance based.
								if( stBoxName.Contains( baseFbOrInterface.Name + "." ) )
								{
									string stReducuedBoxName = stBoxName.Replace( baseFbOrInterface.Name + ".", "" );
									ISignature[] signaturesRed = FindSignaturesByName( iProjectHandle, guObjectGuid, stReducuedBoxName, bForceLoadLibraries, bUseAppGuid );

									Debug.Assert( signaturesRed != null );
									if( signaturesRed.Length > 0 )
									{
										foreach( ISignature pSignatureTemp in signaturesRed )
										{
											if( pSignatureTemp.ObjectGuid == signFound.ObjectGuid )
											{
												bIsInstance = true;
											}
										}
									}
								}
							}
						}

						// The method is declared by the calling function block itself when its
						// parent signature is the calling object.
						bIsMethodOfThisFb = pSignThis.ObjectGuid == guObjectGuid;

						// The branches are tested in order: an instance-based name requires an
						// instance; a method that is both inherited and own also requires one; an
						// own method may omit it; an inherited-only method returns the base
						// signature with an optional instance; a method of an unrelated POU
						// requires one.
						if( bIsInstance )
						{
							instance = Instance.Required;
						}
						else if( bParentOfSignatureIsMine && bIsMethodOfThisFb )
						{
							instance = Instance.Required;
						}
						else if( bIsMethodOfThisFb )
						{
							instance = Instance.CanBeEmpty;
						}
						else if( bParentOfSignatureIsMine )
						{
							sign = psSameInterface;
							instance = Instance.CanBeEmpty;
						}
						else
						{
							// the POU declaring this method was called -> this is not a valid call
							instance = Instance.Required;
						}
						break;
					}
					case Operator.FBMSafeCall:
					{
						opCallType = Operator.FBMSafeCall;
						instance = Instance.NotRequired;
						break;
					}
					case Operator.Method:
					{
						Debug.Fail( "Not implemented yet." );
						instance = Instance.NotRequired;
						break;
					}
					default:
					{
						opCallType = Operator.NoOp;
						instance = Instance.NotRequired;
						break;
					}
				}
			}

			// The cast gives null if the chosen signature is not an ISignature2, even though the
			// out values were already set by the switch.
			return sign as ISignature2;
		}

		internal static ISignature[] FindSignaturesByName
		(
			  int  nProjectHandle
			, Guid callingObjectGuid
			, string stName
			, bool bForceLoadLibraries
			, bool bUseAppGuid
		)
		{
			ISignature[] signatures = null;

			// The flag only chooses between the two FindSignaturesByName overloads; with it,
			// Guid.Empty is passed ahead of the calling object guid.
			if( bUseAppGuid )
			{
				signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName( nProjectHandle, Guid.Empty, callingObjectGuid, stName );
			}
			else
			{
				signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName( nProjectHandle, callingObjectGuid, stName );
			}

			// The prefix fallback needs a dot after the first character, so "INST.M" qualifies but
			// ".M" and "M" do not.
			int iPos = stName.LastIndexOf('.');

			if( (signatures == null || signatures.Length == 0) && iPos > 0 )
			{
				// this may be an option type
				try
				{
					string stAlternative = String.Empty;
					// Example: for "INST.M", GetTypePrefix resolves "INST" in the caller's scope;
					// if its type text is "FB1", the name "FB1.M" is searched, because Substring
					// from iPos keeps the dot. Any exception here is swallowed and the search
					// continues.
					string stAlternativePrefix = GetTypePrefix( stName, callingObjectGuid );
					if( !String.IsNullOrEmpty( stAlternativePrefix ) )
					{
						// Only the leading prefix text is substituted; the member part is kept as written.
						stAlternative = stAlternativePrefix + stName.Substring( iPos );
						signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName( nProjectHandle, callingObjectGuid, stAlternative );
						// The app-guid overload is retried only for the substituted name, and only
						// when the flag is set.
						if( ( signatures == null || signatures.Length == 0 ) && bUseAppGuid )
						{
							signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName( nProjectHandle, Guid.Empty, callingObjectGuid, stAlternative );
						}
					}
				}
				catch { }
			}

			// As a last resort the project and queued libraries are loaded and the original name
			// is searched again through the caller-guid overload, whatever bUseAppGuid says; the
			// result can still be null or empty.
			if( ( signatures == null || signatures.Length == 0 ) && bForceLoadLibraries  )
			{
				ForceLoad();

				signatures = APEnvironment.LanguageModelMgr.FindSignaturesByName( nProjectHandle, callingObjectGuid, stName );
			}
			return signatures;
		}

		internal static string GetTypePrefix( string stTypeString, Guid callingObjectGuid )
		{
			//box is a global variable that may have a Module_Instance prefix
			int indexPoint = stTypeString.LastIndexOf( '.' );
			if( indexPoint > 0 )
			{
				string stInstanceName = stTypeString.Substring( 0, indexPoint );
				IPreCompileContext pCtx;
				// The precompile context comes from the out parameter of FindSignature for the
				// calling object; the first identifier found for the instance name supplies the
				// type text that replaces the prefix.
				APEnvironment.LanguageModelMgr.FindSignature( callingObjectGuid, out pCtx );
				IIdentifierInfo[] identifiers = pCtx.GetIdentifierInfo( callingObjectGuid, stInstanceName );
				if( identifiers != null && identifiers.Length > 0 )
				{
					IIdentifierInfo identifier = identifiers[0];
					if( identifier != null )
					{
						return identifier.Type.ToString();
					}
				}
			}
			// we return an empty string instead of null
			return String.Empty;
		}


		internal static ISignature FindSignature( Guid guidObject, out IPreCompileContext precom, bool bForceLoadLibraries )
		{
			// The lookup is retried at most once, after ForceLoad, and only when the first attempt
			// returned null and forced loading was requested.
			ISignature ret = APEnvironment.LanguageModelMgr.FindSignature( guidObject, out precom );

			if( ret == null && bForceLoadLibraries )
			{
				ForceLoad();

				ret = APEnvironment.LanguageModelMgr.FindSignature( guidObject, out precom );
			}
			return ret;
		}

		internal static IVariable2[] GetAllVariablesFromLanguageModel( ISignature2 sign, bool bForceLoadLibraries )
		{
			// Unlike FindSignature, an empty array also triggers the forced-load retry, not just
			// null.
			IVariable2[] vars = APEnvironment.LanguageModelMgr.GetAllVariables( sign );

			if( ( vars == null || vars.Length == 0 ) && bForceLoadLibraries )
			{
				ForceLoad();

				vars = APEnvironment.LanguageModelMgr.GetAllVariables( sign );
			}
			return vars;
		}

		static void ForceLoad()
		{
			// Project loading is finished before the queued library precompile contexts are
			// processed; both work on the primary project, whatever project handle the calling
			// helper was given.
			APEnvironment.ObjectMgr.FinishLoadProject( APEnvironment.Engine.Projects.PrimaryProject.Handle );
			APEnvironment.LanguageModelMgr.ProcessQueuedLibraryPreCompileContexts( true );
		}

		/// <summary>
		/// Find a variable by resolving attributes. It should also work if ":=" attribute is used.
		/// </summary>
		/// <param name="objectGuid">object implementationg the variable</param>
		/// <param name="pcc">pre-compile context</param>
		/// <param name="stExpressionText">simple string reference of the variable without index for arrays</param>
		/// <returns>IVariable if found else null</returns>
		public static IVariable FindVariableByExpressionText( Guid objectGuid, IPreCompileContext pcc, string stExpressionText )
		{
			// The first identifier entry's Variable is returned as it is; no entries give null.
			IIdentifierInfo[] iii = pcc.GetIdentifierInfo( objectGuid, stExpressionText );

			if( iii == null || iii.Length == 0 )
				return null;
			else
				return iii[0].Variable;
		}

		/// <summary>
		/// Returns the POU icon from the object manager and the output icon of a variable.
		/// </summary>
		/// <param name="iii">iii not null</param>
		/// <returns>The POU icon from the object manager and the output icon of a variable.</returns>
		public static Icon GetIcon( IIdentifierInfo iii )
		{
			// The variable flag is tested before the signature flag, so an identifier carrying
			// both gets the variable icon; one carrying neither gets null.
			if( iii == null )
				throw new ArgumentNullException( "iii" );

			// variable -> input
			if( ( iii.Flags & IdFlags.Variable ) != 0 )
			{
				return GetIcon( iii.Variable );
			}

			// signature -> pou
			if( ( iii.Flags & IdFlags.Signature ) != 0 )
			{
				return GetIcon( iii.Signature );
			}
			return null;
		}

		/// <summary>
		/// Returns the POU icon from the object manager.
		/// </summary>
		/// <param name="signature">signature != null</param>
		/// <returns>The POU icon from the object manager or null.</returns>
		static Icon GetIcon( ISignature signature )
		{
			if( signature == null )
				return null;

			IPreCompileContext precomRet;
			// The signature's precompile context tells which project owns the POU: an empty
			// LibraryPath means the primary project, otherwise the library path is matched against
			// project ids.
			APEnvironment.LanguageModelMgr.FindSignature( signature.ObjectGuid, out precomRet );
			if( precomRet == null )
				return null;

			int ProjectHandle = -1;
			string id = precomRet.LibraryPath;

			// Project ids are compared case-insensitively; when no project matches, the handle
			// stays -1 and is passed to the stub lookup unchanged.
			if( id == null ||  id.Length == 0 )
			{
				ProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
			}
			else
			{
				IProject[] projects = APEnvironment.Engine.Projects.Projects;
				Debug.Assert( projects != null );

				foreach( IProject project in projects )
				{
					if( String.Compare( project.Id, id, StringComparison.OrdinalIgnoreCase ) == 0 )
					{
						ProjectHandle =project.Handle;
						break;
					}
				}
			}

			// Any exception from the stub or icon lookup yields null. The second GetIconForObject
			// call, with true, runs only when the first returned no icon.
			try
			{
				IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub( ProjectHandle, signature.ObjectGuid );
				Debug.Assert( mo != null );
				Icon icon = APEnvironment.Engine.Frame.GetIconForObject( mo, false );
				if( icon == null )
				{
					icon = APEnvironment.Engine.Frame.GetIconForObject( mo, true );
				}
				return icon;
			}
			catch
			{
				return null;
			}
		}

		/// <summary>
		/// Returns the output icon of a variable. This icon depends on the attributes of the variable.
		/// </summary>
		/// <param name="variable">variable != null</param>
		/// <returns>The output icon of a variable.</returns>
		static Icon GetIcon( IVariable variable )
		{
			// icon
			if( variable == null )
				return null;

			// The flags are tested in a fixed priority and the first match wins, so a variable
			// flagged both Input and Output shows the input icon; without any listed flag or
			// property attribute the plain variable icon stays.
			Icon icon = Resources.VarSmall;
			if( variable.GetFlag( VarFlag.Input ) )
				icon = Resources.VarInputSmall;
			else if( variable.GetFlag( VarFlag.Output ) )
				icon = Resources.VarOutputSmall;
			else if( variable.GetFlag( VarFlag.InOut ) )
				icon = Resources.VarInOutSmall;
			else if( variable.GetFlag( VarFlag.Static ) )
				icon = Resources.VarStatSmall;
			else if( variable.GetFlag( VarFlag.Temp ) )
				icon = Resources.VarTempSmall;
			else if( variable.GetFlag( VarFlag.EnumValue ) )
				icon = Resources.EnumSmall;
			else if( variable.HasAttribute( CompileAttributes.ATTRIBUTE_PROPERTY ) )
			{
				//Transition is a special property
				if( variable.HasAttribute( CompileAttributes.ATTRIBUTE_TRANSITION ) )
					icon = Resources.TransitionSmall;
				else
					icon = Resources.PropertySmall;
			}
			return icon;
		}


		/// <summary>
		/// Returns the name of the object with the guid guidObject in the project with the handle projectHandle.
		/// </summary>
		/// <param name="projectHandle">Handle of the project where the object lies.</param>
		/// <param name="objectGuid">Guid of the object.</param>
		/// <returns>The name of the POU.</returns>
		internal static string GetPOUName( int projectHandle, Guid objectGuid )
		{
			string name = string.Empty;
			// The name comes from the object's meta object stub, so the object itself does not
			// need to be loaded.
			IMetaObjectStub pou = APEnvironment.ObjectMgr.GetMetaObjectStub( projectHandle, objectGuid );
			Debug.Assert( pou != null );

			name = pou.Name;

			return name;
		}

		public static Operator GetOperator( string stString )
		{
			// Up to three tokens are read so the two accepted shapes can be told apart from longer
			// text.
			IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner( stString, false, false, false, false );
			IToken token;
			IToken tokenConvert = null;
			IToken tokenConvert2 = null;

			scanner.GetNext( out token );

			//there is a second token?
			if( TokenType.Noop != token.Type )
			{
				scanner.GetNext( out tokenConvert );

				if( TokenType.Noop != tokenConvert.Type )
				{
					scanner.GetNext( out tokenConvert2 );
				}
			}

			// Because && binds tighter than ||, two shapes are accepted: a single operator token
			// other than EXECUTE, or EXECUTE followed by BY and nothing more. "ADD" yields its
			// operator and "EXECUTE BY" yields EXECUTE; text with extra tokens falls through to
			// the conversion test and otherwise gives NoOp.
			if( ( token.Type == TokenType.Operator && Operator.EXECUTE != scanner.GetOperator( token ) ) && tokenConvert != null && TokenType.Noop == tokenConvert.Type ||
			  ( token.Type == TokenType.Operator && Operator.EXECUTE == scanner.GetOperator( token ) ) && tokenConvert != null && tokenConvert.Type == TokenType.Operator &&
			  ( Operator.BY == scanner.GetOperator( tokenConvert ) ) && tokenConvert2 != null && TokenType.Noop == tokenConvert2.Type )
			{
				return scanner.GetOperator( token );
			}
			else if( IsConversionOperator( stString ) )
			{
				return Operator.Conversion;
			}
			else
			{
				return Operator.NoOp;
			}
		}

		public static bool IsConversionOperator( string stType )
		{
			// The test is a case-sensitive search for "_TO_" anywhere in the text: "INT_TO_REAL"
			// is a conversion, "Int_to_Real" is not.
			string s = stType.Trim();

			return ( s != null && s.IndexOf( "_TO_" ) >= 0 );
		}

		/// <summary>
		/// Get the initial value of a variale or of a component of a variable.
		/// </summary>
		/// <param name="objGuid">guid of the object which contains the variable</param>
		/// <param name="stInstanceName">name of the variable</param>
		/// <param name="stComponent">component name of the variable</param>
		/// <returns>The string of the initial value (empty string if an error occured or if the variable is not of a structured type)</returns>
		public static string GetInstanceInitialization( Guid objGuid, string stInstanceName, string stComponent)
		{
			string strRet = string.Empty;

			// A null component returns the empty string at once, without any language-model
			// lookup.
			if( stComponent != null )
			{
				IPreCompileContext pcc = null;
				ISignature sig = APEnvironment.LanguageModelMgr.FindSignature( objGuid, out pcc );
				if( pcc != null )
				{
					string stExpression = null;
					// The variable is looked up by instance name when one is given, otherwise by
					// the component name itself.
					if( string.IsNullOrEmpty( stInstanceName ) )
						stExpression = stComponent;
					else
						stExpression = stInstanceName;

					IVariable vari = Common.FindVariableByExpressionText( objGuid, pcc, stExpression );

					if( vari != null )
					{
						strRet = GetInitialization( vari.Initial, stInstanceName, stComponent );
					}
				}
			}

			return strRet;
		}

		public static string GetInitialization( IExpression expression, string stInstanceName, string stComponent )
		{
			string strRet = string.Empty;
			if( expression != null )
			{
				// For a structure initializer, the first member whose left side text equals the
				// component exactly is used, and only when an instance name was given; e.g.
				// instance "s" initialised with (a := 5) and component "a" gives "5". A literal
				// initial value returns its text; any other expression gives empty.
				if( expression is IStructureInitialization )
				{
					IStructureInitialization structureInialization = expression as IStructureInitialization;
					foreach( IAssignmentExpression member in structureInialization.CompoInits )
					{
						// initialization of member with the same name as the component?
						if( member.LValue.ToString() == stComponent && !string.IsNullOrEmpty( stInstanceName ) )
						{
							strRet = member.RValue.ToString();
							break;
						}
					}
				}
				else if( expression is ILiteralExpression )
				{
					ILiteralExpression literalExpr = expression as ILiteralExpression;

					// get the initalization of the variable
					strRet = literalExpr.ToString();
				}
			}
			return strRet;
		}

		/// <summary>
		/// Returns the index of the main output. If none could be found null is returned.
		/// </summary>
		/// <param name="ibtb">IBoxTreeBox != null</param>
		/// <returns>Returns the index of the output or null if not found.</returns>
		public static int? GetBoxMainOutputIndex( IBoxTreeBox ibtb )
		{
			// The main output is marked by a null entry, so [op, null, op] gives 1; an empty list
			// or one without a null entry gives null.
			IOperand[] outputs = ibtb.Outputs.List;
			if( outputs.Length == 0 )
			{
				return null;
			}

			for( int iCount = 0; iCount < outputs.Length; iCount++ )
			{
				// the main output is the output with null entry
				if( outputs[iCount] == null )
				{
					return iCount;
				}
			}
			return null;
		}

		/// <summary>
		/// Changes the main output index to nIndex
		/// </summary>
		/// <param name="ibtb">box</param>
		/// <param name="iop">main output</param>
		/// <param name="nIndex">new index</param>
		public static void ChangeBoxMainOutputIndex( IBoxTreeBox ibtb, IOperand iop, int nIndex )
		{
			IOperand[] outputs = ibtb.Outputs.List;
			// Trace with outputs [A, null, B], iop C and nIndex 2: the null slot 1 becomes C,
			// giving [A, C, B], then slot 2 becomes null, giving [A, C, null], so B is dropped. An
			// nIndex at or past the end leaves the list unchanged.
			if( nIndex < outputs.Length )
			{
				for( int iCount = 0; iCount < outputs.Length; iCount++ )
				{
					if( outputs[iCount] == null )
					{
						ibtb.Outputs.RemoveOutputItem( iCount );
						ibtb.Outputs.InsertOutputItem( iCount, iop );
						break;
					}
				}
				ibtb.Outputs.RemoveOutputItem( nIndex );
				ibtb.Outputs.InsertOutputItem( nIndex, null );
			}
		}


		public static Pos ToPosition( string stPosition )
		{
			Pos ret = Pos.None;
			// Enum.IsDefined matches the exact, case-sensitive name, so the ignoreCase flag of
			// Parse never changes the result; unknown names give Pos.None, and a null string makes
			// IsDefined throw ArgumentNullException.
			if( Enum.IsDefined( typeof( Pos ), stPosition ) )
				ret = (Pos)Enum.Parse( typeof( Pos ), stPosition, true );

			return ret;
		}

		public static bool IsLDBoxItem(object o)
		{
			if (o is IToolBoxItem)
			{
				IToolBoxItem test = (IToolBoxItem)o;
				// Items are compared by reference against the fixed NWLToolBoxItem instances; any
				// other object, including strings, gives false.
				return test == NWLToolBoxItem.Add2 || test == NWLToolBoxItem.Add3 || test == NWLToolBoxItem.Sub || test == NWLToolBoxItem.Mul || test == NWLToolBoxItem.Div
					|| test == NWLToolBoxItem.Eq || test == NWLToolBoxItem.Ne || test == NWLToolBoxItem.Lt || test == NWLToolBoxItem.Le || test == NWLToolBoxItem.Gt || test == NWLToolBoxItem.Ge
					|| test == NWLToolBoxItem.Rtrig || test == NWLToolBoxItem.Ftrig || test == NWLToolBoxItem.Rs || test == NWLToolBoxItem.Sr
					|| test == NWLToolBoxItem.Ton || test == NWLToolBoxItem.Tof || test == NWLToolBoxItem.LDTon || test == NWLToolBoxItem.LDTof || test == NWLToolBoxItem.LDCtu || test == NWLToolBoxItem.LDCtd || test == NWLToolBoxItem.LDMove || test == NWLToolBoxItem.Ctu || test == NWLToolBoxItem.Ctd;
			}
			return false;
		}

		public static bool IsBooleanOperatorsBoxItem(object o)
		{
			if (o is IToolBoxItem)
			{
				IToolBoxItem test = (IToolBoxItem)o;
				// Toolbox items are matched against the AND, OR and XOR entries; strings are
				// upper-cased first, so "and" gives true while "NOT" gives false.
				return test == NWLToolBoxItem.And2 || test == NWLToolBoxItem.And3 || test == NWLToolBoxItem.Or2 || test == NWLToolBoxItem.Or3
					|| test == NWLToolBoxItem.Xor2 ;
			}
			else if (o is string)
			{
				String test = o.ToString().ToUpper();
				return test == "AND" || test == "OR" || test == "XOR";
			}
			return false;
		}

		/// <summary>
		/// Returns an element position for the nPos'th input or output
		/// </summary>
		/// <param name="nProjectHandle"></param>
		/// <param name="guidObject"></param>
		/// <param name="dm"></param>
		/// <param name="ibt"></param>
		/// <param name="nPos"></param>
		/// <param name="bInput"></param>
		/// <param name="bPreferBoxed"></param>
		/// <param name="bText"></param>
		/// <returns></returns>
		internal static long GetVisibleElementOfTree( int nProjectHandle, Guid guidObject, NWLDisplayMode dm, IBoxTree ibt, int nPos, bool bInput, bool bPreferBoxed, bool bText )
		{
			long ret = -1;	// return -1L if there is nothing that fits

			if( ibt is IBoxTreeBox )
			{
				bool bIsOperator = true;
				IBoxTreeBox4 ibtb = ibt as IBoxTreeBox4;

				bool bWired = false;

				// A new type provider is created and initialized for this project and object on
				// every call; its Wired answer decides whether an AND or OR box is handled as an
				// operator.
				INWLTypeProvider ws = APEnvironment.CreateTypeProvider();
				ws.Initialize( nProjectHandle, guidObject );
				bWired = ws.Wired( ibtb, dm, TypeHandlingMode.TransferTypeToTree, true, null );

				string stBoxType = ibtb.BoxType.ToUpperInvariant().Trim();
				// A wired AND or OR box always goes to the input-only branch below, so bInput and
				// bPreferBoxed are ignored for it.
				if( bWired && ( stBoxType == "AND" || stBoxType == "OR" ) )
				{
					bIsOperator = false;
				}


				if( bIsOperator )
				{
					if( bInput )
					{
						if( bPreferBoxed )
						{
							// With bPreferBoxed the box itself is addressed instead of a single
							// input; bText clears the flags so the text part is meant.
							ret = NWLElementPosition.Combine( ibtb.Id, (bText ? 0L : NWLElementPosition.Input | NWLElementPosition.Boxed) );
						}
						else
						{
							// A position of -1 or one beyond the list is clamped to the last item.
							// For example, 5 with three inputs becomes 2. A position exactly equal
							// to the length is clamped as well, and an empty list gives -1, which
							// selects the box itself.
							if( nPos == -1 || ( nPos >= ibtb.InputItemList.Length ) )
							{
								nPos = ibtb.InputItemList.Length - 1;
							}

							if( nPos == -1 )
							{
								ret = NWLElementPosition.Combine( ibtb.Id, NWLElementPosition.Input | NWLElementPosition.Boxed );
							}
							else
							{
								// The selected input item's own id is combined with the flag value
								// used for a pin, or with no flags when text is wanted.
								ret = NWLElementPosition.Combine( ibtb.InputItemList[nPos].Id, (bText ? 0L : 17592186044416L) );
							}
						}
					}
					else
					{
						// Outputs are clamped like inputs; a box with no outputs is addressed as
						// the box itself with Input and Boxed.
						if( nPos == -1 || ( nPos >= ibtb.Outputs.List.Length ) )
						{
							nPos = ibtb.Outputs.List.Length - 1;
						}

						if( nPos == -1 )
						{
							ret = NWLElementPosition.Combine( ibtb.Id, NWLElementPosition.Input | NWLElementPosition.Boxed );
						}
						else
						{
							ret = NWLElementPosition.Combine( ibtb.Outputs.List[nPos].Id, (bText ? 0L : NWLElementPosition.Output) );
						}
					}
				}
				else
				{
					// Wired AND/OR boxes clamp and address their inputs in the same way, falling
					// back to the box itself when they have none.
					if( nPos == -1 || ( nPos >= ibtb.InputItemList.Length ) )
					{
						nPos = ibtb.InputItemList.Length - 1;
					}

					if( nPos == -1 )
					{
						ret = NWLElementPosition.Combine( ibtb.Id, NWLElementPosition.Input | NWLElementPosition.Boxed );
					}
					else
					{
						ret = NWLElementPosition.Combine( ibtb.InputItemList[nPos].Id, (bText ? 0L : NWLElementPosition.Input | NWLElementPosition.Boxed) );
					}
				}
			}
			else if( ibt is IBoxTreeAssign )
			{
				IBoxTreeAssign ibta = ibt as IBoxTreeAssign;

				// The assignment target is chosen the same way, defaulting to the last output when
				// nPos is -1 or too large.
				if( nPos == -1 || (nPos >= ibta.Outputs.List.Length) )
					nPos = ibta.Outputs.List.Length - 1;

				IOperand operand = ibta.Outputs.List[nPos];
				// BOOL or SAFEBOOL targets in LD, and return or jump targets, are addressed as
				// boxed inputs even when text was requested; every other target uses Assign and
				// Boxed, or no flags for text.
				if( (dm == NWLDisplayMode.LD && ( operand.Type == "BOOL" || operand.Type == "SAFEBOOL" )) || operand.Flags.Return || operand.Flags.Jump )
				{
					ret = NWLElementPosition.Combine( operand.Id, NWLElementPosition.Input | NWLElementPosition.Boxed );
				}
				else
				{
					ret = NWLElementPosition.Combine( operand.Id, (bText ? 0L : NWLElementPosition.Assign | NWLElementPosition.Boxed) );
				}
			}
			else if( ibt is IBoxTreeOperand )
			{
				bool bIsBOOL = false;
				IBoxTreeOperand ibto = ibt as IBoxTreeOperand;
				// IOperand2.Boolean is preferred when available; older operands fall back to
				// comparing the type name with BOOL and SAFEBOOL.
				if( ibto.Operand is IOperand2 )
				{
					bIsBOOL = ( ibto.Operand as IOperand2 ).Boolean;
				}
				else
				{
					bIsBOOL = ibto.Operand.Type == "BOOL" || ibto.Operand.Type == "SAFEBOOL";
				}

				if( bIsBOOL )
				{
					ret = NWLElementPosition.Combine( ibto.Id, (bText ? 0L : NWLElementPosition.Input | NWLElementPosition.Boxed) );
				}
				else if( string.IsNullOrEmpty( ibto.Operand.OperandExpr ) )
				{
					ret = NWLElementPosition.Combine( ibto.Id, 0L );
				}
				else
				{
					ret = NWLElementPosition.Combine( ibto.Id, (bText ? 0L : NWLElementPosition.Input | NWLElementPosition.Input) );
				}
			}
			else if( ibt is IBoxTreeDemux )
			{
				// Demultiplexers take their position from GetElementPos; any tree kind not handled
				// above leaves the result at -1.
				ret = NWLElementPosition.Combine( GetElementPos( ibt, dm ), 0L );
			}

			return ret;
		}

		internal static bool GetEnByPropertyOrParam( IBoxTreeBox ibtb )
		{
			// An explicit En value on an IBoxTreeBox5 wins; otherwise EN is assumed only when the
			// first input parameter is named exactly "EN", so ["EN","IN1"] gives true and
			// ["IN1","EN"] gives false.
			bool bByProp = ibtb is IBoxTreeBox5 && (ibtb as IBoxTreeBox5).En != null;
			if( bByProp )
			{
				return (ibtb as IBoxTreeBox5).En.Value;
			}
			else
			{
				string[] stNames = ibtb.InputParams.Names;
				return (stNames.Length >= 1 && stNames[0] == "EN");
			}
		}

		internal static bool GetEnoByPropertyOrParam( IBoxTreeBox ibtb )
		{
			// Same rule for ENO: an explicit Eno value wins, otherwise the first output parameter
			// must be named exactly "ENO".
			bool bByProp = ibtb is IBoxTreeBox5 && ( ibtb as IBoxTreeBox5 ).Eno != null;
			if( bByProp )
			{
				return ( ibtb as IBoxTreeBox5 ).Eno.Value;
			}
			else
			{
				string[] stNames = ibtb.OutputParams.Names;
				return ( stNames.Length >= 1 && stNames[0] == "ENO" );
			}
		}

		internal static string[] CreateAndStuff( string stString, int nCount )
		{
			// Example: ("INT", 3) returns ["INT", "INT", "INT"]; a count of 0 returns an empty
			// array.
			string[] str = new string[nCount];
			for( int nPos = 0; nPos < nCount; nPos++ )
			{
				str[nPos] = stString;
			}
			return str;
		}

		internal static void GetBoxTypes( IBoxTreeBox ibtb, Guid objectGuid, out string[] stInputTypes, out string[] stOutputTypes )
		{
			LList<string> inputTypes = new LList<string>();
			LList<string> outputTypes = new LList<string>();

			stInputTypes = new string[0];
			stOutputTypes = new string[0];

			bool bEn  = GetEnByPropertyOrParam( ibtb );
			bool bEno = GetEnoByPropertyOrParam( ibtb );

			// Boxes whose type text is not an operator take their declared parameter types
			// unchanged, in the else branch at the end.
			bool bHasOperator = ( GetOperator( ibtb.BoxType ) != Operator.NoOp );

			if( bHasOperator )
			{
				if( bEn )
				{
					inputTypes.Add( "BOOL" );
				}
				if( bEno )
				{
					outputTypes.Add( "BOOL" );
				}

				// EN occupies the first input item, so it is left out of the data input count.
				int nInputCount = bEn ? ibtb.InputItemList.Length - 1 : ibtb.InputItemList.Length;

				IScanner scanner = APEnvironment.LanguageModelMgr.CreateScanner( ibtb.BoxType, false, false, false, false );
				IToken token;

				Operator op1 = Operator.NoOp;
				Operator op2 = Operator.NoOp;
				scanner.GetNext( out token );

				// For conversions the scanner splits the operator into source and target type,
				// e.g. the two types of a BYTE-to-INT conversion, which become the single input
				// and output type in upper case.
				if( token.Type==TokenType.Operator && scanner.GetOperator( token )==Operator.Conversion )
				{
					scanner.GetConversion( token, out op1, out op2 );

					if( op1 != Operator.NoOp )
					{
						inputTypes.Add( scanner.GetOperatorText( op1 ).ToUpperInvariant() );
					}
					if( op2 != Operator.NoOp )
					{
						outputTypes.Add( scanner.GetOperatorText( op2 ).ToUpperInvariant() );
					}
				}
				else if( token.Type==TokenType.Operator && scanner.GetOperator( token ) == Operator.SEL )
				{
					// A SEL operator from the scanner gets one INT input, and its output type is
					// taken from the first data input, skipping EN, when that input is an operand;
					// otherwise INT is used.
					inputTypes.Add( "INT" );

					if( ibtb.InputItemList[bEn ? 1 : 0].IsOperand() )
						outputTypes.Add( ( ibtb.InputItemList[bEn ? 1 : 0] as IBoxTreeOperand ).Operand.Type );
					else
						outputTypes.Add( "INT" );
				}
				else
				{
					string stBoxTypeUpper = ibtb.BoxType.ToUpperInvariant().Trim();

					// The remaining operators are looked up by their trimmed, upper-cased box
					// text. Extensible operators get one entry per data input; the others get a
					// fixed list; unknown text gets one BOOL input and one BOOL output.
					switch( stBoxTypeUpper )
					{
						case "ADD":
						case "MUL":
						case "MIN":
						case "MAX":
							{
								// Example: ADD with EN and ENO and four input items has three data
								// inputs, giving inputs [BOOL, INT, INT, INT] and outputs [BOOL,
								// INT].
								inputTypes.AddRange( CreateAndStuff( "INT", nInputCount ) );
								outputTypes.Add( "INT" );
								break;
							}
						case "AND":
						case "OR":
						case "XOR":
						case "AND_THEN":
						case "OR_ELSE":
							{
								inputTypes.AddRange( CreateAndStuff( "BOOL", nInputCount ) );
								outputTypes.Add( "BOOL" );
								break;
							}
						case "MUX":
							{
								inputTypes.AddRange( CreateAndStuff( "INT", nInputCount ) );
								outputTypes.Add( "INT" );
								break;
							}
						case "SUB":
						case "DIV":
						case "+":
						case "-":
						case "*":
						case "/":
						case "ABS":
						case "MOD":
							{
								inputTypes.Add( "INT" );
								inputTypes.Add( "INT" );
								outputTypes.Add( "INT" );
								break;
							}
						case "EXPT":
							{
								inputTypes.Add( "INT" );
								inputTypes.Add( "INT" );
								outputTypes.Add( "REAL" );
								break;
							}
						case "EQ":
						case "NE":
						case "GT":
						case "GE":
						case "LT":
						case "LE":
						case "=":
						case "<>":
						case ">":
						case ">=":
						case "<":
						case "<=":
							{
								inputTypes.Add( "INT" );
								inputTypes.Add( "INT" );
								outputTypes.Add( "BOOL" );
								break;
							}
						case "ANDN":
						case "ORN":
						case "XORN":
						case "NOT":
						case "&":
						case "|":
							{
								inputTypes.Add( "BOOL" );
								outputTypes.Add( "BOOL" );
								break;
							}
						case "ASIN":
						case "ACOS":
						case "ATAN":
						case "SQRT":
						case "SIN":
						case "COS":
						case "TAN":
						case "EXP":
						case "LOG":
						case "LN":
							{
								inputTypes.Add( "LREAL" );
								outputTypes.Add( "LREAL" );
								break;
							}
						case "ROL":
						case "ROR":
						case "SHL":
						case "SHR":
							{
								inputTypes.Add( "BYTE" );
								inputTypes.Add( "BYTE" );
								outputTypes.Add( "BYTE" );
								break;
							}
						case "BITADR":
							{
								inputTypes.Add( "BOOL" );
								outputTypes.Add( "DWORD" );
								break;
							}
						case "SEL":
							{
								inputTypes.Add( "BOOL" );
								inputTypes.Add( "INT" );
								inputTypes.Add( "INT" ); 
								outputTypes.Add( "INT" );
								break;
							}
						case "LIMIT":
							{
								inputTypes.Add( "INT" );
								inputTypes.Add( "INT" );
								inputTypes.Add( "INT" );
								outputTypes.Add( "INT" );
								break;
							}
						case "SIZEOF":
							{
								inputTypes.Add( "INT" );
								outputTypes.Add( "INT" );
								break;
							}
						case "TRUNC":
							{
								inputTypes.Add( "REAL" );
								outputTypes.Add( "DINT" );
								break;
							}
						case "TRUNC_INT":
							{
								inputTypes.Add( "REAL" );
								outputTypes.Add( "INT" );
								break;
							}
						default:
							{
								// unknown operator -> set type to avoid debug error messages
								inputTypes.Add( "BOOL" );
								outputTypes.Add( "BOOL" );
								break;
							}
					}
				}
			}
			else
			{
				inputTypes.AddRange( ibtb.InputParams.Types );
				outputTypes.AddRange( ibtb.OutputParams.Types );
			}

			// Empty lists leave the zero-length arrays assigned at the start, so on normal return
			// neither out array is null.
			if( inputTypes.Count > 0 )
				stInputTypes = inputTypes.ToArray();
			if( outputTypes.Count > 0 )
				stOutputTypes = outputTypes.ToArray();
		}

		/// <summary>
		/// Returns the subnetwork containing the output or -1
		/// </summary>
		/// <param name="branches">branches dictionary</param>
		/// <param name="nSubNetwork">subnetwork</param>
		/// <returns>Returns the subnetwork containing the output or -1</returns>
		public static int GetOutputBranch( LDictionary<int, BranchInformation> branches, int nSubNetwork )
		{
			if( branches != null )
			{
				// The first branch in enumeration order whose source is the given subnetwork
				// decides the result; only its key is returned.
				foreach( KeyValuePair<int, BranchInformation> bi in branches )
				{
					if( bi.Value.Source == nSubNetwork )
					{
						return bi.Key;
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the branch in the destinations list or NULL
		/// </summary>
		/// <param name="branches">branches dictionary</param>
		/// <param name="iSubnetwork">subnetwork</param>
		/// <returns>Returns the branch in the destinations list or NULL</returns>
		public static BranchInformation GetOutputBranchBySource( LDictionary<int, BranchInformation> branches, int iSubnetwork )
		{
			if( branches != null )
			{
				// Same search as GetOutputBranch, but the branch information itself is returned.
				foreach( BranchInformation bi in branches.Values )
				{
					if( bi.Source == iSubnetwork )
					{
						return bi;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the subnetwork containing the input or -1
		/// </summary>
		/// <param name="branches">branches dictionary</param>
		/// <param name="nSubnetwork">subnetwork</param>
		/// <returns>Returns the subnetwork containing the input or -1</returns>
		public static int GetInputBranch( LDictionary<int, BranchInformation> branches, int nSubnetwork )
		{
			if( branches != null )
			{
				// A subnetwork is an input of a branch when it appears among that branch's
				// destinations; the key of the first such branch is returned.
				foreach( KeyValuePair<int, BranchInformation> bi in branches )
				{
					foreach( int iNetwork in bi.Value.Destinations )
					{
						if( iNetwork == nSubnetwork )
						{
							return bi.Key;
						}
					}
				}
			}
			return -1;
		}

		/// <summary>
		/// Returns the subnetwork containing the input or NULL
		/// </summary>
		/// <param name="branches">branches dictionary</param>
		/// <param name="nSubnetwork">subnetwork</param>
		/// <returns>Returns the subnetwork containing the input or NULL</returns>
		public static BranchInformation GetInputBranchBySource( LDictionary<int, BranchInformation> branches, int nSubnetwork )
		{
			if( branches != null )
			{
				// Same search as GetInputBranch, but the branch information itself is returned.
				foreach( BranchInformation bi in branches.Values )
				{
					foreach( int iNetwork in bi.Destinations )
					{
						if( iNetwork == nSubnetwork )
						{
							return bi;
						}
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Merges branches with a single destination back into their source network
		/// </summary>
		/// <param name="inw">network</param>
		public static void NormalizeNetwork( INetwork inw )
		{
			BranchExplorer bE = new BranchExplorer( inw );
			// BranchExplorer analyses the network's branches; the sorted list gives the order in
			// which they are merged.
			LList<BranchInformation> lstBranches = bE.SortedList;

			// The list is walked from its end to its start, and each merge removes a destination
			// item from the network.
			for(  int i = lstBranches.Count - 1; i >= 0; --i )
			{
				BranchInformation bi = lstBranches[i];
				// Only branches with exactly one destination are merged; branches feeding several
				// subnetworks are left as they are.
				if( bi.Destinations.Length == 1 )
				{
					IBoxTree itJmp = inw.GetTree( bi.Source );
					IBoxTree itRet = inw.GetTree( bi.Destinations[0] );
					System.Diagnostics.Debug.Assert( itJmp is IBoxTreeDemux, "Demultiplexer expected in the end of source network" );
					System.Diagnostics.Debug.Assert( ( itJmp as IBoxTreeDemux ).Input != null, "Input tree expected" );
					// When the destination is a demultiplexer for the same variable as the
					// source's, the source keeps only the jump's input tree and the destination
					// subnetwork is removed.
					if( ( itRet is IBoxTreeDemux ) && ( itRet as IBoxTreeDemux ).VarId == ( itJmp as IBoxTreeDemux ).VarId )
					{
						inw.SetTree( bi.Source, ( itJmp as IBoxTreeDemux ).Input );
						inw.RemoveNetworkItem( bi.Destinations[0] );
					}
					else
					{
						// Otherwise the source's input tree is grafted into the destination tree
						// at the input where BranchParentFinder found the branch point, the
						// destination tree moves into the source slot and the destination is
						// removed; without a parent nothing changes.
						itJmp = (itJmp as IBoxTreeDemux).Input;

						BranchParentFinder bpf = new BranchParentFinder();
						itRet.Visit( bpf );

						if( bpf.Parent != null )
						{
							IBoxTreeBox ibtbParent = bpf.Parent as IBoxTreeBox;
							ibtbParent.SetInputTree( bpf.IndexInParent, itJmp );

							inw.SetTree( bi.Source, itRet );
							inw.RemoveNetworkItem( bi.Destinations[0] );
						}
					}
				}
			}
		}

		public static bool IsBoolean( IOperand iop )
		{
			// Only the exact type names BOOL and SAFEBOOL count; a null operand gives false.
			if( iop != null )
				return iop.Type == "BOOL" || iop.Type == "SAFEBOOL";
			return false;
		}

		public static long GetElementPos( IBoxTree ibt, NWLDisplayMode dmView )
		{
			// The checks run in this order; an assignment is addressed through its first output,
			// marked Assign and Boxed.
			if( ibt is IBoxTreeAssign )
			{
				IBoxTreeAssign ibta = ibt as IBoxTreeAssign;
				return NWLElementPosition.Combine( ibta.Outputs.List[0].Id, NWLElementPosition.Assign | NWLElementPosition.Boxed );
			}
			
			if( ibt is IBoxTreeBox )
			{
				return NWLElementPosition.Combine( ibt.Id, NWLElementPosition.Input | NWLElementPosition.Boxed );
			}
			else if( ibt is IBoxTreeDemux )
			{
				return NWLElementPosition.Combine( ibt.Id, NWLElementPosition.DemuxSource );
			}
			else if( ibt is IBoxTreeTerminator )
			{
				return NWLElementPosition.Combine( ibt.Id, 0L );	// terminators don't use the source flag
			}
			else if( ibt is IBoxTreeParallel )
			{
				return NWLElementPosition.Combine( ibt.Id, 0L );
			}

			// A BOOL or SAFEBOOL operand is drawn as a contact in LD and addressed as a boxed
			// input; any other operand, including boolean ones in other display modes, is
			// addressed as an output.
			if( ibt is IBoxTreeOperand && ( ( (IBoxTreeOperand)ibt ).Operand.Type == "BOOL" || ( (IBoxTreeOperand)ibt ).Operand.Type == "SAFEBOOL" ) && dmView == NWLDisplayMode.LD )
			{
				return NWLElementPosition.Combine( ibt.Id, NWLElementPosition.Input | NWLElementPosition.Boxed );
			}

			return NWLElementPosition.Combine( ibt.Id, NWLElementPosition.Output );
		}

		public static bool IsNegated( IFlags flags )
		{
			// IFlags2 reports negation through its modifier; for older flags, negation together
			// with set does not count as negated.
			if( flags is IFlags2 )
			{
				return (flags as IFlags2).Modifier == FlagsModifier.Negated;
			}
			else
			{
				return ( flags.Negation && !flags.Set );
			}
		}

		public static void ReplaceBoxInput( IBoxTreeBox ibtb, int nIndex, IBoxTree ibt )
		{
			System.Diagnostics.Debug.Assert( ibtb != null );

			// IBoxTreeBox6 replaces the input in one call; otherwise the input is removed and a
			// new one inserted at the same index, so the other inputs keep their positions.
			IBoxTreeBox6 ibtb6 = ibtb as IBoxTreeBox6;
			if( ibtb6 != null )
			{
				ibtb6.ReplaceInput( nIndex, ibt );
			}
			else
			{
				ibtb.RemoveInputItem( nIndex );
				ibtb.InsertInputItem( nIndex, ibt );
			}
		}

		/// <summary>
		/// Searches attribute dataflow in the local signature of a functioblock
		/// </summary>
		/// <param name="box">box with attribute local signature</param>
		/// <param name="nProjectHandle">project handle containing the calling object guid</param>
		/// <param name="guidObject">calling object guid</param>
		/// <param name="varflag">VarFlag of input or output</param>
		/// <returns>Returns true when a local variable with dataflow attribute is found</returns>
		public static bool SignatureContainsDataFlowAttribute( IBoxTreeBox box, int nProjectHandle, Guid guidObject, VarFlag varflag)
		{
			if( box == null )
			{
				return false;
			}

			ISignature2 sign = null;
			// The box type text is used exactly as stored and only a unique match is accepted;
			// unlike FindSignaturesByName there is no prefix fallback and no forced loading.
			ISignature[] signFound = APEnvironment.LanguageModelMgr.FindSignaturesByName( nProjectHandle, guidObject, box.BoxType );
			if( signFound != null && signFound.Length == 1 )
				sign = signFound[0] as ISignature2;

			if( sign != null )
			{
				IVariable[] vars;
				IVariable[] varstmp = GetAllVariablesFromLanguageModel( sign, false );
				vars = varstmp;
				// Variables without the requested flag are skipped; the first one with the
				// "dataflow" attribute gives true.
				foreach( IVariable v in vars )
				{
					if( !v.HasFlag( varflag ) )
					{
						continue;
					}

					if( v.HasAttribute( "dataflow" ) )
					{
						return true;
					}
				}
			}
			return false;
		}


		public static void GetIndicesToConnect(
			IBoxTreeBox ibtbToInsert, IBoxTreeBox ibtbInput
			, int nProjectHandle, Guid objectGuid
			, INWLImplementationObject impl
			, out int nIndexToInsert, out int nIndexInInput )
		{
			if( ibtbToInsert == null )
			{
				throw new ArgumentNullException( "ibtbToInsert" );

			}
			ISignature signToInsert = null;
			ISignature signInput = null;
			nIndexInInput = -1;
			nIndexToInsert = -1;
			string stInputOutputType = null;
			// Each box is resolved by its box type text, and only a unique match gives a
			// signature; ambiguous or unknown types leave it null.
			ISignature[] signFound = APEnvironment.LanguageModelMgr.FindSignaturesByName( nProjectHandle, objectGuid, ibtbToInsert.BoxType );
			if( signFound != null && signFound.Length == 1 )
				signToInsert = signFound[0];

			if( ibtbInput != null )
			{
				signFound = APEnvironment.LanguageModelMgr.FindSignaturesByName( nProjectHandle, objectGuid, ibtbInput.BoxType );
				if( signFound != null && signFound.Length == 1 )
					signInput = signFound[0];
			}

			IVariable[] vars = null;
			// search local variable with attribute dataflow for input
			if( signInput != null && signInput is ISignature2)
			{
				vars = GetAllVariablesFromLanguageModel( signInput as ISignature2, false );
				// Output parameters of the source box are matched to variables by OrgName; the
				// first pure output (not InOut) carrying "dataflow" gives the source index, e.g.
				// names ["ENO", "Q"] with Q marked gives 1.
				for( int i = 0; i < ibtbInput.OutputParams.Names.Length; i++ )
				{
					string stVarName = ibtbInput.OutputParams.Names[i];
					IVariable var = vars.FirstOrDefault( p => p.OrgName == stVarName );

					if( var != null && var.HasFlag( VarFlag.Output ) && !var.HasFlag( VarFlag.InOut ) && var.HasAttribute( "dataflow" ) )
					{
						nIndexInInput = i;
						break;
					}
				}
			}
			else if( ibtbInput is IBoxTree2 )
			{
				// Without a unique signature an IBoxTree2 source is resolved through its
				// language-model snippet; only its type class text is kept for the type matching
				// below, and the source index stays -1 for now.
				string stBoxLMSnippet = (ibtbInput as IBoxTree2).GetLanguageModelSnippet( impl );
				IPreCompileContext pcc;
				APEnvironment.LanguageModelMgr.FindSignature( objectGuid, out pcc );
				if( pcc != null )
				{
					IIdentifierInfo[] idis = pcc.GetIdentifierInfo( objectGuid, stBoxLMSnippet );
					if( idis != null && idis.Length > 0 && idis[0].Type != null )
					{
						stInputOutputType = idis[0].Type.Class.ToString();
					}
				}
			}
			else if( ibtbInput != null )
			{
				// nothing found? -> use main output of the box
				// no output -> error?
				nIndexInInput = GetBoxMainOutputIndex( ibtbInput ) != null ? GetBoxMainOutputIndex( ibtbInput ).Value : -1;
			}

			// search local variable with attribute dataflow for the box to insert
			vars = null;
			if( signToInsert != null && signToInsert is ISignature2 )
			{
				vars = GetAllVariablesFromLanguageModel( signToInsert as ISignature2, false );
				// The first input parameter of the inserted box whose variable has the Input or
				// InOut flag and the "dataflow" attribute gives the target index.
				for( int i = 0; i < ibtbToInsert.InputParams.Names.Length; i++ )
				{
					string stVarName = ibtbToInsert.InputParams.Names[i];
					IVariable var = vars.FirstOrDefault( p => p.OrgName == stVarName );

					if( var != null && var.HasFlag( VarFlag.Input | VarFlag.InOut ) && var.HasAttribute( "dataflow" ))
					{
						nIndexToInsert = i;
						break;
					}
				}
			}

			// A source index still unresolved falls back to the source box's main output.
			if( nIndexInInput < 0 && ibtbInput != null )
			{
				System.Nullable<int> iIndex = GetBoxMainOutputIndex( ibtbInput );
				if( iIndex != null )
				{
					nIndexInInput = iIndex.Value;
				}
			}

			// This type-based guess runs only when no dataflow input was found and the source box
			// declares output types. If nIndexInInput is still -1 here, no output type of the
			// source box is used.
			if( ibtbInput != null && nIndexToInsert < 0 && ibtbInput.OutputParams.Types != null && ibtbInput.OutputParams.Types.Count() > 0)
			{
				LList<int> lstIndices = null;

				if( string.IsNullOrEmpty( stInputOutputType ) )
					stInputOutputType = nIndexInInput >= 0 ? ibtbInput.OutputParams.Types[nIndexInInput] : String.Empty;

				lstIndices = new LList<int>();
				// The adapter of the editor in front supplies its preferred input first, so
				// First() picks it over any type match; type matches are compared
				// case-insensitively and only appended after it.
				lstIndices.Add( NWLEditorInFront.Adapter.PreferableInput( ibtbToInsert ) );
				for( int i = 0; i < ibtbToInsert.InputParams.Types.Length;i++ )
				{
					if( stInputOutputType.Equals( ibtbToInsert.InputParams.Types[i], StringComparison.InvariantCultureIgnoreCase ) )
						lstIndices.Add( i );
				}

				// primary if the same index of the output source can be set to the input
				if( lstIndices.Any() )
				{
					nIndexToInsert = lstIndices.First();
				}
				else
				{
					nIndexToInsert = 0;
				}
			}
			// When neither side was resolved both default to 0; if only one side was resolved, the
			// other keeps -1.
			if( nIndexInInput == -1 && nIndexToInsert == -1 )
			{
				nIndexInInput = 0;
				nIndexToInsert = 0;
			}
		}

		/// <summary>
		/// Moves a range of cells by offset
		/// </summary>
		/// <param name="cellParent"></param>
		/// <param name="iStart"></param>
		/// <param name="iEnd"></param>
		/// <param name="xOffset"></param>
		/// <param name="yOffset"></param>
		public static void MoveCells( GfxCell cellParent, int iStart, int iEnd, int xOffset, int yOffset )
		{
			// The range is half-open: iStart 2 and iEnd 5 move cells 2, 3 and 4 by the offsets.
			for( int i = iStart; i < iEnd; i++ )
			{
				GfxCell cell = cellParent.Cells[i];
				cell.Location = new Point( cell.Location.X + xOffset, cell.Location.Y + yOffset );
			}
		}

		internal static Rectangle DrawParenthesis( Graphics graphics
			, int nExtensibleInputs, int nYTop, int nYBottom, int x, int xRight )
		{
			Rectangle rectParen = Rectangle.Empty;
			double r;
			double rm;

			// The bracket is drawn only for more than one extensible input, and xRight is then
			// replaced by x + 8 so the plus sign follows the bracket.
			if( nExtensibleInputs > 1 )
			{
				xRight = x + 8;
				Point p1 = new Point( x, nYTop );
				Point p2 = new Point( xRight, nYTop );
				Point p3 = new Point( xRight, nYBottom );
				Point p4 = new Point( x, nYBottom );

				graphics.DrawLines( Pens.Black, new Point[] { p1, p2, p3, p4 } );
			}

			r = 5;
			rm = r;

			// Example: x 100, top 20, bottom 60 and two inputs give xRight 108, centre (118, 40)
			// and a returned rectangle at (113, 35) of 10 by 10 around the plus sign.
			Point pc = new Point( xRight + (int)rm + 5, (nYTop + nYBottom) / 2 );
			Point pl = new Point( pc.X - (int)rm, pc.Y );
			Point pr = new Point( pc.X + (int)rm, pc.Y );
			Point pu = new Point( pc.X, pc.Y - (int)rm );
			Point pd = new Point( pc.X, pc.Y + (int)rm );
			rectParen = new Rectangle( pl.X, pu.Y, (int)r * 2, (int)r * 2 );

			graphics.DrawLine( Pens.Black, pl, pr );
			graphics.DrawLine( Pens.Black, pu, pd );

			return rectParen;
		}

		internal static void ExecuteInsertInputCommand()
		{
			ICommandManager2 cmdMgr = APEnvironment.Engine.CommandManager as ICommandManager2;
			System.Diagnostics.Debug.Assert( cmdMgr != null );

			// GUID_COMMANDINSERTINPUT identifies the command.
			IStandardCommand cmd = cmdMgr.GetCommand(GUID_COMMANDINSERTINPUT) as IStandardCommand;

			if( cmd != null )	// command can be hidden -> cmd == null
			{
				// The command builds its own batch arguments, which are passed straight back to it
				// for execution.
				string[] args = cmd.CreateBatchArguments();
				cmd.ExecuteBatch( args );
			}
		}

		internal static PrimaryPinGroup CreateMainPinGroup( IBoxTreeBox ibtb )
		{
			PrimaryPinGroup ppg = new PrimaryPinGroup( ibtb.Id );
			IBoxTree[] iti = ibtb.InputItemList;
			IBoxTreeBox6 ibtbInputFlags = ibtb as IBoxTreeBox6;
			IOperand[] iop = ibtb.Outputs.List;
			IParamList ipli = ibtb.InputParams;
			IParamList iplo = ibtb.OutputParams;

			bool bEn = GetEnByPropertyOrParam( ibtb );
			bool bEno = GetEnoByPropertyOrParam( ibtb );

			string stAnyType = Strings.AnyType;

			LList<string>	namesInput = null;
			LList<string> typesInput = null;
			LList<string>	hintsInput = null;

			// if another operator is used, change the default names and so on..
			if( ibtb.CallType == Operator.SEL )
			{
				// For SEL, LIMIT and MUX the leading inputs get fixed names, types and hints by
				// position, overriding the declared parameters.
				namesInput = new LList<string> { "G", "IN0", "IN1" };
				typesInput = new LList<string> { "BOOL", stAnyType, stAnyType };
				hintsInput = new LList<string> { Strings.HintOperatorSelG, Strings.HintOperatorSelIn0, Strings.HintOperatorSelIn1 };
			}
			else if( ibtb.CallType == Operator.LIMIT )
			{
				namesInput = new LList<string> { "MN", "IN", "MX" };
				typesInput = new LList<string> { stAnyType, stAnyType, stAnyType };
				hintsInput = new LList<string> { Strings.HintOperatorLimitMn, Strings.HintOperatorLimitIn, Strings.HintOperatorLimitMx };
			}
			else if( ibtb.CallType == Operator.MUX )
			{
				namesInput = new LList<string> { "K" };
				typesInput = new LList<string> { stAnyType };
				hintsInput = new LList<string> { Strings.HintOperatorMuxK };
			}

			// the EN input is placed in front of the given names
			if( bEn )
			{
				// EN is prepended, shifting the fixed names by one: SEL with EN gives EN, G, IN0,
				// IN1 with types BOOL, BOOL, any, any.
				if( namesInput == null )
					namesInput = new LList<string>();
				namesInput.Insert( 0, "EN" );

				if( typesInput == null )
					typesInput = new LList<string>();
				typesInput.Insert( 0, "BOOL" );

				if( hintsInput == null )
					hintsInput = new LList<string>();
				hintsInput.Insert( 0, String.Empty );
			}


			// add inputs
			for( int iCount = 0; iCount < ibtb.InputItemList.Length; iCount++ )
			{
				string stName;
				string stType;
				string stHint;

				// Input items beyond the declared parameter names start with empty name, type and
				// hint.
				if( iCount < ipli.Names.Length )
				{
					stName = ipli.Names[iCount];
					stType = ipli.Types[iCount];
					stHint = String.Empty;
				}
				else
				{
					stHint = stType = stName = String.Empty;
				}

				// names were given -> set by convention input names from order!
				if( namesInput != null && iCount < namesInput.Count )
				{
					stName = namesInput[iCount];
					stType = typesInput[iCount];
					stHint = hintsInput[iCount];

					// A non-empty hint is prefixed with the pin type and a line break; EN's empty
					// hint stays empty.
					if( !string.IsNullOrEmpty( stHint ) )
						stHint = String.Concat( stType, "\r\n", stHint );		
				}

				// Per-input flags come from IBoxTreeBox6 when the box supports it; otherwise the
				// pin gets null flags.
				InputPin ip = new InputPin( stName, stType, stHint, iCount, iti[iCount], ibtbInputFlags != null ?  ibtbInputFlags.InputFlags[iCount] : null );
				if( bEn && iCount == 0 )
				{
					ip.PinAttribute |= PinAttribute.En;
				}

				ppg.AddPin( ip );
			}

			// add outputs
			for( int iCount = 0; iCount < iop.Length; iCount++ )
			{
				string stName;
				string stType;
				string stHint;

				IOperand ioCurrent = iop[iCount];

				// An output pin is created only for outputs with a declared parameter name; other
				// outputs get no pin.
				if( iCount < iplo.Names.Length )
				{
					stName = iplo.Names[iCount];
					stType = iplo.Types[iCount];
					stHint = String.Empty;


					OutputPin op = new OutputPin( stName, stType, stHint, iCount, ioCurrent );
					// The null entry in the output list marks the main output pin.
					if( ioCurrent == null )
					{
						op.PinAttribute |= PinAttribute.MainOutput;
					}

					if( bEno && iCount == 0 )
					{
						op.PinAttribute |= PinAttribute.Eno;
					}

					ppg.AddPin( op );
				}
			}

			// An unnamed main output pin is added when the box has no outputs, or has one output
			// while using EN without ENO and declaring no output names; FB calls, safe FB calls,
			// actions and EXECUTE boxes never get it.
			if( ( iop.Length == 0 || ( iop.Length == 1 && bEn && !bEno && iplo.Names.Length == 0 ) ) &&
				ibtb.CallType != Operator.FBCall && ibtb.CallType != Operator.FBMSafeCall && ibtb.CallType != Operator.ActionCall && ibtb.CallType != Operator.EXECUTE )
			{
				OutputPin op = new OutputPin( string.Empty, string.Empty, string.Empty, 0, null );
				op.PinAttribute |= PinAttribute.MainOutput;
				ppg.AddPin( op );
			}
			return ppg;
		}

		/// <summary>
		/// Finds an INWLItem inside an INWLImplementation
		/// </summary>
		/// <param name="implObj">INWLImpl</param>
		/// <param name="nIdToFind">idetifier</param>
		/// <returns>Returns the item inside the impl object or null</returns>
		internal static INWLItem FindItem( INWLImplementationObject implObj, long nIdToFind )
		{
			if( implObj != null )
			{
				INWLItem nwli = null;
				// Networks are searched in list order and the first item with the id is returned;
				// a null object or no match gives null.
				foreach( INetwork inw in implObj.NetworkList )
				{
					nwli = inw.GetItemById( nIdToFind );
					if( nwli != null )
						break;
				}
				return nwli;
			}
			return null;
		}

		/// <summary>
		/// Searches for GfxCells in a GfxCellCollection
		/// </summary>
		/// <typeparam name="T">A GfxCell class type</typeparam>
		/// <param name="cells">GfxCellCollection</param>
		/// <returns>CelCollection filled with the given type</returns>
		internal static IList<T> CollectCells<T>( GfxCellCollection cells )
		{
			LList<T> cellCollection = new LList<T>();

			// A type parameter that is not a GfxCell gives an empty list without walking the
			// cells.
			if( !typeof( GfxCell ).IsAssignableFrom( typeof( T ) ) )
				return cellCollection;

			foreach( object cell in cells )
			{
				// Only cells whose runtime type equals T exactly are collected, not subclasses.
				// The children of every cell are searched as well, each parent before its
				// children.
				if( cell.GetType().Equals( typeof( T ) ) )
				{
					cellCollection.Add( (T)cell );
				}

				GfxCellCollection subCells = ( (GfxCell)cell ).Cells;
				if( subCells != null && subCells.Any() )
				{
					cellCollection.AddRange( CollectCells<T>( subCells ) );
				}
			}

			return cellCollection;
		}

		internal static char[] TokenDelimiters()
		{
			// A new array is created on each call, so callers may change it without affecting
			// others.
			char[] delim = ".[]()".ToCharArray();

			return delim;
		}

		internal static void DrawPageBreakLabel( Graphics g, string stPageBreakLabel, Point ptPageBreak, bool bLeftToRight )
		{
			Brush textBrush = Brushes.White;
			Brush emphasisBrush = Brushes.DarkGray;
			// The font is disposed after drawing; the stock brushes are not.
			using( Font font = new Font( "Arial", 6 ) )
			{
				SizeF nameMetric = g.MeasureString( stPageBreakLabel, font );
				int nameHeight = (int)nameMetric.Height;
				int nameWidth = (int)nameMetric.Width;

				Point ptInsert = Point.Empty;
				Rectangle rect = Rectangle.Empty;
				Point[] pointsTriangle = new Point[3];

				if( bLeftToRight )
				{
					// Example: label 40 by 10 at break point (200, 100) drawn left to right gives
					// the box at (150, 85), 40 by 10, and a triangle (190, 85), (195, 90), (190,
					// 95) pointing at the break point.
					pointsTriangle[0].X = ptPageBreak.X - nameHeight;
					pointsTriangle[0].Y = (int)( ptPageBreak.Y - nameHeight * 1.5 );
					pointsTriangle[1].X = (int)( ptPageBreak.X - nameHeight * 0.5 );
					pointsTriangle[1].Y = (int)( ptPageBreak.Y - nameMetric.Height );
					pointsTriangle[2].X = ptPageBreak.X - nameHeight;
					pointsTriangle[2].Y = (int)( ptPageBreak.Y - nameHeight * 0.5 );

					ptInsert = new Point( ptPageBreak.X - nameWidth - nameHeight, (int)( ptPageBreak.Y - nameHeight * 1.5 ) );
					rect = new Rectangle( ptPageBreak.X - nameWidth - nameHeight, (int)( ptPageBreak.Y - nameHeight * 1.5 ), nameWidth, nameHeight );

				}
				else
				{
					// The mirrored layout places the box to the right of the break point with the
					// triangle pointing back toward it.
					pointsTriangle[0].X = ptPageBreak.X + nameHeight;
					pointsTriangle[0].Y = (int)( ptPageBreak.Y - nameHeight * 1.5 );
					pointsTriangle[1].X = (int)( ptPageBreak.X + nameHeight * 0.5 );
					pointsTriangle[1].Y = (int)( ptPageBreak.Y - nameMetric.Height );
					pointsTriangle[2].X = ptPageBreak.X + nameHeight;
					pointsTriangle[2].Y = (int)( ptPageBreak.Y - nameHeight * 0.5 );

					ptInsert.X = ptPageBreak.X + nameHeight;
					ptInsert.Y = ptPageBreak.Y - (int)( nameMetric.Height * 1.5f );

					rect = new Rectangle( ptPageBreak.X + nameHeight, (int)( ptPageBreak.Y - nameHeight * 1.5f ), nameWidth, nameHeight );
				}

				// The box and triangle are drawn before the text so the label stays on top.
				g.FillRectangle( emphasisBrush, rect );
				g.FillPolygon( emphasisBrush, pointsTriangle );
				g.DrawString( stPageBreakLabel, font, textBrush, ptInsert );
			}
		}

		/// <summary>
		/// Returns true when a IILStatement has all strings emtpy or null
		/// </summary>
		/// <param name="ilStatement">IILStatement</param>
		/// <returns>Returns true when a IILStatement has all strings emtpy or null</returns>
		internal static bool IsEmptyStatement( IILStatement ilStatement )
		{
			// A statement counts as empty only when its operator, operand expression and prefix
			// are all null or whitespace.
			return ( ( String.IsNullOrEmpty( ilStatement.Operator ) || String.IsNullOrEmpty( ilStatement.Operator.Trim() ) ) 
			&& ( String.IsNullOrEmpty( ilStatement.Operand.OperandExpr ) || String.IsNullOrEmpty( ilStatement.Operand.OperandExpr.Trim() ) )
			&& ( String.IsNullOrEmpty( ilStatement.PreFix ) || String.IsNullOrEmpty( ilStatement.PreFix.Trim() ) ) );
		}

		/// <summary>
		/// Command identifiers handed to the command manager; GUID_COMMANDINSERTINPUT is the one
		/// ExecuteInsertInputCommand looks up.
		/// </summary>
		public static readonly Guid GUID_COMMANDINSERTNETWORK		= new Guid( "{691E66E7-68A8-4318-BB74-5FE40CA3251B}" );
		public static readonly Guid GUID_COMMANDINSERTBOX			= new Guid( "{B3DDD0E3-57F3-4544-BB8A-E5D0062B4DB3}" );
		public static readonly Guid GUID_COMMANDINSERTASSIGN		= new Guid( "{44E94D52-F3A4-4dbe-9620-ACA648DFBC39}" );
		public static readonly Guid GUID_COMMANDINSERTINPUT			= new Guid( "{7C512851-7A0B-47dd-9B1C-1B885C13CD47}" );
		public static readonly Guid GUID_COMMANDSETOUTPUT			= new Guid( "{9E117863-27B3-48c3-B679-E84AB7F3D1C3}" );
		public static readonly Guid GUID_COMMANDINSERTJUMP			= new Guid( "{8AF784EC-43A1-4e91-B0FB-9CE3231AA737}" );
		public static readonly Guid GUID_COMMANDINSERTRETURN		= new Guid( "{7F011038-A7E3-4790-AD95-E929E944A068}" );

		public static readonly Guid GUID_COMMANDTOGGLENETWORKCOMMENTSTATE	= new Guid( "{548AA7A9-5004-4c95-BAA9-CCBE49E5C9D7}" );
		public static readonly Guid GUID_COMMANDUPDATEPARAMS		= new Guid( "{B4F6A2CF-49D1-4cb6-99E6-E57B2382BCFD}" );

		public static readonly Guid GUID_POUIMAGEPROPERTY			= new Guid( "{BB741845-1EC5-4be9-BB0D-2CF7058AF574}" );

		public static readonly Guid GUID_COMMAND_GOTODEFINITION     = new Guid( "{D19A9182-FC62-4EA5-BD01-CAD58E092281}" );

		public static readonly Guid GUID_TOOLBOXVIEWFACTORY	= new Guid( "{1C243B97-28C7-494b-BF6C-4B158342FA86}" );
		public static readonly Guid GUID_COMMAND_INSERTINPUT = new Guid("{971EEAC5-E8E6-45ae-8C70-1C657E4EF38B}");

		public static readonly Guid GUID_EDITUNDO = new Guid("{9ECCAF22-3293-4165-943E-88C2C40B4A58}");
		public static readonly Guid GUID_EDITREDO = new Guid("{871B29A1-9E9F-47f9-A5CE-D56C40976743}");
		public static readonly Guid GUID_EDITCUT = new Guid("{586FB001-60CA-4dd1-A2F9-F9319EE13C95}");
		public static readonly Guid GUID_EDITCOPY = new Guid("{E76B8E0B-9247-41e7-93D5-80FE36AF9449}");
		public static readonly Guid GUID_EDITPASTE = new Guid("{73A7678B-2707-44f6-963B-8A4B3C05A331}");
		public static readonly Guid GUID_EDITDELETE = new Guid("{C5AAECF0-F55A-4864-871E-4584D1CCC9AF}");
		public static readonly Guid GUID_EDITSELECTALL = new Guid("{1C36CA5E-E26D-4edc-9AB7-C7D87690C328}");

		/// <summary>
		/// Version bounds; InVersionsRangeA compares against V3_4_5_0, V3_5_0_0 and V3_5_2_0.
		/// </summary>
		public static readonly System.Version V3_4_4_0 = new System.Version( "3.4.4.0" ); 
		public static readonly System.Version V3_4_5_0 = new System.Version( "3.4.5.0" ); 
		public static readonly System.Version V3_5_0_0 = new System.Version( "3.5.0.0" ); 
		public static readonly System.Version V3_5_1_0 = new System.Version( "3.5.1.0" );
		public static readonly System.Version V3_5_2_0 = new System.Version( "3.5.2.0" );

		public static readonly string EXECUTEBOX_TYPE = "EXECUTE";
		public static readonly string ST_MINIMAL_NUMBER = "minimal_number";
		public static readonly string ST_DEFAULT_NUMBER = "default_number";


		/// <summary>
		/// Tests if the type is one of the safe types.
		/// </summary>
		/// <param name="stType">type name</param>
		/// <returns>Returns true if the type is a safe type.</returns>
		public static bool IsSafeType( string stType )
		{
			// Exact, case-sensitive comparison against the seven safe type names of SafetyTypes.
			if( stType == SafetyTypes.stSAFEBOOL ||
				stType == SafetyTypes.stSAFEBYTE ||
				stType == SafetyTypes.stSAFEINT ||
				stType == SafetyTypes.stSAFEWORD ||
				stType == SafetyTypes.stSAFEDWORD ||
				stType == SafetyTypes.stSAFEDINT ||
                stType == SafetyTypes.stSAFETIME )
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the specific format of the data which currently is stored in the Windows Clipboard.
		/// </summary>
		/// <param name="stFormat">String representation of the format to check.</param>
		/// <returns>True, if the format (stFormat) is supported, else false.</returns>
		public static bool IsFormatInClipboard( string stFormat )
		{
			// The Windows Forms clipboard is queried for the format; such clipboard calls must run
			// on a single-threaded apartment thread.
			IDataObject dataObject = Clipboard.GetDataObject();
			bool hasFormat = dataObject.GetDataPresent( stFormat );
			return hasFormat;
		}

		/// <summary>
		/// Converts the value to a string-representation according to the data-type by considering precompiled type information.
		/// </summary>
		/// <param name="value">Value</param>
		/// <param name="type">Type</param>
		/// <returns>String-representation of the value.</returns>
		public static string GetTextDisplay( object value, ICompiledType type, INWLOnlineValue inwlOnlineValue, IConverterToIEC converter, ref bool bShorten )
		{
			string stValue;
			TypeClass tc = type.Class;

			// Pointers and references are formatted by the class of the type they point to.
			if( tc == TypeClass.Pointer || tc == TypeClass.Reference )
				tc = type.DeRefType.Class;
			try
			{
				switch( tc )
				{
					case TypeClass.WString:
					case TypeClass.String:
					{
						stValue = (string)value;
						// STRING values are shown in single quotes and WSTRING values in double
						// quotes.
						char ch = tc == TypeClass.String ? '\'' : '\"';

						// With bShorten set and a limit of 5, "ABCDEFG" becomes "'ABCDE" without a
						// closing quote and bShorten stays true; values within the limit, or with
						// bShorten false, get both quotes and bShorten comes back false.
						if( stValue.Length > Options.Singleton.MonitoringStringLength && bShorten )
						{
							stValue = stValue.Substring( 0, (int)Options.Singleton.MonitoringStringLength );
						}
						else
						{
							bShorten = false;
						}

						stValue = ch + stValue;

						if( !bShorten )
						{
							stValue += ch;
						}

						return stValue;
					}

					case TypeClass.Real:
					case TypeClass.LReal:
						{
							// Floats and doubles use the G format with the configured precision
							// and the invariant culture, so the decimal separator is always a dot.
							if( value is float )
							{
								float vFloat = (float)value;
								stValue = vFloat.ToString( "G" + Options.Singleton.MonitoringFloatPrecision, NumberFormatInfo.InvariantInfo );
							}
							else if( value is double )
							{
								double vDouble = (double)value;
								stValue = vDouble.ToString( "G" + Options.Singleton.MonitoringFloatPrecision, NumberFormatInfo.InvariantInfo );
							}
							else
							{
								// Values of other .NET types in a REAL class are passed to the
								// converter.
								stValue = converter.GetLiteralText( value, tc );
							}

							bShorten = false;
							return stValue;
						}

					default:
						{
							stValue = converter.GetLiteralText( value, tc );

							// set online value
							if( inwlOnlineValue != null )
							{
								// Only NWLConstantOnlineValue objects are updated; other online
								// value kinds are left alone.
								NWLConstantOnlineValue cov = inwlOnlineValue as NWLConstantOnlineValue;
								if( cov != null )
								{
									cov.Valid = true;
									// bool becomes 1 or 0 and the listed integral types are cast
									// to uint; any other type, such as long, sets the value to 0
									// and marks it invalid.
									if( value is bool )
										cov.Value = (uint)( ( (bool)value == true ) ? 1 : 0 );
									else if( value is int )
										cov.Value = (uint)(int)value;
									else if( value is short )
										cov.Value = (uint)(short)value;
									else if( value is sbyte )
										cov.Value = (uint)(sbyte)value;
									else if( value is uint )
										cov.Value = (uint)value;
									else if( value is ushort )
										cov.Value = (uint)(ushort)value;
									else if( value is byte )
										cov.Value = (uint)(byte)value;
									else
									{
										cov.Value = 0;
										cov.Valid = false;
									}
								}
							}

							bShorten = false;
							return stValue;
						}
				}
			}
			catch
			{
				// Any exception during formatting gives the text "Exception" and clears bShorten.
				bShorten = false;
				return "Exception";
			}
		}

		public static bool IsHidden( IVariable variable )
		{
			// A null variable is treated as hidden.
			if( variable == null )
				return true;

			return variable.HasAttribute( CompileAttributes.ATTRIBUTE_HIDE );
		}

	}
}
